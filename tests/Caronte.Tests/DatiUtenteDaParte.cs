using SolteDex.Classi;
using TestScrapingLauncher.Classi;

namespace Caronte.Tests
{
    // Per i test che usano la cartella dati dell'utente: caronte.db e configurazione.json già presenti sono messi da parte
    // e rimessi al loro posto alla fine.
    public class DatiUtenteDaParte : IDisposable
    {
        /// <summary>
        /// The database connection string is used here as the path of caronte.db.
        /// </summary>
        private readonly string[] _fileDati = { CLiteDB.GetConnectionString(), AppSettings<CConfigurazione>.PercorsoFileConfigurazione };

        public DatiUtenteDaParte()
        {
            // Only files that already exist are set aside.
            foreach (string file in _fileDati.Where(File.Exists))
            {
                File.Move(file, file + ".test");
            }
        }

        public void Dispose()
        {
            foreach (string file in _fileDati)
            {
                // The file left by the test goes first, then the copy set aside is moved back.
                // File.Delete does nothing when the file is missing.
                File.Delete(file);
                if (File.Exists(file + ".test")) File.Move(file + ".test", file);
            }
        }
    }
}
