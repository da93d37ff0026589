/*
 * Fiscal launch operation whose defaults allow one profile and one condominium at a time, run
 * asynchronously, show the browser as the settings say, enable condominium choice and leave
 * RichiedeCredenzialiAde off. In demo mode it runs the base handling, opens a demo page for this
 * operation and profile, and returns false.
 */
using SolteDex.Classi;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;

namespace TestScrapingLauncher.Classi
{
    public class CLInvio770 : CLFiscali
    {
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();
            CParametriLancioOperazioneFiscali parLancio = new CParametriLancioOperazioneFiscali();
            parLancio.AbilitaProfiliMultipli = false;
            parLancio.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;
            parLancio.MostraBrowser = settings.mostra_browser;
            parLancio.AbilitaSceltaCondomini = true;
            parLancio.RichiedeCredenzialiAde = false;
            parLancio.AbilitaCondominiMultipli = false;
            ParametriLancio = parLancio;
        }
        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);
            CComuniStatiche.ApriUrlVideoDemo("https://www.gartevik.it/blog/", formRef, this, TipoOperazione, pProfilo);
            return (false);
        }
    }
}
