using MessaggiTrayGeco;
using Newtonsoft.Json;

namespace SolteDex.Classi;

// Anagrafica del cliente della licenza: risposta di /api/dati_anagrafica.php o, da Launcher, CResGetAnaCliCaronte (stessi campi)
public class CRispostaJsonApiGetAnagraficaDaCrm : CResGetAnaCliCaronte
{
    /// <summary>
    /// The JSON key is "return", a C# keyword, so the property carries a different name and is
    /// mapped here.
    /// </summary>
    [JsonProperty(PropertyName = "return")]
    public int return_code { get; set; }

    public string contents { get; set; }

    /// <summary>
    /// Converts by serializing to JSON and deserializing into a new object. Only values whose JSON
    /// keys match this type are carried over; return_code is read only if the source writes a
    /// "return" key.
    /// </summary>
    public static CRispostaJsonApiGetAnagraficaDaCrm FromLauncher(CResGetAnaCliCaronte pAnagrafica)
    {
        return JsonConvert.DeserializeObject<CRispostaJsonApiGetAnagraficaDaCrm>(JsonConvert.SerializeObject(pAnagrafica));
    }
}
