/*
 * Converts each persisted DTO to and from its in-memory model through paired MapToDb and
 * MapToModel extension methods, one pair per type. The configuration pair nests the others. It
 * maps a dictionary of last launch parameters and a list of profiles; each profile maps its
 * administered subjects, and each subject maps its privacy managers. So one call on the
 * configuration converts the whole tree. Null inputs come back as null, except in the invoice
 * pair. Most null strings become empty or fixed default strings, and null collections become new
 * empty ones.
 */
using System.Collections.Generic;
using System.Linq;

using SolteDex.Classi;

using SolteDex.Classi.Dati;

using TestScrapingLauncher.Classi.Mapping;
using TestScrapingLauncher.Classi.Mapping.Dto;

namespace TestScrapingLauncher.Classi.Mapping
{
    /// <summary>
    /// Each method assigns only to a new target object built with an object initializer. Every list
    /// and dictionary is rebuilt rather than passed along, so adding to or removing from a
    /// collection on one side later does not change the other.
    /// </summary>
    internal static class CEstensioniMapping
    {
        // ------------------------------------------------------------------
        // CSoggettoFiscale <-> CSoggettoFiscaleDB
        // ------------------------------------------------------------------
        public static CSoggettoFiscaleDB MapToDb(this SolteDex.Classi.CSoggettoFiscale entity)
        {
            // Returning null for a null receiver matters because extension methods can be invoked
            // on null. The list mappings call MapToDb on every element, so a null subject inside a
            // profile's list becomes a null entry instead of throwing.
            if (entity == null)
                return null;

            // Null strings become "" except four fields with fixed defaults: tipo becomes "COND",
            // nazionefiscale and nazione become "IT", and accedi_come becomes "INCARICATO". Fields
            // assigned without ?? are copied as they are. For example, an entity with tipo null
            // and nazione "DE" yields a DTO with tipo "COND" and nazione "DE". The privacy list
            // uses ?., so a null list skips Select and ToList and the ?? supplies an empty list;
            // otherwise each element goes in order through the CResponsabilePrivacy MapToDb below.
            var dto = new CSoggettoFiscaleDB
            {
                Id = entity.Id,
                selezionato = entity.selezionato,
                attivo = entity.attivo,
                nome = entity.nome ?? "",
                nomeProfilo = entity.nomeProfilo ?? "",
                tipo = entity.tipo ?? "COND",
                cf_piva = entity.cf_piva ?? "",
                nazionefiscale = entity.nazionefiscale ?? "IT",
                presso = entity.presso ?? "",
                indirizzo = entity.indirizzo ?? "",
                civico = entity.civico ?? "",
                cap = entity.cap ?? "",
                localita = entity.localita ?? "",
                comune = entity.comune ?? "",
                codice_catastale_comune = entity.codice_catastale_comune ?? "",
                provincia = entity.provincia ?? "",
                nazione = entity.nazione ?? "IT",
                codice_fiscale_rappresentante = entity.codice_fiscale_rappresentante ?? "",
                serviziAttivi = entity.serviziAttivi ?? "",
                note = entity.note ?? "",
                abilitato = entity.abilitato,
                aggiunto = entity.aggiunto,
                associato = entity.associato,
                accedi_come = entity.accedi_come ?? "INCARICATO",
                iban = entity.iban ?? "",
                fattura_al_soggetto = entity.fattura_al_soggetto,
                rid = entity.rid,
                dataora_ultima_modifica = entity.dataora_ultima_modifica,
                dataora_ultimo_invio_crm = entity.dataora_ultimo_invio_crm,
                eliminato_logicamente = entity.eliminato_logicamente,
                tipoCondominio = entity.tipoCondominio ?? "",
                email = entity.email ?? "",
                telefono = entity.telefono ?? "",
                cellulare = entity.cellulare ?? "",
                fax = entity.fax ?? "",
                codice_azienda_bpiol = entity.codice_azienda_bpiol ?? "",

                // lista privacy
                responsabili_privacy =
                    entity.responsabili_privacy?
                        .Select(rp => rp.MapToDb()).ToList()
                    ?? new List<CResponsabilePrivacyDB>(),

                PrivacyInTedesco = entity.PrivacyInTedesco
            };

            // The DTO's privacy list is a new list of new DTOs, so later edits to
            // entity.responsabili_privacy do not reach it.
            return dto;
        }

