using System.Reflection;
using Launcher;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using Xunit;

namespace Caronte.Tests
{
    // La verifica della licenza (CGestoreLicenze) contro il server licenze sostituto, che rifiuta sempre, il Launcher sostituto e un server
    // che non risponde; il programma è puntato lì con l'indirizzo dei web service delle opzioni (CComunicazioni.urlBaseCrmBelteDex)
    public class GestoreLicenzeTests : ConServerApi
    {
        /// <summary>
        /// Licence code and profile name are the same value; the password is always "pwd".
        /// </summary>
        static CConfigurazioneProfiloCaronte Profilo(string pCodiceLicenza)
        {
            var profilo = new CConfigurazioneProfiloCaronte { nome = pCodiceLicenza, codice_licenza = pCodiceLicenza, password_licenza = "pwd" };
            profilo.gestoreLicenza = new CGestoreLicenze(profilo.codice_licenza, profilo.password_licenza, true);
            return profilo;
        }

        [Fact]
        public async Task ServerLicenzeIrraggiungibile_NessunServizio()
        {
            // Nothing listens on a free port, so the request fails at connection. That gives
            // erroreComunicazione rather than licenzaNonValida.
            AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex = $"http://127.0.0.1:{Sostituti.PortaLibera()}";
            var profilo = Profilo("000100");

            CEsitoOperazione esito = await profilo.gestoreLicenza.VerificaLicenza(true, true);

            Assert.False(esito.IsOk);
            Assert.Equal(CEsitoVerificaLicenzaEnum.erroreComunicazione, profilo.gestoreLicenza.datiLicenza.esitoVerificaLicenza);
            // After a communication error no operation is allowed either.
            Assert.False(profilo.gestoreLicenza.OperazioneConsentita(OperazioniDisponibiliEnum.verificaDurc, profilo));
        }

        // Il server licenze sostituto (stubs/ServerApi, già puntato da ConServerApi) e il Launcher sostituto (stubs/Launcher, -N/-I)
        // rifiutano la licenza e l'anagrafica: nessun servizio, nessuna operazione su licenza
        [Fact]
        public async Task Licenza_RifiutataDalServerEDalLauncherSostituti()
        {
            var suHttp = Profilo("000100");
            // The HTTP results are taken before NPName is set, because once the channel is set the
            // program goes through the Launcher instead of the web services.
            var esitiHttp = (await suHttp.gestoreLicenza.VerificaLicenza(true, true), (await suHttp.gestoreLicenza.GetDatiAnagraficiDaLicenzaCrmTupla("000100", "pwd")).Item1);

            // A new channel name on every run keeps a pipe left over from an earlier run from
            // being picked up.
            string canale = "caronte-test-" + Guid.NewGuid().ToString("N");
            // The stub Launcher must be serving the channel before StartClientNamedPipes tries to
            // connect.
            CLauncher.Avvia(canale);
            AppCaronte.Session.NPName = canale;
            AppCaronte.Session.NPClientID = Guid.NewGuid().ToString();
            try
            {
                Assert.True((await AppCaronte.Session.GestoreComunicazioni.StartClientNamedPipes()).IsOk);
                var daLauncher = Profilo("000100");
                var esitiLauncher = (await daLauncher.gestoreLicenza.VerificaLicenza(true, true), (await daLauncher.gestoreLicenza.GetDatiAnagraficiDaLicenzaCrmTupla("000100", "pwd")).Item1);

                // Both routes must give the same refusal, both for the licence and for the
                // personal data.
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
