/*
 * Outcome of one account: NomeFile starts empty, and Esito starts as an ok result with empty text.
 */
namespace SolteDex.Classi
{
    public class CBPIOLRispostaContoCorrente : CBPIOLBaseContoCorrente
    {
        public string NomeFile { get; set; } = "";
        public CEsitoOperazione Esito { get; set; } = new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
    }
}
