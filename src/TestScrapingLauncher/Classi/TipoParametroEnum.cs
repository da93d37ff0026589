namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Tipo di un parametro delle richieste alle API
    /// </summary>
    public enum TipoParametroEnum
    {
        /// <summary>
        /// The explicit values, spaced by ten, fix each member's number whatever the declaration
        /// order.
        /// </summary>
        normale = 0,
        file = 10,
        fileArray = 20
    }
}
