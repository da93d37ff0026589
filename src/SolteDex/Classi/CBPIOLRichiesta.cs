/*
 * Collects the condominiums of a request, keyed by company code, so that adding the same code
 * twice updates one entry instead of creating a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolteDex.Classi
{
    public class CBPIOLRichiesta
    {
        private List<CBPIOLRichiestaCondominio> _elencoCond;
        internal List<CBPIOLRichiestaCondominio> GetCondomini() { return _elencoCond; }

        public CBPIOLRichiesta()
        {
            _elencoCond = new List<CBPIOLRichiestaCondominio>();
        }

        public CBPIOLRichiestaCondominio AggiungiCondominio(string pCodiceAzienda, string pCodiceFiscale, string pDescrizione)
        {
            // Lookup is by CodiceAzienda. A second call with the same code reuses the existing
            // entry and overwrites its fiscal code and description.
            var cond = _elencoCond.FirstOrDefault(x => x.CodiceAzienda == pCodiceAzienda);
            if (cond == null)
            {
                cond = new CBPIOLRichiestaCondominio();
                cond.CodiceAzienda = pCodiceAzienda;
            }
            cond.CodiceFiscale = pCodiceFiscale;
            cond.Descrizione = pDescrizione;
            // This check is needed because an entry found by the lookup is already in the list and
            // must not be appended again.
            if (!_elencoCond.Contains(cond))
                _elencoCond.Add(cond);
            return cond;
        }
    }
}
