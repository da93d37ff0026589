using System.Net;
using System.Reflection;
using Launcher;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using Xunit;

namespace Caronte.Tests
{
    // Il server licenze di una licenza concessa è una piccola risposta locale a /script/verifica_servizio.php (il sostituto del server
    // licenze rifiuta sempre); il programma è puntato lì con l'indirizzo dei web service delle opzioni (CComunicazioni.urlBaseCrmBelteDex)
    public class GestoreLicenzeTests : ConServerApi
    {
        const string CONDOMINIO = "80012345678";

        static async Task RispondiLicenze(HttpListener pServer)
        {
            while (pServer.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await pServer.GetContextAsync(); } catch { return; }
                string risposta = ctx.Request.Url.AbsolutePath != "/script/verifica_servizio.php" ? "" :
                    "{\"return\":1,\"contents\":\"\",\"ragione_sociale\":\"Studio Rossi\",\"servizi\":[{\"codice\":\"DURC\",\"attivo\":1,\"condomini\":[\"" + CONDOMINIO + "\"]}]}";
                byte[] corpo = System.Text.Encoding.UTF8.GetBytes(risposta);
                ctx.Response.StatusCode = risposta == "" ? 404 : 200;
                await ctx.Response.OutputStream.WriteAsync(corpo, 0, corpo.Length);
                ctx.Response.Close();
            }
        }

        static CConfigurazioneProfiloCaronte Profilo(string pCodiceLicenza)
        {
            var profilo = new CConfigurazioneProfiloCaronte { nome = pCodiceLicenza, codice_licenza = pCodiceLicenza, password_licenza = "pwd" };
            profilo.gestoreLicenza = new CGestoreLicenze(profilo.codice_licenza, profilo.password_licenza, true);
            return profilo;
        }

        [Fact]
        public async Task Licenza_ConcedeSoloIServiziCheIlServerRiporta()
        {
            int porta = Sostituti.PortaLibera();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{porta}/");
                server.Start();
                Task ascolto = RispondiLicenze(server);
                AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex = $"http://127.0.0.1:{porta}";

                var concessa = Profilo("000100");
                Assert.True((await concessa.gestoreLicenza.VerificaLicenza(true, true)).IsOk);
                Assert.Equal("Studio Rossi", concessa.gestoreLicenza.datiLicenza.ragioneSociale);
                Assert.True(concessa.gestoreLicenza.OperazioneConsentita(OperazioniDisponibiliEnum.verificaDurc, concessa));
                Assert.True(concessa.gestoreLicenza.CondominioAbilitatoAdOperazione(CONDOMINIO, OperazioniDisponibiliEnum.verificaDurc, concessa));
                Assert.False(concessa.gestoreLicenza.CondominioAbilitatoAdOperazione("80099999999", OperazioniDisponibiliEnum.verificaDurc, concessa));
                // l'operazione che chiede un servizio che la risposta non ha è rifiutata, con i servizi da acquistare
                Assert.False(concessa.gestoreLicenza.OperazioneConsentita(OperazioniDisponibiliEnum.downloadFattureElettroniche, concessa));
                Assert.Equal(new[] { "CAR" }, CGestoreLicenze.getServiziNecessariPerOperazione(OperazioniDisponibiliEnum.downloadFattureElettroniche, concessa));

                var consentite = CGestoreLicenze.GetOperazioniConsentite(new List<CConfigurazioneProfiloCaronte> { concessa });
                Assert.Contains(OperazioniDisponibiliEnum.verificaDurc, consentite);
                Assert.DoesNotContain(OperazioniDisponibiliEnum.downloadFattureElettroniche, consentite);
                server.Stop();
            }
        }

        [Fact]
        public async Task ServerLicenzeIrraggiungibile_NessunServizio()
        {
            AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex = $"http://127.0.0.1:{Sostituti.PortaLibera()}";
            var profilo = Profilo("000100");

            CEsitoOperazione esito = await profilo.gestoreLicenza.VerificaLicenza(true, true);

            Assert.False(esito.IsOk);
            Assert.Equal(CEsitoVerificaLicenzaEnum.erroreComunicazione, profilo.gestoreLicenza.datiLicenza.esitoVerificaLicenza);
            Assert.False(profilo.gestoreLicenza.OperazioneConsentita(OperazioniDisponibiliEnum.verificaDurc, profilo));
        }

        // Il server licenze sostituto (stubs/ServerApi, già puntato da ConServerApi) e il Launcher sostituto (stubs/Launcher, -N/-I)
        // rifiutano la licenza e l'anagrafica: nessun servizio, nessuna operazione su licenza
        [Fact]
        public async Task Licenza_RifiutataDalServerEDalLauncherSostituti()
        {
            var suHttp = Profilo("000100");
            var esitiHttp = (await suHttp.gestoreLicenza.VerificaLicenza(true, true), (await suHttp.gestoreLicenza.GetDatiAnagraficiDaLicenzaCrmTupla("000100", "pwd")).Item1);

            string canale = "caronte-test-" + Guid.NewGuid().ToString("N");
            CLauncher.Avvia(canale);
            AppCaronte.Session.NPName = canale;
            AppCaronte.Session.NPClientID = Guid.NewGuid().ToString();
            try
            {
                Assert.True((await AppCaronte.Session.GestoreComunicazioni.StartClientNamedPipes()).IsOk);
                var daLauncher = Profilo("000100");
                var esitiLauncher = (await daLauncher.gestoreLicenza.VerificaLicenza(true, true), (await daLauncher.gestoreLicenza.GetDatiAnagraficiDaLicenzaCrmTupla("000100", "pwd")).Item1);

                foreach (var (profilo, (licenza, anagrafica)) in new[] { (suHttp, esitiHttp), (daLauncher, esitiLauncher) })
                {
                    Assert.False(licenza.IsOk);
                    Assert.Equal("Licenza non valida", licenza.descrizione);
                    Assert.Equal(CEsitoVerificaLicenzaEnum.licenzaNonValida, profilo.gestoreLicenza.datiLicenza.esitoVerificaLicenza);
                    Assert.Empty(profilo.gestoreLicenza.datiLicenza.lstServizi);
                    Assert.False(profilo.gestoreLicenza.OperazioneConsentita(OperazioniDisponibiliEnum.verificaDurc, profilo));
                    Assert.False(anagrafica.IsOk);
                    Assert.Contains("Licenza non valida", anagrafica.descrizione);
                }
            }
            finally
            {
                // il client del canale chiuso (un client connesso ferma l'uscita di mono), il programma torna ai web service
                var client = (NorriNo.CNamedPipesClient)typeof(CComunicazioni).GetField("_npClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppCaronte.Session.GestoreComunicazioni);
                await client.Disconnetti();
                AppCaronte.Session.NPName = null;
            }
        }
    }
}
