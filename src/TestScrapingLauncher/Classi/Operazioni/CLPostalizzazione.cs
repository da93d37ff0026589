using SolteDex.Classi;

namespace TestScrapingLauncher.Classi.Operazioni
{
    /// <summary>
    /// Postalizzazione: apre nel browser il servizio scelto nel profilo (tra quelli di AppCaronte.Session.ListaUrlPostalizzazione) e vi accede con le credenziali del profilo
    /// </summary>
    public class CLPostalizzazione : CLH24
    {
        protected override Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            // Without a URL in the profile, the first entry of ListaUrlPostalizzazione is used. If
            // that list is empty, the URL stays null.
            string url = string.IsNullOrEmpty(pProfilo.url_postalizzazione) ? AppCaronte.Session.ListaUrlPostalizzazione.FirstOrDefault()?.Url : pProfilo.url_postalizzazione;
            return AccediAlServizioAsync(pProfilo.login_postalizzazione, pProfilo.password_postalizzazione, url, url);
        }

        protected override string UrlDemo => "https://www.vendor-site.example/postalizzazione.php";
    }
}
