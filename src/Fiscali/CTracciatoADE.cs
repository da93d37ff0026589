using Common.Entità;
using Common.GestioneErrori;
using Common.Validatori;
using Fiscali.Forniture;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Fiscali
{
    /// <summary>
    /// Tracciato di una fornitura telematica per l'Agenzia delle Entrate: record a lunghezza fissa di 1900 caratteri
    /// (1897 di dati, 'A' di controllo in posizione 1898, CR LF). Ogni modello gestito ne deriva (es. Anno2026.Modello770.C770_Tracciato)
    /// </summary>
    public abstract class CTracciatoADE
    {
        /// <summary>
        /// 1897 data characters plus the control 'A'. CR LF is not counted, which makes each record
        /// 1900 bytes on disk.
        /// </summary>
        internal const int LUNGHEZZA_RECORD = 1898;
        /// <summary>Codifica del file telematico: un byte per carattere, così ogni record resta di 1900 byte</summary>
        public static readonly Encoding CodificaFile = Encoding.GetEncoding("ISO-8859-1");
        private const int INIZIO_CAMPI_NON_POSIZIONALI = 90;
        /// <summary>
        /// 75 slots of 24 characters (8 code + 16 value) fill positions 90-1889. Positions
        /// 1890-1897 stay blank before the 'A'.
        /// </summary>
        private const int CAMPI_NON_POSIZIONALI_PER_RECORD = 75;

        public abstract int AnnoFiscale { get; }
        public abstract TipoFornituraADE TipoFornitura { get; }
        public abstract string EstensioneFile { get; }

        /// <summary>
        /// Codice fornitura del record A (posizioni 16-20), che riconosce il modello alla lettura del file
        /// </summary>
        internal abstract string CodiceFornitura { get; }

        /// <summary>
        /// Importa nel tracciato i dati di un modello (la sorgente dati dell'anno)
        /// </summary>
        public abstract CEsitoBase Importa(CBase pDati);

        /// <summary>
        /// Condomini (soggetti dichiaranti) presenti nel tracciato
        /// </summary>
        public abstract CEsitoBase<List<CCondominioFiscali>> GetCondomini();

        /// <summary>
        /// Record del file, dal record A al record Z, senza CR LF
        /// </summary>
        protected abstract List<string> GeneraRecord();

        /// <summary>
        /// Legge nel tracciato i record di un file (già verificati in lunghezza, dal record A al record Z)
        /// </summary>
        internal abstract CEsitoBase Leggi(List<string> pRecord);

        public CEsitoBase SalvaFile(string pPercorsoFile)
        {
            try
            {
                // Every record, the last one included, ends with CR LF.
                File.WriteAllText(pPercorsoFile, string.Concat(GeneraRecord().Select(r => r + "\r\n")), CodificaFile);
                return Esito(EsitoOperazione.eseguitoOK, $"Salvato il file telematico {pPercorsoFile}");
            }
            catch (Exception ex)
            {
                return Esito(EsitoOperazione.erroreImprevisto, $"Errore nel salvataggio del file telematico {pPercorsoFile}: {ex.Message}");
            }
        }

        protected static CEsitoBase Esito(EsitoOperazione pRisultato, string pDescrizione)
        {
            return new CEsitoBase { Titolo = "Tracciato ADE", Risultato = pRisultato, Descrizione = pDescrizione };
        }

        /// <summary>
        /// Campo alfanumerico: allineato a sinistra, completato con spazi, troncato alla lunghezza
        /// </summary>
        protected static string Alfa(string pValore, int pLunghezza)
        {
            // CR and LF become spaces so a value cannot break a record across lines. Truncation
            // keeps the width fixed: Alfa("ABCDE", 3) gives "ABC".
            return (pValore ?? string.Empty).Replace('\r', ' ').Replace('\n', ' ').PadRight(pLunghezza).Substring(0, pLunghezza);
        }

        /// <summary>
        /// Campo numerico: allineato a destra, completato con zeri
        /// </summary>
        protected static string Numerico(long pValore, int pLunghezza)
        {
            // Numerico(42, 5) gives "00042". A value with more digits than pLunghezza is not cut
            // and comes out longer.
            return pValore.ToString().PadLeft(pLunghezza, '0');
        }

        protected static string Flag(bool pValore)
        {
            return pValore ? "1" : "0";
        }

        /// <summary>
        /// Data GGMMAAAA, spazi se non c'è
        /// </summary>
        protected static string Data(DateOnly pData)
        {
            // DateOnly.MinValue means no date and is written as 8 spaces. 5 March 2026 gives
            // "05032026".
            return pData == DateOnly.MinValue ? Alfa("", 8) : $"{pData.Day:00}{pData.Month:00}{pData.Year:0000}";
        }

        protected static DateOnly LeggiData(string pValore)
        {
            // Inverse of Data: blank gives MinValue. Otherwise day is at 0-1, month at 2-3, year
            // at 4-7. Non-numeric text throws.
            return string.IsNullOrWhiteSpace(pValore) ? DateOnly.MinValue
                : new DateOnly(int.Parse(pValore.Substring(4, 4)), int.Parse(pValore.Substring(2, 2)), int.Parse(pValore.Substring(0, 2)));
        }

        /// <summary>
        /// Importo in centesimi di euro, allineato a destra, per i campi non posizionali
        /// </summary>
        protected static string Importo(decimal pValore)
        {
            // Math.Round on decimal rounds half to even: 1.005 gives 100.5 cents, then 100. 12.34
            // gives "1234" padded with spaces to 16.
            return ((long)Math.Round(pValore * 100)).ToString().PadLeft(16);
        }

        protected static decimal LeggiImporto(string pValore)
        {
            // "1234" gives 12.34. A blank value throws.
            return long.Parse(pValore) / 100m;
        }

        /// <summary>
        /// Completa il record con spazi fino alla posizione 1897 e il carattere di controllo 'A'
        /// </summary>
        protected static string ChiudiRecord(string pDati)
        {
            // Data is padded or cut to 1897, so the result is always LUNGHEZZA_RECORD long.
            return Alfa(pDati, LUNGHEZZA_RECORD - 1) + "A";
        }

        /// <summary>
        /// Valore del campo posizionale (posizione da 1 come nelle specifiche), senza spazi ai lati
        /// </summary>
        protected static string Campo(string pRecord, int pPosizione, int pLunghezza)
        {
            // Positions count from 1: Campo(r, 16, 5) reads offset 15.
            return pRecord.Substring(pPosizione - 1, pLunghezza).Trim();
        }

        /// <summary>
        /// Record con campi non posizionali (codice di 8 caratteri e valore di 16, 75 per record dalla posizione 90) dopo la parte fissa;
        /// i campi vuoti non si scrivono, quelli che non stanno in un record continuano nel successivo con la stessa parte fissa
        /// </summary>
        protected static List<string> RecordNonPosizionali(string pParteFissa, List<(string Codice, string Valore)> pCampi)
        {
            // Blank values are dropped before paging, so they take no slot.
            var campi = pCampi.Where(c => !string.IsNullOrWhiteSpace(c.Valore)).ToList();
            var record = new List<string>();
            // 160 fields give 3 records with 75, 75 and 10 fields. No fields give no record at
            // all.
            for (int i = 0; i < campi.Count; i += CAMPI_NON_POSIZIONALI_PER_RECORD)
                record.Add(ChiudiRecord(Alfa(pParteFissa, INIZIO_CAMPI_NON_POSIZIONALI - 1)
                    + string.Concat(campi.Skip(i).Take(CAMPI_NON_POSIZIONALI_PER_RECORD).Select(c => Alfa(c.Codice, 8) + Alfa(c.Valore, 16)))));
            return record;
        }

        protected static IEnumerable<(string Codice, string Valore)> CampiNonPosizionali(string pRecord)
        {
            for (int i = 0; i < CAMPI_NON_POSIZIONALI_PER_RECORD; i++)
            {
                // Slot i starts at 90 + 24·i: i=0 at 90, i=74 at 1866, whose value ends at 1889.
                int posizione = INIZIO_CAMPI_NON_POSIZIONALI + i * 24;
                string codice = Campo(pRecord, posizione, 8);
                // A blank code marks an empty slot. It is skipped, not treated as the end, so all
                // 75 slots are read.
                if (codice.Length > 0)
                    yield return (codice, Campo(pRecord, posizione + 8, 16));
            }
        }
    }
}
