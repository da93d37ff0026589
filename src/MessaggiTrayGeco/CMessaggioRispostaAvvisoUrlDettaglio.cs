/*
 * Defines the reply carrying a notice detail URL in url.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaAvvisoUrlDettaglio : CMessaggioNamedPipesBase
    {
        public string url { get; set; }

        public CMessaggioRispostaAvvisoUrlDettaglio() : base()
        {
            Action = TipoMessaggioEnum.InvioAvvisiDettaglio;
        }

    }
}
