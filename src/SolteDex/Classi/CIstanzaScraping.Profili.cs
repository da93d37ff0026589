namespace SolteDex.Classi
{
    public static partial class CIstanzaScraping
    {
        // Profilo del Caf del produttore: licenza 000640 con il suo codice segreto
        public static bool IsCafDalrinix(CConfigurazioneProfilo pProfilo)
        {
            // True only for a non-null profile with licence 000640 whose secret equals the decoded
            // CDefaultUserData.COD_SEG.
            return pProfilo != null && pProfilo.codice_licenza == "000640" && pProfilo.codiceSegreto == CUtility.Base64Decode(CDefaultUserData.COD_SEG);
        }
    }
}
