// Stand-in per H.Pipes.AccessControl (pacchetto NuGet, non servito qui): imposta la sicurezza del pipe.
// Sotto mono i named pipe sono socket Unix e non hanno ACL di Windows: la sicurezza è solo conservata.
using System.IO.Pipes;

namespace H.Pipes.AccessControl
{
    public static class PipeServerExtensions
    {
        public static void SetPipeSecurity<T>(this PipeServer<T> server, PipeSecurity pipeSecurity)
        {
            // This stub only stores the security. H.Pipes.AccessControl instead applies it when
            // the pipe is created.
            server.PipeSecurity = pipeSecurity;
        }
    }
}
