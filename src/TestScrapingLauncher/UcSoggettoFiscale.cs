/*
 * Shows a CSoggettoFiscale in the host form's rendering zone so it can be edited or only viewed.
 * The constructors build the lookup dictionaries, the validator, the tab order and the tab strip.
 * MostraForm stores the subject and the profile, decides whether editing is allowed, hides the
 * privacy parts for profiles that are not condominium administrators, and waits until the panel
 * closes. OnAfterShown relies on the fields set by MostraForm: it fills the municipality combo,
 * binds every control to the subject and tracks changes in Modificato, which MostraForm turns into
 * a last-modified timestamp. Privacy managers are listed in a read-only grid and edited through
 * UcResponsabilePrivacy popups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolteDex.Classi;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli;
using System.Runtime.CompilerServices;
using SolteDex;
using MelreRenDLL.Classi.Dati;
using System.Drawing.Imaging;
using System.Security.Policy;
using AutoUpdaterDotNET;
using TestScrapingLauncher.Controlli;

namespace TestScrapingLauncher
{
    public partial class UcSoggettoFiscale : UcBase
    {
        #region Private

        /// <summary>
        /// Profile passed to MostraForm. Its user type decides whether the privacy tab is visible
        /// and which fields Validazione requires. It also creates privacy managers and supplies
        /// listaCondominiAmministrati for the duplicate-code check.
        /// </summary>
        CConfigurazioneProfiloCaronte _profilo;
        /// <summary>
        /// Single binding source over soggettoFiscale. Every simple binding in EffettuaBinding goes
        /// through it, so its ListChanged event can mark the record as modified.
        /// </summary>
        private BindingSource bindingSource_form = new BindingSource();

        /// <summary>
        /// Created once per instance with this control. Validazione reinitializes it and registers
        /// its controls again on each run.
        /// </summary>
        CValidatoreControlli validatore;       

        /// <summary>
        /// Set to true for the whole of OnAfterShown, so TextChanged_Controlli ignores the change
        /// events raised while the combos are filled and the bindings push values into the
        /// controls.
        /// </summary>
        bool disabilitaEventiChange = false;

        Dictionary<string, string> tipoSoggettoFiscale = new Dictionary<string, string>();
        /// <summary>
        /// Data source of cmbAccediCome. The key is the enum value written to accedi_comeEnum, and
        /// the value is the text shown.
        /// </summary>
        Dictionary<AccediCome_Enum, string> accediComeDict = new Dictionary<AccediCome_Enum, string>();
        /// <summary>
        /// Data source of cmbTipoCondominio. The key, for example "SUPER", is stored in the
        /// subject's tipoCondominio property, and the value is the label shown.
        /// </summary>
        Dictionary<string, string> tipoCondominio = new Dictionary<string, string>();


        #endregion

        #region Controlli

        /// <summary>
        /// Container of designer components. It is released in Dispose only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtNome;
        private System.Windows.Forms.TextBox txtCF;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkAttivo;
        private System.Windows.Forms.TextBox txtCFRappr;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.CheckBox chkAssociato;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox cmbAccediCome;
        private System.Windows.Forms.Panel panel2;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
        private Telerik.WinControls.UI.RadButton cmdSalva;
        private Telerik.WinControls.UI.RadPageView multitab;
        private Telerik.WinControls.UI.RadPageViewPage pagGenerale;
        private Telerik.WinControls.UI.RadPanel pnlRecapito;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkRid;
        private System.Windows.Forms.CheckBox chkFatturaCondominio;
        private System.Windows.Forms.TextBox txtComune;
        private System.Windows.Forms.TextBox txtIBAN;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtCAP;
        private System.Windows.Forms.ComboBox cmbComune;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtPresso;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtNazione;
        private System.Windows.Forms.TextBox txtCivico;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtLocalita;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtProvincia;
        private System.Windows.Forms.TextBox txtIndirizzo;
        private Telerik.WinControls.UI.RadPageViewPage pagPrivacy;
        private System.Windows.Forms.Label label14;
        private Telerik.WinControls.UI.RadGridView grdResponsabiliPrivacy;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox cmbTipoCondominio;
        private System.Windows.Forms.TextBox txtFax;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtCellulare;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtTelefono;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label label17;
        private Telerik.WinControls.UI.RadButton cmdAddRespPrivacy;
        private System.Windows.Forms.TextBox txtCodiceAziendaBPIOL;
        private System.Windows.Forms.Label label21;
        private Telerik.WinControls.UI.RadCheckBox chkPrivacyTedesco;

        #endregion

        #region PropertiesAndEnum               

        /// <summary>
        /// Object being edited. The bindings write into this same instance as each control
        /// validates, not only when the save button is pressed.
        /// </summary>
        public CSoggettoFiscale soggettoFiscale { get; set; }
        /// <summary>
        /// Operation kept from the main constructor and passed on to the UcResponsabilePrivacy
        /// popups. The parameterless constructor leaves it at its default value.
        /// </summary>
        private OperazioniDisponibiliEnum _operazione { get; set; }

        /// <summary>
        /// Effective editability. It starts as pModificabile and is forced to false when the
        /// subject's own modificabile flag is false. It drives ReadOnly/Enabled and whether saving
        /// validates.
        /// </summary>
        bool modificabile { get; set; }
        /// <summary>
        /// True when a new subject is being created. It is used only to turn on the duplicate
        /// fiscal-code check in Validazione.
        /// </summary>
        bool inserimento { get; set; }
        /// <summary>
        /// Dirty flag. It is set by control change events outside loading or by
        /// bindingSource_form.ListChanged. MostraForm stamps dataora_ultima_modifica only when this
        /// flag is true and the result is OK.
        /// </summary>
        bool Modificato { get; set; }
        #endregion

        /// <summary> 
        /// Le eventuali risorse usate devono essere rilasciate.
        /// </summary>
        /// <param name="disposing">true se le risorse gestite devono essere eliminate; false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class is always disposed, whatever the value of components.
            base.Dispose(disposing);
        }


        /// <summary>
        /// Constructor used by the host: form, operation and parent go to UcBase, and the operation
        /// is also kept for the popups.
        /// </summary>
        public UcSoggettoFiscale(TestScrapingLauncher.Forms.FrmIniziale pForm, SolteDex.Classi.OperazioniDisponibiliEnum pOperazione, object pPadre)
            : base(pForm, pOperazione, pPadre)
        {
            _operazione = pOperazione;
            Inizializzazioni();
        }

        /// <summary>
        /// Parameterless constructor. It runs the same setup, but no form, operation or parent
        /// reaches UcBase.
        /// </summary>
        public UcSoggettoFiscale()
        {
            Inizializzazioni();
        }

        /// <summary>
        /// Setup shared by both constructors. It must run after InitializeComponent, because it
        /// uses the designer controls.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();

            // Removing the handler before adding it leaves exactly one CmdSalva_Click subscription
            // on the button.
            this.cmdSalva.Click -= CmdSalva_Click;
            this.cmdSalva.Click += CmdSalva_Click;
            this.cmdSalva.DialogResult = DialogResult.OK;

            tipoSoggettoFiscale.Add("COND", "Condominio");
            tipoSoggettoFiscale.Add("AZ", "Azienda");

            // Each label comes from DescrizioneAccediCome, so the combo shows the same description
            // as the rest of the program for each enum value.
            accediComeDict.Add(AccediCome_Enum.MeStesso, AccediCome_EnumExtensions.DescrizioneAccediCome(AccediCome_Enum.MeStesso));
            accediComeDict.Add(AccediCome_Enum.Incaricato, AccediCome_EnumExtensions.DescrizioneAccediCome(AccediCome_Enum.Incaricato));
            accediComeDict.Add(AccediCome_Enum.Delegato, AccediCome_EnumExtensions.DescrizioneAccediCome(AccediCome_Enum.Delegato));
            accediComeDict.Add(AccediCome_Enum.GestoreIncaricato, AccediCome_EnumExtensions.DescrizioneAccediCome(AccediCome_Enum.GestoreIncaricato));

            tipoCondominio.Add("COND", "Condominio");
            tipoCondominio.Add("SUPER", "Supercondominio");
            tipoCondominio.Add("RES", "Residence");
            tipoCondominio.Add("UNI", "Unione");
            tipoCondominio.Add("CONS", "Consorzio");

            // The validator is tied to this control. Its checked controls are chosen later, in
            // Validazione.
            validatore = new CValidatoreControlli(this);

            // Tab order is computed from the control layout, using the across-first scheme, once
            // every control exists.
            TabOrderManager tabOrder = new TabOrderManager(this);
            tabOrder.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            // Hides the tab close buttons and uses scroll buttons, so pages can only be switched,
            // not closed.
            var stripElement = this.multitab.ViewElement as RadPageViewStripElement;
            stripElement.ShowItemCloseButton = false;
            stripElement.StripButtons = StripViewButtons.Scroll;
            // The control always opens on the general page.
            this.multitab.SelectedPage = this.pagGenerale;
        }

        /// <summary>
        /// Stores the subject and the profile, then shows the control and awaits its closing. The
        /// result is true only when the panel closed with DialogResult.OK. pModificabile can only
        /// be lowered by the subject itself: with pModificabile true and
        /// soggettoFiscale.modificabile false, a warning appears, the fields become read-only and
        /// the button reads "Chiudi".
        /// </summary>
        public async Task<bool> MostraForm(SolteDex.Classi.CSoggettoFiscale pCondominio, CConfigurazioneProfiloCaronte pProfilo, bool pInserimento, bool pModificabile = false)
        {
            this.soggettoFiscale = pCondominio;
            this.modificabile = pModificabile;
            // A subject flagged as not modifiable is always opened for viewing only, whatever the
            // caller asked for.
            if (!this.soggettoFiscale.modificabile)
            {
                this.modificabile = false;
                CUtility.CaronteMessageBox($"Questo soggetto non è stato creato da {CIstanzaScraping.nomeProdotto}.\n" +
                    $"Non sarà possibile modificarlo in {CIstanzaScraping.nomeProdotto}\n\n" +
                    $"Il soggetto sarà aperto in consultazione.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            this.inserimento = pInserimento;
            this._profilo = pProfilo;

            // The button label shows whether closing will save: CmdSalva_Click skips validation
            // when editing is off.
            if (modificabile)
                this.cmdSalva.Text = "Salva e Chiudi";
            else
                this.cmdSalva.Text = "Chiudi";


            // rimuovo tab

            if (_profilo != null && _profilo.tipologiaUtenzaEnum != TipologiaUtenza_Enum.AmministratoreCondominio)
            {
                // Profiles other than condominium administrator get neither the privacy tab nor
                // the condominium-type combo. With a null profile, both stay visible.
                this.pagPrivacy.Item.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                this.label16.Visible = false;
                this.cmbTipoCondominio.Visible = false;
            }

            // griglia privacy
            ConfiguraGridPrivacy();

            // Completes only when the panel closes. Any result other than OK counts as cancelled.
            bool esito = await ShowIntoPanelAsync(this.formRef.RenderingZone)== DialogResult.OK;
            // The timestamp uses local time and is written only for an OK close after something
            // was changed, so a view closed with "Chiudi" and no edits keeps its old value.
            if(esito && Modificato)
            {
                soggettoFiscale.dataora_ultima_modifica = DateTime.Now;
            }
            return esito;

        }

        /// <summary>
        /// Runs once the control is on screen, in an order that matters. Tracking is suspended
        /// first. The municipality list is loaded before the binding so the SelectedValue binding
        /// finds matching items. Change handlers are hooked before the values arrive but stay
        /// ignored, a missing privacy manager is created before the grid is bound, and only then is
        /// tracking re-enabled. _profilo and soggettoFiscale must already have been set by
        /// MostraForm.
        /// </summary>
        protected override void OnAfterShown()
        {
          disabilitaEventiChange = true;
          CaricaComboComuni();
          ImpostaEventiCambioCampi();
          // Runs before EffettuaBinding so that any privacy manager created here already appears
          // in the grid.
          this._profilo.CreaResponsabilePrivacySeNonEsiste(this.soggettoFiscale);
          this.EffettuaBinding();
          // From here on, every user edit of a hooked control sets Modificato.
          disabilitaEventiChange = false;
          this.txtNome.Focus();
        }

        /// <summary>
        /// Preselects the municipality stored as a cadastral code, then configures the combo with a
        /// callback. When the user picks an entry, the callback writes its province and CAP, and
        /// its third value into comune, straight into the subject.
        /// </summary>
        private void CaricaComboComuni()
        {
            CIstanzaScraping.ComuniItaliaImpostaSelectedItem(this.cmbComune, CIstanzaScraping.getComuneDaCodiceCatastale(this.soggettoFiscale.codice_catastale_comune));
            ConfiguraComboComuni(cmbComune, (provincia, cap, codiceComune) =>
            {
                soggettoFiscale.provincia = provincia;
                soggettoFiscale.cap = cap;
                soggettoFiscale.comune = codiceComune;
            });
        }       

        /// <summary>
        /// Closing is never blocked. Unsaved changes are not checked here.
        /// </summary>
        protected override async Task<bool> Closing()
        {
            await Task.CompletedTask;
            return true;
        }

        /// <summary>
        /// In view-only mode the button just closes with OK. In edit mode, the control closes only
        /// if Validazione passes. Otherwise the validator has already shown the errors and the
        /// control stays open.
        /// </summary>
        private async void CmdSalva_Click(object sender, EventArgs e)
        {
            if (!this.modificabile || Validazione())
            {
                await ChiudiOK();
            }
        }

        #region Binding

        /// <summary>
        /// Binds each control to a property of soggettoFiscale by name. The names are resolved by
        /// reflection at run time, so renaming a property of CSoggettoFiscale breaks its binding
        /// without a compile error. Running this method twice on the same controls would add a
        /// second binding for the same property, which WinForms rejects with an exception.
        /// </summary>
        public void EffettuaBinding()
        {
            this.bindingSource_form.DataSource = this.soggettoFiscale;

            // OnValidation updates the subject only when the control validates, usually on losing
            // focus, not on every keystroke.
            this.txtNome.DataBindings.Add(new Binding("Text", bindingSource_form, "nome", true, DataSourceUpdateMode.OnValidation));
            this.txtCF.DataBindings.Add(new Binding("Text", bindingSource_form, "cf_piva", true, DataSourceUpdateMode.OnValidation));

            // The data source is set before SelectedValue is bound, so the bound enum can be
            // matched to a key. A BindingSource over a Dictionary exposes KeyValuePair items,
            // hence the member names "Key" and "Value".
            this.cmbAccediCome.DataSource = new BindingSource(this.accediComeDict, null);
            this.cmbAccediCome.DisplayMember = "Value";
            this.cmbAccediCome.ValueMember = "Key";
            this.cmbAccediCome.DataBindings.Add(new Binding("SelectedValue", this.bindingSource_form, "accedi_comeEnum", true, DataSourceUpdateMode.OnValidation));

            this.txtCFRappr.DataBindings.Add(new Binding("Text", bindingSource_form, "codice_fiscale_rappresentante", true, DataSourceUpdateMode.OnValidation));

            this.txtPresso.DataBindings.Add(new Binding("Text", bindingSource_form, "presso", true, DataSourceUpdateMode.OnValidation));              
            this.txtIndirizzo.DataBindings.Add(new Binding("Text", this.bindingSource_form, "indirizzo", true, DataSourceUpdateMode.OnValidation));
            this.txtCivico.DataBindings.Add(new Binding("Text", bindingSource_form, "civico", true, DataSourceUpdateMode.OnValidation));
            this.txtCAP.DataBindings.Add(new Binding("Text", bindingSource_form, "cap", true, DataSourceUpdateMode.OnValidation));
            this.txtComune.DataBindings.Add(new Binding("Text", bindingSource_form, "comune", true, DataSourceUpdateMode.OnValidation));
            // This is the only binding that writes on every change, so the cadastral code follows
            // the selection immediately. The stored municipality is then selected again, so the
            // combo shows the subject's value once the binding exists.
            this.cmbComune.DataBindings.Add(new Binding("SelectedValue", this.bindingSource_form, "codice_catastale_comune", true, DataSourceUpdateMode.OnPropertyChanged));
            CIstanzaScraping.ComuniItaliaImpostaSelectedItem(this.cmbComune, CIstanzaScraping.getComuneDaCodiceCatastale(this.soggettoFiscale.codice_catastale_comune));

            this.txtLocalita.DataBindings.Add(new Binding("Text", bindingSource_form, "localita", true, DataSourceUpdateMode.OnValidation));
            this.txtProvincia.DataBindings.Add(new Binding("Text", bindingSource_form, "provincia", true, DataSourceUpdateMode.OnValidation));             
            this.txtNazione.DataBindings.Add(new Binding("Text", bindingSource_form, "nazione", true, DataSourceUpdateMode.OnValidation));

            // Check boxes bind their Checked property to the subject's boolean fields, with the
            // same update-on-validation rule as the text boxes.
            this.chkAttivo.DataBindings.Add(new Binding("Checked", bindingSource_form, "attivo", true, DataSourceUpdateMode.OnValidation));
            this.chkAssociato.DataBindings.Add(new Binding("Checked", bindingSource_form, "associato", true, DataSourceUpdateMode.OnValidation));

            this.txtIBAN.DataBindings.Add(new Binding("Text", bindingSource_form, "iban", true, DataSourceUpdateMode.OnValidation));
            this.chkFatturaCondominio.DataBindings.Add(new Binding("Checked", bindingSource_form, "fattura_al_soggetto", true, DataSourceUpdateMode.OnValidation));
            this.chkRid.DataBindings.Add(new Binding("Checked", bindingSource_form, "rid", true, DataSourceUpdateMode.OnValidation));

            // Bound in the same way as cmbAccediCome: the dictionary key becomes the subject's
            // tipoCondominio.
            this.cmbTipoCondominio.DataSource = new BindingSource(this.tipoCondominio, null);
            this.cmbTipoCondominio.DisplayMember = "Value";
            this.cmbTipoCondominio.ValueMember = "Key";
            this.cmbTipoCondominio.DataBindings.Add(new Binding("SelectedValue", this.bindingSource_form, "tipoCondominio", true, DataSourceUpdateMode.OnValidation));

            this.txtEmail.DataBindings.Add(new Binding("Text", bindingSource_form, "email", true, DataSourceUpdateMode.OnValidation));
            this.txtTelefono.DataBindings.Add(new Binding("Text", bindingSource_form, "telefono", true, DataSourceUpdateMode.OnValidation));
            this.txtCellulare.DataBindings.Add(new Binding("Text", bindingSource_form, "cellulare", true, DataSourceUpdateMode.OnValidation));
            this.txtFax.DataBindings.Add(new Binding("Text", bindingSource_form, "fax", true, DataSourceUpdateMode.OnValidation));

            this.txtCodiceAziendaBPIOL.DataBindings.Add(new Binding("Text", bindingSource_form, "codice_azienda_bpiol", true, DataSourceUpdateMode.OnValidation));

            this.chkPrivacyTedesco.DataBindings.Add(new Binding("Checked", bindingSource_form, "PrivacyInTedesco", true, DataSourceUpdateMode.OnValidation));


            // Any change reported by the binding source marks the record as modified. Unlike
            // TextChanged_Controlli, this handler does not consult disabilitaEventiChange.
            this.bindingSource_form.ListChanged += (sender, e) =>
            {
                this.Modificato = true;
            };

            // Text boxes become ReadOnly, so their text can still be selected and copied. Combos,
            // check boxes and the add button are disabled instead, because they have no read-only
            // mode.
            this.txtNome.ReadOnly = !this.modificabile;
            this.txtCF.ReadOnly = !this.modificabile;
            this.txtCFRappr.ReadOnly = !this.modificabile;
            this.txtPresso.ReadOnly = !this.modificabile;
            this.txtIndirizzo.ReadOnly = !this.modificabile;
            this.txtCivico.ReadOnly = !this.modificabile;
            this.txtCAP.ReadOnly = !this.modificabile;
            this.txtComune.ReadOnly = !this.modificabile;
            this.cmbComune.Enabled = this.modificabile;
            this.txtLocalita.ReadOnly = !this.modificabile;
            this.txtProvincia.ReadOnly = !this.modificabile;
            this.txtNazione.ReadOnly = !this.modificabile;

            this.cmbAccediCome.Enabled = this.modificabile;
            this.chkAttivo.Enabled = this.modificabile;
            // chkAssociato is disabled in both modes, so associato is only shown here, never
            // edited.
            this.chkAssociato.Enabled = false;

            this.txtIBAN.ReadOnly = !this.modificabile;
            this.chkFatturaCondominio.Enabled = this.modificabile;
            this.chkRid.Enabled = this.modificabile;

            this.txtEmail.ReadOnly = !this.modificabile;
            this.txtTelefono.ReadOnly = !this.modificabile;
            this.txtCellulare.ReadOnly = !this.modificabile;
            this.txtFax.ReadOnly = !this.modificabile;

            // In view-only mode the grid can't be edited and no manager can be added. Double-click
            // still opens the popup, which receives modificabile and applies it itself.
            this.grdResponsabiliPrivacy.ReadOnly = !this.modificabile;
            this.cmdAddRespPrivacy.Enabled = this.modificabile;

            this.txtCodiceAziendaBPIOL.ReadOnly = !this.modificabile;           

            //grid privacy
            DataBindingGridPrivacy();


        }
        #endregion

        #region GridPrivacy
        /// <summary>
        /// The grid only displays rows: inline editing, new rows and grouping are off, so every
        /// change goes through the UcResponsabilePrivacy popup. Each column is tied by FieldName to
        /// a property of CResponsabilePrivacy.
        /// </summary>
        private void ConfiguraGridPrivacy()
        {
            this.grdResponsabiliPrivacy.AllowEditRow = false;
            this.grdResponsabiliPrivacy.AllowAddNewRow = false;
            this.grdResponsabiliPrivacy.EnableGrouping = false;

            // Removing the handler before adding it keeps a single double-click subscription.
            this.grdResponsabiliPrivacy.CellDoubleClick -= GrdResponsabiliPrivacy_CellDoubleClick;
            this.grdResponsabiliPrivacy.CellDoubleClick += GrdResponsabiliPrivacy_CellDoubleClick;

            // Runs for each cell as it is painted. Every cell of a row whose manager is the
            // effective owner is drawn in bold. In the DataIncarico column, both null and
            // DateTime.MinValue are shown as an empty cell: a date of 01/01/0001 is treated as "no
            // date".
            this.grdResponsabiliPrivacy.CellFormatting += (sender, e) =>
            {
                var row = e.CellElement.RowInfo.DataBoundItem as CResponsabilePrivacy;
                if (row != null)
                {
                    if (row.TipoResponsabile == TipoResponsabilePrivacy_Enum.TitolareEffettivo)
                    {
                        e.CellElement.Font = new Font(e.CellElement.Font, FontStyle.Bold);
                    }

                    if (e.Column.FieldName == "DataIncarico")
                    {
                        if (e.CellElement.Value == null)
                        {
                            e.CellElement.Text = "";
                        }

                        if ((e.CellElement.Value is DateTime && ((DateTime)e.CellElement.Value) == DateTime.MinValue))
                        {
                            e.CellElement.Text = "";
                        }
                    }
                }
            };

            // Column Name and FieldName are equal here. The width values are in pixels and only
            // set the initial layout.
            Telerik.WinControls.UI.GridViewTextBoxColumn columnTipoRespPrivacy = new Telerik.WinControls.UI.GridViewTextBoxColumn();            
            columnTipoRespPrivacy.Name = "DescrizioneTipoResponsabile";
            columnTipoRespPrivacy.HeaderText = "Tipo responsabile";
            columnTipoRespPrivacy.FieldName = "DescrizioneTipoResponsabile";
            columnTipoRespPrivacy.Width = 80;           
            this.grdResponsabiliPrivacy.Columns.Add(columnTipoRespPrivacy);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnCodFisc = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnCodFisc.Name = "CodiceFiscale";
            columnCodFisc.HeaderText = "Codice fiscale";
            columnCodFisc.FieldName = "CodiceFiscale";
            columnCodFisc.Width = 150;
            this.grdResponsabiliPrivacy.Columns.Add(columnCodFisc);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnPIVA = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnPIVA.Name = "PartitaIVA";
            columnPIVA.HeaderText = "Partita IVA";
            columnPIVA.FieldName = "PartitaIVA";
            columnPIVA.Width = 100;
            this.grdResponsabiliPrivacy.Columns.Add(columnPIVA);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnRagSoc = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnRagSoc.Name = "TitoloERagioneSociale";
            columnRagSoc.HeaderText = "Ragione sociale";
            columnRagSoc.FieldName = "TitoloERagioneSociale";
            columnRagSoc.Width = 220;
            this.grdResponsabiliPrivacy.Columns.Add(columnRagSoc);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnIndirizzoCompleto = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnIndirizzoCompleto.Name = "IndirizzoCompleto";
            columnIndirizzoCompleto.HeaderText = "Indirizzo";
            columnIndirizzoCompleto.FieldName = "IndirizzoCompleto";
            columnIndirizzoCompleto.Width = 250;
            this.grdResponsabiliPrivacy.Columns.Add(columnIndirizzoCompleto);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnEmail = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnEmail.Name = "Email";
            columnEmail.HeaderText = "Email";
            columnEmail.FieldName = "Email";
            columnEmail.Width = 200;
            this.grdResponsabiliPrivacy.Columns.Add(columnEmail);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnTelefono = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnTelefono.Name = "Telefono";
            columnTelefono.HeaderText = "Telefono";
            columnTelefono.FieldName = "Telefono";
            columnTelefono.Width = 150;
            this.grdResponsabiliPrivacy.Columns.Add(columnTelefono);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnTelCellulare = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnTelCellulare.Name = "Cellulare";
            columnTelCellulare.HeaderText = "Cellulare";
            columnTelCellulare.FieldName = "Cellulare";
            columnTelCellulare.Width = 150;
            this.grdResponsabiliPrivacy.Columns.Add(columnTelCellulare);


            // DataIncarico is a text column, so the CellFormatting handler can replace its text
            // with an empty string.
            Telerik.WinControls.UI.GridViewTextBoxColumn columnDatIncarico = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnDatIncarico.Name = "DataIncarico";
            columnDatIncarico.HeaderText = "Data Incarico";
            columnDatIncarico.FieldName = "DataIncarico";
            columnDatIncarico.Width = 150;
            this.grdResponsabiliPrivacy.Columns.Add(columnDatIncarico);

            Telerik.WinControls.UI.GridViewTextBoxColumn columnNote = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            columnNote.Name = "Note";
            columnNote.HeaderText = "Note";
            columnNote.FieldName = "Note";
            columnNote.Width = 250;
            this.grdResponsabiliPrivacy.Columns.Add(columnNote);
        }

        /// <summary>
        /// Edits the grid's current row, not the clicked cell's row, and does nothing when there is
        /// no current row or its item is not a CResponsabilePrivacy. The popup gets this control as
        /// parent and is disposed after it closes. Only an OK result rebinds the grid, to show the
        /// edited values.
        /// </summary>
        private async void GrdResponsabiliPrivacy_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            var row = this.grdResponsabiliPrivacy.CurrentRow?.DataBoundItem as CResponsabilePrivacy;
            if(row==null)
            {
                return;
            }

            using (UcResponsabilePrivacy frmPopupRespPrivacy = new UcResponsabilePrivacy(this.formRef, this._operazione, this))
            {
                var esitoPopup = await frmPopupRespPrivacy.MostraForm(this.soggettoFiscale, row, modificabile, this._profilo);
                if (esitoPopup)
                {
                    this.DataBindingGridPrivacy();
                }
            }


        }

        /// <summary>
        /// Clearing the data source first makes the grid rebuild its rows even though the same list
        /// instance is assigned again. A null list leaves the grid empty.
        /// </summary>
        private void DataBindingGridPrivacy()
        {
            this.grdResponsabiliPrivacy.DataSource = null;
            this.grdResponsabiliPrivacy.DataSource = this.soggettoFiscale.responsabili_privacy;
        }
        #endregion

        #region Gestione Eventi Activated/Click/Focus e ValueChanged                

        /// <summary>
        /// Shared handler for text, selection and checked changes. It is ignored while OnAfterShown
        /// is loading values.
        /// </summary>
        private void TextChanged_Controlli(object sender, EventArgs e)
        {
            if (!disabilitaEventiChange)
            {
                Modificato = true;
            }
        }

        /// <summary>
        /// The checks compare exact types, so subclasses and Telerik controls such as
        /// chkPrivacyTedesco or the grid are not hooked here. Their changes are tracked only
        /// through the binding source. The handlers are added without being removed first.
        /// </summary>
        private void ImpostaEventiCambioCampi()
        {
            this.ForAllControls(c =>
                        {
                            if (c.GetType() == typeof(TextBox))
                            {
                                c.TextChanged += TextChanged_Controlli;
                            }
                            if (c.GetType() == typeof(ComboBox))
                            {
                                (c as ComboBox).SelectedIndexChanged += TextChanged_Controlli;
                            }
                            if (c.GetType() == typeof(CheckBox))
                            {
                                (c as CheckBox).CheckedChanged += TextChanged_Controlli;
                            }
                        });
        }

        #endregion

        #region Validazione

        /// <summary>
        /// Validates the control values as typed rather than the bound properties, because a
        /// control that has not yet validated has not written its text into the subject. For
        /// administrator profiles, the representative's code and the whole address are also
        /// required. Errors are collected in the validator, shown next to the save button, and the
        /// result is true only when the final state is Ok.
        /// </summary>
        private bool Validazione()
        {
            // This flag is the only switch between the basic rules and the extended rules for
            // administrators.
            bool soggettoPerAmministrazione = _profilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.AmministratoreCondominio;

            // Inizializza starts a new list of checked controls. ResettaStatoErrori then clears
            // the errors left by the previous save attempt.
            validatore.Inizializza();
            validatore.AggiungiControllo(this.txtNome);
            validatore.AggiungiControllo(this.txtCF);
            validatore.AggiungiControllo(this.txtCFRappr);
            validatore.AggiungiControllo(this.txtIBAN);
            validatore.AggiungiControllo(this.txtIBAN);
            if (soggettoPerAmministrazione)
            {
                validatore.AggiungiControllo(this.txtIndirizzo);
                validatore.AggiungiControllo(this.txtCivico);
                validatore.AggiungiControllo(this.cmbComune);

                validatore.AggiungiControllo(this.txtCAP);
                validatore.AggiungiControllo(this.txtProvincia);
                validatore.AggiungiControllo(this.txtNazione);               
            }            

            //Resetto lo stato degli errori
            validatore.ResettaStatoErrori();

            // Trim makes a name made only of spaces count as empty.
            if (string.IsNullOrEmpty((txtNome.Text).Trim()))
                validatore.SetError(txtNome, "Inserire il nome del soggetto fiscale.", EsitoOperazioneEnum.Errore);

            if (string.IsNullOrEmpty((txtCF.Text).Trim()))
            {
                validatore.SetError(txtCF, "Inserire il codice fiscale / partita iva del soggetto fiscale.", EsitoOperazioneEnum.Errore);
            }
            else
            {
                // The subject's code is checked with the flag true, while the representative's
                // code below uses false.
                var res = CUtility.VerificaFormaleCfPiva(txtCF.Text, true);
                if (!res.IsOk)
                {
                    validatore.SetError(txtCF, "Il codice fiscale numerico / partita iva non è formalmente corretto.", EsitoOperazioneEnum.Errore);
                }
            }          
            

            if (soggettoPerAmministrazione)
            {
                if (string.IsNullOrEmpty((txtCFRappr.Text).Trim()))
                {
                    validatore.SetError(txtCFRappr, "Inserire il codice fiscale del rappresentante legale.", EsitoOperazioneEnum.Errore);
                }
                else
                {
                    var res = CUtility.VerificaFormaleCfPiva(txtCFRappr.Text, false);
                    if (!res.IsOk)
                    {
                        validatore.SetError(txtCFRappr, "Il codice fiscale numerico / partita iva non è formalmente corretto.", EsitoOperazioneEnum.Errore);
                    }
                }                
            }

            //Controllo l'iban
            if (!string.IsNullOrEmpty(txtIBAN.Text))
            {   
                // The IBAN is optional: it is checked only when not empty, and its text is passed
                // on untrimmed.
                if (!CUtility.IbanValido(txtIBAN.Text))
                {
                    validatore.SetError(txtIBAN, "L'IBAN non è formalmente valido.", EsitoOperazioneEnum.Errore);
                }
            }         


            if (!string.IsNullOrEmpty(txtEmail.Text))
            {
                // The email is optional too, and is checked only when something was typed.
                if (!CUtility.EmailValida(txtEmail.Text))
                {
                    validatore.SetError(txtEmail, "L'indirizzo email non è formalmente valido.", EsitoOperazioneEnum.Errore);
                }
            }
           
            if (soggettoPerAmministrazione)
            {
                if (string.IsNullOrEmpty((txtIndirizzo.Text).Trim()))
                {
                    validatore.SetError(txtIndirizzo, "Inserire l'indirizzo.", EsitoOperazioneEnum.Errore);
                }

                if (string.IsNullOrEmpty(this.txtCivico.Text.Trim()))
                {
                    validatore.SetError(this.txtCivico, "Inserire il numero civico.", EsitoOperazioneEnum.Errore);
                }                                
                
                // Checks the combo's displayed text, not its selected value.
                if (string.IsNullOrEmpty(this.cmbComune.Text.Trim()))
                {
                    validatore.SetError(this.cmbComune, "Inserire il comune.", EsitoOperazioneEnum.Errore);
                }

                if (string.IsNullOrEmpty(this.txtCAP.Text.Trim()))
                {
                    validatore.SetError(this.txtCAP, "Inserire il Cap.", EsitoOperazioneEnum.Errore);
                }
                if (string.IsNullOrEmpty(this.txtProvincia.Text.Trim()))
                {
                    validatore.SetError(this.txtProvincia, "Inserire la provincia.", EsitoOperazioneEnum.Errore);
                }
                if (string.IsNullOrEmpty(this.txtNazione.Text.Trim()))
                {
                    validatore.SetError(this.txtNazione, "Inserire la nazione.", EsitoOperazioneEnum.Errore);
                }                
                               
            }



            // Duplicates are checked only when inserting. The untrimmed text is compared with
            // string equality to each cf_piva in listaCondominiAmministrati, so only an exact
            // match is rejected.
            if (inserimento && _profilo.listaCondominiAmministrati.Any(x => x.cf_piva == this.txtCF.Text))
            {
                validatore.SetError(txtCF, "Esiste già un soggetto fiscale con lo stesso codice fiscale.", EsitoOperazioneEnum.Errore);
            }

            // All collected errors are shown together, anchored to the save button.
            if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
            {
                validatore.MostraErrori(this.cmdSalva);
            }

            // Any state other than Ok keeps the control open.
            return validatore.StatoErrore == EsitoOperazioneEnum.Ok;
        }

        #endregion

        /// <summary>
        /// Asks the profile to create a new privacy manager for this subject and stops without a
        /// message if creation fails or yields no object. The popup is always editable, because the
        /// button is enabled only when editing is allowed. The new manager joins the list only when
        /// the popup closes with OK, so a cancelled popup leaves the list unchanged.
        /// </summary>
        private async void cmdAddRespPrivacy_Click(object sender, EventArgs e)
        {
            var respPrivacy = this._profilo.CreaNuovoResponsabile(this.soggettoFiscale);
            if (!respPrivacy.IsOk)
            {
                return;
            }

            var nuovoResp = respPrivacy.datoAggiuntivo;
            if (nuovoResp == null)
            {
                return;
            }

            using (UcResponsabilePrivacy frmPopupRespPrivacy = new UcResponsabilePrivacy(this.formRef, this._operazione, this))
            {
                var esitoPopup = await frmPopupRespPrivacy.MostraForm(this.soggettoFiscale, nuovoResp, true, this._profilo);
                if (esitoPopup)
                {
                    // The list is created on first use, for subjects that had no managers yet.
                    if (this.soggettoFiscale.responsabili_privacy == null)
                    {
                        this.soggettoFiscale.responsabili_privacy = new List<CResponsabilePrivacy>();
                    }

                    this.soggettoFiscale.responsabili_privacy.Add(nuovoResp);
                    // Rebinding shows the new row, using the same null-then-list reset as after an
                    // edit.
                    this.DataBindingGridPrivacy();
                }
            }
        }





    }




}
