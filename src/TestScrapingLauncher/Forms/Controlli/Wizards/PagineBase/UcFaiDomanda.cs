using Telerik.WinControls.UI;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using SolteDex.Classi;


namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    /// <summary>
    /// Umile controllo wizard per fare una domanda da wizard e proseguire sulla base della risposta ( sul booleano settato )
    /// </summary>
    public partial class UcFaiDomanda : UcWizardPageBase
    {

        /// <summary>
        /// Name of the boolean property on OggettoBinding that the checkbox is bound to; it is
        /// resolved by name in EffettuaBinding.
        /// </summary>
        private readonly string _campoBoolDaSettare;


        public object OggettoBinding { get; set; }


        public string TestoDescrizione
        {
            get
            {
                return this.lblAvvisi.Text;
            }
            set
            {
                this.lblAvvisi.Text = value;
            }
        }



        public UcFaiDomanda(string pTestoDomanda, string pCampoBoolDaSettare, object pOggettoBinding)
        {

            InitializeComponent();

            OggettoBinding = pOggettoBinding;

            _campoBoolDaSettare = pCampoBoolDaSettare;

            chkDomanda.CheckAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // Fallback text so the checkbox never shows blank when no question is given.
            this.chkDomanda.Text = String.IsNullOrEmpty(pTestoDomanda) ? "Non specificato testo domanda" : pTestoDomanda;
            this.chkDomanda.CheckStateChanged += ChkDomanda_CheckStateChanged;

            this.lblAvvisi.Text = "";

        }


        /// <summary>
        /// Ticking the box advances the wizard at once; unticking does nothing, so a "no" answer
        /// needs the user to press the next button.
        /// </summary>
        private void ChkDomanda_CheckStateChanged(object sender, EventArgs e)
        {
            if (chkDomanda.Checked)
            {
                cmdAvanti.PerformClick();
            };
          
        }

        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {

            // Nothing to await; only keeps the async signature of the override.
            await Task.CompletedTask;

            // elimino errori precedenti e verifico la validazione della pagina
            // in questa pagina non verifico nulla, sono solo per fare domande
            if (!Validazione()) return WizardEngine.ErroreProcedi(WizardEngine.cTestoErroreValidazioneDefault);
         
            // vado avanti
            return WizardEngine.OkProcediVersoPagina("");

        }

        protected override void EffettuaBinding()
        {
            // effettua il binding con l'interfaccia
            ImpostaBindingSource(OggettoBinding);

            // With OnValidation, the property is written back when the checkbox validates, not on
            // every change of state.
            CreaBindings(
                (this.chkDomanda, nameof(chkDomanda.Checked), _campoBoolDaSettare, System.Windows.Forms.DataSourceUpdateMode.OnValidation)
            );
        }


    }
}
