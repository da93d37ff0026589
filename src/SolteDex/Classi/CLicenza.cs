
/*
 * Shapes for XML serialization of a license activation request: license code, password and
 * business name, plus a list of fiscal subjects.
 */
namespace SolteDex.Classi;
using System.Collections.Generic;
using System.Xml.Serialization;

public class LicenzaXML
{
    public string codice { get; set; }
    public string password { get; set; }
    public string ragionesociale { get; set; }
}

[XmlType(TypeName = "root")]
public class AttivazioneLicenzeXML
{
	public LicenzaXML licenza { get; set; }
    /// <summary>
    /// Written as a wrapper element holding one item per subject, and starts empty rather than
    /// null.
    /// </summary>
    [XmlArray]
    [XmlArrayItem(typeof(CSoggettoFiscale))]
    public List<CSoggettoFiscale> condomini { get; set; } = new();
}
