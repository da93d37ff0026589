/*
 * Plain settable code-and-description pair implementing ISelezionabileInElenco.
 */
namespace TestScrapingLauncher.Classi
{
    public class CSelezionabileInElenco : ISelezionabileInElenco
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; } 
    }
}
