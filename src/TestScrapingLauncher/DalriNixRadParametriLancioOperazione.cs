/*
 * Shows, inside the main form's rendering panel, a user control that asks for an operation's
 * launch parameters: a date range, a target folder, an F24 file type and a set of option
 * checkboxes. MostraForm sets the visibility and initial values from a CParametriLancio and awaits
 * ShowIntoPanelAsync. On OK it reads the controls into a CRispostaParametriLancio; on any other
 * result it returns null. OK passes through Validazione first, while Annulla completes the pending
 * result with Cancel at once.
 */
using SolteDex.Classi;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.Interfacce;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher
{
    public partial class UcParametriLancioOperazione : UcBase
    {
        #region Proprietà
        private CValidatoreControlli validatore;
        /// <summary>
        /// Set by MostraForm; Validazione reads it to decide whether an F24 file type is required,
        /// so MostraForm must run before validation.
        /// </summary>
        private OperazioniDisponibiliEnum operazione { get; set; }
        #endregion

        #region Controlli
        private System.ComponentModel.IContainer components;
        private Label lblAllaData;
        private Label lblDallaData;
        private DateTimePicker dtpDallaData;
        private DateTimePicker dtpAllaData;
        private Label label2;
        private Label lblTipoFileF24;
        private ComboBox cmbTipoFileF24;
        private TextBox txtCartella;
        private Label lblCartella;
        private CheckBox chkSoloSDISconosciuti;
        private CheckBox chkCartelleSeparate;
        private Button cmdCartella;
        private CheckBox chkAdesione;
        private Label lblSummary;
        private CheckBox chkVerificaDurc;
        private CheckBox chkSuddividiPerSDI;
        private CheckBox chkSalvaPDF;
        private Telerik.WinControls.UI.RadButton cmdAnnulla;
        private Telerik.WinControls.UI.RadButton cmdOK;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitolo;
        private CheckBox chkFattureAttive;
        private CheckBox chkConvertiP7m;
        #endregion

        #region Costruttori
        public UcParametriLancioOperazione(IFrmPrincipale pForm, OperazioniDisponibiliEnum pOperazione, Object pPadre) : base(pForm, pOperazione, pPadre)
        {
            this.Inizializzazioni();
        }
        public UcParametriLancioOperazione()
        {
            this.Inizializzazioni();
        }
        #endregion
        #region Inizializzazioni
        private void Inizializzazioni()
        {
            // Must run first, since every later step uses the controls that this call creates.
            this.InitializeComponent();

            // Marks the button as OK; the awaited result itself comes from tcsResult in the click
            // handlers.
            this.cmdOK.DialogResult = DialogResult.OK;

            cmdOK.Click += CmdOK_Click;
            cmdAnnulla.Click += CmdAnnulla_Click;

            // The default range runs from one month ago up to now; MostraForm replaces either end
            // only when CParametriLancio supplies a date.
            dtpDallaData.Value = DateTime.Now.AddMonths(-1);
            dtpAllaData.Value = DateTime.Now;
            BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;

            validatore = new CValidatoreControlli(this);

            TabOrderManager tab = new TabOrderManager(this);
            tab.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
        }
        #endregion


        /// <summary>
        /// Sets up each control from pParametriLancio, then waits until a button completes the
        /// pending result. The returned object is null on cancel. Otherwise it carries every
        /// checkbox state, hidden ones included, the dates, the folder, and an F24 type when one is
        /// recognised.
        /// </summary>
        public async Task<CRispostaParametriLancio> MostraForm(OperazioniDisponibiliEnum pOperazione,
            CParametriLancio pParametriLancio)
        {
            this.operazione = pOperazione;
            CRispostaParametriLancio risultato = new CRispostaParametriLancio();

            var (image, name) = formRef.GetIconaNomeOperazione(operazione);

            picIconaOperazione.SvgImage = image;
            lblTitoloOperazione.Text = name;

            // The F24 controls start hidden and are shown only for downloadTributiF24, with the
            // first item preselected.
            cmbTipoFileF24.Visible = false;
            lblTipoFileF24.Visible = false;

            if (operazione == OperazioniDisponibiliEnum.downloadTributiF24)
            {
                cmbTipoFileF24.Visible = true;
                lblTipoFileF24.Visible = true;

                cmbTipoFileF24.SelectedIndex = 0;
            }

            cmdCartella.Visible = pParametriLancio.pVisibilitaCartella;
            txtCartella.Visible = pParametriLancio.pVisibilitaCartella;
            lblCartella.Visible = pParametriLancio.pVisibilitaCartella;
            // When the stored folder is empty or only spaces, the user's Windows folder is used
            // instead.
            txtCartella.Text = pParametriLancio.pValoreCartella;
            if(String.IsNullOrEmpty(txtCartella.Text.Trim()))
            {
                txtCartella.Text = CUtility.GetPercorsoCartellaUtenteWindows();
            }

            chkCartelleSeparate.Visible = pParametriLancio.pVisibilitaSeparaCartelleSoggetti;
            chkCartelleSeparate.Checked = pParametriLancio.pValoreSeparaCartelleSoggetti;

            chkAdesione.Visible = pParametriLancio.pVisibilitaAdesioneAutomatica;
            chkAdesione.Checked = pParametriLancio.pValoreAdesioneAutomatica;

            chkVerificaDurc.Visible = pParametriLancio.pVisibilitaVerificaDurc;
            chkVerificaDurc.Checked = pParametriLancio.pValoreVerificaDurc;

            chkSoloSDISconosciuti.Visible = pParametriLancio.pVisibilitaEscludiSdiDalrinix;
            chkSoloSDISconosciuti.Checked = pParametriLancio.pValoreEscludiSdiDalrinix;

            chkSuddividiPerSDI.Visible = pParametriLancio.pVisibilitaSuddividiSDI;
            chkSuddividiPerSDI.Checked = pParametriLancio.pValoreSuddividiSDI;

            chkSalvaPDF.Visible = pParametriLancio.pVisibilitaSalvaPDF;
            chkSalvaPDF.Checked = pParametriLancio.pValoreSalvaPDF;

            chkConvertiP7m.Visible = pParametriLancio.pvisibilitaConvertiP7m;
            chkConvertiP7m.Checked = pParametriLancio.pValoreConvertiP7m;

            chkFattureAttive.Visible = pParametriLancio.pVisibilitaFattureEmesse;
            chkFattureAttive.Checked = pParametriLancio.pValoreFattureEmesse;

            // A null date keeps the default that Inizializzazioni set on the picker.
            SetData(pParametriLancio.pDallaData, dtpDallaData);
            SetData(pParametriLancio.pAllaData, dtpAllaData);

            if (pParametriLancio.pTipoFileF24.HasValue)
            {
                // Looks up the enum name among the combo items; with no match FindStringExact
                // returns -1, which clears the selection.
                cmbTipoFileF24.SelectedIndex = cmbTipoFileF24.FindStringExact(pParametriLancio.pTipoFileF24.ToString());
            }

            DialogResult result = await ShowIntoPanelAsync(formRef.RenderingZone);

            if (result == DialogResult.OK)
            {
                // Reads every checkbox even when hidden, so a hidden one reports the initial value
                // that MostraForm gave it.
                risultato.dallaData = dtpDallaData.Value;
                risultato.allaData = dtpAllaData.Value;
                risultato.Cartella = txtCartella.Text;
                risultato.CreaCartellaPerSoggetto = chkCartelleSeparate.Checked;
                risultato.AdesioneAutomatica = chkAdesione.Checked;
                risultato.EscludiSDIDalrinix = chkSoloSDISconosciuti.Checked;
                risultato.VerificaDurc = chkVerificaDurc.Checked;
                risultato.SuddividiPerSDI = chkSuddividiPerSDI.Checked;
                risultato.SalvaPDF = chkSalvaPDF.Checked;
                risultato.FattureEmesse = chkFattureAttive.Checked;
                risultato.Convertip7mInXml = chkConvertiP7m.Checked;

                // Compares the item text in lower case against three names; any other text, or no
                // selection, leaves tipoFileF24 unset.
                if (cmbTipoFileF24.SelectedItem != null)
                {
                    if (cmbTipoFileF24.SelectedItem.ToString().ToLower() == "versamenti")
                    {
                        risultato.tipoFileF24 = TipoFileF24Enum.versamenti;
                    }
                    else if (cmbTipoFileF24.SelectedItem.ToString().ToLower() == "compensazioni")
                    {
                        risultato.tipoFileF24 = TipoFileF24Enum.compensazioni;
                    }
                    else if (cmbTipoFileF24.SelectedItem.ToString().ToLower() == "tutti")
                    {
                        risultato.tipoFileF24 = TipoFileF24Enum.tutti;
                    }
                }
            }
            else
            {
                risultato = null;
            }

            return risultato;
        }

        #region Gestione controlli
        /// <summary>
        /// A null date leaves the picker unchanged. A date outside the picker's MinDate to MaxDate
        /// range makes the Value setter throw, and the picker falls back to the current time.
        /// </summary>
        private void SetData(DateTime? pData, DateTimePicker pControlloPicker)
        {           
            if (pData != null)
            {
                try
                {
                    pControlloPicker.Value = pData.Value;
                }
                catch (Exception)
                {
                    pControlloPicker.Value = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Every failed check adds its own error before the overall state is read. Date example:
        /// from 10:00 to 09:00 the next day is 23 hours, TimeSpan.Days truncates it to 0, and the
        /// range is rejected.
        /// </summary>
        protected override Boolean Validazione(Boolean pSpostaInMultitab = true)
        {
            validatore.Inizializza();
            validatore.ResettaStatoErrori();

            validatore.AggiungiControllo(dtpDallaData);
            validatore.AggiungiControllo(dtpAllaData);
            validatore.AggiungiControllo(cmbTipoFileF24);
            validatore.AggiungiControllo(txtCartella);

            if (dtpDallaData.Value > dtpAllaData.Value || (dtpAllaData.Value - dtpDallaData.Value).Days == 0)
            {
                validatore.SetError(dtpDallaData, "Intervallo date non valido", EsitoOperazioneEnum.Errore);
            }

            if(String.IsNullOrEmpty(txtCartella.Text.Trim()))
            {
                validatore.SetError(txtCartella, "Indicare la cartella dove scaricare i files.", EsitoOperazioneEnum.Errore);
            }

            // An empty path fails both this check and the empty-path check above, because
            // Directory.Exists returns false for an empty string.
            if(Directory.Exists(txtCartella.Text) == false)
            {
                validatore.SetError(txtCartella, "La cartella indicata non esiste.", EsitoOperazioneEnum.Errore);
            }

            // Applies only to downloadTributiF24 and rejects an item whose text is empty.
            if (operazione == OperazioniDisponibiliEnum.downloadTributiF24 && cmbTipoFileF24.SelectedItem.ToString() == "")
            {
                validatore.SetError(cmbTipoFileF24, "Selezionare il tipo file F24", EsitoOperazioneEnum.Errore);
            }

            if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
            {
                // Errors are shown anchored to the OK button.
                validatore.MostraErrori(cmdOK);
            }

            return validatore.StatoErrore == EsitoOperazioneEnum.Corretto;
        }
        #endregion

        #region Eventi azioni effettuate
        /// <summary>
        /// Completing with Cancel makes MostraForm return null.
        /// </summary>
        private void CmdAnnulla_Click(object sender, EventArgs e)
        {
            tcsResult?.SetResult(DialogResult.Cancel);
        }

        private void CmdOK_Click(object sender, EventArgs e)
        {
            // A failed validation leaves the pending result open, so the control stays shown for
            // corrections.
            if (Validazione(true) != true) return;

            tcsResult?.SetResult(DialogResult.OK);
        }   
        #endregion

        /// <summary>
        /// Opens the Telerik folder picker starting from the current path; the text changes only
        /// when the user confirms a folder.
        /// </summary>
        private void cmdCartella_Click(object sender, EventArgs e)
        {
            Telerik.WinControls.UI.RadOpenFolderDialog fbd = new Telerik.WinControls.UI.RadOpenFolderDialog();
            fbd.FileName = txtCartella.Text;
            fbd.RestoreDirectory = true;
            fbd.ShowNetworkLocations = true;

            if (fbd.ShowDialog() == DialogResult.OK)
            {
                txtCartella.Text = fbd.FileName;
            }
        }

        /// <summary>
        /// Disposes the designer components, then lets the base class finish its own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
