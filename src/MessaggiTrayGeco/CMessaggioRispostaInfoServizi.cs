/*
 * Defines the reply with service information as text in DatiServizi.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaInfoServizi : CMessaggioNamedPipesBase
    {
        public string DatiServizi { get; set; }

        public CMessaggioRispostaInfoServizi(): base()
        {
            Action = TipoMessaggioEnum.InvioInfoServizi;
        }
    }
}
