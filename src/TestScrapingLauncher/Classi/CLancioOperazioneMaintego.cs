/*
 * Opens a fixed public web page in the embedded browser for a single selected profile, with no
 * login step. OperazioneAsync applies the same checks as the other launchers (exactly one profile
 * and a browser host), then either hands EseguiOperazioneAsync to the host's OnAfterShow event and
 * waits on a TaskCompletionSource for its result, or runs it inline. EseguiOperazioneAsync
 * installs a fresh cancellation source on the browser manager and then navigates.
 * CParametriLancioOperazioneMaintego carries the launch flags.
 */
using MelreRenDLL;
using SolteDex.Classi;
using NPOI.HPSF;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using RestSharp;
using System.Text.Json;
using TestScrapingLauncher.Controlli;



namespace TestScrapingLauncher.Classi
{
    public class CLMaintego : CLancioOperazioneBase
    {
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            // Starts as Avviata; the guard clauses are the only places that set Fallita before the
            // browser work.
            CEsitoOperazione risultato = new(EsitoOperazioneEnum.Avviata, "Elaborazione maintego");

            // Called ahead of every check, so it runs on early returns too.
            formRef.InizializzaProgressoElaborazione(this);

            #region preparazione

            // Rejects a null, empty or multi-profile selection; one profile is the only accepted
            // count.
            if (profiliDaElaborare == null || profiliDaElaborare.Count != 1)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile eseguire l'operazione: non è stato selezionato un profilo utente valido per l'operazione");
                return risultato;
            }

            // The list has exactly one element here, so First() succeeds; that element is then
            // checked for null.
            CConfigurazioneProfiloCaronte profilo = profiliDaElaborare.First();

            if (profilo == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile eseguire l'operazione: il profilo utente selezionato per l'operazione non è valido");
                return risultato;
            }

            if (BrowserHost == null)
            {
                risultato.AssegnaEsito(EsitoOperazioneEnum.Fallita, "Impossibile visualizzare il browser per l'operazione");
                return risultato;
            }

            this.formRef.AbilitaDisabilitaPanelLog(false);

            #endregion

            // A host that is not a UcBase produces null and takes the inline path.
            UcBase? ucBrowser = BrowserHost as UcBase; //il cast serve per renderlo visibile

            if (ucBrowser != null)
            {
                // The method awaits this task after MostraForm, so the value returned is the one
                // the OnAfterShow handler sets.
                TaskCompletionSource<CEsitoOperazione> tcsEsito = new TaskCompletionSource<CEsitoOperazione>();
                ucBrowser.OnAfterShow += async (s, e) =>
                {
                    // TrySetResult keeps the first result and quietly ignores any later one if the
                    // event is raised again.
                    tcsEsito.TrySetResult(await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo));

                };
                // Shows the host through its UcBrowser type, passing an empty string, the caller's
                // pProfilo and the operation type.
                await (ucBrowser as UcBrowser).MostraForm(string.Empty, pProfilo, TipoOperazione);
                risultato = await tcsEsito.Task;
            }
            else
            {
                // Inline run when there is no UcBase host to wait for.
                risultato = await EseguiOperazioneAsync(pCredenzialiCorrenti, profilo);
            }

            return risultato;
        }

        /// <summary>
        /// Interno Task per eseguire l'operazione
        /// </summary>
        /// <param name="pCredenzialiCorrenti"></param>
        /// <param name="pProfilo"></param>
        /// <returns></returns>
        private async Task<CEsitoOperazione> EseguiOperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            // This outcome reaches the caller through the TaskCompletionSource or the inline
            // branch.
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.Avviata, "Elaborazione maintego");

            try
            {

                #region inizializzazioni
                // The cancellation source is installed before the only navigation in this method,
                // and a new one replaces any from an earlier run.
                cancellationTokenSource = new CancellationTokenSource();
                BrowserHost.GestoreBrowser.SetCancellationToken(cancellationTokenSource);

                #endregion inizializzazioni

                //caricamento della pagina
                await BrowserHost.GestoreBrowser.NavigaEAttendiPagina("https://maintego.it/", 30);



            }
            catch (Exception ex)
            {
                // Exceptions from the browser manager become the returned outcome, with an empty
                // string as the extra argument.
                risultato.AssegnaEsitoDaEccezione(ex, string.Empty);
            }

            return risultato;

        }

        protected override void IstanziaParametriDefault()
        {
            // The parameters object from the base defaults is replaced by the one below.
            base.IstanziaParametriDefault();

            // Single profile, asynchronous launch, no condominium choice and no
            // RichiedeCredenzialiAde. Browser visibility comes from mostra_browser.
            ParametriLancio = new CParametriLancioOperazioneMaintego()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser, //non ha senso utilizzare la modalità asincrona in uan situazione dove non mostro il browser                
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false
            };
        }
        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);
            // After the base demo handling, opens a demo page and returns false to the caller of
            // the hook.
            CComuniStatiche.ApriUrlVideoDemo("https://www.gartevik.it/tphone.php", formRef, this, TipoOperazione, pProfilo);
            return false;
        }

    }

    /// <summary>
    /// Empty parameters subclass used as this operation's ParametriLancio.
    /// </summary>
    public class CParametriLancioOperazioneMaintego : CParametriLancioOperazioneBase
    {

    }
}
