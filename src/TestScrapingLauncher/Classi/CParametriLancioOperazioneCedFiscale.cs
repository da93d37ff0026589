/*
 * Parameter type for the fiscal practice quote ticket, inheriting every base setting.
 */
using SolteDex.Classi;


namespace TestScrapingLauncher.Classi
{
    public class CParametriLancioOperazioneCedFiscale : CParametriLancioOperazioneBase
    {
    }
}
