/*
 * Delegate passing a municipality's province, postal code, name and cadastral code.
 */
namespace TestScrapingLauncher.Controlli
{
    public delegate void ComuneCallback_NEW(string pProvincia, string pCap, string pNomeComune, string pCodiceCatastale);
}
