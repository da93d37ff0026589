/*
 * Runs the CU certification download as a launchable operation. Before launch it asks the user for
 * a reference year, an optional full-PDF download and a destination folder, and in demo mode it
 * rejects any year other than the registration year. OperazioneAsync first filters the fiscal
 * subjects through the licence check, dropping those not covered, then asks
 * CGestoreFileCertificazioniAU for the data of the year before the chosen one.
 * InterpretaRisultatoGenerale turns the returned rows into a CSV in the profile folder, or shows
 * the outcome list when there is no usable result. OperazioneSync is a separate path that hands
 * the same request to the browser window, while the defaults select asynchronous mode and CSV
 * output.
 */
namespace TestScrapingLauncher.Classi
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using MelreRenDLL;
    using SolteDex;
    using SolteDex.Classi;
    using Newtonsoft.Json;
    using TestScrapingLauncher.Controlli;
    using static SolteDex.Classi.GestoreServiziAzienda;
    using ILogWriter = SolteDex.Classi.CLogWriter;
    using Label = System.Windows.Forms.Label;
    using DialogResult = System.Windows.Forms.DialogResult;
    using Environment = System.Environment;

    public class CLCertificazioniCU : CLancioOperazioneBase
    {

        #region metodi override

        /// <summary>
        /// Returns the reachability check's message for the folder unchanged, passing false as its
        /// second argument.
        /// </summary>
        protected override string GetErroriVerificaCartelle(string folderName)
        {
                return CUtility.VerificaSeCartellaRaggiungibile(folderName, false);
        }

        /// <summary>
        /// Builds the extra launch parameters by showing the year dialog. The dialog is pre-filled
        /// from the last saved launch when there is one; otherwise it starts at the current year
        /// minus one, with the PDF box unticked and an empty folder.
        /// </summary>
        protected override async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            CRispostaParametriLancio rispostaParametriProfili = new CRispostaParametriLancio();

            if (ultimiParametriLancio != null)
            {
                rispostaParametriProfili.Anno = ultimiParametriLancio.Anno;
                rispostaParametriProfili.DownloadFile = ultimiParametriLancio.DownloadFile;
                rispostaParametriProfili.Cartella = ultimiParametriLancio.Cartella;
            }
            else
            {
                rispostaParametriProfili.Anno = 2021;
            }

            using (UcSceltaAnno frmSceltaDate = new UcSceltaAnno(formRef, TipoOperazione, formRef))
            {
                // Computed once so each dialog field can choose between the saved value and its
                // default; the DownloadFile box starts ticked only when a saved launch exists and
                // had it ticked.
                bool esistonoUltimiParametriLancio = (ultimiParametriLancio != null);
                rispostaParametriProfili = await frmSceltaDate.MostraForm(
                                            pOperazione: TipoOperazione,
                                            pAnnoDa: (esistonoUltimiParametriLancio) ? ultimiParametriLancio.Anno : DateTime.Now.Year - 1,
                                            pAnnoA: null,
                                            pParametri: new UcSceltaAnno.UcSceltaAnnoParams
                                            {
                                                EtichettaAnnoDa = new UcSceltaAnno.CLabelParams("Anno di riferimento CU", true),
                                                DownloadFile = new UcSceltaAnno.CCheckBoxParams("Scarica anche i pdf dell'intera certificazione.", true, esistonoUltimiParametriLancio && ultimiParametriLancio.DownloadFile),
                                                Cartella = new UcSceltaAnno.CCartellaParams("Cartella di destinazione", true, (esistonoUltimiParametriLancio) ? ultimiParametriLancio.Cartella : "")
                                            });
            }
            return rispostaParametriProfili;
        }

        /// <summary>
        /// The base records its part first, then the profile names and the subjects' cf_piva values
        /// are added to ultimiParametriLancio. Only after that is the configuration persisted, so
        /// the saved data includes both lists.
        /// </summary>
        protected override void SalvataggioUltimiParametriLancio()
        {
            base.SalvataggioUltimiParametriLancio();
            ultimiParametriLancio.listaNomiProfili = profiliDaElaborare.Select(x => x.nome).ToList();
            ultimiParametriLancio.listaCfSoggetti = listaSoggettiFiscaliDaElaborare.Select(x => x.cf_piva).ToList();
            CComuniStatiche.SalvaConfigurazione();
        }

        /// <summary>
        /// Marks the outcome as completed with errors and adds, for every subject given, one error
        /// entry keyed by its unique key naming the missing service; an empty list leaves pEsito
        /// unchanged.
        /// </summary>
        private void AggiungiTuttiSottoEsiti(List<CSoggettoFiscale> pSoggettiFiscali, CEsitoOperazione pEsito)
        {
            foreach (var soggettoFiscaleCorrente in pSoggettiFiscali)
            {
                pEsito.esito = EsitoOperazioneEnum.ESEGUITO_CON_ERRORI;
                pEsito.AggiungiEsitoSoggetto(soggettoFiscaleCorrente.getChiaveUnivoca(), EsitoOperazioneEnum.ESEGUITO_CON_ERRORI,
                TipoErroreEnum.ERRORE_GENERICO,
                $"Non si dispone della licenza necessaria: {AppCaronte.Session.getDescrizioneServizio(GestoreServiziAzienda.CodiciServizi.ADECUAZ)}" +
                $" per il soggetto {soggettoFiscaleCorrente.getChiaveUnivoca()}", true);
            }
        }

        /// <summary>
        /// Decides which subjects the profile's licence covers and returns the ones to drop in
        /// datoAggiuntivo, with per-subject error entries. In order: licence management off returns
        /// success with datoAggiuntivo null; a demo profile returns success with an empty list; no
        /// licence manager, or neither service active without IsCafDalrinix, drops every subject;
        /// ADECUAZ alone triggers a per-subject check.
        /// </summary>
        private CEsitoOperazione ControlloPossibilitàLancioSoggettoFiscale(CConfigurazioneProfiloCaronte pProfilo, List<CSoggettoFiscale> pSoggettiFiscali)
        {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.ESEGUITO_CON_SUCCESSO, TipoErroreEnum.ERRORE_GENERICO, this.NomeOperazione);
            if (!AppCaronte.Session.attivaGestioneLicenze)
            {
                return risultato;
            }
            // Set here so the demo path returns an empty list instead of null.
            risultato.datoAggiuntivo = new List<CSoggettoFiscale>();
            List<CSoggettoFiscale> soggettiDaEliminare = new List<CSoggettoFiscale>();
            if (pProfilo.demo)
            {
                //Nel caso di utente demo non eseguo verifiche di sorta
                return risultato;
            }
            string messaggioErrore = $"Non si dispone della licenza necessaria: {AppCaronte.Session.getDescrizioneServizio(GestoreServiziAzienda.CodiciServizi.ADECUAZ)}";
            // Shared error outcome for the two all-subjects failure paths; it is built on each
            // call, so assigning it to risultato does not carry over between calls.
            CEsitoOperazione esitoSinteticoErrore = new CEsitoOperazione
            {
                esito = EsitoOperazioneEnum.ESEGUITO_CON_ERRORI,
                codiceErrore = TipoErroreEnum.ERRORE_GENERICO,
                descrizione = messaggioErrore
            };
            if (pProfilo.gestoreLicenza == null)
            {
                risultato = esitoSinteticoErrore;
                AggiungiTuttiSottoEsiti(pSoggettiFiscali, risultato);
                soggettiDaEliminare.AddRange(pSoggettiFiscali);
                risultato.datoAggiuntivo = soggettiDaEliminare;
                return risultato;
            }
            bool serviziAdeCuAziendaAttivo = false;
            bool serviziAdeCuAziendaAttivoTelematico = false;
            // Service codes are compared after lowercasing both sides, so the match ignores case.
            // A missing service leaves its flag false, and VerificaSeAttivo decides for one that
            // is present.
            CDatiServizio servizioAde = pProfilo.gestoreLicenza.datiLicenza.lstServizi.FirstOrDefault(s => s.codiceServizio.ToLower() == GestoreServiziAzienda.CodiciServizi.ADECUAZ.ToLower());
            if (servizioAde != null)
            {
                serviziAdeCuAziendaAttivo = servizioAde.VerificaSeAttivo();
            }

            CDatiServizio servizioAdePrecett = pProfilo.gestoreLicenza.datiLicenza.lstServizi.FirstOrDefault(s => s.codiceServizio.ToLower() == GestoreServiziAzienda.CodiciServizi.ADECUAZF.ToLower());
            if (servizioAdePrecett != null)
            {
                serviziAdeCuAziendaAttivoTelematico = servizioAdePrecett.VerificaSeAttivo();
            }
            // The launch needs at least one of the two services active or the profile accepted by
            // IsCafDalrinix; otherwise every subject is reported and dropped, the same as when
            // there is no licence manager.
            if (!(serviziAdeCuAziendaAttivo || serviziAdeCuAziendaAttivoTelematico || CIstanzaScraping.IsCafDalrinix(pProfilo)))
            {
                risultato = esitoSinteticoErrore;
                AggiungiTuttiSottoEsiti(pSoggettiFiscali, risultato);
                soggettiDaEliminare.AddRange(pSoggettiFiscali);
                risultato.datoAggiuntivo = soggettiDaEliminare;
                return risultato;
            }

            //verifico se sono stati definiti in precedenza i soggetti fiscali
            if (serviziAdeCuAziendaAttivo && !serviziAdeCuAziendaAttivoTelematico)
            {
                foreach (var soggettoFiscaleCorrente in pSoggettiFiscali)
                {
                    // The licence manager is asked about the identifier chosen by subject type.
                    // Subjects it does not enable get an error entry and go to the drop list; the
                    // others stay in the run.
                    string partitaIvaDaVerifiicare = soggettoFiscaleCorrente.getPivaCFInBaseATipo();
                    CEsitoOperazione esitoVerificaSoggettoFiscale = pProfilo.gestoreLicenza.verificaSeSoggettoFiscaleAbilitato(TipoOperazione, partitaIvaDaVerifiicare);
                    if (esitoVerificaSoggettoFiscale.esito != EsitoOperazioneEnum.ESEGUITO_CON_SUCCESSO)
                    {
                        risultato.esito = EsitoOperazioneEnum.ESEGUITO_CON_ERRORI;
                        risultato.AggiungiEsitoSoggetto(soggettoFiscaleCorrente.getChiaveUnivoca(), EsitoOperazioneEnum.ESEGUITO_CON_ERRORI,
                       TipoErroreEnum.ERRORE_GENERICO,
                       $"Non si dispone della licenza necessaria: {GestoreServiziAzienda.CodiciServizi.ADECUAZ} Strumenti ADE - CU Aziende" +
                       $" per il soggetto {soggettoFiscaleCorrente.getChiaveUnivoca()}", true);
                        soggettiDaEliminare.Add(soggettoFiscaleCorrente);
                    }
                }
            }
            // The overall esito stays success when no subject failed, and in that case
            // OperazioneAsync removes nothing.
            risultato.datoAggiuntivo = soggettiDaEliminare;
            return risultato;
        }

        /// <summary>
        /// Override del metodo per l'esecuzione dell'operazione sincrona
        /// </summary>
        /// <param name="pCredenzialiCorrenti"></param>
        /// <returns></returns>
        protected override CEsitoOperazione OperazioneSync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            // Increments the shared count of running operations, then wires the browser log
            // writer's progress callback to both the log and the form's progress display before
            // starting the browser-window download in CSV format.
            CLancioOperazioneBase.IncrementaNrOperazioneInEsecuzione();
            formRef.InizializzaProgressoElaborazione(this);
            // Each report carries a percentage, the current element and the total; the format
            // string receives element and total, so element 3 of 10 shows as "Elaborati 3 di 10".
            formRef.FinestraBrowser.logWriter.delegatoPercentualeAvanzamento =
            (int pPercentualeAvanzamento, int pElemento, int pTotaleElementi) =>
            {
                Logga($"......................Percentuale avanzamento {pPercentualeAvanzamento}",
                    Color.LightSkyBlue);
                formRef.NotificaProgressoElaborazione(pPercentualeAvanzamento,
                    pElemento,
                    pTotaleElementi,
                    "Elaborati {0} di {1}");
            };
            // Anno - 1: choosing year N requests the data of year N-1; OperazioneAsync applies the
            // same shift.
            return this.formRef.FinestraBrowser.OttieniFileCertificazioniSync(pCredenzialiCorrenti.pUserName,
                pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin,
                pCredenzialiCorrenti.pCodiceSegreto,
                pCredenzialiCorrenti.listaSoggettiFiscali, parametriLancioAggiuntivi.Anno - 1,
                FormatoFile.csv,
                this.cancellationTokenSource,
                pProfilo.codice_licenza,
                pProfilo.password_licenza,
                ParametriLancio.AbilitaControlloServiziNeiGestori,
                pCredenzialiCorrenti.tipoLogin,
                settings.mostra_browser,
                true);
        }

        /// <summary>
        /// Override del metodo per l'esecuzione dell'operazione asincrona
        /// </summary>
        /// <param name="pCredenzialiCorrenti"></param>
        /// <returns></returns>
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione contenutoRisposta = new CEsitoOperazione();

            // Progress is initialised before the running-operation check. A failing check is
            // returned as is, before the browser is shown or any licence work is done.
            formRef.InizializzaProgressoElaborazione(this);
            var esitoCheck = CheckOperazioneInCorso();
            if (esitoCheck.esito == EsitoOperazioneEnum.ESEGUITO_CON_ERRORI)
            {
                return esitoCheck;
            }

            if (ParametriLancio.MostraBrowser)
            {
                formRef.FinestraBrowser.Show();
            }
            // The cast relies on IstanziaParametriDefault having set a
            // CParametriLancioOperazioneCertificazioniAU; pFormatoRisultato and the flags passed
            // below are read from it.
            CParametriLancioOperazioneCertificazioniAU parametri = (this.ParametriLancio as CParametriLancioOperazioneCertificazioniAU);
            var gestoreFileCU = new CGestoreFileCertificazioniAU(formRef.FinestraBrowser);
            var esito = ControlloPossibilitàLancioSoggettoFiscale(pProfilo, pCredenzialiCorrenti.listaSoggettiFiscali);
            // On a licence failure the per-subject entries are copied into the response and the
            // listed subjects are removed from the credentials' own list, so the caller's list
            // changes; on success the list is left alone.
            if (esito.esito != EsitoOperazioneEnum.ESEGUITO_CON_SUCCESSO)
            {
                foreach (CEsitoSoggetto esitoSoggettoCorrente in esito.listaEsitiSoggetti)
                {
                    contenutoRisposta.AggiungiEsitoSoggetto(esitoSoggettoCorrente, false);
                }

                if (esito.datoAggiuntivo != null)
                {
                    List<CSoggettoFiscale> listaSoggettiDaEliminare = (esito.datoAggiuntivo as List<CSoggettoFiscale>);
                    // The drop list was built from the same instances passed in from this list, so
                    // Contains finds each one.
                    pCredenzialiCorrenti.listaSoggettiFiscali.RemoveAll(x => (listaSoggettiDaEliminare.Contains(x)));
                }
            }

            // Reached with an empty list when the licence check dropped every subject or none were
            // given; the operation stops with an error instead of calling the download.
            if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0)
            {
                contenutoRisposta.esito = EsitoOperazioneEnum.ESEGUITO_CON_ERRORI;
                contenutoRisposta.descrizione = $"Impossibile eseguire l'operazione {this.NomeOperazione}";
                return contenutoRisposta;
            }

            // This assignment replaces the response, so the licence entries copied above reach the
            // caller only on the early-exit path. The year is again Anno - 1, and the folder comes
            // from OttieniPercorsoCartella with true, the same call used when writing the CSV.
            contenutoRisposta = await gestoreFileCU.OttieniFile(
                pCredenzialiCorrenti.pUserName, pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin, pCredenzialiCorrenti.pCodiceSegreto, parametriLancioAggiuntivi.Anno-1,
                pCredenzialiCorrenti.listaSoggettiFiscali, parametri.pFormatoRisultato,
                cancellationTokenSource.Token,
                pProfilo.codice_licenza, pProfilo.password_licenza,
                parametri.AbilitaControlloServiziNeiGestori, parametri.MostraBrowser,
                parametriLancioAggiuntivi.DownloadFile,
                OttieniPercorsoCartella(pProfilo,true),
                progress).ConfigureAwait(false);
            return contenutoRisposta;
        }

        /// <summary>
        /// Gestione dei risultati generali 
        /// </summary>
        protected async override void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            // Runs the base handling first, then writes a file only when the outcome is at or
            // below ESEGUITO_CON_SUCCESSO in enum order and carries data. A successful outcome
            // whose data is not a row list produces neither a file nor the outcome list.
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);
            if (contenutoRisposta.esito <= EsitoOperazioneEnum.ESEGUITO_CON_SUCCESSO && contenutoRisposta.datoAggiuntivo != null)
            {
                if (contenutoRisposta.datoAggiuntivo is List<CCertificazioneAU_RigaExcel>)
                {
                    //Imposto il nome del file
                    string percorsoCompletoGenerato = OttieniPercorsoCartella(profilo, true);
                    // The folder is created if missing, so the CSV write below has a directory to
                    // go into.
                    if (!Directory.Exists(percorsoCompletoGenerato))
                    {
                        Directory.CreateDirectory(percorsoCompletoGenerato);
                    }

                    string nomeFile = "certificazioniAU.csv";
                    percorsoCompletoGenerato = Path.Combine(percorsoCompletoGenerato, nomeFile);

                    var listaControlli = contenutoRisposta.datoAggiuntivo as List<CCertificazioneAU_RigaExcel>;
                    var contenutoFile = CCertificazioneAU_RigaExcel.GeneraFileCsv(listaControlli, true);
                    // The path returned by getNextFileName is the one written and reported, so the
                    // JSON copy and the messages use it rather than the fixed name.
                    percorsoCompletoGenerato = CUtility.getNextFileName(percorsoCompletoGenerato);
                    File.WriteAllText(percorsoCompletoGenerato, contenutoFile);
                    // Only when debugging, the same rows are also saved as JSON beside the CSV,
                    // under the same name with the .json extension.
                    if (CIstanzaScraping.IsDebugging)
                    {
                        string datiSerializzati = JsonConvert.SerializeObject(listaControlli);
                        File.WriteAllText(Path.ChangeExtension(percorsoCompletoGenerato, ".json"), datiSerializzati);
                    }
                    // Records that a file was produced; the prompt below opens the destination
                    // folder only when the user answers yes.
                    almenoUnFile = true;
                    if (CUtility.CaronteMessageBox($"L'operazione {NomeOperazione} si è conclusa con la generazione di un file: " +
                            $"{Environment.NewLine}   {Path.GetFileName(percorsoCompletoGenerato)}" +
                            $"{Environment.NewLine}{Environment.NewLine}Vuoi aprire la cartella con il file?",
                            NomeOperazione, System.Windows.Forms.MessageBoxButtons.YesNo,
                            System.Windows.Forms.MessageBoxIcon.Information))
                    {
                         CUtility.ApriCartellaExploraRisorse(OttieniPercorsoCartella(profilo, true));
                    }
                   
                    Logga("File certificazioni AU generato in " + Path.GetFileName(percorsoCompletoGenerato), Color.Green);
            }
            }
            else
            {
                // Reached for any outcome above ESEGUITO_CON_SUCCESSO or without data. The outcome
                // list is shown without the file column, and because the method is async void, the
                // caller does not wait for that dialog.
                Logga("Errore nella generazione file certificazioni", Color.Red);
                using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
                {
                    await frmMostraEsiti.MostraEsiti(contenutoRisposta, mostraColonnaFile: false);
                }
            }
        }


        protected override void IstanziaParametriDefault()
        {
            // Base defaults are set first and then replaced by this subclass instance, which the
            // cast in OperazioneAsync relies on: one profile at a time, files produced, last
            // launch parameters reused, CSV output, asynchronous mode and browser visibility from
            // the settings.
            base.IstanziaParametriDefault();
            CParametriLancioOperazioneCertificazioniAU parametriLancioOperazione = new CParametriLancioOperazioneCertificazioniAU();
            parametriLancioOperazione.ProduceFiles = true;
            parametriLancioOperazione.AbilitaProfiliMultipli = false;
            parametriLancioOperazione.UtilizzaUltimiParametriLancio = true;
            parametriLancioOperazione.pFormatoRisultato = FormatoFile.csv;
            parametriLancioOperazione.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;
            parametriLancioOperazione.MostraBrowser = settings.mostra_browser;
            this.ParametriLancio = parametriLancioOperazione;
        }


        public override CEsitoOperazione VerificaPreLancio(CConfigurazioneProfiloCaronte pProfilo)
        {
            // Any failure from the base check is returned first. For a demo profile one is
            // subtracted on both sides, so the check passes only when the chosen year equals the
            // registration year: registering in year Y allows only Y, which downloads Y-1.
            CEsitoOperazione esito = base.VerificaPreLancio(pProfilo);
            if (esito.esito != EsitoOperazioneEnum.ESEGUITO_CON_SUCCESSO)
            {
                 return esito;
            }
            if (pProfilo.demo && pProfilo.data_inserimento.Date.Year -1 != parametriLancioAggiuntivi.Anno -1)
            {
                CUtility.CaronteMessageBox("L'operazione non può essere eseguita in modalità demo.\n\r\n\r" +
                    "L'operazione in modalità demo consente di scaricare soltanto i dati dell'anno precedente la data di registrazione " +
                    "dell'utente.\n\rData registrazione utente:"+pProfilo.data_inserimento.ToString("dd/MM/yyyy")+"\n\r",
                "Attenzione",
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                esito.esito = EsitoOperazioneEnum.ESEGUITO_CON_ERRORI;
                return esito;
            }
            return esito;
        }

        #endregion metodi override
    }
}
