using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms;
using Xunit;

namespace Caronte.Tests
{
    // L'avvio senza la finestra della splash: la finestra principale e il caricamento della configurazione (caronte.db).
    // La cartella dati è quella dell'utente, messa da parte durante il test.
    public class AvvioTests : DatiUtenteDaParte
    {
        [Fact]
        public void FrmIniziale_RegistraUnPulsanteDiLancioPerOgniOperazione()
        {
            ThreadUI.Esegui(() =>
            {
                using var frm = new FrmIniziale();

                List<string> pulsanti = Enum.GetValues(typeof(OperazioniDisponibiliEnum)).Cast<OperazioniDisponibiliEnum>()
                    .Where(x => x != OperazioniDisponibiliEnum.segnalaErrore)
                    .Select(x => frm.GetIconaNomeOperazione(x).nomeComando)
                    .Where(x => !string.IsNullOrEmpty(x)).ToList();

                Assert.Equal(27, pulsanti.Count);
                Assert.Equal(27, pulsanti.Distinct().Count());
            });
        }

        [Fact]
        public void CaricaConfigurazione_SenzaDbNessunProfilo_PoiRestituisceIlProfiloSalvato()
        {
            ThreadUI.Esegui(async () =>
            {
                using var frm = new FrmIniziale { SplashInFaseInizializzazione = true };

                await frm.CaricaConfigurazione(false);
                Assert.Empty(AppCaronte.Session.settings.lstProfili);

                AppCaronte.Session.settings.lstProfili.Add(new CConfigurazioneProfiloCaronte { nome = "Studio Rossi", codice_licenza = "000123" });
                frm.SalvaConfigurazione();
                AppCaronte.Session.settings = null;

                await frm.CaricaConfigurazione(false);
                CConfigurazioneProfiloCaronte profilo = Assert.Single(AppCaronte.Session.settings.lstProfili);
                Assert.Equal("Studio Rossi", profilo.nome);
                Assert.Equal("000123", profilo.codice_licenza);
            });
        }
    }
}
