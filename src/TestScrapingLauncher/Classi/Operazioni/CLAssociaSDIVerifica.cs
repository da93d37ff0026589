/*
 * Launch operation that reads the SDI association state of the chosen fiscal subjects through a
 * browser-driven manager and then shows the results. OperazioneAsync prepares progress, stops if
 * another operation is running, and shows the browser when asked. It refuses an empty subject list
 * and hands credentials, license data and the cancellation token to CGestoreAssociazioneSDI.
 * InterpretaRisultatoGenerale then appends each subject's name to its result before listing them.
 */
using SolteDex;
using SolteDex.Classi;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Controlli;
using TMaxLabCommon;

namespace TestScrapingLauncher.Classi.Operazioni
{
    public class CLAssociaSDIVerifica : CLancioOperazioneBase
    {
        protected override async Task<CEsitoOperazione> OperazioneAsync(
            CCredenzialiCorrenti pCredenzialiCorrenti,
            CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esito = new CEsitoOperazione();

            formRef.InizializzaProgressoElaborazione(this);
            // Checked before the browser is shown or the manager built, so a refused launch leaves
            // the window untouched.
            CEsitoOperazione esitoCheckOperazioneInCorso = CheckOperazioneInCorso();
            if (esitoCheckOperazioneInCorso.esito == EsitoOperazioneEnum.errore)
            {
                return esitoCheckOperazioneInCorso;
            }

            if (ParametriLancio.MostraBrowser)
            {
                formRef.FinestraBrowser.Show();
            }

            // IstanziaParametriDefault sets ParametriLancio to a CParamsAssociaSDIVerifica, so
            // this cast succeeds as long as those defaults are kept.
            CParamsAssociaSDIVerifica parametriElab = ParametriLancio as CParamsAssociaSDIVerifica;

            CGestoreAssociazioneSDI gestoreVerificaCredenziali = new CGestoreAssociazioneSDI(formRef.FinestraBrowser);

            // With no subjects nothing is sent; the error text names the operation.
            if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = string.Format("Impossibile eseguire l'operazione {0}", NomeOperazione);
                return (esito);
            }

            esito = await gestoreVerificaCredenziali.OttieniStatoAssociazioneSDI(
                pCredenzialiCorrenti.pUserName,
                pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin,
                pCredenzialiCorrenti.listaSoggettiFiscali,
                cancellationTokenSource.Token,
                pProfilo.codice_licenza,
                pProfilo.password_licenza,
                parametriElab.AbilitaControlloServiziNeiGestori,
                parametriElab.MostraBrowser,
                progress,
                pProfilo.tipologiaUtenza
                ).ConfigureAwait(false);

            return (esito);
        }
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);
            foreach (CEsitoSoggetto subEsito in contenutoRisposta.listaEsitiSoggetti)
            {
                // Matching ignores case and the first match wins; a result for "ab123" and a
                // subject "AB123" named "Condominio Alfa" becomes "ab123 - Condominio Alfa".
                // Results without a match or with an empty name stay as they are.
                string ragSoc = listaSoggettiFiscaliDaElaborare.Where(c => c.cf_piva.ToLower() == subEsito.identificativoSoggetto.ToLower()
                                                    ).Select(c => c.nome).FirstOrDefault();
                if (!string.IsNullOrEmpty(ragSoc))
                {
                    subEsito.identificativoSoggetto += " - " + ragSoc;
                }
            }
            // The list control is created for each call and disposed once MostraEsiti completes.
            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, false, false, false);
            }
        }
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();
            CParamsAssociaSDIVerifica parLancio = new CParamsAssociaSDIVerifica();
            parLancio.ProduceFiles = false;
            parLancio.AbilitaProfiliMultipli = false;
            parLancio.UtilizzaUltimiParametriLancio = false;
            parLancio.AbilitaOperazioneVerifica = false;
            parLancio.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;
            parLancio.MostraBrowser = settings.mostra_browser;
            ParametriLancio = parLancio;
        }
    }
    /// <summary>
    /// Adds no members; it is the concrete type the defaults create and OperazioneAsync casts to.
    /// </summary>
    public class CParamsAssociaSDIVerifica : CParametriLancioOperazioneBase
    {
    }
}
