/*
 * Holds one file choice: whether a file is available, its path, a numeric type, an errors and
 * warnings text, the allowed layouts and the recognised one. The recognised layout is null until
 * set; the texts start empty, as does the list.
 */
using SolteDex.Classi;
using System.Collections.Generic;
using TestScrapingLauncher.Controlli;
using TracciatiFiles = TestScrapingLauncher.Classi.TracciatiFiles;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    public class CSceltaFile
    {
        public bool DisponeFile { get; set; }
        public string PathFile { get; set; } = "";
        public int TipoFile { get; set; }
        public string ErroriAvvisi { get; set; } = "";
        public List<TracciatiFiles.CTracciatoFileBase> TracciatiFilesAmmessi { get; set; } = new List<TracciatiFiles.CTracciatoFileBase>();
        public TracciatiFiles.CTracciatoFileBase TracciatoIdentificato { get; set; }
    }
}
