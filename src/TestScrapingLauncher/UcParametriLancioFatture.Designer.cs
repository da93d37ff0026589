namespace TestScrapingLauncher
{
    partial class UcParametriLancioFatture
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto l'operazione, in mezzo periodo, canale, cartella e opzioni, in basso Annulla e OK.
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
            label1 = new System.Windows.Forms.Label();
            cmbCanaleScarico = new Telerik.WinControls.UI.RadDropDownList();
            lblCartella = new System.Windows.Forms.Label();
            txtCartella = new System.Windows.Forms.TextBox();
            cmdCartella = new System.Windows.Forms.Button();
            chkUsaCartellaProfilo = new System.Windows.Forms.CheckBox();
            chkUsaCartellaSoggettoFiscale = new System.Windows.Forms.CheckBox();
            chkSuddividiPerSDI = new System.Windows.Forms.CheckBox();
            chkSoloSDISconosciuti = new System.Windows.Forms.CheckBox();
            chkVerificaDurc = new System.Windows.Forms.CheckBox();
            chkSalvaPDF = new System.Windows.Forms.CheckBox();
            chkConvertiP7m = new System.Windows.Forms.CheckBox();
            chkFattureAttive = new System.Windows.Forms.CheckBox();
            chkNonScaricareSeGiaInStorage = new System.Windows.Forms.CheckBox();
            chkNonScaricareSeGiaInCartella = new System.Windows.Forms.CheckBox();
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
            lblTitoloOperazione.Text = "Download fatture";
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
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 164);
            label1.Name = "label1";
            label1.Text = "Canale di scarico";
            // 
            // cmbCanaleScarico
            // 
            cmbCanaleScarico.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            cmbCanaleScarico.Location = new System.Drawing.Point(160, 160);
            cmbCanaleScarico.Name = "cmbCanaleScarico";
            cmbCanaleScarico.Size = new System.Drawing.Size(250, 23);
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
            // chkUsaCartellaProfilo
            // 
            chkUsaCartellaProfilo.AutoSize = true;
            chkUsaCartellaProfilo.Location = new System.Drawing.Point(160, 220);
            chkUsaCartellaProfilo.Name = "chkUsaCartellaProfilo";
            chkUsaCartellaProfilo.Text = "Usa la cartella del profilo";
            // 
            // chkUsaCartellaSoggettoFiscale
            // 
            chkUsaCartellaSoggettoFiscale.AutoSize = true;
            chkUsaCartellaSoggettoFiscale.Location = new System.Drawing.Point(160, 244);
            chkUsaCartellaSoggettoFiscale.Name = "chkUsaCartellaSoggettoFiscale";
            chkUsaCartellaSoggettoFiscale.Text = "Crea una cartella per ogni soggetto fiscale";
            // 
            // chkSuddividiPerSDI
            // 
            chkSuddividiPerSDI.AutoSize = true;
            chkSuddividiPerSDI.Location = new System.Drawing.Point(160, 268);
            chkSuddividiPerSDI.Name = "chkSuddividiPerSDI";
            chkSuddividiPerSDI.Text = "Suddividi per codice SDI";
            // 
            // chkSoloSDISconosciuti
            // 
            chkSoloSDISconosciuti.AutoSize = true;
            chkSoloSDISconosciuti.Location = new System.Drawing.Point(160, 292);
            chkSoloSDISconosciuti.Name = "chkSoloSDISconosciuti";
            chkSoloSDISconosciuti.Text = "Solo codici SDI sconosciuti";
            // 
            // chkVerificaDurc
            // 
            chkVerificaDurc.AutoSize = true;
            chkVerificaDurc.Location = new System.Drawing.Point(160, 316);
            chkVerificaDurc.Name = "chkVerificaDurc";
            chkVerificaDurc.Text = "Verifica il Durc dei fornitori";
            // 
            // chkSalvaPDF
            // 
            chkSalvaPDF.AutoSize = true;
            chkSalvaPDF.Location = new System.Drawing.Point(160, 340);
            chkSalvaPDF.Name = "chkSalvaPDF";
            chkSalvaPDF.Text = "Salva anche il pdf";
            // 
            // chkConvertiP7m
            // 
            chkConvertiP7m.AutoSize = true;
            chkConvertiP7m.Location = new System.Drawing.Point(160, 364);
            chkConvertiP7m.Name = "chkConvertiP7m";
            chkConvertiP7m.Text = "Converti i file p7m in xml";
            // 
            // chkFattureAttive
            // 
            chkFattureAttive.AutoSize = true;
            chkFattureAttive.Location = new System.Drawing.Point(160, 388);
            chkFattureAttive.Name = "chkFattureAttive";
            chkFattureAttive.Text = "Scarica anche le fatture emesse";
            // 
            // chkNonScaricareSeGiaInStorage
            // 
            chkNonScaricareSeGiaInStorage.AutoSize = true;
            chkNonScaricareSeGiaInStorage.Location = new System.Drawing.Point(160, 412);
            chkNonScaricareSeGiaInStorage.Name = "chkNonScaricareSeGiaInStorage";
            chkNonScaricareSeGiaInStorage.Text = "Non scaricare le fatture già presenti nell'archivio";
            // 
            // chkNonScaricareSeGiaInCartella
            // 
            chkNonScaricareSeGiaInCartella.AutoSize = true;
            chkNonScaricareSeGiaInCartella.Location = new System.Drawing.Point(160, 436);
            chkNonScaricareSeGiaInCartella.Name = "chkNonScaricareSeGiaInCartella";
            chkNonScaricareSeGiaInCartella.Text = "Non scaricare le fatture già presenti nella cartella";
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
            // UcParametriLancioFatture
            // 
            Name = "UcParametriLancioFatture";
            Size = new System.Drawing.Size(700, 520);
            Controls.Add(lblSummary);
            Controls.Add(label2);
            Controls.Add(lblDallaData);
            Controls.Add(dtpDallaData);
            Controls.Add(lblAllaData);
            Controls.Add(dtpAllaData);
            Controls.Add(label1);
            Controls.Add(cmbCanaleScarico);
            Controls.Add(lblCartella);
            Controls.Add(txtCartella);
            Controls.Add(cmdCartella);
            Controls.Add(chkUsaCartellaProfilo);
            Controls.Add(chkUsaCartellaSoggettoFiscale);
            Controls.Add(chkSuddividiPerSDI);
            Controls.Add(chkSoloSDISconosciuti);
            Controls.Add(chkVerificaDurc);
            Controls.Add(chkSalvaPDF);
            Controls.Add(chkConvertiP7m);
            Controls.Add(chkFattureAttive);
            Controls.Add(chkNonScaricareSeGiaInStorage);
            Controls.Add(chkNonScaricareSeGiaInCartella);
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
