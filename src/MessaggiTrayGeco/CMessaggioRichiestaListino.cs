/*
 * Defines a price-list request. It carries no payload.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaListino : CMessaggioNamedPipesBase
    {
        public CMessaggioRichiestaListino() : base()
        {
            Action = TipoMessaggioEnum.RichiestaListino;
        }

    }
}