        /// <summary>
        /// Applies the same fallbacks as MapToDb above, field for field. A model sent to the DTO
        /// and back keeps every value, except that nulls return as the defaults: a null nomeProfilo
        /// comes back as "" and a null accedi_come as "INCARICATO".
        /// </summary>
        public static SolteDex.Classi.CSoggettoFiscale MapToModel(this CSoggettoFiscaleDB dto)
        {
            // A null DTO yields a null model; the profile mapping relies on this for null entries
            // in listaCondominiAmministrati.
            if (dto == null)
                return null;

            // The privacy entries are converted to the MelreRenDLL model type by the
            // CResponsabilePrivacyDB MapToModel further down, keeping their order. A DTO saved
            // without the list still gives the model an empty list rather than null.
            var entity = new SolteDex.Classi.CSoggettoFiscale
            {
                Id = dto.Id,
                selezionato = dto.selezionato,
                attivo = dto.attivo,
                nome = dto.nome ?? "",
                nomeProfilo = dto.nomeProfilo ?? "",
                tipo = dto.tipo ?? "COND",
                cf_piva = dto.cf_piva ?? "",
                nazionefiscale = dto.nazionefiscale ?? "IT",
                presso = dto.presso ?? "",
                indirizzo = dto.indirizzo ?? "",
                civico = dto.civico ?? "",
                cap = dto.cap ?? "",
                localita = dto.localita ?? "",
                comune = dto.comune ?? "",
                codice_catastale_comune = dto.codice_catastale_comune ?? "",
                provincia = dto.provincia ?? "",
                nazione = dto.nazione ?? "IT",
                codice_fiscale_rappresentante = dto.codice_fiscale_rappresentante ?? "",
                serviziAttivi = dto.serviziAttivi ?? "",
                note = dto.note ?? "",
                abilitato = dto.abilitato,
                aggiunto = dto.aggiunto,
                associato = dto.associato,
                accedi_come = dto.accedi_come ?? "INCARICATO",
                iban = dto.iban ?? "",
                fattura_al_soggetto = dto.fattura_al_soggetto,
                rid = dto.rid,
                dataora_ultima_modifica = dto.dataora_ultima_modifica,
                dataora_ultimo_invio_crm = dto.dataora_ultimo_invio_crm,
                eliminato_logicamente = dto.eliminato_logicamente,
                tipoCondominio = dto.tipoCondominio ?? "",
                email = dto.email ?? "",
                telefono = dto.telefono ?? "",
                cellulare = dto.cellulare ?? "",
                fax = dto.fax ?? "",
                codice_azienda_bpiol = dto.codice_azienda_bpiol ?? "",

                // lista privacy
                responsabili_privacy =
                    dto.responsabili_privacy?
                        .Select(rp => rp.MapToModel()).ToList()
                    ?? new List<MelreRenDLL.Classi.Dati.CResponsabilePrivacy>(),

                PrivacyInTedesco = dto.PrivacyInTedesco
            };

            // The returned model owns a fresh privacy list, independent of the DTO's.
            return entity;
        }

        // ------------------------------------------------------------------
        // CResponsabilePrivacy <-> CResponsabilePrivacyDB
        // ------------------------------------------------------------------
        public static CResponsabilePrivacyDB MapToDb(this MelreRenDLL.Classi.Dati.CResponsabilePrivacy entity)
        {
            // Null in, null out, which is how a null entry in a subject's privacy list passes
            // through the Select in the CSoggettoFiscale mapping.
            if (entity == null)
                return null;

            // Nazione falls back to "IT" and every other string to "". Ordine, TipoResponsabile
            // and DataIncarico pass through untouched. Ordine is copied, not recomputed from the
            // entry's position, so reordering the list does not renumber it.
            return new CResponsabilePrivacyDB
            {
                Ordine = entity.Ordine,
                Titolo = entity.Titolo ?? "",
                RagioneSociale = entity.RagioneSociale ?? "",
                Presso = entity.Presso ?? "",
                Indirizzo = entity.Indirizzo ?? "",
                Civico = entity.Civico ?? "",
                CAP = entity.CAP ?? "",
                CodiceCatastaleComune = entity.CodiceCatastaleComune ?? "",
                DescrizioneComune = entity.DescrizioneComune ?? "",
                Provincia = entity.Provincia ?? "",
                Localita = entity.Localita ?? "",
                Nazione = entity.Nazione ?? "IT",
                CodiceFiscale = entity.CodiceFiscale ?? "",
                PartitaIVA = entity.PartitaIVA ?? "",
                Email = entity.Email ?? "",
                Telefono = entity.Telefono ?? "",
                Cellulare = entity.Cellulare ?? "",
                TipoResponsabile = entity.TipoResponsabile,
                Note = entity.Note ?? "",
                DataIncarico = entity.DataIncarico,
                Pec = entity.Pec ?? ""
            };
        }

