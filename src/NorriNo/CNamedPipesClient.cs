/*
 * Connects to a named pipe server on the local machine and exchanges JSON messages with it, in
 * both request/response and unsolicited form. Connetti creates the pipe client, hooks its events,
 * waits at most two seconds for the connection and then sends a Hello carrying the client id.
 * InviaMessaggioEAttendiRisposta registers a pending entry under the message Id, writes the
 * message and waits for the reply. Each incoming message is posted to the synchronization context
 * captured in the constructor. There it either completes the pending entry whose key equals its
 * RispondeAId or is raised through OnRicezioneMessaggio.
 */
using MessaggiTrayGeco;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AlteRia;

namespace NorriNo
{
    public class CNamedPipesClient
    {
        private string _nomePipe;
        private Guid _id;
        private H.Pipes.PipeClient<CMessaggioNamedPipesBase> _client = null;
        public event Action<CMessaggioNamedPipesBase> OnRicezioneMessaggio;
        private readonly SynchronizationContext _syncContext;
        /// <summary>
        /// Pending requests keyed by the Id of the sent message; ProcessMessage removes an entry
        /// when a message with a matching RispondeAId arrives.
        /// </summary>
        private ConcurrentDictionary<Guid, TaskCompletionSource<CMessaggioNamedPipesBase>> dictMessaggiRichiesteInSospeso = new ConcurrentDictionary<Guid, TaskCompletionSource<CMessaggioNamedPipesBase>>();

