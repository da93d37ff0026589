/*
 * Data classes for the Certificazioni Uniche read from the tax drawer, and for exporting their
 * AU-section values. An export row first collects the boxes read from the site in valoriDaSito.
 * valorizzaCaselleDaValoriSito must then run to fill the caselle map. GeneraFileCsv spreads that
 * map into one column per box across all rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolteDex.Classi
{
    // Riga dell'elenco delle CU del cassetto fiscale
    public class CCertificazioneAU_RigaElenco
    {
        public string numero_protocollo { get; set; } = "";
        public string data { get; set; } = "";
        public string link_cu { get; set; } = "";
        public string sostituto_imposta { get; set; } = "";
        public string link_sostituto_imposta { get; set; } = "";
    }

    // Casella del quadro AU letta dal sito: riga (es. AU001), colonna, descrizione e valore
    public class CCertificazioneAU_Valori
    {
        public string riga { get; set; } = "";
        public string colonna { get; set; } = "";
        public string descrizione { get; set; } = "";
        public string valore { get; set; } = "";
    }

    // Riga del file delle certificazioni AU: dati della CU e valore di ogni casella del quadro AU
    public class CCertificazioneAU_RigaExcel
    {
        public string numero_protocollo { get; set; } = "";
        public string data { get; set; } = "";
        public string codice_fiscale_soggetto { get; set; } = "";
        public string nome_soggetto { get; set; } = "";
        /// <summary>
        /// Raw values read from the site; caselle is derived from them and stays empty until
        /// valorizzaCaselleDaValoriSito runs.
        /// </summary>
        public List<CCertificazioneAU_Valori> valoriDaSito { get; set; } = new List<CCertificazioneAU_Valori>();

        // casella ("AU001" + colonna) -> valore
        public SortedDictionary<string, string> caselle { get; set; } = new SortedDictionary<string, string>();

        /// <summary>
        /// Rebuilds caselle from scratch, with key = riga + colonna; for example riga "AU001" and
        /// colonna "1" give "AU0011". A repeated key keeps the last value read.
        /// </summary>
        public CEsitoOperazione valorizzaCaselleDaValoriSito()
        {
            caselle.Clear();
            // A null list counts as empty, so the result is ok and caselle stays empty.
            foreach (CCertificazioneAU_Valori valore in valoriDaSito ?? new List<CCertificazioneAU_Valori>())
            {
                string casella = valore.riga + valore.colonna;
                // Null or empty riga and colonna both concatenate to "", and that stops the loop
                // with an error. Boxes added before that point stay in caselle.
                if (string.IsNullOrEmpty(casella))
                    return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Casella senza riga e colonna nella CU {numero_protocollo}");
                caselle[casella] = valore.valore;
            }
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
        }

        // CSV separato da ';' con una colonna per ogni casella presente in almeno una riga
        public static string GeneraFileCsv(List<CCertificazioneAU_RigaExcel> pRighe, bool pConIntestazione)
        {
            // Columns are the union of box keys over all rows, without duplicates, sorted by the
            // default string order. Example: if row A has AU0011 and row B has AU0021, both rows
            // get both columns.
            List<string> colonneCaselle = pRighe.SelectMany(r => r.caselle.Keys).Distinct().OrderBy(c => c).ToList();
            StringBuilder csv = new StringBuilder();
            // The header titles are only quoted, not sanitized.
            if (pConIntestazione)
            {
                csv.AppendLine(string.Join(";", new[] { "numero_protocollo", "data", "codice_fiscale_soggetto", "nome_soggetto" }
                                                   .Concat(colonneCaselle).Select(CUtility.AddDoubleQuotes)));
            }
            foreach (CCertificazioneAU_RigaExcel riga in pRighe)
            {
                // A box missing from a row becomes an empty field, so every line has as many
                // fields as the header.
                IEnumerable<string> valori = new[] { riga.numero_protocollo, riga.data, riga.codice_fiscale_soggetto, riga.nome_soggetto }
                                                 .Concat(colonneCaselle.Select(c => riga.caselle.TryGetValue(c, out string v) ? v : ""));
                // Each data value is sanitized and then quoted, before joining with ';'.
                csv.AppendLine(string.Join(";", valori.Select(v => CUtility.AddDoubleQuotes(CUtility.SanitizeString(v)))));
            }
            return csv.ToString();
        }
    }
}
