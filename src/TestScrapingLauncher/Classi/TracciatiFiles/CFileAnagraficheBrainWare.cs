/*
 * Reads an anagraphic spreadsheet by fixed column position and turns each data row into a
 * CNominativoCSV. LetturaDati gets the whole sheet from the CFileExcel base as a table and refuses
 * it unless the first column is titled "Pal". It then walks the rows, drops those with neither
 * name nor fiscal code, and counts those without a fiscal code. Every message is attached as a
 * sub-result to one CEsitoOperazione, whose datoAggiuntivo holds the CRisultatoLetturaAnagrafiche
 * being filled.
 */
using SolteDex.Classi;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using NPOI.Util;
using System;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    public class CFileAnagraficheBrainWare : CFileExcel
    {
        /// <summary>
        /// The label returned here is embedded in the description of the result that LetturaDati
        /// builds.
        /// </summary>
        public override string GetTipoFilePerUtente()
        {
            return "Tracciato registro anagrafe";
        }

        public CFileAnagraficheBrainWare() : base()
        {
            NumeroRigaInizioIntestazioni = 4; // La riga di intestazioni con i titoli è la 5, però occhio che è a indice 4, perché l'index parte da 0      
                                              // Definisco intestazioni attese hUnivoche per capire se il file è giusto
            AggiungiIntestazioneAttesa("Pal");
            AggiungiIntestazioneAttesa("Scala");
            AggiungiIntestazioneAttesa("Codice unità");
            AggiungiIntestazioneAttesa("Data subentro");
            AggiungiIntestazioneAttesa("Pertinenza");
            AggiungiIntestazioneAttesa("Tipologia unità");
        }

        /// <summary>
        /// The result object is created before any reading and is returned on every path: failed
        /// load, wrong first column, caught exception, or all rows read.
        /// </summary>
        public override async Task<CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            var esito = new CEsitoOperazione<TOggettoRisultato>(EsitoOperazioneEnum.OKCONDATI, TipoErroreEnum.Nessuno, "Lettura dati da tracciato '" + this.GetTipoFilePerUtente() + "'");
            var oggettoRisultato = new CRisultatoLetturaAnagrafiche();
            // If TOggettoRisultato is not a type CRisultatoLetturaAnagrafiche converts to by
            // reference, the 'as' cast gives null and the caller receives no data object, even
            // though rows are still read into oggettoRisultato.
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;


            // The list is taken from the result object here and written back onto it once all rows
            // are read.
            var nominativi = oggettoRisultato.Nominativi;

            int righeCounter = 0;
            int righeScartateCounter = 0;
            int righeSenzaCF = 0;

            // Lettura file
            try
            {
                var esitoExcel = await base.LeggiInteroFileExcel(pFilePath);
                // On a failed load, the base description is wrapped into an ERRORE sub-result and
                // the still empty result is returned without reading any row.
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

                var table = esitoExcel.datoAggiuntivo;
                // Only the first column title is checked, ignoring case: "PAL" passes and
                // "Palazzina" does not; a mismatch returns an ERRORE sub-result.
                if (table.Columns[0].ColumnName.Equals("Pal", StringComparison.OrdinalIgnoreCase) == false)
                {
                    esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.ERRORE,
                                $"Il formato del file anagrafiche non è riconosciuto.\n\nPer ulteriori informazioni vedi i tracciati di esempio."
                            )
                        , true);


                    return esito;

                }

                // Lettura di tutte le righe
                foreach (System.Data.DataRow row in table.Rows)
                {
                    // The counter is incremented before the row is mapped, so the first data row
                    // is 1 and the catch names the row being processed.
                    righeCounter++;
                    // Fields are picked by position, not by header: the highest index read is 34,
                    // so a sheet with fewer than 35 columns throws from the DataRow indexer on row
                    // 1. Empty cells come as DBNull, whose ToString gives an empty string. Columns
                    // 3, 4, 11 to 15, 17 and 20 to 23 and 25 are never read.
                    CNominativoCSV nominativo = null;

                    // Creo il nominativo anche se non ho codice fiscale
                    nominativo = new CNominativoCSV()
                    {
                        RagioneSociale = row[19].ToString(),
                        Titolo = row[24].ToString(),
                        Indirizzo = row[26].ToString(),
                        Cap = row[27].ToString(),
                        Citta = row[28].ToString(),
                        Provincia = row[29].ToString(),
                        CodiceNazione = "",
                        CodiceFiscale = row[18].ToString(),
                        PartitaIva = "",
                        Tel1 = row[30].ToString(),
                        Tel2 = row[32].ToString(),
                        Tel3 = "",
                        Fax = row[31].ToString(),
                        Email1 = row[33].ToString(),
                        Pec = row[34].ToString(),
                        IndirizzoPostale = "",
                        CapPostale = "",
                        CittaPostale = "",
                        ProvinciaPostale = "",
                        CodiceNazionePostale = "",

                        Edificio = row[0].ToString(),
                        Scala = row[1].ToString(),
                        codice_unita = row[2].ToString(),
                        TipoUi = row[5].ToString(),
                        foglio = row[6].ToString(),
                        particella = row[7].ToString(),
                        Subalterno = row[8].ToString(),
                        Piano = row[9].ToString(),
                        Interno = row[10].ToString(),
                        Ruolo = row[16].ToString(),

                    };


                    // Avviso di righe scartate
                    if (string.IsNullOrEmpty(nominativo.RagioneSociale) && string.IsNullOrEmpty(nominativo.CodiceFiscale))
                    {
                        // A row is dropped only when both name and fiscal code are empty; cells
                        // holding only spaces are not empty to IsNullOrEmpty, so that row is kept.
                        righeScartateCounter++;
                        esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.INFORMATIVO,
                                $"Riga ({righeCounter}) vuota trovata nel file anagrafiche. Ignorata."
                            )
                        , true);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(nominativo.CodiceFiscale))
                        {
                            righeSenzaCF++; //  nominativo comunque aggiunto, ma Non sarà usato in Geco perché mi servono i CF per identificare i nominativi ai quali aggiornare le anagrafiche 
                        }
                        if (nominativo != null)
                        {
                            nominativi.Add(nominativo);
                        }
                    }
                }

                // The missing fiscal code warning is issued once with the total, and only when at
                // least one kept row lacked it.
                if (righeSenzaCF > 0)
                {
                    esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.INFORMATIVO,
                                $"Attenzione: {righeSenzaCF} nominativi non hanno il codice fiscale. Saranno comunque generati come nominativi, ma non sono dati utili per il completamento delle anagrafiche del file telematico."
                            )
                        , true);
                }

                oggettoRisultato.Nominativi = nominativi;
                // The imported count includes dropped rows: 10 data rows with 2 empty report
                // "importate 10" and "scartate 2", while the list holds 8.
                esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.OKCONDATI,
                                $"Lettura anagrafiche da excel completata correttamente. Righe importate {righeCounter}. Righe scartate {righeScartateCounter}"
                            )
                        , true);

            }
            catch (Exception ex)
            {
                // Any exception becomes an ERRORE sub-result naming the last counted row, and the
                // method returns normally; rows added before the failure stay in the list.
                esito.AggiungiSottoEsito(
                            new CEsitoOperazione(
                                EsitoOperazioneEnum.ERRORE,
                                $"Errore imprevisto durante la lettura del file anagrafiche, alla riga {righeCounter} '{pFilePath}': {ex.Message}"
                            )
                        , true);
            }

            return esito;
        }
    }
}
