namespace Common.GestioneErrori
{
    /// <summary>
    /// Esito di un'operazione delle librerie Common / Fiscali (riportato in CEsitoBase.Risultato)
    /// </summary>
    public enum EsitoOperazione
    {
        /// <summary>
        /// The values are ordered: CEsitoBase&lt;T&gt;.IsErrore counts everything from
        /// erroreGestito (30) upward as an error.
        /// </summary>
        nonEseguito = 0,
        eseguitoOK = 10,
        avviso = 20,
        erroreGestito = 30,
        erroreImprevisto = 40,
        ErroreValidazioneHTML = 50,
        ErroreDati = 60,
        // altri nomi degli stessi esiti
        Successo = eseguitoOK,
        Informazione = avviso
    }
}
