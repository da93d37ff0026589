/*
 * Opens a single profile's browser on a fixed web page as a launchable operation. OperazioneAsync
 * checks that exactly one profile is selected and that a browser host exists. When the host is a
 * UcBase, it shows the form and waits on a TaskCompletionSource that the OnAfterShow handler
 * completes with the navigation's outcome; otherwise it navigates directly. EseguiOperazioneAsync
 * gives the browser manager a fresh cancellation source and turns any exception into the returned
 * outcome.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SolteDex.Classi;
using TestScrapingLauncher.Controlli;

namespace TestScrapingLauncher.Classi {
    public class CLChatGpt : CLancioOperazioneBase {
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo) {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.ESEGUITO_CON_SUCCESSO, "Elaborazione Chat Gpt");

            formRef.InizializzaProgressoElaborazione(this);
            // The null-conditional makes a missing list fail too, since null is not equal to 1;
            // the profile used below comes from this list, not from pProfilo.
            if (profiliDaElaborare?.Count != 1) {
                // se c'e' piu' di un profilo selezionato mi blocco
                risultato.AssegnaEsito(EsitoOperazioneEnum.ESEGUITO_CON_ERRORI,
                        $"Impossibile eseguire l'operazione: non è stato selezionato un profilo utente valido per l'operazione");
                return risultato;
            }
            CConfigurazioneProfiloCaronte profilo = profiliDaElaborare.First();
            if (profilo is null) {
                risultato.AssegnaEsito(EsitoOperazioneEnum.ESEGUITO_CON_ERRORI,
                    $"Impossibile eseguire l'operazione: il profilo utente selezionato per l'operazione non è valido");
                return risultato;
            }
            if (BrowserHost is null) {
                risultato.AssegnaEsito(EsitoOperazioneEnum.ESEGUITO_CON_ERRORI,
                  $"Impossibile visualizzare il browser per l'operazione");
                return risultato;
            }
            formRef.AbilitaDisabilitaPanelLog(false);
            if (BrowserHost is UcBase ucBase) {
                TaskCompletionSource<CEsitoOperazione> tcsEsito = new TaskCompletionSource<CEsitoOperazione>();
                // Navigation starts only after the form has been shown, and the awaited task below
                // finishes only then; if the event fires again, TrySetResult ignores the later
                // completion.
                ucBase.OnAfterShow += async (s, e) => {
                    tcsEsito.TrySetResult(await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo));
                };
                await ((ucBase as UcBrowser).MostraForm(pUsername: "", pProfilo, TipoOperazione));
                risultato = await tcsEsito.Task;
            }
            else {
                risultato = await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo);
            }
            return risultato;
        }

        async Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo) {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.ESEGUITO_CON_SUCCESSO, "Elaborazione Chat Gpt");
            try {
                // A new cancellation source replaces the field before the browser manager receives
                // it, so a cancellation applies to this navigation.
                cancellationTokenSource = new CancellationTokenSource();
                BrowserHost.GestoreBrowser.SetCancellationToken(cancellationTokenSource);
                await BrowserHost.GestoreBrowser.NavigaEAttendiPagina("https://chatgpt.com/g/<GPT_ID>-crea-file-importazione-anagrafe", 30);
            } catch (Exception ex) {
                risultato.AssegnaEsitoDaEccezione(ex);
            }
            return risultato;

        }


        protected override void IstanziaParametriDefault() {
            // istanzio i parametri correnti con i tipi piu' generici e li assegno alla proprietà corretta
            base.IstanziaParametriDefault();

            // No condominium choice and no ADE credentials are asked for, and browser visibility
            // follows the settings.
            CParametriLancioOperazioneChatGpt parametriLancioOperazione = new CParametriLancioOperazioneChatGpt();
            parametriLancioOperazione.AbilitaProfiliMultipli = false;
            parametriLancioOperazione.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;
            parametriLancioOperazione.MostraBrowser = settings.mostra_browser;
            parametriLancioOperazione.AbilitaSceltaCondomini = false;
            parametriLancioOperazione.RichiedeCredenzialiAde = false;
            ParametriLancio = parametriLancioOperazione;
        }



    }
}
