using SolteDex.Classi.Ticket;
using RestSharp;
using System.Collections.Specialized;
using System.Net.Http.Headers;
using TestScrapingLauncher.Classi.API;

namespace SolteDex.Classi.Ticket;
/// <summary>
/// Funzioni per la gestione dei Ticket su CRM
/// </summary>
public class CGestioneTicketCrm
{
    /// <summary>
    /// Restituisce il codice del gruppo su CRM i0n base all'enumeratore
    /// </summary>
    /// <param name="pCodiceGruppo"></param>
    /// <returns></returns>
    private string GetCodiceGruppoTicket(GruppiTicketEnum pCodiceGruppo)
    {
        switch (pCodiceGruppo)
        {
            case GruppiTicketEnum.Amministrazione:
                return "TCK_TMX_AMMNE";
            case GruppiTicketEnum.AssistenzaCaf:
                return "TCK_TMX_CAF";
            case GruppiTicketEnum.AssistenzaClienti:
                return "TCK_TMX_ASSCLIENTI";
            case GruppiTicketEnum.AssistenzaTecnica:
                return "TCK_TMX_ASS";
            case GruppiTicketEnum.AttivazioneServizi:
                return "TCK_TMX_ATTSERVIZI";
            case GruppiTicketEnum.Commerciale:
                return "TCK_TMX_COM";
            case GruppiTicketEnum.Reclamo:
                return "TCK_TMX_RECLAMO";
            case GruppiTicketEnum.Segreteria:
                return "TCK_TMX_SGR";
            case GruppiTicketEnum.SviluppoSoftware:
                return "TCK_TMX_TCN";
            case GruppiTicketEnum.Vendita:
                return "TCK_TMX_VENDITA";
            // Any value not listed, including an integer cast to the enum, falls back to the
            // AssistenzaClienti code instead of failing.
            default:
                return $"TCK_TMX_ASSCLIENTI";
        }
    }

    /// <summary>
    /// Invia una richiesta di creazione ticket su CRM
    /// </summary>
    /// <param name="pCodCliente">Codice cliente</param>
    /// <param name="pPwd">Password di CRM</param>
    /// <param name="pOggetto">Oggetto della richiesta</param>
    /// <param name="pMessaggio">Corpo della richiesta</param>
    /// <param name="pAllegati">Elenco allegati. E' previsto un massimo di 5 allegati per la creazione ticket</param>
    /// <param name="pCodiceGruppo">Il codice del gruppo CRM che deve ricevere la richiesta</param>
    /// <param name="pPriorita">Eventuale priorita da assegnare alla richiesta. Facoltativo</param>
    /// <param name="pTicketPresente">Se true inserisci un messaggio. Facoltativo. Default su true</param>
    /// <param name="pVerificaTesto">Facoltativo. Default su false</param>
    /// <param name="pVisibileAlCliente">Facoltativo. Default su false</param>
    /// <returns></returns>
    public async Task<CEsitoOperazione> CreazioneTicketCrm(
                string pCodCliente, 
                string pPwd, 
                string pOggetto, 
                string pMessaggio, 
                List<string> pAllegati, 
                GruppiTicketEnum pCodiceGruppo, 
                PrioritaTicketEnum pPriorita = PrioritaTicketEnum.Base, 
                bool pTicketPresente = true, 
                bool pVerificaTesto = false, 
                bool pVisibileAlCliente = false)
    {
        // --- Prepara una serie di riferimenti ---
        CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.Successo, TipoErroreEnum.Normale, "Creazione ticket crm completata con successo.");

        // Built outside the try, so an exception here reaches the caller instead of becoming an
        // error result.
        CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/crea_ticket.php");
        
        try
        {
            // A null list is treated as no attachments, so the upload still runs with no files.
            if (pAllegati==null)
            {
                pAllegati=new List<string>();
            }
            // Checked before anything is sent: six or more files return an error without
            // contacting the CRM.
            if (pAllegati.Count > 5)
            {
                esito.esito = EsitoOperazioneEnum.Errore;
                esito.descrizione = $"Sono ammessi al massimo 5 allegati";
                return esito;
            }

            // --- Aggiungi le informazioni aggiuntive alla richiesta ---
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add("whois", "caronte");     // --- Whois. Sempre caronte. ---
            nvc.Add("cod_cliente", pCodCliente);    // --- Codice cliente. Sempre richiesto ---
            nvc.Add("pwd", pPwd);                   // --- Password di CRM. Sempre richiesto ---
            nvc.Add("oggetto", pOggetto);           // --- Oggetto. Sempre richiesto ---
            nvc.Add("messaggio", pMessaggio);       // --- Corpo della richiesta. Sempre richiesto ---
            nvc.Add("codice_gruppo", GetCodiceGruppoTicket(pCodiceGruppo));     // --- A quale gruppo inviare la richiesta. Sempre richiesto ---
            // Sent as the enum's underlying integer, so renumbering PrioritaTicketEnum changes
            // what the CRM receives.
            nvc.Add("priorita", Convert.ToInt32(pPriorita).ToString() );        // --- Priorita da assegare alla richiesta. Facoltativo.
            // Boolean options are encoded as "1" or "0".
            nvc.Add("ticket_presente", pTicketPresente ? "1": "0");            // --- Messaggio presente. Facoltativo.
            nvc.Add("verifica_testo", pVerificaTesto ? "1" : "0");              // --- Facoltativo.
            nvc.Add("visibile", pVisibileAlCliente ? "1" : "0");                // --- Facoltativo.

            // --- Invia la richiesta (con eventuali allegati) ---
            var output = await CRichiestaWebService.UploadFilesToRemoteUrl(webServiceReq.urlCompleto, pAllegati.ToArray(), nvc);

            await Task.CompletedTask;

            // --- Controlla l'output della richiesta. Dovrebbe essere di questo genere:
            // {"header":"Minerva richieste.","contents":"Ticket inviato","showcss":true,"showcssdiv":false,"ticket":"44987"}

            CRispostaJsonApiCrm risposta = webServiceReq.DeserializzaRispostaAPI(output);

               




            // Case-insensitive match on the whole contents text, so any other wording or extra
            // spaces count as an error. A null contents throws here and ends up in the catch
            // below.
            if (risposta.contents.ToLower() == $"Ticket inviato".ToLower() )
            {
                esito.esito = EsitoOperazioneEnum.Successo;
                // The whole response is attached so the caller can read the ticket number from it.
                esito.datoAggiuntivo = risposta;
                // --- Il numero del ticket ticket si trova in: risposta.ticket ---
            }
            else
            {
                esito.esito = EsitoOperazioneEnum.Errore;
                esito.descrizione = $"{risposta.contents??"" }";
            }
        }
        catch (Exception ex)
        {
            esito.esito = EsitoOperazioneEnum.Errore;
            // The exception's full ToString, including the stack trace, goes into the description.
            esito.descrizione = $"Errore imprevisto durante la richiesta di creazione ticket. Errore: {ex}";
        }
        
        return esito;
    }
}
