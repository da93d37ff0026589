/*
 * Holds one entry of CCondominioDTO.responsabili_privacy: identity, address, tax codes, contacts,
 * a TipoResponsabile value and an integer Ordine.
 */
using SolteDex.Classi;
using LiteDB;

namespace TestScrapingLauncher.Classi.Automapper.Dto
{
    public class CResponsabilePrivacyDTO
    {
        [BsonId]
        public int Id { get; set; }
        public int Ordine { get; set; }
        /// <summary>
        /// Apart from Nazione, which defaults to "IT", every string field starts as null behind
        /// null!.
        /// </summary>
        public string Titolo { get; set; } = null!;
        public string RagioneSociale { get; set; } = null!;
        public string Presso { get; set; } = null!;
        public string Indirizzo { get; set; } = null!;
        public string Civico { get; set; } = null!;
        public string CAP { get; set; } = null!;
        public string CodiceCatastaleComune { get; set; } = null!;
        public string DescrizioneComune { get; set; } = null!;
        public string Provincia { get; set; } = null!;
        public string Localita { get; set; } = null!;
        public string Nazione { get; set; } = "IT";
        public string CodiceFiscale { get; set; } = null!;
        public string PartitaIVA { get; set; } = null!;
        public string Email { get; set; } = null!;
        public string Telefono { get; set; } = null!;
        public string Cellulare { get; set; } = null!;
        /// <summary>
        /// An enum with no initializer starts at the member whose value is 0, or at 0 itself if no
        /// member has that value.
        /// </summary>
        public TipoResponsabilePrivacy_Enum TipoResponsabile { get; set; }
        public string Note { get; set; } = null!;

    }
}
