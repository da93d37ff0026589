/*
 * Reads a chart of accounts from an Excel sheet through the CFileExcel generic reader and turns it
 * into a flat list of CPianoDeiContiCSV entries, one per account line. Rows are classified by
 * which of the first five columns are filled: a chapter row opens a new numbered chapter, and each
 * following account row is stored with that chapter's fields plus its own running sub-chapter
 * number. Chapter rows themselves are not added to the list.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi.Dati.ImportDatiDaGC;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    // OggettoRisultato specifico per questo tracciato.
    public class CRisultatoLetturaPianoDeiConti : IRisultatoLetturaFile
    {
        public List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CPianoDeiContiCSV> PianoDeiConti { get; set; } = new();
    }

    // Implementazione specifica per tracciato "piano dei conti".
    // Si utilizza la lettura generica degli Excel (es. tramite NPOI tramite la classe CFileExcel)
    public class CPianoDeiContiMillesimo : CFileExcel
    {
        public override string GetTipoFilePerUtente()
            => "File piano dei conti";

        public CPianoDeiContiMillesimo()
        {
            // Definisci le intestazioni tipiche del file piano dei conti.
            AggiungiIntestazioneAttesa("GRUPPO");
            AggiungiIntestazioneAttesa("CAPITOLO");
            AggiungiIntestazioneAttesa("TIPO");
            AggiungiIntestazioneAttesa("COMPETENZA");
            AggiungiIntestazioneAttesa("FORNITORE");
        }
        // Implementazione della lettura dati: converte i dati letti in oggetti CPianoDeiContiCSV
        public override async Task<SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            // Starts as OK; errors are only added as sub-results.
            var esito = new SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>(SolteDex.Classi.EsitoOperazioneEnum.OK, SolteDex.Classi.TipoErroreEnum.Nessuno, $"Lettura dati da tracciato '{GetTipoFilePerUtente()}'");
            var tOggetto = new CRisultatoLetturaPianoDeiConti();
            esito.datoAggiuntivo = tOggetto as TOggettoRisultato;
            List<CPianoDeiContiCSV> pianoDeiConti = tOggetto.PianoDeiConti;
            int righeCounter = 0;
            int righeScartateCounter = 0;

            try
            {
                // LeggiInteroFileExcel supplies the whole sheet as a DataTable; a failure there
                // ends the read with its description.
                var esitoExcel = await LeggiInteroFileExcel(pFilePath);
                if (!esitoExcel.IsOk)
                {
                    esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Errore durante la lettura del file '{pFilePath}': {esitoExcel.descrizione}"), true);
                    return esito;
                }
                var dataTable = esitoExcel.datoAggiuntivo;
                // Converti le righe in oggetti CPianoDeiContiCSV.
                CPianoDeiContiCSV? capitolo = null;
                int CodiceCapitolo = 0;
                int CodiceSottoCapitolo = 0;
                // Each row needs at least five columns, otherwise the index access throws and the
                // catch reports the row count reached.
                foreach (System.Data.DataRow row in dataTable.Rows)
                {
                    righeCounter++;
                    var col1 = row[0]?.ToString()?.Trim();
                    var col2 = row[1]?.ToString()?.Trim();
                    var col3 = row[2]?.ToString()?.Trim();
                    var col4 = row[3]?.ToString()?.Trim();
                    var col5 = row[4]?.ToString()?.Trim();
                    // Verifica se la riga corrente identifica un capitolo
                    if (!string.IsNullOrEmpty(col1) && !string.IsNullOrEmpty(col2) && string.IsNullOrEmpty(col3) && string.IsNullOrEmpty(col4) && string.IsNullOrEmpty(col5))
                    {
                        // È un nuovo capitolo
                        CodiceCapitolo++;
                        CodiceSottoCapitolo = 0;
                        // Held only as a template for the accounts that follow; chapters are
                        // numbered 1, 2, … in sheet order.
                        capitolo = new CPianoDeiContiCSV
                        {
                            id_bilancio = "",
                            CodCond = "",
                            NomeBreveEsercizio = "",
                            id_capitolo = CodiceCapitolo.ToString(),
                            Tipo = "",
                            Codice = CodiceCapitolo,
                            NomeCapitolo = col2 ?? "",
                            id_tabella = col2,
                            CodiceTabella = "",
                            id_sottocapitolo = "",
                            CodiceSottocapitolo = 0,
                            NomeSottocapitolo = "",
                            ImportoPrev = "0"

                        };
                    }
                    else if (capitolo != null && (!string.IsNullOrEmpty(col1) &&
                              !string.IsNullOrEmpty(col2) &&
                              !string.IsNullOrEmpty(col3) &&
                              !string.IsNullOrEmpty(col4)))
                    {

                        CodiceSottoCapitolo++;
                        var conto = new CPianoDeiContiCSV
                        {
                            id_bilancio = capitolo.id_bilancio,
                            id_sottocapitolo = $"{capitolo.id_capitolo}_{CodiceSottoCapitolo}",
                            CodCond = capitolo.CodCond,
                            NomeBreveEsercizio = capitolo.NomeBreveEsercizio,
                            id_capitolo = capitolo.id_capitolo,
                            Tipo = col3,
                            Codice = capitolo.Codice,
                            NomeCapitolo = capitolo.NomeCapitolo,
                            id_tabella = capitolo.id_tabella,
                            CodiceTabella = capitolo.CodiceTabella,
                            CodiceSottocapitolo = CodiceSottoCapitolo,
                            NomeSottocapitolo = col2,
                            ImportoPrev = "0"

                        };
                        pianoDeiConti.Add(conto);
                    }
                }

                // righeCounter counts every row read, including skipped ones.
                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.OK, $"Lettura completata. Righe importate {righeCounter}. Righe scartate {righeScartateCounter}"), true);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Errore imprevisto durante la lettura del file piano dei conti, alla riga {righeCounter} '{pFilePath}': {ex.Message}"),true);
            }
            return esito;
        }


    }
}
