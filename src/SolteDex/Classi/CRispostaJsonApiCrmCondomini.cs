/*
 * Newtonsoft target for a CRM reply listing condominiums.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolteDex.Classi;

public class CRispostaJsonApiCrmCondomini
{
    [JsonProperty(PropertyName =  "return")]
    public int return_code { get; set; }
    
    public string contents { get; set; }
    /// <summary>
    /// Null when the JSON omits condomini, since no default is set.
    /// </summary>
    public List<CCondominiDaCrm> condomini { get; set;}
}
