/*
 * Each test inherits ConServerApi, so xUnit gives it its own stub server, port and data folder,
 * created in the constructor and deleted in Dispose. The tests call the program's communication
 * code and then check both the returned outcome and the files the stub left under cartellaDati:
 * tickets, fiscal files, the condominium list and invoices. Because every folder starts empty, the
 * first ticket or file received gets protocol or id 1. Private members of CLFiscali, CLFatture and
 * CLancioOperazioneBase are reached by reflection to run single steps of an operation.
 */
using System.IO.Compression;
using System.Reflection;
using System.Xml.Serialization;
using Fiscali;
using MelreRenDLL;
using SolteDex;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using SolteDex.Classi.Ticket;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms;
using Xunit;

namespace Caronte.Tests
{
    // I lavori che passano dal web service del produttore, contro il suo sostituto (stubs/ServerApi)
    public class WebServiceTests : ConServerApi
    {
        [Fact]
        public async Task TicketCed_ConAllegato_RegistratoDalCrm()
        {
            // The attachment lives in the data folder, so Dispose removes it with everything else.
            string allegato = Path.Combine(cartellaDati, "pratica.txt");
            File.WriteAllText(allegato, "nuovo condominio");

            // The ticket is sent with licence code and password, the Segreteria group and medium
            // priority, plus the attachment path list.
            CEsitoOperazione esito = await new CGestioneTicketCrm().CreazioneTicketCrm("000100", "pwd", "Richiesta preventivo pratica", "Pratica fiscale",
                new List<string> { allegato }, GruppiTicketEnum.Segreteria, PrioritaTicketEnum.Media, false, false, true);

            Assert.True(esito.IsOk, esito.descrizione);
            Assert.Equal("Ticket inviato", ((CRispostaJsonApiCrm)esito.datoAggiuntivo).contents);
            // The stub keeps the attachment under ticket/1 with its original name and content.
            Assert.Equal("nuovo condominio", File.ReadAllText(Path.Combine(cartellaDati, "ticket", "1", "pratica.txt")));
            // The Segreteria group reaches the CRM as group code TCK_TMX_SGR.
            Assert.Contains("\"codice_gruppo\": \"TCK_TMX_SGR\"", File.ReadAllText(Path.Combine(cartellaDati, "ticket", "1", "ticket.json")));
        }

