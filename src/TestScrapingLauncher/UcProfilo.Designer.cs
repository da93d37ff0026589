using Telerik.WinControls.UI;

namespace TestScrapingLauncher
{
    partial class UcProfilo
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            lblElencoProfili = new RadLabel();
            grdProfili = new RadGridView();
            cmdNuovoProfilo = new RadButton();
            cmdEliminaProfilo = new RadButton();
            cmdSalvaProfilo = new RadButton();
            cmdAnnulla = new RadButton();
            cmdChiudi = new RadButton();
            multiTab = new RadPageView();
            tabUtente = new RadPageViewPage();
            tabAutenticazione = new RadPageViewPage();
            tabSoggettiFiscali = new RadPageViewPage();
            tabLicenza = new RadPageViewPage();
            tabEmailSettings = new RadPageViewPage();
            tabVMEET = new RadPageViewPage();
            tabTPHONE = new RadPageViewPage();
            tabMRDOC = new RadPageViewPage();
            tabQRTime = new RadPageViewPage();
            tabPostalizzazione = new RadPageViewPage();
            label10 = new Label();
            txtNomeProfilo = new TextBox();
            label31 = new Label();
            txtEmailUtente = new TextBox();
            label32 = new Label();
            cmbTipoUtente = new ComboBox();
            label49 = new Label();
            txtDataInserimento = new RadDateTimePicker();
            cmdCambiaNomeProfilo = new RadButton();
            chkDemo = new CheckBox();
            chkUtenteRegistrato = new CheckBox();
            label33 = new Label();
            txtInformativaPrivacy = new RichTextBox();
            chkPrivacy = new CheckBox();
            cmdRegistrazione = new RadButton();
            label7 = new Label();
            txtLogin = new TextBox();
            label5 = new Label();
            txtPassword = new TextBox();
            label22 = new Label();
            txtPin = new TextBox();
            label6 = new Label();
            txtCodiceFiscale = new TextBox();
            label17 = new Label();
            txtCodiceSegreto = new TextBox();
            label63 = new Label();
            txtDataScadenzaPassword = new RadDateTimePicker();
            cmdShowCodiceSegreto = new Button();
            cmdCambioPassword = new RadButton();
            chkUsaSPID = new CheckBox();
            chkAccediTramiteCAF = new CheckBox();
            cmdVerificaCredenziali = new RadButton();
            ucGridSoggettiFiscali = new Controlli.UcGridSoggettiFiscali();
            cmdEstraiCondomini = new RadButton();
            cmdImportaDaCRM = new RadButton();
            cmdInviaCrm = new RadButton();
            cmdImportCsv = new RadButton();
            cmdModelloImportCSV = new RadButton();
            cmdImportExcel = new RadButton();
            cmdExportPerGeco = new RadButton();
            label4 = new Label();
            txtCodiceLicenza = new TextBox();
            label1 = new Label();
            txtPasswordLicenza = new TextBox();
            label2 = new Label();
            txtDescrizioneLicenza = new TextBox();
            cmdAttivaLicenza = new RadButton();
            cmdRichiediLicenza = new RadButton();
            cmdRicaricaDatiLicenze = new Button();
            panel1 = new Panel();
            label3 = new Label();
            label8 = new Label();
            txtRagioneSociale = new TextBox();
            label19 = new Label();
            txtCF_Piva_Fatturazione = new TextBox();
            label20 = new Label();
            txtIndirizzoFatturazione = new TextBox();
            label18 = new Label();
            txtCivicoFatturazione = new TextBox();
            label27 = new Label();
            txtCapFatturazione = new TextBox();
            label28 = new Label();
            cmbComunePerFatturazione = new ComboBox();
            label30 = new Label();
            txtProvinciaFatturazione = new TextBox();
            label29 = new Label();
            txtLocalitaFatturazione = new TextBox();
            label24 = new Label();
            txtTelefonoFatturazione = new TextBox();
            label61 = new Label();
            txtEmailFatturazione = new TextBox();
            label26 = new Label();
            txtPecFatturazione = new TextBox();
            label23 = new Label();
            txtSdiFatturazione = new TextBox();
            panel2 = new Panel();
            label62 = new Label();
            label58 = new Label();
            txtRagioneSocialeAmm = new TextBox();
            label57 = new Label();
            txtCF_PivaAmm = new TextBox();
            label56 = new Label();
            txtIndirizzoAmm = new TextBox();
            label54 = new Label();
            txtCivicoAmm = new TextBox();
            label53 = new Label();
            txtCapAmm = new TextBox();
            label52 = new Label();
            cmbComuneAmm = new ComboBox();
            label50 = new Label();
            txtProvinciaAmm = new TextBox();
            label51 = new Label();
            txtLocalitaAmm = new TextBox();
            label55 = new Label();
            txtTelefonoAmm = new TextBox();
            label60 = new Label();
            txtEmailAmm = new TextBox();
            label59 = new Label();
            txtPecAmm = new TextBox();
            cmdCopiaDaDatiLicenza = new RadButton();
            cmdRiportaSuPrivacy = new RadButton();
            groupBox1 = new GroupBox();
            label15 = new Label();
            txtSmtpServer = new TextBox();
            label16 = new Label();
            txtSmtpPort = new TextBox();
            label13 = new Label();
            txtUserSmtp = new TextBox();
            label14 = new Label();
            txtPasswordSmtp = new TextBox();
            cmdShowPasswordSmtp = new Button();
            chkUsaSSL = new CheckBox();
            groupBox2 = new GroupBox();
            label37 = new Label();
            label25 = new Label();
            txtDescrizioneAccountPec = new TextBox();
            label21 = new Label();
            txtNomeMittentePec = new TextBox();
            label34 = new Label();
            txtEmailMittentePec = new TextBox();
            label35 = new Label();
            txtIndirizzoRispostaPec = new TextBox();
            cmdInviaMessaggioProva = new RadButton();
            label9 = new Label();
            label38 = new Label();
            txtLoginVmeet = new TextBox();
            cmdShowLoginVmeet = new Button();
            label39 = new Label();
            txtPasswordVMeet = new TextBox();
            cmdShowPasswordVMEET = new Button();
            cmdVerificaAccountVMEET = new RadButton();
            label40 = new Label();
            label41 = new Label();
            txtLoginTPhone = new TextBox();
            cmdShowLoginTPhone = new Button();
            label42 = new Label();
            txtPasswordTPhone = new TextBox();
            cmdPasswordTPhone = new Button();
            cmdVerificaCredenzialiTPhone = new RadButton();
            label43 = new Label();
            label44 = new Label();
            txtLoginMrDoc = new TextBox();
            cmdShowLoginMrDoc = new Button();
            label45 = new Label();
            txtPasswordMrDoc = new TextBox();
            cmdShowPasswordMrDoc = new Button();
            cmdVerificaCredenzialiMrDoc = new RadButton();
            label46 = new Label();
            label47 = new Label();
            txtLoginQrTime = new TextBox();
            cmdShowLoginQrTime = new Button();
            label48 = new Label();
            txtPasswordQrTime = new TextBox();
            cmdShowPasswordQrTime = new Button();
            cmdVerificaCredenzialiQrTime = new RadButton();
            label11 = new Label();
            label64 = new Label();
            cmbPostalizzatore = new RadDropDownList();
            label12 = new Label();
            txtLoginPostalizzazione = new TextBox();
            label36 = new Label();
            txtPasswordPostalizzazione = new TextBox();
            object_d251dd16_e00a_4149_b07e_29eae6f4e4c8 = new Telerik.WinControls.RootRadElement();
            SuspendLayout();
            // tableLayoutPanel1
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 7;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableLayoutPanel1.Controls.Add(lblElencoProfili, 0, 0);
            tableLayoutPanel1.Controls.Add(grdProfili, 0, 1);
            tableLayoutPanel1.Controls.Add(cmdNuovoProfilo, 0, 2);
            tableLayoutPanel1.Controls.Add(cmdEliminaProfilo, 0, 3);
            tableLayoutPanel1.Controls.Add(cmdSalvaProfilo, 0, 4);
            tableLayoutPanel1.Controls.Add(cmdAnnulla, 0, 5);
            tableLayoutPanel1.Controls.Add(cmdChiudi, 0, 6);
            tableLayoutPanel1.Controls.Add(multiTab, 1, 0);
            tableLayoutPanel1.SetRowSpan(multiTab, 7);
            // lblElencoProfili
            lblElencoProfili.Name = "lblElencoProfili";
            lblElencoProfili.Text = "Elenco profili";
            // grdProfili
            grdProfili.Dock = DockStyle.Fill;
            grdProfili.Name = "grdProfili";
            // cmdNuovoProfilo
            cmdNuovoProfilo.Dock = DockStyle.Fill;
            cmdNuovoProfilo.Name = "cmdNuovoProfilo";
            cmdNuovoProfilo.Size = new Size(240, 32);
            cmdNuovoProfilo.Text = "Nuovo profilo...";
            cmdNuovoProfilo.Click += cmdCreazioneNuovoProfilo_CLick;
            // cmdEliminaProfilo
            cmdEliminaProfilo.Dock = DockStyle.Fill;
            cmdEliminaProfilo.Name = "cmdEliminaProfilo";
            cmdEliminaProfilo.Size = new Size(240, 32);
            cmdEliminaProfilo.Text = "Elimina profilo";
            cmdEliminaProfilo.Click += cmdEliminaProfilo_Click;
            // cmdSalvaProfilo
            cmdSalvaProfilo.Dock = DockStyle.Fill;
            cmdSalvaProfilo.Name = "cmdSalvaProfilo";
            cmdSalvaProfilo.Size = new Size(240, 32);
            cmdSalvaProfilo.Text = "Salva";
            cmdSalvaProfilo.Click += cmdSalvaProfilo_Click;
            // cmdAnnulla
            cmdAnnulla.Dock = DockStyle.Fill;
            cmdAnnulla.Name = "cmdAnnulla";
            cmdAnnulla.Size = new Size(240, 32);
            cmdAnnulla.Text = "Annulla";
            cmdAnnulla.Click += cmdAnnulla_Click;
            // cmdChiudi
            cmdChiudi.Dock = DockStyle.Fill;
            cmdChiudi.Name = "cmdChiudi";
            cmdChiudi.Size = new Size(240, 32);
            cmdChiudi.Text = "Chiudi";
            cmdChiudi.Click += async (s, e) => await ChiudiOK();
            // multiTab
            multiTab.Dock = DockStyle.Fill;
            multiTab.Name = "multiTab";
            multiTab.Controls.Add(tabUtente);
            multiTab.Controls.Add(tabAutenticazione);
            multiTab.Controls.Add(tabSoggettiFiscali);
            multiTab.Controls.Add(tabLicenza);
            multiTab.Controls.Add(tabEmailSettings);
            multiTab.Controls.Add(tabVMEET);
            multiTab.Controls.Add(tabTPHONE);
            multiTab.Controls.Add(tabMRDOC);
            multiTab.Controls.Add(tabQRTime);
            multiTab.Controls.Add(tabPostalizzazione);
            // tabUtente
            tabUtente.Name = "tabUtente";
            tabUtente.Text = "Utente";
            tabUtente.Controls.Add(label10);
            tabUtente.Controls.Add(txtNomeProfilo);
            tabUtente.Controls.Add(label31);
            tabUtente.Controls.Add(txtEmailUtente);
            tabUtente.Controls.Add(label32);
            tabUtente.Controls.Add(cmbTipoUtente);
            tabUtente.Controls.Add(label49);
            tabUtente.Controls.Add(txtDataInserimento);
            tabUtente.Controls.Add(cmdCambiaNomeProfilo);
            tabUtente.Controls.Add(chkDemo);
            tabUtente.Controls.Add(chkUtenteRegistrato);
            tabUtente.Controls.Add(label33);
            tabUtente.Controls.Add(txtInformativaPrivacy);
            tabUtente.Controls.Add(chkPrivacy);
            tabUtente.Controls.Add(cmdRegistrazione);
            // tabAutenticazione
            tabAutenticazione.Name = "tabAutenticazione";
            tabAutenticazione.Text = "Credenziali AdE";
            tabAutenticazione.Controls.Add(label7);
            tabAutenticazione.Controls.Add(txtLogin);
            tabAutenticazione.Controls.Add(label5);
            tabAutenticazione.Controls.Add(txtPassword);
            tabAutenticazione.Controls.Add(label22);
            tabAutenticazione.Controls.Add(txtPin);
            tabAutenticazione.Controls.Add(label6);
            tabAutenticazione.Controls.Add(txtCodiceFiscale);
            tabAutenticazione.Controls.Add(label17);
            tabAutenticazione.Controls.Add(txtCodiceSegreto);
            tabAutenticazione.Controls.Add(label63);
            tabAutenticazione.Controls.Add(txtDataScadenzaPassword);
            tabAutenticazione.Controls.Add(cmdShowCodiceSegreto);
            tabAutenticazione.Controls.Add(cmdCambioPassword);
            tabAutenticazione.Controls.Add(chkUsaSPID);
            tabAutenticazione.Controls.Add(chkAccediTramiteCAF);
            tabAutenticazione.Controls.Add(cmdVerificaCredenziali);
            // tabSoggettiFiscali
            tabSoggettiFiscali.Name = "tabSoggettiFiscali";
            tabSoggettiFiscali.Padding = new Padding(0, 44, 0, 0);
            tabSoggettiFiscali.Text = "Soggetti fiscali";
            tabSoggettiFiscali.Controls.Add(ucGridSoggettiFiscali);
            tabSoggettiFiscali.Controls.Add(cmdEstraiCondomini);
            tabSoggettiFiscali.Controls.Add(cmdImportaDaCRM);
            tabSoggettiFiscali.Controls.Add(cmdInviaCrm);
            tabSoggettiFiscali.Controls.Add(cmdImportCsv);
            tabSoggettiFiscali.Controls.Add(cmdModelloImportCSV);
            tabSoggettiFiscali.Controls.Add(cmdImportExcel);
            tabSoggettiFiscali.Controls.Add(cmdExportPerGeco);
            // tabLicenza
            tabLicenza.Name = "tabLicenza";
            tabLicenza.Text = "Dati licenza";
            tabLicenza.Controls.Add(label4);
            tabLicenza.Controls.Add(txtCodiceLicenza);
            tabLicenza.Controls.Add(label1);
            tabLicenza.Controls.Add(txtPasswordLicenza);
            tabLicenza.Controls.Add(label2);
            tabLicenza.Controls.Add(txtDescrizioneLicenza);
            tabLicenza.Controls.Add(cmdAttivaLicenza);
            tabLicenza.Controls.Add(cmdRichiediLicenza);
            tabLicenza.Controls.Add(cmdRicaricaDatiLicenze);
            tabLicenza.Controls.Add(panel1);
            tabLicenza.Controls.Add(panel2);
            // tabEmailSettings
            tabEmailSettings.Name = "tabEmailSettings";
            tabEmailSettings.Text = "Account PEC";
            tabEmailSettings.Controls.Add(groupBox1);
            tabEmailSettings.Controls.Add(groupBox2);
            tabEmailSettings.Controls.Add(cmdInviaMessaggioProva);
            // tabVMEET
            tabVMEET.Name = "tabVMEET";
            tabVMEET.Text = "V-Meet";
            tabVMEET.Controls.Add(label9);
            tabVMEET.Controls.Add(label38);
            tabVMEET.Controls.Add(txtLoginVmeet);
            tabVMEET.Controls.Add(cmdShowLoginVmeet);
            tabVMEET.Controls.Add(label39);
            tabVMEET.Controls.Add(txtPasswordVMeet);
            tabVMEET.Controls.Add(cmdShowPasswordVMEET);
            tabVMEET.Controls.Add(cmdVerificaAccountVMEET);
            // tabTPHONE
            tabTPHONE.Name = "tabTPHONE";
            tabTPHONE.Text = "T-Phone";
            tabTPHONE.Controls.Add(label40);
            tabTPHONE.Controls.Add(label41);
            tabTPHONE.Controls.Add(txtLoginTPhone);
            tabTPHONE.Controls.Add(cmdShowLoginTPhone);
            tabTPHONE.Controls.Add(label42);
            tabTPHONE.Controls.Add(txtPasswordTPhone);
            tabTPHONE.Controls.Add(cmdPasswordTPhone);
            tabTPHONE.Controls.Add(cmdVerificaCredenzialiTPhone);
            // tabMRDOC
            tabMRDOC.Name = "tabMRDOC";
            tabMRDOC.Text = "MrDoc";
            tabMRDOC.Controls.Add(label43);
            tabMRDOC.Controls.Add(label44);
            tabMRDOC.Controls.Add(txtLoginMrDoc);
            tabMRDOC.Controls.Add(cmdShowLoginMrDoc);
            tabMRDOC.Controls.Add(label45);
            tabMRDOC.Controls.Add(txtPasswordMrDoc);
            tabMRDOC.Controls.Add(cmdShowPasswordMrDoc);
            tabMRDOC.Controls.Add(cmdVerificaCredenzialiMrDoc);
            // tabQRTime
            tabQRTime.Name = "tabQRTime";
            tabQRTime.Text = "QrTime";
            tabQRTime.Controls.Add(label46);
            tabQRTime.Controls.Add(label47);
            tabQRTime.Controls.Add(txtLoginQrTime);
            tabQRTime.Controls.Add(cmdShowLoginQrTime);
            tabQRTime.Controls.Add(label48);
            tabQRTime.Controls.Add(txtPasswordQrTime);
            tabQRTime.Controls.Add(cmdShowPasswordQrTime);
            tabQRTime.Controls.Add(cmdVerificaCredenzialiQrTime);
            // tabPostalizzazione
            tabPostalizzazione.Name = "tabPostalizzazione";
            tabPostalizzazione.Text = "Postalizzazione";
            tabPostalizzazione.Controls.Add(label11);
            tabPostalizzazione.Controls.Add(label64);
            tabPostalizzazione.Controls.Add(cmbPostalizzatore);
            tabPostalizzazione.Controls.Add(label12);
            tabPostalizzazione.Controls.Add(txtLoginPostalizzazione);
            tabPostalizzazione.Controls.Add(label36);
            tabPostalizzazione.Controls.Add(txtPasswordPostalizzazione);
            // label10
            label10.AutoSize = true;
            label10.Location = new Point(16, 8);
            label10.Name = "label10";
            label10.Text = "Nome profilo";
            // txtNomeProfilo
            txtNomeProfilo.Location = new Point(16, 26);
            txtNomeProfilo.Name = "txtNomeProfilo";
            txtNomeProfilo.Size = new Size(250, 20);
            // label31
            label31.AutoSize = true;
            label31.Location = new Point(16, 54);
            label31.Name = "label31";
            label31.Text = "Email";
            // txtEmailUtente
            txtEmailUtente.Location = new Point(16, 72);
            txtEmailUtente.Name = "txtEmailUtente";
            txtEmailUtente.Size = new Size(250, 20);
            // label32
            label32.AutoSize = true;
            label32.Location = new Point(276, 54);
            label32.Name = "label32";
            label32.Text = "Tipologia utente";
            // cmbTipoUtente
            cmbTipoUtente.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTipoUtente.Location = new Point(276, 72);
            cmbTipoUtente.Name = "cmbTipoUtente";
            cmbTipoUtente.Size = new Size(350, 20);
            // label49
            label49.AutoSize = true;
            label49.Location = new Point(16, 100);
            label49.Name = "label49";
            label49.Text = "Data inserimento";
            // txtDataInserimento
            txtDataInserimento.Location = new Point(16, 118);
            txtDataInserimento.Name = "txtDataInserimento";
            txtDataInserimento.Size = new Size(250, 20);
            // cmdCambiaNomeProfilo
            cmdCambiaNomeProfilo.Location = new Point(276, 24);
            cmdCambiaNomeProfilo.Name = "cmdCambiaNomeProfilo";
            cmdCambiaNomeProfilo.Size = new Size(150, 28);
            cmdCambiaNomeProfilo.Text = "Cambia nome...";
            cmdCambiaNomeProfilo.Click += cmdCambiaNomeProfilo_Click;
            // chkDemo
            chkDemo.AutoSize = true;
            chkDemo.Enabled = false;
            chkDemo.Location = new Point(276, 120);
            chkDemo.Name = "chkDemo";
            chkDemo.Text = "Demo";
            // chkUtenteRegistrato
            chkUtenteRegistrato.AutoSize = true;
            chkUtenteRegistrato.Location = new Point(380, 120);
            chkUtenteRegistrato.Name = "chkUtenteRegistrato";
            chkUtenteRegistrato.Text = "Utente registrato";
            // label33
            label33.AutoSize = true;
            label33.Location = new Point(16, 146);
            label33.Name = "label33";
            label33.Text = "Informativa sulla privacy";
            // txtInformativaPrivacy
            txtInformativaPrivacy.Location = new Point(16, 164);
            txtInformativaPrivacy.Name = "txtInformativaPrivacy";
            txtInformativaPrivacy.ReadOnly = true;
            txtInformativaPrivacy.Size = new Size(770, 80);
            txtInformativaPrivacy.Text = "I dati inseriti servono solo a censire gli utenti che utilizzano l'applicativo e non verranno utilizzati per altri scopi senza il tuo esplicito consenso.";
            // chkPrivacy
            chkPrivacy.AutoSize = true;
            chkPrivacy.Location = new Point(16, 252);
            chkPrivacy.Name = "chkPrivacy";
            chkPrivacy.Text = "Ho letto l'informativa sulla privacy";
            // cmdRegistrazione
            cmdRegistrazione.Location = new Point(16, 280);
            cmdRegistrazione.Name = "cmdRegistrazione";
            cmdRegistrazione.Size = new Size(150, 28);
            cmdRegistrazione.Text = "Registrati";
            cmdRegistrazione.Click += cmdRegistrazione_Click;
            // label7
            label7.AutoSize = true;
            label7.Location = new Point(16, 8);
            label7.Name = "label7";
            label7.Text = "Codice Fisconline / Entratel";
            // txtLogin
            txtLogin.Location = new Point(16, 26);
            txtLogin.Name = "txtLogin";
            txtLogin.Size = new Size(250, 20);
            // label5
            label5.AutoSize = true;
            label5.Location = new Point(276, 8);
            label5.Name = "label5";
            label5.Text = "Password";
            // txtPassword
            txtPassword.Location = new Point(276, 26);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(250, 20);
            // label22
            label22.AutoSize = true;
            label22.Location = new Point(536, 8);
            label22.Name = "label22";
            label22.Text = "Codice PIN";
            // txtPin
            txtPin.Location = new Point(536, 26);
            txtPin.Name = "txtPin";
            txtPin.PasswordChar = '*';
            txtPin.Size = new Size(250, 20);
            // label6
            label6.AutoSize = true;
            label6.Location = new Point(16, 54);
            label6.Name = "label6";
            label6.Text = "Codice fiscale";
            // txtCodiceFiscale
            txtCodiceFiscale.Location = new Point(16, 72);
            txtCodiceFiscale.Name = "txtCodiceFiscale";
            txtCodiceFiscale.Size = new Size(250, 20);
            // label17
            label17.AutoSize = true;
            label17.Location = new Point(276, 54);
            label17.Name = "label17";
            label17.Text = "Codice segreto";
            // txtCodiceSegreto
            txtCodiceSegreto.Location = new Point(276, 72);
            txtCodiceSegreto.Name = "txtCodiceSegreto";
            txtCodiceSegreto.PasswordChar = '*';
            txtCodiceSegreto.Size = new Size(185, 20);
            // label63
            label63.AutoSize = true;
            label63.Location = new Point(16, 100);
            label63.Name = "label63";
            label63.Text = "Data scadenza password";
            // txtDataScadenzaPassword
            txtDataScadenzaPassword.Location = new Point(16, 118);
            txtDataScadenzaPassword.Name = "txtDataScadenzaPassword";
            txtDataScadenzaPassword.Size = new Size(250, 20);
            // cmdShowCodiceSegreto
            cmdShowCodiceSegreto.Location = new Point(466, 71);
            cmdShowCodiceSegreto.Name = "cmdShowCodiceSegreto";
            cmdShowCodiceSegreto.Size = new Size(60, 22);
            cmdShowCodiceSegreto.Text = "Mostra";
            cmdShowCodiceSegreto.Click += cmdShowCodiceSegreto_Click;
            // cmdCambioPassword
            cmdCambioPassword.Location = new Point(276, 116);
            cmdCambioPassword.Name = "cmdCambioPassword";
            cmdCambioPassword.Size = new Size(150, 28);
            cmdCambioPassword.Text = "Cambio password";
            cmdCambioPassword.Click += cmdCambioPassword_Click;
            // chkUsaSPID
            chkUsaSPID.AutoSize = true;
            chkUsaSPID.Location = new Point(16, 156);
            chkUsaSPID.Name = "chkUsaSPID";
            chkUsaSPID.Text = "Accedi con SPID";
            // chkAccediTramiteCAF
            chkAccediTramiteCAF.AutoSize = true;
            chkAccediTramiteCAF.Location = new Point(276, 156);
            chkAccediTramiteCAF.Name = "chkAccediTramiteCAF";
            chkAccediTramiteCAF.Text = "Accedi tramite CAF";
            // cmdVerificaCredenziali
            cmdVerificaCredenziali.Location = new Point(16, 186);
            cmdVerificaCredenziali.Name = "cmdVerificaCredenziali";
            cmdVerificaCredenziali.Size = new Size(180, 28);
            cmdVerificaCredenziali.Text = "Verifica credenziali";
            cmdVerificaCredenziali.Click += cmdVerificaCredenziali_Click;
            // ucGridSoggettiFiscali
            ucGridSoggettiFiscali.Dock = DockStyle.Fill;
            ucGridSoggettiFiscali.Name = "ucGridSoggettiFiscali";
            // cmdEstraiCondomini
            cmdEstraiCondomini.Location = new Point(8, 8);
            cmdEstraiCondomini.Name = "cmdEstraiCondomini";
            cmdEstraiCondomini.Size = new Size(112, 28);
            cmdEstraiCondomini.Text = "Estrai da AdE...";
            cmdEstraiCondomini.Click += cmdEstraiCondomini_Click;
            // cmdImportaDaCRM
            cmdImportaDaCRM.Location = new Point(124, 8);
            cmdImportaDaCRM.Name = "cmdImportaDaCRM";
            cmdImportaDaCRM.Size = new Size(112, 28);
            cmdImportaDaCRM.Text = "Importa da Crm";
            cmdImportaDaCRM.Click += cmdImportaDaCRM_Click;
            // cmdInviaCrm
            cmdInviaCrm.Location = new Point(240, 8);
            cmdInviaCrm.Name = "cmdInviaCrm";
            cmdInviaCrm.Size = new Size(112, 28);
            cmdInviaCrm.Text = "Invia a Crm";
            cmdInviaCrm.Click += cmdInviaCrm_Click;
            // cmdImportCsv
            cmdImportCsv.Location = new Point(356, 8);
            cmdImportCsv.Name = "cmdImportCsv";
            cmdImportCsv.Size = new Size(112, 28);
            cmdImportCsv.Text = "Importa CSV...";
            cmdImportCsv.Click += cmdImportSoggettiDaCsv_Click;
            // cmdModelloImportCSV
            cmdModelloImportCSV.Location = new Point(472, 8);
            cmdModelloImportCSV.Name = "cmdModelloImportCSV";
            cmdModelloImportCSV.Size = new Size(112, 28);
            cmdModelloImportCSV.Text = "Modello CSV...";
            cmdModelloImportCSV.Click += cmdModelloImportCSV_Click;
            // cmdImportExcel
            cmdImportExcel.Location = new Point(588, 8);
            cmdImportExcel.Name = "cmdImportExcel";
            cmdImportExcel.Size = new Size(112, 28);
            cmdImportExcel.Text = "Importa Excel...";
            cmdImportExcel.Click += cmdImportExcel_Click;
            // cmdExportPerGeco
            cmdExportPerGeco.Location = new Point(704, 8);
            cmdExportPerGeco.Name = "cmdExportPerGeco";
            cmdExportPerGeco.Size = new Size(112, 28);
            cmdExportPerGeco.Text = "Esporta Geco...";
            cmdExportPerGeco.Click += cmdExportPerGeco_Click;
            // label4
            label4.AutoSize = true;
            label4.Location = new Point(16, 8);
            label4.Name = "label4";
            label4.Text = "Codice licenza";
            // txtCodiceLicenza
            txtCodiceLicenza.Location = new Point(16, 26);
            txtCodiceLicenza.Name = "txtCodiceLicenza";
            txtCodiceLicenza.Size = new Size(250, 20);
            // label1
            label1.AutoSize = true;
            label1.Location = new Point(276, 8);
            label1.Name = "label1";
            label1.Text = "Password licenza";
            // txtPasswordLicenza
            txtPasswordLicenza.Location = new Point(276, 26);
            txtPasswordLicenza.Name = "txtPasswordLicenza";
            txtPasswordLicenza.PasswordChar = '*';
            txtPasswordLicenza.Size = new Size(250, 20);
            // label2
            label2.AutoSize = true;
            label2.Location = new Point(536, 8);
            label2.Name = "label2";
            label2.Text = "Descrizione licenza";
            // txtDescrizioneLicenza
            txtDescrizioneLicenza.Location = new Point(536, 26);
            txtDescrizioneLicenza.Name = "txtDescrizioneLicenza";
            txtDescrizioneLicenza.Size = new Size(250, 20);
            // cmdAttivaLicenza
            cmdAttivaLicenza.Location = new Point(16, 56);
            cmdAttivaLicenza.Name = "cmdAttivaLicenza";
            cmdAttivaLicenza.Size = new Size(200, 28);
            cmdAttivaLicenza.Text = "Attiva / Aggiorna licenza";
            cmdAttivaLicenza.Click += cmdAttivaLicenza_Click;
            // cmdRichiediLicenza
            cmdRichiediLicenza.Location = new Point(226, 56);
            cmdRichiediLicenza.Name = "cmdRichiediLicenza";
            cmdRichiediLicenza.Size = new Size(200, 28);
            cmdRichiediLicenza.Text = "Richiedi licenza...";
            cmdRichiediLicenza.Click += cmdRichiediLicenza_Click;
            // cmdRicaricaDatiLicenze
            cmdRicaricaDatiLicenze.Location = new Point(436, 56);
            cmdRicaricaDatiLicenze.Name = "cmdRicaricaDatiLicenze";
            cmdRicaricaDatiLicenze.Size = new Size(200, 28);
            cmdRicaricaDatiLicenze.Text = "Ricarica dati licenze";
            cmdRicaricaDatiLicenze.Click += cmdRicaricaDatiLicenze_Click;
            // panel1
            panel1.Location = new Point(0, 92);
            panel1.Name = "panel1";
            panel1.Size = new Size(800, 262);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label8);
            panel1.Controls.Add(txtRagioneSociale);
            panel1.Controls.Add(label19);
            panel1.Controls.Add(txtCF_Piva_Fatturazione);
            panel1.Controls.Add(label20);
            panel1.Controls.Add(txtIndirizzoFatturazione);
            panel1.Controls.Add(label18);
            panel1.Controls.Add(txtCivicoFatturazione);
            panel1.Controls.Add(label27);
            panel1.Controls.Add(txtCapFatturazione);
            panel1.Controls.Add(label28);
            panel1.Controls.Add(cmbComunePerFatturazione);
            panel1.Controls.Add(label30);
            panel1.Controls.Add(txtProvinciaFatturazione);
            panel1.Controls.Add(label29);
            panel1.Controls.Add(txtLocalitaFatturazione);
            panel1.Controls.Add(label24);
            panel1.Controls.Add(txtTelefonoFatturazione);
            panel1.Controls.Add(label61);
            panel1.Controls.Add(txtEmailFatturazione);
            panel1.Controls.Add(label26);
            panel1.Controls.Add(txtPecFatturazione);
            panel1.Controls.Add(label23);
            panel1.Controls.Add(txtSdiFatturazione);
            // label3
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label3.Location = new Point(16, 6);
            label3.Name = "label3";
            label3.Text = "Dati per l'acquisto di una licenza d'uso";
            // label8
            label8.AutoSize = true;
            label8.Location = new Point(16, 30);
            label8.Name = "label8";
            label8.Text = "Ragione sociale";
            // txtRagioneSociale
            txtRagioneSociale.Location = new Point(16, 48);
            txtRagioneSociale.Name = "txtRagioneSociale";
            txtRagioneSociale.Size = new Size(510, 20);
            // label19
            label19.AutoSize = true;
            label19.Location = new Point(536, 30);
            label19.Name = "label19";
            label19.Text = "Codice fiscale / Partita IVA";
            // txtCF_Piva_Fatturazione
            txtCF_Piva_Fatturazione.Location = new Point(536, 48);
            txtCF_Piva_Fatturazione.Name = "txtCF_Piva_Fatturazione";
            txtCF_Piva_Fatturazione.Size = new Size(250, 20);
            // label20
            label20.AutoSize = true;
            label20.Location = new Point(16, 76);
            label20.Name = "label20";
            label20.Text = "Indirizzo";
            // txtIndirizzoFatturazione
            txtIndirizzoFatturazione.Location = new Point(16, 94);
            txtIndirizzoFatturazione.Name = "txtIndirizzoFatturazione";
            txtIndirizzoFatturazione.Size = new Size(510, 20);
            // label18
            label18.AutoSize = true;
            label18.Location = new Point(536, 76);
            label18.Name = "label18";
            label18.Text = "Civico";
            // txtCivicoFatturazione
            txtCivicoFatturazione.Location = new Point(536, 94);
            txtCivicoFatturazione.Name = "txtCivicoFatturazione";
            txtCivicoFatturazione.Size = new Size(250, 20);
            // label27
            label27.AutoSize = true;
            label27.Location = new Point(16, 122);
            label27.Name = "label27";
            label27.Text = "CAP";
            // txtCapFatturazione
            txtCapFatturazione.Location = new Point(16, 140);
            txtCapFatturazione.Name = "txtCapFatturazione";
            txtCapFatturazione.Size = new Size(250, 20);
            // label28
            label28.AutoSize = true;
            label28.Location = new Point(276, 122);
            label28.Name = "label28";
            label28.Text = "Comune";
            // cmbComunePerFatturazione
            cmbComunePerFatturazione.Location = new Point(276, 140);
            cmbComunePerFatturazione.Name = "cmbComunePerFatturazione";
            cmbComunePerFatturazione.Size = new Size(250, 20);
            // label30
            label30.AutoSize = true;
            label30.Location = new Point(536, 122);
            label30.Name = "label30";
            label30.Text = "Provincia";
            // txtProvinciaFatturazione
            txtProvinciaFatturazione.Location = new Point(536, 140);
            txtProvinciaFatturazione.Name = "txtProvinciaFatturazione";
            txtProvinciaFatturazione.Size = new Size(250, 20);
            // label29
            label29.AutoSize = true;
            label29.Location = new Point(16, 168);
            label29.Name = "label29";
            label29.Text = "Località";
            // txtLocalitaFatturazione
            txtLocalitaFatturazione.Location = new Point(16, 186);
            txtLocalitaFatturazione.Name = "txtLocalitaFatturazione";
            txtLocalitaFatturazione.Size = new Size(250, 20);
            // label24
            label24.AutoSize = true;
            label24.Location = new Point(276, 168);
            label24.Name = "label24";
            label24.Text = "Telefono";
            // txtTelefonoFatturazione
            txtTelefonoFatturazione.Location = new Point(276, 186);
            txtTelefonoFatturazione.Name = "txtTelefonoFatturazione";
            txtTelefonoFatturazione.Size = new Size(250, 20);
            // label61
            label61.AutoSize = true;
            label61.Location = new Point(536, 168);
            label61.Name = "label61";
            label61.Text = "Email";
            // txtEmailFatturazione
            txtEmailFatturazione.Location = new Point(536, 186);
            txtEmailFatturazione.Name = "txtEmailFatturazione";
            txtEmailFatturazione.Size = new Size(250, 20);
            // label26
            label26.AutoSize = true;
            label26.Location = new Point(16, 214);
            label26.Name = "label26";
            label26.Text = "PEC";
            // txtPecFatturazione
            txtPecFatturazione.Location = new Point(16, 232);
            txtPecFatturazione.Name = "txtPecFatturazione";
            txtPecFatturazione.Size = new Size(250, 20);
            // label23
            label23.AutoSize = true;
            label23.Location = new Point(276, 214);
            label23.Name = "label23";
            label23.Text = "Codice SDI";
            // txtSdiFatturazione
            txtSdiFatturazione.Location = new Point(276, 232);
            txtSdiFatturazione.Name = "txtSdiFatturazione";
            txtSdiFatturazione.Size = new Size(250, 20);
            // panel2
            panel2.Location = new Point(0, 354);
            panel2.Name = "panel2";
            panel2.Size = new Size(800, 262);
            panel2.Controls.Add(label62);
            panel2.Controls.Add(label58);
            panel2.Controls.Add(txtRagioneSocialeAmm);
            panel2.Controls.Add(label57);
            panel2.Controls.Add(txtCF_PivaAmm);
            panel2.Controls.Add(label56);
            panel2.Controls.Add(txtIndirizzoAmm);
            panel2.Controls.Add(label54);
            panel2.Controls.Add(txtCivicoAmm);
            panel2.Controls.Add(label53);
            panel2.Controls.Add(txtCapAmm);
            panel2.Controls.Add(label52);
            panel2.Controls.Add(cmbComuneAmm);
            panel2.Controls.Add(label50);
            panel2.Controls.Add(txtProvinciaAmm);
            panel2.Controls.Add(label51);
            panel2.Controls.Add(txtLocalitaAmm);
            panel2.Controls.Add(label55);
            panel2.Controls.Add(txtTelefonoAmm);
            panel2.Controls.Add(label60);
            panel2.Controls.Add(txtEmailAmm);
            panel2.Controls.Add(label59);
            panel2.Controls.Add(txtPecAmm);
            panel2.Controls.Add(cmdCopiaDaDatiLicenza);
            panel2.Controls.Add(cmdRiportaSuPrivacy);
            // label62
            label62.AutoSize = true;
            label62.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label62.Location = new Point(16, 6);
            label62.Name = "label62";
            label62.Text = "Dati anagrafici dell'utente";
            // label58
            label58.AutoSize = true;
            label58.Location = new Point(16, 30);
            label58.Name = "label58";
            label58.Text = "Ragione sociale";
            // txtRagioneSocialeAmm
            txtRagioneSocialeAmm.Location = new Point(16, 48);
            txtRagioneSocialeAmm.Name = "txtRagioneSocialeAmm";
            txtRagioneSocialeAmm.Size = new Size(510, 20);
            // label57
            label57.AutoSize = true;
            label57.Location = new Point(536, 30);
            label57.Name = "label57";
            label57.Text = "Codice fiscale / Partita IVA";
            // txtCF_PivaAmm
            txtCF_PivaAmm.Location = new Point(536, 48);
            txtCF_PivaAmm.Name = "txtCF_PivaAmm";
            txtCF_PivaAmm.Size = new Size(250, 20);
            // label56
            label56.AutoSize = true;
            label56.Location = new Point(16, 76);
            label56.Name = "label56";
            label56.Text = "Indirizzo";
            // txtIndirizzoAmm
            txtIndirizzoAmm.Location = new Point(16, 94);
            txtIndirizzoAmm.Name = "txtIndirizzoAmm";
            txtIndirizzoAmm.Size = new Size(510, 20);
            // label54
            label54.AutoSize = true;
            label54.Location = new Point(536, 76);
            label54.Name = "label54";
            label54.Text = "Civico";
            // txtCivicoAmm
            txtCivicoAmm.Location = new Point(536, 94);
            txtCivicoAmm.Name = "txtCivicoAmm";
            txtCivicoAmm.Size = new Size(250, 20);
            // label53
            label53.AutoSize = true;
            label53.Location = new Point(16, 122);
            label53.Name = "label53";
            label53.Text = "CAP";
            // txtCapAmm
            txtCapAmm.Location = new Point(16, 140);
            txtCapAmm.Name = "txtCapAmm";
            txtCapAmm.Size = new Size(250, 20);
            // label52
            label52.AutoSize = true;
            label52.Location = new Point(276, 122);
            label52.Name = "label52";
            label52.Text = "Comune";
            // cmbComuneAmm
            cmbComuneAmm.Location = new Point(276, 140);
            cmbComuneAmm.Name = "cmbComuneAmm";
            cmbComuneAmm.Size = new Size(250, 20);
            // label50
            label50.AutoSize = true;
            label50.Location = new Point(536, 122);
            label50.Name = "label50";
            label50.Text = "Provincia";
            // txtProvinciaAmm
            txtProvinciaAmm.Location = new Point(536, 140);
            txtProvinciaAmm.Name = "txtProvinciaAmm";
            txtProvinciaAmm.Size = new Size(250, 20);
            // label51
            label51.AutoSize = true;
            label51.Location = new Point(16, 168);
            label51.Name = "label51";
            label51.Text = "Località";
            // txtLocalitaAmm
            txtLocalitaAmm.Location = new Point(16, 186);
            txtLocalitaAmm.Name = "txtLocalitaAmm";
            txtLocalitaAmm.Size = new Size(250, 20);
            // label55
            label55.AutoSize = true;
            label55.Location = new Point(276, 168);
            label55.Name = "label55";
            label55.Text = "Telefono";
            // txtTelefonoAmm
            txtTelefonoAmm.Location = new Point(276, 186);
            txtTelefonoAmm.Name = "txtTelefonoAmm";
            txtTelefonoAmm.Size = new Size(250, 20);
            // label60
            label60.AutoSize = true;
            label60.Location = new Point(536, 168);
            label60.Name = "label60";
            label60.Text = "Email";
            // txtEmailAmm
            txtEmailAmm.Location = new Point(536, 186);
            txtEmailAmm.Name = "txtEmailAmm";
            txtEmailAmm.Size = new Size(250, 20);
            // label59
            label59.AutoSize = true;
            label59.Location = new Point(16, 214);
            label59.Name = "label59";
            label59.Text = "PEC";
            // txtPecAmm
            txtPecAmm.Location = new Point(16, 232);
            txtPecAmm.Name = "txtPecAmm";
            txtPecAmm.Size = new Size(250, 20);
            // cmdCopiaDaDatiLicenza
            cmdCopiaDaDatiLicenza.Location = new Point(276, 230);
            cmdCopiaDaDatiLicenza.Name = "cmdCopiaDaDatiLicenza";
            cmdCopiaDaDatiLicenza.Size = new Size(200, 28);
            cmdCopiaDaDatiLicenza.Text = "Copia da dati licenza";
            cmdCopiaDaDatiLicenza.Click += cmdCopiaDaDatiLicenza_Click;
            // cmdRiportaSuPrivacy
            cmdRiportaSuPrivacy.Location = new Point(536, 230);
            cmdRiportaSuPrivacy.Name = "cmdRiportaSuPrivacy";
            cmdRiportaSuPrivacy.Size = new Size(200, 28);
            cmdRiportaSuPrivacy.Text = "Riporta su privacy...";
            cmdRiportaSuPrivacy.Click += cmdRiportaSuPrivacy_Click;
            // groupBox1
            groupBox1.Location = new Point(8, 8);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(780, 120);
            groupBox1.Text = "Server SMTP";
            groupBox1.Controls.Add(label15);
            groupBox1.Controls.Add(txtSmtpServer);
            groupBox1.Controls.Add(label16);
            groupBox1.Controls.Add(txtSmtpPort);
            groupBox1.Controls.Add(label13);
            groupBox1.Controls.Add(txtUserSmtp);
            groupBox1.Controls.Add(label14);
            groupBox1.Controls.Add(txtPasswordSmtp);
            groupBox1.Controls.Add(cmdShowPasswordSmtp);
            groupBox1.Controls.Add(chkUsaSSL);
            // label15
            label15.AutoSize = true;
            label15.Location = new Point(8, 20);
            label15.Name = "label15";
            label15.Text = "Server SMTP";
            // txtSmtpServer
            txtSmtpServer.Location = new Point(8, 38);
            txtSmtpServer.Name = "txtSmtpServer";
            txtSmtpServer.Size = new Size(250, 20);
            txtSmtpServer.Leave += txtSmtpServer_Leave;
            // label16
            label16.AutoSize = true;
            label16.Location = new Point(268, 20);
            label16.Name = "label16";
            label16.Text = "Porta";
            // txtSmtpPort
            txtSmtpPort.Location = new Point(268, 38);
            txtSmtpPort.Name = "txtSmtpPort";
            txtSmtpPort.Size = new Size(80, 20);
            // label13
            label13.AutoSize = true;
            label13.Location = new Point(8, 66);
            label13.Name = "label13";
            label13.Text = "Utente";
            // txtUserSmtp
            txtUserSmtp.Location = new Point(8, 84);
            txtUserSmtp.Name = "txtUserSmtp";
            txtUserSmtp.Size = new Size(250, 20);
            txtUserSmtp.Leave += txtUserSmtp_Leave;
            // label14
            label14.AutoSize = true;
            label14.Location = new Point(268, 66);
            label14.Name = "label14";
            label14.Text = "Password";
            // txtPasswordSmtp
            txtPasswordSmtp.Location = new Point(268, 84);
            txtPasswordSmtp.Name = "txtPasswordSmtp";
            txtPasswordSmtp.PasswordChar = '*';
            txtPasswordSmtp.Size = new Size(185, 20);
            // cmdShowPasswordSmtp
            cmdShowPasswordSmtp.Location = new Point(458, 83);
            cmdShowPasswordSmtp.Name = "cmdShowPasswordSmtp";
            cmdShowPasswordSmtp.Size = new Size(60, 22);
            cmdShowPasswordSmtp.Text = "Mostra";
            cmdShowPasswordSmtp.Click += cmdShowPasswordSmtp_Click;
            // chkUsaSSL
            chkUsaSSL.AutoSize = true;
            chkUsaSSL.Location = new Point(528, 38);
            chkUsaSSL.Name = "chkUsaSSL";
            chkUsaSSL.Text = "Usa SSL/TLS";
            // groupBox2
            groupBox2.Location = new Point(8, 136);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(780, 140);
            groupBox2.Text = "Mittente";
            groupBox2.Controls.Add(label37);
            groupBox2.Controls.Add(label25);
            groupBox2.Controls.Add(txtDescrizioneAccountPec);
            groupBox2.Controls.Add(label21);
            groupBox2.Controls.Add(txtNomeMittentePec);
            groupBox2.Controls.Add(label34);
            groupBox2.Controls.Add(txtEmailMittentePec);
            groupBox2.Controls.Add(label35);
            groupBox2.Controls.Add(txtIndirizzoRispostaPec);
            // label37
            label37.AutoSize = true;
            label37.Location = new Point(8, 20);
            label37.Name = "label37";
            label37.Text = "L'account PEC viene utilizzato per inviare le richieste di DURC al portale.";
            // label25
            label25.AutoSize = true;
            label25.Location = new Point(8, 40);
            label25.Name = "label25";
            label25.Text = "Descrizione account";
            // txtDescrizioneAccountPec
            txtDescrizioneAccountPec.Location = new Point(8, 58);
            txtDescrizioneAccountPec.Name = "txtDescrizioneAccountPec";
            txtDescrizioneAccountPec.Size = new Size(250, 20);
            // label21
            label21.AutoSize = true;
            label21.Location = new Point(268, 40);
            label21.Name = "label21";
            label21.Text = "Nome mittente";
            // txtNomeMittentePec
            txtNomeMittentePec.Location = new Point(268, 58);
            txtNomeMittentePec.Name = "txtNomeMittentePec";
            txtNomeMittentePec.Size = new Size(250, 20);
            // label34
            label34.AutoSize = true;
            label34.Location = new Point(8, 86);
            label34.Name = "label34";
            label34.Text = "Email mittente";
            // txtEmailMittentePec
            txtEmailMittentePec.Location = new Point(8, 104);
            txtEmailMittentePec.Name = "txtEmailMittentePec";
            txtEmailMittentePec.Size = new Size(250, 20);
            txtEmailMittentePec.Leave += txtEmailMittentePec_Leave;
            // label35
            label35.AutoSize = true;
            label35.Location = new Point(268, 86);
            label35.Name = "label35";
            label35.Text = "Indirizzo di risposta";
            // txtIndirizzoRispostaPec
            txtIndirizzoRispostaPec.Location = new Point(268, 104);
            txtIndirizzoRispostaPec.Name = "txtIndirizzoRispostaPec";
            txtIndirizzoRispostaPec.Size = new Size(250, 20);
            // cmdInviaMessaggioProva
            cmdInviaMessaggioProva.Location = new Point(8, 284);
            cmdInviaMessaggioProva.Name = "cmdInviaMessaggioProva";
            cmdInviaMessaggioProva.Size = new Size(200, 28);
            cmdInviaMessaggioProva.Text = "Invia messaggio di prova...";
            cmdInviaMessaggioProva.Click += cmdInviaMessaggioProva_Click;
            // label9
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label9.Location = new Point(16, 12);
            label9.Name = "label9";
            label9.Text = "Credenziali V-Meet";
            // label38
            label38.AutoSize = true;
            label38.Location = new Point(16, 40);
            label38.Name = "label38";
            label38.Text = "Login";
            // txtLoginVmeet
            txtLoginVmeet.Location = new Point(16, 58);
            txtLoginVmeet.Name = "txtLoginVmeet";
            txtLoginVmeet.PasswordChar = '*';
            txtLoginVmeet.Size = new Size(250, 20);
            // cmdShowLoginVmeet
            cmdShowLoginVmeet.Location = new Point(270, 57);
            cmdShowLoginVmeet.Name = "cmdShowLoginVmeet";
            cmdShowLoginVmeet.Size = new Size(60, 22);
            cmdShowLoginVmeet.Text = "Mostra";
            cmdShowLoginVmeet.Click += cmdShowLoginVmeet_Click;
            // label39
            label39.AutoSize = true;
            label39.Location = new Point(16, 86);
            label39.Name = "label39";
            label39.Text = "Password";
            // txtPasswordVMeet
            txtPasswordVMeet.Location = new Point(16, 104);
            txtPasswordVMeet.Name = "txtPasswordVMeet";
            txtPasswordVMeet.PasswordChar = '*';
            txtPasswordVMeet.Size = new Size(250, 20);
            // cmdShowPasswordVMEET
            cmdShowPasswordVMEET.Location = new Point(270, 103);
            cmdShowPasswordVMEET.Name = "cmdShowPasswordVMEET";
            cmdShowPasswordVMEET.Size = new Size(60, 22);
            cmdShowPasswordVMEET.Text = "Mostra";
            cmdShowPasswordVMEET.Click += cmdShowPasswordVMEET_Click;
            // cmdVerificaAccountVMEET
            cmdVerificaAccountVMEET.Location = new Point(16, 136);
            cmdVerificaAccountVMEET.Name = "cmdVerificaAccountVMEET";
            cmdVerificaAccountVMEET.Size = new Size(180, 28);
            cmdVerificaAccountVMEET.Text = "Verifica credenziali";
            // label40
            label40.AutoSize = true;
            label40.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label40.Location = new Point(16, 12);
            label40.Name = "label40";
            label40.Text = "Credenziali T-Phone";
            // label41
            label41.AutoSize = true;
            label41.Location = new Point(16, 40);
            label41.Name = "label41";
            label41.Text = "Login";
            // txtLoginTPhone
            txtLoginTPhone.Location = new Point(16, 58);
            txtLoginTPhone.Name = "txtLoginTPhone";
            txtLoginTPhone.PasswordChar = '*';
            txtLoginTPhone.Size = new Size(250, 20);
            // cmdShowLoginTPhone
            cmdShowLoginTPhone.Location = new Point(270, 57);
            cmdShowLoginTPhone.Name = "cmdShowLoginTPhone";
            cmdShowLoginTPhone.Size = new Size(60, 22);
            cmdShowLoginTPhone.Text = "Mostra";
            cmdShowLoginTPhone.Click += cmdShowLoginTPhone_Click;
            // label42
            label42.AutoSize = true;
            label42.Location = new Point(16, 86);
            label42.Name = "label42";
            label42.Text = "Password";
            // txtPasswordTPhone
            txtPasswordTPhone.Location = new Point(16, 104);
            txtPasswordTPhone.Name = "txtPasswordTPhone";
            txtPasswordTPhone.PasswordChar = '*';
            txtPasswordTPhone.Size = new Size(250, 20);
            // cmdPasswordTPhone
            cmdPasswordTPhone.Location = new Point(270, 103);
            cmdPasswordTPhone.Name = "cmdPasswordTPhone";
            cmdPasswordTPhone.Size = new Size(60, 22);
            cmdPasswordTPhone.Text = "Mostra";
            cmdPasswordTPhone.Click += cmdPasswordTPhone_Click;
            // cmdVerificaCredenzialiTPhone
            cmdVerificaCredenzialiTPhone.Location = new Point(16, 136);
            cmdVerificaCredenzialiTPhone.Name = "cmdVerificaCredenzialiTPhone";
            cmdVerificaCredenzialiTPhone.Size = new Size(180, 28);
            cmdVerificaCredenzialiTPhone.Text = "Verifica credenziali";
            // label43
            label43.AutoSize = true;
            label43.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label43.Location = new Point(16, 12);
            label43.Name = "label43";
            label43.Text = "Credenziali MrDoc";
            // label44
            label44.AutoSize = true;
            label44.Location = new Point(16, 40);
            label44.Name = "label44";
            label44.Text = "Login";
            // txtLoginMrDoc
            txtLoginMrDoc.Location = new Point(16, 58);
            txtLoginMrDoc.Name = "txtLoginMrDoc";
            txtLoginMrDoc.PasswordChar = '*';
            txtLoginMrDoc.Size = new Size(250, 20);
            // cmdShowLoginMrDoc
            cmdShowLoginMrDoc.Location = new Point(270, 57);
            cmdShowLoginMrDoc.Name = "cmdShowLoginMrDoc";
            cmdShowLoginMrDoc.Size = new Size(60, 22);
            cmdShowLoginMrDoc.Text = "Mostra";
            cmdShowLoginMrDoc.Click += cmdShowLoginMrDoc_Click;
            // label45
            label45.AutoSize = true;
            label45.Location = new Point(16, 86);
            label45.Name = "label45";
            label45.Text = "Password";
            // txtPasswordMrDoc
            txtPasswordMrDoc.Location = new Point(16, 104);
            txtPasswordMrDoc.Name = "txtPasswordMrDoc";
            txtPasswordMrDoc.PasswordChar = '*';
            txtPasswordMrDoc.Size = new Size(250, 20);
            // cmdShowPasswordMrDoc
            cmdShowPasswordMrDoc.Location = new Point(270, 103);
            cmdShowPasswordMrDoc.Name = "cmdShowPasswordMrDoc";
            cmdShowPasswordMrDoc.Size = new Size(60, 22);
            cmdShowPasswordMrDoc.Text = "Mostra";
            cmdShowPasswordMrDoc.Click += cmdShowPasswordMrDoc_Click;
            // cmdVerificaCredenzialiMrDoc
            cmdVerificaCredenzialiMrDoc.Location = new Point(16, 136);
            cmdVerificaCredenzialiMrDoc.Name = "cmdVerificaCredenzialiMrDoc";
            cmdVerificaCredenzialiMrDoc.Size = new Size(180, 28);
            cmdVerificaCredenzialiMrDoc.Text = "Verifica credenziali";
            // label46
            label46.AutoSize = true;
            label46.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label46.Location = new Point(16, 12);
            label46.Name = "label46";
            label46.Text = "Credenziali QrTime";
            // label47
            label47.AutoSize = true;
            label47.Location = new Point(16, 40);
            label47.Name = "label47";
            label47.Text = "Login";
            // txtLoginQrTime
            txtLoginQrTime.Location = new Point(16, 58);
            txtLoginQrTime.Name = "txtLoginQrTime";
            txtLoginQrTime.PasswordChar = '*';
            txtLoginQrTime.Size = new Size(250, 20);
            // cmdShowLoginQrTime
            cmdShowLoginQrTime.Location = new Point(270, 57);
            cmdShowLoginQrTime.Name = "cmdShowLoginQrTime";
            cmdShowLoginQrTime.Size = new Size(60, 22);
            cmdShowLoginQrTime.Text = "Mostra";
            cmdShowLoginQrTime.Click += cmdShowLoginQrTime_Click;
            // label48
            label48.AutoSize = true;
            label48.Location = new Point(16, 86);
            label48.Name = "label48";
            label48.Text = "Password";
            // txtPasswordQrTime
            txtPasswordQrTime.Location = new Point(16, 104);
            txtPasswordQrTime.Name = "txtPasswordQrTime";
            txtPasswordQrTime.PasswordChar = '*';
            txtPasswordQrTime.Size = new Size(250, 20);
            // cmdShowPasswordQrTime
            cmdShowPasswordQrTime.Location = new Point(270, 103);
            cmdShowPasswordQrTime.Name = "cmdShowPasswordQrTime";
            cmdShowPasswordQrTime.Size = new Size(60, 22);
            cmdShowPasswordQrTime.Text = "Mostra";
            cmdShowPasswordQrTime.Click += cmdShowPasswordQrTime_Click;
            // cmdVerificaCredenzialiQrTime
            cmdVerificaCredenzialiQrTime.Location = new Point(16, 136);
            cmdVerificaCredenzialiQrTime.Name = "cmdVerificaCredenzialiQrTime";
            cmdVerificaCredenzialiQrTime.Size = new Size(180, 28);
            cmdVerificaCredenzialiQrTime.Text = "Verifica credenziali";
            // label11
            label11.AutoSize = true;
            label11.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            label11.Location = new Point(16, 12);
            label11.Name = "label11";
            label11.Text = "Credenziali postalizzazione";
            // label64
            label64.AutoSize = true;
            label64.Location = new Point(16, 40);
            label64.Name = "label64";
            label64.Text = "Postalizzatore";
            // cmbPostalizzatore
            cmbPostalizzatore.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
            cmbPostalizzatore.Location = new Point(16, 58);
            cmbPostalizzatore.Name = "cmbPostalizzatore";
            cmbPostalizzatore.Size = new Size(350, 20);
            // label12
            label12.AutoSize = true;
            label12.Location = new Point(16, 86);
            label12.Name = "label12";
            label12.Text = "Login";
            // txtLoginPostalizzazione
            txtLoginPostalizzazione.Location = new Point(16, 104);
            txtLoginPostalizzazione.Name = "txtLoginPostalizzazione";
            txtLoginPostalizzazione.Size = new Size(250, 20);
            // label36
            label36.AutoSize = true;
            label36.Location = new Point(276, 86);
            label36.Name = "label36";
            label36.Text = "Password";
            // txtPasswordPostalizzazione
            txtPasswordPostalizzazione.Location = new Point(276, 104);
            txtPasswordPostalizzazione.Name = "txtPasswordPostalizzazione";
            txtPasswordPostalizzazione.PasswordChar = '*';
            txtPasswordPostalizzazione.Size = new Size(250, 20);
            // UcProfilo
            Size = new Size(1100, 680);
            Controls.Add(tableLayoutPanel1);
            Name = "UcProfilo";
            ResumeLayout(false);
            PerformLayout();
        }

        private Button cmdShowCodiceSegreto;
        private RadButton cmdChiudi;
    }
}
