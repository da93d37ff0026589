/*
 * Lists the software choices for importing a registry file. CreaTipiFileImport builds a fixed
 * two-entry list, NonDefinito first and then Danea. Each entry pairs an enum key with a code and
 * descriptions. A combo box binds to the list, shows descrizioneCompleta and returns chiaveSegreta
 * as its value.
 */
using System.Collections.Generic;

namespace TestScrapingLauncher
{
    public class CSwImportAnagrafiche
    {
        public SoftwareImportAnagraficheEnum chiaveSegreta { get; set; }
        public string descrizioneSegreta { get; set; }
        public string codice { get; set; }
        public string descrizione { get; set; }

        /// <summary>
        /// Joins code and description with a dash, so the Danea entry reads "0380 - Tracciato a 25
        /// colonne".
        /// </summary>
        public string descrizioneCompleta { get { return codice + " - " + descrizione; } }

        public static List<CSwImportAnagrafiche> CreaTipiFileImport()
        {
            return new List<CSwImportAnagrafiche>()
            {
                new CSwImportAnagrafiche(){chiaveSegreta = SoftwareImportAnagraficheEnum.NonDefinito, codice = "0000", descrizione="Nessuno", descrizioneSegreta="Nessuno"},
                new CSwImportAnagrafiche(){chiaveSegreta = SoftwareImportAnagraficheEnum.Danea, codice = "0380", descrizione="Tracciato a 25 colonne", descrizioneSegreta="Tracciato Danea"}
            };
        }
    }
}
