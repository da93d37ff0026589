namespace SolteDex.Classi;

// Esito dell'ultima richiesta al server licenze (CGestoreLicenze.infoLicenza)
public enum CEsitoVerificaLicenzaEnum
{
    /// <summary>
    /// Stays nonVerificata until a request to the license server has produced a result.
    /// </summary>
    nonVerificata = 0,
    licenzaValida,
    licenzaNonValida,
    erroreComunicazione
}
