namespace Common.Entità
{
    /// <summary>
    /// Radice dei dati che le librerie Fiscali importano nei tracciati
    /// </summary>
    public abstract class CBase
    {
    }
}
