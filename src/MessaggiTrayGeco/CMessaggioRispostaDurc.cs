/*
 * Defines the DURC reply, which carries the response object in RispostaDurc.
 */
using MessaggiTrayGeco.ClassiDati;
using System;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaDurc : CMessaggioNamedPipesBase
    {
        public CRispostaDurcAPI RispostaDurc { get; set; }

        public CMessaggioRispostaDurc() : base()
        {
            Action = TipoMessaggioEnum.InvioDurc;
        }

    }
}
