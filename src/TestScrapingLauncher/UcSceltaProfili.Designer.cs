using Telerik.WinControls.UI;

namespace TestScrapingLauncher
{
    partial class UcSceltaProfili
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lstProfili = new RadListView();
            lblTitolo = new RadLabel();
            radPanel1 = new RadPanel();
            picIconaOperazione = new RadPictureBox();
            lblTitoloOperazione = new RadLabel();
            radPanel2 = new RadPanel();
            cmdAttivaServizi = new RadButton();
            cmdSelTutti = new RadButton();
            cmdAnnulla = new RadButton();
            cmdProcedi = new RadButton();
            SuspendLayout();
            // lstProfili
            lstProfili.Dock = DockStyle.Fill;
            lstProfili.Name = "lstProfili";
            // lblTitolo
            lblTitolo.Dock = DockStyle.Top;
            lblTitolo.Name = "lblTitolo";
            lblTitolo.Padding = new Padding(8, 4, 0, 4);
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
            // radPanel2
            radPanel2.Dock = DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Padding = new Padding(8);
            radPanel2.Size = new Size(800, 48);
            radPanel2.Controls.Add(cmdAttivaServizi);
            radPanel2.Controls.Add(cmdSelTutti);
            radPanel2.Controls.Add(cmdAnnulla);
            radPanel2.Controls.Add(cmdProcedi);
            // cmdAttivaServizi
            cmdAttivaServizi.Dock = DockStyle.Left;
            cmdAttivaServizi.Name = "cmdAttivaServizi";
            cmdAttivaServizi.Size = new Size(130, 32);
            cmdAttivaServizi.Text = "Attiva servizi...";
            // cmdSelTutti
            cmdSelTutti.Dock = DockStyle.Left;
            cmdSelTutti.Name = "cmdSelTutti";
            cmdSelTutti.Size = new Size(130, 32);
            cmdSelTutti.Text = "Seleziona tutti";
            // cmdAnnulla
            cmdAnnulla.Dock = DockStyle.Left;
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new Size(130, 32);
            cmdAnnulla.Text = "Annulla";
            cmdAnnulla.Click += cmdAnnulla_Click;
            // cmdProcedi
            cmdProcedi.Dock = DockStyle.Right;
            cmdProcedi.Name = "cmdProcedi";
            cmdProcedi.Size = new Size(130, 32);
            cmdProcedi.Text = "Procedi";
            cmdProcedi.Click += cmdProcedi_Click;
            // UcSceltaProfili
            Size = new Size(800, 500);
            Controls.Add(lstProfili);
            Controls.Add(lblTitolo);
            Controls.Add(radPanel1);
            Controls.Add(radPanel2);
            Name = "UcSceltaProfili";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
