/*
 * Carries a profile's identity and address data as eight string properties, ragione_sociale
 * through sigla_provincia. The constructor assigns nothing, so each one stays null until set.
 */
namespace SolteDex.Classi
{
    public class CDatiAnagraficiProfilo
    {
        public string ragione_sociale { get; set; }
        public string codice_fiscale { get; set; }
        public string indirizzo_esteso { get; set; }
        public string indirizzo { get; set; }
        public string numero_civico { get; set; }
        public string cap { get; set; }
        public string comune { get; set; }
        public string sigla_provincia { get; set; }

        public CDatiAnagraficiProfilo()
        {
        }
    }
}
