/*
 * Models a millesimal table as a header plus rows. CMillesimiPerCsv carries the table, building
 * and exercise identifiers and owns a list of CMillesimiDettaglioCsv rows. CMillesimiDettaglio
 * declares the same members as CMillesimiDettaglioCsv, with the same Ordine and Titolo tags. All
 * values, percentages included, are held as strings.
 */
using MelreRenDLL.Classi.Dati.ImportDati;
using System.Collections.Generic;

namespace SolteDex.Classi.Dati.ImportDatiDaGC
{
    public class CMillesimiPerCsv
    {
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id")]
        public string id { get; set; }

        [CAnnotationPerCsv(Ordine = 20, Titolo = "Id_Bilancio")]
        public string id_bilancio { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "Cod_Condominio")]
        public string CodCond { get; set; }

        [CAnnotationPerCsv(Ordine = 40, Titolo = "NomeBreveEsercizio")]
        public string NomeEsercizio { get; set; }

        [CAnnotationPerCsv(Ordine = 50, Titolo = "Cod_Edificio")]
        public string CodEdificio { get; set; }

        [CAnnotationPerCsv(Ordine = 60, Titolo = "Nome_TabX")]
        public string NomeTab { get; set; }

        [CAnnotationPerCsv(Ordine = 70, Titolo = "Cod_TabX")]
        public string CodTab { get; set; }

        /// <summary>
        /// Dettagli starts as an empty list, so rows can be added without a null check. A header
        /// with no rows keeps an empty list rather than null.
        /// </summary>
        public List<CMillesimiDettaglioCsv> Dettagli { get; set; } = new List<CMillesimiDettaglioCsv>();
    }

    public class CMillesimiDettaglioCsv
    {
        /// <summary>
        /// id_ui carries no CAnnotationPerCsv tag, unlike every other property in this class.
        /// </summary>
        public string id_ui { get; set; }

        /// <summary>
        /// Row Ordine values run from 1 to 7, a numbering separate from the header's 10 to 70.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 1, Titolo = "Cod_Scala")]
        public string CodScala { get; set; }

        [CAnnotationPerCsv(Ordine = 2, Titolo = "Interno")]
        public string Interno { get; set; }

        [CAnnotationPerCsv(Ordine = 3, Titolo = "%PR")]
        public string PercentPR { get; set; }

        [CAnnotationPerCsv(Ordine = 4, Titolo = "%IN")]
        public string PercentIN { get; set; }

        [CAnnotationPerCsv(Ordine = 5, Titolo = "%USU")]
        public string PercentUSU { get; set; }

        [CAnnotationPerCsv(Ordine = 6, Titolo = "%NP")]
        public string PercentNP { get; set; }

        [CAnnotationPerCsv(Ordine = 7, Titolo = "mill.")]
        public string Mill { get; set; }
    }

    public class CMillesimiDettaglio
    {
        /// <summary>
        /// As in CMillesimiDettaglioCsv, id_ui has no tag.
        /// </summary>
        public string id_ui {  get; set; }

        [CAnnotationPerCsv(Ordine = 1, Titolo = "Cod_Scala")]
        public string CodScala { get; set; }
        [CAnnotationPerCsv(Ordine = 2, Titolo = "Interno")]
        public string Interno { get; set; }
        [CAnnotationPerCsv(Ordine = 3, Titolo = "%PR")]
        public string PercentPR { get; set; }
        [CAnnotationPerCsv(Ordine = 4, Titolo = "%IN")]
        public string PercentIN { get; set; }
        [CAnnotationPerCsv(Ordine = 5, Titolo = "%USU")]
        public string PercentUSU { get; set; }
        [CAnnotationPerCsv(Ordine = 6, Titolo = "%NP")]
        public string PercentNP { get; set; }
        [CAnnotationPerCsv(Ordine = 7, Titolo = "mill.")]
        public string Mill { get; set; }
    }
}
