/*
 * Drives an embedded WebView2 browser through the Agenzia delle Entrate portal to read F24 tax
 * payment rows for one or more fiscal subjects and turn them into CSV text. Either OttieniFileF24
 * overload stores credentials and a fresh CParametriLancio, checks them with ValidazioneParametri,
 * then runs NavigazioneF24 through the base class's StartOperazioneAnnullabile. NavigazioneF24
 * logs in once and calls ElaborazioneDiUnSingoloSoggettoFiscale for each subject. That method
 * clicks through the cassetto fiscale menus and calls PrelevaFileCsv, which fills the search form
 * and reads the result table through getTributiF24FromTable. Results collect in the shared
 * esitoOperazione, and _salvaFileCsv decides whether the CSV is written to disk per subject or
 * returned Base64-encoded in datoAggiuntivo.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace SolteDex.Classi
{
    public class CParametriTemporaneo
    {
        public string piva_cf { get; set; }

        public int Anno { get; set; }
    }

    public class CGestoreFileF24 : CGestoreBase
    {

      

        private CGestoreLogin _gestoreLogin { get; set; }

        private CGestoreCassettoFiscale _gestoreCassettoFiscale { get; set; }

        /// <summary>
        /// Set to false by the single-subject overload and to true by the SDK overload;
        /// ElaborazioneDiUnSingoloSoggettoFiscale uses it to choose between writing one file per
        /// subject and putting the CSV, Base64-encoded, into esitoOperazione.datoAggiuntivo.
        /// </summary>
        private bool _salvaFileCsv { get; set; } = false;

        /// <summary>
        /// 1-based position of the subject being processed; NavigazioneF24 resets it to 0 and
        /// increments it before each progress report.
        /// </summary>
        private int _counter { get; set; } = 0;

        /// <summary>
        /// Search parameters for one run; each OttieniFileF24 call replaces _parametriLancio with a
        /// new instance, and validation, navigation and the CSV search all read the dates,
        /// requested type and subject list from it.
        /// </summary>
        private class CParametriLancio
        {
            public List<CSoggettoFiscale> listaSoggettiFiscali { get; set; } = new List<CSoggettoFiscale>();
            
            public DateTime pDataDa { get; set; }
            public DateTime pDataA { get; set; }
            public TipoFileF24Enum pTipoFileRichiesto { get; set; }
            
            public FormatoFile pFormatoRisultato { get; set; } //formato del risultato

            public CParametriLancio(List<CSoggettoFiscale> pListaSoggettiFiscali, DateTime pDataDa, DateTime pDataA, TipoFileF24Enum pTipoFileRichiesto, FormatoFile pFormatoRisultato)
            {

                // The caller's list object itself is stored, replacing the empty list from the
                // initializer; in the single-subject overload the subject is added to it later.
                this.listaSoggettiFiscali = pListaSoggettiFiscali;
                this.pDataDa = pDataDa;
                this.pDataA = pDataA;
                this.pTipoFileRichiesto = pTipoFileRichiesto;
                this.pFormatoRisultato = pFormatoRisultato;
            }

        }

        private CParametriLancio _parametriLancio { get; set; }

        /// <summary>
        /// Keeps its value between calls on the same instance: the SDK overload overwrites it,
        /// ValidazioneParametri switches it to CafCommercialista in internal CAF mode, and the
        /// single-subject overload only reads it.
        /// </summary>
        public TipologiaUtenza_Enum _tipologiaUtente { get; set; } = TipologiaUtenza_Enum.AmministratoreCondominio;

        // righe dei tributi lette dalle pagine del cassetto, per chi usa i dati oltre al file CSV (770)
        public List<CTributiF24> DatiF24Scaricati { get; } = new List<CTributiF24>();

        public CGestoreFileF24(FrmEdge pformRef) : base(pformRef)
        {
            // Both helpers get the same form reference as this class, so login and cassetto
            // fiscale steps work on the form's browser.
            _gestoreLogin = new CGestoreLogin(pformRef);
            _gestoreCassettoFiscale = new CGestoreCassettoFiscale(pformRef);
        }

        /// <summary>
        /// Single-subject entry: pPIVA serves as both identifiers of the only subject, and because
        /// _salvaFileCsv is forced to false the CSV is returned Base64-encoded in datoAggiuntivo
        /// rather than saved. No progress reporter is passed on this path.
        /// </summary>
        public async System.Threading.Tasks.Task<CEsitoOperazione> OttieniFileF24(
            string pUserName,
            string pPassword,
            string pCodPin,
            string pPIVA,
            string pCOD_SEG,
            DateTime pDataDa,
            DateTime pDataA,
            TipoFileF24Enum pTipoFileRichiesto,
            FormatoFile pFormatoRisultato,
            CancellationToken pCancellationToken,
            string pUtenteLicenza,
            string pPasswordLicenza,
            bool pAttivaGestioneLicenze,
            bool pMostraBrowser = false)
        {

            //prima di passare  per gli internal vedo in chiamata se mostrare a video la finestra del browser
            if(pMostraBrowser) formRef.MostraFinestraBrowser(false, false);  

            // Licence, visibility and cancellation settings go to the base class, then credentials
            // go into loginData, which ValidazioneParametri reads next.
            InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken);

            InizializzaDatiLogin(pUserName,
                                  pPassword,
                                  pCodPin,
                                  pCOD_SEG);

            // A fresh empty subject list is created here; the single subject is added only after
            // validation passes.
            _parametriLancio = new CGestoreFileF24.CParametriLancio(new List<CSoggettoFiscale>(), pDataDa, pDataA, pTipoFileRichiesto, pFormatoRisultato);
            _salvaFileCsv = false;

            // Called before validation, so it runs even for a call that then fails the parameter
            // checks.
            formRef.InizioLavoro();

            bool checkParametriIngresso = true;
            try
            {
                formRef.GestioneCafInterno = false;
                //validazione e reperimento parametri
                var risultatoValidazione = ValidazioneParametri(true, pPIVA);

                // Only the boolean of the validation tuple is used; the outcome returned to the
                // caller gets the generic message below.
                checkParametriIngresso = risultatoValidazione.Item2;

                if (!checkParametriIngresso)
                {
                    esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Errore nei parametri di lancio");
                    formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                    return esitoOperazione;
                }

                try
                {
                    // This runs after ValidazioneParametri, so a switch to internal CAF mode made
                    // there already makes this subject access as Delegato.
                    var soggettoFiscale = new CSoggettoFiscale(pPIVA, pPIVA);
                    if (_tipologiaUtente == TipologiaUtenza_Enum.CafCommercialista) soggettoFiscale.accedi_comeEnum = AccediCome_Enum.Delegato;
                    _parametriLancio.listaSoggettiFiscali.Add(soggettoFiscale);

                    // The base class's StartOperazioneAnnullabile runs NavigazioneF24, and its
                    // result replaces esitoOperazione.
                    esitoOperazione = await StartOperazioneAnnullabile(NavigazioneF24);

                }
                catch (Exception ex)
                {
                    // Both handlers turn any exception into an outcome through
                    // AssegnaEsitoDaEccezione with the same label, so the caller receives a result
                    // instead of an exception.
                    return AssegnaEsitoDaEccezione(ex, $"CGestoreFileF24 - OttieniFileF24 ");
                }
            }
            catch(Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, $"CGestoreFileF24 - OttieniFileF24 ");
            }


            return esitoOperazione;
        }

        /// <summary>
        /// chiamato soltanto dalla SDK
        /// </summary>
        public async Task<CEsitoOperazione> OttieniFileF24(
            string pUserName,
            string pPassword,
            string pCodPin,
            string pCOD_SEG,
            DateTime pDataDa,
            DateTime pDataA,
            List<CSoggettoFiscale> pListaSoggettiFiscali,
            TipoFileF24Enum pTipoFileRichiesto,
            FormatoFile pFormatoRisultato,
            CancellationToken pCancellationToken,
            string pUtenteLicenza,
            string pPasswordLicenza,
            bool pAttivaGestioneLicenze,
            bool pMostraBrowser = false,
            IProgress<CProgressoElaborazione> pProgress = null,
            TipologiaUtenza_Enum pTipologiaUtente = TipologiaUtenza_Enum.AmministratoreCondominio)
        {
            // All setup sits inside the try, so a failure while initializing also comes back as an
            // outcome.
            try
            {
                //prima di passare  per gli internal vedo in chiamata se mostrare a video la finestra del browser
                if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);

                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);

                InizializzaDatiLogin(pUserName,
                                      pPassword,
                                      pCodPin,
                                      pCOD_SEG);

                // On this path each subject's CSV is written under CartellaDownloadFiles and the
                // file path is recorded in that subject's outcome entry.
                _salvaFileCsv = true;
                _tipologiaUtente = pTipologiaUtente;
                _parametriLancio = new CGestoreFileF24.CParametriLancio(pListaSoggettiFiscali, pDataDa, pDataA, pTipoFileRichiesto, pFormatoRisultato);
                // NavigazioneF24 reports per-subject progress only when this field is not null.
                progress = pProgress;

                formRef.InizioLavoro();

                //validazione e reperimento parametri
                var risultatoValidazione = ValidazioneParametri();

                // Validation runs without a tax code here, so if empty credentials make it enter
                // internal CAF mode, the 'Codice Fiscale' check fails.
                if (!risultatoValidazione.Item2)
                {
                    esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Errore nei parametri di lancio");
                    formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                    return esitoOperazione;
                }

                esitoOperazione = await StartOperazioneAnnullabile(NavigazioneF24);

            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, $"CGestoreFileF24 - OttieniFileF24 ");
            }

            return esitoOperazione;
        }

        #region internal methods

        /// <summary>
        /// Reads the dates from _parametriLancio, which must be assigned before this is called.
        /// </summary>
        private (CEsitoOperazione, bool) ValidazioneParametri(bool pChiamataDaObridex = false, string pPIVA = "")
        {
            return ValidazioneParametri(_parametriLancio.pDataDa, _parametriLancio.pDataA, pChiamataDaObridex, pPIVA);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, returning false in Item2 with
        /// an error outcome in Item1: user name, password, PIN, secret code, tax code, then dates.
        /// SPID authentication skips the password and PIN checks; the secret code and tax code are
        /// required only in internal CAF mode.
        /// </summary>
        private (CEsitoOperazione, bool) ValidazioneParametri(DateTime pDataDa, DateTime pDataA, bool pChiamataDaObridex = false, string pPIVA = "")
        {
            (CEsitoOperazione, bool) returnValue = new ValueTuple<CEsitoOperazione, bool>(new CEsitoOperazione(), true);

            // CAF mode is recomputed on every call, so a previous run's value does not carry over.
            formRef.GestioneCafInterno = false;

            // Internal CAF mode is entered only without SPID, when user name, password and PIN are
            // all empty and the form reports CAF use as enabled; the login fields are then filled
            // from CDefaultUserData after Base64 decoding.
            if (!formRef.AutenticazioneConSPID && string.IsNullOrEmpty(loginData.UserName) && string.IsNullOrEmpty(loginData.Password) && string.IsNullOrEmpty(loginData.CodicePin) )
            {

                if (formRef.AbilitatoUsoCaf())
                {
                    formRef.GestioneCafInterno = true;
                    _tipologiaUtente = TipologiaUtenza_Enum.CafCommercialista;
                    loginData.UserName = CUtility.Base64Decode(CDefaultUserData.UserName);
                    loginData.Password = CUtility.Base64Decode(CDefaultUserData.Password);
                    loginData.CodicePin = CUtility.Base64Decode(CDefaultUserData.CodPin);
                    loginData.CodiceSegreto = CUtility.Base64Decode(CDefaultUserData.COD_SEG);
                }
            }

            if (string.IsNullOrEmpty(loginData.UserName))
            {
                returnValue.Item2 = false;
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreparametriLogin,
                "Non fornito parametro in ingresso 'Nome Utente'");

                // Each failed check also reports through SegnalaAnomalia before returning.
                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue;
            }

            if (!formRef.AutenticazioneConSPID && string.IsNullOrEmpty(loginData.Password))
            {
                returnValue.Item2 = false;
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreparametriLogin,
                "Non fornito parametro in ingresso 'Password'");

                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue;
            }

            if (!formRef.AutenticazioneConSPID && string.IsNullOrEmpty(loginData.CodicePin))
            {
                returnValue.Item2 = false;
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreparametriLogin,
                "Non fornito parametro in ingresso 'Codice Pin'");

                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue;
            }

            if (formRef.GestioneCafInterno && string.IsNullOrEmpty(loginData.CodiceSegreto))
            {
                returnValue.Item2 = false;
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreparametriLogin,
                "Non fornito parametro in ingresso 'Codice Segreto'");

                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue;
            }


            if (formRef.GestioneCafInterno && string.IsNullOrEmpty(pPIVA))
            {
                returnValue.Item2 = false;
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreparametriLogin,
                "Non fornito parametro in ingresso 'Codice Fiscale'");

                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue;
            }




            // DateTime.MinValue stands for a date that was not supplied.
            if (pDataDa == DateTime.MinValue || pDataA == DateTime.MinValue)
            {
                returnValue.Item2 = false;
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreIntervalloDate,
                "Non fornita data iniziale e/o finale");

                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue;
            }

            // Equal start and end dates pass; only a start later than the end fails.
            if (pDataDa > pDataA)
            {
                returnValue.Item2 = false;
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreIntervalloDate,
                "La data iniziale è successiva alla data finale");

                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue;
            }

            if (pDataA > DateTime.Today)
            {
                pDataA = DateTime.Today;
            }


            if (!returnValue.Item2)
            {
                returnValue.Item1.AssegnaEsito(
                EsitoOperazioneEnum.errore,
                TipoErroreEnum.erroreparametriLogin,
                "Errore nei parametri di lancio");

                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return returnValue; //ritorno tutti i possibili errori
            }
            return returnValue;
        }

        /// <summary>
        /// Runs one search on the already open 'Ricerca per data versamento' form and returns the
        /// CSV text with an outcome. Versamenti ticks the debit radio button and Compensazioni the
        /// credit one; any other type leaves the radio buttons unchanged. Empty text comes back
        /// with an error when the page shows neither a table nor a warning, or shows a warning, and
        /// with an avviso when no rows are found.
        /// </summary>
        private async Task<(string, CEsitoOperazione)> PrelevaFileCsv(TipoFileF24Enum pTipoFile, bool pIntestazioni)
        {
            var esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");

            string versamentiCompensazioni = "";

            string javascript = "";
            if (pTipoFile == TipoFileF24Enum.Versamenti)
            {
                versamentiCompensazioni = "Tipologia tributo: Debito";

                javascript = @"
                        document.querySelectorAll(""#D1_1"")[0].checked = true;
                    ";
                await formRef.getBrowser().ExecuteScriptAsync(javascript);
            }
            else if (pTipoFile == TipoFileF24Enum.Compensazioni)
            {
                versamentiCompensazioni = "Tipologia tributo: Credito";
                javascript = @"
                        document.querySelectorAll(""#C1_1"")[0].checked = true;
                    ";
                await formRef.getBrowser().ExecuteScriptAsync(javascript);
            }

            // Only used in the error message built when the site shows a warning.
            string debugCriteri = $"Criteri di ricerca, dalla data: {_parametriLancio.pDataDa} alla data:" +
                $" {_parametriLancio.pDataA} {versamentiCompensazioni}";


            // Both date inputs get their value set directly as zero-padded day, month and
            // four-digit year separated by slashes.
            javascript = @"
                document.querySelectorAll(""#dataDal_1"")[0].value = """ + _parametriLancio.pDataDa.ToString("dd/MM/yyyy") + @""";
                document.querySelectorAll(""#dataAl_1"")[0].value = """ + _parametriLancio.pDataA.ToString("dd/MM/yyyy") + @""";
            ";

            await formRef.getBrowser().ExecuteScriptAsync(javascript);

            // Submitting triggers the search; the steps below wait for its result.
            await formRef.querySelectorAllClick(".btn.btn-primary[type='submit']");

            var idElemDialogoErrore = ".notification.alert.alert-warning";

            //attendo che comparga tabella oppure messaggio di errore
            var okTabella = await formRef.WaitForVisibilityAlternativeValues("table.table", idElemDialogoErrore, 5);

            // False here means neither the result table nor the warning box was found in time
            // after the search.
            if (!okTabella)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Non trovata tabella con i risultati tributi ,nè messaggio di errore, dopo aver inserito criteri di ricerca";

                formRef.utility.SegnalaAnomalia(esito.descrizione);
                return (string.Empty, esito);
            }

            //gestione anomalia
            var esisteAnomalia = await formRef.querySelectorAll(idElemDialogoErrore);

            // A visible warning box means the search produced no table; its first paragraph text
            // becomes part of the error.
            if (esisteAnomalia)
            {
                string serializedMsg = "";

                // ExecuteScriptAsync returns the script result JSON-encoded, so the text arrives
                // quoted and escaped and must be deserialized as a string before tabs and newlines
                // are stripped.
                serializedMsg = await formRef.getBrowser().ExecuteScriptAsync($@"document.querySelectorAll('.notification.alert.alert-warning > div > p')[0].textContent;");

                var messaggioErroreAde = JsonSerializer.Deserialize<string>(serializedMsg);

                messaggioErroreAde = messaggioErroreAde.Replace("\n", "").Replace("\t", "");

                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore ricerca tributi f24: " + debugCriteri + " " + messaggioErroreAde;

                Logga(esito.descrizione, LogGravitaEnum.warning);
                return (string.Empty, esito);
            }

            // Waits up to 30 for the 'Totale versato' heading before reading the table; the wait's
            // result is not checked.
            await formRef.WaitForVisibilityText("h3.h4 em", "textContent", "Totale versato", 30);

            List<CTributiF24> tributi = await getTributiF24FromTable();

            // A JSON null from the page deserializes to null and is reported like an empty table,
            // as an avviso rather than an error.
            if (tributi == null)
            {
                esito.esito = EsitoOperazioneEnum.avviso;
                esito.descrizione = "Nel periodo indicato non risultano versamenti di ritenuta";

                return (string.Empty, esito);
            }
            if (tributi.Count > 0)
            {
                // Nothing in this class clears DatiF24Scaricati, so rows accumulate across
                // subjects, across both searches of a 'Tutti' run and across calls on the same
                // instance.
                DatiF24Scaricati.AddRange(tributi);
                // pIntestazioni decides whether a header row is requested;
                // ElaborazioneDiUnSingoloSoggettoFiscale uses it to emit the header only once.
                string csv = CTributiF24.GeneraFileCsv(tributi, pIntestazioni);

                return (csv, esito);
            }
            else
            {
                esito.esito = EsitoOperazioneEnum.avviso;
                esito.descrizione = "Nel periodo indicato non risultano versamenti di ritenuta";

                return (string.Empty, esito);
            }
        }



        /// <summary>
        /// Logs in once, then processes each subject in list order within the same browser session.
        /// A login failure ends the whole run with an error, while failures for a single subject
        /// are recorded as subject entries in esitoOperazione and the loop moves on.
        /// </summary>
        private async Task<CEsitoOperazione> NavigazioneF24()
        {
            await InizializzaWebBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home");

            // Set to ok before login so that only explicit failures below change it.
            esitoOperazione.esito = EsitoOperazioneEnum.ok;

            await formRef.NavigaEAttendiPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/home", 30);

            //attesa del messaggio errore, schermata finale, dialogo
            var esitoLogin = await _gestoreLogin.EseguiLoginSeNecessario(loginData, true);

            if (esitoLogin.esito != EsitoOperazioneEnum.ok)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, esitoLogin.descrizione);
                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }
            // Waits up to 30 for the cassetto fiscale page after login; the result is not checked.
            await _gestoreCassettoFiscale.VerificaSePaginaCaricata(30);

            _counter = 0;
            foreach (var soggettofiscale in _parametriLancio.listaSoggettiFiscali)
            {

                _counter++;

                // The percentage uses integer division: with 3 subjects the reports give 33, 66
                // and 100. An empty list never enters the loop, so Count is never a zero divisor
                // here.
                if (progress != null && _parametriLancio.listaSoggettiFiscali != null) progress.Report(new CProgressoElaborazione()
                {
                    NumeroElemento = _counter,
                    PercentualeAvanzamento = (_counter * 100) / _parametriLancio.listaSoggettiFiscali.Count,
                    TotaleElementi = _parametriLancio.listaSoggettiFiscali.Count,
                    MessaggioPersonalizzato = $"Elaborazione soggetto fiscale {soggettofiscale.ToString()} ({_counter} di {_parametriLancio.listaSoggettiFiscali.Count})"
                });
                // The bool result is not used; per-subject failures are already recorded inside
                // esitoOperazione.
                await ElaborazioneDiUnSingoloSoggettoFiscale(soggettofiscale);
            }

            // Reached only after a successful login, because the login-failure branch returns
            // earlier.
            formRef.OnLavoroCompletato(null);

            return esitoOperazione;
        }


        /// <summary>
        /// Creates a folder named after the tax code under CartellaDownloadFiles only when the form
        /// asks for one folder per subject; a failure adds an error entry for that subject and
        /// processing continues.
        /// </summary>
        private void CreaCartellaPerSoggettoFiscale(string cfSoggettoFiscale)
        {
            try
            {


                if (formRef.SeparaInCartellePerCondominio)
                {
                    //creazione cartella di destinazione se
                    string path = System.IO.Path.Combine(formRef.CartellaDownloadFiles, cfSoggettoFiscale);
                    if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                esitoOperazione.AggiungiEsitoSoggetto(cfSoggettoFiscale,
                                                        EsitoOperazioneEnum.errore,
                                                        TipoErroreEnum.erroreImprevisto,
                                                        $"Impossibile creare la cartella per il soggetto fiscale: " + ex.Message,
                                                        false);

            }

        }
        /// <summary>
        /// Takes one subject from cassetto access through Consultazioni, Versamenti and Ricerche
        /// tributi F24, fetches the CSV and either saves it or stores it in the outcome. Returns
        /// true only when CSV text with the expected header was saved or stored; every failure adds
        /// an entry for the subject to esitoOperazione and returns false.
        /// </summary>
        private async Task<bool> ElaborazioneDiUnSingoloSoggettoFiscale(CSoggettoFiscale pSoggettoFiscale)
        {
            Logga($"inizio elaborazione per il soggetto fiscale " + pSoggettoFiscale?.ToString(), LogGravitaEnum.per_utente);

            // The folder is created before any navigation, so it exists even if this subject fails
            // later.
            CreaCartellaPerSoggettoFiscale(pSoggettoFiscale.cf_piva);

            // Subjects accessed as Incaricato need the user type switched first; a failure there
            // stops this subject.
            if (pSoggettoFiscale.accedi_comeEnum == AccediCome_Enum.Incaricato)
            {
                var esitoCambioUtenza = await _gestoreCassettoFiscale.SelezionaTipoUtenzaComeIncaricato(pSoggettoFiscale.cf_piva, false);
                if (esitoCambioUtenza.esito != EsitoOperazioneEnum.ok)
                {
                    var subEsito = esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                        EsitoOperazioneEnum.errore,
                                                        TipoErroreEnum.licenzaCondominioNonPresente,
                                                        esitoCambioUtenza.descrizione,
                                                        false);

                    formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    return false;
                }
            }
            // Only an explicit errore stops the subject here; other non-ok outcomes let navigation
            // continue.
            var esitoAccessoCassettoFiscale = await _gestoreCassettoFiscale.AccediCassettoFiscale(pSoggettoFiscale, this.loginData);
            if (esitoAccessoCassettoFiscale.esito == EsitoOperazioneEnum.errore)
            {
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                        EsitoOperazioneEnum.errore,
                                                        TipoErroreEnum.licenzaCondominioNonPresente,
                                                        $"Errore durante l'accesso al cassetto fiscale del soggetto {pSoggettoFiscale?.ToString()} : " + esitoAccessoCassettoFiscale.descrizione,
                                                        true);

                formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                return false;
            }



            //navigazione fino a ricerca F24
            await AttesaPseudoUmana(200, 1500);
            //elemento Consultazioni
            string elConsultazioniDOM = "a[href='https://cassetto.agenziaentrate.gov.it/cassfisc-web']";

            // Each menu step waits up to 30 for its link and, if the link is missing, records a
            // navigation error for this subject.
            var esisteConsultazioni = await formRef.WaitForVisibility(elConsultazioniDOM, 30);

            if (!esisteConsultazioni)
            {
                AggiungiSottoEsitoErrore(pSoggettoFiscale.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Non trovato pulsante 'Consultazioni' nella pagina del cassetto fiscale", true);
                return false;
            }

            await formRef.querySelectorAllClick(elConsultazioniDOM);
            await AttesaPseudoUmana(200, 1500);

            //elemento Versamenti
            string elVersamentiDOM = "a[href='/cassfisc-web/CassettoFiscaleServlet?Ric=VERS']";
            var esisteVersamenti = await formRef.WaitForVisibility(elVersamentiDOM, 30);

            if (!esisteVersamenti)
            {
                AggiungiSottoEsitoErrore(pSoggettoFiscale.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Non trovato pulsante 'Versamenti' nella pagina del cassetto fiscale", true);
                return false;

            }

            await formRef.querySelectorAllClick(elVersamentiDOM);

            await AttesaPseudoUmana(200, 1500);
            //elemento Ricerche Tributi F24
            string elRicercheTributiF24DOM = "a[href='/cassfisc-web/CassettoFiscaleServlet?Ric=F24Sel']";
            string elMessaggioErrore = "h3.notification-title"; //Informazioni non prsenti

            // Either the F24 search link or a notification title may appear, within 10; the
            // notification is checked below for the no-data message.
            var esisteRicercheTributiF24 = await formRef.WaitForVisibilityAlternativeValues(elRicercheTributiF24DOM, elMessaggioErrore, 10);

            if (!esisteRicercheTributiF24)
            {
                AggiungiSottoEsitoErrore(pSoggettoFiscale.cf_piva, TipoErroreEnum.erroreNavigazioneSitoAdE, "Non trovato pulsante 'Ricerche tributi f24' nella pagina del cassetto fiscale", true);
                return false;
            }

            var esisteBottoneRicercheTributiF24 = await formRef.WaitForVisibility(elRicercheTributiF24DOM, 30);

            // A notification whose text includes 'Informazioni non presenti' means the subject has
            // no data, so the subject stops before clicking the search link.
            var esisteAnomalia = await formRef.querySelectorAllWithText(elMessaggioErrore, "textContent", "Informazioni non presenti", false);
            if (esisteAnomalia)
            {
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                        EsitoOperazioneEnum.errore,
                                                        TipoErroreEnum.erroreNavigazioneSitoAdE,
                                                        $"Dati non presenti  per il soggetto fiscale {pSoggettoFiscale}",
                                                        false);

                formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                return false;
            }



            await formRef.querySelectorAllClick(elRicercheTributiF24DOM);
            await AttesaPseudoUmana(200, 1500);

            string ContenutoFileCSV = "";


            // The search page is recognised by its heading text within 6; without it the subject
            // is reported as having no data.
            var okCaricata = await formRef.WaitForVisibilityText("#tabf-1 > h2", "textContent", "Ricerca per data versamento", 6);

            if (!okCaricata)
            {
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                   EsitoOperazioneEnum.errore,
                                                   TipoErroreEnum.erroreNavigazioneSitoAdE,
                                                   $"Dati non presenti  per il soggetto fiscale {pSoggettoFiscale}",
                                                   false);

                formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                return false;
            }

            // The header is requested for the first part; in a 'Tutti' run it is left out of the
            // compensations part when the payments part produced text.
            bool creaRigaIntestazioniCSV = true;

            // For a single type, any non-ok result, including the avviso for no rows, stops this
            // subject with that result's level.
            if (_parametriLancio.pTipoFileRichiesto != TipoFileF24Enum.Tutti)
            {
                var risposta = await PrelevaFileCsv(_parametriLancio.pTipoFileRichiesto, creaRigaIntestazioniCSV);
                if (risposta.Item2.esito != EsitoOperazioneEnum.ok)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                       risposta.Item2.esito,
                                                       TipoErroreEnum.nonDefinito,
                                                       risposta.Item2.descrizione + $" per il soggetto {pSoggettoFiscale?.ToString()}",
                                                       true);

                    Logga(risposta.Item2.descrizione, LogGravitaEnum.per_utente);
                    return false;
                }


                ContenutoFileCSV = risposta.Item1;
            }
            else
            {
                // Both searches run on the same form one after the other, and their outcomes are
                // not checked; only the joined text matters. Example: payments give a header plus
                // 2 rows and compensations give 1 row without a header, joined into one CSV; if
                // payments are empty, compensations carry the header.
                string fileCsvVersamenti = "";
                var risposta = await PrelevaFileCsv(TipoFileF24Enum.Versamenti, creaRigaIntestazioniCSV);

                fileCsvVersamenti = risposta.Item1;

                if (!string.IsNullOrEmpty(fileCsvVersamenti)) creaRigaIntestazioniCSV = false;

                string fileCompensazioni = "";
                risposta = await PrelevaFileCsv(TipoFileF24Enum.Compensazioni, creaRigaIntestazioniCSV);
                fileCompensazioni = risposta.Item1;

                ContenutoFileCSV = fileCsvVersamenti + fileCompensazioni;
            }

            // Text is accepted only if it contains the quoted selezione;data;tributo header
            // sequence, so text with no header row counts as no data.
            if (!string.IsNullOrEmpty(ContenutoFileCSV) && ContenutoFileCSV.Contains("\"selezione\";\"data\";\"tributo\""))
            {
                // Writes to a folder per subject under CartellaDownloadFiles, created here whether
                // or not CreaCartellaPerSoggettoFiscale already made it.
                if (_salvaFileCsv)
                {
                    //salvataggio file come csv
                    string percorsoCompleto = System.IO.Path.Combine(formRef.CartellaDownloadFiles, pSoggettoFiscale.cf_piva);
                    if (!System.IO.Directory.Exists(percorsoCompleto)) System.IO.Directory.CreateDirectory(percorsoCompleto);



                    string nomeFile = GetNomeFileCsv(pSoggettoFiscale);

                    percorsoCompleto = System.IO.Path.Combine(percorsoCompleto, nomeFile);

                    try
                    {
                        // WriteAllText overwrites an existing file of the same name, such as one
                        // written earlier on the same day for the same subject.
                        System.IO.File.WriteAllText(percorsoCompleto, ContenutoFileCSV);
                    }
                    catch (Exception ex)
                    {
                        string msg = "Errore durante il salvataggio del file " + nomeFile + " " + $"per il soggetto fiscale {pSoggettoFiscale} : {ex.Message}";

                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                        EsitoOperazioneEnum.errore,
                                                        TipoErroreEnum.nonDefinito,
                                                        msg,
                                                        true);
                        formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                        return false;
                    }

                    Logga($"Completata generazione file dati f24 {nomeFile}", LogGravitaEnum.successo);
                    // The saved path is attached to the subject's ok entry through pPercorsoFile.
                    esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                        EsitoOperazioneEnum.ok,
                                                        TipoErroreEnum.nonDefinito,
                                                        $"Completata generazione file dati f24 {nomeFile}",
                                                        false,
                                                        pPercorsoFile: percorsoCompleto);
                    return true;
                }
                else
                {
                    // Without saving, the whole CSV is Base64-encoded into datoAggiuntivo and the
                    // overall outcome is set to ok; each subject processed this way overwrites the
                    // previous value.
                    esitoOperazione.datoAggiuntivo = CUtility.Base64Encode(ContenutoFileCSV);
                    esitoOperazione.esito = EsitoOperazioneEnum.ok;
                    return true;
                }



            }
            else
            {
                // Reached when the text is empty or lacks the header; after recording the error,
                // control falls through to return false.
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pSoggettoFiscale.cf_piva,
                                                        EsitoOperazioneEnum.errore,
                                                        TipoErroreEnum.erroreNavigazioneSitoAdE,
                                                        $"Dati non presenti  per il soggetto fiscale {pSoggettoFiscale}",
                                                        false);

                formRef.utility.SegnalaAnomalia(subEsito.descrizione);
            }
            return false;
        }






        //metodo per prelevare record da pagina tabella
        public async Task<List<CTributiF24>> getTributiF24FromTable()
        {
            // Runs a script that turns the first 'table.table' on the page into an array of row
            // objects and deserializes the JSON result into CTributiF24 items. Row 0 is skipped as
            // the header, cells 0 to 6 fill data, tributo, descrtributo, rateazione, anno, debito
            // and credito in that order, selezione gets the row index as text, and a row whose
            // first cell is 'Totali' is dropped. Tabs, newlines, ' €' and &nbsp; are removed from
            // each cell's HTML.
            var result = new List<CTributiF24>();

            //script per convertire tabella in json
            var codiceJavascript = @"
                 function tableToJson(table) { 
                        var data = [];
                        for (var i=1; i<table.rows.length; i++) { 
                            var tableRow = table.rows[i]; 
                            var rowData = {
                              selezione:'',
                              data:'',
                              tributo:'',
                              descrtributo:'',
                              rateazione:'',
                              anno:'',
                              debito:'',
                              credito:'',                            
                            }; 
                            for (var j=0; j<tableRow.cells.length; j++) {
                            	var valore = tableRow.cells[j].innerHTML;
                                valore = valore.replaceAll('\t','');
                                valore = valore.replaceAll('\n','');
                                valore = valore.replaceAll(' €','');
                                valore = valore.replaceAll('&nbsp;','');
                            	rowData.selezione = i+'';
                                rowData.data = (j==0) ? valore : rowData.data;
                                rowData.tributo = (j==1) ? valore : rowData.tributo;
                                rowData.descrtributo = (j==2) ? valore : rowData.descrtributo;
                                rowData.rateazione = (j==3) ? valore : rowData.rateazione;
                                rowData.anno = (j==4) ? valore : rowData.anno;
                                rowData.debito = (j==5) ? valore : rowData.debito;
                                rowData.credito = (j==6) ? valore : rowData.credito;
                            } 
                            if (rowData.data == 'Totali')
                                continue;
                            data.push(rowData); 
                        } 
                        return data; 
                    }


                    var tabella = document.querySelectorAll('table.table')[0];
                    tableToJson(tabella);                    
            ";

            // The script's last expression is its result; it comes back as JSON text whose keys
            // must match CTributiF24's property names for JsonSerializer's default case-sensitive
            // mapping.
            string execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);

            if (execJSResult != null)
            {
                // A JSON null result deserializes to null, which replaces the empty list and is
                // handled by PrelevaFileCsv.
                result = JsonSerializer.Deserialize<List<CTributiF24>>(execJSResult);
            }

            return result;
        }



        /// <summary>
        /// The name is built from the subject's ToString text, '_tributiF24_', today's date as
        /// yyyyMMdd and '.csv', then passed through CUtility.CleanFileName; for example, a subject
        /// printed as ABC gives ABC_tributiF24_ followed by eight date digits and .csv.
        /// </summary>
        string GetNomeFileCsv(CSoggettoFiscale pSoggettoFiscale)
        {
            return CUtility.CleanFileName(pSoggettoFiscale?.ToString() + $"_tributiF24_" + DateTime.Now.ToString("yyyyMMdd") + ".csv");
        }

        #endregion
    }
}
