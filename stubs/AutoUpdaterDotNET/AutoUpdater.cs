// Stand-in per AutoUpdater.NET (namespace AutoUpdaterDotNET, pacchetto NuGet Autoupdater.NET.Official, non servito qui).
// Legge il feed XML degli aggiornamenti (<item><version/><url/></item>) all'indirizzo dato, lo confronta con la
// versione del programma e, se ne esiste una più recente e l'utente accetta, scarica e avvia il pacchetto e
// solleva ApplicationExitEvent. Come la libreria reale, non segnala gli errori di rete.
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public delegate void ApplicationExitEventHandler();

    public interface IPersistenceProvider
    {
    }

    public class JsonFilePersistenceProvider : IPersistenceProvider
    {
        public string FileName { get; }

        public JsonFilePersistenceProvider(string jsonPath)
        {
            FileName = jsonPath;
        }
    }

    public static class AutoUpdater
    {
        public static string AppTitle;
        public static IPersistenceProvider PersistenceProvider;
        public static bool Synchronous;
        public static bool ShowSkipButton = true;
        public static bool ShowRemindLaterButton = true;

        public static event ApplicationExitEventHandler ApplicationExitEvent;

        public static void Start(string appCast)
        {
            if (Synchronous)
                Verifica(appCast);
            else
                Task.Run(() => Verifica(appCast));
        }

        private static void Verifica(string pUrlFeed)
        {
            XElement item;
            try
            {
                using (var client = new WebClient())
                    item = XDocument.Parse(client.DownloadString(pUrlFeed)).Root;
            }
            catch (Exception)
            {
                return;
            }
            if (item == null || !Version.TryParse((string)item.Element("version"), out Version versioneOnline))
                return;
            Version versioneCorrente = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            if (versioneOnline <= versioneCorrente)
                return;

            string titolo = string.IsNullOrEmpty(AppTitle) ? "Aggiornamento" : AppTitle;
            if (MessageBox.Show($"È disponibile la versione {versioneOnline} di {titolo} (in uso: {versioneCorrente}). Aggiornare ora?",
                    titolo, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            string urlPacchetto = (string)item.Element("url");
            string percorso = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(urlPacchetto).LocalPath));
            using (var client = new WebClient())
                client.DownloadFile(urlPacchetto, percorso);
            Process.Start(new ProcessStartInfo(percorso) { UseShellExecute = true });
            ApplicationExitEvent?.Invoke();
        }
    }
}