        /// <summary>
        /// Inverse of the method above with identical fallbacks, so a privacy manager keeps its
        /// values across a round trip; a null Pec, for example, comes back as "".
        /// </summary>
        public static MelreRenDLL.Classi.Dati.CResponsabilePrivacy MapToModel(this TestScrapingLauncher.Classi.Mapping.Dto.CResponsabilePrivacyDB dto)
        {
            if (dto == null)
                return null;

            // Nazione again defaults to "IT", so an entry stored without a country reads back with
            // "IT".
            return new MelreRenDLL.Classi.Dati.CResponsabilePrivacy
            {
                Ordine = dto.Ordine,
                Titolo = dto.Titolo ?? "",
                RagioneSociale = dto.RagioneSociale ?? "",
                Presso = dto.Presso ?? "",
                Indirizzo = dto.Indirizzo ?? "",
                Civico = dto.Civico ?? "",
                CAP = dto.CAP ?? "",
                CodiceCatastaleComune = dto.CodiceCatastaleComune ?? "",
                DescrizioneComune = dto.DescrizioneComune ?? "",
                Provincia = dto.Provincia ?? "",
                Localita = dto.Localita ?? "",
                Nazione = dto.Nazione ?? "IT",
                CodiceFiscale = dto.CodiceFiscale ?? "",
                PartitaIVA = dto.PartitaIVA ?? "",
                Email = dto.Email ?? "",
                Telefono = dto.Telefono ?? "",
                Cellulare = dto.Cellulare ?? "",
                TipoResponsabile = dto.TipoResponsabile,
                Note = dto.Note ?? "",
                DataIncarico = dto.DataIncarico,
                Pec = dto.Pec ?? ""
            };
        }

        // ------------------------------------------------------------------
        // CDurcFornitori <-> CDurcFornitoriDB
        // ------------------------------------------------------------------
        public static CDurcFornitoriDB MapToDb(this SolteDex.Classi.Dati.CDurcFornitori entity)
        {
            // Null returns null, as in the other pairs.
            if (entity == null)
                return null;

            // Only the two text fields get "" fallbacks. Stato and both dates are copied as they
            // are, so whatever the model holds there reaches the DTO unchanged.
            return new CDurcFornitoriDB
            {
                CodiceFiscalePiva = entity.CodiceFiscalePiva ?? "",
                Descrizione = entity.Descrizione ?? "",
                Stato = entity.Stato,
                DataScadenza = entity.DataScadenza,
                DataUltimaRichiesta = entity.DataUltimaRichiesta
            };
        }

        /// <summary>
        /// Mirror of the mapping above, with the same fallbacks on CodiceFiscalePiva and
        /// Descrizione.
        /// </summary>
        public static SolteDex.Classi.Dati.CDurcFornitori MapToModel(this CDurcFornitoriDB dto)
        {
            // A null DTO gives a null model.
            if (dto == null)
                return null;

            // A missing tax code or description becomes ""; Stato and the dates come across as
            // stored.
            return new SolteDex.Classi.Dati.CDurcFornitori
            {
                CodiceFiscalePiva = dto.CodiceFiscalePiva ?? "",
                Descrizione = dto.Descrizione ?? "",
                Stato = dto.Stato,
                DataScadenza = dto.DataScadenza,
                DataUltimaRichiesta = dto.DataUltimaRichiesta
            };
        }

        // ------------------------------------------------------------------
        // CUltimiParametriLancio <-> CUltimiParametriLancioDB
        // ------------------------------------------------------------------
        public static CUltimiParametriLancioDB MapToDb(this SolteDex.Classi.CUltimiParametriLancio entity)
        {
            // Null in, null out; the configuration's dictionary mapping relies on this for null
            // values.
            if (entity == null)
                return null;

            // Both string lists are copied with the List<string> constructor, so the DTO gets its
            // own list with the same items in the same order; a null list becomes an empty one.
            // For example, an entity whose listaNomiProfili is ["A", "B"] yields a DTO list ["A",
            // "B"]. Adding "C" to the entity afterwards leaves the DTO at two items. The other
            // fields, Cartella included, have no fallback and pass through as they are.
            return new CUltimiParametriLancioDB
            {
                listaNomiProfili = entity.listaNomiProfili != null
                    ? new List<string>(entity.listaNomiProfili)
                    : new List<string>(),
                listaCfSoggetti = entity.listaCfSoggetti != null
                    ? new List<string>(entity.listaCfSoggetti)
                    : new List<string>(),
                dataDa = entity.dataDa,
                dataA = entity.dataA,
                Anno = entity.Anno,
                tipoFileF24 = entity.tipoFileF24,
                DownloadFile = entity.DownloadFile,
                Cartella = entity.Cartella,
                CreaCartellaPerSoggetto = entity.CreaCartellaPerSoggetto,
                AdesioneAutomatica = entity.AdesioneAutomatica,
                VerificaDurc = entity.VerificaDurc,
                EscludiSDITmax = entity.EscludiSDITmax,
                SuddividiPerSDI = entity.SuddividiPerSDI,
                SalvaPDF = entity.SalvaPDF,
                Convertip7mInXml = entity.Convertip7mInXml,
                FattureEmesse = entity.FattureEmesse,
                CanaleScaricoFatture = entity.CanaleScaricoFatture,
                UsaCartellaProfilo = entity.UsaCartellaProfilo,
                ScaricaFileRH = entity.ScaricaFileRH,
                ScaricaFile896 = entity.ScaricaFile896,
                ScaricaFilePdfMovimenti = entity.ScaricaFilePdfMovimenti
            };
        }

