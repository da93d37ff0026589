/*
 * Launch operation that lets the user verify, set or remove the SDI code of fiscal subjects.
 * Before subjects are chosen, a handler asks for the sub-operation and, for an association, the
 * code. It keeps the choice in a field and the code in the launch parameters, and cancels the
 * launch on annulla. OperazioneAsync repeats the preparation of the plain verification. It then
 * sends verifica to the state check and every other choice to AssociaSDI with the stored code.
 */
using SolteDex;
using SolteDex.Classi;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;
using TMaxLabCommon;

namespace TestScrapingLauncher.Classi.Operazioni
{
    /// <summary>
    /// Verifica, associazione o eliminazione dell'associazione del codice SDI (indirizzo telematico delle fatture) dei soggetti fiscali: la sceglie l'utente
    /// </summary>
    public class CLAssociaSDIVerificaAssocia : CLancioOperazioneBase
    {
        /// <summary>
        /// Written by the handler and read by OperazioneAsync, so the handler has to run first for
        /// the user's choice to count.
        /// </summary>
        private TipoSottoOperazioneSDIEnum _sottoOperazione = TipoSottoOperazioneSDIEnum.annulla;

        public CLAssociaSDIVerificaAssocia() : base()
        {
            // Attached in the constructor, so it is in place before any launch of this instance.
            BeforeChoosingSubjects += CLAssociaSDIVerificaAssocia_BeforeChoosingSubjects;
        }

        private async Task CLAssociaSDIVerificaAssocia_BeforeChoosingSubjects(object sender, BeforeChoosingSubjectsEventArgs e)
        {
            using (UcSceltaSottoOperazioneSDI sceltaSottoOperazione = new UcSceltaSottoOperazioneSDI(formRef, TipoOperazione, this))
            {
                await sceltaSottoOperazione.MostraForm(TipoOperazione);
                // The choice is read after the dialog closes and before the control is disposed.
                _sottoOperazione = sceltaSottoOperazione.SottoOperazione;
            }

            // Per associare serve il codice; senza codice il gestore elimina l'associazione presente
            string sdi = "";
            // Thanks to the short-circuit the code prompt appears only for associa; cancelling it
            // or confirming an empty code turns the choice into annulla. For example associa with
            // OK and "" ends as annulla and the launch is cancelled.
            if (_sottoOperazione == TipoSottoOperazioneSDIEnum.associa
                && (CUtility.ShowInputDialog(ref sdi, 320, 70, "Codice SDI da associare") != DialogResult.OK || string.IsNullOrEmpty(sdi)))
            {
                _sottoOperazione = TipoSottoOperazioneSDIEnum.annulla;
            }
            // Written for every choice, so for any choice other than associa the stored code is
            // empty.
            GetParametriLancio<CParamsAssociaSDIAssocia>().sdi = sdi;
            // Cancelled exactly when the final choice is annulla, including a declined code
            // prompt.
            e.Cancel = _sottoOperazione == TipoSottoOperazioneSDIEnum.annulla;
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(
            CCredenzialiCorrenti pCredenzialiCorrenti,
            CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esito = new CEsitoOperazione();

            formRef.InizializzaProgressoElaborazione(this);
            CEsitoOperazione esitoCheckOperazioneInCorso = CheckOperazioneInCorso();
            if (esitoCheckOperazioneInCorso.esito == EsitoOperazioneEnum.errore)
            {
                return esitoCheckOperazioneInCorso;
            }

            if (ParametriLancio.MostraBrowser)
            {
                formRef.FinestraBrowser.Show();
            }

            // As in the plain verification, IstanziaParametriDefault makes this a
            // CParamsAssociaSDIAssocia, whose sdi the handler has filled.
            CParamsAssociaSDIAssocia parametriElab = ParametriLancio as CParamsAssociaSDIAssocia;

            CGestoreAssociazioneSDI gestoreVerificaCredenziali = new CGestoreAssociazioneSDI(formRef.FinestraBrowser);

            if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = string.Format("Impossibile eseguire l'operazione {0}", NomeOperazione);
                return (esito);
            }

            // verifica returns the state check directly and ignores the stored code.
            if (_sottoOperazione == TipoSottoOperazioneSDIEnum.verifica)
            {
                return await gestoreVerificaCredenziali.OttieniStatoAssociazioneSDI(pCredenzialiCorrenti.pUserName, pCredenzialiCorrenti.pPassword, pCredenzialiCorrenti.pCodPin,
                    pCredenzialiCorrenti.listaSoggettiFiscali, cancellationTokenSource.Token, pProfilo.codice_licenza, pProfilo.password_licenza,
                    parametriElab.AbilitaControlloServiziNeiGestori, parametriElab.MostraBrowser, progress, pProfilo.tipologiaUtenza).ConfigureAwait(false);
            }

            // Every other choice reaches this call with the code taken in the handler.
            esito = await gestoreVerificaCredenziali.AssociaSDI(
                pCredenzialiCorrenti.pUserName,
                pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin,
                pCredenzialiCorrenti.listaSoggettiFiscali,
                parametriElab.sdi,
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
                // Same case-insensitive, first-match labelling as the plain verification: "ab123"
                // with subject "AB123" named "Condominio Alfa" shows as "ab123 - Condominio Alfa".
                string ragSoc = listaSoggettiFiscaliDaElaborare.Where(c => c.cf_piva.ToLower() == subEsito.identificativoSoggetto.ToLower()
                                                    ).Select(c => c.nome).FirstOrDefault();
                if (!string.IsNullOrEmpty(ragSoc))
                {
                    subEsito.identificativoSoggetto += " - " + ragSoc;
                }
            }
            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, false, false, false);
            }
        }
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();
            CParamsAssociaSDIAssocia parLancio = new CParamsAssociaSDIAssocia();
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
    /// Launch parameters plus the SDI code entered in the handler; it is empty unless the user
    /// confirmed a non-empty code for associa.
    /// </summary>
    public class CParamsAssociaSDIAssocia : CParametriLancioOperazioneBase
    {
        public string sdi { get; set; }
    }
}
