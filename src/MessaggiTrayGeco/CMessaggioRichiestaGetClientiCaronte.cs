/*
 * Defines a request for the customer list. It carries no payload.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaGetClientiCaronte : CMessaggioNamedPipesBase
    {
        public CMessaggioRichiestaGetClientiCaronte(): base(){
            Action = TipoMessaggioEnum.RichiestaGetClientiCaronte;
        }

    }
}