        /// <summary>
        /// Inverse of the mapping above. The two lists are copied again into fresh lists, so the
        /// model never holds the DTO's list instances, and every other field is copied as it is.
        /// </summary>
        public static SolteDex.Classi.CUltimiParametriLancio MapToModel(this CUltimiParametriLancioDB dto)
        {
            // Null in, null out.
            if (dto == null)
                return null;

            return new SolteDex.Classi.CUltimiParametriLancio
            {
                listaNomiProfili = dto.listaNomiProfili != null
                    ? new List<string>(dto.listaNomiProfili)
                    : new List<string>(),
                listaCfSoggetti = dto.listaCfSoggetti != null
                    ? new List<string>(dto.listaCfSoggetti)
                    : new List<string>(),
                dataDa = dto.dataDa,
                dataA = dto.dataA,
                Anno = dto.Anno,
                tipoFileF24 = dto.tipoFileF24,
                DownloadFile = dto.DownloadFile,
                Cartella = dto.Cartella,
                CreaCartellaPerSoggetto = dto.CreaCartellaPerSoggetto,
                AdesioneAutomatica = dto.AdesioneAutomatica,
                VerificaDurc = dto.VerificaDurc,
                EscludiSDITmax = dto.EscludiSDITmax,
                SuddividiPerSDI = dto.SuddividiPerSDI,
                SalvaPDF = dto.SalvaPDF,
                Convertip7mInXml = dto.Convertip7mInXml,
                FattureEmesse = dto.FattureEmesse,
                CanaleScaricoFatture = dto.CanaleScaricoFatture,
                UsaCartellaProfilo = dto.UsaCartellaProfilo,
                ScaricaFileRH = dto.ScaricaFileRH,
                ScaricaFile896 = dto.ScaricaFile896,
                ScaricaFilePdfMovimenti = dto.ScaricaFilePdfMovimenti
            };
        }

