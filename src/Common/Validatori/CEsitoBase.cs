/*
 * Carries an operation's outcome with title, description and nested sub-results; IsOK is true only
 * for eseguitoOK (or its alias Successo), so avviso and every error count as not OK.
 */
using Common.GestioneErrori;
using System.Collections.Generic;

namespace Common.Validatori
{
    /// <summary>
    /// Esito restituito dalle librerie Common / Fiscali, con i sottoesiti
    /// </summary>
    public class CEsitoBase
    {
        public string Titolo { get; set; } = string.Empty;
        public string Descrizione { get; set; } = string.Empty;
        public EsitoOperazione Risultato { get; set; } = EsitoOperazione.nonEseguito;
        public List<CEsitoBase> Esiti { get; set; } = new List<CEsitoBase>();

        public bool IsOK { get { return Risultato == EsitoOperazione.eseguitoOK; } }
    }
}
