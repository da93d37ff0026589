/*
 * Checks the 770 ST/LP track from three directions: a source built by Sorgente is imported and
 * saved, then read back through C770Parser as CSV lines; an accented name still gives 1900-byte
 * records; and the private Crea770DaDatiScraping method of CL770DaScraping turns F24 payments into
 * ST lines. RigheCsv saves the track to a temporary file, parses it and deletes it, returning the
 * CSV lines with the header at index 0. Sorgente is internal and static because WebServiceTests
 * reuses it to build a 770 with two substitutes.
 */
using System.Reflection;
using Fiscali;
using Fiscali.Anno2026.Modello770.SorgenteDati;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.Operazioni;
using Xunit;

namespace Caronte.Tests
{
    public class Modello770Tests
    {
        // la sorgente dati come la riempie CL770DaScraping (ConvertiDatiScrapingIn770_2026): 14 righi ST per sostituto, più di un record E
        internal static C770_SorgenteDati Sorgente(params string[] pSostituti)
        {
            // Every source shares one supplier set up as an intermediary and one administrator;
            // only the substitutes vary, one per code passed in.
            var sorgente = new C770_SorgenteDati { TipoFornitore = TipoFornitore.Intermediario, CodiceFiscaleFornitore = "RSSMRA80A01H501U" };
            sorgente.Amministratore = new C770_Amministratore { CodiceFiscale = "VRDLGU70B02F205X", Cognome = "VERDI", Nome = "LUIGI", CodiceCarica = eCodiceCarica.AmministratoreCondominio };
            foreach (string cf in pSostituti)
            {
                var sostituto = new C770_SostitutoImposta
                {
                    CodiceFiscale = cf, RagioneSociale = "CONDOMINIO VIA ROMA 1", Email = "INFO@FORNITORE.EXAMPLE",
                    Stato = Stato.ValidoNonContabilizzato, TipologiaInvio = TipologiaInvio.VersioneOriginale, FirmaDichiarante = true,
                    CodiceFiscaleIncaricato = "RSSMRA80A01H501U", ImpegnoATrasmettereInViaTelematicaLaDichiarazione = ImpegnoTrasmissioneTelematica.Amministratore,
                    DataImpegnoATrasmettereInViaTelematicaLaDichiarazione = new DateOnly(2026, 3, 2)
                };
                for (int rigo = 1; rigo <= 14; rigo++)
                    sostituto.RitenuteOperate.Add(new C770_DatoST { MeseRiferimento = (rigo - 1) % 12 + 1, RitenuteOperate = rigo * 10.5m, ImportoVersato = rigo * 10.5m, Ravvedimento = rigo == 6, CodiceTributo = rigo > 12 ? "1040" : "1020", DataVersamento = new DateOnly(2026, 1, rigo) });
                sorgente.AggiungiSostitutoImposta(sostituto);
            }
            return sorgente;
        }

