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

        // Profili (UcProfilo): il profilo salvato in caronte.db torna con i suoi dati e i suoi soggetti; rinominato e poi eliminato, resta così
        [Fact]
        public void CaricaConfigurazione_SenzaDbNessunProfilo_PoiIlProfiloSalvatoRinominatoEliminato()
        {
            ThreadUI.Esegui(async () =>
            {
                using var frm = new FrmIniziale { SplashInFaseInizializzazione = true };
                async Task<List<CConfigurazioneProfiloCaronte>> SalvaERicarica()
                {
                    frm.SalvaConfigurazione();
                    AppCaronte.Session.settings = null;
                    await frm.CaricaConfigurazione(false);
                    return AppCaronte.Session.settings.lstProfili;
                }

                await frm.CaricaConfigurazione(false);
                Assert.Empty(AppCaronte.Session.settings.lstProfili);

                var nuovo = new CConfigurazioneProfiloCaronte { nome = "Studio Rossi", codice_licenza = "000123", cf_piva_amm = "12345678903", codice_istat_comune_amm = "H501" };
                nuovo.listaCondominiAmministrati.Add(new CSoggettoFiscale("Condominio Aurora", "80012345676"));
                AppCaronte.Session.settings.lstProfili.Add(nuovo);
                CConfigurazioneProfiloCaronte profilo = Assert.Single(await SalvaERicarica());
                Assert.Equal(("Studio Rossi", "000123", "12345678903", "H501"), (profilo.nome, profilo.codice_licenza, profilo.cf_piva_amm, profilo.codice_istat_comune_amm));
                Assert.Equal("80012345676", Assert.Single(profilo.listaCondominiAmministrati).cf_piva);

                profilo.nome = "Studio Bianchi";
                Assert.Equal("Studio Bianchi", Assert.Single(await SalvaERicarica()).nome);

                AppCaronte.Session.settings.lstProfili.RemoveAll(p => p.nome == "Studio Bianchi");
                Assert.Empty(await SalvaERicarica());
            });
        }
    }
}
