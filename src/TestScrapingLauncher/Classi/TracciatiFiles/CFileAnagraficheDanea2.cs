/*
 * Maps each row of a contact spreadsheet to a CNominativoCSV through columns 0 to 20, read by
 * position. LetturaDati loads the whole sheet through the CFileExcel base. It drops rows with
 * neither name nor fiscal code and counts rows without a fiscal code. Its messages become
 * sub-results of one CEsitoOperazione, whose datoAggiuntivo is the CRisultatoLetturaAnagrafiche
 * being filled. No unit fields are read, and there is no first-column check or extra verification.
 */
using SolteDex.Classi;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using NPOI.Util;
using System;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    public class CFileAnagraficheDanea2 : CFileExcel
    {
        public override string GetTipoFilePerUtente()
        {
            return "Tracciato a 21 colonne";
        }

        public CFileAnagraficheDanea2() : base()
        {
            // Definisco intestazioni attese hUnivoche per capire se il file è giusto
            AggiungiIntestazioneAttesa("Denominazione");
            AggiungiIntestazioneAttesa("Titolo");
            AggiungiIntestazioneAttesa("Indirizzo");
            AggiungiIntestazioneAttesa("CAP");
            AggiungiIntestazioneAttesa("Città");
            AggiungiIntestazioneAttesa("Prov");
        }

        /// <summary>
        /// The result object is created first and returned on every path: failed load, caught
        /// exception, or all rows read.
        /// </summary>
        public override async Task<CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            var esito = new CEsitoOperazione<TOggettoRisultato>(EsitoOperazioneEnum.OKCONDATI, TipoErroreEnum.Nessuno, "Lettura dati da tracciato '" + this.GetTipoFilePerUtente() + "'");
            var oggettoRisultato = new CRisultatoLetturaAnagrafiche();
            // If TOggettoRisultato is not a type CRisultatoLetturaAnagrafiche converts to by
            // reference, the 'as' cast gives null and the caller gets no data object.
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;


            // The list comes from the result object and is written back onto it after the loop.
            var nominativi = oggettoRisultato.Nominativi;

            int righeCounter = 0;
            int righeScartateCounter = 0;
            int righeSenzaCF = 0;

            // Lettura file
            try
            {
                var esitoExcel = await base.LeggiInteroFileExcel(pFilePath);
                // A failed load adds an ERRORE sub-result carrying the base description and
                // returns before any row is read.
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

                // Lettura di tutte le righe
                foreach (System.Data.DataRow row in esitoExcel.datoAggiuntivo.Rows)
                {
                    // Counted before mapping, so data rows are numbered from 1 in the discard
                    // message and in the catch message.
                    righeCounter++;
                    // The highest index read is 20, so the table needs at least 21 columns; fewer
                    // makes the DataRow indexer throw on row 1. Columns 12 and 15 are skipped, and
                    // empty cells come as DBNull, which maps to an empty string.
                    CNominativoCSV nominativo = null;

                    // Creo il nominativo anche se non ho codice fiscale
                    nominativo = new CNominativoCSV()
                    {
                        RagioneSociale = row[0].ToString(),                 // A
                        Titolo = row[1].ToString(),                         // B
                        Indirizzo = row[2].ToString(),                      // C
                        Cap = row[3].ToString(),                            // D
                        Citta = row[4].ToString(),                          // E
                        Provincia = row[5].ToString(),                      // F
                        CodiceNazione = row[6].ToString(),                  // G
                        CodiceFiscale = row[7].ToString(),                  // H
                        PartitaIva = row[8].ToString(),                     // I
                        Tel1 = row[9].ToString(),                           // J
                        Tel2 = row[10].ToString(),                          // K
                        Tel3 = row[11].ToString(),                          // L
                        Email1 = row[13].ToString(),                        // N
                        Pec = row[14].ToString(),                           // O
                        IndirizzoPostale = row[16].ToString(),              // Q
                        CapPostale = row[17].ToString(),                    // R
                        CittaPostale = row[18].ToString(),                  // S
                        ProvinciaPostale = row[19].ToString(),              // T
                        CodiceNazionePostale = row[20].ToString(),          // U
                    };


                    // Avviso di righe scartate
                    if (string.IsNullOrEmpty(nominativo.RagioneSociale) && string.IsNullOrEmpty(nominativo.CodiceFiscale))
                    {
                        // Dropped only when both name and fiscal code are empty: a row with just a
                        // fiscal code, or just a name, is kept.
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
                        // A kept row without a fiscal code is still added; it only raises the
                        // count behind the warning after the loop.
                        if (string.IsNullOrEmpty(nominativo.CodiceFiscale))
                        {
                            righeSenzaCF++;
                        }
                        if (nominativo != null)
                        {
                            nominativi.Add(nominativo);
                        }
                    }
                }

                // The warning is added once with the total count, and only when it is above zero.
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
                // The imported figure counts every row, dropped ones included: 20 rows with 5
                // empty report "importate 20" and "scartate 5", with 15 in the list.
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
                // The exception ends the loop and becomes an ERRORE sub-result naming the current
                // row; it is not rethrown, and earlier rows stay in the result.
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