        // ------------------------------------------------------------------
        // CConfigurazioneProfiloCaronte <-> CConfigurazioneProfiloDB
        // ------------------------------------------------------------------
        public static CConfigurazioneProfiloDB MapToDb(this CConfigurazioneProfiloCaronte entity)
        {
            // Null returns null; the configuration mapping calls this on each entry of lstProfili.
            if (entity == null)
                return null;

            // Credentials travel only in their _cript fields, copied as they are with no
            // encryption or decryption. The password_vmeet, password_tphone, password_mrdoc,
            // password_qrtime and password_postalizzazione properties are not read, so none of
            // them reaches the DTO. Most null strings become "", while codice_licenza and
            // password_licenza fall back to "000001". The *_fatturazione and *_amm fields,
            // url_postalizzazione and the flags have no fallback. Administered subjects go one by
            // one through the CSoggettoFiscale MapToDb at the top, and a null list becomes empty.
            return new CConfigurazioneProfiloDB
            {
                _utenteCript = entity._utenteCript ?? "",
                _codiceFiscaleCript = entity._codiceFiscaleCript ?? "",
                _passwordCript = entity._passwordCript ?? "",
                _pinCript = entity._pinCript ?? "",
                _codiceSegretoCript = entity._codiceSegretoCript ?? "",
                _dataora_cambio_password = entity._dataora_cambio_password,
                nome = entity.nome ?? "",
                email_utente = entity.email_utente ?? "",
                utente_registrato = entity.utente_registrato,
                avviso_credenziali = entity.avviso_credenziali,
                avviso_soggetti = entity.avviso_soggetti,
                note = entity.note ?? "",
                abilitato = entity.abilitato,
                selezionato = entity.selezionato,
                modificato = entity.modificato,
                tipologiaUtenza = entity.tipologiaUtenza ?? "",
                escludi_sdi_tmax = entity.escludi_sdi_tmax,
                accedi_tramite_caf = entity.accedi_tramite_caf,
                adesione_automatica_servizio = entity.adesione_automatica_servizio,
                usa_SPID = entity.usa_SPID,
                codice_licenza = entity.codice_licenza ?? "000001",
                password_licenza = entity.password_licenza ?? "000001",
                cf_piva_fatturazione = entity.cf_piva_fatturazione,
                piva_fatturazione = entity.piva_fatturazione,
                indirizzo_fatturazione = entity.indirizzo_fatturazione,
                civico_fatturazione = entity.civico_fatturazione,
                cap_fatturazione = entity.cap_fatturazione,
                localita_fatturazione = entity.localita_fatturazione,
                comune_fatturazione = entity.comune_fatturazione,
                codice_istat_comune_fatturazione = entity.codice_istat_comune_fatturazione,
                provincia_fatturazione = entity.provincia_fatturazione,
                presso_fatturazione = entity.presso_fatturazione,
                telefono_fatturazione = entity.telefono_fatturazione,
                email_fatturazione = entity.email_fatturazione,
                pec_fatturazione = entity.pec_fatturazione,
                ragsoc_fatturazione = entity.ragsoc_fatturazione,
                sdi_fatturazione = entity.sdi_fatturazione,
                _utente_smtp_cript = entity._utente_smtp_cript ?? "",
                _password_smtp_cript = entity._password_smtp_cript ?? "",
                porta_smtp = entity.porta_smtp,
                server_smtp = entity.server_smtp ?? "",
                usa_tls_smtp = entity.usa_tls_smtp,
                descrizione_smtp = entity.descrizione_smtp ?? "",
                nome_mittente_smtp = entity.nome_mittente_smtp ?? "",
                email_mittente_smtp = entity.email_mittente_smtp ?? "",
                indirizzo_risposta_smtp = entity.indirizzo_risposta_smtp ?? "",
                login_vmeet = entity.login_vmeet ?? "",
                _password_vmeet_cript = entity._password_vmeet_cript ?? "",
                login_tphone = entity.login_tphone ?? "",
                _password_tphone_cript = entity._password_tphone_cript ?? "",
                login_mrdoc = entity.login_mrdoc ?? "",
                _password_mrdoc_cript = entity._password_mrdoc_cript ?? "",
                login_qrtime = entity.login_qrtime ?? "",
                _password_qrtime_cript = entity._password_qrtime_cript ?? "",
                login_postalizzazione = entity.login_postalizzazione ?? "",
                _password_postalizzazione_cript = entity._password_postalizzazione_cript ?? "",
                url_postalizzazione = entity.url_postalizzazione,
                demo = entity.demo,
                codice_variante_caronte = entity.codice_variante_caronte ?? "",
                data_inserimento = entity.data_inserimento,

                listaCondominiAmministrati = entity.listaCondominiAmministrati != null
                    ? entity.listaCondominiAmministrati.Select(x => x.MapToDb()).ToList()
                    : new List<CSoggettoFiscaleDB>(),

                cf_piva_amm = entity.cf_piva_amm,
                piva_amm = entity.piva_amm,
                indirizzo_amm = entity.indirizzo_amm,
                civico_amm = entity.civico_amm,
                cap_amm = entity.cap_amm,
                localita_amm = entity.localita_amm,
                comune_amm = entity.comune_amm,
                codice_istat_comune_amm = entity.codice_istat_comune_amm,
                provincia_amm = entity.provincia_amm,
                presso_amm = entity.presso_amm,
                telefono_amm = entity.telefono_amm,
                email_amm = entity.email_amm,
                pec_amm = entity.pec_amm,
                ragsoc_amm = entity.ragsoc_amm
            };
        }

