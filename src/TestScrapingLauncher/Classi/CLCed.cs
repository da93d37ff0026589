/*
 * Opens a CRM support ticket to request a quote for a practice. OttieniParametriAggiuntivi shows
 * UcParametriLancioTicket with a preset subject and guidance text. OperazioneAsync reads the
 * subject, message and attachments from parametriLancioAggiuntivi and creates a ticket for the
 * Segreteria group with medium priority. The ticket is authenticated with the profile's licence
 * code and licence password.
 */
using MelreRenDLL;
using SolteDex.Classi;
using SolteDex.Classi.Ticket;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi
{
    public class CLCed : CLancioOperazioneBase
    {

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti,
            CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esito = new CEsitoOperazione();
            formRef.InizializzaProgressoElaborazione(this);

            // With zero profiles or more than one, no ticket is created and the empty result is
            // returned.
            if (profiliDaElaborare.Count == 1)
            {
                //lavoro
                var profilo = profiliDaElaborare.First();
                if (profilo != null)
                {
                    var gestore = new CGestioneTicketCrm();
                    // The ticket text and attachments all come from parametriLancioAggiuntivi; the
                    // group is fixed to Segreteria.
                    esito = await gestore.CreazioneTicketCrm(profilo.codice_licenza, profilo.password_licenza,
                        parametriLancioAggiuntivi.OggettoTicket,
                        parametriLancioAggiuntivi.MessaggioTicket, parametriLancioAggiuntivi.AllegatiTicket,
                        GruppiTicketEnum.Segreteria,
                        PrioritaTicketEnum.Media, false, false, true);
                }
            }

            return esito;
        }

        protected override async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            using (UcParametriLancioTicket frmOpzioniLancioTicket = new UcParametriLancioTicket(formRef, TipoOperazione, formRef))
            {
                // First throws when profiliDaElaborare is empty, so this form needs at least one
                // selected profile.
                var risposta = await frmOpzioniLancioTicket.MostraForm(TipoOperazione, true,
                false, true, false, false,
                false, false,
                "Richiesta preventivo pratica", "Indicare qui il tipo di pratica. ES: pratica fiscale per inserimento nuovo condominio\nOppure: pratica fiscale per variazione anagrafica dell'amministratore di condominio",
                profiliDaElaborare.First());
                return risposta;
            }
        }



        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            // The defaults are a single profile, asynchronous launch, and no condominium selection
            // or tax-agency credentials; the ticket needs only the licence data.
            ParametriLancio = new CParametriLancioOperazioneCed
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser,
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false,
            };
        }

        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            // Runs the base handling, then shows the results in a UcListaEsiti list that is
            // disposed after MostraEsiti completes.
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, false);
            }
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
