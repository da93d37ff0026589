using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace SolteDex.Classi
{
    public static partial class CIstanzaScraping
    {
        private static List<CComune_Italia> _comuniItalia;

        // Elenco dei comuni italiani (dati ISTAT) incluso nel programma: "codice catastale;nome;sigla provincia;cap,cap,..."
        public static List<CComune_Italia> ComuniItalia
        {
            get
            {
                // Parsed on first access and then cached. There is no lock, so two threads reading
                // it for the first time together may each parse the resource.
                if (_comuniItalia == null)
                {
                    // GetManifestResourceStream returns null when no resource has this name, and
                    // the StreamReader constructor then throws.
                    using (Stream flusso = Assembly.GetExecutingAssembly().GetManifestResourceStream("comuni_italia.csv"))
                    using (StreamReader lettore = new StreamReader(flusso, Encoding.UTF8))
                    {
                        // Every non-empty line needs at least four ';' fields, otherwise indexing
                        // c[3] throws and no list is cached.
                        _comuniItalia = lettore.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(riga => riga.Split(';'))
                            .Select(c => new CComune_Italia { codiceCatastale = c[0], nome = c[1], sigla = c[2], cap = c[3].Split(',').ToList() })
                            .ToList();
                    }
                }
                return _comuniItalia;
            }
        }

        public static CMappingProvinceVsCatasto MappingProvinceVsCatasto { get; } = new CMappingProvinceVsCatasto();

        public static CComune_Italia getComuneDaCodiceCatastale(string pCodiceCatastale)
        {
            // Null counts as empty. Surrounding spaces and letter case are ignored, so " a001 "
            // matches "A001".
            string codice = (pCodiceCatastale ?? "").Trim();
            // Null when no comune has that code.
            return ComuniItalia.FirstOrDefault(c => string.Equals(c.codiceCatastale, codice, StringComparison.OrdinalIgnoreCase));
        }

        // "" se il nome non corrisponde a nessun comune
        public static string OttieniCodiceCatastaleDaNome(string pNomeComune)
        {
            return ComuniItalia.FirstOrDefault(c => CUtility.StringheUguali(c.nome, pNomeComune))?.codiceCatastale ?? "";
        }

        // Vero mentre ComuniItaliaImpostaSelectedItem mostra un comune già salvato: quella selezione non è una scelta dell'utente
        public static bool ImpostazioneComuneInCorso { get; private set; }

        // Carica i comuni nella combo (se vuota; il valore, SelectedValue, è il codice catastale) e seleziona il comune indicato (nessuno se null)
        public static void ComuniItaliaImpostaSelectedItem(ComboBox pCombo, CComune_Italia pComune)
        {
            // Set before touching the combo so that selection-change handlers fired by DataSource
            // or SelectedItem can tell this is not a user choice. The finally resets it even if
            // binding throws.
            ImpostazioneComuneInCorso = true;
            try
            {
                // The combo is bound only once and later calls only change the selection.
                // DisplayMember and ValueMember are set before DataSource so the first binding
                // uses them. ToList gives the combo its own copy of the list.
                if (pCombo.DataSource == null)
                {
                    pCombo.DisplayMember = nameof(CComune_Italia.descrizione);
                    pCombo.ValueMember = nameof(CComune_Italia.codiceCatastale);
                    pCombo.DataSource = ComuniItalia.ToList();
                }
                pCombo.SelectedItem = pComune;
            }
            finally
            {
                ImpostazioneComuneInCorso = false;
            }
        }
    }

    // Provincia da scegliere nella ricerca catastale dell'Agenzia delle Entrate per l'unità immobiliare
    public class CMappingProvinceVsCatasto
    {
        public CEsitoOperazione<string> GetProvinciaCatasto(string pTipoUnita, string pSiglaProvincia, string pCodiceCatastaleComune)
        {
            // Normalised so that " tn" and "TN" are treated the same.
            string sigla = (pSiglaProvincia ?? "").Trim().ToUpperInvariant();
            // An empty sigla is taken from the comune instead. For example, sigla "" with a known
            // code gives that comune's sigla.
            if (sigla == "") sigla = CIstanzaScraping.getComuneDaCodiceCatastale(pCodiceCatastaleComune)?.sigla ?? "";
            if (sigla == "")
                return CEsitoOperazione<string>.CreaEsitoErrore($"Provincia non indicata e comune '{pCodiceCatastaleComune}' non trovato");
            // Trento e Bolzano hanno il catasto tavolare delle province autonome, non consultabile sul sito dell'Agenzia
            if (sigla == "TN" || sigla == "BZ")
                return CEsitoOperazione<string>.CreaEsitoErrore($"Il catasto della provincia '{sigla}' ({pTipoUnita}) non è consultabile sul sito dell'Agenzia delle Entrate");
            // The OK result carries the normalised sigla.
            return CEsitoOperazione<string>.CreaEsitoOK(sigla);
        }
    }
}
