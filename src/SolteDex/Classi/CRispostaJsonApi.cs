/*
 * Newtonsoft targets for CRM API replies: a generic one carrying content and client credentials,
 * and a demo-registration one echoing company, contact and address details plus login.
 */
namespace SolteDex.Classi;
using Newtonsoft.Json;

public class CRispostaJsonApiCrm
{
    /// <summary>
    /// The JSON key return is a C# keyword, hence the renamed property.
    /// </summary>
    [JsonProperty(PropertyName =  "return")]
    public int return_code { get; set; }
    public string contents { get; set; }
    public string cod_cliente { get; set; }
    public string pwd { get; set; }
}

/// <summary>
/// Every field is text except return_code and demo, which deserialize as integers.
/// </summary>
public class CRispostaJsonApiInserimentoDemo
{
    [JsonProperty(PropertyName =  "return")]
    public int return_code { get; set; }
    
    public string contents { get; set; }
    
    public string ragione_sociale { get; set; }
    public string iva { get; set; }
    public string cf { get; set; }
    public string email { get; set; }
    public string pec { get; set; }
    public string sdi { get; set; }
    public string indirizzo { get; set; }
    public string civico { get; set; }
    public string cap { get; set; }
    public string comune { get; set; }
    public string provincia { get; set; }
    public string telefono { get; set; }
    public string cellulare { get; set; }
    public string data_inserimento { get; set; }
    /// <summary>
    /// Integer, so a non-numeric JSON value here makes deserialization fail.
    /// </summary>
    public int demo { get; set; }
    public string username { get; set; }
    public string pwd { get; set; }
}
