/*
 * Base user control for one wizard page. It holds the title, icon, help text and the Next, Back
 * and Cancel buttons, and passes each button click to the wizard engine. The page closes only when
 * the engine reports success. MostraForm shows the page inside the host form's rendering zone and
 * turns the dialog result into an outcome object. Derived pages override EffettuaBinding to wire
 * controls to the shared BindingSource through CreaBindings, and each OnEnterPageAsync call
 * rebinds them and resets the tab order. The two Binding methods copy data between model and
 * controls, and the overlay helper can block the page meanwhile.
 */
using SolteDex.Classi;
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using ElementVisibility = Telerik.WinControls.ElementVisibility;
using RadButton = Telerik.WinControls.UI.RadButton;
using RadLabel = Telerik.WinControls.UI.RadLabel;
using RadPanel = Telerik.WinControls.UI.RadPanel;
using RadPictureBox = Telerik.WinControls.UI.RadPictureBox;
using RadSvgImage = Telerik.WinControls.RadSvgImage;
using RadToolTip = Telerik.WinControls.RadToolTip;

namespace TestScrapingLauncher
{
    public partial class UcWizardPageBase : UcBase, IWizardBasePage
    {
        /// <summary>
        /// Built on this control in Inizializzazioni, exposed through GetValidatore and reset in
        /// MostraMessaggioVisuale.
        /// </summary>
        protected CValidatoreControlli validatore;
        private IContainer components;
        private RadPanel radPanel1;
        private RadPictureBox picIcona;
        private RadLabel lblTitolo;
        private RadPanel radPanel2;
        private RadPanel pnlBottoniWizard;
        protected RadButton cmdAvanti;
        protected RadButton cmdAnnulla;
        protected RadButton cmdIndietro;

        /// <summary>
        /// Shown by OttieniHelp; while it stays null or empty the fallback text is shown instead.
        /// </summary>
        protected string _testoHelp = "";
        /// <summary>
        /// One source shared by every binding that CreaBindings creates; ImpostaBindingSource sets
        /// its DataSource, so all bound controls follow the same model object.
        /// </summary>
        protected BindingSource bindingSourceWizard = new BindingSource();
        /// <summary>
        /// Covers the page while DisabilitaTuttiControlliUI is active.
        /// </summary>
        public readonly CWizardOverlayHelper _overlayHelper = new CWizardOverlayHelper();
        /// <summary>
        /// Both constructors run Inizializzazioni, so the designer controls and the validator exist
        /// before any other member is used.
        /// </summary>
        public UcWizardPageBase(FrmIniziale pForm, object pPadre)
            : base(pForm, OperazioniDisponibiliEnum.nonDefinito, pPadre)
        {

            Inizializzazioni();
        }

        public UcWizardPageBase() : base()
        {
            Inizializzazioni();
        }
        
        public virtual string Id { get; set; }        
        public CWizardEngine WizardEngine { get; set; }
        public string Titolo { get; set; }        
        public FrmIniziale FormRef
        {
            get { return formRef; }
            set { formRef = value; }
        }

        public CValidatoreControlli GetValidatore()
        {
            return validatore;
        }

