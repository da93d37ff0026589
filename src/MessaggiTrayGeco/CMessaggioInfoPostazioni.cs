/*
 * Defines a request for workstation information. It has no payload; only its Action is set.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioInfoPostazioni : CMessaggioNamedPipesBase
    {
        public CMessaggioInfoPostazioni(): base()
        {
            Action = TipoMessaggioEnum.RichiestaInfoPostazioni;
        }
    }
}
