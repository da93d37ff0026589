// Backport delle API di .NET Core che net48 non ha e che il codice chiama:
// Enumerable.DistinctBy (.NET 6), Process.WaitForExitAsync (.NET 5), ZipFile.ExtractToDirectory con sovrascrittura (.NET Core 2.0).
using System.Diagnostics;
using System.IO.Compression;

namespace System.Linq
{
    public static class EnumerableBackport
    {
        /// <summary>
        /// Being an iterator, a null source or selector throws only when enumeration starts, while
        /// .NET's DistinctBy throws ArgumentNullException at the call.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var chiaviViste = new HashSet<TKey>();
            foreach (TSource elemento in source)
                if (chiaviViste.Add(keySelector(elemento)))
                    yield return elemento;
        }
    }
}

namespace System.Diagnostics
{
    public static class ProcessBackport
    {
        /// <summary>
        /// Completes on the Exited event alone, while .NET's WaitForExitAsync also waits until
        /// redirected output and error streams have been read to the end.
        /// </summary>
        public static Task WaitForExitAsync(this Process process, CancellationToken cancellationToken = default)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) => tcs.TrySetResult(true);
            if (process.HasExited)
                tcs.TrySetResult(true);
            cancellationToken.Register(() => tcs.TrySetCanceled());
            return tcs.Task;
        }
    }
}

namespace System.IO.Compression
{
    public static class ZipFileBackport
    {
        extension(ZipFile)
        {
            public static void ExtractToDirectory(string sourceArchiveFileName, string destinationDirectoryName, bool overwriteFiles)
            {
                using (ZipArchive archivio = ZipFile.OpenRead(sourceArchiveFileName))
                {
                    string radice = Path.GetFullPath(destinationDirectoryName);
                    foreach (ZipArchiveEntry voce in archivio.Entries)
                    {
                        string destinazione = Path.GetFullPath(Path.Combine(radice, voce.FullName));
                        if (voce.Name.Length == 0)
                        {
                            Directory.CreateDirectory(destinazione);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(destinazione));
                        voce.ExtractToFile(destinazione, overwriteFiles);
                    }
                }
            }
        }
    }
}
