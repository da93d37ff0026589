namespace TestScrapingLauncher
{
    partial class UcOpzioni
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto il titolo, in mezzo le opzioni, le impostazioni Durc e quelle di debug, in basso Annulla e OK.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            lblTitolo = new Telerik.WinControls.UI.RadLabel();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            chkSvuotaCache = new Telerik.WinControls.UI.RadCheckBox();
            cmdSvuotaCacheOra = new Telerik.WinControls.UI.RadButton();
            chkAttendiDOM = new Telerik.WinControls.UI.RadCheckBox();
            radLabel1 = new Telerik.WinControls.UI.RadLabel();
            nudTimeout = new Telerik.WinControls.UI.RadSpinEditor();
            chkLogDettagliato = new System.Windows.Forms.CheckBox();
            chkDebugConsole = new System.Windows.Forms.CheckBox();
            chkMostraBrowser = new System.Windows.Forms.CheckBox();
            chkAttivaArchiviazioneFatture = new Telerik.WinControls.UI.RadCheckBox();
            chkNonRicevereSoggettiCrm = new Telerik.WinControls.UI.RadCheckBox();
            cmdCheckUpdates = new Telerik.WinControls.UI.RadButton();
            radLabel2 = new Telerik.WinControls.UI.RadLabel();
            label1 = new System.Windows.Forms.Label();
            cmbDurcApiUrl = new System.Windows.Forms.ComboBox();
            label3 = new System.Windows.Forms.Label();
            txtPecRichiestaDurc = new Telerik.WinControls.UI.RadTextBox();
            label5 = new System.Windows.Forms.Label();
            txtSubjectRichiestaDurc = new Telerik.WinControls.UI.RadTextBox();
            radPanel3 = new Telerik.WinControls.UI.RadPanel();
            chkDemo = new System.Windows.Forms.CheckBox();
            label4 = new System.Windows.Forms.Label();
            cmbWebService = new System.Windows.Forms.ComboBox();
            pnlDebug = new Telerik.WinControls.UI.RadPanel();
            label2 = new System.Windows.Forms.Label();
            cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            cmdOK = new Telerik.WinControls.UI.RadButton();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            radPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudTimeout).BeginInit();
            radPanel3.SuspendLayout();
            pnlDebug.SuspendLayout();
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
            lblTitoloOperazione.Text = "Opzioni";
            // 
            // lblTitolo
            // 
            lblTitolo.Location = new System.Drawing.Point(60, 34);
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Text = "Impostazioni del programma";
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
            // chkSvuotaCache
            // 
            chkSvuotaCache.AutoSize = true;
            chkSvuotaCache.Location = new System.Drawing.Point(12, 72);
            chkSvuotaCache.Name = "chkSvuotaCache";
            chkSvuotaCache.Text = "Svuota la cache del browser all'avvio";
            // 
            // cmdSvuotaCacheOra
            // 
            cmdSvuotaCacheOra.Location = new System.Drawing.Point(400, 68);
            cmdSvuotaCacheOra.Name = "cmdSvuotaCacheOra";
            cmdSvuotaCacheOra.Size = new System.Drawing.Size(140, 28);
            cmdSvuotaCacheOra.Text = "Svuota cache ora";
            cmdSvuotaCacheOra.Click += cmdSvuotaCacheOra_Click;
            // 
            // chkAttendiDOM
            // 
            chkAttendiDOM.AutoSize = true;
            chkAttendiDOM.Location = new System.Drawing.Point(12, 100);
            chkAttendiDOM.Name = "chkAttendiDOM";
            chkAttendiDOM.Text = "Attendi il caricamento del DOM invece del completamento della pagina";
            // 
            // radLabel1
            // 
            radLabel1.Location = new System.Drawing.Point(12, 130);
            radLabel1.Name = "radLabel1";
            radLabel1.Text = "Timeout (secondi)";
            // 
            // nudTimeout
            // 
            nudTimeout.Location = new System.Drawing.Point(160, 126);
            nudTimeout.Name = "nudTimeout";
            nudTimeout.Size = new System.Drawing.Size(80, 23);
            // 
            // chkLogDettagliato
            // 
            chkLogDettagliato.AutoSize = true;
            chkLogDettagliato.Location = new System.Drawing.Point(12, 158);
            chkLogDettagliato.Name = "chkLogDettagliato";
            chkLogDettagliato.Text = "Log dettagliato";
            // 
            // chkDebugConsole
            // 
            chkDebugConsole.AutoSize = true;
            chkDebugConsole.Location = new System.Drawing.Point(12, 182);
            chkDebugConsole.Name = "chkDebugConsole";
            chkDebugConsole.Text = "Console di debug";
            // 
            // chkMostraBrowser
            // 
            chkMostraBrowser.AutoSize = true;
            chkMostraBrowser.Location = new System.Drawing.Point(12, 206);
            chkMostraBrowser.Name = "chkMostraBrowser";
            chkMostraBrowser.Text = "Mostra il browser";
            // 
            // chkAttivaArchiviazioneFatture
            // 
            chkAttivaArchiviazioneFatture.AutoSize = true;
            chkAttivaArchiviazioneFatture.Location = new System.Drawing.Point(12, 230);
            chkAttivaArchiviazioneFatture.Name = "chkAttivaArchiviazioneFatture";
            chkAttivaArchiviazioneFatture.Text = "Attiva l'archiviazione delle fatture";
            // 
            // chkNonRicevereSoggettiCrm
            // 
            chkNonRicevereSoggettiCrm.AutoSize = true;
            chkNonRicevereSoggettiCrm.Location = new System.Drawing.Point(12, 254);
            chkNonRicevereSoggettiCrm.Name = "chkNonRicevereSoggettiCrm";
            chkNonRicevereSoggettiCrm.Text = "Non ricevere i soggetti fiscali dal crm";
            // 
            // cmdCheckUpdates
            // 
            cmdCheckUpdates.Location = new System.Drawing.Point(12, 282);
            cmdCheckUpdates.Name = "cmdCheckUpdates";
            cmdCheckUpdates.Size = new System.Drawing.Size(180, 28);
            cmdCheckUpdates.Text = "Verifica aggiornamenti";
            cmdCheckUpdates.Click += cmdCheckUpdates_Click;
            // 
            // radLabel2
            // 
            radLabel2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            radLabel2.Location = new System.Drawing.Point(0, 0);
            radLabel2.Name = "radLabel2";
            radLabel2.Text = "Richieste Durc";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(0, 26);
            label1.Name = "label1";
            label1.Text = "Url API Durc";
            // 
            // cmbDurcApiUrl
            // 
            cmbDurcApiUrl.Location = new System.Drawing.Point(150, 22);
            cmbDurcApiUrl.Name = "cmbDurcApiUrl";
            cmbDurcApiUrl.Size = new System.Drawing.Size(400, 23);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(0, 56);
            label3.Name = "label3";
            label3.Text = "Pec richieste Durc";
            // 
            // txtPecRichiestaDurc
            // 
            txtPecRichiestaDurc.Location = new System.Drawing.Point(150, 52);
            txtPecRichiestaDurc.Name = "txtPecRichiestaDurc";
            txtPecRichiestaDurc.Size = new System.Drawing.Size(400, 23);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(0, 86);
            label5.Name = "label5";
            label5.Text = "Oggetto richieste Durc";
            // 
            // txtSubjectRichiestaDurc
            // 
            txtSubjectRichiestaDurc.Location = new System.Drawing.Point(150, 82);
            txtSubjectRichiestaDurc.Name = "txtSubjectRichiestaDurc";
            txtSubjectRichiestaDurc.Size = new System.Drawing.Size(400, 23);
            // 
            // radPanel3
            // 
            radPanel3.Location = new System.Drawing.Point(12, 320);
            radPanel3.Name = "radPanel3";
            radPanel3.Size = new System.Drawing.Size(676, 110);
            radPanel3.Controls.Add(radLabel2);
            radPanel3.Controls.Add(label1);
            radPanel3.Controls.Add(cmbDurcApiUrl);
            radPanel3.Controls.Add(label3);
            radPanel3.Controls.Add(txtPecRichiestaDurc);
            radPanel3.Controls.Add(label5);
            radPanel3.Controls.Add(txtSubjectRichiestaDurc);
            // 
            // chkDemo
            // 
            chkDemo.AutoSize = true;
            chkDemo.Location = new System.Drawing.Point(0, 4);
            chkDemo.Name = "chkDemo";
            chkDemo.Text = "Modalità demo (senza gestione licenze)";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(0, 34);
            label4.Name = "label4";
            label4.Text = "Indirizzo web service";
            // 
            // cmbWebService
            // 
            cmbWebService.Location = new System.Drawing.Point(150, 30);
            cmbWebService.Name = "cmbWebService";
            cmbWebService.Size = new System.Drawing.Size(400, 23);
            // 
            // pnlDebug
            // 
            pnlDebug.Location = new System.Drawing.Point(12, 438);
            pnlDebug.Name = "pnlDebug";
            pnlDebug.Size = new System.Drawing.Size(676, 60);
            pnlDebug.Controls.Add(chkDemo);
            pnlDebug.Controls.Add(label4);
            pnlDebug.Controls.Add(cmbWebService);
            // 
            // label2
            // 
            label2.AutoSize = false;
            label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label2.Dock = System.Windows.Forms.DockStyle.Top;
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(700, 2);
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
            radPanel2.Controls.Add(label2);
            radPanel2.Controls.Add(cmdAnnulla);
            radPanel2.Controls.Add(cmdOK);
            // 
            // UcOpzioni
            // 
            Name = "UcOpzioni";
            Size = new System.Drawing.Size(700, 560);
            Controls.Add(chkSvuotaCache);
            Controls.Add(cmdSvuotaCacheOra);
            Controls.Add(chkAttendiDOM);
            Controls.Add(radLabel1);
            Controls.Add(nudTimeout);
            Controls.Add(chkLogDettagliato);
            Controls.Add(chkDebugConsole);
            Controls.Add(chkMostraBrowser);
            Controls.Add(chkAttivaArchiviazioneFatture);
            Controls.Add(chkNonRicevereSoggettiCrm);
            Controls.Add(cmdCheckUpdates);
            Controls.Add(radPanel3);
            Controls.Add(pnlDebug);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            radPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)nudTimeout).EndInit();
            radPanel3.ResumeLayout(false);
            pnlDebug.ResumeLayout(false);
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
