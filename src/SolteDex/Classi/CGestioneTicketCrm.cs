/*
 * Sends a ticket-creation request to a CRM web endpoint as a file upload carrying form fields and
 * up to five attachments, then turns the reply into a CEsitoOperazione. The result starts as
 * success, and each failure path (too many attachments, a reply other than the expected
 * confirmation, or any exception) overwrites it with an error and a description before it is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using TestScrapingLauncher.Classi.API;

namespace SolteDex.Classi
{
    public class CGestioneTicketCrm
    {
        /// <summary>
        ///     Creazione ticket su CRM
        /// </summary>
        public async Task<CEsitoOperazione> CreazioneTicketCrm(string pCodCliente, string pPwd, string pOggetto,
            string pMessaggio, List<string> pAllegati, GruppiTicketEnum pCodiceGruppo,
            PrioritaTicketEnum pPriorita = PrioritaTicketEnum.Base, bool pTicketPresente = true, bool pVerificaTesto = false)
        {
            var esito = new CEsitoOperazione(EsitoOperazioneEnum.Successo, TipoErroreEnum.Nessuno
                , "Creazione ticket crm completata con successo.");
            var webServiceReq = new CRichiestaWebService("/api/crea_ticket.php");
            try
            {

                // A null attachment list is treated as empty, so the count check and the ToArray
                // call below do not dereference null.
                if (pAllegati == null)
                    pAllegati = new List<string>();

                // Six or more attachments return an error before any request is sent; exactly five
                // are accepted.
                if (pAllegati.Count > 5)
                {
                    esito.esito = EsitoOperazioneEnum.Errore;
                    esito.descrizione = "Sono ammessi al massimo 5 allegati";
                    return esito;
                }

                // The flags are sent as "1" or "0", the priority as the enum's integer value, and
                // the group as its enum member name.
                var valPostData = new NameValueCollection
                {
                    { "cod_cliente", pCodCliente },
                    { "pwd", pPwd },
                    { "oggetto", pOggetto },
                    { "messaggio", pMessaggio },
                    { "codice_gruppo", pCodiceGruppo.ToString() },
                    { "priorita", Convert.ToInt32(pPriorita).ToString() },
                    { "ticket_presente", pTicketPresente ? "1" : "0" },
                    { "verifica_testo", pVerificaTesto ? "1" : "0" }
                };
                var risultato = CRichiestaWebService.UploadFilesToRemoteUrl(webServiceReq.urlCompleto, pAllegati.ToArray(),
                    valPostData);

                await Task.CompletedTask;

                var risposta = webServiceReq.DeserializzaRispostaAPI(risultato);

                // The confirmation text is matched ignoring case; on a match, the whole
                // deserialized reply is attached as additional data.
                if (risposta.contents.ToLower() == "Ticket inviato".ToLower())
                {
                    esito.esito = EsitoOperazioneEnum.Successo;
                    esito.datoAggiuntivo = risposta;
                }
                else
                {
                    esito.esito = EsitoOperazioneEnum.Errore;
                    // Any other reply text is returned as the error description.
                    esito.descrizione = risposta.contents ?? "";
                }

            }
            catch (Exception e)
            {
                esito.esito = EsitoOperazioneEnum.Errore;
                // The description carries the exception's full text, including its stack trace, so
                // no exception escapes to the caller.
                esito.descrizione = $"Errore imprevisto durante la richiesta di creazione ticket. Errore: {e}";
            }

            return esito;
        }

    }
}
