/*
 * Describes one contact as a CSV record, where every string property carries a CAnnotationPerCsv
 * with a column title and an Ordine value. The columns cover identity, a main address, a separate
 * postal address, fiscal and withholding settings, phone and email contacts, and two IBANs. Two
 * unannotated properties, NominativoId and CompletatoDaSorgentiEsterne, sit outside the column
 * list.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;

namespace SolteDex.Classi.Dati.ImportDatiDaGC
{
    public class CNominativo
    {
        /// <summary>
        /// Ordine values run from 10 to 440 in steps of ten, one per column, with no gaps or
        /// duplicates. Id here is the string column value, separate from NominativoId below.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id")]
        public string Id { get; set; }

        [CAnnotationPerCsv(Ordine = 20, Titolo = "Titolo")]
        public string Titolo { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "Cognome")]
        public string Cognome { get; set; }

        [CAnnotationPerCsv(Ordine = 40, Titolo = "Nome")]
        public string Nome { get; set; }

        [CAnnotationPerCsv(Ordine = 50, Titolo = "Ragione sociale")]
        public string RagioneSociale { get; set; }

        [CAnnotationPerCsv(Ordine = 60, Titolo = "Codice fiscale")]
        public string CodiceFiscale { get; set; }

        [CAnnotationPerCsv(Ordine = 70, Titolo = "Partita Iva")]
        public string PartitaIva { get; set; }

        [CAnnotationPerCsv(Ordine = 80, Titolo = "Presso")]
        public string Presso { get; set; }

        [CAnnotationPerCsv(Ordine = 90, Titolo = "Indirizzo")]
        public string Indirizzo { get; set; }

        [CAnnotationPerCsv(Ordine = 100, Titolo = "NumeroCivico")]
        public string NumeroCivico { get; set; }

        /// <summary>
        /// Titolo text does not always match the property name. Here it is lower-case cap, and
        /// Città and Località keep their accents while the property names drop them.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 110, Titolo = "cap")]
        public string Cap { get; set; }

        [CAnnotationPerCsv(Ordine = 120, Titolo = "Città")]
        public string Citta { get; set; }

        [CAnnotationPerCsv(Ordine = 130, Titolo = "Località")]
        public string Localita { get; set; }

        [CAnnotationPerCsv(Ordine = 140, Titolo = "Provincia")]
        public string Provincia { get; set; }

        [CAnnotationPerCsv(Ordine = 150, Titolo = "Codice nazione")]
        public string CodiceNazione { get; set; }

        /// <summary>
        /// The postal block repeats the eight address columns from Presso to Codice nazione, each
        /// title suffixed with (postale). Each sits exactly 80 above its counterpart, so Indirizzo
        /// at 90 becomes 170.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 160, Titolo = "Presso (postale)")]
        public string PressoPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 170, Titolo = "Indirizzo (postale)")]
        public string IndirizzoPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 180, Titolo = "NumeroCivico (postale)")]
        public string NumeroCivicoPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 190, Titolo = "cap (postale)")]
        public string CapPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 200, Titolo = "Città (postale)")]
        public string CittaPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 210, Titolo = "Località (postale)")]
        public string LocalitaPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 220, Titolo = "Provincia (postale)")]
        public string ProvinciaPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 230, Titolo = "Codice nazione (postale)")]
        public string CodiceNazionePostale { get; set; }

        [CAnnotationPerCsv(Ordine = 240, Titolo = "Regime Fiscale")]
        public string RegimeFiscale { get; set; }

        [CAnnotationPerCsv(Ordine = 250, Titolo = "Tipo")]
        public string Tipo { get; set; }

        [CAnnotationPerCsv(Ordine = 260, Titolo = "Codice Tributo F24")]
        public string CodiceTributoF24 { get; set; }

        /// <summary>
        /// Percentages and the ApplicaRASuRP flag are held as text, so any numeric or boolean
        /// parsing is left to the code that reads them.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 270, Titolo = "PercentualeRA")]
        public string PercentualeRA { get; set; }

        [CAnnotationPerCsv(Ordine = 280, Titolo = "PercentualeIVA")]
        public string PercentualeIVA { get; set; }


        [CAnnotationPerCsv(Ordine = 290, Titolo = "PercentualeRP")]
        public string PercentualeRP { get; set; }

        [CAnnotationPerCsv(Ordine = 300, Titolo = "ApplicaRASuRP")]
        public string ApplicaRASuRP { get; set; }

        [CAnnotationPerCsv(Ordine = 310, Titolo = "Tel1")]
        public string Tel1 { get; set; }

        [CAnnotationPerCsv(Ordine = 320, Titolo = "Tel2")]
        public string Tel2 { get; set; }

        [CAnnotationPerCsv(Ordine = 330, Titolo = "Tel3")]
        public string Tel3 { get; set; }

        [CAnnotationPerCsv(Ordine = 340, Titolo = "Cell1")]
        public string Cell1 { get; set; }

        [CAnnotationPerCsv(Ordine = 350, Titolo = "Cell2")]
        public string Cell2 { get; set; }

        [CAnnotationPerCsv(Ordine = 360, Titolo = "Cell3")]
        public string Cell3 { get; set; }

        [CAnnotationPerCsv(Ordine = 370, Titolo = "Fax")]
        public string Fax { get; set; }

        [CAnnotationPerCsv(Ordine = 380, Titolo = "Email1")]
        public string Email1 { get; set; }

        [CAnnotationPerCsv(Ordine = 390, Titolo = "Email2")]
        public string Email2 { get; set; }

        [CAnnotationPerCsv(Ordine = 400, Titolo = "PEC")]
        public string Pec { get; set; }

        [CAnnotationPerCsv(Ordine = 410, Titolo = "www")]
        public string Www { get; set; }

        /// <summary>
        /// Only two IBAN columns exist here, at 420 and 430, before the final whatsapp column at
        /// 440.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 420, Titolo = "iban1")]
        public string Iban1 { get; set; }

        [CAnnotationPerCsv(Ordine = 430, Titolo = "iban2")]
        public string Iban2 { get; set; }

        [CAnnotationPerCsv(Ordine = 440, Titolo = "whatsapp")]
        public string Whatsapp { get; set; }

        /// <summary>
        /// Typed as object and given no CSV column, so it can carry whatever identifier form the
        /// caller assigns.
        /// </summary>
        public object NominativoId { get; set; }
        /// <summary>
        /// Starts false for every new instance and is not a CSV column.
        /// </summary>
        public bool CompletatoDaSorgentiEsterne { get; set; } = false;
    }
}
