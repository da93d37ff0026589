/*
 * Drives an embedded WebView2 browser to log into the INAIL portal and fetch a DURC regularity
 * certificate as a PDF for each distinct fiscal code in a supplied list. EffettuaVerifica sets up
 * licence and login data, checks authorisation and input, then runs NavigazioneDurcDaInail as a
 * cancellable operation. For each fiscal code, the navigation fills the search form, reads the
 * protocol number and opens the PDF URL; a NavigationCompleted handler prints that page to a file
 * and returns its path through a shared TaskCompletionSource. Results are recorded as per-subject
 * outcomes on esitoOperazione and in ElaboratiPerApi or ElaboratiPerCsv, according to each entry's
 * origin.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using System.Text.Json;
using System.Reflection.Emit;
using System.IO;

namespace SolteDex.Classi
{
    #region Settings
    public partial class CGestoreDurcDaInail : CGestoreBase
    {
        /// <summary>
        /// Links ScaricaPdfDurc to the NavigationCompleted handler. It is non-null only while one
        /// PDF download is pending, and the handler sets it at most once.
        /// </summary>
        private TaskCompletionSource<String> _tcsPdfDownload;

        private readonly string C_URL_LOGIN_INAIL = "https://www.inail.it/app/iaa/IAA/public/login?TARGET=https:%2F%2Fwww.inail.it%2Fnso-access-page%2F";
        private readonly string C_URL_RICERCA = "https://www.inail.it/sol-durconline/consultaregolarita.do";

        /// <summary>
        /// This value is the lower bound of the random pause after each search submit; the upper
        /// bound is this value plus 1000.
        /// </summary>
        private int _intervalloTraDueRichiesteMilliseconds = 1000;

        public CGestoreDurcDaInail(FrmEdge pformRef) : base(pformRef)
        {
        }

        /// <summary>
        /// Input entries. Several entries can share a fiscal code; the site is queried once per
        /// code, and the result is copied to every matching entry.
        /// </summary>
        private List<CApiDurcElencoPraticheResponse> _listaDurcDaElaborare {  get; set; }

        /// <summary>
        /// Both lists are rebuilt at the start of NavigazioneDurcDaInail. Each keeps at most one
        /// entry per fiscal code.
        /// </summary>
        public List<CApiDurcElencoPraticheResponse> ElaboratiPerApi { get; set; }
        public List<CApiDurcElencoPraticheResponse> ElaboratiPerCsv { get; set; }



        /// <summary>
        /// The call order matters. General and login data must be set before authorisation, and
        /// _listaDurcDaElaborare must be assigned before Validazione reads it. Any exception
        /// becomes an error outcome and is not rethrown.
        /// </summary>
        public async Task<CEsitoOperazione> EffettuaVerifica(string pUserName, string pPassword, string pCodPin, string pCOD_SEG, List<CApiDurcElencoPraticheResponse> pDurcDaElaborare, CancellationToken pCancellationToken, string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze, bool pMostraBrowser = false, IProgress<CProgressoElaborazione> pProgress = null, int pIntervalloMilliseconds = 1000)
        {
            try
            {
                formRef.MostraFinestraBrowser(false, false);

                _intervalloTraDueRichiesteMilliseconds = pIntervalloMilliseconds;

                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);

                InizializzaDatiLogin(pUserName, pPassword, pCodPin, pCOD_SEG);

                if (String.IsNullOrEmpty(pUtenteLicenza) && String.IsNullOrEmpty(pPasswordLicenza))
                    pAttivaGestioneLicenze = false;

                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok)
                {
                    return esitoAuth;
                }

                formRef.InizioLavoro();

                _listaDurcDaElaborare= pDurcDaElaborare;

                //#1 VALIDAZIONE
                CEsitoOperazione esitoValidazioneInput = Validazione();
                if (esitoValidazioneInput.esito != EsitoOperazioneEnum.ok)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nei parametri di lancio { esitoValidazioneInput }", "");
                }

                // The browser work runs through the base class's cancellable wrapper, and its
                // outcome becomes the method's return value.
                esitoOperazione = await StartOperazioneAnnullabile(NavigazioneDurcDaInail);

            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreDurcDaInail - EffettuaVerifica");
            }

            return esitoOperazione;
        }

        /// <summary>
        /// Starts from the base validation, then adds a licence check and a non-empty input check.
        /// Each failure returns at once, with erroreparametriLogin.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione cEsito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");

            cEsito = base.Validazione();

            // Only one fixed licence code and password pair lets the operation run.
            if (this.CodiceLicenza != "000640" || this.PasswordLicenza != "<PASSWORD_LICENZA>")
            {
                return cEsito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin,
                                            "Questa operazione è disponibile solo per nostro Caf!",
                                            "");
            }

            if (this._listaDurcDaElaborare == null || this._listaDurcDaElaborare.Count == 0)
            {
                return cEsito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin,
                                            "Non fornito elenco di durc/cf da elaborare.",
                                            "");
            }

            return cEsito;
        }

        /// <summary>
        /// Updates every input entry with this fiscal code. An empty file name marks a download
        /// error. Each entry is added to the CSV or API list according to its origin, unless that
        /// list already holds an entry with the same code. The lists must already be created.
        /// </summary>
        private void PopolaListeRisultati(string cf, string nomeFilePdfScaricato)
        {
            List<CApiDurcElencoPraticheResponse> elencoDaPopolare = _listaDurcDaElaborare.Where(x=>x.cf == cf).ToList();
            foreach (var elemento in elencoDaPopolare) {
                elemento.erroriNelDownloadPdf = string.IsNullOrEmpty(nomeFilePdfScaricato);
                if (elemento.origine == OrigineRichiestaDurcEnum.CSV)
                {
                    elemento.linkFileDurc = nomeFilePdfScaricato;
                    CApiDurcElencoPraticheResponse alreadyExists = ElaboratiPerCsv.FirstOrDefault(x=>x.cf== cf);
                    if (alreadyExists == null)
                        this.ElaboratiPerCsv.Add(elemento);
                }
                else if (elemento.origine == OrigineRichiestaDurcEnum.API)
                {
                    elemento.linkFileDurc = nomeFilePdfScaricato;
                    CApiDurcElencoPraticheResponse alreadyExists = ElaboratiPerApi.FirstOrDefault(x => x.cf == cf);
                    if(alreadyExists == null)
                        this.ElaboratiPerApi.Add(elemento);
                }
            }
        }

        /// <summary>
        /// Distinct codes, so a fiscal code repeated in the input is searched only once.
        /// </summary>
        private List<string> getElencoCFDaElaborare()
        {
            return _listaDurcDaElaborare.Select(x => x.cf).Distinct().ToList();
        }

    }
    #endregion

    #region RPA
    public partial class CGestoreDurcDaInail : CGestoreBase
    {
        /// <summary>
        /// Fixed sequence: open the login page, choose the CNS tab, wait for the post-login menu,
        /// open Consultazione Regolarità, then loop over the fiscal codes. Page-level failures
        /// before or during the loop end the whole run. Most per-code failures add a subject
        /// outcome and move on to the next code.
        /// </summary>
        private async Task<CEsitoOperazione> NavigazioneDurcDaInail()
        {
            ElaboratiPerApi = new List<CApiDurcElencoPraticheResponse>();
            ElaboratiPerCsv = new List<CApiDurcElencoPraticheResponse>();

            Logga("Inizio navigazione su url " + C_URL_LOGIN_INAIL, LogGravitaEnum.dettagliato);
            await InizializzaWebBrowser(C_URL_LOGIN_INAIL);

            String domElem = "";
            Boolean okDomElem = false;

            // If the browser is already on the search page, the explicit navigation to login is
            // skipped, but the wait on the login URL below still runs.
            String currentUrl = await formRef.getCurrentUrlAsync();
            if (currentUrl != C_URL_RICERCA)
            {
                //fase di login
                //effettuo il mio caricamento pagina
                formRef.getBrowser().CoreWebView2.Navigate(C_URL_LOGIN_INAIL);
            }
            //attendo che siano disponibili alcune istanze di navigazione
            await formRef.NavigaEAttendiPagina(C_URL_LOGIN_INAIL, 30);

            // Waits for the tab link that selects CNS access on the login page; if it never
            // appears, the run stops.
            domElem = "a[data-toggle='pill'][href='#tab2']";
            okDomElem = await formRef.WaitForVisibility(domElem, 30);
            if (!okDomElem)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE
                     , "Non trovato elemento " + domElem + " scelta Accesso tramite CNS in pagina login");
                this.formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }

            await formRef.querySelectorAllClick(domElem);
            formRef.MostraFinestraBrowser(false, false);

            //aspetto comparsa di "Consultazione Regolarità" nei use case offerti a fine operazione di login
            String javascript = @"
                var funzioneTrovaConsult = function() {
                    debugger;
                    var links = document.querySelectorAll('a');
                    for(var i = 0; i < links.length; i++) {
                        if(links[i].textContent === 'Consultazione Regolarità') {
                            return ""TROVATO"";
                        }
                    }
                    return ""NONTROVATO"" 
                };
                funzioneTrovaConsult(); 
            ";
            // Polls the page script until some anchor's text is exactly "Consultazione
            // Regolarità", for up to 120. The link appearing is taken as the sign that login has
            // completed.
            okDomElem = await formRef.WaitForCondition(javascript, (pTesto) => pTesto == "TROVATO", 120);
            if (!okDomElem)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE
                     , "Non trovato elemento " + domElem + ", durante la fase di login. Non risolto login.");
                this.formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }

            //dopo che la pagina ha dei link in pancia allora clicco quello giusto
            await CercaLinkConsultazioneRegolarita(true);


            int counterRichiesteDurc = 0;



            // =============================================== INIZIO LOOP INDIVIDUAZIONE E DOWNLOAD DURC PER OGNI CF DA ELABORARE
            int totaleCondomini = getElencoCFDaElaborare().Count;
            string chiaveSoggetto = "";

            // Progress uses integer division: with 3 codes, the reported percentages are 33, 66
            // and 100.
            foreach (String codiceFiscaleDurc in getElencoCFDaElaborare())
            {
                counterRichiesteDurc++;
                chiaveSoggetto = codiceFiscaleDurc;

                // Cancellation is checked only between codes. A code already in progress finishes
                // its steps first.
                if (this.cancellationToken.IsCancellationRequested)
                {
                    esitoOperazione.esito = EsitoOperazioneEnum.errore;
                    esitoOperazione.descrizione = "Procedura interrotta dall'utente";
                    this.formRef.OnLavoroCompletato(null);
                    return esitoOperazione;
                }

                //-----------------------------------------PROGRESS REPORT
                if(progress != null) progress.Report(new CProgressoElaborazione() { NumeroElemento = counterRichiesteDurc, PercentualeAvanzamento = (counterRichiesteDurc * 100) / totaleCondomini, TotaleElementi = totaleCondomini, OggettoElaborato = codiceFiscaleDurc });


                // Every code starts from a fresh load of the search page, so leftovers from the
                // previous result do not affect the form.
                await formRef.NavigaEAttendiPagina(C_URL_RICERCA, 30);

                domElem = "#durconline_codiceFiscale";
                okDomElem = await formRef.WaitForVisibility(domElem, 60);

                if (!okDomElem)
                {
                    esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE
                        , "Non trovato elemento " + domElem + ", in pagina verifica regolarità durc, campo codice fiscale");
                    this.formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);
                    return esitoOperazione;
                }

                // The field is filled through ValorizzaInputAngular rather than a direct value
                // assignment. Its returned flag does not stop the flow; the submit-button check
                // follows.
                okDomElem = await this.ValorizzaInputAngular(domElem, codiceFiscaleDurc);


                //-------------------- SE TUTTO OK ---------------------
                domElem = "input[type='submit']";
                okDomElem = await formRef.WaitForVisibility(domElem, 30);
                if (!okDomElem)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(codiceFiscaleDurc, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE
                            , "Non trovato pulsante 'Consulta Regolarità' elemento: " + domElem);
                    this.formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    continue;
                }
                await formRef.querySelectorAllClick(domElem);
                // A random pause between the two bounds before the result is read, which also
                // spaces out consecutive requests.
                await AttesaPseudoUmana(_intervalloTraDueRichiesteMilliseconds, _intervalloTraDueRichiesteMilliseconds + 1000);

                //cerca se c'è elemento #it.regonline-scarica-pdf-ita dentro #regonline-risultato
                string domElemScaricaDurcITA = "#it.regonline-scarica-pdf-ita";
                string domElemDurcNonDisponibile = "#bottomMsg";
                // Either the Italian PDF button or the bottom message counts as a loaded result.
                // Only when neither appears is the code recorded as an error.
                okDomElem = await formRef.WaitForVisibilityAlternativeValues(domElemScaricaDurcITA, domElemDurcNonDisponibile, 30);
                if (!okDomElem)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(codiceFiscaleDurc, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE
                            , "Non trovato elemento " + domElemScaricaDurcITA + " o " + domElemDurcNonDisponibile + " in pagina verifica regolarità durc");
                    this.formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    continue;
                }

                //se l'elemento visualizzato dopo la submit del cf non è visibile allora il durc non è disponibile
                bool okRisultato = await VerificaSeRisultatoPresente();
                // A hidden result block means no DURC exists. This is recorded as a warning, not
                // an error, and the matching entries are marked with an empty file name.
                if (!okRisultato)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto, EsitoOperazioneEnum.avviso, TipoErroreEnum.nonDefinito
                            , "Durc non disponibile per il soggetto");
                    this.PopolaListeRisultati(codiceFiscaleDurc, String.Empty);
                    continue;
                }

                //recupero riferimento univoco da pagina
                okDomElem = await formRef.WaitForVisibility("#numeroProtocollo", 30);
                if (!okDomElem)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(codiceFiscaleDurc, EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito
                            , "Non riuscito il prelievo del numero protocollo");
                    continue;
                }



                //recupero riferimento univoco da pagina
                String numeroProtocollo = await formRef.getTextValue("#numeroProtocollo");
                // The value read from the page is decoded as a JSON string before use, which
                // yields the bare protocol text.
                numeroProtocollo = JsonSerializer.Deserialize<String>(numeroProtocollo);

                if (String.IsNullOrEmpty(numeroProtocollo))
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(codiceFiscaleDurc, EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito
                            , "Non riuscito il prelievo del numero protocollo");
                    continue;
                }

                // The PDF address is built from the protocol number read from the page, with
                // Italian as the language.
                string urlDownloadPdf = "https://www.inail.it/rest-durconline/webapi/consultazione/pdf?numeroPratica=" + numeroProtocollo
                                          + "&lang=it";


                // An empty return covers both a download exception and a print failure in the
                // navigation handler.
                String nomeFilePdfScaricato = await ScaricaPdfDurc(urlDownloadPdf);

                if (String.IsNullOrEmpty(nomeFilePdfScaricato))
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(codiceFiscaleDurc, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE
                            , "Errore durante il recupero del PDF");
                    this.formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    continue;
                }

                // 60 attempts of 500 ms each, which is about 30 seconds of polling.
                bool fileGenerato = await WaitForFile(nomeFilePdfScaricato, 60);
                if (fileGenerato)
                {
                    // Renames the file after the protocol, for example protocol "123" gives
                    // certificato-123.pdf. A file that already has that name is deleted first, so
                    // a repeated run overwrites it.
                    string nuovoNomeFile = Path.Combine(Path.GetDirectoryName(nomeFilePdfScaricato), $"certificato-{numeroProtocollo}.pdf");
                    if (File.Exists(nuovoNomeFile)) File.Delete(nuovoNomeFile);
                    File.Move(nomeFilePdfScaricato, nuovoNomeFile);
                    esitoOperazione.AggiungiEsitoSoggetto(codiceFiscaleDurc, EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito
                        , "Pdf durc recuperato correttamente."
                        , false
                        , nuovoNomeFile);

                    this.PopolaListeRisultati(codiceFiscaleDurc, nuovoNomeFile);
                }
                else
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(codiceFiscaleDurc, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE
                            , "Errore durante fase salvataggio e rinomina file PDF durc");
                    this.formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                }

            } //---------------------------------------- FINE LOOP INDIVIDUAZIONE E DOWNLOAD DURC PER OGNI CF DA ELABORARE



            // The overall result is ok once the loop ends, even if some codes failed; per-code
            // problems are kept only in the subject outcomes.
            esitoOperazione.esito = EsitoOperazioneEnum.ok;
            esitoOperazione.descrizione = "Operazione completata";

            this.formRef.OnLavoroCompletato(null);
            return esitoOperazione;
        }


        /// <summary>
        /// Subscribes the handler, navigates to the PDF URL and waits until the handler supplies a
        /// file path. On an exception it logs the error and returns an empty string.
        /// </summary>
        private async Task<String> ScaricaPdfDurc(string urlDownloadPdf)
        {
            try
            {
                // A fresh source for each download, so a result from an earlier code cannot
                // complete this wait.
                _tcsPdfDownload = new TaskCompletionSource<string>();

                base.formRef.getBrowser().NavigationCompleted += CGestoreDurcDaInail_NavigationCompleted;
                base.formRef.getBrowser().CoreWebView2.Navigate(urlDownloadPdf);

                await _tcsPdfDownload.Task;

                // The handler is removed after each download, so later page loads in the loop do
                // not print files.
                base.formRef.getBrowser().NavigationCompleted -= CGestoreDurcDaInail_NavigationCompleted;
                var nomeFilePdfScaricato = _tcsPdfDownload.Task.Result;

                _tcsPdfDownload = null;

                return nomeFilePdfScaricato;
            }
            catch (Exception ex)
            {
                Logga($"Errore imprevisto in ScaricaPdfDurc: {ex}", LogGravitaEnum.dettagliato);
                return ""; // se la pagina PDF non è stata caricata buona la fortuna. 
            }
        }

        /// <summary>
        /// Prints the loaded page to a timestamped PDF under the download folder's Durc subfolder,
        /// then completes the pending task with the path, or with "" on an exception.
        /// </summary>
        private async void CGestoreDurcDaInail_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                // Ignores navigations that happen when no download is pending or after the result
                // has already been set.
                if (_tcsPdfDownload == null || _tcsPdfDownload.Task.IsCompleted)
                {
                    Logga($"Anomalia! Chiamata evento NavigationCompleted ma non c'è nulla da fare", LogGravitaEnum.dettagliato);
                    return;
                }

                var currentUrl = await formRef.getCurrentUrlAsync();

                Logga($"Chiamata evento NavigationCompleted {currentUrl}", LogGravitaEnum.dettagliato);
                // Pauses one second before printing and one second after it.
                await Task.Delay(1000);

                string percorsoPersonalizzato = Path.Combine(formRef.CartellaDownloadFiles, "Durc");
                Directory.CreateDirectory(percorsoPersonalizzato);
                // The name has one-second resolution, for example durc_20240101093005.pdf. The
                // file is renamed after the protocol right afterwards.
                string nomefilepdf = Path.Combine(percorsoPersonalizzato, $"durc_{DateTime.Now.ToString("yyyyMMddHHmmss")}.pdf");

                await formRef.getBrowser().CoreWebView2.PrintToPdfAsync(nomefilepdf, null);

                await Task.Delay(1000);

                // Rechecked after the awaits, because the task may have completed or been cleared
                // in the meantime.
                if (_tcsPdfDownload != null && !_tcsPdfDownload.Task.IsCompleted) _tcsPdfDownload.SetResult(nomefilepdf);
            }
            catch (Exception ex)
            {
                Logga($"Errore imprevisto in stampa pdf {ex}", LogGravitaEnum.dettagliato);
                if (_tcsPdfDownload != null && !_tcsPdfDownload.Task.IsCompleted) _tcsPdfDownload.SetResult("");
            }
        }

        /// <summary>
        /// timeout counts attempts, not seconds. Each attempt waits 500 ms, so the total wait is
        /// about timeout/2 seconds. The method returns true as soon as the file exists.
        /// </summary>
        private async Task<bool> WaitForFile(string filePath, int timeout)
        {
            int attempts = 0;
            while (attempts < timeout)
            {
                if (File.Exists(filePath)) return true;
                await Task.Delay(500);
                attempts++;
            }
            return false;
        }

        /// <summary>
        /// Clicks the first anchor whose text is exactly "Consultazione Regolarità". It returns
        /// true in every case, and the script's found or not-found answer does not change the
        /// result.
        /// </summary>
        private async Task<Boolean> CercaLinkConsultazioneRegolarita(Boolean pFaiClick)
        {
            var javascript = @"
                var funzioneTrovaConsult = function() {
                    var links = document.querySelectorAll('a');
                    for(var i = 0; i < links.length; i++) {
                        if(links[i].textContent === 'Consultazione Regolarità') {
                            links[i].click();
                            return ""TROVATO"";
                        }
                    }
                    return ""NONTROVATO"" 
                };
                funzioneTrovaConsult(); 
            ";

            var execJSResult = await base.formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(javascript);
            if (execJSResult is not null)
            {
                var result = JsonSerializer.Deserialize<String>(execJSResult);
            }

            return true;
        }

        //VERIFICA SE DURC PRESENTE. IN CASO NEGATIVO IL DIV DI VISUALIZZAZIONE AVRA' LA CLASSE CSS CHE LO AVRA' CON DISPLAY NONE
        private async Task<Boolean> VerificaSeRisultatoPresente()
        {
            // Reports whether the #regonline-risultato block lacks the "hidden" class. Only the
            // decoded answer "VISIBILE" yields true; any other answer or a null script result
            // yields false.
            var javascript = @"
                var funzioneRisultatoHidden = function() {
                    debugger;
                    var risultato = document.querySelectorAll(""#regonline-risultato"")[0].classList.contains(""hidden"");
                    if (risultato) {
                        return ""NASCOSTO"";
                    } else {
                        return ""VISIBILE"";
                    }
                };
                funzioneRisultatoHidden(); 
            ";

            var execJSResult = await base.formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(javascript);
            if (execJSResult is not null)
            {
                var result = JsonSerializer.Deserialize<String>(execJSResult);
                // Appending "" turns a null decoded value into an empty string, which then yields
                // false.
                if ((result + "") == "VISIBILE") return true;
                return false;
            }
            return false;
        }
    }
    #endregion


    #region class
    /// <summary>
    /// One DURC request entry. cf is the match key. linkFileDurc and erroriNelDownloadPdf are
    /// filled in by PopolaListeRisultati, and origine chooses the result list.
    /// </summary>
    public class CApiDurcElencoPraticheResponse
    {
        public string cf { get; set; }
        public int numero_richieste { get; set; }
        public string data_richiesta_piu_vecchia { get; set; }
        public Boolean durc_disponibile { get; set; }
        public string linkFileDurc { get; set; }
        public bool erroriNelDownloadPdf { get; set; }
        public OrigineRichiestaDurcEnum origine { get; set; }
    }
    #endregion
}
