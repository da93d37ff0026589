/*
 * Checks that CLancioOperazioneBase.IstanziaOperazione builds the expected class for each
 * operation. The operations are read from FrmIniziale's private button dictionary through
 * reflection, and operations without a button are added to them. Mapped operations must give their
 * class, and the rest must give null. pec must be the only button without a wizard that has no
 * class.
 */
using System.Reflection;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.Operazioni;
using TestScrapingLauncher.Forms;
using Xunit;

namespace Caronte.Tests
{
    public class LancioOperazioniTests
    {
        /// <summary>
        /// Expected class for each operation; associaSDIVerifica and associaSDIAssocia both map to
        /// CLAssociaSDIVerificaAssocia.
        /// </summary>
        private static readonly Dictionary<OperazioniDisponibiliEnum, Type> _classeAttesa = new Dictionary<OperazioniDisponibiliEnum, Type>
        {
            [OperazioniDisponibiliEnum.certificazioniAU] = typeof(CLCertificazioniCU),
            [OperazioniDisponibiliEnum.downloadFattureElettroniche] = typeof(CLFatture),
            [OperazioniDisponibiliEnum.privacy] = typeof(CLPrivacy),
            [OperazioniDisponibiliEnum.verificaDurc] = typeof(CLVerificaDurc),
            [OperazioniDisponibiliEnum.downloadTributiF24] = typeof(CLDatiF24),
            [OperazioniDisponibiliEnum.vmeet] = typeof(CLVMeet),
            [OperazioniDisponibiliEnum.duvri] = typeof(CLDuvri),
            [OperazioniDisponibiliEnum.attivazioneDeleghe] = typeof(CLAttivaDeleghe),
            [OperazioniDisponibiliEnum.attivazioneSoggettiFiscali] = typeof(CLAssociazione),
            [OperazioniDisponibiliEnum.rilevatorePresenze] = typeof(CLQRTIME),
            [OperazioniDisponibiliEnum.invioFileTelematici_770_CU_CS] = typeof(CLFiscali),
            [OperazioniDisponibiliEnum.cedFiscale] = typeof(CLCedFiscale),
            [OperazioniDisponibiliEnum.invioModelloA56] = typeof(CLInvioModelloAA56),
            [OperazioniDisponibiliEnum.h24] = typeof(CLH24),
            [OperazioniDisponibiliEnum.postalizzazione] = typeof(CLPostalizzazione),
            [OperazioniDisponibiliEnum.verificaCatasto] = typeof(CLMRDOC),
            [OperazioniDisponibiliEnum.ced] = typeof(CLCed),
            [OperazioniDisponibiliEnum.importaDatiGPT] = typeof(CLChatGpt),
            [OperazioniDisponibiliEnum.durcDaInail] = typeof(CLDurcDaInail),
            [OperazioniDisponibiliEnum.file770toCsv] = typeof(CL770toCsv),
            [OperazioniDisponibiliEnum.downloadBPIOLPoste] = typeof(CLDownloadPosteBPIOL),
            [OperazioniDisponibiliEnum.maintego] = typeof(CLMaintego),
            [OperazioniDisponibiliEnum.mykeys] = typeof(CLMyKeys),
            [OperazioniDisponibiliEnum.associaSDIVerifica] = typeof(CLAssociaSDIVerificaAssocia),
            [OperazioniDisponibiliEnum.associaSDIAssocia] = typeof(CLAssociaSDIVerificaAssocia),
            [OperazioniDisponibiliEnum.Crea770DaScraping] = typeof(CL770DaScraping),
            [OperazioniDisponibiliEnum.verificheCatastoObridex] = typeof(CLVerificheCatasto),
            [OperazioniDisponibiliEnum.cambiaPassword] = typeof(CLCambioPassword),
        };

        // Ogni operazione che un pulsante registra (e quelle senza pulsante) ha la sua classe; pec e segnalaErrore non sono implementate:
        // avvisano (messaggio chiuso dal timer) e non danno operazioni
        [Fact]
        public void IstanziaOperazione_OgniPulsanteHaLaSuaClasse_SoloPecESegnalaErroreNonImplementate()
        {
            // The form and the message boxes are created on the UI thread through ThreadUI.Esegui.
            ThreadUI.Esegui(() =>
            {
                // Settings are created only when no earlier test has set them.
                AppCaronte.Session.settings ??= new CConfigurazione();
                using var frm = new FrmIniziale();
                // The buttons are registered in a private field, read through reflection because
                // no public member exposes them.
                var pulsanti = (Dictionary<string, COpzioniOperazione>)typeof(FrmIniziale)
                    .GetField("_dictComandiLancioOperazioni", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
                // Answers the message boxes that operations without a class show, so the loop is
                // not blocked.
                using var chiudiMessaggi = ThreadUI.RispondiAlleFinestre();

                // Buttons with a wizard are left out; the mapped operations and segnalaErrore are
                // added, and Distinct drops duplicates.
                var operazioni = pulsanti.Values.Where(o => o.WizardLancio == null).Select(o => o.operazione)
                    .Concat(_classeAttesa.Keys).Append(OperazioniDisponibiliEnum.segnalaErrore).Distinct();
                foreach (OperazioniDisponibiliEnum operazione in operazioni)
                {
                    CLancioOperazioneBase creata = CLancioOperazioneBase.IstanziaOperazione("Prova", operazione, null, AppCaronte.Session.settings, frm);
                    // Mapped operations must give exactly their class, and all others, pec and
                    // segnalaErrore among them, must give null; the operation name is the failure
                    // message.
                    Assert.True(_classeAttesa.TryGetValue(operazione, out Type attesa) ? creata?.GetType() == attesa : creata == null, operazione.ToString());
                }
                // Among the buttons without a wizard, pec must be the only one missing from the
                // map.
                Assert.Equal(new[] { OperazioniDisponibiliEnum.pec }, pulsanti.Values.Where(o => o.WizardLancio == null && !_classeAttesa.ContainsKey(o.operazione)).Select(o => o.operazione).ToArray());
            });
        }
    }
}
