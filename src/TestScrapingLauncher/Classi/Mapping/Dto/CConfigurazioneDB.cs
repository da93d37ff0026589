/*
 * Application-wide settings kept in LiteDB as one document. Id defaults to 1, so every new
 * instance points at the same key. The defaults give a timeout of 30, a date range from one month
 * before today up to today, the DURC API address and the mail details for DURC requests. The last
 * launch parameters, keyed by operation, and the profile list both start empty on a new instance.
 */
using System;
using System.Collections.Generic;
using SolteDex.Classi;
using LiteDB;

namespace TestScrapingLauncher.Classi.Mapping.Dto
{
    public class CConfigurazioneDB
    {
        [BsonId]
        public int Id { get; set; } = 1;

        public bool debug_console { get; set; }

        public bool mostra_browser { get; set; }

        public bool svuota_cache { get; set; }

        public int timeout { get; set; } = 30;

        public bool log_dettagliato { get; set; }

        public bool tutti_profili { get; set; }

        /// <summary>
        /// This value is computed when the object is created, so a new instance's range follows the
        /// current day until a stored value replaces it.
        /// </summary>
        public DateTime dallaData { get; set; } = DateTime.Today.AddMonths(-1);

        public DateTime allaData { get; set; } = DateTime.Today;

        public string url_api_durc { get; set; } = "https://durcapi.example";

        public string pec_richieste_durc { get; set; } = "richieste-durc@pec.example";

        public string subject_richieste_durc { get; set; } = "Richiesta DURC";

        public bool nuova_versione_durc { get; set; }

        /// <summary>
        /// A new instance leaves this at DateTime.MinValue.
        /// </summary>
        public DateTime UltimaDataVerificaPassword { get; set; }

        public Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancioDB> dictUltimiParametriLancio { get; set; } = new Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancioDB>();

        public List<CConfigurazioneProfiloDB> lstProfili { get; set; } = new List<CConfigurazioneProfiloDB>();
        public bool usaAttesaDOMInveceDiCompleted { get; set; } = true;
        public string versioneDB { get; set; } = "";
        public bool AttivaArchiviazioneFatture { get; set; }
        public bool DisabilitaRicezioneSoggettiDaCrm { get; set; }
    }
}
