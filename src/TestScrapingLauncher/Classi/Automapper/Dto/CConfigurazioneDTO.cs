/*
 * Holds the application settings as one object: run options such as timeout and the browser and
 * cache flags, a default date range, the stored profiles in lstProfili, and the last launch
 * parameters kept per OperazioniDisponibiliEnum value in dictUltimiParametriLancio.
 */
using System;
using System.Collections.Generic;
using SolteDex.Classi;
using LiteDB;
namespace TestScrapingLauncher.Classi.Automapper.Dto
{
    public class CConfigurazioneDTO
    {
        /// <summary>
        /// Id defaults to 1, so every new instance targets the same LiteDB key unless it is
        /// changed.
        /// </summary>
        [BsonId]
        public int Id { get; set; } = 1;

        public int timeout { get; set; } = 30;
        public bool debug_console { get; set; } = false;
        public bool mostra_browser { get; set; } = false;
        public bool svuota_cache { get; set; } = false;
        public bool log_dettagliato { get; set; } = false;
        /// <summary>
        /// The range is computed when the object is built, running from one month before today to
        /// today; AddMonths clamps the day, so on the 31st it starts on the last day of a shorter
        /// month.
        /// </summary>
        public DateTime dallaData { get; set; } = DateTime.Today.AddMonths(-1);
        public DateTime allaData { get; set; } = DateTime.Today;
        public bool tutti_profili { get; set; } = false;
        public bool nuova_versione_durc { get; set; } = false;
        public string url_api_durc { get; set; } = @"https://api.example";
        public string pec_richieste_durc { get; set; } = @"richieste@pec.example";
        public string subject_richieste_durc { get; set; } = "Richiesta DURC";
        public Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancioDTO> dictUltimiParametriLancio { get; set; } = new Dictionary<OperazioniDisponibiliEnum, CUltimiParametriLancioDTO>();
        public List<CConfigurazioneProfiloDTO> lstProfili { get; set; } = new List<CConfigurazioneProfiloDTO>();
        public bool usaAttesaDOMInveceDiCompleted { get; set; } = true;
        /// <summary>
        /// Has no initializer, so it holds DateTime.MinValue until it is set.
        /// </summary>
        public DateTime UltimaDataVerificaPassword { get; set; }

        public string versioneDB { get; set; } = "";
    }
}
