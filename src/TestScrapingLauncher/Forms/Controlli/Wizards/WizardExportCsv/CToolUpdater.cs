/*
 * Keeps a local copy of an external tool in step with a remote download location and checks that
 * its executable is present. The constructor picks the base address and tool name for each tool
 * kind, and the properties build the zip, version and local folder paths from them.
 * EnsureToolIsUpToDateAndRunAsync compares the local version text with the remote one. When they
 * differ, it downloads the zip, clears the folder, extracts the zip and records the new version.
 * Exceptions are caught and end up in the returned outcome instead of reaching the caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using SolteDex.Classi;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    internal class CToolUpdater
    {
        internal enum CToolUpdaterTypeEnum
        {
            Gesticon,
            WStabi,
            Unknown
        }

        private readonly string BaseUrl = "";
        private readonly string BaseToolName = "";
        private readonly string VersionFileName = "";

        /// <summary>
        /// Costruttore dell'updater con il tipo di tool da gestire, se si passa Unknown viene generata un'eccezione
        /// </summary>
        /// <param name="toolType"></param>
        /// <exception cref="NotImplementedException"></exception>
        public CToolUpdater(CToolUpdaterTypeEnum toolType)
        {
            // Unknown and any other value throw here, so a constructed instance always has its
            // address and names set.
            switch (toolType)
            {
                case CToolUpdaterTypeEnum.Gesticon:
                    BaseUrl = "https://download.example/caronte/ExportDatiGestionaleRar/";
                    BaseToolName = "ExportDatiGestionaleRar";
                    VersionFileName = "version.txt";
                    break;
                case CToolUpdaterTypeEnum.WStabi:
                    BaseUrl = "https://download.example/caronte/ExportDatiWStabi/";
                    BaseToolName = "ExportDatiWStabi";
                    VersionFileName = "version.txt";
                    break;
                case CToolUpdaterTypeEnum.Unknown:
                default:
                    throw new NotImplementedException("Al momento è implementato solo l'updater per Gesticon e WStabi.");
            }
        }

        /// <summary>
        /// Url dello zip da scaricare 
        /// </summary>
        public string RemoteZipUrl { get { return BaseUrl + BaseToolName + ".zip"; } }

        /// <summary>
        /// Url della versione corrente
        /// </summary>
        public string RemoteVersionUrl { get { return BaseUrl + VersionFileName; } }

        public string ToolName { get { return BaseToolName + ".exe"; } }

        /// <summary>
        /// Each tool gets its own subfolder, named after the tool, under the folder returned by
        /// CUtility.
        /// </summary>
        public string LocalToolPath { get { return Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), BaseToolName); } }

        public async Task<CEsitoOperazione> EnsureToolIsUpToDateAndRunAsync()
        {

            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.InCorso, "Verifica aggiornamento tool archivi mdb");

            try
            {

                Directory.CreateDirectory(LocalToolPath);
                string localVersionFile = Path.Combine(LocalToolPath, VersionFileName);
                string? localVersion = null;

                // A missing version file leaves localVersion null, which never equals the remote
                // string, so the first run always downloads.
                if (File.Exists(localVersionFile))
                    localVersion = File.ReadAllText(localVersionFile).Trim();

                using (var client = new HttpClient())
                {
                    string remoteVersion = (await client.GetStringAsync(RemoteVersionUrl)).Trim();

                    // This is plain string inequality, not version ordering, so going from "2.1"
                    // to "2.0" also triggers a download.
                    if (localVersion != remoteVersion)
                    {
                        string zipPath = Path.Combine(LocalToolPath, BaseToolName + ".zip");

                        using (var client2 = new HttpClient())
                        {
                            var data = await client2.GetByteArrayAsync(RemoteZipUrl);
                            File.WriteAllBytes(zipPath, data);
                        }

                        // Pulisci cartella locale
                        foreach (var file in Directory.GetFiles(LocalToolPath))
                        {
                            // The new zip is kept so it can be extracted, and every other
                            // top-level file is deleted, including the old version file;
                            // subfolders are left in place.
                            if (!file.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                                File.Delete(file);
                        }
                        // Overwrite is true so files left in subfolders are replaced instead of
                        // making extraction fail.
                        ZipFile.ExtractToDirectory(zipPath, LocalToolPath, true);
                        File.Delete(zipPath);
                        // The version is written only after extraction succeeds, so an earlier
                        // failure leaves a mismatch and the next call downloads again.
                        File.WriteAllText(localVersionFile, remoteVersion);
                    }
                }

                string exePath = Path.Combine(LocalToolPath, ToolName);
                // This runs even when no update happened, so a deleted executable is reported
                // through the outcome.
                if (!File.Exists(exePath))
                    throw new FileNotFoundException("Impossibile trovare il tool dopo l'aggiornamento.", exePath);
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "");
            }

            return esito;
        }
    }
}
