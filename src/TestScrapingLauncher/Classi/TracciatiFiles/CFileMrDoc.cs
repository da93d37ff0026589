/*
 * Reads a MrDoc Excel export (first sheet only) into one condominium record plus one detail row
 * per cadastral line, then post-processes the details. Rows 0–1 of the sheet hold the condominium
 * header and values, row 2 holds the detail headers and rows from 3 onward hold the details. After
 * loading, owner rows that leave the unit columns blank inherit them from the last fully filled
 * row, addresses are split into street, civic number and floor, and each unit's ownership shares
 * are turned into percentages. Errors in the condominium part and in the detail part are recorded
 * as separate sub-results, so one failing does not stop the other.
 */
using System.Data;
using TestScrapingLauncher.Forms;
using SolteDex.Classi.Dati.ImportDatiDaGC;

namespace TestScrapingLauncher.Classi.TracciatiFiles;

/// <summary>
/// Result object returned through datoAggiuntivo: Condomini receives a single entry built from
/// sheet row 1, Dettagli one entry per non-null sheet row from index 3.
/// </summary>
public class CRisultatoLetturaMrDoc : IRisultatoLetturaFile
{
    public List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV> Condomini { get; set; } = new();
    public List<CRigaDettaglioExcelMrDoc> Dettagli { get; set; } = new();
}
public class CFileMrDoc : CFileExcel
{
    public override string GetTipoFilePerUtente()
        => "MrDoc";

    /// <summary>
    /// The expected header names are registered with the CFileExcel base, whose
    /// VerificaTracciatoFile this class reuses unchanged.
    /// </summary>
    public CFileMrDoc()
    {
        // Definisci le intestazioni tipiche del file MrDoc.
        AggiungiIntestazioneAttesa("Cod_cond");
        AggiungiIntestazioneAttesa("CF_cond");
        AggiungiIntestazioneAttesa("Nome_cond");
    }

    protected override async Task<SolteDex.Classi.CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
        => await base.VerificaTracciatoFile(pFilePath);

