/*
 * Builds a 770 withholding-tax declaration file from F24 payment rows downloaded through the
 * browser-driven CGestoreFileF24. OttieniParametriAggiuntivi asks for the year and stores it in
 * _annoFiscale. OperazioneAsync then checks the year, derives a download window, fetches the rows,
 * keeps those whose anno is the year before, creates the ADE record layout and saves the file.
 * Crea770DaDatiScraping and ConvertiDatiScrapingIn770_2026 map the rows into 770 source data and
 * flag late payments through the due-date and holiday helpers. OperazioneAsync sets _profilo,
 * which the conversion reads, so the steps must run in that order.
 */
using MelreRenDLL;
using Common.Entità;
using Fiscali;
using SolteDex.Classi;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Security.AccessControl;


namespace TestScrapingLauncher.Classi.Operazioni
{
    /// <summary>
    /// Plugs into CLancioOperazioneBase by overriding its hooks for extra parameters, execution,
    /// result display, default parameters and demo mode.
    /// </summary>
    public  class CL770DaScraping : CLancioOperazioneBase
    {
        /// <summary>
        /// Profile received by OperazioneAsync and kept so that ConvertiDatiScrapingIn770_2026 can
        /// read the administrator's name and tax code; it is null until OperazioneAsync runs.
        /// </summary>
        protected CConfigurazioneProfiloCaronte _profilo;
        /// <summary>
        /// Tax code written both as the supplier code and as the code of the person in charge of
        /// transmission in the generated 770 data.
        /// </summary>
        const string CF_INCARICATO_TRASMISSIONE = "RSSMRA80A01H501U";
        /// <summary>
        /// Contact e-mail written into the withholding agent record of the generated data.
        /// </summary>
        const string EMAIL_INCARICATO_TRASMISSIONE = "INFO@FORNITORE.EXAMPLE";

        /// <summary>
        /// Holds the current year until OttieniParametriAggiuntivi stores the chosen year. It then
        /// drives the download window, the row filter, the layout choice and the conversion.
        /// </summary>
        protected int _annoFiscale = DateTime.Now.Year;

        public CL770DaScraping()
            : base()
        {



        }

        /// <summary>
        /// Shows the year dialog and returns its result. A null result ends with null; otherwise
        /// the chosen year is copied to _annoFiscale and all F24 file types are requested.
        /// </summary>
        protected override async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {

            // parametri richiesti per la richiesta di lancio operazione

            CRispostaParametriLancio el = new CRispostaParametriLancio();
            if (ultimiParametriLancio != null)
            {
                el.Anno = ultimiParametriLancio.Anno;
                el.DownloadFile = ultimiParametriLancio.DownloadFile;
                el.Cartella = ultimiParametriLancio.Cartella;
            }
            else
                el.Anno = DateTime.Now.Year;

            using (UcSceltaAnno frm = new UcSceltaAnno(formRef, TipoOperazione, formRef))
            {
                // The dialog starts on the previous launch's year, or on the current year minus
                // one at a first launch (2025 when run in 2026). Its result replaces el entirely.
                el = await frm.MostraForm(TipoOperazione, ultimiParametriLancio == null ? DateTime.Now.Year - 1 : ultimiParametriLancio.Anno, null, new UcSceltaAnno.UcSceltaAnnoParams
                {
                    EtichettaAnnoDa = new UcSceltaAnno.CLabelParams("Anno", true),
                    DownloadFile = new UcSceltaAnno.CCheckBoxParams("", false, false),
                    Cartella = new UcSceltaAnno.CCartellaParams("", false, "")
                });
            }

            // A null dialog result is passed on as null and leaves _annoFiscale unchanged.
            if (el == null)
                return null;
            _annoFiscale = el.Anno;
            // The file type is forced to Tutti whatever the dialog returned; OperazioneAsync
            // passes it to the F24 download.
            el.tipoFileF24 = TipoFileF24Enum.Tutti;
            return el;
        }



        /// <summary>
        /// Lists the years accepted by OperazioneAsync and Crea770DaDatiScraping; only 2026 is
        /// listed. A year added here also needs its own branch in Crea770DaDatiScraping, or the
        /// conversion ends with the null-layout error.
        /// </summary>
        private List<int> GetAnniFiscaliSupportati()
        {
            List<int> ret = new List<int>();

            ret.Add(2026);

            return ret;

        }


