/*
 * Static helpers for import data. They write a list of objects to a separator-delimited text file
 * through reflection, copy non-blank property values between two objects, and round a list of
 * decimals so it still adds up to a set total. They also turn a catastal ownership fraction into a
 * percentage and zip a folder's files. CreateCsvFromClass passes every data cell through
 * PulisciTestoPerCsv, and EstraiPercentualeProprieta relies on IsNumeric to screen both halves of
 * the fraction. Results come back as CEsitoOperazione values, except that CreaZipDaCartella fills
 * its result and then rethrows.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.PropertyGridInternal;
using static MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CAnnotationPerCsv;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles
{
    public static class CUtilityImportazione
    {
        /// <summary>
        /// Writes one header line of the titolo values, then one line per item with each property's
        /// value read by reflection. Columns follow the order of pProperties, and null values
        /// become empty cells. The file is overwritten, not appended, and written as UTF-8.
        /// </summary>
        public static void CreateCsvFromClass<T>(List<T> data, string filePath, List<CProprietaConTitolo> pProperties, string separator = ";")
        {
            using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                // Scrivi l'intestazione
                var lHeader = string.Join(separator, pProperties.Select(p => p.titolo));

                // Header titles are written as given; only data cells go through
                // PulisciTestoPerCsv.
                writer.WriteLine(lHeader);

                // Scrivi ogni riga di dati
                foreach (var item in data)
                {
                    var lRigaTmp = pProperties.Select(p => p.property.GetValue(item)?.ToString() ?? string.Empty);
                    // Each cell loses line breaks and semicolons so one item stays on one line.
                    // Only ';' is removed, so a different separator passed in is not stripped from
                    // values.
                    lRigaTmp = lRigaTmp.Select(x => PulisciTestoPerCsv(x));

                    var line = string.Join(separator, lRigaTmp);

                    writer.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Permette di aggiornare gli attributi con stesso nome di un oggetto con quelli valorizzati di un secondo oggetto
        /// </summary>
        /// <param name="destinazione"></param>
        /// <param name="sorgente"></param>
        public static void AggiornaOggettoConReflection<T>(T destinazione, T sorgente)
        {
            // Properties are read from the runtime type of sorgente and looked up by name on the
            // runtime type of destinazione. Names missing on the destination, and read-only
            // destination properties, are skipped.
            var lAttributiSorgente = sorgente.GetType().GetProperties();

            foreach (var prop in lAttributiSorgente)
            {
                var destProp = destinazione.GetType().GetProperty(prop.Name);

                if (destProp is not null && destProp.CanWrite)
                {
                    var lValore = prop.GetValue(sorgente);
                    // Null values and values whose text is empty or whitespace are not copied, so
                    // this can fill in or overwrite fields but never clear them. Value types such
                    // as 0 or false have non-blank text and are copied.
                    if (lValore is not null && !string.IsNullOrWhiteSpace(lValore.ToString()))
                    {
                        destProp.SetValue(destinazione, lValore);
                    }
                }
            }
        }

        /// <summary>
        /// Restituisce una lista di valori, ognuno per P decimali, di una lista di valori iniziali la cui somma sarà sempre pTotaleDesiderato
        /// </summary>
        /// <param name="pListaValoriOriginali"></param>
        /// <param name="pTotaleDesiderato"></param>
        /// <param name="pNumeroDecimali">è dato da x per percentuali rappresentate come 0.mmmm dove mm sono i decimali della percentuale, mentre per importi verrà data come valore 2</param>
        /// <returns></returns>
        public static List<decimal> DistribuisciDifferenza(List<decimal> pListaValoriOriginali, decimal pTotaleDesiderato, int pNumeroDecimali)
        {
            //arrotonda automaticamente effettuando il calcolo con sensitivita massima per ottenere precisione al centesimo anche per percentuali
            var listaValoriArrotondati = pListaValoriOriginali.Select(x => Math.Round(x, pNumeroDecimali)).ToList();

            // Example with two decimals and a total of 1: the originals 0.333, 0.333 and 0.334
            // each round to 0.33. They sum to 0.99, so errore is 0.01.
            var errore = pTotaleDesiderato - listaValoriArrotondati.Sum();

            if (errore == 0) return listaValoriArrotondati;

            // One unit in the last kept decimal, signed like the error: 0.01 in the example, or
            // -0.01 if the rounded sum were too high.
            var unitaDelta = Convert.ToDecimal(Math.Pow(0.1, pNumeroDecimali)) * Math.Sign(errore);

            // Indices are ranked by residual (original minus rounded). For a positive error the
            // largest residuals come first, those rounded down most. For a negative error the
            // smallest come first, with ties going to the higher index. In the example index 2
            // (residual 0.004) leads.
            var indici = (errore < 0)
                ? pListaValoriOriginali.Zip(Enumerable.Range(0, int.MaxValue), (x, index) => new { x, index }).OrderBy(a => pListaValoriOriginali[a.index] - listaValoriArrotondati[a.index]).ThenByDescending(a => a.index).Select(a => a.index).ToList()

                : pListaValoriOriginali.Zip(Enumerable.Range(0, int.MaxValue), (x, index) => new { x, index }).OrderByDescending(a => pListaValoriOriginali[a.index] - listaValoriArrotondati[a.index]).Select(a => a.index).ToList();

            // The ranked indices are repeated end to end, and the first errore / unitaDelta of
            // them each get one step, so the ranking is cycled again when more steps than values
            // are needed. The count goes through Convert.ToInt32, which rounds. In the example one
            // step goes to index 2, giving 0.33, 0.33, 0.34.
            Enumerable.Repeat(indici, int.MaxValue).SelectMany(x => x).Take(Convert.ToInt32(errore / unitaDelta)).ToList()
                .ForEach(index =>
                {
                    listaValoriArrotondati[index] += unitaDelta;
                });

            return listaValoriArrotondati;
        }

        /// <summary>
        /// Permette di verificare se un valore è un numero --> es ( 2.1 --> true   mentre  3.1A--> false)
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNumeric(string s)
        {
            // Parsing uses the current culture's number format, so how '.' and ',' are read
            // depends on the machine's regional settings.
            return float.TryParse(s, out float _);
        }

        /// <summary>
        /// Returns an outcome and a percentage rounded to two decimals. The percentage stays 0
        /// whenever the outcome is a warning or an error.
        /// </summary>
        public static (CEsitoOperazione, decimal) EstraiPercentualeProprieta(string pStringa)
        {
            var lValueReturn = new CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            var lPercentualeReturn = decimal.Zero;

            try
            {
                // Both prefixes are removed case-sensitively. For example, "Proprieta' per 1/3"
                // becomes "1/3", which yields 33.33.
                pStringa = pStringa.Replace("Proprieta' per ", "")
                                   .Replace("Nuda proprieta' per ", "");

                var lFrazione = pStringa.Split('/');

                // Anything other than exactly two numeric parts, such as text with no '/' or
                // "1/2/3", gives a warning, not an error.
                if (lFrazione.Length == 2 && IsNumeric(lFrazione[0]) && IsNumeric(lFrazione[1]))
                {
                    var lNumeratore = Convert.ToDecimal(lFrazione[0]);
                    var ldenominatore = Convert.ToDecimal(lFrazione[1]);

                    // A zero denominator passes IsNumeric, throws here and ends in the error
                    // outcome of the catch.
                    lPercentualeReturn = (lNumeratore / ldenominatore) * 100;

                    lPercentualeReturn = Math.Round(lPercentualeReturn, 2);
                }
                else
                {
                    string lMessaggioTmp = "Non indicata percentuale proprietà nel catasto";
                    lValueReturn = new CEsitoOperazione(lMessaggioTmp, EsitoOperazioneEnum.avviso, TipoErroreEnum.nonDefinito, lMessaggioTmp);
                }
            }
            catch (Exception ex)
            {
                string lMessagErrore = "Errore imprevisto nella decodifica della percentuale proprietà " + ex.Message;
                lValueReturn = new CEsitoOperazione(lMessagErrore, EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, lMessagErrore);
            }

            return (lValueReturn, lPercentualeReturn);
        }

        /// <summary>
        /// Only files directly inside the folder are added, each under its bare file name;
        /// subfolders are not included.
        /// </summary>
        public static CEsitoOperazione CreaZipDaCartella(string pPercorsoCartella, string pPercorsoZip, bool pEliminaSeEsiste = true)
        {
            var lEsitoReturn = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");

            try
            {
                if (pEliminaSeEsiste)
                {
                    // With pEliminaSeEsiste false and an existing zip, opening in Create mode
                    // throws because it does not overwrite an existing file.
                    if (File.Exists(pPercorsoZip)) File.Delete(pPercorsoZip);
                }

                // Crea file ZIP
                var zip = ZipFile.Open(pPercorsoZip, ZipArchiveMode.Create);

                foreach (var filePath in Directory.GetFiles(pPercorsoCartella))
                {
                    zip.CreateEntryFromFile(filePath, Path.GetFileName(filePath), CompressionLevel.Optimal);
                }

                // Disposing the archive is what finishes writing the zip to disk.
                zip.Dispose();
            }
            catch (Exception ex)
            {
                // The result is filled from the exception, but the exception is then rethrown.
                // Callers therefore get the exception, and a returned value is always the ok one.
                lEsitoReturn.AssegnaEsitoDaEccezione(ex, $"Errore imprevisto in CreaZipDaCartella Percorso Cartella:{pPercorsoCartella} Percorso file zip:{pPercorsoZip} Dettaglio errore:{ex}");
                throw;
            }

            return lEsitoReturn;
        }

        public static string PulisciTestoPerCsv(string pTesto)
        {
            // Line feeds, carriage returns and semicolons each become a space, then the ends are
            // trimmed. For example, "a;b\n" becomes "a b". Inner runs of spaces are not collapsed.
            var lTestoPulito = pTesto.Replace("\n", " ").Replace("\r", " ").Replace(";", " ").Trim();

            return lTestoPulito;
        }
    }
}
