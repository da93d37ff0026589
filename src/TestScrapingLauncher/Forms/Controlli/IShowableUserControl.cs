namespace TestScrapingLauncher.Forms.Controlli
{
    /// <summary>
    /// Controllo avvisato da CGestoreUserControl subito prima e subito dopo essere mostrato nella zona centrale di FrmIniziale
    /// </summary>
    public interface IShowableUserControl
    {
        /// <summary>
        /// Runs before the control enters the stack. AfterShown runs once it is laid out.
        /// </summary>
        void BeforeShown();
        void AfterShown();
    }
}
