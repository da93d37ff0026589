/*
 * Two tests read spreadsheets built on the fly with NPOI through the program's file layouts. The
 * first reads an owners sheet with CFileAnagraficheDanea1 and wraps the names in a
 * CReqImportDatiPerGeco. It runs CGestoreImportDatiGeco on the UI thread with a browser window,
 * then checks the CSV files written to the output folder. The second reads a land-registry sheet
 * with CFileMrDoc and checks the details it extracts, including a continuation row and a missing
 * row.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using NPOI.XSSF.UserModel;
using SolteDex;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.TracciatiFiles;
using Xunit;

namespace Caronte.Tests
{
    public class ImportDatiGecoTests
    {
        [Fact]
        public async Task AnagraficheDanea_DiventanoIFileCsvPerGeco()
        {
            // File anagrafiche Danea (33 colonne): due proprietari dell'edificio A
            string cartella = Path.Combine(Path.GetTempPath(), "geco-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cartella);
            string xlsx = Path.Combine(cartella, "anagrafiche.xlsx");
            var workbook = new XSSFWorkbook();
            var foglio = workbook.CreateSheet();
            string[] titoli = { "Palazzina", "Gruppo unità", "Progressivo", "Piano", "Interno" };
            string[][] persone = {
                new[] { "A", "1", "1", "1", "1", "", "Appartamento", "Pr", "", "Rossi Mario", "", "Via Roma 1", "00100", "Roma", "RM", "IT", "", "", "", "", "", "", "RSSMRA70A01H501U" },
                new[] { "A", "1", "2", "2", "2", "", "Garage", "Pr", "", "Bianchi Anna", "", "Via Roma 1", "00100", "Roma", "RM", "IT", "", "", "", "", "", "", "BNCNNA75B41H501X" } };
            // Row 0 holds the headers and rows 1 to persone.Length the people, so the bound is
            // inclusive. Headers past the five named ones become "Colonna n", and missing person
            // cells are written empty to fill all 33 columns.
            for (int r = 0; r <= persone.Length; r++)
            {
                var riga = foglio.CreateRow(r);
                for (int c = 0; c < 33; c++)
                    riga.CreateCell(c).SetCellValue(r == 0 ? (c < titoli.Length ? titoli[c] : "Colonna " + c) : (c < persone[r - 1].Length ? persone[r - 1][c] : ""));
            }
            using (var fs = File.Create(xlsx))
                workbook.Write(fs);

            // The people read here become AnagraficheUlteriori in the request; the condominium
            // comes separately from the CSV list.
            var lettura = await new CFileAnagraficheDanea1().LetturaDati<CRisultatoLetturaAnagrafiche>(xlsx, new CTracciatoLeggiDatiContextBase());
            // Land-registry checks are turned off, so the import uses only the file data.
            var request = new CReqImportDatiPerGeco()
            {
                Profilo = new CConfigurazioneProfilo(),
                TipoFileAna = SoftwareImportAnagraficheEnum.MILLESIMO_DANEA1,
                AnagraficheUlteriori = lettura.datoAggiuntivo.Nominativi,
                Condomini = new List<CCondominioCSV>() { new CCondominioCSV() { codice = "C80012345678", c_fisc = "80012345678", nome = "Condominio Aurora" } },
                CartellaDoveSalvareFile = cartella,
                EffettuaVerificheCatastoAdE = false,
            };

            // Come FrmIniziale crea la finestra del browser, sul thread delle finestre; WebView2 non c'è e l'import dai file non ne ha bisogno
            CEsitoOperazione esito = null;
            // esito is set inside the UI-thread call and read only after Esegui returns.
            ThreadUI.Esegui(async () =>
            {
                using (FrmEdge finestraBrowser = new FrmEdge(MelreRenDLL.CGestoreBrowser.ChiaveGeco.ToString()))
                    esito = await new CGestoreImportDatiGeco(finestraBrowser).ImportazioneDatiDaAltroGestionale(request);
            });

            // fileProdotto is the folder where the import wrote its CSV files.
            string[] Righe(string nome) => File.ReadAllLines(Path.Combine(esito.fileProdotto, nome));
            // Index 1 is the first line after the header, which must start with the condominium
            // code.
            Assert.Contains("C80012345678;", Righe("condomini.csv")[1]);
            // Three lines: a header plus one for each unit of the two owners.
            Assert.Equal(3, Righe("ui.csv").Length);
            // The garage unit is written with the GAR type, and its line ends with its owner's tax
            // code.
            Assert.Contains(Righe("ui.csv"), r => r.Contains(";GAR;") && r.EndsWith("BNCNNA75B41H501X;"));
            // The sixth field of each name line keeps the tax codes in sheet order.
            Assert.Equal(new[] { "RSSMRA70A01H501U", "BNCNNA75B41H501X" }, Righe("nominativi.csv").Skip(1).Select(r => r.Split(';')[5]));
            Assert.Equal(2, Righe("esercizi.csv").Length);
            Assert.Single(Righe("piano_dei_conti.csv"));
            Directory.Delete(cartella, true);
        }

        // File MR DOC: rendita con il separatore delle migliaia, secondo proprietario nella riga sotto l'unità (ne prende civico e piano),
        // una riga mai scritta tra le unità
        [Fact]
        public async Task MrDoc_RenditaConLeMigliaia_ProprietarioSottoLUnita_RigaMancante()
        {
            string xlsx = Path.Combine(Path.GetTempPath(), "mrdoc-" + Guid.NewGuid().ToString("N") + ".xlsx");
            var workbook = new XSSFWorkbook();
            var foglio = workbook.CreateSheet();
            // Writes only the cells given, so omitted rows and cells do not exist in the sheet.
            void Riga(int pRiga, params string[] pCelle)
            {
                var riga = foglio.CreateRow(pRiga);
                for (int c = 0; c < pCelle.Length; c++)
                    riga.CreateCell(c).SetCellValue(pCelle[c]);
            }
            Riga(0, "Cod_cond", "CF_cond", "Nome_cond");
            Riga(1, "C001", "80012345678", "Condominio Aurora");
            // Header row of the unit table, 18 columns, after the condominium block in rows 0 and
            // 1.
            Riga(2, Enumerable.Range(1, 18).Select(c => "Colonna " + c).ToArray());
            // Rendita is written with a currency prefix and a dot as thousands separator; the
            // address holds the street number and the floor.
            Riga(3, "1", "10", "200", "3", "VIA ROMA n. 5 Piano 2", "", "A/2", "3", "5 vani", "Euro 1.234,56", "", "", "", "ROSSI MARIO", "RSSMRA70A01H501U", "Proprieta'", "1/2", "");
            // A row with only owner fields belongs to the unit above it.
            Riga(4, "", "", "", "", "", "", "", "", "", "", "", "", "", "BIANCHI ANNA", "BNCNNA75B41H501X", "Proprieta'", "1/2", "");
            // Row 5 is never created, so the reader must go past a missing row to reach the second
            // unit.
            Riga(6, "2", "10", "200", "4", "VIA ROMA n. 5 Piano 1", "", "C/6", "1", "15 mq", "Euro 80,00", "", "", "", "ROSSI MARIO", "RSSMRA70A01H501U", "Proprieta'", "1/1", "");
            using (var fs = File.Create(xlsx))
                workbook.Write(fs);

            // The read context needs at least one profile to process, so an empty one is added.
            var lettura = await new CFileMrDoc().LetturaDati<CRisultatoLetturaMrDoc>(xlsx, new CTracciatoLeggiDatiContextMrDoc { ProfiliDaElaborare = { new CConfigurazioneProfiloCaronte() } });
            File.Delete(xlsx);

            var dettagli = lettura.datoAggiuntivo.Dettagli;
            // Three details: the two owners of unit 1, then the single owner of unit 2.
            Assert.Equal(new[] { "RSSMRA70A01H501U", "BNCNNA75B41H501X", "RSSMRA70A01H501U" }, dettagli.Select(d => d.CodiceFiscale));
            // "Euro 1.234,56" becomes "1234,56": the prefix and the thousands dot go, the decimal
            // comma stays, and the continuation row gets the same value.
            Assert.Equal(new[] { "1234,56", "1234,56", "80,00" }, dettagli.Select(d => d.Rendita));
            // The second owner takes street number 5 and floor 2 from "VIA ROMA n. 5 Piano 2" of
            // the unit above.
            Assert.Equal(("5", "2"), (dettagli[1].Civico, dettagli[1].Piano));
        }
    }
}
