/*
 * Launch parameters for the chat operation, adding nothing to the base.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi {
    public class CParametriLancioOperazioneChatGpt : CParametriLancioOperazioneBase {
    }
}
