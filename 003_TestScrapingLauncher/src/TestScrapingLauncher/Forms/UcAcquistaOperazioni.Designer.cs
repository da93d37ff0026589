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
}
