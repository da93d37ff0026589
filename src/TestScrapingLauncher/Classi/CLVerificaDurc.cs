using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Verifica Durc: apre l'elenco dei Durc dei fornitori del profilo (UcListaDurc), da cui si chiedono i Durc mancanti (FrmChiediDurc)
    /// </summary>
    public class CLVerificaDurc : CLancioOperazioneBase
    {
        public CLVerificaDurc() : base()
        {
            // l'elenco si mostra nella finestra principale: niente attesa sopra
            MostraSpinnerDuranteElaborazione = false;
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            // The list control is disposed as soon as Mostra completes, so it must not be kept or
            // reused outside this block.
            using (UcListaDurc ucListaDurc = new UcListaDurc(formRef, TipoOperazione, formRef))
            {
                await ucListaDurc.Mostra(pProfilo);
            }
            // Always reports OK once the list has been shown. Nothing done in the list changes
            // this outcome.
            return new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, NomeOperazione);
        }

        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            // Replaces whatever the base set: single profile, no browser, no condominium choice
            // and no AdE credentials.
            ParametriLancio = new CParametriLancioOperazioneBase()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = false,
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false
            };
        }
    }
}
