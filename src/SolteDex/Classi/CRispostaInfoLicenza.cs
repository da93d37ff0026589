/*
 * Result of a license-info lookup: outcome flags, verification result, business name, accounting
 * status and a list of services.
 */
using System.Collections.Generic;

namespace SolteDex.Classi;

public class CRispostaInfoLicenza
{
    public bool esito { get; set; }
    public CEsitoVerificaLicenzaEnum esitoVerificaLicenza { get; set; }
    public string ragioneSociale { get; set; }
    public string situazioneContabile { get; set; }
    public bool datiLicenzaCaricati { get; set; }

    /// <summary>
    /// Starts empty, so callers can add or iterate without a null check.
    /// </summary>
    public List<CDatiServizio> lstServizi { get; set; } = new();
}
