/*
 * Data shapes for a building's millesimal tables in the Geco CSV. A header object holds the
 * budget, condominium, financial-year and building identifiers, plus a list of tables, and each
 * table holds its detail rows. Only properties marked with CAnnotationPerCsv are returned by
 * GetProprietaConTitolo, sorted by Ordine; the rest are never columns (IdCondominio, id and the
 * lists).
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using System.Collections.Generic;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles
{
    public class CCondomininioTabelleMillesimali
    {
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id_Bilancio")]
        public string id_bilancio { get; set; }

        [CAnnotationPerCsv(Ordine = 20, Titolo = "Id_Condominio")]
        public string CodCond { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "NomeBreveEsercizio")]
        public string NomeEsercizio { get; set; }

        /// <summary>
        /// Ordine 3 is below 10, 20 and 30, so once columns are sorted Cod_Edificio comes first,
        /// ahead of Id_Bilancio.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 3, Titolo = "Cod_Edificio")]
        public string CodEdificio { get; set; }

        public object IdCondominio { get; set; }

        /// <summary>
        /// Starts empty rather than null, so tables can be added without a check.
        /// </summary>
        public List<CTabellaMillesimale> TabelleMillesimali { get; set; } = new List<CTabellaMillesimale>();

    }

    public class CTabellaMillesimale
    {
        public string id { get; set; }

        /// <summary>
        /// Within a table, Nome_TabX (1) comes before Cod_TabX (2); id has no annotation and is not
        /// a column.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 1, Titolo = "Nome_TabX")]
        public string NomeTab { get; set; }
        [CAnnotationPerCsv(Ordine = 2, Titolo = "Cod_TabX")]
        public string CodTab { get; set; }

        public List<CMillesimiDettaglio> Dettagli { get; set; } = new List<CMillesimiDettaglio>();

    }
}
