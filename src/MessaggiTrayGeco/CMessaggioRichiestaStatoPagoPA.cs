/*
 * Defines a request for the status of PagoPA positions. Positions are grouped by condominium and
 * submission.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaStatoPagoPA : CMessaggioNamedPipesBase
    {
        public List<CStatoFlussoPagoPA> flussi { get; set; } = new List<CStatoFlussoPagoPA>();

        public CMessaggioRichiestaStatoPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RichiestaStatoPagoPA;
        }

    }

    /// <summary>
    /// Names one flow and the clientDebtPositionId values whose status is wanted. The list starts
    /// empty.
    /// </summary>
    public class CStatoFlussoPagoPA
    {
        public string codice_fiscale_condominio { get; set; }
        public string submission_id { get; set; }
        public List<string> lista_clientDebtPositionId { get; set; } = new List<string>();
    }
}
