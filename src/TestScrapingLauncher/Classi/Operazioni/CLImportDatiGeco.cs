/*
 * Imports a single condominium from a file the user picks. OttieniParametriAggiuntivi asks for the
 * path; OperazioneAsync then requires exactly one selected profile, reads the file through
 * CGestoreImportDatiGeco and goes on only if the file holds exactly one condominium.
 * InserisciDatiMancantiEOpzioni shows a form that completes the data and fills the
 * OpzioniImportDatiCLPC field, which the later steps read, so it must run first. When the options
 * ask for it, LeggiAnagraficheDanea turns a spreadsheet into CNominativo records for the import;
 * on success or warning the condominium is added to the profile's list, and
 * InterpretaRisultatoGenerale reports the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using SolteDex;
using System.Windows.Forms;
using System.Threading.Tasks;
using SolteDex.Classi;
using SolteDex.Classi.Dati.ImportDatiDaGC;
using TestScrapingLauncher.Classi.Automapper;
using Telerik.WinControls.UI;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
namespace TestScrapingLauncher.Classi.Operazioni
{
    public class CLImportDatiGeco : CLancioOperazioneBase
    {
        /// <summary>
        /// Starts as null behind null! and is set only by InserisciDatiMancantiEOpzioni;
        /// OperazioneAsync reads it only after that method returned OK, and an OK result means the
        /// assignment has run.
        /// </summary>
        private COpzioniImportDatiCLPC OpzioniImportDatiCLPC { get; set; } = null!;
        /// <summary>
        /// Marks the result as ErroreGenerico with the message and shows the same text in a modal
        /// error box; callers return that result right after.
        /// </summary>
        private void SegnalaErrore(CEsitoOperazione risultato, string msgErr)
        {
            risultato.AssegnaEsito(EsitoOperazioneEnum.ErroreGenerico, TipoErroreEnum.Nessuno, msgErr);
            CUtility.CaronteMessageBox(msgErr, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Inserisce il condominio letto dal clpc nelle anagrafiche di Caronte
        /// </summary>
        /// <param name="pProfilo"></param>
        /// <param name="pListaCondominiDaInserire"></param>
        private CEsitoOperazione InserisciCondominiInAnagrafiche(CConfigurazioneProfiloCaronte pProfilo, List<CCondominio> pListaCondominiDaInserire)
        {
            // Converts each condominium to a CSoggettoFiscale. The first failed conversion returns
            // its esito at once, and soggetti added in earlier iterations stay in pProfilo. Only
            // the in-memory list of pProfilo changes here. With an empty input list the loop never
            // sets esito, so the result is whatever a new CEsitoOperazione holds.
            CEsitoOperazione risultato = new CEsitoOperazione();
            try
            {
                foreach (CCondominio condominio in pListaCondominiDaInserire)
                {
                    CEsitoOperazione<CSoggettoFiscale> esitoConversioneCondominio = condominio.TrasformaInSoggettoFiscale();
                    if (esitoConversioneCondominio.esito != EsitoOperazioneEnum.OK)
                    {
                        risultato.AssegnaEsito(esitoConversioneCondominio.esito, esitoConversioneCondominio.codiceErrore, esitoConversioneCondominio.descrizione);
                        return risultato;
                    }
                    else
                    {
                        CSoggettoFiscale soggetto = esitoConversioneCondominio.datoAggiuntivo!;
                        soggetto.codice_fiscale_rappresentante = pProfilo.cf_piva_fatturazione;
                        // Duplicates are matched on the exact cf_piva string. An existing entry is
                        // left as it is and the new soggetto is dropped, not merged, so importing
                        // the same condominium again changes nothing in the list.
                        CSoggettoFiscale? soggettoInLista = pProfilo.listaCondominiAmministrati.Where(c => c.cf_piva == soggetto.cf_piva).FirstOrDefault();
                        if (soggettoInLista == null)
                        {
                            pProfilo.listaCondominiAmministrati.Add(soggetto);
                        }
                        risultato.esito = EsitoOperazioneEnum.OK;
                    }
                }
            }
            catch (Exception err)
            {
                // An exception stops the loop and becomes the result, and any additions made
                // before it stay in the list.
                risultato.AssegnaEsitoDaEccezione(err);
            }
            return risultato;
        }
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti? pCredenzialiCorrenti, CConfigurazioneProfiloCaronte? pProfilo)
        {
            CEsitoOperazione risultato = new CEsitoOperazione();
            formRef.InizializzaProgressoElaborazione(this);

            //l'importazione lavora su un solo profilo alla volta
            if(this.profiliDaElaborare.Count != 1)
            {
                // Both zero and several profiles fail here; IstanziaParametriDefault also sets
                // AbilitaProfiliMultipli to false.
                SegnalaErrore(risultato, "Selezionare un solo profilo per l'operazione di importazione dati Geco");
                return risultato;
            }
            CConfigurazioneProfiloCaronte? profilo = profiliDaElaborare.First();
            if(profilo == null)
            {
                SegnalaErrore(risultato, "Profilo non selezionato o null.");
                return risultato;
            }

            CGestoreImportDatiGeco gestore = new CGestoreImportDatiGeco(formRef.FinestraBrowser);
            gestore.ImpostaPercorsoFileComuniCaronte(); //sovrascrivo il percorso dei file csv dei comuni con quello di Caronte. per evitare il ritardo di popolazione da parte di Caronte

            #region Lettura del file CLPC
            // The path is the one stored by OttieniParametriAggiuntivi, and the null-forgiving
            // operators assume that step produced parameters.
            string pathFileCLPC = parametriLancioAggiuntivi!.PercorsoFileCLPCImportGeco!;
            var (esitoLetturaFile, listaCondomini) = await gestore.GetListaCondominiNelFile(pathFileCLPC);
            if (esitoLetturaFile.esito != EsitoOperazioneEnum.OK)
            {
                SegnalaErrore(risultato, "Errore nella lettura del file CLPC " + pathFileCLPC + ", dettaglio errore: " + esitoLetturaFile.descrizione);
                return risultato;
            }
            if (listaCondomini == null || listaCondomini.Count == 0)
            {
                SegnalaErrore(risultato, "Nessun condominio trovato nel file CLPC " + pathFileCLPC);
                return risultato;
            }
            // For example, a file holding 3 condominiums stops here with "Trovati 3 condomini ..."
            // and nothing is imported.
            if (listaCondomini.Count > 1)
            {
                SegnalaErrore(risultato, $"Trovati {listaCondomini.Count} condomini nel file CLPC {pathFileCLPC}, " +
                    $"è attualmente consentita l'importazione di un file CLPC contenente un solo condominio.");
                return risultato;
            }

            CCondominio condominio = listaCondomini[0];
            #endregion

            #region Verifiche su dati mancanti e opzioni
            // A cancel in the form comes back as ErroreGenerico and is returned unchanged, without
            // the message box that SegnalaErrore would show.
            CEsitoOperazione esitoVerifica = await InserisciDatiMancantiEOpzioni(condominio);
            if (esitoVerifica.esito != EsitoOperazioneEnum.OK)
            {
                return esitoVerifica;
            }
            #endregion

            #region carico eventuali anagrafiche da gestionali esterni
            // Stays empty unless the options select the spreadsheet source, so the import always
            // receives a list. Exceptions from LeggiAnagraficheDanea, such as an unsupported
            // extension or layout, are not caught here and propagate out of this method.
            List<CNominativo> listaAnagraficheEsterne = new List<CNominativo>();
            if(OpzioniImportDatiCLPC.TipoSoftwareImportAnagrafiche == SoftwareImportAnagraficheEnum.Danea)
            {
                listaAnagraficheEsterne = LeggiAnagraficheDanea(OpzioniImportDatiCLPC.PathFileAnagrafiche);
            }
            #endregion
            
            MostraNascondiSpinner(true);
            // The licence code and password come from the pProfilo argument, while the insertion
            // below uses the profile taken from profiliDaElaborare. ConfigureAwait(false) can let
            // the rest of this method run off the UI thread, so code added below that touches
            // controls must marshal to that thread.
            risultato = await gestore.ImportazioneDatiDaAltroGestionale(pathFileCLPC, pCredenzialiCorrenti!.pUserName, pCredenzialiCorrenti.pPassword, pCredenzialiCorrenti.pCodPin, pCredenzialiCorrenti.pCodiceSegreto,
                pProfilo!.codice_licenza, pProfilo.password_licenza, ParametriLancio.AbilitaControlloServiziNeiGestori, ParametriLancio.MostraBrowser, cancellationTokenSource.Token, progress, "",
                OpzioniImportDatiCLPC.EffettuaVerificaCatasto, OpzioniImportDatiCLPC.ImportaAncheAnaConCFVuoto, listaAnagraficheEsterne).ConfigureAwait(false);

            #region Inserimento nelle anagrafiche dei Condomini da importare
            // WarningGenerico also counts as success, so an import with warnings still adds the
            // condominium.
            if (risultato.IsOk || risultato.esito == EsitoOperazioneEnum.WarningGenerico)
            {
                // IstanziaParametriDefault sets this flag to true and installs the typed parameter
                // class that this call asks for.
                if((this.GetParametriLancio<CParametriLancioOperazioneImportDatiGeco>()).InserisciCondominiInAnagrafiche)
                {
                    List<CCondominio> listaCondominiDaInserire = new List<CCondominio>();
                    listaCondominiDaInserire.Add(condominio);
                    CEsitoOperazione esitoInserimento = InserisciCondominiInAnagrafiche(profilo, listaCondominiDaInserire);
                    if(esitoInserimento.esito != EsitoOperazioneEnum.OK)
                    {
                        // A failed insertion replaces the import result; otherwise the import
                        // result, with any datoAggiuntivo it carries, goes back to the caller.
                        return esitoInserimento;
                    }
                }
            }
            #endregion
            return risultato;
        }


        /// <summary>
        /// The result starts as OK and becomes an error only on a user cancel or an exception. The
        /// form receives the condominium and the first selected profile, and its options are copied
        /// into OpzioniImportDatiCLPC even when the user cancels.
        /// </summary>
        private async Task<CEsitoOperazione> InserisciDatiMancantiEOpzioni(CCondominio pCondominio)
        {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, "");

            try
            {
                MostraNascondiSpinner(false);
                CConfigurazioneProfiloCaronte profilo = profiliDaElaborare.First();
                UcImportCLPCDatiMancanti frmChiediIndirizzo = new UcImportCLPCDatiMancanti(formRef, this.TipoOperazione, (object)this);
                bool ok = await frmChiediIndirizzo.MostraForm(pCondominio, true, profilo);
                if(ok == false)
                {
                    risultato.AssegnaEsito(EsitoOperazioneEnum.ErroreGenerico, TipoErroreEnum.Nessuno, "Operazione annullata dall'utente");
                }
                OpzioniImportDatiCLPC = frmChiediIndirizzo.OpzioniImportDatiCLPC;
            }
            catch (Exception err)
            {
                risultato.AssegnaEsitoDaEccezione(err, "Errore imprevisto in CLImportDatiGeco:InserisciDatiMancantiEOpzioni");
            }
            return risultato;
        }

        /// <summary>
        /// Being async void, this method hands control back to its caller at the await on
        /// MostraEsiti, and the caller cannot wait for the results view or observe its exceptions.
        /// </summary>
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte? profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            //se è stata creata una cartella di output la apro
            if (contenutoRisposta.esito <= EsitoOperazioneEnum.WarningGenerico && contenutoRisposta.datoAggiuntivo != null && contenutoRisposta.datoAggiuntivo is string)
            {
                string cartellaOutput = (string)contenutoRisposta.datoAggiuntivo!;
                // A Yes answer opens the folder in Windows Explorer; either way, the results are
                // still shown below.
                if (CUtility.CaronteMessageBox("L'operazione è stata completata con successo. Vuoi aprire la cartella in cui sono stati prodotti i files?", "Operazione completata", MessageBoxButtons.YesNo, MessageBoxIcon.Information))
                {
                    System.Diagnostics.Process.Start("explorer.exe", cartellaOutput);
                }
            }
            //mostro l'esito nella scheda esiti
            UcListaEsiti esitoInElaborazione = new UcListaEsiti(this.formRef, this.TipoOperazione, this.formRef);
            await esitoInElaborazione.MostraEsiti(contenutoRisposta);

        }

        protected override async Task<CRispostaParametriLancio?> OttieniParametriAggiuntivi()
        {
            CRispostaParametriLancio? parametri = null;
            await Task.Delay(100);
            //mostro il dialog per il caricamento del file da importare
            OpenFileDialog dialogCaricamentoFileDaImportare = new OpenFileDialog();
            // The filter accepts any extension, so the file type is not checked here;
            // GetListaCondominiNelFile decides whether the content can be read.
            dialogCaricamentoFileDaImportare.Filter = "File CLPC|*.*";
            dialogCaricamentoFileDaImportare.Title = "Seleziona il file CLPC da importare";
            // The DialogResult is ignored; a cancelled dialog leaves FileName empty, which the
            // test below treats as no selection, so the method returns null.
            dialogCaricamentoFileDaImportare.ShowDialog();
            //Se non ha premuto annulla e ha selezionato un file
            if (dialogCaricamentoFileDaImportare.FileName != "")
            {
                //devo istanziare la classe se sono andato a buon fine, altrimenti torno null
                parametri = new CRispostaParametriLancio();
                parametri.PercorsoFileCLPCImportGeco = dialogCaricamentoFileDaImportare.FileName;
            }
            return parametri;
        }

        /// <summary>
        /// Calls the base first and then replaces ParametriLancio with the import-specific class
        /// that GetParametriLancio&lt;CParametriLancioOperazioneImportDatiGeco&gt; in
        /// OperazioneAsync expects. AbilitaProfiliMultipli = false matches the single-profile check
        /// there, and MostraBrowser follows settings.mostra_browser.
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();
            CParametriLancioOperazioneImportDatiGeco parametriDefault = new CParametriLancioOperazioneImportDatiGeco();
            parametriDefault.AbilitaProfiliMultipli = false;
            parametriDefault.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;
            parametriDefault.MostraBrowser = settings.mostra_browser;
            parametriDefault.AbilitaSceltaCondomini = false;
            parametriDefault.RichiedeCredenzialiAde = false;
            parametriDefault.ProduceFiles = true;
            parametriDefault.InserisciCondominiInAnagrafiche = true;
            this.ParametriLancio = parametriDefault;
        }


        /// <summary>
        /// Reads the first sheet of an .xls or .xlsx workbook with NPOI into a DataTable whose
        /// columns come from the header row. It detects one of two layouts from the first header
        /// name and maps each data row to a CNominativo by fixed column indexes. Every non-null
        /// data row yields one entry in sheet order, blank rows included.
        /// </summary>
        private List<CNominativo> LeggiAnagraficheDanea(string filePath)
        {

            #region leggo il file in una datatable
            DataTable datiLetti = new DataTable();
            List<CNominativo> listaNominativi = new List<CNominativo>();
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                IWorkbook workbook;

                // Rileva il formato del file in base all'estensione
                if (Path.GetExtension(filePath).ToLower() == ".xls")
                {
                    workbook = new HSSFWorkbook(stream);
                }
                else if (Path.GetExtension(filePath).ToLower() == ".xlsx")
                {
                    workbook = new XSSFWorkbook(stream);
                }
                else
                {
                    throw new NotSupportedException($"Il formato del file '{filePath}' non è supportato.\nAl momento sono supportati soltanto file .xls e file .xlsx");
                }

                ISheet sheet = workbook.GetSheetAt(0);
                // Row 0 must exist because it holds the headers. An empty header cell passes null
                // to Columns.Add, which gives that column a default name, while two equal header
                // texts throw.
                IRow headerRow = sheet.GetRow(0);

                // Aggiunge le colonne alla DataTable
                for (int i = 0; i < headerRow.LastCellNum; i++)
                {
                    datiLetti.Columns.Add(headerRow.GetCell(i)?.ToString());
                }
                // Aggiunge le righe alla DataTable
                for (int i = 1; i <= sheet.LastRowNum; i++)
                {
                    // LastRowNum is the index of the last row, so the loop includes it; rows that
                    // NPOI never created come back null and are skipped.
                    IRow dataRow = sheet.GetRow(i);
                    if (dataRow == null)
                    {
                        continue;
                    }
                    DataRow table_row = datiLetti.NewRow();
                    // Cells beyond the header width are dropped, and cells missing from a row stay
                    // DBNull, which ToString later turns into an empty string.
                    for (int j = 0; j < dataRow.LastCellNum && j < datiLetti.Columns.Count; j++)
                    {
                        table_row[j] = dataRow.GetCell(j)?.ToString();
                    }
                    datiLetti.Rows.Add(table_row);
                }
            }
            #endregion


            #region Verifico il tipo di tracciato che stanno provando a darmi
            int tipoTracciatoRilevato = 0; //1 "Danea"
            // For example, a first header "palazzina" in any case selects layout 1 and
            // "DENOMINAZIONE" selects layout 2; any other first header throws, and no entries are
            // returned.
            if(datiLetti.Columns[0].ColumnName.Equals("Palazzina", StringComparison.OrdinalIgnoreCase))
            {
                tipoTracciatoRilevato = 1;
            }
            else if(datiLetti.Columns[0].ColumnName.Equals("Denominazione", StringComparison.OrdinalIgnoreCase))
            {
                tipoTracciatoRilevato = 2;
            }
            else
            {
                throw new NotSupportedException($"Il formato del file non è riconosciuto.\nSono gestiti solo tracciati che iniziano con la colonna 'Palazzina' o con 'Denominazione'.");
            }
            #endregion


            #region estrazione di nominativi dai dati
            foreach (DataRow dataRow in datiLetti.Rows)
            {
                // Layout 1 shifts name through country by 9 (columns 9–15 against 0–6). It puts
                // the postal address at 17–21, before the tax codes and contacts at 22–29, while
                // layout 2 has those at 7–14 and the postal address after them at 16–20. Columns
                // 16 and 27 here, and 12 and 15 in layout 2, are not read.
                if(tipoTracciatoRilevato == 1)
                {
                    if (dataRow[22].ToString().Contains("XXXXXX00X00X000X"))
                    {
                        CIstanzaScraping.LogIfDebugging("qui");
                    }
                    // The table has only as many columns as the header row, so fewer than 30
                    // header cells here, or fewer than 21 for layout 2, make these indexes throw
                    // IndexOutOfRangeException.
                    CNominativo nominativo = new CNominativo
                    {
                        RagioneSociale = dataRow[9].ToString(),
                        Titolo = dataRow[10].ToString(),
                        Indirizzo = dataRow[11].ToString(),
                        Cap = dataRow[12].ToString(),
                        Citta = dataRow[13].ToString(),
                        Provincia = dataRow[14].ToString(),
                        CodiceNazione = dataRow[15].ToString(),
                        CodiceFiscale = dataRow[22].ToString(),
                        PartitaIva = dataRow[23].ToString(),
                        Tel1 = dataRow[24].ToString(),
                        Tel2 = dataRow[25].ToString(),
                        Tel3 = dataRow[26].ToString(),
                        Email1 = dataRow[28].ToString(),
                        Pec = dataRow[29].ToString(),
                        IndirizzoPostale = dataRow[17].ToString(),
                        CapPostale = dataRow[18].ToString(),
                        CittaPostale = dataRow[19].ToString(),
                        ProvinciaPostale = dataRow[20].ToString(),
                        CodiceNazionePostale = dataRow[21].ToString(),
                    };
                    listaNominativi.Add(nominativo);
                }
                else if(tipoTracciatoRilevato == 2)
                {
                    CNominativo nominativo = new CNominativo
                    {
                        RagioneSociale = dataRow[0].ToString(),
                        Titolo = dataRow[1].ToString(),
                        Indirizzo = dataRow[2].ToString(),
                        Cap = dataRow[3].ToString(),
                        Citta = dataRow[4].ToString(),
                        Provincia = dataRow[5].ToString(),
                        CodiceNazione = dataRow[6].ToString(),
                        CodiceFiscale = dataRow[7].ToString(),
                        PartitaIva = dataRow[8].ToString(),
                        Tel1 = dataRow[9].ToString(),
                        Tel2 = dataRow[10].ToString(),
                        Tel3 = dataRow[11].ToString(),
                        Email1 = dataRow[13].ToString(),
                        Pec = dataRow[14].ToString(),
                        IndirizzoPostale = dataRow[16].ToString(),
                        CapPostale = dataRow[17].ToString(),
                        CittaPostale = dataRow[18].ToString(),
                        ProvinciaPostale = dataRow[19].ToString(),
                        CodiceNazionePostale = dataRow[20].ToString(),
                    };
                    listaNominativi.Add(nominativo);
                }
            }
            #endregion
            return listaNominativi;
        }
    }
}
