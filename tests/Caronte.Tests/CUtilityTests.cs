using SolteDex.Classi;
using Xunit;

namespace Caronte.Tests
{
    public class CUtilityTests
    {
        [Fact]
        public void CartellaUtente_StaNellaHomeECeLaCrea()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string cartella = CUtility.GetPercorsoCartellaUtenteWindows();

            // The folder is under the user's home and is named after the product; the call creates
            // it when it is missing.
            Assert.StartsWith(home, cartella);
            Assert.Equal(CIstanzaScraping.nomeProdotto, Path.GetFileName(cartella));
            Assert.True(Directory.Exists(cartella));
            // The WebView2 runtime goes directly inside the user folder, one level below it.
            Assert.Equal(cartella, Path.GetDirectoryName(CUtility.GetPercorsoRuntimeWebView2()));
        }

        [Fact]
        public void HashEBase64_ComeLiManda_IlLoginAlCrm()
        {
            // stringamd5 di /api/dati_anagrafica.php: md5 esadecimale minuscolo di codice + password licenza
            Assert.Equal("7091a1960fd30f1745c483ab161fbf2c", CUtility.GetMD5Hash("000123" + "PassWòrd"));

            // The accented letters use more than one byte each, so the decode must read the text
            // as UTF-8 to give back "Pàsswòrd!".
            Assert.Equal("Pàsswòrd!", CUtility.Base64Decode("UMOgc3N3w7JyZCE="));
            Assert.Equal("dXRlbnRlLmNhZkBzdHVkaW8uaXQ=", CUtility.Base64Encode("utente.caf@studio.it"));
            // il codice segreto del Caf non è noto: il segnaposto si decodifica nel suo stesso testo, non in un codice
            Assert.Equal("<COD_SEG>", CUtility.Base64Decode(CDefaultUserData.COD_SEG));
        }
    }
}
