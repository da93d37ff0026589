using System.Collections.Generic;

namespace SolteDex.Classi
{
    // Modello di codice javascript con segnaposto <<NOME>>, valorizzati prima dell'esecuzione nel browser
    public static class JSHelper
    {
        /// <summary>
        /// Shared across the whole process: SetTemplate replaces the template for every later
        /// caller.
        /// </summary>
        private static string _template = "";

        public static void SetTemplate(string pTemplate)
        {
            _template = pTemplate ?? "";
        }

        // <<DEBUGGER>> ferma il debugger del browser solo in modalità debug
        public static string ApplyReplacements(Dictionary<string, string> pValori = null)
        {
            string codice = _template.Replace("<<DEBUGGER>>", CIstanzaScraping.modalitaDebug ? "debugger;" : "");
            if (pValori != null)
            {
                // Keys are given without the angle brackets. Replacements run in dictionary order,
                // so a value that contains another placeholder can be replaced again by a later
                // key.
                foreach (KeyValuePair<string, string> valore in pValori) codice = codice.Replace($"<<{valore.Key}>>", valore.Value);
            }
            return codice;
        }
    }
}
