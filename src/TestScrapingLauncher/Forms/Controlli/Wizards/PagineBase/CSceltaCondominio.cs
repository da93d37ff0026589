using TestScrapingLauncher.Classi;

using SolteDex.Classi;


namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{

    /// <summary>
    /// Viene utilizzata nella scelta del condominio da parte della pagina <seealso cref="UcSceltaCondominioWiz"/>
    /// </summary>
    public class CSceltaCondominio
    {
        /// <summary>
        /// Determina se la selezione deve essere single o multipla.
        /// Il controllo di lista abilita una modalità o l'altra quindi questo valore sarà settato sulla base di questo.
        /// </summary>
        public bool ConsentiMultipli { get; set; }

        /// <summary>
        /// Holds a single choice even when ConsentiMultipli allows more; null until a condominium
        /// is picked.
        /// </summary>
        public CSoggettoFiscale? CondominioScelto { get; set; }

        /// <summary>
        /// Lista dei condominii sui quali mostrare la scelta
        /// </summary>
        public List<CSoggettoFiscale> ListaCondominiSelezionabili { get; set; } = new List<CSoggettoFiscale>();

        /// <summary>
        /// Abilita se consentire la scelta di un condominio nella selezione.
        /// Se per esempio ho trovato un solo condominio potrei non dover consentire la selezione da parte dell'utente 
        /// </summary>
        public bool AttivaSelezione { get; set; } = true;

    }
}
