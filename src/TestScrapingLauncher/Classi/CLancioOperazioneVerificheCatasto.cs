/*
 * Launches the cadastre check of the property units passed in the launch parameters. The operation
 * prepares progress, refuses to start while another operation is running, then hands credentials,
 * licence, options, cancellation token and progress to CGestoreDatiCatastali, which works in the
 * form's browser window. The outcome is then shown in a results list, and the defaults allow one
 * profile, an asynchronous launch and a browser shown as the settings say.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Verifica sul catasto dell'Agenzia delle Entrate delle unità immobiliari dei condomini ricevute nei parametri di lancio
    /// </summary>
    public class CLVerificheCatasto : CLancioOperazioneBase
    {
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            // Progress is prepared before the in-progress check, so the form is initialised even
            // when the launch is then refused.
            formRef.InizializzaProgressoElaborazione(this);
            CEsitoOperazione esitoCheckOperazioneInCorso = CheckOperazioneInCorso();
            if (esitoCheckOperazioneInCorso.esito == EsitoOperazioneEnum.errore)
            {
                return esitoCheckOperazioneInCorso;
            }

            CParametriLancioOperazioneVerificheCatasto parametri = GetParametriLancio<CParametriLancioOperazioneVerificheCatasto>();
            CGestoreDatiCatastali gestoreDatiCatastali = new CGestoreDatiCatastali(formRef.FinestraBrowser);
            // The verifier's outcome is returned unchanged; the cancellation token lets the
            // launcher stop the check while it runs.
            return await gestoreDatiCatastali.EffettuaVerifica(
                pCredenzialiCorrenti.pUserName,
                pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin,
                pCredenzialiCorrenti.pCodiceSegreto,
                parametri.DatiDaVerificare,
                cancellationTokenSource.Token,
                pProfilo.codice_licenza,
                pProfilo.password_licenza,
                parametri.AbilitaControlloServiziNeiGestori,
                parametri.MostraBrowser,
                progress).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the base handling first, then awaits the results list; the list control is disposed
        /// only after MostraEsiti has finished.
        /// </summary>
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);
            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, true, false, false);
            }
        }

        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            ParametriLancio = new CParametriLancioOperazioneVerificheCatasto()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser,
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false
            };
        }
    }

    /// <summary>
    /// Parametri della verifica catasto: i condomini con le unità immobiliari da verificare
    /// </summary>
    public class CParametriLancioOperazioneVerificheCatasto : CParametriLancioOperazioneBase
    {
        /// <summary>
        /// Starts as an empty list, so a launch without data passes an empty list, not null, to the
        /// verifier.
        /// </summary>
        public List<CDatiCatastali_Richiesta> DatiDaVerificare { get; set; } = new List<CDatiCatastali_Richiesta>();
    }
}
