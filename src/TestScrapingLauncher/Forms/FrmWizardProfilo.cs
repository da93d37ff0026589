/*
 * Builds a new user profile through a multi-page Telerik wizard, filling one
 * CConfigurazioneProfiloCaronte instance step by step. The Next and Previous handlers cancel the
 * wizard's own page change and set SelectedPage themselves, so the flow is decided by this code
 * and not by the order of the Pages collection. When the session says the app was started from the
 * launcher, the licence codes come from a client picked from a list fetched from the launcher;
 * otherwise the user types them in. Both paths then verify the licence against the CRM, ask for a
 * profile type, optionally collect and check AdE credentials, and reach the final page. Finish
 * checks that the name is unique, adds the profile to the session settings, saves them and asks
 * the calling form to reload its licences.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Diagnostics;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli;
using SolteDex.Classi;

namespace TestScrapingLauncher.Forms
{
    public class FrmWizardProfilo : RadForm
    {
        /// <summary>
        /// One validator is shared by all three validation methods. Each method calls Inizializza
        /// before it registers its own controls, so the same instance serves every page in turn.
        /// </summary>
        private CValidatoreControlli validatore;
        private System.ComponentModel.IContainer components = null;
        private RadWizard wizProfilo;
        private Panel panel1;
        private WizardWelcomePage pagIniziale;
        private Panel panel2;
        private WizardPage pagInserisciCodiciLicenza;
        private Label label4;
        private TextBox txtCodiceLicenza;
        private Label label1;
        private TextBox txtPasswordLicenza;
        private Button cmdVediCodiceControllo;
        private Button cmdVediCodice;
        private Panel panel5;
        private WizardPage pagDomandaPossiediCodici;
        private CheckBox chkUtenteRegistrato;
        private RadRadioButton rdbNonPossiedo;
        private RadRadioButton rdbPossiedoCodici;
        private RadLabel radLabel5;
        private  RadLabel radLabel1;
        private WizardCompletionPage pagFinale;
        private Panel panel6;
        private RadLabel radLabel4;
        private Label label31;
        private TextBox txtNomeProfilo;
        private Panel panel4;
        private Label label2;
        private ComboBox cmbTipoProfilo;
        private  RadLabel radLabel6;
        private  RadLabel radLabel2;
        private WizardPage pagSceltaTipoProfilo;
        private Panel panel7;
        private  RadLabel radLabel7;
        private WizardPage pagInserisciCredenzialiAdE;
        private Label label10;
        private Label label17;
        private TextBox txtCodiceSegreto;
        private Button cmdShowCodiceSegreto;
        private Label label7;
        private Label label5;
        private Label label6;
        private TextBox txtLogin;
        private TextBox txtPassword;
        private TextBox txtCodiceFiscale;
        private TextBox txtPin;
        private Label label22;
        private CheckBox chkUsaSPID;
        private Button cmdShowPassword;
        private Button cmdShowPin;
        private Panel panel8;
        private  RadLabel radLabel8;
        private  RadRadioButton rdbNoCredenzialiAde;
        private  RadRadioButton rdbSiCredenzialiAde;
        private WizardPage pagDomandaCredenzialiAdE;
        private Panel panel9;
        private WizardPage wizardPageConvenzioni;
        public string UrlDaAprire { get; set; } = "";

        /// <summary>
        /// Starts as Cancel. Only Wizard_Finish sets OK, right before it closes the form, so a
        /// caller that reads this after the dialog closes can tell a saved profile from an
        /// abandoned one.
        /// </summary>
        public DialogResult Risultato { get; set; } = DialogResult.Cancel;

        private Panel panel3;
        private WizardPage pagSceltaClienteDaLauncher;
        private ComboBox cmbSceltaClienteDaLauncher;
        private RadLabel radLabel3;
        /// <summary>
        /// The profile under construction. Page handlers, ImpostaLicenzaPasswordProfilo and
        /// VerificaLicenzaConCrm all write into this one object, and GetProfiloRisultatoWizard
        /// hands out the same reference.
        /// </summary>
        private TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte _profilo = new TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte();
        private bool MostraUtente { get; set; }
        private bool MostraPassword { get; set; }
        private bool MostraPwdAde { get; set; }
        private bool MostraPinAde { get; set; }
        private bool MostraCodiceSegretoAde { get; set; }

        /// <summary>
        /// Returns the object the wizard has been mutating, not a snapshot. If the wizard was left
        /// part way through, it holds whatever the completed steps wrote.
        /// </summary>
        public TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte GetProfiloRisultatoWizard()
        {
            return _profilo;
        }

        /// <summary>
        /// Aggiorna profilo con codice licenza e password
        /// </summary>
        /// <param name="pCodiceLicenza"></param>
        /// <param name="pPasswordLicenza"></param>
        private void ImpostaLicenzaPasswordProfilo(string pCodiceLicenza, string pPasswordLicenza)
        {
            // Writes the codes both to the profile and to its licence manager. The manager is
            // created only on the first call, with the session's attivaGestioneLicenze flag. Later
            // calls, for example after the user goes back and retypes the codes, just overwrite
            // the codes on the existing manager. VerificaLicenzaConCrm dereferences
            // gestoreLicenza, so this must run before it.
            _profilo.codice_licenza = pCodiceLicenza;
            _profilo.password_licenza = pPasswordLicenza;
            if (_profilo.gestoreLicenza == null)
            {
                _profilo.gestoreLicenza = new SolteDex.Classi.CGestoreLicenze(pCodiceLicenza, pPasswordLicenza, TestScrapingLauncher.Classi.AppCaronte.Session.attivaGestioneLicenze);
            }
            else
            {
                _profilo.gestoreLicenza.codiceLicenza = pCodiceLicenza;
                _profilo.gestoreLicenza.passwordLicenza = pPasswordLicenza;
            }
        }

        /// <summary>
        /// The form that opened the wizard. It is used both to verify AdE credentials and to reload
        /// licence data once the profile is saved.
        /// </summary>
        private FrmIniziale formRef { get; set; }

        /// <summary>
        /// Maps the short type codes to display text. The combo shows Value and yields Key as
        /// SelectedValue, which getTipologiaUtenza turns into the enum.
        /// </summary>
        Dictionary<string, string> tipologieUtenza = new Dictionary<string, string>();
        public FrmWizardProfilo(FrmIniziale pFormRef)
        {
            formRef = pFormRef;
            InitializeComponent();
            // Created after InitializeComponent, so the controls the validator will later register
            // already exist.
            validatore = new CValidatoreControlli(this);

            var tom = new TabOrderManager(this);
            // The tab order is recomputed over the whole form once all designer controls are in
            // place.
            tom.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            tipologieUtenza.Add("AMM", "Amministratore di Condominio");
            tipologieUtenza.Add("CAF", "Caf / Commercialista");
            tipologieUtenza.Add("AZDEL", "Amministratore delegato e libero professionista / fornitore");
            // A BindingSource over a Dictionary exposes KeyValuePair items. That is why
            // DisplayMember and ValueMember are the strings "Value" and "Key".
            this.cmbTipoProfilo.DataSource = new BindingSource(tipologieUtenza, null);
            this.cmbTipoProfilo.DisplayMember = "Value";
            this.cmbTipoProfilo.ValueMember = "Key";

            this.wizProfilo.CompletionPage = this.pagFinale;
            // Finish, Cancel and page-change events are attached here. Next and Previous are
            // attached inside InitializeComponent, so both places are needed for the wizard to
            // work.
            this.wizProfilo.Finish += Wizard_Finish;
            this.wizProfilo.Cancel += Wizard_Cancel;
            this.wizProfilo.SelectedPageChanged += Wizard_SelectedPageChanged;

            this.chkUsaSPID.CheckedChanged += ChkUsaSPID_CheckedChanged;
            // Leaving the login box may copy the login into the fiscal code field (see
            // txtLogin_Leave).
            this.txtLogin.Leave += txtLogin_Leave;

            // Mostra testo password su icona occhio 
            // Password profilo 
            this.AbilitaPasswordReveal(this.txtPassword, this.cmdShowPassword);
            // Password Pin 
            this.AbilitaPasswordReveal(this.txtPin, this.cmdShowPin);
            // Password Codice Licenza 
            this.AbilitaPasswordReveal(this.txtCodiceLicenza, this.cmdVediCodice);
            // Password Codice Controllo 
            this.AbilitaPasswordReveal(this.txtPasswordLicenza, this.cmdVediCodiceControllo);
            // Password Codice Segreto 
            this.AbilitaPasswordReveal(this.txtCodiceSegreto, this.cmdShowCodiceSegreto);

        }

        /// <summary>
        /// Mostra testo password su icona occhio 
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="button"></param>
        private void AbilitaPasswordReveal(TextBox textBox, System.Windows.Forms.Control button)
        {
            // Masks the text at start. Pressing the mouse on the eye button reveals it, and
            // releasing the button masks it again. MouseLeave also masks it, so the text does not
            // stay visible if the pointer is dragged off the button before release.
            textBox.UseSystemPasswordChar = true;
            button.MouseDown += (s, e) => { textBox.UseSystemPasswordChar = false; };
            button.MouseUp += (s, e) => { textBox.UseSystemPasswordChar = true; };
            button.MouseLeave += (s, e) => { textBox.UseSystemPasswordChar = true; };
        }

        /// <summary>
        /// Restistuisce tipologia utenza
        /// </summary>
        /// <param name="pComboBox"></param>
        /// <returns></returns>
        public TipologiaUtenza_Enum getTipologiaUtenza(ComboBox pComboBox)
        {
            TipologiaUtenza_Enum tipologiaUtenzaEnum = TipologiaUtenza_Enum.NONDEFINITA;
            // ToUpper makes the match case-insensitive. Worked example: choosing "Caf /
            // Commercialista" gives SelectedValue "CAF", which maps to TIPOPROFILO_Caf. Any
            // unmatched code stays NONDEFINITA, and the Next handler rejects that value.
            string tipologia = pComboBox.SelectedValue.ToString().ToUpper();

            if (tipologia == "AMM")
            {
                tipologiaUtenzaEnum = TipologiaUtenza_Enum.TIPOPROFILO_Condominio;
            }
            else if (tipologia == "CAF")
            {
                tipologiaUtenzaEnum = TipologiaUtenza_Enum.TIPOPROFILO_Caf;
            }
            else if ((tipologia == "AZDEL"))
            {
                tipologiaUtenzaEnum = TipologiaUtenza_Enum.TIPOPROFILO_AziendaDelegata;
            }

            return tipologiaUtenzaEnum;
        }

        /// <summary>
        /// Perdita fuoco dal campo username
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtLogin_Leave(object sender, EventArgs e)
        {
            // Copies the login only when the fiscal code box is still empty and the login passes
            // the fiscal code check. A login that is itself a fiscal code is reused without
            // overwriting anything the user already typed. Both boxes force upper case.
            if (string.IsNullOrEmpty(this.txtCodiceFiscale.Text) && CUtility.VerificaCodiceFiscale(this.txtLogin.Text))
            {
                this.txtCodiceFiscale.Text = this.txtLogin.Text;
            }
        }

        /// <summary>
        /// Abilito disabilito la password se attivo SPID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChkUsaSPID_CheckedChanged(object sender, EventArgs e)
        {
            // With SPID the password box is disabled. ValidazioneCredenzialiADE matches this by
            // not requiring a password when SPID is checked.
            this.txtPassword.Enabled = !this.chkUsaSPID.Checked;
        }

        private void Wizard_SelectedPageChanged(object sender, SelectedPageChangedEventArgs e)
        {
            // Pre-fills the name box with whatever earlier steps stored in _profilo.nome, such as
            // the client's ragione_sociale on the launcher path. The user can still edit it before
            // Finish.
            if (e.SelectedPage == pagFinale)
            {
                txtNomeProfilo.Text = _profilo.nome;
            }

            if (e.SelectedPage == pagInserisciCodiciLicenza)
            {
                txtCodiceLicenza.Focus();
            }
        }

        private void Wizard_Cancel(object sender, EventArgs e)
        {
            // Closing here leaves Risultato at Cancel and adds nothing to the settings.
            this.Close();
        }

        /// <summary>
        /// An async void event handler. e.Cancel is set first, synchronously, because the wizard
        /// reads it as soon as the handler reaches its first await. The default move is therefore
        /// suppressed in every case. Each branch moves by assigning SelectedPage, and a branch that
        /// returns without assigning leaves the user on the current page.
        /// </summary>
        private async void wizProfilo_Next(object sender, WizardCancelEventArgs e)
        {
            e.Cancel = true;

            if (wizProfilo.SelectedPage == pagIniziale)
            {
                // Se EseguitoDaLauncher va alla pagina di selezione dei clienti da Launcher 
                if (TestScrapingLauncher.Classi.AppCaronte.Session.EseguitoDaLauncher)
                {
                    // Recupera lista clienti da Launcher 
                    CEsitoOperazione<List<CRispostaJsonApiGetAnagraficaDaCrm>> esLista = await TestScrapingLauncher.Classi.AppCaronte.Session.GestoreComunicazioni.GetListaClientiDaLauncher("", "");
                    // If the launcher list cannot be fetched, an error is shown and the wizard
                    // stays on the welcome page.
                    if (!esLista.IsOk)
                    {
                        SolteDex.Classi.CUtility.CaronteMessageBox("Errore nel recupero dei clienti. Contattare l'assistenza.", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // datoAggiuntivo carries the payload of the operation result, here the client
                    // records to bind.
                    List<CRispostaJsonApiGetAnagraficaDaCrm> listaClienti = esLista.datoAggiuntivo;

                    // Bind valori al ComboBox
                    this.cmbSceltaClienteDaLauncher.DataSource = new BindingSource(listaClienti, null);
                    // These names are properties of CRispostaJsonApiGetAnagraficaDaCrm. The next
                    // branch reads SelectedItem back as that same type.
                    this.cmbSceltaClienteDaLauncher.DisplayMember = "descrizione_per_utente";
                    this.cmbSceltaClienteDaLauncher.ValueMember = "id";

                    // Mostra la pagina di scelta cliente 
                    this.wizProfilo.SelectedPage = this.pagSceltaClienteDaLauncher;
                }
                else
                {
                    this.wizProfilo.SelectedPage = this.pagDomandaPossiediCodici;
                }
            }
            else if (wizProfilo.SelectedPage == pagSceltaClienteDaLauncher)
            {
                // Validazione pagina 
                var esValidaz = this.ValidazioneSceltaCliGartevia(true, true);
                // Blocks when no client is selected. The validator has already shown the error.
                if (esValidaz.esito != EsitoOperazioneEnum.OK)
                {
                    e.Cancel = true;
                    return;
                }
                // Recupera dati anagrafici cliente 
                CRispostaJsonApiGetAnagraficaDaCrm anaCli = this.cmbSceltaClienteDaLauncher.SelectedItem as CRispostaJsonApiGetAnagraficaDaCrm;

                // The as cast gives null instead of throwing when the selected item is not a
                // launcher client record.
                if (anaCli == null)
                {
                    System.Diagnostics.Debugger.Break();
                    SolteDex.Classi.CUtility.CaronteMessageBox($"Anomalia: Launcher non ha risposto con i dati anagrafici del cliente", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }

                // The client's licence codes go into the profile and manager before the CRM check.
                // Unlike the manual-code branch, the check's outcome is not inspected here, so the
                // flow continues to the profile type page after any warning.
                this.ImpostaLicenzaPasswordProfilo(anaCli.codice_licenza, anaCli.password_licenza);
                await this.VerificaLicenzaConCrm();

                // Imposta valori nel profilo 
                _profilo.nome = anaCli.ragione_sociale;
                // These assignments run after VerificaLicenzaConCrm, so they take precedence over
                // any values the CRM step stored in the same fields.
                _profilo.codice_licenza = anaCli.codice_licenza;
                _profilo.password_licenza = anaCli.password_licenza;
                _profilo.data_inserimento = DateTime.Now;
                // The same anagraphic email fills both the user email and the billing email.
                _profilo.email_utente = anaCli.email;                   // Setta email utente e fatturazione con email di Anagrafica 
                _profilo.email_fatturazione = anaCli.email;

                wizProfilo.SelectedPage = this.pagSceltaTipoProfilo;
            }
            else if (wizProfilo.SelectedPage == pagDomandaPossiediCodici)
            {
                // The "yes" option starts checked in the designer. Any other state is treated as
                // "no" and leads to the registration prompt.
                if (rdbPossiedoCodici.CheckState == CheckState.Checked)
                {
                    wizProfilo.SelectedPage = pagInserisciCodiciLicenza;
                }
                else // Apertura pagina di registrazione sul sito web 
                {
                    // The message box helper returns a bool. On a negative answer the wizard stays
                    // put. On a positive one the registration URL from the theme is opened, if the
                    // theme has one, and the wizard still stays on this page because no
                    // SelectedPage is assigned.
                    if (!SolteDex.Classi.CUtility.CaronteMessageBox($"La registrazione può essere fatta da sito web\n\nSe accetti si aprirà la pagina apposita.", $"Registrazione {SolteDex.Classi.CIstanzaScraping.nomeProdotto}", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (!string.IsNullOrEmpty(TestScrapingLauncher.Classi.AppCaronte.Session.tema.url_registrazione))
                    {
                        string url = TestScrapingLauncher.Classi.AppCaronte.Session.tema.url_registrazione;

                        try
                        {
                            // Windows opens the URL through the shell so the default browser
                            // handles it. Linux uses xdg-open and macOS uses open. On other
                            // platforms nothing is launched.
                            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                            {
                                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                            }
                            else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
                            {
                                Process.Start("xdg-open", url);
                            }
                            else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                            {
                                Process.Start("open", url);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure to start the browser is reported in a plain message box,
                            // and navigation is not affected.
                            MessageBox.Show("Impossibile aprire il browser: " + ex.Message);
                        }
                    }
                }
            }
            else if (wizProfilo.SelectedPage == pagInserisciCodiciLicenza)
            {
                // Validazione secondo pagina
                var esValidaz = await this.ValidazioneCodiceLicenzaEPassword(pMostraErroriAVideo: true, pMostraWarnings: true);
                // The codes are stored only after the local checks pass. The CRM check then runs,
                // and the wizard advances only if that also returns OK. Otherwise it stays on the
                // licence page.
                if (esValidaz.esito == EsitoOperazioneEnum.OK)
                {
                    // Imposta i campi della licenza nel profilo
                    ImpostaLicenzaPasswordProfilo(txtCodiceLicenza.Text, txtPasswordLicenza.Text);
                    // Ricarica dati da Crm 
                    var esVerifica = await this.VerificaLicenzaConCrm();
                    if (esVerifica.esito == EsitoOperazioneEnum.OK)
                    {
                        // Se va tutto bene passa alla pagina successiva
                        wizProfilo.SelectedPage = pagSceltaTipoProfilo;
                    }
                }
            }
            else if (wizProfilo.SelectedPage == pagSceltaTipoProfilo)
            {
                // Validazione
                var tipoprofilo = getTipologiaUtenza(cmbTipoProfilo);
                // An unrecognised type blocks the step. The combo's choice then overwrites any
                // type VerificaLicenzaConCrm derived from the licence services.
                if (tipoprofilo == TipologiaUtenza_Enum.NONDEFINITA)
                {
                    SolteDex.Classi.CUtility.CaronteMessageBox("Selezionare una tipologia di utenza valida", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Imposta tipologia utenza
                _profilo.tipologiaUtenzaEnum = tipoprofilo;
                wizProfilo.SelectedPage = pagDomandaCredenzialiAdE;
            }
            else if (wizProfilo.SelectedPage == pagDomandaCredenzialiAdE)
            {
                // The "yes" option starts checked in the designer. Any other state skips straight
                // to the final page, leaving the AdE fields in the profile as they were.
                if (rdbSiCredenzialiAde.CheckState == CheckState.Checked)
                {
                    wizProfilo.SelectedPage = pagInserisciCredenzialiAdE;
                }
                else
                {
                    // Vai ai completamenti: prossima e ultima pagina
                    wizProfilo.SelectedPage = pagFinale;
                }
            }

            // Pagina credenziali ADE
            else if (wizProfilo.SelectedPage == pagInserisciCredenzialiAdE)
            {
                // Validazione
                var esValidaz = await this.ValidazioneCredenzialiADE(true, true);

                // Credentials are copied whenever validation returns OK. This includes SPID, where
                // no remote check runs, and the case where the user chose to proceed after a
                // failed check.
                if (esValidaz.esito == EsitoOperazioneEnum.OK)
                {
                    // Imposta le credenziali ADE nel profilo
                    _profilo.usa_SPID = chkUsaSPID.Checked;
                    _profilo.utente = txtLogin.Text;
                    _profilo.password = txtPassword.Text;
                    _profilo.codice_fiscale = txtCodiceFiscale.Text;
                    _profilo.pin = txtPin.Text;
                    _profilo.codiceSegreto = txtCodiceSegreto.Text;

                    // Vai ai completamenti : prossima e ultima pagina
                    wizProfilo.SelectedPage = pagFinale;
                }
            }
        }

        /// <summary>
        /// Mirrors the Next handler. It cancels the default move and picks the previous page
        /// explicitly, because the Pages order does not match either flow.
        /// </summary>
        private void wizProfilo_Previous(object sender, WizardCancelEventArgs e)
        {
            e.Cancel = true;

            if (wizProfilo.SelectedPage == pagIniziale)
            {
                return;
            }
            if (wizProfilo.SelectedPage == pagDomandaPossiediCodici)
            {
                wizProfilo.SelectedPage = pagIniziale;
                return;
            }
            if (wizProfilo.SelectedPage == pagInserisciCodiciLicenza)
            {
                wizProfilo.SelectedPage = pagDomandaPossiediCodici;
                return;
            }
            if (wizProfilo.SelectedPage == pagSceltaClienteDaLauncher)
            {
                wizProfilo.SelectedPage = pagIniziale;
                return;
            }
            if (wizProfilo.SelectedPage == pagSceltaTipoProfilo)
            {
                // Goes back along whichever path led here, based on the same session flag the
                // welcome step used.
                wizProfilo.SelectedPage = TestScrapingLauncher.Classi.AppCaronte.Session.EseguitoDaLauncher ? pagSceltaClienteDaLauncher : pagInserisciCodiciLicenza;
                return;
            }
            if (wizProfilo.SelectedPage == pagDomandaCredenzialiAdE)
            {
                wizProfilo.SelectedPage = pagSceltaTipoProfilo;
                return;
            }
            if (wizProfilo.SelectedPage == pagInserisciCredenzialiAdE)
            {
                wizProfilo.SelectedPage = pagDomandaCredenzialiAdE;
                return;
            }
            if (wizProfilo.SelectedPage == pagFinale)
            {
                // Se brand==Gartevia torna direttamente alla pagina di scelta cliente 
                if (AppCaronte.Session.Brand == EnumBrandSoftware.Gartevia)
                {
                    wizProfilo.SelectedPage = pagSceltaClienteDaLauncher;
                    return;
                }
                // Comportamento originale Caronte standard 
                if (rdbPossiedoCodici.CheckState == CheckState.Checked)
                {
                    wizProfilo.SelectedPage = pagInserisciCodiciLicenza;
                }
            }
        }



        private async void Wizard_Finish(object sender, EventArgs e)
        {
            // An empty name stops Finish with a warning. The form stays open with the entered data
            // intact.
            if (string.IsNullOrEmpty(txtNomeProfilo.Text))
            {
                SolteDex.Classi.CUtility.CaronteMessageBox("Il nome del profilo è obbligatorio", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Controlla che non ci siano profili con lo stesso nome 
            var profiloEsistente = TestScrapingLauncher.Classi.AppCaronte.Session.settings.lstProfili.Where(x => SolteDex.Classi.CUtility.StringheUguali(x.nome, txtNomeProfilo.Text.Trim())).FirstOrDefault();
            if (profiloEsistente != null)
            {
                SolteDex.Classi.CUtility.CaronteMessageBox($"Esiste già un profilo con nome {txtNomeProfilo.Text}, impossibile procedere." +
                    $"Dare al profilo un nome diverso.",
                    "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The success message is shown before the profile is added and saved.
            SolteDex.Classi.CUtility.CaronteMessageBox("Configurazione del profilo completata con successo.", "Configurazione profilo", MessageBoxButtons.OK, MessageBoxIcon.Information);
            _profilo.nome = txtNomeProfilo.Text;
            _profilo.utente_registrato = true;

            // Aggiunta profilo
            TestScrapingLauncher.Classi.AppCaronte.Session.settings.lstProfili.Add(_profilo);
            TestScrapingLauncher.Classi.CComuniStatiche.SalvaConfigurazione();
            await formRef.RicaricaDatiLicenze(false, _profilo);
            this.Risultato = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Runs the licence check behind a progress form and copies the manager's
        /// attivaGestioneLicenze back into the session. On failure it warns and returns. On success
        /// it loads anagraphic data and the profile type from the CRM, then refreshes the list of
        /// fiscal subjects. The value returned is the licence check's outcome, not that of the
        /// later steps.
        /// </summary>
        private async Task<SolteDex.Classi.CEsitoOperazione> VerificaLicenzaConCrm()
        {
            SolteDex.Classi.CEsitoOperazione esito = new SolteDex.Classi.CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.ERRORE_GENERICO,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };
            // The initial OK result is replaced by the outcome of the interactive licence check.
            esito = await FrmProgress.MostraForm("Verifica licenza", "Verifica Licenza...", this, _profilo.gestoreLicenza.VerificaLicenzaConMessaggiInterattivi);
            // The session flag is updated before the outcome is tested, so it reflects the manager
            // even when the licence is rejected.
            TestScrapingLauncher.Classi.AppCaronte.Session.attivaGestioneLicenze = _profilo.gestoreLicenza.attivaGestioneLicenze;
            if (esito.esito != EsitoOperazioneEnum.OK)
            {
                SolteDex.Classi.CUtility.CaronteMessageBox("La licenza non è valida o è scaduta. Contattare l'assistenza o inserire il profilo manualmente, senza specificare il codice licenza.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return esito;
            }

            SolteDex.Classi.CUtility.CaronteMessageBox("La validazione della licenza è avvenuta con successo.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            (CEsitoOperazione, CRispostaJsonApiGetAnagraficaDaCrm) tst = await _profilo.gestoreLicenza.GetDatiAnagraficiDaLicenzaCrmTupla(_profilo.codice_licenza, _profilo.password_licenza);
            SolteDex.Classi.CEsitoOperazione esitoAnagrafici = tst.Item1;
            CRispostaJsonApiGetAnagraficaDaCrm datiAnag = tst.Item2;
            // If loading the anagraphic data fails, the profile keeps its previous values and the
            // type is not recalculated. The method still continues and returns the licence result.
            if (esitoAnagrafici.esito == EsitoOperazioneEnum.OK)
            {
                _profilo.valorizzaDatiAnagraficiDaCrm(datiAnag);
                _profilo.tipologiaUtenzaEnum = _profilo.gestoreLicenza.OttieniTipologiaProfiloDaServizi(_profilo);
            }
            List<CSoggettoFiscale> listaCondomini = await _profilo.gestoreLicenza.AggiornaListaCondominiDaCrm(_profilo, "");
            // Worked example: if the CRM returns 3 fiscal subjects, the user is told "3" were
            // found. An empty list produces no message.
            if (listaCondomini.Count > 0)
            {
                SolteDex.Classi.CUtility.CaronteMessageBox($"Sono stati trovati {listaCondomini.Count} soggetti fiscali già presenti nel Crm.\n" +
                    $"Questi soggetti saranno automaticamente importati nel tuo profilo utente.",
                    "Soggetti fiscali", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return esito;
        }

        /// <summary>
        /// Validazione pagina scelta cliente
        /// </summary>
        /// <param name="pMostraErroriAVideo"></param>
        /// <param name="pMostraWarnings"></param>
        /// <returns></returns>
        private CEsitoOperazione ValidazioneSceltaCliGartevia(bool pMostraErroriAVideo = true, bool pMostraWarnings = true)
        {
            CEsitoOperazione esito = new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.ERRORE_GENERICO,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };

            // Resets the shared validator before registering only this page's combo, so errors
            // from another page are not mixed in.
            validatore.Inizializza();

            validatore.AggiungiControllo(cmbSceltaClienteDaLauncher);
            if (cmbSceltaClienteDaLauncher.SelectedItem == null)
            {
                validatore.SetError(cmbSceltaClienteDaLauncher, $"Selezionare un cliente dalla lista", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
            }
            if (pMostraErroriAVideo && validatore.StatoErrore == EsitoOperazioneEnum.ERRORE_BLOCCANTE)
                validatore.MostraErrori(txtPasswordLicenza);

            string errori = validatore.GetErrori();
            if (!string.IsNullOrEmpty(errori))
            {
                esito.esito = EsitoOperazioneEnum.ERRORE_BLOCCANTE;
                esito.descrizione = errori;
            }

            // The returned outcome is the validator's state and error text after all checks,
            // whatever was assigned above.
            esito.esito = validatore.StatoErrore;
            esito.descrizione = validatore.GetErrori();
            return esito;

        }

        /// <summary>
        /// Validazione pagina codice licenza e password
        /// </summary>
        /// <param name="pMostraErroriAVideo"></param>
        /// <param name="pMostraWarnings"></param>
        /// <returns></returns>
        private async Task<CEsitoOperazione> ValidazioneCodiceLicenzaEPassword(bool pMostraErroriAVideo = true, bool pMostraWarnings = true)
        {
            CEsitoOperazione esito = new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.ERRORE_GENERICO,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };

            // Awaiting an already-completed task keeps the method asynchronous in signature while
            // it actually finishes synchronously.
            await Task.CompletedTask;
            validatore.Inizializza();

            validatore.AggiungiControllo(txtCodiceLicenza);
            validatore.AggiungiControllo(txtPasswordLicenza);

            // Basic
            if (string.IsNullOrEmpty(txtCodiceLicenza.Text.Trim()))
            {
                validatore.SetError(txtCodiceLicenza, "Inserire il codice licenza", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
            }

            // Each field gets its own blocking error, so both boxes can be flagged at once.
            if (string.IsNullOrEmpty(txtPasswordLicenza.Text.Trim()))
            {
                validatore.SetError(txtPasswordLicenza, "Inserire il codice di controllo della licenza", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
            }

            if (pMostraErroriAVideo && validatore.StatoErrore == EsitoOperazioneEnum.ERRORE_BLOCCANTE)
                validatore.MostraErrori(txtPasswordLicenza);

            string errori = validatore.GetErrori();
            if (!string.IsNullOrEmpty(errori))
            {
                esito.esito = EsitoOperazioneEnum.ERRORE_BLOCCANTE;
                esito.descrizione = errori;
            }

            // As in the other validators, the result is read back from the validator's final
            // state.
            esito.esito = validatore.StatoErrore;
            esito.descrizione = validatore.GetErrori();
            return esito;
        }

        /// <summary>
        /// Validazione pagina credenziali ADE
        /// </summary>
        /// <param name="pMostraErroriAVideo"></param>
        /// <param name="pMostraWarnings"></param>
        /// <returns></returns>
        private async Task<CEsitoOperazione> ValidazioneCredenzialiADE(bool pMostraErroriAVideo = true, bool pMostraWarnings = true)
        {
            CEsitoOperazione esito = new CEsitoOperazione
            {
                codiceErrore = TipoErroreEnum.ERRORE_GENERICO,
                esito = EsitoOperazioneEnum.OK,
                descrizione = ""
            };

            // Resets the validator and registers all five credential boxes. Only some of them may
            // receive errors, depending on SPID.
            validatore.Inizializza();

            validatore.AggiungiControllo(txtLogin);
            validatore.AggiungiControllo(txtPassword);
            validatore.AggiungiControllo(txtPin);
            validatore.AggiungiControllo(txtCodiceFiscale);
            validatore.AggiungiControllo(txtCodiceSegreto);

            // Basic
            if (!chkUsaSPID.Checked)
            {
                if (string.IsNullOrEmpty(txtLogin.Text.Trim()))
                {
                    validatore.SetError(txtLogin, "Inserire il nome utente per l'accesso all'ADE (Codice Fiscale/Nome Utente Fisconline/Entratel)", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (txtLogin.Text.Any(x => char.IsWhiteSpace(x)))
                {
                    validatore.SetError(txtLogin, "Il nome utente non deve contenere spazi.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }

                if (string.IsNullOrEmpty(this.txtPassword.Text.Trim()))
                {
                    validatore.SetError(this.txtPassword, "Inserire la password per l'accesso all'ADE", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (txtPassword.Text.Any(x => char.IsWhiteSpace(x)))
                {
                    validatore.SetError(txtPassword, "La password non deve contenere spazi.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }

                if (string.IsNullOrEmpty(txtPin.Text.Trim()))
                {
                    validatore.SetError(this.txtPin, "Inserire il Codice PIN per l'accesso all'ADE", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (txtPin.Text.Any(x => char.IsWhiteSpace(x)))
                {
                    validatore.SetError(txtPin, "Il pin non deve contenere spazi.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }

                // Verifica caratteri vietati
                if (string.IsNullOrEmpty(txtCodiceFiscale.Text.Trim()))
                {
                    validatore.SetError(txtCodiceFiscale, "Inserire il codice fiscale per l'accesso all'ADE", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (txtCodiceFiscale.Text.Any(x => char.IsWhiteSpace(x)))
                {
                    validatore.SetError(txtCodiceFiscale, "Il codice fiscale non deve contenere spazi.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (!CUtility.VerificaCodiceFiscale(txtCodiceFiscale.Text))
                {
                    validatore.SetError(txtCodiceFiscale, "Il codice fiscale non è formalmente valido.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
            }
            else
            {
                // Se è attiva l'autenticazione spid va richiesto: login e codice fiscale, pin e codice segreto non sono necessari
                if (string.IsNullOrEmpty(txtLogin.Text.Trim()))
                {
                    validatore.SetError(txtLogin, "Anche in caso di accesso con SPID è comunque necessario inserire il nome utente ADE (Codice Fiscale/Nome Utente Fisconline/Entratel)", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (txtLogin.Text.Any(x => char.IsWhiteSpace(x)))
                {
                    validatore.SetError(txtLogin, $"Il nome utente non deve contenere spazi.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }

                // Verifica caratteri vietati
                if (string.IsNullOrEmpty(txtCodiceFiscale.Text.Trim()))
                {
                    validatore.SetError(txtCodiceFiscale, "Inserire il codice fiscale per l'accesso all'ADE", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (txtCodiceFiscale.Text.Any(x => char.IsWhiteSpace(x)))
                {
                    validatore.SetError(txtCodiceFiscale, "Il codice fiscale non deve contenere spazi.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
                else if (!CUtility.VerificaCodiceFiscale(txtCodiceFiscale.Text))
                {
                    validatore.SetError(txtCodiceFiscale, "Il codice fiscale non è formalmente valido.", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                }
            }

            // Errors are shown only when there is a blocking one.
            if (pMostraErroriAVideo && validatore.StatoErrore == EsitoOperazioneEnum.ERRORE_BLOCCANTE)
                validatore.MostraErrori(txtPassword);

            string errori = validatore.GetErrori();
            if (!string.IsNullOrEmpty(errori))
            {
                esito.esito = EsitoOperazioneEnum.ERRORE_BLOCCANTE;
                esito.descrizione = errori;
            }

            // Suggerimento solo se la tipologia è Caf
            if (pMostraWarnings && validatore.StatoErrore == EsitoOperazioneEnum.OK && _profilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.TIPOPROFILO_Caf)
            {
                // Se manca il codice segreto va comunque richiesto
                if (string.IsNullOrEmpty(txtCodiceSegreto.Text.Trim()))
                {
                    string titolo = "Suggerimento per accesso come delegato";
                    if (CUtility.CaronteMessageBox($"Nel caso di tipologia 'CAF / Commercialista' ti suggeriamo di inserire anche il codice segreto, perchè è spesso necessario per l'accesso ad alcune funzioni AdE. Vuoi inserirlo ?", titolo, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        validatore.SetError(txtCodiceSegreto, $"Necessario per l'accesso come delegato", EsitoOperazioneEnum.ERRORE_BLOCCANTE);
                    }
                }
            }

            // Recomputed after the CAF hint, so an error added there is included in the result.
            esito.esito = validatore.StatoErrore;
            esito.descrizione = validatore.GetErrori();

            // The remote check runs only when local validation passed and SPID is off. It goes
            // through the progress form using VerificaCredenziali. On success the entered values
            // are stored in the profile straight away.
            if (esito.esito == EsitoOperazioneEnum.OK && !chkUsaSPID.Checked)
            {
                esito = await FrmProgress.MostraForm("Titolo", "Verifica credenziali...", this, VerificaCredenziali);
                string descrizione = "";
                MessageBoxIcon icona = MessageBoxIcon.Information;
                if (esito.esito == EsitoOperazioneEnum.OK)
                {
                    descrizione = "Credenziali corrette.";
                    icona = MessageBoxIcon.Information;
                    _profilo.utente = this.txtLogin.Text;
                    _profilo.password = this.txtPassword.Text;
                    _profilo.usa_SPID = this.chkUsaSPID.Checked;
                    _profilo.pin = this.txtPin.Text;
                    _profilo.codiceSegreto = this.txtCodiceSegreto.Text;
                    _profilo.codice_fiscale = this.txtCodiceFiscale.Text;
                }
                else
                {
                    descrizione = esito.descrizione;
                    icona = MessageBoxIcon.Error;
                }

                if (esito.esito == EsitoOperazioneEnum.OK)
                {
                    CUtility.CaronteMessageBox(descrizione, "Verifica credenziali", MessageBoxButtons.OK, icona);
                }
                else
                {
                    // On a failed check the user may proceed anyway. A yes answer turns the
                    // outcome into OK so the Next handler advances, while descrizione still holds
                    // the error text.
                    string domanda = descrizione + " \n\nVuoi comunque proseguire?\nPotrai modificarle successivamente";
                    if (CUtility.CaronteMessageBox(domanda, "Verifica credenziali", MessageBoxButtons.YesNo, icona))
                    {
                        esito.esito = EsitoOperazioneEnum.OK;
                    }
                }
            }

            return esito;
        }

        /// <summary>
        /// Verifica le credenziali inserite dall'utente
        /// </summary>
        /// <returns></returns>
        public async Task<CEsitoOperazione> VerificaCredenziali()
        {
            // Used as the work delegate for the progress form above. It passes the current box
            // contents to the calling form with the PROFILO login type.
            return await formRef.VerificaCredenziali(this.txtLogin.Text, this.txtPassword.Text, this.txtPin.Text, TipoLoginEnum.PROFILO, false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container when present, then lets the base form
            // release its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.wizProfilo = new Telerik.WinControls.UI.RadWizard();
            this.pagFinale = new Telerik.WinControls.UI.WizardCompletionPage();
            this.panel6 = new System.Windows.Forms.Panel();
            this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
            this.txtNomeProfilo = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radLabel5 = new Telerik.WinControls.UI.RadLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.txtCodiceLicenza = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPasswordLicenza = new System.Windows.Forms.TextBox();
            this.cmdVediCodiceControllo = new System.Windows.Forms.Button();
            this.cmdVediCodice = new System.Windows.Forms.Button();
            this.panel5 = new System.Windows.Forms.Panel();
            this.chkUtenteRegistrato = new System.Windows.Forms.CheckBox();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            this.rdbNonPossiedo = new Telerik.WinControls.UI.RadRadioButton();
            this.rdbPossiedoCodici = new Telerik.WinControls.UI.RadRadioButton();
            this.panel4 = new System.Windows.Forms.Panel();
            this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
            this.cmbTipoProfilo = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.radLabel7 = new Telerik.WinControls.UI.RadLabel();
            this.label10 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.txtCodiceSegreto = new System.Windows.Forms.TextBox();
            this.cmdShowCodiceSegreto = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtLogin = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtCodiceFiscale = new System.Windows.Forms.TextBox();
            this.txtPin = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.chkUsaSPID = new System.Windows.Forms.CheckBox();
            this.cmdShowPassword = new System.Windows.Forms.Button();
            this.cmdShowPin = new System.Windows.Forms.Button();
            this.panel8 = new System.Windows.Forms.Panel();
            this.radLabel8 = new Telerik.WinControls.UI.RadLabel();
            this.rdbNoCredenzialiAde = new Telerik.WinControls.UI.RadRadioButton();
            this.rdbSiCredenzialiAde = new Telerik.WinControls.UI.RadRadioButton();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
            this.cmbSceltaClienteDaLauncher = new System.Windows.Forms.ComboBox();
            this.pagIniziale = new Telerik.WinControls.UI.WizardWelcomePage();
            this.pagDomandaPossiediCodici = new Telerik.WinControls.UI.WizardPage();
            this.pagInserisciCodiciLicenza = new Telerik.WinControls.UI.WizardPage();
            this.pagSceltaTipoProfilo = new Telerik.WinControls.UI.WizardPage();
            this.wizardPageConvenzioni = new Telerik.WinControls.UI.WizardPage();
            this.pagDomandaCredenzialiAdE = new Telerik.WinControls.UI.WizardPage();
            this.pagInserisciCredenzialiAdE = new Telerik.WinControls.UI.WizardPage();
            this.pagSceltaClienteDaLauncher = new Telerik.WinControls.UI.WizardPage();
            ((System.ComponentModel.ISupportInitialize)(this.wizProfilo)).BeginInit();
            this.wizProfilo.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel5)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbNonPossiedo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbPossiedoCodici)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel6)).BeginInit();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel7)).BeginInit();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbNoCredenzialiAde)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbSiCredenzialiAde)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // wizProfilo
            // 
            this.wizProfilo.CompletionPage = this.pagFinale;
            this.wizProfilo.Controls.Add(this.panel1);
            this.wizProfilo.Controls.Add(this.panel2);
            this.wizProfilo.Controls.Add(this.panel5);
            this.wizProfilo.Controls.Add(this.panel6);
            this.wizProfilo.Controls.Add(this.panel4);
            this.wizProfilo.Controls.Add(this.panel7);
            this.wizProfilo.Controls.Add(this.panel8);
            this.wizProfilo.Controls.Add(this.panel9);
            this.wizProfilo.Controls.Add(this.panel3);
            this.wizProfilo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizProfilo.Location = new System.Drawing.Point(0, 0);
            this.wizProfilo.Name = "wizProfilo";
            this.wizProfilo.PageHeaderIcon = null;
            this.wizProfilo.Pages.Add(this.pagIniziale);
            this.wizProfilo.Pages.Add(this.pagDomandaPossiediCodici);
            this.wizProfilo.Pages.Add(this.pagInserisciCodiciLicenza);
            this.wizProfilo.Pages.Add(this.pagSceltaTipoProfilo);
            this.wizProfilo.Pages.Add(this.wizardPageConvenzioni);
            this.wizProfilo.Pages.Add(this.pagDomandaCredenzialiAdE);
            this.wizProfilo.Pages.Add(this.pagInserisciCredenzialiAdE);
            this.wizProfilo.Pages.Add(this.pagSceltaClienteDaLauncher);
            this.wizProfilo.Pages.Add(this.pagFinale);
            this.wizProfilo.Size = new System.Drawing.Size(788, 379);
            this.wizProfilo.TabIndex = 0;
            this.wizProfilo.WelcomePage = this.pagIniziale;
            this.wizProfilo.Next += new Telerik.WinControls.UI.WizardCancelEventHandler(this.wizProfilo_Next);
            this.wizProfilo.Previous += new Telerik.WinControls.UI.WizardCancelEventHandler(this.wizProfilo_Previous);
            // 
            // pagFinale
            // 
            this.pagFinale.ContentArea = this.panel6;
            this.pagFinale.Header = "";
            this.pagFinale.Name = "wizardCompletionPage";
            this.pagFinale.Title = "Procedura di configurazione del profilo completata";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.White;
            this.panel6.Controls.Add(this.radLabel4);
            this.panel6.Controls.Add(this.txtNomeProfilo);
            this.panel6.Controls.Add(this.label31);
            this.panel6.Location = new System.Drawing.Point(150, 56);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(638, 275);
            this.panel6.TabIndex = 5;
            // 
            // radLabel4
            // 
            this.radLabel4.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radLabel4.Location = new System.Drawing.Point(19, 15);
            this.radLabel4.Name = "radLabel4";
            this.radLabel4.Size = new System.Drawing.Size(273, 25);
            this.radLabel4.TabIndex = 129;
            this.radLabel4.Text = "Dai un nome a questo profilo utente";
            // 
            // txtNomeProfilo
            // 
            this.txtNomeProfilo.Location = new System.Drawing.Point(25, 82);
            this.txtNomeProfilo.Name = "txtNomeProfilo";
            this.txtNomeProfilo.Size = new System.Drawing.Size(507, 23);
            this.txtNomeProfilo.TabIndex = 128;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label31.Location = new System.Drawing.Point(22, 64);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(116, 15);
            this.label31.TabIndex = 127;
            this.label31.Text = "Nome Profilo Utente";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.radLabel5);
            this.panel1.Location = new System.Drawing.Point(150, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(638, 275);
            this.panel1.TabIndex = 0;
            // 
            // radLabel5
            // 
            this.radLabel5.AutoSize = false;
            this.radLabel5.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radLabel5.Location = new System.Drawing.Point(17, 19);
            this.radLabel5.Name = "radLabel5";
            this.radLabel5.Size = new System.Drawing.Size(561, 39);
            this.radLabel5.TabIndex = 68;
            this.radLabel5.Text = "Procedura guidata per aggiungere un profilo utente.";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.radLabel2);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.txtCodiceLicenza);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.txtPasswordLicenza);
            this.panel2.Controls.Add(this.cmdVediCodiceControllo);
            this.panel2.Controls.Add(this.cmdVediCodice);
            this.panel2.Location = new System.Drawing.Point(0, 64);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(788, 267);
            this.panel2.TabIndex = 1;
            // 
            // radLabel2
            // 
            this.radLabel2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radLabel2.Location = new System.Drawing.Point(12, 14);
            this.radLabel2.Name = "radLabel2";
            this.radLabel2.Size = new System.Drawing.Size(326, 25);
            this.radLabel2.TabIndex = 67;
            this.radLabel2.Text = "Inserisci il codice e la password della licenza";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(22, 55);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(189, 15);
            this.label4.TabIndex = 60;
            this.label4.Text = "Codice Personale Licenza Software";
            // 
            // txtCodiceLicenza
            // 
            this.txtCodiceLicenza.Location = new System.Drawing.Point(60, 72);
            this.txtCodiceLicenza.Name = "txtCodiceLicenza";
            this.txtCodiceLicenza.Size = new System.Drawing.Size(142, 23);
            this.txtCodiceLicenza.TabIndex = 61;
            this.txtCodiceLicenza.UseSystemPasswordChar = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(25, 104);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(188, 15);
            this.label1.TabIndex = 62;
            this.label1.Text = "Codice Controllo Licenza Software";
            // 
            // txtPasswordLicenza
            // 
            this.txtPasswordLicenza.Location = new System.Drawing.Point(60, 121);
            this.txtPasswordLicenza.Name = "txtPasswordLicenza";
            this.txtPasswordLicenza.Size = new System.Drawing.Size(142, 23);
            this.txtPasswordLicenza.TabIndex = 63;
            this.txtPasswordLicenza.UseSystemPasswordChar = true;
            // 
            // cmdVediCodiceControllo
            // 
            this.cmdVediCodiceControllo.Image = global::TestScrapingLauncher.Properties.Resources.icons8_eye_16;
            this.cmdVediCodiceControllo.Location = new System.Drawing.Point(28, 121);
            this.cmdVediCodiceControllo.Name = "cmdVediCodiceControllo";
            this.cmdVediCodiceControllo.Size = new System.Drawing.Size(30, 21);
            this.cmdVediCodiceControllo.TabIndex = 65;
            this.cmdVediCodiceControllo.TabStop = false;
            this.cmdVediCodiceControllo.UseVisualStyleBackColor = true;
            // 
            // cmdVediCodice
            // 
            this.cmdVediCodice.Image = global::TestScrapingLauncher.Properties.Resources.icons8_eye_16;
            this.cmdVediCodice.Location = new System.Drawing.Point(28, 72);
            this.cmdVediCodice.Name = "cmdVediCodice";
            this.cmdVediCodice.Size = new System.Drawing.Size(30, 21);
            this.cmdVediCodice.TabIndex = 66;
            this.cmdVediCodice.TabStop = false;
            this.cmdVediCodice.UseVisualStyleBackColor = true;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.White;
            this.panel5.Controls.Add(this.chkUtenteRegistrato);
            this.panel5.Controls.Add(this.radLabel1);
            this.panel5.Controls.Add(this.rdbNonPossiedo);
            this.panel5.Controls.Add(this.rdbPossiedoCodici);
            this.panel5.Location = new System.Drawing.Point(0, 64);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(788, 267);
            this.panel5.TabIndex = 4;
            // 
            // chkUtenteRegistrato
            // 
            this.chkUtenteRegistrato.AutoSize = true;
            this.chkUtenteRegistrato.Enabled = false;
            this.chkUtenteRegistrato.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkUtenteRegistrato.Location = new System.Drawing.Point(66, 209);
            this.chkUtenteRegistrato.Name = "chkUtenteRegistrato";
            this.chkUtenteRegistrato.Size = new System.Drawing.Size(114, 19);
            this.chkUtenteRegistrato.TabIndex = 116;
            this.chkUtenteRegistrato.Text = "Utente registrato";
            this.chkUtenteRegistrato.UseVisualStyleBackColor = true;
            this.chkUtenteRegistrato.Visible = false;
            // 
            // radLabel1
            // 
            this.radLabel1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radLabel1.Location = new System.Drawing.Point(26, 16);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size(273, 25);
            this.radLabel1.TabIndex = 5;
            this.radLabel1.Text = "Possiedi già il codice e la password ?";
            // 
            // rdbNonPossiedo
            // 
            this.rdbNonPossiedo.Location = new System.Drawing.Point(38, 93);
            this.rdbNonPossiedo.Name = "rdbNonPossiedo";
            this.rdbNonPossiedo.Size = new System.Drawing.Size(267, 18);
            this.rdbNonPossiedo.TabIndex = 4;
            this.rdbNonPossiedo.TabStop = false;
            this.rdbNonPossiedo.Text = "No, non possiedo codice e password della licenza";
            // 
            // rdbPossiedoCodici
            // 
            this.rdbPossiedoCodici.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rdbPossiedoCodici.Location = new System.Drawing.Point(38, 69);
            this.rdbPossiedoCodici.Name = "rdbPossiedoCodici";
            this.rdbPossiedoCodici.Size = new System.Drawing.Size(257, 18);
            this.rdbPossiedoCodici.TabIndex = 3;
            this.rdbPossiedoCodici.Text = "Sì, possiedo già codice e password della licenza";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.Controls.Add(this.radLabel6);
            this.panel4.Controls.Add(this.cmbTipoProfilo);
            this.panel4.Controls.Add(this.label2);
            this.panel4.Location = new System.Drawing.Point(0, 64);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(788, 267);
            this.panel4.TabIndex = 6;
            // 
            // radLabel6
            // 
            this.radLabel6.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radLabel6.Location = new System.Drawing.Point(41, 14);
            this.radLabel6.Name = "radLabel6";
            this.radLabel6.Size = new System.Drawing.Size(222, 25);
            this.radLabel6.TabIndex = 126;
            this.radLabel6.Text = "Scegli una tipologia di profilo";
            // 
            // cmbTipoProfilo
            // 
            this.cmbTipoProfilo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTipoProfilo.FormattingEnabled = true;
            this.cmbTipoProfilo.Location = new System.Drawing.Point(41, 80);
            this.cmbTipoProfilo.Name = "cmbTipoProfilo";
            this.cmbTipoProfilo.Size = new System.Drawing.Size(506, 23);
            this.cmbTipoProfilo.TabIndex = 124;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(38, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 15);
            this.label2.TabIndex = 123;
            this.label2.Text = "Tipologia di Utenza";
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.White;
            this.panel7.Controls.Add(this.radLabel7);
            this.panel7.Controls.Add(this.label10);
            this.panel7.Controls.Add(this.label17);
            this.panel7.Controls.Add(this.txtCodiceSegreto);
            this.panel7.Controls.Add(this.cmdShowCodiceSegreto);
            this.panel7.Controls.Add(this.label7);
            this.panel7.Controls.Add(this.label5);
            this.panel7.Controls.Add(this.label6);
            this.panel7.Controls.Add(this.txtLogin);
            this.panel7.Controls.Add(this.txtPassword);
            this.panel7.Controls.Add(this.txtCodiceFiscale);
            this.panel7.Controls.Add(this.txtPin);
            this.panel7.Controls.Add(this.label22);
            this.panel7.Controls.Add(this.chkUsaSPID);
            this.panel7.Controls.Add(this.cmdShowPassword);
            this.panel7.Controls.Add(this.cmdShowPin);
            this.panel7.Location = new System.Drawing.Point(0, 64);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(788, 267);
            this.panel7.TabIndex = 7;
            // 
            // radLabel7
            // 
            this.radLabel7.AutoSize = false;
            this.radLabel7.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radLabel7.Location = new System.Drawing.Point(24, 15);
            this.radLabel7.Name = "radLabel7";
            this.radLabel7.Size = new System.Drawing.Size(568, 33);
            this.radLabel7.TabIndex = 130;
            this.radLabel7.Text = "Inserimento credenziali per l\'accesso al portale dell\'Agenzia delle Entrate";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(471, 219);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(212, 13);
            this.label10.TabIndex = 147;
            this.label10.Text = "(Necessario per accesso come delegato)";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(471, 177);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(87, 15);
            this.label17.TabIndex = 143;
            this.label17.Text = "Codice Segreto";
            // 
            // txtCodiceSegreto
            // 
            this.txtCodiceSegreto.Location = new System.Drawing.Point(507, 196);
            this.txtCodiceSegreto.Name = "txtCodiceSegreto";
            this.txtCodiceSegreto.Size = new System.Drawing.Size(136, 23);
            this.txtCodiceSegreto.TabIndex = 144;
            this.txtCodiceSegreto.UseSystemPasswordChar = true;
            // 
            // cmdShowCodiceSegreto
            // 
            this.cmdShowCodiceSegreto.Image = global::TestScrapingLauncher.Properties.Resources.icons8_eye_16;
            this.cmdShowCodiceSegreto.Location = new System.Drawing.Point(474, 196);
            this.cmdShowCodiceSegreto.Name = "cmdShowCodiceSegreto";
            this.cmdShowCodiceSegreto.Size = new System.Drawing.Size(30, 21);
            this.cmdShowCodiceSegreto.TabIndex = 145;
            this.cmdShowCodiceSegreto.TabStop = false;
            this.cmdShowCodiceSegreto.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(38, 139);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(151, 15);
            this.label7.TabIndex = 131;
            this.label7.Text = "Codice Fisconline / Entratel";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(38, 180);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 15);
            this.label5.TabIndex = 132;
            this.label5.Text = "Password";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(266, 180);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(66, 15);
            this.label6.TabIndex = 133;
            this.label6.Text = "Codice PIN";
            // 
            // txtLogin
            // 
            this.txtLogin.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtLogin.Location = new System.Drawing.Point(43, 155);
            this.txtLogin.Name = "txtLogin";
            this.txtLogin.Size = new System.Drawing.Size(175, 23);
            this.txtLogin.TabIndex = 134;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(77, 196);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(141, 23);
            this.txtPassword.TabIndex = 135;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // txtCodiceFiscale
            // 
            this.txtCodiceFiscale.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtCodiceFiscale.Location = new System.Drawing.Point(269, 155);
            this.txtCodiceFiscale.Name = "txtCodiceFiscale";
            this.txtCodiceFiscale.Size = new System.Drawing.Size(168, 23);
            this.txtCodiceFiscale.TabIndex = 141;
            // 
            // txtPin
            // 
            this.txtPin.Location = new System.Drawing.Point(301, 196);
            this.txtPin.Name = "txtPin";
            this.txtPin.Size = new System.Drawing.Size(136, 23);
            this.txtPin.TabIndex = 136;
            this.txtPin.UseSystemPasswordChar = true;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label22.Location = new System.Drawing.Point(269, 139);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(82, 15);
            this.label22.TabIndex = 140;
            this.label22.Text = "Codice Fiscale";
            // 
            // chkUsaSPID
            // 
            this.chkUsaSPID.Checked = true;
            this.chkUsaSPID.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUsaSPID.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkUsaSPID.Location = new System.Drawing.Point(44, 63);
            this.chkUsaSPID.Name = "chkUsaSPID";
            this.chkUsaSPID.Size = new System.Drawing.Size(336, 36);
            this.chkUsaSPID.TabIndex = 139;
            this.chkUsaSPID.Text = "Autenticazione Senza Credenziali (sPID, Carta Servizi...)";
            this.chkUsaSPID.UseVisualStyleBackColor = true;
            // 
            // cmdShowPassword
            // 
            this.cmdShowPassword.Image = global::TestScrapingLauncher.Properties.Resources.icons8_eye_16;
            this.cmdShowPassword.Location = new System.Drawing.Point(44, 196);
            this.cmdShowPassword.Name = "cmdShowPassword";
            this.cmdShowPassword.Size = new System.Drawing.Size(30, 21);
            this.cmdShowPassword.TabIndex = 137;
            this.cmdShowPassword.TabStop = false;
            this.cmdShowPassword.UseVisualStyleBackColor = true;
            // 
            // cmdShowPin
            // 
            this.cmdShowPin.Image = global::TestScrapingLauncher.Properties.Resources.icons8_eye_16;
            this.cmdShowPin.Location = new System.Drawing.Point(269, 196);
            this.cmdShowPin.Name = "cmdShowPin";
            this.cmdShowPin.Size = new System.Drawing.Size(30, 21);
            this.cmdShowPin.TabIndex = 138;
            this.cmdShowPin.TabStop = false;
            this.cmdShowPin.UseVisualStyleBackColor = true;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.White;
            this.panel8.Controls.Add(this.radLabel8);
            this.panel8.Controls.Add(this.rdbNoCredenzialiAde);
            this.panel8.Controls.Add(this.rdbSiCredenzialiAde);
            this.panel8.Location = new System.Drawing.Point(0, 64);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(788, 267);
            this.panel8.TabIndex = 8;
            // 
            // radLabel8
            // 
            this.radLabel8.AutoSize = false;
            this.radLabel8.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radLabel8.Location = new System.Drawing.Point(24, 20);
            this.radLabel8.Name = "radLabel8";
            this.radLabel8.Size = new System.Drawing.Size(647, 47);
            this.radLabel8.TabIndex = 8;
            this.radLabel8.Text = "Vuoi inserire in questo momento anche le credenziali per l\'accesso al portale dell\'" +
    "Agenzia delle Entrate?";
            // 
            // rdbNoCredenzialiAde
            // 
            this.rdbNoCredenzialiAde.Location = new System.Drawing.Point(36, 107);
            this.rdbNoCredenzialiAde.Name = "rdbNoCredenzialiAde";
            this.rdbNoCredenzialiAde.Size = new System.Drawing.Size(215, 18);
            this.rdbNoCredenzialiAde.TabIndex = 7;
            this.rdbNoCredenzialiAde.TabStop = false;
            this.rdbNoCredenzialiAde.Text = "No, le inserirò in un secondo momento";
            // 
            // rdbSiCredenzialiAde
            // 
            this.rdbSiCredenzialiAde.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rdbSiCredenzialiAde.Location = new System.Drawing.Point(36, 83);
            this.rdbSiCredenzialiAde.Name = "rdbSiCredenzialiAde";
            this.rdbSiCredenzialiAde.Size = new System.Drawing.Size(143, 18);
            this.rdbSiCredenzialiAde.TabIndex = 6;
            this.rdbSiCredenzialiAde.Text = "Sì voglio inserirle adesso";
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.White;
            this.panel9.Location = new System.Drawing.Point(0, 64);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(788, 267);
            this.panel9.TabIndex = 9;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.radLabel3);
            this.panel3.Controls.Add(this.cmbSceltaClienteDaLauncher);
            this.panel3.Location = new System.Drawing.Point(0, 81);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(788, 250);
            this.panel3.TabIndex = 10;
            // 
            // radLabel3
            // 
            this.radLabel3.Location = new System.Drawing.Point(30, 19);
            this.radLabel3.Name = "radLabel3";
            this.radLabel3.Size = new System.Drawing.Size(90, 18);
            this.radLabel3.TabIndex = 128;
            this.radLabel3.Text = "Selezione cliente";
            // 
            // cmbSceltaClienteDaLauncher
            // 
            this.cmbSceltaClienteDaLauncher.FormattingEnabled = true;
            this.cmbSceltaClienteDaLauncher.Location = new System.Drawing.Point(30, 43);
            this.cmbSceltaClienteDaLauncher.Name = "cmbSceltaCliGartevia";
            this.cmbSceltaClienteDaLauncher.Size = new System.Drawing.Size(508, 23);
            this.cmbSceltaClienteDaLauncher.TabIndex = 127;
            // 
            // pagIniziale
            // 
            this.pagIniziale.ContentArea = this.panel1;
            this.pagIniziale.Header = "Procedura guidata per aggiungere un profilo utente.";
            this.pagIniziale.Name = "wizardPageWelcomePage";
            this.pagIniziale.Title = "Configurazione profilo";
            // 
            // pagDomandaPossiediCodici
            // 
            this.pagDomandaPossiediCodici.ContentArea = this.panel5;
            this.pagDomandaPossiediCodici.Header = "";
            this.pagDomandaPossiediCodici.Name = "wizardPageDomandaPossiediCodici";
            this.pagDomandaPossiediCodici.Title = "Possiedi già il codice e la password?";
            // 
            // pagInserisciCodiciLicenza
            // 
            this.pagInserisciCodiciLicenza.ContentArea = this.panel2;
            this.pagInserisciCodiciLicenza.Header = "";
            this.pagInserisciCodiciLicenza.Name = "wizardPageInserimentoCodiciLicenza";
            this.pagInserisciCodiciLicenza.Title = "Inserimento codici licenza";
            // 
            // pagSceltaTipoProfilo
            // 
            this.pagSceltaTipoProfilo.ContentArea = this.panel4;
            this.pagSceltaTipoProfilo.Header = "";
            this.pagSceltaTipoProfilo.Name = "wizardPageSceltaTipoProfilo";
            this.pagSceltaTipoProfilo.Title = "Scelta del tipo profilo";
            // 
            // wizardPageConvenzioni
            // 
            this.wizardPageConvenzioni.ContentArea = this.panel9;
            this.wizardPageConvenzioni.Header = "";
            this.wizardPageConvenzioni.Name = "wizardPageConvenzioni";
            this.wizardPageConvenzioni.Title = "Compila form di registrazione";
            // 
            // pagDomandaCredenzialiAdE
            // 
            this.pagDomandaCredenzialiAdE.ContentArea = this.panel8;
            this.pagDomandaCredenzialiAdE.Header = "";
            this.pagDomandaCredenzialiAdE.Name = "wizardPageDomandaVuoiInserireCredenzialiAde";
            this.pagDomandaCredenzialiAdE.Title = "Vuoi inserire anche le credenziali per l\'accesso al portale dell\'Agenzia delle Ent" +
    "rate?";
            // 
            // pagInserisciCredenzialiAdE
            // 
            this.pagInserisciCredenzialiAdE.ContentArea = this.panel7;
            this.pagInserisciCredenzialiAdE.Header = "";
            this.pagInserisciCredenzialiAdE.Name = "wizardPageCredenzialiADE";
            this.pagInserisciCredenzialiAdE.Title = "Credenziali Agenzia delle entrate";
            // 
            // pagSceltaClienteDaLauncher
            // 
            this.pagSceltaClienteDaLauncher.ContentArea = this.panel3;
            this.pagSceltaClienteDaLauncher.Header = "Seleziona il cliente per la creazione di un profilo";
            this.pagSceltaClienteDaLauncher.Name = "wizardPageSceltaCliGartevia";
            this.pagSceltaClienteDaLauncher.Title = "Scelta cliente";
            // 
            // FrmWizardProfilo
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 15);
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(788, 379);
            this.Controls.Add(this.wizProfilo);
            this.Name = "FrmWizardProfilo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Wizard inserimento profilo";
            ((System.ComponentModel.ISupportInitialize)(this.wizProfilo)).EndInit();
            this.wizProfilo.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel4)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radLabel5)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbNonPossiedo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbPossiedoCodici)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel6)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel7)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbNoCredenzialiAde)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdbSiCredenzialiAde)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
