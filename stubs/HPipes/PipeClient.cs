// Stand-in per H.Pipes (pacchetto NuGet H.Pipes, non servito qui): il client che si collega a un named pipe
// di System.IO.Pipes, invia messaggi di tipo T e riporta quelli che riceve.
using System.IO.Pipes;
using H.Formatters;
using H.Pipes.Args;

namespace H.Pipes
{
    public class PipeClient<T>
    {
        private readonly IFormatter _formatter;
        private PipeConnection<T> _connessione;

        public string PipeName { get; }
        public string ServerName { get; }
        public bool IsConnected => _connessione != null && _connessione.IsConnected;

        public event EventHandler<ConnectionMessageEventArgs<T>> MessageReceived;
        public event EventHandler<ConnectionEventArgs<T>> Connected;
        public event EventHandler<ConnectionEventArgs<T>> Disconnected;
        public event EventHandler<ExceptionEventArgs> ExceptionOccurred;

        /// <summary>
        /// reconnectionInterval is ignored and a dropped connection is never reopened, whereas the
        /// H.Pipes PipeClient reconnects automatically by default.
        /// </summary>
        public PipeClient(string pipeName, string serverName = ".", TimeSpan? reconnectionInterval = null, IFormatter formatter = null)
        {
            PipeName = pipeName;
            ServerName = serverName;
            _formatter = formatter ?? new NewtonsoftJsonFormatter();
        }

        /// <summary>Attende che il server esista e vi si collega.</summary>
        public async Task ConnectAsync(CancellationToken cancellationToken = default)
        {
            var stream = new NamedPipeClientStream(ServerName, PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    await Task.Run(() => stream.Connect(500), cancellationToken);
                    break;
                }
                catch (TimeoutException)
                {
                }
                catch (IOException)
                {
                    await Task.Delay(200, cancellationToken);
                }
            }
            _connessione = new PipeConnection<T>(stream, PipeName, _formatter);
            _connessione.MessageReceived += (s, e) => MessageReceived?.Invoke(this, e);
            _connessione.Disconnected += (s, e) => Disconnected?.Invoke(this, e);
            _connessione.ExceptionOccurred += (s, e) => ExceptionOccurred?.Invoke(this, new ExceptionEventArgs(e.Exception));
            _connessione.AvviaLettura();
            Connected?.Invoke(this, new ConnectionEventArgs<T>(_connessione));
        }

        public Task DisconnectAsync(CancellationToken cancellationToken = default)
        {
            _connessione?.Chiudi();
            return Task.CompletedTask;
        }

        public Task WriteAsync(T value, CancellationToken cancellationToken = default)
        {
            if (_connessione == null)
                throw new InvalidOperationException("Il client non è connesso al server.");
            return _connessione.WriteAsync(value, cancellationToken);
        }
    }
}
