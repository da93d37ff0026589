/*
 * Logs a single selected profile into the reserved area in the embedded browser and then opens a
 * client data page. OperazioneAsync checks that exactly one profile is queued and that a browser
 * host exists, then hides the log panel. If the host is a UcBase, the work is attached to the
 * host's OnAfterShow event and the host is shown; otherwise EseguiOperazioneAsync runs inline.
 * EseguiOperazioneAsync loads the login page, gives the browser manager a new cancellation source,
 * fills and submits the credentials, and moves on only when the post-login menu appears.
 * IstanziaParametriDefault fixes a one-profile asynchronous launch with no condominium choice.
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



namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Overrides the launch hooks of CLFiscali. Every outcome starts as Avviata and is changed to
    /// Fallita only by the checks or the exception handler.
    /// </summary>
    public class CLInvioModelloAA56 : CLFiscali
    {

        /// <summary>
        /// Funzione che effettua la richiesta AA56
        /// </summary>
        /// <param name="pCredenzialiCorrenti"></param>
        /// <param name="pProfilo"></param>
        /// <returns></returns>
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            //var ELABORAZIONE AA56
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.Avviata, "Elaborazione modulo AA56");

            // Runs before the validation checks, so it is called even when the method returns
            // early with a failure.
            this.formRef.InizializzaProgressoElaborazione(this);

            // A null list, an empty list and a list of two or more profiles all fail here. For
            // example, two selected profiles give Count 2, and the method returns Fallita without
            // touching the browser. This matches AbilitaProfiliMultipli = false in
            // IstanziaParametriDefault.
            if (profiliDaElaborare == null || profiliDaElaborare.Count != 1)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile eseguire l'operazione: non è stato selezionato un profilo utente valido per l'operazione");
                return risultato;
            }

            // First() cannot throw after the count check, but the single element may itself be
            // null, which is why the next check is needed.
            CConfigurazioneProfiloCaronte profilo = profiliDaElaborare.First();

            if (profilo == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile eseguire l'operazione: il profilo utente selezionato per l'operazione non è valido");
                return risultato;
            }

            // Both later branches and EseguiOperazioneAsync use BrowserHost.GestoreBrowser, so a
            // missing host stops the run here.
            if (this.BrowserHost == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile visualizzare il browser per l'operazione");
                return risultato;
            }

            formRef.AbilitaDisabilitaPanelLog(false);

            // A host that is not a UcBase gives null here and takes the inline branch below.
            UcBase? ucBrowser = this.BrowserHost as UcBase; //il cast serve per renderlo visibile

            if (ucBrowser != null)
            {
                // The handler is attached before MostraForm is called, so the login sequence
                // starts when the host raises OnAfterShow. It writes its outcome into the local
                // risultato captured by the lambda.
                ucBrowser.OnAfterShow += async (s, e) =>
                {
                    risultato = await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo);
                };
                // Shows the host through its UcBrowser type, passing an empty first argument, the
                // caller's pProfilo and the operation type.
                await (ucBrowser as UcBrowser).MostraForm(string.Empty, pProfilo, TipoOperazione);
            }
            else
            {
                // Without a UcBase host, the login sequence is awaited directly and its outcome
                // becomes the return value.
                risultato = await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo);
            }

            return risultato;
        }


        private async Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte profilo)
        {
            //var ELABORAZIONE AA56
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.Avviata, "Elaborazione modulo AA56");


            try
            {
                // Base address taken from the session's communications manager; both the login
                // page and the client page are built on it.
                string url_base = AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex;

                #region accesso all-area riservata
                // The 30 is the wait limit handed to the browser manager for the page load.
                await this.BrowserHost.GestoreBrowser.NavigaEAttendiPagina(url_base + "/login.php", 30);

                // A new source is created on each run and handed to the browser manager. It is
                // created after the login page has loaded, so that first navigation runs before
                // this source exists.
                cancellationTokenSource = new CancellationTokenSource();
                this.BrowserHost.GestoreBrowser.SetCancellationToken(cancellationTokenSource);

                //attendo che i controlli di login siano disponibili
                bool visibile1 = await this.BrowserHost.GestoreBrowser.WaitForVisibility("input[type='submit']", 30);


                if (!visibile1)
                {
                    // The failure is recorded with TipoErroreEnum.ProgrammazioneCaronte, but the
                    // method does not return here. The credential steps below still run, and a
                    // later exception would replace this outcome.
                    risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, TipoErroreEnum.ProgrammazioneCaronte, "Impossibile accedere all'area riservata del profilo utente");
                }

                //valorizzo le credenziali
                await this.BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("username", profilo.codice_licenza);
                // The profile's codice_licenza and password_licenza fill the form fields named
                // username and pwd.
                await this.BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("pwd", profilo.password_licenza);

                // Submits the login through the same selector that the visibility check waited
                // for.
                await this.BrowserHost.GestoreBrowser.querySelectorAllClick("input[type='submit']");

                //verifico la presenza del menu che indica che gli accessi sono andati a buon fine
                bool visibile3 = await this.BrowserHost.GestoreBrowser.WaitForVisibility("#kt_aside", 30);
                
                // #kt_aside becoming visible within the wait is taken as a successful login. If it
                // never appears, nothing further happens and the outcome stays as it is: Avviata,
                // unless the submit check failed.
                if (visibile3)
                {
                    //vado in area clienti->vari dati
                    await this.BrowserHost.GestoreBrowser.NavigaEAttendiPagina(url_base + "/clienti/vardati.php", 30);
                }
                #endregion accesso-area-riservata
            }
            catch (Exception ex)
            {
                // Any exception from navigation or form handling becomes the returned outcome
                // instead of propagating.
                risultato.AssegnaEsitoDaEccezione(ex);
            }

            return risultato;
        }



        /// <summary>
        /// Empty override that does not call the base, so no general result handling runs for this
        /// operation.
        /// </summary>
        protected override void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
           

        }

        /// <summary>
        /// Imposta i parametri per l'invio AA56
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            // Base defaults are applied first, then ParametriLancio is replaced with a new
            // instance, so whatever parameters object the base set is discarded.
            base.IstanziaParametriDefault();

            // One profile only, no single or multiple condominium choice, and
            // RichiedeCredenzialiAde off. MostraBrowser follows the mostra_browser user setting.
            this.ParametriLancio = new CParametriLancioOperazioneFiscali()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser, //non ha senso utilizzare la modalità asincrona in uan situazione dove non mostro il browser                
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false,
                AbilitaCondominiMultipli = false

            };
        }

        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);
            // After the base demo handling, opens the demo page for this operation. Returning
            // false is the value this hook hands back to its caller.
            CComuniStatiche.ApriUrlVideoDemo("https://www.gartevik.it/blog/", formRef, this, TipoOperazione, pProfilo);
            return false;
        }

        protected override async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            // Awaiting a completed task only keeps the method async; the result is a new empty
            // CRispostaParametriLancio, so no extra parameters are added.
            await Task.CompletedTask;
            var risposta = new CRispostaParametriLancio();
            return risposta;
        }
    }
}
