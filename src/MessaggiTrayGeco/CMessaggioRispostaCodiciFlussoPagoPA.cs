/*
 * Defines the reply with the PagoPA flow codes. It has a list of flow entries and an overall
 * outcome.
 */
using System;
using System.Collections.Generic;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaCodiciFlussoPagoPA : CMessaggioNamedPipesBase
    {
        public List<CInfoFlussoPagoPA> Flussi { get; set; } = new List<CInfoFlussoPagoPA>();

        public CMessaggioRispostaCodiciFlussoPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RispostaCodiciFlussoPagoPA;
        }

        public CEsitoOperazione Esito { get; set; }
    }

    /// <summary>
    /// Maps an IdFlusso to its SubmissionId and tells whether the flow is marked as deleted.
    /// </summary>
    public class CInfoFlussoPagoPA
    {
        public int IdFlusso { get; set; }
        public string SubmissionId { get; set; }
        public bool Eliminato { get; set; }
    }
}
