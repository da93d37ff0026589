/*
 * Exercises the supplier DURC flow against the substitute services: CGestioneDurc records a status
 * request, CRestApiHelperDurc plays the service side by listing pending practices and uploading
 * the certificate, and a second request then reads the result back. It also checks that the status
 * reaches invoice rows in UcListaFatture and that FrmChiediDurc sends the request as mail. Files
 * such as the PDF and the mailbox live under cartellaDati from ConServerApi. The UI tests run
 * inside ThreadUI.Esegui and answer windows through a RispondiAlleFinestre callback, so that
 * callback depends on the order in which the dialogs appear.
 */
using System.Diagnostics;
using System.Windows.Forms;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using Telerik.WinControls.UI;
using TestScrapingLauncher;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.API;
using TestScrapingLauncher.Forms;
using Xunit;

namespace Caronte.Tests
{
    // Il DURC dei fornitori contro l'API DURC sostituta (stubs/ServerApi) e la casella PEC sostituta (stubs/Posta, aiosmtpd);
    // l'archivio DURC del programma è in caronte.db, messo da parte
    public class DurcTests : ConServerApi
    {
        private const string FORNITORE = "01234567897";
        /// <summary>
        /// xUnit creates a new instance for each test, so this object lives for one test and is
        /// disposed in Dispose before base.Dispose runs.
        /// </summary>
        private readonly DatiUtenteDaParte _datiUtente = new DatiUtenteDaParte();

        public override void Dispose()
        {
            _datiUtente.Dispose();
            base.Dispose();
        }

        // Lo stato chiesto registra la richiesta; il CAF la trova tra le pratiche e consegna il PDF; lo stato diventa valido, con il DURC
        [Fact]
        public async Task StatoDurc_RichiestaRegistrata_EvasaConIlPdf_PoiValido()
        {
            var profilo = new CConfigurazioneProfiloCaronte { codice_licenza = "000100", password_licenza = "pwd" };
            var fornitori = new List<CInfoFornitore> { new CInfoFornitore(FORNITORE, "Impresa Edile") };
            var gestione = new CGestioneDurc();
            var api = new CRestApiHelperDurc();

            // For a supplier with no record, the first request leaves it in RichiestaNuova, and
            // that request is then the only practice in the list the service side reads.
            Assert.True((await gestione.RichiediInfoDurcAPI(fornitori, profilo)).IsOk);
            Assert.Equal(CStatoDurcFornitoreEnum.RichiestaNuova, ((CDurcFornitori)gestione.getInfoDurc(FORNITORE).datoAggiuntivo).Stato);
            Assert.Equal(FORNITORE, Assert.Single(await api.GetElencoPratiche(CancellationToken.None)).cf);

            // Any text serves as the certificate; the same text is compared with the downloaded
            // copy below, so the upload must carry the file content unchanged.
            string pdf = Path.Combine(cartellaDati, "certificato-4711.pdf");
            File.WriteAllText(pdf, $"%PDF-1.4 DURC {FORNITORE}");
            Assert.True((await api.UploadDurc(pdf, CancellationToken.None)).Item1);
            // Once the certificate is uploaded, the practice is no longer pending.
            Assert.Empty(await api.GetElencoPratiche(CancellationToken.None));

            // The status is checked again only after a second, identical request, which is the
            // call expected to pick up the delivered certificate.
            Assert.True((await gestione.RichiediInfoDurcAPI(fornitori, profilo)).IsOk);
            Assert.Equal(CStatoDurcFornitoreEnum.Valido, ((CDurcFornitori)gestione.getInfoDurc(FORNITORE).datoAggiuntivo).Stato);
            // datoAggiuntivo holds the path of a local copy, which is deleted once the contents
            // have been compared.
            string scaricato = (string)gestione.GetFileDurc(FORNITORE).datoAggiuntivo;
            Assert.Equal(File.ReadAllText(pdf), File.ReadAllText(scaricato));
            File.Delete(scaricato);

            // The list query takes its dates as yyyy-MM-dd strings and filters by numeric status
            // codes; today as both bounds covers the request made above, and Single requires
            // exactly one valid one.
            string oggi = DateTime.Today.ToString("yyyy-MM-dd");
            var (esito, richieste) = await gestione.getTuttiInfoDurcAPI(new CRichiestaListaDurcAPI
            {
                cod_cliente = "000100", password = "pwd", da_data = oggi, a_data = oggi, stati = new List<int> { (int)CStatoDurcFornitoreEnum.Valido }
            });
            Assert.True(esito.IsOk, esito.descrizione);
            Assert.Equal(FORNITORE, Assert.Single(richieste).CodiceFiscalePiva);
        }

