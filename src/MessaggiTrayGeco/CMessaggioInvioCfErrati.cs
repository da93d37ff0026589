/*
 * Defines a message that sends the wrong tax codes as a single text value in DatiCfErrati.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioInvioCfErrati : CMessaggioNamedPipesBase
    {

        public string DatiCfErrati { get; set; }

        public CMessaggioInvioCfErrati(): base()
        {
            Action = TipoMessaggioEnum.InvioCFErrati;
        }
    }
}
