/*
 * Reads a people spreadsheet and turns each row with a filled first cell into a CNominativoCSV
 * inside a CRisultatoLetturaAnagrafiche, which is returned as the datoAggiuntivo of the outcome.
 * The constructor lists nine expected headings, but LetturaDati reads cells by column position 0
 * to 8, so the column order of the sheet decides which field gets which value. A failed load or
 * any exception is recorded as an error sub-outcome on the returned outcome instead of being
 * thrown.
 */
using SolteDex.Classi;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using System;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    /// <summary>
    /// Secondo file 'Persone' di Millesimo: i dati anagrafici e il ruolo di ogni persona per interno.
    /// Email, telefoni, tipo e piano vengono dal file 'Persone 1' (CFilePersoneMillesimo1), unito per interno dal wizard.
    /// </summary>
    public class CFilePersoneMillesimo2 : CFileExcel
    {
        public override string GetTipoFilePerUtente()
        {
            return "File 'Persone 2'";
        }

        public CFilePersoneMillesimo2() : base()
        {
            AggiungiIntestazioneAttesa("PERSONA");
            AggiungiIntestazioneAttesa("INTERNO");
            AggiungiIntestazioneAttesa("RUOLO");
            AggiungiIntestazioneAttesa("CODICE FISCALE");
            AggiungiIntestazioneAttesa("PARTITA IVA");
            AggiungiIntestazioneAttesa("INDIRIZZO");
            AggiungiIntestazioneAttesa("CAP");
            AggiungiIntestazioneAttesa("CITTA'");
            AggiungiIntestazioneAttesa("PROV.");
        }

        public override async Task<CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            var esito = new CEsitoOperazione<TOggettoRisultato>(EsitoOperazioneEnum.OKCONDATI, TipoErroreEnum.Nessuno, "Lettura dati da tracciato '" + this.GetTipoFilePerUtente() + "'");
            var oggettoRisultato = new CRisultatoLetturaAnagrafiche();
            // If TOggettoRisultato is not a type CRisultatoLetturaAnagrafiche can be cast to, as
            // yields null, and the rows read are not reachable from the returned outcome.
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;

            // righeCounter counts every data row, blank ones included; imported rows are
            // righeCounter minus righeScartateCounter (for example, 10 rows with 2 blank give 8
            // imported and 2 discarded).
            int righeCounter = 0;
            int righeScartateCounter = 0;
            try
            {
                var esitoExcel = await base.LeggiInteroFileExcel(pFilePath);
                // On a failed load it returns at once, with the result object still empty.
                if (esitoExcel.IsOk == false)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERRORE, $"Errore durante la lettura del file '{pFilePath}': {esitoExcel.descrizione}"), true);
                    return esito;
                }

                foreach (System.Data.DataRow row in esitoExcel.datoAggiuntivo.Rows)
                {
                    righeCounter++;
                    // Only the first cell (PERSONA) decides whether a row is blank; other empty
                    // cells are kept as empty strings.
                    if (string.IsNullOrWhiteSpace(row[0].ToString()))
                    {
                        righeScartateCounter++;
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.INFORMATIVO, $"Riga ({righeCounter}) vuota trovata nel file. Ignorata."), true);
                        continue;
                    }
                    // Cells follow the constructor order: 0 PERSONA to RagioneSociale, 1 INTERNO
                    // to Interno, through 8 PROV. to Provincia.
                    oggettoRisultato.Nominativi.Add(new CNominativoCSV()
                    {
                        RagioneSociale = row[0].ToString(),
                        Interno = row[1].ToString(),
                        Ruolo = row[2].ToString(),
                        CodiceFiscale = row[3].ToString(),
                        PartitaIva = row[4].ToString(),
                        Indirizzo = row[5].ToString(),
                        Cap = row[6].ToString(),
                        Citta = row[7].ToString(),
                        Provincia = row[8].ToString(),
                    });
                }

                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.OKCONDATI,
                    $"Lettura anagrafiche da excel completata correttamente. Righe importate {righeCounter - righeScartateCounter}. Righe scartate {righeScartateCounter}"), true);
            }
            catch (Exception ex)
            {
                // Reading stops at the failing row, the rows already added stay in Nominativi, and
                // righeCounter reports the row reached.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERRORE, $"Errore imprevisto durante la lettura del file anagrafiche, alla riga {righeCounter} '{pFilePath}': {ex.Message}"), true);
            }
            return esito;
        }
    }
}
