namespace TestScrapingLauncher
{
    partial class UcParametriLancioBPIOL
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto l'operazione, in mezzo periodo, cartella e file da scaricare, in basso Annulla e OK.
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
            lblCartella = new System.Windows.Forms.Label();
            txtCartella = new System.Windows.Forms.TextBox();
            cmdCartella = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            chkFileRH = new Telerik.WinControls.UI.RadCheckBox();
            chkFile896 = new Telerik.WinControls.UI.RadCheckBox();
            chkElencoMovPdf = new Telerik.WinControls.UI.RadCheckBox();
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
            lblTitoloOperazione.Text = "Download dati BPIOL";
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
            lblSummary.Text = "Indicare il periodo, la cartella e i file da scaricare.";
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
            // lblCartella
            // 
            lblCartella.AutoSize = true;
            lblCartella.Location = new System.Drawing.Point(12, 164);
            lblCartella.Name = "lblCartella";
            lblCartella.Text = "Cartella";
            // 
            // txtCartella
            // 
            txtCartella.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtCartella.Location = new System.Drawing.Point(160, 160);
            txtCartella.Name = "txtCartella";
            txtCartella.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella
            // 
            cmdCartella.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella.Location = new System.Drawing.Point(646, 159);
            cmdCartella.Name = "cmdCartella";
            cmdCartella.Size = new System.Drawing.Size(32, 25);
            cmdCartella.Text = "...";
            cmdCartella.Click += cmdCartella_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 194);
            label1.Name = "label1";
            label1.Text = "File da scaricare";
            // 
            // chkFileRH
            // 
            chkFileRH.AutoSize = true;
            chkFileRH.Location = new System.Drawing.Point(160, 194);
            chkFileRH.Name = "chkFileRH";
            chkFileRH.Text = "File RH";
            // 
            // chkFile896
            // 
            chkFile896.AutoSize = true;
            chkFile896.Location = new System.Drawing.Point(160, 218);
            chkFile896.Name = "chkFile896";
            chkFile896.Text = "File 896";
            // 
            // chkElencoMovPdf
            // 
            chkElencoMovPdf.AutoSize = true;
            chkElencoMovPdf.Location = new System.Drawing.Point(160, 242);
            chkElencoMovPdf.Name = "chkElencoMovPdf";
            chkElencoMovPdf.Text = "Elenco movimenti in pdf";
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
            // UcParametriLancioBPIOL
            // 
            Name = "UcParametriLancioBPIOL";
            Size = new System.Drawing.Size(700, 330);
            Controls.Add(lblSummary);
            Controls.Add(label2);
            Controls.Add(lblDallaData);
            Controls.Add(dtpDallaData);
            Controls.Add(lblAllaData);
            Controls.Add(dtpAllaData);
            Controls.Add(lblCartella);
            Controls.Add(txtCartella);
            Controls.Add(cmdCartella);
            Controls.Add(label1);
            Controls.Add(chkFileRH);
            Controls.Add(chkFile896);
            Controls.Add(chkElencoMovPdf);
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
