/*
 * Holds the registry and contact data of one person or firm handling a fiscal subject's privacy
 * data. It also exposes read-only strings built from those fields for display. CopiaDatiDaProfilo
 * fills the identity and address fields from the profile's administrator and leaves role, order,
 * notes and dates as they were.
 */
using SolteDex.Classi;
using System;
using System.Linq;

namespace MelreRenDLL.Classi.Dati
{
    /// <summary>
    /// Responsabile (titolare, responsabile, altro incaricato) del trattamento dei dati privacy di un soggetto fiscale
    /// </summary>
    public class CResponsabilePrivacy
    {
        /// <summary>
        /// Ordine is also the identifying key returned by ChiaveLogica, so two entries in the same
        /// list with equal Ordine cannot be told apart by that key.
        /// </summary>
        public int Ordine { get; set; }
        public string Titolo { get; set; }
        public string RagioneSociale { get; set; }
        public string Presso { get; set; }
        public string Indirizzo { get; set; }
        public string Civico { get; set; }
        public string CAP { get; set; }
        public string CodiceCatastaleComune { get; set; }
        public string DescrizioneComune { get; set; }
        /// <summary>
        /// Defaults to "IT". CopiaDatiDaProfilo does not set it, so this value stays unless it is
        /// assigned separately.
        /// </summary>
        public string Nazione { get; set; } = "IT";
        public string Provincia { get; set; }
        public string Localita { get; set; }
        public string CodiceFiscale { get; set; }
        public string PartitaIVA { get; set; }
        public string Email { get; set; }
        public string Telefono { get; set; }
        public string Cellulare { get; set; }
        public TipoResponsabilePrivacy_Enum TipoResponsabile { get; set; }
        public string Note { get; set; }
        public string CampoNoteAltroResponsabile { get; set; }
        public DateTime DataIncarico { get; set; }
        public string Pec { get; set; }

        /// <summary>
        /// Civico is appended after a space only when it is non-empty: Indirizzo "Via Roma" with
        /// Civico "3" gives "Via Roma 3". With an empty Civico the result is Indirizzo alone, null
        /// included.
        /// </summary>
        public string indirizzo_con_civico { get { if (!string.IsNullOrEmpty(Civico)) return Indirizzo + " " + Civico; else return Indirizzo; } }

        // colonne della griglia dei responsabili del soggetto fiscale (UcSoggettoFiscale); i tipi con i nomi di UcResponsabilePrivacy
        public string DescrizioneTipoResponsabile { get { return TipoResponsabile == TipoResponsabilePrivacy_Enum.Principale ? "Titolare trattamento" : TipoResponsabile == TipoResponsabilePrivacy_Enum.ResponsabileTrattamento ? "Responsabile trattamento" : TipoResponsabile == TipoResponsabilePrivacy_Enum.Altro ? "Altro incaricato" : ""; } }
        /// <summary>
        /// Null parts become empty strings and Trim drops the joining space. So Titolo null with
        /// RagioneSociale "Alfa" gives "Alfa", and both null give "".
        /// </summary>
        public string TitoloERagioneSociale { get { return ((Titolo ?? "") + " " + (RagioneSociale ?? "")).Trim(); } }
        /// <summary>
        /// Joins Presso, street with number, CAP, comune and province with single spaces, skipping
        /// null or whitespace parts so no double spaces appear. Localita and Nazione are not
        /// included.
        /// </summary>
        public string IndirizzoCompleto { get { return string.Join(" ", new[] { Presso, indirizzo_con_civico, CAP, DescrizioneComune, Provincia }.Where(p => !string.IsNullOrWhiteSpace(p))); } }

        /// <summary>
        /// Identifica il responsabile nell'elenco del soggetto fiscale
        /// </summary>
        public string ChiaveLogica { get { return Ordine.ToString(); } }

        /// <summary>
        /// Copia nel responsabile i dati dell'amministratore del profilo
        /// </summary>
        public void CopiaDatiDaProfilo(CConfigurazioneProfilo pProfilo)
        {
            // CodiceFiscale receives cf_piva_amm, while PartitaIVA receives piva_amm. Titolo,
            // Nazione and Cellulare keep their previous values.
            RagioneSociale = pProfilo.ragsoc_amm;
            Presso = pProfilo.presso_amm;
            Indirizzo = pProfilo.indirizzo_amm;
            Civico = pProfilo.civico_amm;
            CAP = pProfilo.cap_amm;
            CodiceCatastaleComune = pProfilo.codice_istat_comune_amm;
            DescrizioneComune = pProfilo.comune_amm;
            Provincia = pProfilo.provincia_amm;
            Localita = pProfilo.localita_amm;
            CodiceFiscale = pProfilo.cf_piva_amm;
            PartitaIVA = pProfilo.piva_amm;
            Email = pProfilo.email_amm;
            Telefono = pProfilo.telefono_amm;
            Pec = pProfilo.pec_amm;
        }
    }
}
