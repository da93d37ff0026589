/*
 * Validates and imports spreadsheet files (.xls or .xlsx, read through NPOI) that describe
 * thousandth-share tables of buildings. CFileExcel opens the first sheet and finds the header row
 * by its configured index. It checks that header row against the column names each subclass
 * registers in its constructor, and it turns the sheet into a DataTable of strings. The three
 * CFileMillesimi* subclasses read that DataTable in different layouts and fill a
 * CRisultatoLetturaMillesimi with buildings, tables and detail rows. Each step reports errors and
 * warnings through SolteDex result objects rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    /// <summary>
    /// Shared base for the spreadsheet layouts. A subclass sets the header row index and registers
    /// its expected column names in its constructor. VerificaTracciatoFile then checks a file
    /// against those names, and LetturaDati reads it through LeggiInteroFileExcel.
    /// </summary>
    public class CFileExcel : CTracciatoFileBase
    {
        /// <summary>
        /// Zero-based index of the header row in the first sheet. It stays 0 unless a subclass sets
        /// it. Data rows are read from the next index on.
        /// </summary>
        protected int NumeroRigaInizioIntestazioni { get; set; }

        /// <summary>
        /// Appends an expected header at the next column position. The key equals the current
        /// count, so the order of calls fixes the column each name must occupy. The first call
        /// checks column 0, the second column 1, and so on.
        /// </summary>
        protected void AggiungiIntestazioneAttesa(string pNomeColonna)
        {
            // This dictionary only ever gets entries from this method, so its keys stay contiguous
            // from 0. The ContainsKey guard therefore never rejects a name.
            int index = IntestazioniAttese.Count;

            if (!IntestazioniAttese.ContainsKey(index))
            {
                IntestazioniAttese.Add(index, pNomeColonna);
            }
        }

        /// <summary>
        /// Maps a zero-based column position to the header text required there.
        /// VerificaTracciatoFile only checks the positions listed here, so extra columns in the
        /// file are accepted.
        /// </summary>
        private readonly Dictionary<int, string> IntestazioniAttese = new Dictionary<int, string>();

        // Classe di supporto interna per mantenere tutti gli oggetti NPOI assieme
        private class CExcelStruct
        {
            public NPOI.SS.UserModel.IWorkbook Workbook { get; set; }
            public NPOI.SS.UserModel.ISheet Sheet { get; set; }
            public NPOI.SS.UserModel.IRow HeaderRow { get; set; }
        }

        /// <summary>
        /// Opens the file and returns the workbook, its first sheet and the header row found at
        /// NumeroRigaInizioIntestazioni. Any failure comes back as an ERROR result instead of an
        /// exception: an unknown extension, a missing header row, or an exception while reading.
        /// </summary>
        private SolteDex.Classi.CEsitoOperazione<CExcelStruct> LeggiFileExcel(string pFilePath)
        {
            var esito = new SolteDex.Classi.CEsitoOperazione<CExcelStruct>(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.GENERICO, "Apertura file excel");
            esito.datoAggiuntivo = new CExcelStruct();

            try
            {
                NPOI.SS.UserModel.IWorkbook workbook;
                NPOI.SS.UserModel.ISheet sheet;
                NPOI.SS.UserModel.IRow headerRow;

                using (FileStream file = new FileStream(pFilePath, FileMode.Open, FileAccess.Read))
                {
                    // The format is chosen only from the extension, lowercased first, so ".XLSX"
                    // is accepted too. Any other extension returns an error before the file
                    // contents are examined.
                    if (Path.GetExtension(pFilePath).ToLower() == ".xls")
                        workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(file);
                    else if (Path.GetExtension(pFilePath).ToLower() == ".xlsx")
                        workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(file, false);
                    else
                        return new SolteDex.Classi.CEsitoOperazione<CExcelStruct>(SolteDex.Classi.EsitoOperazioneEnum.ERROR, SolteDex.Classi.TipoErroreEnum.GENERICO, $"Il formato del file '{pFilePath}' non è supportato.\nAl momento sono supportati soltanto file .xls e file .xlsx");
                }

                // Only the first sheet is used. Other sheets in the workbook are ignored.
                sheet = workbook.GetSheetAt(0);
                // GetRow yields null when the sheet has no row at that index, for example an empty
                // sheet or a header index past the last row. That case is handled next.
                headerRow = sheet.GetRow(NumeroRigaInizioIntestazioni);

                if (headerRow == null)
                {
                    esito.esito = SolteDex.Classi.EsitoOperazioneEnum.ERROR;
                    esito.descrizione = $"La riga di intestazione specificata ({NumeroRigaInizioIntestazioni}) non esiste nel foglio.";
                    return esito;
                }

                esito.datoAggiuntivo.Workbook = workbook;
                esito.datoAggiuntivo.Sheet = sheet;
                esito.datoAggiuntivo.HeaderRow = headerRow;

                return esito;
            }
            catch (Exception ex)
            {
                esito.esito = SolteDex.Classi.EsitoOperazioneEnum.ERROR;
                esito.descrizione = $"Errore imprevisto in '{SolteDex.Classi.CUtility.GetFunzioneChiamante(nameof(LeggiFileExcel))}' durante lettura del file '{pFilePath}' - {ex}";
                return esito;
            }
        }
        /// <summary>
        /// Reads only the header row into an empty DataTable, one string column per non-null header
        /// cell. It has no data rows and is used by VerificaTracciatoFile. A null header cell adds
        /// no column here, unlike in LeggiInteroFileExcel. So when a header cell is missing, column
        /// positions here can differ from positions in the sheet.
        /// </summary>
        protected virtual async Task<SolteDex.Classi.CEsitoOperazione<DataTable>> LeggiIntestazioneFileExcel(string pFilePath)
        {
            // Awaiting a completed task finishes at once, so all the work runs synchronously on
            // the caller's thread.
            await Task.CompletedTask;
            var esito = new SolteDex.Classi.CEsitoOperazione<DataTable>();

            try
            {
                var openResult = LeggiFileExcel(pFilePath);
                if (!openResult.IsOk)
                {
                    return new SolteDex.Classi.CEsitoOperazione<DataTable>(SolteDex.Classi.EsitoOperazioneEnum.ERROR, openResult.descrizione);
                }

                var data = openResult.datoAggiuntivo;
                DataTable dataTable = new DataTable();

                // Leggi Intestazione
                for (int i = 0; i < data.HeaderRow.LastCellNum; i++)
                {
                    // LastCellNum is used as an exclusive bound, so cells 0 up to LastCellNum
                    // minus one are visited.
                    var cell = data.HeaderRow.GetCell(i);
                    if (cell != null)
                    {
                        string columnName = cell.ToString();
                        string baseName = columnName;
                        // Duplicate header texts get a numeric suffix so the DataTable accepts
                        // them. For two "Codice" headers, the first keeps "Codice" and the second
                        // fails the check once, counter becomes 2, and it is named "Codice (2)". A
                        // third would become "Codice (3)". Subclasses can expect these suffixed
                        // names.
                        int counter = 1;
                        while (dataTable.Columns.Contains(columnName))
                        {
                            counter++;
                            columnName = $"{baseName} ({counter})";
                        }
                        dataTable.Columns.Add(columnName);
                    }
                }

                // Lasciamo solo l'intestazione per la verifica.
                return new SolteDex.Classi.CEsitoOperazione<DataTable>(SolteDex.Classi.EsitoOperazioneEnum.OK, "Intestazioni file excel recuperate con successo.") { datoAggiuntivo = dataTable };

            }
            catch (Exception ex)
            {
                return new SolteDex.Classi.CEsitoOperazione<DataTable>(SolteDex.Classi.EsitoOperazioneEnum.ERROR, $"Errore imprevisto in '{SolteDex.Classi.CUtility.GetFunzioneChiamante(nameof(LeggiIntestazioneFileExcel))}' durante lettura del file '{pFilePath}' - '{ex}'");
            }
        }

        /// <summary>
        /// Builds a DataTable with one column per header cell and one string row per non-null sheet
        /// row below the header. LetturaDati reads fields from it by column position. On success
        /// the result message is replaced by a completion message. On an exception the result
        /// becomes ERROR and carries no table.
        /// </summary>
        protected virtual async Task<SolteDex.Classi.CEsitoOperazione<DataTable>> LeggiInteroFileExcel(string pFilePath)
        {
            SolteDex.Classi.CEsitoOperazione<DataTable> esito = new SolteDex.Classi.CEsitoOperazione<DataTable>(
                SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.GENERICO, "Lettura dati da excel");

            DataTable dataTable = new DataTable();
            try
            {
                await Task.CompletedTask;

                var openResult = LeggiFileExcel(pFilePath);
                if (!openResult.IsOk)
                {
                    return new SolteDex.Classi.CEsitoOperazione<DataTable>(SolteDex.Classi.EsitoOperazioneEnum.ERROR, openResult.descrizione);
                }

                var data = openResult.datoAggiuntivo;

                // Costruiamo le colonne
                for (int i = 0; i < data.HeaderRow.LastCellNum; i++)
                {
                    // The column-naming rule matches the header-only read, so both produce the
                    // same names for the same header.
                    var cell = data.HeaderRow.GetCell(i);
                    if (cell != null)
                    {
                        string columnName = cell.ToString();
                        string baseName = columnName;
                        int counter = 1;
                        while (dataTable.Columns.Contains(columnName))
                        {
                            counter++;
                            columnName = $"{baseName} ({counter})";
                        }
                        dataTable.Columns.Add(columnName);
                    }
                    else
                    {
                        // A null header cell still gets a column with a name the DataTable
                        // assigns. This keeps each DataTable column index equal to the sheet
                        // column index, which LetturaDati relies on.
                        dataTable.Columns.Add();
                    }
                }

                // Leggiamo le righe
                for (int rowIndex = NumeroRigaInizioIntestazioni + 1; rowIndex <= data.Sheet.LastRowNum; rowIndex++)
                {
                    // Rows the sheet does not store come back null and are skipped without adding
                    // a DataRow. LetturaDati row counters therefore count only stored rows.
                    var row = data.Sheet.GetRow(rowIndex);
                    if (row != null)
                    {
                        var newRow = dataTable.NewRow();
                        // Cells beyond the header width are dropped. Columns the row does not
                        // reach stay DBNull, whose ToString gives an empty string for the readers.
                        for (int colIndex = 0; colIndex < row.LastCellNum && colIndex < dataTable.Columns.Count; colIndex++)
                        {
                            // Every cell is stored as its NPOI ToString text, so numbers and dates
                            // arrive as strings and callers parse them again.
                            newRow[colIndex] = row.GetCell(colIndex)?.ToString();
                        }
                        dataTable.Rows.Add(newRow);
                    }
                }

                esito.datoAggiuntivo = dataTable;
                esito.AssegnaEsito(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.GENERICO, "Lettura anagrafiche excel completata correttamente", "");

            }
            catch (Exception ex)
            {
                esito.esito = SolteDex.Classi.EsitoOperazioneEnum.ERROR;
                esito.descrizione = $"Errore imprevisto in '{SolteDex.Classi.CUtility.GetFunzioneChiamante(nameof(LeggiInteroFileExcel))}' durante lettura del file '{pFilePath}' - {ex}";
                return esito;
            }
            return esito;
        }

        /// <summary>
        /// Passes only when each registered header matches, after trimming both sides, the column
        /// name at the same position in the header-only table. It stops at the first mismatch or
        /// missing column and reports that column as a 1-based number. Names are compared with !=,
        /// so case must match exactly.
        /// </summary>
        protected override async Task<SolteDex.Classi.CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
        {
            await Task.CompletedTask;
            SolteDex.Classi.CEsitoOperazione esito = new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.GENERICO, "");

            try
            {
                // A failed header read returns the error from LeggiIntestazioneFileExcel
                // unchanged.
                var leggiIntestazioniRes = await LeggiIntestazioneFileExcel(pFilePath);
                if (!leggiIntestazioniRes.IsOk)
                {
                    return leggiIntestazioniRes;
                }

                var intestazioniColonne = leggiIntestazioniRes.datoAggiuntivo;

                foreach (var intestazioneAttesa in IntestazioniAttese)
                {
                    // If the file has fewer columns than the expected position requires, it fails
                    // before Columns is indexed, so no exception is raised. For example, with 3
                    // columns, the expected key 3 fails on Count 3 <= 3.
                    if (intestazioniColonne.Columns.Count <= intestazioneAttesa.Key ||
                        intestazioniColonne.Columns[intestazioneAttesa.Key].ColumnName.Trim() != intestazioneAttesa.Value.Trim())
                    {
                        return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR,
                            $"Il file non è conforme al tracciato. La colonna {intestazioneAttesa.Key + 1} deve essere '{intestazioneAttesa.Value}'.");
                    }
                }

            }
            catch (Exception ex)
            {
                // Only ex.Message is reported here. The other readers include the full exception
                // text.
                return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR, $"Errore imprevisto durante la lettura del file: {ex.Message}");
            }

            return esito;
        }

        /// <summary>
        /// Converte un indice di colonna (partendo da 0) nella sua notazione alfabetica Excel (es: 0 -> A, 25 -> Z, 26 -> AA).
        /// </summary>
        public static string GetExcelColumnName(int colIndex)
        {
            // Negative indexes are rejected before the loop.
            if (colIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(colIndex), "L'indice della colonna deve essere maggiore o uguale a 0.");

            string colName = String.Empty;
            // Bijective base-26: each step takes the last letter as i % 26 and moves on with i /
            // 26 minus one. For 27, the first step gives 1, which is 'B', and i becomes 0. The
            // next step gives 'A' and i becomes -1, so the result is "AB".
            for (int i = colIndex; i >= 0; i = (i / 26) - 1)
            {
                // 65 is the character code of 'A', so remainders 0 to 25 map to 'A' to 'Z'.
                char columnChar = (char)((i % 26) + 65);
                colName = columnChar + colName;
            }

            return colName;
        }
    }

    // CLASSI PER LA GESTIONE FILE EXCEL(MILLESIMI)
    public class CRisultatoLetturaMillesimi : IRisultatoLetturaFile
    {
        /// <summary>
        /// One entry per building read. Each entry holds its thousandth-share tables and their
        /// per-unit details.
        /// </summary>
        public List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali> Millesimi { get; set; } = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali>();

        /// <summary>
        /// Formats a table code as "T" plus the number padded to three digits. For example, 5 gives
        /// "T005" and 1234 gives "T1234", since D3 only sets a minimum width.
        /// </summary>
        public static string CalcolaCodiceTabellaMill(int pCounter)
        {
            return $"T{pCounter:D3}";
        }
    }

    /// <summary>
    /// Layout with four fixed columns (building, group, sequence number, owner) followed by one
    /// column per share table. Each data row becomes its own building entry. Each non-empty numeric
    /// cell in column 4 or later becomes a table named after that column's header, with one detail
    /// for the row.
    /// </summary>
    public class CFileMillesimiDanea1 : CFileExcel
    {
        public CFileMillesimiDanea1()
        {
            AggiungiIntestazioneAttesa("Palazzina");
            AggiungiIntestazioneAttesa("Gruppo");
            AggiungiIntestazioneAttesa("Progressivo");
            AggiungiIntestazioneAttesa("Proprietario");
        }

        public override string GetTipoFilePerUtente() => "File millesimi";

        /// <summary>
        /// Reads the full sheet and maps it row by row. Problems are added as sub-results: empty
        /// rows and invalid numbers as warnings, read failures and exceptions as errors. The method
        /// still returns a result whose datoAggiuntivo holds whatever was collected.
        /// </summary>
        public override async Task<SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(
            string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            SolteDex.Classi.CEsitoOperazione<TOggettoRisultato> esito = new SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.GENERICO, "Lettura dati da tracciato '" + GetTipoFilePerUtente() + "'");

            var oggettoRisultato = new CRisultatoLetturaMillesimi();
            // The as cast yields null unless TOggettoRisultato can hold a
            // CRisultatoLetturaMillesimi, so callers must request a compatible type to see the
            // data.
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;

            // This is the same list object held by the result, so each Add below is already
            // visible through esito.datoAggiuntivo.
            var millesimi = oggettoRisultato.Millesimi;

            // righeCounter counts every DataRow, skipped ones included, and is reported as
            // "importate". righeScartateCounter counts only rows without a building code.
            int righeCounter = 0;
            int righeScartateCounter = 0;

            try
            {
                var res = await LeggiInteroFileExcel(pFilePath);
                if (!res.IsOk)
                {
                    esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR,
                         "Errore durante la lettura del file '" + pFilePath + "': " + res.descrizione), true);
                    return esito;
                }

                var dataTable = res.datoAggiuntivo;
                foreach (DataRow dr in dataTable.Rows)
                {
                    MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali condominio = null;

                    // Counted before any check, so warning messages number rows from 1 in
                    // DataTable order, not by sheet row.
                    righeCounter++;

                    // Ricaviamo codice edificio
                    string codEdificio = dr[0].ToString();
                    // Column 1 is the stair code copied onto each detail. Column 2 and column 3
                    // supply the unit number and owner name further down.
                    string codScala = dr[1].ToString();

                    // Inizializiamo il condominio
                    condominio = new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali()
                    {
                        id_bilancio = "", // Non disponibile
                        CodCond = "", // Non disponibile
                        CodEdificio = codEdificio,
                        IdCondominio = "", // Non disponibile
                        NomeEsercizio = "", // Non disponibile,
                        TabelleMillesimali = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CTabellaMillesimale>(),
                    };


                    // An empty column 0, including a DBNull cell, marks the row as empty. It is
                    // skipped without creating a building entry.
                    if (string.IsNullOrEmpty(condominio.CodEdificio))
                    {
                        righeScartateCounter++;
                        esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.WARNING, $"Riga ({righeCounter}) vuota trovata nel file. Ignorata."), true);
                        continue;
                    }

                    // Aggiungiamo una tabella millesimale per ogni colonna in più, con relativo dettaglio
                    int codificaTabellaCounter = 1; // Il count deve procedere ad ogni colonna di millesimi trovata
                    // Columns 0 to 3 are the fixed fields. Every later column is treated as a
                    // share table.
                    for (int col = 4; col < dataTable.Columns.Count; col++)
                    {
                        // Uso l'intestazione della colonna come Nome Tabella Millesimale
                        string nomeTabella = dataTable.Columns[col].ColumnName;
                        // Trimmed text is both tested for emptiness and stored as Mill, so
                        // surrounding spaces never reach the detail.
                        string valRaw = dr[col].ToString().Trim();

                        // Se il valore è vuoto saltiamo
                        if (string.IsNullOrEmpty(valRaw)) continue;

                        // Parsing only validates the value and uses the current culture's number
                        // format. The original string is stored, not the parsed decimal.
                        if (decimal.TryParse(valRaw, out decimal millesimi_val))
                        {
                            // Correggiamo e inseriamo il valore
                            var tabellaMillesimale = condominio.TabelleMillesimali.Find(t => t.NomeTab == nomeTabella);
                            // Codes are numbered per row, in order of the columns that hold a
                            // valid value. If one row fills columns 5 and 6 and another fills 4, 5
                            // and 6, column 5 is T001 in the first row and T002 in the second.
                            if (tabellaMillesimale == null)
                            {
                                tabellaMillesimale = new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CTabellaMillesimale()
                                {
                                    NomeTab = nomeTabella,
                                    Dettagli = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CMillesimiDettaglio>()
                                };
                                // Valori forzati e ricalcolati
                                tabellaMillesimale.CodTab = CRisultatoLetturaMillesimi.CalcolaCodiceTabellaMill(codificaTabellaCounter);
                                condominio.TabelleMillesimali.Add(tabellaMillesimale);
                                codificaTabellaCounter++;
                            }

                            // The ownership percentages are fixed at 100 percent owner and 0 for
                            // the other shares for every detail, since the sheet carries no such
                            // data.
                            tabellaMillesimale.Dettagli.Add(new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CMillesimiDettaglio()
                            {
                                id_ui = "", // Non disponibile
                                CodScala = codScala,
                                Interno = dr[2].ToString(), // progressivo (Interno)
                                RagioneSociale = dr[3].ToString(), // Proprietario
                                PercentPR = "100",
                                PercentIN = "0",
                                PercentUSU = "0",
                                PercentNP = "0",
                                Mill = valRaw, // La stringa non vuota
                            });
                        }
                        else
                        {
                            // An invalid value only produces a warning. The row is still imported
                            // with its other tables.
                            esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.WARNING,
                                $"Valore millesimale non valido '{valRaw}' alla riga {righeCounter}, colonna '{nomeTabella}'. Ignorato."), true);
                        }
                    }

                    if (condominio != null)
                    {
                        millesimi.Add(condominio);
                    }
                }

                oggettoRisultato.Millesimi = millesimi;

                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.OK, $"Lettura da excel completata correttamente. Righe importate {righeCounter}. " +
                    $"Righe scartate {righeScartateCounter}"), true);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR, $"Errore imprevisto durante la lettura del file, " +
                    $"alla riga {righeCounter} '{pFilePath}': {ex.Message}"), true);
            }

            return esito;
        }
    }

    /// <summary>
    /// Layout with a single building for the whole sheet. A row with an empty first column but a
    /// filled second and third column starts a new table named by the second column. Rows with a
    /// unit number in the first column add details to the most recent table.
    /// </summary>
    public class CFileMillesimiMillesimo : CFileExcel
    {
        /// <summary>
        /// The second and third headers must literally read "Tabella|Proprietario" and
        /// "Millesimi|Letture", pipe included, because the check compares whole strings.
        /// </summary>
        public CFileMillesimiMillesimo()
        {
            AggiungiIntestazioneAttesa("Interno");
            AggiungiIntestazioneAttesa("Tabella|Proprietario");
            AggiungiIntestazioneAttesa("Millesimi|Letture");
        }

        public override string GetTipoFilePerUtente() => "File millesimi";

        /// <summary>
        /// Walks rows top to bottom, keeping the current table as state, and returns a result with
        /// exactly one building entry unless an error ends the read. Tables with no details are
        /// dropped, then the remaining tables are coded T001, T002 and so on in file order.
        /// </summary>
        public override async Task<SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(
            string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            SolteDex.Classi.CEsitoOperazione<TOggettoRisultato> esito = new SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.GENERICO, "Lettura dati da tracciato '" + GetTipoFilePerUtente() + "'");

            var oggettoRisultato = new CRisultatoLetturaMillesimi();
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;
            var millesimi = oggettoRisultato.Millesimi;

            int righeCounter = 0;
            int righeScartateCounter = 0;

            try
            {
                var res = await LeggiInteroFileExcel(pFilePath);
                if (!res.IsOk)
                {
                    esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR,
                         "Errore durante la lettura del file '" + pFilePath + "': " + res.descrizione), true);
                    return esito;
                }

                var dataTable = res.datoAggiuntivo;
                // Stays null until the first table header row, so detail rows that come before any
                // table header are ignored without a warning.
                MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CTabellaMillesimale tabellaMillesimaleCorrente = null;

                // The building fields are all empty because this layout has no building data.
                // Every table found is attached to this one object.
                var condominio = new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali()
                {
                    id_bilancio = "", // Non disponibile
                    CodCond = "", // Non disponibile
                    CodEdificio = "", // Non disponibile
                    IdCondominio = "", // Non disponibile
                    NomeEsercizio = "", // Non disponibile,
                    TabelleMillesimali = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CTabellaMillesimale>(),
                };

                // Rows that are neither a table header nor a detail are passed over silently.
                // Examples are fully empty rows and rows with a unit but no current table.
                foreach (DataRow dr in dataTable.Rows)
                {
                    righeCounter++;
                    // The ?. chain guards against a null cell value. A DBNull cell gives an empty
                    // string, which counts as empty.
                    string interno = dr[0]?.ToString()?.Trim();
                    string rag_sociale = dr[1]?.ToString()?.Trim();
                    string val1 = dr[2]?.ToString()?.Trim();

                    // La riga definisce una tabella millesimale
                    if (string.IsNullOrEmpty(interno) && !string.IsNullOrEmpty(rag_sociale) && !string.IsNullOrEmpty(val1))
                    {
                        // La riga della tabella non può contenere la dicitura Letture. La escludiamo perchè satà l'ultima riga valorizzata del file
                        if (! val1.Equals("Letture", StringComparison.OrdinalIgnoreCase))
                        {
                            // A header row whose third column is "Letture", in any case, creates
                            // no table and leaves the current table unchanged. Detail rows after
                            // it still go to the previous table.
                            tabellaMillesimaleCorrente = new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CTabellaMillesimale()
                            {
                                NomeTab = rag_sociale,
                                CodTab = "",
                                Dettagli = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CMillesimiDettaglio>()
                            };
                            condominio.TabelleMillesimali.Add(tabellaMillesimaleCorrente);
                        }
                    }

                    // La riga definisce un valore di millesimi (dettaglio)
                    else if (!string.IsNullOrEmpty(interno) && tabellaMillesimaleCorrente != null)
                    {
                        // Non-numeric values are counted as discarded rows here, unlike in the
                        // other two layouts. The detail keeps the raw trimmed string, as in those
                        // layouts.
                        if (decimal.TryParse(val1, out decimal millesimi_val))
                        {
                            tabellaMillesimaleCorrente.Dettagli.Add(new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CMillesimiDettaglio()
                            {
                                Interno = interno,
                                RagioneSociale = rag_sociale,
                                Mill = val1,
                                PercentPR = "100",
                                PercentIN = "0",
                                PercentUSU = "0",
                                PercentNP = "0",
                            });
                        }
                        else
                        {
                            // A detail with an empty value also fails parsing and lands here as a
                            // discarded row.
                            righeScartateCounter++;
                            esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.WARNING,
                                $"Valore millesimale non valido '{val1}' alla riga {righeCounter}. Ignorato."), true);
                        }
                    }
                }

                // Una tabella millesimale deve almeno contenere un dettaglio
                condominio.TabelleMillesimali.RemoveAll(t => t.Dettagli.Count == 0);

                // Sistemiamo la codifica delle tabelle millesimali
                int codificaTabellaCounter = 1;
                // Numbering runs after removing the empty tables, so codes have no gaps. For
                // example, with tables A, B and C where B is empty, A gets T001 and C gets T002.
                foreach (var tab in condominio.TabelleMillesimali)
                {
                    tab.CodTab = CRisultatoLetturaMillesimi.CalcolaCodiceTabellaMill(codificaTabellaCounter++);
                }

                // The single building is added even when it has no tables.
                millesimi.Add(condominio);
                oggettoRisultato.Millesimi = millesimi;
                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.OK, $"Lettura completata. Righe importate {righeCounter}. Righe scartate {righeScartateCounter}"), true);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR,
                    $"Errore imprevisto durante la lettura del file, alla riga {righeCounter} '{pFilePath}': {ex.Message}"), true);
            }

            return esito;
        }
    }

    /// <summary>
    /// Layout whose header is the second sheet row, with fixed columns 0 to 6 (code, second code,
    /// participant name, type, sheet, parcel, sub) and one share table per later column. As in
    /// CFileMillesimiDanea1, each row becomes its own building entry, keyed by the code in column
    /// 0.
    /// </summary>
    public class CFileMillesimiBrainware : CFileExcel
    {
        public CFileMillesimiBrainware()
        {
            // Le colonne iniziano dalla numero 2, poichè la riga 1. Contiene due intestazioni accordpate
            NumeroRigaInizioIntestazioni = 1;

            // The sheet repeats "Codice" in the first two columns. The duplicate-naming rule turns
            // the second into "Codice (2)", which is why that name is expected here.
            AggiungiIntestazioneAttesa("Codice");
            AggiungiIntestazioneAttesa("Codice (2)");
            AggiungiIntestazioneAttesa("Nome Partecipante");
            AggiungiIntestazioneAttesa("Tipo");
            AggiungiIntestazioneAttesa("Foglio");
            AggiungiIntestazioneAttesa("Particella");
            AggiungiIntestazioneAttesa("Sub");
        }

        public override string GetTipoFilePerUtente() => "File millesimi";

        /// <summary>
        /// Same row-by-row flow and reporting as CFileMillesimiDanea1. The differences are the
        /// start column, the table names prefixed with the column letter, and the cadastral fields
        /// copied onto each detail.
        /// </summary>
        public override async Task<SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(
            string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            SolteDex.Classi.CEsitoOperazione<TOggettoRisultato> esito = new SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.GENERICO, "Lettura dati da tracciato '" + GetTipoFilePerUtente() + "'");

            var oggettoRisultato = new CRisultatoLetturaMillesimi();
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;
            var millesimi = oggettoRisultato.Millesimi;

            int righeCounter = 0;
            int righeScartateCounter = 0;

            try
            {
                var res = await LeggiInteroFileExcel(pFilePath);
                if (!res.IsOk)
                {
                    esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR,
                         "Errore durante la lettura del file '" + pFilePath + "': " + res.descrizione), true);
                    return esito;
                }

                var dataTable = res.datoAggiuntivo;

                foreach (DataRow dr in dataTable.Rows)
                {
                    righeCounter++;

                    MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali condominio = null;

                    // Columns 1 and 3 are checked as headers but not read. The code in column 0 is
                    // used both as the building code and as the unit code on each detail.
                    string id_ui = dr[0].ToString(); // codice
                    string rag_sociale = dr[2].ToString(); // Nome Partecipante
                    string foglio = dr[4].ToString();
                    string particella = dr[5].ToString();
                    string sub = dr[6].ToString();

                    // Un codice vuoto non corripsonde ad un condominio da leggere
                    condominio = new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali()
                    {
                        id_bilancio = "", // Non disponibile
                        CodCond = "", // Non disponibile
                        CodEdificio = id_ui,
                        IdCondominio = "", // Non disponibile
                        NomeEsercizio = "", // Non disponibile,
                        TabelleMillesimali = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CTabellaMillesimale>(),
                    };

                    // A row without a code is counted as discarded and produces no building entry.
                    if (string.IsNullOrEmpty(condominio.CodEdificio))
                    {
                        righeScartateCounter++;
                        esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.WARNING, $"Riga ({righeCounter}) vuota trovata nel file. Ignorata."), true);
                        continue;
                    }

                    // Aggiungiamo una tabella millesimale per ogni colonna in più, con relativo dettaglio
                    int codificaTabellaCounter = 1; // Il count deve procedere ad ogni colonna di millesimi trovata
                    // Column 7 is the first share table, because columns 0 to 6 hold the fixed
                    // fields.
                    for (int col = 7; col < dataTable.Columns.Count; col++)
                    {
                        // Il nome delle tabelle dovrebbe contenere il nome del codicie destinatario altrimenti se perdo il dettaglio e leggo il file in un secondo momento non distinguerò
                        // le due tabelle la lettura integrerà le due, creDV0, creDVE0, creDR0, creANX0
                        string letteraColonna = GetExcelColumnName(col);
                        // The Excel column letter is prefixed to the header so each table name
                        // records its sheet column. For example, column 7 with header "Millesimi"
                        // gives "H_Millesimi".
                        string nomeTabella = letteraColonna + "_" + dataTable.Columns[col].ColumnName;
                        string valRaw = dr[col].ToString().Trim(); // valore in millesimi

                        // Se il valore è vuoto saltiamo
                        if (string.IsNullOrEmpty(valRaw)) continue;

                        // As in the other layouts, parsing only validates the value with the
                        // current culture. An invalid value gives a warning and the raw string is
                        // never stored.
                        if (decimal.TryParse(valRaw, out decimal millesimi_val))
                        {
                            // Correggiamo e inseriamo il valore
                            var tabellaMillesimale = condominio.TabelleMillesimali.Find(t => t.NomeTab == nomeTabella);
                            if (tabellaMillesimale == null)
                            {
                                tabellaMillesimale = new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CTabellaMillesimale()
                                {
                                    NomeTab = nomeTabella,
                                    Dettagli = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CMillesimiDettaglio>()
                                };
                                // Valori forzati e ricalcolati
                                tabellaMillesimale.CodTab = CRisultatoLetturaMillesimi.CalcolaCodiceTabellaMill(codificaTabellaCounter);
                                condominio.TabelleMillesimali.Add(tabellaMillesimale);
                                codificaTabellaCounter++;
                            }

                            // The unit is identified by its code and its cadastral sheet, parcel
                            // and sub values. Interno and CodScala stay empty here.
                            tabellaMillesimale.Dettagli.Add(new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CMillesimiDettaglio()
                            {
                                id_ui = "", // Non disponibile
                                CodScala = "", // Non disponibile
                                CodiceUI = id_ui, // Codice
                                Foglio = foglio,
                                Particella = particella,
                                Sub = sub,
                                Interno = "", // Non gestito (Se nessun proprietario)
                                RagioneSociale = rag_sociale, // Proprietario
                                PercentPR = "100",
                                PercentIN = "0",
                                PercentUSU = "0",
                                PercentNP = "0",
                                Mill = valRaw, // La stringa non vuota
                            });
                        }
                        else
                        {
                            esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.WARNING,
                                $"Valore millesimale non valido '{valRaw}' alla riga {righeCounter}, colonna '{nomeTabella}'. Ignorato."), true);
                        }
                    }

                    if (condominio != null)
                    {
                        millesimi.Add(condominio);
                    }
                }

                oggettoRisultato.Millesimi = millesimi;

                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.OK, $"Lettura da excel completata correttamente. Righe importate {righeCounter}. " +
                    $"Righe scartate {righeScartateCounter}"), true);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ERROR, $"Errore imprevisto durante la lettura del file, " +
                    $"alla riga {righeCounter} '{pFilePath}': {ex.Message}"), true);
            }

            return esito;
        }
    }

    // TRACCIATO MRDOC
    public class CTracciatoLeggiDatiContextMrDoc : CTracciatoLeggiDatiContextBase
    {
        /// <summary>
        /// Field initialised to an empty list, so callers can add profiles without a null check.
        /// </summary>
        public List<CConfigurazioneProfiloCaronte> ProfiliDaElaborare = new List<CConfigurazioneProfiloCaronte>();
    }
}
