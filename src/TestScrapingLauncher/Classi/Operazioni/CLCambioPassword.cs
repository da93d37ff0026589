/*
 * Changes the Agenzia delle Entrate password of one profile. The new password is asked for before
 * launch and kept in a field; the operation then logs in through CGestoreLogin with the current
 * credentials and sets the new one. Only a successful change is written into the profile and
 * saved, and the outcome is shown in a message box.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi.Operazioni
{
    /// <summary>
    /// Cambio della password dell'Agenzia delle Entrate del profilo scelto: la nuova password, chiesta all'utente, va anche nel profilo
    /// </summary>
    public class CLCambioPassword : CLancioOperazioneBase
    {
        private string _nuovaPassword = "";

        /// <summary>
        /// Returns null when the dialog is not confirmed or the text is empty, leaving
        /// _nuovaPassword as it was; otherwise it stores the password for OperazioneAsync and
        /// returns an empty CRispostaParametriLancio.
        /// </summary>
        protected override async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            // No asynchronous work here; this line only satisfies the async signature.
            await Task.CompletedTask;
            string nuovaPassword = "";
            if (CUtility.ShowInputDialog(ref nuovaPassword, 320, 70, "Nuova password dell'Agenzia delle Entrate") != DialogResult.OK || string.IsNullOrEmpty(nuovaPassword))
            {
                return null;
            }
            _nuovaPassword = nuovaPassword;
            return new CRispostaParametriLancio();
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esitoCheckOperazioneInCorso = CheckOperazioneInCorso();
            if (esitoCheckOperazioneInCorso.esito == EsitoOperazioneEnum.errore)
            {
                return esitoCheckOperazioneInCorso;
            }

            CGestoreLogin gestoreLogin = new CGestoreLogin(formRef.FinestraBrowser);
            CEsitoOperazione esito = await gestoreLogin.CambioPassword(pCredenzialiCorrenti.pUserName, pCredenzialiCorrenti.pPassword, pCredenzialiCorrenti.pCodPin,
                _nuovaPassword, cancellationTokenSource.Token, ParametriLancio.MostraBrowser);
            // On failure both the profile and the saved configuration are left untouched.
            if (esito.IsOk)
            {
                pProfilo.password = _nuovaPassword;
                CComuniStatiche.SalvaConfigurazione();
            }
            return esito;
        }

        protected override void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);
            CUtility.CaronteMessageBox(contenutoRisposta);
        }

        /// <summary>
        /// One profile at a time, with the browser shown or hidden as the settings say.
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            ParametriLancio = new CParametriLancioOperazioneBase()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser,
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false
            };
        }
    }
}
