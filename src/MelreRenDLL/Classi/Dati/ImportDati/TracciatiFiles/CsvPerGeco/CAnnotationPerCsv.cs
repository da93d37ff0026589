using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco
{
    /// <summary>
    /// Indica che la proprietà è una colonna del file CSV per Geco: Ordine ne dà la posizione, Titolo l'intestazione
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CAnnotationPerCsv : Attribute
    {
        public int Ordine { get; set; }
        public string Titolo { get; set; }

        public class CProprietaConTitolo
        {
            public PropertyInfo property { get; set; }
            public string titolo { get; set; }
        }

        /// <summary>
        /// Restituisce le proprietà annotate del tipo, nell'ordine delle colonne del CSV
        /// </summary>
        public static List<CProprietaConTitolo> GetProprietaConTitolo(Type pTipo)
        {
            // OrderBy is stable, so properties with the same Ordine keep the order GetProperties
            // returns them in. Properties without the attribute are left out.
            return pTipo.GetProperties()
                .Select(p => new { p, a = p.GetCustomAttribute<CAnnotationPerCsv>() })
                .Where(x => x.a != null)
                .OrderBy(x => x.a.Ordine)
                .Select(x => new CProprietaConTitolo() { property = x.p, titolo = x.a.Titolo })
                .ToList();
        }
    }
}
