using System.Net;
using System.Net.Sockets;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using Xunit;

namespace Caronte.Tests
{
    // Il server licenze è una piccola risposta locale a /script/verifica_servizio.php; il programma è puntato lì
    // con l'indirizzo dei web service delle opzioni (CComunicazioni.urlBaseCrmBelteDex)
    public class GestoreLicenzeTests
    {
        const string CONDOMINIO = "80012345678";

        static int PortaLibera()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return porta;
        }

        static async Task RispondiLicenze(HttpListener pServer)
        {
            while (pServer.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await pServer.GetContextAsync(); } catch { return; }
                string risposta = ctx.Request.Url.AbsolutePath != "/script/verifica_servizio.php" ? "" :
                    ctx.Request.QueryString["cod_cliente"] == "000100"
                        ? "{\"return\":1,\"contents\":\"\",\"ragione_sociale\":\"Studio Rossi\",\"servizi\":[{\"codice\":\"DURC\",\"attivo\":1,\"condomini\":[\"" + CONDOMINIO + "\"]}]}"
                        : "{\"return\":-1,\"contents\":\"Licenza non valida\",\"servizi\":[{\"codice\":\"CAR\",\"attivo\":1}]}";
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
            int porta = PortaLibera();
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

                // licenza rifiutata: i servizi che la risposta elenca non contano
                var rifiutata = Profilo("000200");
                CEsitoOperazione esito = await rifiutata.gestoreLicenza.VerificaLicenza(true, true);
                Assert.False(esito.IsOk);
                Assert.Equal("Licenza non valida", esito.descrizione);
                Assert.False(rifiutata.gestoreLicenza.OperazioneConsentita(OperazioniDisponibiliEnum.downloadFattureElettroniche, rifiutata));
                var consentite = CGestoreLicenze.GetOperazioniConsentite(new List<CConfigurazioneProfiloCaronte> { concessa, rifiutata });
                Assert.Contains(OperazioniDisponibiliEnum.verificaDurc, consentite);
                Assert.DoesNotContain(OperazioniDisponibiliEnum.downloadFattureElettroniche, consentite);
                server.Stop();
            }
        }

        [Fact]
        public async Task ServerLicenzeIrraggiungibile_NessunServizio()
        {
            AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex = $"http://127.0.0.1:{PortaLibera()}";
            var profilo = Profilo("000100");

            CEsitoOperazione esito = await profilo.gestoreLicenza.VerificaLicenza(true, true);

            Assert.False(esito.IsOk);
            Assert.Equal(CEsitoVerificaLicenzaEnum.erroreComunicazione, profilo.gestoreLicenza.datiLicenza.esitoVerificaLicenza);
            Assert.False(profilo.gestoreLicenza.OperazioneConsentita(OperazioniDisponibiliEnum.verificaDurc, profilo));
        }
    }
}
