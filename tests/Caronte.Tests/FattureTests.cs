/*
 * Two tests on electronic invoices, each working in its own temporary folder from CartellaNuova.
 * The first saves two invoices to the CLiteDB archive, then searches them by month and by
 * issued/received type, reads back the stored XML and deletes the matches. The second signs the
 * invoice XML from ScriviFattura with openssl into a CMS .p7m. It converts both files to PDF and
 * reads the PDF text back with pdftotext.
 */
using System.Diagnostics;
using MelreRenDLL.Classi.Dati;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using TestScrapingLauncher.Classi;
using Xunit;

namespace Caronte.Tests
{
    public class FattureTests : DatiUtenteDaParte
    {
        /// <summary>
        /// Writes a minimal one-line invoice: taxable 100.00 plus 22% VAT of 22.00 gives the 122.00
        /// total that the PDF test looks for.
        /// </summary>
        private static string ScriviFattura(string pCartella) 
        {
            string xml = Path.Combine(pCartella, "IT01234567890_00001.xml");
            File.WriteAllText(xml, @"<?xml version=""1.0"" encoding=""UTF-8""?>
<p:FatturaElettronica versione=""FPR12"" xmlns:p=""http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2""><FatturaElettronicaHeader>
<CedentePrestatore><DatiAnagrafici><IdFiscaleIVA><IdPaese>IT</IdPaese><IdCodice>01234567890</IdCodice></IdFiscaleIVA><Anagrafica><Denominazione>Idraulica Verdi srl</Denominazione></Anagrafica></DatiAnagrafici></CedentePrestatore>
<CessionarioCommittente><DatiAnagrafici><CodiceFiscale>80012345678</CodiceFiscale><Anagrafica><Denominazione>Condominio Aurora</Denominazione></Anagrafica></DatiAnagrafici></CessionarioCommittente>
</FatturaElettronicaHeader><FatturaElettronicaBody>
<DatiGenerali><DatiGeneraliDocumento><TipoDocumento>TD01</TipoDocumento><Divisa>EUR</Divisa><Data>2025-03-10</Data><Numero>17/A</Numero><ImportoTotaleDocumento>122.00</ImportoTotaleDocumento></DatiGeneraliDocumento></DatiGenerali>
<DatiBeniServizi><DettaglioLinee><NumeroLinea>1</NumeroLinea><Descrizione>Riparazione colonna di scarico</Descrizione><PrezzoUnitario>100.00</PrezzoUnitario><PrezzoTotale>100.00</PrezzoTotale><AliquotaIVA>22.00</AliquotaIVA></DettaglioLinee>
<DatiRiepilogo><AliquotaIVA>22.00</AliquotaIVA><ImponibileImporto>100.00</ImponibileImporto><Imposta>22.00</Imposta></DatiRiepilogo></DatiBeniServizi>
</FatturaElettronicaBody></p:FatturaElettronica>");
            return xml;
        }

        /// <summary>
        /// The Guid in "N" format (32 hex digits, no hyphens) keeps the folders of parallel or
        /// repeated runs apart.
        /// </summary>
        private static string CartellaNuova()
        {
            string cartella = Path.Combine(Path.GetTempPath(), "fatture-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cartella);
            return cartella;
        }

        // Archivio fatture (UcConsultazioneFatture): le fatture salvate si trovano per profilo, date ed emesse/ricevute, con il loro XML
        // dal file storage, e si eliminano
        [Fact]
        public async Task ArchivioFatture_RicercaPerFiltroFileXmlEdEliminazione()
        {
            string cartella = CartellaNuova();
            CLiteDB archivio = new CLiteDB();
            // Both invoices share the same profile and parties, so only number, type, date and XML
            // path set them apart in searches.
            CDatiFattura Fattura(string pNumero, string pEmessaRicevuta, DateTime pData, string pXml) => new CDatiFattura
            {
                IdProfilo = "000123", IdSoggettoFiscale = "80012345678", IdCessionarioCommittente = "80012345678", IdCedentePrestatore = "01234567890",
                NumeroFattura = pNumero, EmessaRicevuta = pEmessaRicevuta, DataEmissione = pData, PercorsoFileXmlScaricato = pXml
            };
            CDatiFattura ricevuta = Fattura("17/A", "R", new DateTime(2025, 3, 10), ScriviFattura(cartella));
            Assert.True((await archivio.SalvaFattura(ricevuta)).IsOk);
            // The issued invoice has no XML path and is only there to be found, or left out, by
            // the filters.
            Assert.True((await archivio.SalvaFattura(Fattura("3", "E", new DateTime(2025, 5, 2), ""))).IsOk);

            // The range covers a whole month, from the first day to one tick before the next
            // month's first day. For month 3 that is 2025-03-01 00:00 to 2025-03-31
            // 23:59:59.9999999. pMese + 1 must be a valid month, so only months 1 to 11 work.
            async Task<List<CDatiFattura>> Cerca(string pEmesseRicevute, int pMese) => (await archivio.GetFatture(new CFiltroRicercaFatture
            {
                IdProfilo = "000123", EmesseRicevute = pEmesseRicevute, TipoDataFiltro = "E",
                DataDa = new DateTime(2025, pMese, 1), DataA = new DateTime(2025, pMese + 1, 1).AddTicks(-1)
            })).datoAggiuntivo;
            Assert.Equal("17/A", Assert.Single(await Cerca("R", 3)).NumeroFattura);
            Assert.Empty(await Cerca("E", 3));
            // An empty type filter still returns the May invoice, so the empty string matches both
            // issued and received invoices.
            Assert.Equal("3", Assert.Single(await Cerca("", 5)).NumeroFattura);

            string copia = Path.Combine(cartella, "copia.xml");
            // The XML is read from the archive's file storage into a new path, and the supplier
            // name proves it is the saved invoice.
            Assert.True((await archivio.GetFileXmlFattura((await Cerca("R", 3))[0], copia)).IsOk);
            Assert.Contains("Idraulica Verdi srl", File.ReadAllText(copia));

            // Only the March received invoice is deleted; the search by profile alone then finds
            // just the issued one.
            Assert.True((await archivio.EliminaFatture(await Cerca("R", 3))).IsOk);
            Assert.Empty(await Cerca("R", 3));
            Assert.Single((await archivio.GetFatture("000123")).datoAggiuntivo);
            Directory.Delete(cartella, true);
        }

        // La fattura XML e la stessa firmata (.p7m, estratta con Utils/openssl.exe) diventano PDF (Utils/fatturaordinaria.xsl e
        // Utils/wkhtmltopdf.exe) con il fornitore e il totale
        [Fact]
        public async Task ConvertXMLtoPdf_FatturaXmlEFirmataP7m_PdfConFornitoreETotale()
        {
            string cartella = CartellaNuova();
            string xml = ScriviFattura(cartella);
            string p7m = Path.Combine(cartella, "IT01234567890_00002.xml.p7m");
            // Runs each tool in the temporary folder, so relative names such as k.pem, c.pem and
            // testo.txt end up there, and fails the test on a non-zero exit code.
            void Esegui(string pProgramma, string pArgomenti)
            {
                using Process processo = Process.Start(new ProcessStartInfo(pProgramma, pArgomenti) { UseShellExecute = false, WorkingDirectory = cartella });
                processo.WaitForExit();
                Assert.Equal(0, processo.ExitCode);
            }
            // A self-signed certificate and key valid for one day, enough to produce a signature.
            Esegui("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -subj /CN=Prova -days 1");
            // -nodetach embeds the XML in the DER signature, so the conversion has to extract it
            // before rendering.
            Esegui("openssl", $"cms -sign -in {xml} -signer c.pem -inkey k.pem -outform DER -nodetach -binary -out {p7m}");

            // The plain XML and its signed copy must give the same visible text.
            foreach (string file in new[] { xml, p7m })
            {
                CEsitoOperazione<string> esito = await new CConvertitoreFileFattura().ConvertXMLtoPdf(file);

                Assert.True(esito.IsOk, esito.descrizione);
                // The converter returns the PDF path in datoAggiuntivo; pdftotext turns it into
                // text for the checks.
                Esegui("pdftotext", $"{esito.datoAggiuntivo} testo.txt");
                string testo = File.ReadAllText(Path.Combine(cartella, "testo.txt"));
                Assert.Contains("Idraulica Verdi srl", testo);
                Assert.Contains("122.00", testo);
            }
            Directory.Delete(cartella, true);
        }
    }
}
