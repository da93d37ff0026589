/*
 * Carries progress data: current element, total, percentage, a format template with two
 * placeholders, an optional custom message and the item processed.
 */
namespace SolteDex.Classi
{
    public class CProgressoElaborazione
    {
        public int NumeroElemento { get; set; } = 0;
        public int TotaleElementi { get; set; } = 0;
        public int PercentualeAvanzamento { get; set; } = 0;

        /// <summary>
        /// The {0} and {1} placeholders suit string.Format with the element number and the total.
        /// </summary>
        public string MessaggioDaFormattare { get; set; } = "Elaborati {0} di {1}";
        public string MessaggioPersonalizzato { get; set; }="";

        public object OggettoElaborato { get; set; }=null;
    }
}
