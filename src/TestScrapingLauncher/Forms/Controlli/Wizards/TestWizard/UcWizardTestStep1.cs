/*
 * First step of the test wizard, asking for a server address and port. Validazione marks empty
 * fields as blocking errors. PossoAndareAvanti calls it and then uses the port to try the engine's
 * outcomes: 1234 returns an error, 666 jumps to the key "Fine", and any other value goes to the
 * next page. On entry, the address field is filled from the shared wizard state.
 */
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using SolteDex.Classi;


namespace TestScrapingLauncher.Forms.Controlli.Wizards.TestWizard
{
    public partial class UcWizardTestStep1 : UcWizardPageBase
    {
        public UcWizardTestStep1()
        {
            InitializeComponent();



        }

        #region Eventi della pagina 

        /// <summary>
        /// The validator's control list and error state are rebuilt on each call, so errors from an
        /// earlier attempt do not carry over. The base checks run only when no blocking error is
        /// found.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            validatore.Inizializza();

            validatore.AggiungiControllo(txtIndirizzoServer);
            validatore.AggiungiControllo(txtPortaServer);

            validatore.ResettaStatoErrori();

            // Trim makes a value made only of spaces count as empty.
            if (String.IsNullOrEmpty(txtIndirizzoServer.Text.Trim()))
            {
                validatore.SetError(txtIndirizzoServer, $"Inserire l'indirizzo del server.", EsitoOperazioneEnum.ERROREBLOCCANTE);
            }

            if (String.IsNullOrEmpty(txtPortaServer.Text.Trim()))
            {
                validatore.SetError(txtPortaServer, $"Inserire la porta del server.", EsitoOperazioneEnum.ERROREBLOCCANTE);
            }

            // Errors are shown anchored to the Avanti button, and the base validation is skipped.
            if (validatore.StatoErrore == EsitoOperazioneEnum.ERROREBLOCCANTE)
            {
                validatore.MostraErrori_New(cmdAvanti);
                return false;
            }

            return base.Validazione(pSpostaInMultitab);
        }


        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            // temporizzazione per fargli vedere il cerchietto di attesa
            await Task.Delay(500);

            // validazione dati
            if (!Validazione())
            {
                // The 500 ms delay above runs before this check, so the wait indicator shows even
                // when validation fails.
                return WizardEngine.ErroreProcedi(CWizardEngine<CStatoWizardTest>.cTestoErroreValidazioneDefault);
            }

            // simulazione di errore ai fini di test.
            if (txtPortaServer.Text == "1234")
            {
                // The match is exact: " 1234" passes Validazione because it is not empty after
                // Trim, and it also does not equal "1234".
                return WizardEngine.ErroreProcedi($"La porta 1234 non va bene, scegline un'altra");
            }

            // simulazione di saltare pagina
            if (txtPortaServer.Text == "666")
            {
                // The jump is by key, and "Fine" is none of the page constants declared in
                // CWizardTest.
                return WizardEngine.OkProcediVersoPagina("Fine");
            }


            return WizardEngine.OkProcediProssimaPagina();
        }


        public override async Task OnEnterPageAsync()
        {

            // The cast gives null under an engine of another state type; in that case the address
            // text is left unchanged.
            CStatoWizardTest? lStatoWizardTest = (WizardEngine as CWizardEngine<CStatoWizardTest>)?.Stato;
            if (lStatoWizardTest != null)
            {
                this.txtIndirizzoServer.Text = lStatoWizardTest.IndirizzoDelServer;
            }

            // The message box appears on every entry, before the base entry logic runs.
            CUtility.CaronteMessageBox("Sei entrato nello step 1 dello wizard di test", "Info");

            await base.OnEnterPageAsync();
        }

        #endregion

  
    }
}
