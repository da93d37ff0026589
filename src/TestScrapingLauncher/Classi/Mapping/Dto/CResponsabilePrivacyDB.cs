/*
 * Privacy officer record stored in LiteDB under an int Id. It holds an Ordine value, contact and
 * address data, the officer type and the assignment date. Nazione defaults to IT, and the other
 * strings stay null until they are set.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi.Mapping.Dto
{
    public class CResponsabilePrivacyDB
    {
        [LiteDB.BsonIdAttribute]
        public int Id { get; set; }
        public int Ordine { get; set; }
        public string? Titolo { get; set; }
        public string? RagioneSociale { get; set; }
        public string? Presso { get; set; }
        public string? Indirizzo { get; set; }
        public string? Civico { get; set; }
        public string? CAP { get; set; }
        /// <summary>
        /// The municipality is kept both as a cadastral code and as a description.
        /// </summary>
        public string? CodiceCatastaleComune { get; set; }
        public string? DescrizioneComune { get; set; }
        public string? Nazione { get; set; } = "IT";
        public string? Provincia { get; set; }
        public string? Localita { get; set; }
        public string? CodiceFiscale { get; set; }
        public string? PartitaIVA { get; set; }
        public string? Email { get; set; }
        public string? Telefono { get; set; }
        public string? Cellulare { get; set; }
        public TipoResponsabilePrivacy_Enum TipoResponsabile { get; set; }
        public string? Note { get; set; }
        /// <summary>
        /// An unset assignment date stays at DateTime.MinValue, because the type is not nullable.
        /// </summary>
        public DateTime DataIncarico { get; set; }
        public string? Pec { get; set; }
    }
}
