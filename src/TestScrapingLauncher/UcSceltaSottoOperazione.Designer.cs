using Telerik.WinControls.UI;

namespace TestScrapingLauncher
{
    partial class UcSceltaSottoOperazione
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            flowLayoutPanel = new FlowLayoutPanel();
            lblSummary = new Label();
            lblTitolo = new RadLabel();
            radPanel1 = new RadPanel();
            picIconaOperazione = new RadPictureBox();
            lblTitoloOperazione = new RadLabel();
            label2 = new Label();
            radPanel2 = new RadPanel();
            cmdAnnulla = new RadButton();
            cmdOK = new RadButton();
            SuspendLayout();
            // flowLayoutPanel
            flowLayoutPanel.AutoScroll = true;
            flowLayoutPanel.Dock = DockStyle.Fill;
            flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel.Name = "flowLayoutPanel";
            flowLayoutPanel.Padding = new Padding(30, 10, 0, 0);
            flowLayoutPanel.WrapContents = false;
            // lblSummary
            lblSummary.AutoSize = true;
            lblSummary.Dock = DockStyle.Top;
            lblSummary.Name = "lblSummary";
            lblSummary.Padding = new Padding(30, 4, 0, 4);
            lblSummary.Text = "Scegli l'operazione da eseguire:";
            // lblTitolo
            lblTitolo.Dock = DockStyle.Top;
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Padding = new Padding(8, 4, 0, 4);
            lblTitolo.Text = "Scelta dell'operazione";
            // radPanel1
            radPanel1.Dock = DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new Size(800, 64);
            radPanel1.Controls.Add(picIconaOperazione);
            radPanel1.Controls.Add(lblTitoloOperazione);
            // picIconaOperazione
            picIconaOperazione.Location = new Point(8, 8);
            picIconaOperazione.Name = "picIconaOperazione";
            picIconaOperazione.Size = new Size(48, 48);
            // lblTitoloOperazione
            lblTitoloOperazione.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblTitoloOperazione.Location = new Point(64, 18);
            lblTitoloOperazione.Name = "lblTitoloOperazione";
            // label2
            label2.BorderStyle = BorderStyle.Fixed3D;
            label2.Dock = DockStyle.Bottom;
            label2.Name = "label2";
            label2.Size = new Size(800, 2);
            // radPanel2
            radPanel2.Dock = DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Padding = new Padding(8);
            radPanel2.Size = new Size(800, 48);
            radPanel2.Controls.Add(cmdAnnulla);
            radPanel2.Controls.Add(cmdOK);
            // cmdAnnulla
            cmdAnnulla.Dock = DockStyle.Left;
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new Size(100, 32);
            cmdAnnulla.Text = "Annulla";
            // cmdOK
            cmdOK.Dock = DockStyle.Right;
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new Size(100, 32);
            cmdOK.Text = "OK";
            // UcSceltaSottoOperazione
            Size = new Size(800, 500);
            Controls.Add(flowLayoutPanel);
            Controls.Add(lblSummary);
            Controls.Add(lblTitolo);
            Controls.Add(radPanel1);
            Controls.Add(label2);
            Controls.Add(radPanel2);
            Name = "UcSceltaSottoOperazione";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
