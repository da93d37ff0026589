/*
 * Defines a request to send one PagoPA flow for a condominium: header data plus a list of
 * positions. Each position carries its amount, due date, debtor details, IBAN and PDF code.
 * doppia_conferma defaults to false.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaInvioFlussoPA : CMessaggioNamedPipesBase
    {
        public bool doppia_conferma { get; set; } = false;
        public CMessaggioRichiestaInvioFlussoPA() : base()
        {
            Action = TipoMessaggioEnum.RichiestaInvioFlussoPA;
        }
        
        public string codice_fiscale_condominio { get; set; }
        public string identificativo { get; set; }
        public string descrizione { get; set; }
        public DateTime data { get; set; }
        public string ora { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null until the sender assigns it.
        /// </summary>
        public List<CDisposizionePagoPA> disposizioni { get; set; }
        public bool simula_errore { get; set; }

    }

    /// <summary>
    /// Describes one debt position in the flow. amount is a decimal, and dueDate is a DateTime that
    /// defaults to DateTime.MinValue when it is not set.
    /// </summary>
    public class CDisposizionePagoPA
    {
        public string clientDebtPositionId { get; set; }
        public decimal amount { get; set; }

        public DateTime dueDate { get; set; }

        public string description { get; set; }
        public string taxCodeOrVATNumber { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public bool isLegalEntity { get; set; }
        public bool switchToExpired { get; set; }
        public string category { get; set; }
        public int entityId { get; set; }
        public string iban { get; set; }
        public string codice_pdf { get; set; }

    }
}
