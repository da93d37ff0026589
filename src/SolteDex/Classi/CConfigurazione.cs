/*
 * Reads the application's JSON settings from the user's Windows folder and holds them in typed
 * objects. It also defines the shape of a condominium record received from the CRM.
 * CConfigurazione inherits a static Load that returns defaults when the file is missing.
 * CaricaDatiLicenza goes through the Caronte profiles, all of them or those matching one license
 * code. For each profile whose license data is not loaded yet, or when a reload is forced, it
 * refreshes license info, gathers new subjects from the CRM and copies registry data onto the
 * profile. GetProfiliConPasswordScaduta picks the credentialed, non-SPID profiles whose password
 * expiry falls within a short window.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;

namespace SolteDex.Classi
{
    /// <summary>
    /// Generic base that gives a settings type a static loader bound to a single file path; T must
    /// have a parameterless constructor so defaults exist without a file.
    /// </summary>
    public class AppSettings<T> where T : new()
    {
        public static string PercorsoFileConfigurazione
        {
            get => Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "configurazione.json");
        }

        /// <summary>
        /// With no file, returns a fresh T whose values all come from its initializers. Otherwise
        /// the whole file is deserialized, and keys absent from the JSON keep their initializer
        /// defaults.
        /// </summary>
        public static T Load()
        {
            T t = new T();
            if (File.Exists(PercorsoFileConfigurazione))
            {
                t = JsonConvert.DeserializeObject<T>(File.ReadAllText(PercorsoFileConfigurazione));
            }
            return t;
        }
    }


    public class CCondominiDaCrm
    {
        public int idcondominio { get; set; }
        public string cf { get; set; }
        public string piva { get; set; }
        public string nome { get; set; }
        public string indirizzo { get; set; }
        public string civico { get; set; }
        public string cap { get; set; }
        public string localita { get; set; }
        public string comune { get; set; }
        public string provincia { get; set; }
        public string presso { get; set; }
        public string lat { get; set; }
        public string lng { get; set; }
        public int attivo { get; set; }
        public int archiviato { get; set; }

        /// <summary>
        /// Defaults to true, so a record whose JSON lacks this key is treated as editable.
        /// </summary>
        public bool modificabile { get; set; } = true; // indica se il soggetto può essere modificato (dati anagrafici)
    }

    public class CConfigurazione : AppSettings<CConfigurazione>
    {
        public int timeout { get; set; } = 30;
        public bool debug_console { get; set; } = false;
        public bool mostra_browser { get; set; } = false;
        public bool svuota_cache { get; set; } = false;
        public bool log_dettagliato { get; set; } = false;
        /// <summary>
        /// Evaluated when the object is built, so the default range is the last month up to today
        /// unless the saved file overrides it.
        /// </summary>
        public DateTime dallaData { get; set; } = DateTime.Today.AddMonths(-1);
        public DateTime allaData { get; set; } = DateTime.Today;
        public bool tutti_profili { get; set; } = false;
        public string versioneDB { get; set; } = "";

        public bool nuova_versione_durc { get; set; } = true;

        public string url_api_durc { get; set; } = "https://durc.servizi.example/v1";

        public string pec_richieste_durc { get; set; } = "durc@pec.servizi.example";

        public string subject_richieste_durc { get; set; } = "Richiesta aggiornamento DURC";

        /// <summary>
        /// Public field rather than property; Newtonsoft still serializes it, so the last launch
        /// parameters for each operation persist in the file.
        /// </summary>
        public Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancio> dictUltimiParametriLancio
            = new Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancio>();

        public List<CConfigurazioneProfiloCaronte> lstProfili = new List<CConfigurazioneProfiloCaronte>();

        public DateTime UltimaDataVerificaPassword { get; set; }

        public bool usaAttesaDOMInveceDiCompleted = true;

        public bool AttivaArchiviazioneFatture { get; set; } = false;

        public bool DisabilitaRicezioneSoggettiDaCrm { get; set; } = false;

        public async Task<List<CSoggettoFiscale>> CaricaDatiLicenza(bool pForzaRicaricaDati = false, CConfigurazioneProfiloCaronte pProfilo = null)
        {
            var loTasks = new List<Task>();
            var nuoviCondomini = new List<CSoggettoFiscale>();
            // Aliases the full list unless a profile is passed. In that case every profile sharing
            // its license code is processed, not only the given instance.
            var lstProfiliDaElaborare = lstProfili;
            if (pProfilo != null)
            {
                lstProfiliDaElaborare = lstProfili.Where(p => p.codice_licenza == pProfilo.codice_licenza).ToList(); ;
            }

            foreach (var profilo in lstProfiliDaElaborare)
            {
                // The license manager is created lazily and kept on the profile, so later calls
                // reuse it and its loaded state.
                if (profilo.gestoreLicenza == null)
                {
                    profilo.gestoreLicenza = new CGestoreLicenze(profilo.codice_licenza, profilo.password_licenza, AppCaronte.Session.attivaGestioneLicenze);
                }
                
                // Skips profiles already loaded unless a reload is forced; both operands of the
                // non-short-circuit operator are evaluated.
                if (!profilo.gestoreLicenza.datiLicenza.datiLicenzaCaricati | pForzaRicaricaDati)
                {
                    var lTaskInfoLicenza = profilo.gestoreLicenza.infoLicenza(true, true);
                    loTasks.Add(lTaskInfoLicenza);
                    // Each call is awaited before moving on, so profiles are handled one after
                    // another.
                    await lTaskInfoLicenza;

                    // aggiorno la lista condomini
                    var nuoviCondominiLicenza = await profilo.gestoreLicenza.AggiornaListaCondominiDaCrm(profilo, "");
                    if (nuoviCondominiLicenza.Count > 0)
                    {
                        nuoviCondomini.AddRange(nuoviCondominiLicenza);
                    }

                    // aggiorno i dati di sede fiscale
                    var (loEsito, loResult) = await profilo.gestoreLicenza.GetDatiAnagraficiDaLicenzaCrmTupla(profilo.codice_licenza, profilo.password_licenza);
                    if (loEsito.esito == EsitoOperazioneEnum.ok)
                    {
                        if (loResult is not null)
                        {
                            profilo.codice_variante_caronte = loResult.profilo;
                            // A profile code of DEMOCAR marks the profile as demo; any other code
                            // clears the flag.
                            profilo.demo = loResult.profilo == "DEMOCAR";
                            // se non c'è l'email_utente impostata la prendo dal crm
                            if (string.IsNullOrEmpty(profilo.email_utente)) profilo.email_utente = loResult.email;
                            // se non c'è l'email_fatturazione impostata la prendo dal crm
                            if (string.IsNullOrEmpty(profilo.email_fatturazione)) profilo.email_fatturazione = loResult.email;
                        }
                    }
                    else
                    {
                        // A CRM failure disables the profile; the message box appears only when
                        // debugging or running from Visual Studio.
                        profilo.abilitato = false;
                        if (CIstanzaScraping.IsDebugging || CIstanzaScraping.EsecuzioneDaVisualStudio) CUtility.CaronteMessageBox($"Si è verificato un errore durante la comunicazione con il crm dettaglio errore: {loEsito.descrizione}", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            await Task.WhenAll(loTasks.ToArray());

            // Holds the new subjects from every processed profile; it is empty when nothing was
            // reloaded or the CRM returned none.
            return nuoviCondomini;
        }

        public List<CConfigurazioneProfiloCaronte> GetProfiliConPasswordScaduta()
        {
            List<CConfigurazioneProfiloCaronte> lstProfiliInScadenza = new List<CConfigurazioneProfiloCaronte>();
            foreach (var profilo in lstProfili)
            {
                //Se non sono spid e posseggo delle credenziali, e la data di scadenza password è valida
                if (profilo.usa_SPID == false && !string.IsNullOrEmpty(profilo.utente) &&
                    !string.IsNullOrEmpty(profilo.password) && !string.IsNullOrEmpty(profilo.pin) &&
                    profilo.dataora_scadenza_password != DateTime.MinValue)
                {
                    // Window in days ahead of now. Example: an expiry 3 days away is included; one
                    // 7 days away is not, unless debugging widens the window to 100.
                    // Already-expired dates are always included.
                    int GiorniTrascorsiPerScadenza = 5;

                    if (CIstanzaScraping.IsDebugging)
                    {
                        GiorniTrascorsiPerScadenza = 100;
                    }

                    if (profilo.dataora_scadenza_password < DateTime.Now.AddDays(GiorniTrascorsiPerScadenza))
                    {
                        lstProfiliInScadenza.Add(profilo);
                    }
                }
            }

            return lstProfiliInScadenza;
        }
    }
}
