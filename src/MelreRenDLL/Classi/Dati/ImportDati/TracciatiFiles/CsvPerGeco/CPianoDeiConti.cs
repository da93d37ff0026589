/*
 * Describes one row of a chart-of-accounts export as a plain property bag. Each property carries
 * an Ordine number and a Titolo text through CAnnotationPerCsv, and the class holds no logic of
 * its own.
 */
using MelreRenDLL.Classi.Dati.ImportDati;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco
{
    public class CPianoDeiContiCSV
    {
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id_Bilancio")]
        public string id_bilancio { get; set; }

        [CAnnotationPerCsv(Ordine = 20, Titolo = "Cod. Cond")]
        public string CodCond { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "Nome breve esercizio")]
        public string NomeBreveEsercizio { get; set; }

        /// <summary>
        /// Ordine 35 places this identifier between the Ordine 30 and 40 properties without
        /// renumbering them.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 35, Titolo = "Id_Capitolo")]
        public string id_capitolo { get; set; }

        [CAnnotationPerCsv(Ordine = 40, Titolo = "Tipo")]
        public string Tipo { get; set; }

        /// <summary>
        /// Codice is an int, unlike the string identifiers around it, so the chapter code must be a
        /// whole number and reads as 0 when unset.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 50, Titolo = "Codice capitolo")]
        public int Codice { get; set; }

        [CAnnotationPerCsv(Ordine = 60, Titolo = "Nome capitolo")]
        public string NomeCapitolo { get; set; }

        [CAnnotationPerCsv(Ordine = 65, Titolo = "Id_Tabella")]
        public string id_tabella { get; set; }

        [CAnnotationPerCsv(Ordine = 70, Titolo = "Codice tabella")]
        public string CodiceTabella { get; set; }

        [CAnnotationPerCsv(Ordine = 80, Titolo = "Id_Sottocapitolo")]
        public string id_sottocapitolo { get; set; }

        [CAnnotationPerCsv(Ordine = 80, Titolo = "Codice sottocapitolo")]
        public int CodiceSottocapitolo { get; set; }

        [CAnnotationPerCsv(Ordine = 90, Titolo = "Nome sottocapitolo")]
        public string NomeSottocapitolo { get; set; }

        /// <summary>
        /// The forecast amount is kept as text, and no numeric parsing happens in this class.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 100, Titolo = "Importo prev.")]
        public string ImportoPrev { get; set; }
    }
}
