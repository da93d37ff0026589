/*
 * Runs the h.24 operation by opening a web service in the embedded browser. OperazioneAsync
 * requires exactly one selected profile and a browser host before doing anything. When the host is
 * a UcBase, the work waits until that control has been shown. Otherwise it runs at once.
 * EseguiOperazioneAsync passes the profile's service credentials and two URLs to
 * AccediAlServizioAsync. That method either fills in and submits the login form, or just opens the
 * service page when credentials are missing. Demo profiles get a presentation page instead of the
 * operation, and derived classes can change the service or demo page through the two virtual
 * members.
 */
using SolteDex.Classi;
using System.Threading;
using TestScrapingLauncher.Controlli;

namespace TestScrapingLauncher.Classi
{
    public class CLH24 : SolteDex.Classi.CLancioOperazioneBase
    {
        /// <summary>
        /// Metodo principale dell'esecuzione della classe, eseguito dopo il metodo di login
        /// </summary>
        /// <param name="pCredenzialiCorrenti">Credenziali dell'utente Caronte (non utilizzate)</param>
        /// <param name="pProfilo">Profilo Caronte corrente</param>
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            var risultato = new CEsitoOperazione(EsitoOperazioneEnum.InProgress, "Elaborazione h.24");

            formRef.InizializzaProgressoElaborazione(this);

            // The null-conditional makes a null list compare as null, which is not 1, so a missing
            // list, an empty list and a list of two or more profiles all end here with an error.
            if (this.profiliDaElaborare?.Count != 1)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, $"Impossibile eseguire l'operazione: non è stato selezionato un profilo utente valido per l'operazione");
                return risultato;
            }

            var profilo = this.profiliDaElaborare.First();

            // Qualcosa è andato storto: mi tolgo dai piedi
            if (profilo == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, $"Impossibile eseguire l'operazione: il profilo utente selezionato per l'operazione non è valido");
                return risultato;
            }

            if (this.BrowserHost == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, $"Impossibile visualizzare il browser per l'operazione");
                return risultato;
            }

            formRef.AbilitaDisabilitaPanelLog(false);

            // The browser control must be displayed before any navigation. The
            // TaskCompletionSource turns the OnAfterShow event into something this method can
            // await, and TrySetResult ignores any later raise of the event after the first result.
            if (this.BrowserHost is UcBase ucBase)
            {                
                TaskCompletionSource<CEsitoOperazione> tcsEsito = new TaskCompletionSource<CEsitoOperazione>();
                ucBase.OnAfterShow += async (s, e) =>
                {
                    tcsEsito.TrySetResult(await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo));
                };

                // Visualizza il form sull'owner (se presente)
                await (this.BrowserHost as UcBrowser).MostraForm("", pProfilo, this.TipoOperazione);
                risultato = await tcsEsito.Task;
            }
            else
            {
                risultato = await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo);                
            }

            return risultato;
        }

        /// <summary>
        /// By default this uses the profile's login_tphone and password_tphone fields; overriding
        /// it lets a derived class point the same flow at another service.
        /// </summary>
        protected virtual Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            return AccediAlServizioAsync(pProfilo.login_tphone, pProfilo.password_tphone, "https://pbx.t-phone.it/", "https://t-phone.it/");
        }

        /// <summary>
        /// Accede con le credenziali del profilo alla pagina di login del servizio; senza credenziali apre la pagina del servizio
        /// </summary>
        protected async Task<CEsitoOperazione> AccediAlServizioAsync(string pUtente, string pPassword, string pUrlLogin, string pUrlServizio)
        {
            var risultato = new CEsitoOperazione(EsitoOperazioneEnum.InProgress, "Elaborazione " + NomeOperazione);
            try
            {
                // Both user and password must be non-empty to attempt a login; if either one is
                // missing, only the public service page is opened.
                if (!string.IsNullOrEmpty(pUtente) && !string.IsNullOrEmpty(pPassword))
                {
                    await BrowserHost.GestoreBrowser.NavigaEAttendiPagina(pUrlLogin);
                    // A fresh token source is stored in the shared field and handed to the browser
                    // manager before the wait. This lets the visibility wait and the later form
                    // actions be cancelled through it.
                    cancellationTokenSource = new CancellationTokenSource();
                    BrowserHost.GestoreBrowser.SetCancellationToken(cancellationTokenSource);

                    // Attende la presenza del pulsante di login
                    if (!await BrowserHost.GestoreBrowser.WaitForVisibility("button[type='submit']"))
                    {
                        risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, TipoErroreEnum.ErroreImprevisto, $"Impossibile accedere all'area di login {NomeOperazione} del proprio profilo utente");
                    }

                    // Incolla le credenziali nei campi
                    await BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("username", pUtente);
                    await BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("password", pPassword);

                    // Effettua il login cliccando sul pulsante
                    await BrowserHost.GestoreBrowser.querySelectorAllClick("button[type='submit']");
                }
                else
                {
                    await BrowserHost.GestoreBrowser.NavigaEAttendiPagina(pUrlServizio);
                }
            }
            catch (Exception ex)
            {
                // Any exception from navigation or form handling is turned into the returned
                // outcome instead of propagating to the caller.
                risultato.AssegnaEsitoDaEccezione(ex);
            }

            return risultato;
        }

        /// <summary>
        /// Restricts the launch to a single profile run asynchronously. Browser visibility comes
        /// from settings, with no condominium choice and no ADE credentials requested.
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            ParametriLancio = new CParametriLancioOperazioneH24()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser,
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false
            };
        }

        // Pagina di presentazione del servizio, aperta ai profili demo al posto dell'operazione
        protected virtual string UrlDemo => "https://www.vendor-site.example/tphone.php";

        /// <summary>
        /// The base handling runs first, then the demo page opens; returning false tells the caller
        /// not to go on with the real operation.
        /// </summary>
        override protected bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);
            CComuniStatiche.ApriUrlVideoDemo(UrlDemo, formRef, this, TipoOperazione, pProfilo);
            return false;
        }
    }

    /// <summary>
    /// Parametri per il lancio dell'operazione h.24
    /// </summary>
    public class CParametriLancioOperazioneH24 : SolteDex.Classi.CParametriLancioOperazioneBase
    {
    }
}
