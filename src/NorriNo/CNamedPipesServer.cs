/*
 * Runs a named-pipe server that exchanges JSON-serialized messages with local client processes and
 * tracks which clients have identified themselves. AvviaServer refuses to start if a pipe with the
 * same name already answers. Otherwise it creates the H.Pipes server, grants several Windows
 * groups access, wires the four library events and starts listening on a background task. A new
 * connection waits in the unauthenticated map under a server-made GUID until its Hello message
 * supplies the client's own GUID. Only then does it move to the connected map, where the send
 * methods find it and where its later messages are passed to OnMessaggioRicevuto.
 */
using H.Formatters;
using H.Pipes;
using MessaggiTrayGeco;
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AlteRia;
using NorriNo.ClassiEventi;
using NorriNo.Estensioni;
using H.Pipes.AccessControl;
using Newtonsoft.Json;

namespace NorriNo
{
    public class CNamedPipesServer
    {
        //Nome del named pipe
        string _nomePipe;
        /// <summary>
        /// Null before AvviaServer and after FermaServer; AvviaServer checks this to reject a
        /// second start.
        /// </summary>
        PipeServer<CMessaggioNamedPipesBase> _server;

        private CancellationTokenSource _cancellationTokenSource;

        // Evento per decidere se accettare un client che si sta connettendo
        public event Func<CDatiClient, CEsitoOperazione> OnClientConnecting;

        // Evento specifico per quando un client si connette
        public event Action<CDatiClient> OnClientConnesso;

        // Evento specifico per quando un client si disconnette
        public event Action<CDatiClient> OnClientDisconnesso;

        // Evento specifico per quando arriva un messaggio dal client
        public event Action<CMessaggioNamedPipesBase, CDatiClient> OnMessaggioRicevuto;

        // Evento specifico per quando arriva un'eccezione nel server
        public event Action<CDettagliEccezione, string> OnVerificataEccezione;

        // Evento per log interni del server
        public event Action<string> OnLogEvent;

        //Lista dei client connessi, la Key è l'id del client
        Dictionary<Guid, PipeConnection<CMessaggioNamedPipesBase>> _clientConnessi = new Dictionary<Guid, PipeConnection<CMessaggioNamedPipesBase>>();
        //Lista dei client connessi non ancora validati, la Key è l'id del client
        Dictionary<Guid, PipeConnection<CMessaggioNamedPipesBase>> _clientConnessiNonAutenticati = new Dictionary<Guid, PipeConnection<CMessaggioNamedPipesBase>>();
        //Oggetto di sincronizzazione per l'accesso alle liste dei client
        private readonly object _lockClient = new object();

        /// <summary>
        /// Only stores the pipe name; no pipe is created or opened until AvviaServer runs.
        /// </summary>
        public CNamedPipesServer(string pNomePipe)
        {
            _server = null;
            _nomePipe = pNomePipe;
        }

        public string GetPipeName()
        {
            return _nomePipe;
        }

