/*
 * Newtonsoft targets for a services catalogue reply: a return code and services keyed by name,
 * each with text fields and a list of variants.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SolteDex.Classi;

public class CRispostaJsonAnagraficaServizi
{
    /// <summary>
    /// Maps the JSON key Return, since return is a C# keyword.
    /// </summary>
    [JsonProperty(PropertyName =  "Return")]
    public int return_code { get; set; }
    
    /// <summary>
    /// No initializer, so this stays null when the reply omits it.
    /// </summary>
    public Dictionary<string, CServizioCrm> Servizi { get; set; }
}

public class CServizioCrm
{
    public string Nome { get; set; }

    public string Condomini { get; set;}
    
    public string Fiscali { get; set;}
    
    public string Rateo{ get; set;}
    
    public List<CServizioCrmVariante> Varianti { get; set; }
}

public class CServizioCrmVariante
{
    public string CodiceVariante { get; set; }
    public string NomeVariante { get; set; }
    /// <summary>
    /// Price and default flag stay strings, so numeric or boolean use needs parsing.
    /// </summary>
    public string Prezzo { get; set; }
    public string Default { get; set; }
}
