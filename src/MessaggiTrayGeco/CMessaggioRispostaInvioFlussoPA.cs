/*
 * Defines the reply to sending a PagoPA flow. It carries an outcome, the submission id and
 * IdFlusso, which starts at 0.
 */
using System;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaInvioFlussoPA : CMessaggioNamedPipesBase
    {
        public CMessaggioRispostaInvioFlussoPA() : base()
        {
            Action = TipoMessaggioEnum.RispostaInvioFlussoPA;
        }

        public CEsitoOperazione Esito { get; set; }
        public string SubmissionID { get; set; }
        public int IdFlusso { get; set; } = 0;
    }
}
