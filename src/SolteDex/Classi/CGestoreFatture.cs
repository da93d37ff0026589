/*
 * Two browser runs on the Revenue Agency portal share this manager: downloading electronic
 * invoices for a list of tax subjects, and submitting intermediary delegation requests. Each
 * public entry point stores its parameters, checks authorization and inputs, and runs its
 * navigation through StartOperazioneAnnullabile. The invoice run logs in once. Then, for each
 * subject, it switches working identity, enters the invoice service, splits the date range into
 * three-month windows, reads each results table with a script and downloads every invoice not
 * filtered out. Each file goes to AggiungiFatturaAdElencoScaricate together with listaFatture and
 * the optional storage, and per-subject outcomes collect in the shared esitoOperazione.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelreRenDLL.Classi.Dati;
using SolteDex.Classi.Dati;
using static SolteDex.Classi.CUtilityFattureXML;

namespace SolteDex.Classi
{
    /// <summary>
    /// Fatture elettroniche dal portale Fatture e Corrispettivi dell'Agenzia delle Entrate (elenco, download dei file XML/P7M
    /// nella cartella scelta, dati per la lista a video e l'archivio) e invio delle richieste di delega degli intermediari
    /// </summary>
    public class CGestoreFatture : CGestoreBase
    {
        private const string C_ID_DATA_DA = "#dataDa";
        private const string C_ID_DATA_A = "#dataA";
        private const string C_ID_TABELLA = "table.table";
        /// <summary>
        /// The results page shows either the table or this info box when nothing matches;
        /// CercaFatture waits for whichever comes first.
        /// </summary>
        private const string C_ID_NESSUN_RISULTATO = ".alert.alert-info";
        private const string C_ID_ERRORE = ".alert.alert-danger";
        private const string C_ID_ESITO_OK = ".alert.alert-success";
        /// <summary>
        /// The same delegator field name is used both by the delegate identity switch and by the
        /// delegation request form.
        /// </summary>
        private const string C_ID_CF_DELEGANTE = "input[name='cfDelegante']";
        private const string C_ID_CF_RAPPRESENTANTE = "input[name='cfRappresentante']";
        private const string C_ID_CF_INTERMEDIARIO = "input[name='cfIntermediario']";
        private const string C_TESTO_DOWNLOAD = "Download file fattura";
        /// <summary>
        /// Window length in months used by PeriodiDiRicerca.
        /// </summary>
        private const int C_MESI_MASSIMI_RICERCA = 3;

        // righe dell'elenco fatture: le colonne nell'ordine di CRigaElencoFatture, più il collegamento al dettaglio
        private const string C_JS_ELENCO_FATTURE = @"(function() {
            var righe = [];
            var tabella = document.querySelector('table.table');
            for (var i = 1; i < tabella.rows.length; i++) {
                var c = tabella.rows[i].cells;
                if (c.length < 9) continue;
                var link = tabella.rows[i].querySelector('a');
                righe.push({ TipoDocumento: c[0].textContent.trim(), NumeroFattura: c[1].textContent.trim(), DataEmissione: c[2].textContent.trim(),
                             IdentificativoFornitore: c[3].textContent.trim(), NomeFornitore: c[4].textContent.trim(), Imponibile: c[5].textContent.trim(),
                             Imposta: c[6].textContent.trim(), Sdi: c[7].textContent.trim(), FattureConsegnate: c[8].textContent.trim(),
                             Link: link ? link.href : '' });
            }
            return righe;
        })();";

        /// <summary>
        /// When false, a subject not yet subscribed to the consultation service gets a warning and
        /// is skipped. When true, the subscription is made, but that subject still gets no download
        /// in this run.
        /// </summary>
        public bool aderisciAutomaticamenteServizio { get; set; } = false;
        /// <summary>
        /// On by default. Only while it is true are invoices whose SDI code is in sdiEsclusi
        /// skipped.
        /// </summary>
        public bool escludiSDITMax { get; set; } = true;
        /// <summary>
        /// When set, OttieniFattureXML downloads nothing: it runs the assignment check instead and
        /// returns its condominium list in datoAggiuntivo.
        /// </summary>
        public bool estraiSoloCondominiAmministrati { get; set; } = false;

        /// <summary>
        /// Replaced by an empty list at the start of each invoice run. The private setter keeps
        /// replacement inside this class.
        /// </summary>
        public List<CDatiFattura> listaFatture { get; private set; } = new List<CDatiFattura>();

        private readonly CGestoreLogin _gestoreLogin;
        /// <summary>
        /// Parameters of the current invoice run. It is null until OttieniFattureXML sets it, so
        /// Validazione and the invoice navigation can run only after that call.
        /// </summary>
        private CParametriLancio _parametriLancio;
        private List<CRichiestaDelega> _richiesteDelega = new List<CRichiestaDelega>();
        /// <summary>
        /// Written into the intermediary field of each request when the form shows that field.
        /// </summary>
        private string _cfIntermediario = "";

        /// <summary>
        /// Snapshot of the launch arguments, with null lists replaced by empty ones, so the later
        /// steps read the lists without null checks.
        /// </summary>
        private class CParametriLancio
        {
            public DateTime dataDa { get; set; }
            public DateTime dataA { get; set; }
            public List<CSoggettoFiscale> listaSoggettiFiscali { get; set; } = new List<CSoggettoFiscale>();
            public List<string> filtroPivaFornitore { get; set; } = new List<string>();
            public List<string> fattureDaEscludere { get; set; } = new List<string>();
            public List<string> sdiEsclusi { get; set; } = new List<string>();
            public bool soloVerifica { get; set; }
            public bool suddividiPerSDI { get; set; }
            public bool salvaPdf { get; set; }
            public bool fattureEmesse { get; set; }
            public bool convertiP7mInXml { get; set; }
            public IFatturaStorage fatturaStorage { get; set; }
            public bool scaricaSeGiaInStorage { get; set; }
            public bool scaricaSeGiaInCartella { get; set; }
        }

        public CGestoreFatture(FrmEdge pFormRef) : base(pFormRef)
        {
            _gestoreLogin = new CGestoreLogin(pFormRef);
        }

        #region Metodi pubblici

        // pVerificaDurc: i DURC dei fornitori li verifica la lista delle fatture a video (UcListaFatture), non lo scarico
        public async Task<CEsitoOperazione> OttieniFattureXML(string pUserName, string pPassword, string pCodPin, DateTime pDataDa, DateTime pDataA,
            List<string> pCondomini, List<string> pFiltroPivaFornitore, List<string> pFattureDaEscludere, CancellationToken pCancellationToken,
            string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze, List<string> pListaSdiEsclusi = null, bool pMostraBrowser = false,
            bool pSoloVerifica = false, IProgress<CProgressoElaborazione> pProgress = null, TipologiaUtenza_Enum pTipologiaUtente = TipologiaUtenza_Enum.AmministratoreCondominio,
            List<CSoggettoFiscale> pListaSoggettiFiscali = null, bool pSuddividiPerSDI = false, bool pVerificaDurc = false, bool pSalvaPdf = false,
            bool pFattureEmesse = false, bool pConvertiP7mInXml = false, IFatturaStorage pFatturaStorage = null,
            bool pScaricaSeGiaInStorage = true, bool pScaricaSeGiaInCartella = true)
        {
            // This branch returns before InizializzaDatiGenerali and formRef.Autorizzazione. The
            // whole run, parameters and result included, belongs to CGestoreVerificaIncarichi.
            if (estraiSoloCondominiAmministrati)
            {
                // solo l'elenco dei soggetti di cui l'utente è incaricato: lo estrae la verifica incarichi
                var gestoreIncarichi = new CGestoreVerificaIncarichi(formRef);
                CEsitoOperazione esitoIncarichi = await gestoreIncarichi.VerificaIncarichi(pUserName, pPassword, pCodPin, pCancellationToken,
                                                      pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pProgress);
                esitoIncarichi.datoAggiuntivo = gestoreIncarichi.listaCondomini;
                return esitoIncarichi;
            }

            try
            {
                if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);
                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);
                InizializzaDatiLogin(pUserName, pPassword, pCodPin);

                // i soggetti sono quelli dei codici fiscali richiesti; senza dati del soggetto si accede come incaricato, o come delegato se Caf
                var soggetti = (pCondomini ?? new List<string>()).Select(cf =>
                    pListaSoggettiFiscali?.FirstOrDefault(s => string.Equals(s.cf_piva, cf, StringComparison.OrdinalIgnoreCase))
                    ?? new CSoggettoFiscale("", cf) { accedi_comeEnum = pTipologiaUtente == TipologiaUtenza_Enum.CafCommercialista ? AccediCome_Enum.Delegato : AccediCome_Enum.Incaricato });

                // soggetti is a deferred query, and ToList here evaluates it once. Codes match
                // case-insensitively, and a repeated code in pCondomini gives a subject that is
                // processed twice. Example: with the Caf user type and a code not found in
                // pListaSoggettiFiscali, a new subject is built from the code alone and accessed
                // as Delegato; a code that is found keeps its own access mode.
                _parametriLancio = new CParametriLancio
                {
                    dataDa = pDataDa,
                    dataA = pDataA,
                    listaSoggettiFiscali = soggetti.ToList(),
                    filtroPivaFornitore = pFiltroPivaFornitore ?? new List<string>(),
                    fattureDaEscludere = pFattureDaEscludere ?? new List<string>(),
                    sdiEsclusi = pListaSdiEsclusi ?? new List<string>(),
                    soloVerifica = pSoloVerifica,
                    suddividiPerSDI = pSuddividiPerSDI,
                    salvaPdf = pSalvaPdf,
                    fattureEmesse = pFattureEmesse,
                    convertiP7mInXml = pConvertiP7mInXml,
                    fatturaStorage = pFatturaStorage,
                    scaricaSeGiaInStorage = pScaricaSeGiaInStorage,
                    scaricaSeGiaInCartella = pScaricaSeGiaInCartella
                };
                // Emptied before the authorization check, so a refused or failed run leaves an
                // empty list instead of the previous run's invoices.
                listaFatture = new List<CDatiFattura>();

                // A refused authorization is returned as it is, without touching esitoOperazione
                // or starting the work.
                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok) return esitoAuth;

                formRef.InizioLavoro();
                // Validazione reads both loginData and _parametriLancio, which is why it runs only
                // after both are set above.
                CEsitoOperazione esitoValidazione = Validazione();
                if (esitoValidazione.esito != EsitoOperazioneEnum.ok)
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nei parametri di lancio: {esitoValidazione.descrizione}");

                // Only a cancellation is handled inside. Any other exception, including a browser
                // that fails to start, reaches the catch below and becomes an error result.
                esitoOperazione = await StartOperazioneAnnullabile(NavigazioneFatture);
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreFatture - OttieniFattureXML");
            }
            return esitoOperazione;
        }

        public async Task<CEsitoOperazione> InviaRichiesteDelegheAsync(string pUserName, string pPassword, string pCodPin, string pPIVA, string pCOD_SEG,
            List<CRichiestaDelega> pListaRichieste, CancellationToken pCancellationToken, bool pMostraBrowser,
            string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze = false)
        {
            try
            {
                if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);
                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken);
                InizializzaDatiLogin(pUserName, pPassword, pCodPin, pCOD_SEG);
                // Example: with an empty pPIVA and user name U, U is the intermediary code.
                _cfIntermediario = string.IsNullOrEmpty(pPIVA) ? pUserName : pPIVA;
                _richiesteDelega = pListaRichieste ?? new List<CRichiestaDelega>();

                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok) return esitoAuth;

                formRef.InizioLavoro();
                if (string.IsNullOrEmpty(loginData.UserName))
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Nome Utente'");
                // A null or empty request list stops the run after authorization but before any
                // login.
                if (_richiesteDelega.Count == 0)
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, "Non fornito l'elenco delle richieste di delega da inviare");

                esitoOperazione = await StartOperazioneAnnullabile(NavigazioneDeleghe);
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreFatture - InviaRichiesteDelegheAsync");
            }
            return esitoOperazione;
        }

        /// <summary>
        /// Sceglie come utenza di lavoro il soggetto fiscale di cui l'utente è incaricato
        /// </summary>
        public async Task<bool> SelezionaTipoUtenza(string pCfSoggetto)
        {
            // The login manager's result becomes a flag, and the description of a failure is lost.
            return (await _gestoreLogin.SelezionaUtenzaDiLavoro(pCfSoggetto)).IsOk;
        }

        #endregion

        /// <summary>
        /// The checks run in this order and the first failure is returned: user name, at least one
        /// subject, both dates set (DateTime.MinValue counts as unset), then dataDa not after
        /// dataA. Equal dates pass.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione esito = base.Validazione();
            if (string.IsNullOrEmpty(loginData.UserName))
                return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Nome Utente'");
            if (_parametriLancio.listaSoggettiFiscali.Count == 0)
                return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito elenco di soggetti fiscali su cui operare");
            if (_parametriLancio.dataDa == DateTime.MinValue || _parametriLancio.dataA == DateTime.MinValue)
                return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreIntervalloDate, "Non fornita data iniziale e/o finale");
            if (_parametriLancio.dataDa > _parametriLancio.dataA)
                return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreIntervalloDate, "La data iniziale è successiva alla data finale");
            return esito;
        }

        // Avvia il browser e accede all'area riservata AdE; se il login non riesce l'esito dell'operazione è l'errore del login
        private async Task<bool> AccediAreaRiservata(string pMessaggio)
        {
            Logga(pMessaggio, LogGravitaEnum.dettagliato);
            await InizializzaWebBrowser(CGlobaliUrl.C_URLLOGIN);
            // Logs in only if needed, so a browser already logged in from an earlier run goes
            // straight on.
            CEsitoOperazione esitoLogin = await _gestoreLogin.EseguiLoginSeNecessario(loginData, true);
            if (esitoLogin.esito == EsitoOperazioneEnum.ok) return true;
            // On failure, esitoOperazione takes the login's description, and the caller returns
            // it.
            AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, esitoLogin.descrizione);
            return false;
        }

        #region Fatture

        private async Task<CEsitoOperazione> NavigazioneFatture()
        {
            if (!await AccediAreaRiservata("Inizio navigazione fatture")) return esitoOperazione;

            // The total is the number of subjects. Example with 4 subjects: the message text is
            // built before the increment and says "1 di 4", then the report shows element 1 at
            // 25%.
            ResettaContatoreUnitaLavoroProgress();
            NrTotaleUnitaDaElaborare = _parametriLancio.listaSoggettiFiscali.Count;
            foreach (CSoggettoFiscale soggetto in _parametriLancio.listaSoggettiFiscali)
            {
                // Cancellation is checked before each subject and, further in, before each invoice
                // and during the random waits.
                cancellationToken.ThrowIfCancellationRequested();
                ComunicaAggiornamentoProgresso(true, soggetto,
                    $"Elaborazione soggetto fiscale {soggetto.cf_piva} ({NrUnitaElaborate + 1} di {NrTotaleUnitaDaElaborare})",
                    $"inizio elaborazione per il soggetto fiscale {soggetto}");
                // A failure for one subject is recorded as its sub-result, and the loop goes on
                // with the next subject.
                await ElaborazioneDiUnSoggettoFiscale(soggetto);
            }
            ComunicaFineProgresso();
            // Reached only when the loop completes; a cancellation skips it by throwing.
            formRef.OnLavoroCompletato(null);
            return esitoOperazione;
        }

        private async Task ElaborazioneDiUnSoggettoFiscale(CSoggettoFiscale pSoggetto)
        {
            string cf = pSoggetto.cf_piva;
            // MeStesso selects the user's own identity with an empty tax code, and Delegato goes
            // through the delegate page. Every other mode, unset included, selects the subject as
            // an assigned user.
            CEsitoOperazione esitoUtenza = pSoggetto.accedi_comeEnum switch
            {
                AccediCome_Enum.MeStesso => await _gestoreLogin.SelezionaUtenzaDiLavoro(""),
                AccediCome_Enum.Delegato => await SelezionaUtenzaDelegato(cf),
                _ => await _gestoreLogin.SelezionaUtenzaDiLavoro(cf)
            };
            if (!esitoUtenza.IsOk)
            {
                AggiungiSottoEsitoErrore(cf, esitoUtenza.codiceErrore, $"Soggetto fiscale {pSoggetto}: {esitoUtenza.descrizione}");
                return;
            }
            // When AccediServizioFatture returns false it has already recorded the subject's
            // sub-result.
            if (!await AccediServizioFatture(cf)) return;
            // With soloVerifica the run stops after entering the service, with an ok sub-result
            // and no search.
            if (_parametriLancio.soloVerifica)
            {
                AggiungiSottoEsitoOK(cf, $"Accesso al servizio Fatture e Corrispettivi verificato per il soggetto fiscale {pSoggetto}");
                return;
            }

            int scaricate = 0;
            // Downloads are counted across all windows. If a search fails, the subject ends with
            // the error already recorded and no final ok sub-result.
            foreach ((DateTime dataDa, DateTime dataA) in PeriodiDiRicerca())
            {
                List<CRigaElencoFatture> righe = await CercaFatture(cf, dataDa, dataA);
                if (righe == null) return;
                foreach (CRigaElencoFatture riga in righe)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // The count includes invoices found in a folder and those whose list step only
                    // warned. Excluded invoices, those already archived and failed downloads are
                    // not counted.
                    if (await ScaricaFattura(pSoggetto, riga)) scaricate++;
                }
            }
            AggiungiSottoEsitoOK(cf, $"Scaricate {scaricate} fatture per il soggetto fiscale {pSoggetto}");
        }

        // L'intermediario delegato sceglie il cliente nella pagina delle utenze di lavoro del portale fatture ('Delega diretta')
        private async Task<CEsitoOperazione> SelezionaUtenzaDelegato(string pCf)
        {
            // The 'Delega diretta' label is clicked. If it is missing, the user has no direct
            // delegations at all, which differs from lacking one for this subject.
            await formRef.NavigaEAttendiPagina(CGlobaliFatture.C_URLCAMBIAUTENZACOMMERCIALISTI, CGlobaliFatture.C_TIMEOUT);
            await _gestoreLogin.VerificaSePaginaCaricata();
            if (!await formRef.querySelectorAllWithText("label", "textContent", "Delega diretta", true))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nessunaDelega, "L'utente non ha deleghe dirette per il servizio Fatture e Corrispettivi");
            await ValorizzaInputAngular(C_ID_CF_DELEGANTE, pCf);
            await formRef.querySelectorAllWithText("button", "textContent", "Seleziona", true);
            // Success needs the connected-user element and no error box. The OR also rejects the
            // case where both show.
            if (!await formRef.WaitForVisibilityAlternativeValues(CGestoreLogin.C_ID_UTENTE_CONNESSO, C_ID_ERRORE, CGlobaliFatture.C_TIMEOUT)
                || await formRef.querySelectorAll(C_ID_ERRORE))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nessunaDelega, $"Delega non presente per il soggetto fiscale {pCf}");
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, $"Utenza di lavoro: delegato per {pCf}");
        }

        // Entra nel servizio (informativa, adesione al servizio di consultazione) fino alla ricerca delle fatture
        private async Task<bool> AccediServizioFatture(string pCf)
        {
            await formRef.NavigaEAttendiPagina(CGlobaliFatture.C_URLACCESSOFATTURAZIONE, CGlobaliFatture.C_TIMEOUT);
            // The portal may first land on an information page; clicking Prosegui accepts it
            // before going to the invoice list.
            if ((await formRef.getCurrentUrlAsync() ?? "").StartsWith(CGlobaliFatture.C_URLVISITAINFORMATIVA))
            {
                await formRef.querySelectorAllWithText("button", "textContent", "Prosegui", true);
                await AttesaPseudoUmana(200, 1500);
            }

            await formRef.NavigaEAttendiPagina(CGlobaliFatture.C_URLELENCOFATTURERICEVUTE, CGlobaliFatture.C_TIMEOUT);
            // Checked in order: a pending subscription, a missing subscription, then the search
            // form. Each early exit records a warning or error for the subject.
            if (await formRef.CercaTestoInHtml("adesione in corso di elaborazione"))
            {
                AggiungiSottoEsitoWarning(pCf, TipoErroreEnum.adesioneFattureInElaborazioneAde, "Adesione al servizio di consultazione delle fatture in elaborazione presso l'Agenzia delle Entrate");
                return false;
            }
            if (await formRef.querySelectorAllWithText("button", "textContent", "Aderisci", false))
            {
                if (!aderisciAutomaticamenteServizio)
                {
                    AggiungiSottoEsitoWarning(pCf, TipoErroreEnum.adesioneFattureNonEffettuata, $"Il soggetto fiscale {pCf} non ha aderito al servizio di consultazione delle fatture elettroniche");
                    return false;
                }
                // After subscribing it still returns false: the invoices are not available yet, so
                // the subject gets a warning instead of a search.
                await formRef.querySelectorAllWithText("button", "textContent", "Aderisci", true);
                await formRef.querySelectorAllWithText("button", "textContent", "Conferma", true);
                AggiungiSottoEsitoWarning(pCf, TipoErroreEnum.adesioneFattureEffettuata, $"Effettuata l'adesione al servizio di consultazione delle fatture per il soggetto fiscale {pCf}: le fatture saranno disponibili nei prossimi giorni");
                return false;
            }
            if (!await formRef.WaitForVisibility(C_ID_DATA_DA, CGlobaliFatture.C_TIMEOUT))
            {
                AggiungiSottoEsitoErrore(pCf, TipoErroreEnum.servizioNonAttivato, $"Impossibile accedere alla ricerca delle fatture per il soggetto fiscale {pCf}");
                return false;
            }
            return true;
        }

        // Il portale cerca al massimo tre mesi per volta: il periodo richiesto (fino ad oggi) è diviso in intervalli
        private IEnumerable<(DateTime, DateTime)> PeriodiDiRicerca()
        {
            DateTime inizio = _parametriLancio.dataDa.Date;
            // Only dates count, and the end is capped at today. If dataDa is later than that,
            // nothing is yielded and the subject is reported with 0 invoices.
            DateTime fine = _parametriLancio.dataA.Date > DateTime.Today ? DateTime.Today : _parametriLancio.dataA.Date;
            while (inizio <= fine)
            {
                // Example: 15/01 to 10/06 gives 15/01–14/04, then 15/04–10/06, because 15/04 + 3
                // months − 1 day = 14/07 is past the end. AddMonths clamps to the month's end, so
                // 30/11 + 3 months becomes the end of February, minus one day.
                DateTime fineIntervallo = inizio.AddMonths(C_MESI_MASSIMI_RICERCA).AddDays(-1);
                if (fineIntervallo > fine) fineIntervallo = fine;
                yield return (inizio, fineIntervallo);
                inizio = fineIntervallo.AddDays(1);
            }
        }

        // Elenco delle fatture ricevute (o emesse) nell'intervallo; null se la ricerca non riesce (errore già segnalato)
        private async Task<List<CRigaElencoFatture>> CercaFatture(string pCf, DateTime pDataDa, DateTime pDataA)
        {
            // Every window starts again from the received-invoices page; for issued invoices the
            // 'Fatture emesse' link is clicked first.
            await formRef.NavigaEAttendiPagina(CGlobaliFatture.C_URLELENCOFATTURERICEVUTE, CGlobaliFatture.C_TIMEOUT);
            if (_parametriLancio.fattureEmesse) await formRef.querySelectorAllWithText("a", "textContent", "Fatture emesse", true);
            if (!await formRef.WaitForVisibility(C_ID_DATA_DA, CGlobaliFatture.C_TIMEOUT))
            {
                AggiungiSottoEsitoErrore(pCf, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di ricerca delle fatture");
                return null;
            }

            // The dates are typed through the Angular helper so that the form model sees them, not
            // just the field text.
            await ValorizzaInputAngular(C_ID_DATA_DA, pDataDa.ToString("dd/MM/yyyy"));
            await ValorizzaInputAngular(C_ID_DATA_A, pDataA.ToString("dd/MM/yyyy"));
            await formRef.querySelectorAllWithText("button", "textContent", "Cerca", true);
            // Either the table or the info box counts as an answer. With no table, the info box
            // means no invoices, so the result is an empty list rather than null.
            if (!await formRef.WaitForVisibilityAlternativeValues(C_ID_TABELLA, C_ID_NESSUN_RISULTATO, CGlobaliFatture.C_TIMEOUT))
            {
                AggiungiSottoEsitoErrore(pCf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Nessuna risposta alla ricerca delle fatture dal {pDataDa:dd/MM/yyyy} al {pDataA:dd/MM/yyyy}");
                return null;
            }
            if (!await formRef.querySelectorAll(C_ID_TABELLA)) return new List<CRigaElencoFatture>();

            // Each object the script returns is deserialized into CRigaElencoFatture by property
            // name. Rows with fewer than nine cells are skipped in the script.
            CEsitoOperazione<List<CRigaElencoFatture>> esitoRighe = await EseguiJavascript<List<CRigaElencoFatture>>(C_JS_ELENCO_FATTURE);
            if (!esitoRighe.IsOk)
            {
                AggiungiSottoEsitoErrore(pCf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile leggere l'elenco delle fatture: {esitoRighe.descrizione}");
                return null;
            }
            // If the script returned nothing and deserialization gave null, the result is an empty
            // list.
            return esitoRighe.datoAggiuntivo ?? new List<CRigaElencoFatture>();
        }

        // Scarica il file di una fattura dell'elenco e la aggiunge alla lista (e all'archivio); false se esclusa o non scaricata
        private async Task<bool> ScaricaFattura(CSoggettoFiscale pSoggetto, CRigaElencoFatture pRiga)
        {
            string cf = pSoggetto.cf_piva;
            // An invoice is excluded when its key is in the exclusion list, when its SDI is
            // excluded (only while escludiSDITMax is on), or when the supplier filter is non-empty
            // and lacks this supplier. An empty filter lets every supplier through.
            if (_parametriLancio.fattureDaEscludere.Contains(pRiga.ChiaveFattura)
                || (escludiSDITMax && _parametriLancio.sdiEsclusi.Contains(pRiga.Sdi))
                || (_parametriLancio.filtroPivaFornitore.Count > 0 && !_parametriLancio.filtroPivaFornitore.Contains(pRiga.IdentificativoFornitore)))
            {
                Logga($"Fattura esclusa dallo scarico: {pRiga.ChiaveFatturaPerLog}", LogGravitaEnum.dettagliato);
                return false;
            }

            CDatiFattura datiFattura = CreaDatiFattura(pSoggetto, pRiga);
            // Only when scaricaSeGiaInStorage is false and a storage exists is an archived invoice
            // skipped, and it is not counted.
            if (!_parametriLancio.scaricaSeGiaInStorage && _parametriLancio.fatturaStorage != null
                && (await _parametriLancio.fatturaStorage.FatturaEsiste(datiFattura)).datoAggiuntivo)
            {
                Logga($"Fattura già in archivio: {pRiga.ChiaveFatturaPerLog}", LogGravitaEnum.dettagliato);
                return false;
            }

            // The base folder gets a subfolder per subject when the form splits by condominium.
            // The file prefix is the cleaned supplier id plus the number, for example supplier
            // IT01234 and number 15 give "IT01234_15" before cleaning.
            string cartella = formRef.SeparaInCartellePerCondominio ? Path.Combine(formRef.CartellaDownloadFiles, cf) : formRef.CartellaDownloadFiles;
            string prefisso = CUtility.CleanFileName($"{pRiga.IdentificativoFornitore}_{pRiga.NumeroFattura}");
            string cartellaSdi = _parametriLancio.suddividiPerSDI && !string.IsNullOrEmpty(pRiga.Sdi)
                                 ? Path.Combine(cartella, CUtility.CleanFileName(pRiga.Sdi)) : cartella;
            // The local lookup runs only when scaricaSeGiaInCartella is false, and it matches
            // names that start with the prefix followed by four underscores. With the flag true it
            // always returns null, so the file is downloaded again.
            string CercaFile(string pCartella) => _parametriLancio.scaricaSeGiaInCartella || !Directory.Exists(pCartella) ? null
                                                  : Directory.GetFiles(pCartella, prefisso + "____*").FirstOrDefault();
            // The SDI subfolder is searched first, and only a hit there sets giaInCartella. A file
            // found only in the base folder is therefore still moved into the SDI subfolder below.
            string percorsoFile = CercaFile(cartellaSdi);
            bool giaInCartella = percorsoFile != null;
            percorsoFile ??= CercaFile(cartella);
            if (percorsoFile == null)
            {
                await formRef.NavigaEAttendiPagina(pRiga.Link, CGlobaliFatture.C_TIMEOUT);
                if (!await formRef.WaitForVisibilityText("a, button", "textContent", C_TESTO_DOWNLOAD, CGlobaliFatture.C_TIMEOUT))
                {
                    AggiungiSottoEsitoErrore(cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Non trovato '{C_TESTO_DOWNLOAD}' per la fattura {pRiga.ChiaveFatturaPerLog}");
                    return false;
                }
                // The download wait starts before the click and is awaited after it, so it is
                // already watching when the file starts to arrive. It watches the base folder with
                // a limit of 120.
                Task<CEsitoOperazione> attesaDownload = formRef.AttendiFineDownload(prefisso, cartella, 120, _parametriLancio.salvaPdf);
                await formRef.querySelectorAllWithText("a, button", "textContent", C_TESTO_DOWNLOAD, true);
                CEsitoOperazione esitoDownload = await attesaDownload;
                if (!esitoDownload.IsOk)
                {
                    AggiungiSottoEsitoErrore(cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Download non riuscito della fattura {pRiga.ChiaveFatturaPerLog}: {esitoDownload.descrizione}");
                    return false;
                }
                // The path of the downloaded file comes back in datoAggiuntivo.
                percorsoFile = (string)esitoDownload.datoAggiuntivo;
                await AttesaPseudoUmana(200, 1500);
            }

            // New downloads land in the base folder and move to the SDI subfolder; files already
            // found in that subfolder stay where they are.
            if (_parametriLancio.suddividiPerSDI && !string.IsNullOrEmpty(pRiga.Sdi) && !giaInCartella)
                percorsoFile = SpostaInSottoCartella(percorsoFile, CUtility.CleanFileName(pRiga.Sdi));

            CEsitoOperazione esitoElenco = await AggiungiFatturaAdElencoScaricate(percorsoFile, cf, _parametriLancio.salvaPdf, _parametriLancio.convertiP7mInXml,
                                                                                   datiFattura, listaFatture, _parametriLancio.fatturaStorage, true);
            // A failure in the list step is only a warning, and the invoice still counts as
            // downloaded.
            if (!esitoElenco.IsOk) AggiungiSottoEsitoWarning(cf, TipoErroreEnum.nonDefinito, esitoElenco.descrizione);
            return true;
        }

        private CDatiFattura CreaDatiFattura(CSoggettoFiscale pSoggetto, CRigaElencoFatture pRiga)
        {
            CultureInfo italiano = CultureInfo.GetCultureInfo("it-IT");
            // Amounts are parsed as Italian numbers after removing the euro sign: "1.234,56 €"
            // gives 1234.56, and unreadable text gives 0.
            decimal Importo(string pTesto) => decimal.TryParse((pTesto ?? "").Replace("€", "").Trim(), NumberStyles.Number, italiano, out decimal importo) ? importo : 0;
            // A date not in dd/MM/yyyy form leaves dataEmissione at DateTime.MinValue.
            DateTime.TryParseExact(pRiga.DataEmissione, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dataEmissione);

            // IdProfilo takes the license code. The subject's code fills both IdSoggettoFiscale
            // and IdCessionarioCommittente, and the type is "Emessa"/"E" or "Ricevuta"/"R"
            // depending on fattureEmesse.
            return new CDatiFattura
            {
                IdProfilo = CodiceLicenza,
                IdSoggettoFiscale = pSoggetto.cf_piva,
                NomeSoggettoFiscale = pSoggetto.nome,
                TipoFattura = _parametriLancio.fattureEmesse ? "Emessa" : "Ricevuta",
                EmessaRicevuta = _parametriLancio.fattureEmesse ? "E" : "R",
                TipoDocumento = pRiga.TipoDocumento,
                NumeroFattura = pRiga.NumeroFattura,
                DataEmissione = dataEmissione,
                IdentificativoFornitore = pRiga.IdentificativoFornitore,
                NomeFornitore = pRiga.NomeFornitore,
                IdCessionarioCommittente = pSoggetto.cf_piva,
                Imponibile = Importo(pRiga.Imponibile),
                Imposta = Importo(pRiga.Imposta),
                SdiFile = pRiga.Sdi,
                FattureConsegnate = pRiga.FattureConsegnate,
                DataDownload = DateTime.Now
            };
        }

        /// <summary>
        /// Creates the subfolder if it is missing, and deletes a same-named file there first, so
        /// the move replaces it instead of throwing.
        /// </summary>
        private static string SpostaInSottoCartella(string pPercorsoFile, string pSottoCartella)
        {
            string cartella = Path.Combine(Path.GetDirectoryName(pPercorsoFile), pSottoCartella);
            Directory.CreateDirectory(cartella);
            string destinazione = Path.Combine(cartella, Path.GetFileName(pPercorsoFile));
            if (File.Exists(destinazione)) File.Delete(destinazione);
            File.Move(pPercorsoFile, destinazione);
            return destinazione;
        }

        #endregion

        #region Deleghe

        private async Task<CEsitoOperazione> NavigazioneDeleghe()
        {
            // The same login step as the invoice run. Then the page must show a heading containing
            // "Deleghe" before any request is sent; otherwise the whole run fails.
            if (!await AccediAreaRiservata("Inizio invio richieste di delega")) return esitoOperazione;
            await formRef.NavigaEAttendiPagina(CGlobaliRichiesteDelega.C_URLDELEGHEPERINTERMEDIARI, CGlobaliRichiesteDelega.C_TIMEOUT);
            if (!await formRef.WaitForVisibilityText("h1, h2", "textContent", "Deleghe", CGlobaliRichiesteDelega.C_TIMEOUT))
                return AssegnaEsitoErrore(TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di gestione delle deleghe per gli intermediari");

            ResettaContatoreUnitaLavoroProgress();
            // One work unit per request, reported before each submission.
            NrTotaleUnitaDaElaborare = _richiesteDelega.Count;
            foreach (CRichiestaDelega richiesta in _richiesteDelega)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The log text is empty, so only the progress report is sent and nothing is
                // logged.
                ComunicaAggiornamentoProgresso(true, richiesta,
                    $"Richiesta di delega per il soggetto fiscale {richiesta.CodiceFiscaleCondominio} ({NrUnitaElaborate + 1} di {NrTotaleUnitaDaElaborare})", "");
                // A rejected or unanswered request gets an error sub-result, and the loop goes on
                // with the next one.
                await InviaRichiestaDelega(richiesta);
            }
            ComunicaFineProgresso();
            formRef.OnLavoroCompletato(null);
            return esitoOperazione;
        }

        private async Task<bool> InviaRichiestaDelega(CRichiestaDelega pRichiesta)
        {
            string cf = pRichiesta.CodiceFiscaleCondominio;
            // Each request reloads the insertion page before filling in the form.
            await formRef.NavigaEAttendiPagina(CGlobaliRichiesteDelega.C_URLINSERIMENTODELEGA, CGlobaliRichiesteDelega.C_TIMEOUT);
            if (!await formRef.WaitForVisibility(C_ID_CF_DELEGANTE, CGlobaliRichiesteDelega.C_TIMEOUT))
            {
                AggiungiSottoEsitoErrore(cf, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di inserimento della delega");
                return false;
            }

            await ValorizzaInputAngular(C_ID_CF_DELEGANTE, cf);
            await ValorizzaInputAngular(C_ID_CF_RAPPRESENTANTE, pRichiesta.CodiceFiscaleAmministratore);
            // The intermediary field is filled only if the page shows it.
            if (await formRef.querySelectorAll(C_ID_CF_INTERMEDIARIO)) await ValorizzaInputAngular(C_ID_CF_INTERMEDIARIO, _cfIntermediario);
            await AttesaPseudoUmana(200, 800);
            await formRef.querySelectorAllClick("input[type='submit']");

            // No success or error box in time counts as a timeout. An error box is a rejection
            // whose description is the page's text. Anything else is an ok sub-result.
            if (!await formRef.WaitForVisibilityAlternativeValues(C_ID_ESITO_OK, C_ID_ERRORE, CGlobaliRichiesteDelega.C_TIMEOUT))
            {
                AggiungiSottoEsitoErrore(cf, TipoErroreEnum.timeout, $"Nessuna risposta dal sito all'invio della delega per il soggetto fiscale {cf}");
                return false;
            }
            if (await formRef.querySelectorAll(C_ID_ERRORE))
            {
                AggiungiSottoEsitoErrore(cf, TipoErroreEnum.nessunaDelega, $"Richiesta di delega non accettata per il soggetto fiscale {cf}: {await formRef.getTextContent(C_ID_ERRORE)}");
                return false;
            }
            AggiungiSottoEsitoOK(cf, $"Inviata la richiesta di delega per il soggetto fiscale {cf} (rappresentante {pRichiesta.CodiceFiscaleAmministratore})");
            return true;
        }

        #endregion
    }
}
