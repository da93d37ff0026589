/*
 * Holds one exercise row. The Ordine-tagged properties are all strings, dates included, while
 * IdCondominio and IdBilancio carry no CAnnotationPerCsv tag and are typed object.
 */
using MelreRenDLL.Classi.Dati.ImportDati;

namespace SolteDex.Classi.Dati.ImportDatiDaGC
{
    public class CEsercizio
    {

        [CAnnotationPerCsv(Ordine = 0, Titolo = "Id")]
        public string id { get; set; }

        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id_Condominio")]
        public string id_condominio { get; set; }

        [CAnnotationPerCsv(Ordine = 20, Titolo = "Tipo ES.")]
        public string TipoEs { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "Nome breve")]
        public string NomeBreve { get; set; }

        [CAnnotationPerCsv(Ordine = 40, Titolo = "Nome esteso")]
        public string NomeEsteso { get; set; }

        [CAnnotationPerCsv(Ordine = 50, Titolo = "Data inizio")]
        public string DataInizio { get; set; }

        [CAnnotationPerCsv(Ordine = 60, Titolo = "Data fine")]
        public string DataFine { get; set; }

        /// <summary>
        /// This property is untagged and typed object, so it can hold whatever identifier value the
        /// caller assigns.
        /// </summary>
        public object IdCondominio { get; set; }

        public object IdBilancio { get; set; }
    }
}
