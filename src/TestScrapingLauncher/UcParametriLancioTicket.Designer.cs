namespace TestScrapingLauncher
{
    partial class UcParametriLancioTicket
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto l'operazione, in mezzo oggetto, tipo pratica, soggetto, messaggio e allegati, in basso Annulla e OK.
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
            label1 = new System.Windows.Forms.Label();
            txtOggetto = new Telerik.WinControls.UI.RadTextBox();
            lblTipoPratica = new System.Windows.Forms.Label();
            cmbTipoPratica = new Telerik.WinControls.UI.RadDropDownList();
            lblSoggettoFiscale = new System.Windows.Forms.Label();
            txtSoggettoFiscale = new Telerik.WinControls.UI.RadTextBox();
            cmdCercaSoggetto = new Telerik.WinControls.UI.RadButton();
            lblMessaggio = new System.Windows.Forms.Label();
            txtMessaggio = new Telerik.WinControls.UI.RadRichTextEditor();
            lblCartella = new System.Windows.Forms.Label();
            txtAllegato1 = new System.Windows.Forms.TextBox();
            cmdCartella1 = new System.Windows.Forms.Button();
            txtAllegato2 = new System.Windows.Forms.TextBox();
            cmdCartella2 = new System.Windows.Forms.Button();
            txtAllegato3 = new System.Windows.Forms.TextBox();
            cmdCartella3 = new System.Windows.Forms.Button();
            txtAllegato4 = new System.Windows.Forms.TextBox();
            cmdCartella4 = new System.Windows.Forms.Button();
            txtAllegato5 = new System.Windows.Forms.TextBox();
            cmdCartella5 = new System.Windows.Forms.Button();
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
            lblTitoloOperazione.Text = "Invio richiesta";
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
            lblSummary.Text = "Indicare oggetto e messaggio della richiesta; si possono allegare fino a cinque file.";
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
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 104);
            label1.Name = "label1";
            label1.Text = "Oggetto";
            // 
            // txtOggetto
            // 
            txtOggetto.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtOggetto.Location = new System.Drawing.Point(160, 100);
            txtOggetto.Name = "txtOggetto";
            txtOggetto.Size = new System.Drawing.Size(520, 23);
            // 
            // lblTipoPratica
            // 
            lblTipoPratica.AutoSize = true;
            lblTipoPratica.Location = new System.Drawing.Point(12, 145);
            lblTipoPratica.Name = "lblTipoPratica";
            lblTipoPratica.Text = "Tipo pratica";
            // 
            // cmbTipoPratica
            // 
            cmbTipoPratica.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            cmbTipoPratica.Location = new System.Drawing.Point(160, 141);
            cmbTipoPratica.Name = "cmbTipoPratica";
            cmbTipoPratica.Size = new System.Drawing.Size(300, 23);
            // 
            // lblSoggettoFiscale
            // 
            lblSoggettoFiscale.AutoSize = true;
            lblSoggettoFiscale.Location = new System.Drawing.Point(12, 186);
            lblSoggettoFiscale.Name = "lblSoggettoFiscale";
            lblSoggettoFiscale.Text = "Soggetto fiscale";
            // 
            // txtSoggettoFiscale
            // 
            txtSoggettoFiscale.Location = new System.Drawing.Point(160, 182);
            txtSoggettoFiscale.Name = "txtSoggettoFiscale";
            txtSoggettoFiscale.Size = new System.Drawing.Size(300, 23);
            // 
            // cmdCercaSoggetto
            // 
            cmdCercaSoggetto.Location = new System.Drawing.Point(466, 180);
            cmdCercaSoggetto.Name = "cmdCercaSoggetto";
            cmdCercaSoggetto.Size = new System.Drawing.Size(95, 28);
            cmdCercaSoggetto.Text = "Cerca...";
            // 
            // lblMessaggio
            // 
            lblMessaggio.AutoSize = true;
            lblMessaggio.Location = new System.Drawing.Point(12, 227);
            lblMessaggio.Name = "lblMessaggio";
            lblMessaggio.Text = "Messaggio";
            // 
            // txtMessaggio
            // 
            txtMessaggio.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtMessaggio.Location = new System.Drawing.Point(160, 223);
            txtMessaggio.Name = "txtMessaggio";
            txtMessaggio.Size = new System.Drawing.Size(520, 150);
            // 
            // lblCartella
            // 
            lblCartella.AutoSize = true;
            lblCartella.Location = new System.Drawing.Point(12, 385);
            lblCartella.Name = "lblCartella";
            lblCartella.Text = "Allegati";
            // 
            // txtAllegato1
            // 
            txtAllegato1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtAllegato1.Location = new System.Drawing.Point(160, 385);
            txtAllegato1.Name = "txtAllegato1";
            txtAllegato1.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella1
            // 
            cmdCartella1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella1.Location = new System.Drawing.Point(646, 384);
            cmdCartella1.Name = "cmdCartella1";
            cmdCartella1.Size = new System.Drawing.Size(32, 25);
            cmdCartella1.Text = "...";
            // 
            // txtAllegato2
            // 
            txtAllegato2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtAllegato2.Location = new System.Drawing.Point(160, 414);
            txtAllegato2.Name = "txtAllegato2";
            txtAllegato2.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella2
            // 
            cmdCartella2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella2.Location = new System.Drawing.Point(646, 413);
            cmdCartella2.Name = "cmdCartella2";
            cmdCartella2.Size = new System.Drawing.Size(32, 25);
            cmdCartella2.Text = "...";
            // 
            // txtAllegato3
            // 
            txtAllegato3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtAllegato3.Location = new System.Drawing.Point(160, 443);
            txtAllegato3.Name = "txtAllegato3";
            txtAllegato3.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella3
            // 
            cmdCartella3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella3.Location = new System.Drawing.Point(646, 442);
            cmdCartella3.Name = "cmdCartella3";
            cmdCartella3.Size = new System.Drawing.Size(32, 25);
            cmdCartella3.Text = "...";
            // 
            // txtAllegato4
            // 
            txtAllegato4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtAllegato4.Location = new System.Drawing.Point(160, 472);
            txtAllegato4.Name = "txtAllegato4";
            txtAllegato4.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella4
            // 
            cmdCartella4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella4.Location = new System.Drawing.Point(646, 471);
            cmdCartella4.Name = "cmdCartella4";
            cmdCartella4.Size = new System.Drawing.Size(32, 25);
            cmdCartella4.Text = "...";
            // 
            // txtAllegato5
            // 
            txtAllegato5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtAllegato5.Location = new System.Drawing.Point(160, 501);
            txtAllegato5.Name = "txtAllegato5";
            txtAllegato5.Size = new System.Drawing.Size(480, 23);
            // 
            // cmdCartella5
            // 
            cmdCartella5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdCartella5.Location = new System.Drawing.Point(646, 500);
            cmdCartella5.Name = "cmdCartella5";
            cmdCartella5.Size = new System.Drawing.Size(32, 25);
            cmdCartella5.Text = "...";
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
            // UcParametriLancioTicket
            // 
            Name = "UcParametriLancioTicket";
            Size = new System.Drawing.Size(700, 580);
            AutoScroll = true; // con il pannello dei log aperto la zona centrale è più bassa: righe e pulsanti si raggiungono scorrendo
            Controls.Add(lblSummary);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(txtOggetto);
            Controls.Add(lblTipoPratica);
            Controls.Add(cmbTipoPratica);
            Controls.Add(lblSoggettoFiscale);
            Controls.Add(txtSoggettoFiscale);
            Controls.Add(cmdCercaSoggetto);
            Controls.Add(lblMessaggio);
            Controls.Add(txtMessaggio);
            Controls.Add(lblCartella);
            Controls.Add(txtAllegato1);
            Controls.Add(cmdCartella1);
            Controls.Add(txtAllegato2);
            Controls.Add(cmdCartella2);
            Controls.Add(txtAllegato3);
            Controls.Add(cmdCartella3);
            Controls.Add(txtAllegato4);
            Controls.Add(cmdCartella4);
            Controls.Add(txtAllegato5);
            Controls.Add(cmdCartella5);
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
