/*
 * Defines an invoice search request. The search is read from an XML file path, along with
 * cod_sinc.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaSearchFattura : CMessaggioNamedPipesBase
    {
        public string PercorsoXmlRicerca { get; set; }
        public string cod_sinc { get; set; }

        public CMessaggioRichiestaSearchFattura() : base()
        {
            Action = TipoMessaggioEnum.RichiestaSearchFattura;
        }

    }
}
