/*
 * Defines the reply to an invoice search, with results as text in DatiSearch.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaSearchFattura : CMessaggioNamedPipesBase
    {
        public string DatiSearch { get; set; }

        public CMessaggioRispostaSearchFattura() : base()
        {
            Action = TipoMessaggioEnum.RispostaSearchFattura;
        }

    }
}
