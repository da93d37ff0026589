/*
 * Holds one condominium as a flat set of settable properties, whose initializers give a new record
 * its defaults: empty strings for text, "IT" for both country fields, "COND" for tipo, and true
 * for attivo, fattura_al_soggetto and rid. Id carries LiteDB's BsonId attribute, so it is the
 * document key. Instances sit in CConfigurazioneProfiloDTO.listaCondominiAmministrati, and each
 * one nests its own list of CResponsabilePrivacyDTO.
 */
using System;
using System.Collections.Generic;
using SolteDex.Classi;
using LiteDB;

namespace TestScrapingLauncher.Classi.Automapper.Dto
{
    public class CCondominioDTO
    {
        [BsonId]
        public int Id { get; set; }
        public bool selezionato { get; set; } = false;
        /// <summary>
        /// servizio starts as null despite its non-nullable type, because null! only silences the
        /// compiler, so check it before use.
        /// </summary>
        public CServizio servizio { get; set; } = null!;
        public bool abilitato { get; set; } = false;
        public bool aggiunto { get; set; } = false;
        public bool associato { get; set; } = false;
        public bool attivo { get; set; } = true;
        /// <summary>
        /// Both timestamps are nullable, so an unset value stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? dataora_ultima_modifica { get; set; }
        public DateTime? dataora_ultimo_invio_crm { get; set; }
        public string nome { get; set; } = "";
        public string nomeProfilo { get; set; } = "";
        public string tipo { get; set; } = "COND";
        public string cf_piva { get; set; } = "";
        public string nazionefiscale { get; set; } = "IT";
        public string presso { get; set; } = "";
        public string indirizzo { get; set; } = "";
        public string civico { get; set; } = "";
        public string cap { get; set; } = "";
        public string localita { get; set; } = "";
        public string comune { get; set; } = "";
        public string codice_catastale_comune { get; set; } = "";
        public string provincia { get; set; } = "";
        public string nazione { get; set; } = "IT";
        public string codice_fiscale_rappresentante { get; set; } = "";
        public string serviziAttivi { get; set; } = "";
        public string note { get; set; } = "";
        public string accedi_come { get; set; } = "INCARICATO";
        public string iban { get; set; } = "";
        public bool fattura_al_soggetto { get; set; } = true;
        public bool rid { get; set; } = true;
        public string tipoCondominio { get; set; } = "";
        public string email { get; set; } = "";
        public string telefono { get; set; } = "";
        public string cellulare { get; set; } = "";
        public bool eliminato_logicamente { get; set; } = false;
        public string fax { get; set; } = "";
        /// <summary>
        /// Starts as an empty list, so a newly constructed instance can be added to without a null
        /// check.
        /// </summary>
        public List<CResponsabilePrivacyDTO> responsabili_privacy { get; set; } = new List<CResponsabilePrivacyDTO>();
    }
}
