/*
 * Shared base for request and response condominium records: a company code, fiscal code and
 * description, plus a readable summary used in messages.
 */
namespace SolteDex.Classi
{
    public abstract class CBPIOLBaseCondominio
    {
        public string CodiceAzienda { get; set; }
        public string CodiceFiscale { get; set; }
        public string Descrizione { get; set; }

        public override string ToString()
        {
            return "Codice:" + CodiceAzienda + " CF:" + CodiceFiscale + " '" + Descrizione + "'";
        }
    }
}
