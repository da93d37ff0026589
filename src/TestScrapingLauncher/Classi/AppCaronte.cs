/*
 * Keeps the running program's state in static properties that any class can read or replace: the
 * loaded configuration, the brand and its theme, the communications settings, the Launcher pipe
 * options and the service catalogue. The image helpers take pictures from the theme, and the
 * service lookup turns a code into its description through AnagraficaServizi.
 */
using SolteDex.Classi;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher.Classi;

/// <summary>
/// Il programma in esecuzione: la sua versione e la sessione (configurazione, tema, comunicazioni, avvio da Launcher)
/// </summary>
public static class AppCaronte
{
    public static string Versione => typeof(AppCaronte).Assembly.GetName().Version.ToString();

    public static class Session
    {
        /// <summary>
        /// Has no initial value, so it stays null until a configuration is assigned; the migration
        /// code checks for that.
        /// </summary>
        public static CConfigurazione settings { get; set; }

        public static EnumBrandSoftware Brand { get; set; } = EnumBrandSoftware.DalriNixLab;

        public static CTema tema { get; set; } = new CTema();

        public static CComunicazioni GestoreComunicazioni { get; set; } = new CComunicazioni();

        public static bool attivaGestioneLicenze { get; set; } = true;

        // Canale NamedPipe del Launcher (opzione -N)
        public static string NPName { get; set; }

        // Id del client NamedPipe dato dal Launcher (opzione -I)
        public static string NPClientID { get; set; }

        /// <summary>
        /// True as soon as the -N channel name is set; NPClientID plays no part in it.
        /// </summary>
        public static bool EseguitoDaLauncher => !string.IsNullOrEmpty(NPName);

        public static bool EseguitoInDebugVisualStudio => CIstanzaScraping.EsecuzioneDaVisualStudio;

        public static List<CServizio> AnagraficaServizi { get; set; } = new List<CServizio>();

        public static List<CPostalizzazioneConfig> ListaUrlPostalizzazione { get; set; } = new List<CPostalizzazioneConfig>
        {
            new CPostalizzazioneConfig { Descrizione = "Servizio di postalizzazione", Url = "https://postalizzazione.example/" }
        };

        /// <summary>
        /// When the theme is null or its image file is missing, the button keeps whatever image it
        /// already had.
        /// </summary>
        public static void CaricaIcona(RadButton pBottone, string pNomeImmagine)
        {
            Image immagine = tema?.GetImmagine(pNomeImmagine);
            if (immagine != null)
            {
                pBottone.Image = immagine;
            }
        }

        public static void CaricaPictureBox(RadPictureBox pPictureBox, string pNomeImmagine)
        {
            Image immagine = tema?.GetImmagine(pNomeImmagine);
            if (immagine != null)
            {
                pPictureBox.Image = immagine;
            }
        }

        /// <summary>
        /// Matches the code exactly and falls back to the code itself: a code absent from the
        /// catalogue, or a null catalogue, comes back unchanged.
        /// </summary>
        public static string getDescrizioneServizio(string pCodiceServizio)
        {
            return AnagraficaServizi?.FirstOrDefault(s => s.codice == pCodiceServizio)?.descr ?? pCodiceServizio;
        }
    }
}
