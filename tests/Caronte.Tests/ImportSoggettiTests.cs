/*
 * Imports condominiums into a profile from a CSV in the standard template and then from an Excel
 * sheet with the columns in another order. Both tables go through
 * ImportazioneCondominiTracciatoStandard, which reports errors per row and the count of imported
 * entries. The second import adds to the list left by the first.
 */
using MelreRenDLL.Classi.Dati.ImportDati;
using NPOI.XSSF.UserModel;
using SolteDex.Classi;
using Xunit;

namespace Caronte.Tests
{
    public class ImportSoggettiTests
    {
        [Fact]
        public void ModelloCsvEFoglioExcel_DiventanoSoggettiDelProfilo_RigaSenzaCodiceFiscaleRifiutata()
        {
            // The administrator's tax code is the one expected as legal representative when that
            // column of the row is empty.
            var profilo = new CConfigurazioneProfilo() { cf_piva_amm = "RSSMRA70A01H501U" };
            string csv = Path.GetTempFileName();
            File.WriteAllLines(csv, new[] {
                "Nome;Codice Fiscale;Partita Iva;Codice Fiscale Legale Rappresentante;Presso;Indirizzo;Civico;CAP;Comune;Localita;Provincia;Nazione;IBAN",
                "Condominio Aurora;80012345678;;;;Via Roma;1;00100;Roma;;RM;;IT60 X054 2811 1010 0000 0123 456",
                "Condominio Senza Codice;;;;;Via Po;2;00100;Roma;;RM;;" });

            var tabella = CUtilityImport.LeggiCsvInDataTable_TracciatoStandard(csv);
            // errori collects one message per rejected row, and importati counts the rows that
            // were added.
            var esito = CUtilityImport.ImportazioneCondominiTracciatoStandard(tabella.datoAggiuntivo, profilo, out List<string> errori, out int importati);

            Assert.True(esito.IsOk);
            Assert.Equal(1, importati);
            // The row without a tax code is the third line of the file counting the header, hence
            // "Riga 3".
            Assert.Contains("Riga 3", Assert.Single(errori));
            CSoggettoFiscale aurora = Assert.Single(profilo.listaCondominiAmministrati);
            // The spaces in the IBAN are removed, and the empty Nazione column yields "IT".
            Assert.Equal(("80012345678", "Via Roma", "1", "RM", "IT", "IT60X0542811101000000123456", "RSSMRA70A01H501U"),
                (aurora.cf_piva, aurora.indirizzo, aurora.civico, aurora.provincia, aurora.nazione, aurora.iban, aurora.codice_fiscale_rappresentante));

            // Foglio Excel con le colonne del modello in un altro ordine e il codice fiscale scritto come numero
            string xlsx = Path.ChangeExtension(Path.GetTempFileName(), ".xlsx");
            var workbook = new XSSFWorkbook();
            var foglio = workbook.CreateSheet("Condomini");
            var intestazione = foglio.CreateRow(0);
            intestazione.CreateCell(0).SetCellValue("Codice Fiscale");
            intestazione.CreateCell(1).SetCellValue("Nome");
            var riga = foglio.CreateRow(1);
            // Stored as a number, the tax code must come back as "90011112222", without decimals
            // or an exponent.
            riga.CreateCell(0).SetCellValue(90011112222d);
            riga.CreateCell(1).SetCellValue("Condominio Boreale");
            using (var fs = File.Create(xlsx))
                workbook.Write(fs);

            // The Excel reader takes the sheet index and matches columns by header name, so the
            // swapped order makes no difference.
            tabella = CUtilityImport.LeggiExcelInDataTable_TracciatoDylogGartevia(xlsx, 0);
            esito = CUtilityImport.ImportazioneCondominiTracciatoStandard(tabella.datoAggiuntivo, profilo, out errori, out importati);
            File.Delete(csv);
            File.Delete(xlsx);

            Assert.True(esito.IsOk);
            Assert.Empty(errori);
            // The second import appends to the profile's list, after the condominium from the CSV.
            Assert.Equal(new[] { "80012345678", "90011112222" }, profilo.listaCondominiAmministrati.Select(s => s.cf_piva));
            Assert.Equal("Condominio Boreale", profilo.listaCondominiAmministrati[1].nome);
        }
    }
}
