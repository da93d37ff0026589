/*
 * Defines a request to cancel PagoPA items. It groups one or more flows, and each flow names the
 * positions to cancel.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaAnnullaPagoPA : CMessaggioNamedPipesBase
    {
        public List<CAnnullaFlussoPagoPA> flussi { get; set; } = new List<CAnnullaFlussoPagoPA>();

        public CMessaggioRichiestaAnnullaPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RichiestaAnnullaPagoPA;
        }


    }

    /// <summary>
    /// Names one flow by condominium tax code, submission id and IdFlusso. It lists the
    /// clientDebtPositionId values to cancel; the list starts empty.
    /// </summary>
    public class CAnnullaFlussoPagoPA
    {
        public string codice_fiscale_condominio { get; set; }
        public string submission_id { get; set; }
        public int IdFlusso { get; set; }
        public List<string> lista_clientDebtPositionId { get; set; } = new List<string>();
    }
}
