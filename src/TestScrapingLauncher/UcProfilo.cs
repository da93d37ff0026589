/*
 * Edits the list of user profiles held in the session settings. A grid selects a
 * CConfigurazioneProfiloCaronte, and a multi-tab panel shows its credentials, licence, billing and
 * administrator data, subjects, mail and service logins. CaricaDatiProfilo copies the profile into
 * the controls with change events muted, and SalvataggioProfilo copies the controls back, persists
 * the configuration and rebinds the grid. An edit sets the profile's modificato flag, which drives
 * the button states and the save prompts on row change, tab change and closing. Each validation
 * routine reinitialises one shared validator, so they must run one after another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelreRenDLL.Classi.Dati;
using MelreRenDLL.Classi.Dati.ImportDati;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using static TestScrapingLauncher.Classi.AppCaronte;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher
{
    public partial class UcProfilo : UcBase
    {
        /// <summary>
        /// Backing field for StatoForm. It is read by CambioStatoForm, SalvataggioProfilo and
        /// TxtCodiceFiscaleFatturazione_Leave to tell insert mode from normal editing.
        /// </summary>
        private StatoFormEnum _statoForm;
        private CConfigurazioneProfiloCaronte _profiloUtenteCorrente;
        /// <summary>
        /// Toggled by cmdShowCodiceSegreto_Click. True shows the secret code as plain text; false
        /// masks it with '*'.
        /// </summary>
        private bool MostraCodiceSegreto { get; set; }
        /// <summary>
        /// Same toggle pattern as MostraCodiceSegreto, for the SMTP password box, flipped by
        /// cmdShowPasswordSmtp_Click.
        /// </summary>
        private bool MostraPassworSmtp { get; set; }

        #region flag bottoni mostra password
        /// <summary>
        /// Each of these eight flags belongs to one show/hide button in the service tabs. The
        /// button flips the flag and sets the PasswordChar of its text box to '\0' (plain text)
        /// when the flag is true and to '*' when it is false.
        /// </summary>
        private bool MostraLoginVmeet { get; set; }
        private bool MostraPasswordVmeet { get; set; }
        private bool MostraLoginTPhone { get; set; }
        private bool MostraPasswordTPhone { get; set; }
        private bool MostraLoginMrDoc { get; set; }
        private bool MostraPasswordMrDoc { get; set; }
        private bool MostraLoginQrTime { get; set; }
        private bool MostraPasswordQrTime { get; set; }
        #endregion
        /// <summary>
        /// Setting this runs CambioStatoForm even when the value does not change. Assigning Neutro
        /// after a save or cancel therefore also refreshes the enabled state of the four profile
        /// buttons.
        /// </summary>
        public StatoFormEnum StatoForm
        {
            get => _statoForm; set
            {
                _statoForm = value;
                CambioStatoForm();
            }
        }
        /// <summary>
        /// Created with short delays in Inizializzazioni, then given longer delays and the field
        /// texts in FrmProfilo_Load once the control is loaded.
        /// </summary>
        private ToolTip toolTip;
        private ErrorProvider errorProvider;
        /// <summary>
        /// The single validator shared by every validation method here. Each method calls
        /// Inizializza and registers its own controls, so the error state left by one run is
        /// replaced by the next.
        /// </summary>
        private CValidatoreControlli validatore;
        /// <summary>
        /// True only while CaricaDatiProfilo fills the controls. TextChanged_Controlli checks it,
        /// so loading a profile does not mark that profile as modified.
        /// </summary>
        private bool disabilitaEventiChange = false;
        /// <summary>
        /// True while AggiornaBindingElencoProfili rebinds the grid. Both row-change handlers
        /// return at once while it is set, so rebinding and the programmatic reselection neither
        /// prompt for saving nor reload the profile twice.
        /// </summary>
        private bool dataBindingProfiliInCorso = false;

        /// <summary>
        /// Replaced with a new BindingList over the session profile list each time the grid is
        /// rebound.
        /// </summary>
        private BindingList<CConfigurazioneProfiloCaronte> _bindingListProfili = new BindingList<CConfigurazioneProfiloCaronte>();

        // Stato originale dei campi dell'amministratore (caricati al cambio profilo)
        private Dictionary<string, string> _originalAmministratoreFields = new Dictionary<string, string>();

        /// <summary>
        /// Maps a user-type code to its label. The combo shows the entries in the order they are
        /// added in Inizializzazioni: index 0 AMM, 1 CAF and 2 AZDEL. CaricaDatiProfilo and
        /// SalvataggioProfilo translate the profile's enum to and from these indexes.
        /// </summary>
        private Dictionary<string, string> tipologieUtenza = new Dictionary<string, string>();

        #region "controlli"
        private IContainer components;
        private RadButton cmdNuovoProfilo;
        private RadButton cmdEliminaProfilo;
        private RadButton cmdAnnulla;
        private RadButton cmdSalvaProfilo;
        private RadGridView grdProfili;
        private RadLabel lblElencoProfili;
        private RadPageView multiTab;
        private RadPageViewPage tabUtente;
        private RadPageViewPage tabAutenticazione;
        private RadPageViewPage tabSoggettiFiscali;
        private RadPageViewPage tabLicenza;
        private RadPageViewPage tabEmailSettings;
        private CheckBox chkUtenteRegistrato;
        private CheckBox chkPrivacy;
        private ComboBox cmbTipoUtente;
        private Button cmdRicaricaDatiLicenze;
        private TextBox txtNomeProfilo;
        private RichTextBox txtInformativaPrivacy;
        private Label label33;
        private TextBox txtEmailUtente;
        private Label label31;
        private Label label32;
        private Label label10;
        private Label label17;
        private TextBox txtCodiceSegreto;
        private CheckBox chkAccediTramiteCAF;
        private Label label7;
        private Label label5;
        private Label label6;
        private TextBox txtLogin;
        private TextBox txtPassword;
        private TextBox txtCodiceFiscale;
        private TextBox txtPin;
        private Label label22;
        private CheckBox chkUsaSPID;
        private Panel panel1;
        private ComboBox cmbComunePerFatturazione;
        private TextBox txtSdiFatturazione;
        private TextBox txtProvinciaFatturazione;
        private Label label30;
        private Label label29;
        private Label label28;
        private TextBox txtLocalitaFatturazione;
        private TextBox txtCapFatturazione;
        private Label label27;
        private TextBox txtCivicoFatturazione;
        private Label label18;
        private TextBox txtPecFatturazione;
        private Label label24;
        private TextBox txtTelefonoFatturazione;
        private Label label20;
        private TextBox txtIndirizzoFatturazione;
        private TextBox txtCF_Piva_Fatturazione;
        private Label label19;
        private Label label8;
        private TextBox txtRagioneSociale;
        private Label label26;
        private Label label23;
        private Label label3;
        private Label label4;
        private TextBox txtCodiceLicenza;
        private Label label1;
        private TextBox txtPasswordLicenza;
        private Label label2;
        private TextBox txtDescrizioneLicenza;
        private GroupBox groupBox2;
        private Label label37;
        private Label label35;
        private TextBox txtIndirizzoRispostaPec;
        private Label label34;
        private TextBox txtEmailMittentePec;
        private Label label21;
        private TextBox txtNomeMittentePec;
        private Label label25;
        private TextBox txtDescrizioneAccountPec;
        private GroupBox groupBox1;
        private CheckBox chkUsaSSL;
        private Label label16;
        private TextBox txtSmtpPort;
        private Label label15;
        private TextBox txtSmtpServer;
        private Label label13;
        private Button cmdShowPasswordSmtp;
        private Label label14;
        private TextBox txtPasswordSmtp;
        private TextBox txtUserSmtp;
        private RadButton cmdRegistrazione;
        private RadButton cmdVerificaCredenziali;
        private RadButton cmdAttivaLicenza;
        private RadButton cmdRichiediLicenza;
        private RadButton cmdInviaMessaggioProva;
        private RadButton cmdEstraiCondomini;
        private RadButton cmdInviaCrm;
        private RadButton cmdModelloImportCSV;
        private RadButton cmdImportCsv;
        private RadButton cmdImportaDaCRM;
        private UcGridSoggettiFiscali ucGridSoggettiFiscali;
        private RadPageViewPage tabVMEET;
        private RadButton cmdVerificaAccountVMEET;
        private RadButton cmdVerificaCredenzialiTPhone;
        private Label label9;
        private Label label38;
        private Label label39;
        private TextBox txtLoginVmeet;
        private Button cmdShowLoginVmeet;
        private TextBox txtPasswordVMeet;
        private Button cmdShowPasswordVMEET;
        private RadPageViewPage tabTPHONE;
        private Label label40;
        private Label label41;
        private Label label42;
        private TextBox txtLoginTPhone;
        private Button cmdShowLoginTPhone;
        private TextBox txtPasswordTPhone;
        private Button cmdPasswordTPhone;
        private RadPageViewPage tabMRDOC;
        private RadButton cmdVerificaCredenzialiMrDoc;
        private Label label43;
        private Label label44;
        private Label label45;
        private TextBox txtLoginMrDoc;
        private Button cmdShowLoginMrDoc;
        private TextBox txtPasswordMrDoc;
        private Button cmdShowPasswordMrDoc;
        private RadPageViewPage tabQRTime;
        private RadButton cmdVerificaCredenzialiQrTime;
        private Label label46;
        private Label label47;
        private Label label48;
        private TextBox txtLoginQrTime;
        private Button cmdShowLoginQrTime;
        private TextBox txtPasswordQrTime;
        private Button cmdShowPasswordQrTime;
        private CheckBox chkDemo;
        private Label label49;
        private RadDateTimePicker txtDataInserimento;
        private Panel panel2;
        private ComboBox cmbComuneAmm;
        private TextBox txtProvinciaAmm;
        private Label label50;
        private Label label51;
        private Label label52;
        private TextBox txtLocalitaAmm;
        private TextBox txtCapAmm;
        private Label label53;
        private TextBox txtCivicoAmm;
        private Label label54;
        private TextBox txtPecAmm;
        private Label label55;
        private TextBox txtTelefonoAmm;
        private Label label56;
        private TextBox txtIndirizzoAmm;
        private TextBox txtCF_PivaAmm;
        private Label label57;
        private Label label58;
        private TextBox txtRagioneSocialeAmm;
        private Label label59;
        private Label label60;
        private TextBox txtEmailAmm;
        private Label label61;
        private TextBox txtEmailFatturazione;
        private Label label62;
        private Label label63;
        private RadDateTimePicker txtDataScadenzaPassword;
        private RadButton cmdCambioPassword;
        private RadPageViewPage tabPostalizzazione;
        private Label label11;
        private Label label12;
        private Label label36;
        private TextBox txtLoginPostalizzazione;
        private TextBox txtPasswordPostalizzazione;
        private Label label64;
        private RadDropDownList cmbPostalizzatore;
        private RadButton cmdCambiaNomeProfilo;
        private RadButton cmdCopiaDaDatiLicenza;
        private RadButton cmdExportPerGeco;
        private Telerik.WinControls.RootRadElement object_d251dd16_e00a_4149_b07e_29eae6f4e4c8;
        private RadButton cmdImportExcel;
        private RadButton cmdRiportaSuPrivacy;
        private TableLayoutPanel tableLayoutPanel1;
        #endregion

        #region "proprietà"
        /// <summary>
        /// Both the getter and the setter set multiTab.Visible from whether a profile is present.
        /// Merely reading this property with no profile loaded therefore hides the tabs, and
        /// assigning a profile shows them again.
        /// </summary>
        private CConfigurazioneProfiloCaronte profiloUtenteCorrente
        {
            get
            {
                multiTab.Visible = _profiloUtenteCorrente != null;
                return _profiloUtenteCorrente;
            }
            set
            {
                _profiloUtenteCorrente = value;
                multiTab.Visible = _profiloUtenteCorrente != null;
            }
        }
        #endregion
        #region "costruttori"
        /// <summary>
        /// Both constructors go through Inizializzazioni. This one also passes the host form,
        /// operation and parent to the base class, which supply formRef for the calls made later.
        /// </summary>
        public UcProfilo(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            Inizializzazioni();
        }
        public UcProfilo()
        {
            Inizializzazioni();
        }
        #endregion

        /// <summary>
        /// Builds the designer controls, then wires handlers, binds the two combos and styles the
        /// tab strip. The change-tracking handlers on every input are added later in OnAfterShown,
        /// and the grid row handlers are added there too, so nothing here can mark a profile as
        /// modified.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();
            DoubleBuffered = true;
            errorProvider = new ErrorProvider();
            this.Load += FrmProfilo_Load;
            chkUsaSPID.CheckedChanged += ChkUsaSPID_CheckedChanged;
            txtLogin.Leave += txtLogin_Leave;
            // The login password, PIN and secret code boxes share one key handler, which only acts
            // in debug mode.
            txtPassword.KeyDown += TxtPassword_KeyDown;
            txtPin.KeyDown += TxtPassword_KeyDown;
            txtCodiceSegreto.KeyDown += TxtPassword_KeyDown;
            Resize += UcProfilo_Resize;

            tipologieUtenza.Add("AMM", "Amministratore di Condominio");
            tipologieUtenza.Add("CAF", "Caf / Commercialista");
            tipologieUtenza.Add("AZDEL", "Amministratore delegato e libero professionista / fornitore");
            // Binding through a BindingSource makes each item a KeyValuePair<string,string>. The
            // label is displayed and the code is the value, and
            // AbilitaDisabilitaInBaseAProfiloUtenza casts SelectedItem back to that pair.
            cmbTipoUtente.DataSource = new BindingSource(tipologieUtenza, null);
            cmbTipoUtente.DisplayMember = "Value";
            cmbTipoUtente.ValueMember = "Key";
            cmbTipoUtente.SelectedIndexChanged += CmbTipoUtente_SelectedIndexChanged;
            // The combo items come from the session's postal-service list. SelectedValue is the
            // Url, which CaricaDatiProfilo matches against the profile and SalvataggioProfilo
            // stores.
            cmbPostalizzatore.DataSource = new BindingSource(AppCaronte.Session.ListaUrlPostalizzazione, null);
            cmbPostalizzatore.DisplayMember = "Descrizione";
            cmbPostalizzatore.ValueMember = "Url";
            // When a municipality is chosen, the callback fills province and postal code. The code
            // argument is not used here; on save, the municipality itself is read from the combo's
            // SelectedItem.
            ConfiguraComboComuni(cmbComunePerFatturazione, delegate (string provincia, string cap, string codiceComune)
            {
                txtProvinciaFatturazione.Text = provincia;
                txtCapFatturazione.Text = cap;
            });
            ConfiguraComboComuni(cmbComuneAmm, delegate (string provincia, string cap, string codiceComune)
            {
                txtProvinciaAmm.Text = provincia;
                txtCapAmm.Text = cap;
            });
            chkAccediTramiteCAF.CheckedChanged += ChkAccediTramiteCAF_CheckedChanged;
            // The licence reload button exists only in debug mode.
            cmdRicaricaDatiLicenze.Visible = CIstanzaScraping.modalitaDebug;
            // On leaving the billing tax code box, it may be copied into the login, but only in
            // insert mode.
            txtCF_Piva_Fatturazione.Leave += TxtCodiceFiscaleFatturazione_Leave;


            // ErrorProvider
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            // These delays are overwritten in FrmProfilo_Load, which also turns ShowAlways on.
            toolTip = new ToolTip();
            toolTip.Active = true;
            toolTip.AutoPopDelay = 4000;
            toolTip.InitialDelay = 300;
            toolTip.IsBalloon = true;
            toolTip.ToolTipIcon = ToolTipIcon.Info;

            // The validator is bound to this control. The tab order is rebuilt across rows first,
            // so the designer's own tab indexes are replaced.
            validatore = new CValidatoreControlli(this);
            TabOrderManager tab = new TabOrderManager(this);
            tab.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            #region "eventi controlli"
            multiTab.SelectedPageChanged += MultiTab_SelectedPageChanged;
            #endregion

            // Impostazioni del RadPageView
            (multiTab.ViewElement as RadPageViewStripElement).ShowItemCloseButton = false;
            (multiTab.ViewElement as RadPageViewStripElement).StripButtons = StripViewButtons.Scroll;
            multiTab.ItemSizeMode = PageViewItemSizeMode.EqualHeight;

            // Styles each tab header: maximum width 100 and minimum height 50 so long labels wrap
            // onto several lines, with only a 1-pixel left border as separator.
            foreach (RadPageViewItem button in (multiTab.ViewElement as RadPageViewStripElement).Items)
            {
                button.MaxSize = new Size(100, 0);
                button.MinSize = new Size(0, 50);
                button.TextWrap = true;
                button.TextAlignment = ContentAlignment.MiddleCenter;
                button.DrawBorder = true;
                button.BorderBoxStyle = Telerik.WinControls.BorderBoxStyle.FourBorders;
                button.BorderLeftWidth = 1f;
                button.BorderRightWidth = 0f;
                button.BorderTopWidth = 0f;
                button.BorderBottomWidth = 0f;
            }

            ConfiguraGridProfili();
            // The registered flag is normally set by cmdRegistrazione_Click; only in debug mode
            // can the user see and tick the box directly.
            chkUtenteRegistrato.Visible = CIstanzaScraping.modalitaDebug;

            // Assigns the images of the five subject buttons from the session's icon store by key.
            AppCaronte.Session.CaricaIcona(cmdEstraiCondomini, "1");
            AppCaronte.Session.CaricaIcona(cmdImportaDaCRM, "2");
            AppCaronte.Session.CaricaIcona(cmdImportCsv, "3");
            AppCaronte.Session.CaricaIcona(cmdModelloImportCSV, "4");
            AppCaronte.Session.CaricaIcona(cmdInviaCrm, "5");
        }

        /// <summary>
        /// Debug-only shortcut. Ctrl+M in one of the masked boxes copies its text to the clipboard;
        /// an empty box leaves the clipboard untouched.
        /// </summary>
        private void TxtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (!CIstanzaScraping.modalitaDebug)
            {
                return;
            }

            if (e.Control && sender is TextBox && e.KeyCode == Keys.M)
            {
                if (!string.IsNullOrEmpty(((TextBox)sender).Text))
                {
                    Clipboard.SetText(((TextBox)sender).Text);
                }

                // Marking the key handled and suppressing it keeps the 'M' from being typed into
                // the box.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// After the base theme is applied, a specific theme name collapses the headers of the four
        /// third-party service tabs. Their pages still exist and still receive warning icons.
        /// </summary>
        protected override void ApplicaTemaGrafico()
        {
            base.ApplicaTemaGrafico();
            if (AppCaronte.Session.tema != null && AppCaronte.Session.tema.nome == "SyraTroHub")
            {
                tabMRDOC.Item.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                tabQRTime.Item.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                tabTPHONE.Item.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                tabVMEET.Item.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            }
        }
        /// <summary>
        /// Entering the subjects tab first saves pending edits, because the subject grid works on
        /// the profile object and not on the controls. The save is started without awaiting it, so
        /// the grid refresh below can begin before the save has finished.
        /// </summary>
        private async void MultiTab_SelectedPageChanged(object sender, EventArgs e)
        {
            await Task.CompletedTask;
            if (multiTab.SelectedPage == tabSoggettiFiscali)
            {
                if (profiloUtenteCorrente.modificato)
                    SalvataggioProfilo(txtNomeProfilo.Text, false, profiloUtenteCorrente.nome);

                AggiornaGridSoggettiFiscali();
            }

        }
        /// <summary>
        /// Metodo che viene invocato a ogni cambiamento di profilo per inizializzare il componente dei soggetti fiscali
        /// </summary>
        private async void AggiornaGridSoggettiFiscali()
        {

            // The child grid is given a one-element list holding only the current profile. Its
            // options must be set before ImpostaPadre and Inizializza, which build the grid from
            // them.
            ucGridSoggettiFiscali.listaProfili = new List<CConfigurazioneProfiloCaronte> { profiloUtenteCorrente };
            ucGridSoggettiFiscali.ConsentiModificaSoggettiFiscali = true;
            ucGridSoggettiFiscali.MostraAncheRappresentanteLegale = true;
            ucGridSoggettiFiscali.DisattivaControlloServizi = true;
            ucGridSoggettiFiscali.AutoInserimentoSeVuoti = true;
            ucGridSoggettiFiscali.AttivaSelezione = true;
            ucGridSoggettiFiscali.DoppioClickApreSoggetto = true;

            ucGridSoggettiFiscali.ImpostaPadre(formRef, OperazioniDisponibiliEnum.nonDefinito, this);
            ucGridSoggettiFiscali.NascondiTitolo();
            await ucGridSoggettiFiscali.Inizializza();

        }

        #region gestione profili
        #region "impostazioni grid"
        /// <summary>
        /// The grid is read-only, with one hand-made column bound to the profile's nome. Removing
        /// the formatting handler before adding it keeps a second call from attaching it twice.
        /// </summary>
        private void ConfiguraGridProfili()
        {
            grdProfili.AutoGenerateColumns = false;
            grdProfili.AllowAddNewRow = false;
            grdProfili.ShowGroupPanel = false;
            grdProfili.AllowDeleteRow = false;
            grdProfili.AllowEditRow = false;
            grdProfili.AutoSizeRows = true;

            // Aggiunta colonne
            var colNome = new GridViewTextBoxColumn
            {
                Name = "colNome",
                HeaderText = "Nome",
                FieldName = "nome",
                MaxLength = 100,
                TextAlignment = ContentAlignment.MiddleLeft,
                Width = 200,
                WrapText = true
            };
            grdProfili.MasterTemplate.Columns.Add(colNome);

            _bindingListProfili.RaiseListChangedEvents = true;
            grdProfili.CellFormatting -= GrdProfili_CellFormatting;
            grdProfili.CellFormatting += GrdProfili_CellFormatting;
        }
        #endregion
        /// <summary>
        /// Demo profiles get a yellow background and the suffix " (Demo)" after their name; for
        /// example, nome "Test" is shown as "Test (Demo)". Rows without a bound profile keep only
        /// the wrap setting.
        /// </summary>
        private void GrdProfili_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            e.CellElement.TextWrap = true;
            CConfigurazioneProfiloCaronte riga = e.Row.DataBoundItem as CConfigurazioneProfiloCaronte;
            if (riga==null)
                return;
            if (riga.demo)
            {
                e.CellElement.BackColor = System.Drawing.ColorTranslator.FromHtml("#ebe771");
                e.CellElement.Text = riga.nome +" (Demo)";
            }
        }

        /// <summary>
        /// Loads the newly current profile into the controls. It is skipped during rebinding and
        /// before a data source exists; a row without a bound profile stops the debugger when one
        /// is attached.
        /// </summary>
        private void GrdProfili_CurrentRowChanged(object sender, Telerik.WinControls.UI.CurrentRowChangedEventArgs e)
        {
            if (dataBindingProfiliInCorso)
                return;
            if (grdProfili.DataSource != null)
            {
                profiloUtenteCorrente = (e.CurrentRow.DataBoundItem as CConfigurazioneProfiloCaronte);
                if (profiloUtenteCorrente == null)
                   System.Diagnostics.Debugger.Break();

                CambiamentoProfilo();
            }
        }

        /// <summary>
        /// Runs before the grid moves to another row, while CurrentRow is still the old one.
        /// Unsaved edits trigger a Yes/No/Cancel prompt, and cancelling the event keeps the grid on
        /// the old row.
        /// </summary>
        private void GrdProfili_CurrentRowChanging(object sender, Telerik.WinControls.UI.CurrentRowChangingEventArgs e)
        {
            if (grdProfili.DataSource == null)
            {
                return;
            }

            if (dataBindingProfiliInCorso)
                return;

            if (profiloUtenteCorrente != null && profiloUtenteCorrente.modificato)
            {
                // This captures the old profile. During the changing event, the grid's current row
                // has not moved yet.
                var profiloPrecedente = GetProfiloSelezionato();
                string sMessaggio = "Gestione profili utente";
                DialogResult risp = MessageBox.Show("Sono presenti modifiche non salvate per il profilo utente '" + profiloUtenteCorrente.nome + "\n\r\n\rVuoi salvare le modifiche effettuate prima di cambiare profilo?", sMessaggio, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (risp == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (risp == DialogResult.Yes)
                {
                    // The save is not awaited. The change is cancelled only when the task has
                    // already finished with a non-OK result, which is the case for validation
                    // failures because they return before the first await. A save still running
                    // lets the row change go ahead.
                    var salvataggio = SalvataggioProfilo(txtNomeProfilo.Text, false, profiloPrecedente.nome, false);
                    if (salvataggio.IsCompleted && salvataggio.Result.esito != EsitoOperazioneEnum.OK)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else if (risp == DialogResult.No)
                {
                    // No discards the edits by clearing the flag; the next profile load overwrites
                    // the controls.
                    profiloUtenteCorrente.modificato = false;
                    StatoForm = StatoFormEnum.Neutro;
                }
            }
        }
        #endregion

        private void UcProfilo_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows this control in the host form's rendering zone and returns the DialogResult
        /// produced by the base method.
        /// </summary>
        public async Task<DialogResult> MostraForm()
        {
            return await ShowIntoPanelAsync(formRef.RenderingZone);
        }

        /// <summary>
        /// Runs once the control is visible. It binds the grid, selects a profile, and only then
        /// attaches the change-tracking handlers. The order matters: attaching them earlier would
        /// let the initial fill mark the profile as modified.
        /// </summary>
        protected override void OnAfterShown()
        {
            this.AutoScroll = true;
            foreach (RadPageViewPage page in multiTab.Pages)
            {
                page.AutoScroll = true;
            }
            multiTab.SelectedPage = tabUtente;
            // The row handlers are attached here and not in the constructor, so the designer's
            // initial binding cannot trigger the save prompt.
            grdProfili.CurrentRowChanging += GrdProfili_CurrentRowChanging;
            grdProfili.CurrentRowChanged += GrdProfili_CurrentRowChanged;

            txtNomeProfilo.Focus();
            AggiornaBindingElencoProfili();

            // Reopening the screen goes back to the profile that was current when it was last
            // closed (see Closing). Otherwise it falls back to the first grid row.
            if (!string.IsNullOrEmpty(formRef.UltimoNomeProfiloScelto))
            {
                SelezionaProfiloConNome(formRef.UltimoNomeProfiloScelto);
            }
            else if (grdProfili.RowCount > 0)
            {
                grdProfili.Rows[0].IsSelected = true;
                CConfigurazioneProfiloCaronte profilo = grdProfili.CurrentRow.DataBoundItem as CConfigurazioneProfiloCaronte;
                if (profilo != null)
                    SelezionaProfiloConNome(profilo.nome);
            }

            // The change-tracking handlers are attached only after the first profile has been
            // loaded.
            ImpostaEventiCambioCampi();

            // An empty profile list opens the creation wizard immediately.
            if (AppCaronte.Session.settings.lstProfili.Count == 0)
            {
                CreaNuovoProfilo();
            }
            CambioStatoForm();
        }

        /// <summary>
        /// Outside insert mode this handler does nothing, so editing an existing profile does not
        /// rewrite its login from the billing tax code.
        /// </summary>
        private void TxtCodiceFiscaleFatturazione_Leave(object sender, EventArgs e)
        {
            // prova a copiare la partita iva se il campo login/codice fiscale è vuoto
            if (StatoForm == StatoFormEnum.Inserimento &&
                string.IsNullOrEmpty(txtLogin.Text) &&
                !string.IsNullOrEmpty(txtCF_Piva_Fatturazione.Text)
                )
            {
                txtLogin.Text = txtCF_Piva_Fatturazione.Text;
            }
        }

        /// <summary>
        /// Shared handler for every input control. Any text, value, selection or check change marks
        /// the current profile as modified, unless a profile load is in progress.
        /// </summary>
        private void TextChanged_Controlli(object sender, EventArgs e)
        {
            if (disabilitaEventiChange == true)
                return;
            ImpostaProfiloModificato();
        }
        /// <summary>
        /// Walks every nested control and hooks the change handler by exact runtime type.
        /// Subclasses of TextBox, ComboBox and so on are not matched, and the profile grid is
        /// skipped by name.
        /// </summary>
        private void ImpostaEventiCambioCampi()
        {
            CEstensioni.ForAllControls(this, c =>
            {
                if (c.Name == grdProfili.Name)
                    return;

                if (c.GetType() == typeof(TextBox))
                {
                    c.TextChanged += TextChanged_Controlli;
                }
                else if (c.GetType() == typeof(RadDateTimePicker))
                {
                    (c as RadDateTimePicker).ValueChanged += TextChanged_Controlli;
                }
                else if (c.GetType() == typeof(ComboBox))
                {
                    (c as ComboBox).SelectedIndexChanged += TextChanged_Controlli;
                }
                else if (c.GetType() == typeof(CheckBox))
                {
                    (c as CheckBox).CheckedChanged += TextChanged_Controlli;
                }
                else if (c.GetType() == typeof(Telerik.WinControls.UI.RadDropDownList))
                {
                    (c as Telerik.WinControls.UI.RadDropDownList).SelectedIndexChanged += TextChanged_Controlli;
                }
            });
        }

        /// <summary>
        /// Sets the flag and refreshes the buttons, so Save and Cancel become enabled and New and
        /// Delete disabled. Throws if no profile is loaded.
        /// </summary>
        private void ImpostaProfiloModificato()
        {
            profiloUtenteCorrente.modificato = true;
            CambioStatoForm();
        }
        private void ChkAccediTramiteCAF_CheckedChanged(object sender, EventArgs e)
        {
            AbilitaDisabilitaInBaseAProfiloUtenza();
        }
        /// <summary>
        /// Ticking 'access via CAF' disables the four login fields. Independently, the secret code
        /// box is enabled for every user type except code AMM; for example, selecting "Caf /
        /// Commercialista" (CAF) enables it.
        /// </summary>
        private void AbilitaDisabilitaInBaseAProfiloUtenza()
        {
            if (chkAccediTramiteCAF.Checked)
            {
                txtLogin.Enabled = false;
                txtPassword.Enabled = false;
                txtCodiceFiscale.Enabled = false;
                txtPin.Enabled = false;
            }
            else
            {
                txtLogin.Enabled = true;
                txtPassword.Enabled = true;
                txtCodiceFiscale.Enabled = true;
                txtPin.Enabled = true;
            }

            // The cast relies on the combo being bound to the tipologieUtenza dictionary; an empty
            // selection would fail here.
            string codTipoUtenza = ((KeyValuePair<string, string>)cmbTipoUtente.SelectedItem).Key;
            txtCodiceSegreto.Enabled = codTipoUtenza != "AMM";
        }

        private void CmbTipoUtente_SelectedIndexChanged(object sender, EventArgs e)
        {
            AbilitaDisabilitaInBaseAProfiloUtenza();
        }
        /// <summary>
        /// Replaces the constructor's tooltip delays and attaches the explanatory texts. It then
        /// applies the enable rules and button states once the controls exist.
        /// </summary>
        private void FrmProfilo_Load(object sender, EventArgs e)
        {
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            // Impostazione tooltip
            toolTip.SetToolTip(this.txtCodiceFiscale, "Questo campo è necessario per la richiesta di attivazione di un soggetto fiscale");
            toolTip.SetToolTip(this.txtLogin, "Codice Entratel, nome utente usato come login per l'accesso al cassetto fiscale dell'Agenzia delle Entrate");
            toolTip.SetToolTip(this.txtPassword, "Password per l'accesso al cassetto fiscale dell'Agenzia delle Entrate");
            toolTip.SetToolTip(this.txtCodiceSegreto, "Il codice segreto serve agli utenti commercialisti / delegati per poter accedere al cassetto fiscale dei propri clienti in qualità di delegato");

            toolTip.SetToolTip(this.txtRagioneSociale, "La tua ragione sociale (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.txtCF_Piva_Fatturazione, "Il tuo codice fiscale o la partita iva (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.txtIndirizzoFatturazione, "Il tuo indirizzo di fatturazione (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.txtCivicoFatturazione, "Il numero civico di fatturazione (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.txtCapFatturazione, "Il CAP di fatturazione (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.txtLocalitaFatturazione, "La località dell'indirizzo di fatturazione (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.cmbComunePerFatturazione, "Il comune dell'indirizzo di fatturazione (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.txtProvinciaFatturazione, "La provincia dell'indirizzo di fatturazione (per la fatturazione della licenza d'uso del software)");
            toolTip.SetToolTip(this.txtTelefonoFatturazione, "Il tuo numero di telefono (per la fatturazione della licenza d'uso del software)");

            toolTip.SetToolTip(this.cmdRichiediLicenza, "Richiesta di attivazione della licenza d'uso del software");

            AbilitaDisabilitaInBaseAProfiloUtenza();
            CambioStatoForm();
        }

        /// <summary>
        /// Opens the profile wizard modally. Only an OK result changes anything: the wizard's
        /// profile becomes current, the grid is rebound with that name selected, and the tab enable
        /// rules are applied.
        /// </summary>
        private void CreaNuovoProfilo()
        {
            var wizProfilo = new FrmWizardProfilo(formRef);
            wizProfilo.ShowDialog();

            if (wizProfilo.Risultato == DialogResult.OK)
            {
                profiloUtenteCorrente = wizProfilo.GetProfiloRisultatoWizard();

                AggiornaBindingElencoProfili(profiloUtenteCorrente.nome);
                AbilitaPagineInBaseAStato();
            }

        }

        private void AbilitaSceltaProfili(bool pAbilita)
        {
        }

        /// <summary>
        /// Abilita o disabilita le pagine in base all'essere presente o meno un utente registrato
        /// </summary>
        private void AbilitaPagineInBaseAStato()
        {
            // Disabilitare le pagine in base allo stato
            bool utenteRegistrato = profiloUtenteCorrente.utente_registrato;

            // Two opposite rules apply. Unregistered, the user tab is editable while the
            // credentials, licence and subjects tabs are disabled; registered, the user tab is
            // locked and those three tabs are enabled. The rename button is re-enabled after the
            // recursive pass, which would otherwise have switched it off.
            DisabilitaControlliDiUnParent(tabUtente, !utenteRegistrato);

            cmdCambiaNomeProfilo.Enabled = true; //se utente non è registrato lasciamo la possibilità di cambiare il nome

            DisabilitaControlliDiUnParent(tabAutenticazione, utenteRegistrato);
            DisabilitaControlliDiUnParent(tabLicenza, utenteRegistrato);
            DisabilitaControlliDiUnParent(tabSoggettiFiscali, utenteRegistrato);

            // After the recursive pass, the licence code, licence password and activation button
            // are disabled in every case.
            txtPasswordLicenza.Enabled = false;
            txtCodiceLicenza.Enabled = false;
            cmdAttivaLicenza.Enabled = false;
            // The user type can be changed only on demo profiles or in debug mode.
            cmbTipoUtente.Enabled = profiloUtenteCorrente.demo || CIstanzaScraping.modalitaDebug;
        }

        /// <summary>
        /// Sets Enabled (true means enabled) on every descendant. TableLayoutPanels themselves are
        /// left unchanged and only their children are set, so a disabled layout panel cannot grey
        /// out controls that are meant to stay enabled.
        /// </summary>
        private void DisabilitaControlliDiUnParent(Control pControl, bool pAbilita)
        {
            foreach (Control c in pControl.Controls)
            {
                if (c is TableLayoutPanel)
                {
                    DisabilitaControlliDiUnParent(c, pAbilita);
                    continue;
                }
                c.Enabled = pAbilita;
                DisabilitaControlliDiUnParent(c, pAbilita);
            }
        }
        /// <summary>
        /// Insert mode and a modified profile give the same result: Save and Cancel on, New and
        /// Delete off. An unmodified profile, or none at all, gives the reverse. For example,
        /// typing in any box sets modificato, which enables Save.
        /// </summary>
        private void CambioStatoForm()
        {
            if (this.StatoForm == StatoFormEnum.Inserimento)
            {
                cmdNuovoProfilo.Enabled = false;
                cmdEliminaProfilo.Enabled = false;
                cmdSalvaProfilo.Enabled = true;
                cmdAnnulla.Enabled = true;

                AbilitaSceltaProfili(false);
            }
            else
            {
                bool profilomodificato = false;
                if (profiloUtenteCorrente != null)
                    profilomodificato = profiloUtenteCorrente.modificato;

                if (profilomodificato)
                {
                    cmdNuovoProfilo.Enabled = false;
                    cmdEliminaProfilo.Enabled = false;
                    cmdSalvaProfilo.Enabled = true;
                    cmdAnnulla.Enabled = true;

                    AbilitaSceltaProfili(false);
                }
                else
                {
                    cmdNuovoProfilo.Enabled = true;
                    cmdEliminaProfilo.Enabled = true;
                    cmdSalvaProfilo.Enabled = false;
                    cmdAnnulla.Enabled = false;

                    AbilitaSceltaProfili(true);
                }
            }
        }

        /// <summary>
        /// When the ADE login is itself a formally valid tax code and the tax code box is empty,
        /// the login is copied into it. A non-tax-code login leaves the box for the user to fill.
        /// </summary>
        private void txtLogin_Leave(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtCodiceFiscale.Text) && CUtility.VerificaCodiceFiscale(txtLogin.Text))
            {
                txtCodiceFiscale.Text = txtLogin.Text;
            }
        }

        /// <summary>
        /// Makes the first row whose profile name matches exactly (case-sensitive) current, then
        /// reloads the profile. When nothing matches, the current row stays where it was and that
        /// profile is reloaded instead.
        /// </summary>
        private void SelezionaProfiloConNome(string pNomeProfilo)
        {
            foreach (GridViewRowInfo row in grdProfili.Rows)
            {
                if (row.DataBoundItem != null)
                {
                    CConfigurazioneProfiloCaronte profilo = row.DataBoundItem as CConfigurazioneProfiloCaronte;
                    if (profilo != null && profilo.nome == pNomeProfilo)
                    {
                        row.IsCurrent = true;
                        break;
                    }
                }
            }

            CambiamentoProfilo(false);
        }

        /// <summary>
        /// Loads whichever profile the grid marks as current into the controls, then refreshes the
        /// subject grid if its tab is open and recomputes the tab warnings. A licence re-check runs
        /// only when asked and when the profile already has a manager, code and password.
        /// </summary>
        private async void CambiamentoProfilo(bool pRicaricaDatiLicenza = false)
        {
            profiloUtenteCorrente = GetProfiloSelezionato();
            if (profiloUtenteCorrente != null)
            {

                if (pRicaricaDatiLicenza)
                {
                    if (profiloUtenteCorrente != null &&
                        profiloUtenteCorrente.gestoreLicenza != null &&
                        !string.IsNullOrEmpty(profiloUtenteCorrente.codice_licenza) &&
                        !string.IsNullOrEmpty(profiloUtenteCorrente.password_licenza))
                    {
                        profiloUtenteCorrente.gestoreLicenza = new CGestoreLicenze(profiloUtenteCorrente.codice_licenza, profiloUtenteCorrente.password_licenza, AppCaronte.Session.attivaGestioneLicenze);
                        await profiloUtenteCorrente.gestoreLicenza.VerificaLicenza(false, false);
                    }
                }

                CaricaDatiProfilo(profiloUtenteCorrente);
                if (multiTab.SelectedPage == tabSoggettiFiscali)
                {
                    AggiornaGridSoggettiFiscali();
                }
                ImpostaWarningsSuTab();
                // Cleared last, after the load and the warning refresh, so nothing done during the
                // reload counts as a user edit.
                profiloUtenteCorrente.modificato = false;
            }
        }

        /// <summary>
        /// Returns null when the grid has no current row or the row is not bound to a profile.
        /// </summary>
        public CConfigurazioneProfiloCaronte GetProfiloSelezionato()
        {
            if (grdProfili.CurrentRow != null)
                return grdProfili.CurrentRow.DataBoundItem as CConfigurazioneProfiloCaronte;
            else
                return null;
        }

        /// <summary>
        /// With SPID the password is not used, so its box is disabled; the login stays editable
        /// because validation still requires it.
        /// </summary>
        private void ChkUsaSPID_CheckedChanged(object sender, EventArgs e)
        {
            txtPassword.Enabled = !chkUsaSPID.Checked;
        }

        // salva le modifiche pendenti prima di lasciare o chiudere
        private async Task<bool> VerificaESalvaSeProfiloHaModifiche(bool pConsideraEsitoSalva = true, string pMessaggio = "", string pTitolo = "")
        {
            // The result is true when there is nothing to save, and false when the user answers
            // No. After Yes it stays true if pConsideraEsitoSalva is false; otherwise it is the
            // negation of whether the save returned OK.
            bool risultato = true;
            if (profiloUtenteCorrente.modificato)
            {
                string sTitolo = "Salvataggio modifiche profilo";
                string sMessaggio = "Sono presenti modifiche non salvate\n\r\n\rVuoi salvare le modifiche ?";
                if (!string.IsNullOrEmpty(pMessaggio))
                    sMessaggio = pMessaggio;
                if (!string.IsNullOrEmpty(pTitolo))
                    sTitolo = pTitolo;
                var r = MessageBox.Show(sMessaggio, sTitolo, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (r == DialogResult.Yes)
                {
                    var esitoSalva = await SalvataggioProfilo(txtNomeProfilo.Text, false, txtNomeProfilo.Text);

                    if (pConsideraEsitoSalva)
                        risultato = !(esitoSalva.esito == EsitoOperazioneEnum.OK);
                }
                else
                    risultato = false;
            }
            return risultato;
        }

        /// <summary>
        /// Stops when the user declines to save pending edits. Otherwise it rebuilds the licence
        /// manager from the code and password boxes, verifies it behind a progress form, and on
        /// success may pull new subjects from the CRM.
        /// </summary>
        private async void AggiornaLicenza(bool pSalvaAncheProfilo = true)
        {
            if (await VerificaESalvaSeProfiloHaModifiche(false) == false)
            {
                return;
            }
            if (profiloUtenteCorrente == null)
            {
                CUtility.CaronteMessageBox("Non è stato selezionato alcun profilo utente", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The manager is built from the boxes and not from the stored profile values, so
            // unsaved code or password changes are what gets verified.
            profiloUtenteCorrente.gestoreLicenza = new CGestoreLicenze(txtCodiceLicenza.Text, txtPasswordLicenza.Text, AppCaronte.Session.attivaGestioneLicenze);
            CEsitoOperazione esito = await FrmProgress.MostraForm("Verifica licenza", "Verifica Licenza...", formRef.getForm(), profiloUtenteCorrente.gestoreLicenza.VerificaLicenzaConMessaggiInterattivi);
            // The session-wide licence management switch is taken from the outcome of the
            // verification.
            AppCaronte.Session.attivaGestioneLicenze = profiloUtenteCorrente.gestoreLicenza.attivaGestioneLicenze;
            if (esito.esito != EsitoOperazioneEnum.OK)
            {
                CUtility.CaronteMessageBox("La licenza non è valida o è scaduta. Si prega di registrare il prodotto.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                formRef.MostraNascondiSpinner(false, "");
            }
            else
            {
                CUtility.CaronteMessageBox("La validazione della licenza è avvenuta con successo.", "", 
 MessageBoxButtons.OK, MessageBoxIcon.Information);
                formRef.MostraNascondiSpinner(false, "");

                // Only with licence management active is the company name refreshed from the
                // licence data and the CRM subject list fetched. New subjects found can be opened
                // in a list that shows only the ones just added.
                if (profiloUtenteCorrente.gestoreLicenza.attivaGestioneLicenze && profiloUtenteCorrente != null)
                {
                    txtRagioneSociale.Text = profiloUtenteCorrente.gestoreLicenza.datiLicenza.ragioneSociale;

                    formRef.MostraNascondiSpinner(true, "Aggiorna Lista Condomini...");
                    var t = await profiloUtenteCorrente.gestoreLicenza.AggiornaListaCondominiDaCrm(profiloUtenteCorrente);
                    formRef.MostraNascondiSpinner(false,"");
                    if (t != null && t.Count() > 0)
                    {
                        bool r = CUtility.CaronteMessageBox("Sono stati trovati " + t.Count + " nuovi soggetti fiscali associati al profilo utente.\n\nVuoi visualizzarli?",
                                                                          "Attenzione", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                        if (r)
                        {
                            using (UcListaSoggettiFiscali frmListaCondomini = new UcListaSoggettiFiscali(formRef, OperazioniDisponibiliEnum.nonDefinito, this))
                            {
                                frmListaCondomini.AttivaSelezione = false;
                                frmListaCondomini.MostraSoloUltimiAggiunti = true;
                                frmListaCondomini.listaProfili = AppCaronte.Session.settings.lstProfili;
                                var risp = await frmListaCondomini.MostraForm();
                            }
                        }
                    }
                }
                // The configuration is saved only after a successful verification.
                CComuniStatiche.SalvaConfigurazione();

            }
        }
        private void cmdAttivaLicenza_Click(object sender, EventArgs e)
        {
            AggiornaLicenza();
        }

        /// <summary>
        /// Copies every field of the profile into its control while change tracking is muted; the
        /// finally block restores tracking even if a field fails. It then snapshots the
        /// administrator fields for later change detection and applies the tab enable rules.
        /// </summary>
        private void CaricaDatiProfilo(CConfigurazioneProfiloCaronte profilo)
        {
            if (profilo != null)
            {
                try
                {
                    disabilitaEventiChange = true;

                    txtCodiceLicenza.Text = profilo.codice_licenza;
                    txtPasswordLicenza.Text = profilo.password_licenza;
                    txtRagioneSociale.Text = profilo.gestoreLicenza?.datiLicenza.ragioneSociale;
                    // The demo code "000001" gets a fixed description and a cleared company name.
                    // txtRagioneSociale is assigned again further down from ragsoc_fatturazione,
                    // so that value is what the box finally holds.
                    if (txtCodiceLicenza.Text == "000001")
                    {
                        txtDescrizioneLicenza.Text = "LICENZA DEMO";
                        txtRagioneSociale.Text = "";
                    }

                    txtNomeProfilo.Text = profilo.nome;
                    txtLogin.Text = profilo.utente;
                    txtCodiceFiscale.Text = profilo.codice_fiscale;
                    txtPassword.Text = profilo.password;
                    txtPin.Text = profilo.pin;
                    txtCodiceSegreto.Text = profilo.codiceSegreto;

                    txtDataScadenzaPassword.Value = profilo.dataora_scadenza_password;
                    chkUsaSPID.Checked = profilo.usa_SPID;

                    // Enum to combo index: Amministratore 0, Delegato 1, Fornitore 2. Any other
                    // value leaves the previous selection in place. Changing the index also runs
                    // the enable rules through SelectedIndexChanged.
                    if (profilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.Amministratore)
                    {
                        cmbTipoUtente.SelectedIndex = 0;
                    }
                    else if (profilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.Delegato)
                    {
                        cmbTipoUtente.SelectedIndex = 1;
                    }
                    else if (profilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.Fornitore)
                    {
                        cmbTipoUtente.SelectedIndex = 2;
                    }

                    txtCF_Piva_Fatturazione.Text = profilo.cf_piva_fatturazione;
                    txtIndirizzoFatturazione.Text = profilo.indirizzo_fatturazione;
                    txtCivicoFatturazione.Text = profilo.civico_fatturazione;
                    txtCapFatturazione.Text = profilo.cap_fatturazione;
                    txtLocalitaFatturazione.Text = profilo.localita_fatturazione;
                    // The municipality is looked up from the code stored on the profile, and the
                    // combo selection is set from that lookup.
                    CIstanzaScraping.ComuniItaliaImpostaSelectedItem(cmbComunePerFatturazione, CIstanzaScraping.getComuneDaCodiceCatastale(profilo.codice_istat_comune_fatturazione));
                    txtProvinciaFatturazione.Text = profilo.provincia_fatturazione;
                    txtEmailFatturazione.Text = profilo.email_fatturazione;
                    txtPecFatturazione.Text = profilo.pec_fatturazione;
                    txtTelefonoFatturazione.Text = profilo.telefono_fatturazione;

                    txtRagioneSociale.Text = profilo.ragsoc_fatturazione;

                    chkPrivacy.Checked = profilo.utente_registrato;
                    txtEmailUtente.Text = profilo.email_utente;
                    txtSdiFatturazione.Text = profilo.sdi_fatturazione;
                    chkUtenteRegistrato.Checked = profilo.utente_registrato;

                    txtSmtpServer.Text = profilo.server_smtp;
                    txtSmtpPort.Text = profilo.porta_smtp.ToString();
                    txtUserSmtp.Text = profilo.utente_smtp;
                    txtPasswordSmtp.Text = profilo.password_smtp;
                    chkUsaSSL.Checked = profilo.usa_tls_smtp;
                    txtNomeMittentePec.Text = profilo.nome_mittente_smtp;
                    txtDescrizioneAccountPec.Text = profilo.descrizione_smtp;
                    txtEmailMittentePec.Text = profilo.email_mittente_smtp;
                    txtIndirizzoRispostaPec.Text = profilo.indirizzo_risposta_smtp;

                    txtLoginVmeet.Text = profilo.login_vmeet;
                    txtPasswordVMeet.Text = profilo.password_vmeet;
                    txtLoginTPhone.Text = profilo.login_tphone;
                    txtPasswordTPhone.Text = profilo.password_tphone;
                    txtLoginMrDoc.Text = profilo.login_mrdoc;
                    txtPasswordMrDoc.Text = profilo.password_mrdoc;
                    txtLoginQrTime.Text = profilo.login_qrtime;
                    txtPasswordQrTime.Text = profilo.password_qrtime;
                    txtLoginPostalizzazione.Text = profilo.login_postalizzazione;
                    txtPasswordPostalizzazione.Text = profilo.password_postalizzazione;
                    // A stored URL missing from the session's postal list clears the combo
                    // selection, and saving then stores null as the URL.
                    CPostalizzazioneConfig postalizzatore = AppCaronte.Session.ListaUrlPostalizzazione.FirstOrDefault(x => x.Url == profilo.url_postalizzazione);
                    if (postalizzatore != null)
                    {
                        cmbPostalizzatore.SelectedValue = postalizzatore.Url;
                    }
                    else
                    {
                        cmbPostalizzatore.SelectedValue = null;
                    }

                    // The demo box is shown and enabled only in debug mode.
                    chkDemo.Checked = profilo.demo;
                    if (CIstanzaScraping.modalitaDebug)
                    {
                        chkDemo.Visible = true;
                        chkDemo.Enabled = true;
                    }

                    txtDataInserimento.Value = profilo.data_inserimento;

                    txtCF_PivaAmm.Text = profilo.cf_piva_amm;
                    txtIndirizzoAmm.Text = profilo.indirizzo_amm;
                    txtCivicoAmm.Text = profilo.civico_amm;
                    txtCapAmm.Text = profilo.cap_amm;
                    txtLocalitaAmm.Text = profilo.localita_amm;
                    CIstanzaScraping.ComuniItaliaImpostaSelectedItem(cmbComuneAmm, CIstanzaScraping.getComuneDaCodiceCatastale(profilo.codice_istat_comune_amm));
                    txtProvinciaAmm.Text = profilo.provincia_amm;
                    txtPecAmm.Text = profilo.pec_amm;
                    txtEmailAmm.Text = profilo.email_amm;
                    txtTelefonoAmm.Text = profilo.telefono_amm;
                    txtRagioneSocialeAmm.Text = profilo.ragsoc_amm;

                    // Salva stato originale dei campi amministratore per rilevare modifiche future
                    _originalAmministratoreFields["txtCF_PivaAmm"] = txtCF_PivaAmm.Text;
                    _originalAmministratoreFields["txtIndirizzoAmm"] = txtIndirizzoAmm.Text;
                    _originalAmministratoreFields["txtCivicoAmm"] = txtCivicoAmm.Text;
                    // The snapshot is taken after the controls are filled, so it holds what the
                    // controls show. A missing municipality selection is stored as null.
                    _originalAmministratoreFields["cmbComuneAmm"] = cmbComuneAmm.SelectedValue?.ToString();
                    _originalAmministratoreFields["txtCapAmm"] = txtCapAmm.Text;
                    _originalAmministratoreFields["txtLocalitaAmm"] = txtLocalitaAmm.Text;
                    _originalAmministratoreFields["txtProvinciaAmm"] = txtProvinciaAmm.Text;
                    _originalAmministratoreFields["txtPecAmm"] = txtPecAmm.Text;
                    _originalAmministratoreFields["txtEmailAmm"] = txtEmailAmm.Text;
                    _originalAmministratoreFields["txtTelefonoAmm"] = txtTelefonoAmm.Text;
                    _originalAmministratoreFields["txtRagioneSocialeAmm"] = txtRagioneSocialeAmm.Text;
                }
                finally
                {
                    disabilitaEventiChange = false;
                }

                // The modified flag is cleared again after the load, outside the muted section,
                // and then the page enable rules are applied.
                txtNomeProfilo.Focus();
                profilo.modificato = false;
                AbilitaPagineInBaseAStato();

            }
        }

        /// <summary>
        /// Compares each administrator field with its snapshot from the last load. Keys absent from
        /// the snapshot (no profile loaded yet) never count as changed. For example, an address
        /// snapshot of "Via Roma" against a current "Via Roma 1" is a change, and the method
        /// returns true.
        /// </summary>
        private bool AmministratoreFieldsModificati()
        {
            var modificati = new List<string>();

            void Check(string key, string currentValue)
            {
                if (_originalAmministratoreFields.TryGetValue(key, out var orig) && orig != currentValue)
                    modificati.Add(key);
            }

            Check("txtCF_PivaAmm", txtCF_PivaAmm.Text);
            Check("txtIndirizzoAmm", txtIndirizzoAmm.Text);
            Check("txtCivicoAmm", txtCivicoAmm.Text);
            Check("cmbComuneAmm", cmbComuneAmm.SelectedValue?.ToString());
            Check("txtCapAmm", txtCapAmm.Text);
            Check("txtLocalitaAmm", txtLocalitaAmm.Text);
            Check("txtProvinciaAmm", txtProvinciaAmm.Text);
            Check("txtPecAmm", txtPecAmm.Text);
            Check("txtEmailAmm", txtEmailAmm.Text);
            Check("txtTelefonoAmm", txtTelefonoAmm.Text);
            Check("txtRagioneSocialeAmm", txtRagioneSocialeAmm.Text);

            return modificati.Count > 0;
        }

        /// <summary>
        /// Salvataggio dei dati del profilo utente
        /// </summary>
        /// <param name="pNomeProfiloDaSalvare">nome del profilo in cui salvare i dati</param>
        /// <param name="pAggiornaDatiLicenza"></param>
        /// <param name="pNomeProfiloDaSelezionare"></param>
        /// <param name="pMostraWarnings"></param>
        /// <returns></returns>
        private async Task<CEsitoOperazione> SalvataggioProfilo(string pNomeProfiloDaSalvare, bool pAggiornaDatiLicenza = true, string pNomeProfiloDaSelezionare = "", bool pMostraWarnings = true)
        {
            // Validates, chooses the target profile (new, overwritten or found by name), copies
            // every control into it, offers to propagate administrator changes, persists the
            // configuration and rebinds the grid. Validation and cancel return before any await;
            // exceptions are turned into a KO result.
            try
            {
                if (!Validazione())
                    return new CEsitoOperazione
                    {
                        codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                        esito = EsitoOperazioneEnum.KO,
                        descrizione = "Errore nella validazione dei dati"
                    };

                bool inserimento = false;
                // Name matching is case-insensitive in both modes. In insert mode an existing name
                // such as "studio" matches a new "Studio" and prompts for overwrite.
                if (this.StatoForm == StatoFormEnum.Inserimento)
                {
                    inserimento = true;

                    if (AppCaronte.Session.settings.lstProfili.Any(x => x.nome.ToLower() == pNomeProfiloDaSalvare.ToLower()))
                    {

                        if (MessageBox.Show("Il profilo utente di nome '" + pNomeProfiloDaSalvare + "' esiste già, vuoi sovrascriverlo ?", "Attenzione", MessageBoxButtons.YesNo) != DialogResult.Yes)
                        {
                            return new CEsitoOperazione
                            {
                                codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                                esito = EsitoOperazioneEnum.Annullato,
                                descrizione = "Operazione annullata"
                            };
                        }
                        else
                        {
                            // Overwriting drops the existing licence manager; a new one is built
                            // further down from the saved code and password.
                            profiloUtenteCorrente = AppCaronte.Session.settings.lstProfili
                                       .FirstOrDefault(x => x.nome.ToLower() == pNomeProfiloDaSalvare.ToLower());
                            profiloUtenteCorrente.gestoreLicenza = null;
                        }
                    }
                    else
                    {
                        // A new profile is added to the session list before its fields are filled,
                        // so the rebind below already finds it.
                        profiloUtenteCorrente = new CConfigurazioneProfiloCaronte();
                        profiloUtenteCorrente.nome = pNomeProfiloDaSalvare;
                        AppCaronte.Session.settings.lstProfili.Add(profiloUtenteCorrente);
                    }
                }
                else
                {
                    // In edit mode the profile to update is found by the name typed in the box.
                    // cmdCambiaNomeProfilo renames the object first for this reason.
                    profiloUtenteCorrente = AppCaronte.Session.settings.lstProfili
                                   .FirstOrDefault(x => x.nome.ToLower() == pNomeProfiloDaSalvare.ToLower());
                }

                // Reached when no profile has the requested name, for example after the name box
                // was edited outside insert mode.
                if (profiloUtenteCorrente == null)
                {
                    return new CEsitoOperazione
                    {
                        codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                        esito = EsitoOperazioneEnum.KO,
                        descrizione = "Errore imprevisto, non riuscito salvataggio del profilo. Profilo corrente inesistente."
                    };
                }
                profiloUtenteCorrente.nome = pNomeProfiloDaSalvare;
                profiloUtenteCorrente.utente = txtLogin.Text;
                profiloUtenteCorrente.codice_fiscale = txtCodiceFiscale.Text;
                profiloUtenteCorrente.password = txtPassword.Text;
                profiloUtenteCorrente.pin = txtPin.Text;
                profiloUtenteCorrente.codiceSegreto = txtCodiceSegreto.Text;
                profiloUtenteCorrente.usa_SPID = chkUsaSPID.Checked;
                profiloUtenteCorrente.dataora_scadenza_password = txtDataScadenzaPassword.Value;
                profiloUtenteCorrente.codice_licenza = txtCodiceLicenza.Text;
                profiloUtenteCorrente.password_licenza = txtPasswordLicenza.Text;
                // CAF access is stored as false whatever the checkbox shows.
                profiloUtenteCorrente.accedi_tramite_caf = false;

                profiloUtenteCorrente.ragsoc_fatturazione = txtRagioneSociale.Text;
                profiloUtenteCorrente.cf_piva_fatturazione = txtCF_Piva_Fatturazione.Text;
                profiloUtenteCorrente.indirizzo_fatturazione = txtIndirizzoFatturazione.Text;
                profiloUtenteCorrente.civico_fatturazione = txtCivicoFatturazione.Text;
                profiloUtenteCorrente.cap_fatturazione = txtCapFatturazione.Text;
                profiloUtenteCorrente.localita_fatturazione = txtLocalitaFatturazione.Text;
                // Municipality name and code are written only when a municipality is selected;
                // otherwise the previously stored values are kept.
                var comuneSelezionato = cmbComunePerFatturazione.SelectedItem as CComune_Italia;
                if (comuneSelezionato != null)
                {
                    profiloUtenteCorrente.comune_fatturazione = comuneSelezionato.nome;
                    profiloUtenteCorrente.codice_istat_comune_fatturazione = comuneSelezionato.codiceCatastale;
                }
                profiloUtenteCorrente.provincia_fatturazione = txtProvinciaFatturazione.Text;
                profiloUtenteCorrente.email_fatturazione = txtEmailFatturazione.Text;
                profiloUtenteCorrente.pec_fatturazione = txtPecFatturazione.Text;
                profiloUtenteCorrente.telefono_fatturazione = txtTelefonoFatturazione.Text;
                profiloUtenteCorrente.sdi_fatturazione = txtSdiFatturazione.Text;

                // Saving ticks the privacy box on screen; the profile takes its registration state
                // from chkUtenteRegistrato, not from this box.
                chkPrivacy.Checked = true;
                profiloUtenteCorrente.email_utente = txtEmailUtente.Text;
                profiloUtenteCorrente.utente_registrato = chkUtenteRegistrato.Checked;

                profiloUtenteCorrente.server_smtp = txtSmtpServer.Text;
                // The port text is converted by CUtility.ConvertiStringaInInt before being stored.
                profiloUtenteCorrente.porta_smtp = CUtility.ConvertiStringaInInt(txtSmtpPort.Text);
                profiloUtenteCorrente.utente_smtp = txtUserSmtp.Text;
                profiloUtenteCorrente.password_smtp = txtPasswordSmtp.Text;
                profiloUtenteCorrente.usa_tls_smtp = chkUsaSSL.Checked;
                profiloUtenteCorrente.nome_mittente_smtp = txtNomeMittentePec.Text;
                profiloUtenteCorrente.descrizione_smtp = txtDescrizioneAccountPec.Text;
                profiloUtenteCorrente.email_mittente_smtp = txtEmailMittentePec.Text;
                profiloUtenteCorrente.indirizzo_risposta_smtp = txtIndirizzoRispostaPec.Text;

                profiloUtenteCorrente.login_vmeet = txtLoginVmeet.Text;
                profiloUtenteCorrente.password_vmeet = txtPasswordVMeet.Text;
                profiloUtenteCorrente.login_tphone = txtLoginTPhone.Text;
                profiloUtenteCorrente.password_tphone = txtPasswordTPhone.Text;
                profiloUtenteCorrente.login_mrdoc = txtLoginMrDoc.Text;
                profiloUtenteCorrente.password_mrdoc = txtPasswordMrDoc.Text;
                profiloUtenteCorrente.login_qrtime = txtLoginQrTime.Text;
                profiloUtenteCorrente.password_qrtime = txtPasswordQrTime.Text;
                profiloUtenteCorrente.login_postalizzazione = txtLoginPostalizzazione.Text;
                profiloUtenteCorrente.password_postalizzazione = txtPasswordPostalizzazione.Text;
                // A selection without a string value is stored as null.
                profiloUtenteCorrente.url_postalizzazione = cmbPostalizzatore.SelectedValue as string;

                profiloUtenteCorrente.demo = chkDemo.Checked;
                profiloUtenteCorrente.data_inserimento = txtDataInserimento.Value;
                profiloUtenteCorrente.ragsoc_amm = txtRagioneSocialeAmm.Text;
                profiloUtenteCorrente.cf_piva_amm = txtCF_PivaAmm.Text;
                profiloUtenteCorrente.indirizzo_amm = txtIndirizzoAmm.Text;
                profiloUtenteCorrente.civico_amm = txtCivicoAmm.Text;
                profiloUtenteCorrente.cap_amm = txtCapAmm.Text;
                profiloUtenteCorrente.localita_amm = txtLocalitaAmm.Text;
                comuneSelezionato = cmbComuneAmm.SelectedItem as CComune_Italia;
                if (comuneSelezionato != null)
                {
                    profiloUtenteCorrente.comune_amm = comuneSelezionato.nome;
                    profiloUtenteCorrente.codice_istat_comune_amm = comuneSelezionato.codiceCatastale;
                }
                profiloUtenteCorrente.provincia_amm = txtProvinciaAmm.Text;
                profiloUtenteCorrente.email_amm = txtEmailAmm.Text;
                profiloUtenteCorrente.pec_amm = txtPecAmm.Text;
                profiloUtenteCorrente.telefono_amm = txtTelefonoAmm.Text;

                txtNomeProfilo.Focus();
                // Combo index to enum, the reverse of CaricaDatiProfilo: 0 Amministratore, 1
                // Delegato, 2 Fornitore.
                if (cmbTipoUtente.SelectedIndex == 1)
                {
                    profiloUtenteCorrente.tipologiaUtenzaEnum = TipologiaUtenza_Enum.Delegato;
                }
                else if (cmbTipoUtente.SelectedIndex == 0)
                {
                    profiloUtenteCorrente.tipologiaUtenzaEnum = TipologiaUtenza_Enum.Amministratore;
                }
                else if (cmbTipoUtente.SelectedIndex == 2)
                {
                    profiloUtenteCorrente.tipologiaUtenzaEnum = TipologiaUtenza_Enum.Fornitore;
                }

                // Guarantees that a licence manager exists after saving, built from the code and
                // password just stored.
                if (profiloUtenteCorrente.gestoreLicenza == null)
                {
                    profiloUtenteCorrente.gestoreLicenza = new CGestoreLicenze(profiloUtenteCorrente.codice_licenza, profiloUtenteCorrente.password_licenza, AppCaronte.Session.attivaGestioneLicenze);
                }

                // Se i campi amministratore del profilo sono stati modificati, propone di riportarli sui soggetti fiscali
                await RiportaModificheSuPrivacy();

                // This persists the propagated privacy data together with the profile, because the
                // prompt runs before the write.
                CComuniStatiche.SalvaConfigurazione();

                if (profiloUtenteCorrente.gestoreLicenza == null &
                    pAggiornaDatiLicenza &&
                    !string.IsNullOrEmpty(profiloUtenteCorrente.codice_licenza) &&
                    !string.IsNullOrEmpty(profiloUtenteCorrente.password_licenza))
                {
                    AggiornaLicenza(false);
                }
                // The grid is rebound so a new or renamed profile appears, and the row to reselect
                // is chosen by name: the saved name after an insert, otherwise the requested one.
                if (inserimento)
                    AggiornaBindingElencoProfili(pNomeProfiloDaSalvare);
                else if (!string.IsNullOrEmpty(pNomeProfiloDaSelezionare))
                    AggiornaBindingElencoProfili(pNomeProfiloDaSelezionare);
                else
                    AggiornaBindingElencoProfili();

                profiloUtenteCorrente.modificato = false;
            }
            catch (Exception ex)
            {
                // On an exception the warnings and form state are left untouched and only the KO
                // result reports the error.
                return new CEsitoOperazione
                {
                    codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                    esito = EsitoOperazioneEnum.KO,
                    descrizione = $"Errore imprevisto durante salvataggio profilo. {ex.Message}"
                };
            }

            // The warning icons are recomputed only after a successful save, and only when
            // pMostraWarnings is true.
            ResetWarningsTabs();
            if (pMostraWarnings)
                ImpostaWarningsSuTab();
            StatoForm = StatoFormEnum.Neutro;
            AbilitaSceltaProfili(true);

            return new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                esito = EsitoOperazioneEnum.OK,
                descrizione = "Profilo salvato correttamente"
            };

        }

        /// <summary>
        /// Manual version of the propagation offered on save: the user confirms, picks subjects and
        /// gets their administrator privacy data overwritten from the profile. Errors are shown,
        /// and the closing message follows in both cases.
        /// </summary>
        private async void cmdRiportaSuPrivacy_Click(object sender, EventArgs e)
        {
            if (!CUtility.CaronteMessageBox("Vuoi riportare i dati anagrafici di questa sezione del profilo\n\nnei dati privacy dei soggetti fiscali associati ?", "Riporta modifiche su privacy", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                return;
            }

            try
            {
                await RiportaDatiSuPrivacy();
            }
            catch (Exception ex)
            {
                CUtility.CaronteMessageBox($"Operazione completata con errori\n\n{ex}", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            CUtility.CaronteMessageBox("Operazione completata", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Fa scegliere i soggetti fiscali con dati privacy e vi riporta i dati anagrafici dell'amministratore del profilo
        /// </summary>
        private async Task RiportaDatiSuPrivacy()
        {
            // Nothing is shown when the profile has no subjects, or none with privacy data.
            if (profiloUtenteCorrente.listaCondominiAmministrati.Count == 0)
                return;

            if (profiloUtenteCorrente.listaCondominiAmministrati.Count(x => x.PresenzaDatiPrivacy) == 0)
                return;

            // The picker offers only subjects that both have privacy data and are editable, allows
            // several choices and starts with nothing preselected.
            List<CSoggettoFiscale> soggettiScelti = await new UcListaSoggettiFiscali(formRef, OperazioniDisponibiliEnum.nonDefinito, this)
            {
                listaProfili = new List<CConfigurazioneProfiloCaronte> { profiloUtenteCorrente },
                AttivaSelezione = true,
                AbilitaVerifica = false,
                DisabilitaCondominiSenzaLicenza = false,
                AbilitaIncollaDaExcel = false,
                SceltaUnicoElemento = false,
                listaCFSoggettiDaPreSelezionare = new List<string>(),
                DisattivaControlloServizi = true,
                SoggettiFiscaliDaMostrare = profiloUtenteCorrente.listaCondominiAmministrati.Where(x => x.PresenzaDatiPrivacy && x.modificabile).ToList()
            }.MostraForm();

            if (soggettiScelti == null || soggettiScelti.Count == 0)
                return;

            foreach (CSoggettoFiscale soggetto in soggettiScelti)
            {
                // Only the first responsible of type Amministratore is updated for each chosen
                // subject; subjects without one are skipped.
                CResponsabilePrivacy respPrivacy = soggetto.responsabili_privacy.FirstOrDefault(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.Amministratore);
                if (respPrivacy != null)
                {
                    respPrivacy.CopiaDatiDaProfilo(profiloUtenteCorrente);
                }
            }
        }

        /// <summary>
        /// Runs during every save, but asks the user only when an administrator field differs from
        /// its snapshot and the profile has subjects with privacy data.
        /// </summary>
        private async Task RiportaModificheSuPrivacy()
        {
            if (!AmministratoreFieldsModificati())
                return;

            if (profiloUtenteCorrente.listaCondominiAmministrati.Count == 0)
                return;

            if (profiloUtenteCorrente.listaCondominiAmministrati.Count(x => x.PresenzaDatiPrivacy) == 0)
                return;

            if (!CUtility.CaronteMessageBox("Sono state effettuate modifiche ai dati anagrafici del profilo.\n\nVuoi riportarle nei dati privacy dei soggetti fiscali associati?", "Riporta modifiche su privacy", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                return;

            await RiportaDatiSuPrivacy();
        }

        /// <summary>
        /// Rebinds the grid to a new BindingList over the session profile list, optionally
        /// reselecting a profile by name. The flag silences both row handlers throughout, and the
        /// finally block clears it even if rebinding throws; SelezionaProfiloConNome reloads the
        /// profile explicitly for that reason.
        /// </summary>
        private void AggiornaBindingElencoProfili(string pSelezionaProfiloConNome = "")
        {
            dataBindingProfiliInCorso = true;
            try
            {
                grdProfili.SuspendLayout();
                // The data source is cleared first so the grid rebuilds its rows from the new
                // list.
                grdProfili.DataSource = null;
                _bindingListProfili = new BindingList<CConfigurazioneProfiloCaronte>(AppCaronte.Session.settings.lstProfili);
                grdProfili.DataSource = _bindingListProfili;
                grdProfili.ResumeLayout();
                grdProfili.Refresh();
                if (!string.IsNullOrEmpty(pSelezionaProfiloConNome))
                {
                    SelezionaProfiloConNome(pSelezionaProfiloConNome);
                }
            }
            finally
            {
                dataBindingProfiliInCorso = false;
            }
        }
        /// <summary>
        /// After confirmation, removes the profile, persists, reloads the configuration through the
        /// host form and rebinds with no name. The profile then shown is whichever row the grid
        /// makes current.
        /// </summary>
        private async void cmdEliminaProfilo_Click(object sender, EventArgs e)
        {
            if (profiloUtenteCorrente != null)
            {
                if (!CUtility.CaronteMessageBox("Sei sicuro di voler eliminare il profilo utente '" + profiloUtenteCorrente.nome + "' ?", "Eliminazione profilo utente", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    return;
                }

                var t = AppCaronte.Session.settings.lstProfili.Remove(profiloUtenteCorrente);
                // Also removes any other entry with the same name, licence code and user email.
                AppCaronte.Session.settings.lstProfili.RemoveAll(x => x.nome == profiloUtenteCorrente.nome && x.codice_licenza == profiloUtenteCorrente.codice_licenza && x.email_utente == profiloUtenteCorrente.email_utente);
                CComuniStatiche.SalvaConfigurazione();
                await formRef.CaricaConfigurazione(false);
                AggiornaBindingElencoProfili("");
                CambiamentoProfilo(false);
            }
        }

        private async void cmdRicaricaDatiLicenze_Click(object sender, EventArgs e)
        {
            await formRef.RicaricaDatiLicenze(false);
        }

        /// <summary>
        /// Flipping the flag toggles the secret code between plain text ('\0') and masked ('*').
        /// </summary>
        private void cmdShowCodiceSegreto_Click(object sender, EventArgs e)
        {
            MostraCodiceSegreto = !MostraCodiceSegreto;
            txtCodiceSegreto.PasswordChar = MostraCodiceSegreto == true ? '\0' : '*';
        }

        /// <summary>
        /// Logs into the ADE portal, collects the subjects of every assigned work account and, if
        /// that succeeds, sends them to the CRM. The confirmation is asked before the null-profile
        /// check, and the configuration is saved whichever way the extraction ends.
        /// </summary>
        private async void cmdEstraiCondomini_Click(object sender, EventArgs e)
        {
            // Chiedo conferma all'utente
            if (!CUtility.CaronteMessageBox("Attenzione: questa operazione accederà a tutte le 'utenze di lavoro' associate all'account AdE di tipo 'incaricato' per prelevare i dati anagrafici attualmente presenti.\n\nL'operazione potrebbe richiedere alcuni minuti, a seconda del numero di incarichi presenti.\n\nSei sicuro di voler procedere?"
                , "Conferma"
                , MessageBoxButtons.YesNo
                , MessageBoxIcon.Information))
            {
                return;
            }

            if (profiloUtenteCorrente == null)
            {
                CUtility.CaronteMessageBox("Non risulta essere selezionato alcun profilo utente.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            CEsitoOperazione e2 = await FrmProgress.MostraFormConParametroOggetto<CConfigurazioneProfiloCaronte>("", "Recupero dati soggetti fiscali da portale AdE...", formRef.getForm(), profiloUtenteCorrente, formRef.EstraiCondominiEAggiornaDati);
            // Any outcome value above OK in the enum counts as failure, and the CRM send is
            // skipped.
            if (e2.esito > EsitoOperazioneEnum.OK)
            {
                CUtility.CaronteMessageBox("Si è verificato un errore durante l'estrazione dei soggetti fiscali presenti nel sito Agenzia delle Entrate.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Invio manuale dei condomini a CRM
                await FrmProgress.MostraFormConParametroOggettoEBool<CConfigurazioneProfiloCaronte>("", "Invio soggetti fiscali a Crm...", formRef.getForm(), profiloUtenteCorrente, false, formRef.InviaSoggettiACrm);
            }
            CComuniStatiche.SalvaConfigurazione();
        }

        /// <summary>
        /// Writes a template containing only the semicolon-separated header of the standard import
        /// layout, 13 columns from Nome to IBAN, then opens it with the program associated with
        /// .csv files.
        /// </summary>
        private void GenerazioneTemplateCSV()
        {
            var dialog = new SaveFileDialog();
            dialog.Filter = "CSV file (*.csv)|*.csv| All Files (*.*)|*.*";
            dialog.FileName = "ImportazioneSoggettiFiscali(Modello).csv";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string filePath = dialog.FileName;
                System.IO.StreamWriter writer = new System.IO.StreamWriter(filePath);
                writer.WriteLine("Nome;Codice Fiscale;Partita Iva;Codice Fiscale Legale Rappresentante;Presso;Indirizzo;Civico;CAP;Comune;Localita;Provincia;Nazione;IBAN");
                writer.Close();
                CUtility.ApriFileConProgrammaAssociato(dialog.FileName);
            }
        }

        /// <summary>
        /// Imports subjects from a CSV file in the standard layout into the current profile. Locked
        /// files and read errors stop the import; row-level errors are listed but do not stop the
        /// rows that succeeded.
        /// </summary>
        private async void cmdImportSoggettiDaCsv_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "csv files(*.csv)|*.csv|All files(*.*)|*.*";
            dialog.FileName = "ImportazioneSoggettiFiscali.csv";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // A file still open in another program is refused before reading.
                if (CUtility.IsFileLocked(dialog.FileName))
                {
                    CUtility.CaronteMessageBox("Il file: " + CUtility.StrRepeat(Environment.NewLine, 2) + dialog.FileName + CUtility.StrRepeat(Environment.NewLine, 2) + "E' attualmente in uso da un altro programma. Chiuderlo prima di importarlo.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                CEsitoOperazione<DataTable> getdt = CUtilityImport.LeggiCsvInDataTable_TracciatoStandard(dialog.FileName);
                if (!getdt.IsOk)
                {
                    CUtility.CaronteMessageBox(getdt.descrizione, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                int importati;

                // Rows are added to the current profile; errori_riga collects the messages for
                // rejected rows and importati counts the accepted ones.
                CEsitoOperazione<int> getEsitoImportazione = CUtilityImport.ImportazioneCondominiTracciatoStandard(getdt.datoAggiuntivo, profiloUtenteCorrente, out List<string> errori_riga, out importati);
                if (!getEsitoImportazione.IsOk)
                {
                    CUtility.CaronteMessageBox(getEsitoImportazione.descrizione, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (errori_riga.Count > 0)
                {
                    JR.Utils.GUI.Forms.FlexibleMessageBox.MAX_WIDTH_FACTOR = 0.7;
                    JR.Utils.GUI.Forms.FlexibleMessageBox.MAX_HEIGHT_FACTOR = 0.5;
                    JR.Utils.GUI.Forms.FlexibleMessageBox.Show("Si sono verificati alcuni errori, verificare formato del file csv:\n\n" + string.Join(Environment.NewLine, errori_riga.ToArray()), "Errori importazione CSV");
                }

                CUtility.CaronteMessageBox($"Importazione Completata\n\n" +
                $"Numero soggetti fiscali importati: {importati}", "Esito importazione",
                MessageBoxButtons.OK, errori_riga.Count > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);
                // The profile is saved even when nothing was imported; the subject grid is
                // refreshed only when at least one row was accepted.
                await this.SalvataggioProfilo(txtNomeProfilo.Text, false, profiloUtenteCorrente.nome);
                if (importati > 0)
                    this.AggiornaGridSoggettiFiscali();
            }
        }

        /// <summary>
        /// Same flow as the CSV import, but the table is read from an .xls file with the Excel
        /// reader and then passed to the same standard-layout importer.
        /// </summary>
        private async void cmdImportExcel_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Filter = "xls files(*.xls)|*.xls|All files(*.*)|*.*";
            dialog.FileName = "Elenco excel condomini PRIVACY.xls";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (CUtility.IsFileLocked(dialog.FileName))
                {
                    CUtility.CaronteMessageBox("Il file: " + CUtility.StrRepeat(Environment.NewLine, 2) + dialog.FileName + CUtility.StrRepeat(Environment.NewLine, 2) + "E' attualmente in uso da un altro programma. Chiuderlo prima di importarlo.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                CEsitoOperazione<DataTable> getdt = CUtilityImport.LeggiExcelInDataTable_TracciatoDylogGartevia(dialog.FileName, 0);
                if (!getdt.IsOk)
                {
                    CUtility.CaronteMessageBox(getdt.descrizione, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                int importati;

                CEsitoOperazione<int> getEsitoImportazione = CUtilityImport.ImportazioneCondominiTracciatoStandard(getdt.datoAggiuntivo, profiloUtenteCorrente, out List<string> errori_riga, out importati);
                if (!getEsitoImportazione.IsOk)
                {
                    CUtility.CaronteMessageBox(getEsitoImportazione.descrizione, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (errori_riga.Count > 0)
                {
                    JR.Utils.GUI.Forms.FlexibleMessageBox.MAX_WIDTH_FACTOR = 0.7;
                    JR.Utils.GUI.Forms.FlexibleMessageBox.MAX_HEIGHT_FACTOR = 0.5;
                    JR.Utils.GUI.Forms.FlexibleMessageBox.Show("Si sono verificati alcuni errori, verificare formato del file csv:\n\n" + string.Join(Environment.NewLine, errori_riga.ToArray()), "Errori importazione CSV");
                }

                CUtility.CaronteMessageBox($"Importazione Completata\n\n" +
                $"Numero soggetti fiscali importati: {importati}", "Esito importazione",
                MessageBoxButtons.OK, errori_riga.Count > 0 ? MessageBoxIcon.Warning : MessageBoxIcon.Information);

                await this.SalvataggioProfilo(txtNomeProfilo.Text, false, profiloUtenteCorrente.nome);
                if (importati > 0)
                    this.AggiornaGridSoggettiFiscali();
            }
        }

        /// <summary>
        /// Offers the template only after a Yes; otherwise nothing happens.
        /// </summary>
        private void cmdModelloImportCSV_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Se non conosci il formato del file Csv da importare, è possibile generare un modello di file csv da compilare. Vuoi farlo Ora?", "Importazione da file csv", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                GenerazioneTemplateCSV();
                return;
            }
        }
        #region pulsanti gestione profili
        /// <summary>
        /// Switches to the user tab before opening the wizard.
        /// </summary>
        private void cmdCreazioneNuovoProfilo_CLick(object sender, EventArgs e)
        {
            if (multiTab.SelectedPage != tabUtente)
                multiTab.SelectedPage = tabUtente;
            CreaNuovoProfilo();
        }

        /// <summary>
        /// Saves under the name in the box and reselects it, then confirms only on an OK result;
        /// validation errors are shown by the validator itself.
        /// </summary>
        private async void cmdSalvaProfilo_Click(object sender, EventArgs e)
        {
            var esito = await SalvataggioProfilo(txtNomeProfilo.Text, false, txtNomeProfilo.Text);
            if (esito.esito == EsitoOperazioneEnum.OK)
            {
                CUtility.CaronteMessageBox("Profilo utente '" + txtNomeProfilo.Text + "' salvato correttamente.", "Salvataggio profilo utente", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
        }
        private async void cmdCambiaNomeProfilo_Click(object sender, EventArgs e)
        {
            // The dialog starts with the current name. An empty result is refused, and
            // whitespace-only names pass that check. The duplicate check compares names
            // case-sensitively. The profile object is renamed before saving so the edit-mode
            // lookup in SalvataggioProfilo finds it under the new name.
            string sNuovoNomeProfilo = profiloUtenteCorrente.nome;
            if (CUtility.ShowInputDialog(ref sNuovoNomeProfilo, 400, 80, "Inserisci il nuovo nome del profilo") == System.Windows.Forms.DialogResult.OK)
            {
                // controlo che ci sia una stringa input
                if (string.IsNullOrEmpty(sNuovoNomeProfilo))
                {
                    CUtility.CaronteMessageBox("Il nome del profilo non può essere vuoto.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // controllo che il nome non sia già stato usato
                if (AppCaronte.Session.settings.lstProfili.Any(p => p.nome == sNuovoNomeProfilo))
                {
                    CUtility.CaronteMessageBox("Il nome del profilo è già presente.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // qui rinomino il profilo, assegnando un nuovo valore alla proprietà nome
                profiloUtenteCorrente.nome = sNuovoNomeProfilo;
                // ed aggiorno il campo del nome profilo
                txtNomeProfilo.Text = sNuovoNomeProfilo;
                // poi salvo il profilo con il nuovo nome è procedo con la selezione, più un refresh della griglia
                var esito = await SalvataggioProfilo(sNuovoNomeProfilo, false, sNuovoNomeProfilo);
            }
        }
        /// <summary>
        /// Controls write into the profile object only in SalvataggioProfilo, so clearing the flag
        /// and reloading the object restores the last saved values.
        /// </summary>
        private void cmdAnnulla_Click(object sender, EventArgs e)
        {
            if (!CUtility.CaronteMessageBox("Annullando si perderanno le modifiche non salvate.\n\r\n\rVuoi procedere comunque con l'annullamento delle modifiche?", "Annullamento modifiche profilo", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                return;
            }
            profiloUtenteCorrente.modificato = false;
            AggiornaBindingElencoProfili(profiloUtenteCorrente.nome);
            AbilitaSceltaProfili(true);

            CambiamentoProfilo(false);
            StatoForm = StatoFormEnum.Neutro;
            CambioStatoForm();
        }

        /// <summary>
        /// This only shows a message; no password change is performed.
        /// </summary>
        private async void cmdCambioPassword_Click(object sender, EventArgs e)
        {
            await Task.CompletedTask;
            CUtility.CaronteMessageBox("Funzionalità in fase di manutenzione", "Cambio password", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        /// <summary>
        /// Runs the ADE login test behind a progress form. When it succeeds and returns a real
        /// password expiry date (not DateTime.MinValue), that date is written to the form and the
        /// profile is saved without awaiting.
        /// </summary>
        private async void cmdVerificaCredenziali_Click(object sender, EventArgs e)
        {
            CEsitoOperazione esito = await FrmProgress.MostraForm("Titolo", "Verifica credenziali...", formRef.getForm(), VerificaCredenziali);
            string sMessaggio = "";
            MessageBoxIcon icona = MessageBoxIcon.Information;
            if (esito.esito == EsitoOperazioneEnum.OK)
            {
                sMessaggio = "Credenziali corrette.";
                icona = MessageBoxIcon.Information;

                object dt = esito.datoAggiuntivo;
                if (dt is DateTime && (DateTime)dt != DateTime.MinValue)
                {
                    txtDataScadenzaPassword.Value = (DateTime)dt;
                    ImpostaProfiloModificato();
                    SalvataggioProfilo(txtNomeProfilo.Text, false, profiloUtenteCorrente.nome);
                }
            }
            else
            {
                sMessaggio = esito.descrizione;
                icona = MessageBoxIcon.Error;
            }
            CUtility.CaronteMessageBox(sMessaggio, "Verifica credenziali", MessageBoxButtons.OK, icona);
        }

        /// <summary>
        /// The control values are read before the await. ConfigureAwait(false) means only the
        /// return runs after it, possibly off the UI thread. Exceptions become a KO outcome instead
        /// of propagating into the progress form.
        /// </summary>
        public async Task<CEsitoOperazione> VerificaCredenziali()
        {
            CEsitoOperazione esito = new CEsitoOperazione();
            try
            {
                TipoLoginEnum tipo = (chkUsaSPID.Checked == true ? TipoLoginEnum.SPID : TipoLoginEnum.Classico);
                esito = await formRef.VerificaCredenziali(txtLogin.Text, txtPassword.Text, txtPin.Text, tipo, true).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }
            return esito;
        }

        private async void cmdRichiediLicenza_Click(object sender, EventArgs e)
        {
            await Task.CompletedTask;
        }
        /// <summary>
        /// Returns an OK outcome without doing any work; cmdRegistrazione_Click treats that as a
        /// completed registration.
        /// </summary>
        private async Task<CEsitoOperazione> RegistraContatto()
        {
            var risultato = new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };
            await Task.CompletedTask;

            return risultato;
        }
        /// <summary>
        /// Requires a profile name, a valid email and the privacy box, then registers. After either
        /// branch the profile is marked registered and the page enable rules are reapplied,
        /// whatever message was shown.
        /// </summary>
        private async void cmdRegistrazione_Click(object sender, EventArgs e)
        {

            if (profiloUtenteCorrente.utente_registrato)
            {
                if (!CUtility.CaronteMessageBox("Il profilo utente risulta già registrato.\n\r\n\rVuoi comunque ripetere la registrazione?", "Attenzione", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    return;
                }
            }
            // The validator is reset to these three controls, and errors are anchored on the New
            // Profile button.
            validatore.Inizializza();
            validatore.AggiungiControllo(txtNomeProfilo);
            validatore.AggiungiControllo(txtEmailUtente);
            validatore.AggiungiControllo(chkPrivacy);
            validatore.ResettaStatoErrori();

            if (string.IsNullOrEmpty(txtNomeProfilo.Text.Trim()))
            {
                validatore.SetError(txtNomeProfilo, "Inserire il nome del profilo utente.", EsitoOperazioneEnum.KO);
            }

            if (string.IsNullOrEmpty(txtEmailUtente.Text.Trim()))
            {
                validatore.SetError(txtEmailUtente, "Inserire l'indirizzo email.", EsitoOperazioneEnum.KO);
            }

            if (!CUtility.EmailValida(txtEmailUtente.Text.Trim()))
            {
                validatore.SetError(txtEmailUtente, "L'indirizzo email non è formalmente valido.", EsitoOperazioneEnum.KO);
            }

            if (!chkPrivacy.Checked)
            {
                validatore.SetError(chkPrivacy, "Per favore conferma di aver letto l'informativa sulla privacy.", EsitoOperazioneEnum.KO);
            }

            if (validatore.StatoErrore == EsitoOperazioneEnum.KO)
            {
                validatore.MostraErrori(cmdNuovoProfilo);
                return;
            }


            // With licence management active the contact goes through the progress form, and
            // Stato_OK is reported as "already registered". Otherwise completion is announced
            // directly.
            if (AppCaronte.Session.attivaGestioneLicenze)
            {
                CEsitoOperazione esito = await FrmProgress.MostraForm("Registrazione", "Registrazione contatto...", formRef.getForm(), RegistraContatto);
                string sMessaggio = "";
                MessageBoxIcon icona = MessageBoxIcon.Information;
                if (esito.esito == EsitoOperazioneEnum.OK)
                {
                    sMessaggio = "Registrazione completata";
                    icona = MessageBoxIcon.Information;

                }
                else if (esito.esito == EsitoOperazioneEnum.Stato_OK)
                {
                    sMessaggio = "Il contatto risulta già registrato, registrazione completata.";
                    icona = MessageBoxIcon.Warning;
                }
                else
                {
                    sMessaggio = esito.descrizione;
                    icona = MessageBoxIcon.Error;
                }
                MessageBox.Show(sMessaggio, "Registrazione", MessageBoxButtons.OK, icona);
            }
            else
            {
                MessageBox.Show("Registrazione completata", "Registrazione", MessageBoxButtons.OK, MessageBoxIcon.Information);
                chkUtenteRegistrato.Checked = true;
                profiloUtenteCorrente.utente_registrato = true;
            }
            chkUtenteRegistrato.Checked = true;
            profiloUtenteCorrente.utente_registrato = true;
            AbilitaPagineInBaseAStato();
        }

        /// <summary>
        /// Runs the CRM import behind a progress form; its outcome is not inspected here.
        /// </summary>
        private async void cmdImportaDaCRM_Click(object sender, EventArgs e)
        {
            await FrmProgress.MostraForm("", "Importazione soggetti da Crm...", formRef.getForm(), CaricaListaSoggettiDaCrm);
        }

        /// <summary>
        /// Fetches new subjects for the current profile from the CRM when licence management is
        /// active for it. The configuration is then saved and the subject grid refreshed. Errors
        /// are returned as the outcome, and are also shown in debug mode.
        /// </summary>
        public async Task<CEsitoOperazione> CaricaListaSoggettiDaCrm()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.OK);

            try
            {
                if (profiloUtenteCorrente == null)
                {
                    CUtility.CaronteMessageBox("Non risulta selezionato un profilo utente.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return esito;
                }

                if (profiloUtenteCorrente.gestoreLicenza != null &&
                    profiloUtenteCorrente.gestoreLicenza.attivaGestioneLicenze)
                {
                    // The option blocking CRM reception is switched off for this fetch only, after
                    // the user agrees, and restored in the finally block. For example, true before
                    // the call gives false during the fetch and true again afterwards, even if the
                    // fetch throws.
                    bool valoreOriginaleDisabilitaRicSoggCrm = AppCaronte.Session.settings.DisabilitaRicezioneSoggettiDaCrm;

                    if (valoreOriginaleDisabilitaRicSoggCrm)
                    {
                        if (!CUtility.CaronteMessageBox("Nelle opzioni generali di " + CIstanzaScraping.nomeProdotto + " è attiva l'opzione\nche disabilita la ricezione dei soggetti dal crm.\n\nPer attivare la possibilità di ricevere i soggetti dal crm\nandare in schermata Opzioni e disattivare l'opzione 'Disabilita ricezione soggetti fiscali da crm'\n\nVuoi comunque ricevere i soggetti dal crm?",
                                        "Attenzione", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                        {
                            return esito;
                        }
                        else
                            AppCaronte.Session.settings.DisabilitaRicezioneSoggettiDaCrm = false;
                    }

                    txtRagioneSociale.Text = profiloUtenteCorrente.gestoreLicenza.datiLicenza.ragioneSociale;

                    await Task.Delay(500);
                    List<CSoggettoFiscale> t = new();
                    try
                    {

                        formRef.MostraNascondiSpinner(true, "Aggiorna Lista Condomini...");

                        t = await profiloUtenteCorrente.gestoreLicenza.AggiornaListaCondominiDaCrm(profiloUtenteCorrente);
                    }
                    finally
                    {
                        AppCaronte.Session.settings.DisabilitaRicezioneSoggettiDaCrm = valoreOriginaleDisabilitaRicSoggCrm;
                        formRef.MostraNascondiSpinner(false, "");
                    }
                    // Only a non-empty result is announced; no result or zero new subjects ends
                    // silently.
                    if (t != null && t.Count > 0)
                    {
                        CUtility.CaronteMessageBox("Sono stati trovati " + t.Count + " nuovi soggetti fiscali associati al profilo utente.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                CComuniStatiche.SalvaConfigurazione();
                AggiornaGridSoggettiFiscali();
            }
            catch (Exception ex)
            {
                if (CIstanzaScraping.modalitaDebug)
                    CUtility.CaronteMessageBox(ex.Message, "Errore imprevisto in CaricaListaSoggettiDaCrm", MessageBoxButtons.OK, MessageBoxIcon.Error);
                esito.AssegnaEsitoDaEccezione(ex);
            }
            return esito;
        }

        /// <summary>
        /// Sends the current profile's subjects to the CRM through the host form behind a progress
        /// form, passing the current profile as is.
        /// </summary>
        private async void cmdInviaCrm_Click(object sender, EventArgs e)
        {
            await FrmProgress.MostraFormConParametroOggettoEBool(
                "",
                 "Invio soggetti fiscali a Crm...",
                 formRef.getForm(),
                 profiloUtenteCorrente,
                 false, // falso = relativo ai condomini, nuovi condomini e aggiornamenti non vengono attivati
                 formRef.InviaSoggettiACrm);
        }

        /// <summary>
        /// Same show/hide toggle as the other password buttons, for the SMTP password.
        /// </summary>
        private void cmdShowPasswordSmtp_Click(object sender, EventArgs e)
        {
            MostraPassworSmtp = !MostraPassworSmtp;
            txtPasswordSmtp.PasswordChar = MostraPassworSmtp == true ? '\0' : '*';
        }

        /// <summary>
        /// Validates the mail settings, asks for a recipient and sends a test message behind a
        /// progress form. A blank recipient ends without a message; an invalid one shows a warning.
        /// </summary>
        private async void cmdInviaMessaggioProva_Click(object sender, EventArgs e)
        {
            if (ValidazionePreInvioPecProva() == false)
            {
                return;
            }
            string emailDestinatario = "";
            if (CUtility.ShowInputDialog(ref emailDestinatario, 400, 80, "Inserisci l'email destinatario") != DialogResult.OK)
                return;
            if (string.IsNullOrWhiteSpace(emailDestinatario))
            { }
            else if (!CUtility.EmailValida(emailDestinatario))
            {
                CUtility.CaronteMessageBox("Email non valida.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                string emaildest = emailDestinatario;
                // The recipient is used as both To and CC. The sender, subject and SMTP values are
                // read and trimmed from the boxes inside the callback, so they reflect the form at
                // send time.
                var risultato = await FrmProgress.MostraForm("", "Invio messaggio di prova...", formRef.getForm(), async (cancellationToken) =>
                {
                    CGestoreInvioEmail gestoreEmail = new CGestoreInvioEmail();

                    string email_destinatario = emaildest;
                    string email_destinatario_cc = emaildest;
                    string email_mittente = txtEmailMittentePec.Text.Trim();
                    string message_subject = txtDescrizioneAccountPec.Text.Trim();
                    string smtp_server = txtSmtpServer.Text.Trim();
                    string smtp_port = txtSmtpPort.Text.Trim();
                    string smtp_user = txtUserSmtp.Text.Trim();
                    string smpt_password = txtPasswordSmtp.Text.Trim();

                    return await gestoreEmail.InviaMessaggioProva(email_destinatario, email_destinatario_cc, email_mittente, message_subject, smtp_server, smtp_port, chkUsaSSL.Checked, smtp_user, smpt_password, cancellationToken);
                });
                CUtility.CaronteMessageBox(risultato, 300, false);
            }
        }

        /// <summary>
        /// Defaults the account description to the server name, but only while the description is
        /// blank.
        /// </summary>
        private void txtSmtpServer_Leave(object sender, EventArgs e)
        {
            if (txtDescrizioneAccountPec.Text.Trim() == "")
            {
                txtDescrizioneAccountPec.Text = txtSmtpServer.Text;
            }
        }

        /// <summary>
        /// When the sender name is blank, the SMTP user is copied into sender email, sender name
        /// and reply-to address. A sender name already filled in leaves all three untouched.
        /// </summary>
        private void txtUserSmtp_Leave(object sender, EventArgs e)
        {
            if (txtNomeMittentePec.Text.Trim() == "")
            {
                txtEmailMittentePec.Text = txtUserSmtp.Text;
                txtNomeMittentePec.Text = txtUserSmtp.Text;
                txtIndirizzoRispostaPec.Text = txtUserSmtp.Text;
            }
        }

        /// <summary>
        /// Copies the sender email into the name and reply-to boxes, each only when that box is
        /// blank.
        /// </summary>
        private void txtEmailMittentePec_Leave(object sender, EventArgs e)
        {
            if (txtNomeMittentePec.Text.Trim() == "")
            {
                txtNomeMittentePec.Text = txtEmailMittentePec.Text;
            }
            if (txtIndirizzoRispostaPec.Text.Trim() == "")
            {
                txtIndirizzoRispostaPec.Text = txtEmailMittentePec.Text;
            }
        }
        /// <summary>
        /// Offers to save pending edits and remembers the profile name for the next opening. It
        /// returns true regardless of the save result, so closing is never blocked.
        /// </summary>
        protected override async Task<bool> Closing()
        {
            await Task.CompletedTask;
            if (profiloUtenteCorrente != null)
            {
                await VerificaESalvaSeProfiloHaModifiche();
                formRef.UltimoNomeProfiloScelto = profiloUtenteCorrente.nome;
            }
            return true;
        }

        #region botoni mostra password
        /// <summary>
        /// The eight handlers in this region share one pattern: flip the box's flag, then show the
        /// text ('\0') when it is true or mask it ('*') when it is false.
        /// </summary>
        private void cmdShowLoginVmeet_Click(object sender, EventArgs e)
        {
            MostraLoginVmeet = !MostraLoginVmeet;
            txtLoginVmeet.PasswordChar = MostraLoginVmeet == true ? '\0' : '*';
        }

        private void cmdShowPasswordVMEET_Click(object sender, EventArgs e)
        {
            MostraPasswordVmeet = !MostraPasswordVmeet;
            txtPasswordVMeet.PasswordChar = MostraPasswordVmeet == true ? '\0' : '*';
        }

        private void cmdShowLoginTPhone_Click(object sender, EventArgs e)
        {
            MostraLoginTPhone = !MostraLoginTPhone;
            txtLoginTPhone.PasswordChar = MostraLoginTPhone == true ? '\0' : '*';
        }

        private void cmdPasswordTPhone_Click(object sender, EventArgs e)
        {
            MostraPasswordTPhone = !MostraPasswordTPhone;
            txtPasswordTPhone.PasswordChar = MostraPasswordTPhone == true ? '\0' : '*';
        }

        private void cmdShowLoginMrDoc_Click(object sender, EventArgs e)
        {
            MostraLoginMrDoc = !MostraLoginMrDoc;
            txtLoginMrDoc.PasswordChar = MostraLoginMrDoc == true ? '\0' : '*';
        }

        private void cmdShowPasswordMrDoc_Click(object sender, EventArgs e)
        {
            MostraPasswordMrDoc = !MostraPasswordMrDoc;
            txtPasswordMrDoc.PasswordChar = MostraPasswordMrDoc == true ? '\0' : '*';
        }

        private void cmdShowLoginQrTime_Click(object sender, EventArgs e)
        {
            MostraLoginQrTime = !MostraLoginQrTime;
            txtLoginQrTime.PasswordChar = MostraLoginQrTime == true ? '\0' : '*';
        }

        private void cmdShowPasswordQrTime_Click(object sender, EventArgs e)
        {
            MostraPasswordQrTime = !MostraPasswordQrTime;
            txtPasswordQrTime.PasswordChar = MostraPasswordQrTime == true ? '\0' : '*';
        }
        #endregion

        /// <summary>
        /// After confirmation, copies the billing data into the administrator fields. The change
        /// handlers mark the profile as modified, and the next save sees the fields differ from
        /// their snapshot and offers privacy propagation.
        /// </summary>
        private void cmdCopiaDaDatiLicenza_Click(object sender, EventArgs e)
        {
            if (!CUtility.CaronteMessageBox("Questa operazione copierà tutti i dati\n\n  da 'Dati licenza'\n  in 'Dati anagrafici utente'\n\nVuoi procedere?", "Conferma operazione", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                return;
            }

            txtRagioneSocialeAmm.Text = txtRagioneSociale.Text;
            txtCF_PivaAmm.Text = txtCF_Piva_Fatturazione.Text;
            txtIndirizzoAmm.Text = txtIndirizzoFatturazione.Text;
            txtCivicoAmm.Text = txtCivicoFatturazione.Text;
            txtCapAmm.Text = txtCapFatturazione.Text;
            // The municipality is copied only when the billing combo has a selected code.
            string codiceComune = cmbComunePerFatturazione.SelectedValue?.ToString();
            if (!string.IsNullOrEmpty(codiceComune))
            {
                CIstanzaScraping.ComuniItaliaImpostaSelectedItem(cmbComuneAmm, CIstanzaScraping.getComuneDaCodiceCatastale(codiceComune));
            }
            txtLocalitaAmm.Text = txtLocalitaFatturazione.Text;
            txtProvinciaAmm.Text = txtProvinciaFatturazione.Text;
            txtEmailAmm.Text = txtEmailFatturazione.Text;
            txtTelefonoAmm.Text = txtTelefonoFatturazione.Text;
            txtPecAmm.Text = txtPecFatturazione.Text;
        }

        // =====================================================================
        // GENERAZIONE FILE CSV PER GECO
        // =====================================================================
        private void cmdExportPerGeco_Click(object sender, EventArgs e)
        {
            // lista dei condomini del profilo da esportare per GECO
            List<CCondominioCSV> listaCondomini = new List<CCondominioCSV>();
            // Reads the backing field directly, so the tab visibility is not touched.
            var profiloConfigurato = this._profiloUtenteCorrente;

            foreach (CSoggettoFiscale sogg in profiloConfigurato.listaCondominiAmministrati)
            {
                // One CSV row per administered subject. The code is "C" plus the tax code, for
                // example "C01234567890". The administrator is the profile's company name, and the
                // cash and fund names are fixed texts.
                CCondominioCSV condominio = new CCondominioCSV
                {
                    codice = "C" + sogg.cf_piva,
                    amministratore = profiloConfigurato.ragsoc_amm,
                    tipo = "",
                    nome = sogg.nome,
                    c_fisc = sogg.cf_piva,
                    indirizzo = sogg.indirizzo,
                    civico = sogg.civico,
                    cap = sogg.cap,
                    comune = sogg.comune,
                    provincia = sogg.provincia,
                    nome_cassa1 = "Cassa Contanti presso amministratore",
                    nome_fondo1 = "Fondo Accantonamento"
                };
                listaCondomini.Add(condominio);
            }

            var dialog = new SaveFileDialog();
            dialog.Filter = "CSV files|*.csv";
            dialog.Title = "Seleziona il file CSV in cui esportare i dati";
            dialog.FileName = "Condomini.csv";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string filePath = dialog.FileName;
                // The file is written with ';' as separator; a non-OK result is shown and ends the
                // export.
                CEsitoOperazione esito = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(listaCondomini, filePath, ";");
                if (!esito.IsOk)
                {
                    CUtility.CaronteMessageBox("Errore durante l'esportazione dei dati per Geco: " + esito.descrizione, "Errore esportazione dati", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                CUtility.CaronteMessageBox("Esportazione completata senza errori.", "Esportazione dati", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #region "validazione"
        /// <summary>
        /// Disposes the designer component container before the base class cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// First checks the profile name and the registered state, stopping on either. It then runs
        /// the licence and registry checks, which reinitialise the validator, so the returned value
        /// reflects those later checks.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            validatore.Inizializza();
            validatore.AggiungiControllo(txtNomeProfilo);
            validatore.AggiungiControllo(chkUtenteRegistrato);
            validatore.ResettaStatoErrori();

            if (string.IsNullOrEmpty(txtNomeProfilo.Text.Trim()))
            {
                validatore.SetError(txtNomeProfilo, "Inserire il nome del profilo", EsitoOperazioneEnum.KO);
            }

            if (!chkUtenteRegistrato.Checked)
            {
                // The registration error is attached to the name box because the registered
                // checkbox is hidden outside debug mode.
                validatore.SetError(txtNomeProfilo, "E' necessario registrarsi.", EsitoOperazioneEnum.KO);
            }
            if (validatore.StatoErrore == EsitoOperazioneEnum.KO)
            {
                validatore.MostraErrori(cmdSalvaProfilo);
                return false;
            }
            if (ValidazioneDatiLicenzaEUtente(false).IsOk == false)
            {
                validatore.MostraErrori(cmdSalvaProfilo);
            }

            if (validatore.StatoErrore == EsitoOperazioneEnum.KO)
            {
                validatore.MostraErrori(cmdSalvaProfilo);
            }
            return validatore.StatoErrore == EsitoOperazioneEnum.OK;
        }
        /// <summary>
        /// Checks billing data and administrator data: required texts, formal tax code or VAT
        /// number, a real municipality selection, email format, and PEC format when filled. The
        /// outcome's state and text are both taken from the validator at the end.
        /// </summary>
        private CEsitoOperazione ValidazioneDatiLicenzaEUtente(bool pMostraErroriAVideo = true, bool pMostraWarnings = true)
        {
            var esito = new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };
            validatore.Inizializza();
            validatore.AggiungiControllo(txtRagioneSociale);
            validatore.AggiungiControllo(txtCF_Piva_Fatturazione);
            validatore.AggiungiControllo(txtIndirizzoFatturazione);
            validatore.AggiungiControllo(cmbComunePerFatturazione);
            validatore.AggiungiControllo(txtCapFatturazione);
            validatore.AggiungiControllo(txtProvinciaFatturazione);

            // The email, PEC and phone checks further down run for every brand; this condition
            // changes only which controls are registered with the validator.
            if (AppCaronte.Session.Brand != EnumBrandSoftware.Gartevia)
            {
                // E' necessario perchè questo brand non utilizza email, pec o telefono nei dati di fatturazione, così da non dare noia all'utente
                validatore.AggiungiControllo(txtEmailFatturazione);
                validatore.AggiungiControllo(txtPecFatturazione);
                validatore.AggiungiControllo(txtTelefonoFatturazione);
            }

            validatore.AggiungiControllo(txtRagioneSocialeAmm);
            validatore.AggiungiControllo(txtCF_PivaAmm);
            validatore.AggiungiControllo(txtIndirizzoAmm);
            validatore.AggiungiControllo(cmbComuneAmm);
            validatore.AggiungiControllo(txtCapAmm);
            validatore.AggiungiControllo(txtProvinciaAmm);
            if (AppCaronte.Session.Brand != EnumBrandSoftware.Gartevia)
            {
                // E' necessario perchè questo brand non utilizza email, pec o telefono nei dati di fatturazione, così da non dare noia all'utente
                validatore.AggiungiControllo(txtEmailAmm);
                validatore.AggiungiControllo(txtPecAmm);
                validatore.AggiungiControllo(txtTelefonoAmm);
            }


            validatore.ResettaStatoErrori();

            if (string.IsNullOrEmpty(txtRagioneSociale.Text.Trim()))
            {
                validatore.SetError(txtRagioneSociale, "Inserire la ragione sociale in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }

            if (string.IsNullOrEmpty(txtCF_Piva_Fatturazione.Text.Trim()))
            {
                validatore.SetError(txtCF_Piva_Fatturazione, "Inserire codice fiscale o partita iva in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }
            else
            {
                if (!CUtility.VerificaFormaleCfPiva(txtCF_Piva_Fatturazione.Text).IsOk)
                {
                    validatore.SetError(txtCF_Piva_Fatturazione, "Il codice fiscale numerico / partita iva non è formalmente corretto.", EsitoOperazioneEnum.KO);
                }
            }

            if (string.IsNullOrEmpty(txtIndirizzoFatturazione.Text.Trim()))
            {
                validatore.SetError(txtIndirizzoFatturazione, "Inserire indirizzo in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }
            // The combo must hold an actual CComune_Italia object; typed text that matches nothing
            // fails.
            if (!(cmbComunePerFatturazione.SelectedItem is CComune_Italia))
            {
                validatore.SetError(cmbComunePerFatturazione, "Inserire il comune in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtCapFatturazione.Text.Trim()))
            {
                validatore.SetError(txtCapFatturazione, "Inserire cap in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtProvinciaFatturazione.Text.Trim()))
            {
                validatore.SetError(txtProvinciaFatturazione, "Inserire provincia in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtEmailFatturazione.Text.Trim()))
            {
                validatore.SetError(txtEmailFatturazione, "Inserire email in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }
            else
            {
                if (!CUtility.EmailValida(txtEmailFatturazione.Text))
                {
                    validatore.SetError(txtEmailFatturazione, "Email non valida.", EsitoOperazioneEnum.KO);
                }
            }
            // PEC is optional, but a filled-in value must be a valid email address.
            if (!string.IsNullOrEmpty(txtPecFatturazione.Text.Trim()))
            {
                if (!CUtility.EmailValida(txtPecFatturazione.Text))
                {
                    validatore.SetError(txtPecFatturazione, "Pec non valida.", EsitoOperazioneEnum.KO);
                }
            }
            if (string.IsNullOrEmpty(txtTelefonoFatturazione.Text.Trim()))
            {
                validatore.SetError(txtTelefonoFatturazione, "Inserire telefono in 'Dati licenza'", EsitoOperazioneEnum.KO);
            }



            if (string.IsNullOrEmpty(txtRagioneSocialeAmm.Text.Trim()))
            {
                validatore.SetError(txtRagioneSocialeAmm, "Inserire la ragione sociale in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }

            if (string.IsNullOrEmpty(txtCF_PivaAmm.Text.Trim()))
            {
                validatore.SetError(txtCF_PivaAmm, "Inserire codice fiscale o partita iva in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }
            else
            {
                if (!CUtility.VerificaFormaleCfPiva(txtCF_PivaAmm.Text).IsOk)
                {
                    validatore.SetError(txtCF_PivaAmm, "Il codice fiscale numerico / partita iva non è formalmente corretto.", EsitoOperazioneEnum.KO);
                }
            }

            if (string.IsNullOrEmpty(txtIndirizzoAmm.Text.Trim()))
            {
                validatore.SetError(txtIndirizzoAmm, "Inserire indirizzo in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }
            if (!(cmbComuneAmm.SelectedItem is CComune_Italia))
            {
                validatore.SetError(cmbComuneAmm, "Inserire il comune in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtCapAmm.Text.Trim()))
            {
                validatore.SetError(txtCapAmm, "Inserire cap in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtProvinciaAmm.Text.Trim()))
            {
                validatore.SetError(txtProvinciaAmm, "Inserire provincia in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtEmailAmm.Text.Trim()))
            {
                validatore.SetError(txtEmailAmm, "Inserire email in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }
            else
            {
                if (!CUtility.EmailValida(txtEmailAmm.Text))
                {
                    validatore.SetError(txtEmailAmm, "Email non valida.", EsitoOperazioneEnum.KO);
                }
            }
            if (!string.IsNullOrEmpty(txtPecAmm.Text.Trim()))
            {
                if (!CUtility.EmailValida(txtPecAmm.Text))
                {
                    validatore.SetError(txtPecAmm, "Pec non valida.", EsitoOperazioneEnum.KO);
                }
            }
            if (string.IsNullOrEmpty(txtTelefonoAmm.Text.Trim()))
            {
                validatore.SetError(txtTelefonoAmm, "Inserire telefono in 'Dati anagrafici dell'utente'", EsitoOperazioneEnum.KO);
            }





            if (pMostraErroriAVideo && validatore.StatoErrore == EsitoOperazioneEnum.KO)
            {
                validatore.MostraErrori(cmdSalvaProfilo);
            }
            string sErrori = validatore.GetErrori();
            if (!string.IsNullOrEmpty(sErrori))
            {
                esito.esito = EsitoOperazioneEnum.KO;
                esito.descrizione = sErrori;
            }

            esito.esito = validatore.StatoErrore;
            esito.descrizione = validatore.GetErrori();
            return esito;
        }


        /// <summary>
        /// Shared login/password check for the service tabs. Both values are required, and
        /// whitespace anywhere is rejected; for example "ab cd" fails. Errors are shown only when
        /// pMostraErroriAVideo is true.
        /// </summary>
        private CEsitoOperazione ValidazioneUtentePasswordGenerico(TextBox pControlloUtente, TextBox pControlloPassword, bool pMostraErroriAVideo = true, bool pMostraWarnings = true)
        {
            var esito = new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };
            validatore.Inizializza();
            validatore.ResettaStatoErrori();
            validatore.AggiungiControllo(pControlloUtente);
            validatore.AggiungiControllo(pControlloPassword);


            if (string.IsNullOrEmpty(pControlloUtente.Text.Trim()))
            {
                validatore.SetError(pControlloUtente, "Inserire il nome utente", EsitoOperazioneEnum.KO);
            }
            else
            {
                // Verifica che non ci siano spazi nel login
                if (pControlloUtente.Text.Any(x => char.IsWhiteSpace(x)) == true)
                {
                    validatore.SetError(pControlloUtente, "Il nome utente non deve contenere spazi.", EsitoOperazioneEnum.KO);
                }
            }

            if (string.IsNullOrEmpty(pControlloPassword.Text.Trim()))
            {
                validatore.SetError(pControlloPassword, "Inserire la password", EsitoOperazioneEnum.KO);
            }
            else
            {
                // Verifica che non ci siano spazi nella password
                if (pControlloPassword.Text.Any(x => char.IsWhiteSpace(x)) == true)
                {
                    validatore.SetError(pControlloPassword, "La password non deve contenere spazi.", EsitoOperazioneEnum.KO);
                }
            }

            if (pMostraErroriAVideo && validatore.StatoErrore == EsitoOperazioneEnum.KO)
            {
                validatore.MostraErrori(cmdSalvaProfilo);
            }
            string sErrori = validatore.GetErrori();
            if (!string.IsNullOrEmpty(sErrori))
            {
                esito.esito = EsitoOperazioneEnum.KO;
                esito.descrizione = sErrori;
            }

            esito.esito = validatore.StatoErrore;
            esito.descrizione = validatore.GetErrori();
            return esito;
        }

        /// <summary>
        /// Checks the ADE credentials. Classic login needs login, password and PIN without
        /// whitespace; SPID needs only the login.
        /// </summary>
        private CEsitoOperazione ValidazioneCredenzialiADE(bool pMostraErroriAVideo = true, bool pMostraWarnings = true)
        {
            var esito = new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.NoErroreSpecifico,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };
            validatore.Inizializza();
            validatore.ResettaStatoErrori();
            validatore.AggiungiControllo(txtLogin);
            validatore.AggiungiControllo(txtPassword);
            validatore.AggiungiControllo(txtPin);

            if (chkUsaSPID.Checked == false)
            {

                if (string.IsNullOrEmpty(txtLogin.Text.Trim()))
                {
                    validatore.SetError(txtLogin, "Inserire il nome utente per l'accesso all'ADE (Codice Fiscale/Nome Utente Fisconline/Entratel)", EsitoOperazioneEnum.KO);
                }
                else
                {
                    if (txtLogin.Text.Any(x => char.IsWhiteSpace(x)) == true)
                    {
                        validatore.SetError(txtLogin, "Il nome utente non deve contenere spazi.", EsitoOperazioneEnum.KO);
                    }
                }

                if (string.IsNullOrEmpty(txtPassword.Text.Trim()))
                {
                    validatore.SetError(txtPassword, "Inserire la password per l'accesso all'ADE", EsitoOperazioneEnum.KO);
                }
                else
                {
                    if (txtPassword.Text.Any(x => char.IsWhiteSpace(x)) == true)
                    {
                        validatore.SetError(txtPassword, "La password non deve contenere spazi.", EsitoOperazioneEnum.KO);
                    }
                }
                if (string.IsNullOrEmpty(txtPin.Text.Trim()))
                {
                    validatore.SetError(txtPin, "Inserire il Codice PIN per l'accesso all'ADE", EsitoOperazioneEnum.KO);
                }
                else
                {
                    if (txtPin.Text.Any(x => char.IsWhiteSpace(x)) == true)
                    {
                        validatore.SetError(txtPin, "Il pin non deve contenere spazi.", EsitoOperazioneEnum.KO);
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(txtLogin.Text.Trim()))
                {
                    validatore.SetError(txtLogin, "Anche in caso di accesso con SPID è comunque necessario inserire il nome utente ADE (Codice Fiscale/Nome Utente Fisconline/Entratel)", EsitoOperazioneEnum.KO);
                }
                else
                {
                    if (txtLogin.Text.Any(x => char.IsWhiteSpace(x)) == true)
                    {
                        validatore.SetError(txtLogin, "Il nome utente non deve contenere spazi.", EsitoOperazioneEnum.KO);
                    }
                }
            }

            if (pMostraErroriAVideo && validatore.StatoErrore == EsitoOperazioneEnum.KO)
            {
                validatore.MostraErrori(cmdSalvaProfilo);
            }
            string sErrori = validatore.GetErrori();
            if (!string.IsNullOrEmpty(sErrori))
            {
                esito.esito = EsitoOperazioneEnum.KO;
                esito.descrizione = sErrori;
            }

            // The secret code tip for CAF/Commercialista profiles appears only when the
            // credentials themselves are valid. ImpostaWarningsSuTab passes only the first
            // argument, so this message box can also appear whenever the warnings are refreshed.
            if (pMostraWarnings &&
                validatore.StatoErrore == EsitoOperazioneEnum.OK &&
                profiloUtenteCorrente.tipologiaUtenzaEnum == TipologiaUtenza_Enum.Delegato &&
                string.IsNullOrEmpty(txtCodiceSegreto.Text.Trim()))
            {
                string sTitolo = "Suggerimento per accesso come delegato";
                MessageBox.Show("Nel caso di tipologia 'CAF / Commercialista' ti suggeriamo di inserire anche il codice segreto, in quanto sarà necessario per l'accesso al cassetto fiscale di un soggetto, come delegato.", sTitolo, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            esito.esito = validatore.StatoErrore;
            esito.descrizione = validatore.GetErrori();
            return esito;
        }

        /// <summary>
        /// Metodo finale per impostare il colore del bordo dei TextBox e icone dei TabPage in caso ci sia roba che manca alla compilazione
        /// </summary>
        private void ImpostaWarningsSuTab()
        {
            // Clears the icons, then runs each validation in turn with on-screen errors off and
            // keeps its result in a local, because the next validation resets the shared
            // validator. Failed areas get a warning icon and tooltip on their tab.
            ResetWarningsTabs();

            var esitoAutenticazioneAde = ValidazioneCredenzialiADE(false);
            if (ValidazioneDatiLicenzaEUtente(false).IsOk == false)
            {
                SetWarningTab(tabLicenza, "Verificare di aver completato tutti i dati necessari.");
            }

            var EsitoSettingsMail = ValidazionePreInvioPecProva(false, false);
            var esitoVmeet = ValidazioneUtentePasswordGenerico(txtLoginVmeet, txtPasswordVMeet, false);
            var esitoTPhone = ValidazioneUtentePasswordGenerico(txtLoginTPhone, txtPasswordTPhone, false);
            var esitoMrDoc = ValidazioneUtentePasswordGenerico(txtLoginMrDoc, txtPasswordMrDoc, false);
            var esitoQrTime = ValidazioneUtentePasswordGenerico(txtLoginQrTime, txtPasswordQrTime, false);
            // per la postalizzazione l'obbligatorietà dipende alla scelta del Postalizzatore
            CEsitoOperazione esitoPostalizzato = new CEsitoOperazione(EsitoOperazioneEnum.OK);
            // Postal credentials are checked only when a postal service is selected; with none
            // selected they count as OK.
            if (string.IsNullOrEmpty(cmbPostalizzatore.SelectedValue as string) == false)
                esitoPostalizzato = ValidazioneUtentePasswordGenerico(txtLoginPostalizzazione, txtPasswordPostalizzazione, false);

            // The credential and subject warnings are also gated by the profile's
            // avviso_credenziali and avviso_soggetti settings.
            if (esitoAutenticazioneAde.esito != EsitoOperazioneEnum.OK && profiloUtenteCorrente.avviso_credenziali)
            {
                string messaggioADE = "Ti consigliamo di controllare e completare la sezione relativa alle credenziali dell'Agenzia delle Entrate\n\rin quanto necessarie per tutte le operazioni che necessitano di un accesso all'account dell'Agenzia delle Entrate.\n\r\n\r" + esitoAutenticazioneAde.descrizione;
                SetWarningTab(tabAutenticazione, messaggioADE);
            }

            if (profiloUtenteCorrente.listaCondominiAmministrati.Count == 0 && profiloUtenteCorrente.avviso_soggetti)
            {
                string messaggio = "Non sono presenti soggetti fiscali gestiti da questo profilo utente.";
                SetWarningTab(tabSoggettiFiscali, messaggio);
            }

            // SetWarningTab replaces the tooltip text. An unregistered profile with no subjects
            // therefore shows only this later message on the subjects tab.
            if (!profiloUtenteCorrente.utente_registrato)
            {
                SetWarningTab(tabSoggettiFiscali, "L'utente non risulta registrato. Verifica di aver inserito tutti i campi necessari. La registrazione è importante per il nostro Crm per gestire l'attivazione dei servizi e fornirti supporto.");
            }

            // A missing code or password, or the demo value "000001" in either, marks the licence
            // tab. This message replaces any completeness message set on that tab earlier.
            if (string.IsNullOrEmpty(profiloUtenteCorrente.codice_licenza) ||
                string.IsNullOrEmpty(profiloUtenteCorrente.password_licenza) ||
                profiloUtenteCorrente.codice_licenza == "000001" /*License key demo */ ||
                profiloUtenteCorrente.password_licenza == "000001" /* License password demo*/
                )
            {
                SetWarningTab(tabLicenza, "Sembra che la licenza d'uso del software per il profilo utente non esista o sia una licenza Demo.");
            }

            if (EsitoSettingsMail == false)
            {
                string messaggioSettingsMail = "Ti consigliamo di controllare e completare la sezione relativa alla configurazione dell'account invio PEC\n\rin quanto necessarie per tutte le operazioni che necessitano di effettuare richieste di DURC.";
                SetWarningTab(tabEmailSettings, messaggioSettingsMail);
            }

            if (esitoVmeet.esito != EsitoOperazioneEnum.OK)
            {
                string str = "Credenziali V-Meet non inserite\n \n" + esitoVmeet.descrizione;
                SetWarningTab(tabVMEET, str);
            }
            if (esitoTPhone.esito != EsitoOperazioneEnum.OK)
            {
                string str = "Credenziali T-Phone non inserite\n \n" + esitoTPhone.descrizione;
                SetWarningTab(tabTPHONE, str);
            }
            if (esitoMrDoc.esito != EsitoOperazioneEnum.OK)
            {
                string str = "Credenziali MrDoc non inserite\n \n" + esitoMrDoc.descrizione;
                SetWarningTab(tabMRDOC, str);
            }
            if (esitoQrTime.esito != EsitoOperazioneEnum.OK)
            {
                string str = "Credenziali QrTime non inserite\n \n" + esitoQrTime.descrizione;
                SetWarningTab(tabQRTime, str);
            }
            if (esitoPostalizzato.esito != EsitoOperazioneEnum.OK)
            {
                string str = "Credenziali postalizzazione non inserite\n \n" + esitoPostalizzato.descrizione;
                SetWarningTab(tabPostalizzazione, str);
            }
        }

        /// <summary>
        /// Scales the shared error icon to 16x16 for the tab header and puts the explanation in the
        /// tab's tooltip.
        /// </summary>
        private void SetWarningTab(RadPageViewPage tab, string pMessaggio)
        {
            tab.Image = new Bitmap(TestScrapingLauncher.Properties.Resources.icons8_error_32_1, new Size(16, 16));
            tab.ToolTipText = pMessaggio;
        }
        /// <summary>
        /// Clears the validator's marks on every nested control, then every tab's icon and tooltip.
        /// </summary>
        private void ResetWarningsTabs()
        {
            validatore.ClearErrorsOnAllControls(this);
            foreach (RadPageViewPage tab in multiTab.Pages)
            {
                tab.Image = null;
                tab.ToolTipText = "";
            }
        }
        /// <summary>
        /// Checks that the SMTP server, port, user, password, sender and reply-to fields are
        /// filled. Errors are shown only when pMostraErroriAVideo is true, and the result is true
        /// only when none is missing.
        /// </summary>
        private bool ValidazionePreInvioPecProva(bool pSpostaInMultitab = true, bool pMostraErroriAVideo = true)
        {
            validatore.Inizializza();
            validatore.AggiungiControllo(txtSmtpServer);
            validatore.AggiungiControllo(txtSmtpPort);
            validatore.AggiungiControllo(txtUserSmtp);
            validatore.AggiungiControllo(txtPasswordSmtp);
            validatore.AggiungiControllo(txtEmailMittentePec);
            validatore.AggiungiControllo(txtIndirizzoRispostaPec);
            validatore.ResettaStatoErrori();

            if (string.IsNullOrEmpty(txtSmtpServer.Text.Trim()))
            {
                validatore.SetError(txtSmtpServer, "Inserire l'indirizzo del server smtp.", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtSmtpPort.Text.Trim()))
            {
                validatore.SetError(txtSmtpPort, "Inserire la porta del server smtp.", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtUserSmtp.Text.Trim()))
            {
                validatore.SetError(txtUserSmtp, "Inserire utente smtp.", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtPasswordSmtp.Text.Trim()))
            {
                validatore.SetError(txtPasswordSmtp, "Inserire password smtp.", EsitoOperazioneEnum.KO);
            }
            if (string.IsNullOrEmpty(txtEmailMittentePec.Text.Trim()))
            {
                validatore.SetError(txtEmailMittentePec, "Inserire email mittente.", EsitoOperazioneEnum.KO);
            }

            if (string.IsNullOrEmpty(txtIndirizzoRispostaPec.Text.Trim()))
            {
                validatore.SetError(txtIndirizzoRispostaPec, "Inserire indirizzo risposta.", EsitoOperazioneEnum.KO);
            }
            if (pMostraErroriAVideo && validatore.StatoErrore == EsitoOperazioneEnum.KO)
            {
                validatore.MostraErrori(cmdSalvaProfilo);
            }
            return validatore.StatoErrore == EsitoOperazioneEnum.OK;

        }



        /// <summary>
        /// Shows the help text for the open tab, anchored on that tab's main button or grid. The
        /// first matching tab returns; other tabs get only the base help.
        /// </summary>
        protected override void HelpClick()
        {
            base.HelpClick();
            if (multiTab.SelectedPage == tabUtente)
            {
                validatore.Inizializza();
                validatore.ResettaStatoErrori();
                validatore.MostraHelp(GetHelpButton(), @"
                        Benvenuto in Caronte. 
                        Prima di utilizzare l'applicazione, ti chiediamo gentilmente di registrarti 
                        inserendo la tua email e il tuo nome. 

                        Ti informiamo che la registrazione è solo a scopo di censire gli utenti che utilizzano l'applicativo
                        e non verranno utilizzati i tuoi dati per altri scopi senza il tuo esplicito consenso. 

                        Inserisci un nome e un indirizzo email validi e conferma di aver letto l'informativa sulla privacy,
                        poi fai click sul pulsante 'Registrati'.

                        Grazie per la collaborazione.

                        Contatti 'Studio Esempio'
                        Telefono 000 000 0000
                        FAX 000 000 0001
                        E-mail: info@studio-esempio.example
                    ");

                return;
            }
            if (multiTab.SelectedPage == tabAutenticazione)
            {
                validatore.Inizializza();
                validatore.ResettaStatoErrori();
                validatore.MostraHelp(cmdVerificaCredenziali, @"
                        La sezione credenziali consente di specificare i dati necessari per il login sul portale A.d.E. 
                        E' possibile autenticarsi tramite credenziali oppure effettuare il login tramite SPID o carte.
                
                        Nel caso in cui il codice Fisconline / Entratel sia un codice fiscale, verrà riportato nel campo omonimo,
                        altrimenti si dovrà indicare anche il campo Codice fiscale.
                
                        Suggeriamo di compilare anche il campo 'Codice segreto' per i profili utente 'Caf / Commercialista', in quanto
                        necessario per l'accesso, come delegato, al cassetto fiscale dei soggetti fiscali.

                        Tramite il bottone 'Verifica credenziali' è possibile fare un test di accesso al portale A.d.E.
                        per verificare che le credenziali inserite siano corrette.
                    ");

                return;
            }
            if (multiTab.SelectedPage == tabLicenza)
            {
                validatore.Inizializza();
                validatore.ResettaStatoErrori();
                validatore.MostraHelp(cmdAttivaLicenza, @"
                        La sezione 'Dati licenza' consente di inserire i codici licenza d'uso di questo software.
                        La licenza consente di poter utilizzare le principali funzioni dell'applicazione.
                
                        Se possiedi già un codice personale di licenza ed un codice di controllo, inseriscile negli appositi
                        campi e fai click su 'Attiva / Aggiorna licenza' per utilizzare tutte le funzioni che hai già acquistato.

                        Se vuoi registrarti come cliente compila la form 'Dati per l'acquisto di una licenza d'uso'
                        quindi fai click su 'Richiedi licenza...', potrai accedere ad una schermata in cui richiedere
                        l'attivazione di uno o più servizi. 
                        Nota: Caronte non effettua nessun tipo di transazione di acquisto informatica, stamperà soltanto
                        un modulo di richiesta attivazione servizi da inviare al nostro servizio clienti.
                    ");

                return;
            }
            if (multiTab.SelectedPage == tabSoggettiFiscali)
            {
                validatore.Inizializza();
                validatore.ResettaStatoErrori();
                validatore.MostraHelp(ucGridSoggettiFiscali, @"
                        La sezione 'Soggetti fiscali' consente di inserire i soggetti fiscali che si vogliono gestire.
                        Nel caso di profilo utente 'Amministratore di soggettoFiscale' i soggetti fiscali saranno i condomini.
                        Nel caso di profilo utente 'Caf / Commercialista' i soggetti fiscali saranno quelli per i quali il commercialista ha una delega.
                        Nel caso di 'Amministratore delegato e libero professionista' i soggetti fiscali saranno le proprie aziende.

                        Le operazioni principali di questa applicazione richiederanno di operare su uno o più soggetti fiscali,
                        perciò si consiglia di compilare questa sezione. 
                        E' possibile inserire soggetti fiscali indicando il Codice fiscale o la partita iva.
                        E' possibile indicare come si vuole accedere al soggetto fiscale (es: Accesso come incaricato, come delegato ecc..)
                    ");

                return;
            }

            if (multiTab.SelectedPage == tabEmailSettings)
            {
                validatore.Inizializza();
                validatore.ResettaStatoErrori();
                validatore.MostraHelp(cmdInviaMessaggioProva, @"
                        Questa pagina serve per configurare il proprio account Pec.
                        L'account Pec viene utilizzato per inviare le richieste di Durc al nostro portale.
                        Quando durante il download delle fatture oppure su tua richiesta vorrai ottenere il Durc di un fornitore
                        oppure conoscere lo stato di validità del Durc stesso, il portale avrà bisogno di inviare delle richieste 
                        tramite il tuo account Pec.

                        Nel caso la mole dei Durc da gestire fosse elevata, ti consigliamo di creare un account Pec dedicato
                        a questa gestione, in questo modo avrai meno manutenzione da fare sul tuo account Pec.
                    ");

                return;
            }



        }
        #endregion
    }
}
