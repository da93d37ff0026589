/*
 * Shared base for the managers that drive the FrmEdge browser through an operation on a site. A
 * derived manager calls InizializzaDatiGenerali, and usually InizializzaDatiLogin, to reset its
 * state. It then validates and runs its navigation through StartOperazioneAnnullabile, which turns
 * a user cancellation into a warning result. While it runs, every helper updates one shared
 * esitoOperazione, adding per-subject results, and progress goes out through the counters to the
 * optional IProgress. Logging, anomaly reports and script execution all go through the form given
 * to the constructor.
 */
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SolteDex.Classi
{
    /// <summary>
    /// Base dei gestori che svolgono un'operazione su un sito guidando il browser di FrmEdge:
    /// dati generali e di login, esito dell'operazione e dei soggetti, avanzamento, annullamento.
    /// </summary>
    public abstract class CGestoreBase
    {
        protected FrmEdge formRef;

        /// <summary>
        /// One result object shared by every Assegna and Aggiungi helper: each updates this
        /// instance and returns it, so a later global assignment overwrites an earlier one.
        /// </summary>
        protected CEsitoOperazione esitoOperazione = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
        protected CLoginData loginData = new CLoginData("", "");
        /// <summary>
        /// Optional: when null, ComunicaAggiornamentoProgresso and ComunicaFineProgresso send
        /// nothing.
        /// </summary>
        protected IProgress<CProgressoElaborazione> progress;
        /// <summary>
        /// Checked by the derived loops and passed to Task.Delay, so a cancellation surfaces as
        /// OperationCanceledException.
        /// </summary>
        protected CancellationToken cancellationToken;

        protected string CodiceLicenza { get; set; } = "";
        protected string PasswordLicenza { get; set; } = "";
        protected bool AttivaVerificaLicenza { get; set; }
        protected bool MostraBrowser { get; set; }

        /// <summary>
        /// Work units for the percentage: derived classes reset them, set the total before looping,
        /// and count one unit per element.
        /// </summary>
        protected int NrTotaleUnitaDaElaborare { get; set; }
        protected int NrUnitaElaborate { get; set; }

        /// <summary>
        /// Static, so shared by every manager. Random is not thread-safe, hence the lock where it
        /// is read.
        /// </summary>
        private static readonly Random _casuale = new Random();

        protected CGestoreBase(FrmEdge pFormRef)
        {
            formRef = pFormRef;
        }

        #region Inizializzazione e validazione

        /// <summary>
        /// Also replaces esitoOperazione with a new ok result, so a manager reused for a second run
        /// does not carry over the previous outcome. Null license strings become empty.
        /// </summary>
        protected void InizializzaDatiGenerali(string pCodiceLicenza, string pPasswordLicenza, bool pAttivaVerificaLicenza, bool pMostraBrowser,
                                               CancellationToken pCancellationToken, IProgress<CProgressoElaborazione> pProgress = null)
        {
            CodiceLicenza = pCodiceLicenza ?? "";
            PasswordLicenza = pPasswordLicenza ?? "";
            AttivaVerificaLicenza = pAttivaVerificaLicenza;
            MostraBrowser = pMostraBrowser;
            cancellationToken = pCancellationToken;
            progress = pProgress;
            esitoOperazione = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
        }

        /// <summary>
        /// Replaces the whole login record. The secret code defaults to empty for operations that
        /// do not need it.
        /// </summary>
        protected virtual void InizializzaDatiLogin(string pUser, string pPassword, string pPin, string pCodiceSegreto = "")
        {
            loginData = new CLoginData(pUser, pPassword, pPin, pCodiceSegreto);
        }

        /// <summary>
        /// The default accepts everything. Overrides start from this ok result and turn it into an
        /// error at the first failed check.
        /// </summary>
        protected virtual CEsitoOperazione Validazione()
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Validazione");
        }

        // Prepara il browser della finestra e lo porta alla pagina da cui parte l'operazione;
        // se il browser non si avvia l'operazione si ferma con l'errore dell'inizializzazione
        protected async Task InizializzaWebBrowser(string pUrlIniziale)
        {
            Logga($"Inizializzazione browser su {pUrlIniziale}", LogGravitaEnum.dettagliato);
            // The browser is initialized only while CoreWebView2 is still null, so later
            // operations reuse the running browser.
            if (formRef.getBrowser().CoreWebView2 == null)
            {
                CEsitoOperazione esitoBrowser = await formRef.InizializzaWebBrowser();
                // An exception instead of a result: StartOperazioneAnnullabile lets it through,
                // and the caller's own catch turns it into an error result.
                if (!esitoBrowser.IsOk) throw new InvalidOperationException(esitoBrowser.descrizione);
            }
            // The page wait uses 30 as its timeout.
            await formRef.NavigaEAttendiPagina(pUrlIniziale, 30);
        }

        // Esegue la navigazione dell'operazione: l'annullamento dell'utente chiude l'operazione con un avviso
        protected async Task<CEsitoOperazione> StartOperazioneAnnullabile(Func<Task<CEsitoOperazione>> pOperazione)
        {
            try
            {
                // Only OperationCanceledException is caught, including the TaskCanceledException
                // thrown by a cancelled Task.Delay. Any other exception reaches the caller.
                return await pOperazione();
            }
            catch (OperationCanceledException)
            {
                return AssegnaEsitoAnnullata();
            }
        }

        protected async Task<CEsitoOperazione> StartOperazioneAnnullabile(Func<Task> pOperazione)
        {
            try
            {
                await pOperazione();
                // The delegate returns nothing, so the result is the shared one the operation
                // filled in.
                return esitoOperazione;
            }
            catch (OperationCanceledException)
            {
                return AssegnaEsitoAnnullata();
            }
        }

        private CEsitoOperazione AssegnaEsitoAnnullata()
        {
            // A cancellation is a warning, not an error, and is also reported as an anomaly.
            esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.avviso, TipoErroreEnum.operazioneAnnullata, "Operazione annullata dall'utente.");
            SegnalaAnomalia(esitoOperazione.descrizione);
            return esitoOperazione;
        }

        #endregion

        #region Esiti e log

        protected void Logga(string pMessaggio, LogGravitaEnum pGravita = LogGravitaEnum.dettagliato)
        {
            formRef.logWriter.LogWrite(pMessaggio, pGravita);
        }

        protected void SegnalaAnomalia(string pMessaggio)
        {
            formRef.utility.SegnalaAnomalia(pMessaggio);
        }

        /// <summary>
        /// Sets the global result to error and reports the description as an anomaly. It returns
        /// the shared result, so callers can write "return AssegnaEsitoErrore(...)".
        /// </summary>
        protected CEsitoOperazione AssegnaEsitoErrore(TipoErroreEnum pTipoErrore, string pDescrizione, string pTitolo = "")
        {
            esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, pTipoErrore, pDescrizione, pTitolo);
            SegnalaAnomalia(pDescrizione);
            return esitoOperazione;
        }

        /// <summary>
        /// Same, but the description is built from the exception by AssegnaEsitoDaEccezione.
        /// </summary>
        protected CEsitoOperazione AssegnaEsitoDaEccezione(Exception pEccezione, string pTitolo)
        {
            esitoOperazione.AssegnaEsitoDaEccezione(pEccezione, pTitolo);
            SegnalaAnomalia(esitoOperazione.descrizione);
            return esitoOperazione;
        }

        /// <summary>
        /// The three sub-result helpers differ only in level. Ok and warning are logged with their
        /// level, while errors go to SegnalaAnomalia instead. pModificaEsitoGlobale is passed
        /// unchanged to AggiungiEsitoSoggetto.
        /// </summary>
        protected CEsitoSoggetto AggiungiSottoEsitoOK(string pChiaveSoggetto, string pDescrizione, bool pModificaEsitoGlobale = true)
        {
            Logga(pDescrizione, LogGravitaEnum.successo);
            return esitoOperazione.AggiungiEsitoSoggetto(pChiaveSoggetto, EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, pDescrizione, pModificaEsitoGlobale);
        }

        protected CEsitoSoggetto AggiungiSottoEsitoWarning(string pChiaveSoggetto, TipoErroreEnum pTipoErrore, string pDescrizione, bool pModificaEsitoGlobale = true)
        {
            Logga(pDescrizione, LogGravitaEnum.warning);
            return esitoOperazione.AggiungiEsitoSoggetto(pChiaveSoggetto, EsitoOperazioneEnum.avviso, pTipoErrore, pDescrizione, pModificaEsitoGlobale);
        }

        protected CEsitoSoggetto AggiungiSottoEsitoErrore(string pChiaveSoggetto, TipoErroreEnum pTipoErrore, string pDescrizione, bool pModificaEsitoGlobale = true)
        {
            SegnalaAnomalia(pDescrizione);
            return esitoOperazione.AggiungiEsitoSoggetto(pChiaveSoggetto, EsitoOperazioneEnum.errore, pTipoErrore, pDescrizione, pModificaEsitoGlobale);
        }

        #endregion

        #region Avanzamento

        /// <summary>
        /// An empty hook for derived classes that compute NrTotaleUnitaDaElaborare before looping.
        /// </summary>
        protected virtual void CalcoloTotaleUnitaLavoroProgress()
        {
        }

        protected void ResettaContatoreUnitaLavoroProgress()
        {
            NrTotaleUnitaDaElaborare = 0;
            NrUnitaElaborate = 0;
        }

        protected void ComunicaAggiornamentoProgresso(bool pIncrementaUnita, object pOggettoElaborato, string pMessaggio, string pMessaggioLog)
        {
            // The count goes up before the report, so the first unit is reported as 1.
            if (pIncrementaUnita) NrUnitaElaborate++;
            if (!string.IsNullOrEmpty(pMessaggioLog)) Logga(pMessaggioLog, LogGravitaEnum.dettagliato);
            // Integer percentage, capped at 100, and 0 while no total is set. Example: 3 units out
            // of 8 gives 300 / 8 = 37.
            progress?.Report(new CProgressoElaborazione
            {
                NumeroElemento = NrUnitaElaborate,
                TotaleElementi = NrTotaleUnitaDaElaborare,
                PercentualeAvanzamento = NrTotaleUnitaDaElaborare > 0 ? Math.Min(100, NrUnitaElaborate * 100 / NrTotaleUnitaDaElaborare) : 0,
                MessaggioPersonalizzato = pMessaggio,
                OggettoElaborato = pOggettoElaborato
            });
        }

        protected void ComunicaFineProgresso()
        {
            // Reports total out of total at 100%, whatever NrUnitaElaborate reached.
            progress?.Report(new CProgressoElaborazione { NumeroElemento = NrTotaleUnitaDaElaborare, TotaleElementi = NrTotaleUnitaDaElaborare, PercentualeAvanzamento = 100 });
        }

        #endregion

        #region Browser

        // Attesa di durata casuale tra un'azione e l'altra sul sito
        protected Task AttesaPseudoUmana(int pMinimoMillisecondi, int pMassimoMillisecondi)
        {
            int attesa;
            // Next excludes its upper bound, so the wait is at least the minimum and below the
            // maximum. The token cancels the delay, which ends the operation through
            // StartOperazioneAnnullabile.
            lock (_casuale) attesa = _casuale.Next(pMinimoMillisecondi, pMassimoMillisecondi);
            return Task.Delay(attesa, cancellationToken);
        }

        // Valorizza un campo di una pagina Angular: oltre al valore va segnalato l'input perché il modello lo veda
        protected async Task<bool> ValorizzaInputAngular(string pSelettore, string pValore)
        {
            // Selector and value are serialized as JSON strings, so quotes and backslashes in them
            // stay valid JavaScript literals. The bubbling input and change events make the page
            // framework pick up a value set from code.
            string javascript = $@"(function() {{
                var el = document.querySelector({JsonConvert.SerializeObject(pSelettore)});
                if (!el) return false;
                el.value = {JsonConvert.SerializeObject(pValore ?? "")};
                el.dispatchEvent(new Event('input', {{ bubbles: true }}));
                el.dispatchEvent(new Event('change', {{ bubbles: true }}));
                return true;
            }})();";
            string risultato = await formRef.getBrowser().ExecuteScriptAsync(javascript);
            // ExecuteScriptAsync returns the result as JSON text, so only a boolean true arrives
            // as "true"; a missing element gives false.
            return risultato == "true";
        }

        // Esegue il javascript nella pagina e ne restituisce il risultato convertito da JSON
        protected async Task<CEsitoOperazione<T>> EseguiJavascript<T>(string pJavascript)
        {
            try
            {
                string risultato = await formRef.getBrowser().ExecuteScriptAsync(pJavascript);
                // The JSON result is deserialized into T; a script that returns nothing yields
                // "null", so the value is default(T). A script or conversion failure becomes an
                // error result, not an exception.
                return CEsitoOperazione<T>.CreaEsitoOK(JsonConvert.DeserializeObject<T>(risultato));
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<T>.CreaEsitoErrore($"Errore nell'esecuzione del javascript: {ex.Message}");
            }
        }

        #endregion
    }
}
