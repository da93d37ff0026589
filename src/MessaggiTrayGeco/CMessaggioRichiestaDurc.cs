/*
 * Defines a DURC request for a list of tax codes. The list starts empty; applicativo is sent as
 * plain text.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaDurc : CMessaggioNamedPipesBase
    {
        public List<string> cod_fiscale { get; set; } = new List<string>();
        public string applicativo { get; set; }

        public CMessaggioRichiestaDurc() : base()
        {
            Action = TipoMessaggioEnum.RichiestaDurc;
        }
    }
}
