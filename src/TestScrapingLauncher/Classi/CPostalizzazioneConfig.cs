/*
 * Plain settings object pairing a description and a URL with a PostalizzatoreEnum code.
 */
namespace TestScrapingLauncher.Classi
{
    public class CPostalizzazioneConfig
    {
        public string Descrizione { get; set; }
        public PostalizzatoreEnum Codice { get; set; }
        public string Url { get; set; }
    }
}
