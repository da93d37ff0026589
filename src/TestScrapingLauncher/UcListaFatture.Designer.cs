namespace TestScrapingLauncher
{
    partial class UcListaFatture
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto il titolo e la ricerca, in mezzo l'elenco dei documenti, in basso i pulsanti.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
            dimensioniColonneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            apriPdfToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            lblTitolo = new Telerik.WinControls.UI.RadLabel();
            label1 = new System.Windows.Forms.Label();
            txtRicerca = new System.Windows.Forms.TextBox();
            chkMostraTutti = new Telerik.WinControls.UI.RadCheckBox();
            listViewDocumenti = new Telerik.WinControls.UI.RadListView();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            flowBottoni = new System.Windows.Forms.FlowLayoutPanel();
            cmdSalva = new Telerik.WinControls.UI.RadButton();
            cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            cmdVerifica = new Telerik.WinControls.UI.RadButton();
            cmdElimina = new Telerik.WinControls.UI.RadButton();
            cmdNuovo = new Telerik.WinControls.UI.RadButton();
            cmdIncollaDaExcel = new Telerik.WinControls.UI.RadButton();
            cmdDownloadDurc = new Telerik.WinControls.UI.RadButton();
            cmdRichiediDurc = new Telerik.WinControls.UI.RadButton();
            cmdSelTutti = new Telerik.WinControls.UI.RadButton();
            contextMenuStrip.SuspendLayout();
            radPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)listViewDocumenti).BeginInit();
            radPanel2.SuspendLayout();
            flowBottoni.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { dimensioniColonneToolStripMenuItem, apriPdfToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            // 
            // dimensioniColonneToolStripMenuItem
            // 
            dimensioniColonneToolStripMenuItem.Name = "dimensioniColonneToolStripMenuItem";
            dimensioniColonneToolStripMenuItem.Text = "Dimensioni colonne...";
            dimensioniColonneToolStripMenuItem.Click += dimensioniColonneToolStripMenuItem_Click;
            // 
            // apriPdfToolStripMenuItem
            // 
            apriPdfToolStripMenuItem.Name = "apriPdfToolStripMenuItem";
            apriPdfToolStripMenuItem.Text = "Apri pdf...";
            apriPdfToolStripMenuItem.Click += apriPdfToolStripMenuItem_Click;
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
            lblTitoloOperazione.Text = "Elenco documenti";
            // 
            // lblTitolo
            // 
            lblTitolo.Location = new System.Drawing.Point(60, 34);
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Text = "Elenco documenti";
            // 
            // radPanel1
            // 
            radPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new System.Drawing.Size(1000, 60);
            radPanel1.Controls.Add(picIconaOperazione);
            radPanel1.Controls.Add(lblTitoloOperazione);
            radPanel1.Controls.Add(lblTitolo);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 72);
            label1.Name = "label1";
            label1.Text = "Ricerca";
            // 
            // txtRicerca
            // 
            txtRicerca.Location = new System.Drawing.Point(70, 68);
            txtRicerca.Name = "txtRicerca";
            txtRicerca.Size = new System.Drawing.Size(250, 23);
            // 
            // chkMostraTutti
            // 
            chkMostraTutti.AutoSize = true;
            chkMostraTutti.Location = new System.Drawing.Point(340, 70);
            chkMostraTutti.Name = "chkMostraTutti";
            chkMostraTutti.Text = "Mostra tutti";
            // 
            // listViewDocumenti
            // 
            listViewDocumenti.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            listViewDocumenti.ContextMenuStrip = contextMenuStrip;
            listViewDocumenti.Location = new System.Drawing.Point(12, 100);
            listViewDocumenti.Name = "listViewDocumenti";
            listViewDocumenti.Size = new System.Drawing.Size(976, 400);
            // 
            // cmdSalva
            // 
            cmdSalva.Name = "cmdSalva";
            cmdSalva.Size = new System.Drawing.Size(95, 28);
            cmdSalva.Text = "Salva";
            cmdSalva.Click += cmdSalva_Click;
            // 
            // cmdAnnulla
            // 
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new System.Drawing.Size(95, 28);
            cmdAnnulla.Text = "Annulla";
            cmdAnnulla.Click += cmdAnnulla_Click;
            // 
            // cmdVerifica
            // 
            cmdVerifica.Name = "cmdVerifica";
            cmdVerifica.Size = new System.Drawing.Size(95, 28);
            cmdVerifica.Text = "Verifica";
            cmdVerifica.Click += cmdVerifica_Click;
            // 
            // cmdElimina
            // 
            cmdElimina.Name = "cmdElimina";
            cmdElimina.Size = new System.Drawing.Size(95, 28);
            cmdElimina.Text = "Elimina";
            cmdElimina.Click += cmdElimina_Click;
            // 
            // cmdNuovo
            // 
            cmdNuovo.Name = "cmdNuovo";
            cmdNuovo.Size = new System.Drawing.Size(95, 28);
            cmdNuovo.Text = "Nuovo";
            cmdNuovo.Click += cmdNuovo_Click;
            // 
            // cmdIncollaDaExcel
            // 
            cmdIncollaDaExcel.Name = "cmdIncollaDaExcel";
            cmdIncollaDaExcel.Size = new System.Drawing.Size(120, 28);
            cmdIncollaDaExcel.Text = "Incolla da Excel";
            cmdIncollaDaExcel.Click += cmdIncollaDaExcel_Click;
            // 
            // cmdDownloadDurc
            // 
            cmdDownloadDurc.Name = "cmdDownloadDurc";
            cmdDownloadDurc.Size = new System.Drawing.Size(120, 28);
            cmdDownloadDurc.Text = "Download Durc...";
            cmdDownloadDurc.Click += cmdDownloadDurc_Click;
            // 
            // cmdRichiediDurc
            // 
            cmdRichiediDurc.Name = "cmdRichiediDurc";
            cmdRichiediDurc.Size = new System.Drawing.Size(120, 28);
            cmdRichiediDurc.Text = "Richiedi Durc...";
            cmdRichiediDurc.Click += CmdRichiediDurc_Click;
            // 
            // cmdSelTutti
            // 
            cmdSelTutti.Name = "cmdSelTutti";
            cmdSelTutti.Size = new System.Drawing.Size(110, 28);
            cmdSelTutti.Text = "Seleziona tutti";
            // 
            // flowBottoni
            // 
            flowBottoni.Dock = System.Windows.Forms.DockStyle.Fill;
            flowBottoni.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowBottoni.Name = "flowBottoni";
            flowBottoni.Padding = new System.Windows.Forms.Padding(6);
            flowBottoni.Controls.Add(cmdSalva);
            flowBottoni.Controls.Add(cmdAnnulla);
            flowBottoni.Controls.Add(cmdVerifica);
            flowBottoni.Controls.Add(cmdElimina);
            flowBottoni.Controls.Add(cmdNuovo);
            flowBottoni.Controls.Add(cmdIncollaDaExcel);
            flowBottoni.Controls.Add(cmdDownloadDurc);
            flowBottoni.Controls.Add(cmdRichiediDurc);
            flowBottoni.Controls.Add(cmdSelTutti);
            // 
            // radPanel2
            // 
            radPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Size = new System.Drawing.Size(1000, 50);
            radPanel2.Controls.Add(flowBottoni);
            // 
            // UcListaFatture
            // 
            Name = "UcListaFatture";
            Size = new System.Drawing.Size(1000, 560);
            Controls.Add(label1);
            Controls.Add(txtRicerca);
            Controls.Add(chkMostraTutti);
            Controls.Add(listViewDocumenti);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            contextMenuStrip.ResumeLayout(false);
            radPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)listViewDocumenti).EndInit();
            flowBottoni.ResumeLayout(false);
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
