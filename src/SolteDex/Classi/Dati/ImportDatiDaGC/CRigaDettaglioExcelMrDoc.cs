/*
 * Holds one row of cadastral and ownership data: parcel identifiers, address, classification and
 * rent, then the owner's personal data and share. Every property carries a CAnnotationPerCsv with
 * an Ordine number and a Titolo text. All values are strings except PercentualeProprieta, which is
 * a decimal.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using System.CodeDom;

namespace SolteDex.Classi.Dati.ImportDatiDaGC
{
    public class CRigaDettaglioExcelMrDoc
    {
        /// <summary>
        /// Ordine values rise with declaration order and leave gaps, such as 50, 51, 52 and then
        /// 60. A new property can take an unused number between two neighbours without renumbering
        /// the rest.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Num")] public string Num { get; set; }
        [CAnnotationPerCsv(Ordine = 20, Titolo = "Foglio")] public string Foglio { get; set; }
        [CAnnotationPerCsv(Ordine = 30, Titolo = "Particella")] public string Particella { get; set; }
        [CAnnotationPerCsv(Ordine = 40, Titolo = "Sub")] public string Sub { get; set; }
        [CAnnotationPerCsv(Ordine = 50, Titolo = "Indirizzo")] public string Indirizzo { get; set; }
        [CAnnotationPerCsv(Ordine = 51, Titolo = "Civico")] public string Civico { get; set; }
        [CAnnotationPerCsv(Ordine = 52, Titolo = "Piano")] public string Piano { get; set; }
        [CAnnotationPerCsv(Ordine = 60, Titolo = "Zona cens")] public string ZonaCens { get; set; }
        [CAnnotationPerCsv(Ordine = 70, Titolo = "Categoria")] public string Categoria { get; set; }
        [CAnnotationPerCsv(Ordine = 80, Titolo = "Classe")] public string Classe { get; set; }
        [CAnnotationPerCsv(Ordine = 90, Titolo = "Consistenza")] public string Consistenza { get; set; }
        [CAnnotationPerCsv(Ordine = 100, Titolo = "Rendita")] public string Rendita { get; set; }
        [CAnnotationPerCsv(Ordine = 110, Titolo = "Partita")] public string Partita { get; set; }
        /// <summary>
        /// The titles 'Altri Dati' here and 'Altri dati' on AltriDati2 differ only in letter case,
        /// so a case-insensitive match on Titolo would treat them as the same.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 120, Titolo = "Altri Dati")] public string AltriDati { get; set; }
        [CAnnotationPerCsv(Ordine = 130, Titolo = "Nominativo o denominazione")] public string NominativoODenominazione { get; set; }
        [CAnnotationPerCsv(Ordine = 131, Titolo = "Nome")] public string Nome { get; set; }
        [CAnnotationPerCsv(Ordine = 132, Titolo = "Cognome")] public string Cognome { get; set; }
        [CAnnotationPerCsv(Ordine = 133, Titolo = "Comune nascita")] public string ComuneNascita { get; set; }
        [CAnnotationPerCsv(Ordine = 134, Titolo = "Provincia nascita")] public string ProvinciaNascita { get; set; }
        [CAnnotationPerCsv(Ordine = 135, Titolo = "Data nascita")] public string DataNascita { get; set; }
        [CAnnotationPerCsv(Ordine = 140, Titolo = "Codice fiscale")] public string CodiceFiscale { get; set; }
        [CAnnotationPerCsv(Ordine = 150, Titolo = "Titolarità")] public string Titolarita { get; set; }
        [CAnnotationPerCsv(Ordine = 160, Titolo = "Quota")] public string Quota { get; set; }
        /// <summary>
        /// This is the only non-string property. As a decimal it holds 0, not null, when no value
        /// has been set.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 161, Titolo = "% Proprietà")] public decimal PercentualeProprieta { get; set; }
        [CAnnotationPerCsv(Ordine = 170, Titolo = "Altri dati")] public string AltriDati2 { get; set; }
    }
}
