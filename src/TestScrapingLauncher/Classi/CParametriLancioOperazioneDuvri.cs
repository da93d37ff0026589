using SolteDex.Classi;
using System.Dynamic;
using System.Text.Json;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Parametri di lancio specifici di scraping per operazione DUVRI
    /// </summary>
    public class CParametriLancioOperazioneDuvri : CParametriLancioOperazioneBase
    {
        /// <summary>
        /// Adds no parameters of its own; all values come from CParametriLancioOperazioneBase.
        /// </summary>
        public CParametriLancioOperazioneDuvri()
        {
        }
    }
}
