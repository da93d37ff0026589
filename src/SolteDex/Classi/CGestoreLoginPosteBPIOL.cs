/*
 * Handles login to the Poste BPIOL site through the browser control that FrmEdge exposes.
 * EseguiLoginSeNecessario first calls EseguiLogout, which clears the stored user name and the
 * browser cookies and reloads the login page. It then checks the login form with
 * VerificaSePaginaCaricata and shows the browser so the user can sign in there. The code does not
 * type in the credentials; it only waits for the browser to reach the account-selection URL and
 * reports success or failure as a CEsitoOperazione.
 */
using System;
using System.Threading.Tasks;

namespace SolteDex.Classi
{
    public class CGestoreLoginPosteBPIOL : CGestoreBase
    {
        /// <summary>
        /// Reaching this exact URL is the only signal that the login is complete.
        /// </summary>
        private readonly string C_URL_LOGINOK = "https://idp-bpiol.poste.it/jod-idp-bpiol/cas/select-account.html";

        public static readonly string C_URL_LOGIN = "https://idp-bpiol.poste.it/jod-idp-bpiol/cas/login.html";

        /// <summary>
        /// CSS selectors passed to formRef.WaitForVisibility to confirm that the login form has
        /// rendered.
        /// </summary>
        private string formSelector = "form[action='/jod-idp-bpiol/auth/login'][method='POST']";
        private string loginTextBoxId = "#username";
        private string passwordTextBoxId = "#password";
        private string aziendaTextBoxId = "#azienda";
        private string submitId = "input[type=\"submit\"][value=\"accedi\"]";

        public CGestoreLoginPosteBPIOL(FrmEdge formRef) : base(formRef)
        {
        }

        /// <summary>
        /// pCodiceSegreto is not passed on to CLoginDataPosteBPIOL.
        /// </summary>
        protected override void InizializzaDatiLogin(string pUser, string pPassword, string pPin, string pCodiceSegreto)
        {
            loginData = new CLoginDataPosteBPIOL(pUser, pPassword, pPin);
        }

        /// <summary>
        /// Starts from an ok result and adds an error sub-result only when an element never becomes
        /// visible, so callers check IsOk.
        /// </summary>
        public async Task<CEsitoOperazione<bool>> VerificaSePaginaCaricata(int pTimeoutSeconds = 30)
        {
            CEsitoOperazione<bool> esito = new CEsitoOperazione<bool>(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            // The form gets a 5-second wait and each field up to 30 seconds. Because &&
            // short-circuits, the first failure skips the remaining waits, so the worst case is
            // 5+30+30+30 = 95 seconds.
            bool okPagina = await formRef.WaitForVisibility(formSelector, 5);
            okPagina = okPagina && await formRef.WaitForVisibility(loginTextBoxId, 30);
            okPagina = okPagina && await formRef.WaitForVisibility(passwordTextBoxId, 30);
            okPagina = okPagina && await formRef.WaitForVisibility(aziendaTextBoxId, 30);
            if (!okPagina)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore durante la fase di login - Impossibile ottenere la form di login."), true);
                return esito;
            }
            return esito;
        }

        public async Task<CEsitoOperazione> EseguiLoginSeNecessario(bool pNonFareLoginSeGiaLoggato = true)
        {
            // The result starts as an error and becomes ok only when the success URL is reached.
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "Errore durante la fase di Login");
            try
            {
                Logga("Inizio procedura di login", LogGravitaEnum.dettagliato);

                Logga("Logout", LogGravitaEnum.dettagliato);
                await EseguiLogout();
                Logga($"Il browser è attualmente su url: {formRef.getBrowser().Source}", LogGravitaEnum.dettagliato);
                // Source is checked for null before ToString. Because the comparison is an exact
                // string match, any extra query text on the current URL triggers a new navigation.
                if (formRef.getBrowser().Source == null || formRef.getBrowser().Source.ToString() != C_URL_LOGIN)
                    await formRef.NavigaEAttendiPagina(C_URL_LOGIN, 30);

                CEsitoOperazione<bool> esitoCaricaPagina = await VerificaSePaginaCaricata();
                if (!esitoCaricaPagina.IsOk)
                    return esitoCaricaPagina;
                Logga("Pagina Login Caricata", LogGravitaEnum.dettagliato);

                Logga("utente non autenticato, necessario login", LogGravitaEnum.dettagliato);
                Logga("ok Login utente tramite app BPIOL Key...", LogGravitaEnum.dettagliato);
                // The user completes the login in the visible browser, and the code waits up to
                // 300 seconds for the redirect. On timeout, risultato keeps its initial error.
                formRef.MostraFinestraBrowser(true, true);
                bool okLoginFatto = await formRef.WaitForUrl(C_URL_LOGINOK, 300);

                if (okLoginFatto)
                {
                    risultato.esito = EsitoOperazioneEnum.ok;
                    risultato.descrizione = "Login effettuato";
                }
                return risultato;
            }
            catch (OperationCanceledException)
            {
                SegnalaAnomalia("Operazione annullata dall'utente.");
                // A cancellation is reported as a warning rather than an error.
                return new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Operazione annullata dall'utente.");
            }
            catch (Exception ex)
            {
                string msgErr = $"Errore imprevisto durante la fase di login - {ex}";
                SegnalaAnomalia(msgErr);
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, msgErr);
            }
        }

        public async Task<bool> EseguiLogout()
        {
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
            // Frame 1 is the caller of this method; its name is only logged.
            string callingMethodName = stackTrace.GetFrame(1).GetMethod().Name;
            Logga($"Effettua il logout. Chiamante: {callingMethodName}", LogGravitaEnum.dettagliato);
            formRef.LastLoggedUserName = "";
            // CoreWebView2 is null until the control is initialized, so cookies are deleted only
            // when it exists.
            if (formRef.getBrowser().CoreWebView2 != null)
                formRef.getBrowser().CoreWebView2.CookieManager.DeleteAllCookies();

            await formRef.NavigaEAttendiPagina(C_URL_LOGIN, 30);
            return true;
        }

        /// <summary>
        /// Always returns false, without checking pUtente.
        /// </summary>
        public async Task<bool> VerificaSeUtenteGiaConnesso(string pUtente)
        {
            await Task.CompletedTask;
            return false;
        }
    }
}
