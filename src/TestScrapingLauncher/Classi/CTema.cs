using SolteDex.Classi;

namespace TestScrapingLauncher.Classi;

/// <summary>
/// Tema grafico del marchio con cui il programma è distribuito (AppCaronte.Session.tema): titolo, colori, loghi e indirizzi
/// </summary>
public class CTema
{
    /// <summary>
    /// This also names the image folder under Temi.
    /// </summary>
    public string nome { get; set; } = "Caronte";

    public string titolo { get; set; } = "Caronte";

    public Color ColoreScuro { get; set; } = Color.FromArgb(0, 84, 166);

    public Color ColoreChiaro2 { get; set; } = Color.FromArgb(204, 224, 245);

    public Color ColoreChiaro3 { get; set; } = Color.FromArgb(235, 243, 251);

    public string colore_testo_toolbar_alto { get; set; } = "#FFFFFF";

    public string testo_logo_basso_sinistra { get; set; } = "Caronte © DalriNixLab";

    public string testo_logo_basso_destra { get; set; } = "";

    public string url_notizie { get; set; } = "https://www.prodotto.example/blog/";

    public string url_autoupdater { get; set; } = "https://download.example/caronte/autoupdater.xml";

    public string url_registrazione { get; set; } = CGlobaliFatture.C_URLSITOCARONTE;

    public string url_download_gestionale { get; set; } = "https://download.example/geco/";

    public string nome_gestionale { get; set; } = "Geco";

    public string nome_eseguibile_gestionale { get; set; } = "Geco.exe";

    // Loghi e icone del tema: file <nome>.png nella cartella Temi\<nome tema> accanto al programma
    public string cartella_immagini => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temi", nome);

    public Image GetImmagine(string pNomeImmagine)
    {
        string percorso = Path.Combine(cartella_immagini, pNomeImmagine + ".png");
        // Returns null when the image is missing, so callers must handle null. Image.FromFile
        // keeps the file locked until the Image is disposed.
        return File.Exists(percorso) ? Image.FromFile(percorso) : null;
    }

    /// <summary>
    /// Applica il tema alla finestra (titolo con la versione) e ai colori delle schermate; il controllo indicato prende il colore chiaro
    /// </summary>
    public void ConfigurazioneGrafica(Form pForm, Control pControllo)
    {
        // The global UI colour is set before the title is updated. pControllo may be null.
        CIstanzaScraping.colorePrincipaleInterfacciaUI = ColoreChiaro3;
        CComuniStatiche.AggiornaTitoloVersioneCaronte(pForm);

        if (pControllo != null)
        {
            pControllo.BackColor = ColoreChiaro3;
        }
    }
}
