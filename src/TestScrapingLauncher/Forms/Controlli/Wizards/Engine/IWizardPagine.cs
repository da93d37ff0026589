using SolteDex.Classi;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

/// <summary>Pagina di un wizard (UcWizardPageBase e derivate), mostrata e fatta avanzare da CWizardEngine</summary>
public interface IWizardBasePage
{
}

/// <summary>Pagina di benvenuto</summary>
public interface IWizardStartPage : IWizardBasePage
{
}

/// <summary>Pagina intermedia, che raccoglie una scelta</summary>
public interface IWizardStepPage : IWizardBasePage
{
}

/// <summary>Pagina finale: mostra il riepilogo delle scelte e fa la validazione finale prima dell'elaborazione</summary>
public interface IWizardEndPage : IWizardBasePage
{
    /// <summary>
    /// Produces the summary on demand, so it reflects the choices made up to the moment the end
    /// page asks.
    /// </summary>
    Func<string> GetTestoRiepilogo { get; set; }
    /// <summary>
    /// Final check run before processing, as described above.
    /// </summary>
    Func<CEsitoOperazione> ValidazioneFinale { get; set; }
}