    /// <summary>
    /// Opens the file directly with NPOI instead of the base Excel reader, because the sheet holds
    /// two tables with different header rows.
    /// </summary>
    public override async Task<SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
    {
        // Keeps the method async although every step below is synchronous.
        await Task.CompletedTask;
        // Only a CTracciatoLeggiDatiContextMrDoc carries the ProfiliDaElaborare needed for the
        // administrator name; any other context ends the read with an error result.
        var context = pContext as CTracciatoLeggiDatiContextMrDoc;
        if (context == null)
        {
            return SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>.CreaEsitoErrore($"Context non valido per tracciato {GetTipoFilePerUtente()}.", SolteDex.Classi.TipoErroreEnum.Nessuno);
        }
        var retVal = new SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.Nessuno, $"Lettura dati da tracciato '{GetTipoFilePerUtente()}'");
        var risultatoLettura = new CRisultatoLetturaMrDoc();
        // If TOggettoRisultato is not CRisultatoLetturaMrDoc the cast yields null, so the caller
        // gets no data even though the local object is still filled.
        retVal.datoAggiuntivo = risultatoLettura as TOggettoRisultato;
        try
        {
            using (var fs = new FileStream(pFilePath, FileMode.Open, FileAccess.Read))
            {
                NPOI.SS.UserModel.IWorkbook workbook;
                // The workbook class is chosen by extension, compared in lower case: HSSF for .xls
                // and XSSF for .xlsx; any other extension adds an error and returns before the
                // final summary is assigned.
                if (System.IO.Path.GetExtension(pFilePath).ToLower() == ".xls")
                    workbook = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                else if (System.IO.Path.GetExtension(pFilePath).ToLower() == ".xlsx")
                    workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(fs);
                else
                {
                    retVal.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Il formato del file '{pFilePath}' non è supportato.\nAl momento sono supportati soltanto file .xls e file .xlsx"), true);
                    return retVal;
                }
                var sheet = workbook.GetSheetAt(0);
                try
                {
                    // Columns are read by position, so the condominium code, tax code and name
                    // must be the first three cells of sheet row 1.
                    var dtCondominio = LeggiDataTableCondominio(sheet);
                    var row = dtCondominio.Rows[0];
                    MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV condominioCsv = new();
                    condominioCsv.codice = row[0].ToString();
                    condominioCsv.c_fisc = row[1].ToString();
                    condominioCsv.nome = row[2].ToString();
                    // First throws when ProfiliDaElaborare is empty; that lands in the catch below
                    // as a condominium error.
                    var profiloDaElaborare = context.ProfiliDaElaborare.First();
                    condominioCsv.amministratore = profiloDaElaborare.ragsoc_amm;
                    risultatoLettura.Condomini.Add(condominioCsv);
                }
                catch (Exception ex)
                {
                    retVal.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Errore durante la lettura dei dati del condominio: {ex.Message}"),true);
                }
                // Runs even if the condominium block failed, so details can still be returned
                // alongside that error.
                try
                {
                    var dtAnagrafiche = LeggiDataTableAnagrafiche(sheet);
                    // Indexes up to 17 are read, so a header row with fewer than 18 cells throws
                    // here and the whole detail block is reported as an error.
                    foreach (System.Data.DataRow riga in dtAnagrafiche.Rows)
                    {
                        CRigaDettaglioExcelMrDoc newRow = new CRigaDettaglioExcelMrDoc();
                        newRow.Num = riga[0].ToString();
                        newRow.Foglio = riga[1].ToString();
                        newRow.Particella = riga[2].ToString();
                        newRow.Sub = riga[3].ToString();
                        newRow.Indirizzo = riga[4].ToString();
                        newRow.ZonaCens = riga[5].ToString();
                        newRow.Categoria = riga[6].ToString();
                        newRow.Classe = riga[7].ToString();
                        newRow.Consistenza = riga[8].ToString();
                        newRow.Rendita = riga[9].ToString();
                        // Reduces text such as "Euro 1.234,56" to "1234,56"; see PulisciRendita.
                        newRow.Rendita = PulisciRendita(newRow.Rendita);
                        newRow.Partita = riga[10].ToString();
                        newRow.AltriDati = riga[11].ToString();
                        newRow.NominativoODenominazione = riga[13].ToString();
                        // Fills Cognome, Nome and birth data from the raw name text; a false
                        // result just leaves those fields unset.
                        ParsingNominativoODenominazione(newRow);
                        newRow.CodiceFiscale = riga[14].ToString();
                        newRow.Titolarita = riga[15].ToString();
                        newRow.Quota = riga[16].ToString();
                        newRow.AltriDati2 = riga[17].ToString();
                        risultatoLettura.Dettagli.Add(newRow);
                    }

                    // Holds the last row with unit data; it is the same object in Dettagli, so the
                    // address split applied to it below is what later rows copy.
                    CRigaDettaglioExcelMrDoc? datoRigaPadre = null;
                    foreach (var item in risultatoLettura.Dettagli)
                    {
                        if (string.IsNullOrEmpty(item.Num) &&
                           string.IsNullOrEmpty(item.Foglio) &&
                           string.IsNullOrEmpty(item.Particella) &&
                           string.IsNullOrEmpty(item.Sub) &&
                           string.IsNullOrEmpty(item.Indirizzo) &&
                           string.IsNullOrEmpty(item.ZonaCens) &&
                           string.IsNullOrEmpty(item.Categoria) &&
                           string.IsNullOrEmpty(item.Classe) &&
                           string.IsNullOrEmpty(item.Consistenza) &&
                           string.IsNullOrEmpty(item.Rendita))
                        {
                            // Rows with blank unit columns before any filled row stay blank.
                            if (datoRigaPadre != null)
                            {
                                item.Num = datoRigaPadre.Num;
                                item.Foglio = datoRigaPadre.Foglio;
                                item.Particella = datoRigaPadre.Particella;
                                item.Sub = datoRigaPadre.Sub;
                                item.Indirizzo = datoRigaPadre.Indirizzo;
                                item.ZonaCens = datoRigaPadre.ZonaCens;
                                item.Categoria = datoRigaPadre.Categoria;
                                item.Classe = datoRigaPadre.Classe;
                                item.Consistenza = datoRigaPadre.Consistenza;
                                item.Rendita = datoRigaPadre.Rendita;
                                // Civico and Piano are copied because the parent's Indirizzo was
                                // already split; ParsingIndirizzo on the copied street finds no
                                // "n." or "Piano" and leaves these values alone.
                                item.Civico = datoRigaPadre.Civico;
                                item.Piano = datoRigaPadre.Piano;
                            }
                        }
                        else
                        {
                            datoRigaPadre = item;
                        }
                        // Called for every row after the copy, so parent rows are split first and
                        // their pieces then flow to the rows that follow.
                        ParsingIndirizzo(item);
                    }
                    // Must run after the fill-down, since grouping uses Num, Foglio, Particella
                    // and Sub that blank rows only get from their parent.
                    CalcolaPercentualiProprieta(risultatoLettura.Dettagli);

                }
                catch (Exception ex)
                {
                    retVal.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Errore durante la lettura dei dati delle anagrafiche: {ex.Message}"),true);
                }


            }
            // The closing message depends on IsOk after both blocks have added their sub-results.
            if (retVal.IsOk)
                retVal.AssegnaEsito(SolteDex.Classi.EsitoOperazioneEnum.OK, $"Lettura excel completata correttamente");
            else
                retVal.AssegnaEsito(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Lettura excel completata con errori");

        }
        catch (Exception ex)
        {
            retVal.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Errore imprevisto durante la lettura del file excel '{pFilePath}' - {ex.ToString()}"),true);
        }
        return retVal;
    }

