/*
 * Plain string holder for a person's tax code, surname, first name, birthplace and birth date.
 */
namespace SolteDex.Classi
{
    public class CDatiAnagrafici
    {
        public string codice_fiscale { get; set; }
        public string cognome { get; set; }
        public string nome { get; set; }
        public string luogo_di_nascita { get; set; }
        public string data_di_nascita { get; set; }
    }
}
