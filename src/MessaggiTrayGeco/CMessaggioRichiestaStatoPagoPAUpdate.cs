/*
 * Defines a request for status updates since data_ultima_richiesta. That date defaults to
 * DateTime.MinValue when it is not set.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaStatoPagoPAUpdate : CMessaggioNamedPipesBase
    {
        public CMessaggioRichiestaStatoPagoPAUpdate() : base()
        {
            Action = TipoMessaggioEnum.RichiestaStatoPagoPAUpdate;
        }

        public DateTime data_ultima_richiesta { get; set; }


    }
}
