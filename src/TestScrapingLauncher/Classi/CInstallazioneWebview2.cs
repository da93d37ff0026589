/*
 * Checks whether WebView2 is present and, if it is not, warns the user and launches the installer
 * bundled next to the application executable.
 */
using System.Diagnostics;
using System.Windows.Forms;
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    public static class CInstallazioneWebView2
    {
        public static void VerificaEInstallaWebView2()
        {
            // Verifico se WebView2 è installato
            InstallInfo info = WebView2Install.GetInfo();

            // Se non è installato, avvio l'installazione
            if (info.InstallType == InstallType.NotInstalled ||
                info.InstallType != InstallType.WebView2)
            {
                // Setup runs for every install type other than InstallType.WebView2, including
                // NotInstalled. The message box blocks until the user presses OK.
                CUtility.CaronteMessageBox(
                    "L'applicazione richiede l'installazione di Microsoft WebView2 " +
                    "e attualmente questo componente non è installato, " +
                    "adesso verrà avviata l'installazione del pacchetto",
                    "WebView2 non installato", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                AvviaSetupWebView2();

            }
        }

        public static void AvviaSetupWebView2()
        {
            // The installer must sit in the application's base directory under exactly this file
            // name.
            string percorsoComplessivoFileSetupWebview2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicrosoftEdgeWebview2Setup.exe");

            if (File.Exists(percorsoComplessivoFileSetupWebview2))
            {
                // Avvia il setup dal percorso specificato
                Process process = new Process();
                process.StartInfo.FileName = percorsoComplessivoFileSetupWebview2;
                // Start returns as soon as the installer launches. Nothing waits for it to finish
                // or checks its exit code, so callers go on while setup may still be running.
                process.Start();
            }
            else
            {
                MessageBox.Show($"Impossibile trovare il file di setup di WebView2\n\r\n\r{percorsoComplessivoFileSetupWebview2}", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
