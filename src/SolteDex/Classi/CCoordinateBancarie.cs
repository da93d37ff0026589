/*
 * Holds a bank coordinate triple, Abi, Cab and Conto, as unvalidated strings that start as null.
 */
namespace SolteDex.Classi
{
    public class CCoordinateBancarie
    {
        public string Abi { get; set; }
        public string Cab { get; set; }
        public string Conto { get; set; }

        public CCoordinateBancarie()
        {

        }
    }
}
