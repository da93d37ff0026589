/*
 * Tests the subject lists of a profile: pasting condominium and administrator codes, exporting
 * them to a CSV, keeping check marks when the list reloads, and removing duplicates. Private
 * members of forms and controls are reached by reflection through Membro. The UI part of each test
 * runs inside ThreadUI.Esegui, with RispondiAlleFinestre answering or closing the windows it
 * opens. The tests that change the current directory or AppCaronte.Session.settings put them back
 * after the UI part.
 */
using System.Reflection;
using System.Windows.Forms;
using SolteDex.Classi;
using TestScrapingLauncher;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using Xunit;

namespace Caronte.Tests
{
    public class SoggettiTests
    {
        /// <summary>
        /// Invokes a non-public instance method with the given arguments. If no method has that
        /// name, it reads a non-public instance field of that name instead and ignores the
        /// arguments. Private members declared on base classes are not searched, and a name that
        /// matches neither throws from GetField(...).GetValue.
        /// </summary>
        private static object Membro(object pOggetto, string pNome, params object[] pArgomenti)
        {
            const BindingFlags privati = BindingFlags.NonPublic | BindingFlags.Instance;
            MethodInfo metodo = pOggetto.GetType().GetMethod(pNome, privati);
            return metodo != null ? metodo.Invoke(pOggetto, pArgomenti) : pOggetto.GetType().GetField(pNome, privati).GetValue(pOggetto);
        }

        // "Incolla da Excel": righe "CF condominio <TAB> CF amministratore" (gli zeri iniziali persi da Excel tornano); una riga con una
        // colonna sola è rifiutata col messaggio d'errore
        [Fact]
        public void IncollaDaExcel_CodiciSeparatiDaTab_RigaMalformataRifiutata()
        {
            ThreadUI.Esegui(() =>
            {
                using var chiudiMessaggi = ThreadUI.RispondiAlleFinestre();
                using var frm = new FrmIncollaDaExcel();
                // Writes the pasted text straight into the private rich text box, then runs the
                // private Validazione and returns whether the whole text was accepted.
                bool Incolla(string pTesto)
                {
                    ((RichTextBox)Membro(frm, "txtRichiesteDelega")).Text = pTesto;
                    return (bool)Membro(frm, "Validazione");
                }

                // The second row's first code has ten digits, and the expected list shows it with
                // the leading zero put back.
                Assert.True(Incolla("80012345676\tRSSMRA70A01H501S\n1234567897\t12345678903\n"));
                Assert.Equal(new[] { ("80012345676", "RSSMRA70A01H501S"), ("01234567897", "12345678903") },
                    frm.listaRichiesteDelega.Select(r => (r.CodiceFiscaleCondominio, r.CodiceFiscaleAmministratore)));
                // The last row has no tab and so only one column, and the whole paste is rejected.
                Assert.False(Incolla("80012345676\tRSSMRA70A01H501S\n90011112225"));
            });
        }

