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
        public void ScaricoPosteBPIOL_SenzaRuntimeWebView2_FinisceInErrore()
        {
            // FrmEdge is a form, so it is created, used and disposed inside the body run by
            // ThreadUI.Esegui, on the windows thread.
            ThreadUI.Esegui(async () =>
            {
                using (var finestra = new FrmEdge(CGestoreBrowser.ChiaveGeco.ToString()))
                {
                    var richiesta = new CBPIOLRichiesta();
                    richiesta.AggiungiCondominio("AZ001", "80012345678", "Condominio Via Roma")
                             .AggiungiContoCorrente("IT60X0542811101000000123456", PosteBPIOLTipoDocumento.FileRH,
                                                    new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), Path.Combine(Path.GetTempPath(), "rh.txt"));

                    // The cancellation source is never cancelled, so the error can only come from
                    // the browser failing to start.
                    CEsitoOperazione esito = await finestra.DownloadDatiBPIOLAsync(richiesta, new CancellationTokenSource(), "", "", false);

                    Assert.Equal(EsitoOperazioneEnum.errore, esito.esito);
                    Assert.Contains("inizializzazione del modulo webBrowser/webView2", esito.descrizione);
                    // The form keeps its error flag after the download has returned its result.
                    Assert.True(finestra.PresenzaErrori);
                }
            });
        }

        // Scarico fatture AdE (come CLFatture.OperazioneSync) e verifica delle credenziali (come FrmIniziale.VerificaCredenziali):
        // il login e la navigazione partono dal browser, che qui non ha runtime, e finiscono nel suo errore
        [Fact]
        public void FattureELogin_SenzaRuntimeWebView2_FinisconoInErrore()
        {
            ThreadUI.Esegui(async () =>
            {
                using (var finestra = new FrmEdge(CGestoreBrowser.ChiaveGeco.ToString()))
                {
                    // The synchronous download runs first on the same form. If its failure left
                    // the operation open, the login below would be refused with OperazioneInCorso,
                    // not with the startup error.
                    CEsitoOperazione esitoFatture = finestra.OttieniFattureXMLSync("utente", "password", "pin", new DateTime(2024, 1, 1), new DateTime(2024, 3, 31),
                        new List<string> { "80012345678" }, new List<string>(), new List<string>(), new CancellationTokenSource(), "", "", false,
                        pCartellaDownloadFileFatture: Path.GetTempPath());
                    CEsitoOperazione esitoLogin = await finestra.VerificaAutenticazioneAsync("utente", "password", "pin", new CancellationTokenSource());

                    foreach (CEsitoOperazione esito in new[] { esitoFatture, esitoLogin })
                    {
                        Assert.Equal(EsitoOperazioneEnum.errore, esito.esito);
                        Assert.Contains("inizializzazione del modulo webBrowser/webView2", esito.descrizione);
                    }
                }
            });
        }

        // con un'operazione in corso nel browser la verifica delle credenziali è rifiutata, e l'operazione in corso resta tale
        [Fact]
        public void VerificaCredenziali_ConUnAltraOperazioneInCorso_RifiutataSenzaLiberareIlBrowser()
        {
            ThreadUI.Esegui(async () =>
            {
                using (var finestra = new FrmEdge(CGestoreBrowser.ChiaveGeco.ToString()))
                {
                    // The operation is started and never ended here, so the browser is still busy
                    // when the login call arrives.
                    Assert.True(finestra.StartOperazioneSync("Scarico fatture AdE").IsOk);
                    CEsitoOperazione esito = await finestra.VerificaAutenticazioneAsync("utente", "password", "pin", new CancellationTokenSource());

                    Assert.Equal(TipoErroreEnum.OperazioneInCorso, esito.codiceErrore);
                    // The refused call must leave the name of the running operation as it was.
                    Assert.Equal("Scarico fatture AdE", finestra.OperazioneInCorso);
                }
            });
        }
    }
}
