/*
 * Defines the reply carrying the notice list as text in ContenutoRisposta.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaElencoSw : CMessaggioNamedPipesBase
    {
        public string ContenutoRisposta { get; set; }

        public CMessaggioRispostaElencoSw() : base()
        {
            Action = TipoMessaggioEnum.InvioAvvisiElencoSw;
        }

    }
}
