using SolteDex.Classi;
using TestScrapingLauncher.Classi;

namespace TestScrapingLauncher.Forms;

/// <summary>
/// Finestra di avvio: mentre è visibile prepara la finestra principale (Launcher, browser, configurazione, servizi, licenze), poi si chiude
/// e CustomApplicationContext mostra la finestra principale
/// </summary>
public class FrmSplashScreen : Form
{
    private readonly FrmIniziale _frmIniziale;
    private readonly Label lblStato;

    public FrmSplashScreen(FrmIniziale pFrmIniziale)
    {
        _frmIniziale = pFrmIniziale;

        this.FormBorderStyle = FormBorderStyle.None;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.ClientSize = new Size(460, 160);
        this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
        this.Text = AppCaronte.Session.tema.titolo;

        Label lblTitolo = new Label { Dock = DockStyle.Fill, Text = AppCaronte.Session.tema.titolo, ForeColor = Color.White,
            Font = new Font(this.Font.FontFamily, 20F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter };
        lblStato = new Label { Dock = DockStyle.Bottom, Height = 40, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter,
            Text = "Versione " + AppCaronte.Versione };
        this.Controls.Add(lblTitolo);
        this.Controls.Add(lblStato);

        // The work starts on Shown so the splash is painted before the long steps begin.
        this.Shown += FrmSplashScreen_Shown;
    }

    private void MostraStato(string pTesto)
    {
        lblStato.Text = pTesto;
        // Refresh repaints the label at once, because a following step may keep the UI thread busy
        // before it reaches an await.
        lblStato.Refresh();
    }

    /// <summary>
    /// This is async void, so exceptions from the steps are not returned to anyone. The finally
    /// block still clears the flag and closes the splash.
    /// </summary>
    private async void FrmSplashScreen_Shown(object sender, EventArgs e)
    {
        // The flag is true while the splash initializes FrmIniziale. It is always cleared in the
        // finally block, even if a step throws.
        _frmIniziale.SplashInFaseInizializzazione = true;
        try
        {
            if (AppCaronte.Session.EseguitoDaLauncher)
            {
                MostraStato("Connessione al Launcher...");
                var esitoLauncher = await AppCaronte.Session.GestoreComunicazioni.StartClientNamedPipes();
                // A failed Launcher connection is only shown to the user; startup continues with
                // the next steps.
                if (!esitoLauncher.IsOk)
                    CUtility.CaronteMessageBox(esitoLauncher.descrizione, "Launcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // This runs before InizializzaWebBrowser, which starts the browser.
            CInstallazioneWebView2.VerificaEInstallaWebView2();

            MostraStato("Avvio del browser...");
            await _frmIniziale.InizializzaWebBrowser();

            MostraStato("Caricamento della configurazione...");
            await _frmIniziale.CaricaConfigurazione(false);

            MostraStato("Caricamento dei servizi...");
            await AppCaronte.Session.GestoreComunicazioni.GetAnagraficaServizi();

            MostraStato("Verifica delle licenze...");
            // The license result is kept on FrmIniziale because this method does not use it.
            _frmIniziale.esitoCaricaDatiLicenza = await _frmIniziale.CaricaDatiLicenza();

            MostraStato("Verifica della scadenza delle password...");
            await _frmIniziale.VerificaScadenzaPassword();
            // i controlli di FrmIniziale.Inizializzazioni (profili, pulsanti del marchio) li fa FrmIniziale_Shown, a finestra mostrata
        }
        finally
        {
            _frmIniziale.SplashInFaseInizializzazione = false;
            // Closing the splash is what lets CustomApplicationContext move on to the main window,
            // so it must run even after a failure.
            this.Close();
        }
    }
}
