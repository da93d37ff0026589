/*
 * Launch parameters for F24 that add the output file format.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    public class CParametriLancioOperazioneDatiF24 : CParametriLancioOperazioneBase
    {
        public FormatoFile FormatoRisultato { get; set; }
    }
}
