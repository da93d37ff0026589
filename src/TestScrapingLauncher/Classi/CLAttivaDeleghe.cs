/*
 * Sends delegation requests for the selected condominiums through CGestoreFatture. OperazioneAsync
 * builds one CRichiestaDelega per subject from its cf_piva and its representative's fiscal code.
 * It then walks profiliDaElaborare, skipping profiles that lack credentials when not using SPID or
 * are not of intermediary type. For each profile that passes VerificaEInizializzaPreLancio it
 * sends the whole request list. The result returned is that of the last send, or a fresh empty
 * result when no profile got that far.
 */
using System.Collections.Generic;
using System.Resources;
using Telerik.WinControls.UI;
using System.Threading.Tasks;
using MelreRenDLL;
using System;
using SolteDex.Classi;
using SolteDex;
using System.Drawing;



using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;

namespace TestScrapingLauncher.Classi
{
    public class CLAttivaDeleghe : CLancioOperazioneBase
    {
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti,
            CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione risultato = new CEsitoOperazione();

            //Visualizzo barra progresso
            formRef.InizializzaProgressoElaborazione(this);

            //Pulirsco Il log 
            formRef.SvuotaLog();
            //Creazione della lista contenente le richieste di delega
            List<CRichiestaDelega> listaRichiesteDelega = new List<CRichiestaDelega>();
            // Every profile that passes the checks sends this same request list.
            foreach (CSoggettoFiscale soggetto in listaSoggettiFiscaliDaElaborare)
            {
                CRichiestaDelega nuovaRichiesta = new CRichiestaDelega();
                nuovaRichiesta.CodiceFiscaleCondominio = soggetto.cf_piva;
                nuovaRichiesta.CodiceFiscaleAmministratore = soggetto.codice_fiscale_rappresentante;
                listaRichiesteDelega.Add(nuovaRichiesta);
            }

            foreach (CConfigurazioneProfiloCaronte profileToUse in profiliDaElaborare)
            {
                // DoEvents lets the form process pending messages after the browser option is
                // updated for this profile.
                formRef.AbilitaDisabilitaMostraBrowserInBaseAProfilo(profileToUse, true);
                Application.DoEvents();
                // SPID profiles skip the credential check. For other profiles, an empty user,
                // password or pin logs a red message and moves on to the next profile.
                if (profileToUse.usa_SPID == false)
                {
                    if (profileToUse.utente == "" || profileToUse.password == "" || profileToUse.pin == "")
                    {
                        Logga("Inserire utente,password e codice pin.", Color.Red);
                        continue;
                    }
                }

                // Any type other than IntermediarioCommercialista is skipped with a red message.
                if (profileToUse.tipologiaUtenzaEnum != TipologiaUtenza_Enum.IntermediarioCommercialista)
                {
                    Logga("Questa funzione è disponibile attualmente solo per utenti intermediari / commercialisti",
                        Color.Red);
                    continue;
                }
                
                //verifico se e' il caso di cambiare utenza
                if (await formRef.VerificaEInizializzaPreLancio(profileToUse, ""))
                {
                    // Profiles refused by VerificaEInizializzaPreLancio are skipped without a
                    // message. The timer measures only the send below.
                    DateTime timer = DateTime.Now;
                    CEsitoOperazione esito = new CEsitoOperazione();
                    var gestore = new CGestoreFatture(formRef.FinestraBrowser);

                    // An empty subject list in the credentials returns at once, leaving any
                    // remaining profiles unprocessed.
                    if (pCredenzialiCorrenti.listaSoggettiFiscali.Count == 0)
                    {
                        risultato.esito = EsitoOperazioneEnum.CompletatoConErrori;
                        risultato.descrizione = String.Format("Impossibile eseguire l'operazione {0}", NomeOperazione);
                        return risultato;
                    }


                    // The credentials come from pCredenzialiCorrenti, not from profileToUse. Each
                    // send replaces risultato, so only the last one is returned.
                    risultato = await gestore.InviaRichiesteDelegheAsync(pCredenzialiCorrenti.pUserName,
                        pCredenzialiCorrenti.pPassword,
                        pCredenzialiCorrenti.pCodPin, "", pCredenzialiCorrenti.pCodiceSegreto,
                        listaRichiesteDelega,
                        cancellationTokenSource.Token, settings.mostra_browser, "", "", false).ConfigureAwait(false);


                    //registro durata operazione
                    Logga("Fine lavoro. Tempo trascorso = " + (DateTime.Now - timer).TotalSeconds.ToString(),
                        Color.Green);
                }
            }

            return risultato;
        }

        protected override void IstanziaParametriDefault()
        {
            // Subjects can be chosen or pasted from Excel, tax-agency credentials are required,
            // and SoloProfiliCaf is set.
            base.IstanziaParametriDefault();

            ParametriLancio = new CParamAttivaDeleghe
            {
                AbilitaProfiliMultipli = false,
                AbilitaIncollaDaExcel = true,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser,
                AbilitaSceltaCondomini = true,
                RichiedeCredenzialiAde = true,
                SoloProfiliCaf = true,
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
