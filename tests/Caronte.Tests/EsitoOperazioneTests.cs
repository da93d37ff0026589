/*
 * Checks how CEsitoOperazione folds sub-results into its overall outcome, depending on the flag
 * passed with each one.
 */
using SolteDex.Classi;
using Xunit;

namespace Caronte.Tests
{
    public class EsitoOperazioneTests
    {
        [Fact]
        public void SottoEsiti_PortanoLEsitoAlPeggiore_SoloSeModificanoIlGlobale()
        {
            var esito = new CEsitoOperazione(EsitoOperazioneEnum.OK, "Elaborazione");
            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.INFORMATIVO, "riga vuota ignorata"), true);
            Assert.True(esito.IsOk);

            // With the flag false, a failed sub-result is stored but the overall result stays OK.
            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Fallita, "non bloccante"), false);
            Assert.True(esito.IsOk);

            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Attenzione, "avviso"), true);
            // The blocking error turns the overall result into an error, and the OK added after it
            // does not bring it back.
            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "errore"), true);
            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.OK, "ok dopo l'errore"), true);

            Assert.False(esito.IsOk);
            Assert.True(esito.IsErrore);
            // All five sub-results are kept in the list, including the two that did not change the
            // overall result.
            Assert.Equal(5, esito.listaSottoEsiti.Count);
        }
    }
}
