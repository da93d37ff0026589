/*
 * Validates SMTP settings and sends one plain-text email through MailKit, returning a
 * CEsitoOperazione instead of throwing. The two public methods are thin wrappers that fix the
 * subject, body or outcome texts and hand everything to the private InviaEmailAsync. That method
 * checks the inputs, builds the MimeMessage, picks the TLS mode from the port, then connects,
 * authenticates, sends and disconnects in that order. Every failure, including cancellation, is
 * folded into the returned outcome.
 */
using SolteDex.Classi;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace TestScrapingLauncher.Classi
{
    public class CGestoreInvioEmail
    {
        /// <summary>
        /// Returns on the first invalid input with a newly built error outcome that never receives
        /// titoloEsito. Because validation sits inside the try, an exception thrown by
        /// CUtility.EmailValida also ends up as an error outcome.
        /// </summary>
        private async Task<CEsitoOperazione> InviaEmailAsync(
        string fromName,
        string fromEmail,
        string toName,
        string toEmail,
        string smtpServer,
        string smtpPort,
        bool useSSL,
        string userSmtp,
        string passwordSmtp,
        string subject,
        string body,
        string titoloEsito,
        string descrizioneSuccesso,
        string descrizioneErrore,
        CancellationToken pCancellationToken = default)
        {
            CEsitoOperazione esito = new CEsitoOperazione(
              EsitoOperazioneEnum.Completata,
              TipoErroreEnum.Nessuno,
              string.Empty);

            try
            {

                if (string.IsNullOrWhiteSpace(fromEmail) || !CUtility.EmailValida(fromEmail))
                {
                    return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Email mittente non valida");
                }

                if (string.IsNullOrWhiteSpace(toEmail) || !CUtility.EmailValida(toEmail))
                {
                    return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Email destinatario non valida");
                }

                if (string.IsNullOrWhiteSpace(smtpServer))
                {
                    return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Server SMTP non valorizzato");
                }

                // The port must parse as a positive integer, so "0", "-25" and "abc" are all
                // rejected. portNumber is reused below both for the connection and for the TLS
                // choice.
                if (string.IsNullOrWhiteSpace(smtpPort) || !int.TryParse(smtpPort, out int portNumber) || portNumber <= 0)
                {
                    return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Porta SMTP non valida");
                }

                if (string.IsNullOrWhiteSpace(userSmtp))
                {
                    return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Utente SMTP non valorizzato");
                }

                if (string.IsNullOrWhiteSpace(passwordSmtp))
                {
                    return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Password SMTP non valorizzata");
                }

                var message = new MimeMessage();
                message.From.Add(new MailboxAddress(fromName, fromEmail));
                message.To.Add(new MailboxAddress(toName, toEmail));
                message.Subject = subject;
                message.Body = new TextPart("plain")
                {
                    Text = body
                };

                // Set before connecting, so an outcome produced by a later exception or
                // cancellation still carries the caller's title.
                esito.titolo = titoloEsito;

                // With useSSL, port 465 uses TLS from the first byte, while any other port, for
                // example 587, upgrades through STARTTLS. Without useSSL the connection is
                // unencrypted whatever the port.
                SecureSocketOptions opzioniSSL = useSSL
                    ? (portNumber == 465 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTls)
                    : SecureSocketOptions.None;

                // The steps must run in this order, because authentication needs an open
                // connection and sending needs an authenticated one. The using block disposes the
                // client even when a step throws, and disconnecting with true sends QUIT to the
                // server first.
                using (var client = new SmtpClient())
                {
                    await client.ConnectAsync(smtpServer, portNumber, opzioniSSL, pCancellationToken);
                    await client.AuthenticateAsync(userSmtp, passwordSmtp, pCancellationToken);
                    await client.SendAsync(message, pCancellationToken);
                    await client.DisconnectAsync(true, pCancellationToken);
                }

                esito.descrizione = descrizioneSuccesso;
                esito.esito = EsitoOperazioneEnum.Completata;

            }
            catch (OperationCanceledException)
            {
                // This handler must come before the general one, because
                // OperationCanceledException derives from Exception and would otherwise be
                // reported as an unexpected error.
                esito.esito = EsitoOperazioneEnum.Errore;
                esito.descrizione = "Operazione annullata dall'utente.";
            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.Errore;
                // descrizioneErrore must contain {0}, which is filled with the exception's
                // ToString(), so the description includes the exception type, message and stack
                // trace.
                esito.descrizione = string.Format(descrizioneErrore, ex);
            }

            return esito;
        }

        /// <summary>
        /// Passes the caller's subject and body unchanged and supplies only the PEC title and the
        /// success and error texts.
        /// </summary>
        public async Task<CEsitoOperazione> InviaMessaggioDurcViaPEC(
        string pNomeAccountFrom,
        string pEmailAccountFrom,
        string pNomeAccountTo,
        string pEmailAccountTo,
        string pSmtpServer,
        string pPortaSmtp,
        bool pUsaSSL,
        string pUserSmtp,
        string pPasswordSmtp,
        string pSubject,
        string pCorpo,
        CancellationToken pCancellationToken = default)
        {
            return await InviaEmailAsync(
                fromName: pNomeAccountFrom,
                fromEmail: pEmailAccountFrom,
                toName: pNomeAccountTo,
                toEmail: pEmailAccountTo,
                smtpServer: pSmtpServer,
                smtpPort: pPortaSmtp,
                useSSL: pUsaSSL,
                userSmtp: pUserSmtp,
                passwordSmtp: pPasswordSmtp,
                subject: pSubject,
                body: pCorpo,
                titoloEsito: "Invio email PEC",
                descrizioneSuccesso: "Email PEC inviata con successo.",
                descrizioneErrore: "Errore imprevisto durante l'invio della mail PEC: {0}",
                pCancellationToken: pCancellationToken);
        }

        /// <summary>
        /// The recipient comes before the sender here, the reverse of InviaMessaggioDurcViaPEC, so
        /// callers that pass arguments by position must take care with the order.
        /// </summary>
        public async Task<CEsitoOperazione> InviaMessaggioProva(
        string pToEmail,
        string pToName,
        string pFromEmail,
        string pFromName,
        string pSmtpServer,
        string pSmtpPort,
        bool pUseSSL,
        string pUserSmtp,
        string pPasswordSmtp,
        CancellationToken pCancellationToken = default)
        {
            // Interpolation turns {{0}} into a literal {0}, which string.Format then replaces with
            // the local current time as day/month/year and 24-hour time.
            string messaggio = string.Format(
                $"Test invio email da {CIstanzaScraping.nomeProdotto}, inviata in data {{0}}", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));

            return await InviaEmailAsync(
                fromName: pFromName,
                fromEmail: pFromEmail,
                toName: pToName,
                toEmail: pToEmail,
                smtpServer: pSmtpServer,
                smtpPort: pSmtpPort,
                useSSL: pUseSSL,
                userSmtp: pUserSmtp,
                passwordSmtp: pPasswordSmtp,
                subject: "Test invio email da " + CIstanzaScraping.nomeProdotto,
                body: messaggio,
                titoloEsito: "Invio email di prova",
                descrizioneSuccesso: "Email di prova inviata con successo.",
                descrizioneErrore: "Errore imprevisto durante l'invio della mail di prova: {0}",
                pCancellationToken: pCancellationToken);
        }
    }
}
