/*
 * Covers the main form's launch commands and the save and reload cycle of the configuration in
 * caronte.db, each test running its body through ThreadUI.Esegui. The tests share the static
 * AppCaronte.Session.settings with the form. The round-trip tests save, set settings to null and
 * call CaricaConfigurazione(false) again, so what they assert comes from the database rather than
 * from objects still in memory.
 */
using System.Reflection;
using System.Windows.Forms;
using SolteDex.Classi;
using TestScrapingLauncher;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms;
using Xunit;

namespace Caronte.Tests
{
    // L'avvio senza la finestra della splash: la finestra principale e il caricamento della configurazione (caronte.db).
    // La cartella dati è quella dell'utente, messa da parte durante il test.
    public class AvvioTests : DatiUtenteDaParte
    {
        /// <summary>
        /// Takes every OperazioniDisponibiliEnum value except segnalaErrore, asks the form for its
        /// command name and drops empty names. The remaining names must number 27 and all be
        /// distinct, so adding an operation with a launch command means updating both counts.
        /// </summary>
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
                // Distinct catches two operations sharing one command name, which the plain count
                // above would let through.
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
                // Saves, clears the session settings, reloads and returns the reloaded profiles,
                // so each assertion below reads objects rebuilt from caronte.db.
                async Task<List<CConfigurazioneProfiloCaronte>> SalvaERicarica()
                {
                    frm.SalvaConfigurazione();
                    AppCaronte.Session.settings = null;
                    await frm.CaricaConfigurazione(false);
                    return AppCaronte.Session.settings.lstProfili;
                }

                await frm.CaricaConfigurazione(false);
                // With the user's data set aside there is no stored configuration, yet the load
                // still leaves an empty, non-null profile list.
                Assert.Empty(AppCaronte.Session.settings.lstProfili);

                var nuovo = new CConfigurazioneProfiloCaronte { nome = "Studio Rossi", codice_licenza = "000123", cf_piva_amm = "12345678903", codice_istat_comune_amm = "H501" };
                // One administered subject is added so the reload also checks that the nested
                // subject list survives the DTO mapping.
                nuovo.listaCondominiAmministrati.Add(new CSoggettoFiscale("Condominio Aurora", "80012345676"));
                AppCaronte.Session.settings.lstProfili.Add(nuovo);
                CConfigurazioneProfiloCaronte profilo = Assert.Single(await SalvaERicarica());
                Assert.Equal(("Studio Rossi", "000123", "12345678903", "H501"), (profilo.nome, profilo.codice_licenza, profilo.cf_piva_amm, profilo.codice_istat_comune_amm));
                Assert.Equal("80012345676", Assert.Single(profilo.listaCondominiAmministrati).cf_piva);

                // The rename is made on the reloaded profile held in the session settings, which
                // SalvaERicarica then saves.
                profilo.nome = "Studio Bianchi";
                Assert.Equal("Studio Bianchi", Assert.Single(await SalvaERicarica()).nome);

