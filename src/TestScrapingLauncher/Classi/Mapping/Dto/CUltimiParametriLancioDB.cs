/*
 * Remembers the parameters of the last launch of an operation. CConfigurazioneDB keeps one
 * instance per operation in dictUltimiParametriLancio. It records the chosen profiles and
 * subjects, the date range and year, and the options for downloading and saving files. Folder
 * creation per subject, automatic enrollment and use of the profile folder default to true.
 */
using SolteDex.Classi;
using LiteDB;

namespace TestScrapingLauncher.Classi.Mapping.Dto
{
    public class CUltimiParametriLancioDB
    {
        [BsonId]
        public int Id { get; set; }

        /// <summary>
        /// The profile names and subject tax codes start as empty lists rather than null.
        /// </summary>
        public List<string> listaNomiProfili { get; set; } = new List<string>();
        public List<string> listaCfSoggetti { get; set; } = new List<string>();
        public DateTime dataDa { get; set; }
        public DateTime dataA { get; set; }
        public int Anno { get; set; }
        public TipoFileF24Enum tipoFileF24 { get; set; }
        public bool DownloadFile { get; set; }
        public string Cartella { get; set; }
        public bool VerificaDurc { get; set; }
        public bool EscludiSDIDalrinix { get; set; }
        /// <summary>
        /// EscludiSDITmax is excluded from the document and aliases EscludiSDIDalrinix, so only
        /// that value is saved and setting either name changes both.
        /// </summary>
        [LiteDB.BsonIgnore]
        public bool EscludiSDITmax { get { return EscludiSDIDalrinix; } set { EscludiSDIDalrinix = value; } }
        public bool SuddividiPerSDI { get; set; }
        public bool SalvaPDF { get; set; }
        public bool Convertip7mInXml { get; set; }
        public bool FattureEmesse { get; set; }
        public bool CreaCartellaPerSoggetto { get; set; } = true;
        public bool AdesioneAutomatica { get; set; } = true;
        public bool ScaricaFileRH { get; set; }
        public bool ScaricaFile896 { get; set; }
        public bool ScaricaFilePdfMovimenti { get; set; }
        /// <summary>
        /// The download channel defaults to AgenziaEntrate.
        /// </summary>
        public CanaleScaricoFattureEnum CanaleScaricoFatture { get; set; } = CanaleScaricoFattureEnum.AgenziaEntrate;
        public bool UsaCartellaProfilo { get; set; } = true;
    }
}
