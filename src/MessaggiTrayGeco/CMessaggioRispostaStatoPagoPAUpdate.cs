/*
 * Defines the reply to a status-update request. It lists the changed positions using the same
 * per-position type as the status reply, plus an overall outcome.
 */
using System;
using System.Collections.Generic;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaStatoPagoPAUpdate : CMessaggioNamedPipesBase
    {
        public List<CRispostaInfoDisposizionePagoPA> stati_aggiornati { get; set; } = new List<CRispostaInfoDisposizionePagoPA>();

        public CMessaggioRispostaStatoPagoPAUpdate() : base()
        {
            Action = TipoMessaggioEnum.RispostaStatoPagoPAUpdate;
        }

        public CEsitoOperazione Esito { get; set; }

    }
}
