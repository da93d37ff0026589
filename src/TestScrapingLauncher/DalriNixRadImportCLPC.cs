/*
 * Shows, inside the main form's rendering panel, a user control with a condominium's registry data
 * and the options for a CLPC data import. MostraForm stores the CCondominio, labels the save
 * button and awaits ShowIntoPanelAsync. Once the control is shown, OnAfterShown fills the comune
 * combo, hooks change events, binds the text boxes to the CCondominio and locks some fields. Save
 * checks that a file is given whenever an import software is chosen. It then copies the
 * checkboxes, software and path into OpzioniImportDatiCLPC and completes the pending result with
 * OK, which MostraForm returns as true.
 */
using SolteDex.Classi;
using SolteDex.Classi.Dati.ImportDatiDaGC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.Interfacce;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher
{
    public partial class UcImportCLPCDatiMancanti : UcBase
    {
        #region Proprietà
        /// <summary>
        /// Condominium on display; MostraForm sets it, and it must not be null by the time
        /// OnAfterShown binds to it and reads its fields.
        /// </summary>
        public CCondominio soggettoFiscale { get; set; }
        public CConfigurazioneProfiloCaronte _profilo { get; set; }
        /// <summary>
        /// When false, EffettuaBinding makes the address fields read-only and disables the comune
        /// combo.
        /// </summary>
        private bool modificabile { get; set; }
        /// <summary>
        /// Set only by the constructor that takes an operation; the parameterless constructor
        /// leaves the default value.
        /// </summary>
        private OperazioniDisponibiliEnum _operazione { get; set; }
        /// <summary>
        /// Set to true by any change the binding source reports, and by control change events while
        /// disabilitaEventiChange is false.
        /// </summary>
        private bool Modificato { get; set; }

        private CValidatoreControlli validatore;

        /// <summary>
        /// When true, TextChanged_Controlli does not mark the form as modified.
        /// </summary>
        private bool disabilitaEventiChange;
        /// <summary>
        /// Built once per instance; the combo shows the items in list order, so NonDefinito comes
        /// first.
        /// </summary>
        List<CSwImportAnagrafiche> tipiFileImportAna = CSwImportAnagrafiche.CreaTipiFileImport();
        /// <summary>
        /// Holds the chosen import options; CmdSalva_Click fills it just before signalling OK.
        /// </summary>
        public COpzioniImportDatiCLPC OpzioniImportDatiCLPC { get; set; } = new COpzioniImportDatiCLPC();
        #endregion

        #region Controlli
        private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox txtNome;
        private TextBox txtCF;
        private Label label2;
        private TextBox txtProvincia;
        private Label label11;
        private TextBox txtComune;
        private Label label9;
        private TextBox txtCAP;
        private Label label8;
        private TextBox txtCivico;
        private Label label7;
        private TextBox txtIndirizzo;
        private Label label6;
        private ComboBox cmbComune;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
        private Telerik.WinControls.UI.RadButton cmdSalva;
        private Telerik.WinControls.UI.RadPanel pnlRecapito;
        private Label label4;
        private TextBox txtCodice;
        private Label label13;
        private Label label3;
        private ComboBox cmbTipoSoftwareInput;
        private Telerik.WinControls.UI.RadPanel pnlImportAnagrafiche;
        private Label label10;
        private TextBox txtFileAnagrafica;
        private Label label5;
        private DalriNixRadButton cmdFileSelect;
        private Telerik.WinControls.UI.RadCheckBox chkVerificheCatasto;
        private Telerik.WinControls.UI.RadCheckBox chkCreaAncheAnaCFVuoto;
        #endregion

        #region Costruttori
        public UcImportCLPCDatiMancanti(IFrmPrincipale pForm, OperazioniDisponibiliEnum pOperazione, Object pPadre) : base(pForm, pOperazione, pPadre)
        {
            // Kept so this instance remembers which operation opened it.
            this._operazione = pOperazione;
            this.Inizializzazioni();
        }
        /// <summary>
        /// Parameterless constructor; it leaves _operazione at its default value.
        /// </summary>
        public UcImportCLPCDatiMancanti()
        {
            this.Inizializzazioni();
        }
        #endregion
        #region Inizializzazioni
        private void Inizializzazioni()
        {
            // Must run first, since every step below uses the controls that this call creates.
            this.InitializeComponent();

            cmdSalva.Click += CmdSalva_Click;
            
            // Marks the button as OK; the awaited result itself is set in CmdSalva_Click through
            // tcsResult.
            this.cmdSalva.DialogResult = DialogResult.OK;

            validatore = new CValidatoreControlli(this);
            
            TabOrderManager tab = new TabOrderManager(this);
            tab.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            
            // The combo is filled before its SelectedValueChanged handler is attached, so the
            // first selection caused by binding does not run the handler.
            PopolaComboSoftwareImportAnagrafiche();
            chkVerificheCatasto.Checked = true;
            chkCreaAncheAnaCFVuoto.Checked = true;
            cmbTipoSoftwareInput.SelectedValueChanged += CmbTipoSoftwareInput_ValueMemberChanged;
        }

        /// <summary>
        /// When NonDefinito is chosen, clears the file path and disables the path box and picker
        /// button. Any other software enables them and keeps a path already typed. The type check
        /// skips values that are not the enum, such as a null selection.
        /// </summary>
        private void CmbTipoSoftwareInput_ValueMemberChanged(object sender, EventArgs e)
        {
            var value = cmbTipoSoftwareInput.SelectedValue;
            if(value is SoftwareImportAnagraficheEnum)
            {
                var valueTipo = (SoftwareImportAnagraficheEnum)value;
                var nessunSoftwareScelto = valueTipo == SoftwareImportAnagraficheEnum.NonDefinito;
                txtFileAnagrafica.Text = nessunSoftwareScelto ? "" : txtFileAnagrafica.Text;
                txtFileAnagrafica.Enabled = !nessunSoftwareScelto;
                cmdFileSelect.Enabled = !nessunSoftwareScelto;
            }
        }

        private void PopolaComboSoftwareImportAnagrafiche()
        {
            cmbTipoSoftwareInput.DataSource = tipiFileImportAna;
            // These strings name properties of CSwImportAnagrafiche; choosing Danea makes
            // SelectedValue return SoftwareImportAnagraficheEnum.Danea.
            cmbTipoSoftwareInput.DisplayMember = "descrizioneCompleta";
            cmbTipoSoftwareInput.ValueMember = "chiaveSegreta";
        }
        #endregion

        /// <summary>
        /// A single binding source for all bound controls; EffettuaBinding points it at
        /// soggettoFiscale.
        /// </summary>
        private BindingSource bindingSource_form = new BindingSource();

        /// <summary>
        /// Returns true only when the pending result is completed with OK, which CmdSalva_Click
        /// does once validation passes. pModificabile changes the button label and the editability
        /// of the fields, while the import options are filled in both modes.
        /// </summary>
        public async Task<bool> MostraForm(CCondominio pCondominio, bool pModificabile = false, CConfigurazioneProfiloCaronte pProfilo = null)
        {
            soggettoFiscale = pCondominio;
            modificabile = pModificabile;
            _profilo = pProfilo;

            if (modificabile == true)
            {
                cmdSalva.Text = "Salva e Chiudi";
            }
            else
            {
                cmdSalva.Text = "Chiudi";
            }

            return await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK;
        }

        /// <summary>
        /// Forces the code, tax code and comune fields read-only whatever modificabile is. It must
        /// run after EffettuaBinding, which otherwise sets the state of these fields from
        /// modificabile.
        /// </summary>
        private void GestisciCampiSolaLettura()
        {
            SetCampoReadOnly(txtCodice, true);
            SetCampoReadOnly(txtCF, true);
            SetCampoReadOnly(txtComune, true);
            SetCampoReadOnly(cmbComune, true);
        }

        #region Eventi form
        /// <summary>
        /// Order matters here. Change handlers are hooked before binding, so the first values
        /// written by binding also raise them and set Modificato. The CAP box is then set straight
        /// from soggettoFiscale.cap, after ValorizzaComuneDaCombo may have replaced that value with
        /// the comune's first CAP.
        /// </summary>
        protected override void OnAfterShown()
        {
            CaricaComboComuni();

            ImpostaEventiCambioCampi();

            EffettuaBinding();
            ValorizzaComuneDaCombo();
            txtCAP.Text = this.soggettoFiscale.cap;
            GestisciCampiSolaLettura();

            txtNome.Focus();
        }

        #region Gestione comune
        private void CaricaComboComuni()
        {
            // Preselects the combo entry for the condominium's cadastral code. The callback passed
            // to ConfiguraComboComuni writes the province, CAP and cadastral code back into
            // soggettoFiscale whenever it is invoked.
            CIstanzaScraping.ComuniItaliaImpostaSelectedItem(cmbComune, CIstanzaScraping.getComuneDaCodiceCatastale(this.soggettoFiscale.codice_catastale_comune));
            ConfiguraComboComuni(cmbComune, (provincia, cap, codiceComune) =>
            {
                this.soggettoFiscale.provincia = provincia;
                this.soggettoFiscale.cap = cap;
                this.soggettoFiscale.codice_catastale_comune = codiceComune;
            });
        }

        /// <summary>
        /// Copies the selected comune's sigla, displayed name and first CAP into soggettoFiscale.
        /// With no selection nothing changes, and with an empty CAP list the old CAP stays.
        /// </summary>
        private void ValorizzaComuneDaCombo()
        {
            CComune_Italia c = cmbComune.SelectedItem as CComune_Italia;
            if (c != null)
            {
                soggettoFiscale.provincia = c.sigla;
                soggettoFiscale.comune = cmbComune.Text;

                if (c.cap.Count > 0)
                {
                    soggettoFiscale.cap = c.cap.First();
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns true at once, so this control never blocks its own closing.
        /// </summary>
        protected override Task<bool> Closing()
        {
            return Task.FromResult(true);
        }

        #endregion

        #region CmdSalva
        /// <summary>
        /// If validation fails, nothing is copied and the pending result stays open, so the control
        /// remains shown. The options come straight from the controls, not from the binding source.
        /// </summary>
        private void CmdSalva_Click(object sender, EventArgs e)
        {
            if(Validazione() == true)
            {
                OpzioniImportDatiCLPC.EffettuaVerificaCatasto = chkVerificheCatasto.Checked;
                OpzioniImportDatiCLPC.ImportaAncheAnaConCFVuoto = chkCreaAncheAnaCFVuoto.Checked;
                OpzioniImportDatiCLPC.TipoSoftwareImportAnagrafiche = GetTipoFileAnaScelto();
                OpzioniImportDatiCLPC.PathFileAnagrafiche = txtFileAnagrafica.Text;
                // The null-conditional skips signalling when no result is pending.
                tcsResult?.SetResult(DialogResult.OK);
            }
        }
        private SoftwareImportAnagraficheEnum GetTipoFileAnaScelto()
        {
            // Unboxes SelectedValue, which holds the chosen item's chiaveSegreta because of
            // ValueMember; a null value makes the cast throw.
            return (SoftwareImportAnagraficheEnum)cmbTipoSoftwareInput.SelectedValue;
        }
        #endregion

        #region Gestione controlli
        /// <summary>
        /// Must run only once per instance, because each call adds new bindings and WinForms throws
        /// when a second binding targets the same control property. OnValidation writes a text box
        /// value to soggettoFiscale when the box validates on losing focus, not on each keystroke.
        /// </summary>
        public void EffettuaBinding()
        {
            bindingSource_form.DataSource = soggettoFiscale;

            txtCodice.DataBindings.Add(new Binding("Text", bindingSource_form, "codice", true, DataSourceUpdateMode.OnValidation));
            txtNome.DataBindings.Add(new Binding("Text", bindingSource_form, "nome", true, DataSourceUpdateMode.OnValidation));
            txtCF.DataBindings.Add(new Binding("Text", bindingSource_form, "c_fisc", true, DataSourceUpdateMode.OnValidation));
            txtIndirizzo.DataBindings.Add(new Binding("Text", bindingSource_form, "indirizzo", true, DataSourceUpdateMode.OnValidation));
            txtCivico.DataBindings.Add(new Binding("Text", bindingSource_form, "civico", true, DataSourceUpdateMode.OnValidation));
            txtCAP.DataBindings.Add(new Binding("Text", bindingSource_form, "cap", true, DataSourceUpdateMode.OnValidation));
            txtComune.DataBindings.Add(new Binding("Text", bindingSource_form, "comune", true, DataSourceUpdateMode.OnValidation));

            // Unlike the text boxes, the combo uses OnPropertyChanged, so picking a comune updates
            // codice_catastale_comune at once.
            cmbComune.DataBindings.Add(new Binding("SelectedValue", bindingSource_form, "codice_catastale_comune", true, DataSourceUpdateMode.OnPropertyChanged));

            // Repeats the selection from CaricaComboComuni now that the SelectedValue binding
            // exists.
            CIstanzaScraping.ComuniItaliaImpostaSelectedItem(cmbComune, CIstanzaScraping.getComuneDaCodiceCatastale(this.soggettoFiscale.codice_catastale_comune));


            txtProvincia.DataBindings.Add(new Binding("Text", bindingSource_form, "provincia", true, DataSourceUpdateMode.OnValidation));

            bindingSource_form.ListChanged += new ListChangedEventHandler((sender, e) =>
            {
                // Indica che il soggetto fiscale è stato modificato
                this.Modificato = true;
            });

            // Editability follows modificabile; GestisciCampiSolaLettura later locks the tax code
            // and comune again in every case.
            txtNome.ReadOnly = !modificabile;
            txtCF.ReadOnly = !modificabile;
            txtIndirizzo.ReadOnly = !modificabile;
            txtCivico.ReadOnly = !modificabile;
            txtCAP.ReadOnly = !modificabile;
            txtComune.ReadOnly = !modificabile;
            cmbComune.Enabled = modificabile;
            txtProvincia.ReadOnly = !modificabile;
        }
        private void TextChanged_Controlli(object sender, EventArgs e)
        {
            if (disabilitaEventiChange == false)
            {
                this.Modificato = true;
            }
        }
        /// <summary>
        /// Walks every control through CEstensioni.ForAllControls. Each type test compares exact
        /// types, so controls of derived types, such as RadCheckBox, get no handler. The return in
        /// each branch stops at the first match.
        /// </summary>
        private void ImpostaEventiCambioCampi()
        {
            // Collego l'evento ad ogni controllo
            CEstensioni.ForAllControls(this, c =>
            {
                // Eventi TextChanged
                if (c.GetType() == typeof(TextBox))
                {
                    c.TextChanged += TextChanged_Controlli;
                    return;
                }
                // Eventi SelectedIndexChanged
                if (c.GetType() == typeof(ComboBox))
                {
                    (c as ComboBox).SelectedIndexChanged += TextChanged_Controlli;
                    return;
                }
                // Eventi CheckedChanged
                if (c.GetType() == typeof(CheckBox))
                {
                    (c as CheckBox).CheckedChanged += TextChanged_Controlli;
                    return;
                }
            });
        }


        #endregion

        #region Validazione
        /// <summary>
        /// The path box is the only control registered, so it is the only one that can carry an
        /// error. For example, Danea with an empty or spaces-only path fails, while NonDefinito
        /// with an empty path passes.
        /// </summary>
        private Boolean Validazione()
        {
            validatore.Inizializza();
            validatore.AggiungiControllo(txtFileAnagrafica);


            // Clears errors left by an earlier save attempt before the checks run again.
            validatore.ResettaStatoErrori();
            

            if(GetTipoFileAnaScelto() != SoftwareImportAnagraficheEnum.NonDefinito && String.IsNullOrEmpty(txtFileAnagrafica.Text.Trim()))
            {
                validatore.SetError(txtFileAnagrafica, "Inserire un file anagrafiche da importare.", EsitoOperazioneEnum.Errore);
            }


            if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
            {
                // Errors are shown anchored to the save button.
                validatore.MostraErrori(cmdSalva);
            }

            // Any state other than Corretto blocks the save.
            return validatore.StatoErrore == EsitoOperazioneEnum.Corretto;
        }
        #endregion

        /// <summary>
        /// Opens a file picker with the Excel filter preselected. The path box changes only when
        /// the user confirms, so cancelling keeps the previous path.
        /// </summary>
        private void cmdFileSelect_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // Configura la finestra di dialogo
                openFileDialog.Filter = "Excel files (*.xls;*.xlsx)|*.xls;*.xlsx|All files (*.*)|*.*";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                // Mostra la finestra di dialogo
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Ottieni il percorso del file selezionato
                    string filePath = openFileDialog.FileName;

                    txtFileAnagrafica.Text = filePath;

                }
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
