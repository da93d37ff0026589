namespace TestScrapingLauncher.Controlli
{
    partial class UcGridSoggettiFiscali
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenuStrip = new ContextMenuStrip(components);
            dimensioniColonneToolStripMenuItem = new ToolStripMenuItem();
            listViewSoggetti = new Telerik.WinControls.UI.RadListView();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            lblTitolo = new Telerik.WinControls.UI.RadLabel();
            label1 = new System.Windows.Forms.Label();
            txtRicerca = new System.Windows.Forms.TextBox();
            chkMostraTutti = new Telerik.WinControls.UI.RadCheckBox();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            cmdAttivaServizi = new Telerik.WinControls.UI.RadButton();
            cmdIncollaDaExcel = new Telerik.WinControls.UI.RadButton();
            cmdElimina = new Telerik.WinControls.UI.RadButton();
            cmdNuovo = new Telerik.WinControls.UI.RadButton();
            cmdSelTutti = new Telerik.WinControls.UI.RadButton();
            SuspendLayout();
            // contextMenuStrip
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new Size(190, 26);
            contextMenuStrip.Items.Add(dimensioniColonneToolStripMenuItem);
            // dimensioniColonneToolStripMenuItem
            dimensioniColonneToolStripMenuItem.Text = "Dimensioni colonne...";
            dimensioniColonneToolStripMenuItem.Click += dimensioniColonneToolStripMenuItem_Click;
            // listViewSoggetti
            listViewSoggetti.ContextMenuStrip = contextMenuStrip;
            listViewSoggetti.Dock = DockStyle.Fill;
            listViewSoggetti.Name = "listViewSoggetti";
            // radPanel1
            radPanel1.Dock = DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new Size(800, 100);
            radPanel1.Paint += radPanel1_Paint;
            radPanel1.Controls.Add(picIconaOperazione);
            radPanel1.Controls.Add(lblTitoloOperazione);
            radPanel1.Controls.Add(lblTitolo);
            radPanel1.Controls.Add(label1);
            radPanel1.Controls.Add(txtRicerca);
            radPanel1.Controls.Add(chkMostraTutti);
            // picIconaOperazione
            picIconaOperazione.Location = new Point(8, 8);
            picIconaOperazione.Name = "picIconaOperazione";
            picIconaOperazione.Size = new Size(48, 48);
            // lblTitoloOperazione
            lblTitoloOperazione.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblTitoloOperazione.Location = new Point(64, 8);
            lblTitoloOperazione.Name = "lblTitoloOperazione";
            // lblTitolo
            lblTitolo.Location = new Point(64, 38);
            lblTitolo.Name = "lblTitolo";
            // label1
            label1.AutoSize = true;
            label1.Location = new Point(8, 72);
            label1.Name = "label1";
            label1.Text = "Cerca";
            // txtRicerca
            txtRicerca.Location = new Point(64, 68);
            txtRicerca.Name = "txtRicerca";
            txtRicerca.Size = new Size(250, 20);
            // chkMostraTutti
            chkMostraTutti.AutoSize = true;
            chkMostraTutti.Location = new Point(330, 70);
            chkMostraTutti.Name = "chkMostraTutti";
            chkMostraTutti.Text = "Mostra anche i soggetti senza licenza";
            // radPanel2
            radPanel2.Dock = DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Padding = new Padding(8);
            radPanel2.Size = new Size(800, 48);
            radPanel2.Controls.Add(cmdAttivaServizi);
            radPanel2.Controls.Add(cmdIncollaDaExcel);
            radPanel2.Controls.Add(cmdElimina);
            radPanel2.Controls.Add(cmdNuovo);
            radPanel2.Controls.Add(cmdSelTutti);
            // cmdAttivaServizi
            cmdAttivaServizi.Dock = DockStyle.Left;
            cmdAttivaServizi.Name = "cmdAttivaServizi";
            cmdAttivaServizi.Size = new Size(130, 32);
            cmdAttivaServizi.Text = "Attiva servizi...";
            // cmdIncollaDaExcel
            cmdIncollaDaExcel.Dock = DockStyle.Left;
            cmdIncollaDaExcel.Name = "cmdIncollaDaExcel";
            cmdIncollaDaExcel.Size = new Size(130, 32);
            cmdIncollaDaExcel.Text = "Incolla da Excel...";
            cmdIncollaDaExcel.Click += cmdIncollaDaExcel_Click;
            // cmdElimina
            cmdElimina.Dock = DockStyle.Left;
            cmdElimina.Name = "cmdElimina";
            cmdElimina.Size = new Size(130, 32);
            cmdElimina.Text = "Elimina";
            cmdElimina.Click += cmdElimina_Click;
            // cmdNuovo
            cmdNuovo.Dock = DockStyle.Left;
            cmdNuovo.Name = "cmdNuovo";
            cmdNuovo.Size = new Size(130, 32);
            cmdNuovo.Text = "Nuovo...";
            cmdNuovo.Click += cmdNuovo_Click;
            // cmdSelTutti
            cmdSelTutti.Dock = DockStyle.Left;
            cmdSelTutti.Name = "cmdSelTutti";
            cmdSelTutti.Size = new Size(130, 32);
            cmdSelTutti.Text = "Seleziona tutti";
            // UcGridSoggettiFiscali
            Size = new Size(800, 500);
            Controls.Add(listViewSoggetti);
            Controls.Add(radPanel1);
            Controls.Add(radPanel2);
            Name = "UcGridSoggettiFiscali";
            ResumeLayout(false);
            PerformLayout();
        }

        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem dimensioniColonneToolStripMenuItem;
    }
}
