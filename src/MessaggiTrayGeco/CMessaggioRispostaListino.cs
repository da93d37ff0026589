/*
 * Defines the reply carrying the price list as text in ContenutoRisposta.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaListino : CMessaggioNamedPipesBase
    {
        public string ContenutoRisposta { get; set; }

        public CMessaggioRispostaListino() : base()
        {
            Action = TipoMessaggioEnum.InvioListino;
        }

    }
}
