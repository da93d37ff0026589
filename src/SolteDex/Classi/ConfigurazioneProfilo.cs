/*
 * Holds one user profile's settings and credentials, and is saved and loaded as JSON with
 * Newtonsoft.Json. Each sensitive value is stored in a serialized `_...Cript` property and reached
 * through a wrapper property that runs CUtility.CrittografareStringa on set and
 * CUtility.DecrittografareStringa on get. The profile also owns the list of fiscal subjects it
 * manages: AggiornaListaCondominiDaAdE merges scraped records into that list, and
 * GetListaSoggettiFiscali returns it with renumbered Ids. The check methods report whether ADE
 * credentials, SMTP settings and billing data are filled in, and
 * CopiaCampiLicenzaInCampiAmministratore fills the administrator block from the billing block.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace SolteDex.Classi
{
    /// <summary>
    /// Instances are plain mutable objects with a parameterless constructor, so Newtonsoft runs
    /// every property initializer before it applies the JSON values; any property missing from the
    /// file keeps the default shown here.
    /// </summary>
    public class CConfigurazioneProfilo
    {       
        //Credenziali principali
        public string _utenteCript { get; set; } = "";
        /// <summary>
        /// Newtonsoft skips this wrapper, so only _utenteCript is written to the JSON. Every read
        /// runs CUtility.DecrittografareStringa on the stored text again, and every write replaces
        /// the stored text, so code should read and write through the wrapper.
        /// </summary>
        [JsonIgnore]
        public string utente { get { return CUtility.DecrittografareStringa(_utenteCript); } set { _utenteCript = CUtility.CrittografareStringa(value); } }

        public string _codiceFiscaleCript { get; set; } = "";
        /// <summary>
        /// The same stored-and-wrapped pattern as utente. VerificaPresenzaCredenzialiAde requires
        /// codice_fiscale whichever login mode is chosen.
        /// </summary>
        [JsonIgnore]
        public string codice_fiscale { get { return CUtility.DecrittografareStringa(_codiceFiscaleCript); } set { _codiceFiscaleCript = CUtility.CrittografareStringa(value); } }

        public string _passwordCript { get; set; } = "";
        /// <summary>
        /// VerificaPresenzaCredenzialiAde requires password only when usa_SPID is false.
        /// </summary>
        [JsonIgnore]
        public string password { get { return CUtility.DecrittografareStringa(_passwordCript); } set { _passwordCript = CUtility.CrittografareStringa(value); } }

        public string _pinCript { get; set; } = "";
        /// <summary>
        /// VerificaPresenzaCredenzialiAde requires pin together with password, and only when
        /// usa_SPID is false.
        /// </summary>
        [JsonIgnore]
        public string pin { get { return CUtility.DecrittografareStringa(_pinCript); } set { _pinCript = CUtility.CrittografareStringa(value); } }

        public string _codiceSegretoCript { get; set; } = "";
        /// <summary>
        /// The same stored-and-wrapped pattern as the other credentials.
        /// </summary>
        [JsonIgnore]
        public string codiceSegreto { get { return CUtility.DecrittografareStringa(_codiceSegretoCript); } set { _codiceSegretoCript = CUtility.CrittografareStringa(value); } }

        // Data ultimo cambio password ADE
        public DateTime _dataora_cambio_password { get; set; }

        // Data prossimo cambio password ADE
        public DateTime dataora_scadenza_password
        {
            // dataora_scadenza_password has no storage of its own: it reads and writes
            // _dataora_cambio_password, so setting either one changes both.
            get { return _dataora_cambio_password; }
            set { _dataora_cambio_password = value; }
        }

        // Informazioni profilo
        public string nome { get; set; } = "";
        public string email_utente { get; set; } = "";
        public bool utente_registrato { get; set; } = false;

        public bool avviso_credenziali { get; set; } = true;
        public bool avviso_soggetti { get; set; } = true;

        /// <summary>
        /// These four properties are not serialized, so after a reload they return to their
        /// initializer values: an empty note, abilitato true, selezionato false and modificato
        /// false.
        /// </summary>
        [JsonIgnore]
        public string note { get; set; } = "";
        [JsonIgnore]
        public bool abilitato { get; set; } = true;
        [JsonIgnore]
        public bool selezionato { get; set; } = false;
        [JsonIgnore]
        public bool modificato { get; set; } = false;

        /// <summary>
        /// tipologiaUtenza is the string saved in the JSON, and tipologiaUtenzaEnum converts it to
        /// and from the enum.
        /// </summary>
        public string tipologiaUtenza { get; set; } = "";
        [JsonIgnore]
        public TipologiaUtenza_Enum tipologiaUtenzaEnum
        {
            get
            {
                // An empty code or any code other than the three handled below gives NonDefinito.
                TipologiaUtenza_Enum ris = TipologiaUtenza_Enum.NonDefinito;

                // The getter writes back to tipologiaUtenza here, so reading the enum turns a null
                // code into "" as a side effect.
                if (tipologiaUtenza == null) tipologiaUtenza = "";

                // ToUpper makes the match case-insensitive, so a stored "amm" also gives
                // AmministratoreCondominio. The setter only writes upper-case codes.
                switch (tipologiaUtenza.ToUpper())
                {
                    case "AMM":
                        ris = TipologiaUtenza_Enum.AmministratoreCondominio;
                        break;
                    case "CAF":
                        ris = TipologiaUtenza_Enum.CafCommercialista;
                        break;
                        case "AZDEL":
                            ris = TipologiaUtenza_Enum.AmministratoreDelegatoFornitore;
                        break;
                }

                return ris;
            }
            set
            {
                switch (value) {
                    case TipologiaUtenza_Enum.AmministratoreCondominio:
                        tipologiaUtenza = "AMM";
                        break;
                    case TipologiaUtenza_Enum.CafCommercialista:
                        tipologiaUtenza = "CAF";
                        break;
                    case TipologiaUtenza_Enum.AmministratoreDelegatoFornitore:
                        tipologiaUtenza = "AZDEL";
                        break;
                    // NonDefinito and any other enum value store "", which the getter reads back
                    // as NonDefinito, so the value survives a save and reload.
                    default:
                        tipologiaUtenza = "";
                        break;
                }
            }
        }
        public bool escludi_sdi_tmax { get; set; } = false;
        public bool accedi_tramite_caf { get; set; } = false;
        public bool adesione_automatica_servizio { get; set; } = false;
        /// <summary>
        /// usa_SPID decides which credentials VerificaPresenzaCredenzialiAde requires.
        /// </summary>
        public bool usa_SPID { get; set; } = false;

        // Credenziali licenza
        public string codice_licenza { get; set; } = "000001"; 
        public string password_licenza { get; set; } = "000001";

        /// <summary>
        /// The value is computed on every read by joining codice_licenza and password_licenza with
        /// no separator and passing the result to CUtility.GetMD5Hash. Newtonsoft writes this
        /// getter-only property to the JSON but ignores it when loading.
        /// </summary>
        public string hashpwdlic { get { return CUtility.GetMD5Hash(codice_licenza + password_licenza); } }

        // Password dei servizi crittografate come le altre credenziali, ma senza JsonIgnore: il configurazione.json delle versioni precedenti le ha in chiaro
        // Credenziali vmeet
        public string login_vmeet { get; set; } = "";
        public string _password_vmeet_cript { get; set; } = "";
        public string password_vmeet { get { return CUtility.DecrittografareStringa(_password_vmeet_cript); } set { _password_vmeet_cript = CUtility.CrittografareStringa(value); } }
        // Credenziali tphone
        public string login_tphone { get; set; } = "";
        public string _password_tphone_cript { get; set; } = "";
        public string password_tphone { get { return CUtility.DecrittografareStringa(_password_tphone_cript); } set { _password_tphone_cript = CUtility.CrittografareStringa(value); } }
        // Credenziali mrdoc
        public string login_mrdoc { get; set; } = "";
        public string _password_mrdoc_cript { get; set; } = "";
        public string password_mrdoc { get { return CUtility.DecrittografareStringa(_password_mrdoc_cript); } set { _password_mrdoc_cript = CUtility.CrittografareStringa(value); } }
        // Credenziali qrtime
        public string login_qrtime { get; set; } = "";
        public string _password_qrtime_cript { get; set; } = "";
        public string password_qrtime { get { return CUtility.DecrittografareStringa(_password_qrtime_cript); } set { _password_qrtime_cript = CUtility.CrittografareStringa(value); } }
        // Credenziali postalizzazione
        public string login_postalizzazione { get; set; } = "";
        public string _password_postalizzazione_cript { get; set; } = "";
        public string password_postalizzazione { get { return CUtility.DecrittografareStringa(_password_postalizzazione_cript); } set { _password_postalizzazione_cript = CUtility.CrittografareStringa(value); } }

        // Dati fatturazione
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
        public string url_postalizzazione { get; set; }
        public string sdi_fatturazione { get; set; }

        // Configurazione server SMTP
        public string _utente_smtp_cript { get; set; } = "";
        [JsonIgnore]
        public string utente_smtp { get { return CUtility.DecrittografareStringa(_utente_smtp_cript); } set { _utente_smtp_cript = CUtility.CrittografareStringa(value); } }

        public string _password_smtp_cript { get; set; } = "";
        [JsonIgnore]
        public string password_smtp { get { return CUtility.DecrittografareStringa(_password_smtp_cript); } set { _password_smtp_cript = CUtility.CrittografareStringa(value); } }

        /// <summary>
        /// A new or reloaded profile that has no SMTP values starts with port 587 and TLS turned
        /// on.
        /// </summary>
        public int porta_smtp { get; set; } = 587;
        public string server_smtp { get; set; } = "";
        public bool usa_tls_smtp { get; set; } = true;
        public string descrizione_smtp { get; set; } = "";
        public string nome_mittente_smtp { get; set; } = "";
        public string email_mittente_smtp { get; set; } = "";
        public string indirizzo_risposta_smtp { get; set; } = "";

        public bool demo { get; set; } = false;

        // Elenco soggetti
        public List<CSoggettoFiscale> listaCondominiAmministrati { get; set; } = new List<CSoggettoFiscale>();


        /// <summary>
        /// With no initializer, a profile whose JSON lacks this field gets DateTime.MinValue.
        /// </summary>
        public DateTime data_inserimento { get; set; }

        [JsonIgnore]
        public Image icona
        {
            get
            {
                return null;
            }
        }

        // Amministratore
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
        public string codice_variante_caronte { get; set; } = "";

        /// <summary>
        /// Returns true when the ADE login fields needed for the chosen mode are all non-empty.
        /// Each check reads a wrapper, so each one decrypts again; the &amp;&amp; stops at the
        /// first empty field.
        /// </summary>
        public bool VerificaPresenzaCredenzialiAde()
        {

            if (usa_SPID)
            {
                // With SPID, only utente and codice_fiscale are needed. For example, usa_SPID true
                // with an empty password still returns true.
                if (!string.IsNullOrEmpty(utente) && !string.IsNullOrEmpty(codice_fiscale))
                    return true;
                return false;
            }
            else
            {
                // Without SPID all four fields are needed, so a profile with utente and
                // codice_fiscale filled in but no pin returns false.
                if (!string.IsNullOrEmpty(utente) && !string.IsNullOrEmpty(codice_fiscale) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(pin))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Returns true only if every listed SMTP value is non-empty. Once ris becomes false, the
        /// later &amp;&amp; steps skip their checks, so later wrappers are not decrypted.
        /// </summary>
        public bool IsAccountPecConfigurato()
        {
            // controllo obbligatorietà server_smtp, porta_smtp, nome_mittente_smtp, utente_smtp, password_smtp,
            bool ris = true;
            ris = ris && !string.IsNullOrEmpty(server_smtp);
            ris = ris && !string.IsNullOrEmpty(porta_smtp.ToString());
            ris = ris && !string.IsNullOrEmpty(nome_mittente_smtp);
            ris = ris && !string.IsNullOrEmpty(utente_smtp);
            ris = ris && !string.IsNullOrEmpty(password_smtp);

            return ris;
        }

        public string GetIndirizzoFatturazioneCompleto()
        {
            // string.Format turns null arguments into empty text, so a missing part leaves a
            // double space. For example, a null civico gives "Via Roma  00100 Roma Roma RM".
            return string.Format("{0} {1} {2} {3} {4} {5}",
                indirizzo_fatturazione, civico_fatturazione, cap_fatturazione, localita_fatturazione, comune_fatturazione,
                provincia_fatturazione);
        }


        // Metodi per la gestione dei soggetti fiscali

        public List<CSoggettoFiscale> GetListaSoggettiFiscali(bool pAncheEliminati = false)
        {
            // When pAncheEliminati is true, the method returns the profile's own list object, so
            // the Id loop below and any change the caller makes affect listaCondominiAmministrati
            // directly. Otherwise it returns a new list that holds the same subject objects,
            // without logically deleted entries and without the entry whose cf_piva is "TUTTI" in
            // any letter case.
            List<CSoggettoFiscale> ris = pAncheEliminati ? listaCondominiAmministrati : listaCondominiAmministrati.Where(x => !x.eliminato_logicamente && x.cf_piva.ToLower() != "TUTTI".ToLower()).ToList();

            // Ids are set to 1..n by position in the returned list, and they are written onto the
            // shared subject objects. A subject's Id therefore depends on the last call: if the
            // first stored subject is deleted, the second gets Id 1 from a filtered call but Id 2
            // from a call that includes deleted entries.
            for (int i = 0; i < ris.Count; i++)
                ris[i].Id = i + 1;
            return ris;

        }

        /// <summary>
        /// Esegue l'aggiornamento della lista condomini come risultato dall'esecuzione del Task Scraping: Ottieni elenco Condomini
        /// </summary>
        /// <param name="pListaCondomini"></param>
        public void AggiornaListaCondominiDaAdE(CConfigurazioneProfilo profilo, List<CDatiAnagraficiProfilo> pListaCondomini)
        {

            // Aggiornamento condomini
            foreach (CDatiAnagraficiProfilo anac in pListaCondomini)
            {
                // The method works on the profilo argument, not on this instance. It matches an
                // existing subject by codice fiscale without regard to case and takes the first
                // match if there are duplicates.
                CSoggettoFiscale cond = profilo.listaCondominiAmministrati.Where(c => c.cf_piva.ToLower() == anac.codice_fiscale.ToLower()).FirstOrDefault();
                // An unknown codice fiscale adds a new subject built from the scraped name and
                // code. Subjects in the profile that are missing from pListaCondomini are left
                // unchanged.
                if (cond == null)
                {
                    cond = new CSoggettoFiscale(anac.ragione_sociale, anac.codice_fiscale);
                    profilo.listaCondominiAmministrati.Add(cond);
                }

                // Every incoming record, new or already present, is marked as associated and not
                // deleted, and is stamped with the current time. A subject deleted earlier comes
                // back if the scrape returns it again.
                cond.associato = true;
                cond.eliminato_logicamente = false;
                cond.dataora_ultima_modifica = DateTime.Now;
                // The representative is copied from profilo.cf_piva_amm as it is at call time. If
                // the administrator block has not been filled yet, for example by
                // CopiaCampiLicenzaInCampiAmministratore, the subject gets that empty value.
                cond.codice_fiscale_rappresentante = profilo.cf_piva_amm;

                // tipoCondominio is set only for condominium administrators. For any other profile
                // type the subject keeps its previous tipoCondominio.
                if (profilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.AmministratoreCondominio)
                    cond.tipoCondominio = "COND";

                // Each scraped field overwrites the stored one only when it is non-empty, so a
                // scrape with missing fields never blanks data that is already stored.
                if (!string.IsNullOrEmpty(anac.ragione_sociale))
                {
                    cond.nome = anac.ragione_sociale;
                }

                //Indirizzo e civico
                if (!string.IsNullOrEmpty(anac.indirizzo))
                {
                    cond.indirizzo = anac.indirizzo;
                }
                
                //Cap
                if (!string.IsNullOrEmpty(anac.cap))
                {
                    cond.cap = anac.cap;
                }

                //Comune
                if (!string.IsNullOrEmpty(anac.comune))
                {
                    cond.comune = anac.comune;

                    // The catastale code is looked up again only when the scraped record brings a
                    // comune. Otherwise the stored code stays paired with the stored comune.
                    cond.codice_catastale_comune = CIstanzaScraping.OttieniCodiceCatastaleDaNome(cond.comune);
                }

                if (!string.IsNullOrEmpty(anac.sigla_provincia))
                {
                    cond.provincia = anac.sigla_provincia;
                }
                if (!string.IsNullOrEmpty(anac.numero_civico))
                {
                    cond.civico = anac.numero_civico;
                }


            }
        }

        public CEsitoOperazione VerificaDatiFatturazione()
        {
            // The result starts as ok and becomes errore only if at least one required billing
            // field is empty.
            CEsitoOperazione ris = new CEsitoOperazione("Validazione dati fatturazione", EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Validazione dati fatturazione completata con successo");
            // _coda collects one message for each empty field, in the order of the checks below,
            // and each message ends with "\n\r". For example, with only cap and email missing,
            // descrizione becomes "Cap non valorizzato\n\rEmail non valorizzata\n\r".
            string _coda = "";

            if (string.IsNullOrEmpty(cf_piva_fatturazione))
            {
                _coda += "Codice fiscale o partita iva non valorizzati\n\r";
            }

            if (string.IsNullOrEmpty(ragsoc_fatturazione))
            {
                _coda += "Ragione sociale non valorizzata\n\r";
            }

            if (string.IsNullOrEmpty(indirizzo_fatturazione))
            {
                _coda += "Indirizzo non valorizzato\n\r";
            }

            if (string.IsNullOrEmpty(civico_fatturazione))
            {
                _coda += "Civico non valorizzato\n\r";
            }

            if (string.IsNullOrEmpty(cap_fatturazione))
            {
                _coda += "Cap non valorizzato\n\r";
            }

            if (string.IsNullOrEmpty(comune_fatturazione))
            {
                _coda += "Comune non valorizzato\n\r";
            }


            if (string.IsNullOrEmpty(codice_istat_comune_fatturazione))
            {
                _coda += "Codice catastale comune non valorizzato\n\r";
            }

            if (string.IsNullOrEmpty(provincia_fatturazione))
            {
                _coda += "Provincia non valorizzata\n\r";
            }

            if (string.IsNullOrEmpty(email_fatturazione))
            {
                _coda += "Email non valorizzata\n\r";
            }

            // When there are errors, the collected text replaces the success description. piva,
            // localita, presso, telefono, pec and sdi are not checked.
            if (!string.IsNullOrEmpty(_coda))
            {
                ris.esito = EsitoOperazioneEnum.errore;
                ris.descrizione = _coda;
            }


            return ris;
        }

        #region Metodi particolari

        public override string ToString()
        {
            // Reading codice_fiscale here runs the decrypt helper, so the returned text contains
            // the fiscal code in readable form.
            return "Profilo " + nome + " codice fiscale " + codice_fiscale + " piva " + cf_piva_fatturazione;
        }

        /// <summary>
        /// The copy is all-or-nothing and depends only on cf_piva_amm. If cf_piva_amm is already
        /// set, no administrator field is touched, even if other fields are empty.
        /// </summary>
        public void CopiaCampiLicenzaInCampiAmministratore()
        {
            // i dati dell'amministratore sono un duplicato di quelli di licenza
            // se non vi sono dati ammnistratore li copio da licenza
            if (string.IsNullOrEmpty(cf_piva_amm))
            { 
                cf_piva_amm = cf_piva_fatturazione;
                piva_amm = piva_fatturazione;
                indirizzo_amm = indirizzo_fatturazione;
                civico_amm = civico_fatturazione;
                cap_amm = cap_fatturazione;
                comune_amm = comune_fatturazione;
                // The administrator code is not copied from codice_istat_comune_fatturazione. It
                // is looked up from comune_fatturazione, in the same way
                // AggiornaListaCondominiDaAdE derives subject codes. localita and presso are not
                // copied.
                codice_istat_comune_amm = CIstanzaScraping.OttieniCodiceCatastaleDaNome(comune_fatturazione);
                provincia_amm = provincia_fatturazione;
                telefono_amm = telefono_fatturazione;
                email_amm = email_fatturazione;
                pec_amm = pec_fatturazione;
                ragsoc_amm = ragsoc_fatturazione;
            }
        }

        #endregion
    }
}
