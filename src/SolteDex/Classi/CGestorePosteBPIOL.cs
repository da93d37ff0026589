/*
 * Automates a browser session on a banking website to fetch account files for each company and
 * account in a request, then takes the zips that land in the Windows download folder and writes
 * their content to each account's output path. DownloadDatiBPIOL sets up the run, checks the
 * licence and the request, sizes the progress total, and runs Navigazione as a cancellable
 * operation. Navigazione logs in and walks the companies; ElaboraCondominio selects each company
 * on the site and walks its accounts; ElaboraContoCorrente picks one of three extraction paths by
 * file type. Every page step injects JavaScript built from JSHelper templates and polls for frames
 * or elements, with fixed delays between clicks. Outcomes pile up as nested CEsitoOperazione
 * objects in the shared esitoOperazione, while _response records which companies and accounts were
 * handled.
 */
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;

namespace SolteDex.Classi
{
    /// <summary>
    /// Request and response live in instance fields and are replaced at the start of each
    /// DownloadDatiBPIOL call, so one instance serves one run at a time. Anything that reads
    /// _listaCondomini depends on _request having been assigned first.
    /// </summary>
    public class CGestorePosteBPIOL : CGestoreBase
    {
        /// <summary>
        /// Assigned from the caller's argument inside DownloadDatiBPIOL and null before that. The
        /// _listaCondomini property dereferences it on every access, so nothing that uses the
        /// company list may run before that assignment.
        /// </summary>
        CBPIOLRichiesta _request = null;
        /// <summary>
        /// A new one is created for each download. Navigazione adds each valid company before
        /// processing it, and ElaboraCondominio then adds each successful account under that
        /// company's code. The caller gets it back through datoAggiuntivo on the returned result.
        /// </summary>
        CBPIOLRisposta _response = null;

        /// <summary>
        /// Built in the constructor from the same form as the base class, so the login steps and
        /// the extraction steps drive one browser.
        /// </summary>
        CGestoreLoginPosteBPIOL gestoreLogin { get; set; }

        /// <summary>
        /// The address ElaboraCondominio waits for with WaitForUrl when a company has to be chosen;
        /// it is only compared, never navigated to.
        /// </summary>
        private string urlElencoCondomini = "https://idp-bpiol.poste.it/jod-idp-bpiol/cas/select-account.html";
        /// <summary>
        /// The address navigated to with NavigaEAttendiPagina when the browser is not already on
        /// the company selection page within the short wait.
        /// </summary>
        private string openUrlElencoCondomini = "https://idp-bpiol.poste.it/jod-idp-bpiol/auth/selectaccount";
        /// <summary>
        /// ElaboraContoCorrente compares the current URL to this string for exact equality. Any
        /// difference, even a trailing query string, triggers a fresh navigation here and a wait
        /// for the company banner.
        /// </summary>
        private string urlHome = "https://bancopostaimpresaonline.poste.it/ng-bpiol-home/home";
        private string urlMessaggiBloccanti = "https://bancopostaimpresaonline.poste.it/ng-bpiol-home/messaggiBloccanti";

        /// <summary>
        /// CSS selectors of the menu links that open the three extraction pages. Each is first
        /// awaited with WaitForVisibility and then clicked through querySelectorAllClick on the
        /// top-level document, not inside any iframe.
        /// </summary>
        private string linkEstrazione_RH = "#YCC > a";
        private string linkEstrazione_896cbi = "#XEB > a";
        private string linkEstrazione_ListaMovimenti = "#LMF > a";

        /// <summary>
        /// The form is passed to the base class and to the login helper, so both operate on the
        /// same browser instance and its page state.
        /// </summary>
        public CGestorePosteBPIOL(FrmEdge pformRef) : base(pformRef)
        {
            gestoreLogin = new CGestoreLoginPosteBPIOL(pformRef);

        }

        /// <summary>
        /// Recomputed from _request on every access rather than cached. It therefore throws while
        /// _request is null, and it follows any change to the request's list between calls.
        /// </summary>
        List<CBPIOLRichiestaCondominio> _listaCondomini {
            get { return _request.GetCondomini(); }
        }

        /// <summary>
        /// Runs one complete download and reports through the returned CEsitoOperazione instead of
        /// throwing. Early returns with the current result come from a failed authorization, a null
        /// request or company list, or a failed validation. Otherwise it computes the progress
        /// total, runs Navigazione under cancellation support, and attaches _response to the
        /// result. pMostraBrowser and pProgress are optional; a null progress reporter is passed on
        /// as is.
        /// </summary>
        public async Task<CEsitoOperazione> DownloadDatiBPIOL(
            CBPIOLRichiesta pRequest,
            System.Threading.CancellationToken pCancellationToken,
            string pUtenteLicenza,
            string pPasswordLicenza,
            bool pAttivaGestioneLicenze,
            bool pMostraBrowser = false,
            IProgress<CProgressoElaborazione> pProgress = null)
        {

            try
            {
                // Hands the licence data, the visibility flag, the cancellation token and the
                // progress reporter to the base class before anything reports progress or checks
                // cancellation.
                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);
                if (string.IsNullOrEmpty(pUtenteLicenza) && string.IsNullOrEmpty(pPasswordLicenza))
                    pAttivaGestioneLicenze = false;

                // Opening entry in the run's list of sub-results.
                esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ok, "Inizio download poste BPIOL..."), true);

                // verifica licenza software
                esitoOperazione.AggiungiSottoEsito(this.formRef.Autorizzazione(), true);
                // Checked right after the authorization result is added, so a refused licence ends
                // the run before the form starts work or the browser is used.
                if (!esitoOperazione.IsOk)
                    return esitoOperazione;

                // Paired with the formRef.OnLavoroCompletato call at the end of Navigazione.
                formRef.InizioLavoro();

                // This assignment must come before Validazione and
                // CalcoloTotaleUnitaLavoroProgress, because both read the companies through
                // _listaCondomini.
                _request = pRequest;
                // Catches a null request or a null company list. An empty list passes this check
                // and is rejected by Validazione instead.
                if (_request == null || _request.GetCondomini() == null)
                    return esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito elenco di condomini BPIOL su cui operare.");

                // A fresh response per run, so results from an earlier call on the same instance
                // are not carried over.
                _response = new CBPIOLRisposta();

                // Checks the whole request up front, including every company and every account,
                // before any navigation takes place.
                esitoOperazione.AggiungiSottoEsito(Validazione(), true);
                if (!esitoOperazione.IsOk)
                    return esitoOperazione;

                // Uses the validated company list to set NrTotaleUnitaDaElaborare from the number
                // of companies and accounts.
                CalcoloTotaleUnitaLavoroProgress();

