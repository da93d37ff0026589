/*
 * Defines the reply to a single customer request. It carries an outcome object and the customer's
 * registry record, which is also reused by the customer-list reply.
 */
using System;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaAnaCliCaronte : CMessaggioNamedPipesBase
    {
        /// <summary>
        /// Neither Esito nor Anagrafica has an initializer, so both are null until the replying
        /// side assigns them.
        /// </summary>
        public CEsitoOperazione Esito { get; set; }
        public CResGetAnaCliCaronte Anagrafica { get; set; }

        public CMessaggioRispostaAnaCliCaronte() : base()
        {
            Action = TipoMessaggioEnum.RispostaGetAnaCliCaronte;
        }

    }

    /// <summary>
    /// Holds one customer record. Every string starts as empty rather than null, demo and
    /// reseller_id start at 0, and attivo starts true. A record that is only partly filled
    /// therefore never yields null text.
    /// </summary>
    public class CResGetAnaCliCaronte
    {
        public string ragione_sociale { get; set; } = "";
        public string iva { get; set; } = "";
        public string cf { get; set; } = "";
        public string email { get; set; } = "";
        public string pec { get; set; } = "";
        public string sdi { get; set; } = "";
        public string indirizzo { get; set; } = "";
        public string civico { get; set; } = "";
        public string cap { get; set; } = "";
        public string comune { get; set; } = "";
        public string provincia { get; set; } = "";
        public string telefono { get; set; } = "";
        public string cellulare { get; set; } = "";
        public int demo { get; set; } = 0;
        public string profilo { get; set; } = "";
        public string data_inserimento { get; set; } = "";
        public string codice_licenza { get; set; } = "";
        public string password_licenza { get; set; } = "";
        public string id { get; set; } = "";
        public bool attivo { get; set; } = true;
        public int reseller_id { get; set; } = 0;

    }
}
