using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolteDex.Classi;

// Servizio della licenza come lo riporta il server licenze (/script/verifica_servizio.php, elemento di "servizi")
public class CDatiServizio
{
    [JsonProperty(PropertyName = "codice")]
    public string codiceServizio { get; set; } = "";

    public bool attivo { get; set; }

    [JsonProperty(PropertyName = "data_scadenza")]
    public DateTime? dataScadenza { get; set; }

    // codici fiscali / partite iva dei soggetti su cui il servizio è attivo
    public List<string> condomini { get; set; } = new();

    /// <summary>
    /// Only the date part is compared, so a service that expires today is still active. A null
    /// expiry means it never expires.
    /// </summary>
    public bool VerificaSeAttivo()
    {
        return attivo && (dataScadenza == null || dataScadenza.Value.Date >= DateTime.Today);
    }
}