                // Navigazione adds to this same esitoOperazione field and returns it. The
                // assignment takes whatever result the base class's cancellable wrapper hands
                // back.
                esitoOperazione = await this.StartOperazioneAnnullabile(Navigazione);
                // The response is attached even when some companies or accounts failed, so the
                // caller can see which entries were reached.
                esitoOperazione.datoAggiuntivo = _response;

            }
            catch (Exception e)
            {
                // An exception thrown anywhere in setup or navigation ends here and is turned into
                // a result; the string labels where the error was caught.
                return AssegnaEsitoDaEccezione(e, "CGestoreDatiCatastali - DownloadDatiBPIOL");
            }

            // Reached only when the run gets past every early return above and no exception
            // escapes.
            ComunicaFineProgresso();

            return esitoOperazione;
        }

        /// <summary>
        /// Body of the cancellable operation. It opens the login page, logs in if needed, then
        /// handles companies in request order. Each company is validated, added to _response, and
        /// passed to ElaboraCondominio. A failed company is recorded and the loop moves on. A
        /// cancellation seen at the top of an iteration stops the loop.
        /// </summary>
        private async Task<CEsitoOperazione> Navigazione()
        {

            Logga($"Inizio procedura Poste BPIOL", LogGravitaEnum.dettagliato);

            Logga($"Esegui login se necessario", LogGravitaEnum.dettagliato);
            // Points the browser at the login page so the login helper starts from a known page.
            await InizializzaWebBrowser(CGestoreLoginPosteBPIOL.C_URL_LOGIN);
            // The login outcome becomes a sub-result; the company loop below follows it.
            CEsitoOperazione esitoLogin = await gestoreLogin.EseguiLoginSeNecessario(true);
            esitoOperazione.AggiungiSottoEsito(esitoLogin, true);

            // Key used to file per-company outcomes. It lives outside the loop so the cancel
            // branch can use the code of the company that was about to start.
            string chiaveSoggetto = "";

            Logga($"Inizio ciclo su {_listaCondomini.Count} condomini", LogGravitaEnum.dettagliato);

            // esegui procedura per ogni condominio/azienda
            foreach (CBPIOLRichiestaCondominio condominio in _listaCondomini)
            {
                // A null company code becomes an empty key, so logging and the result call still
                // get a string.
                chiaveSoggetto = condominio.CodiceAzienda ?? "";
                Logga($"Elaboro condominio {chiaveSoggetto}", LogGravitaEnum.dettagliato);

                // Cancellation is checked once per company, before that company starts. A request
                // made mid-company is seen here only at the next iteration, unless an inner step
                // throws OperationCanceledException earlier.
                if (cancellationToken.IsCancellationRequested)
                {
                    // Records the stop under the company that would have come next, reports it to
                    // the form, and leaves the loop; no later company is touched.
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Procedura interrotta dall'utente", false);
                    formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    break;
                }

                ComunicaAggiornamentoProgresso(true, condominio, "", "");

                // verifica validità dati condominio
                CEsitoOperazione esitoValidazioneCondominio = condominio.Validazione();
                // An invalid company is recorded and skipped without any navigation, and it is
                // never added to _response.
                esitoOperazione.AggiungiSottoEsito(esitoValidazioneCondominio, true);
                if (!esitoValidazioneCondominio.IsOk)
                {
                    continue;
                }

                // Added before processing so that ElaboraCondominio can later look this entry up
                // by company code when it records each successful account.
                _response.AggiungiCondominio(condominio.CodiceAzienda, condominio.CodiceFiscale, condominio.Descrizione);

                CEsitoOperazione esitoCondominio = await ElaboraCondominio(condominio);
                esitoOperazione.AggiungiSottoEsito(esitoCondominio, true);

                // Both outcomes lead on to the next company; one failed company does not end the
                // run.
                if (!esitoCondominio.IsOk)
                {
                    continue;
                }

            }  // fine ciclo su singoli condomni/aziende



            // Tells the form the work is over, passing null as the argument.
            formRef.OnLavoroCompletato(null);

            return esitoOperazione;
        }

        /// <summary>
        /// Starts from the base class checks, then rejects a missing or empty company list. After
        /// that it adds each company's own check and each of its accounts' checks as sub-results.
        /// Nothing is skipped after the list check, so a single pass reports every problem in the
        /// request.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Validazione");

            esito = base.Validazione();

            // verifica presenza condomini richiesti
            if (_listaCondomini == null || _listaCondomini.Count == 0)
            {
                // The empty-list case is reported with the same error category that the null check
                // in DownloadDatiBPIOL uses.
                return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito elenco di condomini su cui operare.");
            }


            // verifica dati richiesta
            foreach (CBPIOLRichiestaCondominio richiestaCondominio in _listaCondomini)
            {
                esito.AggiungiSottoEsito(richiestaCondominio.Validazione(), true);

                // ContiCorrenti is enumerated without a null check, so each company must carry a
                // list, though it may be empty.
                foreach (CBPIOLRichiestaContoCorrente richiestaContoCorrente in richiestaCondominio.ContiCorrenti)
                {
                    esito.AggiungiSottoEsito(richiestaContoCorrente.Validazione(), true);
                }
            }

            return esito;
        }

        /// <summary>
        /// Each company counts 3 units for being selected plus 4 per account for its download. For
        /// two companies with 2 accounts and 1 account, the total is (3 + 2×4) + (3 + 1×4) = 11 + 7
        /// = 18. Every account in the request is counted, including ones that later fail
        /// validation.
        /// </summary>
        protected override void CalcoloTotaleUnitaLavoroProgress()
        {
            // Clearing first keeps a repeated call from adding onto an earlier total.
            ResettaContatoreUnitaLavoroProgress();

            foreach (CBPIOLRichiestaCondominio richiestaCondominio in _listaCondomini)
            {
                // selezione condominio
                int sottoUnitaSelezioneCondominio = 3;

                // download file
                int sottoUnitaElaborazioneCondominio = richiestaCondominio.ContiCorrenti.Count * (4);

                NrTotaleUnitaDaElaborare = NrTotaleUnitaDaElaborare + sottoUnitaSelezioneCondominio + sottoUnitaElaborazioneCondominio;
            }
        }

        /// <summary>
        /// Estrazione file RH per un singolo conto corrente
        /// </summary>
        private async Task<CEsitoOperazione> EstrazioneFileRH(CBPIOLRichiestaContoCorrente pContoCorrente)
        {
            // The result is keyed by the IBAN and titled with the account's text, so entries from
            // sibling accounts stay distinguishable in the nested results.
            CEsitoOperazione esito = new CEsitoOperazione
            {
                esito = EsitoOperazioneEnum.ok,
                descrizione = $"Elaborazione file RH {pContoCorrente}",
                identificativo = pContoCorrente.Iban,
                titolo = pContoCorrente.ToString()
            };

            try
            {
                // A fixed one-second pause before looking for the menu link, which lets the home
                // page settle after the navigation in ElaboraContoCorrente.
                await Task.Delay(1000);

                // clicca su link per aprire pagina download estratto conto
                bool okLink = await formRef.WaitForVisibility(linkEstrazione_RH, 5);
                // The link gets a wait of 5. If it never shows, an error sub-result is added and
                // the method returns without clicking anything.
                if (!okLink)
                {
                    string msgErr = $"Non trovato link per estrazione file RH ({linkEstrazione_RH})";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }
                // The click's own return value is not read; success is judged by the frame check
                // that follows.
                bool esitoLink = await formRef.querySelectorAllClick(linkEstrazione_RH);

                // attende apertura della corretta pagina
                bool okFrame = await AttendiPresenzaFrameFiltriRH();
                // If the filter form never appears in the nested frames, the method stops here
                // before any field is filled.
                if (!okFrame)
                {
                    string msgErr = $"Non trovato frame corretto per estrazione file RH";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // valorizza form per estrazione
                ComunicaAggiornamentoProgresso(true, pContoCorrente, $"Inizio estrazione dati RH {pContoCorrente.Iban}", "");
                // All remaining RH work happens inside ValorizzaFormRH: filling the form,
                // exporting, downloading and unpacking. Its result becomes a sub-result here.
                CEsitoOperazione esitoValorizzazioneForm = await ValorizzaFormRH(pContoCorrente);
                esito.AggiungiSottoEsito(esitoValorizzazioneForm, true);

                return esito;


            }
            catch (OperationCanceledException)
            {
                // A cancellation is reported as a warning rather than an error, and it replaces
                // the description set at the top.
                esito.esito = EsitoOperazioneEnum.avviso;
                esito.descrizione = "Operazione annullata dall'utente.";
                return esito;
            }
            catch (Exception ex)
            {
                // Any other exception becomes an error whose description carries the full
                // exception text, stack trace included.
                string msgErr = $"Errore imprevisto in {nameof(ElaboraCondominio)} {ex}";
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = msgErr;
                return esito;
            }

        }

        /// <summary>
        /// Estrazione file 896/CBI per un singolo conto corrente
        /// </summary>
        private async Task<CEsitoOperazione> EstrazioneFile896CBI(CBPIOLRichiestaContoCorrente pContoCorrente)
        {
            // ValorizzaForm896CBI needs the 896 subtype because it reads TipoData. An account that
            // already is that subtype is used directly. A plain account is copied field by field
            // with TipoData set to Data_accredito, which the form later sends as "C".
            CBPIOLRichiestaContoCorrente896 richiesta = pContoCorrente is CBPIOLRichiestaContoCorrente896 r896 ? r896 : new CBPIOLRichiestaContoCorrente896()
            {
                Iban = pContoCorrente.Iban,
                TipoFile = pContoCorrente.TipoFile,
                DallaData = pContoCorrente.DallaData,
                AllaData = pContoCorrente.AllaData,
                FileOutput = pContoCorrente.FileOutput,
                TipoData = EnumTipoDataEstrazioneListaMovimenti.Data_accredito
            };

            // Titles and descriptions use the original account, not the converted copy, so
            // messages look the same whichever type was passed in.
            CEsitoOperazione esito = new CEsitoOperazione
            {
                esito = EsitoOperazioneEnum.ok,
                descrizione = $"Elaborazione file 896/CBI {pContoCorrente}",
                identificativo = pContoCorrente.Iban,
                titolo = pContoCorrente.ToString()
            };

            try
            {
                await Task.Delay(1000);

                // clicca su link per aprire pagina download estratto conto
                bool okLink = await formRef.WaitForVisibility(linkEstrazione_896cbi, 5);
                if (!okLink)
                {
                    string msgErr = $"Non trovato link per estrazione file 896/CBI ({linkEstrazione_896cbi})";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }
                bool esitoLink = await formRef.querySelectorAllClick(linkEstrazione_896cbi);

                // attende apertura della corretta pagina
                bool okFrame = await AttendiPresenzaFrameFiltri896CBI();
                if (!okFrame)
                {
                    string msgErr = $"Non trovato frame corretto per estrazione file 896/CBI";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // valorizza form per estrazione
                ComunicaAggiornamentoProgresso(true, pContoCorrente, $"Inizio estrazione dati 896/CBI {pContoCorrente.Iban}", "");
                // Receives the converted request so that TipoData can be read; for a plain account
                // it always produces "C".
                CEsitoOperazione esitoValorizzazioneForm = await ValorizzaForm896CBI(richiesta);
                esito.AggiungiSottoEsito(esitoValorizzazioneForm, true);

                return esito;


            }
            catch (OperationCanceledException)
            {
                esito.esito = EsitoOperazioneEnum.avviso;
                esito.descrizione = "Operazione annullata dall'utente.";
                return esito;
            }
            catch (Exception ex)
            {
                string msgErr = $"Errore imprevisto in {nameof(ElaboraCondominio)} {ex}";
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = msgErr;
                return esito;
            }

        }

        /// <summary>
        /// Estrazione file 'Lista movimenti' per un singolo conto corrente
        /// </summary>
        private async Task<CEsitoOperazione> EstrazioneFileListaMovimenti(CBPIOLRichiestaContoCorrente pContoCorrente)
        {
            // Same outer flow as the other two extraction paths. The differences are inside
            // ValorizzaFormListaMovimenti, which reaches the files through an extra list page
            // instead of going back in history.
            CEsitoOperazione esito = new CEsitoOperazione
            {
                esito = EsitoOperazioneEnum.ok,
                descrizione = $"Elaborazione file lista movimenti {pContoCorrente}",
                identificativo = pContoCorrente.Iban,
                titolo = pContoCorrente.ToString()
            };

            try
            {
                await Task.Delay(1000);

                // clicca su link per aprire pagina download estratto conto
                bool okLink = await formRef.WaitForVisibility(linkEstrazione_ListaMovimenti, 5);
                if (!okLink)
                {
                    string msgErr = $"Non trovato link per estrazione file lista movimenti ({linkEstrazione_ListaMovimenti})";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }
                bool esitoLink = await formRef.querySelectorAllClick(linkEstrazione_ListaMovimenti);

                // attende apertura della corretta pagina
                bool okFrame = await AttendiPresenzaFrameFiltriListaMovimenti();
                if (!okFrame)
                {
                    string msgErr = $"Non trovato frame corretto per estrazione file lista movimenti";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // valorizza form per estrazione
                ComunicaAggiornamentoProgresso(true, pContoCorrente, $"Inizio estrazione dati lista movimenti {pContoCorrente.Iban}", "");
                // The movement-list form, download and unpacking all happen in this call; its
                // outcome is nested as a sub-result.
                CEsitoOperazione esitoValorizzazioneForm = await ValorizzaFormListaMovimenti(pContoCorrente);
                esito.AggiungiSottoEsito(esitoValorizzazioneForm, true);


                return esito;


            }
            catch (OperationCanceledException)
            {
                esito.esito = EsitoOperazioneEnum.avviso;
                esito.descrizione = "Operazione annullata dall'utente.";
                return esito;
            }
            catch (Exception ex)
            {
                string msgErr = $"Errore imprevisto in {nameof(ElaboraCondominio)} {ex}";
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = msgErr;
                return esito;
            }

        }

        /// <summary>
        /// Polls until the first span.block element on the top-level page contains the phrase that
        /// names the company being worked for. It returns false if the limit passes first. Both
        /// company selection and the return to home in ElaboraContoCorrente use it to confirm a
        /// company is active.
        /// </summary>
        private async Task<bool> AttendiRaggiungimentoHomeCondominio()
        {
            // The script returns NO when no span.block exists, when the first one lacks the
            // phrase, or on any exception, so an unfinished page just keeps the poll going. Only
            // the first matching span is checked.
            JSHelper.SetTemplate($@"
                  var cercaHome = function() {{
                        try {{
                            <<DEBUGGER>>                           
                            var trovati = document.querySelectorAll(""span.block"");
                            if (trovati.length == 0)
                                return 'NO';    
                            var testo = trovati[0].textContent;
                            if (testo.includes('Stai operando per conto di')) {{
                                return 'TROVATA_HOME';
                            }} else {{
                                return 'NO';
                            }}

                        }} catch (e) {{
                            return 'NO';
                        }}
                }};

                cercaHome();
                ");
            // This template has no data placeholders, so ApplyReplacements is called without a
            // dictionary.
            string codiceJavascript = JSHelper.ApplyReplacements();

            // The limit of 180 is six times the 30 used by the frame waits; this wait follows a
            // company switch or a full navigation to home.
            bool trovataHome = await formRef.WaitForCondition(codiceJavascript, pTesto => pTesto == "TROVATA_HOME", 180);
            return trovataHome;
        }


        /// <summary>
        /// invocata in seguito a navigazione verso pagina estrazione file.
        /// attente apertura frame di dialogo configurazione parametri estrazione
        /// </summary>
        private async Task<bool> AttendiPresenzaFrameFiltriRH()
        {
            // Takes the first iframe at each of three nested levels and reports TROVATO only when
            // the innermost document has an input with id buttonOk and value Esporta. A missing
            // level or any exception returns NO, so WaitForCondition keeps polling until its
            // limit.
            JSHelper.SetTemplate($@"
                    var cercaFrame = function() {{
                        try {{
                            <<DEBUGGER>>
                            var frame1 = document.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame1) return 'NO';

                            var frame2 = frame1.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame2) return 'NO';

                            var frame3 = frame2.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame3) return 'NO';

                            var bottoneEsporta = frame3.querySelectorAll('input#buttonOk[value=""Esporta""]').length > 0;
                            if (!bottoneEsporta) return 'NO';

                            return 'TROVATO';
                        }} catch (e) {{
                            return 'NO';
                        }}
                   }};

                   cercaFrame();
                ");

            // The one-second pause runs whether or not the frame was found. A timeout simply
            // returns false, which callers treat as a missing frame.
            bool okTrovata = await formRef.WaitForCondition(JSHelper.ApplyReplacements(), pTesto => pTesto == "TROVATO", 30);
            await Task.Delay(1000);

            return okTrovata;
        }

        /// <summary>
        /// invocata in seguito a navigazione verso pagina estrazione file.
        /// attente apertura frame di dialogo configurazione parametri estrazione
        /// </summary>
        private async Task<bool> AttendiPresenzaFrameFiltri896CBI()
        {
            // The 896/CBI filter form is recognised by the #dataIniG day field inside the first
            // iframe of the top-level document; only one level is walked.
            JSHelper.SetTemplate($@"
                    var cercaFrame = function() {{
                        try {{
                            <<DEBUGGER>>
                            var frame1 = document.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame1) return 'NO';

                            var casellagiorno = frame1.querySelectorAll('#dataIniG').length > 0;
                            if (!casellagiorno) return 'NO';

                            return 'TROVATO';
                        }} catch (e) {{
                            return 'NO';
                        }}
                   }};

                   cercaFrame();
                ");

            // Same limit and trailing pause as the RH frame wait.
            bool okTrovata = await formRef.WaitForCondition(JSHelper.ApplyReplacements(), pTesto => pTesto == "TROVATO", 30);
            await Task.Delay(1000);

            return okTrovata;
        }

        /// <summary>
        /// invocata in seguito a navigazione verso pagina estrazione file.
        /// attente apertura frame di dialogo configurazione parametri estrazione
        /// </summary>
        private async Task<bool> AttendiPresenzaFrameFiltriListaMovimenti()
        {
            // Three levels deep like the RH form. The marker here is the #DD-dataIni day field,
            // which ValorizzaFormListaMovimenti fills next.
            JSHelper.SetTemplate($@"
                    var cercaFrame = function() {{
                        try {{
                            <<DEBUGGER>>
                            var frame1 = document.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame1) return 'NO';

                            var frame2 = frame1.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame2) return 'NO';

                            var frame3 = frame2.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame3) return 'NO';

                            var bottoneEsporta = frame3.querySelectorAll('#DD-dataIni').length > 0;
                            if (!bottoneEsporta) return 'NO';

                            return 'TROVATO';
                        }} catch (e) {{
                            return 'NO';
                        }}
                   }};

                   cercaFrame();
                ");

            bool okTrovata = await formRef.WaitForCondition(JSHelper.ApplyReplacements(), pTesto => pTesto == "TROVATO", 30);
            await Task.Delay(1000);

            return okTrovata;
        }

        private async Task<bool> AttendiPresenzaPaginaEsitoListaMovimenti()
        {
            // Confirms the page after the movement-list export by looking for an a.paginabaselink
            // anchor in the innermost of three frames. ValorizzaFormListaMovimenti then clicks the
            // first such anchor.
            JSHelper.SetTemplate($@"
                    var cercaFrame = function() {{
                        try {{
                            <<DEBUGGER>>
                            var frame1 = document.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame1) return 'NO';

                            var frame2 = frame1.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame2) return 'NO';

                            var frame3 = frame2.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame3) return 'NO';

                            var bottoneEsporta = frame3.querySelectorAll('a.paginabaselink').length > 0;
                            if (!bottoneEsporta) return 'NO';

                            return 'TROVATO';
                        }} catch (e) {{
                            return 'NO';
                        }}
                   }};

                   cercaFrame();
                ");

            // Returns false after the limit; the caller then reports a missing frame and stops
            // that account.
            bool okTrovata = await formRef.WaitForCondition(JSHelper.ApplyReplacements(), pTesto => pTesto == "TROVATO", 30);
            await Task.Delay(1000);

            return okTrovata;
        }

        /// <summary>
        /// invocata in seguito a navigazione verso pagina lista files disponibili.
        /// attente apertura frame di dialogo configurazione parametri estrazione
        /// </summary>
        private async Task<bool> AttendiPresenzaFrameFilesDaScaricareRH()
        {
            // The list of files ready for download is recognised by an input with id Aggiorna
            // three frames deep, the same marker used for the movement-list file page.
            JSHelper.SetTemplate($@"
                    var cercaFrame = function() {{
                        try {{
                            <<DEBUGGER>>
                            var frame1 = document.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame1) return 'NO';

                            var frame2 = frame1.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame2) return 'NO';

                            var frame3 = frame2.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame3) return 'NO';

                            var bottoneAggiorna = frame3.querySelectorAll('input#Aggiorna').length > 0;
                            if (!bottoneAggiorna) return 'NO';

                            return 'TROVATO';
                        }} catch (e) {{
                            return 'NO';
                        }}
                   }};

                   cercaFrame();
                ");

            bool okTrovata = await formRef.WaitForCondition(JSHelper.ApplyReplacements(), pTesto => pTesto == "TROVATO", 30);
            await Task.Delay(1000);

            return okTrovata;
        }

        /// <summary>
        /// invocata in seguito a navigazione verso pagina lista files disponibili.
        /// attente apertura frame di dialogo configurazione parametri estrazione
        /// </summary>
        private async Task<bool> AttendiPresenzaFrameFilesDaScaricare896CBI()
        {
            // In the 896/CBI flow the file list sits one iframe deep, matching the single level of
            // its filter form.
            JSHelper.SetTemplate($@"
                    var cercaFrame = function() {{
                        try {{
                            <<DEBUGGER>>
                            var frame1 = document.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame1) return 'NO';

                            var bottoneAggiorna = frame1.querySelectorAll('input#Aggiorna').length > 0;
                            if (!bottoneAggiorna) return 'NO';

                            return 'TROVATO';
                        }} catch (e) {{
                            return 'NO';
                        }}
                   }};

                   cercaFrame();
                ");

            // The one-second pause gives the same settling time as the other frame waits before
            // the list is read.
            bool okTrovata = await formRef.WaitForCondition(JSHelper.ApplyReplacements(), pTesto => pTesto == "TROVATO", 30);
            await Task.Delay(1000);

            return okTrovata;
        }

        /// <summary>
        /// Valorizza il form per estrarre dati RH
        /// </summary>
        private async Task<CEsitoOperazione> ValorizzaFormRH(CBPIOLRichiestaContoCorrente pContoCorrente)
        {
            // Runs the whole RH download once the filter form is open. It parses the IBAN, fills
            // and submits the form for one account and date range, waits, and goes back to the
            // form to press Scarica. It then waits for the file list, reads the zip names, clicks
            // every Scarica link, waits a time based on the name count, and unpacks the files.
            // Failures become error sub-results; an IBAN parse failure returns the parse result
            // itself.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "ValorizzaFormRH");

            try
            {
                await Task.Delay(1000);

                // comunica avvio estrazione dati RH
                ComunicaAggiornamentoProgresso(true, pContoCorrente, $"Estrazione dati RH {pContoCorrente.Iban}", "");


                // Splits the IBAN into Abi, Cab and Conto. On failure that result is returned
                // directly in place of this method's own.
                CEsitoOperazione<CCoordinateBancarie> esitoParsingIban = CUtility.EstraiCoordinateDaIban(pContoCorrente.Iban);
                if (!esitoParsingIban.IsOk)
                    return esitoParsingIban;
                CCoordinateBancarie coordBanca = esitoParsingIban.datoAggiuntivo;
                // Leading zeros are removed so the account matches without them; for example
                // "000012345" becomes "12345". An account made only of zeros becomes empty, and
                // the prefix then matches the first option whose id starts with the ABI and CAB.
                coordBanca.Conto = coordBanca.Conto.TrimStart('0');

                // selezionaConto picks the first option in the rapporti list whose id starts with
                // abi|cab|conto; with ABI "11111", CAB "22222" and account "12345", the prefix is
                // "11111|22222|12345". Each date part is written into its field and a blur event
                // is fired after it. The function returns false without exporting when no option
                // matched, and true after clicking Esporta. That boolean is the value handed back
                // to C#.
                JSHelper.SetTemplate($@"    
    
                    // per selezionare 'Data saldo'
                    var selezionaTipoDataSaldo = function(frame3) {{
                        const select = frame3.getElementById(""tipoData"");
                        select.value = ""C"";
                        select.dispatchEvent(new Event('change'));
                    }}


                    // per selezionare il conto nell'elenco dei cc possibili
                    var selezionaConto = function(frame3,abi, cab, conto) {{
                        <<DEBUGGER>>
                        const ibanIdPrefix = `${{abi}}|${{cab}}|${{conto}}`;
                        const select = frame3.getElementById(""rapporti"");

                        var trovato = false;
                        for (const option of select.options) {{
                            if (option.id.startsWith(ibanIdPrefix)) {{
                                trovato = true;
                                select.value = option.value;
                                select.dispatchEvent(new Event('change'));
                                break;
                            }}
                        }}
                        return trovato;
                    }}


                    var valorizzaFormRH = function(abi,cab,conto,ggDa,mmDa,aaaaDa,ggA,mmA,aaaaA) {{
                        <<DEBUGGER>>
                        debugger;
                        var frame1 = document.querySelectorAll(""iframe"")[0].contentDocument;
                        var frame2 = frame1.querySelectorAll(""iframe"")[0].contentDocument;
                        var frame3 = frame2.querySelectorAll(""iframe"")[0].contentDocument;

                        // seleziona il CC tramite l'iban
                        var trovatoConto = selezionaConto(frame3,abi,cab,conto);

                        // seleziona ""Data Saldo"" nel combo
                        selezionaTipoDataSaldo(frame3);

                        // data da
                        frame3.querySelectorAll(""#dataIniG"")[0].value = ggDa;
                        frame3.querySelectorAll(""#dataIniG"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataIniM"")[0].value = mmDa;
                        frame3.querySelectorAll(""#dataIniM"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataIniA"")[0].value = aaaaDa;
                        frame3.querySelectorAll(""#dataIniA"")[0].dispatchEvent(new Event('blur'));

                        // data a   
                        frame3.querySelectorAll(""#dataFinG"")[0].value = ggA;
                        frame3.querySelectorAll(""#dataFinG"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataFinM"")[0].value = mmA;
                        frame3.querySelectorAll(""#dataFinM"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataFinA"")[0].value = aaaaA;
                        frame3.querySelectorAll(""#dataFinA"")[0].dispatchEvent(new Event('blur'));

                        // se non ho trovato il cc, non clicco nemmeno su esporta
                        // (altrimenti la selezione cc rimarrebbe 'TUTTI i CC'
                        if (!trovatoConto)
                            return false;

                        // click su 'Esporta'
                        frame3.querySelectorAll('input#buttonOk[value=""Esporta""]')[0].click();
                        
                        return true;
                    }};

    				valorizzaFormRH('<<abi>>','<<cab>>','<<conto>>','<<ggDa>>','<<mmDa>>','<<aaaaDa>>','<<ggA>>','<<mmA>>','<<aaaaA>>');

	    		");
                // The dictionary keys match the placeholders in the final call, where each value
                // sits inside single quotes. Date parts are zero-padded: a day of 5 becomes "05",
                // a month of 3 becomes "03", and the year always has four digits.
                string codiceJavascript = JSHelper.ApplyReplacements(new Dictionary<string, string>()
                {
                    ["abi"] = coordBanca.Abi,
                    ["cab"] = coordBanca.Cab,
                    ["conto"] = coordBanca.Conto,
                    ["ggDa"] = pContoCorrente.DallaData.Day.ToString("D2"),
                    ["mmDa"] = pContoCorrente.DallaData.Month.ToString("D2"),
                    ["aaaaDa"] = pContoCorrente.DallaData.Year.ToString("D4"),
                    ["ggA"] = pContoCorrente.AllaData.Day.ToString("D2"),
                    ["mmA"] = pContoCorrente.AllaData.Month.ToString("D2"),
                    ["aaaaA"] = pContoCorrente.AllaData.Year.ToString("D4"),
                });


                // esegui codice javascript
                CEsitoOperazione<bool> esitoValorizzaFormJS = await EseguiJavascript<bool>(codiceJavascript);
                // A script failure and an unmatched account are reported separately. The first
                // means the script or its result failed; the second means it ran but found no
                // option for this account.
                if (!esitoValorizzaFormJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per valorizzare il form RH: " + esitoValorizzaFormJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // False only when selezionaConto found no option; in that case the export button
                // was never clicked.
                bool trovatoCC = esitoValorizzaFormJS.datoAggiuntivo;
                if (!trovatoCC)
                {
                    string msgErr = $"Non trovato conto corrente {pContoCorrente.Iban} " +
                        $"nell'elenco conti correnti del condominio {pContoCorrente.GetCondominio()}";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // A two-second pause after Esporta, before the browser leaves the page.
                await Task.Delay(2000);


                // After the export, going back in history returns to the filter form, where the
                // Scarica button leads to the file list. Without history the method fails here,
                // since there is no other route back.
                if (formRef.getBrowser().CanGoBack)
                {
                    // The wait for the filter frame that follows is not checked, and neither is
                    // the result of the Scarica click. A problem shows up only later, in the
                    // file-list frame check.
                    formRef.getBrowser().GoBack();

                    // attende apertura della corretta pagina
                    await AttendiPresenzaFrameFiltriRH();


                    // fai click sul bottone 'scarica'
                    JSHelper.SetTemplate($@"    
                            var clickSuScarica = function() {{
                                <<DEBUGGER>>

                                var frame1 = document.querySelectorAll(""iframe"")[0].contentDocument;
                                var frame2 = frame1.querySelectorAll(""iframe"")[0].contentDocument;
                                var frame3 = frame2.querySelectorAll(""iframe"")[0].contentDocument;

                                // click su 'Scarica'
                                frame3.querySelectorAll('input#buttonOk[value=""Scarica""]')[0].click();                       
                            }};

			    	        clickSuScarica();
	    		        ");
                    // esegui codice javascript
                    CEsitoOperazione<string> esitoClickSuScarica = await EseguiJavascript<string>(JSHelper.ApplyReplacements());
                }

                else
                {
                    // Reported with the navigation error category; nothing has been downloaded at
                    // this point.
                    return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Non posso tornare indietro per scaricare il file RH");
                }

                // attende apertura pagina files da scaricare
                bool okFrame = await AttendiPresenzaFrameFilesDaScaricareRH();
                // The file list must show within the frame wait's limit, or this account ends with
                // an error before any download link is clicked.
                if (!okFrame)
                {
                    string msgErr = $"Non trovato frame corretto per scaricare file RH";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // An extra second before the table rows are read.
                await Task.Delay(1000);

                // estrai elenco di files 'zip' da scaricare
                string javascriptGetNomiFiles = $@"
                            function getNomiFiles() {{
                                <<DEBUGGER>>
                                // accedi all'iframe corretto...
                                var frame1 = document.querySelectorAll(""iframe"")[0].contentDocument;
                                var frame2 = frame1.querySelectorAll(""iframe"")[0].contentDocument;
                                var frame3 = frame2.querySelectorAll(""iframe"")[0].contentDocument;
                                // cerca di estrarre i nomi dei files
                                const righe = frame3.querySelectorAll(""tr.sfondotabella"");
                                const nomiFile = [];
                                
                                righe.forEach(riga => {{
                                const primaCella = riga.querySelector(""td"");
                                if (primaCella) {{
                                    const testo = primaCella.textContent.trim();
                                    if (testo.endsWith("".zip"")) {{
                                    nomiFile.push(testo);
                                    }}
                                }}
                                }});
                                // ritorna elenco nomi files
                                return nomiFile;
                            }}

                            // Avvio della funzione
                            getNomiFiles();
            ";
                // Names come from the first cell of each tr.sfondotabella row in the innermost
                // frame. Only trimmed texts ending in .zip are kept, and the array is returned to
                // C# as a List<string>.
                JSHelper.SetTemplate(javascriptGetNomiFiles);



                // esegui codice javascript
                CEsitoOperazione<List<string>> esitoEstraiNomiFilesJS = await EseguiJavascript<List<string>>(JSHelper.ApplyReplacements());
                // If the name script fails, the method returns before clicking any download link.
                if (!esitoEstraiNomiFilesJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per estrarre i nomi dei file scaricati: " + esitoEstraiNomiFilesJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // The names do two jobs: each is logged as a sub-result, and they are the names
                // ElaboraFilesScaricati searches for in the download folder. An empty or null list
                // therefore leaves nothing to unpack.
                List<string> elencoNomiFiles = esitoEstraiNomiFilesJS.datoAggiuntivo;
                if (elencoNomiFiles != null && elencoNomiFiles.Count > 0)
                {
                    foreach (string nomeFile in elencoNomiFiles)
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ok, "File da scaricare: " + nomeFile), true);
                }
                else
                {
                    // Missing names produce only a warning, so the download clicks still happen
                    // below.
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Non sono riuscito ad ottenere i nomi dei files scaricati."), true);
                }

                // fai click su link download...
                string javascriptClickScaricaLinks = $@"
                            async function clickScaricaLinksConDelay() {{
                                <<DEBUGGER>>
                                // accedi all'iframe corretto...
                                var frame1 = document.querySelectorAll(""iframe"")[0].contentDocument;
                                var frame2 = frame1.querySelectorAll(""iframe"")[0].contentDocument;
                                var frame3 = frame2.querySelectorAll(""iframe"")[0].contentDocument;
                                // fai click su ""scarica"" di ogni file presente
                                const scaricaLinks = Array.from(frame3.querySelectorAll(""a""))
                                    .filter(el => el.textContent.trim() === ""Scarica"");

                                for (const link of scaricaLinks) {{
                                    link.click();// clicca il link
                                    await new Promise(r => setTimeout(r, 3000)); // aspetta 3 secondi
                                }}
                            }}

                            // Avvio della funzione
                            clickScaricaLinksConDelay();
            ";
                // The script clicks every anchor in the innermost frame whose trimmed text is
                // exactly Scarica, one after another.
                JSHelper.SetTemplate(javascriptClickScaricaLinks);


                // esegui codice javascript
                CEsitoOperazione<object> esitoScaricaLinksJS = await EseguiJavascript<object>(JSHelper.ApplyReplacements());
                // The wait that follows counts names, not clicked links. With 3 names it is 2000 +
                // 3 × 3000 = 11000 ms; with none it is 2000 ms.
                if (!esitoScaricaLinksJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per scaricare i file: " + esitoScaricaLinksJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // n.b. Sfortunatamente 'attendi download non mi posso basare perchè questa procedura, essendo
                // il file zippato con password, non viene 'scaricato' dal browser, ma dal programma
                // mentre l'evento 'onDownloadCompleted' ha senso solo se il file è 'scaricato' dal browser.
                // --> Dobbiamo gestita l'attesa del completamento dei downloads in altra maniera...
                // (lo script javascript non viene atteso: si attendono i 3 secondi per ogni link cliccato)
                await Task.Delay(2000 + 3000 * (elencoNomiFiles?.Count ?? 0));

                // elabora i files scaricati
                CEsitoOperazione esitoElaboraFiles = ElaboraFilesScaricati(elencoNomiFiles, pContoCorrente);
                // Unpacking runs synchronously after that fixed wait, so a download that finishes
                // later is missed, and an older matching file may be picked instead.
                esito.AggiungiSottoEsito(esitoElaboraFiles, true);

                return esito;

            }
            catch (Exception ex)
            {
                // Any exception, cancellation included, is added as an error sub-result carrying
                // only its message.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, ex.Message), true);
                return esito;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Valorizza il form per estrarre dati 896/CBI
        /// </summary>
        private async Task<CEsitoOperazione> ValorizzaForm896CBI(CBPIOLRichiestaContoCorrente896 pContoCorrente)
        {
            // Same stages as ValorizzaFormRH but for the one-frame 896/CBI pages. It sets the date
            // type first, matches the account by the visible option text in idAccount, uses
            // a.paginabaselinklowercase links for the downloads, and waits 1000 ms plus 3000 per
            // name.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "ValorizzaForm896CBI");

            try
            {
                await Task.Delay(1000);

                // comunica avvio estrazione dati 
                ComunicaAggiornamentoProgresso(true, pContoCorrente, $"Estrazione dati 896/CBI {pContoCorrente.Iban}", "");

                // A failed IBAN parse returns that result directly, as in the RH path.
                CEsitoOperazione<CCoordinateBancarie> esitoParsingIban = CUtility.EstraiCoordinateDaIban(pContoCorrente.Iban);
                if (!esitoParsingIban.IsOk)
                    return esitoParsingIban;
                CCoordinateBancarie coordBanca = esitoParsingIban.datoAggiuntivo;
                // The trimmed account is the only part the matcher below uses; ABI and CAB are
                // passed to it but not read.
                coordBanca.Conto = coordBanca.Conto.TrimStart('0');




                // The date type is selected before the account, and each change fires a change
                // event. The account is found by the start of each option's visible text, so a
                // shorter account number can match a longer one that begins with the same digits;
                // the first such option wins. Dates are set and blurred as in the RH form, and the
                // function returns whether an account was found.
                JSHelper.SetTemplate($@"    

                    // per selezionare tipo data ( ricezione o accredito)
                    var selezionaTipoData = function(frame3,tipoData) {{
                        const select = frame3.getElementById(""tipoData"");
                        select.value = tipoData;
                        select.dispatchEvent(new Event('change'));
                    }}
    
                    // per selezionare il conto nell'elenco dei cc possibili
                    var selezionaConto = function(frame3,abi, cab, conto) {{
                        <<DEBUGGER>>
                        const ibanIdPrefix = `${{conto}}`;
                        const select = frame3.getElementById(""idAccount"");

                        var trovato = false;
                        for (const option of select.options) {{
                            if (option.textContent.startsWith(ibanIdPrefix)) {{
                                trovato = true;
                                select.value = option.value;
                                select.dispatchEvent(new Event('change'));
                                break;
                            }}
                        }}
                        return trovato;
                    }}


                    var valorizzaFormRH = function(abi,cab,conto,ggDa,mmDa,aaaaDa,ggA,mmA,aaaaA, tipoData) {{
                        <<DEBUGGER>>

                        var frame3 = document.querySelectorAll(""iframe"")[0].contentDocument;

                        selezionaTipoData(frame3,tipoData);

                        // seleziona il CC tramite l'iban
                        var trovatoConto = selezionaConto(frame3,abi,cab,conto);

                        frame3.querySelectorAll(""#dataIniG"")[0].value = ggDa;
                        frame3.querySelectorAll(""#dataIniG"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataIniM"")[0].value = mmDa;
                        frame3.querySelectorAll(""#dataIniM"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataIniA"")[0].value = aaaaDa;
                        frame3.querySelectorAll(""#dataIniA"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataFinG"")[0].value = ggA;
                        frame3.querySelectorAll(""#dataFinG"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataFinM"")[0].value = mmA;
                        frame3.querySelectorAll(""#dataFinM"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#dataFinA"")[0].value = aaaaA;
                        frame3.querySelectorAll(""#dataFinA"")[0].dispatchEvent(new Event('blur'));                        

                        // se non ho trovato il cc, non clicco nemmeno su esporta
                        // (altrimenti la selezione cc rimarrebbe 'TUTTI i CC'
                        if (!trovatoConto)
                            return false;

                        // click su 'Esporta'
                        frame3.querySelectorAll('input#buttonOk[value=""Esporta""]')[0].click();
                        
                        return true;
                    }};

    				valorizzaFormRH('<<abi>>','<<cab>>','<<conto>>','<<ggDa>>','<<mmDa>>','<<aaaaDa>>','<<ggA>>','<<mmA>>','<<aaaaA>>','<<tipoData>>');

	    		");
                // Data_ricezione is sent as "R"; every other TipoData value, including the
                // Data_accredito default set in EstrazioneFile896CBI, is sent as "C".
                string codiceJavascript = JSHelper.ApplyReplacements(new Dictionary<string, string>()
                {
                    ["abi"] = coordBanca.Abi,
                    ["cab"] = coordBanca.Cab,
                    ["conto"] = coordBanca.Conto,
                    ["ggDa"] = pContoCorrente.DallaData.Day.ToString("D2"),
                    ["mmDa"] = pContoCorrente.DallaData.Month.ToString("D2"),
                    ["aaaaDa"] = pContoCorrente.DallaData.Year.ToString("D4"),
                    ["ggA"] = pContoCorrente.AllaData.Day.ToString("D2"),
                    ["mmA"] = pContoCorrente.AllaData.Month.ToString("D2"),
                    ["aaaaA"] = pContoCorrente.AllaData.Year.ToString("D4"),
                    ["tipoData"] = pContoCorrente.TipoData == EnumTipoDataEstrazioneListaMovimenti.Data_ricezione ? "R" : "C",
                });


                // esegui codice javascript
                CEsitoOperazione<bool> esitoValorizzaFormJS = await EseguiJavascript<bool>(codiceJavascript);
                // Covers a script error or an unreadable boolean, separately from the
                // unmatched-account case below.
                if (!esitoValorizzaFormJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per valorizzare il form: " + esitoValorizzaFormJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // False means the Esporta button was not clicked, so there is nothing to go back
                // for.
                bool trovatoCC = esitoValorizzaFormJS.datoAggiuntivo;
                if (!trovatoCC)
                {
                    string msgErr = $"Non trovato conto corrente {pContoCorrente.Iban} " +
                        $"nell'elenco conti correnti del condominio {pContoCorrente.GetCondominio()}";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // Same two-second pause after Esporta as in the RH path.
                await Task.Delay(2000);


                // History must allow a step back to the filter form; otherwise the account fails
                // here.
                if (formRef.getBrowser().CanGoBack)
                {
                    // After GoBack, the filter frame wait is not checked and the Scarica click
                    // result is ignored; the file-list wait that follows is the real check.
                    formRef.getBrowser().GoBack();

                    // attende apertura della corretta pagina
                    await AttendiPresenzaFrameFiltri896CBI();


                    // fai click sul bottone 'scarica'
                    JSHelper.SetTemplate($@"    
                            var clickSuScarica = function() {{
                                <<DEBUGGER>>

                                var frame3 = document.querySelectorAll(""iframe"")[0].contentDocument;

                                // click su 'Scarica'
                                frame3.querySelectorAll('input#buttonOk[value=""Scarica""]')[0].click();                       
                            }};

			    	        clickSuScarica();
	    		        ");
                    // esegui codice javascript
                    CEsitoOperazione<string> esitoClickSuScarica = await EseguiJavascript<string>(JSHelper.ApplyReplacements());
                }

                else
                {
                    // Reported with the navigation error category, before any file has been
                    // requested.
                    return esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Non posso tornare indietro per scaricare il file 896/CBI");
                }

                // attende apertura pagina files da scaricare
                bool okFrame = await AttendiPresenzaFrameFilesDaScaricare896CBI();
                // The single-level file list must appear within the frame wait's limit, or this
                // account stops here.
                if (!okFrame)
                {
                    string msgErr = $"Non trovato frame corretto per scaricare file 896/CBI";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // One more second before the zip names are read.
                await Task.Delay(1000);

                // estrai elenco di files 'zip' da scaricare
                string javascriptGetNomiFiles = $@"
                            function getNomiFiles() {{
                                <<DEBUGGER>>
                                // accedi all'iframe corretto...
                                var frame3 = document.querySelectorAll(""iframe"")[0].contentDocument;
                                // cerca di estrarre i nomi dei files
                                const righe = frame3.querySelectorAll(""tr.sfondotabella"");
                                const nomiFile = [];
                                
                                righe.forEach(riga => {{
                                const primaCella = riga.querySelector(""td"");
                                if (primaCella) {{
                                    const testo = primaCella.textContent.trim();
                                    if (testo.endsWith("".zip"")) {{
                                    nomiFile.push(testo);
                                    }}
                                }}
                                }});
                                // ritorna elenco nomi files
                                return nomiFile;
                            }}

                            // Avvio della funzione
                            getNomiFiles();
            ";
                // Reads zip names from tr.sfondotabella rows exactly as in the RH path, but from
                // the first iframe only.
                JSHelper.SetTemplate(javascriptGetNomiFiles);



                // esegui codice javascript
                CEsitoOperazione<List<string>> esitoEstraiNomiFilesJS = await EseguiJavascript<List<string>>(JSHelper.ApplyReplacements());
                // A failure here returns before any download link is clicked.
                if (!esitoEstraiNomiFilesJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per estrarre i nomi dei file scaricati: " + esitoEstraiNomiFilesJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // The names both feed the log and form the search list for ElaboraFilesScaricati.
                List<string> elencoNomiFiles = esitoEstraiNomiFilesJS.datoAggiuntivo;
                if (elencoNomiFiles != null && elencoNomiFiles.Count > 0)
                {
                    foreach (string nomeFile in elencoNomiFiles)
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ok, "File da scaricare: " + nomeFile), true);
                }
                else
                {
                    // Only a warning, so the download clicks still run.
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Non sono riuscito ad ottenere i nomi dei files scaricati."), true);
                }

                // fai click su link download...
                string javascriptClickScaricaLinks = $@"
                            async function clickScaricaLinksConDelay() {{
                                <<DEBUGGER>>
                                // accedi all'iframe corretto...
                                var frame3 = document.querySelectorAll(""iframe"")[0].contentDocument;
                                // fai click su ""scarica"" di ogni file presente
                                const scaricaLinks = Array.from(frame3.querySelectorAll(""a.paginabaselinklowercase""));    

                                for (const link of scaricaLinks) {{
                                    link.click();// clicca il link
                                    await new Promise(r => setTimeout(r, 3000)); // aspetta 3 secondi
                                }}
                            }}

                            // Avvio della funzione
                            clickScaricaLinksConDelay();
            ";
                // Here every a.paginabaselinklowercase anchor in the frame is clicked, with no
                // filter on its text.
                JSHelper.SetTemplate(javascriptClickScaricaLinks);


                // esegui codice javascript
                CEsitoOperazione<object> esitoScaricaLinksJS = await EseguiJavascript<object>(JSHelper.ApplyReplacements());
                // A script error stops this account before the wait and the unpacking.
                if (!esitoScaricaLinksJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per scaricare i file: " + esitoScaricaLinksJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }


                // One second less base wait than the RH path. With 2 names this is 1000 + 2 × 3000
                // = 7000 ms; with none, 1000 ms.
                await Task.Delay(1000 + 3000 * (elencoNomiFiles?.Count ?? 0));

                // elabora i files scaricati
                CEsitoOperazione esitoElaboraFiles = ElaboraFilesScaricati(elencoNomiFiles, pContoCorrente);
                // The unpacking outcome, which may hold one sub-result per name, is nested into
                // this method's result.
                esito.AggiungiSottoEsito(esitoElaboraFiles, true);

                return esito;

            }
            catch (Exception ex)
            {
                // Any exception, cancellation included, becomes an error sub-result carrying only
                // its message.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, ex.Message), true);
                return esito;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Valorizza il form per estrarre dati lista movimenti
        /// </summary>
        private async Task<CEsitoOperazione> ValorizzaFormListaMovimenti(CBPIOLRichiestaContoCorrente pContoCorrente)
        {
            // Fills the movement-list form in the innermost of three frames: account by option id,
            // PDF as the document type, and the date range. It then clicks Esporta and waits for a
            // results page, clicks its first list link to open the booked files, and clicks every
            // link reading DISPONIBILE. Finally it unpacks using a name built from the company
            // code, since no file names are read from the page.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "ValorizzaFormListaMovimenti");

            try
            {
                await Task.Delay(1000);

                // comunica avvio estrazione dati 
                ComunicaAggiornamentoProgresso(true, pContoCorrente, $"Estrazione dati {pContoCorrente.Iban}", "");

                // A failed parse is returned as is, as in the other two forms.
                CEsitoOperazione<CCoordinateBancarie> esitoParsingIban = CUtility.EstraiCoordinateDaIban(pContoCorrente.Iban);
                if (!esitoParsingIban.IsOk)
                    return esitoParsingIban;
                // Unlike the other forms, coordBanca.Conto is left untouched here; the trimmed
                // copy is built separately after the template.
                CCoordinateBancarie coordBanca = esitoParsingIban.datoAggiuntivo;




                // Account matching uses the same abi|cab|conto id prefix as the RH form. The PDF
                // radio button is set through checked = true with no event fired, while the date
                // fields each get a blur event. The export button here has id buttonEsporta, and
                // the boolean return has the same meaning as in the RH form.
                JSHelper.SetTemplate($@"    
    
                    // per selezionare il conto nell'elenco dei cc possibili
                    var selezionaConto = function(frame3,abi, cab, conto) {{
                        <<DEBUGGER>>
                        const ibanIdPrefix = `${{abi}}|${{cab}}|${{conto}}`;
                        const select = frame3.getElementById(""rapporti"");

                        var trovato = false;
                        for (const option of select.options) {{
                            if (option.id.startsWith(ibanIdPrefix)) {{
                                trovato = true;
                                select.value = option.value;
                                select.dispatchEvent(new Event('change'));
                                break;
                            }}
                        }}
                        return trovato;
                    }}


                    var valorizzaFormRH = function(abi,cab,conto,ggDa,mmDa,aaaaDa,ggA,mmA,aaaaA) {{
                        <<DEBUGGER>>

                        var frame1 = document.querySelectorAll(""iframe"")[0].contentDocument;
                        var frame2 = frame1.querySelectorAll(""iframe"")[0].contentDocument;
                        var frame3 = frame2.querySelectorAll(""iframe"")[0].contentDocument;

                        // seleziona il CC tramite l'iban
                        var trovatoConto = selezionaConto(frame3,abi,cab,conto);

                        // seleziona ""PDF"" come tipo documento
                        frame3.querySelectorAll('input[name=""radioSel""][value=""PDF""]')[0].checked = true;

                        frame3.querySelectorAll(""#DD-dataIni"")[0].value = ggDa;
                        frame3.querySelectorAll(""#DD-dataIni"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#MM-dataIni"")[0].value = mmDa;
                        frame3.querySelectorAll(""#MM-dataIni"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#YYYY-dataIni"")[0].value = aaaaDa;
                        frame3.querySelectorAll(""#YYYY-dataIni"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#DD-dataFin"")[0].value = ggA;
                        frame3.querySelectorAll(""#DD-dataFin"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#MM-dataFin"")[0].value = mmA;
                        frame3.querySelectorAll(""#MM-dataFin"")[0].dispatchEvent(new Event('blur'));

                        frame3.querySelectorAll(""#YYYY-dataFin"")[0].value = aaaaA;
                        frame3.querySelectorAll(""#YYYY-dataFin"")[0].dispatchEvent(new Event('blur'));

                        // se non ho trovato il cc, non clicco nemmeno su esporta
                        // (altrimenti la selezione cc rimarrebbe 'TUTTI i CC'
                        if (!trovatoConto)
                            return false;

                        // click su 'Esporta'
                        frame3.querySelectorAll('input#buttonEsporta[value=""Esporta""]')[0].click();
                        
                        return true;
                    }};

    				valorizzaFormRH('<<abi>>','<<cab>>','<<conto>>','<<ggDa>>','<<mmDa>>','<<aaaaDa>>','<<ggA>>','<<mmA>>','<<aaaaA>>');

	    		");
                // Leading zeros are dropped only for the account part placed into the id prefix;
                // ABI and CAB go in unchanged.
                string CCTrimmato = coordBanca.Conto.TrimStart('0');
                // Date parts are padded the same way as in the other forms: a day of 5 becomes
                // "05", and the year always has four digits.
                string codiceJavascript = JSHelper.ApplyReplacements(new Dictionary<string, string>()
                {
                    ["abi"] = coordBanca.Abi,
                    ["cab"] = coordBanca.Cab,
                    ["conto"] = CCTrimmato,
                    ["ggDa"] = pContoCorrente.DallaData.Day.ToString("D2"),
                    ["mmDa"] = pContoCorrente.DallaData.Month.ToString("D2"),
                    ["aaaaDa"] = pContoCorrente.DallaData.Year.ToString("D4"),
                    ["ggA"] = pContoCorrente.AllaData.Day.ToString("D2"),
                    ["mmA"] = pContoCorrente.AllaData.Month.ToString("D2"),
                    ["aaaaA"] = pContoCorrente.AllaData.Year.ToString("D4"),
                });


                // esegui codice javascript
                CEsitoOperazione<bool> esitoValorizzaFormJS = await EseguiJavascript<bool>(codiceJavascript);
                // A script error is reported separately from the unmatched-account case that
                // follows.
                if (!esitoValorizzaFormJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per valorizzare il form: " + esitoValorizzaFormJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // False means the export was not clicked, so the results page below would never
                // appear.
                bool trovatoCC = esitoValorizzaFormJS.datoAggiuntivo;
                if (!trovatoCC)
                {
                    string msgErr = $"Non trovato conto corrente {pContoCorrente.Iban} " +
                        $"nell'elenco conti correnti del condominio {pContoCorrente.GetCondominio()}";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // This flow has no history step: after the export it goes forward to the results
                // page, then to the booked-files list.
                await Task.Delay(2000);


                // attende apertura pagina files da scaricare
                bool okPagina = await AttendiPresenzaPaginaEsitoListaMovimenti();
                // The results page must show its list link within the wait's limit, or the account
                // stops before any download.
                if (!okPagina)
                {
                    string msgErr = $"Non trovato frame corretto per scaricare file lista movimenti";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }
                // Clicks the first a.paginabaselink in the innermost frame, the same element the
                // previous wait looked for.
                JSHelper.SetTemplate($@"
                             function clickListaPrenotazioni() {{
                                 <<DEBUGGER>>
                                 // accedi all'iframe corretto...
                                 var frame1 = document.querySelectorAll(""iframe"")[0].contentDocument;
                                 var frame2 = frame1.querySelectorAll(""iframe"")[0].contentDocument;
                                 var frame3 = frame2.querySelectorAll(""iframe"")[0].contentDocument;
                                 // fai click su ""scarica"" di ogni file presente
                                 frame3.querySelectorAll(""a.paginabaselink"")[0].click();
                             }}

                             // Avvio della funzione
                             clickListaPrenotazioni();
                ");

                // The click result is not checked; the frame wait below confirms the next page
                // instead.
                CEsitoOperazione<object> esitoClikPrenotazioni = await EseguiJavascript<object>(JSHelper.ApplyReplacements());


                // attende apertura pagina files da scaricare
                bool okFrame = await AttendiPresenzaFrameFilesDaScaricareListaMovimenti();
                // The booked-files page is recognised by the Aggiorna input three frames deep.
                if (!okFrame)
                {
                    string msgErr = $"Non trovato frame corretto per scaricare file";
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }

                // One second before the download links are clicked.
                await Task.Delay(1000);

                // fai click su link download...
                string javascriptClickScaricaLinks = $@"
                             async function clickScaricaLinksConDelay() {{
                                 <<DEBUGGER>>
                                 // accedi all'iframe corretto...
                                 var frame1 = document.querySelectorAll(""iframe"")[0].contentDocument;
                                 var frame2 = frame1.querySelectorAll(""iframe"")[0].contentDocument;
                                 var frame3 = frame2.querySelectorAll(""iframe"")[0].contentDocument;
                                 // fai click su ""scarica"" di ogni file presente
                                 const scaricaLinks = Array.from(frame3.querySelectorAll(""a""))
                                    .filter(el => el.textContent.trim() === ""DISPONIBILE"");

                                 for (const link of scaricaLinks) {{
                                     link.click();// clicca il link
                                     await new Promise(r => setTimeout(r, 3000)); // aspetta 3 secondi
                                 }}
                             }}

                             // Avvio della funzione
                             clickScaricaLinksConDelay();
                ";
                // Every anchor whose trimmed text is exactly DISPONIBILE is clicked, three seconds
                // apart.
                JSHelper.SetTemplate(javascriptClickScaricaLinks);


                // esegui codice javascript
                CEsitoOperazione<object> esitoScaricaLinksJS = await EseguiJavascript<object>(JSHelper.ApplyReplacements());
                // A script error ends the account before unpacking.
                if (!esitoScaricaLinksJS.IsOk)
                {
                    string msgErr = $"Errore durante l'esecuzione del codice javascript per scaricare i file: " + esitoScaricaLinksJS.descrizione;
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr), true);
                    return esito;
                }


                // Only a one-second wait, whatever the number of links, because no link count or
                // name list is available here.
                await Task.Delay(1000);

                // The search list is built rather than read from the page: a company code of ABC
                // gives the single name "ABC_CCO_XLM_PDF", which ElaboraFilesScaricati looks for
                // in the download folder. GetCondominio must return the owning company, or this
                // line throws.
                List<string> elencoNomiFiles = new List<string>();
                elencoNomiFiles.Add($"{pContoCorrente.GetCondominio().CodiceAzienda}_CCO_XLM_PDF");

                // elabora i files scaricati
                CEsitoOperazione esitoElaboraFiles = ElaboraFilesScaricati(elencoNomiFiles, pContoCorrente);
                // The unpacking outcome is nested like the other paths.
                esito.AggiungiSottoEsito(esitoElaboraFiles, true);

                return esito;

            }
            catch (Exception ex)
            {
                // Any exception, cancellation included, becomes an error sub-result with its
                // message.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, ex.Message), true);
                return esito;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Shared by all three extraction paths. For each name it asks CUtility for the newest
        /// matching zip in the Windows download folder, reads the content of the zip's first entry,
        /// and writes it to the account's FileOutput. A missing file, an unreadable zip or a write
        /// failure for one name adds an error and the loop goes on to the next name.
        /// </summary>
        private CEsitoOperazione ElaboraFilesScaricati(List<string> pElencoFiles, CBPIOLRichiestaContoCorrente pContoCorrente)
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "ElaboraFilesScaricati");

            try
            {
                // A null or empty name list gives a warning and returns before the download folder
                // is looked up.
                if (pElencoFiles == null || pElencoFiles.Count == 0)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Nessun file scaricato"), true);
                    return esito;
                }


                // Without the download folder nothing can be found, so the method returns an error
                // at once.
                CEsitoOperazione<string> esitAcquisizioneCartellaDownload = CUtility.GetCartellaDownloadWindows();
                if (!esitAcquisizioneCartellaDownload.IsOk)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, esitAcquisizioneCartellaDownload.descrizione), true);
                    return esito;
                }


                string folder = esitAcquisizioneCartellaDownload.datoAggiuntivo;
                // Names are handled in list order, and a failure on one does not stop the others.
                foreach (string nomeFile in pElencoFiles)
                {
                    // Called with the folder, the name, the zip extension and today's date; which
                    // file counts as a match and as the newest is decided by CUtility.
                    CEsitoOperazione<string> esitTrovaFilePiuRecente = CUtility.TrovaFilePiuRecente(folder, nomeFile, "zip", DateTime.Today);

                    if (esitTrovaFilePiuRecente.IsOk)
                    {
                        string pathFileEstratto = esitTrovaFilePiuRecente.datoAggiuntivo;
                        // estrai il files più recente e scrivilo nella cartella finale
                        CEsitoOperazione<byte[]> esitLeggiContenuto = CUtility.LeggiContenutoPrimoFileDaZip(pathFileEstratto);
                        // A zip that cannot be read is reported with its full path and skipped.
                        if (!esitLeggiContenuto.IsOk)
                        {
                            string msdDesc = $"Errore durante la lettura del file zip {pathFileEstratto} : " + esitLeggiContenuto.descrizione;
                            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msdDesc), true);
                        }
                        else
                        {
                            // Every successful name writes to the same pContoCorrente.FileOutput
                            // path, so with several zips each one writes to that path in turn.
                            CEsitoOperazione esitFileSave = CUtility.ScriviFileSuDisco(pContoCorrente.FileOutput, esitLeggiContenuto.datoAggiuntivo);
                            esito.AggiungiSottoEsito(esitFileSave, true);
                        }
                    }
                    else
                    {
                        // A name with no matching file is an error for that name only.
                        string msdDesc = "Non trovato file scaricato " + nomeFile;
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, msdDesc), true);
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception stops the loop; the names processed before it keep their
                // sub-results.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, ex.Message), true);
            }

            return esito;
        }

        /// <summary>
        /// Sequenza di operazioni per conto corrente da richiedere
        /// </summary>
        private async Task<CEsitoOperazione> ElaboraContoCorrente(CBPIOLRichiestaContoCorrente pContoCorrente)
        {
            // Result keyed by IBAN, like the per-type extraction methods, so the nested results
            // line up by account.
            CEsitoOperazione esito = new CEsitoOperazione
            {
                esito = EsitoOperazioneEnum.ok,
                descrizione = $"Elaborazione conto corrente {pContoCorrente}",
                identificativo = pContoCorrente.Iban,
                titolo = pContoCorrente.ToString()
            };

            try
            {
                // verifica raggiungimento corretta pagina (se non ci sono più condomini, serve eventualmente fare back)
                bool okPagina = false;
                // The first account of a company usually finds the browser already on home after
                // company selection. Later accounts find it on an extraction page and are sent
                // back.
                string currentUrl = await formRef.getCurrentUrlAsync();
                // Exact string comparison; any difference in the URL triggers the navigation
                // below.
                if (currentUrl != urlHome)
                {
                    // Navigation gets a wait of 3. Failure stops this account without trying the
                    // extraction.
                    okPagina = await formRef.NavigaEAttendiPagina(urlHome, 3);
                    if (!okPagina)
                    {
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore durante la navigazione alla pagina home"), true);
                        return esito;
                    }

                    // attendi caricamento pagina HOME (dove rimangono nel breadcrumb l'indicazione della corrente azienda/condominio)
                    okPagina = await AttendiRaggiungimentoHomeCondominio();
                    // Confirms the company banner is back after returning home, so the extraction
                    // runs for the company selected earlier.
                    if (!okPagina)
                    {
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Non riuscito accesso alla pagina 'home' del condominio/azienda '{pContoCorrente.GetCondominio()}'"), true);
                        return esito;
                    }
                }

                // Progress is reported before the file-type dispatch.
                ComunicaAggiornamentoProgresso(true, pContoCorrente, $"Vai alla pagina estrazione dati {pContoCorrente.Iban}", "");

                // a seconda del tipo del file da estrarre, vai alla pagina corretta (impostare i link e mandare in esecuzione javascript corretto
                string errMsg = "";
                // Exactly one extraction path runs per account, chosen by TipoFile. NonDefinito
                // and unknown values add an error sub-result without touching the page.
                switch (pContoCorrente.TipoFile)
                {
                    // An undefined type is recorded as an error but not passed to SegnalaAnomalia,
                    // unlike the default branch.
                    case PosteBPIOLTipoDocumento.NonDefinito:
                        errMsg = $"TipoFile non definito!!";
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, errMsg), true);
                        break;
                    case PosteBPIOLTipoDocumento.FileRH:
                        CEsitoOperazione esitoRH = await EstrazioneFileRH(pContoCorrente);
                        esito.AggiungiSottoEsito(esitoRH, true);
                        break;
                    case PosteBPIOLTipoDocumento.File896CBI:
                        CEsitoOperazione esito896CBI = await EstrazioneFile896CBI(pContoCorrente);
                        esito.AggiungiSottoEsito(esito896CBI, true);
                        break;
                    case PosteBPIOLTipoDocumento.ListaMovimenti:
                        CEsitoOperazione esitoEC = await EstrazioneFileListaMovimenti(pContoCorrente);
                        esito.AggiungiSottoEsito(esitoEC, true);
                        break;
                    // Values outside the listed cases are also sent to SegnalaAnomalia, so they
                    // surface to the form as well as in the result.
                    default:
                        errMsg = $"TipoFile non implementato!! ({pContoCorrente.TipoFile})";
                        SegnalaAnomalia(errMsg);
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, errMsg), true);
                        break;

                }

                return esito;

            }
            catch (OperationCanceledException)
            {
                // A cancellation while reaching home or dispatching becomes a warning on this
                // account's result.
                esito.esito = EsitoOperazioneEnum.avviso;
                esito.descrizione = "Operazione annullata dall'utente.";
                return esito;
            }
            catch (Exception ex)
            {
                // Other exceptions become an error carrying the full exception text.
                string msgErr = $"Errore imprevisto in {nameof(ElaboraCondominio)} {ex}";
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = msgErr;
                return esito;
            }

        }

        /// <summary>
        /// Sequenza di operazioni per condominio da richiedere
        /// </summary>
        private async Task<CEsitoOperazione> ElaboraCondominio(CBPIOLRichiestaCondominio pCondominio)
        {
            // Keyed by company code and titled with the tax code, the identifiers used in the
            // company's result entries.
            CEsitoOperazione esito = new CEsitoOperazione
            {
                esito = EsitoOperazioneEnum.ok,
                descrizione = $"Elaborazione condominio {pCondominio}",
                identificativo = pCondominio.CodiceAzienda,
                titolo = pCondominio.CodiceFiscale
            };

            try
            {
                // comunica avvio ricerca azienda
                ComunicaAggiornamentoProgresso(true, pCondominio, $"Selezione condominio {pCondominio}", "");

                // verifica raggiungimento corretta pagina
                bool okPagina = await formRef.WaitForUrl(urlElencoCondomini, 3);
                // The selection page is first awaited for 3. If it does not show, a navigation to
                // the fallback address gets 10, and failing that the company ends with an error.
                if (!okPagina)
                {
                    okPagina = await formRef.NavigaEAttendiPagina(openUrlElencoCondomini, 10);
                    if (!okPagina)
                    {
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore durante la navigazione alla pagina elenco"), true);
                        return esito;
                    }
                }

                // The table wait's result is not checked; an empty read below is what stops the
                // company.
                await formRef.WaitForVisibility("table.table-bordered.table-striped tbody", 5);

                // preleva elenco condomini
                ComunicaAggiornamentoProgresso(true, pCondominio, $"Preleva elenco condomini", "");
                // The table rows are read into objects holding the company code and description.
                List<CRigaElencoCondomini> listaCondominiPresenti = await getTabellaElencoCondomini();
                // Null and empty are handled alike, because getTabellaElencoCondomini returns an
                // empty list when its script fails.
                if (listaCondominiPresenti == null || listaCondominiPresenti.Count == 0)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore durante la navigazione alla pagina elenco"), true);
                    return esito;
                }
                // In debug runs every row on the page is logged, which helps when a company code
                // does not match.
                if (CIstanzaScraping.IsDebugging)
                {
                    foreach (CRigaElencoCondomini riga in listaCondominiPresenti)
                    {
                        Logga($"{riga.Azienda};{riga.Descrizione}", LogGravitaEnum.dettagliato);
                    }
                }

                // Exact, case-sensitive match on the trimmed code text; when codes repeat, the
                // first row is used.
                CRigaElencoCondomini found = listaCondominiPresenti.FirstOrDefault(x => x.Azienda == pCondominio.CodiceAzienda);
                if (found == null)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Condominio {pCondominio.CodiceAzienda} non trovato in aziende selezionabili nella pagina web"), true);
                    return esito;
                }

                // click su elenco condomini per arrivare alla pagina del condominio richiesto (request)
                await clickSuAzienda(pCondominio.CodiceAzienda);

                // attendi caricamento pagina (dove rimangono nel breadcrumb l'indicazione della corrente azienda/condominio)
                okPagina = await AttendiRaggiungimentoHomeCondominio();
                // The company banner must appear before any account is processed; otherwise the
                // whole company ends with an error.
                if (!okPagina)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Non riuscito accesso alla pagina 'home' del condominio/azienda '{pCondominio}'"), true);
                    return esito;
                }

                // Accounts run in request order. Each one is validated again here, even though
                // Validazione already checked it up front.
                foreach (CBPIOLRichiestaContoCorrente contoCorrente in pCondominio.ContiCorrenti)
                {
                    CEsitoOperazione esitoValidaCC = contoCorrente.Validazione();
                    // valida conto corrente
                    esito.AggiungiSottoEsito(esitoValidaCC, true);
                    // An invalid account is recorded and skipped, and it never reaches _response.
                    if (!esitoValidaCC.IsOk)
                    {
                        continue;
                    }

                    // elabora conto corrente
                    ComunicaAggiornamentoProgresso(true, contoCorrente, $"Elabora conto corrente {contoCorrente.Iban}", "");
                    // Each account starts from the page the previous one left, and
                    // ElaboraContoCorrente returns to home when needed.
                    CEsitoOperazione esitoCC = await ElaboraContoCorrente(contoCorrente);
                    esito.AggiungiSottoEsito(esitoCC, true);
                    // A failed account is recorded but not added to _response, and the loop goes
                    // on.
                    if (!esitoCC.IsOk)
                    {
                        continue;
                    }

                    // Relies on Navigazione having added this company to _response first. The
                    // lookup uses the account's owning company code, which matches pCondominio
                    // when the request is built consistently.
                    _response.GetCondominio(contoCorrente.GetCondominio().CodiceAzienda).AggiungiContoCorrente(
                        contoCorrente.Iban, contoCorrente.TipoFile, contoCorrente.FileOutput, esitoCC);

                }

                return esito;

            }
            catch (OperationCanceledException)
            {
                // A cancellation inside a company is both reported to the form and returned as a
                // warning.
                SegnalaAnomalia("Operazione annullata dall'utente.");
                esito.esito = EsitoOperazioneEnum.avviso;
                esito.descrizione = "Operazione annullata dall'utente.";
                return esito;
            }
            catch (Exception ex)
            {
                // Unexpected errors are likewise reported to the form as well as returned.
                string msgErr = $"Errore imprevisto in {nameof(ElaboraCondominio)} {ex}";
                SegnalaAnomalia(msgErr);
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = msgErr;
                return esito;
            }
        }

        /// <summary>
        /// Invoca onclick su riga azienda
        /// </summary>
        private async Task<bool> clickSuAzienda(string pCodiceAzienda)
        {
            // The script clicks every column-one a.list-pointer link in the company table whose
            // trimmed text equals the code. It only logs to the browser console when there is no
            // match; the method does not read the script's outcome.
            JSHelper.SetTemplate($@"                
				var verificaECliccaCodice = function (codiceDaCercare) {{
                  <<DEBUGGER>>    
                  const linksAzienda = document.querySelectorAll('table.table-bordered.table-striped tbody tr td:first-child a.list-pointer');
                  let trovato = false;

                  linksAzienda.forEach(link => {{
                    if (link.textContent.trim() === codiceDaCercare) {{
                      console.log(`Codice ""${{codiceDaCercare}}"" trovato. Cliccando...`);
                      link.click(); // Simula il click sull'elemento <a>
                      trovato = true;
                    }}
                  }});

                  if (!trovato) {{
                    console.error(`Errore: Il codice ""${{codiceDaCercare}}"" non è stato trovato nella colonna ""Azienda"".`);
                  }}
                }}

				verificaECliccaCodice(""<<CODICEAZIENDA>>"");
			");

            // ""CODICEAZIENDA"" 
            string js = JSHelper.ApplyReplacements(new Dictionary<string, string>
            {
                ["CODICEAZIENDA"] = pCodiceAzienda
            });

            // esegui codice javascript
            CEsitoOperazione<string> esitoClickAziendaJS = await EseguiJavascript<string>(js);

            // Callers do not use this return value; ElaboraCondominio checks success by waiting
            // for the company banner.
            return true;

        }

        /// <summary>
        /// accede alla tabella e la prende come parametro tornato da javascript
        /// </summary>
        private async Task<List<CRigaElencoCondomini>> getTabellaElencoCondomini()
        {
            // Starts empty, so a script failure returns an empty list rather than null.
            List<CRigaElencoCondomini> result = new List<CRigaElencoCondomini>();

            // Builds one object per tbody row, taking the trimmed text of the first two cells as
            // Azienda and Descrizione. A row with fewer than two cells makes the script throw, and
            // then no rows are returned.
            JSHelper.SetTemplate($@"                
				function tabellaToJson() {{
                    <<DEBUGGER>>
					var table = document.querySelector('table.table-bordered.table-striped tbody');
					var righe = table.getElementsByTagName('tr');
					var dati = [];

					// Cicla attraverso le righe della tabella
					for (var i = 0; i < righe.length; i++) {{
						var riga = righe[i];
						var colonne = riga.getElementsByTagName('td');
						var rigaJson = {{}};

						// Cicla attraverso le colonne della riga e aggiungi i dati all'oggetto JSON
						rigaJson.Azienda = colonne[0].textContent.trim();
						rigaJson.Descrizione = colonne[1].textContent.trim();

						// Aggiungi l'oggetto JSON all'array dei dati
						dati.push(rigaJson);
					}}

					return dati;
				}}


				tabellaToJson();
			");

            // esegui codice javascript
            CEsitoOperazione<List<CRigaElencoCondomini>> esitoEstraiCondominiJS = await EseguiJavascript<List<CRigaElencoCondomini>>(JSHelper.ApplyReplacements());
            // On failure the error goes to SegnalaAnomalia, and the empty list makes the caller
            // stop this company.
            if (!esitoEstraiCondominiJS.IsOk)
            {
                string msgErr = $"Errore durante l'esecuzione del codice javascript per estrarre i condomini: " + esitoEstraiCondominiJS.descrizione;
                SegnalaAnomalia(msgErr);
                return result;
            }

            // The caller checks this value for both null and empty.
            result = esitoEstraiCondominiJS.datoAggiuntivo;
            return result;
        }

        /// <summary>
        /// invocata in seguito a click sulla lista prenotazioni.
        /// attende apertura frame con l'elenco dei files da scaricare
        /// </summary>
        private async Task<bool> AttendiPresenzaFrameFilesDaScaricareListaMovimenti()
        {
            // Same three-level walk as the other frame waits, looking for the Aggiorna input on
            // the booked-files page opened from the movement-list results.
            JSHelper.SetTemplate($@"
                    var cercaFrame = function() {{
                        try {{
                            <<DEBUGGER>>
                            var frame1 = document.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame1) return 'NO';

                            var frame2 = frame1.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame2) return 'NO';

                            var frame3 = frame2.querySelectorAll('iframe')[0]?.contentDocument;
                            if (!frame3) return 'NO';

                            var bottoneAggiorna = frame3.querySelectorAll('input#Aggiorna').length > 0;
                            if (!bottoneAggiorna) return 'NO';

                            return 'TROVATO';
                        }} catch (e) {{
                            return 'NO';
                        }}
                   }};

                   cercaFrame();
                ");

            // As in the other waits, a false result means the limit passed, and the one-second
            // pause runs either way.
            bool okTrovata = await formRef.WaitForCondition(JSHelper.ApplyReplacements(), pTesto => pTesto == "TROVATO", 30);
            await Task.Delay(1000);

            return okTrovata;
        }

        /// <summary>
        /// One row of the company selection table, filled from the objects the table script
        /// returns; Azienda is the value matched against the request's company code.
        /// </summary>
        private class CRigaElencoCondomini
        {
            /// <summary>
            /// The property names match the keys set by the table script, which is how each
            /// returned row maps onto this class.
            /// </summary>
            public string Azienda { get; set; } = "";
            public string Descrizione { get; set; } = "";
        }



    }



}
