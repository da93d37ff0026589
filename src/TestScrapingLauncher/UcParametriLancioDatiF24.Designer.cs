namespace TestScrapingLauncher
{
    partial class UcParametriLancioDatiF24
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto l'operazione, in mezzo periodo, tipo file e cartella, in basso Annulla e OK.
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
            dtpDallaData = new Telerik.WinControls.UI.RadDateTimePicker();
            lblAllaData = new System.Windows.Forms.Label();
            dtpAllaData = new Telerik.WinControls.UI.RadDateTimePicker();
            lblTipoFileF24 = new System.Windows.Forms.Label();
            cmbTipoFileF24 = new System.Windows.Forms.ComboBox();
            lblCartella = new System.Windows.Forms.Label();
            txtCartella = new System.Windows.Forms.TextBox();
            cmdCartella = new System.Windows.Forms.Button();
            chkCartelleSeparate = new System.Windows.Forms.CheckBox();
            cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            cmdOK = new Telerik.WinControls.UI.RadButton();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            radPanel1.SuspendLayout();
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
            lblTitoloOperazione.Text = "Download dati F24";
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
            lblSummary.Text = "Indicare i parametri dell'operazione e premere OK per avviarla.";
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
            lblDallaData.Text = "Dalla data";
            // 
            // dtpDallaData
            // 
            dtpDallaData.Location = new System.Drawing.Point(160, 100);
            dtpDallaData.Name = "dtpDallaData";
            dtpDallaData.Size = new System.Drawing.Size(120, 23);
            // 
            // lblAllaData
            // 
            lblAllaData.AutoSize = true;
            lblAllaData.Location = new System.Drawing.Point(12, 134);
            lblAllaData.Name = "lblAllaData";
            lblAllaData.Text = "Alla data";
            // 
            // dtpAllaData
            // 
            dtpAllaData.Location = new System.Drawing.Point(160, 130);
            dtpAllaData.Name = "dtpAllaData";
            dtpAllaData.Size = new System.Drawing.Size(120, 23);
            // 
            // lblTipoFileF24
            // 
            lblTipoFileF24.AutoSize = true;
            lblTipoFileF24.Location = new System.Drawing.Point(12, 164);
            lblTipoFileF24.Name = "lblTipoFileF24";
            lblTipoFileF24.Text = "Tipo file F24";
            // 
            // cmbTipoFileF24
            // 
            cmbTipoFileF24.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbTipoFileF24.Location = new System.Drawing.Point(160, 160);
            cmbTipoFileF24.Name = "cmbTipoFileF24";
            cmbTipoFileF24.Size = new System.Drawing.Size(150, 23);
            cmbTipoFileF24.Items.AddRange(new object[] { "Versamenti", "Compensazioni", "Tutti" });
            // 
            // lblCartella
            // 
            lblCartella.AutoSize = true;
            lblCartella.Location = new System.Drawing.Point(12, 194);
            lblCartella.Name = "lblCartella";
            lblCartella.Text = "Cartella";
            // 
            // txtCartella
            // 
            txtCartella.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtCartella.Location = new System.Drawing.Point(160, 190);
            txtCartella.Name = "txtCartella";
            txtCartella.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella
            // 
            cmdCartella.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella.Location = new System.Drawing.Point(646, 189);
            cmdCartella.Name = "cmdCartella";
            cmdCartella.Size = new System.Drawing.Size(32, 25);
            cmdCartella.Text = "...";
            cmdCartella.Click += cmdCartella_Click;
            // 
            // chkCartelleSeparate
            // 
            chkCartelleSeparate.AutoSize = true;
            chkCartelleSeparate.Location = new System.Drawing.Point(160, 220);
            chkCartelleSeparate.Name = "chkCartelleSeparate";
            chkCartelleSeparate.Text = "Crea una cartella per ogni soggetto";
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
            // UcParametriLancioDatiF24
            // 
            Name = "UcParametriLancioDatiF24";
            Size = new System.Drawing.Size(700, 310);
            Controls.Add(lblSummary);
            Controls.Add(label2);
            Controls.Add(lblDallaData);
            Controls.Add(dtpDallaData);
            Controls.Add(lblAllaData);
            Controls.Add(dtpAllaData);
            Controls.Add(lblTipoFileF24);
            Controls.Add(cmbTipoFileF24);
            Controls.Add(lblCartella);
            Controls.Add(txtCartella);
            Controls.Add(cmdCartella);
            Controls.Add(chkCartelleSeparate);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            radPanel1.ResumeLayout(false);
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
