using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using System.Collections.Generic;

namespace TestScrapingLauncher.Classi.TracciatiFiles
{
    // OggettoRisultato dei tracciati delle anagrafiche (Danea, BrainWare, Millesimo 'Persone')
    public class CRisultatoLetturaAnagrafiche : IRisultatoLetturaFile
    {
        /// <summary>
        /// Each reader fills only the CNominativoCSV fields present in its own file.
        /// </summary>
        public List<CNominativoCSV> Nominativi { get; set; } = new List<CNominativoCSV>();
    }
}