        /// <summary>
        /// Computes the download window: from 1 January of the year before to 31 December of the
        /// year, cut at the reference date (today by default) when the year is the current one.
        /// E.g. anno 2026 on 10 Mar 2026 gives 1 Jan 2025 to 10 Mar 2026, and anno 2025 on that day
        /// gives 1 Jan 2024 to 31 Dec 2025. A future year is an error.
        /// </summary>
        private static CEsitoOperazione<CDateInterval> CalcolaIntervalloPerAnnoFiscale(int anno, DateTime? dataRiferimento = null)
        {
            var esito = new CEsitoOperazione<CDateInterval>(EsitoOperazioneEnum.OK, $"Calcola intervallo di scraping per anno {anno}");

            try
            {
                // The time of day is dropped, so the end of the window is a whole day.
                var riferimento = (dataRiferimento ?? DateTime.Today).Date;
                int annoCorrente = riferimento.Year;

                if (anno > annoCorrente)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, "L'anno non può essere nel futuro.");
                    return esito;
                }

                // Starting a year early covers rows of competence year anno-1 whose payments, such
                // as December's due in January, fall in anno.
                DateTime dataInizio = new DateTime(anno - 1, 1, 1);
                DateTime dataFine = anno == annoCorrente ? riferimento : new DateTime(anno, 12, 31);

                esito.datoAggiuntivo = new CDateInterval(dataInizio, dataFine);
                return esito;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
                return esito;
            }
        }


        /// <summary>
        /// Runs the whole generation and returns one outcome. Early failures are set on it and
        /// returned at once, while later step failures are attached as sub-outcomes. An exception
        /// inside the body also becomes a sub-outcome rather than propagating.
        /// </summary>
        protected async override Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pDatiDiLancio, CConfigurazioneProfiloCaronte pProfilo)
        {

            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.OK, "Generazione 770 da dati scraping");

            try
            {
                // Must be set before the conversion, which reads the administrator data from
                // _profilo.
                _profilo = pProfilo;

                // This check reads parametriLancioAggiuntivi.Anno, while every later step uses
                // _annoFiscale.
                if (!GetAnniFiscaliSupportati().Contains(parametriLancioAggiuntivi.Anno))
                {
                    var descrizioneErrore = $"L'anno {parametriLancioAggiuntivi.Anno} non è supportato per la generazione del file 770.";
                    risultato.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, descrizioneErrore);
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERR_GENERICO, descrizioneErrore));
                    return risultato;
                }





                List<CTributiF24> datiF24;

                const int AppoggioCasoTest2026 = 0; // 0 per test reale, 1 per test su dati hard coded
