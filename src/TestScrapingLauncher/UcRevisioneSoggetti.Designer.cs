using Telerik.WinControls.UI;

namespace TestScrapingLauncher;

partial class UcRevisioneSoggetti
{
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        contextMenuStrip = new ContextMenuStrip(components);
        dimensioniColonneToolStripMenuItem = new ToolStripMenuItem();
        downloadDurcToolStripMenuItem = new ToolStripMenuItem();
        tlpPrincipale = new TableLayoutPanel();
        tlpAlto = new TableLayoutPanel();
        picIconaOperazione = new RadPictureBox();
        tlpTitoli = new TableLayoutPanel();
        lblTitolo = new RadLabel();
        lblSottotitolo = new RadLabel();
        radPanel2 = new RadPanel();
        grdCondomini = new RadGridView();
        tlpSotto = new TableLayoutPanel();
        cmdAnnulla = new RadButton();
        cmdProsegui = new RadButton();
        SuspendLayout();
        // contextMenuStrip
        contextMenuStrip.Name = "contextMenuStrip";
        contextMenuStrip.Size = new Size(190, 48);
        contextMenuStrip.Items.Add(dimensioniColonneToolStripMenuItem);
        contextMenuStrip.Items.Add(downloadDurcToolStripMenuItem);
        // dimensioniColonneToolStripMenuItem
        dimensioniColonneToolStripMenuItem.Text = "Dimensioni colonne...";
        // downloadDurcToolStripMenuItem
        downloadDurcToolStripMenuItem.Text = "Download Durc...";
        // tlpPrincipale
        tlpPrincipale.ColumnCount = 1;
        tlpPrincipale.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpPrincipale.Dock = DockStyle.Fill;
        tlpPrincipale.Name = "tlpPrincipale";
        tlpPrincipale.RowCount = 3;
        tlpPrincipale.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        tlpPrincipale.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tlpPrincipale.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        tlpPrincipale.Controls.Add(tlpAlto, 0, 0);
        tlpPrincipale.Controls.Add(radPanel2, 0, 1);
        tlpPrincipale.Controls.Add(tlpSotto, 0, 2);
        // tlpAlto
        tlpAlto.AutoSize = true;
        tlpAlto.ColumnCount = 2;
        tlpAlto.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 64F));
        tlpAlto.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpAlto.Dock = DockStyle.Fill;
        tlpAlto.Name = "tlpAlto";
        tlpAlto.RowCount = 1;
        tlpAlto.Controls.Add(picIconaOperazione, 0, 0);
        tlpAlto.Controls.Add(tlpTitoli, 1, 0);
        // picIconaOperazione
        picIconaOperazione.Name = "picIconaOperazione";
        picIconaOperazione.Size = new Size(48, 48);
        // tlpTitoli
        tlpTitoli.AutoSize = true;
        tlpTitoli.ColumnCount = 1;
        tlpTitoli.Dock = DockStyle.Fill;
        tlpTitoli.Name = "tlpTitoli";
        tlpTitoli.RowCount = 2;
        tlpTitoli.Controls.Add(lblTitolo, 0, 0);
        tlpTitoli.Controls.Add(lblSottotitolo, 0, 1);
        // lblTitolo
        lblTitolo.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
        lblTitolo.Name = "lblTitolo";
        // lblSottotitolo
        lblSottotitolo.Name = "lblSottotitolo";
        // radPanel2
        radPanel2.Dock = DockStyle.Fill;
        radPanel2.Name = "radPanel2";
        radPanel2.Controls.Add(grdCondomini);
        // grdCondomini
        grdCondomini.Dock = DockStyle.Fill;
        grdCondomini.Name = "grdCondomini";
        // tlpSotto
        tlpSotto.AutoSize = true;
        tlpSotto.ColumnCount = 2;
        tlpSotto.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tlpSotto.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tlpSotto.Dock = DockStyle.Fill;
        tlpSotto.Name = "tlpSotto";
        tlpSotto.RowCount = 1;
        tlpSotto.Controls.Add(cmdAnnulla, 0, 0);
        tlpSotto.Controls.Add(cmdProsegui, 1, 0);
        // cmdAnnulla
        cmdAnnulla.Anchor = AnchorStyles.Left;
        cmdAnnulla.Name = "cmdAnnulla";
        cmdAnnulla.Size = new Size(130, 32);
        cmdAnnulla.Text = "Annulla";
        // cmdProsegui
        cmdProsegui.Anchor = AnchorStyles.Right;
        cmdProsegui.Name = "cmdProsegui";
        cmdProsegui.Size = new Size(130, 32);
        cmdProsegui.Text = "Prosegui";
        // UcRevisioneSoggetti
        Size = new Size(1000, 600);
        Controls.Add(tlpPrincipale);
        Name = "UcRevisioneSoggetti";
        ResumeLayout(false);
        PerformLayout();
    }
}
