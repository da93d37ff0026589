/*
 * Runs the tree's test wizard inside FrmIniziale on the ThreadUI thread. It presses Next and Back
 * through the wizard engine the way the page buttons do, and records the id of the page on screen
 * after each step. The recorded sequence shows that validation keeps the wizard on the database
 * page while the port is empty. Two more checks cover shared state: the server address set on the
 * engine appears in a page field, and going back shows the port that was typed.
 */
using System.Windows.Forms;
using SolteDex.Classi;
using TestScrapingLauncher;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using TestScrapingLauncher.Forms.Controlli.Wizards.TestWizard;
using Xunit;

namespace Caronte.Tests
{
    public class WizardEngineTests
    {
        // Il wizard di test dell'albero (CWizardTest) nella zona centrale di FrmIniziale, con il ciclo dei messaggi WinForms;
        // Avanti/Indietro come i pulsanti della pagina: il motore decide, la pagina si chiude, il motore mostra la seguente.
        [Fact]
        public void WizardTest_AvantiIndietroEFine_ConValidazioneCheRifiutaLaPortaVuota()
        {
            List<string> pagine = new List<string>();
            string portaTornandoIndietro = null, serverLetto = null;
            CEsitoOperazione esito = null;

            ThreadUI.Esegui(async () =>
            {
                FrmIniziale frm = new FrmIniziale();
                // The page shown is the last wizard page in RenderingZone; after the wizard closes
                // there is none and this returns null.
                UcWizardPageBase Pagina() => frm.RenderingZone.Controls.OfType<UcWizardPageBase>().LastOrDefault();
                string Campo(string pNome) => Pagina().Controls.Find(pNome, true)[0].Text;
                // The page is closed with ChiudiOK only when the engine accepts the move. A
                // refused move leaves the same page, so its id is recorded again. The 100 ms delay
                // gives the engine time to show the next page before the id is read.
                async Task Premi(bool pAvanti)
                {
                    UcWizardPageBase pagina = Pagina();
                    if ((pAvanti ? await pagina.WizardEngine.VaiAvanti() : await pagina.WizardEngine.VaiIndietro()).IsOk)
                    {
                        await pagina.ChiudiOK();
                    }
                    await Task.Delay(100);
                    pagine.Add(Pagina()?.Id ?? "chiuso");
                }

                // il messaggio che la pagina 1 mostra entrando: lo chiude questo timer
                System.Windows.Forms.Timer dialoghi = new System.Windows.Forms.Timer { Interval = 50 };
                // Unlike RispondiAlleFinestre, this closes every modal form every 50 ms, without
                // checking InvokeRequired.
                dialoghi.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
                dialoghi.Start();
                // The wizard type is found by its full name in the assembly of CStatoWizardTest
                // and created through reflection.
                Type tipoWizard = typeof(CStatoWizardTest).Assembly.GetType("TestScrapingLauncher.Forms.Controlli.Wizards.TestWizard.CWizardTest");
                object wizard = Activator.CreateInstance(tipoWizard);
                // AvviaWizard is started but not awaited here; its task is awaited only after the
                // last press.
                Task<CEsitoOperazione> fine = (Task<CEsitoOperazione>)tipoWizard.GetMethod("AvviaWizard").Invoke(wizard, new object[] { frm, frm });
                ((CWizardEngine<CStatoWizardTest>)tipoWizard.GetProperty("MotoreWizard").GetValue(wizard)).Stato.IndirizzoDelServer = "db.locale";
                // The server address is written into the engine state before the first page leads
                // to the database page, where txtIndirizzoServer is expected to show it.
                await Task.Delay(100);
                pagine.Add(Pagina().Id);

                await Premi(true);
                serverLetto = Campo("txtIndirizzoServer");
                // With the port empty the engine refuses, so ConnessioneDB is recorded a second
                // time.
                await Premi(true); // porta vuota
                Pagina().Controls.Find("txtPortaServer", true)[0].Text = "5432";
                await Premi(true);
                // Going back from DestinazioneBackup returns to ConnessioneDB, whose port field
                // must still hold 5432.
                await Premi(false);
                portaTornandoIndietro = Campo("txtPortaServer");
                await Premi(true);
                await Premi(true);
                await Premi(true);
                // The press on PaginaFinale ends the wizard, so "chiuso" is recorded and the start
                // task completes.
                await Premi(true); // Fine
                esito = await fine;
                dialoghi.Stop();
            });

            // Nine entries: the first page shown, then one per press, eight in all.
            Assert.Equal(new[] { "PaginaIniziale", "ConnessioneDB", "ConnessioneDB", "DestinazioneBackup", "ConnessioneDB",
                                 "DestinazioneBackup", "EsecuzioneBackup", "PaginaFinale", "chiuso" }, pagine);
            Assert.Equal("db.locale", serverLetto);      // lo stato è condiviso con le pagine
            Assert.Equal("5432", portaTornandoIndietro); // tornando indietro la pagina ha i dati inseriti
            Assert.True(esito.IsOk, esito.descrizione);
        }
    }
}
