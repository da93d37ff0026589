namespace SolteDex.Classi;

/// <summary>
/// Argomenti dell'evento sollevato prima della scelta dei soggetti
/// </summary>
public class BeforeChoosingSubjectsEventArgs : EventArgs
{
    /// <summary>
    /// Defaults to false; every handler receives this same instance, so any handler may set it.
    /// </summary>
    public bool Cancel { get; set; }
}
