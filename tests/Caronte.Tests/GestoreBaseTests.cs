using MelreRenDLL;
using SolteDex;
using SolteDex.Classi;
using Xunit;

namespace Caronte.Tests
{
    public class GestoreBaseTests
    {
        // Su Linux WebView2 non ha runtime: lo scarico Poste BPIOL arriva fino al browser e finisce in un esito di errore
        [Fact]
        public async Task ScaricoPosteBPIOL_SenzaRuntimeWebView2_FinisceInErrore()
        {
            using (var finestra = new FrmEdge(CGestoreBrowser.ChiaveGeco.ToString()))
            {
                var richiesta = new CBPIOLRichiesta();
                richiesta.AggiungiCondominio("AZ001", "80012345678", "Condominio Via Roma")
                         .AggiungiContoCorrente("IT60X0542811101000000123456", PosteBPIOLTipoDocumento.FileRH,
                                                new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), Path.Combine(Path.GetTempPath(), "rh.txt"));

                CEsitoOperazione esito = await finestra.DownloadDatiBPIOLAsync(richiesta, new CancellationTokenSource(), "", "", false);

                Assert.Equal(EsitoOperazioneEnum.errore, esito.esito);
                Assert.Contains("inizializzazione del modulo webBrowser/webView2", esito.descrizione);
                Assert.True(finestra.PresenzaErrori);
            }
        }
    }
}
