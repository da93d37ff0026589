/*
 * Associates condominiums with the user's account on the Agenzia delle Entrate site, or only
 * verifies that association. OperazioneAsync first rejects the run when another operation is in
 * progress, when there are no fiscal subjects, or when the representative's fiscal code is
 * missing. It then follows one of two paths. The verification path asks CGestoreVerificaIncarichi
 * for the associated condominiums and compares them with listaSoggettiFiscaliDaElaborare. The
 * activation path passes one request per subject to CGestoreAssociazioneCondomini, together with
 * the RichiestaPIN output folder. OperazioneAsync reads its options through
 * CParametriLancioOperazioneAssociazione, so it relies on IstanziaParametriDefault having set
 * ParametriLancio to that type.
 */
using System.Collections.Generic;
using System.IO;
using MelreRenDLL;
using SolteDex.Classi;
using SolteDex.Classi.Ticket;
using System;
using System.Linq;
using System.Threading.Tasks;
using Telerik.WinControls.UI;
using SolteDex;
using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Windows.Forms;



namespace TestScrapingLauncher.Classi
{
    public class CLAssociazione : CLancioOperazioneBase
    {
        /// <summary>
        /// Replaces the base folder check entirely; the returned text is the helper's verdict for
        /// folderName.
        /// </summary>
        protected override string GetErroriVerificaCartelle(string folderName)
        {
            //verifica esistenza e scrittura della cartella
            return CUtility.VerificaSeCartellaRaggiungibile(folderName, false);
        }

        protected override void SalvataggioUltimiParametriLancio()
        {
            // The base saving runs first. The two lists are then overwritten with the profile
            // names and the cf_piva of the subjects chosen for this run, and the configuration is
            // saved only after they are set.
            base.SalvataggioUltimiParametriLancio();
            ultimiParametriLancio.listaNomiProfili = profiliDaElaborare.Select(x => x.nome).ToList();
            ultimiParametriLancio.listaCfSoggetti = listaSoggettiFiscaliDaElaborare.Select(x => x.cf_piva).ToList();
            CComuniStatiche.SalvaConfigurazione();
        }

        protected override string OttieniPercorsoCartella(CConfigurazioneProfiloCaronte profilo, bool pUsaSottoCartellaProfilo = true)
        {
            // Adds a RichiestaPIN subfolder to the base path, so a base of D:\Output\Studio
            // becomes D:\Output\Studio\RichiestaPIN. The base is called with its default for
            // pUsaSottoCartellaProfilo, so the flag received here does not reach it.
            string percorso = Path.Combine(base.OttieniPercorsoCartella(profilo), "RichiestaPIN");
            return percorso;
        }

        protected override CEsitoOperazione OperazioneSync(CCredenzialiCorrenti pCredenzialiCorrenti,
            CConfigurazioneProfiloCaronte pProfilo)
        {
            // The defaults select asynchronous launch. This override only reports that the
            // synchronous path is not implemented.
            return new CEsitoOperazione() { esito = EsitoOperazioneEnum.CompletatoConErrori, descrizione = "Operazione sincrona non implementata" };
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti,
            CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esito = new CEsitoOperazione();
            formRef.InizializzaProgressoElaborazione(this);

            //verifica operazione in corso
            var verificaInCorso = CheckOperazioneInCorso();
            // If another operation is already in progress, this run ends at once with the check's
            // own result.
            if (verificaInCorso.esito == EsitoOperazioneEnum.CompletatoConErrori) return verificaInCorso;

            if (ParametriLancio.MostraBrowser)
            {
                //mostra finestra browser
                formRef.FinestraBrowser.Show();
            }

            // The as cast yields null if ParametriLancio is of another type. The options read
            // below depend on the type set in IstanziaParametriDefault.
            var parametriLocali = ParametriLancio as CParametriLancioOperazioneAssociazione;

            // This check looks at the credentials' subject list, while the requests below are
            // built from listaSoggettiFiscaliDaElaborare.
            if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0 )
            {
                esito.esito = EsitoOperazioneEnum.CompletatoConErrori;
                esito.descrizione = String.Format("Impossibile eseguire l'operazione {0}", NomeOperazione);
                return esito;
            }

            // This check matches RichiediCodiceFiscale in the defaults, and the activation call
            // below sends pCodiceFiscale.
            if (String.IsNullOrEmpty(pCredenzialiCorrenti.pCodiceFiscale))
            {
                esito.esito = EsitoOperazioneEnum.CompletatoConErrori;
                esito.descrizione = String.Format("Impossibile eseguire l'operazione {0} senza il codice fiscale del legale rappresentante/incaricato", NomeOperazione);
                return esito;
            }

