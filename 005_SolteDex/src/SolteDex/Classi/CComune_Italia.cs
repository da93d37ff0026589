using System.Collections.Generic;

namespace SolteDex.Classi
{
    /// <summary>
    /// Comune italiano delle liste di scelta (CIstanzaScraping.getComuneDaCodiceCatastale): nome, sigla della provincia,
    /// codice catastale e i suoi CAP (il primo è quello proposto di default)
    /// </summary>
    public class CComune_Italia
    {
        public string nome { get; set; } = "";
        public string sigla { get; set; } = "";
        public string codiceCatastale { get; set; } = "";
        public List<string> cap { get; set; } = new List<string>();

        public override string ToString()
        {
            return nome;
        }
    }
}
