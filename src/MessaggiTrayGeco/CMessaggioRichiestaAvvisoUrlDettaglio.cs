/*
 * Defines a request for a notice's detail URL, identified by IdWeb.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaAvvisoUrlDettaglio : CMessaggioNamedPipesBase
    {
        public string IdWeb { get; set; }
        public CMessaggioRichiestaAvvisoUrlDettaglio() : base()
        {
            Action = TipoMessaggioEnum.RichiestaAvvisiDettaglio;
        }
    }
}
