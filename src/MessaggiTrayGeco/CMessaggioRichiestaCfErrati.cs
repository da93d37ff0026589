/*
 * Defines a request for the wrong tax codes. It carries no payload.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaCfErrati : CMessaggioNamedPipesBase
    {
        public CMessaggioRichiestaCfErrati(): base()
        {
            Action = TipoMessaggioEnum.RichiestaCFErrati;
        }
    }


}