        /// <summary>
        /// verifica se il canale di comunicazione è aperto, prova a connettersi per capire se un server è attivo
        /// </summary>
        /// <returns></returns>
        public bool IsNamedPipeOpen()
        {
            try
            {
                // Probes for another server by connecting as a client with a read-only direction;
                // the stream is disposed right after the check, so the probe leaves no connection
                // open.
                using (var client = new NamedPipeClientStream(".", _nomePipe, PipeDirection.In))
                {
                    // A zero timeout makes this a single immediate attempt: if no server instance
                    // is free on that name, TimeoutException is thrown and turned into false
                    // below.
                    client.Connect(timeout: 0);
                    return client.IsConnected;
                }
            }
            catch (System.TimeoutException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Errore durante la verifica del canale named pipe: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Avvia il server named pipes
        /// </summary>
        /// <returns></returns>
        public (bool, string) AvviaServer()
        {
            try
            {
                // Guards against a second start on the same instance.
                if (_server != null) return (false, "Server già avviato");

                //Verifico se esiste già un canale di comunicazione con questo nome...
                if (IsNamedPipeOpen()) return (false, $"Il canale Named Pipes '{_nomePipe}' è già aperto.");

                Logga($"Instanzia server named pipes nomePipe:'{_nomePipe}'");
                // Messages are serialized with Newtonsoft.Json, so every field of
                // CMessaggioNamedPipesBase subclasses must be JSON-serializable.
                _server = new PipeServer<CMessaggioNamedPipesBase>(_nomePipe, new NewtonsoftJsonFormatter());

                var pipeSecurity = new PipeSecurity();

                // Everyone, authenticated users and built-in users get read/write and
                // administrators get full control, so processes of other users on the machine can
                // connect.
                var worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                pipeSecurity.SetAccessRule(new PipeAccessRule(worldSid, PipeAccessRights.ReadWrite, AccessControlType.Allow));

                var authenticatedUsersSid = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
                pipeSecurity.SetAccessRule(new PipeAccessRule(authenticatedUsersSid, PipeAccessRights.ReadWrite, AccessControlType.Allow));

                var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                pipeSecurity.SetAccessRule(new PipeAccessRule(adminSid, PipeAccessRights.FullControl, AccessControlType.Allow));

                var userSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                pipeSecurity.SetAccessRule(new PipeAccessRule(userSid, PipeAccessRights.ReadWrite, AccessControlType.Allow));


                // Configura la sicurezza del pipe
                // omettendo quest'istruzione, il canale di comunicazione avrà accesso esclusivo a solo l'utente che sta eseguento questo codice.
                _server.SetPipeSecurity(pipeSecurity);

                // Handlers are attached before the server starts listening, so no connection or
                // message event is raised without a subscriber; FermaServer detaches the same four
                // handlers.
                _server.ClientConnected += Server_ClientConnected;
                _server.ClientDisconnected += Server_ClientDisconnected;
                _server.MessageReceived += Server_MessageReceived;
                _server.ExceptionOccurred += Server_ExceptionOccurred;

                Logga($"Prima di avvio server named pipes nomePipe:'{_nomePipe}'");
                _cancellationTokenSource = new CancellationTokenSource(); // Inizializza il token
                // The listening loop runs as a fire-and-forget task, so AvviaServer returns before
                // StartAsync has finished; startup failures surface only through
                // OnVerificataEccezione and OnLogEvent, not through this return value.
                _ = Task.Run(() => LavoroServerAsync());
                StartServerStatusCheckTask();
                Logga($"Dopo di avvio server named pipes nomePipe:'{_nomePipe}'");
                return (true, "");
            }
            catch (Exception ex)
            {
                // Any exception during setup is reported in the returned tuple with the full
                // exception text instead of being thrown.
                return (false, String.Format("Si è verificato un errore imprevisto {0}", ex));
            }
            finally
            {

            }
        }

        private void StartServerStatusCheckTask()
        {
        }

        /// <summary>
        /// Precondition: call only after a successful AvviaServer, because _server is dereferenced
        /// without a null check; clearing it lets AvviaServer run again.
        /// </summary>
        public void FermaServer()
        {
            Logga("CNamedPipesServer: FermaServer.");
            _server.ClientConnected -= Server_ClientConnected;
            _server.ClientDisconnected -= Server_ClientDisconnected;
            _server.MessageReceived -= Server_MessageReceived;
            _server.ExceptionOccurred -= Server_ExceptionOccurred;

            _server = null;
        }


        /// <summary>
        /// Body of the background task started by AvviaServer; its bool result is not awaited by
        /// anyone.
        /// </summary>
        private async Task<bool> LavoroServerAsync()
        {
            try
            {
                Logga($"Avvio task server named pipes nomePipe:'{_nomePipe}'");
                // StartAsync begins accepting connections; from here on the library raises the
                // events wired in AvviaServer.
                await _server.StartAsync();
                // The infinite delay has no cancellation token, so after a successful start the
                // task stays pending and only an exception from StartAsync reaches the catch.
                await Task.Delay(Timeout.InfiniteTimeSpan);
                Logga($"Fine task server named pipes nomePipe:'{_nomePipe}'");
                return true;
            }
            catch (Exception ex)
            {
                Logga($"Errore nel task server: {ex}");
                // Startup failures are forwarded with the same context label and source string
                // used by Server_ExceptionOccurred, so subscribers handle both alike.
                OnVerificataEccezione?.Invoke(new CDettagliEccezione()
                {
                    Contesto = "Server Named Pipes",
                    Exception = ex,
                    Messaggio = ex.Message,
                    StackTrace = ex.StackTrace,
                }, "Server");
                return false;
            }
        }

        private void Logga(string pTesto)
        {
            OnLogEvent?.Invoke(pTesto);
        }

        #region GESTIONE SERVER E MESSAGGI RICEVUTI

        /// <summary>
        /// The connection is not yet trusted: it is parked in the unauthenticated map until
        /// GestioneMessaggioHello accepts or rejects it.
        /// </summary>
        private void Server_ClientConnected(object sender, H.Pipes.Args.ConnectionEventArgs<CMessaggioNamedPipesBase> args)
        {
            Logga($"Il client '{args.Connection.PipeName}' è connesso !");
            var conn = args.Connection;
            // The key here is a fresh server-generated GUID, not the client's own id; the
            // connected map later uses the id the client sends in Hello.
            var client = new CDatiClient() { Id = GetClientId() };
            lock (_lockClient) _clientConnessiNonAutenticati.TryAdd(client.Id, conn);
        }

        /// <summary>
        /// Removes the connection from whichever map holds it; both maps are scanned by connection
        /// reference because the library reports the connection object, not our GUID.
        /// </summary>
        private void Server_ClientDisconnected(object sender, H.Pipes.Args.ConnectionEventArgs<CMessaggioNamedPipesBase> args)
        {
            KeyValuePair<Guid, PipeConnection<CMessaggioNamedPipesBase>> client;
            lock (_lockClient)
            {
                client = _clientConnessi.FirstOrDefault(cc => cc.Value == args.Connection);
                if (client.Value != null) _clientConnessi.Remove(client.Key);
                var clientNonAutenticato = _clientConnessiNonAutenticati.FirstOrDefault(cc => cc.Value == args.Connection);
                if (clientNonAutenticato.Value != null) _clientConnessiNonAutenticati.Remove(clientNonAutenticato.Key);
            }

            Logga($"Client {args.Connection.PipeName} disconnesso");
            // If the connection never finished the Hello step, client stays the default pair, so
            // subscribers receive Guid.Empty as the id.
            OnClientDisconnesso?.Invoke(new CDatiClient() { Id = client.Key});
        }

        /// <summary>
        /// Relays library-level pipe errors to subscribers after logging them.
        /// </summary>
        private void Server_ExceptionOccurred(object sender, H.Pipes.Args.ExceptionEventArgs e)
        {
            Logga(String.Format("Si è verificato un errore imprevisto {0}", e.Exception));
            OnVerificataEccezione?.Invoke(new CDettagliEccezione()
            {
                Contesto = "Server Named Pipes",
                Exception = e.Exception,
                Messaggio = e.Exception.Message,
                StackTrace = e.Exception.StackTrace,
            }, "Server");
        }

        /// <summary>
        /// Reads the client's GUID from the message's Dati text; for example, Dati "abc" makes the
        /// Guid constructor throw, and the exception text comes back as an error result instead of
        /// being thrown.
        /// </summary>
        private CEsitoOperazione<string> GetClientIdFromMessage(CMessaggioNamedPipesBase pMessaggio)
        {
            Guid clientGuid = Guid.Empty;
            try
            {
                clientGuid = new Guid(pMessaggio.Dati);
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore nella conversione dell'id del client: {ex}");
            }
            return CEsitoOperazione<string>.CreaEsitoOK(clientGuid.ToString());
        }

        /// <summary>
        /// Runs the whole handshake under _lockClient so the lookup, the acceptance checks and the
        /// move between maps happen as one step against concurrent connects and disconnects.
        /// </summary>
        private void GestioneMessaggioHello(H.Pipes.Args.ConnectionMessageEventArgs<CMessaggioNamedPipesBase> args)
        {
            lock (_lockClient)
            try
            {
                var client = _clientConnessiNonAutenticati.FirstOrDefault(cc => cc.Value == args.Connection);
                var risp = new CMessaggioRispostaHello();
                if (client.Value == null)
                {
                    Logga($"Anomalia! non trovo il client che si è presentato tra i client non ancora autenticati !! {args.Message}");
                    _clientConnessiNonAutenticati.Remove(client.Key);
                    return;
                }
                // If Dati is not a valid GUID, the connection is left in the unauthenticated map
                // with no reply sent.
                var esito = GetClientIdFromMessage(args.Message);
                if (!esito.IsOk)
                {
                    Logga($"Errore nella conversione dell'id del client, probabilmente il client non sta inviando il suo id.\n\nDettagli: {esito.descrizione}");
                    return;
                }
                // The id travels as a string inside the result, so it is parsed again here; it is
                // already known to be valid.
                var guidClient = new Guid(esito.GetdatoAggiuntivoTipizzato());
                var clientInfo = new CDatiClient()
                {
                    Id = guidClient
                };

                //call OnClientConnecting to check if client is accepted
                if (OnClientConnecting != null)
                {
                    // Subscribers can veto a client; on refusal the connection is dropped from the
                    // pending map and told why in the reply.
                    var esitoConnessione = OnClientConnecting.Invoke(clientInfo);
                    if (!esitoConnessione.IsOk)
                    {
                        Logga($"Il server non ha accettato la connessione del client '{client.Key}'" +
                            $" - Messaggio inviato dal client: '{args.Message}'");
                        _clientConnessiNonAutenticati.Remove(client.Key);

                        // The reply nests a second CMessaggioRispostaHello serialized into Dati:
                        // the outer one links the answer to the request via RispondeAId, the inner
                        // one carries Errore and MessaggioErrore.
                        risp = new CMessaggioRispostaHello()
                        {
                            RispondeAId = args.Message.Id,
                            Dati = JsonConvert.SerializeObject(
                                new CMessaggioRispostaHello()
                                {
                                    Errore = true,
                                    MessaggioErrore = $"Client '{guidClient}' non accettato {esitoConnessione.descrizione}"
                                })
                        };
                        SendMessageToClient(client.Value, risp);
                        return;
                    }
                }
                // Only one connection per client GUID is accepted; a second instance presenting
                // the same id gets an error reply and is dropped from the pending map.
                if (_clientConnessi.ContainsKey(clientInfo.Id))
                {
                    risp = new CMessaggioRispostaHello()
                    {
                        RispondeAId = args.Message.Id,
                        Dati = JsonConvert.SerializeObject(
                                new CMessaggioRispostaHello()
                                {
                                    Errore = true,
                                    MessaggioErrore = $"Impossibile avviare il gestionale in quanto risulta già in esecuzione."
                                })
                    };
                    SendMessageToClient(client.Value, risp);
                    _clientConnessiNonAutenticati.Remove(client.Key);
                    return;
                }
                // The connection is now keyed by the client's own GUID, which is the id all
                // InviaMessaggio methods expect.
                _clientConnessi.Add(clientInfo.Id, args.Connection);
                _clientConnessiNonAutenticati.Remove(client.Key);
                OnClientConnesso?.Invoke(clientInfo);
                //Scrivo il messaggio di risposta al client
                risp = new CMessaggioRispostaHello()
                {
                    RispondeAId = args.Message.Id,
                    Dati = JsonConvert.SerializeObject(new CMessaggioRispostaHello())
                };
                // InviaMessaggioAClient takes _lockClient again while this thread already holds
                // it; C# locks are reentrant, so this does not deadlock.
                InviaMessaggioAClient(clientInfo.Id, risp);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Hello messages go to the handshake; any other message is forwarded only if its
        /// connection has completed Hello, otherwise it is logged and dropped.
        /// </summary>
        private void Server_MessageReceived(object sender, H.Pipes.Args.ConnectionMessageEventArgs<CMessaggioNamedPipesBase> args)
        {
            Logga($"Client {args.Connection.PipeName} ha mandato messaggio: {args.Message}");
            #region GESTIONE TIPO MESSAGGIO HELLO
            if (args.Message.Action == TipoMessaggioEnum.Hello)
            {
                GestioneMessaggioHello(args);
                return;
            }
            #endregion

            //ritrovo chi ha mandato il messaggio cercando dalla mappa dei client.
            KeyValuePair<Guid, PipeConnection<CMessaggioNamedPipesBase>> client;
            // The sender is found by a linear scan comparing connection references, so the cost
            // grows with the number of connected clients.
            lock (_lockClient) client = _clientConnessi.FirstOrDefault(cc => cc.Value == args.Connection);
            if (client.Value != null)
            {
                //Qui ci arrivo solo se non è un messaggio di HELLO, quindi il client lo conosco già.

                var clientId = new CDatiClient() { Id = client.Key };
                #region GESTIONE TIPO MESSAGGIO HELLO
                if (args.Message.Action == TipoMessaggioEnum.Hello)
                {
                    //Questo caso non dovrebbe mai presentarsi perchè messaggio di Hello lo intercetto prima e lo gestisco esternamente
                    var clientGuid = new Guid(args.Message.Dati);
                    clientId.Id = clientGuid;
                    lock (_lockClient) _clientConnessi.Add(clientId.Id, args.Connection);
                    OnClientConnesso?.Invoke(clientId);
                }
                #endregion
                // Subscribers receive the message together with the client's GUID as registered
                // during Hello.
                OnMessaggioRicevuto?.Invoke(args.Message, clientId);
            }
            else
            {
                Logga($"Anomalia! è arrivato un messaggio da un client non connesso. client '{args.Connection.PipeName}' " +
                    $"ha mandato messaggio: {args.Message}");
            }
        }

        /// <summary>
        /// Holds the lock while iterating so a concurrent connect or disconnect cannot modify the
        /// map during enumeration; writes are only started here, not awaited.
        /// </summary>
        private void SendMessageToAllClients(CMessaggioNamedPipesBase message)
        {
            lock (_lockClient)
            foreach (var client in _clientConnessi)
            {
                SendMessageToClient(client.Value, message);
            }
        }

        private void SendMessageToClient(PipeConnection<CMessaggioNamedPipesBase> client, CMessaggioNamedPipesBase message)
        {
            // The write task is discarded: the caller does not wait for delivery and does not see
            // a write failure.
            _ = client.WriteAsync(message);
        }

        /// <summary>
        /// Each call returns a new random GUID.
        /// </summary>
        public Guid GetClientId()
        {
            return Guid.NewGuid();
        }

        #endregion

        #region INVIO MESSAGGI AI CLIENT

        public List<Guid> GetIdClientConnessi()
        {
            // ToList copies the keys, so callers can iterate the result without holding the lock.
            lock (_lockClient) return _clientConnessi.Keys.ToList();
        }

        public bool CheckIfClientIsConnected(Guid pIdClient)
        {
            lock (_lockClient) return _clientConnessi.ContainsKey(pIdClient);
        }

        /// <summary>
        /// Returns (false, "Client non trovato") when the id has not completed the Hello step; a
        /// true result means the write was started, not that it was delivered.
        /// </summary>
        public (bool, string) InviaMessaggioAClient(Guid pIdClient, CMessaggioNamedPipesBase pMessaggio)
        {
            if (pMessaggio.Action == TipoMessaggioEnum.RichiestaAggiornamentoConfigurazione)
            {
                System.Console.WriteLine("RichiestaAggiornamentoConfigurazione");
            }
            lock (_lockClient)
            if (_clientConnessi.ContainsKey(pIdClient))
            {
                SendMessageToClient(_clientConnessi[pIdClient], pMessaggio);
                return (true, "");
            }
            else
            {
                return (false, "Client non trovato");
            }
        }

        /// <summary>
        /// Sends to each id in turn and always returns (true, ""); unknown ids are skipped without
        /// being reported.
        /// </summary>
        public (bool, string) InviaMessaggioAListaDiClient(List<Guid> pIdClient, CMessaggioNamedPipesBase pMessaggio)
        {
            foreach (var idClient in pIdClient)
            {
                InviaMessaggioAClient(idClient, pMessaggio);
            }
            return (true, "");
        }

        /// <summary>
        /// Always returns (true, ""), even when no client is connected.
        /// </summary>
        public (bool, string) InviaMessaggioATutti(CMessaggioNamedPipesBase pMessaggio)
        {
            SendMessageToAllClients(pMessaggio);
            return (true, "");
        }




        #endregion
    }
}