        // il file del tracciato, riletto da C770Parser (770 in Csv): le righe del CSV
        private static string[] RigheCsv(CTracciatoADE pTracciato, out string pTesto)
        {
            // A GUID in the name keeps each temporary file distinct, and the extension comes from
            // the track itself.
            string percorso = Path.Combine(Path.GetTempPath(), $"770_{Guid.NewGuid():N}.{pTracciato.EstensioneFile}");
            Assert.True(pTracciato.SalvaFile(percorso).IsOK);
            var parser = new C770Parser();
            parser.Parse(percorso);
            // The raw text is read before the file is deleted, so callers can hand the same
            // content to CFiscali.CreaTracciatoADE(string).
            pTesto = File.ReadAllText(percorso);
            File.Delete(percorso);
            // Splitting on Environment.NewLine with RemoveEmptyEntries drops a trailing blank
            // entry. The line count is then exactly the header plus one line per ST record.
            return parser.ToCSV().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void Il770ScrittoDaiVersamentiF24_RilettoDalParser_DaUnaRigaCsvPerRigoST()
        {
            // The .Dato result is used without checking an outcome; the Importa result is asserted
            // on the next line.
            var tracciato = CFiscali.CreaTracciatoADE(2026, TipoFornituraADE.ModelloSTLP).Dato;
            Assert.True(tracciato.Importa(Sorgente("90012345678")).IsOK);

            string[] righe = RigheCsv(tracciato, out string testo);
            // 15 is the header plus the 14 ST lines written by Sorgente for its single substitute.
            Assert.Equal(15, righe.Length);
            Assert.Equal("CodiceFiscaleSostituto;Denominazione;Periodo;CodiceTributo;RitenuteOperate;ImportoVersato;Interessi;Ravvedimento;Note;DataVersamento", righe[0]);
            Assert.Equal("90012345678;CONDOMINIO VIA ROMA 1;06/2025;1020;63,00;63,00;0,00;SI;;06/01/2026", righe[6]);
            // Index 14 is the last ST line: its month wraps back to 02, its tributo is 1040 and
            // its amount is 14 × 10.5 = 147,00.
            Assert.Equal("90012345678;CONDOMINIO VIA ROMA 1;02/2025;1040;147,00;147,00;0,00;NO;;14/01/2026", righe[14]);

            // CLFiscali legge lo stesso file per elencarne i condomini
            var condominio = CFiscali.CreaTracciatoADE(testo).Dato.GetCondomini().Dato.Single();
            // The single condominium read back pairs the substitute's code with the administrator
            // code set in Sorgente.
            Assert.Equal(("90012345678", "VRDLGU70B02F205X"), (condominio.CodiceFiscale, condominio.CodiceFiscaleAmministratore));
        }

        // una lettera accentata nel nome: ogni record resta di 1900 byte, come vuole l'AdE (un byte per carattere), e il parser la rilegge
        [Fact]
        public void Il770ConUnaLetteraAccentata_RecordDi1900ByteENomeRiletto()
        {
            var sorgente = Sorgente("90012345678");
            // The accented À is a character that a multi-byte encoding would store as more than
            // one byte.
            sorgente.SostitutiImposta[0].RagioneSociale = "CONDOMINIO PIAZZA DELL'UNITÀ";
            var tracciato = CFiscali.CreaTracciatoADE(2026, TipoFornituraADE.ModelloSTLP).Dato;
            Assert.True(tracciato.Importa(sorgente).IsOK);
            string percorso = Path.Combine(Path.GetTempPath(), $"770_{Guid.NewGuid():N}.{tracciato.EstensioneFile}");
            Assert.True(tracciato.SalvaFile(percorso).IsOK);
            byte[] contenuto = File.ReadAllBytes(percorso);
            var parser = new C770Parser();
            parser.Parse(percorso);
            File.Delete(percorso);

            // If À took two bytes, the file length would no longer be a multiple of 1900, so this
            // checks the one-byte-per-character rule.
            Assert.Equal(0, contenuto.Length % 1900);
            // Column 1 of the first parsed row is the denomination, and it must come back with the
            // À intact.
            Assert.Equal("CONDOMINIO PIAZZA DELL'UNITÀ", parser.DatiCsv[0][1]);
        }

        // 770 da dati AdE (CL770DaScraping.Crea770DaDatiScraping): importi e date come li dà il sito dell'Agenzia ("41,88", "16/6/2025"),
        // letti nella cultura italiana degli utenti (LANG=it_IT.UTF-8, come in .ci/run); il versamento dopo la scadenza è ravvedimento
        [Fact]
        public void Il770DaiDatiF24DellAdE_ConGliImportiELeDateDeiVersamenti()
        {
            // The operation reads its profile from the private _profilo field, so the test sets
            // that field by reflection instead of going through a launch.
            const BindingFlags PRIVATO = BindingFlags.NonPublic | BindingFlags.Instance;
            var operazione = new CL770DaScraping();
            typeof(CL770DaScraping).GetField("_profilo", PRIVATO).SetValue(operazione, new CConfigurazioneProfiloCaronte { cf_piva_amm = "VRDLGU70B02F205X", ragsoc_amm = "VERDI LUIGI" });
            // The amounts and dates are strings shaped like the AdE site gives them: comma
            // decimals and day/month without leading zeros. rateazione carries the month of the
            // period.
            var f24 = new List<CTributiF24>
            {
                new CTributiF24 { selezione = "1", data = "16/6/2025", tributo = "1020", rateazione = "05", anno = "2025", debito = "41,88", credito = "0" },
                new CTributiF24 { selezione = "2", data = "18/8/2025", tributo = "1020", rateazione = "06", anno = "2025", debito = "58,49", credito = "0" }
            };
            var tracciato = CFiscali.CreaTracciatoADE(2026, TipoFornituraADE.ModelloSTLP).Dato;

            // The private method takes the year, the target track, the F24 rows and the list of
            // fiscal subjects, and fills the track in place.
            var esito = (CEsitoOperazione)typeof(CL770DaScraping).GetMethod("Crea770DaDatiScraping", PRIVATO)
                .Invoke(operazione, new object[] { 2026, tracciato, f24, new List<CSoggettoFiscale> { new CSoggettoFiscale("CONDOMINIO VIA ROMA 1", "90012345678") } });

            Assert.True(esito.IsOk, esito.descrizione);
            string[] righe = RigheCsv(tracciato, out _);
            // Row 1 comes from the first F24: rateazione 05 becomes period 05/2025, 16/6/2025 is
            // rewritten as 16/06/2025, and 41,88 appears both as withheld and as paid.
            Assert.Equal("90012345678;CONDOMINIO VIA ROMA 1;05/2025;1020;41,88;41,88;0,00;NO;;16/06/2025", righe[1]);
            // The second payment, dated 18/8/2025 for month 06, is marked SI for ravvedimento.
            Assert.Equal("90012345678;CONDOMINIO VIA ROMA 1;06/2025;1020;58,49;58,49;0,00;SI;;18/08/2025", righe[2]);
        }
    }
}
