/*
 * Reads a people spreadsheet where a row with an empty first column continues the last kept row.
 * Its blank cells are filled from that row before mapping, and the filled values are written into
 * the table. VerificaTracciatoFile runs the CFileExcel check and, on success, replaces its
 * description with a notice that a second 'Persone 2' file is needed. LetturaDati maps name,
 * email, split phone, unit type, floor and interior into CNominativoCSV. It drops rows without
 * name or fiscal code and collects messages as sub-results of one CEsitoOperazione holding the
 * CRisultatoLetturaAnagrafiche.
 */
using SolteDex.Classi;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    public class CFilePersoneMillesimo1 : CFileExcel
    {
        public override string GetTipoFilePerUtente()
        {
            return "File 'Persone 1'";
        }

        public CFilePersoneMillesimo1() : base()
        {
            // Definisco intestazioni attese hUnivoche per capire se il file è giusto
            AggiungiIntestazioneAttesa("PERSONA");
            AggiungiIntestazioneAttesa("EMAIL");
            AggiungiIntestazioneAttesa("TEL./CELL.");
            AggiungiIntestazioneAttesa("TITOLO");
            AggiungiIntestazioneAttesa("TIPO");
            AggiungiIntestazioneAttesa("PIANO");
            AggiungiIntestazioneAttesa("INTERNO");
        }

        /// <summary>
        /// On success the base description is overwritten rather than appended to; a failed check
        /// is returned as the base produced it.
        /// </summary>
        protected override async Task<CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
        {
            var esito = await base.VerificaTracciatoFile(pFilePath);
            if (esito.IsOk)
            {
                esito.descrizione = "\r\n" +
                    "Per questo tipo di file ti avvisiamo che è necessario specificare anche il secondo file 'Persone 2'\r\n" +
                    "contenente ulteriori dati utili.\r\n";
            }
            return esito;
        }

        /// <summary>
        /// The result object is returned on every path; rows added before a caught exception remain
        /// in it.
        /// </summary>
        public override async Task<CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            var esito = new CEsitoOperazione<TOggettoRisultato>(EsitoOperazioneEnum.OKCONDATI, TipoErroreEnum.Nessuno, "Lettura dati da tracciato '" + this.GetTipoFilePerUtente() + "'");
            var oggettoRisultato = new CRisultatoLetturaAnagrafiche();
            // If TOggettoRisultato is not a type CRisultatoLetturaAnagrafiche converts to by
            // reference, the 'as' cast gives null.
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;


            var nominativi = oggettoRisultato.Nominativi;

            int righeCounter = 0;
            int righeScartateCounter = 0;
            int righeSenzaCF = 0;

            // Lettura file
            try
            {
                var esitoExcel = await base.LeggiInteroFileExcel(pFilePath);
                if (esitoExcel.IsOk == false)
                {
                    // Errore durante la lettura di una riga del file
                    esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.ERRORE,
                                $"Errore durante la lettura del file '{pFilePath}': {esitoExcel.descrizione}"
                            )
                        , true);
                    return esito;
                }

                // Only kept rows update the cache, so a fully blank or dropped row never becomes
                // the source for the next row.
                System.Data.DataRow lastRow = null; // A volte ci sono delle righe che non hanno gli stessi valori dei condomini. Per non dover ricopiare ogni volta, cache dell'ultima riga che aveva valori
                var table = esitoExcel.datoAggiuntivo;


                // Lettura di tutte le righe
                foreach (System.Data.DataRow row in table.Rows)
                {
                    righeCounter++;


                    // Ricopio da precedente riga
                    if ((lastRow != null) && string.IsNullOrEmpty(row[0].ToString()) &&
                        !row.ItemArray.All(c => string.IsNullOrWhiteSpace(c?.ToString()))) 
                    {
                        for (int cx = 0; cx < table.Columns.Count; cx++)
                        {
                            // A cell counts as missing when it is DBNull or holds only whitespace,
                            // so a single space is replaced too.
                            if ((row.IsNull(cx)==true) ||
                                (string.IsNullOrWhiteSpace(row[cx]?.ToString())==true))
                            {
                                CIstanzaScraping.LogIfDebugging($"Valore cella attuale: {row[cx].ToString()} Valore cella prec: {lastRow[cx]}");
                                // The value is written into the table's own row, so after filling
                                // this row is complete. Once kept, it passes its inherited values
                                // to the next partial row.
                                row[cx] = lastRow[cx];

                            }
                        }

                    }


                    // Column 2 is split on '§' by CUtility.SplitMultiValue with 2; the first two
                    // elements become Tel1 and Tel2. If fewer than two come back, the indexer
                    // throws and the catch reports the row.
                    var elements = SolteDex.Classi.CUtility.SplitMultiValue(row[2].ToString(), '§', 2);
                    CNominativoCSV nominativo = null;

                    // Column 3 is not read. CodiceFiscale is not assigned, so its value here is
                    // whatever CNominativoCSV gives it by default.
                    nominativo = new CNominativoCSV()
                    {                      
                        RagioneSociale = row[0].ToString(),
                        Email1 = row[1].ToString(),
                        Tel1 = elements[0],   // Cell
                        Tel2 = elements[1], 
                        TipoUi = row[4].ToString(),
                        Piano = row[5].ToString(),
                        Interno = row[6].ToString()
                    };


                    // Avviso di righe scartate
                    if (string.IsNullOrEmpty(nominativo.RagioneSociale) && string.IsNullOrEmpty(nominativo.CodiceFiscale))
                    {
                        // With CodiceFiscale unassigned, a row is dropped when its name is empty
                        // and that default is empty, as with a fully blank row that skipped
                        // filling.
                        righeScartateCounter++;
                        esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.INFORMATIVO,
                                $"Riga ({righeCounter}) vuota trovata nel file. Ignorata."
                            )
                        , true);
                    }
                    else
                    {
                        // The same default decides this count, so every kept row is counted unless
                        // CNominativoCSV sets a non-empty fiscal code.
                        if (string.IsNullOrEmpty(nominativo.CodiceFiscale))
                        {
                            righeSenzaCF++;
                        }
                        if (nominativo != null)
                        {
                            nominativi.Add(nominativo);
                        }
                        // Set only for kept rows, after any filling, so the next partial row
                        // copies from this completed row.
                        lastRow= row;
                    }
                }

                if (righeSenzaCF > 0)
                {
                    esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.INFORMATIVO,
                                $"Attenzione: {righeSenzaCF} nominativi del file anagrafiche non hanno il codice fiscale. " +
                                $"Saranno comunque generati come nominativi, ma non saranno usati per il completamento " +
                                $"delle anagrafiche del file telematico."
                            )
                        , true);
                }

                oggettoRisultato.Nominativi = nominativi;
                // The imported count includes dropped rows, so it can exceed the number of entries
                // in the list.
                esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.OKCONDATI,
                                $"Lettura anagrafiche da excel completata correttamente. Righe importate {righeCounter}. " +
                                $"Righe scartate {righeScartateCounter}"
                            )
                        , true);

            }
            catch (Exception ex)
            {
                // The exception ends the loop and is recorded as an ERRORE sub-result with the
                // current row; rows filled in the table before it keep their copied values.
                esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.ERRORE,
                                $"Errore imprevisto durante la lettura del file anagrafiche, " +
                                $"alla riga {righeCounter} '{pFilePath}': {ex.Message}"
                            )
                        , true);
            }

            return esito;
        }
    }
}
