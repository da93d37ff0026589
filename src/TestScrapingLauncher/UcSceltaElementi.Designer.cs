namespace TestScrapingLauncher
{
    partial class UcSceltaElementi<T>
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto icona e titoli, in mezzo la ricerca e l'elenco, in basso i pulsanti.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
            dimensioniColonneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitolo = new Telerik.WinControls.UI.RadLabel();
            lblSottoTitolo = new Telerik.WinControls.UI.RadLabel();
            radLabel1 = new Telerik.WinControls.UI.RadLabel();
            txtRicerca = new Telerik.WinControls.UI.RadTextBox();
            chkMostraTutti = new Telerik.WinControls.UI.RadCheckBox();
            listViewElementi = new Telerik.WinControls.UI.RadListView();
            cmdSelTutti = new Telerik.WinControls.UI.RadButton();
            cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            cmdSalva = new Telerik.WinControls.UI.RadButton();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)listViewElementi).BeginInit();
            radPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { dimensioniColonneToolStripMenuItem });
            // 
            // dimensioniColonneToolStripMenuItem
            // 
            dimensioniColonneToolStripMenuItem.Name = "dimensioniColonneToolStripMenuItem";
            dimensioniColonneToolStripMenuItem.Text = "Dimensioni colonne...";
            // 
            // picIconaOperazione
            // 
            picIconaOperazione.Location = new System.Drawing.Point(12, 10);
            picIconaOperazione.Name = "picIconaOperazione";
            picIconaOperazione.Size = new System.Drawing.Size(32, 32);
            picIconaOperazione.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // lblTitolo
            // 
            lblTitolo.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            lblTitolo.Location = new System.Drawing.Point(52, 6);
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Text = "Scegli";
            // 
            // lblSottoTitolo
            // 
            lblSottoTitolo.Location = new System.Drawing.Point(52, 32);
            lblSottoTitolo.Name = "lblSottoTitolo";
            lblSottoTitolo.Text = "Seleziona elementi";
            // 
            // radLabel1
            // 
            radLabel1.Location = new System.Drawing.Point(12, 72);
            radLabel1.Name = "radLabel1";
            radLabel1.Text = "Cerca";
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
            // listViewElementi
            // 
            listViewElementi.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            listViewElementi.Location = new System.Drawing.Point(12, 100);
            listViewElementi.Name = "listViewElementi";
            listViewElementi.Size = new System.Drawing.Size(676, 340);
            // 
            // cmdSelTutti
            // 
            cmdSelTutti.Location = new System.Drawing.Point(12, 11);
            cmdSelTutti.Name = "cmdSelTutti";
            cmdSelTutti.Size = new System.Drawing.Size(110, 28);
            cmdSelTutti.Text = "Seleziona tutti";
            // 
            // cmdAnnulla
            // 
            cmdAnnulla.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdAnnulla.Location = new System.Drawing.Point(491, 11);
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new System.Drawing.Size(95, 28);
            cmdAnnulla.Text = "Annulla";
            // 
            // cmdSalva
            // 
            cmdSalva.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdSalva.Location = new System.Drawing.Point(593, 11);
            cmdSalva.Name = "cmdSalva";
            cmdSalva.Size = new System.Drawing.Size(95, 28);
            cmdSalva.Text = "Conferma";
            // 
            // radPanel2
            // 
            radPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Size = new System.Drawing.Size(700, 50);
            radPanel2.Controls.Add(cmdSelTutti);
            radPanel2.Controls.Add(cmdAnnulla);
            radPanel2.Controls.Add(cmdSalva);
            // 
            // UcSceltaElementi
            // 
            Name = "UcSceltaElementi";
            Size = new System.Drawing.Size(700, 500);
            Controls.Add(picIconaOperazione);
            Controls.Add(lblTitolo);
            Controls.Add(lblSottoTitolo);
            Controls.Add(radLabel1);
            Controls.Add(txtRicerca);
            Controls.Add(chkMostraTutti);
            Controls.Add(listViewElementi);
            Controls.Add(radPanel2);
            contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)listViewElementi).EndInit();
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
