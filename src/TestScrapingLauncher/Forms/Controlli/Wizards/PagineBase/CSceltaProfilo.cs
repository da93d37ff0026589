using TestScrapingLauncher.Classi;
using SolteDex.Classi;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    /// <summary>
    /// Viene utilizzata nella scelta del profilo da parte della pagina <seealso cref="UcSceltaProfiloWiz"/>
    /// </summary>
    public class CSceltaProfilo
    {
        /// <summary>
        /// Determina se la selezione deve essere single o multipla.
        /// Il controllo di lista abilita una modalità o l'altra quindi questo valore sarà settato sulla base di questo.
        /// </summary>
        public bool ConsentiMultipli { get; set; }

        /// <summary>
        /// Profilo scelto dall'utente. Verrà riportato dentri lo stato in modo da avere qui il tutto.
        /// </summary>
        public CConfigurazioneProfiloCaronte? ProfiloScelto { get; set; }

        /// <summary>
        /// Lista dei profili sui quali mostrare la scelta
        /// </summary>
        public List<CConfigurazioneProfiloCaronte> ListaProfiliSelezionabili { get; set; } = new List<CConfigurazioneProfiloCaronte>();

        /// <summary>
        /// Abilita se consentire la scelta di un profilo nella selezione.
        /// Se per esempio ho trovato un solo profilo potrei non dover consentire la selezione da parte dell'utente 
        /// </summary>
        public bool AttivaSelezione { get; set; } = true;
    }
}
