/*
 * Two origin values, CSV (0) and API (10), each with a mixed-case alias.
 */
namespace SolteDex.Classi
{
    public enum OrigineRichiestaDurcEnum
    {
        CSV = 0,
        API = 10,
        Csv = CSV,
        Api = API
    }
}
