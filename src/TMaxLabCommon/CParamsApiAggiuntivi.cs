using TestScrapingLauncher.Classi;

namespace TMaxLabCommon
{
    /// <summary>
    /// Parametro di una richiesta alle API: per Type file o fileArray Value è il percorso del file da inviare
    /// </summary>
    public class CParamsApiAggiuntivi
    {
        public string Name { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Defaults to normale, so a parameter whose Type is never set goes out as a text field and
        /// is not read as a file.
        /// </summary>
        public TipoParametroEnum Type { get; set; } = TipoParametroEnum.normale;
    }
}
