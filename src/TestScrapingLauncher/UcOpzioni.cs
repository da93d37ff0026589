/*
 * Builds an options panel that loads scraping, browser, web-service and DURC settings into
 * controls, shows itself inside the host form, and on confirmation writes the edited values back
 * into the shared session settings. The constructors wire the controls and seed the DURC presets.
 * MostraForm then fills the controls, loads both URL combos and awaits the panel's dialog result,
 * which the OK and Cancel handlers settle. Picking a DURC URL refills the PEC address and subject
 * from the matching preset. Two buttons act at once, outside that flow: one clears the embedded
 * browser's cache and one runs an update check.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using TestScrapingLauncher;

namespace TestScrapingLauncher 
{
    /// <summary>
    /// One DURC preset: the API URL that identifies it, plus the PEC address and request subject
    /// that go with that URL.
    /// </summary>
    public class CConfigDurc
    {
        public string url_api_durc { get; set; }
        public string pec_richieste_durc { get; set; }
        public string subject_richieste_durc { get; set; }
    }

    public partial class UcOpzioni: Controlli.UcBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private RadButton cmdOK;
        private RadButton cmdAnnulla;
        private RadPanel radPanel1;
        private RadPanel radPanel2;
        private RadPictureBox picIconaOperazione;
        private RadLabel lblTitoloOperazione;
        private RadLabel lblTitolo;
        private RadCheckBox chkSvuotaCache;
        private RadCheckBox chkAttendiDOM;
        private RadSpinEditor nudTimeout;
        private RadLabel radLabel1;
        private RadPanel pnlDebug;
        private System.Windows.Forms.CheckBox chkDemo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbWebService;
        private System.Windows.Forms.CheckBox chkMostraBrowser;
        private System.Windows.Forms.CheckBox chkDebugConsole;
        private System.Windows.Forms.CheckBox chkLogDettagliato;
        private RadLabel radLabel2;
        private RadPanel radPanel3;
        private System.Windows.Forms.Label label1;
        private RadButton cmdSvuotaCacheOra;
        private System.Windows.Forms.ComboBox cmbDurcApiUrl;
        private RadTextBox txtPecRichiestaDurc;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private RadTextBox txtSubjectRichiestaDurc;
        private RadButton cmdCheckUpdates;
        private RadCheckBox chkAttivaArchiviazioneFatture;
        private RadCheckBox chkNonRicevereSoggettiCrm;

        SolteDex.Classi.OperazioniDisponibiliEnum operazione { get; set; }
        Forms.Controlli.CValidatoreControlli validatore;
        /// <summary>
        /// Presets filled once in Inizializzazioni; the URL combo lists their URLs, and the change
        /// handler looks them up by URL.
        /// </summary>
        List<CConfigDurc> _durcConfigs = new List<CConfigDurc>();
        /// <summary>
        /// Shared by both constructors, so each way of building the panel gets the same event
        /// wiring, tab order, validator and presets.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();

            // The OK button carries DialogResult.OK, and its Click handler also validates before
            // closing; Cancel has only its handler.
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Click += CmdOK_Click;
            this.cmdAnnulla.Click += CmdAnnulla_Click;
            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
            validatore = new Forms.Controlli.CValidatoreControlli(this);
            // Orders tab stops across each row before moving down, covering the controls created
            // by InitializeComponent just above.
            Classi.TabOrderManager t = new Classi.TabOrderManager(this);
            t.SetTabOrder(Classi.TabOrderManager.TabScheme.AcrossFirst);

            _durcConfigs.Add(new CConfigDurc { url_api_durc = "https://durc.provider-it.example/v1", pec_richieste_durc = "durc@pec.provider-it.example", subject_richieste_durc = "Richiesta aggiornamento DURC" } );
            _durcConfigs.Add(new CConfigDurc { url_api_durc = "https://durc.provider-com.example/v1", pec_richieste_durc = "durc@pec.provider-com.example", subject_richieste_durc = "Richiesta aggiornamento DURC" });

            cmbDurcApiUrl.Enabled = true;
            cmbDurcApiUrl.SelectedValueChanged += CmbDurcApiUrl_SelectedValueChanged;

            this.chkNonRicevereSoggettiCrm.ButtonElement.ToolTipText = "Mettendo la spunta a questa opzione sarà disabilitata la ricezione dei dati\ndei soggetti fiscali (condomini, aziende) dal crm";
            this.chkAttivaArchiviazioneFatture.ButtonElement.ToolTipText = "Mettendo la spunta a questa opzione sarà abilitata memorizzazione di tutte le fatture\nricevute in un archivio locale per poterle consultare in qualsiasi momento.";
        }

        /// <summary>
        /// Matches the combo text against the preset URLs exactly and case-sensitively. If nothing
        /// matches, as with a URL typed by hand, the PEC and subject boxes keep their current
        /// contents.
        /// </summary>
        private void CmbDurcApiUrl_SelectedValueChanged(object sender, EventArgs e)
        {
            string url = cmbDurcApiUrl.Text;
            CConfigDurc find = _durcConfigs.Find(x => x.url_api_durc == url);
            if(find != null)
            {
                txtPecRichiestaDurc.Text = find.pec_richieste_durc;
                txtSubjectRichiestaDurc.Text = find.subject_richieste_durc;
            }
        }

        public UcOpzioni(Forms.FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre) 
        {
            Inizializzazioni();
        }

        public UcOpzioni()
        {
            Inizializzazioni();
        }

        /// <summary>
        /// Lists three fixed service URLs and then shows the URL currently in use. If that URL
        /// matches a list entry ignoring case, the entry is selected. Otherwise the combo keeps the
        /// value as free text and no item is selected.
        /// </summary>
        private void CaricaComboWebService()
        {
            cmbWebService.Items.Clear();
            cmbWebService.Items.Add("http://www.sviluppo.example/servizi");
            cmbWebService.Items.Add("https://servizi.provider-it.example");
            cmbWebService.Items.Add("https://00000000-0000-0000-0000-000000000000.mock.pstmn.io");
            var r = new Classi.API.CRichiestaWebService("");
            cmbWebService.Text = r.urlBase;
            int ind = 0;
            foreach (var item in cmbWebService.Items)
            {
                // Example: if the URL in use equals the second entry apart from letter case, ind
                // is 1 at the match, SelectedIndex becomes 1 and the loop returns.
                if(item.ToString().ToLower() == r.urlBase.ToLower())
                {
                    cmbWebService.SelectedIndex = ind;
                    return;
                }
                ind++;
            }
        }

        /// <summary>
        /// Fills the DURC combo from the presets and selects the entry equal, ignoring case, to the
        /// saved session URL. Selecting an entry can raise the change handler, which overwrites the
        /// PEC and subject boxes with the preset values.
        /// </summary>
        private void CaricaComboUrlDurc()
        {
            cmbDurcApiUrl.Items.Clear();
            foreach (var item in _durcConfigs)
            {
                cmbDurcApiUrl.Items.Add(item.url_api_durc);
            }
            var r = new Classi.API.CRichiestaWebService("");
            cmbDurcApiUrl.Text = Classi.AppCaronte.Session.settings.url_api_durc;
            int ind = 0;
            foreach (var item in cmbDurcApiUrl.Items)
            {
                if (item.ToString().ToLower() == Classi.AppCaronte.Session.settings.url_api_durc.ToLower())
                {
                    cmbDurcApiUrl.SelectedIndex = ind;
                    return;
                }
                ind++;
            }
        }

        /// <summary>
        /// Returns true only when the panel closes with OK. The values are read from pConfig but
        /// written back to the session settings, and on cancel nothing is written.
        /// </summary>
        public async Task<bool> MostraForm(CConfigurazione pConfig, bool pAttivaGestioneLicenze)
        {
            chkMostraBrowser.Checked = pConfig.mostra_browser;
            chkDebugConsole.Checked = pConfig.debug_console;
            chkSvuotaCache.Checked = pConfig.svuota_cache;
            chkLogDettagliato.Checked = pConfig.log_dettagliato;
            chkAttendiDOM.Checked = pConfig.usaAttesaDOMInveceDiCompleted;
            chkAttivaArchiviazioneFatture.Checked = pConfig.AttivaArchiviazioneFatture;
            chkNonRicevereSoggettiCrm.Checked = pConfig.DisabilitaRicezioneSoggettiDaCrm;
            // The maximum is raised before Value is assigned, so a stored timeout up to 9999 falls
            // inside the editor's range.
            nudTimeout.Maximum = 9999;
            nudTimeout.Value = pConfig.timeout;
            // The demo box is the inverse of license management: checked means licensing is off,
            // and the save step inverts it again.
            chkDemo.Checked = !pAttivaGestioneLicenze;

            if (CIstanzaScraping.modalitaDebug)
            {
                chkDebugConsole.Enabled = true;
                pnlDebug.Visible = true;
                chkMostraBrowser.Visible = true;
            }
            else
            {
                chkDebugConsole.Enabled = false;
                pnlDebug.Visible = false;
                chkMostraBrowser.Visible = false;
                // In normal mode the hidden debug panel's height is taken off the control, so no
                // empty band is left where it was.
                this.Height -= pnlDebug.Height;
            }

            CaricaComboWebService();
            CaricaComboUrlDurc();
            // These run after the combos are loaded on purpose: selecting the saved DURC URL may
            // fill the boxes from its preset, and these lines put the stored PEC and subject back
            // on top.
            txtPecRichiestaDurc.Text = pConfig.pec_richieste_durc;
            txtSubjectRichiestaDurc.Text = pConfig.subject_richieste_durc;

            // Awaits until a close call sets the dialog result, either from the OK or Cancel
            // handler or from another close.
            bool confermato = await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK;
            if (confermato)
            {
                Classi.AppCaronte.Session.settings.mostra_browser = chkMostraBrowser.Checked;
                Classi.AppCaronte.Session.settings.debug_console = chkDebugConsole.Checked;
                Classi.AppCaronte.Session.settings.svuota_cache = chkSvuotaCache.Checked;
                Classi.AppCaronte.Session.settings.log_dettagliato = chkLogDettagliato.Checked;
                // Converts the spin editor's decimal to int by dropping any fractional part.
                Classi.AppCaronte.Session.settings.timeout = Decimal.ToInt32(nudTimeout.Value);
                Classi.AppCaronte.Session.settings.usaAttesaDOMInveceDiCompleted = chkAttendiDOM.Checked;
                Classi.AppCaronte.Session.attivaGestioneLicenze = !chkDemo.Checked;
                // The service URL goes to the communications manager, not to the settings object
                // that holds the other options.
                Classi.AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex = cmbWebService.Text;
                Classi.AppCaronte.Session.settings.AttivaArchiviazioneFatture = chkAttivaArchiviazioneFatture.Checked;
                Classi.AppCaronte.Session.settings.DisabilitaRicezioneSoggettiDaCrm = chkNonRicevereSoggettiCrm.Checked;
                // The DURC values are taken from the control text, so a URL or address typed by
                // hand is saved even if it matches no preset.
                Classi.AppCaronte.Session.settings.url_api_durc = cmbDurcApiUrl.Text;
                Classi.AppCaronte.Session.settings.pec_richieste_durc = txtPecRichiestaDurc.Text;
                Classi.AppCaronte.Session.settings.subject_richieste_durc = txtSubjectRichiestaDurc.Text;
                // Refreshes the host form's title after the settings change.
                Classi.CComuniStatiche.AggiornaTitoloVersioneCaronte(formRef.getForm());
            }
            return confermato;
        }

        /// <summary>
        /// Resets the validator on this control and passes only when its state is OK; the parameter
        /// has no effect here.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            validatore.Inizializza();
            return validatore.StatoErrore == SolteDex.Classi.EsitoOperazioneEnum.OK;
        }


        private async void CmdAnnulla_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();
        }

        /// <summary>
        /// If validation fails the panel stays open and the awaited result in MostraForm stays
        /// pending.
        /// </summary>
        private async void CmdOK_Click(object sender, EventArgs e)
        {
            if (Validazione())
                await ChiudiOK();
        }

        /// <summary>
        /// Clears the embedded browser's network cache through the DevTools protocol, then the
        /// profile's browsing data, and only after both awaits shows the confirmation.
        /// </summary>
        private async void cmdSvuotaCacheOra_Click(object sender, EventArgs e)
        {
            var browser = this.formRef.FinestraBrowser.GestoreBrowser.getBrowser();
            await browser.CoreWebView2.CallDevToolsProtocolMethodAsync("Network.clearBrowserCache", "{}");
            await browser.CoreWebView2.Profile.ClearBrowsingDataAsync();

            CUtility.CaronteMessageBox("Cache svuotata", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Information, -1);
        }

        /// <summary>
        /// The completion message appears whatever the update check finds, once the check call
        /// returns.
        /// </summary>
        private void cmdCheckUpdates_Click(object sender, EventArgs e)
        {
            Classi.CComuniStatiche.ControllaNuovaVersioneDisponibile();
            CUtility.CaronteMessageBox("Controllo aggiornamenti completato", "Verifica aggiornamenti", MessageBoxButtons.OK, MessageBoxIcon.Information, -1);
        }

        #region " Dispose "

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