#pragma warning disable 162
                // With a non-zero switch, execution stops in the debugger and the rows then come
                // from GetDatiTest instead of the download.
                if (AppoggioCasoTest2026 != 0)
                {
                    System.Diagnostics.Debugger.Break();
                }

                if (AppoggioCasoTest2026 == 0)
                {

                    // INIZIO LOTTO
                    // Si inizializza la barra di avanzamento
                    formRef.InizializzaProgressoElaborazione(this);

                    // An ERR_GENERICO from CheckOperazioneInCorso is returned as is, in place of
                    // risultato.
                    var esitoCheckOperazioneInCorso = CheckOperazioneInCorso();
                    if (esitoCheckOperazioneInCorso.esito == EsitoOperazioneEnum.ERR_GENERICO)
                        return esitoCheckOperazioneInCorso;

                    if (ParametriLancio.MostraBrowser)
                    {
                        formRef.FinestraBrowser.Show();
                    }


                    // Relies on IstanziaParametriDefault having set a
                    // CParametriLancioOperazioneDatiF24. With another type the cast yields null,
                    // and the download call then throws into the catch block.
                    var ulParams = ParametriLancio as CParametriLancioOperazioneDatiF24;

                    CGestoreFileF24 gestore = new CGestoreFileF24(formRef.FinestraBrowser);


                    // Checked before downloading, because the F24 request, the conversion and the
                    // file name all use this list.
                    if (pDatiDiLancio.listaSoggettiFiscali.Count == 0)
                    {
                        var datoMessaggiAggiuntivi                          = ("Impossibile eseguire l'operazione " + this.NomeOperazione + ", non sono stati specificati soggetti fiscali.");

                        risultato.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, datoMessaggiAggiuntivi);
                        risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERR_GENERICO, datoMessaggiAggiuntivi));
                        return risultato;
                    }


                    // Uses _annoFiscale with today as the reference; a failure is attached as a
                    // sub-outcome before returning.
                    var intervallo = CalcolaIntervalloPerAnnoFiscale(_annoFiscale);
                    if (!intervallo.IsOk)
                    {
                        risultato.AggiungiSottoEsito(intervallo);
                        return risultato;
                    }

                    var intervalloDati = intervallo.datoAggiuntivo;

                    // risultato is replaced by the downloader's outcome, so every later message
                    // and the final subject result are added to that object. The call gets the
                    // credentials, the window, the subjects, the file type, the format, the
                    // cancellation token, the licence data and the progress reporter.
                    risultato = await gestore.OttieniFileF24(pDatiDiLancio.pUserName, pDatiDiLancio.pPassword, pDatiDiLancio.pCodPin,
                        pDatiDiLancio.pCodiceSegreto, intervalloDati.Inizio, intervalloDati.Fine, pDatiDiLancio.listaSoggettiFiscali, parametriLancioAggiuntivi.tipoFileF24,
                    ulParams.FormatoRisultato, cancellationTokenSource.Token, 
                    pProfilo.codice_licenza, pProfilo.password_licenza, ulParams.AbilitaControlloServiziNeiGestori, ulParams.MostraBrowser, this.progress,
                    pProfilo.tipologiaUtenzaEnum).ConfigureAwait(false);

                    if (risultato.IsErrore)
                        return risultato;

                    // The rows are read from the downloader after the call completes; null or an
                    // empty list ends the operation.
                    datiF24 = gestore.DatiF24Scaricati;

                    if (datiF24 == null || datiF24.Count == 0)
                    {
                        var datoMessaggioNessunDatoF24Disp = "Nessun dato F24 scaricato. Impossibile generare il file telematico.";

                        risultato.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, datoMessaggioNessunDatoF24Disp);
                        risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERR_GENERICO, datoMessaggioNessunDatoF24Disp));
                        return risultato;
                    }
                    
                }
                else
                {
                    datiF24 = GetDatiTest();
                    
                }

                // Keeps only rows whose anno parses to the year before the chosen one: for 2026,
                // rows with anno "2025". Rows with an unparsable anno are dropped.
                int annoCompetenzaRitenute = _annoFiscale - 1;
                var datiF24FiltratiPerAnno = datiF24
                    .Where(d => int.TryParse(d.anno, out var anno) && anno == annoCompetenzaRitenute)
                    .ToList();

                if (datiF24FiltratiPerAnno.Count == 0)
                {
                    var datoMessaggioNessunDatoF24Disp = $"Nessun dato F24 scaricato relativo all'anno fiscale {_annoFiscale}. Impossibile generare il file telematico.";

                    risultato.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, datoMessaggioNessunDatoF24Disp);
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERR_GENERICO, datoMessaggioNessunDatoF24Disp));
                    return risultato;
                }

                CTracciatoADE tracciato = null;
                // The layout is created only after rows are known to exist, so an unsupported year
                // in ModelliGestiti is reported only when there is data.
                var esitoTracciato = IstanziaTracciatoDaAnno(_annoFiscale);
                if (!esitoTracciato.IsOk)
                {
                    risultato.AggiungiSottoEsito(esitoTracciato);
                    return risultato;
                }

                tracciato = esitoTracciato.datoAggiuntivo;

                // crea il tracciato
                var esitoCreazione = Crea770DaDatiScraping(_annoFiscale, tracciato, datiF24FiltratiPerAnno, pDatiDiLancio.listaSoggettiFiscali);
                if (!esitoCreazione.IsOk)
                {
                    risultato.AggiungiSottoEsito(esitoCreazione);
                    return risultato;
                }

                // GESTIONE SALVATAGGIO FILE

                // conversione del risultato in file

                string cartellaOutput = OttieniPercorsoCartella(pProfilo, true);

                if (!System.IO.Directory.Exists(cartellaOutput))
                {
                    System.IO.Directory.CreateDirectory(cartellaOutput);
                }

                // The file is named after the first subject, the same one Crea770DaDatiScraping
                // converts. The name has the form cf_770_yyyyMMddHHmmss plus the layout's
                // extension and is passed through CleanFileName.
                var cfPiva = pDatiDiLancio.listaSoggettiFiscali[0].cf_piva;
                string fileName = CUtility.CleanFileName($"{cfPiva}_770_{DateTime.Now:yyyyMMddHHmmss}.{tracciato.EstensioneFile}");
                string lPercorsoFileDaSalvare = Path.Combine(cartellaOutput, fileName);

                // SalvaFile's outcome is converted before it is checked; a save error is attached
                // and returned.
                var esitoFileSalvato = CEstensioniEsito.FromCEsitoBase(tracciato.SalvaFile(lPercorsoFileDaSalvare), false);
                if (esitoFileSalvato.IsErrore)
                {
                    risultato.AggiungiSottoEsito(esitoFileSalvato);
                    return risultato;
                }

                // Success is recorded per subject with the saved path, tagged as data generated
                // from scraping.
                risultato.AggiungiEsitoSoggetto(cfPiva, EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno,
                    $"Completata generazione file " + lPercorsoFileDaSalvare, true, lPercorsoFileDaSalvare, OperazioneSuFileEnum.GenerazioneDatiDaScraping);
            }
            catch (Exception ex)
            {
                // imposta il risultato su errore
                risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERR_GENERICO, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante("OperazioneAsync")}' - '{ex.ToString()}'"));

            }


            return risultato;


        }

        /// <summary>
        /// Splits at the first space: the part before it is the surname and the trimmed rest is the
        /// given name. "AAA BBB CCC" gives ("AAA", "BBB CCC"), a single word gives (word, ""), and
        /// null or blank input gives two empty strings.
        /// </summary>
        private static (string Cognome, string Nome) SplitCognomeNome(string pRagioneSociale)
        {
            string v = (pRagioneSociale ?? string.Empty).Trim();
            int posSpazio = v.IndexOf(' ');
            if (posSpazio < 0)
            {
                return (v, string.Empty);
            }

            string cognome = v[..posSpazio];
            string nome = v[(posSpazio + 1)..].Trim();
            return (cognome, nome);
        }

        /// <summary>
        /// Calcola la scadenza ordinaria di un versamento relativo al mese di competenza indicato.
        /// Regola: giorno 16 del mese successivo, spostato con standard business day following:
        /// se cade in sabato/domenica/festività nazionale, avanza al primo giorno lavorativo successivo.
        /// </summary>
        private static DateOnly CalcolaScadenzaOrdinariaVersamento(int pMeseCompetenza, int pAnnoCompetenza)
        {
            // Month 12 rolls into January of the next year: competence 12/2024 gives 16 Jan 2025,
            // a Thursday, which is kept as is.
            int meseScadenza = pMeseCompetenza + 1;
            int annoScadenza = pAnnoCompetenza;
            if(meseScadenza> 12)
            {
                meseScadenza = 1;
                annoScadenza++;
            }


            DateOnly data = new DateOnly(annoScadenza, meseScadenza, 16);

            // The August move happens before the holiday loop, so 20 August is itself rolled
            // forward if it is not a working day. Competence 7/2025 gives Wednesday 20 Aug 2025.
            if(data.Month == 8 && data.Day == 16)
            {
                // Data di scadenza = 16 agosto, quindi spostata al 20 agosto
                data = new DateOnly(data.Year, 8, 20);
            }

            
            // Competence 10/2025 gives Sunday 16 Nov 2025, which is moved to Monday 17 Nov.
            while (EGiornoFestivoOFineSettimana(data))
            {
                data = data.AddDays(1);
            }

            return data;
        }

        /// <summary>
        /// Returns true for Saturday, Sunday, the listed fixed holidays and Easter Monday; Easter
        /// Monday is recomputed for the date's year on each call.
        /// </summary>
        private static bool EGiornoFestivoOFineSettimana(DateOnly pData)
        {
            if (pData.DayOfWeek == DayOfWeek.Saturday || pData.DayOfWeek == DayOfWeek.Sunday)
            {
                return true;
            }

            // Month/day pairs of fixed holidays, applied in the same way to every year.
            var festiviFissi = new[]
            {
                (1, 1), (1, 6), (4, 25), (5, 1), (6, 2), (8, 15), (11, 1), (12, 8), (12, 25), (12, 26)
            };

            if (festiviFissi.Any(f => f.Item1 == pData.Month && f.Item2 == pData.Day))
            {
                return true;
            }

            var lunediDiPasqua = CalcolaLunedìDiPasqua(pData.Year);
            return pData == lunediDiPasqua;
        }

        /// <summary>
        /// Uses the anonymous Gregorian Easter algorithm and adds one day. For 2025: a=11, h=23,
        /// l=6, m=0 and n=143, so the month is 4 and the day is 20, which gives Monday 21 April.
        /// </summary>
        private static DateOnly CalcolaLunedìDiPasqua(int pAnno)
        {
            int a = pAnno % 19;
            int b = pAnno / 100;
            int c = pAnno % 100;
            int d = b / 4;
            int e = b % 4;
            int f = (b + 8) / 25;
            int g = (b - f + 1) / 3;
            int h = (19 * a + b - d - g + 15) % 30;
            int i = c / 4;
            int k = c % 4;
            int l = (32 + 2 * e + 2 * i - h - k) % 7;
            int m = (a + 11 * h + 22 * l) / 451;
            int n = h + l - 7 * m + 114;
            // n always falls in March or April: n/31 is the month and n%31+1 the day.
            int month = n / 31;
            int day = (n % 31) + 1;

            var pasquale = new DateOnly(pAnno, month, day).AddDays(1);
            return pasquale;
        }

        /// <summary>
        /// Succeeds only when CFiscali lists the year under ModelloSTLP and the creation succeeds;
        /// a creation failure keeps its description in a sub-outcome.
        /// </summary>
        private CEsitoOperazione<CTracciatoADE> IstanziaTracciatoDaAnno(int pAnno)
        {
            var esito = new CEsitoOperazione<CTracciatoADE>(EsitoOperazioneEnum.OK, $"Istanzia tracciato ADE a partire da anno {pAnno}");

            try
            {
                if (!CFiscali.ModelliGestiti[TipoFornituraADE.ModelloSTLP].Contains(pAnno))
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, $"Nessun tracciato ADE disponibile per l'anno {pAnno}");
                    return esito;
                }

                var creazione = CFiscali.CreaTracciatoADE(pAnno, TipoFornituraADE.ModelloSTLP);
                if (creazione.IsErrore)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione<CTracciatoADE>(EsitoOperazioneEnum.ERR_GENERICO, creazione.Descrizione));
                    return esito;
                }

                esito.datoAggiuntivo = creazione.Dato;
                return esito;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
                return esito;
            }
        }

        /// <summary>
        /// Maps the filtered rows into 2026 770 source data: one administrator taken from _profilo,
        /// one withholding agent for the condominium and one ST line per relevant payment.
        /// </summary>
        private CEsitoOperazione<CBase> ConvertiDatiScrapingIn770_2026(CSoggettoFiscale condominio, List<CTributiF24> pDatiScraping)
        {
            var esito = new CEsitoOperazione<CBase>(EsitoOperazioneEnum.OK, "Conversione dati scraping in 770_2026");

            try
            {
                var sorgenteDati = new Fiscali.Anno2026.Modello770.SorgenteDati.C770_SorgenteDati();
                sorgenteDati.IdentificativoProduttoreSoftware = "";
                sorgenteDati.TipoFornitore = Fiscali.Anno2026.Modello770.SorgenteDati.TipoFornitore.Intermediario;
                sorgenteDati.CodiceFiscaleFornitore = CF_INCARICATO_TRASMISSIONE;

                // Needs _profilo, which OperazioneAsync sets before the conversion is reached.
                var (cognome, nome) = SplitCognomeNome(_profilo.ragsoc_amm);

                sorgenteDati.Amministratore = new Fiscali.Anno2026.Modello770.SorgenteDati.C770_Amministratore
                {
                    CodiceFiscale = _profilo.cf_piva_amm,
                    Cognome = cognome,
                    Nome = nome,
                    CodiceCarica = Fiscali.Anno2026.Modello770.SorgenteDati.eCodiceCarica.AmministratoreCondominio
                }; ;




                var sostitutoImposta = new Fiscali.Anno2026.Modello770.SorgenteDati.C770_SostitutoImposta
                {
                    CodiceFiscale = condominio.cf_piva,
                    RagioneSociale = condominio.nome,
                    Email = EMAIL_INCARICATO_TRASMISSIONE,
                    Stato = Fiscali.Anno2026.Modello770.SorgenteDati.Stato.ValidoNonContabilizzato,
                    TipologiaInvio = Fiscali.Anno2026.Modello770.SorgenteDati.TipologiaInvio.VersioneOriginale,
                    FirmaDichiarante = true,
                    GestioneOrdinaria_Autonomo = true, // sempre true 
                    InvioAvvisoTelematicoAllIntermediario = true,
                    RicezioneAvvisoTelematico = true,
                    CodiceFiscaleIncaricato = CF_INCARICATO_TRASMISSIONE,
                    ImpegnoATrasmettereInViaTelematicaLaDichiarazione = Fiscali.Anno2026.Modello770.SorgenteDati.ImpegnoTrasmissioneTelematica.Amministratore,
                    DataImpegnoATrasmettereInViaTelematicaLaDichiarazione = DateOnly.FromDateTime(DateTime.Now)

                };



                // Credits under 1628 are summed only to raise a warning. Unparsable amounts count
                // as 0, and a total of 0 adds no warning.
                double totaleCredito = pDatiScraping.Where(x => x.tributo == "1628").Sum(x => double.TryParse(x.credito, out double credito) ? credito : 0);

                if (totaleCredito > 0)
                    esito.AggiungiSottoEsito(new CEsitoOperazione()
                    {
                        esito = EsitoOperazioneEnum.WARN_GENERICO,
                        descrizione = $"Attenzione: sono stati rilevati crediti per codice tributo 1628 per un totale di {totaleCredito}. Questi crediti non saranno riportati nel file 770 generato."
                    });

                // Only tributes 1019, 1020 and 1040 become ST lines; all other codes are left out.
                List<CTributiF24> f24Pertinenti = pDatiScraping
                    .Where(x => x.tributo == "1019" || x.tributo == "1020" || x.tributo == "1040")
                    .ToList();

                // The first row for each rateazione goes to rateazioniOrdinate, and later rows
                // with the same value go to rateazioniDuplicate in input order. After the year
                // filter the rows share one anno, so rateazione acts as the month. Unparsable
                // values all map to int.MaxValue, so only the first of them counts as new.
                var rateazioniOrdinate = new List<CTributiF24>();
                var rateazioniDuplicate = new List<CTributiF24>();
                var rateazioniViste = new HashSet<int>();

                foreach (var versamento in f24Pertinenti)
                {
                    int rateazione = int.TryParse(versamento.rateazione, out var parsedRateazione) ? parsedRateazione : int.MaxValue;
                    if (rateazioniViste.Add(rateazione))
                    {
                        rateazioniOrdinate.Add(versamento);
                    }
                    else
                    {
                        rateazioniDuplicate.Add(versamento);
                    }
                }

                // Ordered first rows come before the duplicates: rateazioni 12, 05, 09, 09 give
                // 05, 09, 12 and then the second 09. Unparsable values sort last.
                rateazioniOrdinate = rateazioniOrdinate.OrderBy(x => int.TryParse(x.rateazione, out var parsedRateazione) ? parsedRateazione : int.MaxValue).ToList();

                var listaF24Ordinata = rateazioniOrdinate.Concat(rateazioniDuplicate);

                foreach (var versamento in listaF24Ordinata)
                {
                    // An unparsed month or year becomes 0 and an unparsed date becomes
                    // DateOnly.MinValue; any of these turns ravvedimento off instead of failing.
                    // DateOnly.TryParse follows the current culture's date order.
                    int mese = int.TryParse(versamento.rateazione, out var parsedRateazione) ? parsedRateazione : 0;
                    int annoVersamento = int.TryParse(versamento.anno, out var parsedAnno) ? parsedAnno : 0;
                    DateOnly dataVersamento = DateOnly.TryParse(versamento.data, out var parsedData) ? parsedData : DateOnly.MinValue;
                    // A payment counts as ravvedimento only when it is strictly after the ordinary
                    // deadline: for competence 7/2025, a payment on 20 Aug is on time and one on
                    // 21 Aug is late.
                    bool ravvedimento = mese > 0 && annoVersamento > 0 && dataVersamento != DateOnly.MinValue && dataVersamento > CalcolaScadenzaOrdinariaVersamento(mese, annoVersamento);
                    // Both RitenuteOperate and ImportoVersato come from debito. decimal.TryParse
                    // follows the current culture, so a comma decimal such as 6,40 needs a
                    // comma-decimal culture. Interest is always 0.
                    sostitutoImposta.RitenuteOperate.Add(new Fiscali.Anno2026.Modello770.SorgenteDati.C770_DatoST()
                    {
                        MeseRiferimento = mese,
                        RitenuteOperate = decimal.TryParse(versamento.debito, out var ritenute) ? ritenute : 0,
                        ImportoVersato = decimal.TryParse(versamento.debito, out var versato) ? versato : 0,
                        Interessi = 0,
                        Ravvedimento = ravvedimento,
                        Note = "",
                        CodiceTributo = versamento.tributo,
                        DataVersamento = dataVersamento
                    });

                }


                // The agent is added once all its lines are built, and the source data is returned
                // as CBase for Crea770DaDatiScraping to import.
                sorgenteDati.AggiungiSostitutoImposta(sostitutoImposta);

                esito.datoAggiuntivo = sorgenteDati;
                return esito;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
                return esito;
            }
        }

        /// <summary>
        /// Validates the inputs, converts the rows for the first condominium only through the
        /// year's converter, and imports the result into pTracciato. The import outcome is attached
        /// as a sub-outcome.
        /// </summary>
        private CEsitoOperazione<CBase> Crea770DaDatiScraping(int pAnno, CTracciatoADE pTracciato, List<CTributiF24> pDatiScraping, List<CSoggettoFiscale> pCondomini)
        {
            var esito = new CEsitoOperazione<CBase>(EsitoOperazioneEnum.OK, "Creazione 770 da dati scraping");
            var condominio = pCondomini.FirstOrDefault();
            if (condominio == null)
            {
                esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, "Condominio non specificato.");
                return esito;
            }

            try
            {
                if (condominio == null)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, "Condominio non specificato.");
                    return esito;
                }

                if (pDatiScraping == null || pDatiScraping.Count == 0)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, "Nessun dato F24 disponibile per la generazione del file 770.");
                    return esito;
                }

                if (pTracciato == null)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, "Tracciato ADE non specificato.");
                    return esito;
                }

                if (!GetAnniFiscaliSupportati().Contains(pAnno))
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, $"Anno {pAnno} non supportato.");
                    return esito;
                }

                CBase tracciato = null;

                // Only 2026 has a converter; any other supported year would leave tracciato null.
                if (pAnno == 2026)
                {
                    var esitoConvertCasella = ConvertiDatiScrapingIn770_2026(condominio, pDatiScraping);
                    if(esitoConvertCasella.IsErrore)
                    {
                        esito.AggiungiSottoEsito(esitoConvertCasella);
                        return esito;
                    }

                    tracciato = esitoConvertCasella.datoAggiuntivo;
                }



                if (tracciato == null)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERR_GENERICO, $"Errore nella conversione dei dati scraping in 770 per l'anno {pAnno}.");
                    return esito;

                }


                // Importa fills pTracciato, which OperazioneAsync later writes with SalvaFile.
                var esitoImport = CEstensioniEsito.FromCEsitoBase(pTracciato.Importa(tracciato), true);
                esito.AggiungiSottoEsito(esitoImport);

            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }


        /// <summary>
        /// Runs the base handling and then shows the outcome list dialog. As an async void method,
        /// its caller does not wait for the dialog.
        /// </summary>
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, true, true, false);

            }
        }



        /// <summary>
        /// Sets the defaults: one profile and one condominium per launch, Xls output, asynchronous
        /// mode, reuse of the last parameters, and browser visibility from the settings.
        /// OperazioneAsync relies on the CParametriLancioOperazioneDatiF24 type set here.
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            CParametriLancioOperazioneDatiF24 el = new CParametriLancioOperazioneDatiF24();
            el.ProduceFiles = true;

            el.AbilitaProfiliMultipli = false;
            el.AbilitaCondominiMultipli = false;
            el.UtilizzaUltimiParametriLancio = true;
            el.FormatoRisultato = FormatoFile.Xls;
            el.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;

            el.MostraBrowser = settings.mostra_browser;

            this.ParametriLancio = el;


        }

        /// <summary>
        /// Opens the demo page and returns false, so the operation does not run in demo mode.
        /// </summary>
        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);

            CComuniStatiche.ApriUrlVideoDemo("https://www.prodotto.example/blog/", formRef, this, TipoOperazione, pProfilo);

            // si interrompe la manovra successiva, in quanto si vuole mostrare la demo a pagamento
            return false;
        }


        /// <summary>
        /// Supplies rows used when the switch in OperazioneAsync is non-zero. They have the same
        /// shape as downloaded rows: amounts with comma decimals and dates as day/month/year text.
        /// </summary>
        private List<CTributiF24> GetDatiTest()
        {
            return JsonConvert.DeserializeObject<List<CTributiF24>>(@"[{""selezione"":""1"",""data"":""15/1/2025"",""tributo"":""1019"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRPEF DEL PERCIP."",""rateazione"":""12"",""anno"":""2024"",""debito"":""6,40"",""credito"":""0""},
{""selezione"":""2"",""data"":""15/1/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""12"",""anno"":""2024"",""debito"":""2,97"",""credito"":""0""},
{""selezione"":""3"",""data"":""16/6/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""05"",""anno"":""2025"",""debito"":""41,88"",""credito"":""0""},
{""selezione"":""4"",""data"":""18/8/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""06"",""anno"":""2025"",""debito"":""58,49"",""credito"":""0""},
{""selezione"":""5"",""data"":""18/8/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""07"",""anno"":""2025"",""debito"":""10,78"",""credito"":""0""},
{""selezione"":""6"",""data"":""18/8/2025"",""tributo"":""8948"",""descrtributo"":""SANZIONE PER RAVVEDIMENTO SU RITENUTE ERARIALI - REDDITI DI LAVORO AUTONOMO"",""rateazione"":""06"",""anno"":""2025"",""debito"":""1,08"",""credito"":""0""},
{""selezione"":""7"",""data"":""16/9/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""08"",""anno"":""2025"",""debito"":""11,02"",""credito"":""0""},
{""selezione"":""8"",""data"":""17/11/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""10"",""anno"":""2025"",""debito"":""24,56"",""credito"":""0""},
{""selezione"":""9"",""data"":""17/11/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""09"",""anno"":""2025"",""debito"":""0,13"",""credito"":""0""},
{""selezione"":""10"",""data"":""16/12/2025"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""11"",""anno"":""2025"",""debito"":""0,85"",""credito"":""0""},
{""selezione"":""11"",""data"":""16/1/2026"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""09"",""anno"":""2025"",""debito"":""25,48"",""credito"":""0""},
{""selezione"":""12"",""data"":""16/2/2026"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""01"",""anno"":""2026"",""debito"":""23,08"",""credito"":""0""},
{""selezione"":""13"",""data"":""16/3/2026"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""02"",""anno"":""2026"",""debito"":""15,20"",""credito"":""0""},
{""selezione"":""14"",""data"":""16/4/2026"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""09"",""anno"":""2025"",""debito"":""102,05"",""credito"":""0""},
{""selezione"":""15"",""data"":""16/6/2026"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""05"",""anno"":""2026"",""debito"":""21,13"",""credito"":""0""},
{""selezione"":""16"",""data"":""16/6/2026"",""tributo"":""1020"",""descrtributo"":""RITENUTE 4% OPERATE DA CONDOMINIO-SOSTITUTO D'IMPOSTA- ACCONTO IRES DEL PERCIP."",""rateazione"":""03"",""anno"":""2026"",""debito"":""2,09"",""credito"":""0""}]");
        }
    }
}