        /// <summary>
        /// Clears the validator's error state first, then shows the message twice: as a tooltip
        /// lasting 2000 ms (2 seconds) and as a warning message box.
        /// </summary>
        public virtual void MostraMessaggioVisuale(string pMessaggio)
        {
            validatore.Inizializza();
            validatore.ResettaStatoErrori();
            RadToolTip t = new RadToolTip();
            t.Show(pMessaggio, 2000);
            CUtility.CaronteMessageBox(pMessaggio, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// InitializeComponent must come first: the validator and the handler hookups below use the
        /// designer-created buttons, which are null before it runs.
        /// </summary>
        protected virtual void Inizializzazioni()
        {


            InitializeComponent();





            validatore = new CValidatoreControlli(this);

            cmdAnnulla.DialogResult = DialogResult.OK;

            cmdAnnulla.Click += cmdAnnulla_Click;
            cmdAvanti.Click += cmdAvanti_Click;
            cmdIndietro.Click += cmdIndietro_Click;

            BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
            pnlBottoniWizard.PanelElement.PanelBorder.Visibility = ElementVisibility.Collapsed;
        }
        public void ImpostaIcona(Telerik.WinControls.RadSvgImage pImmagine)
        {
            picIcona.SvgImage = pImmagine;
        }


        /// <summary>
        /// Title and icon are set before the page is shown. The await ends when the page closes. OK
        /// becomes an ok outcome, and any other result becomes an error outcome described as
        /// cancelled; both carry error code none.
        /// </summary>
        public async Task<CEsitoOperazione> MostraForm(string pTitolo = "")
        {
            ImpostaTitolo(pTitolo);

            ImpostaIcona(formRef.GetIconaWizard());

            var esito = await ShowIntoPanelAsync(formRef.RenderingZone);

            if (esito == DialogResult.OK)
                return new CEsitoOperazione() { esito = EsitoOperazioneEnum.ok, codiceErrore = TipoErroreEnum.Errori_Nessuno, descrizione = "Operazione completata con successo" };
            else
                return new CEsitoOperazione() { esito = EsitoOperazioneEnum.errore, codiceErrore = TipoErroreEnum.Errori_Nessuno, descrizione = "Operazione annullata" };
        }


        /// <summary>
        /// The base page always passes validation; derived pages override this to check their
        /// fields.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            return true;
        }

        /// <summary>
        /// The page closes with OK only when the engine reports IsOk; otherwise it stays open and
        /// the engine's outcome is dropped.
        /// </summary>
        private async void cmdAvanti_Click(object sender, EventArgs e)
        {
            var esito = await WizardEngine.VaiAvanti();

            if (esito.IsOk)
            {
                await ChiudiOK();
            }
        }

        /// <summary>
        /// Same flow as Next, but the engine is asked to step back.
        /// </summary>
        private async void cmdIndietro_Click(object sender, EventArgs e)
        {
            var esito = await WizardEngine.VaiIndietro();
            if (esito.IsOk)
            {
                await ChiudiOK();
            }
        }
        /// <summary>
        /// Closes through ChiudiAnnulla only when the engine accepts the cancellation; otherwise
        /// the page stays visible.
        /// </summary>
        private async Task AnnullaWizardAsync()
        {
            var esito = await WizardEngine.AnnullaTutto();
            if (esito.IsOk)
            {
                await ChiudiAnnulla();
            }
        }

        private  async void cmdAnnulla_Click(object sender, EventArgs e)
        {
            await AnnullaWizardAsync();        
        }


        protected override async Task<bool> Closing()
        {
            return true;
        }
        /// <summary>
        /// A null or empty title becomes the "Titolo non impostato" placeholder, so the label is
        /// never blank.
        /// </summary>
        public void ImpostaTitolo(string pTitolo)
        {
            lblTitolo.Text = !string.IsNullOrEmpty(pTitolo) ? pTitolo : "Titolo non impostato";
        }

        /// <summary>
        /// Shows the stored help text, or a fixed "not set" message when none was given through
        /// ImpostaHelp.
        /// </summary>
        public void OttieniHelp()
        {
            if (!string.IsNullOrEmpty(_testoHelp))
            {
                CUtility.CaronteMessageBox(_testoHelp, "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            CUtility.CaronteMessageBox("Testo help non valorizzato", "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void ImpostaHelp(string pTestoHelp)
        {
            _testoHelp = pTestoHelp;
        }


        /// <summary>
        /// The default allows the move with an ok outcome and empty description; derived pages
        /// override it to block navigation or pass a CWizardNextPageResult.
        /// </summary>
        public virtual async Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            await Task.CompletedTask;
            return new CEsitoOperazione<CWizardNextPageResult>() { esito = EsitoOperazioneEnum.ok, codiceErrore = TipoErroreEnum.Errori_Nessuno, descrizione = "" };
        }
        public virtual async Task<CEsitoOperazione<CWizardNextPageResult>> PossoTornareIndietro()
        {
            await Task.CompletedTask;
            return new CEsitoOperazione<CWizardNextPageResult>() { esito = EsitoOperazioneEnum.ok, codiceErrore = TipoErroreEnum.Errori_Nessuno, descrizione = "" };
        }
        /// <summary>
        /// true shows the overlay with the given message, false hides it. BindingModel2Controls
        /// calls it in pairs.
        /// </summary>
        public virtual void DisabilitaTuttiControlliUI(bool pAttiva, string pMessagioOverlay = "")
        {
            if (pAttiva)
            {
                _overlayHelper.ShowOverlay(this, pMessagioOverlay);
            }
            else
            {
                _overlayHelper.HideOverlay();
            }
        }


      

        /// <summary>
        /// Binding runs before the tab order is set. With AcrossFirst, a two-column layout gets its
        /// tab stops in the order shown below, row by row.
        /// </summary>
        public virtual Task OnEnterPageAsync()
        {
            // nota: quando entriamo in una nuova pagina, effettuiamo il binding
            EffettuaBinding();

            TabOrderManager tabOrder = new TabOrderManager(this);

            // ordine orizzontale, che vale per la stragrande maggioranza di questi wizard
            // [1][2] 
            // [3][4] 
            // [5][6]
            tabOrder.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
         

            return Task.CompletedTask;
        }

    

        /// <summary>
        /// The base page does nothing on leave.
        /// </summary>
        public virtual Task OnLeavePageAsync()
        {
            // nb, override opzionale ed eventuale nelle classi derivate
            return Task.CompletedTask;
        }
      
 

        /// <summary>
        /// A null object is reported to the engine as a serious error, and the assignment below
        /// still runs with it.
        /// </summary>
        public void ImpostaBindingSource(Object pOggettoBinding)
        {
            if (pOggettoBinding == null)
            {
                WizardEngine.ComunicaErroreGrave("In ImpostaBindingSource è stato passato un'istanza null di pOggettoBinding");
            }

            bindingSourceWizard.DataSource = pOggettoBinding;           
        }



        /// <summary>
        /// Each tuple binds one control property to one model member, for example (txtX, "Text",
        /// "Membro", DataSourceUpdateMode.OnValidation). Formatting is disabled.
        /// </summary>
        protected void CreaBindings(params (Control ctrl, string propertyName, string dataMember, DataSourceUpdateMode updateMode)[] bindings)
        {
            foreach (var (ctrl, propertyName, dataMember, updateMode) in bindings)
            {
                // Clearing first lets EffettuaBinding run again on every page entry. Adding a
                // second binding to the same property would throw.
                ctrl.DataBindings.Clear();
                ctrl.DataBindings.Add(propertyName, bindingSourceWizard, dataMember, false, updateMode);
            }
        }

        protected virtual void EffettuaBinding()
        {
            // ovverifare nelle classi derivate per effettuare il binding
        }
        /// <summary>
        /// Il trasferimento avviene da model verso i controlli
        /// </summary>
        public virtual CEsitoOperazione BindingModel2Controls(bool pAncheListe = false, bool pBloccaUserInterface = false)
        {
            try
            {
                // The overlay goes up only on request, and the finally block takes it down even
                // when the reset throws.
                if (pBloccaUserInterface) DisabilitaTuttiControlliUI(true);
                // ResetBindings(true) tells controls that the metadata changed too, so they
                // re-read the structure as well as the values; false refreshes only the values.
                this.bindingSourceWizard.ResetBindings(pAncheListe);
            }
            catch (Exception ex)
            {
                // Any exception becomes an error outcome naming the calling function and carrying
                // the full exception text.
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
            finally
            {
                if (pBloccaUserInterface) DisabilitaTuttiControlliUI(false);
            }

            return new CEsitoOperazione(EsitoOperazioneEnum.ok, "Binding model to controls ok");
        }

        /// <summary>
        /// Il trasfermento avviene dai controlli verso il model
        /// </summary>
        public virtual CEsitoOperazione BindingControls2Model(bool pAncheListe = false)
        {
            try
            {
                // EndEdit commits pending edits on the current item before each binding pushes its
                // control's value.
                this.bindingSourceWizard.EndEdit();
                // i valori legati OnValidation: il controllo può non essere ancora lasciato (UcFaiDomanda preme Avanti da sé)
                foreach (Binding legame in this.bindingSourceWizard.CurrencyManager.Bindings)
                {
                    legame.WriteValue();
                }
            }
            catch (Exception ex)
            {
                // Unlike BindingModel2Controls, only the exception message goes into the outcome.
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore in BindingControls2Model: " + ex.Message);
            }

            return new CEsitoOperazione(EsitoOperazioneEnum.ok, "Binding controls to model ok");
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container, if any, before the base class cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
