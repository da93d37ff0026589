/*
 * Holds one profile choice: the chosen profile (null until set), whether several may be chosen,
 * whether selection is on (true by default) and the selectable profiles, starting empty.
 */
using TestScrapingLauncher.Classi;
using System.Collections.Generic;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    public class CSceltaProfilo
    {
        public CConfigurazioneProfiloCaronte ProfiloScelto { get; set; }
        public bool ConsentiProfiliMultipli { get; set; }
        public bool AttivaSelezione { get; set; } = true;
        public List<CConfigurazioneProfiloCaronte> ListaProfiliSelezionabili { get; set; } = new List<CConfigurazioneProfiloCaronte>();
    }
}
