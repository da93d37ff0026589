/*
 * Sends a plain-text email over SMTP with MailKit and reports the outcome as a CEsitoOperazione
 * instead of throwing. The message is built first. A client then connects, authenticates, sends
 * and disconnects, in that order. Any exception raised during those steps becomes an Errore result
 * whose description carries the exception text.
 */
using SolteDex.Classi;
using MailKit.Net.Smtp;
using MimeKit;
using System;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi
{
    public class CGestorePEC
    {
        public async Task<CEsitoOperazione> inviaMessaggio(String pNomeAccountFrom, String pEmailAccountFrom,
            String pNomeAccountTo, String pEmailAccountTo, String pSmtpServer, String pPortaSmtp, Boolean pUsaSSL,
            String pUserSmtp, String pPasswordSmtp, String pSubject, String pCorpo)
        {
            // Starts as Corretto with an empty description; only the catch block turns it into
            // Errore.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.Corretto, TipoErroreEnum.Nessuno, "");

            MimeMessage message = new MimeMessage();
            message.From.Add(new MailboxAddress(pNomeAccountFrom, pEmailAccountFrom));
            message.To.Add(new MailboxAddress(pNomeAccountTo, pEmailAccountTo));
            message.Subject = pSubject;

            message.Body = new TextPart("plain")
            {
                Text = pCorpo
            };

            esito.titolo = "Invio email PEC";

            try
            {
                using (var client = new SmtpClient())
                {
                    // The port arrives as a string and CUtility.ConvertiStringaInInt converts it;
                    // pUsaSSL goes to the boolean useSsl overload of ConnectAsync.
                    await client.ConnectAsync(pSmtpServer, CUtility.ConvertiStringaInInt(pPortaSmtp), pUsaSSL);
                    await client.AuthenticateAsync(pUserSmtp, pPasswordSmtp);
                    await client.SendAsync(message);
                    // Passing true sends QUIT before closing; the using block still disposes the
                    // client if an earlier step throws.
                    await client.DisconnectAsync(true);
                }

                esito.descrizione = "Email PEC inviata con successo.";
                esito.esito = EsitoOperazioneEnum.Corretto;
            }
            catch(Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.Errore;
                // The whole exception, stack trace included, goes into the description shown to
                // the caller.
                esito.descrizione = $"Errore imprevisto durante l'invio della mail PEC: {ex}";
                
            }

            return esito;
        }

    }
}
