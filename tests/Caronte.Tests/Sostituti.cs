using System.Net;
using System.Net.Sockets;
using ServerApi;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;

namespace Caronte.Tests
{
    internal static class Sostituti
    {
        public static int PortaLibera()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped at once
            // so the caller can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return porta;
        }

        public static string CartellaTemporanea() =>
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "caronte-test-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    // Il web service del produttore e l'API DURC sostituti (stubs/ServerApi), avviati per ogni test su una porta libera con una cartella
    // dati temporanea; il programma è puntato lì con le sue impostazioni (indirizzo dei web service, url_api_durc)
    public abstract class ConServerApi : IDisposable
    {
        // la chiave che CRestApiHelperDurc invia nell'intestazione api-key-gestione
        protected const string CHIAVE_GESTIONE_DURC = "API_KEY_PLACEHOLDER";
        /// <summary>
        /// Every test instance gets its own data folder, so the stub's numbering starts again
        /// (ticket and protocol 1); Dispose deletes it.
        /// </summary>
        protected readonly string cartellaDati = Sostituti.CartellaTemporanea();
        private readonly CServerApi _server;

        protected ConServerApi()
        {
            int porta = Sostituti.PortaLibera();
            _server = new CServerApi(porta, cartellaDati, CHIAVE_GESTIONE_DURC);
            _server.Avvia();
            // Both the producer's web service and the DURC API point at the same stub port;
            // settings are created if the session has none yet.
            AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex = $"http://127.0.0.1:{porta}";
            (AppCaronte.Session.settings ??= new CConfigurazione()).url_api_durc = $"http://127.0.0.1:{porta}";
        }

        public virtual void Dispose()
        {
            // The server is stopped before its data folder is deleted.
            _server.Ferma();
            Directory.Delete(cartellaDati, true);
        }
    }
}
