namespace SolteDex.Classi;

// Codici dei servizi Agenzia Entrate per le aziende (CU Aziende), come li riporta il server licenze
public static class GestoreServiziAzienda
{
    /// <summary>
    /// The exact service codes as text; the two differ only by the trailing F.
    /// </summary>
    public static class CodiciServizi
    {
        public const string ADECUAZ = "ADECUAZ";
        public const string ADECUAZF = "ADECUAZF";
    }
}
