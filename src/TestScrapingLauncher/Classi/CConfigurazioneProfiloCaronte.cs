/*
 * Profile type that adds licence handling and privacy-manager setup to the base profile. The
 * profile data can be filled from a CRM record. A licence manager is attached at runtime and is
 * kept out of JSON; it decides which operations are allowed. For condominium-administrator
 * profiles, `CreaResponsabilePrivacySeNonEsiste` checks for a principal privacy manager using
 * `EsisteResponsabilePrincipale`. When none exists, it builds one with `CreaNuovoResponsabile` and
 * adds it to the fiscal subject. Each of these methods reports through an outcome object and turns
 * exceptions into error outcomes.
 */
using Newtonsoft.Json;
using System.Drawing.Design;
using MelreRenDLL.Classi.Dati;
using SolteDex.Classi;
using TestScrapingLauncher.Properties;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Rappresenta il profilo per il corretto funzionamento di CARONTE e dei plugin correlati
    /// </summary>
    public class CConfigurazioneProfiloCaronte : CConfigurazioneProfilo
    {
        /// <summary>
        /// Not serialized, so after loading it stays null until code assigns it.
        /// </summary>
        [JsonIgnore]
        public CGestoreLicenze gestoreLicenza { get; set; }

        /// <summary>
        /// Alias for escludi_sdi_tmax. It is excluded from JSON so the value is stored only once,
        /// under the base property.
        /// </summary>
        [JsonIgnore]
        public bool escludi_sdi_dalrinix { get { return escludi_sdi_tmax; } set { escludi_sdi_tmax = value; } }

        public List<OperazioniDisponibiliEnum> GetListaOperazioniConsentite()
        {
            List<OperazioniDisponibiliEnum> operazioniConsentite = new List<OperazioniDisponibiliEnum>();
            // With licence management on and no licence manager, nothing is allowed and the list
            // is empty. Otherwise every value of the enum is checked against the licence manager
            // for this profile.
            if (this.gestoreLicenza == null && AppCaronte.Session.attivaGestioneLicenze)
                return operazioniConsentite;

            foreach (OperazioniDisponibiliEnum operazione in Enum.GetValues(typeof(OperazioniDisponibiliEnum)))
            {
                if (this.gestoreLicenza.OperazioneConsentita(operazione, this))
                    operazioniConsentite.Add(operazione);
            }

            return operazioniConsentite;
        }

        

        /// <summary>
        /// Valorizza i dati anagrafici del profilo con quelli ottenuti dal crm
        /// </summary>
        /// <returns></returns>
        public CEsitoOperazione valorizzaDatiAnagraficiDaCrm(CRispostaJsonApiGetAnagraficaDaCrm oggettoAnagrafica)
        {
            // Starts as a success outcome, so an empty ragione_sociale returns success without
            // changing the profile.
            CEsitoOperazione esitoOperazione = new CEsitoOperazione()
            {
                codiceErrore = TipoErroreEnum.nessunErrore,
                esito = EsitoOperazioneEnum.eseguitoOK,
                descrizione = ""
            };

            var p = this;

            try
            {
                if (string.IsNullOrEmpty(oggettoAnagrafica.ragione_sociale))
                    return esitoOperazione;

                p.nome = oggettoAnagrafica.ragione_sociale;

                p.ragsoc_fatturazione = oggettoAnagrafica.ragione_sociale;
                // The tax code is used when present; otherwise the VAT number is used.
                if (!string.IsNullOrEmpty(oggettoAnagrafica.cf))
                    p.cf_piva_fatturazione = oggettoAnagrafica.cf;
                else
                    p.cf_piva_fatturazione = oggettoAnagrafica.iva;

                p.email_utente = oggettoAnagrafica.email;
                p.email_fatturazione = oggettoAnagrafica.email;
                p.pec_fatturazione = oggettoAnagrafica.pec;
                p.sdi_fatturazione = oggettoAnagrafica.sdi;
                p.indirizzo_fatturazione = oggettoAnagrafica.indirizzo;
                p.civico_fatturazione = oggettoAnagrafica.civico;
                p.cap_fatturazione = oggettoAnagrafica.cap;
                p.comune_fatturazione = oggettoAnagrafica.comune;
                p.codice_istat_comune_fatturazione = CIstanzaScraping.OttieniCodiceCatastaleDaNome(oggettoAnagrafica.comune);
                p.provincia_fatturazione = oggettoAnagrafica.provincia;
                p.telefono_fatturazione = oggettoAnagrafica.telefono;

                p.codice_variante_caronte = oggettoAnagrafica.profilo;
                // The profile is a demo only when the CRM profile code is exactly "DEMOCAR".
                p.demo = oggettoAnagrafica.profilo == "DEMOCAR";

                // The date must match dd-MM-yyyy HH:mm:ss exactly. Any other format throws and the
                // method returns erroreImprevisto. Fields assigned before this line keep their new
                // values.
                p.data_inserimento = DateTime.ParseExact(oggettoAnagrafica.data_inserimento,
                                        "dd-MM-yyyy HH:mm:ss",
                                        System.Globalization.CultureInfo.InvariantCulture);

                /* in tutti i casi assegnamo il codice variante caronte, 
                dentro metteremo la sigla DEMO se il profilo non ha licenze valide associate o quella della licenza 
                utilizzata */
                p.codice_variante_caronte = oggettoAnagrafica.profilo;

                /* copiamo i campi anagrafici della licenza selezionata in CConfigurazioneProfilo
                 * in modo da utilizzare sempre i campi corretti al posto dei profili, in caso di aggiornamento di 
                 * licenze
                 */
                this.CopiaCampiLicenzaInCampiAmministratore();
            }
            catch (Exception ex)
            {
                esitoOperazione.esito = EsitoOperazioneEnum.erroreImprevisto;
                esitoOperazione.descrizione = $"Errore durante la chiamata in cui si importano nel profilo i dati anagrafici del crm ({ex.ToString()})";

                return esitoOperazione;
            }

            return esitoOperazione;
        }

        public CEsitoOperazione<bool> EsisteResponsabilePrincipale(CSoggettoFiscale soggettoFiscale)
        {
            try
            {
                // Returns OK(true) when any manager has type Principale. A null manager list
                // throws, and that becomes an error outcome.
                return CEsitoOperazione<bool>.CreaEsitoOK(soggettoFiscale.responsabili_privacy.FirstOrDefault(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.Principale) != null);
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<bool>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante(nameof(EsisteResponsabilePrincipale))}' {ex.ToString()}");
            }
        }


        /// <summary>
        /// crea un nuovo responsabile privacy prendendo i dati del profilo e lo inserisce nel sogggetto fiscale che gli viene passato
        /// solo se non è già presente un responsabile principale
        /// </summary>
        /// <param name="soggettoFiscale"></param>
        /// <returns></returns>
        public CEsitoOperazione<bool> CreaResponsabilePrivacySeNonEsiste(CSoggettoFiscale soggettoFiscale)
        {
            try
            {
                // Non-administrator profiles get a warning, not an error, and the subject is left
                // unchanged.
                if (this.tipologiaUtenzaEnum != TipologiaUtenza_Enum.amministratoreCondomini)
                    return CEsitoOperazione<bool>.CreaEsitoAvviso("Il profilo non è di tipo amm. di condomini.");

                // The list is created if missing, so that the principal check and the later Add
                // work on an empty list.
                if(soggettoFiscale.responsabili_privacy == null)
                {
                    soggettoFiscale.responsabili_privacy = new List<CResponsabilePrivacy>();
                }
                var esitoOperazioneBase = this.EsisteResponsabilePrincipale(soggettoFiscale);
                if(!esitoOperazioneBase.IsOk)
                    return CEsitoOperazione<bool>.CreaEsitoErrore(esitoOperazioneBase.descrizione);
                // When a principal already exists nothing is added, and the result is still
                // OK(true).
                if(!esitoOperazioneBase.datoAggiuntivo)
                {
                    var esitoOperazione = this.CreaNuovoResponsabile(soggettoFiscale);
                    // A failure to create the manager is reported as a warning carrying the inner
                    // description.
                    if(!esitoOperazione.IsOk)
                        return CEsitoOperazione<bool>.CreaEsitoAvviso("Errore durante la creazione del responsabile privacy " + esitoOperazione.descrizione);

                    var nuovoResponsabile = esitoOperazione.datoAggiuntivo;
                    if(nuovoResponsabile != null)
                        soggettoFiscale.responsabili_privacy.Add(nuovoResponsabile);
                }
                return CEsitoOperazione<bool>.CreaEsitoOK(true);
            }
            catch(Exception ex)
            {
                return CEsitoOperazione<bool>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante(nameof(CreaResponsabilePrivacySeNonEsiste))}' {ex.ToString()}");
            }

        }

        public CEsitoOperazione<CResponsabilePrivacy> CreaNuovoResponsabile(CSoggettoFiscale soggettoFiscale)
        {
            try
            {
                // For non-administrator profiles this returns null rather than an outcome object.
                if(this.tipologiaUtenzaEnum != TipologiaUtenza_Enum.amministratoreCondomini)
                    return null;

                CResponsabilePrivacy nuovoResponsabile = new CResponsabilePrivacy();
                // Ordine follows the current list length. With two managers already present, the
                // new one gets 3; with no list, it gets 1.
                if(soggettoFiscale.responsabili_privacy != null)
                    nuovoResponsabile.Ordine = soggettoFiscale.responsabili_privacy.Count + 1;
                else
                    nuovoResponsabile.Ordine = 1;

                var responsabilePrincipale = soggettoFiscale.responsabili_privacy?.FirstOrDefault(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.Principale);
                // The new manager is Principale only if none exists yet. Only a principal has the
                // profile's data copied into it. The manager is returned but not added to the
                // list; the caller adds it.
                nuovoResponsabile.TipoResponsabile = responsabilePrincipale == null? TipoResponsabilePrivacy_Enum.Principale : TipoResponsabilePrivacy_Enum.Alternativo;

                if (nuovoResponsabile.TipoResponsabile == TipoResponsabilePrivacy_Enum.Principale)
                {
                    nuovoResponsabile.CopiaDatiDaProfilo(this);
                }
                return CEsitoOperazione<CResponsabilePrivacy>.CreaEsitoOK(nuovoResponsabile);
            }
            catch(Exception ex)
            {
                return CEsitoOperazione<CResponsabilePrivacy>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante(nameof(CreaNuovoResponsabile))}' {ex.ToString()}");
            }
        }
    }


}
