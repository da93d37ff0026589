namespace MelreRenDLL
{
    // Finestra o controllo che ospita un browser guidato da un CGestoreBrowser (FrmEdge, UcBrowser)
    public interface IBrowserHost
    {
        /// <summary>
        /// The single browser manager that drives this host's browser.
        /// </summary>
        CGestoreBrowser GestoreBrowser { get; }
    }
}
