using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher;

public class CustomApplicationContext : ApplicationContext
{
    private FrmIniziale _frmIniziale;

    public CustomApplicationContext(FrmIniziale mainForm, FrmSplashScreen splashForm) : base(splashForm)
    {
        this.MainForm = splashForm;
        _frmIniziale = mainForm;
    }

    protected override void OnMainFormClosed(object sender, EventArgs e)
    {
        // Closing the splash swaps in the initial form as main form, so the message loop keeps
        // running. Only closing that form ends the application. Any other sender is ignored.
        if (sender is FrmSplashScreen splashScreen)
        {
            // Mostra la form iniziale quando la splash screen viene chiusa
            this.MainForm = _frmIniziale;
            MainForm.Show();
        }
        else if (sender is FrmIniziale)
        {
            // Termina l'applicazione quando la form iniziale viene chiusa
            base.OnMainFormClosed(sender, e);
        }
    }

}
