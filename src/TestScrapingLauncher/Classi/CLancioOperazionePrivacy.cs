/*
 * Runs one of several privacy sub-operations chosen by the user in a dialog that appears before
 * subject selection. The constructor hooks BeforeChoosingSubjects. Its handler stores the choice
 * in _sottoOperazione, cancels the launch on annulla, and turns off condominium selection for
 * areariservata. OperazioneAsync validates the single profile and the browser host, then runs
 * EseguiOperazioneAsync once the browser is shown. That method either logs into the reserved area
 * and opens the privacy page, or sends the chosen subjects through the communications manager for
 * condominium-administrator profiles. For choices other than areariservata, the browser is closed
 * afterwards and InterpretaRisultatoGenerale shows the outcomes in a list.
 */
using MelreRenDLL;
using SolteDex.Classi;
using NPOI.HPSF;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using RestSharp;
using System.Text.Json;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher.Classi
{
    public class CLPrivacy : CLancioOperazioneBase
    {
        /// <summary>
        /// Shared state between the choice dialog, EseguiOperazioneAsync, the OnAfterShow handler
        /// and InterpretaRisultatoGenerale. It starts as annulla, and EseguiOperazioneAsync has no
        /// branch for annulla, so a run with this value does no work and returns Avviata.
        /// </summary>
        Forms.Controlli.TipoSottoOperazionePrivacyEnum _sottoOperazione = Forms.Controlli.TipoSottoOperazionePrivacyEnum.annulla;

        public CLPrivacy() : base()
        {
            // Subscribed once per instance, so every launch of this object shows the choice dialog
            // before subject selection.
            BeforeChoosingSubjects += CLPrivacy_BeforeChoosingSubjects;
        }

        private async Task CLPrivacy_BeforeChoosingSubjects(object sender, BeforeChoosingSubjectsEventArgs e)
        {
            // The using block disposes the dialog once its choice has been read.
            using (UcSceltaSottoOperazionePrivacy sceltaSottoOperazione = new UcSceltaSottoOperazionePrivacy(formRef, TipoOperazione, this))
            {
                await sceltaSottoOperazione.MostraForm(TipoOperazione);
                // Must be set here, before OperazioneAsync runs, because every later step branches
                // on it.
                this._sottoOperazione = sceltaSottoOperazione.SottoOperazione;

                if (this._sottoOperazione == Forms.Controlli.TipoSottoOperazionePrivacyEnum.annulla)
                {
                    // Cancel is set only for annulla; any other choice lets the launch continue to
                    // subject selection.
                    e.Cancel = true;
                }

                if (this._sottoOperazione == Forms.Controlli.TipoSottoOperazionePrivacyEnum.areariservata)
                {
                    // The reserved-area login works on the profile alone, so the condominium
                    // choice enabled in IstanziaParametriDefault is switched off. The change is
                    // made on the existing ParametriLancio, so it depends on that object having
                    // been created.
                    this.ParametriLancio.AbilitaSceltaCondomini = false;
                }

                await Task.CompletedTask;
            }
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione risultato = new(EsitoOperazioneEnum.Avviata, "Elaborazione privacy");

            formRef.InizializzaProgressoElaborazione(this);

            #region preparazione

            if (profiliDaElaborare == null || profiliDaElaborare.Count != 1)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile eseguire l'operazione: non è stato selezionato un profilo utente valido per l'operazione");
                return risultato;
            }

            CConfigurazioneProfiloCaronte profilo = profiliDaElaborare.First();

            if (profilo == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile eseguire l'operazione: il profilo utente selezionato per l'operazione non è valido");
                return risultato;
            }

            if (BrowserHost == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile visualizzare il browser per l'operazione");
                return risultato;
            }

            this.formRef.AbilitaDisabilitaPanelLog(false);

            #endregion

            // Kept in a local variable so the event handler below can use the same host object to
            // close it.
            UcBase? bh = BrowserHost as UcBase; // salva in variabile per usare in evento

            if (bh != null)
            {

                // The method awaits this task after MostraForm, so it returns the outcome produced
                // inside the OnAfterShow handler.
                TaskCompletionSource<CEsitoOperazione> tcsEsito = new TaskCompletionSource<CEsitoOperazione>();
                bh.OnAfterShow += async (s, e) =>
                {
                    // The result is set before the browser is closed, so the caller receives the
                    // outcome without waiting for ChiudiOK. TrySetResult ignores a second firing.
                    tcsEsito.TrySetResult(await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo));

                    // The data-sending choices do not need the page, so the browser closes after
                    // them. For areariservata it stays open on the privacy page.
                    if (_sottoOperazione != Forms.Controlli.TipoSottoOperazionePrivacyEnum.areariservata)
                    {
                        await bh.ChiudiOK(); // usare la variabile 'bh' sicura
                    }
                };

                // Shows the host as a UcBrowser with an empty first argument, the caller's
                // pProfilo and the operation type.
                await (bh as UcBrowser).MostraForm(string.Empty, pProfilo, TipoOperazione);
                risultato = await tcsEsito.Task;
            }
            else
            {
                // Without a UcBase host, the chosen sub-operation runs directly and the browser is
                // never closed.
                risultato = await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo);
            }

            return risultato;
        }

        /// <summary>
        /// Interno Task per eseguire l'operazione
        /// </summary>
        /// <param name="pCredenzialiCorrenti"></param>
        /// <param name="profilo"></param>
        /// <returns></returns>
        private async Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte profilo)
        {
            // Main outcome. The branches record their steps as sub-outcomes and reassign the main
            // state only for a failed send.
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.Avviata, "Elaborazione privacy");

            try
            {
                // Three mutually exclusive branches chosen by the value set in the dialog. Each
                // first adds an Avviata sub-outcome naming its step.
                if (_sottoOperazione == Forms.Controlli.TipoSottoOperazionePrivacyEnum.areariservata)
                {
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Avviata, "Accesso all'area riservata"), true);
                    #region accesso all-area riservata
                    string url_base = AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex;
                    await this.BrowserHost.GestoreBrowser.NavigaEAttendiPagina(url_base + "/login.php", 30);

                    // A new cancellation source is created after the login page load and installed
                    // before the form steps.
                    cancellationTokenSource = new CancellationTokenSource();
                    this.BrowserHost.GestoreBrowser.SetCancellationToken(cancellationTokenSource);

                    //attendo che i controlli di login siano disponibili
                    bool visibile1 = await this.BrowserHost.GestoreBrowser.WaitForVisibility("input[type='submit']", 30);


                    // Unlike the other launchers, a missing submit button ends the run. The
                    // failure is added as a sub-outcome and the main outcome is not reassigned
                    // here.
                    if (!visibile1)
                    {
                        risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Fallita, TipoErroreEnum.ProgrammazioneCaronte, "Impossibile accedere all'area privacy del proprio profilo utente"), true);
                        return risultato;
                    }

                    //valorizzo le credenziali
                    await this.BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("username", profilo.codice_licenza);
                    // Fills username and pwd from the profile's codice_licenza and
                    // password_licenza, then submits.
                    await this.BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("pwd", profilo.password_licenza);

                    await this.BrowserHost.GestoreBrowser.querySelectorAllClick("input[type='submit']");

                    //verifico la presenza del menu che indica che gli accessi sono andati a buon fine
                    bool visibile3 = await this.BrowserHost.GestoreBrowser.WaitForVisibility("#kt_aside", 30);

                    // If #kt_aside does not appear within 30, the method returns without adding
                    // any failure entry.
                    if (!visibile3)
                    {
                        return risultato;
                    }

                    //vado in area clienti->privacy
                    await this.BrowserHost.GestoreBrowser.NavigaEAttendiPagina(url_base + "/clienti/privacy.php?op=cond", 30);

                    #endregion accesso-area-riservata
                }
                else if (_sottoOperazione == Forms.Controlli.TipoSottoOperazionePrivacyEnum.trasmetti)
                {
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Avviata, "Sincronizzazione dati"), true);
                    //UTENZE VALIDE
                    if (profilo.tipologiaUtenzaEnum != TipologiaUtenza_Enum.AmministratoriCondominio)
                    {
                        risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Fallita, "Operazione consentita solo per utenze di tipo amministratore condominio"), true);
                        return risultato;
                    }

                    //inoltro i dati all-area riservata
                    //vado ad analizzare i dati sul websql, per capire quali sono i soggetti da inviare, relazionandoli anche con il profilo in ingresso
                    var esito_invio_dati = await AppCaronte.Session.GestoreComunicazioni.InviaDatiPrivacy(profilo, listaSoggettiFiscaliDaElaborare);

                    // The send result is attached whatever its state, so its own details appear in
                    // the outcome list.
                    risultato.AggiungiSottoEsito(esito_invio_dati, true);

                    // Only a failed send changes the main outcome, to Fallita with
                    // ErroreFunzionePerOperazioneEsterna. On success the main outcome is not
                    // reassigned here.
                    if (!esito_invio_dati.IsOk)
                    {
                        risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, TipoErroreEnum.ErroreFunzionePerOperazioneEsterna,
                            "Elaborazione terminata con errori o avvisi");
                        return risultato;
                    }
                }

                else if (_sottoOperazione == Forms.Controlli.TipoSottoOperazionePrivacyEnum.trasmettiV2)
                {
                    // Same flow as trasmetti; the only difference is that the send goes through
                    // InviaDatiPrivacyV2.
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Avviata, "Sincronizzazione dati"), true);
                    //UTENZE VALIDE
                    if (profilo.tipologiaUtenzaEnum != TipologiaUtenza_Enum.AmministratoriCondominio)
                    {
                        risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Fallita, "Operazione consentita solo per utenze di tipo amministratore condominio"), true);
                        return risultato;
                    }

                    //inoltro i dati all-area riservata
                    //vado ad analizzare i dati sul websql, per capire quali sono i soggetti da inviare, relazionandoli anche con il profilo in ingresso
                    var esito_invio_dati = await AppCaronte.Session.GestoreComunicazioni.InviaDatiPrivacyV2(profilo, listaSoggettiFiscaliDaElaborare);

                    // The V2 send result is always attached as a sub-outcome before its state is
                    // checked.
                    risultato.AggiungiSottoEsito(esito_invio_dati, true);

                    if (!esito_invio_dati.IsOk)
                    {
                        risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, TipoErroreEnum.ErroreFunzionePerOperazioneEsterna,
                            "Elaborazione terminata con errori o avvisi");
                        return risultato;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the browser or from the send calls, becomes the returned
                // outcome with an empty extra argument.
                risultato.AssegnaEsitoDaEccezione(ex, string.Empty);
            }
            return risultato;
        }

        protected override void IstanziaParametriDefault()
        {
            // Base defaults first, then ParametriLancio is replaced by a
            // CParametriLancioOperazionePrivacy instance.
            base.IstanziaParametriDefault();

            // AbilitaSceltaCondomini starts true because the send choices need subjects; the
            // BeforeChoosingSubjects handler turns it off for areariservata.
            ParametriLancio = new CParametriLancioOperazionePrivacy()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser, //non ha senso utilizzare la modalità asincrona in uan situazione dove non mostro il browser                
                AbilitaSceltaCondomini = true,
                RichiedeCredenzialiAde = false
            };
        }

        /// <summary>
        /// Declared async void, so the caller cannot await the results dialog. Base handling runs
        /// first, then the outcome tree is shown for every choice except areariservata.
        /// </summary>
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            //Questa è l'operazione standard ma può essere ridefinita per l'operazione specifica
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            if (_sottoOperazione != Forms.Controlli.TipoSottoOperazionePrivacyEnum.areariservata)
            {
                // The using block disposes the results control after MostraEsiti completes.
                using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(this.formRef, this.TipoOperazione, formRef))
                {
                    frmMostraEsiti.Titolo = "Esito elaborazione privacy";
                    // Shows the whole outcome, with its sub-outcomes, under a fixed title.
                    await frmMostraEsiti.MostraEsiti(contenutoRisposta, true, false, false);
                }
            }
        }

        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);        
            // After the base demo handling, opens the privacy demo page; the hook returns false.
            CComuniStatiche.ApriUrlVideoDemo("https://www.gartevik.it/blog/adempi-agli-obblighi-previsti-dalla-normativa-con-il-servizio-privacy-del-condominio-", formRef, this, TipoOperazione, pProfilo);
            return false;
        }

    }

  

    /// <summary>
    /// Empty parameters subclass; AbilitaSceltaCondomini on this object is the flag the choice
    /// handler changes.
    /// </summary>
    public class CParametriLancioOperazionePrivacy : CParametriLancioOperazioneBase
    {

    }
}
