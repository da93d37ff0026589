/*
 * Automates a cadastral consultation web site in an embedded WebView2 browser to check, for each
 * condominium and each of its property units, that the owner, sheet, parcel, subaltern and
 * ownership percentage held in the management data match the national cadastre. EffettuaVerifica
 * validates the input, then hands NavigazioneVerificaCatasto to StartOperazioneAnnullabile.
 * NavigazioneVerificaCatasto logs in, opens the consultation pages and calls
 * ElaboraUnitaImmobiliare for every unit. ElaboraUnitaImmobiliare fills the search form, collects
 * the result rows through OttieniTabellaDatiCatastali and getDatiTabellaCatastale, and records one
 * sub-outcome per unit in the shared esitoOperazione. Units that meet a server-side refusal go
 * into a retry list, which is run again once after each condominium.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SolteDex.Classi
{
    /// <summary>
    /// Holds per-run state in instance members (the request list, the retry queue and the inherited
    /// esitoOperazione), so one instance serves one verification run at a time.
    /// </summary>
    public class CGestoreDatiCatastali : CGestoreBase
    {
        /// <summary>
        /// Login helper built on the same form as this class, so login and unit selection drive the
        /// same browser that the cadastral pages use.
        /// </summary>
        CGestoreLogin gestoreLogin { get; set; } = null;
        
        /// <summary>
        /// Entry page of the consultation. It may first show a privacy acceptance link before the
        /// province selector appears.
        /// </summary>
        readonly string C_URL_INIZIO_RICERCA = "https://telematici.agenziaentrate.gov.it/territorio/Avviso.do";
        /// <summary>
        /// Page opened before every unit so that each search starts from an empty form, whatever
        /// page the previous unit left the browser on.
        /// </summary>
        readonly string C_URL_NUOVA_RICERCA = "https://telematici.agenziaentrate.gov.it/territorio/Visure/NuovaRicerca.do";
        
        /// <summary>
        /// Units whose search got the server's "unable to satisfy the request" message. The queue
        /// is filled by ElaboraUnitaImmobiliare and is emptied after each condominium's retry pass.
        /// </summary>
        List<CDatiCatastaliUI_Richiesta> _listaDaRiprovare { get; set; } = new List<CDatiCatastaliUI_Richiesta>();

        /// <summary>
        /// The login helper gets the same form reference as the base class.
        /// </summary>
        public CGestoreDatiCatastali(FrmEdge pformRef) : base(pformRef)
        {
            gestoreLogin = new CGestoreLogin(pformRef);
        }

        /// <summary>
        /// Request list set by EffettuaVerifica before Validazione runs. Both Validazione and
        /// NavigazioneVerificaCatasto read it, so the assignment must come first.
        /// </summary>
        List<CDatiCatastali_Richiesta> _richiestaVerificaDatiCatastali { get; set; } = null;

        /// <summary>
        /// Prepares the run and starts the browser work. It optionally shows the browser window,
        /// stores licence and login data, checks the authorisation, validates the input and then
        /// awaits the cancellable navigation. It returns early with the authorisation outcome, or
        /// with esitoOperazione once input validation has turned it into an error. Any exception is
        /// converted into an outcome instead of propagating.
        /// </summary>
        public async Task<CEsitoOperazione> EffettuaVerifica(string pUserName, string pPassword, string pCodPin, string pCOD_SEG, List<CDatiCatastali_Richiesta> pDatiDaVerificare, CancellationToken pCancellationToken, string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze, bool pMostraBrowser = false, IProgress<CProgressoElaborazione> pProgress = null)
        {
            try
            {
                if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);

                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);
                InizializzaDatiLogin(pUserName, pPassword, pCodPin, pCOD_SEG);
                // pAttivaGestioneLicenze is changed here only after it has already been passed to
                // InizializzaDatiGenerali.
                if (string.IsNullOrEmpty(pUtenteLicenza) && string.IsNullOrEmpty(pPasswordLicenza)) pAttivaGestioneLicenze = false;

                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok) { return esitoAuth; }

                formRef.InizioLavoro();

                // Must be stored before Validazione, which rejects a null or empty list.
                _richiestaVerificaDatiCatastali = pDatiDaVerificare;

                CEsitoOperazione esitoValidazioneInput = Validazione();
                // Merges the validation outcome into the global one. The global IsErrore then
                // decides whether the browser work starts at all.
                esitoOperazione.AggiungiSottoEsito(esitoValidazioneInput, true);
                if (esitoOperazione.IsErrore)
                {
                    return esitoOperazione;
                }

                // The navigation result replaces esitoOperazione, and the per-unit sub-outcomes
                // are collected inside it.
                esitoOperazione = await StartOperazioneAnnullabile(NavigazioneVerificaCatasto);
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreDatiCatastali - EffettuaVerifica");
            }

            return esitoOperazione;
        }

        /// <summary>
        /// Starts from the base validation, then checks the user name, then a non-empty request
        /// list. Password and PIN are checked only when SPID authentication is off. The first
        /// failing check returns at once, so only one error message is reported even when several
        /// fields are missing.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione result = new CEsitoOperazione(EsitoOperazioneEnum.ok);
            result = base.Validazione();

            if (string.IsNullOrEmpty(loginData.UserName))
            {
                return result.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Nome Utente'");
            }
            else if (_richiestaVerificaDatiCatastali == null || _richiestaVerificaDatiCatastali.Count == 0)
            {
                return result.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito elenco di condomini ed unità immobiliari su cui operare.");
            }
            else
            {
                if (!formRef.AutenticazioneConSPID)
                {
                    if (string.IsNullOrEmpty(loginData.Password))
                    {
                        return result.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Password'");
                    }

                    if (string.IsNullOrEmpty(loginData.CodicePin))
                    {
                        return result.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Codice Pin'");
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Adds a sub-outcome for the subject key, by default an error of type
        /// erroreNavigazioneSitoAdE with a generic temporary connection message, and also reports
        /// its description as an anomaly. pModificaEsitoGlobale is passed through to
        /// AggiungiEsitoSoggetto and is false by default.
        /// </summary>
        private CEsitoSoggetto CreaEsitoErroreRete(string pChiaveSoggetto, string pLogPerFileLog, TipoErroreEnum pTipoErrore = TipoErroreEnum.erroreNavigazioneSitoAdE, EsitoOperazioneEnum pGravitaErrore = EsitoOperazioneEnum.errore, string pMessaggioErroreRete = "Temporanei problemi di connessione, riprovare più tardi", bool pModificaEsitoGlobale = false)
        {
            CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(pChiaveSoggetto,
                             pGravitaErrore,
                             pTipoErrore,
                             pMessaggioErroreRete, pModificaEsitoGlobale);

            formRef.utility.SegnalaAnomalia(subEsito.descrizione);

            return subEsito;
        }
        

        /// <summary>
        /// Opens the consultation entry page and gets through the optional privacy step. It returns
        /// true only when the province selector is finally visible. The first wait accepts either
        /// element because the privacy link does not appear when it has already been accepted
        /// earlier.
        /// </summary>
        private async Task<bool> NavigaInizioRichiestaCatasto()
        {
            await formRef.NavigaEAttendiPagina(C_URL_INIZIO_RICERCA, 30);

            // Controllo se ci sono i pulsanti di accettazione privacy oppure se ci sono direttamente i controlli per scegliere province e tipo soggetto
            bool okPrivacyOProvincia = await formRef.WaitForVisibilityAlternativeValues("a.link", "select[name='provincia']", 30);
            if (!okPrivacyOProvincia)
            {
                return false;
            }

            // Accetto policy privacy se non è già stato fatto
            bool okPrivacy = await formRef.querySelectorAll("a.link");
            // The link is clicked only when present. When the page went straight to the province
            // selector, this step is skipped.
            if (okPrivacy)
            {
                await formRef.querySelectorAllClick("a.link");
            }

            // Nel caso sia Privacy che Provincia, deve aspettare nuovamente che appaia 'Seleziona provincia'
            bool okProvincia = await formRef.WaitForVisibility("select[name='provincia']", 30);
            if (!okProvincia)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used at the start of every unit. It differs from NavigaInizioRichiestaCatasto in
        /// expecting no privacy step, and it fails when the province selector does not appear
        /// within the wait passed as 30.
        /// </summary>
        private async Task<bool> NavigaNuovaRichiesta()
        {
            await formRef.NavigaEAttendiPagina(C_URL_NUOVA_RICERCA, 30);

            // Controllo se ci sono i controlli per scegliere province e tipo soggetto
            bool okProvincia = await formRef.WaitForVisibility("select[name='provincia']", 30);
            if (!okProvincia)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the whole search for one unit. It sets province and person type, then municipality,
        /// cadastre type and tax code, submits, and collects the result rows for every matching
        /// subject. The rows are compared with the unit's data and exactly one sub-outcome is added
        /// under the unit's id_richiesta. It returns false on cancellation, on any page or
        /// navigation failure, on no results, and on the retry-queued server error. The caller only
        /// uses the return value to move on. Because the next unit always re-navigates to the
        /// new-search page, a false return does not need to restore the browser.
        /// </summary>
        private async Task<bool> ElaboraUnitaImmobiliare(CDatiCatastaliUI_Richiesta uiItem, CDatiCatastali_Richiesta condominio)
        {
            try
            {
                if (cancellationToken != null)
                {

                    if (cancellationToken.IsCancellationRequested)
                    {
                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(uiItem.id_richiesta,
                                             EsitoOperazioneEnum.errore,
                                             TipoErroreEnum.erroreNavigazioneSitoAdE,
                                             "Procedura interrotta dall'utente", false);

                        formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                        return false;
                    }
                }

                // A null id_richiesta becomes an empty key, so the sub-outcome is still recorded.
                string chiaveSoggetto = uiItem.id_richiesta ?? "";

                string debugString = "";
                if (CIstanzaScraping.modalitaDebug)
                    // Aggiungo dettaglio solo se in debug perché deve essere in chiaro (quando va in release sarà cifrato)
                    debugString = string.Format("  {0} {1} {2}", uiItem.cf_proprietario, uiItem.percentuale_proprieta, uiItem.tipoUnita);

                Logga(string.Format("Elaborazione soggetto {0} (id={1} Unità {2} coordinate catastali: sezione {3} foglio {4}, particella {5}, subalterno {6}{7}", condominio.cf_condominio, condominio.id_condominio, uiItem.cf_proprietario, uiItem.sezione, uiItem.foglio, uiItem.particella, uiItem.sub, debugString),
                    LogGravitaEnum.per_utente);


                // Human-readable reference used only in the final "not found" message. For
                // example, sezione "A", foglio 12, particella 345, sub 6 gives "(sezione: A
                // foglio: 12 - particella: 345 - subalterno: 6 )". With an empty sezione, the
                // sezione part is omitted.
                string rifCatastaleRicerca = "";
                if (!string.IsNullOrEmpty(uiItem.sezione))
                    rifCatastaleRicerca = $"(sezione: {uiItem.sezione} foglio: {uiItem.foglio} - particella: {uiItem.particella} - subalterno: {uiItem.sub} )";
                else
                    rifCatastaleRicerca = $"(foglio: {uiItem.foglio} - particella: {uiItem.particella} - subalterno: {uiItem.sub} )";

                bool okNaviga = await NavigaNuovaRichiesta();
                if (!okNaviga)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "Impossibile accedere alla pagina iniziale di consultazione dati catastali. (Nuova ricerca)");

                    return false;
                }

                // Controllo se ci sono i controlli per scegliere province e tipo soggetto
                bool okComboSoggetto = await formRef.WaitForVisibility("#tipoPersona", 30);
                if (!okComboSoggetto)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "Impossibile accedere alla pagina 'Risultanze Catastali', non trovato combo 'Tipo Soggetto' (#tipoPersona)");

                    return false;
                }

                // https://docs.microsoft.com/en-us/microsoft-edge/webview2/reference/winforms/microsoft-web-webview2-winforms/webview2#executescriptasynctext-phttpsaka-msjavascript-executed-in-the-context-of-the-current-document

                // in base a sigla provincia e codice catastale ottengo la codifica provincia per SOGEI
                CEsitoOperazione<string> esitoGetProvinciaCatasto = CIstanzaScraping.MappingProvinceVsCatasto.GetProvinciaCatasto(uiItem.tipoUnita, uiItem.sigla_provincia, uiItem.codice_catastale_comune);

                // The mapping depends on the unit type as well as on province and municipality, so
                // the same province may map differently for different cadastre types.
                if (esitoGetProvinciaCatasto.IsErrore)
                {
                    AggiungiSottoEsitoErrore(chiaveSoggetto, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile ottenere la provincia catastale corrispondente alla provincia/comune: '{uiItem.sigla_provincia}/{uiItem.codice_catastale_comune}' per il tipo unità '{uiItem.tipoUnita}' - Dettaglio errore: '{esitoGetProvinciaCatasto.descrizione}'");
                    return false;
                }

                // Seleziono dropdown provincia in base a SIGLA PROVINCIA e codice comune
                
                string provinciaCatasto = esitoGetProvinciaCatasto.datoAggiuntivo;

                // The script picks the first option whose value, split at commas, starts with the
                // given code. For example, code "AB" selects an option valued "AB,xyz". The code
                // is inserted by plain text replacement, so it lands inside a single-quoted
                // JavaScript literal.
                string codiceJavascript = @"
						function selezionaProvincia(sigla) {
							var select = document.querySelectorAll(""select[name='provincia']"")[0];
		
							for (var i = 0; i < select.options.length; i++) {
								var valueParts = select.options[i].value.split("","");
								if (valueParts[0] === sigla) {
									select.selectedIndex = i;
									break;
								}
							}
						}

						selezionaProvincia('||SIGLAPROVINCIA||');
					
					".Replace("||SIGLAPROVINCIA||", provinciaCatasto);


              
                // The script result is not used. Success is checked afterwards by reading the
                // select's value back.
                string execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);
                await Task.Delay(300);

                // Controllo che provincia sia stata impostata
                string risultato = await formRef.getTextValue("select[name='provincia']");
                // The read-back value must contain the code followed by a comma, which matches the
                // "code,..." option format the script relies on. If no option matched, the
                // selection is unchanged and the check fails.
                if (!risultato.Contains(provinciaCatasto + ","))
                {
                    AggiungiSottoEsitoErrore(chiaveSoggetto, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile impostare la provincia  '" + provinciaCatasto + "' nella sezione 'Scelta provincia'");
                    return false;
                }

                // Imposto Tipo Persona (Singolo|Giuridico)

                // Se il codice fiscale è numerico, il soggetto è giuridico
                bool eNumeroIntero = MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CUtilityImportazione.IsNumeric(uiItem.cf_proprietario);

                // "G" is chosen when CUtilityImportazione.IsNumeric accepts the tax code, and "F"
                // otherwise. For example, an all-digit company code gives "G" and an alphanumeric
                // personal code gives "F".
                string tipoPersona = eNumeroIntero ? "G" : "F";
                await formRef.ImpostaTestoCampoForm("tipoPersona", tipoPersona);

                // Submitting province and person type loads the page with the municipality
                // selector, which is awaited next.
                string elConferma = "input[type='submit']";
                await formRef.WaitForVisibility(elConferma, 30);
                Logga("Prima di click su conferma, dopo aver valorizzato provincia e tipo soggetto", LogGravitaEnum.dettagliato);
                await formRef.querySelectorAllClick(elConferma);
                Logga("Dopo di click su conferma, dopo aver valorizzato provincia e tipo soggetto", LogGravitaEnum.dettagliato);

               
                // Controllo se ci sono i controlli per scegliere comune
                string elComune = "select[name='comune']";
                bool okComboComune = await formRef.WaitForVisibility(elComune, 30);
                if (!okComboComune)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "Impossibile accedere alla pagina 'Riepilogo', non trovato combo 'comune'");

                    return false;
                }

                // Imposto Comune
                codiceJavascript = @"
						function selezionaComune(sigla) {
							var select = document.querySelectorAll(""||ELCOMUNE||"")[0];
		
							for (var i = 0; i < select.options.length; i++) {
								var valueParts = select.options[i].value.split("","");
								if (valueParts[0] === sigla) {
									select.selectedIndex = i;
									break;
								}
							}
						}
						selezionaComune('||CODICECOMUNE||');
					
					".Replace("||CODICECOMUNE||", uiItem.codice_catastale_comune).Replace("||ELCOMUNE||", elComune);


               
                execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);
                await Task.Delay(300);

                // Controllo che comune sia stata impostata
                risultato = await formRef.getTextValue(elComune);
                // Same read-back check as for the province, using the municipality code followed
                // by a comma.
                if (!risultato.Contains(uiItem.codice_catastale_comune + ","))
                {
                    AggiungiSottoEsitoErrore(chiaveSoggetto, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile impostare il comune  '" + uiItem.codice_catastale_comune + "' nella sezione 'Scelta comune'");
                    return false;
                }


                // Controllo se ci sono i controlli per scegliere tipo catasto, soggetto, soggetto giuridico
                await formRef.WaitForVisibility("#tipoCatasto", 30);

                // imposto tipo catasto
                await formRef.ImpostaTestoCampoForm("tipoCatasto", uiItem.tipoUnita ?? "");

                // Controllo se ci sono i controlli per scegliere tipo catasto, soggetto, soggetto giuridico
                await formRef.WaitForVisibility("#codFisc", 30);

                // imposto cf
                await formRef.ImpostaTestoCampoForm("codFisc", uiItem.cf_proprietario ?? "");

                // Controllo se ci sono i controlli per scegliere tipo catasto, soggetto, soggetto giuridico
                await formRef.WaitForVisibility("input[type='submit']", 30);


                Logga("Prima di click su conferma, dopo aver valorizzato comune,tipo catasto,codice fiscale soggetto", LogGravitaEnum.dettagliato);
                await formRef.querySelectorAllClick("input[type='submit']");
                Logga("Dopo di click su conferma, dopo aver valorizzato comune,tipo catasto,codice fiscale soggetto", LogGravitaEnum.dettagliato);


                // After the submit, the page shows either a results page with this button or an
                // error span. Both selectors are waited for together.
                string elNuovaRicerca = "input[type='submit'][value='Nuova ricerca']";
                string elErrore = "span.errore_txt";

                // verifico dopo submit ci sono errori oppure il bottone 'Nuova ricerca'
                bool okNuovaRicerca = await formRef.WaitForVisibilityAlternativeValues(elNuovaRicerca,
                    elErrore,
                    30);

                if (!okNuovaRicerca)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, $"Situazione anomala, non trovati elementi: {elNuovaRicerca} o {elErrore} ");
                    return false;
                }

                // Verifico se esiste il pulsante di 'Nuova Ricerca'
                bool presenzaErrore = await formRef.querySelectorAllWithText(elErrore, "textContent", "Il server non è in grado di soddisfare la richiesta", false);
                // Only the server-refusal text is treated specially. Other error texts fall
                // through to the no-results and table checks below.
                bool okNuovaRichiesta = await formRef.querySelectorAll(elNuovaRicerca);
                if (presenzaErrore)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "Il server non è in grado di soddisfare la richiesta; questa richiesta è stata accodata per essere riprovata più tardi.");

                    // The unit is queued for one more attempt after the current condominium. Its
                    // sub-outcome from this attempt is already recorded.
                    _listaDaRiprovare.Add(uiItem);

                    return false;
                }

                // The municipality's description is taken from the summary text between "Comune: "
                // and "Codice fiscale:", and is used only in the messages below.
                string riepilogo = await formRef.getTextContent(".riepilogo");
                string descrComune = CUtility.SubstringBetween(riepilogo, "Comune: ", "Codice fiscale:", false);

                


                // se non ci sono risultati, esco
                bool nessunRisultato = await formRef.CercaTestoInHtml("Nessuna informazione trovata a fronte della richiesta inoltrata.");
                // A "no information found" page ends the unit with a warning, not an error.
                if (nessunRisultato)
                {

                    string msgErr = $"Nel comune di {descrComune} non sono stati trovati immobili/fabbricati riconducibili al soggetto.";
                  

                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                         EsitoOperazioneEnum.avviso,
                                         TipoErroreEnum.FoglioParticellaNonTrovati,
                                         msgErr + debugString, false);
                    return false;
                }

               
                

                // Controllo se ci sono i controlli per scegliere tipo catasto, soggetto, soggetto giuridico
                bool okTabellaRisultanze = await formRef.WaitForVisibility("form[name='soggettoForm']", 30);

                // The subject selection form must appear before the radio buttons are counted.
                if (!okTabellaRisultanze)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "Impossibile accedere alla pagina 'Risultanze Catastali', non trovata tabella 'Risultanze Catastali'");

                    return false;
                }

                // Controllo se almeno un soggetto è presente
                bool ok_selezione = await formRef.WaitForVisibility("#idSoggSelez", 5);
                // A shorter wait of 5 is used here. A missing #idSoggSelez means the form loaded
                // with no subject to select, which is reported as an error.
                if (!ok_selezione)
                {
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                         EsitoOperazioneEnum.errore,
                                         TipoErroreEnum.DatiCatastaliNonTrovati,
                                         $"Nel Catasto Nazionale per il codice fiscale {uiItem.cf_proprietario} non sono stati trovati immobili/terreni nel comune di {descrComune}", false);

                    Logga("La ricerca non ha prodotto risultati. non trovato id #idSoggSelez", LogGravitaEnum.dettagliato);
                    formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    return false;
                }



                // Conteggio se ci sono più soggetti e devo aggiungere l'elaborazione per ognuno dei soggetti (0,1,2,3, ecc)
                codiceJavascript = @"document.querySelectorAll(""#idSoggSelez"").length";


                // ExecuteScriptAsync returns the JavaScript result JSON-encoded, so a count of 3
                // comes back as the text "3" and parses directly.
                execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);
                int numeroSoggetti = 0;

                // se non riesce ad elaborare il numero di soggetti, esco puliamente

                bool okParseQuanti = int.TryParse(execJSResult, out numeroSoggetti);
                if (!okParseQuanti)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "Non riuscito conteggio posizioni catastali anagrafiche (#idSoggSelez)");

                    return false;
                }


                //Ciclo dei risultati catastali
                (bool esitoGetTabella, List<CRigaTabellaCatasto> datiCatastali) = await OttieniTabellaDatiCatastali(uiItem, chiaveSoggetto, debugString, rifCatastaleRicerca, numeroSoggetti);

                // OttieniTabellaDatiCatastali has already recorded the failure's sub-outcome when
                // it returns false.
                if (!esitoGetTabella)
                    return false;

                // CONTROLLO i risultati e aggiungo in esitoOperazione i risultati trovati
                // 1- controllo se ci sono righe con foglio+particella+sub esatti ai dati immessi
                CRigaTabellaCatasto esatto = datiCatastali.Where(x => x.VerificaFoglio(uiItem) && x.particella == uiItem.particella && x.sub == uiItem.sub).
                                            FirstOrDefault();

                // Same filter as esatto, so quali is every row matching sheet, parcel and
                // subaltern, and esatto is its first element.
                List<CRigaTabellaCatasto> quali = datiCatastali.Where(x => x.VerificaFoglio(uiItem) && x.particella == uiItem.particella && x.sub == uiItem.sub).
                                            ToList();


                if (esatto != null)
                {
                    // The percentages of all exact rows are summed. For example, rows of 50 and 25
                    // for the same unit give 75, which is then compared with the unit's
                    // percentuale_proprieta.
                    decimal percentualeProprieta = datiCatastali.Where(x => x.VerificaFoglio(uiItem) && x.particella == uiItem.particella && x.sub == uiItem.sub)
                        .Sum(x => x.percentuale_proprieta);

                    // errore percentuale non recuperata
                    if (esatto.esito_calcolo_percentuale.esito != EsitoOperazioneEnum.ok)
                    {
                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                             esatto.esito_calcolo_percentuale.esito,
                                             esatto.esito_calcolo_percentuale.codiceErrore, esatto.esito_calcolo_percentuale.descrizione, false);

                        subEsito.datoAggiuntivo = quali;

                        formRef.utility.SegnalaAnomalia(subEsito.descrizione);

                    }
                    else
                    {

                        // Exact decimal equality. With the example above, 75 matches only a stored
                        // 75, not 75.01.
                        if (percentualeProprieta == uiItem.percentuale_proprieta)
                        {

                            // ESITO OK TROVATO CONDOMINIO E UNITA' IMMOBILIARE
                            CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                                EsitoOperazioneEnum.ok,
                                                TipoErroreEnum.nonDefinito,
                                                "Dati presenti nel gestionale corrispondenti a quelli del Catasto Nazionale." + debugString, true);

                            subEsito.datoAggiuntivo = quali;

                        }
                        else
                        {

                            // ESITO OK PERCENTUALE DIVERSA
                            CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                                EsitoOperazioneEnum.avviso,
                                                TipoErroreEnum.DatiCatastaliOkMaDiversaPercProprieta,
                                                "La percentuale presente nei dati del Catasto Nazionale " +
                                                    $"({percentualeProprieta}%) è diversa da quella indicata nel gestionale " +
                                                    $"({uiItem.percentuale_proprieta}%){debugString}", true);

                            subEsito.datoAggiuntivo = quali;

                        }
                    }


                }
                else
                {

                    // PASSO 2 CONTROLLIO PERCHE NON HO TROVATO ESATTO -> i motivi possobili sono: 

                    // caso  1) subalterno diverso
                    int quanti = datiCatastali.Where(x => x.VerificaFoglio(uiItem) && x.particella == uiItem.particella && x.sub != uiItem.sub).Count();
                    quali = datiCatastali.Where(x => x.VerificaFoglio(uiItem) && x.particella == uiItem.particella && x.sub != uiItem.sub).ToList();
                    // Exactly one alternative subaltern is named. More than one are listed
                    // together.
                    if (quanti == 1)
                    {

                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                            EsitoOperazioneEnum.avviso, TipoErroreEnum.FoglioParticellaOkSubalternoDiverso,
                            "Nel Catasto Nazionale per questo codice fiscale (" + uiItem.cf_proprietario +
                            ") è stato trovato un immobile/terreno con subalterno " + quali.FirstOrDefault().sub +
                            " mentre nel gestionale il subalterno è indicato come " + uiItem.sub + "." + debugString,
                            true);

                        subEsito.datoAggiuntivo = quali;

                    }
                    else if (quanti > 1)
                    {

                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                            EsitoOperazioneEnum.avviso, TipoErroreEnum.FoglioParticellaOkSubalternoDiverso,
                            "Tra i subalterni presenti nel Catasto Nazionale (" +
                            string.Join(", ", quali.Select(p => p.sub)) +
                            ") nessuno corrisponde a quello presente nel gestionale " + uiItem.sub + "." + debugString,
                            true);

                        subEsito.datoAggiuntivo = quali;

                    }
                    else if (quanti == 0)
                    { // PASSO 3 CONTROLLA PER FOGLIO E SUBALTERNO TROPPO GENERICO
                        // Reached only when no row shares both sheet and parcel. The parcel check
                        // is dropped and the subaltern must match.
                        quanti = datiCatastali.Where(x => x.VerificaFoglio(uiItem) && x.sub == uiItem.sub).Count();
                        quali = datiCatastali.Where(x => x.VerificaFoglio(uiItem) && x.sub == uiItem.sub).ToList();
                        // When two or more rows match here, the single-candidate message is
                        // skipped and the sheet check below runs.
                        if (quanti == 1)
                        {

                            CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                EsitoOperazioneEnum.avviso, TipoErroreEnum.ParticellaDiversa,
                                "Nel Catasto Nazionale per questo codice fiscale (" + uiItem.cf_proprietario +
                                ") è stato trovato un immobile/terreno con particella " + quali.FirstOrDefault().particella +
                                " mentre nel gestionale la particella è indicata come " + uiItem.particella + "." + debugString,
                                false);

                            // For these weaker matches, the whole result table is attached, not
                            // just the filtered rows.
                            subEsito.datoAggiuntivo = datiCatastali;
                        }
                        else
                        {

                            // PASSO 4 CONTROLLA POSSIBILE DIDERENZA FOGLIO
                            quanti = datiCatastali.Where(x => x.particella == uiItem.particella && x.sub == uiItem.sub).Count();
                            // The sheet check is dropped, and parcel and subaltern must match
                            // exactly.
                            quali = datiCatastali.Where(x => x.particella == uiItem.particella && x.sub == uiItem.sub).ToList();
                            if (quanti == 1)
                            {

                                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                    EsitoOperazioneEnum.avviso, TipoErroreEnum.FoglioDiverso,
                                    "Nel Catasto Nazionale per questo codice fiscale (" + uiItem.cf_proprietario +
                                    ") è stato trovato un immobile/terreno con foglio " + quali.FirstOrDefault().foglio + 
                                    " mentre nel gestionale il foglio è indicato come " + uiItem.foglio + "." + debugString,
                                    false);

                                subEsito.datoAggiuntivo = datiCatastali;

                            }
                            else
                            {
                                // PASSO 6 NON TROVATO NULLA
                                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                EsitoOperazioneEnum.avviso,
                                TipoErroreEnum.FoglioParticellaNonTrovati,
                                "Nel Catasto Nazionale questo codice fiscale (" + uiItem.cf_proprietario +
                                ") non risulta associato ad un immobile/terreno con questi dati catastali " +
                                rifCatastaleRicerca + "." + debugString, false);

                                subEsito.datoAggiuntivo = datiCatastali;

                            }

                        }

                    }
                }


                // Runs after any of the outcomes above, leaving the page on a fresh form. Early
                // returns skip it, and NavigaNuovaRichiesta recovers from that on the next unit.
                bool okClick = await ClickSuNuovaRicerca(chiaveSoggetto);
                if (!okClick) return false;

            }
            catch (Exception ex)
            {
                // Unexpected exceptions are only reported as anomalies. No sub-outcome is added
                // for the unit in this path.
                SegnalaAnomalia(string.Format("Errore imprevisto in {0} {1}", "ElaboraUnitaImmobiliare", ex));
                return false;
            }

            return true;

        }

        /// <summary>
        /// The main browser run. It opens the portal home, logs in if needed, selects the
        /// administrator profile, passes the consultation entry page and then walks every
        /// condominium and unit, sending progress reports along the way. It returns the global
        /// outcome, which carries one sub-outcome per processed unit. Cancellation is checked
        /// before each condominium, each unit and each retried unit.
        /// </summary>
        private async Task<CEsitoOperazione> NavigazioneVerificaCatasto()
        {
            await InizializzaWebBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home");

            Logga("Esegui login se necessario", LogGravitaEnum.dettagliato);

            CEsitoOperazione esitoLogin = await gestoreLogin.EseguiLoginSeNecessario(loginData, true);

            if (esitoLogin.esito != EsitoOperazioneEnum.ok)
            {
                // A failed login makes the whole outcome an error and stops the run before any
                // unit is processed.
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, esitoLogin.descrizione);
                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);

                return esitoOperazione;
            }


            bool okSelezionaUtenza = await gestoreLogin.SelezionaTipoUtenzaAmministratore();
            if (!okSelezionaUtenza)
            {
                // The description comes from the login outcome, since the profile selection
                // returns only a boolean.
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, esitoLogin.descrizione);
                formRef.utility.SegnalaAnomalia(esitoOperazione.descrizione);

                return esitoOperazione;
            }


            Logga("Inizio procedura Verifiche dati catastali", LogGravitaEnum.dettagliato);

            // The global outcome is reset to ok here, so errors from earlier steps do not carry
            // into the per-unit results.
            esitoOperazione.esito = EsitoOperazioneEnum.ok;



            // Primo step é arrivare sulla pagina di esempio per le consultazioni trovando il pulsante
            string chiaveSoggetto = "";

            int counterCondomini = 0;
            int counterUIGlobali = 0;
            // Unit totals are summed across all condominiums, so unit progress runs across the
            // whole request, not per condominium.
            int totaleUIGlobali = _richiestaVerificaDatiCatastali.Sum(x => x.listaUI.Count);
            int totaleCondomini = _richiestaVerificaDatiCatastali.Count;



            // The entry page with its privacy step is visited once. After that, each unit goes
            // through the new-search page.
            bool okNaviga = await NavigaInizioRichiestaCatasto();
            if (!okNaviga)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore,
                    TipoErroreEnum.erroreNavigazioneSitoAdE,
                    "Impossibile accedere alla pagina iniziale delle consultazioni catastali");

                return esitoOperazione;
            }


            // Ciclo i condomini da verificare
            foreach (CDatiCatastali_Richiesta condominio in _richiestaVerificaDatiCatastali)
            {
                // Incremented before the cancellation check, so the counter also counts a
                // condominium that is interrupted.
                counterCondomini++;

                if (cancellationToken != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                            EsitoOperazioneEnum.errore,
                                            TipoErroreEnum.erroreNavigazioneSitoAdE,
                                            "Procedura interrotta dall'utente", false);

                        formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                        break;
                    }
                }

                // Integer percentage. For example, the 3rd of 8 condominiums reports 3*100/8 = 37.
                if (progress != null) progress.Report(new CProgressoElaborazione()
                {
                    NumeroElemento = counterCondomini,
                    PercentualeAvanzamento = (counterCondomini * 100 / totaleCondomini),
                    TotaleElementi = totaleCondomini,
                    OggettoElaborato = condominio
                });


                // An invalid condominium is reported and skipped whole. None of its units are
                // searched.
                CEsitoSoggetto validazione = condominio.Validazione();
                if (validazione.esito != EsitoOperazioneEnum.ok)
                {

                    // chiaveSoggetto still holds the last unit id of the previous condominium, or
                    // is empty before the first one.
                    CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                             validazione.esito,
                                             validazione.codiceErrore,
                                             validazione.descrizione, false);

                    formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    continue;
                }


                Logga(string.Format("Elaborazione condominio {0} (id={1})", condominio.cf_condominio, condominio.id_condominio),
                    LogGravitaEnum.per_utente);


                foreach (CDatiCatastaliUI_Richiesta uiItem in condominio.listaUI)
                {
                    // imposto id_richiesta per elaborazione condomini (esempio C1 C2 C3)
                    chiaveSoggetto = uiItem.id_richiesta;

                    // Cancellation breaks only the unit loop. The retry pass still checks
                    // cancellation per item, and the next condominium's check then stops the outer
                    // loop.
                    if (cancellationToken != null)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            AggiungiSottoEsitoErrore(chiaveSoggetto,
                                                TipoErroreEnum.erroreNavigazioneSitoAdE,
                                                "Procedura interrotta dall'utente");
                            break;
                        }
                    }

                    // Counted before validation, so invalid units still advance the unit progress
                    // count.
                    counterUIGlobali++;

                    // Elaborazione UI
                    CEsitoSoggetto validazioneUI = uiItem.Validazione();
                    // An invalid unit gets a sub-outcome from its own validation and is not
                    // searched.
                    if (validazioneUI.esito != EsitoOperazioneEnum.ok)
                    {

                        CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(chiaveSoggetto,
                                                 validazioneUI.esito,
                                                 validazioneUI.codiceErrore,
                                                 validazioneUI.descrizione, false);

                        formRef.utility.SegnalaAnomalia(subEsito.descrizione);
                    }
                    else
                    {

                        if (progress != null) progress.Report(new CProgressoElaborazione()
                        {
                            NumeroElemento = counterUIGlobali,
                            PercentualeAvanzamento = (counterUIGlobali * 100 / totaleUIGlobali),
                            TotaleElementi = totaleUIGlobali,
                            OggettoElaborato = uiItem
                        });

                        // Elabora singola UNITA" IMMOBILIARE
                        bool okElaborazioneUI = await ElaboraUnitaImmobiliare(uiItem, condominio);
                        // A failed unit already has its sub-outcome recorded, so the loop just
                        // moves on.
                        if (!okElaborazioneUI)
                        {
                            continue;
                        }

                    }
                }


                // coda a riprovare per errori di Web Component
                if (_listaDaRiprovare.Count > 0)
                {


                    // Runs once per condominium, after all of its units, for the units queued by
                    // the server-refusal branch.
                    Logga($"Ulteriore tentativo di cercare dati di {_listaDaRiprovare.Count} fabbricati/terreni", LogGravitaEnum.dettagliato);

                    // A copy is iterated because a retried unit that fails the same way is added
                    // to _listaDaRiprovare again, and modifying the list being enumerated would
                    // throw.
                    List<CDatiCatastaliUI_Richiesta> listaDaRiprovareClone = new List<CDatiCatastaliUI_Richiesta>(_listaDaRiprovare);

                    foreach (CDatiCatastaliUI_Richiesta uiItem in listaDaRiprovareClone)
                    {

                        if (cancellationToken != null)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                AggiungiSottoEsitoErrore(chiaveSoggetto,
                                                    TipoErroreEnum.erroreNavigazioneSitoAdE,
                                                    "Procedura interrotta dall'utente");
                                break;
                            }
                        }

                        // Elabora singola UNITA" IMMOBILIARE
                        bool okElaborazioneUI = await ElaboraUnitaImmobiliare(uiItem, condominio);
                        if (!okElaborazioneUI)
                        {
                            continue;
                        }
                    }

                    // Clearing also drops units that were queued again during this pass, so each
                    // queued unit gets at most one retry.
                    _listaDaRiprovare.Clear();
                }

            }


            // Called only after the loop ends normally or by cancellation. The early login and
            // navigation returns skip it.
            formRef.OnLavoroCompletato(null);

            return esitoOperazione;
        }




        /// <summary>
        /// Waits for the "Nuova ricerca" button on the results page and clicks it. It returns
        /// false, with a sub-outcome for the subject, if the button does not appear within the
        /// wait.
        /// </summary>
        private async Task<bool> ClickSuNuovaRicerca(string chiaveSoggetto)
        {
            // Click su Nuova Ricerca

            bool okNuovaRicerca = await formRef.WaitForVisibility("input[type='submit'][value='Nuova ricerca']", 30);

            if (!okNuovaRicerca)
            {
                CreaEsitoErroreRete(chiaveSoggetto,
                    "Non trovato pulsante 'Nuova ricerca' per effettuare una nuova ricerca");
                return false;
            }

            await formRef.querySelectorAllClick("input[type='submit'][value='Nuova ricerca']");

            return true;
        }

        /// <summary>
        /// Returns from one subject's result table to the subject list so the next radio button can
        /// be selected. The caller aborts the whole table collection when this returns false.
        /// </summary>
        private async Task<bool> ClickSuTornaAiSoggetti(string chiaveSoggetto)
        {
            // Click su Torna ai Soggetti

            bool okBottone = await formRef.WaitForVisibility("input[type='submit'][value='Torna ai soggetti']", 30);

            if (!okBottone)
            {
                CreaEsitoErroreRete(chiaveSoggetto,
                    "Non trovato pulsante 'Torna ai soggetti'");

                return false;
            }

            await formRef.querySelectorAllClick("input[type='submit'][value='Torna ai soggetti']");

            return true;
        }


        /// <summary>
        /// Reads surname, name, place and date of birth from the subject list cells identified by
        /// header ids, and takes the tax code from the request. Double quotes are removed from each
        /// read value. Any exception gives (false, null), and the caller then leaves the rows
        /// without personal data. indice is not used in the body.
        /// </summary>
        async Task<(bool esitoOk, CDatiAnagrafici datiAnagrafici)> CompletaDatiAnagrafici(CDatiCatastaliUI_Richiesta uiItem, int indice)
        {

            CDatiAnagrafici datiAnagrafici = new CDatiAnagrafici();
            try
            {

                datiAnagrafici.codice_fiscale = uiItem.cf_proprietario;
                datiAnagrafici.cognome = await formRef.getTextContent("td[headers='header2']");
                datiAnagrafici.nome = await formRef.getTextContent("td[headers='header3']");
                datiAnagrafici.luogo_di_nascita = await formRef.getTextContent("td[headers='header4']");
                datiAnagrafici.data_di_nascita = await formRef.getTextContent("td[headers='header5']");

                datiAnagrafici.cognome = datiAnagrafici.cognome.Replace("\"", "");
                datiAnagrafici.nome = datiAnagrafici.nome.Replace("\"", "");
                datiAnagrafici.luogo_di_nascita = datiAnagrafici.luogo_di_nascita.Replace("\"", "");
                datiAnagrafici.data_di_nascita = datiAnagrafici.data_di_nascita.Replace("\"", "");

            }
            catch (Exception ex)
            {
                SegnalaAnomalia(string.Format("Errore imprevisto in {0} {1}", "CompletaDatiAnagrafici", ex));

                return (false, null);
            }

            return (true, datiAnagrafici);


        }



        /// <summary>
        /// Visits each of numeroRisultati subjects in turn: it reads the personal data, checks
        /// radio button i, searches, reads the result table, stamps the personal data on each row
        /// and goes back to the subject list. Once every subject is collected, it derives the
        /// ownership percentage of every row from its titolarita text. Any missing page element or
        /// empty table aborts with (false, null) and records a sub-outcome. Rows gathered for
        /// earlier subjects are discarded.
        /// </summary>
        async Task<(bool esitoOk, List<CRigaTabellaCatasto> tabella)> OttieniTabellaDatiCatastali(CDatiCatastaliUI_Richiesta uiItem, string chiaveSoggetto, string debugString, string rifCatastaleRicerca, int numeroRisultati)
        {
            
            List<CRigaTabellaCatasto> tabella = new List<CRigaTabellaCatasto>();
            for (int i = 0; i < numeroRisultati; i++)
            {

                // Waits for the subject list again on every pass, because each iteration starts on
                // the page reached through "Torna ai soggetti".
                bool okId = await formRef.WaitForVisibility("#idSoggSelez", 30);


                // Completo campi con dati anagrafici dalla pagina dell'anagrafica

                (bool esitoOk, CDatiAnagrafici datiAnagrafici) = await CompletaDatiAnagrafici(uiItem, i);



                // solo se html > 0 ciclo tutti i risultati e non solo il primo (sempre valido)
                string codiceJavascript = @"document.querySelectorAll('#idSoggSelez')[||INDICE||].checked = true;".Replace("||INDICE||", i.ToString());
                // The index selects the i-th radio button. For example, with 3 subjects, i takes
                // the values 0, 1 and 2.
                string execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);

                await formRef.querySelectorAllClick("input[type='submit'][value='Ricerca']");


                bool okTabellaRisultati = await formRef.WaitForVisibility("table.listaIsp", 30);

                if (!okTabellaRisultati)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "La ricerca non ha prodotto risultati. non trovata tabella table.listaIsp", TipoErroreEnum.DatiCatastaliNonTrovati);

                    return (false, null);
                }

                // aspetto che la pagina sia stata caricata ancora prima di chiamare getDatiTabellaCatastale
                bool okFineCaricamento = await formRef.WaitForVisibility("#page-footer", 30);

                // The footer wait ensures the whole table has loaded before it is read. An empty
                // list is treated the same as a failed read.
                List<CRigaTabellaCatasto> datiCatastali = await getDatiTabellaCatastale();
                if (datiCatastali == null || datiCatastali.Count == 0)
                {
                    CreaEsitoErroreRete(chiaveSoggetto, "La ricerca non ha prodotto risultati. tabella dati in un formato non corretto o vuota [getDatiTabellaCatastale]", TipoErroreEnum.DatiCatastaliNonTrovati);

                    return (false, null);
                }

                // se dati anagrafici completati correttamente, li aggiungo su ogni riga della tabella catastale

                if (esitoOk)
                {
                    // The same personal data is copied onto every row found for this subject.
                    foreach (CRigaTabellaCatasto item in datiCatastali)
                    {
                        item.codice_fiscale = datiAnagrafici.codice_fiscale;
                        item.cognome = datiAnagrafici.cognome;
                        item.nome = datiAnagrafici.nome;
                        item.luogo_di_nascita = datiAnagrafici.luogo_di_nascita;
                        item.data_di_nascita = datiAnagrafici.data_di_nascita;
                    }
                }

                // Rows from all subjects accumulate in one list, which is what the matching in
                // ElaboraUnitaImmobiliare filters.
                tabella.AddRange(datiCatastali);

                // click su "Torna ai soggetti" altrimenti se torno indietro può succedere che la navigazione ritorni alla pagina per modificare la richiesta e non ai soggetti risultato
                bool okClick = await ClickSuTornaAiSoggetti(chiaveSoggetto);
                if (!okClick) return (false, null);

            }

            // elaboro percentuale proprietá
            foreach (CRigaTabellaCatasto rigaCatasto in tabella)
            {

               (CEsitoOperazione esito, decimal perc)  esitoDecodificaPerc = MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CUtilityImportazione.EstraiPercentualeProprieta(rigaCatasto.titolarita);
                // The decoding outcome is kept on the row because the exact-match branch reports
                // it when the decode failed.
                rigaCatasto.esito_calcolo_percentuale = esitoDecodificaPerc.esito;

                // A row whose titolarita cannot be decoded gets 0% and an anomaly report, while
                // the other rows keep their percentages.
                if (esitoDecodificaPerc.esito.esito != EsitoOperazioneEnum.ok)
                {
                    formRef.utility.SegnalaAnomalia(esitoDecodificaPerc.esito.descrizione);
                    rigaCatasto.percentuale_proprieta = 0;
                    continue;
                }
                else
                {
                    rigaCatasto.percentuale_proprieta = esitoDecodificaPerc.perc;
                }
            }

            return (true, tabella);
        }


        // Funzione per ottenere una tabella html nella forma di tabella di dati (lista di righe) e ritorna lista 
        public async Task<List<CRigaTabellaCatasto>> getDatiTabellaCatastale()
        {
            // possibili errori null | eccezione
            List<CRigaTabellaCatasto> result = new List<CRigaTabellaCatasto>();
            // Reads the result table with a script that turns each row after the header into an
            // object with ten text fields, taken from the first ten cells in order. A row with
            // fewer cells makes the script fail.
            string execJSResult;
            string codiceJavascript = @"
				function tabellaToJson() {
					var table = document.querySelector('.listaIsp');
					var righe = table.getElementsByTagName('tr');
					var dati = [];

					// Cicla attraverso le righe della tabella
					for (var i = 1; i < righe.length; i++) {
						var riga = righe[i];
						var colonne = riga.getElementsByTagName('td');
						var rigaJson = {};

						// Cicla attraverso le colonne della riga e aggiungi i dati all'oggetto JSON
						rigaJson.titolarita = colonne[0].textContent.trim();
						rigaJson.comune = colonne[1].textContent.trim();
						rigaJson.foglio = colonne[2].textContent.trim();
						rigaJson.particella = colonne[3].textContent.trim();
						rigaJson.sub = colonne[4].textContent.trim();
						rigaJson.indirizzo = colonne[5].textContent.trim();
						rigaJson.zona_categoria = colonne[6].textContent.trim();
						rigaJson.classe = colonne[7].textContent.trim();
						rigaJson.consistenza = colonne[8].textContent.trim();
						rigaJson.rendita = colonne[9].textContent.trim();

						// Aggiungi l'oggetto JSON all'array dei dati
						dati.push(rigaJson);
					}

					return dati;
				}


				tabellaToJson();
			";


            // ExecuteScriptAsync returns the array as JSON text, ready for deserialisation.
            execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);

            if (execJSResult != null)
            {
                // System.Text.Json matches the JSON keys to CRigaTabellaCatasto members by name,
                // case-sensitively by default. A JSON null gives a null list, which
                // OttieniTabellaDatiCatastali treats as no data.
                result = JsonSerializer.Deserialize<List<CRigaTabellaCatasto>>(execJSResult);
            }



            // Without a script result, the empty list created at the start is returned.
            return result;
        }
    }
}