        // Profilo, "Export per Geco": i soggetti del profilo nel condomini.csv di Geco (nel dialogo di salvataggio si conferma il nome proposto)
        [Fact]
        public void ExportPerGeco_SoggettiDelProfiloNelCsvDeiCondomini()
        {
            var profilo = new CConfigurazioneProfiloCaronte { nome = "Studio Rossi", ragsoc_amm = "Studio Rossi srl" };
            profilo.listaCondominiAmministrati.Add(new CSoggettoFiscale("Condominio Aurora", "80012345676") { indirizzo = "Via Roma", civico = "1", cap = "00100", comune = "Roma", provincia = "RM" });
            // A unique temporary folder becomes the current directory because the save dialog
            // starts there, so confirming the proposed name writes the file into it.
            string cartella = Path.Combine(Path.GetTempPath(), "geco-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cartella);
            string corrente = Environment.CurrentDirectory;
            Environment.CurrentDirectory = cartella;

            try
            {
                ThreadUI.Esegui(() =>
                {
                    // il dialogo di salvataggio di mono (una finestra con il pulsante Save) parte dalla cartella corrente; i messaggi si chiudono
                    using var dialoghi = ThreadUI.RispondiAlleFinestre(f =>
                    {
                        // The save dialog is recognised only by a button labelled Save; any other
                        // window, such as a message, is closed.
                        Button salva = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Save");
                        if (salva != null) salva.PerformClick(); else f.Close();
                    });
                    using var uc = new UcProfilo();
                    // The profile is set straight into the private field the click handler uses,
                    // so the control is not loaded through its usual path.
                    typeof(UcProfilo).GetField("_profiloUtenteCorrente", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(uc, profilo);
                    // The handler is called directly, with the control itself as sender.
                    Membro(uc, "cmdExportPerGeco_Click", uc, EventArgs.Empty);
                });
            }
            finally
            {
                Environment.CurrentDirectory = corrente;
            }

            // The folder is deleted before the assertions, so a failed assertion does not leave it
            // behind. The two expected lines are a header and one row per subject, starting with
            // C, the code, and ragsoc_amm.
            string[] righe = File.ReadAllLines(Path.Combine(cartella, "Condomini.csv"));
            Directory.Delete(cartella, true);
            Assert.Equal(2, righe.Length);
            Assert.StartsWith("C80012345676;Studio Rossi srl;", righe[1]);
        }

        // Scelta dei soggetti (UcGridSoggettiFiscali): la spunta messa, e quella tolta, restano quando la lista si ricarica
        // con "Mostra anche i soggetti senza licenza"
        [Fact]
        public void SceltaSoggetti_SpuntaConservataRicaricandoLaLista()
        {
            var profilo = new CConfigurazioneProfiloCaronte { nome = "Studio Rossi" };
            profilo.listaCondominiAmministrati.Add(new CSoggettoFiscale("Condominio Aurora", "80012345676"));
            profilo.listaCondominiAmministrati.Add(new CSoggettoFiscale("Condominio Borea", "93012345679"));

            ThreadUI.Esegui(async () =>
            {
                using var uc = new UcGridSoggettiFiscali { AttivaSelezione = true, DisattivaControlloServizi = true };
                uc.setListaProfili(new List<CConfigurazioneProfiloCaronte> { profilo });
                await uc.Inizializza();
                // OnClick is protected, so it is invoked through reflection on the private
                // chkMostraTutti; the call dispatches virtually, so the control's own override
                // runs.
                void CliccaMostraTutti() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Membro(uc, "chkMostraTutti"), new object[] { EventArgs.Empty });
                // These helpers read the list's current items on every call, so they see what is
                // present after each reload rather than items captured before it.
                Telerik.WinControls.UI.ListViewDataItem Aurora() => uc.getListView().Items.Single(i => ((CSoggettoFiscale)i.DataBoundItem).nome == "Condominio Aurora");
                string[] Spuntati() => uc.getListView().Items.Where(i => i.CheckState == Telerik.WinControls.Enumerations.ToggleState.On).Select(i => ((CSoggettoFiscale)i.DataBoundItem).nome).ToArray();

                Aurora().CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
                CliccaMostraTutti();
                Assert.Equal(new[] { "Condominio Aurora" }, Spuntati());

                // Removing the mark and reloading again checks the opposite case: the mark must
                // not return from what was kept on the first reload.
                Aurora().CheckState = Telerik.WinControls.Enumerations.ToggleState.Off;
                CliccaMostraTutti();
                Assert.Empty(Spuntati());
            });
        }

        // Menu di debug "Rimozione soggetti duplicati": per ogni codice fiscale resta un soggetto, quello inviato al crm più di recente
        [Fact]
        public void RimozioneSoggettiDuplicati_UnSoggettoPerCodiceFiscale()
        {
            // The shared settings are swapped for a fresh CConfigurazione holding only this
            // profile, so no other profile affects the result; the previous object is restored
            // after the UI part.
            CConfigurazione precedente = AppCaronte.Session.settings;
            var profilo = new CConfigurazioneProfiloCaronte { nome = "Studio Rossi" };
            // Two subjects share a code, and the one sent to the crm later must survive. The final
            // assertion also fixes the order of the survivors: Boreale, then Aurora.
            profilo.listaCondominiAmministrati.AddRange(new[] {
                new CSoggettoFiscale("Aurora vecchio", "80012345676") { dataora_ultimo_invio_crm = new DateTime(2024, 1, 1) },
                new CSoggettoFiscale("Boreale", "90011112225"),
                new CSoggettoFiscale("Aurora", "80012345676") { dataora_ultimo_invio_crm = new DateTime(2025, 1, 1) } });
            AppCaronte.Session.settings = new CConfigurazione();
            AppCaronte.Session.settings.lstProfili.Add(profilo);

            ThreadUI.Esegui(() =>
            {
                using var chiudiMessaggi = ThreadUI.RispondiAlleFinestre();
                using var frm = new FrmIniziale();
                Membro(frm, "rimozioneSoggettiDuplicatiToolStripMenuItem_Click", frm, EventArgs.Empty);
            });
            AppCaronte.Session.settings = precedente;

            Assert.Equal(new[] { "Boreale", "Aurora" }, profilo.listaCondominiAmministrati.Select(s => s.nome));
        }
    }
}