        /// <summary>
        /// Reverses the profile mapping with the same fallbacks. The exception is the five service
        /// passwords, which take an extra path when the record has no encrypted value.
        /// </summary>
        public static CConfigurazioneProfiloCaronte MapToModel(this CConfigurazioneProfiloDB dto)
        {
            // Null in, null out.
            if (dto == null)
                return null;

            // For vmeet, tphone, mrdoc, qrtime and postalizzazione, an empty or missing
            // _password_*_cript makes the code encrypt the plain password_* field of the same DTO
            // with CUtility.CrittografareStringa and store the result in the _cript field. A
            // non-empty _cript value is kept as it is. For example, a record with no
            // _password_mrdoc_cript and password_mrdoc "abc" gives a model whose
            // _password_mrdoc_cript is the encryption of "abc". The next MapToDb then writes only
            // that encrypted value.
            return new CConfigurazioneProfiloCaronte
            {
                _utenteCript = dto._utenteCript ?? "",
                _codiceFiscaleCript = dto._codiceFiscaleCript ?? "",
                _passwordCript = dto._passwordCript ?? "",
                _pinCript = dto._pinCript ?? "",
                _codiceSegretoCript = dto._codiceSegretoCript ?? "",
                _dataora_cambio_password = dto._dataora_cambio_password,
                nome = dto.nome ?? "",
                email_utente = dto.email_utente ?? "",
                utente_registrato = dto.utente_registrato,
                avviso_credenziali = dto.avviso_credenziali,
                avviso_soggetti = dto.avviso_soggetti,
                note = dto.note ?? "",
                abilitato = dto.abilitato,
                selezionato = dto.selezionato,
                modificato = dto.modificato,
                tipologiaUtenza = dto.tipologiaUtenza ?? "",
                escludi_sdi_tmax = dto.escludi_sdi_tmax,
                accedi_tramite_caf = dto.accedi_tramite_caf,
                adesione_automatica_servizio = dto.adesione_automatica_servizio,
                usa_SPID = dto.usa_SPID,
                codice_licenza = dto.codice_licenza ?? "000001",
                password_licenza = dto.password_licenza ?? "000001",
                cf_piva_fatturazione = dto.cf_piva_fatturazione,
                piva_fatturazione = dto.piva_fatturazione,
                indirizzo_fatturazione = dto.indirizzo_fatturazione,
                civico_fatturazione = dto.civico_fatturazione,
                cap_fatturazione = dto.cap_fatturazione,
                localita_fatturazione = dto.localita_fatturazione,
                comune_fatturazione = dto.comune_fatturazione,
                codice_istat_comune_fatturazione = dto.codice_istat_comune_fatturazione,
                provincia_fatturazione = dto.provincia_fatturazione,
                presso_fatturazione = dto.presso_fatturazione,
                telefono_fatturazione = dto.telefono_fatturazione,
                email_fatturazione = dto.email_fatturazione,
                pec_fatturazione = dto.pec_fatturazione,
                ragsoc_fatturazione = dto.ragsoc_fatturazione,
                sdi_fatturazione = dto.sdi_fatturazione,
                _utente_smtp_cript = dto._utente_smtp_cript ?? "",
                _password_smtp_cript = dto._password_smtp_cript ?? "",
                porta_smtp = dto.porta_smtp,
                server_smtp = dto.server_smtp ?? "",
                usa_tls_smtp = dto.usa_tls_smtp,
                descrizione_smtp = dto.descrizione_smtp ?? "",
                nome_mittente_smtp = dto.nome_mittente_smtp ?? "",
                email_mittente_smtp = dto.email_mittente_smtp ?? "",
                indirizzo_risposta_smtp = dto.indirizzo_risposta_smtp ?? "",
                login_vmeet = dto.login_vmeet ?? "",
                _password_vmeet_cript = string.IsNullOrEmpty(dto._password_vmeet_cript) ? CUtility.CrittografareStringa(dto.password_vmeet) : dto._password_vmeet_cript,
                login_tphone = dto.login_tphone ?? "",
                _password_tphone_cript = string.IsNullOrEmpty(dto._password_tphone_cript) ? CUtility.CrittografareStringa(dto.password_tphone) : dto._password_tphone_cript,
                login_mrdoc = dto.login_mrdoc ?? "",
                _password_mrdoc_cript = string.IsNullOrEmpty(dto._password_mrdoc_cript) ? CUtility.CrittografareStringa(dto.password_mrdoc) : dto._password_mrdoc_cript,
                login_qrtime = dto.login_qrtime ?? "",
                _password_qrtime_cript = string.IsNullOrEmpty(dto._password_qrtime_cript) ? CUtility.CrittografareStringa(dto.password_qrtime) : dto._password_qrtime_cript,
                login_postalizzazione = dto.login_postalizzazione ?? "",
                _password_postalizzazione_cript = string.IsNullOrEmpty(dto._password_postalizzazione_cript) ? CUtility.CrittografareStringa(dto.password_postalizzazione) : dto._password_postalizzazione_cript,
                url_postalizzazione = dto.url_postalizzazione,
                demo = dto.demo,
                codice_variante_caronte = dto.codice_variante_caronte ?? "",
                data_inserimento = dto.data_inserimento,

                listaCondominiAmministrati = dto.listaCondominiAmministrati != null
                    ? dto.listaCondominiAmministrati.Select(x => x.MapToModel()).ToList()
                    : new List<SolteDex.Classi.CSoggettoFiscale>(),

                cf_piva_amm = dto.cf_piva_amm,
                piva_amm = dto.piva_amm,
                indirizzo_amm = dto.indirizzo_amm,
                civico_amm = dto.civico_amm,
                cap_amm = dto.cap_amm,
                localita_amm = dto.localita_amm,
                comune_amm = dto.comune_amm,
                codice_istat_comune_amm = dto.codice_istat_comune_amm,
                provincia_amm = dto.provincia_amm,
                presso_amm = dto.presso_amm,
                telefono_amm = dto.telefono_amm,
                email_amm = dto.email_amm,
                pec_amm = dto.pec_amm,
                ragsoc_amm = dto.ragsoc_amm
            };
        }

