/*
 * Defines the reply to a hello message. It carries only base fields.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaHello : CMessaggioNamedPipesBase
    {
        public CMessaggioRispostaHello() : base()
        {
            Action = TipoMessaggioEnum.RispostaHello;
        }

    }
}
