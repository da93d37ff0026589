using Fiscali;
using Fiscali.Anno2026.Modello770;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Legge un file telematico 770 (il tracciato della libreria Fiscali, C770_Tracciato) e ne fa un CSV:
    /// una riga per ogni rigo del quadro ST di ogni sostituto d'imposta
    /// </summary>
    public class C770Parser
    {
        private static readonly string[] INTESTAZIONI = { "CodiceFiscaleSostituto", "Denominazione", "Periodo", "CodiceTributo", "RitenuteOperate", "ImportoVersato", "Interessi", "Ravvedimento", "Note", "DataVersamento" };
        private static readonly CultureInfo _culturaIt = CultureInfo.GetCultureInfo("it-IT");

        /// <summary>
        /// Righe del CSV (intestazione esclusa), una per rigo del quadro ST
        /// </summary>
        public List<string[]> DatiCsv { get; private set; } = new List<string[]>();

        /// <summary>
        /// Replaces DatiCsv with the rows of this file only. A library error or a file of another
        /// model ends in InvalidDataException before the assignment, so the previous rows stay in
        /// place.
        /// </summary>
        public void Parse(string pPercorsoFile)
        {
            // The text is read with the encoding declared by CTracciatoADE, not the platform
            // default, so the characters match what the library parses.
            var esito = CFiscali.CreaTracciatoADE(File.ReadAllText(pPercorsoFile, CTracciatoADE.CodificaFile));
            if (esito.IsErrore)
                throw new InvalidDataException(esito.Descrizione);
            if (esito.Dato is not C770_Tracciato tracciato)
                throw new InvalidDataException("Il file non contiene un modello 770");

            // Withholdings refer to the year before AnnoFiscale: AnnoFiscale 2026 with
            // MeseRiferimento 3 gives "03/2025".
            int annoRitenute = tracciato.AnnoFiscale - 1;
            DatiCsv = tracciato.SorgenteDati.SostitutiImposta.SelectMany(s => s.RitenuteOperate.Select(st => new[]
            {
                s.CodiceFiscale, s.RagioneSociale, $"{st.MeseRiferimento:00}/{annoRitenute}", st.CodiceTributo,
                st.RitenuteOperate.ToString("0.00", _culturaIt), st.ImportoVersato.ToString("0.00", _culturaIt), st.Interessi.ToString("0.00", _culturaIt),
                st.Ravvedimento ? "SI" : "NO", st.Note,
                st.DataVersamento == DateOnly.MinValue ? "" : st.DataVersamento.ToDateTime(TimeSpan.Zero).ToString("dd/MM/yyyy", _culturaIt)
            })).ToList();
        }

        /// <summary>
        /// Il CSV (separatore ';'), vuoto se il file non ha righi del quadro ST
        /// </summary>
        public string ToCSV()
        {
            // With no ST rows even the header is left out.
            if (DatiCsv.Count == 0)
                return string.Empty;

            // The header always comes first and every cell goes through PulisciTestoPerCsv. The
            // text ends with a newline after the last row.
            return string.Join(Environment.NewLine, new[] { INTESTAZIONI }.Concat(DatiCsv)
                .Select(r => string.Join(";", r.Select(CUtilityImportazione.PulisciTestoPerCsv)))) + Environment.NewLine;
        }
    }
}