        // ------------------------------------------------------------------
        // CConfigurazione <-> CConfigurazioneDB
        // ------------------------------------------------------------------
        public static CConfigurazioneDB MapToDb(this SolteDex.Classi.CConfigurazione entity)
        {
            // Null returns null.
            if (entity == null)
                return null;

            // Id is always 1 regardless of the model, so every mapped configuration carries the
            // same key. The last launch parameters become a new dictionary with the same
            // OperazioniDisponibiliEnum keys; keys cannot collide because they come from a
            // dictionary. Each value goes through the CUltimiParametriLancio MapToDb, which turns
            // a null value into a null entry. Profiles go through the profile MapToDb in order,
            // and a null dictionary or list becomes empty.
            return new CConfigurazioneDB
            {
                Id = 1,

                timeout = entity.timeout,
                dallaData = entity.dallaData,
                allaData = entity.allaData,
                debug_console = entity.debug_console,
                mostra_browser = entity.mostra_browser,
                svuota_cache = entity.svuota_cache,
                log_dettagliato = entity.log_dettagliato,
                tutti_profili = entity.tutti_profili,
                nuova_versione_durc = entity.nuova_versione_durc,
                url_api_durc = entity.url_api_durc,
                pec_richieste_durc = entity.pec_richieste_durc,
                subject_richieste_durc = entity.subject_richieste_durc,

                // dictUltimiParametriLancio
                dictUltimiParametriLancio =
                    entity.dictUltimiParametriLancio != null
                        ? entity.dictUltimiParametriLancio.ToDictionary(
                            kvp => kvp.Key,
                            kvp => kvp.Value.MapToDb()
                          )
                        : new Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancioDB>(),

                // lstProfili
                lstProfili =
                    entity.lstProfili != null
                        ? entity.lstProfili.Select(x => x.MapToDb()).ToList()
                        : new List<CConfigurazioneProfiloDB>(),

                usaAttesaDOMInveceDiCompleted = entity.usaAttesaDOMInveceDiCompleted,
                versioneDB = entity.versioneDB ?? "",
                UltimaDataVerificaPassword = entity.UltimaDataVerificaPassword,
                AttivaArchiviazioneFatture = entity.AttivaArchiviazioneFatture,
                DisabilitaRicezioneSoggettiDaCrm = entity.DisabilitaRicezioneSoggettiDaCrm
            };
        }

        /// <summary>
        /// Builds the model from the stored configuration; Id is not assigned here. The dictionary
        /// and profile list are rebuilt through the MapToModel methods above. Loading a
        /// configuration therefore also encrypts any profile service password that was stored only
        /// in plain text.
        /// </summary>
        public static SolteDex.Classi.CConfigurazione MapToModel(this CConfigurazioneDB dto)
        {
            // Null in, null out.
            if (dto == null)
                return null;

            // A null dictionary or profile list on the DTO gives an empty one on the model, so
            // code reading settings.lstProfili after a load can enumerate it without a null check.
            // versioneDB falls back to "", while the date and flag fields pass through.
            var entity = new SolteDex.Classi.CConfigurazione
            {
                timeout = dto.timeout,
                dallaData = dto.dallaData,
                allaData = dto.allaData,
                debug_console = dto.debug_console,
                mostra_browser = dto.mostra_browser,
                svuota_cache = dto.svuota_cache,
                log_dettagliato = dto.log_dettagliato,
                tutti_profili = dto.tutti_profili,

                // dictUltimiParametriLancio
                dictUltimiParametriLancio =
                    dto.dictUltimiParametriLancio != null
                        ? dto.dictUltimiParametriLancio.ToDictionary(
                            kvp => kvp.Key,
                            kvp => kvp.Value.MapToModel()
                          )
                        : new Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancio>(),

                // lstProfili
                lstProfili =
                    dto.lstProfili != null
                        ? dto.lstProfili.Select(x => x.MapToModel()).ToList()
                        : new List<CConfigurazioneProfiloCaronte>(),

                usaAttesaDOMInveceDiCompleted = dto.usaAttesaDOMInveceDiCompleted,
                versioneDB = dto.versioneDB ?? "",
                UltimaDataVerificaPassword = dto.UltimaDataVerificaPassword,
                AttivaArchiviazioneFatture = dto.AttivaArchiviazioneFatture,
                DisabilitaRicezioneSoggettiDaCrm = dto.DisabilitaRicezioneSoggettiDaCrm,
                url_api_durc = dto.url_api_durc,
                pec_richieste_durc = dto.pec_richieste_durc,
                subject_richieste_durc = dto.subject_richieste_durc
            };

            // The returned model shares no list or dictionary with the DTO.
            return entity;
        }

