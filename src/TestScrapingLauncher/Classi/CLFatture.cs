/*
 * Downloads electronic invoices for the fiscal subjects of a profile and shows the outcome. Before
 * a run it collects extra parameters through a form and checks the demo-licence date window and
 * the PEC setup. The async path first runs the SDI channel through the communications manager:
 * list call, zip download, then unzip. Each extracted file is copied to the destination folder and
 * added to the shared on-screen list kept in DatiAggiuntivi. The keys built from that list go to
 * CGestoreFatture for the AgenziaEntrate channel, and InterpretaRisultatoGenerale reads the same
 * list to pick which window to show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelreRenDLL.Classi.Dati;
using CommandLine;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using Newtonsoft.Json.Linq;
using Telerik.WinControls;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Specialises CLancioOperazioneBase through overrides; parametriLancioAggiuntivi, formRef,
    /// progress, soloVerifica and cancellationTokenSource are read here but never assigned, so they
    /// come from the base class.
    /// </summary>
    public class CLFatture : CLancioOperazioneBase
    {

        /// <summary>
        /// The reachability text comes straight from CUtility.VerificaSeCartellaRaggiungibile, with
        /// the false flag passed unchanged.
        /// </summary>
        protected override string GetErroriVerificaCartelle(string folderName)
        {
            return CUtility.VerificaSeCartellaRaggiungibile(folderName, false);
        }

        /// <summary>
        /// True for TuttiICanali and for CanaleSDI. With TuttiICanali both this and ScaricaDaAdE
        /// are true, so OperazioneAsync runs both channels in turn.
        /// </summary>
        private bool ScaricaDaSDI
        {
            get
            {
                return (parametriLancioAggiuntivi.CanaleScaricoFatture == CanaleScaricoFattureEnum.TuttiICanali) ||
                    (parametriLancioAggiuntivi.CanaleScaricoFatture == CanaleScaricoFattureEnum.CanaleSDI);
            }
        }
        /// <summary>
        /// True for TuttiICanali and for AgenziaEntrate. When it is false, OperazioneAsync skips
        /// CGestoreFatture entirely.
        /// </summary>
        private bool ScaricaDaAdE
        {
            get
            {
                return (parametriLancioAggiuntivi.CanaleScaricoFatture == CanaleScaricoFattureEnum.TuttiICanali) ||
                    (parametriLancioAggiuntivi.CanaleScaricoFatture == CanaleScaricoFattureEnum.AgenziaEntrate);
            }
        }

        /// <summary>
        /// Null when invoice archiving is off in the session settings. Otherwise each read builds a
        /// new CLiteDB, so the per-file loop in DownloadEUnzipFattureDaSDI creates one instance per
        /// invoice.
        /// </summary>
        IFatturaStorage FatturaStorage
        {
            get
            {
                if (!AppCaronte.Session.settings.AttivaArchiviazioneFatture)
                    return null;
                return new CLiteDB();
            }
        }

        /// <summary>
        /// The getter stores an empty list in DatiAggiuntivi on first use and casts it, so
        /// DatiAggiuntivi must hold a List&lt;CDatiFattura&gt; or the cast throws. The setter
        /// leaves whatever value is passed, null included; the next get then replaces null with a
        /// new empty list.
        /// </summary>
        private List<CDatiFattura> ElencoFattureAVideo
        {
            get => (List<CDatiFattura>)(DatiAggiuntivi = DatiAggiuntivi ?? new List<CDatiFattura>());
            set
            {
                DatiAggiuntivi = DatiAggiuntivi ?? new List<CDatiFattura>();
                DatiAggiuntivi = value;
            }
        }

        /// <summary>
        /// With only the SDI channel chosen, the work runs through licence-based API calls, so
        /// AgenziaEntrate credentials are no longer requested.
        /// </summary>
        protected override void PreElaboraCredenziali(CConfigurazioneProfiloCaronte profilo)
        {
            if (parametriLancioAggiuntivi.CanaleScaricoFatture == CanaleScaricoFattureEnum.CanaleSDI)
                ParametriLancio.RichiedeCredenzialiAde = false;
        }

        /// <summary>
        /// In verify-only mode no form opens, and the result is a bare response whose start and end
        /// dates are both the current time. Otherwise the form is prefilled either from the last
        /// saved run or from fixed defaults.
        /// </summary>
        protected async override Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            CRispostaParametriLancio result = null;
            if (!soloVerifica)
            {
                using (UcParametriLancioFatture frmParLclFatture = new UcParametriLancioFatture(formRef, TipoOperazione, formRef))
                {
                    CParametriLancio ultimiParametriLclFatture = new CParametriLancio();
                    // A saved run restores every stored value and makes every option visible,
                    // including the profile-folder option.
                    if (ultimiParametriLancio != null)
                    {
                        ultimiParametriLclFatture = new CParametriLancio()
                        {
                            pVisibilitaCartella = true,
                            pVisibilitaAdesioneAutomatica = true,
                            pVisibilitaEscludiSdiDalrinix = true,
                            pVisibilitaSeparaCartelleSoggetti = true,
                            pVisibilitaVerificaDurc = true,
                            pVisibilitaSuddividiSDI = true,
                            pVisibilitaSalvaPDF = true,
                            pVisibilitaFattureEmesse = true,
                            pvisibilitaConvertiP7m = true,
                            pVisibilitaUsaCartellaProfilo = true,
                            pVisibilitaNonScaricareSeGiaInStorage = true,
                            pDallaData = ultimiParametriLancio.dataDa,
                            pAllaData = ultimiParametriLancio.dataA,
                            pValoreCartella = ultimiParametriLancio.Cartella,
                            pValoreAdesioneAutomatica = ultimiParametriLancio.AdesioneAutomatica,
                            pValoreEscludiSdiDalrinix = ultimiParametriLancio.EscludiSDIDalrinix,
                            pValoreSeparaCartelleSoggetti = ultimiParametriLancio.CreaCartellaPerSoggetto,
                            pValoreVerificaDurc = ultimiParametriLancio.VerificaDurc,
                            pValoreSuddividiSDI = ultimiParametriLancio.SuddividiPerSDI,
                            pValoreSalvaPDF = ultimiParametriLancio.SalvaPDF,
                            pValoreFattureEmesse = ultimiParametriLancio.FattureEmesse,
                            pValoreConvertiP7m = ultimiParametriLancio.Convertip7mInXml,
                            pCanaleScaricoFatture = ultimiParametriLancio.CanaleScaricoFatture,
                            pValoreUsaCartellaProfilo = ultimiParametriLancio.UsaCartellaProfilo
                        };
                    }
                    else
                    {
                        // First-run defaults: p7m conversion is on and the channel is
                        // AgenziaEntrate. The profile-folder option is not made visible and no
                        // dates are preset.
                        ultimiParametriLclFatture = new CParametriLancio()
                        {
                            pVisibilitaCartella = true,
                            pVisibilitaAdesioneAutomatica = true,
                            pVisibilitaEscludiSdiDalrinix = true,
                            pVisibilitaSeparaCartelleSoggetti = true,
                            pVisibilitaVerificaDurc = true,
                            pVisibilitaSuddividiSDI = true,
                            pVisibilitaSalvaPDF = true,
                            pVisibilitaFattureEmesse = true,
                            pvisibilitaConvertiP7m = true,
                            pValoreConvertiP7m = true,
                            pCanaleScaricoFatture = CanaleScaricoFattureEnum.AgenziaEntrate,
                            pVisibilitaNonScaricareSeGiaInStorage = true
                        };
                    }
                    // Whatever the form returns becomes the method result; the using block
                    // disposes the form once it has closed.
                    result = await frmParLclFatture.MostraForm(TipoOperazione, ultimiParametriLclFatture);
                }
            }
            else
            {
                result = new CRispostaParametriLancio();
                result.dallaData = DateTime.Now;
                result.allaData = DateTime.Now;
            }

            return result;
        }

        /// <summary>
        /// The base save runs first, then the current profile names and subject fiscal codes are
        /// stored on the same object before the whole configuration is written.
        /// </summary>
        protected override void SalvataggioUltimiParametriLancio()
        {
            base.SalvataggioUltimiParametriLancio();
            ultimiParametriLancio.listaNomiProfili = this.profiliDaElaborare.Select(x => x.nome).ToList();
            ultimiParametriLancio.listaCfSoggetti = this.listaSoggettiFiscaliDaElaborare.Select(x => x.cf_piva).ToList();
            CComuniStatiche.SalvaConfigurazione();
        }

        /// <summary>
        /// Synchronous path, driven by the browser window. It bumps the running-operation counter,
        /// routes browser progress into the log and the form, and passes empty condominium, prune
        /// and exclusion lists to OttieniFattureXMLSync. Unlike OperazioneAsync, it does not look
        /// at the channel flags.
        /// </summary>
        protected override CEsitoOperazione OperazioneSync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CLancioOperazioneBase.IncrementaNrOperazioneInEsecuzione();
            formRef.InizializzaProgressoElaborazione(this);
            // Assigning the delegate replaces any earlier one on logWriter, so later browser
            // progress is also logged here in light blue and forwarded to the form.
            formRef.FinestraBrowser.logWriter.delegatoPercentualeAvanzamento = (int pPercentualeAvanzamento, int pElemento, int pTotaleElementi) =>
            {
                Logga($"......................Percentuale avanzamento {pPercentualeAvanzamento}", System.Drawing.Color.LightSkyBlue);
                formRef.NotificaProgressoElaborazione(pPercentualeAvanzamento, pElemento, pTotaleElementi);
            };

            bool DownloadEPruno =  true;

            List<string> lstCFCondomini = new List<string>();
            List<string> lstNomiCartelleDaPrunare = new List<string>();
            List<string> listaFattureDaEscludere = new List<string>();
            CEsitoOperazione result = formRef.FinestraBrowser.OttieniFattureXMLSync(
                pCredenzialiCorrenti.pUserName,
                pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin,
                parametriLancioAggiuntivi.dallaData,
                parametriLancioAggiuntivi.allaData,
                pCredenzialiCorrenti.listaCFPivaSoggettiFiscali,
                lstCFCondomini,
                listaFattureDaEscludere,
                cancellationTokenSource,
                pProfilo.codice_licenza,
                pProfilo.password_licenza,
                false,
                settings.timeout,
                lstNomiCartelleDaPrunare,
                settings.mostra_browser,
                true,
                pProfilo.escludi_sdi_dalrinix,
                false,
                parametriLancioAggiuntivi.CreaCartellaPerSoggetto,
                pCredenzialiCorrenti.tipoLogin,
                parametriLancioAggiuntivi.Cartella,
                true,
                DownloadEPruno
                );


            return result;
        }

        /// <summary>
        /// Gets the SDI invoice list for one fiscal code, with three outcomes. A failed call is
        /// attached as a sub-outcome. A parsed header that is not OK becomes ErroreNelMerito with
        /// the parser's Errore text. Success places the parsed list in datoAggiuntivo. Any
        /// exception, including parse errors from ParseFatture, is turned into the outcome by
        /// AssegnaEsitoDaEccezione.
        /// </summary>
        private async Task<CEsitoOperazione<CRispostaApiGetFatture>> ScaricaElencoFattureDaSDI(CConfigurazioneProfiloCaronte pProfilo, string pCFCondominio)
        {
            CEsitoOperazione<CRispostaApiGetFatture> esito = new CEsitoOperazione<CRispostaApiGetFatture>(EsitoOperazioneEnum.OperazioneEseguitaCorrettamente, "Scarica Elenco fatture da SDI");
            try
            {

                List<string> lstCFCondomini = new List<string>();
                lstCFCondomini.Add(pCFCondominio);
                NotificaProgresso(this.progress, 0, 0, 0, "Richiedi fatture SDI per soggetto " + pCFCondominio);
                // The request covers only this one fiscal code, with the date range chosen in the
                // launch parameters.
                var callApi = await AppCaronte.Session.GestoreComunicazioni.GetElencoFatture(pProfilo.codice_licenza, pProfilo.password_licenza, parametriLancioAggiuntivi.dallaData, parametriLancioAggiuntivi.allaData, lstCFCondomini, new List<string>());
                if (!callApi.IsOk)
                {
                    esito.AggiungiSottoEsito(callApi);
                    return esito;
                }
                // The API returns plain pipe-delimited text in datoAggiuntivo; ParseFatture turns
                // it into records and sets OK from the header line.
                CRispostaApiGetFatture datiElencoFatture = CRispostaApiGetFatture.ParseFatture(callApi.datoAggiuntivo);
                if (!datiElencoFatture.OK)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ErroreNelMerito, TipoErroreEnum.None, datiElencoFatture.Errore);
                    return esito;
                }
                esito.datoAggiuntivo = datiElencoFatture;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "Errore durante il download dell'elenco delle fatture da SDI");
            }
            return esito;
        }

        /// <summary>
        /// Downloads the listed invoices as a single zip and unpacks it into a timestamped temp
        /// folder. Each extracted file is copied to its destination and matched to its listing
        /// entry, then registered through AggiungiFatturaAdElencoScaricate. A failure in download,
        /// folder cleanup or unzip returns at once. Problems with a single file are only recorded
        /// as sub-outcomes, and the loop carries on.
        /// </summary>
        private async Task<CEsitoOperazione> DownloadEUnzipFattureDaSDI(CRispostaApiGetFatture pFatture, CConfigurazioneProfiloCaronte pProfilo, string pCFCondominio)
        {
            CEsitoOperazione esito = new CEsitoOperazione();

            try
            {
                // The zip name joins the fiscal code with a timestamp in yyyyMMdd_HHmmss form, so
                // two downloads for the same subject within one second would share a name.
                string nomeFileZip = Path.Combine(Path.GetTempPath(), $"Fatture_{pCFCondominio}_{DateTime.Now:yyyyMMdd_HHmmss}.zip");
                NotificaProgresso(this.progress, 0, 0, 0, "Download fatture SDI per soggetto " + pCFCondominio);
                // The ids sent are the IdFatturaWeb values of every listed invoice, turned into
                // strings; the zip is written to the path built above.
                var callApi = await AppCaronte.Session.GestoreComunicazioni.DownloadFatture(pProfilo.codice_licenza, pProfilo.password_licenza, pFatture.GetFattureIds(), true, nomeFileZip);
                if (!callApi.IsOk)
                {
                    esito.AggiungiSottoEsito(callApi);
                    return esito;
                }

                // Cartella temporanea per l'unzip    
                string cartellaTemp = Path.Combine(Path.GetTempPath(), "FattureSDI_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture));
                // A folder with the same timestamped name is cleared first, so files left from an
                // earlier run in the same second cannot mix in; a failed clear stops the method.
                NotificaProgresso(this.progress, 0, 0, 0, "Elimina cartella temporanea '" + cartellaTemp + "'");
                var resp = CUtility.EliminaCartellaETuttoIlContenuto(cartellaTemp, false);
                if (!resp.IsOk)
                {
                    esito.AggiungiSottoEsito(resp);
                    return esito;
                }
                Directory.CreateDirectory(cartellaTemp);
                NotificaProgresso(this.progress, 0, 0, 0, "Decompressione file .zip");
                // Esegui la decompressione in un thread separato
                var unzipResp = await Task.Run(() => CUtility.DecomprimiZipInCartella(nomeFileZip, cartellaTemp));
                if (!unzipResp.IsOk)
                {
                    esito.AggiungiSottoEsito(unzipResp);
                    return esito;
                }

                // Under EsecuzioneDaVisualStudio the zip and, further down, the temp folder are
                // kept; otherwise both are deleted.
                if (!CIstanzaScraping.EsecuzioneDaVisualStudio)
                {
                    // Elimina il file ZIP 
                    CUtility.EliminaFile(nomeFileZip);
                }

                // Preleva gli XML estratti                
                var files = Directory.GetFiles(cartellaTemp)
                            .Where(f =>
                                !string.Equals(Path.GetFileName(f), "result.txt", StringComparison.OrdinalIgnoreCase) &&
                                !string.Equals(Path.GetFileName(f), "fatturaordinaria_v1.3.xsl", StringComparison.OrdinalIgnoreCase))
                            .ToList();

                // The list excludes the result.txt file and the bundled XSL stylesheet, compared
                // case-insensitively. An empty list skips the loop, so the percentage below never
                // divides by zero.
                int quanteFatture = files.Count();
                int contatoreFatture = 0;
                foreach (var fileFatturaEstratta in files)
                {
                    contatoreFatture++;
                    // Integer percentage: for the 3rd of 8 files, 300 / 8 gives 37.
                    NotificaProgresso(this.progress, contatoreFatture, quanteFatture, (contatoreFatture * 100) / quanteFatture, "Elaborazione file fattura " + fileFatturaEstratta);

                    // Il nome completo del file è "IdFlussoWeb_NomeFile"
                    string vNomeFileFattura = Path.GetFileName(fileFatturaEstratta);
                    string nomeFileDestinazione;
                    // getNomeFileFattura may create the destination folder; the extracted name
                    // keeps its IdFlussoWeb prefix in the destination.
                    nomeFileDestinazione = getNomeFileFattura(pCFCondominio, vNomeFileFattura, pProfilo);

                    // Overwrite is on, so a file of the same name already in the destination is
                    // replaced.
                    System.IO.File.Copy(fileFatturaEstratta, nomeFileDestinazione, true);
                    //Ricerco il file nella preview per prendere le stesse informazioni da essa
                    CEsitoOperazione<CApiFatturaDettaglio> resPreview = pFatture.OttieniDettaglioDaFile(vNomeFileFattura);
                    // With no matching listing entry, the file stays copied to the destination but
                    // is not added to the on-screen list.
                    if (!resPreview.IsOk)
                    {
                        esito.AggiungiSottoEsito(resPreview);
                    }
                    else
                    {
                        var fPreview = resPreview.datoAggiuntivo;
                        // The supplier id uses the VAT number and falls back to the fiscal code
                        // when the VAT number is empty. PercorsoFileXmlScaricato takes the
                        // listing's NomeFile without the IdFlussoWeb prefix, and EmessaRicevuta is
                        // always "E".
                        var datiFattura = new CDatiFattura()
                        {
                            IdProfilo = pProfilo.codice_licenza,
                            IdSoggettoFiscale = pCFCondominio,
                            NumeroFattura = fPreview.Numero,
                            DataEmissione = fPreview.Data,
                            IdCedentePrestatore = string.IsNullOrEmpty(fPreview.PIVA_Prestatore) ? fPreview.CF_Prestatore : fPreview.PIVA_Prestatore,
                            IdCessionarioCommittente = pCFCondominio,
                            PercorsoFileXmlScaricato = fPreview.NomeFile,
                            DataRicezione = fPreview.DataFlusso,
                            InConservazioneSuServer = true,
                            EmessaRicevuta = "E"
                        };
                        // The shared on-screen list and a fresh storage instance are passed along,
                        // with the PDF and p7m options from the launch parameters.
                        var daElaborareSuVideo = await CUtilityFattureXML.AggiungiFatturaAdElencoScaricate(nomeFileDestinazione, pCFCondominio, parametriLancioAggiuntivi.SalvaPDF, parametriLancioAggiuntivi.Convertip7mInXml, datiFattura, this.ElencoFattureAVideo, this.FatturaStorage);
                        if (!daElaborareSuVideo.IsOk)
                        {
                            esito.AggiungiSottoEsito(daElaborareSuVideo);
                        }
                    }
                }
                // 🔥 Pulizia cartella temporanea se non in debug
                if (!CIstanzaScraping.EsecuzioneDaVisualStudio)
                {
                    CUtility.EliminaCartellaETuttoIlContenuto(cartellaTemp, false);
                }
                // Reached only when download, cleanup and unzip all succeeded; per-file problems
                // survive only as sub-outcomes added in the loop.
                esito.esito = EsitoOperazioneEnum.OperazioneEseguitaCorrettamente;
                esito.descrizione = "Completato";

            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "Errore durante il download dell'elenco delle fatture da SDI");
            }
            return esito;
        }

        /// <summary>
        /// With no progress sink the call does nothing, so every progress report in this class is
        /// optional.
        /// </summary>
        private void NotificaProgresso(IProgress<CProgressoElaborazione> progress, int numeroElemento, int totaleElementi, int percentualeAvanzamento, string messaggioPersonalizzato)
        {
            if (progress != null)
            {
                progress.Report(new CProgressoElaborazione()
                {
                    NumeroElemento = numeroElemento,
                    TotaleElementi = totaleElementi,
                    PercentualeAvanzamento = percentualeAvanzamento,
                    MessaggioPersonalizzato = messaggioPersonalizzato
                });
            }
        }

        /// <summary>
        /// Builds the destination as the profile folder, with an optional profile subfolder from
        /// UsaSottoCartellaProfilo. It adds a fiscal-code subfolder when the browser options ask
        /// for separate folders per condominium, then creates the folder. ParametriLancio must be a
        /// CParametriLancioOperazioneScaricoFatture, as IstanziaParametriDefault sets it, or the
        /// cast gives null and the next line throws.
        /// </summary>
        private string getNomeFileFattura(string pCFCondominio, string nomeFileFattura, CConfigurazioneProfiloCaronte pProfilo)
        {
            CParametriLancioOperazioneScaricoFatture parametriLancio = this.ParametriLancio as CParametriLancioOperazioneScaricoFatture;
            string cartella = OttieniPercorsoCartella(pProfilo, parametriLancio.UsaSottoCartellaProfilo);
            if (formRef.FinestraBrowser.GestoreBrowser.Opzioni.SeparaInCartellePerCondominio) cartella = Path.Combine(cartella, pCFCondominio);
            if (!Directory.Exists(cartella)) Directory.CreateDirectory(cartella);
            nomeFileFattura = Path.Combine(cartella, nomeFileFattura);
            return nomeFileFattura;
        }

        /// <summary>
        /// Runs the SDI channel for each fiscal code of the credentials in order, collecting
        /// exclusion keys for the AgenziaEntrate pass. The first failing list or download returns
        /// at once, leaving later subjects undone. That early return also skips the final 100%
        /// report, which only the success and exception paths reach.
        /// </summary>
        private async Task<CEsitoOperazione<List<string>>> GestioneDownloadFattureDaSDI(CConfigurazioneProfiloCaronte pProfilo, CCredenzialiCorrenti pCredenzialiCorrenti)
        {
            CEsitoOperazione<List<string>> esito = new CEsitoOperazione<List<string>>(EsitoOperazioneEnum.OperazioneEseguitaCorrettamente, "Download fatture da SDI");
            try
            {
                //Fatture da escludere
                List<string> listaFattureDaEscludere = new List<string>();
                // Without the SDI channel this returns success with datoAggiuntivo left null;
                // OperazioneAsync then keeps its empty exclusion list.
                if (!ScaricaDaSDI)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.OperazioneEseguitaCorrettamente, "Scelto di non scaricare da SDI"));
                    esito.esito = EsitoOperazioneEnum.OperazioneEseguitaCorrettamente;
                    return esito;
                }
                //Cerca il numero degli scaricamenti
                int totaleCondomini = pCredenzialiCorrenti.listaCFPivaSoggettiFiscali.Count;
                int condominioCorrente = 0;
                foreach (var CFCondominio in pCredenzialiCorrenti.listaCFPivaSoggettiFiscali)
                {
                    condominioCorrente++;
                    // Percentage by subject: the 2nd of 5 gives 200 / 5 = 40. An empty subject
                    // list skips the loop, so there is no division.
                    NotificaProgresso(this.progress, condominioCorrente, totaleCondomini, (condominioCorrente * 100) / totaleCondomini, $"Elaborazione soggetto fiscale {CFCondominio} ({condominioCorrente} di {totaleCondomini})");
                    CEsitoOperazione<CRispostaApiGetFatture> esitoFattureDaSdi = await ScaricaElencoFattureDaSDI(pProfilo, CFCondominio);
                    if (!esitoFattureDaSdi.IsOk)
                    {
                        esito.AggiungiSottoEsito(esitoFattureDaSdi);
                        return esito;
                    }
                    // An empty listing is only a NessunRisultatoValido sub-outcome, and the loop
                    // moves on to the next subject.
                    if ((esitoFattureDaSdi.datoAggiuntivo == null) || (esitoFattureDaSdi.datoAggiuntivo.listaFatture.Count == 0))
                    {
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.NessunRisultatoValido, "Nessuna fattura trovata da SDI per il condominio " + CFCondominio));
                    }
                    else
                    {
                        var downloadFatture = await DownloadEUnzipFattureDaSDI(esitoFattureDaSdi.datoAggiuntivo, pProfilo, CFCondominio);
                        if (!downloadFatture.IsOk)
                        {
                            esito.AggiungiSottoEsito(downloadFatture);
                            return esito;
                        }
                        // Keys are rebuilt from the whole on-screen list, which grows with every
                        // subject. Duplicates are removed only within one call, so keys from
                        // earlier subjects can be added again.
                        listaFattureDaEscludere.AddRange(esitoFattureDaSdi.datoAggiuntivo.OttieniListaFattureDaEscludere(this.ElencoFattureAVideo));
                    }
                }
                esito.datoAggiuntivo = listaFattureDaEscludere;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, $"Errore durante {CUtility.GetFunzioneChiamante("GestioneDownloadFattureDaSDI")} {ex}");
            }
            NotificaProgresso(this.progress, 0, 0, 100, "Elaborazione completata.");
            return esito;
        }

        /// <summary>
        /// Main async run. It sets up progress, stops if CheckOperazioneInCorso reports
        /// ErroreNelMerito, and may show the browser. It then requires at least one fiscal subject,
        /// runs the SDI channel, and finally, when selected, the AgenziaEntrate channel through
        /// CGestoreFatture.
        /// </summary>
        protected async override Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.OperazioneEseguitaCorrettamente, "Scarico fatture");
            formRef.InizializzaProgressoElaborazione(this);
            var opInCorso = CheckOperazioneInCorso();
            if (opInCorso.esito == EsitoOperazioneEnum.ErroreNelMerito)
                return opInCorso;

            if (ParametriLancio.MostraBrowser) formRef.FinestraBrowser.Show();

            var parametriLancio = this.ParametriLancio as CParametriLancioOperazioneScaricoFatture;
            var gestore = new CGestoreFatture(formRef.FinestraBrowser);
            // The check counts listaSoggettiFiscali; the SDI loop later iterates
            // listaCFPivaSoggettiFiscali instead.
            if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0)
            {
                risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ErroreNelMerito, "Impossibile eseguire se non si fornisce l'elenco dei soggetti fiscali su cui operare."));
                return risultato;
            }
            List<string> listaFattureDaEscludere = new List<string>();
            var esitoDaSdi = await GestioneDownloadFattureDaSDI(pProfilo, pCredenzialiCorrenti);
            // An SDI failure does not block the AgenziaEntrate pass; either way its outcome is
            // attached, and only on success does its exclusion list carry over.
            if (!esitoDaSdi.IsOk)
            {
                risultato.AggiungiSottoEsito(esitoDaSdi);
            }
            else
            {
                risultato.AggiungiSottoEsito(esitoDaSdi);
                //Fatture da escludere
                if (esitoDaSdi.datoAggiuntivo != null) listaFattureDaEscludere = esitoDaSdi.datoAggiuntivo;
            }

            List<string> lstCFCondomini = new List<string>();
            List<string> lstNomiCartelleDaPrunare = new List<string>();
            // escludiSDITMax tells the manager whether the SDI channel ran in this launch.
            gestore.escludiSDITMax = ScaricaDaSDI;
            if (ScaricaDaAdE)
            {
                // risultato is replaced by the manager's result, which is why the SDI outcome is
                // attached again just below. The two "non scaricare" flags are negated, so the
                // manager gets "download even if already in storage" and "download even if already
                // in the folder".
                risultato = await gestore.OttieniFattureXML(
                    pCredenzialiCorrenti.pUserName,
                    pCredenzialiCorrenti.pPassword,
                    pCredenzialiCorrenti.pCodPin,
                    parametriLancioAggiuntivi.dallaData,
                    parametriLancioAggiuntivi.allaData,
                    pCredenzialiCorrenti.listaCFPivaSoggettiFiscali,
                    lstCFCondomini,
                    listaFattureDaEscludere,
                    cancellationTokenSource.Token,
                    pProfilo.codice_licenza,
                    pProfilo.password_licenza,
                    parametriLancio.AbilitaControlloServiziNeiGestori,
                    lstNomiCartelleDaPrunare,
                    parametriLancio.MostraBrowser,
                    soloVerifica,
                    this.progress,
                    pProfilo.tipologiaUtenzaEnum,
                    pCredenzialiCorrenti.listaSoggettiFiscali,
                    parametriLancioAggiuntivi.SuddividiPerSDI,
                    parametriLancioAggiuntivi.VerificaDurc,
                    parametriLancioAggiuntivi.SalvaPDF,
                    parametriLancioAggiuntivi.FattureEmesse,
                    parametriLancioAggiuntivi.Convertip7mInXml,
                    FatturaStorage,
                    !parametriLancioAggiuntivi.NonScaricareSeGiaInStorage,
                    !parametriLancioAggiuntivi.NonScaricareSeGiaInCartella
                    ).ConfigureAwait(false);
                risultato.AggiungiSottoEsito(esitoDaSdi);
                // After ConfigureAwait(false) this may run on a pool thread. The manager's
                // invoices join the same list the SDI pass filled, so the final window shows both
                // channels.
                this.ElencoFattureAVideo.AddRange(gestore.listaFatture);
            }
            return risultato;
        }

        /// <summary>
        /// After the base handling, subject names are appended to the identifiers and the overall
        /// outcome is raised by any error. Any non-success outcome opens the outcome list.
        /// Verify-only mode logs, then shows that list if it is not already shown. Otherwise
        /// downloaded invoices open the invoice grid, and with none the outcome list appears.
        /// </summary>
        protected async override void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            //Pulisci il nome degli enti, se già non presente:
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);
            foreach (CEsitoSoggetto subEsito in contenutoRisposta.listaEsitiSoggetti)
            {
                // The match ignores case through ToLower on both sides, so "abc" matches "ABC".
                // The first name found is appended as "identifier - name"; with no match the
                // identifier is left unchanged.
                var nomeEsteso = this.listaSoggettiFiscaliDaElaborare.Where(c => c.cf_piva.ToLower() == subEsito.identificativoSoggetto.ToLower()).Select(c => c.nome).FirstOrDefault();
                if (!String.IsNullOrEmpty(nomeEsteso))
                {
                    subEsito.identificativoSoggetto = subEsito.identificativoSoggetto + " - " + nomeEsteso;
                }
                // Each sub-outcome at or above ErroreNelMerito overwrites the overall outcome, so
                // the last such one wins, not the most severe.
                if (subEsito.esito >= EsitoOperazioneEnum.ErroreNelMerito)
                    contenutoRisposta.esito = subEsito.esito;
            }

            // Any value above OperazioneEseguitaCorrettamente counts, so the window opened here
            // stops the later branches from showing the outcome list a second time.
            bool esitiGiaMostrati = contenutoRisposta.esito > EsitoOperazioneEnum.OperazioneEseguitaCorrettamente;
            if (esitiGiaMostrati)
            {
                using (var frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
                    await frmMostraEsiti.MostraEsiti(contenutoRisposta, true, false);
            }

            if (soloVerifica)
            {
                Logga("Risultato " + System.Environment.NewLine + System.Environment.NewLine, System.Drawing.Color.Black);
                if (!esitiGiaMostrati)
                {
                    using (var frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
                        await frmMostraEsiti.MostraEsiti(contenutoRisposta, false, false);
                }
            }
            else if ((ElencoFattureAVideo != null) && (ElencoFattureAVideo.Count > 0))
            {
                // The grid receives the combined list from both channels, the DURC option and the
                // profile name.
                using (var frmMostraFatture = new UcListaFatture(formRef, TipoOperazione, formRef))
                {
                    await frmMostraFatture.MostraForm(ElencoFattureAVideo, parametriLancioAggiuntivi.VerificaDurc, profilo.nome);
                }
            } //è stato richiesto di scaricare fatture da SDI, ma non è stata ritornata alcuna riga. va quindi mostrato l'esito del download a schermo.
            else if (!esitiGiaMostrati)
            {
                // Reached when no invoices were collected and nothing was shown yet, so the
                // download outcome still reaches the screen.
                using (var frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
                    await frmMostraEsiti.MostraEsiti(contenutoRisposta, true, false);
            }
        }

        /// <summary>
        /// The base checks run first. A demo profile then limits the range to the three months
        /// before its registration date: a profile registered on day D accepts only ranges within D
        /// minus three months through D. When a DURC check is wanted and the profile has no PEC
        /// account, the user is asked; a negative answer marks the outcome ErroreNelMerito.
        /// </summary>
        public override CEsitoOperazione VerificaPreLancio(CConfigurazioneProfiloCaronte pProfilo)
        {
            var esitoBase = base.VerificaPreLancio(pProfilo);
            if (esitoBase.esito != EsitoOperazioneEnum.OperazioneEseguitaCorrettamente)
                return esitoBase;
            if (pProfilo.demo)
            {
                DateTime inizioDemo = pProfilo.data_inserimento.Date.AddMonths(-3);
                DateTime fineDemo = pProfilo.data_inserimento.Date;
                if (!CUtility.IntervalloDateCompresoInEstremi(parametriLancioAggiuntivi.dallaData.Date, parametriLancioAggiuntivi.allaData.Date, inizioDemo, fineDemo))
                {
                    CUtility.CaronteMessageBox($"Il profilo utente selezionato ha una licenza demo.\n\r\n\r" +
                    $"L'operazione in modalità licenza demo consente di scaricare soltanto i dati degli ultimi " +
                    $"tre mesi antecedenti la data di registrazione dell'utente.\n\r\n\rPeriodo massimo " +
                    $"consentito: {inizioDemo.ToString("dd/MM/yyyy")} {fineDemo.ToString("dd/MM/yyyy")}",
                    $"Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    esitoBase.esito = EsitoOperazioneEnum.ErroreNelMerito;
                    return esitoBase;
                }
            }
            //Controllo PEC se utente vuole i durc
            if (parametriLancioAggiuntivi.VerificaDurc && (pProfilo != null) && !pProfilo.IsAccountPecConfigurato() && !CUtility.CaronteMessageBox($"Si è scelto di effettuare anche la verifica dei Durc, ma il profilo sul quale si sta lavorando non ha configurato un account email per l'invio di PEC; questo sarà necessario nel caso si volesse richiedere uno o più Durc relativi ai fornitori in fattura. Procedere ugualmente?\n\r\n\rProcedendo sarà comunque possibile scaricare le fatture e consultare lo stato dei Durc già a sistema.", "Attenzione", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
                esitoBase.esito = EsitoOperazioneEnum.ErroreNelMerito;
            // The base outcome is returned, changed only by the demo or PEC checks above.
            return esitoBase;
        }

        protected override void ModificaParametriLancio()
        {
            var parametriLancio = new CParametriLancioOperazioneScaricoFatture();
            parametriLancio.UsaSottoCartellaProfilo = false;
        }

        /// <summary>
        /// Async mode, multiple profiles, verification, reuse of the last parameters and browser
        /// visibility from settings. The concrete type is the one that getNomeFileFattura and
        /// OperazioneAsync cast to.
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();
            this.ParametriLancio = new CParametriLancioOperazioneScaricoFatture
            {
                ProduceFiles = true,
                AbilitaProfiliMultipli = true,
                UtilizzaUltimiParametriLancio = true,
                AbilitaOperazioneVerifica = true,
                FormatoRisultato = FormatoFile.NonDefinito,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = this.settings.mostra_browser,
                UsaSottoCartellaProfilo = false,
            };

        }

        /// <summary>
        /// One invoice entry from the SDI listing. The properties follow positions 1 to 11 of a
        /// "02|" line; PercorsoFileXmlDestinazione is not filled by the parser.
        /// </summary>
        public class CApiFatturaDettaglio
        {
            public int IdFatturaWeb { get; set; }
            public string CF_Prestatore { get; set; }
            public string PIVA_Prestatore { get; set; }
            public DateTime Data { get; set; }
            public string Numero { get; set; }
            public string Tipo { get; set; }
            public int IdFlussoWeb { get; set; }
            public string NomeFile { get; set; }
            public int Letta { get; set; }
            public DateTime DataFlusso { get; set; }
            public string CF_Committente { get; set; }
            public string PercorsoFileXmlDestinazione { get; set; }
        }

        /// <summary>
        /// The parsed listing, plus helpers that turn it into download ids, exclusion keys and
        /// per-file lookups.
        /// </summary>
        private class CRispostaApiGetFatture
        {
            public List<CApiFatturaDettaglio> listaFatture { get; set; }

            /// <summary>
            /// Every listed invoice's IdFatturaWeb becomes a string id, in listing order.
            /// </summary>
            public List<string> GetFattureIds()
            {
                return listaFatture.Select(f => f.IdFatturaWeb.ToString()).ToList();
            }

            /// <summary>
            /// Each key joins invoice number, emission date as dd/MM/yyyy with the invariant
            /// culture, and supplier id, with no separator; a missing number or supplier becomes
            /// "N/A". Number 12 and supplier 0123 give "12", then the date, then "0123". Keys
            /// already in the result are skipped, so each appears once per call.
            /// </summary>
            public List<string> OttieniListaFattureDaEscludere(List<CDatiFattura> pElencoFatture)
            {
                var result = new List<string>();
                foreach (CDatiFattura cDatiFattura in pElencoFatture)
                {
                    // Concateno i valori, usando un fallback per quelli mancanti
                    string fatturaUnivoca = (cDatiFattura.NumeroFattura ?? "N/A")
                                           + (cDatiFattura.DataEmissione.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) ?? "N/A")
                                           + (cDatiFattura.IdCedentePrestatore ?? "N/A");
                    if (!result.Contains(fatturaUnivoca))
                    {
                        result.Add(fatturaUnivoca);
                    }
                }
                return result;
            }

            /// <summary>
            /// The lookup key is IdFlussoWeb, an underscore, then NomeFile, compared exactly and
            /// case-sensitively: 42 and "a.xml" match the extracted file "42_a.xml". With no match
            /// the outcome gains an ErroreNelMerito sub-outcome and datoAggiuntivo stays null.
            /// </summary>
            public CEsitoOperazione<CApiFatturaDettaglio> OttieniDettaglioDaFile(string pNomeFile)
            {
                CEsitoOperazione<CApiFatturaDettaglio> esito = new CEsitoOperazione<CApiFatturaDettaglio>(EsitoOperazioneEnum.OperazioneEseguitaCorrettamente, "Ottieni CApiFatturaDettaglio da file");
                try
                {
                    foreach (var ff in listaFatture)
                    {
                        if ($"{ff.IdFlussoWeb}_{ff.NomeFile}" == pNomeFile)
                        {
                            esito.datoAggiuntivo = ff;
                            return esito;
                        }
                    }
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ErroreNelMerito, "Non trovata fattura corrispondente a " + pNomeFile));

                }
                catch (Exception ex)
                {
                    esito.AssegnaEsitoDaEccezione(ex, "Errore durante funzione che ottiene dettaglio della fattura da file " + pNomeFile);
                }
                return esito;
            }

            /// <summary>
            /// Splits on CRLF or LF and reads each line by its prefix. An "01|" header other than
            /// "01|0|OK" sets OK to false. A "02|" line with at least 12 fields becomes a record,
            /// any extra fields are ignored, and shorter lines are dropped. Malformed numbers or
            /// dates throw FormatException out of this method. Empty text gives an empty list with
            /// OK still true.
            /// </summary>
            public static CRispostaApiGetFatture ParseFatture(string pContenutoTestuale)
            {
                // Dividi il contenuto in righe
                string[] righe = pContenutoTestuale.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                CRispostaApiGetFatture result = new CRispostaApiGetFatture();
                result.listaFatture = new List<CApiFatturaDettaglio>();
                foreach (var riga in righe)
                {
                    // Riga di intestazione
                    if (riga.StartsWith("01|"))
                    {
                        if (!riga.StartsWith("01|0|OK"))
                        {
                            result.OK = false;
                            result.Errore = "";
                        }
                        continue;
                    }

                    // Riga dati: ottieni tutti i campi da una certa posizione
                    if (riga.StartsWith("02|"))
                    {
                        var campi = riga.Split('|');

                        // Verifica che siano almeno 12 campi per questa struttura
                        if (campi.Length >= 12)
                        {
                            var fattura = new CApiFatturaDettaglio
                            {
                                IdFatturaWeb = int.Parse(campi[1]),
                                CF_Prestatore = campi[2],
                                PIVA_Prestatore = campi[3],
                                Data = DateTime.ParseExact(campi[4], "dd-MM-yyyy", CultureInfo.InvariantCulture),
                                Numero = campi[5],
                                Tipo = campi[6],
                                IdFlussoWeb = int.Parse(campi[7]),
                                NomeFile = campi[8],
                                Letta = int.Parse(campi[9]),
                                DataFlusso = DateTime.ParseExact(campi[10], "dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                                CF_Committente = campi[11],
                            };
                            result.listaFatture.Add(fattura);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Starts true, so text with no "01|" header still counts as a good listing.
            /// </summary>
            public Boolean OK { get; set; } = true;
            public string Errore { get; set; } = "";
        }

    }

}
