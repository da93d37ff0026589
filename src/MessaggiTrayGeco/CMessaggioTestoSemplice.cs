namespace MessaggiTrayGeco
{
    /// <summary>
    /// Messaggio scambiato tra processi con contenuto un testo semplice (utilizzabile per ad esempio debug o scambio di informazioni).
    /// </summary>
    internal class CMessaggioTestoSemplice : CMessaggioNamedPipesBase
    {

        /// <summary>
        /// Costruttore.
        /// </summary>
        public CMessaggioTestoSemplice(): base()
        {

        }

    }
}
