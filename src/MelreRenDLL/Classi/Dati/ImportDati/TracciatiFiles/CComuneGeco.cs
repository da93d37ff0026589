/*
 * Looks up comuni by catastal code in a list read from a semicolon-separated file and kept in a
 * static cache shared by all callers. The list is loaded on the first lookup. Assigning
 * PercorsoFileComuni clears the cache, so the next lookup rereads the new file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles
{
    /// <summary>
    /// Comune letto dal file dei codici comuni (PercorsoFileComuni): una riga per comune,
    /// "codice catastale;descrizione;sigla provincia"
    /// </summary>
    public class CComuneGeco
    {
        public string CodiceCatastale { get; set; }
        public string Descrizione { get; set; }
        public string CodiceProvincia { get; set; }

        private static string _percorsoFileComuni = "";
        private static List<CComuneGeco> _listaComuni;

        public static string PercorsoFileComuni
        {
            get { return _percorsoFileComuni; }
            set { _percorsoFileComuni = value; _listaComuni = null; }
        }

        public static CComuneGeco? GetComuneDaCatastale(string pCodiceCatastale)
        {
            if (string.IsNullOrWhiteSpace(pCodiceCatastale)) return null;
            if (_listaComuni == null)
            {
                // A missing or unset file returns null without caching anything, so a later call
                // retries the load.
                if (string.IsNullOrEmpty(_percorsoFileComuni) || !File.Exists(_percorsoFileComuni)) return null;
                // Lines with fewer than three fields are skipped, and any extra fields are
                // ignored.
                _listaComuni = File.ReadAllLines(_percorsoFileComuni)
                    .Select(r => r.Split(';'))
                    .Where(c => c.Length >= 3)
                    .Select(c => new CComuneGeco() { CodiceCatastale = c[0].Trim(), Descrizione = c[1].Trim(), CodiceProvincia = c[2].Trim() })
                    .ToList();
            }
            // Matching trims the argument and ignores case. When codes are duplicated, the first
            // line in the file wins.
            return _listaComuni.FirstOrDefault(x => string.Equals(x.CodiceCatastale, pCodiceCatastale.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
