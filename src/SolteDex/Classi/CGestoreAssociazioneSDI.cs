/*
 * Automates the tax portal's telematic-address (SDI channel) page in an embedded WebView2 browser
 * for a list of fiscal subjects, either reading the channel each one has or making it match a
 * requested code. The two public entry points store the run's parameters in _parametriLancio,
 * authorize, validate and then run NavigazioneLoopSoggetti. That loop logs in once, switches the
 * working identity to each subject in turn and hands it to the read or the associate routine.
 * Those routines drive the page through formRef's wait, click and script helpers and record one or
 * more sub-outcomes per subject on the shared esitoOperazione.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.Remoting;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using File = System.IO.File;

namespace SolteDex.Classi
{
    /// <summary>
    /// Drives the portal for SDI lookup and association, reusing the login and invoice-page helpers
    /// built on the same form.
    /// </summary>
    public class CGestoreAssociazioneSDI : CGestoreBase
    {
        /// <summary>
        /// Both helpers get the same form reference, so they drive the same browser instance this
        /// class navigates.
        /// </summary>
        public CGestoreAssociazioneSDI(FrmEdge pformRef) : base(pformRef)
        {
            _gestoreLogin = new CGestoreLogin(pformRef);
            _gestoreFatture = new CGestoreFatture(pformRef);
        }
        /// <summary>
        /// Picks which per-subject routine NavigazioneLoopSoggetti calls for each subject.
        /// </summary>
        private enum TipoOperazioneEnum
        {
            OttieniStatoAssociazioneSDI,
            AssociaSDI
        }
        /// <summary>
        /// Holds the inputs of a single run; a new instance replaces the previous one at the start
        /// of each public call.
        /// </summary>
        private class CParametriLancio
        {
            public string tipologiaUtente { get; set; }
            public List<CSoggettoFiscale> listaSoggettiFiscali { get; set; }
            public string CodiceSDIDaAssociare { get; set; }
            public TipoOperazioneEnum tipoOperazione { get; set; }
            public bool accessoCommercialista { get; set; } = false;
        }
        /// <summary>
        /// Shared run state set by the public entry points and read by Validazione, the loop and
        /// the per-subject routines, so it must be assigned before Validazione runs because that
        /// method reads listaSoggettiFiscali.
        /// </summary>
        private CParametriLancio _parametriLancio { get; set; }
        private CGestoreLogin _gestoreLogin { get; set; }
        private CGestoreFatture _gestoreFatture { get; set; }
        /// <summary>
        /// One-based position of the subject being processed; reset to 0 at the start of every loop
        /// and used for progress reporting.
        /// </summary>
        private int _counter = 0;

        /// <summary>
        /// Read-only run that records, for each subject, either the SDI code currently registered
        /// or a warning that none is present.
        /// </summary>
        public async Task<CEsitoOperazione> OttieniStatoAssociazioneSDI(string pUserName, string pPassword, string pCodPin, List<CSoggettoFiscale> pCondomini, CancellationToken pCancellationToken, string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze, bool pMostraBrowser = false, IProgress<CProgressoElaborazione> pProgress = null, string pTipologiaUtente = "")
        {
            // Guards against overlapping operations; when it refuses, the method returns before
            // the try, so ResetOperazioneInCorso is not called for this attempt.
            CEsitoOperazione esitoStart = formRef.StartOperazioneSync("Visualizza indirizzo telematico");
            if (!esitoStart.IsOk) return esitoStart;

            try
            {
                if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);
                // General data (licence, cancellation token, progress sink) is set before the
                // login data and launch parameters, and all three before Autorizzazione and
                // Validazione read them.
                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);
                InizializzaDatiLogin(pUserName, pPassword, pCodPin, "");
                // No CodiceSDIDaAssociare is set here, since the read-only path never uses it.
                _parametriLancio = new CParametriLancio
                {
                    tipologiaUtente = pTipologiaUtente,
                    listaSoggettiFiscali = pCondomini,
                    tipoOperazione = CGestoreAssociazioneSDI.TipoOperazioneEnum.OttieniStatoAssociazioneSDI
                };

                // Authorization is checked before any browser work; a non-ok result is returned to
                // the caller unchanged.
                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok)
                {
                    return esitoAuth;
                }
                // The shared outcome starts as ok so that later per-subject entries are added to a
                // successful overall result unless a step overrides it.
                esitoOperazione.esito = EsitoOperazioneEnum.ok;
                formRef.InizioLavoro();
                // Validazione can fill in default credentials, so it must run after
                // InizializzaDatiLogin and before the browser loop.
                CEsitoOperazione esitoValidazioneInput = Validazione();
                if (esitoValidazioneInput.esito != EsitoOperazioneEnum.ok)
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nei parametri di lancio {esitoValidazioneInput}");
                // The loop runs through StartOperazioneAnnullabile, which takes it as a
                // Func<Task>.
                esitoOperazione = await StartOperazioneAnnullabile(new Func<Task>(NavigazioneLoopSoggetti));
                return esitoOperazione;
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreFatture - OttieniStatoAssociazioneSDI ");
            }
            finally
            {
                // Runs on every exit from the try, including early returns on failed authorization
                // or validation and exceptions, so the form is released for the next operation.
                formRef.ResetOperazioneInCorso();
            }
        }
        /// <summary>
        /// Write run: for each subject it makes the registered SDI channel equal
        /// pCodiceSDIDaAssociare, and an empty or null code means that any existing channel is
        /// removed.
        /// </summary>
        public async Task<CEsitoOperazione> AssociaSDI(string pUserName, string pPassword, string pCodPin, List<CSoggettoFiscale> pCondomini, string pCodiceSDIDaAssociare, CancellationToken pCancellationToken, string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze, bool pMostraBrowser = false, IProgress<CProgressoElaborazione> pProgress = null, string pTipologiaUtente = "")
        {
            CEsitoOperazione esitoStart = formRef.StartOperazioneSync("Assegna indirizzo telematico");
            if (!esitoStart.IsOk) return esitoStart;

            try
            {
                if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);
                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);
                InizializzaDatiLogin(pUserName, pPassword, pCodPin, "");
                // CodiceSDIDaAssociare drives the decision table in
                // ElaborazioneDiUnSingoloCondominioAssociaSDI; an empty value there selects the
                // removal branch.
                _parametriLancio = new CParametriLancio
                {
                    tipologiaUtente = pTipologiaUtente,
                    listaSoggettiFiscali = pCondomini,
                    CodiceSDIDaAssociare = pCodiceSDIDaAssociare,
                    tipoOperazione = CGestoreAssociazioneSDI.TipoOperazioneEnum.AssociaSDI
                };

                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok)
                {
                    return esitoAuth;
                }
                esitoOperazione.esito = EsitoOperazioneEnum.ok;
                formRef.InizioLavoro();
                CEsitoOperazione esitoValidazioneInput = Validazione();
                if (esitoValidazioneInput.esito != EsitoOperazioneEnum.ok)
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nei parametri di lancio {esitoValidazioneInput}");
                // Here the loop is awaited directly.
                esitoOperazione = await NavigazioneLoopSoggetti();
                return esitoOperazione;
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreFatture - OttieniStatoAssociazioneSDI ");
            }
            finally
            {
                formRef.ResetOperazioneInCorso();
            }
        }
        /// <summary>
        /// Extends the base checks: it may substitute default credentials, then requires a user
        /// name and at least one subject; otherwise it returns the base result as is.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione esitoOp = base.Validazione();
            // Default credentials are used only when SPID is not in use and the caller supplied no
            // user name, password and PIN at all; supplying any one of them skips this block.
            if (!formRef.AutenticazioneConSPID
                && string.IsNullOrEmpty(loginData.UserName) && string.IsNullOrEmpty(loginData.Password) && string.IsNullOrEmpty(loginData.CodicePin))
            {
                // The defaults are Base64-decoded from CDefaultUserData, overwriting all four
                // login fields including the secret code.
                if (formRef.AbilitatoUsoCaf())
                {
                    formRef.GestioneCafInterno = loginData.UserName != CUtility.Base64Decode(CDefaultUserData.UserName);
                    loginData.UserName = CUtility.Base64Decode(CDefaultUserData.UserName);
                    loginData.Password = CUtility.Base64Decode(CDefaultUserData.Password);
                    loginData.CodicePin = CUtility.Base64Decode(CDefaultUserData.CodPin);
                    loginData.CodiceSegreto = CUtility.Base64Decode(CDefaultUserData.COD_SEG);
                }
            }
            // The empty-list check guarantees Count is at least 1 in the loop, so the progress
            // percentage never divides by zero.
            if (string.IsNullOrEmpty(loginData.UserName))
                return esitoOp.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "Non fornito parametro in ingresso 'Nome Utente'");
            else if (_parametriLancio.listaSoggettiFiscali.Count == 0)
                return esitoOp.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "Non fornito parametro in ingresso 'Lista Soggetti Fiscali'");
            return esitoOp;
        }
        /// <summary>
        /// Logs in once, opens the identity-switch page, then processes the subjects in order. A
        /// failure on one subject is recorded and the loop continues, while cancellation stops it
        /// at once.
        /// </summary>
        private async Task<CEsitoOperazione> NavigazioneLoopSoggetti()
        {
            Logga("inizio Navigazione", LogGravitaEnum.dettagliato);
            // The browser is initialized at the portal home before login, so
            // EseguiLoginSeNecessario finds a loaded page.
            await InizializzaWebBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home");
            // On login failure the helper's description is copied into the shared outcome as a
            // login-parameter error and no subject is processed.
            CEsitoOperazione esitoLogin = await _gestoreLogin.EseguiLoginSeNecessario(loginData, true);
            if (esitoLogin.esito != EsitoOperazioneEnum.ok)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, esitoLogin.descrizione);
                SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }
            // The identity-switch page must be open because SelezionaTipoUtenza, called later for
            // each subject, works from it.
            await formRef.NavigaEAttendiPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/cambiautenza");

            bool okCaricata = await _gestoreLogin.VerificaSePaginaCaricata();

            // The page is confirmed by waiting for an h1 whose text is "Cambia utenza di lavoro";
            // without it the run stops before any subject.
            bool bOkPaginaCambioUtenza = await formRef.WaitForVisibilityText("h1", "textContent", "Cambia utenza di lavoro");
            if (!bOkPaginaCambioUtenza)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                    "Impossibile raggiungere la pagina di Cambio Utenza");
                SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }

            // Reset so that a second run with the same instance reports progress starting from 1
            // again.
            _counter = 0;
            if (_parametriLancio.listaSoggettiFiscali != null)
            {
                foreach (CSoggettoFiscale condominio in _parametriLancio.listaSoggettiFiscali)
                {
                    // Checked before each subject: the subject about to start gets an
                    // "operazioneAnnullata" entry and the method returns. Later subjects get no
                    // entry, and OnLavoroCompletato is not reached on this path.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.cf_piva, EsitoOperazioneEnum.errore, TipoErroreEnum.operazioneAnnullata,
                            "procedura interrotta dall'utente");
                        SegnalaAnomalia(subEsito.descrizione);
                        return esitoOperazione;
                    }
                    _counter += 1;
                    // Integer division truncates: with 3 subjects the reports are 33, 66 and 100
                    // percent.
                    progress?.Report(new CProgressoElaborazione
                    {
                        NumeroElemento = _counter,
                        PercentualeAvanzamento = (_counter * 100 / _parametriLancio.listaSoggettiFiscali.Count),
                        TotaleElementi = _parametriLancio.listaSoggettiFiscali.Count,
                        MessaggioPersonalizzato = $"Elaborazione soggetto fiscale {condominio.cf_piva} ({_counter} di {_parametriLancio.listaSoggettiFiscali.Count})"
                    });
                    bool okCondominio;
                    // The per-subject boolean only reflects that subject; each routine has already
                    // written its own sub-outcome, so the loop moves on whatever the result.
                    if (_parametriLancio.tipoOperazione == CGestoreAssociazioneSDI.TipoOperazioneEnum.OttieniStatoAssociazioneSDI)
                    {
                        okCondominio = await ElaborazioneDiUnSingoloCondominioVerificaStato(condominio);
                    }
                    else if (_parametriLancio.tipoOperazione == CGestoreAssociazioneSDI.TipoOperazioneEnum.AssociaSDI)
                    {
                        okCondominio = await ElaborazioneDiUnSingoloCondominioAssociaSDI(condominio);
                    }
                }
            }
            // Reached only when every subject was attempted without cancellation.
            formRef.OnLavoroCompletato(null);
            return esitoOperazione;
        }

        /// <summary>
        /// Navigates to the subject's telematic-address page and reads the last registered code,
        /// recording an error, a warning (none present) or an OK carrying the code.
        /// </summary>
        private async Task<bool> ElaborazioneDiUnSingoloCondominioVerificaStato(CSoggettoFiscale pCondominio)
        {
            bool okNaviga = await NavigaAPaginaRegistrazioneSDI(pCondominio);
            if (!okNaviga)
            {
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pCondominio.cf_piva, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                    "Impossibile raggiungere pagina web indirizzo telematico");
                SegnalaAnomalia(subEsito.descrizione);
                return false;
            }
            // An empty result means the page showed no "last address" paragraph with a bold value.
            string sdiAssociato = await CercaSDI_Associato();
            if (string.IsNullOrEmpty(sdiAssociato))
            {
                // A missing channel is a warning rather than an error, and the method returns
                // false.
                CEsitoSoggetto subEsito = AggiungiSottoEsitoWarning(pCondominio.cf_piva, TipoErroreEnum.SoggettoSenzaSDIAssociato, "Nessun canale SDI associato al soggetto fiscale " + pCondominio.cf_piva, false);
                return false;
            }
            // The code found is also stored in datoAggiuntivo and tagged SoggettoConSDIAssociato,
            // so callers can read it without parsing the message.
            CEsitoSoggetto subEsitoOK = AggiungiSottoEsitoOK(pCondominio.cf_piva, "Soggetto fiscale " + pCondominio.cf_piva + " associato a canale SDI '" + sdiAssociato + "'.", true);
            subEsitoOK.codiceErrore = TipoErroreEnum.SoggettoConSDIAssociato;
            subEsitoOK.datoAggiuntivo = sdiAssociato;
            return true;
        }
        /// <summary>
        /// Reads the currently registered SDI code from the open page by running a script in the
        /// browser.
        /// </summary>
        private async Task<string> CercaSDI_Associato()
        {
            // The script scans every p element for the "L'ultimo indirizzo inserito è:" label and
            // returns the text of the first b inside it, or an empty string when no such paragraph
            // has a b.
            string javascript = @"
				// Seleziona tutti gli elementi <p> nella pagina
                var paragrafi = document.getElementsByTagName('p');
                var sdiCatturato = '';

                // Itera attraverso gli elementi <p>
                for (var i = 0; i < paragrafi.length; i++) {
                    // Controlla se il testo del paragrafo corrente contiene la stringa desiderata
                    if (paragrafi[i].textContent.includes(""L'ultimo indirizzo inserito è:"")) {
                        // Se trovi il paragrafo corretto, cerca l'elemento <b> all'interno di esso
                        var elementoB = paragrafi[i].querySelector('b');
                        // Controlla se è stato trovato l'elemento <b>
                        if (elementoB) {
                            // Ottieni il testo contenuto nell'elemento <b>
                            sdiCatturato = elementoB.textContent;
                            // Puoi interrompere il ciclo for se hai trovato la corrispondenza desiderata
                            break;
                        }
                    }
                }
                // Restituisci il risultato 
                sdiCatturato;
			";
            string strResult = await formRef.getBrowser().ExecuteScriptAsync(javascript);
            // ExecuteScriptAsync returns the script's value JSON-encoded, so deserializing strips
            // the quotes and unescapes it; e.g. "\"ABC1234\"" becomes ABC1234.
            strResult = JsonSerializer.Deserialize<string>(strResult);
            return strResult;
        }


        /// <summary>
        /// Switches to the subject's identity, opens the invoicing-services page and follows the
        /// link to the telematic-address form. It returns true only once the address-type select
        /// and the address input are both visible.
        /// </summary>
        private async Task<bool> NavigaAPaginaRegistrazioneSDI(CSoggettoFiscale pCondominio)
        {
            try
            {
                // Each failing step records its own sub-outcome; the callers add a further generic
                // error when this returns false, so one failure can give two entries for the
                // subject.
                Logga("Inizio elaborazione per il soggetto fiscale " + pCondominio.cf_piva, LogGravitaEnum.per_utente);
                // Scegli Codice Fiscale
                bool okSelezionaUtenza = await _gestoreFatture.SelezionaTipoUtenza(pCondominio.cf_piva);
                if (!okSelezionaUtenza)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pCondominio.cf_piva, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                        "Cambio utenza non riuscito. Verificare che il soggetto fiscale '" + pCondominio.cf_piva + "' sia associato correttamente all'account fisconline.");
                    return false;
                }
                // The identity switch is confirmed only when the subject's cf_piva appears in the
                // user-info header.
                bool condominioScelto = await formRef.WaitForVisibilityText("#user-info-data-container", "textContent", pCondominio.cf_piva);
                if (!condominioScelto)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pCondominio.cf_piva, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                        "Cambio utenza non riuscito. Verificare funzionamento rete e connettività sito AdE.");
                    SegnalaAnomalia(subEsito.descrizione);
                    return false;
                }
                // The services page is opened by URL after the switch, so it loads under the newly
                // selected identity.
                await formRef.NavigaEAttendiPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/servizi/accessoFatturazione");
                // First wait uses an explicit timeout of 30; the second one after the pause uses
                // the helper's default.
                bool okLinkIndirizzoTelematico = await formRef.WaitForVisibility("a[href='/FattureWeb/regIndTelematico']", 30);
                if (!okLinkIndirizzoTelematico)
                {
                    CEsitoSoggetto subEsito = AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di Registrazione Indirizzo Telematico");
                    return false;
                }

                // link a registrazione indirizzo telematico 
                await Task.Delay(300);
                // The short pause and second visibility check make sure the link is still present
                // before clicking it.
                okLinkIndirizzoTelematico = await formRef.WaitForVisibility("a[href='/FattureWeb/regIndTelematico']");
                if (!okLinkIndirizzoTelematico)
                {
                    CEsitoSoggetto subEsito = AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di Registrazione Indirizzo Telematico");
                    return false;
                }

                // The click result is not checked; success is judged by the form fields that
                // should appear next.
                bool okCliccaLinkIndirizzoTelematico = await formRef.querySelectorAllClick("a[href='/FattureWeb/regIndTelematico']");
                bool okComboTipoIndirizzo = await formRef.WaitForVisibility("#tipoIndirizzo");
                bool okIndirizzo = await formRef.WaitForVisibility("#indirizzo");
                // Both form fields must be visible, since AssociaSDI sets the select and fills the
                // input by these ids.
                if ((!okComboTipoIndirizzo) || (!okIndirizzo))
                {
                    CEsitoSoggetto subEsito = AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di Registrazione Indirizzo Telematico");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from navigation or scripting becomes an error sub-outcome carrying
                // the exception text, and the subject is skipped.
                CEsitoSoggetto subEsito = AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile raggiungere la pagina di Registrazione Indirizzo Telematico {ex}");
                return false;
            }

        }
        /// <summary>
        /// Removes the existing channel by clicking the page's "Elimina" button; it must be called
        /// while the telematic-address page is open.
        /// </summary>
        private async Task<bool> EliminaAssociazioneSDI(CSoggettoFiscale pCondominio)
        {
            string btnEliminaElem = "button[title=\"Elimina\"]";
            // The button is looked up first; if the lookup fails, an error is recorded and nothing
            // is clicked.
            bool okCliccaElimina = await formRef.querySelectorAll(btnEliminaElem);
            if (!okCliccaElimina)
            {
                CEsitoSoggetto subEsito = AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.SoggettoConSDIAssociato, "Impossibile eliminare il canale SDI associato al soggetto fiscale " + pCondominio.cf_piva);
                return false;
            }
            // An OK entry is recorded straight after the click, without waiting for a confirmation
            // on the page.
            await formRef.querySelectorAllClick(btnEliminaElem);
            CEsitoSoggetto subEsito2 = AggiungiSottoEsitoOK(pCondominio.cf_piva, "Eliminata associazione canale SDI per il soggetto fiscale " + pCondominio.cf_piva, false);

            return true;
        }
        /// <summary>
        /// Fills and submits the telematic-address form with CodiceSDIDaAssociare, then reads the
        /// page's notification or alert to decide the result.
        /// </summary>
        private async Task<bool> AssociaSDI(CSoggettoFiscale pCondominio)
        {
            // seleziona combo TipoIndirizzo  Codice
            string javascript = @"
                var element = document.getElementById('tipoIndirizzo');
                var trigger = Object.getOwnPropertyDescriptor(window.HTMLSelectElement.prototype,'value').set;
                trigger.call(element, 'CODICE');
                var event = new Event('change', { bubbles: true });
                element.dispatchEvent(event);
            ";
            // The script sets the select through the native HTMLSelectElement value setter and
            // fires a bubbling change event, so the page's own handlers see "CODICE" as if the
            // user had chosen it.
            await formRef.getBrowser().ExecuteScriptAsync(javascript);

            // compila campo indirizzo 
            await ValorizzaInputAngular("#indirizzo", _parametriLancio.CodiceSDIDaAssociare);

            // click bottone salva 
            await formRef.querySelectorAllClick("button[type='submit']");

            // una parte della pagina deve contenere lo stato dell'operazione 
            bool okEsitoTrovato = await formRef.WaitForVisibilityAlternativeValues("p.alert-content", "h3.notification-title", 5);
            // Neither the alert paragraph nor the notification title appeared within the wait of
            // 5, so the submission result is unknown and recorded as an error.
            if (!okEsitoTrovato)
            {
                CEsitoSoggetto subEsito = AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Errore nella fase di associazione canale SDI");
                return false;
            }
            // cerca return OK
            bool okEsitoErrore = await formRef.querySelectorAll("p.alert-content");
            // Both markers are checked; the notification title is examined first, and the alert
            // paragraph only when no title is present.
            bool okEsitoOK = await formRef.querySelectorAll("h3.notification-title");
            if (okEsitoOK)
            {
                string script = @"
                (function() {
                    var element = document.querySelector('.alert-content p');
                    return element ? element.innerText : '';
                })();";
                string result = await formRef.getBrowser().ExecuteScriptAsync(script);
                result = JsonSerializer.Deserialize<string>(result);
                // Success requires the text "Operazione avvenuta con successo" in the
                // alert-content paragraph; any other text, including empty, is recorded as an
                // error quoting that text.
                if (result.Contains("Operazione avvenuta con successo"))
                {
                    return true;
                }
                AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Errore nella fase di associazione canale SDI: " + result);
                return false;
            }
            else if (okEsitoErrore)
            {
                // The alert text is quoted in the error so the portal's rejection reason reaches
                // the user.
                string msgErrore = await formRef.getTextContent("p.alert-content");
                CEsitoSoggetto subEsito = AggiungiSottoEsitoErrore(pCondominio.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Errore nella fase di associazione canale SDI: " + msgErrore);
                return false;
            }
            // Reached when the wait succeeded but neither selector matched on the later lookup;
            // the result is treated as success.
            return true;
        }
        /// <summary>
        /// Makes one subject's channel match the requested code: none requested and none present,
        /// nothing to do; none requested but one present, remove it; one requested and none
        /// present, associate; same code present, nothing to do; a different code present, remove
        /// then associate.
        /// </summary>
        private async Task<bool> ElaborazioneDiUnSingoloCondominioAssociaSDI(CSoggettoFiscale pCondominio)
        {
            bool okNaviga = await NavigaAPaginaRegistrazioneSDI(pCondominio);
            if (!okNaviga)
            {
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pCondominio.cf_piva, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                    "Impossibile raggiungere pagina web indirizzo telematico");
                SegnalaAnomalia(subEsito.descrizione);
                return false;
            }
            // The current code is read before deciding, because every branch below depends on it.
            string sdiAssociato = await CercaSDI_Associato();
            // An empty requested code means "no channel wanted", so this branch either confirms
            // there is none or removes the existing one.
            if (string.IsNullOrEmpty(_parametriLancio.CodiceSDIDaAssociare))
            {
                if (string.IsNullOrEmpty(sdiAssociato))
                {
                    // nessuna operazione da eseguire 
                    CEsitoSoggetto subEsito3 = AggiungiSottoEsitoOK(pCondominio.cf_piva, "Soggetto fiscale " + pCondominio.cf_piva + " non ha alcun canale SDI associato.", true);
                    subEsito3.codiceErrore = TipoErroreEnum.SoggettoSenzaSDIAssociato;
                    return true;
                }
                else
                {
                    //elimina 
                    return await EliminaAssociazioneSDI(pCondominio);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(sdiAssociato))
                {
                    //associa 
                    bool okAssocia = await AssociaSDI(pCondominio);
                    if (okAssocia) AggiungiSottoEsitoOK(pCondominio.cf_piva, "Soggetto fiscale " + pCondominio.cf_piva + " associato a canale SDI '" + _parametriLancio.CodiceSDIDaAssociare + "'.", true);
                    return okAssocia;
                }
                else
                {
                    // Comparison is exact and case-sensitive; e.g. a stored "abc1234" and a
                    // requested "ABC1234" take the replace branch.
                    if (sdiAssociato == _parametriLancio.CodiceSDIDaAssociare)
                    {
                        CEsitoSoggetto subEsito3 = AggiungiSottoEsitoOK(pCondominio.cf_piva, "Soggetto fiscale " + pCondominio.cf_piva + " già associato a canale SDI '" + _parametriLancio.CodiceSDIDaAssociare + "'.", true);
                        subEsito3.codiceErrore = TipoErroreEnum.SoggettoConSDIAssociato;
                        return true;
                    }
                    else
                    {
                        //elimina 
                        bool okElimina = await EliminaAssociazioneSDI(pCondominio);
                        // The new code is submitted only after a successful removal, on the same
                        // page without navigating again; if removal fails, its error entry stands
                        // and nothing is submitted.
                        if (okElimina)
                        {
                            //associa 
                            bool okAssocia = await AssociaSDI(pCondominio);
                            if (okAssocia) AggiungiSottoEsitoOK(pCondominio.cf_piva, "Soggetto fiscale " + pCondominio.cf_piva + " associato a canale SDI '" + _parametriLancio.CodiceSDIDaAssociare + "'.", true);
                            return okAssocia;
                        }
                        return false;
                    }
                }
            }

        }
    }

}
