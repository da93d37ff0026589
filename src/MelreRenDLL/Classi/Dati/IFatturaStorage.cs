/*
 * Declares an asynchronous store for CDatiFattura records: saving, updating, checking whether one
 * exists, deleting a list, and reading lists either by a string id or by a CFiltroRicercaFatture
 * filter. Every call returns a CEsitoOperazione, generic when it carries a value back. The XML and
 * PDF getters yield a string and take an optional destination path that defaults to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelreRenDLL.Classi.Dati
{
    public interface IFatturaStorage
    {
        Task<SolteDex.Classi.CEsitoOperazione> SalvaFattura(SolteDex.Classi.Dati.CDatiFattura pFattura);

        Task<SolteDex.Classi.CEsitoOperazione<List<SolteDex.Classi.Dati.CDatiFattura>>> GetFatture(string pIdProfilo);

        Task<SolteDex.Classi.CEsitoOperazione<List<SolteDex.Classi.Dati.CDatiFattura>>> GetFatture(CFiltroRicercaFatture filtro);

        Task<SolteDex.Classi.CEsitoOperazione> EliminaFatture(List<SolteDex.Classi.Dati.CDatiFattura> fattureDaEliminare);

        Task<SolteDex.Classi.CEsitoOperazione> AggiornaFattura(SolteDex.Classi.Dati.CDatiFattura fattura);

        Task<SolteDex.Classi.CEsitoOperazione<bool>> FatturaEsiste(SolteDex.Classi.Dati.CDatiFattura pFattura);

        Task<SolteDex.Classi.CEsitoOperazione<string>> GetFileXmlFattura(SolteDex.Classi.Dati.CDatiFattura pFattura, string percorsoDestinazione = null);

        Task<SolteDex.Classi.CEsitoOperazione<string>> GetFilePdfFattura(SolteDex.Classi.Dati.CDatiFattura pFattura, string percorsoDestinazione = null);
    }
}