            // Builds one activation request per selected subject, carrying only its cf_piva. The
            // list is built before the branch but only the activation path uses it.
            List<CRichiestaAttivazioneCondominio> listaCodCondom = new List<CRichiestaAttivazioneCondominio>();
            foreach (CSoggettoFiscale soggetto in listaSoggettiFiscaliDaElaborare)
            {
                listaCodCondom.Add(new CRichiestaAttivazioneCondominio() {CodiceFiscaleCondominio = soggetto.cf_piva });
            }
            

            // soloVerifica decides whether the run reads the current associations or performs
            // them.
            if (soloVerifica)
            {
                //verifica
                //Viene tentata una visualizzazione dei condominii associati
                var gestore = new CGestoreVerificaIncarichi(formRef.FinestraBrowser);
                esito = await gestore.VerificaIncarichi(pCredenzialiCorrenti.pUserName,  pCredenzialiCorrenti.pPassword, pCredenzialiCorrenti.pCodPin,
               cancellationTokenSource.Token, pProfilo.codice_licenza, pProfilo.password_licenza,
               parametriLocali.AbilitaControlloServiziNeiGestori, parametriLocali.MostraBrowser, this.progress).ConfigureAwait(false);

                // Any verification result other than Completato is returned as is, with no
                // per-subject results.
                if(esito.esito != EsitoOperazioneEnum.Completato)
                {
                    return esito;
                }

                // Each selected subject gets its own result: Completato when its cf_piva is in the
                // extracted list, CompletatoConErrori otherwise. For example, with subjects A and
                // B and an extracted list holding only A, A is marked as associated and B as not
                // associated to pProfilo.nome.
                if (gestore.listaCondomini != null && gestore.listaCondomini.Count > 0)
                {
                    foreach (CSoggettoFiscale soggetto in listaSoggettiFiscaliDaElaborare)
                    {
                        if (gestore.listaCondomini.Contains(soggetto.cf_piva))
                        {
                            esito.AggiungiEsitoSoggetto(soggetto.cf_piva, EsitoOperazioneEnum.Completato,
                                TipoErroreEnum.NessunErrore,
                                $"Il soggetto fiscale {soggetto.nome} risulta associato correttamente nel sito dell'Agenzia delle Entrate");
                        }
                        else
                        {
                            esito.AggiungiEsitoSoggetto(soggetto.cf_piva, EsitoOperazioneEnum.CompletatoConErrori,
                                TipoErroreEnum.ErroreGenerico,
                                $"Il soggetto fiscale {soggetto.nome} non risulta associato al profilo {pProfilo.nome} " +
                                $"nel sito dell'Agenzia delle Entrate");
                        }
                    }
                        
                }
                else
                {
                    // A null or empty list replaces the verifier's result with an error, because
                    // no subject can be checked against it.
                    return new CEsitoOperazione()
                    { esito = EsitoOperazioneEnum.CompletatoConErrori, descrizione = "Impossibile verificare l'associazione dei condomini perchè non è stato possibile estrarre i condomini dal sito AdE" };
                }

            }
            else
            {
                //esecuzione
                var gestore = new CGestoreAssociazioneCondomini(formRef.FinestraBrowser);
                // Output files go to the RichiestaPIN folder from OttieniPercorsoCartella, and the
                // activation result is returned unchanged.
                esito = await gestore.AttivaCondomini(pCredenzialiCorrenti.pUserName, pCredenzialiCorrenti.pCodiceFiscale, pCredenzialiCorrenti.pPassword, 
                    pCredenzialiCorrenti.pCodPin, listaCodCondom,
                             cancellationTokenSource.Token, pProfilo.codice_licenza, pProfilo.password_licenza,
                    parametriLocali.AbilitaControlloServiziNeiGestori, parametriLocali.MostraBrowser, this.OttieniPercorsoCartella(pProfilo), this.progress).ConfigureAwait(false);
            }

            return esito;
        }

        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta,
            CConfigurazioneProfiloCaronte profilo)
        {
            // Runs the base handling, then shows the results in a UcListaEsiti list that is
            // disposed after MostraEsiti completes.
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, false);
            }
        }

        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            // Verification is enabled, files are produced, the last launch parameters are not
            // reused, and the representative's fiscal code is requested; OperazioneAsync checks
            // that code before any site access.
            ParametriLancio = new CParametriLancioOperazioneAssociazione
            {
                ProduceFiles = true,
                AbilitaProfiliMultipli = false,
                UtilizzaUltimiParametriLancio = false,
                AbilitaOperazioneVerifica = true,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser,
                RichiediCodiceFiscale = true,
            };
        }

        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            // The base result is ignored. After opening the tutorial video the override returns
            // false.
            base.CosaFareSeDemo(pProfilo);

            //apro url tutorial
            CComuniStatiche.ApriUrlVideoDemo("https://www.youtube.com/watch?v=601LkZm50EU", formRef, this, TipoOperazione, pProfilo);
            return false;
        }
    }
}
