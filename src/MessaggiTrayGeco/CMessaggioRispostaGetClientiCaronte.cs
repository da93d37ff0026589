/*
 * Defines the reply to a customer-list request. It has an outcome and a list of customer records.
 */
using System;
using System.Collections.Generic;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaGetClientiCaronte : CMessaggioNamedPipesBase
    {
        public CEsitoOperazione Esito { get; set; }
        /// <summary>
        /// The list has no initializer, so it is null until it is assigned.
        /// </summary>
        public List<CResGetAnaCliCaronte> Anagrafiche { get; set; }
        public CMessaggioRispostaGetClientiCaronte() : base()
        {
            Action = TipoMessaggioEnum.RispostaGetClientiCaronte;
        }

    }
}
