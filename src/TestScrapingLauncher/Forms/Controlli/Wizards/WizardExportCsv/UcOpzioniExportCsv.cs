/*
 * Options page of the CSV export wizard. It binds three check boxes to the options object in the
 * wizard state. On Avanti it validates and then jumps to the destination-folder page. It reaches
 * the state by casting the engine to the CStatoExportCsv engine.
 */
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using SolteDex.Classi;


namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    public partial class UcOpzioniExportCsv : UcWizardPageBase
    {

        public UcOpzioniExportCsv()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the engine is missing or typed on another state.
        /// </summary>
        private CStatoExportCsv? StatoWizard => (WizardEngine as CWizardEngine<CStatoExportCsv>)?.Stato;

        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            // temporizzazione per fargli vedere il cerchietto di attesa
            await Task.Delay(500);


            // validazione dati
            if (!Validazione())
            {
                return WizardEngine.ErroreProcedi(CWizardEngine<CStatoExportCsv>.cTestoErroreValidazioneDefault);
            }

            // Goes to the destination-folder page by key, not to the next page in order.
            return WizardEngine.OkProcediVersoPagina(CWizardExportCsv.pagSceltaCartellaDest);
        }

        protected override void EffettuaBinding()
        {
            // Needs a CStatoExportCsv engine: if StatoWizard is null, reading Opzioni throws.
            COpzioniExportCsv lOpzioni = StatoWizard!.Opzioni;
            ImpostaBindingSource(lOpzioni);

            // With OnValidation, each check state is written back to the options when its control
            // is validated, not on every click.
            CreaBindings(
                (chkVerificheCatasto, nameof(chkVerificheCatasto.Checked), nameof(lOpzioni.EseguireVerificaCatastoAdE), System.Windows.Forms.DataSourceUpdateMode.OnValidation),
                (chkCreaAncheAnaCFVuoto, nameof(chkCreaAncheAnaCFVuoto.Checked), nameof(lOpzioni.CreaAnagraficheAncheSeCfVuoto), System.Windows.Forms.DataSourceUpdateMode.OnValidation),
                 (chkMaritoMoglie, nameof(chkMaritoMoglie.Checked), nameof(lOpzioni.CreaAncheAnagraficheMaritoMoglie), System.Windows.Forms.DataSourceUpdateMode.OnValidation)
            );
        }

    }
}
