/*
 * Shows and edits one privacy-responsible record (CResponsabilePrivacy) of a fiscal subject inside
 * the main form's rendering zone. MostraForm stores the subject, the record and the editable flag,
 * sets the save button caption, then awaits ShowIntoPanelAsync and returns true only on
 * DialogResult.OK. OnAfterShown, which reads responsabilePrivacy, loads the municipality combo,
 * hooks change events and binds every field to the record through one BindingSource, so MostraForm
 * must have set the record first. Clicking the save button runs Validazione and closes through
 * ChiudiOK only when no error is found. Edits are tracked in Modificato through both the
 * BindingSource and the controls' change events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolteDex;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Forms;
using Telerik.WinControls.UI;
using static TestScrapingLauncher.Forms.FrmIniziale;
using Telerik.WinControls;
using MelreRenDLL.Classi.Dati;

namespace TestScrapingLauncher
{
    public partial class UcResponsabilePrivacy : UcBase
    {

        #region Membri / Proprietà

        CConfigurazioneProfiloCaronte _profilo;
        /// <summary>
        /// Subject passed to MostraForm; Validazione reads its responsabili_privacy list to enforce
        /// a single TitolareTrattamento, so it must not be null when that type is selected.
        /// </summary>
        CSoggettoFiscale _soggetto;
        /// <summary>
        /// Created once in Inizializzazioni and reused; Validazione re-initializes and re-registers
        /// its controls on each run, so errors from earlier attempts do not carry over.
        /// </summary>
        CValidatoreControlli validatore;

        /// <summary>
        /// Record being edited; the bindings write straight into this instance, so the caller's
        /// object receives the changes as the controls validate.
        /// </summary>
        public CResponsabilePrivacy responsabilePrivacy { get; set; }

        /// <summary>
        /// Set only by the parameterized constructor; the parameterless one leaves the enum
        /// default.
        /// </summary>
        OperazioniDisponibiliEnum _operazione { get; set; }

        /// <summary>
        /// Indica se è possibile modificare i dati
        /// </summary>
        bool modificabile { get; set; }

        /// <summary>
        /// Indica se l'utente ha effettivamente modificato qualcosa
        /// </summary>
        bool Modificato { get; set; }


        /// <summary>
        /// Single source behind every field binding; its ListChanged event also sets Modificato.
        /// </summary>
        BindingSource bindingSource_form = new BindingSource();

        #endregion

        #region Controlli

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtRagioneSociale;
        private System.Windows.Forms.TextBox txtPIVA;
        private System.Windows.Forms.Label label2;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
        private Telerik.WinControls.UI.RadButton cmdSalva;
        private Telerik.WinControls.UI.RadPanel pnlRecapito;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtComune;
        private System.Windows.Forms.Label label9;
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
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtCodiceFiscale;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox cmbTipoResponsabile;
        private System.Windows.Forms.TextBox txtCellulare;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtTelefono;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtTitolo;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtNote;
        private Telerik.WinControls.UI.RadDateTimePicker dtpDataIncarico;
        private System.Windows.Forms.Label lbDataIncarico;
        private System.Windows.Forms.TextBox txtPec;
        private System.Windows.Forms.Label label16;

        #endregion

        #region Costruttori

        /// <summary>
        /// Enum-to-label map shown by cmbTipoResponsabile; filled in Inizializzazioni, where adding
        /// a key twice would throw, so that method must run once per instance.
        /// </summary>
        Dictionary<TipoResponsabilePrivacy_Enum, string> tipoResponsabile = new Dictionary<TipoResponsabilePrivacy_Enum, string>();

        /// <summary>
        /// Passes form, operation and parent to UcBase, then records the operation locally before
        /// building the controls.
        /// </summary>
        public UcResponsabilePrivacy(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            _operazione = pOperazione;
            Inizializzazioni();
        }

        /// <summary>
        /// Parameterless constructor; builds the same controls but gives the base no form or
        /// parent.
        /// </summary>
        public UcResponsabilePrivacy()
        {
            Inizializzazioni();
        }

        #endregion

        #region Metodi
        /// <summary>
        /// Order matters: InitializeComponent must create cmdSalva and the other controls before
        /// the next lines touch them.
        /// </summary>
        void Inizializzazioni()
        {
            InitializeComponent();

            cmdSalva.Click += CmdSalva_Click;
            // The OK result is what MostraForm compares against to decide its return value.
            cmdSalva.DialogResult = DialogResult.OK;

            tipoResponsabile.Add(TipoResponsabilePrivacy_Enum.TitolareTrattamento, "Titolare trattamento");
            tipoResponsabile.Add(TipoResponsabilePrivacy_Enum.ResponsabileTrattamento, "Responsabile trattamento");
            tipoResponsabile.Add(TipoResponsabilePrivacy_Enum.ResponsabileProtezioneDati, "Altro incaricato");

            validatore = new CValidatoreControlli(this);

            // Tab order is computed from the control layout, so it has to follow
            // InitializeComponent.
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
        }

        /// <summary>
        /// Si occupa di far rendere visibile il form.
        /// </summary>
        /// <param name="pSoggettoFiscale"></param>
        /// <param name="pResponsabile"></param>
        /// <param name="pModificabile"></param>
        /// <param name="pProfilo"></param>
        /// <returns></returns>
        public async Task<bool> MostraForm(CSoggettoFiscale pSoggettoFiscale, CResponsabilePrivacy pResponsabile, bool pModificabile = false, CConfigurazioneProfiloCaronte pProfilo = null)
        {
            // All four values are stored before the control is shown because OnAfterShown and
            // Validazione read them later.
            _soggetto = pSoggettoFiscale;
            responsabilePrivacy = pResponsabile;
            modificabile = pModificabile;
            _profilo = pProfilo;

            // The caption only reflects the mode: in both cases the click still goes through
            // Validazione.
            if (modificabile)
            {
                cmdSalva.Text = "Salva e Chiudi";
            }
            else
            {
                cmdSalva.Text = "Chiudi";
            }

            // Awaits until the panel closes; any result other than OK, such as a close without
            // saving, yields false.
            return await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK;
        }


        // Da chiamare dopo che il controllo è stato mostrato per la prima volta
        protected override void OnAfterShown()
        {
            // Combo items are loaded before EffettuaBinding binds cmbComune.SelectedValue, and the
            // change handlers are attached before the binding pushes the record's values into the
            // controls.
            CaricaComboComuni();
            ImpostaEventiCambioCampi();
            EffettuaBinding();
            txtRagioneSociale.Focus();
        }

        /// <summary>
        /// Si occupa di caricare le combo dei comuni
        /// </summary>
        private void CaricaComboComuni()
        {
            // Preselects the municipality matching the record's cadastral code before the
            // selection callback is attached.
            CIstanzaScraping.ComuniItaliaImpostaSelectedItem(cmbComune, CIstanzaScraping.getComuneDaCodiceCatastale(responsabilePrivacy.CodiceCatastaleComune));

            // When the user picks a municipality, the callback copies its province, CAP and third
            // value into the record, and the bound text boxes then show them.
            ConfiguraComboComuni(cmbComune, (provincia, cap, codiceComune) =>
            {
                responsabilePrivacy.Provincia = provincia;
                responsabilePrivacy.CAP = cap;
                responsabilePrivacy.DescrizioneComune = codiceComune;
            }
            );
        }

        /// <summary>
        /// Never vetoes closing: there is no unsaved-changes prompt even when Modificato is true.
        /// </summary>
        protected override async Task<bool> Closing()
        {
            await Task.CompletedTask;

            return true;
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets UcBase release the
        /// rest.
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

        #region Eventi

        /// <summary>
        /// On failure the control stays open with the errors shown; ChiudiOK is awaited only after
        /// a successful validation.
        /// </summary>
        private async void CmdSalva_Click(object sender, EventArgs e)
        {
            if (Validazione())
                await ChiudiOK();
        }

        #endregion

        #region Binding
        /// <summary>
        /// Si occupa di effettuare il databind dei dati
        /// </summary>
        public void EffettuaBinding()
        {
            // Text fields use OnValidation, so the record is updated only when a control validates
            // (usually on focus loss), and formattingEnabled lets nullable or date values convert
            // to and from text.
            this.bindingSource_form.DataSource = responsabilePrivacy;

            txtTitolo.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Titolo", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtRagioneSociale.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "RagioneSociale", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtCodiceFiscale.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "CodiceFiscale", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtPIVA.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "PartitaIVA", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));

            // A BindingSource over the dictionary exposes KeyValuePair items, so Value supplies
            // the label and Key the enum stored in TipoResponsabile.
            cmbTipoResponsabile.DataSource = new BindingSource(tipoResponsabile, null);
            cmbTipoResponsabile.DisplayMember = "Value";
            cmbTipoResponsabile.ValueMember = "Key";

            cmbTipoResponsabile.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.bindingSource_form, "TipoResponsabile", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));

            txtPresso.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Presso", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtIndirizzo.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Indirizzo", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtCivico.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Civico", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtCAP.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "CAP", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtComune.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "DescrizioneComune", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            // Unlike the other fields this uses OnPropertyChanged, so CodiceCatastaleComune
            // changes as soon as the selection does.
            cmbComune.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.bindingSource_form, "CodiceCatastaleComune", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            // Selection is applied again now that the SelectedValue binding exists.
            CIstanzaScraping.ComuniItaliaImpostaSelectedItem(cmbComune, CIstanzaScraping.getComuneDaCodiceCatastale(responsabilePrivacy.CodiceCatastaleComune));
            txtLocalita.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Localita", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtProvincia.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Provincia", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtNazione.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Nazione", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));

            txtEmail.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Email", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtPec.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Pec", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtTelefono.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Telefono", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtCellulare.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Cellulare", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            txtNote.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource_form, "Note", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));
            dtpDataIncarico.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource_form, "DataIncarico", true, System.Windows.Forms.DataSourceUpdateMode.OnValidation));

            // Any property change raised through the BindingSource marks the control as modified.
            bindingSource_form.ListChanged += (sender, e) =>
            {
                Modificato = true;
            };

            // In read-only mode text boxes become ReadOnly, while the combos and the date picker,
            // which have no such state here, are disabled instead.
            txtTitolo.ReadOnly = !modificabile;
            txtRagioneSociale.ReadOnly = !modificabile;
            txtPIVA.ReadOnly = !modificabile;
            txtCodiceFiscale.ReadOnly = !modificabile;
            txtPresso.ReadOnly = !modificabile;
            txtIndirizzo.ReadOnly = !modificabile;
            txtCivico.ReadOnly = !modificabile;
            txtCAP.ReadOnly = !modificabile;
            txtComune.ReadOnly = !modificabile;
            cmbComune.Enabled = modificabile;
            txtLocalita.ReadOnly = !modificabile;
            txtProvincia.ReadOnly = !modificabile;
            txtNazione.ReadOnly = !modificabile;
            txtEmail.ReadOnly = !modificabile;
            txtPec.ReadOnly = !modificabile;
            txtTelefono.ReadOnly = !modificabile;
            txtCellulare.ReadOnly = !modificabile;
            txtNote.ReadOnly = !modificabile;
            dtpDataIncarico.Enabled = modificabile;
            cmbTipoResponsabile.Enabled = modificabile;
        }

        /// <summary>
        /// Shared handler for text, selection and check changes; disabilitaEventiChange suppresses
        /// marking during programmatic updates.
        /// </summary>
        private void TextChanged_Controlli(object sender, EventArgs e)
        {
            if (!disabilitaEventiChange)
            {
                Modificato = true;
            }
        }
        #endregion



        // Metodo per impostare gli eventi TextChanged
        private void ImpostaEventiCambioCampi()
        {
            // The comparison uses exact types, so subclasses of TextBox or ComboBox and the
            // Telerik controls such as dtpDataIncarico are not hooked.
            this.ForAllControls(c =>
            {
                // Imposta l'evento TextChanged per i controlli TextBox
                if (c.GetType() == typeof(TextBox))
                {
                    c.TextChanged += TextChanged_Controlli;
                }
                // Imposta l'evento SelectedIndexChanged per i controlli ComboBox
                else if (c.GetType() == typeof(ComboBox))
                {
                    (c as ComboBox).SelectedIndexChanged += TextChanged_Controlli;
                }
                // Imposta l'evento CheckedChanged per i controlli CheckBox
                else if (c.GetType() == typeof(CheckBox))
                {
                    (c as CheckBox).CheckedChanged += TextChanged_Controlli;
                }
            });
        }
        /// <summary>
        /// While true, TextChanged_Controlli leaves Modificato unchanged.
        /// </summary>
        bool disabilitaEventiChange = false;

        #region Validazione
        /// <summary>
        /// Controlli integrità
        /// </summary>
        /// <returns></returns>
        private bool Validazione()
        {
            // Controls are registered before ResettaStatoErrori so that the reset clears error
            // marks on all of them.
            validatore.Inizializza();

            validatore.AggiungiControllo(txtRagioneSociale);
            validatore.AggiungiControllo(txtPIVA);
            validatore.AggiungiControllo(txtCodiceFiscale);
            validatore.AggiungiControllo(cmbTipoResponsabile);
            validatore.AggiungiControllo(txtEmail);
            validatore.AggiungiControllo(txtPec);
            validatore.AggiungiControllo(txtTelefono);
            validatore.AggiungiControllo(txtCellulare);
            validatore.AggiungiControllo(dtpDataIncarico);

            //Elimino tutti gli errori precedentemente impostati, perchè rifrà i controlli
            validatore.ResettaStatoErrori();

            //Verifico che siano stati maggiorni i campi obbligatori
            if (String.IsNullOrEmpty(txtRagioneSociale.Text.Trim()))
            {
                validatore.SetError(txtRagioneSociale, "Inserire la ragione sociale del responsabile.", EsitoOperazioneEnum.Errore);
            }

            // At least one of the two codes is required; when both are empty both fields get an
            // error. If a VAT number is present only it is checked and the fiscal code is ignored,
            // e.g. a valid 11-digit VAT plus fiscal code "ABC" passes, while VAT "123" fails on
            // length.
            if (String.IsNullOrEmpty(txtCodiceFiscale.Text.Trim()) && String.IsNullOrEmpty(txtPIVA.Text.Trim()))
            {
                validatore.SetError(txtCodiceFiscale, "Inserire il codice fiscale del responsabile.", EsitoOperazioneEnum.Errore);
                validatore.SetError(txtPIVA, "Inserire la partita iva del del responsabile.", EsitoOperazioneEnum.Errore);
            }
            else if (!String.IsNullOrEmpty(txtPIVA.Text.Trim()))
            {
                // Length is measured on trimmed text but the checksum check receives the raw text.
                if (txtPIVA.Text.Trim().Length == 11)
                {
                    if (!CUtility.PartitaIvaValida(txtPIVA.Text))
                    {
                        validatore.SetError(txtPIVA, "La partita iva non è formalmente corretta.", EsitoOperazioneEnum.Errore);
                    }
                }
                else
                {
                    validatore.SetError(txtPIVA, "La lunghezza della partita iva non è valida.", EsitoOperazioneEnum.Errore);
                }
            }
            else if (!String.IsNullOrEmpty(txtCodiceFiscale.Text.Trim()))
            {
                if (txtCodiceFiscale.Text.Trim().Length == 16)
                {
                    if (!CUtility.VerificaCodiceFiscale(txtCodiceFiscale.Text))
                    {
                        validatore.SetError(txtCodiceFiscale, "Il codice fiscale non è valido.", EsitoOperazioneEnum.Errore);
                    }
                }
                else
                {
                    validatore.SetError(txtCodiceFiscale, "La lunghezza del codice fiscale non è valida.", EsitoOperazioneEnum.Errore);
                }
            }

            // The selected enum is compared by name; each other responsible of the subject with
            // type TitolareTrattamento and a different ChiaveLogica raises the error, so re-saving
            // the existing holder itself passes.
            if (cmbTipoResponsabile.SelectedValue != null)
            {
                if (cmbTipoResponsabile.SelectedValue.ToString() == TipoResponsabilePrivacy_Enum.TitolareTrattamento.ToString() && _soggetto.responsabili_privacy.Count > 0)
                {
                    _soggetto.responsabili_privacy.Where(r => r.TipoResponsabile == TipoResponsabilePrivacy_Enum.TitolareTrattamento).ToList().ForEach(r =>
                    {
                        if (r.ChiaveLogica != responsabilePrivacy.ChiaveLogica)
                        {
                            validatore.SetError(cmbTipoResponsabile, "E' già presente un responsabile principale.", EsitoOperazioneEnum.Errore);
                        }
                    });
                }
            }

            // Email and PEC are optional but must be valid when filled in.
            if (!String.IsNullOrEmpty(txtEmail.Text.Trim()) && !CUtility.EmailValida(txtEmail.Text))
            {
                validatore.SetError(txtEmail, "L'indirizzo email non è valido.", EsitoOperazioneEnum.Errore);
            }

            if (!String.IsNullOrEmpty(txtPec.Text.Trim()) && !CUtility.EmailValida(txtPec.Text))
            {
                validatore.SetError(txtPec, "L'indirizzo PEC non è valido.", EsitoOperazioneEnum.Errore);
            }

            // DateTime.MinValue is treated as no date chosen.
            if (dtpDataIncarico.Value == DateTime.MinValue)
            {
                validatore.SetError(dtpDataIncarico, "Inserire la data di incarico del responsabile.", EsitoOperazioneEnum.Errore);
            }

            // At least one of email, phone or mobile is required; a PEC alone does not satisfy
            // this rule, and all three fields are flagged.
            if (String.IsNullOrEmpty(txtEmail.Text.Trim()) && String.IsNullOrEmpty(txtTelefono.Text.Trim()) && String.IsNullOrEmpty(txtCellulare.Text.Trim()))
            {
                validatore.SetError(txtEmail, "Inserire almeno un recapito telefonico o email.", EsitoOperazioneEnum.Errore);
                validatore.SetError(txtTelefono, "Inserire almeno un recapito telefonico o email.", EsitoOperazioneEnum.Errore);
                validatore.SetError(txtCellulare, "Inserire almeno un recapito telefonico o email.", EsitoOperazioneEnum.Errore);
            }

            //Qui faccio una chiamata a CValidatoreControlli che si occuperà di mostrare la segnalazione
            if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
            {
                validatore.MostraErrori(cmdSalva);
            }

            //Restituisco true SE non ho errori
            return validatore.StatoErrore == EsitoOperazioneEnum.Ok;
        }
        #endregion
    }
}
