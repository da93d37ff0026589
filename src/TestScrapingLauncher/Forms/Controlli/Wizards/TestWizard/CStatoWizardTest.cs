/*
 * Shared state of the test wizard, kept by its engine; step 1 reads IndirizzoDelServer from it
 * when the page is entered.
 */
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.TestWizard
{
    public class CStatoWizardTest : CWizardState
    {
        public bool OpzioneSiNo { get; set; }

        public string PathDelFile { get; set; } = string.Empty;

        public string IndirizzoDelServer { get; set; } = string.Empty;
        public string PortaDelServer { get; set; } = string.Empty;

    }
}
