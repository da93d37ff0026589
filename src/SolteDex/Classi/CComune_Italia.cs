using System.Collections.Generic;

namespace SolteDex.Classi
{
    // Comune italiano dell'elenco dei comuni (CIstanzaScraping.ComuniItalia)
    public class CComune_Italia
    {
        public string codiceCatastale { get; set; } = "";
        public string nome { get; set; } = "";
        public string sigla { get; set; } = "";
        public List<string> cap { get; set; } = new List<string>();
        // testo mostrato nelle combo dei comuni (CIstanzaScraping.ComuniItaliaImpostaSelectedItem)
        public string descrizione { get { return ToString(); } }

        /// <summary>
        /// Gives "nome (sigla)", e.g. "Roma (RM)"; descrizione returns the same text.
        /// </summary>
        public override string ToString()
        {
            return $"{nome} ({sigla})";
        }
    }
}