        // ------------------------------------------------------------------
        // CDatiFattura <-> CFatturaDB
        // ------------------------------------------------------------------
        public static CFatturaDB MapToDb(this SolteDex.Classi.Dati.CDatiFattura entity)
        {
            // Unlike the other pairs there is no null check, so the caller must pass an instance:
            // a null entity throws NullReferenceException when its first property is read. Every
            // field is copied as it is with no fallback, so nulls in the invoice stay null in the
            // DTO.
            return new CFatturaDB
            {
                IdProfilo = entity.IdProfilo,
                IdSoggettoFiscale = entity.IdSoggettoFiscale,
                NumeroFattura = entity.NumeroFattura,
                DataEmissione = entity.DataEmissione,
                TipoFattura = entity.TipoFattura,
                TipoDocumento = entity.TipoDocumento,
                IdCedentePrestatore = entity.IdCedentePrestatore,
                RagSocCedentePrestatore = entity.RagSocCedentePrestatore,
                IdCessionarioCommittente = entity.IdCessionarioCommittente,
                RagSocCessionarioCommittente = entity.RagSocCessionarioCommittente,
                Imponibile = entity.Imponibile,
                Imposta = entity.Imposta,
                SdiFile = entity.SdiFile,
                FattureConsegnate = entity.FattureConsegnate,
                DataRicezione = entity.DataRicezione,
                BolloVirtuale = entity.BolloVirtuale,
                PercorsoFileXmlScaricato = entity.PercorsoFileXmlScaricato,
                HaAllegati = entity.HaAllegati,
                EmessaRicevuta = entity.EmessaRicevuta,
                InConservazioneSuServer = entity.InConservazioneSuServer,
                DataDownload = entity.DataDownload
            };
        }

        /// <summary>
        /// Inverse of the invoice mapping, with the same requirement that fatturaDB is not null and
        /// the same field-for-field copy without fallbacks.
        /// </summary>
        public static SolteDex.Classi.Dati.CDatiFattura MapToModel(this CFatturaDB fatturaDB)
        {
            return new CDatiFattura
            {
                IdProfilo = fatturaDB.IdProfilo,
                IdSoggettoFiscale = fatturaDB.IdSoggettoFiscale,
                NumeroFattura = fatturaDB.NumeroFattura,
                DataEmissione = fatturaDB.DataEmissione,
                TipoFattura = fatturaDB.TipoFattura,
                TipoDocumento = fatturaDB.TipoDocumento,
                IdCedentePrestatore = fatturaDB.IdCedentePrestatore,
                RagSocCedentePrestatore = fatturaDB.RagSocCedentePrestatore,
                IdCessionarioCommittente = fatturaDB.IdCessionarioCommittente,
                RagSocCessionarioCommittente = fatturaDB.RagSocCessionarioCommittente,
                Imponibile = fatturaDB.Imponibile,
                Imposta = fatturaDB.Imposta,
                SdiFile = fatturaDB.SdiFile,
                FattureConsegnate = fatturaDB.FattureConsegnate,
                DataRicezione = fatturaDB.DataRicezione,
                BolloVirtuale = fatturaDB.BolloVirtuale,
                PercorsoFileXmlScaricato = fatturaDB.PercorsoFileXmlScaricato,
                HaAllegati = fatturaDB.HaAllegati,
                EmessaRicevuta = fatturaDB.EmessaRicevuta,
                InConservazioneSuServer = fatturaDB.InConservazioneSuServer,
                DataDownload = fatturaDB.DataDownload
            };
        }
    }
}
