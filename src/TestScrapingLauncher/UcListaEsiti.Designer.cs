namespace TestScrapingLauncher
{
    partial class UcListaEsiti
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// In alto l'icona con il titolo e la descrizione dell'esito, in mezzo la griglia degli esiti, in basso i pulsanti.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
            dimensioniColonneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            downloadDurcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            tlpPrincipale = new System.Windows.Forms.TableLayoutPanel();
            tlpAlto = new System.Windows.Forms.TableLayoutPanel();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitolo = new Telerik.WinControls.UI.RadLabel();
            lblDescrizioneEsito = new Telerik.WinControls.UI.RadLabel();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            grdEsiti = new Telerik.WinControls.UI.RadGridView();
            tlpSotto = new System.Windows.Forms.TableLayoutPanel();
            cmdEsporta = new Telerik.WinControls.UI.RadButton();
            cmdSalva = new Telerik.WinControls.UI.RadButton();
            contextMenuStrip.SuspendLayout();
            tlpPrincipale.SuspendLayout();
            tlpAlto.SuspendLayout();
            radPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)grdEsiti).BeginInit();
            tlpSotto.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { dimensioniColonneToolStripMenuItem, downloadDurcToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            // 
            // dimensioniColonneToolStripMenuItem
            // 
            dimensioniColonneToolStripMenuItem.Name = "dimensioniColonneToolStripMenuItem";
            dimensioniColonneToolStripMenuItem.Text = "Dimensioni colonne...";
            // 
            // downloadDurcToolStripMenuItem
            // 
            downloadDurcToolStripMenuItem.Name = "downloadDurcToolStripMenuItem";
            downloadDurcToolStripMenuItem.Text = "Download Durc...";
            // 
            // picIconaOperazione
            // 
            picIconaOperazione.Name = "picIconaOperazione";
            picIconaOperazione.Size = new System.Drawing.Size(64, 64);
            picIconaOperazione.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblTitolo
            // 
            lblTitolo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            lblTitolo.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Text = "Mostra risultato";
            // 
            // tlpAlto
            // 
            tlpAlto.AutoSize = true;
            tlpAlto.ColumnCount = 2;
            tlpAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpAlto.Controls.Add(picIconaOperazione, 0, 0);
            tlpAlto.Controls.Add(lblTitolo, 1, 0);
            tlpAlto.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpAlto.Name = "tlpAlto";
            tlpAlto.RowCount = 1;
            tlpAlto.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // lblDescrizioneEsito
            // 
            lblDescrizioneEsito.Name = "lblDescrizioneEsito";
            lblDescrizioneEsito.Text = "Descrizione esito";
            // 
            // grdEsiti
            // 
            grdEsiti.Dock = System.Windows.Forms.DockStyle.Fill;
            grdEsiti.Name = "grdEsiti";
            // 
            // radPanel2
            // 
            radPanel2.Controls.Add(grdEsiti);
            radPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            radPanel2.Name = "radPanel2";
            // 
            // cmdEsporta
            // 
            cmdEsporta.Name = "cmdEsporta";
            cmdEsporta.Size = new System.Drawing.Size(120, 28);
            cmdEsporta.Text = "Esporta in Excel...";
            // 
            // cmdSalva
            // 
            cmdSalva.Anchor = System.Windows.Forms.AnchorStyles.Right;
            cmdSalva.Name = "cmdSalva";
            cmdSalva.Size = new System.Drawing.Size(95, 28);
            cmdSalva.Text = "OK";
            cmdSalva.Click += cmdSalva_Click;
            // 
            // tlpSotto
            // 
            tlpSotto.AutoSize = true;
            tlpSotto.ColumnCount = 2;
            tlpSotto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tlpSotto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tlpSotto.Controls.Add(cmdEsporta, 0, 0);
            tlpSotto.Controls.Add(cmdSalva, 1, 0);
            tlpSotto.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpSotto.Name = "tlpSotto";
            tlpSotto.RowCount = 1;
            tlpSotto.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // tlpPrincipale
            // 
            tlpPrincipale.ColumnCount = 1;
            tlpPrincipale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpPrincipale.Controls.Add(tlpAlto, 0, 0);
            tlpPrincipale.Controls.Add(lblDescrizioneEsito, 0, 1);
            tlpPrincipale.Controls.Add(radPanel2, 0, 2);
            tlpPrincipale.Controls.Add(tlpSotto, 0, 3);
            tlpPrincipale.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpPrincipale.Name = "tlpPrincipale";
            tlpPrincipale.RowCount = 4;
            tlpPrincipale.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpPrincipale.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpPrincipale.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpPrincipale.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpPrincipale.Size = new System.Drawing.Size(900, 500);
            // 
            // UcListaEsiti
            // 
            Controls.Add(tlpPrincipale);
            Name = "UcListaEsiti";
            Size = new System.Drawing.Size(900, 500);
            contextMenuStrip.ResumeLayout(false);
            tlpAlto.ResumeLayout(false);
            tlpAlto.PerformLayout();
            radPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)grdEsiti).EndInit();
            tlpSotto.ResumeLayout(false);
            tlpPrincipale.ResumeLayout(false);
            tlpPrincipale.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
