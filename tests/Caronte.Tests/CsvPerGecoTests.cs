/*
 * Writes one CUnitaImmobiliareCSV to a temporary file and checks the header titles, the column
 * order and the escaping of the data row.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using Xunit;

namespace Caronte.Tests
{
    public class CsvPerGecoTests
    {
        [Fact]
        public void CsvUnitaImmobiliari_ColonneNellOrdineETitoliDelleAnnotazioni()
        {
            string percorso = Path.GetTempFileName();
            var unita = new CUnitaImmobiliareCSV { Id = "U1", id_condominio = "C1", cod_edificio = "A", interno = "3;B", ruolo = "PR", cognome = "Rossi", Progressivo = "7" };

            CUtilityImportazione.CreateCsvFromClass(new List<CUnitaImmobiliareCSV> { unita }, percorso,
                CAnnotationPerCsv.GetProprietaConTitolo(typeof(CUnitaImmobiliareCSV)), ";");

            string[] righe = File.ReadAllLines(percorso);
            File.Delete(percorso);
            Assert.Equal("Id;Id_Condominio;Cod_Edificio;nome_edificio;Cod_Scala;nome_scala;Interno;Tipo cat.;Tipo UI;Piano;Tipo Abit.;mill. PR;" +
                "Sezione;Foglio;Particella;Est_particella;Sub.;Ruolo;% reg;% det;% bil;Id_Nominativo;Cognome;Nome;Ragione sociale;Codice fiscale;Partita Iva", righe[0]);
            // Interno "3;B" is written as "3 B", so the separator inside a value does not split
            // the field. Progressivo is set but appears in no column, and unset properties give
            // empty fields, 27 in all.
            Assert.Equal("U1;C1;A;;;;3 B;;;;;;;;;;;PR;;;;;Rossi;;;;", righe[1]);
        }
    }
}
