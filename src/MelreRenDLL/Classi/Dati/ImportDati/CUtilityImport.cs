/*
 * Reads a subject list into a DataTable with the fixed standard columns, either from a
 * semicolon-separated text file or from one sheet of a workbook, then adds the table's rows to a
 * profile as fiscal subjects. Both readers turn the source into rows of strings and pass the first
 * row as headers to CreaTabellaTracciatoStandard, which matches columns by title in any order.
 * Read errors come back in the result object rather than being thrown. The import step changes
 * pProfilo.listaCondominiAmministrati directly and reports skipped rows through pErroriRiga.
 */
using NPOI.SS.UserModel;
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace MelreRenDLL.Classi.Dati.ImportDati
{
    /// <summary>
    /// Importazione dei soggetti fiscali di un profilo da file: il modello CSV standard (quello che UcProfilo genera
    /// con 'Modello CSV') e i fogli Excel Dylog/Gartevia, le cui colonne si riconoscono dagli stessi titoli, in qualunque ordine
    /// </summary>
    public static class CUtilityImport
    {
        /// <summary>
        /// Order matters: CreaTabellaTracciatoStandard treats positions 0 and 1 as the required
        /// columns, and the output table's columns follow this order.
        /// </summary>
        static readonly string[] _colonneTracciatoStandard = { "Nome", "Codice Fiscale", "Partita Iva", "Codice Fiscale Legale Rappresentante",
            "Presso", "Indirizzo", "Civico", "CAP", "Comune", "Localita", "Provincia", "Nazione", "IBAN" };

        public static CEsitoOperazione<DataTable> LeggiCsvInDataTable_TracciatoStandard(string pPercorsoFile)
        {
            try
            {
                // Excel salva i csv in ANSI (Windows-1252), il modello generato è in UTF-8
                byte[] contenuto = File.ReadAllBytes(pPercorsoFile);
                string testo;
                // The strict decoder (second argument true) throws on invalid UTF-8 bytes, and
                // that exception triggers the Windows-1252 fallback. A file whose bytes are valid
                // UTF-8 is always read as UTF-8.
                try { testo = new UTF8Encoding(false, true).GetString(contenuto); }
                catch (DecoderFallbackException) { testo = Encoding.GetEncoding(1252).GetString(contenuto); }
                // GetString keeps a leading BOM, so it is removed before splitting. Every ';'
                // starts a new field, and then spaces and surrounding double quotes are stripped.
                // A trailing newline produces an empty row, which is dropped later as blank.
                List<string[]> righe = testo.TrimStart('\uFEFF').Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                    .Select(r => r.Split(';').Select(c => c.Trim().Trim('"')).ToArray()).ToList();
                return CreaTabellaTracciatoStandard(righe[0], righe.Skip(1));
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione<DataTable>(EsitoOperazioneEnum.errore, $"Errore nella lettura del file '{pPercorsoFile}': {ex.Message}");
            }
        }

        public static CEsitoOperazione<DataTable> LeggiExcelInDataTable_TracciatoDylogGartevia(string pPercorsoFile, int pIndiceFoglio)
        {
            try
            {
                IWorkbook workbook;
                using (FileStream fs = new FileStream(pPercorsoFile, FileMode.Open, FileAccess.Read))
                    workbook = WorkbookFactory.Create(fs);
                ISheet foglio = workbook.GetSheetAt(pIndiceFoglio);
                // I valori come l'utente li vede nel foglio (codici e CAP scritti come numeri restano interi)
                DataFormatter formato = new DataFormatter();
                List<string[]> righe = new List<string[]>();
                for (int i = 0; i <= foglio.LastRowNum; i++)
                {
                    IRow riga = foglio.GetRow(i);
                    // Missing rows become empty arrays so row positions still line up. LastCellNum
                    // is one past the last cell index, or -1 for a row without cells, which
                    // Math.Max turns into zero cells.
                    righe.Add(riga == null ? new string[0] : Enumerable.Range(0, Math.Max((int)riga.LastCellNum, 0)).Select(c => formato.FormatCellValue(riga.GetCell(c))).ToArray());
                }
                return CreaTabellaTracciatoStandard(righe[0], righe.Skip(1));
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione<DataTable>(EsitoOperazioneEnum.errore, $"Errore nella lettura del file Excel '{pPercorsoFile}': {ex.Message}");
            }
        }

        /// <summary>
        /// Tabella con le colonne del modello standard, valorizzate dalle colonne del file con lo stesso titolo; righe vuote escluse
        /// </summary>
        static CEsitoOperazione<DataTable> CreaTabellaTracciatoStandard(string[] pIntestazioni, IEnumerable<string[]> pRighe)
        {
            // For each standard column this finds the index of the first header equal to it,
            // ignoring case and surrounding spaces, or -1. For example, headers "CAP;nome;Codice
            // Fiscale" give indici[0]=1, indici[1]=2, indici[7]=0 and -1 elsewhere.
            int[] indici = _colonneTracciatoStandard.Select(c => Array.FindIndex(pIntestazioni, i => string.Equals(i.Trim(), c, StringComparison.OrdinalIgnoreCase))).ToArray();
            // Only Nome and Codice Fiscale are required as headers. A file with just a Partita Iva
            // column is rejected here, even though the import can fall back to that column.
            if (indici[0] < 0 || indici[1] < 0)
                return new CEsitoOperazione<DataTable>(EsitoOperazioneEnum.errore, "Il file non ha le colonne 'Nome' e 'Codice Fiscale'. Le colonne del modello sono:\n" + string.Join(";", _colonneTracciatoStandard));
            DataTable dt = new DataTable();
            foreach (string colonna in _colonneTracciatoStandard)
                dt.Columns.Add(colonna);
            // Rows whose cells are all blank are skipped. A column absent from the file, or a row
            // shorter than the header, yields an empty string.
            foreach (string[] riga in pRighe.Where(r => r.Any(c => !string.IsNullOrWhiteSpace(c))))
                dt.Rows.Add(indici.Select(i => (object)(i >= 0 && i < riga.Length ? riga[i].Trim() : "")).ToArray());
            return new CEsitoOperazione<DataTable>(EsitoOperazioneEnum.ok, "Lettura file completata") { datoAggiuntivo = dt };
        }

        /// <summary>
        /// Aggiunge al profilo i soggetti delle righe della tabella (colonne del modello standard). Le righe senza codice fiscale
        /// (né partita iva) e quelle di soggetti già presenti nel profilo non sono importate e finiscono in pErroriRiga.
        /// </summary>
        public static CEsitoOperazione<int> ImportazioneCondominiTracciatoStandard(DataTable pDati, CConfigurazioneProfilo pProfilo, out List<string> pErroriRiga, out int pImportati)
        {
            CEsitoOperazione<int> esito = new CEsitoOperazione<int>(EsitoOperazioneEnum.ok, "Importazione soggetti fiscali");
            // Both out values are set before the try, so callers get them even when an exception
            // ends the loop. Subjects added before that point stay in the profile.
            pErroriRiga = new List<string>();
            pImportati = 0;
            try
            {
                int numeroRiga = 1; // la riga 1 del file è l'intestazione
                foreach (DataRow r in pDati.Rows)
                {
                    numeroRiga++;
                    // Codice Fiscale is used when non-empty, otherwise Partita Iva, uppercased
                    // either way. If both are empty the row is reported and skipped.
                    string cf = (r["Codice Fiscale"].ToString() != "" ? r["Codice Fiscale"].ToString() : r["Partita Iva"].ToString()).ToUpper();
                    if (cf == "")
                    {
                        pErroriRiga.Add($"Riga {numeroRiga}: codice fiscale mancante, soggetto '{r["Nome"]}' non importato");
                        continue;
                    }
                    // The check runs against the live list, so a code repeated later in the same
                    // file is also rejected, because its first occurrence has already been added.
                    if (pProfilo.listaCondominiAmministrati.Any(s => string.Equals(s.cf_piva, cf, StringComparison.OrdinalIgnoreCase)))
                    {
                        pErroriRiga.Add($"Riga {numeroRiga}: il soggetto con codice fiscale {cf} è già presente nel profilo, non importato");
                        continue;
                    }
                    // Defaults: an empty representative code takes the administrator's
                    // cf_piva_amm, an empty Nazione becomes "IT", and spaces are removed from
                    // IBAN. The catastal code is looked up from the comune name.
                    pProfilo.listaCondominiAmministrati.Add(new CSoggettoFiscale(r["Nome"].ToString(), cf)
                    {
                        codice_fiscale_rappresentante = r["Codice Fiscale Legale Rappresentante"].ToString() != "" ? r["Codice Fiscale Legale Rappresentante"].ToString().ToUpper() : pProfilo.cf_piva_amm,
                        presso = r["Presso"].ToString(),
                        indirizzo = r["Indirizzo"].ToString(),
                        civico = r["Civico"].ToString(),
                        cap = r["CAP"].ToString(),
                        comune = r["Comune"].ToString(),
                        codice_catastale_comune = CIstanzaScraping.OttieniCodiceCatastaleDaNome(r["Comune"].ToString()),
                        localita = r["Localita"].ToString(),
                        provincia = r["Provincia"].ToString(),
                        nazione = r["Nazione"].ToString() != "" ? r["Nazione"].ToString() : "IT",
                        iban = r["IBAN"].ToString().Replace(" ", ""),
                        nuovo_soggetto = true,
                        aggiunto = true,
                        dataora_ultima_modifica = DateTime.Now
                    });
                    pImportati++;
                }
                // This is set only when the loop completes. After an exception the result carries
                // no count, and pImportati holds the number of rows added so far.
                esito.datoAggiuntivo = pImportati;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "Errore imprevisto nell'importazione dei soggetti fiscali");
            }
            return esito;
        }
    }
}
