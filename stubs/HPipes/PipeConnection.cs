// Stand-in per H.Pipes (pacchetto NuGet H.Pipes, non servito qui): una connessione su named pipe
// (System.IO.Pipes) che scambia messaggi di tipo T, ciascuno preceduto dalla sua lunghezza in 4 byte.
using System.IO.Pipes;
using H.Formatters;
using H.Pipes.Args;

namespace H.Pipes
{
    public class PipeConnection<T>
    {
        private readonly PipeStream _stream;
        private readonly IFormatter _formatter;
        private readonly SemaphoreSlim _lockScrittura = new SemaphoreSlim(1, 1);

        public string PipeName { get; }
        public bool IsConnected => _stream.IsConnected;

        public event EventHandler<ConnectionMessageEventArgs<T>> MessageReceived;
        public event EventHandler<ConnectionEventArgs<T>> Disconnected;
        public event EventHandler<ConnectionExceptionEventArgs<T>> ExceptionOccurred;

        internal PipeConnection(PipeStream pStream, string pPipeName, IFormatter pFormatter)
        {
            _stream = pStream;
            PipeName = pPipeName;
            _formatter = pFormatter;
        }

        internal void AvviaLettura()
        {
            _ = Task.Run(CicloLetturaAsync);
        }

        private async Task CicloLetturaAsync()
        {
            try
            {
                while (true)
                {
                    byte[] lunghezza = await LeggiAsync(4);
                    if (lunghezza == null) break;
                    byte[] dati = await LeggiAsync(BitConverter.ToInt32(lunghezza, 0));
                    if (dati == null) break;
                    T messaggio = _formatter.Deserialize<T>(dati);
                    MessageReceived?.Invoke(this, new ConnectionMessageEventArgs<T>(this, messaggio));
                }
            }
            catch (Exception ex)
            {
                ExceptionOccurred?.Invoke(this, new ConnectionExceptionEventArgs<T>(this, ex));
            }
            Chiudi();
            Disconnected?.Invoke(this, new ConnectionEventArgs<T>(this));
        }

        private async Task<byte[]> LeggiAsync(int pNumeroByte)
        {
            byte[] buffer = new byte[pNumeroByte];
            int letti = 0;
            while (letti < pNumeroByte)
            {
                int n = await _stream.ReadAsync(buffer, letti, pNumeroByte - letti);
                if (n == 0) return null;
                letti += n;
            }
            return buffer;
        }

        public async Task WriteAsync(T value, CancellationToken cancellationToken = default)
        {
            byte[] dati = _formatter.Serialize(value);
            byte[] pacchetto = new byte[dati.Length + 4];
            BitConverter.GetBytes(dati.Length).CopyTo(pacchetto, 0);
            dati.CopyTo(pacchetto, 4);
            await _lockScrittura.WaitAsync(cancellationToken);
            try
            {
                await _stream.WriteAsync(pacchetto, 0, pacchetto.Length, cancellationToken);
                await _stream.FlushAsync(cancellationToken);
            }
            finally
            {
                _lockScrittura.Release();
            }
        }

        internal void Chiudi()
        {
            try { _stream.Dispose(); } catch (ObjectDisposedException) { }
        }
    }
}
