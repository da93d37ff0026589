/*
 * Opens a browser view, logs into the CRM area with the profile's licence code and password, and
 * then opens the DUVRI page. OperazioneAsync checks that exactly one profile is selected and that
 * a browser host exists. When the host is a UcBase, it registers an OnAfterShow handler that runs
 * EseguiOperazioneAsync and passes the result through a TaskCompletionSource. The form is awaited
 * first and the completion source second, so the method returns only after both the form and the
 * login sequence have finished.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher;
using TestScrapingLauncher.Controlli;
using SolteDex.Classi;
using Telerik.WinControls.UI;

using TestScrapingLauncher.Classi;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Classe che gestisce il lancio dell'operazione DUVRI.
    /// </summary>
    public class CLDuvri : CLancioOperazioneBase
    {
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.Normale, "Elaborazione duvri");

            formRef.InizializzaProgressoElaborazione(this);

            // A null list also fails this check, because the null-conditional count is null and
            // therefore not equal to 1.
            if (profiliDaElaborare?.Count != 1)
            {     
                risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, "Impossibile eseguire l'operazione: non è stato selezionato un profilo utente valido per l'operazione", "");
                return risultato;
            }

            CConfigurazioneProfiloCaronte profilo = profiliDaElaborare.First();

            if (profilo == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, "Impossibile eseguire l'operazione: il profilo utente selezionato per l'operazione non è valido", "");
                return risultato;
            }

            if (BrowserHost == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, "Impossibile visualizzare il browser per l'operazione", "");
                return risultato;
            }

            formRef.AbilitaDisabilitaPanelLog(false);

            //Prima di effettuare l'elaborazione viene visualizzato il form del browser
            if (BrowserHost is UcBase ucBase)
            {
                TaskCompletionSource<CEsitoOperazione> tcsEsito = new TaskCompletionSource<CEsitoOperazione>();
                // Login has to wait until the browser form is shown, so it runs from OnAfterShow;
                // TrySetResult hands its result to the await on tcsEsito.Task.
                ucBase.OnAfterShow += async (s, e) =>
                {
                    tcsEsito.TrySetResult(await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo));
                };

                //Bloccante, quindi aspetta in attesa della fine
                await (ucBase as UcBrowser).MostraForm("", pProfilo, TipoOperazione);
                risultato = await tcsEsito.Task;
            }
            else
                risultato = await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo);

            return risultato;
        }


        //Metoso OperazioneAsync chiama questo metodo dopo il giusto richiamo del controllo browser da parte 
        //del controllo caller.
        private async Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte profilo)
        {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.Normale, "Elaborazione duvri");

            try
            {
                var urlBase = AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex;

                await BrowserHost.GestoreBrowser.NavigaEAttendiPagina(urlBase + "/login.php", 30);

                //Crea "al volo" un nuovo token di cancellazione
                cancellationTokenSource = new CancellationTokenSource();
                BrowserHost.GestoreBrowser.SetCancellationToken(cancellationTokenSource);

                // A submit button that does not appear within the wait only marks the result as an
                // error; the fields are still filled and submitted below.
                if (!await BrowserHost.GestoreBrowser.WaitForVisibility("input[type='submit']", 30))
                    risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, TipoErroreEnum.User, "Impossibile accedere all'area riservata / crm", "");

                await BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("username", profilo.codice_licenza);
                await BrowserHost.GestoreBrowser.ImpostaTestoCampoForm("pwd", profilo.password_licenza);
                await BrowserHost.GestoreBrowser.querySelectorAllClick("input[type='submit']");

                // The DUVRI page is opened only after the #kt_aside element shows up after
                // submitting; otherwise the result is returned as it stands.
                if (await BrowserHost.GestoreBrowser.WaitForVisibility("#kt_aside", 30))
                    await BrowserHost.GestoreBrowser.NavigaEAttendiPagina(urlBase + "/clienti/duvri.php", 30);
            }
            catch (Exception exc)
            {
                // An exception from any navigation or form step ends the sequence and is turned
                // into the returned error result.
                risultato.AssegnaEsitoDaEccezione(exc);
            }

            return risultato;
        }

        protected override void IstanziaParametriDefault()
        {
            //Istanzia i parametri di default
            base.IstanziaParametriDefault();

            CParametriLancioOperazioneDuvri parametri = new CParametriLancioOperazioneDuvri();

            parametri.AbilitaProfiliMultipli = false;
            parametri.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona; // deve essere per forza asincrono
            // Browser visibility follows the stored settings instead of being forced on.
            parametri.MostraBrowser = settings.mostra_browser;
            parametri.AbilitaSceltaCondomini = false;
            parametri.RichiedeCredenzialiAde = false;

            ParametriLancio = parametri;
        }

        /// <summary>
        /// In demo mode, a demo video page is opened through CComuniStatiche and false is returned.
        /// </summary>
        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);

            CComuniStatiche.ApriUrlVideoDemo("https://www.sito-demo.example/sicurezza.php", formRef, this, TipoOperazione, pProfilo);

            return false;
        }
    }
}
