using TestScrapingLauncher.Classi;

namespace TMaxLabCommon
{
    /// <summary>
    /// The property is read anew on every access. A request object keeps the value it read when it
    /// was built.
    /// </summary>
    public static class Costanti
    {
        /// <summary>
        /// Indirizzo base delle API: è quello impostato nelle opzioni (GestoreComunicazioni)
        /// </summary>
        public static string CONST_URL_VIRTUOSO_NEW { get { return AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex; } }
    }
}
