/*
 * Builds and runs the test wizard. It creates an engine typed on CStatoWizardTest, registers a
 * start page, three middle pages and an end page, then starts the engine and returns its outcome.
 * Each string constant below is the key passed to the engine together with its page.
 */
using Telerik.WinControls.UI;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

using SolteDex.Classi;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.TestWizard
{

    /// <summary>
    /// Riferimento classe Contenitore Wizard
    /// </summary>
    internal class CWizardTest
    {
        public const string paginaIniziale = "PaginaIniziale";

        public const string paginaConnessioneDB = "ConnessioneDB";

        public const string paginaDestinazioneBackup = "DestinazioneBackup";

        public const string paginaEseguiBackup = "EsecuzioneBackup";

        public const string paginaFinale = "PaginaFinale";

        /// <summary>
        /// Engine of the last run; it stays null until AvviaWizard assigns it, and each call
        /// replaces it with a new one.
        /// </summary>
        public CWizardEngine<CStatoWizardTest> MotoreWizard { get; private set; }

        /// <summary>
        /// Metodo in cui inserisco tutti i passaggi
        /// </summary>
        public async Task<CEsitoOperazione> AvviaWizard(FrmIniziale pFormRef, object pDove)
        {
            // impostazione pagine del wizard
            MotoreWizard = new CWizardEngine<CStatoWizardTest>("Wizard di test", pFormRef, pDove);
            // The start page is registered through its own method, with a title and the welcome
            // text to show.
            MotoreWizard.AggiungiPaginaIniziale(new UcWizardStartPage(), paginaIniziale, "Pagina iniziale",
                "\r\n                Benvenuto,\r\n                Questo è un wizard di test.\r\n                L'ho creato soltanto per provare la funzionalità di wizard engine.\r\n\r\n                Speriamo funzioni tutto.\r\n                Fare uno wizard non banale in modo da provare tutto...mi raccomando.\r\n\r\n                Premi Avanti per continuare\r\n            ");

            MotoreWizard.AggiungiPagina(new UcWizardTestStep1(), paginaConnessioneDB, "Pagina step 1 - Specificare connessione archivio");
            // Steps 2 and 3 use the plain base page, with no fields of their own.
            MotoreWizard.AggiungiPagina(new UcWizardPageBase(), paginaDestinazioneBackup, "Pagina step 2 - Scelta della destinazione del backup");
            MotoreWizard.AggiungiPagina(new UcWizardPageBase(), paginaEseguiBackup, "Pagina step 3 - Esecuzione del backup");

            // The end page gets an empty string in its constructor, and its closing text through
            // AggiungiPaginaFinale.
            MotoreWizard.AggiungiPaginaFinale(new UcWizardEndPage(string.Empty), paginaFinale, "Pagina finale - Riepilogo",
                "\r\n                Congratulazioni!\r\n                Hai completato il wizard di test.   \r\n                Premi Fine per uscire    \r\n            ");

            // The run is started only after all pages are added, and its awaited outcome goes
            // straight back to the caller.
            return await MotoreWizard.StartAsync();

        }
    }
}
