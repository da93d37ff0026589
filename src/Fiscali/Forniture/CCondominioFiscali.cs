namespace Fiscali.Forniture
{
    /// <summary>
    /// Condominio (soggetto dichiarante) presente in una fornitura telematica: i dati che il file ne riporta, vuoti quelli che non ha
    /// </summary>
    public class CCondominioFiscali
    {
        /// <summary>
        /// Every property starts as an empty string, so a field the file does not carry reads as
        /// empty rather than null.
        /// </summary>
        public string CodiceFiscale { get; set; } = string.Empty;
        public string Denominazione { get; set; } = string.Empty;
        public string CodiceFiscaleAmministratore { get; set; } = string.Empty;
        public string Indirizzo { get; set; } = string.Empty;
        public string CAP { get; set; } = string.Empty;
        public string Comune { get; set; } = string.Empty;
        public string CodiceCatastale { get; set; } = string.Empty;
        public string Provincia { get; set; } = string.Empty;
    }
}
