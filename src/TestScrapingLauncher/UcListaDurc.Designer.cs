namespace TestScrapingLauncher
{
    partial class UcListaDurc
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto il titolo e i filtri (periodo, stato, ricerca), in mezzo la griglia dei Durc, in basso i pulsanti.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
            downloadDurcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            radLabel3 = new Telerik.WinControls.UI.RadLabel();
            radLabel1 = new Telerik.WinControls.UI.RadLabel();
            dtpDallaData = new System.Windows.Forms.DateTimePicker();
            radLabel2 = new Telerik.WinControls.UI.RadLabel();
            dtpAllaData = new System.Windows.Forms.DateTimePicker();
            radLabel4 = new Telerik.WinControls.UI.RadLabel();
            cddFiltroStato = new Telerik.WinControls.UI.RadCheckedDropDownList();
            cmdEstrai = new Telerik.WinControls.UI.RadButton();
            label1 = new System.Windows.Forms.Label();
            txtRicerca = new System.Windows.Forms.TextBox();
            grdDurc = new Telerik.WinControls.UI.RadGridView();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            cmdSelTutti = new Telerik.WinControls.UI.RadButton();
            cmdRichiediDurc = new Telerik.WinControls.UI.RadButton();
            cmdDownload = new Telerik.WinControls.UI.RadButton();
            cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            contextMenuStrip.SuspendLayout();
            radPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grdDurc).BeginInit();
            radPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { downloadDurcToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            // 
            // downloadDurcToolStripMenuItem
            // 
            downloadDurcToolStripMenuItem.Name = "downloadDurcToolStripMenuItem";
            downloadDurcToolStripMenuItem.Text = "Download Durc...";
            // 
            // picIconaOperazione
            // 
            picIconaOperazione.Location = new System.Drawing.Point(12, 10);
            picIconaOperazione.Name = "picIconaOperazione";
            picIconaOperazione.Size = new System.Drawing.Size(40, 40);
            picIconaOperazione.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblTitoloOperazione
            // 
            lblTitoloOperazione.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            lblTitoloOperazione.Location = new System.Drawing.Point(60, 8);
            lblTitoloOperazione.Name = "lblTitoloOperazione";
            lblTitoloOperazione.Text = "Elenco Durc";
            // 
            // radLabel3
            // 
            radLabel3.Location = new System.Drawing.Point(60, 34);
            radLabel3.Name = "radLabel3";
            radLabel3.Text = "Durc dei fornitori richiesti nel periodo";
            // 
            // radPanel1
            // 
            radPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new System.Drawing.Size(900, 60);
            radPanel1.Controls.Add(picIconaOperazione);
            radPanel1.Controls.Add(lblTitoloOperazione);
            radPanel1.Controls.Add(radLabel3);
            // 
            // radLabel1
            // 
            radLabel1.Location = new System.Drawing.Point(12, 70);
            radLabel1.Name = "radLabel1";
            radLabel1.Text = "Dalla data";
            // 
            // dtpDallaData
            // 
            dtpDallaData.Location = new System.Drawing.Point(12, 92);
            dtpDallaData.Name = "dtpDallaData";
            dtpDallaData.Size = new System.Drawing.Size(120, 23);
            // 
            // radLabel2
            // 
            radLabel2.Location = new System.Drawing.Point(145, 70);
            radLabel2.Name = "radLabel2";
            radLabel2.Text = "Alla data";
            // 
            // dtpAllaData
            // 
            dtpAllaData.Location = new System.Drawing.Point(145, 92);
            dtpAllaData.Name = "dtpAllaData";
            dtpAllaData.Size = new System.Drawing.Size(120, 23);
            // 
            // radLabel4
            // 
            radLabel4.Location = new System.Drawing.Point(278, 70);
            radLabel4.Name = "radLabel4";
            radLabel4.Text = "Stato";
            // 
            // cddFiltroStato
            // 
            cddFiltroStato.Location = new System.Drawing.Point(278, 92);
            cddFiltroStato.Name = "cddFiltroStato";
            cddFiltroStato.Size = new System.Drawing.Size(200, 23);
            // 
            // cmdEstrai
            // 
            cmdEstrai.Location = new System.Drawing.Point(490, 90);
            cmdEstrai.Name = "cmdEstrai";
            cmdEstrai.Size = new System.Drawing.Size(95, 28);
            cmdEstrai.Text = "Estrai";
            cmdEstrai.Click += cmdEstrai_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(600, 70);
            label1.Name = "label1";
            label1.Text = "Ricerca";
            // 
            // txtRicerca
            // 
            txtRicerca.Location = new System.Drawing.Point(600, 92);
            txtRicerca.Name = "txtRicerca";
            txtRicerca.Size = new System.Drawing.Size(200, 23);
            // 
            // grdDurc
            // 
            grdDurc.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            grdDurc.Location = new System.Drawing.Point(12, 126);
            grdDurc.Name = "grdDurc";
            grdDurc.Size = new System.Drawing.Size(876, 316);
            // 
            // cmdSelTutti
            // 
            cmdSelTutti.Location = new System.Drawing.Point(12, 11);
            cmdSelTutti.Name = "cmdSelTutti";
            cmdSelTutti.Size = new System.Drawing.Size(120, 28);
            cmdSelTutti.Text = "Seleziona tutti";
            // 
            // cmdRichiediDurc
            // 
            cmdRichiediDurc.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdRichiediDurc.Location = new System.Drawing.Point(543, 11);
            cmdRichiediDurc.Name = "cmdRichiediDurc";
            cmdRichiediDurc.Size = new System.Drawing.Size(120, 28);
            cmdRichiediDurc.Text = "Richiedi Durc...";
            cmdRichiediDurc.Click += cmdRichiediDurc_Click;
            // 
            // cmdDownload
            // 
            cmdDownload.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdDownload.Location = new System.Drawing.Point(670, 11);
            cmdDownload.Name = "cmdDownload";
            cmdDownload.Size = new System.Drawing.Size(110, 28);
            cmdDownload.Text = "Download";
            // 
            // cmdAnnulla
            // 
            cmdAnnulla.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdAnnulla.Location = new System.Drawing.Point(793, 11);
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new System.Drawing.Size(95, 28);
            cmdAnnulla.Text = "Annulla";
            cmdAnnulla.Click += cmdAnnulla_Click;
            // 
            // radPanel2
            // 
            radPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Size = new System.Drawing.Size(900, 50);
            radPanel2.Controls.Add(cmdSelTutti);
            radPanel2.Controls.Add(cmdRichiediDurc);
            radPanel2.Controls.Add(cmdDownload);
            radPanel2.Controls.Add(cmdAnnulla);
            // 
            // UcListaDurc
            // 
            Name = "UcListaDurc";
            Size = new System.Drawing.Size(900, 500);
            Controls.Add(radLabel1);
            Controls.Add(dtpDallaData);
            Controls.Add(radLabel2);
            Controls.Add(dtpAllaData);
            Controls.Add(radLabel4);
            Controls.Add(cddFiltroStato);
            Controls.Add(cmdEstrai);
            Controls.Add(label1);
            Controls.Add(txtRicerca);
            Controls.Add(grdDurc);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            contextMenuStrip.ResumeLayout(false);
            radPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)grdDurc).EndInit();
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
