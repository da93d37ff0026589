/*
 * The last wizard page, whose forward button reads Fine. On entry it fills the main label from the
 * GetTestoRiepilogo callback. On Fine it runs the optional ValidazioneFinale callback; if that
 * fails, it shows a message box and returns an error result, and otherwise it asks WizardEngine to
 * finalize the wizard with the page name given to the constructor.
 */
using SolteDex.Classi;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

namespace TestScrapingLauncher.Forms.Controlli
{
    public class UcWizardEndPage : UcWizardPageBase, IWizardEndPage
    {
        /// <summary>
        /// Page name passed to OkFinalizzaWizard; empty when the constructor gets no argument.
        /// </summary>
        private readonly string _paginaDoveProcedere;
        public string TestoPrincipale
        {
            get { return lblTestoPrincipale.Text; }
            set { lblTestoPrincipale.Text = value; }

        }

        /// <summary>
        /// Optional; if it is null or returns null, a fixed message is shown in its place.
        /// </summary>
        public Func<string> GetTestoRiepilogo { get; set; }
        /// <summary>
        /// Optional; when null, the final check is skipped.
        /// </summary>
        public Func<CEsitoOperazione> ValidazioneFinale { get; set; }

        public UcWizardEndPage(string UltimaPagina = "")
        {
            InitializeComponent();
            cmdAvanti.Text = "Fine";
            _paginaDoveProcedere = UltimaPagina;
        }

        /// <summary>
        /// A failed validation stops here with ErroreProcedi carrying its description; only a
        /// passing or absent validation reaches OkFinalizzaWizard.
        /// </summary>
        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            if (ValidazioneFinale != null)
            {
                var esito = ValidazioneFinale();
                if (esito.IsErrore)
                {
                    CUtility.CaronteMessageBox(esito.GetTestoCompleto(true, EsitoOperazioneEnum.errore, true, true),
                                                "Validazione finale", MessageBoxButtons.OK, MessageBoxIcon.Error, -1);
                    return WizardEngine.ErroreProcedi(esito.descrizione);

                }
            }
            return await WizardEngine.OkFinalizzaWizard(_paginaDoveProcedere);

        }
        public override Task OnEnterPageAsync()
        {
            // Recomputed each time the page is entered, so later changes behind the callback show
            // on every visit.
            TestoPrincipale = this.GetTestoRiepilogo?.Invoke() ?? "Funzione 'GetTestoRiepilogo' non ha valorizzato riepilogo delle scelte";
            return base.OnEnterPageAsync();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            lblTestoPrincipale = new Telerik.WinControls.UI.RadLabel();
            ((ISupportInitialize)lblTestoPrincipale).BeginInit();
            SuspendLayout();
            //
            // lblTestoPrincipale
            //
            lblTestoPrincipale.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lblTestoPrincipale.AutoSize = false;
            lblTestoPrincipale.Location = new Point(18, 160);
            lblTestoPrincipale.Name = "lblTestoPrincipale";
            lblTestoPrincipale.Size = new Size(891, 249);
            lblTestoPrincipale.TabIndex = 72;
            lblTestoPrincipale.Text = "radLabel1";
            lblTestoPrincipale.TextAlignment = ContentAlignment.TopLeft;
            //
            // UcWizardEndPage
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblTestoPrincipale);
            Name = "UcWizardEndPage";
            Controls.SetChildIndex(lblTestoPrincipale, 0);
            ((ISupportInitialize)lblTestoPrincipale).EndInit();
            ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.UI.RadLabel lblTestoPrincipale;
    }
}
