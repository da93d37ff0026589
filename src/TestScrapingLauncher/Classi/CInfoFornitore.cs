/*
 * Holds a supplier's fiscal code and description. Equality and hashing use only codiceFiscale, so
 * collections treat two instances with the same code as one whatever their description.
 */
namespace TestScrapingLauncher.Classi
{
    public class CInfoFornitore : IEquatable<CInfoFornitore>
    {
        public string codiceFiscale { get; set; }
        public string descrizione { get; set; }

        public CInfoFornitore(string pCodiceFiscale, string pDescrizione)
        {
            this.codiceFiscale = pCodiceFiscale;
            this.descrizione = pDescrizione;
        }

        public bool Equals(CInfoFornitore? other)
        {
            if (other == null)
            {
                return false;
            }

            // Uses string ==, an ordinal, case-sensitive match, under which two null codes count
            // as equal.
            return this.codiceFiscale == other.codiceFiscale;
        }

        public override bool Equals(object? obj)
        {
            return this.Equals(obj as CInfoFornitore);
        }

        public override int GetHashCode()
        {
            return this.codiceFiscale.GetHashCode();
        }
    }
}
