using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// V-Meet (assemblee condominiali in videoconferenza): apre il servizio nel browser e vi accede con le credenziali V-Meet del profilo
    /// </summary>
    public class CLVMeet : CLH24
    {
        /// <summary>
        /// Signs in with the profile's own vmeet login and password. The current credentials passed
        /// in are not used here.
        /// </summary>
        protected override Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            return AccediAlServizioAsync(pProfilo.login_vmeet, pProfilo.password_vmeet, "https://vmeet.example/", "https://vmeet.example/");
        }

        protected override string UrlDemo => "https://www.vendor-site.example/vmeet.php";
    }
}
