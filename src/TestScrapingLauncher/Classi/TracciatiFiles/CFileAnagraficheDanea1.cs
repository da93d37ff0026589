/*
 * Maps each spreadsheet row with unit and contact columns to a CNominativoCSV by fixed position,
 * and ties the file check to that mapping. VerificaTracciatoFile runs the CFileExcel check first;
 * if it passes, it runs the full LetturaDati and turns a read error into a failed check.
 * LetturaDati loads the whole sheet through the base class, drops rows with neither name nor
 * fiscal code, and counts rows without a fiscal code. It gathers its messages as sub-results of
 * one CEsitoOperazione, whose datoAggiuntivo is the CRisultatoLetturaAnagrafiche being filled.
 */
using SolteDex.Classi;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using NPOI.Util;
using System;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    public class CFileAnagraficheDanea1 : CFileExcel
    {
        public override string GetTipoFilePerUtente()
        {
            return "Tracciato a 33 colonne";
        }

        public CFileAnagraficheDanea1() : base()
        {
            // Definisco intestazioni attese hUnivoche per capire se il file è giusto
            AggiungiIntestazioneAttesa("Palazzina");
            AggiungiIntestazioneAttesa("Gruppo unità");
            AggiungiIntestazioneAttesa("Progressivo");
            AggiungiIntestazioneAttesa("Piano");
            AggiungiIntestazioneAttesa("Interno");
        }

        /// <summary>
        /// Beyond the base header check, the whole file is parsed once just to validate it. A sheet
        /// narrower than 31 columns makes LetturaDati throw at row[30]; its caught error, when
        /// shown as IsErrore, fails this check.
        /// </summary>
        protected override async Task<CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
        {
            var esito = await base.VerificaTracciatoFile(pFilePath);
            // When the base check fails, its result is returned as it is and no row is read.
            if (esito.IsOk)
            {
                var esitoLettura = await LetturaDati<CRisultatoLetturaAnagrafiche>(pFilePath, new CTracciatoLeggiDatiContextBase());
                if (esitoLettura.IsErrore)
                {
                    // Only the read's description is carried into the new error; its sub-results
                    // and rows are not returned.
                    return new CEsitoOperazione(
                        EsitoOperazioneEnum.ERRORE,
                        "Errore durante la lettura del file anagrafiche: '" + esitoLettura.descrizione + "'"
                    );
                }
            }
            // On success the base result is returned, not the read result, so no rows leave this
            // check.
            return esito;
        }

        /// <summary>
        /// There is no first-column title check here: any table loaded by the base is mapped by
        /// position. The result object is returned on every path, including after a caught
        /// exception.
        /// </summary>
        public override async Task<CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
        {
            var esito = new CEsitoOperazione<TOggettoRisultato>(EsitoOperazioneEnum.OKCONDATI, TipoErroreEnum.Nessuno, "Lettura dati da tracciato '" + this.GetTipoFilePerUtente() + "'");
            var oggettoRisultato = new CRisultatoLetturaAnagrafiche();
            // If TOggettoRisultato is not a type CRisultatoLetturaAnagrafiche converts to by
            // reference, the 'as' cast gives null, although rows are still read into
            // oggettoRisultato.
            esito.datoAggiuntivo = oggettoRisultato as TOggettoRisultato;


            var nominativi = oggettoRisultato.Nominativi;

            int righeCounter = 0;
            int righeScartateCounter = 0;
            int righeSenzaCF = 0;

            // Lettura file
            try
            {
                var esitoExcel = await base.LeggiInteroFileExcel(pFilePath);
                // A failed load adds an ERRORE sub-result with the base description and returns
                // the result with an empty list.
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
                    // Counted before mapping, so the first data row is 1 and the catch names the
                    // row that failed.
                    righeCounter++;
                    // The highest index read is 30, so at least 31 columns are needed; empty cells
                    // come as DBNull and map to empty strings. Columns 8, 16 and 27 are not read,
                    // Fax is left unset, and columns 17 to 21 fill the postal address.
                    CNominativoCSV nominativo = null;

                    // Creo il nominativo anche se non ho codice fiscale
                    nominativo = new CNominativoCSV()
                    {
                        RagioneSociale = row[9].ToString(),
                        Titolo = row[10].ToString(),
                        Indirizzo = row[11].ToString(),
                        Cap = row[12].ToString(),
                        Citta = row[13].ToString(),
                        Provincia = row[14].ToString(),
                        CodiceNazione = row[15].ToString(),
                        CodiceFiscale = row[22].ToString(),
                        PartitaIva = row[23].ToString(),
                        Tel1 = row[24].ToString(),
                        Tel2 = row[25].ToString(),
                        Tel3 = row[26].ToString(),
                        Email1 = row[28].ToString(),
                        Pec = row[29].ToString(),
                        IndirizzoPostale = row[17].ToString(),
                        CapPostale = row[18].ToString(),
                        CittaPostale = row[19].ToString(),
                        ProvinciaPostale = row[20].ToString(),
                        CodiceNazionePostale = row[21].ToString(),
                        Piano = row[3].ToString(),
                        Edificio = row[0].ToString(), // Palazzina
                        Scala = row[1].ToString(),
                        Interno = row[4].ToString(),
                        Codice = row[5].ToString(),
                        Subalterno = row[30].ToString(),

                        Progressivo = row[2].ToString(),
                        Ruolo = row[7].ToString(),
                        TipoUi = row[6].ToString(),

                    };


                    // Avviso di righe scartate
                    if (string.IsNullOrEmpty(nominativo.RagioneSociale) && string.IsNullOrEmpty(nominativo.CodiceFiscale))
                    {
                        // A row is dropped only when both name and fiscal code are empty; a name
                        // of only spaces still counts as present.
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

                // The missing fiscal code warning is added once with the total, only if at least
                // one kept row lacked it.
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
                // The imported count includes dropped rows: 12 rows with 3 empty report "importate
                // 12" and "scartate 3", with 9 entries in the list.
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
                // An exception stops the loop, becomes an ERRORE sub-result with the current row
                // number, and is not rethrown; rows already added remain.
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
