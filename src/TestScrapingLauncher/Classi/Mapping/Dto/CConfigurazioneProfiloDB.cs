/*
 * Defines the record that LiteDB stores for one profile configuration. It holds identity and
 * notice flags, licence fields, billing and administrator contact data, SMTP settings, logins for
 * several services, and encrypted credentials. It also holds the list of managed condominiums as
 * CSoggettoFiscaleDB items. Most strings start as empty strings so a new record is written without
 * nulls, but the billing and administrator blocks start as null. One alias property is kept out of
 * storage, so only its backing field is persisted.
 */
using System;
using System.Collections.Generic;
using SolteDex.Classi;
using LiteDB;

namespace TestScrapingLauncher.Classi.Mapping.Dto
{
    public class CConfigurazioneProfiloDB
    {
        /// <summary>
        /// LiteDB maps this property to the document's _id field, so it is the key used to find or
        /// update this profile.
        /// </summary>
        [BsonId]
        public int Id { get; set; }

        public string nome { get; set; } = "";

        public string email_utente { get; set; } = "";

        public bool avviso_credenziali { get; set; } = true;

        public bool avviso_soggetti { get; set; } = true;

        public string note { get; set; } = "";

        public bool abilitato { get; set; } = true;

        public string tipologiaUtenza { get; set; } = "";

        public string codice_licenza { get; set; } = "000001";

        public string password_licenza { get; set; } = "000001";

        /// <summary>
        /// This property has no initializer, so a new record holds DateTime.MinValue until code
        /// assigns it.
        /// </summary>
        public DateTime _dataora_cambio_password { get; set; }

        public bool utente_registrato { get; set; }

        public bool selezionato { get; set; }

        public bool modificato { get; set; }

        public bool escludi_sdi_dalrinix { get; set; }
        /// <summary>
        /// BsonIgnore keeps this alias out of the stored document. Reads and writes go straight to
        /// escludi_sdi_dalrinix, which is the only one stored, so both names always report the same
        /// value.
        /// </summary>
        [LiteDB.BsonIgnore]
        public bool escludi_sdi_tmax { get { return escludi_sdi_dalrinix; } set { escludi_sdi_dalrinix = value; } }

        public bool accedi_tramite_caf { get; set; }

        public bool adesione_automatica_servizio { get; set; }

        public bool usa_SPID { get; set; }

        /// <summary>
        /// The billing fields have no initializer, unlike most strings here, so they stay null
        /// until set and readers must allow for null.
        /// </summary>
        public string cf_piva_fatturazione { get; set; }

        public string piva_fatturazione { get; set; }

        public string indirizzo_fatturazione { get; set; }

        public string civico_fatturazione { get; set; }

        public string cap_fatturazione { get; set; }

        public string localita_fatturazione { get; set; }

        public string comune_fatturazione { get; set; }

        public string codice_istat_comune_fatturazione { get; set; }

        public string provincia_fatturazione { get; set; }

        public string presso_fatturazione { get; set; }

        public string telefono_fatturazione { get; set; }

        public string email_fatturazione { get; set; }

        public string pec_fatturazione { get; set; }

        public string ragsoc_fatturazione { get; set; }

        public string sdi_fatturazione { get; set; }

        public string url_postalizzazione { get; set; }

        public bool demo { get; set; }

        /// <summary>
        /// Like _dataora_cambio_password, this date is DateTime.MinValue on a new record until it
        /// is set.
        /// </summary>
        public DateTime data_inserimento { get; set; }

        public string _utente_smtp_cript { get; set; } = "";

        public string _password_smtp_cript { get; set; } = "";

        /// <summary>
        /// The defaults, port 587 with usa_tls_smtp true, match the common SMTP submission setup;
        /// server_smtp is still empty until configured.
        /// </summary>
        public int porta_smtp { get; set; } = 587;

        public string server_smtp { get; set; } = "";

        public bool usa_tls_smtp { get; set; } = true;

        public string descrizione_smtp { get; set; } = "";

        public string nome_mittente_smtp { get; set; } = "";

        public string email_mittente_smtp { get; set; } = "";

        public string indirizzo_risposta_smtp { get; set; } = "";

        // password dei servizi crittografate come le altre credenziali; i campi password_... in chiaro sono solo letti, dai caronte.db delle versioni precedenti
        public string _password_vmeet_cript { get; set; } = "";
        public string _password_tphone_cript { get; set; } = "";
        public string _password_mrdoc_cript { get; set; } = "";
        public string _password_qrtime_cript { get; set; } = "";
        public string _password_postalizzazione_cript { get; set; } = "";

        /// <summary>
        /// Login names stay in plain text, and each pairs with the matching encrypted
        /// _password_..._cript field above.
        /// </summary>
        public string login_vmeet { get; set; } = "";
        public string password_vmeet { get; set; } = "";
        public string login_tphone { get; set; } = "";
        public string password_tphone { get; set; } = "";
        public string login_mrdoc { get; set; } = "";
        public string password_mrdoc { get; set; } = "";
        public string login_qrtime { get; set; } = "";
        public string password_qrtime { get; set; } = "";
        public string login_postalizzazione { get; set; } = "";
        public string password_postalizzazione { get; set; } = "";
        public string codice_variante_caronte { get; set; } = "";
        /// <summary>
        /// This list starts empty so callers can add to it without a null check. LiteDB serializes
        /// its items as embedded documents inside this profile, not as separate records.
        /// </summary>
        public List<CSoggettoFiscaleDB> listaCondominiAmministrati { get; set; } = new List<CSoggettoFiscaleDB>();
        /// <summary>
        /// The administrator fields mirror the billing block field for field and, like it, default
        /// to null.
        /// </summary>
        public string cf_piva_amm { get; set; }
        public string piva_amm { get; set; }
        public string indirizzo_amm { get; set; }
        public string civico_amm { get; set; }
        public string cap_amm { get; set; }
        public string localita_amm { get; set; }
        public string comune_amm { get; set; }
        public string codice_istat_comune_amm { get; set; }
        public string provincia_amm { get; set; }
        public string presso_amm { get; set; }
        public string telefono_amm { get; set; }
        public string email_amm { get; set; }
        public string pec_amm { get; set; }
        public string ragsoc_amm { get; set; }
        /// <summary>
        /// These main credentials exist only in encrypted form and default to empty strings, so an
        /// unset credential reads as "" rather than null.
        /// </summary>
        public string _utenteCript { get; set; } = "";
        public string _codiceFiscaleCript { get; set; } = "";
        public string _passwordCript { get; set; } = "";
        public string _pinCript { get; set; } = "";
        public string _codiceSegretoCript { get; set; } = "";
    }
}
