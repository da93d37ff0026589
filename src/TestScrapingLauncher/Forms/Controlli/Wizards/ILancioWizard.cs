using SolteDex.Classi;

namespace TestScrapingLauncher.Forms.Controlli.Wizards
{
    /// <summary>
    /// Operazione che si svolge con un wizard (COpzioniOperazione.WizardLancio): il pulsante dell'operazione lo avvia al posto di una CLancioOperazioneBase
    /// </summary>
    public interface ILancioWizard
    {
        /// <summary>
        /// Returns the overall outcome of the wizard; pDove is passed through untyped as object.
        /// </summary>
        Task<CEsitoOperazione> AvviaWizard(FrmIniziale pFormRef, object pDove);
    }
}