        // Fatture elettroniche con "Verifica il Durc": la lista delle fatture chiede all'API DURC lo stato dei fornitori prima di mostrarle
        // e lo porta alla fattura, nella prima colonna ("Stato Durc")
        [Fact]
        public void ListaFatture_StatoDurcDelFornitoreNellaFattura()
        {
            var profilo = new CConfigurazioneProfiloCaronte { nome = "Studio Rossi", codice_licenza = "000100", password_licenza = "pwd" };
            // MostraForm receives only the profile name, so the profile is added to the shared
            // settings for the test and removed at the end.
            AppCaronte.Session.settings.lstProfili.Add(profilo);
            ThreadUI.Esegui(async () =>
            {
                using var frm = new FrmIniziale();
                using var uc = new UcListaFatture(frm, OperazioniDisponibiliEnum.downloadFattureElettroniche, frm);
                var fatture = new List<CDatiFattura> { new CDatiFattura { NumeroFattura = "7/A", IdCedentePrestatore = FORNITORE, RagSocCedentePrestatore = "Impresa Edile" } };
                // The task is kept rather than awaited here, and is awaited only after
                // ChiudiAnnulla closes the list.
                Task<List<CDatiFattura>> mostrata = uc.MostraForm(fatture, true, profilo.nome);
                var lista = (RadListView)uc.Controls.Find("listViewDocumenti", true)[0];
                // Rows appear only after the DURC lookup; polling every 100 ms for at most 100
                // rounds gives up after about 10 seconds, and the Single below then fails.
                for (int i = 0; i < 100 && lista.Items.Count == 0; i++) await Task.Delay(100);

                Assert.Equal(CStatoDurcFornitoreEnum.RichiestaNuova, ((CDatiFattura)lista.Items.Single().DataBoundItem).InfoDurc?.Stato);
                Assert.Equal("Stato Durc", lista.Columns.First(c => c.Visible).HeaderText);
                await uc.ChiudiAnnulla();
                await mostrata;
            });
            AppCaronte.Session.settings.lstProfili.Remove(profilo);
        }

        // "Richiedi Durc..." (FrmChiediDurc): il fornitore senza DURC valido, confermata la richiesta, va via PEC alla casella del servizio
        // con il condominio scelto
        [Fact]
        public void RichiestaDurcDaFrmChiediDurc_ViaPecConICodiciFiscaliScelti()
        {
            string radice = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(radice, "Caronte.sln"))) radice = Path.GetDirectoryName(radice);
            int porta = Sostituti.PortaLibera();
            string casella = Path.Combine(cartellaDati, "posta");
            // The stub gets a free port and the mailbox folder as arguments; standard output is
            // redirected so its first line can serve as a readiness signal.
            using var posta = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"\"{Path.Combine(radice, "stubs", "Posta", "server_posta.py")}\" {porta} \"{casella}\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true
            });
            try
            {
                // ReadLine blocks until the stub prints that line, so no mail is sent before it is
                // listening.
                Assert.StartsWith("SMTP su", posta.StandardOutput.ReadLine());
                var profilo = new CConfigurazioneProfiloCaronte
                {
                    codice_licenza = "000100", password_licenza = "pwd", nome_mittente_smtp = "Studio Rossi", email_mittente_smtp = "studio@rossi.example",
                    server_smtp = "127.0.0.1", porta_smtp = porta, usa_tls_smtp = false, utente_smtp = "studio", password_smtp = "pwd"
                };
                profilo.listaCondominiAmministrati.Add(new CSoggettoFiscale("Condominio Aurora", "80012345676"));
                // With two condominiums, choosing index 1 proves that the selected one goes into
                // the message and not just the first.
                profilo.listaCondominiAmministrati.Add(new CSoggettoFiscale("Condominio Borea", "93012345670"));

                // il dialogo: fornitore, secondo condominio, Verifica; i messaggi (vuoi fare la richiesta?, richiesta inviata) con Sì
                int risposte = 0;
                ThreadUI.Esegui(() =>
                {
                    // For each window passed to the callback, any message box gets Yes and is
                    // counted. FrmChiediDurc with an empty code field is filled in, the second
                    // condominium is chosen and Verifica is clicked. Once two messages have been
                    // answered (the confirmation and the sent notice), the form is closed.
                    using var dialoghi = ThreadUI.RispondiAlleFinestre(f =>
                    {
                        if (!(f is FrmChiediDurc))
                        {
                            f.DialogResult = DialogResult.Yes;
                            risposte++;
                        }
                        else if (f.Controls.Find("txtCFPiva", true)[0].Text == "")
                        {
                            f.Controls.Find("txtCFPiva", true)[0].Text = FORNITORE;
                            ((ComboBox)f.Controls.Find("cmbCondominio", true)[0]).SelectedIndex = 1;
                            ((Button)f.Controls.Find("cmdVerificaDurc", true)[0]).PerformClick();
                        }
                        else if (risposte == 2)
                        {
                            f.Close();
                        }
                    });
                    new FrmChiediDurc(null).MostraForm(OperazioniDisponibiliEnum.verificaDurc, profilo);
                });

                // The message is read from the mailbox's new subfolder, and Single requires
                // exactly one mail.
                string messaggio = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(casella, "new"))));
                // The recipient comes from the shared pec_richieste_durc setting, and the body
                // must carry the chosen condominium's code and the supplier's code as key: value
                // lines.
                Assert.Contains("To: " + AppCaronte.Session.settings.pec_richieste_durc, messaggio);
                Assert.Contains("codice_fiscale_condominio: 93012345670", messaggio);
                Assert.Contains($"codice_fiscale_durc: {FORNITORE}", messaggio);
            }
            finally
            {
                // Kill in finally stops the stub even when an assertion fails.
                posta.Kill();
            }
        }
    }
}
