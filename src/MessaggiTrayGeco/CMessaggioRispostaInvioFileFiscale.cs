/*
 * Defines the reply to a fiscal file submission. It carries a text response and an outcome object.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaInvioFileFiscale : CMessaggioNamedPipesBase
    {
        public string RispostaFormatoTesto { get; set; }
        public AlteRia.CEsitoOperazione Esito { get; set; }

        public CMessaggioRispostaInvioFileFiscale() : base()
        {
            Action = TipoMessaggioEnum.RispostaInvioFileFiscale;
        }

    }
}
