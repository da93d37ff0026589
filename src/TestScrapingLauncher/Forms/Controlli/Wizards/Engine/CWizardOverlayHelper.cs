namespace TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

/// <summary>
/// Velo sopra una pagina del wizard mentre il motore lavora (validazione, lettura file, elaborazione): copre i controlli e mostra il messaggio di attesa
/// </summary>
public class CWizardOverlayHelper
{
    private Label _velo;

    public void ShowOverlay(UcWizardPageBase pPagina, string pMessaggio)
    {
        // Removes any previous veil first, so repeated calls never stack labels or leave the old
        // one undisposed.
        HideOverlay();
        _velo = new Label
        {
            Dock = DockStyle.Fill,
            BackColor = Color.FromArgb(160, Color.White),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font(pPagina.Font.FontFamily, 12f, FontStyle.Bold),
            Text = pMessaggio,
            Cursor = Cursors.WaitCursor
        };
        pPagina.Controls.Add(_velo);
        _velo.BringToFront();
        // Forces an immediate repaint, so the message is visible before the work starts.
        pPagina.Refresh();
    }

    public void HideOverlay()
    {
        _velo?.Parent?.Controls.Remove(_velo);
        _velo?.Dispose();
        _velo = null;
    }
}
