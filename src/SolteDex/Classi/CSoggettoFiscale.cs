/*
 * Models a fiscal subject, by default a condominio (tipo "COND"), that is serialized with Json.NET
 * and also read and written as XML under the element name condominio; alongside it sit two small
 * request records and an F24 tax row that renders itself as CSV. CSoggettoFiscale keeps its data
 * in plain properties, while computed read-only properties build display strings and addresses
 * from them. Paired properties translate between a typed value and its stored text, such as attivo
 * as "1"/"0" in XML and accedi_come as an uppercase code. Attributes decide which members reach
 * each format: UI state is left out of both, many business fields only out of XML.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;


namespace SolteDex.Classi
{
    /// <summary>
    /// Tracks one condominio's activation request; both flags start false and the PDF file name
    /// starts empty, so a new instance reads as not yet processed.
    /// </summary>
    public class CRichiestaAttivazioneCondominio
    {
        public string CodiceFiscaleCondominio { get; set; }
        public bool Elaborato { get; set; } = false;
        public bool RichiestaPINSuperata { get; set; } = false;
        public string NomeFilePdfRichiestaPin { get; set; } = "";
    }

    /// <summary>
    /// Pairs the tax code of a condominio with that of its administrator for a delegation request.
    /// </summary>
    public class CRichiestaDelega
    {
        public string CodiceFiscaleCondominio { get; set; }
        public string CodiceFiscaleAmministratore { get; set; }
    }

    [XmlType(TypeName = "condominio")]
    public class CSoggettoFiscale : ICloneable
    {
        /// <summary>
        /// Json-ignored, so it is never persisted; GetListaSoggettiFiscali in the profile renumbers
        /// it from 1 each time it builds a list.
        /// </summary>
        [JsonIgnore]
        public int Id { get; set; } // Id utilizzato per inserire correttamente i condomini nell'interfaccia grafica

        // Campi flag
        [JsonIgnore]
        [XmlIgnore]
        public bool selezionato { get; set; } = false;
        /// <summary>
        /// Carries attivo in XML as "1" or "0"; on read, XmlConvert.ToBoolean accepts "1", "0",
        /// "true" or "false" and throws FormatException on any other text.
        /// </summary>
        [XmlElement("attivo")]
        public string attivo_perXML
        {
            get { return attivo ? "1" : "0"; }
            set { attivo = XmlConvert.ToBoolean(value); }
        }
        /// <summary>
        /// Display label such as "A1 - Cond" for cf_piva "A1" and nome "Cond"; it is computed on
        /// every read and never serialized.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string getNomeParlante { get { return string.Format("{0} - {1}", cf_piva, nome); } }
        /// <summary>
        /// XML-ignored because attivo_perXML carries this value in XML.
        /// </summary>
        [XmlIgnore]
        public bool attivo { get; set; } = true;

        // Campi testuali
        public string nome { get; set; } = "";
        [JsonIgnore]
        [XmlIgnore]
        public string nomeProfilo { get; set; } = "";
        [JsonIgnore]
        [XmlIgnore]
        public bool profiloDemo { get; set; } = false;
        public string tipo { get; set; } = "COND";
        /// <summary>
        /// XML-ignored because cf_perXML exposes the same value under the element name cf, so the
        /// tax code appears only once in XML.
        /// </summary>
        [XmlIgnore]
        public string cf_piva { get; set; } = "";
        [XmlElement("cf")]
        public string cf_perXML { get { return cf_piva; } set { cf_piva = value; } }
        public string nazionefiscale { get; set; } = "IT";
        public string presso { get; set; } = "";
        public string indirizzo { get; set; } = "";
        public string civico { get; set; } = "";

        /// <summary>
        /// Appends the civico after one space only when it is non-empty, for example "Via Roma" and
        /// "12" give "Via Roma 12", while an empty civico gives "Via Roma" with no trailing space.
        /// </summary>
        [XmlIgnore]
        public string indirizzo_con_civico { get { if (!string.IsNullOrEmpty(civico)) return indirizzo + " " + civico; else return indirizzo; } }

        public string cap { get; set; } = "";
        public string localita { get; set; } = "";
        public string comune { get; set; } = "";
        public string codice_catastale_comune { get; set; } = "";
        public string provincia { get; set; } = "";
        public string nazione { get; set; } = "IT";
        [XmlIgnore]
        public string codice_fiscale_rappresentante { get; set; } = "";

        /// <summary>
        /// Builds the full address in a fixed order (presso, indirizzo, civico, cap, comune,
        /// localita, provincia, nazione), skipping blank parts and joining the rest with single
        /// spaces.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string IndirizzoCompleto { get {
                List<string> parti = new List<string>();
                if (!string.IsNullOrWhiteSpace(presso))
                    parti.Add(presso);
                if (!string.IsNullOrWhiteSpace(indirizzo)) 
                    parti.Add(indirizzo);
                if (!string.IsNullOrWhiteSpace(civico))
                    parti.Add(civico);
                if (!string.IsNullOrWhiteSpace(cap))
                    parti.Add(cap);
                if (!string.IsNullOrWhiteSpace(comune))
                    parti.Add(comune);
                if (!string.IsNullOrWhiteSpace(localita))
                    parti.Add(localita);
                if (!string.IsNullOrWhiteSpace(provincia))
                    parti.Add(provincia);
                // nazione defaults to "IT", so it is added only after some other part is present;
                // otherwise an address with no data would read as "IT" instead of empty.
                if (parti.Count > 0 && !string.IsNullOrWhiteSpace(nazione))
                    parti.Add(nazione);
                if (parti.Count == 0)
                    return string.Empty;
                return string.Join(" ", parti); 
        } }

        [JsonIgnore]
        [XmlIgnore]
        public string serviziAttivi { get; set; } = "";

        [JsonIgnore]
        [XmlIgnore]
        public CEsitoOperazione esito_verifiche { get; set; }

        [JsonIgnore]
        [XmlIgnore]
        public string note { get; set; } = "";
        [XmlIgnore]
        public bool abilitato { get; set; } = false;

        [JsonIgnore]
        [XmlIgnore]
        public bool aggiunto { get; set; } = false;
        [XmlIgnore]
        public bool associato { get; set; } = false;
        [XmlIgnore]
        public bool modificabile { get; set; } = true;

        [XmlIgnore]
        public string accedi_come { get; set; } = "INCARICATO";
        /// <summary>
        /// Typed view over the accedi_come text; reading it upper-cases the text, so "delegato"
        /// maps to Delegato, and writing Delegato back stores "DELEGATO".
        /// </summary>
        [XmlIgnore]
        public AccediCome_Enum accedi_comeEnum
        {
            get
            {
                AccediCome_Enum ris = AccediCome_Enum.NonDefinito;

                // Any code outside the four known ones, including an empty string, leaves the
                // result at NonDefinito.
                switch (accedi_come.ToUpper())
                {
                    case "INCARICATO":
                        ris = AccediCome_Enum.Incaricato;
                        break;
                    case "DELEGATO":
                        ris = AccediCome_Enum.Delegato;
                        break;
                    case "MESTESSO":
                        ris = AccediCome_Enum.MeStesso;
                        break;
                    case "INTERMEDIARIO":
                        ris = AccediCome_Enum.Intermediario;
                        break;
                }

                return ris;
            }
            set
            {
                switch (value)
                {
                    case AccediCome_Enum.Incaricato:
                        accedi_come = "INCARICATO";
                        break;
                    case AccediCome_Enum.Delegato:
                        accedi_come = "DELEGATO";
                        break;
                    case AccediCome_Enum.MeStesso:
                        accedi_come = "MESTESSO";
                        break;
                    case AccediCome_Enum.Intermediario:
                        accedi_come = "INTERMEDIARIO";
                        break;
                    // NonDefinito and any other value store an empty string, which the getter maps
                    // back to NonDefinito.
                    default:
                        accedi_come = "";
                        break;
                }
            }
        }


        public string iban { get; set; } = "";
        [XmlIgnore]
        public bool fattura_al_soggetto { get; set; } = true;
        [XmlIgnore]
        public bool rid { get; set; } = true;
        [XmlIgnore]
        public DateTime? dataora_ultima_modifica { get; set; }
        [XmlIgnore]
        public DateTime? dataora_ultimo_invio_crm { get; set; }
        [XmlIgnore]
        public bool eliminato_logicamente { get; set; } = false;

        [XmlIgnore]
        public string tipoCondominio { get; set; } = "";

        // Dati privacy
        [XmlIgnore]
        public string email { get; set; } = "";
        [XmlIgnore]
        public string telefono { get; set; } = "";
        [XmlIgnore]
        public string cellulare { get; set; } = "";
        [XmlIgnore]
        public string fax { get; set; } = "";
        [XmlIgnore]
        public List<MelreRenDLL.Classi.Dati.CResponsabilePrivacy> responsabili_privacy { get; set; } = new List<MelreRenDLL.Classi.Dati.CResponsabilePrivacy>();
        /// <summary>
        /// True only when the list exists and has at least one responsabile; a null list counts as
        /// no privacy data.
        /// </summary>
        [XmlIgnore]
        public bool PresenzaDatiPrivacy { get { return responsabili_privacy != null && responsabili_privacy.Count > 0 ? true : false; } }
        [XmlIgnore]
        public bool PrivacyInTedesco { get; set; } = false;

        [JsonIgnore]
        [XmlIgnore]
        public bool nuovo_soggetto { get; set; } = false;
        [XmlIgnore]
        public string codice_azienda_bpiol { get; set; } = "";

        /// <summary>
        /// The parameterless constructor is kept for the XML and JSON serializers, which need it to
        /// create instances before filling properties.
        /// </summary>
        public CSoggettoFiscale(string pNome, string pCF_Piva)
        {
            nome = pNome;
            cf_piva = pCF_Piva;
        }
        public CSoggettoFiscale()
        {

        }
        /// <summary>
        /// Returns cf_piva whatever the value of tipo.
        /// </summary>
        public string getPivaCFInBaseATipo()
        {
            return cf_piva;
        }

        /// <summary>
        /// Imposta il campo accediComeEnum in base al tipo di utenza del profilo
        /// </summary>
        /// <param name="pProfilo"></param>
        public void setTipoAccessoDaTipoProfilo(CConfigurazioneProfilo pProfilo)
        {
            // Administrators of condomini and delegated-administrator suppliers access as
            // Incaricato; every other profile type, CafCommercialista and NonDefinito included,
            // becomes Delegato.
            if (pProfilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.AmministratoreCondominio) accedi_comeEnum = AccediCome_Enum.Incaricato; else
            if (pProfilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.AmministratoreDelegatoFornitore) accedi_comeEnum = AccediCome_Enum.Incaricato; else accedi_comeEnum = AccediCome_Enum.Delegato;
        }

        /// <summary>
        /// Key is the upper-cased tax code and name joined by a dot, for example "abc" and "Cond"
        /// give "ABC.COND", so subjects that differ only in letter case share a key.
        /// </summary>
        public string getChiaveUnivoca()
        {
            return string.Format("{0}.{1}", cf_piva.ToUpper(), nome.ToUpper());
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", cf_piva, nome);
        }

        public string GetNomeCompletoDiIndirizzo()
        {
            return string.Format("{0} {1}", nome, IndirizzoCompleto);
        }


        /// <summary>
        /// Builds a new instance copying the identity, address and billing flags listed below; any
        /// other property, such as Id, accedi_come, iban, the contact and privacy data or the
        /// deletion flag, takes its initial default.
        /// </summary>
        public object Clone()
        {
            return new CSoggettoFiscale()
            {
                selezionato = this.selezionato,
                attivo = this.attivo,
                nome = this.nome,
                cf_piva = this.cf_piva,
                nazionefiscale = this.nazionefiscale,
                presso = this.presso,
                indirizzo = this.indirizzo,
                civico = this.civico,
                cap = this.cap,
                localita = this.localita,
                comune = this.comune,
                codice_catastale_comune = this.codice_catastale_comune,
                provincia = this.provincia,
                nazione = this.nazione,
                codice_fiscale_rappresentante = this.codice_fiscale_rappresentante,
                fattura_al_soggetto = this.fattura_al_soggetto,
                rid = this.rid,                             
            };
        }

        /// <summary>
        /// Collects a message for every missing field instead of stopping at the first, so one
        /// result lists all problems; the result stays ok only when the text stays empty.
        /// </summary>
        public CEsitoOperazione VerificaDatiFatturazione(bool pFatturaAlCondominio)
        {
            CEsitoOperazione ris = new CEsitoOperazione("Validazione dati fatturazione", EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Validazione dati fatturazione completata con successo");
            string _coda = "";

            if (string.IsNullOrEmpty(cf_piva))
            {
                _coda += "Codice fiscale o partita iva non valorizzati\n\r";
            }

            if (string.IsNullOrEmpty(nome))
            {
                _coda += "Ragione sociale non valorizzata\n\r";
            }

            // The address, comune code and provincia are required only when invoicing goes to this
            // subject; with false, a subject with just cf_piva and nome passes.
            if (pFatturaAlCondominio)
            {
                if (string.IsNullOrEmpty(indirizzo))
                {
                    _coda += "Indirizzo non valorizzato\n\r";
                }

                if (string.IsNullOrEmpty(civico))
                {
                    _coda += "Civico non valorizzato\n\r";
                }

                if (string.IsNullOrEmpty(cap))
                {
                    _coda += "Cap non valorizzato\n\r";
                }

                if (string.IsNullOrEmpty(comune))
                {
                    _coda += "Comune non valorizzato\n\r";
                }

                if (string.IsNullOrEmpty(codice_catastale_comune))
                {
                    _coda += "Codice catastale comune non valorizzato\n\r";
                }

                if (string.IsNullOrEmpty(provincia))
                {
                    _coda += "Provincia non valorizzata\n\r";
                }

            }

            // On failure the success description set at construction is replaced by the collected
            // messages.
            if (!string.IsNullOrEmpty(_coda))
            {
                ris.esito = EsitoOperazioneEnum.errore;
                ris.descrizione = _coda;
            }

            return ris;
        }
    }

    /// <summary>
    /// Tributi F24 dell'elenco
    /// </summary>
    public class CTributiF24
    {
        public string selezione { get; set; }
        public string data { get; set; }
        public string tributo { get; set; }
        public string descrtributo { get; set; }
        public string rateazione { get; set; }
        public string anno { get; set; }
        public string debito { get; set; }
        public string credito { get; set; }

        /// <summary>
        /// Genera una stringa in formato CSV
        /// </summary>
        /// <param name="pListaF24"></param>
        /// <param name="pIntestazioni"></param>
        /// <returns></returns>
        public static string GeneraFileCsv(List<CTributiF24> pListaF24, bool pIntestazioni = false)
        {
            string ris = "";

            if (pIntestazioni)
            {
                ris = ris + CUtility.AddDoubleQuotes("selezione") + ";" + CUtility.AddDoubleQuotes("data") + ";" + CUtility.AddDoubleQuotes("tributo") + ";" + CUtility.AddDoubleQuotes("descrtributo") + ";" + CUtility.AddDoubleQuotes("rateazione") + ";" + CUtility.AddDoubleQuotes("anno") + ";" + CUtility.AddDoubleQuotes("debito") + ";" + CUtility.AddDoubleQuotes("credito") + Environment.NewLine;
            }

            foreach (CTributiF24 item in pListaF24)
            {
                // Rows whose selezione is "TOTALI", in any letter case, are skipped, so totals
                // rows never reach the CSV.
                if (item.selezione.ToUpper() == "TOTALI")
                {

                }
                else
                    ris = ris +
                    CUtility.SanitizeString(item.selezione) + ";" +
                    CUtility.AddDoubleQuotes(CUtility.SanitizeString(item.data)) + ";" +
                    CUtility.SanitizeString(item.tributo) + ";" +
                    CUtility.AddDoubleQuotes(CUtility.SanitizeString(item.descrtributo)) + ";" +
                    CUtility.AddDoubleQuotes(CUtility.SanitizeString(item.rateazione)) + ";" +
                    CUtility.SanitizeString(item.anno) + ";" +
                    CUtility.SanitizeString(item.debito) + ";" +
                    CUtility.SanitizeString(item.credito) +
                    Environment.NewLine;
            }

            return ris;
        }
    }
}
