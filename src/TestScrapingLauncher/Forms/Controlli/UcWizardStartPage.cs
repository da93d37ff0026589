/*
 * The first wizard page: it shows TestoPrincipale in a scrolling panel, hides the back button, and
 * refuses any request to go back.
 */
using SolteDex.Classi;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

namespace TestScrapingLauncher.Forms.Controlli
{
    public class UcWizardStartPage : UcWizardPageBase, IWizardStartPage
    {
        #region Componenti del designer
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.UI.RadLabel lblTestoPrincipale;
        private Telerik.WinControls.UI.RadPanel pnlTestoPrincipale;
        #endregion

        public UcWizardStartPage()
        {
            InitializeComponent();
            // Collapsing the button element hides the back button entirely.
            cmdIndietro.ButtonElement.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            // These settings override the designer's: the label sizes itself to its text and wraps
            // at 800 px wide (height 0 means no height limit), and the panel scrolls when the text
            // is taller than the panel.
            pnlTestoPrincipale.AutoScroll = true;
            lblTestoPrincipale.AutoSize = true;
            lblTestoPrincipale.TextWrap = true;
            lblTestoPrincipale.MaximumSize = new System.Drawing.Size(800, 0);
            lblTestoPrincipale.Dock = System.Windows.Forms.DockStyle.None;

        }

        /// <summary>
        /// Awaiting a completed task keeps the async signature; the result is always an error, so
        /// going back from this page is always refused.
        /// </summary>
        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoTornareIndietro()
        {
            await Task.CompletedTask;
            return WizardEngine.ErroreProcedi("Non puoi tornare indietro dalla pagina iniziale");
        }
        public string TestoPrincipale
        {
            get { return lblTestoPrincipale.Text; }
            set { lblTestoPrincipale.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Also begins and ends init on inherited designer members (bindingSourceWizard and the
        /// three command buttons), each paired with an EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            lblTestoPrincipale = new Telerik.WinControls.UI.RadLabel();
            pnlTestoPrincipale = new Telerik.WinControls.UI.RadPanel();
            ((ISupportInitialize)bindingSourceWizard).BeginInit();
            ((ISupportInitialize)cmdAvanti).BeginInit();
            ((ISupportInitialize)cmdAnnulla).BeginInit();
            ((ISupportInitialize)cmdIndietro).BeginInit();
            ((ISupportInitialize)lblTestoPrincipale).BeginInit();
            ((ISupportInitialize)pnlTestoPrincipale).BeginInit();
            pnlTestoPrincipale.SuspendLayout();
            SuspendLayout();
            //
            // lblTestoPrincipale
            //
            lblTestoPrincipale.AutoSize = false;
            lblTestoPrincipale.Dock = System.Windows.Forms.DockStyle.Fill;
            lblTestoPrincipale.Location = new Point(0, 0);
            lblTestoPrincipale.Name = "lblTestoPrincipale";
            lblTestoPrincipale.Size = new System.Drawing.Size(894, 235);
            lblTestoPrincipale.TabIndex = 73;
            lblTestoPrincipale.Text = "radLabel1";
            lblTestoPrincipale.TextAlignment = ContentAlignment.TopLeft;
            //
            // pnlTestoPrincipale
            //
            pnlTestoPrincipale.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlTestoPrincipale.Controls.Add(lblTestoPrincipale);
            pnlTestoPrincipale.Location = new Point(18, 159);
            pnlTestoPrincipale.Name = "pnlTestoPrincipale";
            pnlTestoPrincipale.Size = new System.Drawing.Size(894, 235);
            pnlTestoPrincipale.TabIndex = 74;
            //
            // UcWizardStartPage
            //
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlTestoPrincipale);
            Name = "UcWizardStartPage";
            Controls.SetChildIndex(pnlTestoPrincipale, 0);
            ((ISupportInitialize)bindingSourceWizard).EndInit();
            ((ISupportInitialize)cmdAvanti).EndInit();
            ((ISupportInitialize)cmdAnnulla).EndInit();
            ((ISupportInitialize)cmdIndietro).EndInit();
            ((ISupportInitialize)lblTestoPrincipale).EndInit();
            ((ISupportInitialize)pnlTestoPrincipale).EndInit();
            pnlTestoPrincipale.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
