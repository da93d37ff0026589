namespace TestScrapingLauncher
{
    partial class UcWizardPageBase
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto l'icona e il titolo della pagina, in basso i pulsanti del wizard; le pagine derivate mettono i loro controlli in mezzo.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            picIcona = new Telerik.WinControls.UI.RadPictureBox();
            lblTitolo = new Telerik.WinControls.UI.RadLabel();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            pnlBottoniWizard = new Telerik.WinControls.UI.RadPanel();
            cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            cmdIndietro = new Telerik.WinControls.UI.RadButton();
            cmdAvanti = new Telerik.WinControls.UI.RadButton();
            radPanel1.SuspendLayout();
            pnlBottoniWizard.SuspendLayout();
            SuspendLayout();
            // 
            // picIcona
            // 
            picIcona.Location = new System.Drawing.Point(18, 20);
            picIcona.Name = "picIcona";
            picIcona.Size = new System.Drawing.Size(64, 64);
            picIcona.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblTitolo
            // 
            lblTitolo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblTitolo.AutoSize = false;
            lblTitolo.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            lblTitolo.Location = new System.Drawing.Point(100, 20);
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Size = new System.Drawing.Size(830, 80);
            lblTitolo.Text = "Titolo";
            lblTitolo.TextWrap = true;
            // 
            // radPanel1
            // 
            radPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new System.Drawing.Size(951, 120);
            radPanel1.Controls.Add(picIcona);
            radPanel1.Controls.Add(lblTitolo);
            // 
            // radPanel2
            // 
            radPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            radPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            radPanel2.Name = "radPanel2";
            radPanel2.Size = new System.Drawing.Size(951, 2);
            // 
            // cmdAnnulla
            // 
            cmdAnnulla.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdAnnulla.Location = new System.Drawing.Point(811, 8);
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new System.Drawing.Size(85, 28);
            cmdAnnulla.Text = "Annulla";
            // 
            // cmdIndietro
            // 
            cmdIndietro.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdIndietro.Location = new System.Drawing.Point(623, 8);
            cmdIndietro.Name = "cmdIndietro";
            cmdIndietro.Size = new System.Drawing.Size(85, 28);
            cmdIndietro.Text = "< Indietro";
            // 
            // cmdAvanti
            // 
            cmdAvanti.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdAvanti.Location = new System.Drawing.Point(714, 8);
            cmdAvanti.Name = "cmdAvanti";
            cmdAvanti.Size = new System.Drawing.Size(85, 28);
            cmdAvanti.Text = "Avanti >";
            // 
            // pnlBottoniWizard
            // 
            pnlBottoniWizard.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlBottoniWizard.Name = "pnlBottoniWizard";
            pnlBottoniWizard.Size = new System.Drawing.Size(951, 44);
            pnlBottoniWizard.Controls.Add(cmdIndietro);
            pnlBottoniWizard.Controls.Add(cmdAvanti);
            pnlBottoniWizard.Controls.Add(cmdAnnulla);
            // 
            // UcWizardPageBase
            // 
            Name = "UcWizardPageBase";
            Size = new System.Drawing.Size(951, 471);
            Controls.Add(pnlBottoniWizard);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            radPanel1.ResumeLayout(false);
            pnlBottoniWizard.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
