namespace SolteDex.Classi
{
    // Risultati per l'impiego della funzione GetSpazioLibero

    // struttura dati per la classe
    public class CSpazioLiberoResult
    {
        // byte nelle misure di sistema
        public ulong lpSpazioTotale = 0;
        /// <summary>
        /// All three counts are raw bytes; the string properties below format them on demand.
        /// </summary>
        public ulong lpSpazioLiberoUtente = 0;
        public ulong lpSpazioLibero = 0;

        // rendering umano
        public string SpazioLiberoUtente
        {
            // Computed on each read, so the text follows later changes to the byte fields.
            get => CUtility.BytesToReadableSize(this.lpSpazioLiberoUtente);
        }

        // rendering umano
        public string SpazioLibero
        {
            get => CUtility.BytesToReadableSize(this.lpSpazioLibero);
        }

        // rendering umano
        public string SpazioTotale
        {
            get => CUtility.BytesToReadableSize(this.lpSpazioTotale);
        }

        // costruttori

        public CSpazioLiberoResult()
        { }
    }
}
