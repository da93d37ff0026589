using AlteRia;

namespace MessaggiTrayGeco.Privacy
{
    /// <summary>
    /// Risposta del Launcher all'invio dei dati privacy
    /// </summary>
    public class CMsgResInviaDatiPrivacy : CMessaggioNamedPipesBase
    {
        public CEsitoOperazione Esito { get; set; }

        public CMsgResInviaDatiPrivacy() : base()
        {
            // Tagged 630, the reply to RichiestaInviaDatiPrivacy (620).
            Action = TipoMessaggioEnum.RispostaInviaDatiPrivacy;
        }
    }
}
