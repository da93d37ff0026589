namespace TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

/// <summary>
/// Etichetta di cui il wizard legge e scrive il testo, qualunque sia il controllo (CRadLabelAdapter per RadLabel)
/// </summary>
public interface ILabelControl
{
    /// <summary>
    /// Both read and written by the wizard, whatever control sits behind the implementation.
    /// </summary>
    string Text { get; set; }
}
