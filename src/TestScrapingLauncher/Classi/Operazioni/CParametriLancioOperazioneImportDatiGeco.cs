using SolteDex.Classi;
using TestScrapingLauncher.Classi.Automapper;

namespace TestScrapingLauncher.Classi.Operazioni
{
    /// <summary>
    /// Adds a single flag to the base parameters. It defaults to false, so nothing is inserted
    /// unless the caller sets it.
    /// </summary>
    public class CParametriLancioOperazioneImportDatiGeco: CParametriLancioOperazioneBase
    {
        
        /// <summary>
        /// Inserisce il condominio importato nelle anagrafiche del profilo
        /// </summary>
        public bool InserisciCondominiInAnagrafiche { get; set; }

    }
}