        public CNamedPipesClient(string pPipeName, Guid pIdClient)
        {
            _nomePipe = pPipeName;
            _id = pIdClient;
            // The context is captured on the constructing thread, so received messages are handled
            // there (for example a UI thread). Without one, the base SynchronizationContext posts
            // to the thread pool.
            _syncContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        private void AgganciaEventiClient()
        {
            // Removing before adding keeps each handler attached once even if this runs more than
            // once on the same client.
            _client.MessageReceived -= _client_MessageReceived;
            _client.MessageReceived += _client_MessageReceived;
            _client.Disconnected -= _client_Disconnected;
            _client.Disconnected += _client_Disconnected;
            _client.Connected -= _client_Connected;
            _client.Connected += _client_Connected;
            _client.ExceptionOccurred -= _client_ExceptionOccurred;
            _client.ExceptionOccurred += _client_ExceptionOccurred;
        }

        private void SganciaEventiClient()
        {
            _client.MessageReceived -= _client_MessageReceived;
            _client.Disconnected -= _client_Disconnected;
            _client.Connected -= _client_Connected;
            _client.ExceptionOccurred -= _client_ExceptionOccurred;
        }

        private void Logga(string pTesto)
        {
        }

        public async Task<CEsitoOperazione<T>> InviaMessaggioEAttendiRisposta<T>(CMessaggioNamedPipesBase pMessaggio, int pTimeoutInSecondi = 30) where T : CMessaggioNamedPipesBase
        {
            try
            {
                // With asynchronous continuations, SetResult called in ProcessMessage does not run
                // this method's continuation inline on the context thread.
                var tcs = new TaskCompletionSource<CMessaggioNamedPipesBase>(TaskCreationOptions.RunContinuationsAsynchronously);
                // The entry is stored before writing, so a reply arriving before the await below
                // still finds its request. Reusing an Id overwrites the previous entry.
                dictMessaggiRichiesteInSospeso[pMessaggio.Id] = tcs;

                // Serializza i dati se non c'è bisogno di un tipizzato
                if (pMessaggio.Action != TipoMessaggioEnum.Hello)
                {
                    // For every action except Hello, Dati is replaced with the JSON of the whole
                    // message. Hello keeps the client id string set by Connetti.
                    pMessaggio.Dati = JsonConvert.SerializeObject(pMessaggio);
                }

                Task taskInvioMessaggio = _client.WriteAsync(pMessaggio);

                // Aspetta o l'invio o il timeout
                var completedTask = await Task.WhenAny(taskInvioMessaggio, CreaTimeOutTask(pTimeoutInSecondi)).ConfigureAwait(false);

                if (completedTask != taskInvioMessaggio)
                {
                    // Ha vinto il timeout
                    return CEsitoOperazione<T>.CreaEsitoErrore($"Timeout di {pTimeoutInSecondi} secondi. Messaggio: {pMessaggio}", TipoErroreEnum.ErroreBloccante);
                }

                Task<CMessaggioNamedPipesBase> taskRisposta = tcs.Task;
                // Aspetta o la risposta o il timeout
                completedTask = await Task.WhenAny(taskRisposta, CreaTimeOutTask(pTimeoutInSecondi)).ConfigureAwait(false);

                CMessaggioNamedPipesBase risposta;
                if (completedTask != taskRisposta)
                {
                    // Ha vinto il timeout
                    return CEsitoOperazione<T>.CreaEsitoErrore($"Timeout di {pTimeoutInSecondi} secondi. Messaggio: {pMessaggio}", TipoErroreEnum.ErroreBloccante);
                }

                // Safe to read without blocking because WhenAny has already shown this task
                // completed.
                risposta = taskRisposta.Result;
                CEsitoOperazione<T> esito = new CEsitoOperazione<T>();
                // The payload is deserialized into T whether or not the reply reports an error, so
                // datoAggiuntivo is filled in both cases.
                esito.datoAggiuntivo = JsonConvert.DeserializeObject<T>(risposta.Dati);
                if (risposta.Errore)
                {
                    esito.esito = EsitoOperazioneEnum.KO;
                    esito.descrizione = risposta.MessaggioErrore;
                }
                else
                    esito.esito = EsitoOperazioneEnum.OK;
                    
                return esito;
            }
            catch (Exception e)
            {
                // Any exception, including a null _client when Connetti was never called, is
                // turned into a blocking error result instead of being thrown.
                return CEsitoOperazione<T>.CreaEsitoErrore(string.Format("Errore imprevisto in '{0}' - '{1}'", MethodBase.GetCurrentMethod(), e), TipoErroreEnum.ErroreBloccante);
            }
        }

        private static Task CreaTimeOutTask(int pTimeoutInSecondi)
        {
            return Task.Delay(TimeSpan.FromSeconds(pTimeoutInSecondi));
        }

        public async Task<CEsitoOperazione> Connetti()
        {
            try
            {
                // Only a connected client is refused. A null or disconnected one is replaced by a
                // new PipeClient on the local machine using the Newtonsoft JSON formatter.
                if (_client != null && _client.IsConnected) return CEsitoOperazione.CreaEsitoErrore("Client già connesso", TipoErroreEnum.ErroreBloccante);
                _client = new H.Pipes.PipeClient<CMessaggioNamedPipesBase>(_nomePipe, ".", null, new H.Formatters.NewtonsoftJsonFormatter());
                AgganciaEventiClient();

                var connectTask = _client.ConnectAsync();
                // The connection timeout is fixed at two seconds and does not depend on the
                // timeout used for messages.
                var timeoutTask = CreaTimeOutTask(2);

                // Aspetta la prima che finisce tra connessione o timeout
                var completedTask = await Task.WhenAny(connectTask, timeoutTask);

                if (completedTask != connectTask)
                {
                    //Ha vinto il timeout
                    return CEsitoOperazione.CreaEsitoErrore("Impossibile connettersi con la tray app, timeout scaduto.", TipoErroreEnum.ErroreBloccante);
                }

                // Hello is sent with the default 30-second timeout. The server's reply must carry
                // RispondeAId equal to this message's Id to be matched.
                CEsitoOperazione<CMessaggioRispostaHello> esitoInvioHello = await InviaMessaggioEAttendiRisposta<CMessaggioRispostaHello>(new CMessaggioNamedPipesBase() { Action = TipoMessaggioEnum.Hello, Dati = _id.ToString() });
                if (!esitoInvioHello.IsOk)
                {
                    return CEsitoOperazione.CreaEsitoErrore("Errore durante l'invio del messaggio di 'Hello', motivo: " + esitoInvioHello.descrizione, TipoErroreEnum.ErroreBloccante);
                }

                CMessaggioRispostaHello rispostaHello = esitoInvioHello.GetdatoAggiuntivoTipizzato();
                if (rispostaHello.Errore)
                {
                    return CEsitoOperazione.CreaEsitoErrore("Impossibile connettersi con la tray app, motivo: " + rispostaHello.MessaggioErrore, TipoErroreEnum.ErroreBloccante);
                }

                return CEsitoOperazione.CreaEsitoOK(null);
            }
            catch (Exception e)
            {
                return CEsitoOperazione<CMessaggioNamedPipesBase>.CreaEsitoErrore(string.Format("Errore imprevisto in '{0}' - '{1}'", MethodBase.GetCurrentMethod(), e), TipoErroreEnum.ErroreBloccante);
            }
            finally
            {

            }
        }

        public async Task<CEsitoOperazione> Disconnetti()
        {
            try
            {
                // A missing or already disconnected client yields a warning result rather than an
                // error.
                if (_client == null || !_client.IsConnected) return CEsitoOperazione.CreaEsitoAvviso("Client già disconnesso", TipoErroreEnum.ErroreBloccante);
                await _client.DisconnectAsync();
                // Handlers are detached only after DisconnectAsync succeeds. If it throws, they
                // stay attached.
                SganciaEventiClient();
                return CEsitoOperazione.CreaEsitoOK(null);
            }
            catch (Exception e)
            {
                return CEsitoOperazione<CMessaggioNamedPipesBase>.CreaEsitoErrore(string.Format("Errore imprevisto in '{0}' - '{1}'", MethodBase.GetCurrentMethod(), e), TipoErroreEnum.ErroreBloccante);
            }
            finally
            {

            }
        }


        #region EventiPipes
        private void _client_ExceptionOccurred(object sender, H.Pipes.Args.ExceptionEventArgs args)
        {
            Logga("Eccezione nel client: " + args.Exception.Message);
        }

        private void _client_Connected(object sender, H.Pipes.Args.ConnectionEventArgs<CMessaggioNamedPipesBase> e)
        {
            Logga("Connesso al server");
        }

        private void _client_Disconnected(object sender, H.Pipes.Args.ConnectionEventArgs<CMessaggioNamedPipesBase> e)
        {
            Logga("Disconnesso dal server");
        }

        private void _client_MessageReceived(object sender, H.Pipes.Args.ConnectionMessageEventArgs<CMessaggioNamedPipesBase> args)
        {
            // Assicurati di eseguire il codice nel SynchronizationContext corretto
            _syncContext.Post(new SendOrPostCallback(_ =>
            {
                // Codice eseguito nel contesto originale (per esempio UI thread)
                ProcessMessage(args.Message);
            }), null);
        }

        private void ProcessMessage(CMessaggioNamedPipesBase message)
        {
            Logga("Messaggio ricevuto dal server: " + message?.ToString());
            Guid idRif = message.RispondeAId;
            // TryRemove lets each pending request be completed at most once. A second reply with
            // the same RispondeAId finds no entry and is raised as an unsolicited message.
            if (dictMessaggiRichiesteInSospeso.TryRemove(idRif, out TaskCompletionSource<CMessaggioNamedPipesBase> tcs))
            {
                tcs.SetResult(message);
            }
            else
            {
                // Messages that answer no pending request, such as server-initiated notifications,
                // reach subscribers here on the captured context.
                OnRicezioneMessaggio?.Invoke(message);
            }
        }
        #endregion
    }
}
