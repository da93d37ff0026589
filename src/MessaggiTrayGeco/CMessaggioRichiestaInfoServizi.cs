/*
 * Defines a service information request. Both the servizi and the condomini flags start as true.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaInfoServizi : CMessaggioNamedPipesBase
    {
        public bool servizi { get; set; } = true;
        public bool condomini { get; set; } = true;

        public CMessaggioRichiestaInfoServizi() : base()
        {
            Action = TipoMessaggioEnum.RichiestaInfoServizi;
        }
    }
}
