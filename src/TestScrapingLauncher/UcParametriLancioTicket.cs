/*
 * Collects the parameters for a support ticket and hands them back to the caller. These are a
 * subject, a rich-text message, up to five attachment paths, an optional practice type and an
 * optional fiscal subject code. Both constructors run Inizializzazioni to wire the designer
 * controls. MostraForm then applies the caller's flags through property setters that hide rows and
 * shift the layout, formats the message editor and awaits ShowIntoPanelAsync. When the dialog
 * result is OK it builds a CRispostaParametriLancio from the controls; otherwise it returns null.
 * The OK button runs Validazione and an optional confirmation before ChiudiOK.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Classi;

namespace TestScrapingLauncher
{
    public partial class UcParametriLancioTicket : UcBase
    {
        /// <summary>
        /// Created once per control instance; Validazione re-initializes it and clears its errors
        /// on every run, so errors never carry over between attempts.
        /// </summary>
        CValidatoreControlli _validatore;

        /// <summary>
        /// The practice type row starts disabled, while subject, message and fiscal subject start
        /// enabled; MostraForm overwrites all four from its arguments.
        /// </summary>
        private bool _abilitaTipoPratica;
        private bool _abilitaModificaOggetto = true;
        private bool _abilitaModificaMessaggio = true;
        private bool _abilitaSoggettoFiscale = true;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAllegato1;
        private System.Windows.Forms.Label lblCartella;
        private System.Windows.Forms.Button cmdCartella1;
        private System.Windows.Forms.Label lblSummary;
        private RadButton cmdAnnulla;
        private RadButton cmdOK;
        private RadPanel radPanel1;
        private RadPanel radPanel2;
        private RadPictureBox picIconaOperazione;
        private RadLabel lblTitoloOperazione;
        private RadLabel lblTitolo;
        private System.Windows.Forms.TextBox txtAllegato2;
        private System.Windows.Forms.Button cmdCartella2;
        private System.Windows.Forms.TextBox txtAllegato3;
        private System.Windows.Forms.Button cmdCartella3;
        private System.Windows.Forms.TextBox txtAllegato4;
        private System.Windows.Forms.Button cmdCartella4;
        private System.Windows.Forms.TextBox txtAllegato5;
        private System.Windows.Forms.Button cmdCartella5;
        private System.Windows.Forms.Label label1;
        private RadTextBox txtOggetto;
        private System.Windows.Forms.Label lblMessaggio;
        private RadRichTextEditor txtMessaggio;
        private RadTextBox txtSoggettoFiscale;
        private System.Windows.Forms.Label lblSoggettoFiscale;
        private RadButton cmdCercaSoggetto;
        private System.Windows.Forms.Label lblTipoPratica;
        private RadDropDownList cmbTipoPratica;

        // Aggiunta per gestione disponibilità campi opzionali
        public bool AllegatoObbligatorio { get; set; } = false;
        // Aggiunta per gestione disponibilità campi opzionali in UI
        public bool AbilitaModificaOggetto {
            get { return _abilitaModificaOggetto; }
            set {
                _abilitaModificaOggetto = value;
                // Only blocks typing: CmbTipoPratica_SelectedIndexChanged still writes Text
                // programmatically when the field is read-only.
                txtOggetto.ReadOnly = !_abilitaModificaOggetto;
            }
        }
        public bool AbilitaModificaMessaggio {
            get { return _abilitaModificaMessaggio; }
            set {
                _abilitaModificaMessaggio = value;
                txtMessaggio.IsReadOnly = !_abilitaModificaMessaggio;
            }
        }
        // Richiesta attivazione servizi Sister - CED fiscali
        public bool AbilitaSoggettoFiscale {
            get { return _abilitaSoggettoFiscale; }
            set {
                // Setting true only clears ReadOnly; visibility and positions are changed only
                // when false is assigned.
                _abilitaSoggettoFiscale = value;
                txtSoggettoFiscale.ReadOnly = !_abilitaSoggettoFiscale;
                if (!_abilitaSoggettoFiscale)
                {
                    txtSoggettoFiscale.Visible = false;
                    lblSoggettoFiscale.Visible = false;
                    cmdCercaSoggetto.Visible = false;
                    // Moves the message label and editor up into the freed fiscal subject row.
                    // MostraForm assigns AbilitaTipoPratica first, so these Top values already
                    // include any practice-type shift.
                    lblMessaggio.Top = lblSoggettoFiscale.Top;
                    txtMessaggio.Top = txtSoggettoFiscale.Top;
                }
            }
        }
        public bool SoggettoFiscaleObbligatorio { get; set; } = false;
        public bool SoggettoFiscaleAvvisaSeVuoto { get; set; } = false;
        public bool AbilitaTipoPratica {
            get { return _abilitaTipoPratica; }
            set {
                _abilitaTipoPratica = value;
                lblTipoPratica.Visible = _abilitaTipoPratica;
                cmbTipoPratica.Visible = _abilitaTipoPratica;
                if (!_abilitaTipoPratica)
                {
                    // Height in pixels of the practice type row. The shift is relative to current
                    // Top values and is applied once per assignment of false; for example, a Top
                    // of 120 becomes 79.
                    const int ALTEZZA_RIGA_TIPO_PRATICA = 41;
                    lblSoggettoFiscale.Top -= ALTEZZA_RIGA_TIPO_PRATICA;
                    txtSoggettoFiscale.Top -= ALTEZZA_RIGA_TIPO_PRATICA;
                    cmdCercaSoggetto.Top -= ALTEZZA_RIGA_TIPO_PRATICA;
                    lblMessaggio.Top -= ALTEZZA_RIGA_TIPO_PRATICA;
                    txtMessaggio.Top -= ALTEZZA_RIGA_TIPO_PRATICA;
                }
            }
        }

        /// <summary>
        /// Starts at the enum's default value and is replaced by the operation passed to
        /// MostraForm; it is also forwarded to the fiscal subject search list.
        /// </summary>
        OperazioniDisponibiliEnum _operazione { get; set; } = new OperazioniDisponibiliEnum();
        /// <summary>
        /// Set only by MostraForm and used solely as the one profile offered to the fiscal subject
        /// search; it may be null when the caller passes none.
        /// </summary>
        CConfigurazioneProfiloCaronte _profilo { get; set; }

        private void Inizializzazioni()
        {
            // Must run first, since every following step touches designer-created controls.
            InitializeComponent();

            // The click handler decides whether to close, running validation and the optional
            // warning before ChiudiOK.
            this.cmdOK.DialogResult = DialogResult.OK;
            this.cmdOK.Click += CmdOK_Click;
            this.cmdAnnulla.Click += CmdAnnulla_Click;

            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;

            _validatore = new CValidatoreControlli(this);

            // Built after InitializeComponent so that every child control exists when the tab
            // order is computed.
            TabOrderManager tabOrderRicercaAvanzata = new TabOrderManager(this);
            tabOrderRicercaAvanzata.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            // All five browse buttons share one handler, which finds the target slot from the
            // button's name.
            cmdCartella1.Click += cmdCartella_Click;
            cmdCartella2.Click += cmdCartella_Click;
            cmdCartella3.Click += cmdCartella_Click;
            cmdCartella4.Click += cmdCartella_Click;
            cmdCartella5.Click += cmdCartella_Click;

            cmdCercaSoggetto.Click += CmdCercaSoggetto_Click;

            // The combo is filled before SelectedIndexChanged is subscribed, so setting DataSource
            // and clearing the selection cannot overwrite txtOggetto.
            CaricaComboTipoPratica();
            cmbTipoPratica.SelectedIndexChanged += CmbTipoPratica_SelectedIndexChanged;
        }

        private void CaricaComboTipoPratica()
        {
            // Binds to the anonymous type's property names. Valore holds the enum value itself, so
            // SelectedValue can be cast straight back to TipoPraticaCedFiscaleEnum.
            cmbTipoPratica.DisplayMember = "Descrizione";
            cmbTipoPratica.ValueMember = "Valore";
            cmbTipoPratica.DataSource = Enum.GetValues(typeof(TipoPraticaCedFiscaleEnum))
                .Cast<TipoPraticaCedFiscaleEnum>()
                .Select(e => new { Descrizione = GetDescrizioneTipoPratica(e), Valore = e })
                .ToList();
            // No preselection: Validazione treats an index below zero as a missing practice type
            // when the row is enabled.
            cmbTipoPratica.SelectedIndex = -1;
        }

        /// <summary>
        /// Supplies both the combo text and the ticket subject; an enum value without its own case
        /// falls back to its enum name.
        /// </summary>
        public static string GetDescrizioneTipoPratica(TipoPraticaCedFiscaleEnum tipo)
        {
            switch (tipo)
            {
                case TipoPraticaCedFiscaleEnum.ModificaCivis: return "Modifica CIVIS";
                case TipoPraticaCedFiscaleEnum.CartelleEsattoriali: return "Cartelle esattoriali";
                case TipoPraticaCedFiscaleEnum.ElaborazioneManualeCU770: return "Elaborazione manuale CU/770";
                case TipoPraticaCedFiscaleEnum.Altro: return "Altro";
                default: return tipo.ToString();
            }
        }

        private void CmbTipoPratica_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped when the row is disabled or the selection has been cleared to -1, so
            // txtOggetto keeps its current text then.
            if (_abilitaTipoPratica && cmbTipoPratica.SelectedIndex >= 0)
            {
                TipoPraticaCedFiscaleEnum tipo = (TipoPraticaCedFiscaleEnum)cmbTipoPratica.SelectedValue;
                txtOggetto.Text = GetDescrizioneTipoPratica(tipo);
            }
        }

        public UcParametriLancioTicket(FrmIniziale pForm, 
                                       OperazioniDisponibiliEnum pOperazione,
                                       object pPadre) : base(pForm, pOperazione, pPadre)
        {
            // Both constructors share the same wiring, so any new control setup belongs in
            // Inizializzazioni.
            Inizializzazioni();
        }
        public UcParametriLancioTicket()
        {
            Inizializzazioni();
        }

        /// <summary>
        /// Completes only after the panel closes. It returns the collected values on OK and null on
        /// any other dialog result, which the caller must check.
        /// </summary>
        public async Task<CRispostaParametriLancio> MostraForm(OperazioniDisponibiliEnum pOperazione, 
            bool pAllegatoObbligatorio = false, bool pAbilitaModificaOggetto = true, bool pAbilitaModificaMessaggio = true,
            bool pAbilitaSoggettoFiscale = false, bool pSoggettoFiscaleObbligatorio = false, bool pSoggettoFiscaleAvvisaSeVuoto = false,
            bool pAbilitaTipoPratica = false, string pTestoOggetto = "", string pTestoMessaggio = "", 
            CConfigurazioneProfiloCaronte pProfilo = null)
        {
            // Memorizza operazione richiesta
            _operazione = pOperazione;
            // Order matters: AbilitaTipoPratica must precede AbilitaSoggettoFiscale because the
            // fiscal subject setter copies row positions that the practice type setter may have
            // already shifted.
            this.AllegatoObbligatorio = pAllegatoObbligatorio;
            this.AbilitaModificaOggetto = pAbilitaModificaOggetto;
            this.AbilitaModificaMessaggio = pAbilitaModificaMessaggio;
            this.AbilitaTipoPratica = pAbilitaTipoPratica;
            this.AbilitaSoggettoFiscale = pAbilitaSoggettoFiscale;
            this.SoggettoFiscaleObbligatorio = pSoggettoFiscaleObbligatorio;
            this.SoggettoFiscaleAvvisaSeVuoto = pSoggettoFiscaleAvvisaSeVuoto;
            _profilo = pProfilo;

            // Inizializzazione campi
            txtOggetto.Text = pTestoOggetto;
            // The text is assigned before formatting, so the select-all below covers the caller's
            // message too.
            txtMessaggio.Text = pTestoMessaggio;

            // Imposta il font ad un corpo corretto per quanto riguarda il messaggio
            var editor = new Telerik.WinForms.Documents.Model.RadDocumentEditor(this.txtMessaggio.Document);
            // The editor changes act on the current selection, so the whole document is selected,
            // restyled to Segoe UI 10 with single spacing, and the selection is then cleared.
            this.txtMessaggio.Document.Selection.SelectAll();
            editor.ChangeFontFamily(new Telerik.WinControls.RichTextEditor.UI.FontFamily("Segoe UI"));
            editor.ChangeFontSize(10);
            editor.ChangeParagraphLineSpacing(1);
            editor.ChangeParagraphSpacingAfter(0);   // 0 distanza determina riga con 5 punti di margine inferiore
            this.txtMessaggio.Document.Selection.Clear();

            // Created up front and filled only on OK; the else branch discards it.
            CRispostaParametriLancio risultato = new CRispostaParametriLancio();

            // Icona operazione da visualizzare in funzione dell'operazione richiesta
            if (this._operazione == OperazioniDisponibiliEnum.inviaRichiestaAttivazioneServizi)
            {
                (Telerik.WinControls.RadSvgImage icona, string descrizione) infoIcona = formRef.GetIconaNomeOperazione(OperazioniDisponibiliEnum.attivazioneSoggettiFiscali);
                // A service activation request borrows the icon of the attivazioneSoggettiFiscali
                // operation but shows a fixed title instead of that operation's description.
                picIconaOperazione.SvgImage = infoIcona.icona;
                this.lblTitoloOperazione.Text = "Richiesta attivazione servizi";
            }
            else
            {
                (Telerik.WinControls.RadSvgImage icona, string descrizione) infoIcona = formRef.GetIconaNomeOperazione(this._operazione);
                picIconaOperazione.SvgImage = infoIcona.icona;
                this.lblTitoloOperazione.Text = infoIcona.descrizione;
            }
            
            // Execution resumes here once the panel closes with a DialogResult, and only then are
            // the controls read.
            DialogResult scelta = await ShowIntoPanelAsync(formRef.RenderingZone);

            if (scelta == DialogResult.OK)
            {
                risultato.OggettoTicket = txtOggetto.Text;
                risultato.MessaggioTicket = txtMessaggio.Text;

                // Allegati presenti nel form
                if (!string.IsNullOrEmpty(txtAllegato1.Text)) { risultato.AllegatiTicket.Add(txtAllegato1.Text); }
                // Empty slots are skipped, so the list is compacted in slot order: filling only
                // slots 1 and 3 yields two entries, slot 1 then slot 3.
                if (!string.IsNullOrEmpty(txtAllegato2.Text)) { risultato.AllegatiTicket.Add(txtAllegato2.Text); }
                if (!string.IsNullOrEmpty(txtAllegato3.Text)) { risultato.AllegatiTicket.Add(txtAllegato3.Text); }
                if (!string.IsNullOrEmpty(txtAllegato4.Text)) { risultato.AllegatiTicket.Add(txtAllegato4.Text); }
                if (!string.IsNullOrEmpty(txtAllegato5.Text)) { risultato.AllegatiTicket.Add(txtAllegato5.Text); }
                // When the practice type is enabled, the subject becomes the type's description,
                // replacing whatever was typed in txtOggetto.
                if (_abilitaTipoPratica && cmbTipoPratica.SelectedIndex >= 0)
                {
                    TipoPraticaCedFiscaleEnum tipo = (TipoPraticaCedFiscaleEnum)cmbTipoPratica.SelectedValue;
                    risultato.OggettoTicket = GetDescrizioneTipoPratica(tipo);
                }
                // Appends the fiscal code to the subject; for example, "Altro" with " ABC "
                // becomes "Altro (Per il soggetto: ABC)" after trimming.
                if (this._abilitaSoggettoFiscale && !string.IsNullOrEmpty(txtSoggettoFiscale.Text)) {
                    risultato.OggettoTicket += $" (Per il soggetto: {txtSoggettoFiscale.Text.Trim()})";
                }
            }
            else
            {
                // Null is how the caller tells a cancelled panel apart from a completed one.
                risultato = null;
            }
            
            return risultato;
        }

        /// <summary>
        /// Collects every failed rule before reporting, so the user sees all errors at once. It
        /// returns true only when the validator ends in the Ok state.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            _validatore.Inizializza();
            _validatore.ResettaStatoErrori();

            this._validatore.AggiungiControllo(txtOggetto);
            this._validatore.AggiungiControllo(txtMessaggio);
            this._validatore.AggiungiControllo(txtAllegato1);
            this._validatore.AggiungiControllo(txtAllegato2);
            this._validatore.AggiungiControllo(txtAllegato3);
            this._validatore.AggiungiControllo(txtAllegato4);
            this._validatore.AggiungiControllo(txtAllegato5);
            this._validatore.AggiungiControllo(cmbTipoPratica);

            // Tipo pratica obbligatorio quando è abilitato
            if (_abilitaTipoPratica && cmbTipoPratica.SelectedIndex < 0)
            {
                // This rule applies only when the practice type row is enabled; otherwise an empty
                // combo is accepted.
                _validatore.SetError(cmbTipoPratica, "Indicare il tipo di pratica.", EsitoOperazioneEnum.StatoErrore);
            }

            // Campi obbligatori
            if (string.IsNullOrEmpty(txtOggetto.Text.Trim()))
            {
                // The text is trimmed first, so whitespace-only input counts as empty.
                _validatore.SetError(txtOggetto, "Indicare il campo oggetto.", EsitoOperazioneEnum.StatoErrore);
            }
            if (string.IsNullOrEmpty(txtMessaggio.Text.Trim()))
            {
                _validatore.SetError(txtMessaggio, "Indicare il campo messaggio.", EsitoOperazioneEnum.StatoErrore);
            }
            // Only the first attachment slot can be required; slots 2 to 5 are never checked.
            if (AllegatoObbligatorio && string.IsNullOrEmpty(txtAllegato1.Text.Trim()))
            {
                _validatore.SetError(txtAllegato1, "Indicare il campo allegato.", EsitoOperazioneEnum.StatoErrore);
            }
            // Checked on the flag alone, independently of AbilitaSoggettoFiscale.
            if (SoggettoFiscaleObbligatorio && string.IsNullOrEmpty(txtSoggettoFiscale.Text.Trim()))
            {
                _validatore.SetError(txtSoggettoFiscale, "Indicare il campo soggetto fiscale.", EsitoOperazioneEnum.StatoErrore);
            }

            // Se ci sono errori
            if (_validatore.StatoErrore == EsitoOperazioneEnum.StatoErrore)
            {
                // Errors are presented anchored to the OK button, and the panel stays open.
                _validatore.MostraErrori(this.cmdOK);
            }
            return _validatore.StatoErrore == EsitoOperazioneEnum.Ok;
        }

        /// <summary>
        /// Async void, because WinForms event handlers must return void.
        /// </summary>
        private async void CmdAnnulla_Click(object sender, EventArgs e)
        {
            await this.ChiudiAnnulla();
        }
        private async void CmdOK_Click(object sender, EventArgs e)
        {
            // Se la validazione è stata effettuata con successo
            if (this.Validazione())
            {
                // Avviso facoltativo se non è stato indicato il soggetto fiscale e AbilitaSoggettoFiscale e SoggettoFiscaleAvvisaSeVuoto
                if (_abilitaSoggettoFiscale && SoggettoFiscaleAvvisaSeVuoto && string.IsNullOrEmpty(txtSoggettoFiscale.Text.Trim()))
                {
                    // The warning only asks for confirmation: answering No keeps the panel open,
                    // and answering Yes closes with an empty fiscal subject.
                    bool proseguiSenzaSoggetto = CUtility.CaronteMessageBox(
                        "Non è stato indicato il soggetto fiscale.\n" +
                        "Specificarlo aiuta ad accelerare la lavorazione della pratica.\n\n" +
                        "Procedere comunque senza indicarlo?",
                        "Soggetto fiscale non indicato",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == true;
                    if (!proseguiSenzaSoggetto) return;
                }
                await this.ChiudiOK();
            }
        }

        /// <summary>
        /// Serves all five browse buttons. The slot number is the last character of the sender's
        /// name, so cmdCartella4 fills txtAllegato4.
        /// </summary>
        private async void cmdCartella_Click(object sender, EventArgs e)
        {
            if (!(sender is Control)) return;
            // Gives "cmdCartella" by dropping the trailing digit from the first button's name;
            // deriving it with nameof keeps it in step with a rename.
            string nomeUltimoControllo = nameof(cmdCartella1).Substring(0, nameof(cmdCartella1).Length - 1);

            Control sorgente = sender as Control;
            if (sender is RadButton || sender is Button)
            {
                int iAllegato = 0;

                if (sorgente.Name.StartsWith(nomeUltimoControllo))
                {
                    // Reads one character only. If TryParse fails it leaves 0, which matches no
                    // case, so the chosen file is discarded.
                    int.TryParse(sorgente.Name.Substring(sorgente.Name.Length - 1, 1), out iAllegato);

                    string file = await this.ApriFileConDialogoAsync();
                    // A cancelled dialog returns null and leaves the slot's current text
                    // untouched.
                    if (file != null)
                    {
                        switch (iAllegato)
                        {
                            case 1:
                                txtAllegato1.Text = file;
                                break;
                            case 2:
                                txtAllegato2.Text = file;
                                break;
                            case 3:
                                txtAllegato3.Text = file;
                                break;
                            case 4:
                                txtAllegato4.Text = file;
                                break;
                            case 5:
                                txtAllegato5.Text = file;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the fiscal subject list restricted to the current profile, in single-selection
        /// mode and without service checks. The using block disposes the list once its result has
        /// been read.
        /// </summary>
        private async void CmdCercaSoggetto_Click(object sender, EventArgs e)
        {
            using (var frmSceltaCondomini = new UcListaSoggettiFiscali(formRef, _operazione, this))
            {
                // When MostraForm received no profile, this list holds a single null element.
                frmSceltaCondomini.listaProfili = new List<CConfigurazioneProfiloCaronte> { _profilo }; 
                frmSceltaCondomini.AttivaSelezione = true;
                frmSceltaCondomini.AbilitaVerifica = false;
                frmSceltaCondomini.DisabilitaCondominiSenzaLicenza = false;
                frmSceltaCondomini.AbilitaIncollaDaExcel = false;
                frmSceltaCondomini.SceltaUnicoElemento = true;
                frmSceltaCondomini.DisattivaControlloServizi = true;
                var sceltaSoggetti = await frmSceltaCondomini.MostraForm();
                // Exactly one selected subject fills the field with its cf_piva; any other count
                // leaves the field as it was.
                if (sceltaSoggetti.Count == 1) txtSoggettoFiscale.Text = sceltaSoggetti[0].cf_piva;
            }
        }

        /// <summary>
        /// The dialog is shown modally and synchronously. The TaskCompletionSource is already
        /// completed before the await, so the method finishes without yielding and returns the full
        /// path, or null on cancel.
        /// </summary>
        public async Task<string?> ApriFileConDialogoAsync()
        {
            var risultato = new TaskCompletionSource<string?>();

            var openFileDialog = new OpenFileDialog();
            // A single catch-all filter; FilterIndex is 1-based, so it selects that filter.
            openFileDialog.Filter = "All Files (*.*)|*.*"; 
            openFileDialog.FilterIndex = 1;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                risultato.SetResult(openFileDialog.FileName);
            }
            else
            {
                risultato.SetResult(null);
            }

            return await risultato.Task;
        }

    /// <summary>
    /// Releases the designer's components container before the base class disposes the rest of the
    /// control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    }
}