    #region Calcola Percentuali
    /// <summary>
    /// Accepts a fraction "n/d" or a plain number; blank text, a zero denominator, more than one
    /// slash or non-numeric parts give false with result 0.
    /// </summary>
    private static bool TryConvertQuotaToDecimal(string quota, out decimal result)
    {
        result = 0;

        try
        {
            if (string.IsNullOrWhiteSpace(quota))
                return false;

            // Formati tipici: "1/3", "40", ecc.
            if (quota.Contains("/"))
            {
                var parts = quota.Split('/');
                if (parts.Length == 2 &&
                    decimal.TryParse(parts[0], out decimal numeratore) &&
                    decimal.TryParse(parts[1], out decimal denominatore) &&
                    denominatore != 0)
                {
                    // For "1/3" this gives 0.333…; for "40" the else branch returns 40, so a
                    // unit's shares are only comparable when written in the same form.
                    result = numeratore / denominatore;
                    return true;
                }
            }
            else if (decimal.TryParse(quota, out decimal val))
            {
                result = val;
                return true;
            }
        }
        catch (Exception) { /* ignora eventuali eccezioni */ }

        return false;
    }
    /// <summary>
    /// Percentages are relative to the sum of the parsable shares in each unit, so "1/2" and "1/4"
    /// become 66.67 and 33.33.
    /// </summary>
    private void CalcolaPercentualiProprieta(List<CRigaDettaglioExcelMrDoc> Dettagli)
    {
        // Raggruppa per la chiave (Num, Foglio, Particella, Sub)
        var groups = Dettagli
            .GroupBy(dett => new
            {
                dett.Num,
                dett.Foglio,
                dett.Particella,
                dett.Sub
            })
            .ToList();

        foreach (var group in groups)
        {
            // 1) Somma delle quote nel gruppo
            decimal sommaQuote = 0;
            foreach (var riga in group)
            {
                if (TryConvertQuotaToDecimal(riga.Quota, out decimal q))
                {
                    sommaQuote += q;
                }
            }

            // 2) Calcola e assegna la percentuale di proprietà per ogni riga
            var righeNelGruppo = group.ToList();
            decimal sommaPercentualeAssegnata = 0;

            foreach (var riga in righeNelGruppo)
            {
                // Rows with an unreadable share, or groups whose shares sum to zero, get 0
                // percent.
                if (TryConvertQuotaToDecimal(riga.Quota, out decimal quotaValore) && sommaQuote > 0)
                {
                    // Calcolo puro della percentuale
                    decimal percentualeRaw = (quotaValore / sommaQuote) * 100;
                    // Arrotonda a 2 decimali
                    riga.PercentualeProprieta = Math.Round(percentualeRaw, 2);
                    sommaPercentualeAssegnata += riga.PercentualeProprieta;
                }
                else
                {
                    riga.PercentualeProprieta = 0;
                }
            }

            // 3) Aggiustamento al massimo sulla prima riga, così da raggiungere 100.00
            decimal differenza = 100 - sommaPercentualeAssegnata;
            // Arrotonda di nuovo a 2 cifre per evitare piccoli errori di virgola mobile
            differenza = Math.Round(differenza, 2);

            if (differenza != 0)
            {
                // Example: three rows with "1/3" each round to 33.33, summing to 99.99; the 0.01
                // gap goes to the first row, giving 33.34. When every row has 0, the whole 100
                // lands on the first row.
                righeNelGruppo[0].PercentualeProprieta += differenza;
            }
        }
    }
    #endregion
    #region Lettura da Excel ad un data table
    /// <summary>
    /// Column names come from the header texts in row index 2; a repeated non-empty header makes
    /// Columns.Add throw, which the caller reports as a detail error.
    /// </summary>
    private static DataTable LeggiDataTableAnagrafiche(NPOI.SS.UserModel.ISheet sheet)
    {
        DataTable dt = new DataTable();
        var headerRow = sheet.GetRow(2);
        for (int col = 0; col < headerRow.LastCellNum; col++)
        {
            dt.Columns.Add(headerRow.GetCell(col)?.ToString());
        }

        // Null rows are skipped, but rows whose cells are all empty are still added, with empty
        // strings.
        for (int rowIndex = 3; rowIndex <= sheet.LastRowNum; rowIndex++)
        {
            var row = sheet.GetRow(rowIndex);
            if (row == null)
                continue;
            DataRow dataRow = dt.NewRow();
            // Cells beyond the header width are dropped; unset DataRow fields stay DBNull, whose
            // ToString gives an empty string to the caller.
            for (int col = 0; col < row.LastCellNum && col < dt.Columns.Count; col++)
            {
                dataRow[col] = row.GetCell(col)?.ToString();
            }
            dt.Rows.Add(dataRow);
        }
        return dt;
    }
    /// <summary>
    /// Reads only row 1 under the headers in row 0; a missing row makes the property access throw,
    /// reported by the caller's catch.
    /// </summary>
    private static DataTable LeggiDataTableCondominio(NPOI.SS.UserModel.ISheet sheet)
    {
        DataTable dt = new DataTable();
        var headerRow = sheet.GetRow(0);
        for (int col = 0; col < headerRow.LastCellNum; col++)
        {
            dt.Columns.Add(headerRow.GetCell(col)?.ToString());
        }
        var row = sheet.GetRow(1);
        DataRow dataRow = dt.NewRow();
        for (int col = 0; col < row.LastCellNum && col < dt.Columns.Count; col++)
        {
            dataRow[col] = row.GetCell(col)?.ToString();
        }
        dt.Rows.Add(dataRow);
        return dt;
    }
    #endregion
    #region Funzioni di Parsing
    /// <summary>
    /// Metodo STATIC per "pulire" uno stringa che contiene rendite con simboli, parole o altri valori.
    /// Funziona estraendo solo un valore numerico dalla stringa.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private static string PulisciRendita(string input)
    {
        try
        {
            // Matches Italian-formatted amounts with a decimal comma and optional dot thousands
            // separators, then removes the dots; text without a decimal comma, such as "500", is
            // returned unchanged.
            var match = System.Text.RegularExpressions.Regex.Match(input, @"\d+(\.\d{3})*,\d+");
            return match.Success ? match.Value.Replace(".", "") : input;
        }
        catch (Exception ex)
        {
            return input;
        }
    }
    private static bool ParsingIndirizzo(CRigaDettaglioExcelMrDoc pDettaglio)
    {
        try
        {
            string Input = pDettaglio.Indirizzo?.Trim();
            if (string.IsNullOrEmpty(Input))
                return false;
            // "VIA ROMA n. 12 Piano T" splits into "VIA ROMA", " 12 " and " T", giving Indirizzo
            // "VIA ROMA", Civico "12" and Piano "T".
            string[] parts = Input.Split(["n.", "Piano"], StringSplitOptions.None);
            if (parts.Length < 2)
                return false;
            pDettaglio.Indirizzo = parts[0].Trim();
            // Only the first word after the separator is kept as the civic number, so "12 int. 3"
            // yields "12".
            string[] parts2 = parts[1].Trim().Split(' ');
            pDettaglio.Civico = parts2[0].Trim();
            if (parts.Length > 2)
            {
                pDettaglio.Piano = parts[2].Trim();
            }
            else
                pDettaglio.Piano = string.Empty;
            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
    private static bool ParsingNominativoODenominazione(CRigaDettaglioExcelMrDoc pDettaglio)
    {
        try
        {
            // Collapses runs of whitespace so the single-space splits below line up.
            string input = System.Text.RegularExpressions.Regex.Replace(pDettaglio.NominativoODenominazione, @"\s+", " ").Trim();

            // Cerca la chiave presente: "nata a" o "nato a"
            string? chiave = new[] { "nata a", "nato a" }.FirstOrDefault(k => input.Contains(k));
            if (chiave == null)
                return false;

            // Dividi in parte anagrafica e parte di nascita
            string[] partiPrincipali = input.Split([chiave], StringSplitOptions.None);
            // A second occurrence of the key gives three parts and the method stops without
            // setting anything.
            if (partiPrincipali.Length != 2)
                return false;

            // Parte anagrafica
            string[] anagrafica = partiPrincipali[0].Trim().Split(' ');
            if (anagrafica.Length < 2)
                return false;

            // Lista di cognomi composti comuni
            string[] cognomiComposti = { "DI", "DE", "DEL", "DELLO", "DELLA", "DALLA", "DALLI", "DELLI",
                                         "DEGLI", "LA", "LI", "LE", "LO", "DA", "DAL", "DOS", "VAN", "VON" };

            // Se ci sono solo 2 parti, allora cognome = parte[0], nome = parte[1]
            if (anagrafica.Length == 2)
            {
                pDettaglio.Cognome = anagrafica[0];
                pDettaglio.Nome = anagrafica[1];
            }
            else
            {
                // Se la prima parola è in lista di cognomi composti oppure di lunghezza <= 3
                // prenderemo le prime due parole come cognome e il resto come nome
                // altrimenti solo la prima parola come cognome e le restanti come nome
                if (cognomiComposti.Contains(anagrafica[0].ToUpper()) || anagrafica[0].Length <= 3)
                {
                    pDettaglio.Cognome = $"{anagrafica[0]} {anagrafica[1]}";
                    pDettaglio.Nome = string.Join(" ", anagrafica.Skip(2));
                }
                else
                {
                    pDettaglio.Cognome = anagrafica[0];
                    pDettaglio.Nome = string.Join(" ", anagrafica.Skip(1));
                }
            }

            // Parte di nascita
            string[] datiNascita = partiPrincipali[1]
                .Trim()
                .Split(new[] { "(", ")", "il" }, StringSplitOptions.RemoveEmptyEntries);

            // Devono esserci almeno 3 segmenti: comune, provincia, data
            if (datiNascita.Length < 3)
                return false;

            // Assegna i valori
            pDettaglio.ComuneNascita = datiNascita[0].Trim();
            pDettaglio.ProvinciaNascita = datiNascita[1].Trim();
            pDettaglio.DataNascita = datiNascita[3].Trim();

            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
    #endregion
}
