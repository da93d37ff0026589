/*
 * Defines the reply to an invoice save, with its result as text in DatiSaveFattura.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaSaveFattura : CMessaggioNamedPipesBase
    {
        public string DatiSaveFattura { get; set; }

        public CMessaggioRispostaSaveFattura() : base()
        {
            Action = TipoMessaggioEnum.RispostaSaveFattura;
        }

    }
}
