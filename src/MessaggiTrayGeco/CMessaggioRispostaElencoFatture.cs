/*
 * Defines the reply carrying the invoice list as text in DatiFatture.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaElencoFatture : CMessaggioNamedPipesBase
    {
        public string DatiFatture { get; set; }

        public CMessaggioRispostaElencoFatture() : base()
        {
            Action = TipoMessaggioEnum.InvioElencoFatture;
        }

    }
}
