using SolteDex;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
/// <summary>
/// Classe che adatta RadLabel alla classe ILabelControl
/// </summary>
public class CRadLabelAdapter
    : ILabelControl
{
    #region PROPRIETA'
    /// <summary>
    /// Text is never cached here; each get or set goes straight to this label.
    /// </summary>
    private readonly RadLabel _radLabel;
    /// <summary>
    /// Restituisce/imposta il testo del controllo RadLabel
    /// </summary>
    public string Text { get => _radLabel.Text; set => _radLabel.Text = value; }
    #endregion

    #region COSTRUTTORI
    /// <summary>
    /// A null pRadLabel is accepted; Text then throws on first access.
    /// </summary>
    public CRadLabelAdapter(RadLabel pRadLabel)
    {
        _radLabel = pRadLabel;
    }
    #endregion
}
