namespace TestScrapingLauncher;

partial class UcAcquistaOperazioni
{
    private System.ComponentModel.IContainer components;
    private Telerik.WinControls.UI.RadLabel lblTitolo;
    private Telerik.WinControls.UI.RadPanel radPanel1;
    private Telerik.WinControls.UI.RadListView listViewOperazioni;
    private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
    private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
    private Telerik.WinControls.UI.RadPanel radPanel2;
    private Telerik.WinControls.UI.RadButton cmdSelTutti;
    private Telerik.WinControls.UI.RadButton cmdAnnulla;
    private Telerik.WinControls.UI.RadButton cmdProcedi;
    private Telerik.WinControls.UI.RadButton cmdAttivaServizi;
    private Telerik.WinControls.UI.RadLabel radLabel1;
    private Telerik.WinControls.UI.RadDropDownList cmbTipoProfilo;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        listViewOperazioni = new Telerik.WinControls.UI.RadListView();
        lblTitolo = new Telerik.WinControls.UI.RadLabel();
        radPanel1 = new Telerik.WinControls.UI.RadPanel();
        picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
        lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
        radLabel1 = new Telerik.WinControls.UI.RadLabel();
        cmbTipoProfilo = new Telerik.WinControls.UI.RadDropDownList();
        radPanel2 = new Telerik.WinControls.UI.RadPanel();
        cmdAttivaServizi = new Telerik.WinControls.UI.RadButton();
        cmdSelTutti = new Telerik.WinControls.UI.RadButton();
        cmdAnnulla = new Telerik.WinControls.UI.RadButton();
        cmdProcedi = new Telerik.WinControls.UI.RadButton();
        SuspendLayout();
        // listViewOperazioni
        listViewOperazioni.Dock = DockStyle.Fill;
        listViewOperazioni.Name = "listViewOperazioni";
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
        radPanel1.Controls.Add(radLabel1);
        radPanel1.Controls.Add(cmbTipoProfilo);
        // picIconaOperazione
        picIconaOperazione.Location = new Point(8, 8);
        picIconaOperazione.Name = "picIconaOperazione";
        picIconaOperazione.Size = new Size(48, 48);
        // lblTitoloOperazione
        lblTitoloOperazione.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
        lblTitoloOperazione.Location = new Point(64, 18);
        lblTitoloOperazione.Name = "lblTitoloOperazione";
        // radLabel1
        radLabel1.Location = new Point(520, 22);
        radLabel1.Name = "radLabel1";
        radLabel1.Text = "Tipologia profilo";
        // cmbTipoProfilo
        cmbTipoProfilo.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
        cmbTipoProfilo.Location = new Point(630, 18);
        cmbTipoProfilo.Name = "cmbTipoProfilo";
        cmbTipoProfilo.Size = new Size(250, 24);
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
        // UcAcquistaOperazioni
        Size = new Size(900, 500);
        Controls.Add(listViewOperazioni);
        Controls.Add(lblTitolo);
        Controls.Add(radPanel1);
        Controls.Add(radPanel2);
        Name = "UcAcquistaOperazioni";
        ResumeLayout(false);
        PerformLayout();
    }
}
