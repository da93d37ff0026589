using Fiscali;
using Fiscali.Anno2026.Modello770.SorgenteDati;
using TestScrapingLauncher.Classi;
using Xunit;

namespace Caronte.Tests
{
    public class Modello770Tests
    {
        // la sorgente dati come la riempie CL770DaScraping (ConvertiDatiScrapingIn770_2026): 14 righi ST per sostituto, più di un record E
        internal static C770_SorgenteDati Sorgente(params string[] pSostituti)
        {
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
            string percorso = Path.Combine(Path.GetTempPath(), $"770_{Guid.NewGuid():N}.{pTracciato.EstensioneFile}");
            Assert.True(pTracciato.SalvaFile(percorso).IsOK);
            var parser = new C770Parser();
            parser.Parse(percorso);
            pTesto = File.ReadAllText(percorso);
            File.Delete(percorso);
            return parser.ToCSV().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void Il770ScrittoDaiVersamentiF24_RilettoDalParser_DaUnaRigaCsvPerRigoST()
        {
            var tracciato = CFiscali.CreaTracciatoADE(2026, TipoFornituraADE.ModelloSTLP).Dato;
            Assert.True(tracciato.Importa(Sorgente("90012345678")).IsOK);

            string[] righe = RigheCsv(tracciato, out string testo);
            Assert.Equal(15, righe.Length);
            Assert.Equal("CodiceFiscaleSostituto;Denominazione;Periodo;CodiceTributo;RitenuteOperate;ImportoVersato;Interessi;Ravvedimento;Note;DataVersamento", righe[0]);
            Assert.Equal("90012345678;CONDOMINIO VIA ROMA 1;06/2025;1020;63,00;63,00;0,00;SI;;06/01/2026", righe[6]);
            Assert.Equal("90012345678;CONDOMINIO VIA ROMA 1;02/2025;1040;147,00;147,00;0,00;NO;;14/01/2026", righe[14]);

            // CLFiscali legge lo stesso file per elencarne i condomini
            var condominio = CFiscali.CreaTracciatoADE(testo).Dato.GetCondomini().Dato.Single();
            Assert.Equal(("90012345678", "VRDLGU70B02F205X"), (condominio.CodiceFiscale, condominio.CodiceFiscaleAmministratore));
        }
    }
}
