/*
 * Defines the reply to a status request. Results are grouped per flow, each with its own outcome,
 * and each position gives its state, payment data and transfer data.
 */
using System;
using System.Collections.Generic;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaStatoPagoPA : CMessaggioNamedPipesBase
    {
        public List<CResInfoFlussoPagoPA> flussi { get; set; } = new List<CResInfoFlussoPagoPA>();

        public CMessaggioRispostaStatoPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RispostaStatoPagoPA;
        }

    }

    /// <summary>
    /// Holds the outcome for one flow and its per-position status results; the list starts empty.
    /// </summary>
    public class CResInfoFlussoPagoPA
    {
        public CEsitoOperazione Esito { get; set; }
        public string codice_fiscale_condominio { get; set; }
        public string submission_id { get; set; }
        public List<CRispostaInfoDisposizionePagoPA> disposizioni { get; set; } = new List<CRispostaInfoDisposizionePagoPA>();
    }

    /// <summary>
    /// Describes one position's status. stato is an enum value, which
    /// CUtilityPagoPA.DescrizioneStatoToEnum can produce from a text description. The date fields
    /// are DateTime, not nullable, so an unset date reads as DateTime.MinValue.
    /// </summary>
    public class CRispostaInfoDisposizionePagoPA
    {
        public CEsitoOperazione Esito { get; set; }
        public string clientDebtPositionId { get; set; }
        public string codice_posizione_debitoria { get; set; }
        public eFlussoTelematicoStatoDisposizionePagoPA stato { get; set; }
        public DateTime data_pagamento { get; set; }
        public string ricevuta_pagamento { get; set; }
        public DateTime data_riversamento { get; set; }
        public string codice_riversamento { get; set; }
    }
}
