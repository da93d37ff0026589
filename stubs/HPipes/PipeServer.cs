// Stand-in per H.Pipes (pacchetto NuGet H.Pipes, non servito qui): il server che accetta i client su un
// named pipe di System.IO.Pipes, un'istanza del pipe per client, e ne riporta connessioni e messaggi.
using System.IO.Pipes;
using H.Formatters;
using H.Pipes.Args;

namespace H.Pipes
{
    public class PipeServer<T>
    {
        private readonly IFormatter _formatter;
        private CancellationTokenSource _cts;

        public string PipeName { get; }
        public PipeSecurity PipeSecurity { get; set; }

        public event EventHandler<ConnectionEventArgs<T>> ClientConnected;
        public event EventHandler<ConnectionEventArgs<T>> ClientDisconnected;
        public event EventHandler<ConnectionMessageEventArgs<T>> MessageReceived;
        public event EventHandler<ExceptionEventArgs> ExceptionOccurred;

        public PipeServer(string pipeName, IFormatter formatter)
        {
            PipeName = pipeName;
            _formatter = formatter;
        }

        public Task StartAsync(CancellationToken cancellationToken = default)
        {
            _cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _ = Task.Run(() => CicloAccettazioneAsync(_cts.Token));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only stops accepting new clients, and connections already open stay alive, while the
        /// H.Pipes StopAsync also closes the connected clients.
        /// </summary>
        public Task StopAsync()
        {
            _cts?.Cancel();
            return Task.CompletedTask;
        }

        private async Task CicloAccettazioneAsync(CancellationToken pToken)
        {
            while (!pToken.IsCancellationRequested)
            {
                NamedPipeServerStream stream = null;
                try
                {
                    stream = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                        PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    await stream.WaitForConnectionAsync(pToken);
                }
                catch (OperationCanceledException)
                {
                    stream?.Dispose();
                    return;
                }
                catch (Exception ex)
                {
                    stream?.Dispose();
                    ExceptionOccurred?.Invoke(this, new ExceptionEventArgs(ex));
                    await Task.Delay(100);
                    continue;
                }

                var connessione = new PipeConnection<T>(stream, PipeName, _formatter);
                connessione.MessageReceived += (s, e) => MessageReceived?.Invoke(this, e);
                connessione.Disconnected += (s, e) => ClientDisconnected?.Invoke(this, e);
                connessione.ExceptionOccurred += (s, e) => ExceptionOccurred?.Invoke(this, new ExceptionEventArgs(e.Exception));
                ClientConnected?.Invoke(this, new ConnectionEventArgs<T>(connessione));
                connessione.AvviaLettura();
            }
        }
    }
}
