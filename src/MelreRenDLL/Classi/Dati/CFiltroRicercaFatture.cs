using System;

namespace MelreRenDLL.Classi.Dati
{
    /// <summary>
    /// Filtro per la ricerca delle fatture archiviate (IFatturaStorage.GetFatture)
    /// </summary>
    public class CFiltroRicercaFatture
    {
        public string NumeroFattura { get; set; }
        public string CedentePrestatore { get; set; }
        public string CessionarioCommittente { get; set; }
        /// <summary>
        /// Both bounds are optional; TipoDataFiltro decides which date of the invoice they are
        /// compared against.
        /// </summary>
        public DateTime? DataDa { get; set; }
        public DateTime? DataA { get; set; }
        public string IdProfilo { get; set; }
        public string EmesseRicevute { get; set; }
        /// <summary>
        /// E = data emissione, R = data ricezione, D = data download
        /// </summary>
        public string TipoDataFiltro { get; set; }
    }
}
