/*
 * Defines a request to save an invoice from an XML file path. The cod_sinc, istest and
 * check_schema values travel with it.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaSaveFattura : CMessaggioNamedPipesBase
    {
        public string PercorsoXmlFattura { get; set; }
        public string cod_sinc { get; set; }
        public bool istest { get; set; }
        public bool check_schema { get; set; }

        public CMessaggioRichiestaSaveFattura() : base()
        {
            Action = TipoMessaggioEnum.RichiestaSaveFattura;
        }


    }
}
