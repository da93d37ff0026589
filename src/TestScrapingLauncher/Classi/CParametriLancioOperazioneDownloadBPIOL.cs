/*
 * Launch parameter type for the BPIOL download, adding no members.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    public class CParametriLancioOperazioneDownloadBPIOL : CParametriLancioOperazioneBase
    {
    }
}
