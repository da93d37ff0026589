/*
 * Parameter type for condominium association, inheriting every base setting unchanged.
 */
using SolteDex.Classi;
using System.Data.Common;
using System.Security.Policy;

namespace TestScrapingLauncher.Classi
{
    public class CParametriLancioOperazioneAssociazione : CParametriLancioOperazioneBase
    {
    }
}
