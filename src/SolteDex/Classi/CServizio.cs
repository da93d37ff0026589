using System.Collections.Generic;

namespace SolteDex.Classi;

// Servizio del catalogo del produttore (AppCaronte.Session.AnagraficaServizi, da CComunicazioni.GetAnagraficaServizi)
public class CServizio
{
    public string codice { get; set; }
    public string nome { get; set; }
    public string descr { get; set; }
    public bool ha_gestione_condomini { get; set; }
    public bool ha_gestione_fiscali { get; set; }
    public bool ha_gestione_ratei { get; set; }
    /// <summary>
    /// Starts as an empty list, so a fresh instance can be iterated without a null check.
    /// </summary>
    public List<CServizioCrmVariante> varianti { get; set; } = new();

    // scelto per l'ordine (UcOrdinaServizio)
    public bool abilitato { get; set; }
}
