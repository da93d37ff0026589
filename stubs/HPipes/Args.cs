// Stand-in per H.Pipes (pacchetto NuGet H.Pipes, non servito qui): gli argomenti degli eventi di connessione.
namespace H.Pipes.Args
{
    public class ConnectionEventArgs<T> : EventArgs
    {
        public PipeConnection<T> Connection { get; }
        public ConnectionEventArgs(PipeConnection<T> connection) { Connection = connection; }
    }

    public class ConnectionMessageEventArgs<T> : ConnectionEventArgs<T>
    {
        public T Message { get; }
        public ConnectionMessageEventArgs(PipeConnection<T> connection, T message) : base(connection) { Message = message; }
    }

    public class ConnectionExceptionEventArgs<T> : ConnectionEventArgs<T>
    {
        public Exception Exception { get; }
        public ConnectionExceptionEventArgs(PipeConnection<T> connection, Exception exception) : base(connection) { Exception = exception; }
    }

    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; }
        public ExceptionEventArgs(Exception exception) { Exception = exception; }
    }
}
