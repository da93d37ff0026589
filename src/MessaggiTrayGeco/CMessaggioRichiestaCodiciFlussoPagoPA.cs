/*
 * Defines a request for PagoPA flow codes, one entry per IdFlusso. The list starts empty, not
 * null.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaCodiciFlussoPagoPA : CMessaggioNamedPipesBase
    {
        public List<int> ListaIdFlussi { get; set; } = new List<int>();

        public CMessaggioRichiestaCodiciFlussoPagoPA(): base()
        {
            Action = TipoMessaggioEnum.RichiestaCodiciFlussoPagoPA;
        }
    }
}
