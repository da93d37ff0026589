namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles
{
    /// <summary>
    /// Conto corrente del condominio da riportare nel CSV per Geco (IBAN1..5, SIA, CUC, Swift)
    /// </summary>
    public class CCoordinateBancarieCSV
    {
        /// <summary>
        /// No CAnnotationPerCsv here, so GetProprietaConTitolo yields no columns for this class.
        /// </summary>
        public string Iban { get; set; }
        public bool Predefinito { get; set; }
        public string Cuc { get; set; }
        public string Sia { get; set; }
        public string Swift { get; set; }
    }
}
