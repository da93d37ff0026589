using SolteDex.Classi;
using static SolteDex.Classi.CControlliParametriLancioOperazioni;
using static SolteDex.Classi.CTipologiaProfiloAdeGruppiEnum;
using System.Data.Common;
using System.Security.Policy;

namespace TestScrapingLauncher.Classi
{
    public class CParametriLancioOperazioneAssociazione : CParametriLancioOperazioneBase
    {
    }
}
