namespace TestScrapingLauncher
{
    partial class UcSceltaAnno
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto l'operazione, in mezzo anno, cartella e opzioni, in basso Annulla e OK.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            lblTitolo = new Telerik.WinControls.UI.RadLabel();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            lblSummary = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            lblDallaData = new System.Windows.Forms.Label();
            txtAnno = new System.Windows.Forms.NumericUpDown();
            lblCartella = new System.Windows.Forms.Label();
            txtCartella = new System.Windows.Forms.TextBox();
            cmdCartella = new System.Windows.Forms.Button();
            chkDownloadFile = new System.Windows.Forms.CheckBox();
            chkCartelleSeparate = new System.Windows.Forms.CheckBox();
            chkAdesione = new System.Windows.Forms.CheckBox();
            chkSoloSDISconosciuti = new System.Windows.Forms.CheckBox();
            cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            cmdOK = new Telerik.WinControls.UI.RadButton();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            radPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)txtAnno).BeginInit();
            radPanel2.SuspendLayout();
            SuspendLayout();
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
            lblTitoloOperazione.Text = "Scelta anno";
            // 
            // lblTitolo
            // 
            lblTitolo.Location = new System.Drawing.Point(60, 34);
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Text = "Parametri di lancio";
            // 
            // radPanel1
            // 
            radPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new System.Drawing.Size(700, 60);
            radPanel1.Controls.Add(picIconaOperazione);
            radPanel1.Controls.Add(lblTitoloOperazione);
            radPanel1.Controls.Add(lblTitolo);
            // 
            // lblSummary
            // 
            lblSummary.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblSummary.AutoSize = false;
            lblSummary.Location = new System.Drawing.Point(12, 68);
            lblSummary.Name = "lblSummary";
            lblSummary.Size = new System.Drawing.Size(676, 20);
            // 
            // label2
            // 
            label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label2.AutoSize = false;
            label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label2.Location = new System.Drawing.Point(12, 92);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(676, 2);
            // 
            // lblDallaData
            // 
            lblDallaData.AutoSize = true;
            lblDallaData.Location = new System.Drawing.Point(12, 104);
            lblDallaData.Name = "lblDallaData";
            lblDallaData.Text = "Anno di riferimento";
            // 
            // txtAnno
            // 
            txtAnno.Location = new System.Drawing.Point(160, 100);
            txtAnno.Name = "txtAnno";
            txtAnno.Size = new System.Drawing.Size(80, 23);
            txtAnno.ValueChanged += txtAnno_ValueChanged;
            // 
            // lblCartella
            // 
            lblCartella.AutoSize = true;
            lblCartella.Location = new System.Drawing.Point(12, 134);
            lblCartella.Name = "lblCartella";
            lblCartella.Text = "Cartella";
            // 
            // txtCartella
            // 
            txtCartella.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtCartella.Location = new System.Drawing.Point(160, 130);
            txtCartella.Name = "txtCartella";
            txtCartella.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella
            // 
            cmdCartella.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella.Location = new System.Drawing.Point(646, 129);
            cmdCartella.Name = "cmdCartella";
            cmdCartella.Size = new System.Drawing.Size(32, 25);
            cmdCartella.Text = "...";
            cmdCartella.Click += cmdCartella_Click;
            // 
            // chkDownloadFile
            // 
            chkDownloadFile.AutoSize = true;
            chkDownloadFile.Location = new System.Drawing.Point(160, 160);
            chkDownloadFile.Name = "chkDownloadFile";
            chkDownloadFile.Text = "Scarica i file";
            // 
            // chkCartelleSeparate
            // 
            chkCartelleSeparate.AutoSize = true;
            chkCartelleSeparate.Location = new System.Drawing.Point(160, 184);
            chkCartelleSeparate.Name = "chkCartelleSeparate";
            chkCartelleSeparate.Text = "Crea una cartella per ogni soggetto";
            // 
            // chkAdesione
            // 
            chkAdesione.AutoSize = true;
            chkAdesione.Location = new System.Drawing.Point(160, 208);
            chkAdesione.Name = "chkAdesione";
            chkAdesione.Text = "Adesione automatica";
            // 
            // chkSoloSDISconosciuti
            // 
            chkSoloSDISconosciuti.AutoSize = true;
            chkSoloSDISconosciuti.Location = new System.Drawing.Point(160, 232);
            chkSoloSDISconosciuti.Name = "chkSoloSDISconosciuti";
            chkSoloSDISconosciuti.Text = "Solo codici SDI sconosciuti";
            // 
            // cmdAnnulla
            // 
            cmdAnnulla.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdAnnulla.Location = new System.Drawing.Point(491, 11);
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new System.Drawing.Size(95, 28);
            cmdAnnulla.Text = "Annulla";
            // 
            // cmdOK
            // 
            cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(593, 11);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(95, 28);
            cmdOK.Text = "OK";
            // 
            // radPanel2
            // 
            radPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Size = new System.Drawing.Size(700, 50);
            radPanel2.Controls.Add(cmdAnnulla);
            radPanel2.Controls.Add(cmdOK);
            // 
            // UcSceltaAnno
            // 
            Name = "UcSceltaAnno";
            Size = new System.Drawing.Size(700, 320);
            Controls.Add(lblSummary);
            Controls.Add(label2);
            Controls.Add(lblDallaData);
            Controls.Add(txtAnno);
            Controls.Add(lblCartella);
            Controls.Add(txtCartella);
            Controls.Add(cmdCartella);
            Controls.Add(chkDownloadFile);
            Controls.Add(chkCartelleSeparate);
            Controls.Add(chkAdesione);
            Controls.Add(chkSoloSDISconosciuti);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            radPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)txtAnno).EndInit();
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
