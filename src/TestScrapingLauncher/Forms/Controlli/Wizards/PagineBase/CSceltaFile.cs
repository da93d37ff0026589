/*
 * Holds the data of one file choice: the chosen path, whether a file is available, error or
 * warning text, a file type and year, the accepted layouts and the one identified.
 */
using TestScrapingLauncher.Classi.TracciatiFiles;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;


namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    public class CSceltaFile
    {
        public string PathFile { get; set; } = string.Empty;

        public bool DisponeFile { get; set; }

        public string ErroriAvvisi { get; set; } = string.Empty;

        public int TipoFile { get; set; }

        public List<CTracciatoFileBase> TracciatiFilesAmmessi { get; set; } = new List<CTracciatoFileBase>();

        public CTracciatoFileBase? TracciatoIdentificato { get; set; }

        public int Anno { get; set; }
    }
}
