namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Elemento che si può scegliere in un elenco (UcSceltaElementi): l'elenco ne mostra codice e descrizione.
    /// </summary>
    public interface ISelezionabileInElenco
    {
        /// <summary>
        /// Read-only, because the list only reads these values.
        /// </summary>
        string Codice { get; }
        string Descrizione { get; }
    }
}
