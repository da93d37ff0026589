using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// QRTIME (rilevatore delle presenze di fornitori e collaboratori): apre il servizio nel browser e vi accede con le credenziali QRTIME del profilo
    /// </summary>
    public class CLQRTIME : CLH24
    {
        /// <summary>
        /// Signs in with the profile's own qrtime login and password. The current credentials
        /// passed in are not used here.
        /// </summary>
        protected override Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            return AccediAlServizioAsync(pProfilo.login_qrtime, pProfilo.password_qrtime, "https://qrtime.example/", "https://qrtime.example/");
        }

        protected override string UrlDemo => "https://www.vendor-site.example/qrtime.php";
    }
}
