/*
 * Drives a browser session on the Agenzia delle Entrate portal to read the entries the logged-in
 * user may work for. VerificaIncarichi sets up general and login data, checks authorisation and
 * input, then runs Navigazione as a cancellable operation. Navigazione logs in, opens the
 * change-user page and calls EstrazioneElencoCondomini, which reads the option texts of the
 * #utenza list into listaCondomini and keeps only 11-character entries starting with 8 or 9.
 * Outcomes flow through the inherited esitoOperazione, which these steps update and the public
 * method returns.
 */
using MelreRenDLL.Classi;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using static System.Collections.Specialized.BitVector32;


namespace SolteDex.Classi
{
    public class CGestoreVerificaIncarichi : CGestoreBase
    {
        /// <summary>
        /// Replaced and filtered by EstrazioneElencoCondomini. It keeps its previous contents if
        /// extraction stops before the list is read.
        /// </summary>
        public List<string> listaCondomini { get; set; } = new List<string>();
        
        /// <summary>
        /// Holds the caller's fiscal-subject list for the current run and is rebuilt on every
        /// VerificaIncarichi call.
        /// </summary>
        private CParametriLancio _parametriLancio { get; set; }

        private CGestoreLogin _gestoreLogin { get; set; }

        #region Inizializzazione
        /// <summary>
        /// The login helper receives the same form, so it works on the same browser.
        /// </summary>
        public CGestoreVerificaIncarichi(FrmEdge pformRef) : base(pformRef)
        {
            _gestoreLogin = new CGestoreLogin(pformRef);
        }

        #endregion inizializzazione


        #region Metodi Pubblici

        /// <summary>
        /// Returns the authorisation result as-is if it is not ok, or a login-parameter error if
        /// validation fails. Any exception becomes an error result instead of propagating.
        /// Otherwise it returns esitoOperazione as left by the cancellable run.
        /// </summary>
        public async Task<CEsitoOperazione> VerificaIncarichi(string pUserName, string pPassword, string pCodPin, CancellationToken pCancellationToken,
            string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze, bool pMostraBrowser = false,
            IProgress<CProgressoElaborazione> pProgress = null, List<CRichiestaAttivazioneCondominio> pListaSoggettiFiscali = null)
        {
            try
            {
                if (pMostraBrowser)
                    formRef.MostraFinestraBrowser(false, false);

                // General settings and login data must be set before Validazione runs, because
                // Validazione reads loginData.
                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);

                InizializzaDatiLogin(pUserName, pPassword, pCodPin, "");

                _parametriLancio = new CParametriLancio()
                {
                    listaSoggettiFiscali = pListaSoggettiFiscali
                };

                var esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok)
                {
                    return esitoAuth;
                }

