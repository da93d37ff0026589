using SolteDex.Classi;
using System;
using System.Collections.Generic;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco
{
    /// <summary>
    /// Scrive i file CSV per l'importazione in Geco (condomini, unità immobiliari, nominativi, esercizi, piano dei conti):
    /// una colonna per ogni proprietà annotata con CAnnotationPerCsv, nell'ordine e con i titoli delle annotazioni
    /// </summary>
    public static class CGeneratoreCsvImportGeco
    {
        /// <summary>
        /// Errors are returned in the esito instead of being thrown. After a failure while writing,
        /// a partial file may remain at pPercorsoFile.
        /// </summary>
        public static CEsitoOperazione GeneraCsvPerGeco<T>(List<T> pLista, string pPercorsoFile, string pSeparatore)
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Generazione file " + pPercorsoFile);
            try
            {
                CUtilityImportazione.CreateCsvFromClass(pLista, pPercorsoFile, CAnnotationPerCsv.GetProprietaConTitolo(typeof(T)), pSeparatore);
            }
            catch (Exception ex)
            {
                esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreImprevisto, $"Errore nella scrittura del file '{pPercorsoFile}': {ex.Message}");
            }
            return esito;
        }
    }
}
