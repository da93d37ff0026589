/*
 * Defines a request for an invoice list. It is filtered by a date range and by lists of
 * committenti and prestatori, and both lists start empty, not null.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaElencoFatture : CMessaggioNamedPipesBase
    {
        public DateTime data_inizio { get; set; }
        public DateTime data_fine { get; set; }
        public List<string> committenti { get; set; } = new List<string>();
        public List<string> prestatori { get; set; } = new List<string>();

        public CMessaggioRichiestaElencoFatture() : base()
        {
            Action = TipoMessaggioEnum.RichiestaElencoFatture;
        }

    }
}
