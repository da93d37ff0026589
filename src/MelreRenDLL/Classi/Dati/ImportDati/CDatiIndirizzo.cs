/*
 * Holds the parts of an address as strings and joins them into one display line.
 */
namespace MelreRenDLL.Classi.Dati.ImportDati
{
    public class CDatiIndirizzo
    {
        public string comune { get; set; }
        public string codice_catastale_comune { get; set; }
        public string provincia { get; set; }
        public string sigla_provincia { get; set; }
        public string indirizzo { get; set; }
        public string civico { get; set; }
        public string piano { get; set; }

        public string GetIndirizzoCompleto()
        {
            // Parts are space-separated with the province code in brackets. A null part becomes
            // empty, so a missing piano leaves two spaces.
            var result = $"{indirizzo} {civico} {piano} {comune} ({sigla_provincia})";

            return result;
        }
    }
}
