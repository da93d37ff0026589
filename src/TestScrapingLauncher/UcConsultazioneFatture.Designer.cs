namespace TestScrapingLauncher
{
    partial class UcConsultazioneFatture
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto il titolo e i filtri di ricerca, in mezzo la griglia delle fatture, in basso i pulsanti.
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
            radLabel6 = new Telerik.WinControls.UI.RadLabel();
            cmbEmesseRicevute = new Telerik.WinControls.UI.RadDropDownList();
            radLabel7 = new Telerik.WinControls.UI.RadLabel();
            cmbTipoData = new Telerik.WinControls.UI.RadDropDownList();
            radLabel1 = new Telerik.WinControls.UI.RadLabel();
            dtpDallaData = new Telerik.WinControls.UI.RadDateTimePicker();
            radLabel2 = new Telerik.WinControls.UI.RadLabel();
            dtpAllaData = new Telerik.WinControls.UI.RadDateTimePicker();
            radLabel3 = new Telerik.WinControls.UI.RadLabel();
            txtNumeroFattura = new Telerik.WinControls.UI.RadTextBox();
            radLabel4 = new Telerik.WinControls.UI.RadLabel();
            txtCedentePrestatore = new Telerik.WinControls.UI.RadTextBox();
            radLabel5 = new Telerik.WinControls.UI.RadLabel();
            txtCessionarioCommittente = new Telerik.WinControls.UI.RadTextBox();
            cmdCerca = new Telerik.WinControls.UI.RadButton();
            cmdEsporta = new Telerik.WinControls.UI.RadButton();
            grdDati = new Telerik.WinControls.UI.RadGridView();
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
            ((System.ComponentModel.ISupportInitialize)grdDati).BeginInit();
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
            lblTitoloOperazione.Text = "Archivio fatture elettroniche";
            // 
            // lblTitolo
            // 
            lblTitolo.Location = new System.Drawing.Point(60, 34);
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Text = "Archivio fatture elettroniche";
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
            // radLabel6
            // 
            radLabel6.Location = new System.Drawing.Point(12, 68);
            radLabel6.Name = "radLabel6";
            radLabel6.Text = "Emesse / Ricevute";
            // 
            // cmbEmesseRicevute
            // 
            cmbEmesseRicevute.Location = new System.Drawing.Point(12, 88);
            cmbEmesseRicevute.Name = "cmbEmesseRicevute";
            cmbEmesseRicevute.Size = new System.Drawing.Size(120, 23);
            // 
            // radLabel7
            // 
            radLabel7.Location = new System.Drawing.Point(145, 68);
            radLabel7.Name = "radLabel7";
            radLabel7.Text = "Tipo data";
            // 
            // cmbTipoData
            // 
            cmbTipoData.Location = new System.Drawing.Point(145, 88);
            cmbTipoData.Name = "cmbTipoData";
            cmbTipoData.Size = new System.Drawing.Size(130, 23);
            // 
            // radLabel1
            // 
            radLabel1.Location = new System.Drawing.Point(288, 68);
            radLabel1.Name = "radLabel1";
            radLabel1.Text = "Dalla data";
            // 
            // dtpDallaData
            // 
            dtpDallaData.Location = new System.Drawing.Point(288, 88);
            dtpDallaData.Name = "dtpDallaData";
            dtpDallaData.Size = new System.Drawing.Size(110, 23);
            // 
            // radLabel2
            // 
            radLabel2.Location = new System.Drawing.Point(410, 68);
            radLabel2.Name = "radLabel2";
            radLabel2.Text = "Alla data";
            // 
            // dtpAllaData
            // 
            dtpAllaData.Location = new System.Drawing.Point(410, 88);
            dtpAllaData.Name = "dtpAllaData";
            dtpAllaData.Size = new System.Drawing.Size(110, 23);
            // 
            // radLabel3
            // 
            radLabel3.Location = new System.Drawing.Point(12, 118);
            radLabel3.Name = "radLabel3";
            radLabel3.Text = "Numero fattura";
            // 
            // txtNumeroFattura
            // 
            txtNumeroFattura.Location = new System.Drawing.Point(12, 138);
            txtNumeroFattura.Name = "txtNumeroFattura";
            txtNumeroFattura.Size = new System.Drawing.Size(120, 23);
            // 
            // radLabel4
            // 
            radLabel4.Location = new System.Drawing.Point(145, 118);
            radLabel4.Name = "radLabel4";
            radLabel4.Text = "Cedente / Prestatore";
            // 
            // txtCedentePrestatore
            // 
            txtCedentePrestatore.Location = new System.Drawing.Point(145, 138);
            txtCedentePrestatore.Name = "txtCedentePrestatore";
            txtCedentePrestatore.Size = new System.Drawing.Size(250, 23);
            // 
            // radLabel5
            // 
            radLabel5.Location = new System.Drawing.Point(408, 118);
            radLabel5.Name = "radLabel5";
            radLabel5.Text = "Cessionario / Committente";
            // 
            // txtCessionarioCommittente
            // 
            txtCessionarioCommittente.Location = new System.Drawing.Point(408, 138);
            txtCessionarioCommittente.Name = "txtCessionarioCommittente";
            txtCessionarioCommittente.Size = new System.Drawing.Size(250, 23);
            // 
            // cmdCerca
            // 
            cmdCerca.Location = new System.Drawing.Point(672, 136);
            cmdCerca.Name = "cmdCerca";
            cmdCerca.Size = new System.Drawing.Size(95, 28);
            cmdCerca.Text = "Cerca";
            cmdCerca.Click += cmdCerca_Click;
            // 
            // cmdEsporta
            // 
            cmdEsporta.Location = new System.Drawing.Point(672, 86); // sopra Cerca: intero anche con la finestra alla dimensione iniziale
            cmdEsporta.Name = "cmdEsporta";
            cmdEsporta.Size = new System.Drawing.Size(130, 28);
            cmdEsporta.Text = "Esporta in Excel...";
            // 
            // grdDati
            // 
            grdDati.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            grdDati.AutoGenerateColumns = false; // le colonne le aggiunge il codice (ConfiguraGrid)
            grdDati.ContextMenuStrip = contextMenuStrip;
            grdDati.Location = new System.Drawing.Point(12, 172);
            grdDati.Name = "grdDati";
            grdDati.Size = new System.Drawing.Size(976, 328);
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
            cmdDownloadDurc.Text = "Download Durc";
            // 
            // cmdRichiediDurc
            // 
            cmdRichiediDurc.Name = "cmdRichiediDurc";
            cmdRichiediDurc.Size = new System.Drawing.Size(120, 28);
            cmdRichiediDurc.Text = "Richiedi Durc";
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
            // UcConsultazioneFatture
            // 
            Name = "UcConsultazioneFatture";
            Size = new System.Drawing.Size(1000, 560);
            Controls.Add(radLabel6);
            Controls.Add(cmbEmesseRicevute);
            Controls.Add(radLabel7);
            Controls.Add(cmbTipoData);
            Controls.Add(radLabel1);
            Controls.Add(dtpDallaData);
            Controls.Add(radLabel2);
            Controls.Add(dtpAllaData);
            Controls.Add(radLabel3);
            Controls.Add(txtNumeroFattura);
            Controls.Add(radLabel4);
            Controls.Add(txtCedentePrestatore);
            Controls.Add(radLabel5);
            Controls.Add(txtCessionarioCommittente);
            Controls.Add(cmdCerca);
            Controls.Add(cmdEsporta);
            Controls.Add(grdDati);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            contextMenuStrip.ResumeLayout(false);
            radPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)grdDati).EndInit();
            flowBottoni.ResumeLayout(false);
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadButton cmdIncollaDaExcel;
    }
}
