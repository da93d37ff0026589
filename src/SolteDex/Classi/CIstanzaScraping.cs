using System.Diagnostics;
using System.Drawing;

namespace SolteDex.Classi
{
    // Stato generale del programma in esecuzione
    public static partial class CIstanzaScraping
    {
        public static string nomeProdotto = "Caronte";

        // modalità di debug dell'utente (opzione -D o password di debug)
        public static bool modalitaDebug = false;

        // avviato da Geco invece che da Caronte
        public static bool eseguitoDaGeco = false;

        public static bool applicazioneInChiusura = false;

        // attende il DOMContentLoaded invece del NavigationCompleted nella navigazione del browser
        public static bool usaAttesaDOMInveceDiCompleted = false;

        public static Color colorePrincipaleInterfacciaUI = Color.FromArgb(0, 84, 166);

        public static Color coloreNonLicenziati = Color.MistyRose;

        // programma seguito da un debugger (sviluppo)
        public static bool IsDebugging => Debugger.IsAttached;

        public static bool EsecuzioneDaVisualStudio => Debugger.IsAttached;

        public static bool EsecuzioneInRelease()
        {
#if DEBUG
            return false;
#else
            return true;
#endif
        }

        public static void LogIfDebugging(string pMessaggio)
        {
            if (IsDebugging) Debug.WriteLine(pMessaggio);
        }
    }
}