        [Fact]
        public async Task InvioFileTelematico_RicevutaConIlProtocollo()
        {
            string file = Path.Combine(cartellaDati, "CU2024.zip");
            // The content is six bytes, which is the size the stub reports in its receipt text
            // below.
            File.WriteAllBytes(file, new byte[] { 0x50, 0x4b, 0x05, 0x06, 0, 0 });

            var esito = await AppCaronte.Session.GestoreComunicazioni.InvioFileTelematico("000100", "pwd", TipoFileFiscaleEnum.cu, file, 2024);

            Assert.True(esito.IsOk, esito.descrizione);
            Assert.True(esito.datoAggiuntivo.Esito.IsOk);
            // The receipt repeats the file name, the CU type, the size and protocol 1, the first
            // in a fresh folder.
            Assert.Equal("File CU2024.zip (CU, 6 byte) ricevuto con protocollo 1", esito.datoAggiuntivo.Esito.descrizione);
            // The stub stores the bytes unchanged under fiscali/1.
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(cartellaDati, "fiscali", "1", "CU2024.zip")));
        }

        // Invio CU / 770 / CS (CLFiscali): il 770 scritto dal programma, con due sostituti, letto come fa PreElaborazione è un 770;
        // OperazioneAsync lo comprime e lo invia, e la ricevuta con il protocollo è il risultato mostrato
        [Fact]
        public async Task InvioFileTelematico_Il770_RiconosciutoEInviatoCome770()
        {
            var tracciato = CFiscali.CreaTracciatoADE(2026, TipoFornituraADE.ModelloSTLP).Dato;
            // Two substitutes make a file with more than one condominium.
            Assert.True(tracciato.Importa(Modello770Tests.Sorgente("90012345678", "80012345676")).IsOK);
            string file = Path.Combine(cartellaDati, "770_2026.txt");
            Assert.True(tracciato.SalvaFile(file).IsOK);
            const BindingFlags PRIVATO = BindingFlags.NonPublic | BindingFlags.Instance;
            var fiscali = new CLFiscali();
            // These steps copy what PreElaborazione does, in order. First the private path is set,
            // then the file is read as a track, then its TipoFornitura is converted and stored in
            // _tipoFileFiscale. OperazioneAsync reads both fields, so they must be set before it
            // runs.
            typeof(CLFiscali).GetField("_percorsoFileTelematico", PRIVATO).SetValue(fiscali, file);
            var letto = ((CEsitoOperazione<CTracciatoADE>)typeof(CLFiscali).GetMethod("LetturaFileTelematico", PRIVATO).Invoke(fiscali, null)).datoAggiuntivo;
            typeof(CLFiscali).GetField("_tipoFileFiscale", PRIVATO).SetValue(fiscali, typeof(CLFiscali).GetMethod("ConvertiTipoFileFiscale", PRIVATO).Invoke(fiscali, new object[] { letto.TipoFornitura }));

            // The first argument is left null; the profile only supplies the licence code and
            // password.
            var esito = await (Task<CEsitoOperazione>)typeof(CLFiscali).GetMethod("OperazioneAsync", PRIVATO)
                .Invoke(fiscali, new object[] { null, new CConfigurazioneProfiloCaronte { codice_licenza = "000100", password_licenza = "pwd" } });

            Assert.True(esito.IsOk, esito.descrizione);
            // There is one sub-outcome. It is sent as a zip named invio_file_telematico plus
            // digits, and the stub recognises it as a 770.
            Assert.Matches(@"^File invio_file_telematico\d+\.zip \(770, \d+ byte\) ricevuto con protocollo 1$", Assert.Single(esito.listaSottoEsiti).descrizione);
            using ZipArchive zip = ZipFile.OpenRead(Directory.GetFiles(Path.Combine(cartellaDati, "fiscali", "1"), "*.zip").Single());
            using StreamReader inviato = new StreamReader(zip.GetEntry("770_2026.txt").Open());
            // The zip entry keeps the original file name and its text matches the saved 770
            // exactly.
            Assert.Equal(File.ReadAllText(file), inviato.ReadToEnd());
        }

        [Fact]
        public async Task InviaSoggettiFiscali_IlCrmLiContaELiConserva()
        {
            // Two condominiums are serialized with XmlSerializer into the licence XML file whose
            // path is then passed to the send.
            var licenze = new AttivazioneLicenzeXML { licenza = new LicenzaXML { codice = "000100", password = "pwd", ragionesociale = "Studio Rossi" } };
            licenze.condomini.Add(new CSoggettoFiscale("Condominio Via Roma", "80012345678"));
            licenze.condomini.Add(new CSoggettoFiscale("Condominio Via Po", "80087654321"));
            string file = Path.Combine(cartellaDati, "lista_condomini_000100.xml");
            using (var stream = File.Create(file))
            {
                new XmlSerializer(typeof(AttivazioneLicenzeXML)).Serialize(stream, licenze);
            }

            var esito = await AppCaronte.Session.GestoreComunicazioni.InviaSoggettiFiscali("000100", "pwd", file, true);

            Assert.True(esito.IsOk, esito.descrizione);
            // The CRM answer counts the two subjects received.
            Assert.Contains("Ricevuti 2 soggetti fiscali", esito.datoAggiuntivo);
            // The stub keeps the list under condomini, named after the licence code.
            Assert.Contains("80087654321", File.ReadAllText(Path.Combine(cartellaDati, "condomini", "000100.xml")));
        }

        /// <summary>
        /// Writes a minimal electronic invoice XML into fatture/&lt;committente&gt;/&lt;nome&gt;
        /// under the data folder, which is where the SDI test looks for it. Only the supplier VAT
        /// code, the TD01 type, the date and the number are filled in.
        /// </summary>
        private void ScriviFattura(string pCommittente, string pNome, string pData, string pNumero)
        {
            Directory.CreateDirectory(Path.Combine(cartellaDati, "fatture", pCommittente));
            File.WriteAllText(Path.Combine(cartellaDati, "fatture", pCommittente, pNome),
                "<p:FatturaElettronica xmlns:p=\"http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2\" versione=\"FPR12\"><FatturaElettronicaHeader>" +
                "<CedentePrestatore><DatiAnagrafici><IdFiscaleIVA><IdPaese>IT</IdPaese><IdCodice>01234567890</IdCodice></IdFiscaleIVA></DatiAnagrafici></CedentePrestatore>" +
                "</FatturaElettronicaHeader><FatturaElettronicaBody><DatiGenerali><DatiGeneraliDocumento><TipoDocumento>TD01</TipoDocumento>" +
                $"<Data>{pData}</Data><Numero>{pNumero}</Numero></DatiGeneraliDocumento></DatiGenerali></FatturaElettronicaBody></p:FatturaElettronica>");
        }

        // Il canale SDI dello scarico fatture (CLFatture.GestioneDownloadFattureDaSDI): elenco del soggetto nel periodo, zip, fatture nella cartella
        // e, con l'archiviazione attiva, nell'archivio fatture (caronte.db messo da parte)
        [Fact]
        public void FattureSdi_ElencateEScaricatePerSoggettoEPeriodo_EArchiviate()
        {
            // The using disposes DatiUtenteDaParte when the test ends.
            using var datiUtente = new DatiUtenteDaParte();
            // Archiving is switched on so downloaded invoices also go to the local archive; it is
            // switched off again at the end because settings are shared.
            AppCaronte.Session.settings.AttivaArchiviazioneFatture = true;
            // Only the first invoice matches both the subject (80012345678) and the period
            // (January 1 to March 31, 2024). The second is dated May and the third belongs to
            // another committente, so exactly one download is expected.
            ScriviFattura("80012345678", "IT01234567890_00001.xml", "2024-02-10", "7/A");
            ScriviFattura("80012345678", "IT01234567890_00002.xml", "2024-05-10", "9/A");
            ScriviFattura("80099999999", "IT01234567890_00003.xml", "2024-02-11", "8/A");
            string cartella = Path.Combine(cartellaDati, "scaricate");
            ThreadUI.Esegui(async () =>
            {
                // FrmIniziale gets a browser window before the operation is instantiated with it
                // as its owner form.
                using var frm = new FrmIniziale { FinestraBrowser = new FrmEdge(CGestoreBrowser.ChiaveGeco.ToString()) };
                // The factory is given the operation enum and the settings; its result is cast to
                // CLFatture.
                var fatture = (CLFatture)CLancioOperazioneBase.IstanziaOperazione("Prova", OperazioniDisponibiliEnum.downloadFattureElettroniche, null, AppCaronte.Session.settings, frm);
                fatture.IstanziaEPrelevaParametriDefault(); // come Esegui, senza parametri dati dal lancio
                const BindingFlags PRIVATO = BindingFlags.NonPublic | BindingFlags.Instance;
                // The launch parameters are injected into the private base field: the period, the
                // SDI channel and the destination folder.
                typeof(CLancioOperazioneBase).GetField("parametriLancioAggiuntivi", PRIVATO).SetValue(fatture, new CRispostaParametriLancio
                {
                    dallaData = new DateTime(2024, 1, 1), allaData = new DateTime(2024, 3, 31), CanaleScaricoFatture = CanaleScaricoFattureEnum.CanaleSDI, Cartella = cartella
                });
                var profilo = new CConfigurazioneProfiloCaronte { nome = "Studio Rossi", codice_licenza = "000100", password_licenza = "pwd" };
                // The credentials limit the download to a single subject code.
                var credenziali = new CCredenzialiCorrenti(profilo) { listaCFPivaSoggettiFiscali = new List<string> { "80012345678" } };

                var esito = await (Task<CEsitoOperazione<List<string>>>)typeof(CLFatture).GetMethod("GestioneDownloadFattureDaSDI", PRIVATO).Invoke(fatture, new object[] { profilo, credenziali });

                Assert.True(esito.IsOk, esito.descrizione);
                // The downloaded invoices are read from the protected DatiAggiuntivi property of
                // the base class.
                var scaricate = (List<CDatiFattura>)typeof(CLancioOperazioneBase).GetProperty("DatiAggiuntivi", PRIVATO).GetValue(fatture);
                CDatiFattura fattura = Assert.Single(scaricate);
                Assert.Equal("7/A", fattura.NumeroFattura);
                Assert.Equal(new DateTime(2024, 2, 10), fattura.DataEmissione);
                // The saved file carries a "1_" prefix in front of its SDI name.
                Assert.Equal(new[] { "1_IT01234567890_00001.xml" }, Directory.GetFiles(cartella).Select(Path.GetFileName));
                // The archive, queried by licence code, holds the same invoice together with its
                // committente code.
                CDatiFattura archiviata = Assert.Single((await new CLiteDB().GetFatture("000100")).datoAggiuntivo);
                Assert.Equal(("7/A", "80012345678"), (archiviata.NumeroFattura, archiviata.IdCessionarioCommittente));
            });
            AppCaronte.Session.settings.AttivaArchiviazioneFatture = false;
        }
    }
}
