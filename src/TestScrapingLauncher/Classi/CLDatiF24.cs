/*
 * Runs the F24 data download. The user first picks a date range and options in a form, which is
 * pre-filled from the last launch or from fixed defaults. For demo licences the range is then
 * checked against the allowed window. The work runs either through the browser window's
 * synchronous F24 method or through a CGestoreFileF24 scraper awaited asynchronously, and the
 * result is shown in a list form. Both run paths cast ParametriLancio to
 * CParametriLancioOperazioneDatiF24, which IstanziaParametriDefault sets, while dates and file
 * type come from parametriLancioAggiuntivi.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SolteDex.Classi;
using MelreRenDLL;


namespace TestScrapingLauncher.Classi
{
    public class CLDatiF24 : CLancioOperazioneBase
    {
        public CLDatiF24() : base()
        {
        }

        #region Core operation methods

        /// <summary>
        /// Passes the folder to CUtility.VerificaSeCartellaRaggiungibile with the flag false and
        /// returns its string as the folder error text.
        /// </summary>
        protected override string GetErroriVerificaCartelle(string folderName)
        {
            return CUtility.VerificaSeCartellaRaggiungibile(folderName, false);
        }

        protected override async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            // The form is disposed at the end of the using block, after MostraForm has been
            // awaited, so it stays alive for the whole user interaction.
            using (UcParametriLancioDatiF24 frmSceltaDate = new UcParametriLancioDatiF24(this.formRef, this.TipoOperazione, this.formRef))
            {
                var parametriForm = new CParametriLancio();

                // With saved parameters, every stored value is reused except the end date, which
                // is reset to now. A repeat launch therefore always runs up to the current moment.
                // The adesione and escludi SDI options stay hidden in both branches.
                if(ultimiParametriLancio != null)
                {
                    parametriForm = new CParametriLancio
                    {
                        pVisibilitaCartella = true,
                        pVisibilitaAdesioneAutomatica = false,
                        pVisibilitaEscludiSdiTmax = false,
                        pVisibilitaSeparaCartelleSoggetti = true,

                        pDallaData = ultimiParametriLancio.dataDa,
                        pAllaData = DateTime.Now,
                        pValoreCartella = ultimiParametriLancio.Cartella,
                        pValoreAdesioneAutomatica = ultimiParametriLancio.AdesioneAutomatica,
                        pValoreEscludiSdiTmax = ultimiParametriLancio.EscludiSDITmax,
                        pValoreSeparaCartelleSoggetti = ultimiParametriLancio.CreaCartellaPerSoggetto,
                        pValoreVerificaDurc = ultimiParametriLancio.VerificaDurc,
                        pValoreSuddividiSDI = ultimiParametriLancio.SuddividiPerSDI,
                        pValoreSalvaPDF = ultimiParametriLancio.SalvaPDF,

                        pValoreFattureEmesse = ultimiParametriLancio.FattureEmesse
                    };
                }
                else
                {
                    // Defaults for a first launch run from one month before now up to now. For
                    // example, launching at time T gives the range T minus one month to T. The
                    // folder starts at the user's Windows folder, and pValoreFattureEmesse is left
                    // at its default.
                    parametriForm = new CParametriLancio
                    {
                        pVisibilitaCartella = true,
                        pVisibilitaAdesioneAutomatica = false,
                        pVisibilitaEscludiSdiTmax = false,
                        pVisibilitaSeparaCartelleSoggetti = true,

                        pDallaData = DateTime.Now.AddMonths(-1),
                        pAllaData = DateTime.Now,
                        pValoreCartella = CUtility.GetPercorsoCartellaUtenteWindows(),
                        pValoreAdesioneAutomatica = true,
                        pValoreEscludiSdiTmax= false,
                        pValoreSeparaCartelleSoggetti = true,
                        pValoreVerificaDurc = false,
                        pValoreSuddividiSDI = false,
                        pValoreSalvaPDF = false
                        
                    };
                }
                
                // The form's answer is returned as the extra launch parameters for the run.
                return await frmSceltaDate.MostraForm(this.TipoOperazione, parametriForm);
            }
        }

        protected override void SalvataggioUltimiParametriLancio()
        {
            // The base saves first, then the profile-name and fiscal-code lists are overwritten
            // with the current selection.
            base.SalvataggioUltimiParametriLancio();

            ultimiParametriLancio.listaNomiProfili = profiliDaElaborare.Select(x => x.nome).ToList();
            // Only the cf_piva of each selected fiscal subject is stored, not the whole subject.
            ultimiParametriLancio.listaCfSoggetti = listaSoggettiFiscaliDaElaborare.Select(x => x.cf_piva).ToList();

            //Salvataggio comuni e date nei parametri di configurazione
            CComuniStatiche.SalvaConfigurazione();

        }

        protected override CEsitoOperazione OperazioneSync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {

            // Bumps the shared running-operation counter kept on the base class before the browser
            // work starts.
            CLancioOperazioneBase.IncrementaNrOperazioneInEsecuzione();

            formRef.InizializzaProgressoElaborazione(this);

            //Associazione metodo di avanzamento percentuale
            formRef.FinestraBrowser.logWriter.delegatoPercentualeAvanzamento = (int pPercentualeAvanzamento, int pElemento, int pTotaleElementi) =>
            {
                // Each progress callback is logged and forwarded to the main form. There
                // "Elaborati {0} di {1}" is filled with the current element and the total.
                Logga($"......................Percentuale avanzamento {pPercentualeAvanzamento}", System.Drawing.Color.LightSkyBlue);
                formRef.NotificaProgressoElaborazione(pPercentualeAvanzamento, pElemento, pTotaleElementi, "Elaborati {0} di {1}", "");
            };



            // The `as` cast yields null unless ParametriLancio is the F24 type. The next call
            // reads FormatoRisultato, AbilitaControlloServiziNeiGestori and MostraBrowser from it.
            CParametriLancioOperazioneDatiF24 parametriF24 = ParametriLancio as CParametriLancioOperazioneDatiF24;

            // This path sends only the first fiscal subject's cf_piva, and First() needs the list
            // to hold at least one subject. The empty string, true and 30 are passed as they
            // stand.
            return formRef.FinestraBrowser.OttieniFileF24Sync(
                pCredenzialiCorrenti.pUserName,
                pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin,
                pCredenzialiCorrenti.listaSoggettiFiscali.First().cf_piva,
                "",
                parametriLancioAggiuntivi.dallaData,
                parametriLancioAggiuntivi.allaData,
                parametriLancioAggiuntivi.tipoFileF24,
                parametriF24.FormatoRisultato,
                cancellationTokenSource,
                pProfilo.codice_licenza,
                pProfilo.password_licenza,
                parametriF24.AbilitaControlloServiziNeiGestori,
                pCredenzialiCorrenti.tipoLogin,
                parametriF24.MostraBrowser,
                true,
                30
                );
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esito = new CEsitoOperazione();

            formRef.InizializzaProgressoElaborazione(this);


            // If another operation is reported as running with errors, that result is returned
            // before the browser is shown or anything is downloaded.
            var esitoOperazioneInCorso = CheckOperazioneInCorso();
            if (esitoOperazioneInCorso.esito == EsitoOperazioneEnum.ESEGUITO_CON_ERRORI)
            {
                return esitoOperazioneInCorso;
            }

            //Forza visibilità e assegnazione del focus al form browser
            if (this.ParametriLancio.MostraBrowser)
            {
                formRef.FinestraBrowser.Show();
            }

            CParametriLancioOperazioneDatiF24 parametriF24 = ParametriLancio as CParametriLancioOperazioneDatiF24;

            // The scraper drives the same browser window that the form shows.
            var scraper = new CGestoreFileF24(formRef.FinestraBrowser);



            // With no fiscal subjects there is nothing to download, so an error naming the
            // operation is returned before the scraper runs.
            if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0)
            {
                esito.esito = EsitoOperazioneEnum.ESEGUITO_CON_ERRORI;
                esito.descrizione = $"Impossibile eseguire l'operazione {this.NomeOperazione}";
                return esito;
            }

            // Unlike the sync path, the whole subject list, the secret code, the progress reporter
            // and the profile's user type are passed. ConfigureAwait(false) lets the continuation
            // run off the UI thread, and only the return follows it.
            esito = await scraper.OttieniFileF24(
                pCredenzialiCorrenti.pUserName,
                pCredenzialiCorrenti.pPassword,
                pCredenzialiCorrenti.pCodPin,
                pCredenzialiCorrenti.pCodiceSegreto,
                parametriLancioAggiuntivi.dallaData,
                parametriLancioAggiuntivi.allaData,
                pCredenzialiCorrenti.listaSoggettiFiscali,
                parametriLancioAggiuntivi.tipoFileF24,
                parametriF24.FormatoRisultato,
                cancellationTokenSource.Token,
                pProfilo.codice_licenza,
                pProfilo.password_licenza,
                parametriF24.AbilitaControlloServiziNeiGestori,
                parametriF24.MostraBrowser,
                this.progress,
                pProfilo.tipologiaUtenzaEnum
                
                ).ConfigureAwait(false);



            return esito;
        }

        //CASO TIPICO DI ELABORAZIONE ASINCRONA CHE PREVEDE MOSTRARE UN FORM DI ESITO
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            // The base handles the result first, then the list form shows the outcomes. The three
            // false flags are passed as they stand.
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(this.formRef, TipoOperazione, this.formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, false, false, false);
            }
        }

        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            // Replaces the base defaults with the F24 type: files produced, PDF output, one
            // profile, last parameters reused, asynchronous mode, and browser visibility taken
            // from the settings.
            ParametriLancio = new CParametriLancioOperazioneDatiF24
            {
                ProduceFiles = true,
                AbilitaProfiliMultipli = false,
                UtilizzaUltimiParametriLancio = true,
                FormatoRisultato = FormatoFile.PDF,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,

                MostraBrowser = settings.mostra_browser
            };
        }

        #endregion

        #region _____________________________________VERIFICA PRE LANCIO______________________________________
        public override CEsitoOperazione VerificaPreLancio(CConfigurazioneProfiloCaronte pProfilo)
        {
            //Se c'è qualche cosa che impedisce l'esecuzione dell'operazione in corso, non
            //ritorna il contenuto del browser

            CEsitoOperazione esito = base.VerificaPreLancio(pProfilo);

            // Any result other than a passed check from the base is returned unchanged, so the
            // demo check runs only on profiles that passed the base checks.
            if (esito.esito != EsitoOperazioneEnum.VERIFICA_PRE_ESECUZIONE_OK)
            {
                return esito;
            }

            if (pProfilo.demo)
            {
                // The demo window is the three months before the registration date, by date only.
                // A profile registered on day D may request only D minus three months through D.
                DateTime dataMinima = pProfilo.data_inserimento.Date.AddMonths(-3);
                DateTime dataMassima = pProfilo.data_inserimento.Date;

                // Both ends of the chosen range are compared by date only. A range reaching
                // outside the window triggers the message box and blocks the launch.
                if (!CUtility.IntervalloDateCompresoInEstremi(parametriLancioAggiuntivi.dallaData.Date, parametriLancioAggiuntivi.allaData.Date, dataMinima, dataMassima))
                {
                    CUtility.CaronteMessageBox(
                        $"Il profilo utente selezionato ha una licenza demo.\n\r\n\r" +
                        $"L'operazione in modalità licenza demo consente " +
                        $"di scaricare soltanto i dati degli ultimi " +
                        $"tre mesi antecedenti la data di registrazione dell'utente.\n\r\n\r" +
                        $"Periodo massimo consentito: {dataMinima.ToString("dd/MM/yyyy")} {dataMassima.ToString("dd/MM/yyyy")}"
                        ,
                        "Attenzione",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error,
                        -1);
                    // The base result object is switched to the error outcome and returned.
                    esito.esito = EsitoOperazioneEnum.ESEGUITO_CON_ERRORI;
                    return esito;
                }

            }

            return esito;
        }
        #endregion
    }
}
