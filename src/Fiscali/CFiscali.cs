using Common.GestioneErrori;
using Common.Validatori;
using Fiscali.Anno2026.Modello770;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fiscali
{
    /// <summary>
    /// Tipi di fornitura telematica verso l'Agenzia delle Entrate
    /// </summary>
    public enum TipoFornituraADE
    {
        ModelloSTLP,
        ComunicazioneDatiFatture730,
        ComunicazioneDatiFattureUnico,
        ComunicazioneLiquidazioniIVA
    }

    /// <summary>
    /// Punto di accesso alla libreria Fiscali: i tracciati gestiti, per tipo di fornitura e anno
    /// </summary>
    public static class CFiscali
    {
        /// <summary>
        /// Factories, not instances: every lookup builds a new tracciato, so callers never share
        /// one. A new model needs only one more entry here, since ModelliGestiti and both
        /// CreaTracciatoADE overloads read this list.
        /// </summary>
        private static readonly List<Func<CTracciatoADE>> _tracciati = new List<Func<CTracciatoADE>>
        {
            () => new C770_Tracciato()
        };

        /// <summary>
        /// Anni gestiti per ogni tipo di fornitura
        /// </summary>
        public static Dictionary<TipoFornituraADE, List<int>> ModelliGestiti { get; } = _tracciati.Select(t => t())
            .GroupBy(t => t.TipoFornitura)
            .ToDictionary(g => g.Key, g => g.Select(t => t.AnnoFiscale).ToList());

        /// <summary>
        /// Tracciato vuoto del tipo di fornitura e dell'anno indicati, da riempire con Importa
        /// </summary>
        public static CEsitoBase<CTracciatoADE> CreaTracciatoADE(int pAnno, TipoFornituraADE pTipoFornitura)
        {
            var esito = new CEsitoBase<CTracciatoADE> { Titolo = "Creazione tracciato ADE", Risultato = EsitoOperazione.eseguitoOK };
            // The first entry with matching type and year wins. Dato stays null when there is
            // none.
            esito.Dato = _tracciati.Select(t => t()).FirstOrDefault(t => t.TipoFornitura == pTipoFornitura && t.AnnoFiscale == pAnno);
            if (esito.Dato == null)
            {
                esito.Risultato = EsitoOperazione.erroreGestito;
                esito.Descrizione = $"Tracciato {pTipoFornitura} non gestito per l'anno {pAnno}";
            }
            return esito;
        }

        /// <summary>
        /// Tracciato letto dal contenuto di un file telematico: il codice fornitura del record A dice quale
        /// </summary>
        public static CEsitoBase<CTracciatoADE> CreaTracciatoADE(string pDatiFile)
        {
            // Starts as erroreGestito so every early return reports a handled error without
            // setting it again.
            var esito = new CEsitoBase<CTracciatoADE> { Titolo = "Lettura file telematico", Risultato = EsitoOperazione.erroreGestito };
            try
            {
                // Empty lines are dropped, so trailing blank lines do not fail the checks below.
                var record = (pDatiFile ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                // Needs at least records A and Z. Every line must be exactly 1898 characters
                // ending in 'A' (CR LF is already removed by the split), the first must start with
                // 'A' and the last with 'Z'.
                if (record.Count < 2 || record.Any(r => r.Length != CTracciatoADE.LUNGHEZZA_RECORD || r[r.Length - 1] != 'A')
                    || record[0][0] != 'A' || record[record.Count - 1][0] != 'Z')
                {
                    esito.Descrizione = "Il file non è una fornitura telematica: servono record di 1900 caratteri, dal record A al record Z";
                    return esito;
                }

                // Positions 16-20 of record A, at zero-based offset 15. The length check above
                // keeps this in range.
                string codiceFornitura = record[0].Substring(15, 5);
                var tracciato = _tracciati.Select(t => t()).FirstOrDefault(t => t.CodiceFornitura == codiceFornitura);
                if (tracciato == null)
                {
                    esito.Descrizione = $"Codice fornitura '{codiceFornitura}' non gestito";
                    return esito;
                }

                var lettura = tracciato.Leggi(record);
                esito.Risultato = lettura.Risultato;
                esito.Descrizione = lettura.Descrizione;
                // Dato is set only on success, so a partly read tracciato is never returned.
                if (lettura.IsOK)
                    esito.Dato = tracciato;
            }
            catch (Exception ex)
            {
                esito.Risultato = EsitoOperazione.erroreImprevisto;
                esito.Descrizione = $"File telematico non leggibile: {ex.Message}";
            }
            return esito;
        }
    }
}
