using Common.GestioneErrori;

namespace Common.Validatori
{
    /// <summary>
    /// Esito delle librerie Common / Fiscali che porta con sé il dato prodotto
    /// </summary>
    public class CEsitoBase<T> : CEsitoBase
    {
        public T Dato { get; set; }

        /// <summary>
        /// This relies on the order, so erroreImprevisto, ErroreValidazioneHTML and ErroreDati also
        /// count.
        /// </summary>
        public bool IsErrore { get { return Risultato >= EsitoOperazione.erroreGestito; } }
    }
}
