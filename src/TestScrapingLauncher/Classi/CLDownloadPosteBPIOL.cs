/*
 * Runs the Poste BPIOL download, supported only asynchronously. The run first rejects more than
 * one profile, a null first profile, an empty subject list and any subject without a Poste company
 * code. It then builds a CBPIOLRichiesta with one condominium per fiscal subject and one entry for
 * each requested document type. That request goes with the licence data to CGestorePosteBPIOL, and
 * the outcome is shown in a list form. The launch form is pre-filled from the last saved
 * parameters when they exist, and preparaDatiTest builds a fixed single-account request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SolteDex.Classi;
using MelreRenDLL;
using Newtonsoft.Json;

namespace TestScrapingLauncher.Classi
{
    public class CLDownloadPosteBPIOL : CLancioOperazioneBase
    {
        /// <summary>
        /// Builds a fixed request with one condominium and one account asking for movements from a
        /// fixed start date to now. The output file goes in a fixed folder.
        /// </summary>
        public static CBPIOLRichiesta preparaDatiTest()
        {
            string percorsoFile = "C:\\Users\\utente\\Desktop\\testBPIOL";

            CBPIOLRichiesta result = new CBPIOLRichiesta();

            // AggiungiCondominio returns the new condominium, so the account is chained onto it.
            result.AggiungiCondominio("0000000000", "00000000000", "CONDOMINIO ESEMPIO")
                  .AggiungiContoCorrente(
                        "IT00X0000000000000000000000",
                        PosteBPIOLTipoDocumento.MOVIMENTI_SCRITTURE, 
                        new DateTime(2025, 1, 1), 
                        DateTime.Now, 
                        Path.Combine(percorsoFile, "IT00X0000000000000000000000_RH.txt"));

            return result;
        }

        public override CEsitoOperazione VerificaPreLancio(CConfigurazioneProfiloCaronte pProfilo)
        {
            //Se c'è qualche cosa che impedisce l'esecuzione dell'operazione in corso, non
            //ritorna il contenuto del browser

            CEsitoOperazione esito = base.VerificaPreLancio(pProfilo);

            // Only the base checks apply here; a failed base result is returned unchanged.
            if (esito.esito != EsitoOperazioneEnum.VERIFICA_PRE_ESECUZIONE_OK)
            {
                return esito;
            }

            return esito;
        }

        protected override void SalvataggioUltimiParametriLancio()
        {
            // The base saves first, then the profile names and subject fiscal codes of this launch
            // are stored, as in the other launchers.
            base.SalvataggioUltimiParametriLancio();

            ultimiParametriLancio.listaNomiProfili = profiliDaElaborare.Select(x => x.nome).ToList();
            ultimiParametriLancio.listaCfSoggetti = listaSoggettiFiscaliDaElaborare.Select(x => x.cf_piva).ToList();

            CComuniStatiche.SalvaConfigurazione();
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esito = new CEsitoOperazione();

            formRef.InizializzaProgressoElaborazione(this);

            // More than one selected profile is rejected with an error sub-result before any
            // browser work.
            if (profiliDaElaborare.Count > 1)
            {
                esito.AggiungiSottoEsito(
                    new CEsitoOperazione(
                    EsitoOperazioneEnum.ESEGUITO_CON_ERRORI,
                    default(TipoErroreEnum),
                    "Operazione non supportata per più profili"), true);
                return esito;
            }

            // A null first entry means no profile was chosen, so an error sub-result is returned.
            if (profiliDaElaborare.First() == null)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ESEGUITO_CON_ERRORI, default(TipoErroreEnum), "Nessun profilo selezionato per l'operazione"), true);
                return esito;
            }

            var scraper = new CGestorePosteBPIOL(formRef.FinestraBrowser);

            // Without fiscal subjects there is nothing to request, so the run stops here.
            if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ESEGUITO_CON_ERRORI, $"Impossibile eseguire se non si fornisce l'elenco dei soggetti fiscali su cui operare."), true);
                return esito;
            }

            // Collects every subject whose codice_azienda_bpiol is null or empty. One error is
            // added per subject, so all the missing codes are reported together before returning.
            var controlloCodiceAzienda = pCredenzialiCorrenti.listaSoggettiFiscali
                .Where(x => string.IsNullOrEmpty(x.codice_azienda_bpiol)).ToList();

            foreach (var x in controlloCodiceAzienda)
            {
                // {x} is filled by the subject object's own string form.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ESEGUITO_CON_ERRORI, default(TipoErroreEnum),
                    $"Il soggetto fiscale {x} non ha il campo 'Codice Azienda Poste' indicato."), true);
            }

            if (controlloCodiceAzienda.Count > 0)
            {
                return esito;
            }

            // The request is built from the full subject list. The scraper's result replaces the
            // local esito, which is still empty at this point.
            esito = await scraper.DownloadDatiBPIOL(
                PreparaDatiRichiesta(pCredenzialiCorrenti.listaSoggettiFiscali),
                cancellationTokenSource.Token,
                pProfilo.codice_licenza,
                pProfilo.password_licenza,
                this.ParametriLancio.AbilitaControlloServiziNeiGestori,
                this.ParametriLancio.MostraBrowser,
                this.progress).ConfigureAwait(false);

            return esito;
        }

        /// <summary>
        /// Output files are written under the system temp folder in DatiBPIOLTmp, which is created
        /// if it does not exist. The paths are stored in the request for the scraper to use.
        /// </summary>
        public CBPIOLRichiesta PreparaDatiRichiesta(List<CSoggettoFiscale> pListaSoggetti)
        {

            string cartellaDocumentiTemp = Path.Combine(Path.GetTempPath(), "DatiBPIOLTmp");

            if(!Directory.Exists(cartellaDocumentiTemp))
            {
                Directory.CreateDirectory(cartellaDocumentiTemp);
            }

            CBPIOLRichiesta result = new CBPIOLRichiesta();

            foreach (CSoggettoFiscale sog in pListaSoggetti)
            {
                // Each subject becomes one condominium keyed by its Poste company code, fiscal
                // code and name.
                CBPIOLRichiestaCondominio condominio = result.AggiungiCondominio(sog.codice_azienda_bpiol, sog.cf_piva, sog.nome);

                // Each enabled flag adds one entry for the same IBAN and date range, with a file
                // named by IBAN and suffix. For example, IBAN X with RH and PDF enabled gives
                // X_RH.txt and X_ListaMov.pdf. With no flag set, the condominium has no accounts.
                if (parametriLancioAggiuntivi.ScaricaFileRH)
                {
                    condominio.AggiungiContoCorrente(
                        sog.iban,
                        PosteBPIOLTipoDocumento.MOVIMENTI_SCRITTURE,
                        parametriLancioAggiuntivi.dallaData,
                        parametriLancioAggiuntivi.allaData,
                        Path.Combine(cartellaDocumentiTemp, $"{sog.iban}_RH.txt")
                    );
                }
                
                if (parametriLancioAggiuntivi.ScaricaFile896)
                {
                    condominio.AggiungiContoCorrente(
                        sog.iban,
                        PosteBPIOLTipoDocumento.FILE_DI_TESORERIA,
                        parametriLancioAggiuntivi.dallaData,
                        parametriLancioAggiuntivi.allaData,
                        Path.Combine(cartellaDocumentiTemp, $"{sog.iban}_896.txt")
                    );
                }

                if(parametriLancioAggiuntivi.ScaricaFilePdfMovimenti)
                {
                    condominio.AggiungiContoCorrente(
                        sog.iban,
                        PosteBPIOLTipoDocumento.MOVIMENTI_PDF,
                        parametriLancioAggiuntivi.dallaData,
                        parametriLancioAggiuntivi.allaData,
                        Path.Combine(cartellaDocumentiTemp, $"{sog.iban}_ListaMov.pdf")
                    );
                }
            }

            return result;
        }

        protected override CEsitoOperazione OperazioneSync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {

            // The synchronous path always returns an error result, so the operation works only in
            // asynchronous mode.
            return new CEsitoOperazione(EsitoOperazioneEnum.ESEGUITO_CON_ERRORI, default(TipoErroreEnum), "Operazione non supportata in modo sincrono");

        }

        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            // The base handles the result first, then the list form shows it with MostraEsiti's
            // default options.
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(this.formRef, TipoOperazione, this.formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta);
            }
        }

        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            // Sets one profile, asynchronous mode, a visible browser, condominium selection on and
            // no AdE credentials. OperazioneAsync reads MostraBrowser and
            // AbilitaControlloServiziNeiGestori from this object.
            ParametriLancio = new CParametriLancioOperazioneVerificheCatasto
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = true, //Se true, mostra il browser durante le operazioni.
                AbilitaSceltaCondomini = true,
                RichiedeCredenzialiAde = false
            };
        }

        protected override bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            // The base runs for its own effects, but its return value is ignored and this override
            // always returns false.
            base.CosaFareSeDemo(pProfilo);
            return false;
        }

        protected override async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            using (UcParametriLancioBPIOL frmParametriUtente = new UcParametriLancioBPIOL(formRef, TipoOperazione, this.formRef))
            {
                CParametriLancio parametriForm = new CParametriLancio();
                // Saved values restore both dates, the folder and the three download flags. On a
                // first launch only folder visibility is set and every other field keeps its
                // default.
                if(ultimiParametriLancio != null)
                {
                    parametriForm = new CParametriLancio
                    {
                        pVisibilitaCartella = true,
                        pDallaData = ultimiParametriLancio.dataDa,
                        pAllaData = ultimiParametriLancio.dataA,
                        pValoreCartella = ultimiParametriLancio.Cartella,
                        pValoreScaricaFileRH = ultimiParametriLancio.ScaricaFileRH,
                        pValoreScaricaFile896 = ultimiParametriLancio.ScaricaFile896,
                        pValoreScaricaFilePdfMovimenti = ultimiParametriLancio.ScaricaFilePdfMovimenti
                    };
                }
                else
                {
                    parametriForm = new CParametriLancio
                    {
                        pVisibilitaCartella = true,
                    };
                }

                return await frmParametriUtente.MostraForm(TipoOperazione, parametriForm);
            }
        }
    }
}