                // Removing the only profile and saving must leave an empty list after the reload,
                // not the previous profile.
                AppCaronte.Session.settings.lstProfili.RemoveAll(p => p.nome == "Studio Bianchi");
                Assert.Empty(await SalvaERicarica());
            });
        }

        // Profili: in caronte.db la password di un servizio sta solo crittografata; quella in chiaro di un caronte.db della versione
        // precedente torna nel profilo e, al salvataggio successivo, è crittografata anch'essa
        [Fact]
        public void PasswordDeiServizi_CrittografateNelDb_AncheQuelleInChiaroDellaVersionePrecedente()
        {
            ThreadUI.Esegui(async () =>
            {
                using var frm = new FrmIniziale { SplashInFaseInizializzazione = true };
                // Serializes the single configuration document to JSON, so a plaintext password
                // anywhere in it shows up in a string search. Single also fails if there is more
                // than one document.
                string ConfigurazioneNelDb() { using var db = CLiteDB.getLiteDBConnection(); return LiteDB.JsonSerializer.Serialize(db.GetCollection("configurazione").FindAll().Single()); }
                await frm.CaricaConfigurazione(false);
                AppCaronte.Session.settings.lstProfili.Add(new CConfigurazioneProfiloCaronte { nome = "Studio Rossi", password_mrdoc = "SegretaMrDoc77" });
                frm.SalvaConfigurazione();
                Assert.DoesNotContain("SegretaMrDoc77", ConfigurazioneNelDb());

                // Rewrites the stored profile in the old layout: the encrypted field is removed
                // and the password put back in plain text. This sends MapToModel down its
                // encrypt-on-load path.
                using (var db = CLiteDB.getLiteDBConnection())
                {
                    var configurazione = db.GetCollection("configurazione");
                    LiteDB.BsonDocument versionePrecedente = configurazione.FindAll().Single();
                    versionePrecedente["lstProfili"][0].AsDocument.Remove("_password_mrdoc_cript");
                    versionePrecedente["lstProfili"][0]["password_mrdoc"] = "SegretaMrDoc77";
                    configurazione.Update(versionePrecedente);
                }
                AppCaronte.Session.settings = null;
                await frm.CaricaConfigurazione(false);
                // The plain password is readable again from the loaded profile.
                Assert.Equal("SegretaMrDoc77", Assert.Single(AppCaronte.Session.settings.lstProfili).password_mrdoc);
                frm.SalvaConfigurazione();
                // After the next save, the plain text no longer appears anywhere in the stored
                // document.
                Assert.DoesNotContain("SegretaMrDoc77", ConfigurazioneNelDb());
            });
        }

        // Profili (UcProfilo): il CAP salvato (Milano, 20129: non il primo CAP del comune) resta quando il profilo si mostra e si salva di nuovo
        [Fact]
        public void Profilo_CapSalvatoRestaMostrandoEsalvandoIlProfilo()
        {
            ThreadUI.Esegui(async () =>
            {
                using var chiudiMessaggi = ThreadUI.RispondiAlleFinestre();
                using var frm = new FrmIniziale();
                await frm.CaricaConfigurazione(false);
                AppCaronte.Session.settings.lstProfili.Add(new CConfigurazioneProfiloCaronte
                {
                    nome = "Studio Rossi", utente_registrato = true, ragsoc_fatturazione = "Studio Rossi", cf_piva_fatturazione = "12345678903",
                    indirizzo_fatturazione = "Via Tortona", codice_istat_comune_fatturazione = "F205", cap_fatturazione = "20129", provincia_fatturazione = "MI",
                    email_fatturazione = "studio@rossi.example", telefono_fatturazione = "021234", ragsoc_amm = "Studio Rossi", cf_piva_amm = "12345678903",
                    indirizzo_amm = "Via Tortona", codice_istat_comune_amm = "F205", cap_amm = "20129", provincia_amm = "MI",
                    email_amm = "studio@rossi.example", telefono_amm = "021234"
                });
                frm.SalvaConfigurazione();

                // Shows the profile control, calls its private save handler through reflection and
                // waits 500 ms. It then raises Click on cmdChiudi through the protected OnClick,
                // so the shown form finishes and mostrata completes.
                using var uc = new UcProfilo(frm, OperazioniDisponibiliEnum.nonDefinito, frm);
                Task<DialogResult> mostrata = uc.MostraForm();
                typeof(UcProfilo).GetMethod("cmdSalvaProfilo_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(uc, new object[] { uc, EventArgs.Empty });
                await Task.Delay(500);
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(uc.Controls.Find("cmdChiudi", true)[0], new object[] { EventArgs.Empty });
                await mostrata;

                // Reloads from the database and checks that both CAP fields still hold 20129 after
                // the control was shown and saved.
                AppCaronte.Session.settings = null;
                await frm.CaricaConfigurazione(false);
                CConfigurazioneProfiloCaronte profilo = Assert.Single(AppCaronte.Session.settings.lstProfili);
                Assert.Equal(("20129", "20129"), (profilo.cap_fatturazione, profilo.cap_amm));
            });
        }
    }
}
