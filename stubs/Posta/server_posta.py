# Sostituto del server SMTP/PEC: riceve con aiosmtpd (pacchetto Debian python3-aiosmtpd) la posta
# che il programma invia (richieste DURC via PEC, mail di prova del profilo) e la salva nella cartella indicata, in formato Maildir
# (un file per messaggio in <cartella>/new). Il programma accede sempre al server (CGestoreInvioEmail: AuthenticateAsync), mentre
# la riga di comando di aiosmtpd offre AUTH solo dopo STARTTLS e rifiuta ogni accesso: qui AUTH è offerto anche senza TLS e ogni
# utente e password sono accettati.
# Avvio: /usr/bin/python3 stubs/Posta/server_posta.py <porta> <cartella>
import sys
import threading

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult

porta, cartella = int(sys.argv[1]), sys.argv[2]
server = Controller(Mailbox(cartella), hostname="127.0.0.1", port=porta, auth_require_tls=False,
                    authenticator=lambda server, session, envelope, mechanism, auth_data: AuthResult(success=True))
server.start()
print(f"SMTP su 127.0.0.1:{porta}, messaggi in {cartella}/new", flush=True)
try:
    threading.Event().wait()
except KeyboardInterrupt:
    server.stop()
