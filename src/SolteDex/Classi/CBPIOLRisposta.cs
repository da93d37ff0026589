/*
 * Holds the response condominiums. AggiungiCondominio upserts by company code in the same way as
 * the request side, and GetCondominio finds an entry by that code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolteDex.Classi
{
    public class CBPIOLRisposta
    {
        /// <summary>
        /// Public field filled by the constructor. GetCondominio returns null when no entry has the
        /// requested code.
        /// </summary>
        public List<CBPIOLRispostaCondominio> Condomini;

        internal CBPIOLRispostaCondominio GetCondominio(string pCodiceAzienda)
        {
            return Condomini.FirstOrDefault(x => x.CodiceAzienda == pCodiceAzienda);
        }

        public CBPIOLRisposta()
        {
            Condomini = new List<CBPIOLRispostaCondominio>();
        }

        public CBPIOLRispostaCondominio AggiungiCondominio(string pCodiceAzienda, string pCodiceFiscale, string pDescrizione)
        {
            var cond = Condomini.FirstOrDefault(x => x.CodiceAzienda == pCodiceAzienda);
            if (cond == null)
            {
                cond = new CBPIOLRispostaCondominio();
                cond.CodiceAzienda = pCodiceAzienda;
            }
            cond.CodiceFiscale = pCodiceFiscale;
            cond.Descrizione = pDescrizione;
            // The append is skipped when the entry is already in the list, which keeps one entry
            // per company code.
            if (!Condomini.Contains(cond))
                Condomini.Add(cond);
            return cond;
        }
    }
}