                // Set to ok before the work starts. Navigazione and EstrazioneElencoCondomini
                // assign to it only when a check fails or no entries are associated.
                esitoOperazione.esito = EsitoOperazioneEnum.ok;
                formRef.InizioLavoro();
                var esitoValidazioneInput = Validazione();
                if (esitoValidazioneInput.esito != EsitoOperazioneEnum.ok)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin,
                        $"Errore nei parametri di lancio {esitoValidazioneInput}");
                }
                // Navigazione runs through StartOperazioneAnnullabile, and whatever that returns
                // becomes esitoOperazione.
                esitoOperazione = await StartOperazioneAnnullabile(Navigazione);
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreFatture - VerificaIncarichi ");
            }
            return esitoOperazione;
        }


        #endregion Metodi Pubblici


        /// <summary>
        /// Extends the base checks. When SPID is not used and user name, password and PIN are all
        /// empty, a user enabled for CAF falls back to built-in default credentials decoded from
        /// Base64. After that, a missing user name is an error.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            var esito = base.Validazione();
            if (!formRef.AutenticazioneConSPID &&
                string.IsNullOrEmpty(loginData.UserName) && string.IsNullOrEmpty(loginData.Password) && string.IsNullOrEmpty(loginData.CodicePin))
            {
                if (formRef.AbilitatoUsoCaf())
                {
                    // This must run before the next line, because it compares the user name as
                    // supplied with the default one.
                    formRef.GestioneCafInterno = loginData.UserName != CUtility.Base64Decode(CDefaultUserData.UserName);
                    loginData.UserName = CUtility.Base64Decode(CDefaultUserData.UserName);
                    loginData.Password = CUtility.Base64Decode(CDefaultUserData.Password);
                    loginData.CodicePin = CUtility.Base64Decode(CDefaultUserData.CodPin);
                    loginData.CodiceSegreto = CUtility.Base64Decode(CDefaultUserData.COD_SEG);
                }
            }
            // Checked after the fallback, so defaults filled in above count as a supplied user
            // name.
            if (string.IsNullOrEmpty(loginData.UserName))
            {
                return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "Non fornito parametro in ingresso 'Nome Utente'");
            }
            return esito;
        }

        #region Metodi Privati
        /// <summary>
        /// Always returns true; outcomes are reported through esitoOperazione and SegnalaAnomalia
        /// instead. It waits for an 'Incaricato' label with a limit of 10, then for #utenza with a
        /// limit of 30, and then reads the list through a script.
        /// </summary>
        private async Task<bool> EstrazioneElencoCondomini()
        {
            var bOkTipoUtenza = await formRef.WaitForVisibilityText("label", "textContent", "Incaricato", 10);
            // Without the 'Incaricato' label the user has no associated subjects. This is recorded
            // as ok with the nonEsistonoIncaricati type, but it is still flagged as an anomaly.
            if (!bOkTipoUtenza)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.ok, TipoErroreEnum.nonEsistonoIncaricati,
                    $"Non esistono soggetti fiscali associati alle credenziali dell'utente. Verificare di aver associato uno o più soggetti fiscali.");
                Logga("Non trovato 'Incaricato' in form scelta utenza.", LogGravitaEnum.dettagliato);
                SegnalaAnomalia(esitoOperazione.descrizione);
                return true;
            }
            // The change-user list not appearing is a navigation error and ends extraction before
            // any script runs.
            var bTrovatiCondomini = await formRef.WaitForVisibility("#utenza", 30);
            if (!bTrovatiCondomini) 
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                    $"Impossibile leggere l'elenco dei condomini amministrati (id: #utenza)");
                SegnalaAnomalia(esitoOperazione.descrizione);
                return true;
            }

            // The script reads every option text of the first #utenza element, skipping the first
            // option. It ends with the array expression, so the array becomes the script's result.
            var javascript = "var comboOptions = document.querySelectorAll('#utenza')[0].options;        " + Environment.NewLine +
                    "var condomini = [];                                                        " + Environment.NewLine +
                    "for ( var i = 0; i < comboOptions.length; i++ ) {                          " + Environment.NewLine +
                    "   if (i == 0) { continue; }                                               " + Environment.NewLine +
                    "   condomini.push(comboOptions[i].text);                                   " + Environment.NewLine +
                    "};                                                                         " + Environment.NewLine +
                    "condomini;                                                                 " + Environment.NewLine;
            // The script result comes back as JSON text, so an array of strings deserializes
            // directly into a list of strings.
            string strResult = await formRef.getBrowser().ExecuteScriptAsync(javascript);

            listaCondomini = JsonSerializer.Deserialize<List<string>>(strResult);
            // A JSON null result deserializes to null and is treated as a read failure.
            if (listaCondomini == null)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                    $"Impossibile leggere l'elenco dei condomini amministrati");
                SegnalaAnomalia(esitoOperazione.descrizione);
                return true;
            }
            //Elimina i codici fiscali non ben formattati
            listaCondomini.RemoveAll(x => x.Length != 11);
            //Elimina le righe che non iniziano con 8 o 9
            listaCondomini.RemoveAll(x => !x.StartsWith("8") && !x.StartsWith("9"));

            // Reached after filtering even if no entry survived, in which case listaCondomini is
            // left empty.
            return true;
        }
        #endregion Metodi Privati

        #region Operazioni da fare nel browser


        /// <summary>
        /// Recupera l'elenco dei condomini dell'utenza 
        /// </summary>
        /// <returns></returns>
        private async Task<CEsitoOperazione> Navigazione()
        {
            Logga("inizio NavigazioneFatture", LogGravitaEnum.dettagliato);

            // Opens the portal home page. Login and the change-user page follow, and each step
            // stops with an error result if it fails.
            await InizializzaWebBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home");

            // operazione di login
            var esitoLogin = await _gestoreLogin.EseguiLoginSeNecessario(loginData, true);
            // A failed login is reported as a login-parameter error that carries the login
            // helper's description.
            if (esitoLogin.esito != EsitoOperazioneEnum.ok)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, esitoLogin.descrizione);
                SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }

            await formRef.NavigaEAttendiPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/cambiautenza");
            var okCaricata = await _gestoreLogin.VerificaSePaginaCaricata();
            // The page counts as reached only when an h1 reading 'Cambia utenza di lavoro' appears
            // within the limit of 30.
            var bOkPaginaCambioUtenza = await formRef.WaitForVisibilityText("h1", "textContent", "Cambia utenza di lavoro", 30);
            if (!bOkPaginaCambioUtenza)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                    $"Impossibile raggiungere la pagina di Cambio Utenza");
                SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }

            // The boolean from extraction is ignored, because any problem is already recorded in
            // esitoOperazione.
            await EstrazioneElencoCondomini();
            // Called whether extraction found entries or not.
            formRef.OnLavoroCompletato(null);
            return esitoOperazione;
        }
        #endregion Operazioni da fare nel browser

        /// <summary>
        /// Private holder for the run's launch parameters, which hold only the fiscal-subject list.
        /// </summary>
        private class CParametriLancio
        {
            public List<CRichiestaAttivazioneCondominio> listaSoggettiFiscali { get; set; }
        }
    }
}
