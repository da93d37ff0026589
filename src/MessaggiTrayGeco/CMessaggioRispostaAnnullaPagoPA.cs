/*
 * Defines the reply to a cancellation request. It mirrors the request with one result per flow and
 * one result per position, each with its own outcome.
 */
using System;
using System.Collections.Generic;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaAnnullaPagoPA : CMessaggioNamedPipesBase
    {
        public List<CResAnnullaFlussoPagoPA> flussi { get; set; } = new List<CResAnnullaFlussoPagoPA>();

        public CMessaggioRispostaAnnullaPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RispostaAnnullaPagoPA;
        }

    }

    /// <summary>
    /// Holds the outcome for one flow, plus per-position outcomes in disposizioni, which starts
    /// empty.
    /// </summary>
    public class CResAnnullaFlussoPagoPA
    {
        public CEsitoOperazione Esito { get; set; }
        public string codice_fiscale_condominio { get; set; }
        public string submission_id { get; set; }
        public List<CResAnnullaDisposizionePagoPA> disposizioni { get; set; } = new List<CResAnnullaDisposizionePagoPA>();
    }

    /// <summary>
    /// Gives the outcome for cancelling one clientDebtPositionId.
    /// </summary>
    public class CResAnnullaDisposizionePagoPA
    {
        public CEsitoOperazione Esito { get; set; }
        public string clientDebtPositionId { get; set; }        
    }
}
