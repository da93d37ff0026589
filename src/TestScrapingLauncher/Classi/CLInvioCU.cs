/*
 * Fiscal launch operation for the CU file type. The constructor sets that type after the base
 * constructor has run. Its defaults allow one profile and one condominium, run asynchronously,
 * follow the settings for the browser, leave RichiedeCredenzialiAde off and, unlike the other
 * fiscal launches shown, disable condominium choice. Demo mode opens a demo page and returns
 * false.
 */
using SolteDex.Classi;
using TMaxLabCommon;

namespace TestScrapingLauncher.Classi
{
    public class CLInvioCU : CLFiscali
    {
        public CLInvioCU() : base()
        {
            this._tipoFileFiscale = TipoFileFiscaleEnum.CU;
        }

        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();
            CParametriLancioOperazioneFiscali parLancio = new CParametriLancioOperazioneFiscali();
            parLancio.AbilitaProfiliMultipli = false;
            parLancio.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;
            parLancio.MostraBrowser = settings.mostra_browser;
            parLancio.AbilitaSceltaCondomini = false;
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
