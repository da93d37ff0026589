using SolteDex.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher.Forms
{
    partial class FrmIniziale
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlAlto = new Telerik.WinControls.UI.RadPanel();
            this.pnlBarraProgress = new Telerik.WinControls.UI.RadPanel();
            this.pnlAboutBox = new Telerik.WinControls.UI.RadPanel();
            this.radPanel1 = new Telerik.WinControls.UI.RadPanel();
            this.pnlPulsantiLancio = new Telerik.WinControls.UI.RadPanel();
            this.pnlSpiegazioni = new Telerik.WinControls.UI.RadPanel();
            this.pnlOutput = new Telerik.WinControls.UI.RadPanel();
            this.tlpBarraPulsantiAlto = new System.Windows.Forms.TableLayoutPanel();
            this.picLogo = new Telerik.WinControls.UI.RadPictureBox();
            this.cmdWizardProfilo = new DalriNixRadButton();
            this.cmdProfiliUtente = new DalriNixRadButton();
            this.cmdSoggettiFiscali = new DalriNixRadButton();
            this.cmdArchivioFatture = new DalriNixRadButton();
            this.cmdAggiornaDatiLicenze = new DalriNixRadButton();
            this.cmdOpzioniAvanzate = new DalriNixRadButton();
            this.cmdAreaRiservata = new DalriNixRadButton();
            this.cmdDownloadSoftware = new DalriNixRadButton();
            this.cmdEseguiAssistenzaRemota = new DalriNixRadButton();
            this.cmdCambiaPassword = new DalriNixRadButton();
            this.cmdApriCartellaCaronte = new DalriNixRadButton();
            this.cmdAbout = new DalriNixRadButton();
            this.prgProgressBar = new Telerik.WinControls.UI.RadProgressBar();
            this.cmdInterrompi = new DalriNixRadButton();
            this.cmdMostraBrowser = new System.Windows.Forms.Button();
            this.cmdDebug = new System.Windows.Forms.Button();
            this.lblCopyRightCaronte = new Telerik.WinControls.UI.RadLabel();
            this.picLogoCopyRight = new Telerik.WinControls.UI.RadPictureBox();
            this.lblDistributore = new Telerik.WinControls.UI.RadLabel();
            this.picLogoDistributore = new Telerik.WinControls.UI.RadPictureBox();
            this.radSplitContainerMain = new Telerik.WinControls.UI.RadSplitContainer();
            this.radSplitContainerAreaLavoro = new Telerik.WinControls.UI.RadSplitContainer();
            this.splitPanelBottoni = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanel2 = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanelOutput = new Telerik.WinControls.UI.SplitPanel();
            this.splitPanelLog = new Telerik.WinControls.UI.SplitPanel();
            this.flowBottoni = new System.Windows.Forms.FlowLayoutPanel();
            this.cpnlGenerale = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdScaricoFatture = new DalriNixRadButton();
            this.cmdFileF24 = new DalriNixRadButton();
            this.cmdCertificazioniAUT = new DalriNixRadButton();
            this.cmdAssociazioneSoggetti = new DalriNixRadButton();
            this.cmdVerificaAssociaSDI = new DalriNixRadButton();
            this.cpnlCommercialisti = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdAttivaDeleghe = new DalriNixRadButton();
            this.cpnlFiscali = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdInvioTelematicoCU_770_CS = new DalriNixRadButton();
            this.cmdCedFiscale = new DalriNixRadButton();
            this.cmd770DaScraping = new DalriNixRadButton();
            this.cpnlAltriServizi = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdPrivacy = new DalriNixRadButton();
            this.cmdDuvri = new DalriNixRadButton();
            this.cmdVerificaDurc = new DalriNixRadButton();
            this.cmdInvioModelloA56 = new DalriNixRadButton();
            this.cmdVerificaCatasto = new DalriNixRadButton();
            this.cmdCed = new DalriNixRadButton();
            this.cmdVMeet = new DalriNixRadButton();
            this.cmdH24 = new DalriNixRadButton();
            this.cmdPostalizzazione = new DalriNixRadButton();
            this.cmdPEC = new DalriNixRadButton();
            this.cpnlImportazioni = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdEsportaDatiCsv = new DalriNixRadButton();
            this.cmdChatGpt = new DalriNixRadButton();
            this.cmdDurcDaInail = new DalriNixRadButton();
            this.cmd770ToCsv = new DalriNixRadButton();
            this.cpnlPoste = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdScaricaDatiBPIOL = new DalriNixRadButton();
            this.cpnlManutenzione = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdMaintego = new DalriNixRadButton();
            this.cpnlCondomotica = new Telerik.WinControls.UI.RadCollapsiblePanel();
            this.cmdMyKeys = new DalriNixRadButton();
            this.cmdRilevatorePresenze = new DalriNixRadButton();
            this.txtLog = new System.Windows.Forms.RichTextBox();
            this.menuContestualeDebug = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ricaricaDatiLicenzeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mostraBrowserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settaComeDaInviareCRM = new System.Windows.Forms.ToolStripMenuItem();
            this.mostraBordoAreaLavoroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.riapplicaTemaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mostraColoriTemaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rimozioneSoggettiDuplicatiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.svuotaCompletamenteLarchivioFattureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.convertiXmlFatturaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.radButton1 = new Telerik.WinControls.UI.RadButton();
            this.radButton3 = new Telerik.WinControls.UI.RadButton();
            this.radButton4 = new Telerik.WinControls.UI.RadButton();
            this.radButton6 = new Telerik.WinControls.UI.RadButton();
            this.radButton8 = new Telerik.WinControls.UI.RadButton();
            this.pnlAlto.SuspendLayout();
            this.tlpBarraPulsantiAlto.SuspendLayout();
            this.pnlBarraProgress.SuspendLayout();
            this.pnlAboutBox.SuspendLayout();
            this.radSplitContainerMain.SuspendLayout();
            this.splitPanelBottoni.SuspendLayout();
            this.pnlPulsantiLancio.SuspendLayout();
            this.flowBottoni.SuspendLayout();
            this.cpnlGenerale.SuspendLayout();
            this.cpnlCommercialisti.SuspendLayout();
            this.cpnlFiscali.SuspendLayout();
            this.cpnlAltriServizi.SuspendLayout();
            this.cpnlImportazioni.SuspendLayout();
            this.cpnlPoste.SuspendLayout();
            this.cpnlManutenzione.SuspendLayout();
            this.cpnlCondomotica.SuspendLayout();
            this.splitPanel2.SuspendLayout();
            this.radSplitContainerAreaLavoro.SuspendLayout();
            this.splitPanelOutput.SuspendLayout();
            this.splitPanelLog.SuspendLayout();
            this.menuContestualeDebug.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAlto
            // 
            this.pnlAlto.Controls.Add(this.tlpBarraPulsantiAlto);
            this.pnlAlto.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAlto.Location = new System.Drawing.Point(0, 0);
            this.pnlAlto.Name = "pnlAlto";
            this.pnlAlto.Size = new System.Drawing.Size(1280, 80);
            this.pnlAlto.DoubleClick += new System.EventHandler(this.pnlCollapse_DoubleClick);
            // 
            // tlpBarraPulsantiAlto
            // 
            this.tlpBarraPulsantiAlto.ColumnCount = 13;
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpBarraPulsantiAlto.Controls.Add(this.picLogo, 0, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdWizardProfilo, 1, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdProfiliUtente, 2, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdSoggettiFiscali, 3, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdArchivioFatture, 4, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdAggiornaDatiLicenze, 5, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdOpzioniAvanzate, 6, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdAreaRiservata, 7, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdDownloadSoftware, 8, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdEseguiAssistenzaRemota, 9, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdCambiaPassword, 10, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdApriCartellaCaronte, 11, 0);
            this.tlpBarraPulsantiAlto.Controls.Add(this.cmdAbout, 12, 0);
            this.tlpBarraPulsantiAlto.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpBarraPulsantiAlto.Name = "tlpBarraPulsantiAlto";
            this.tlpBarraPulsantiAlto.RowCount = 1;
            this.tlpBarraPulsantiAlto.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpBarraPulsantiAlto.Size = new System.Drawing.Size(1280, 80);
            // 
            // picLogo
            // 
            this.picLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(160, 74);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.Click += new System.EventHandler(this.picLogo_Click);
            // 
            // cmdWizardProfilo
            // 
            this.cmdWizardProfilo.BackColor = System.Drawing.Color.Transparent;
            this.cmdWizardProfilo.Name = "cmdWizardProfilo";
            this.cmdWizardProfilo.Size = new System.Drawing.Size(88, 72);
            this.cmdWizardProfilo.Text = "Nuovo profilo";
            this.cmdWizardProfilo.Click += new System.EventHandler(this.cmdWizardProfilo_Click);
            // 
            // cmdProfiliUtente
            // 
            this.cmdProfiliUtente.BackColor = System.Drawing.Color.Transparent;
            this.cmdProfiliUtente.Name = "cmdProfiliUtente";
            this.cmdProfiliUtente.Size = new System.Drawing.Size(88, 72);
            this.cmdProfiliUtente.Text = "Profili utente";
            this.cmdProfiliUtente.Click += new System.EventHandler(this.cmdProfiliUtente_Click);
            // 
            // cmdSoggettiFiscali
            // 
            this.cmdSoggettiFiscali.BackColor = System.Drawing.Color.Transparent;
            this.cmdSoggettiFiscali.Name = "cmdSoggettiFiscali";
            this.cmdSoggettiFiscali.Size = new System.Drawing.Size(88, 72);
            this.cmdSoggettiFiscali.Text = "Soggetti fiscali";
            this.cmdSoggettiFiscali.Click += new System.EventHandler(this.cmdSoggettiFiscali_Click);
            // 
            // cmdArchivioFatture
            // 
            this.cmdArchivioFatture.BackColor = System.Drawing.Color.Transparent;
            this.cmdArchivioFatture.Name = "cmdArchivioFatture";
            this.cmdArchivioFatture.Size = new System.Drawing.Size(88, 72);
            this.cmdArchivioFatture.Text = "Archivio fatture";
            this.cmdArchivioFatture.Click += new System.EventHandler(this.cmdArchivioFatture_Click);
            // 
            // cmdAggiornaDatiLicenze
            // 
            this.cmdAggiornaDatiLicenze.BackColor = System.Drawing.Color.Transparent;
            this.cmdAggiornaDatiLicenze.Name = "cmdAggiornaDatiLicenze";
            this.cmdAggiornaDatiLicenze.Size = new System.Drawing.Size(88, 72);
            this.cmdAggiornaDatiLicenze.Text = "Aggiorna licenze";
            this.cmdAggiornaDatiLicenze.Click += new System.EventHandler(this.cmdAggiornaDatiLicenze_Click);
            // 
            // cmdOpzioniAvanzate
            // 
            this.cmdOpzioniAvanzate.BackColor = System.Drawing.Color.Transparent;
            this.cmdOpzioniAvanzate.Name = "cmdOpzioniAvanzate";
            this.cmdOpzioniAvanzate.Size = new System.Drawing.Size(88, 72);
            this.cmdOpzioniAvanzate.Text = "Opzioni";
            this.cmdOpzioniAvanzate.Click += new System.EventHandler(this.cmdOpzioniAvanzate_Click);
            // 
            // cmdAreaRiservata
            // 
            this.cmdAreaRiservata.BackColor = System.Drawing.Color.Transparent;
            this.cmdAreaRiservata.Name = "cmdAreaRiservata";
            this.cmdAreaRiservata.Size = new System.Drawing.Size(88, 72);
            this.cmdAreaRiservata.Text = "Area riservata";
            this.cmdAreaRiservata.Click += new System.EventHandler(this.cmdSegnalaErrore_Click);
            // 
            // cmdDownloadSoftware
            // 
            this.cmdDownloadSoftware.BackColor = System.Drawing.Color.Transparent;
            this.cmdDownloadSoftware.Name = "cmdDownloadSoftware";
            this.cmdDownloadSoftware.Size = new System.Drawing.Size(88, 72);
            this.cmdDownloadSoftware.Text = "Gestionale";
            this.cmdDownloadSoftware.Click += new System.EventHandler(this.cmdDownloadSoftware_Click);
            // 
            // cmdEseguiAssistenzaRemota
            // 
            this.cmdEseguiAssistenzaRemota.BackColor = System.Drawing.Color.Transparent;
            this.cmdEseguiAssistenzaRemota.Name = "cmdEseguiAssistenzaRemota";
            this.cmdEseguiAssistenzaRemota.Size = new System.Drawing.Size(88, 72);
            this.cmdEseguiAssistenzaRemota.Text = "Assistenza remota";
            this.cmdEseguiAssistenzaRemota.Click += new System.EventHandler(this.cmdEseguiAssistenzaRemota_Click);
            // 
            // cmdCambiaPassword
            // 
            this.cmdCambiaPassword.BackColor = System.Drawing.Color.Transparent;
            this.cmdCambiaPassword.Name = "cmdCambiaPassword";
            this.cmdCambiaPassword.Size = new System.Drawing.Size(88, 72);
            this.cmdCambiaPassword.Text = "Cambia password";
            this.cmdCambiaPassword.Click += new System.EventHandler(this.cmdCambiaPassword_Click);
            // 
            // cmdApriCartellaCaronte
            // 
            this.cmdApriCartellaCaronte.BackColor = System.Drawing.Color.Transparent;
            this.cmdApriCartellaCaronte.Name = "cmdApriCartellaCaronte";
            this.cmdApriCartellaCaronte.Size = new System.Drawing.Size(88, 72);
            this.cmdApriCartellaCaronte.Text = "Cartella dati";
            this.cmdApriCartellaCaronte.Click += new System.EventHandler(this.cmdApriCartellaCaronte_Click);
            // 
            // cmdAbout
            // 
            this.cmdAbout.BackColor = System.Drawing.Color.Transparent;
            this.cmdAbout.Name = "cmdAbout";
            this.cmdAbout.Size = new System.Drawing.Size(88, 72);
            this.cmdAbout.Text = "Novità";
            this.cmdAbout.Click += new System.EventHandler(this.cmdAbout_Click);
            // 
            // pnlBarraProgress
            // 
            this.pnlBarraProgress.Controls.Add(this.prgProgressBar);
            this.pnlBarraProgress.Controls.Add(this.cmdDebug);
            this.pnlBarraProgress.Controls.Add(this.cmdMostraBrowser);
            this.pnlBarraProgress.Controls.Add(this.cmdInterrompi);
            this.pnlBarraProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBarraProgress.Name = "pnlBarraProgress";
            this.pnlBarraProgress.Size = new System.Drawing.Size(1280, 40);
            // 
            // prgProgressBar
            // 
            this.prgProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.prgProgressBar.Name = "prgProgressBar";
            this.prgProgressBar.Click += new System.EventHandler(this.prgProgressBar_Click);
            // 
            // cmdInterrompi
            // 
            this.cmdInterrompi.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdInterrompi.Name = "cmdInterrompi";
            this.cmdInterrompi.Size = new System.Drawing.Size(90, 40);
            this.cmdInterrompi.Text = "Interrompi";
            this.cmdInterrompi.Click += new System.EventHandler(this.cmdInterrompi_Click);
            // 
            // cmdMostraBrowser
            // 
            this.cmdMostraBrowser.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdMostraBrowser.Name = "cmdMostraBrowser";
            this.cmdMostraBrowser.Size = new System.Drawing.Size(110, 40);
            this.cmdMostraBrowser.Text = "Mostra browser";
            this.cmdMostraBrowser.Visible = false;
            this.cmdMostraBrowser.Click += new System.EventHandler(this.cmdMostraBrowser_Click);
            // 
            // cmdDebug
            // 
            this.cmdDebug.Dock = System.Windows.Forms.DockStyle.Right;
            this.cmdDebug.Name = "cmdDebug";
            this.cmdDebug.Size = new System.Drawing.Size(70, 40);
            this.cmdDebug.Text = "Debug";
            this.cmdDebug.Visible = false;
            this.cmdDebug.Click += new System.EventHandler(this.cmdDebug_Click);
            // 
            // pnlAboutBox
            // 
            this.pnlAboutBox.Controls.Add(this.radPanel1);
            this.pnlAboutBox.Controls.Add(this.lblDistributore);
            this.pnlAboutBox.Controls.Add(this.picLogoDistributore);
            this.pnlAboutBox.Controls.Add(this.lblCopyRightCaronte);
            this.pnlAboutBox.Controls.Add(this.picLogoCopyRight);
            this.pnlAboutBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlAboutBox.Name = "pnlAboutBox";
            this.pnlAboutBox.Size = new System.Drawing.Size(1280, 32);
            // 
            // picLogoCopyRight
            // 
            this.picLogoCopyRight.Dock = System.Windows.Forms.DockStyle.Left;
            this.picLogoCopyRight.Name = "picLogoCopyRight";
            this.picLogoCopyRight.Size = new System.Drawing.Size(32, 32);
            this.picLogoCopyRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblCopyRightCaronte
            // 
            this.lblCopyRightCaronte.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblCopyRightCaronte.Name = "lblCopyRightCaronte";
            // 
            // picLogoDistributore
            // 
            this.picLogoDistributore.Dock = System.Windows.Forms.DockStyle.Right;
            this.picLogoDistributore.Name = "picLogoDistributore";
            this.picLogoDistributore.Size = new System.Drawing.Size(100, 32);
            this.picLogoDistributore.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblDistributore
            // 
            this.lblDistributore.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblDistributore.Name = "lblDistributore";
            // 
            // radPanel1
            // 
            this.radPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radPanel1.Name = "radPanel1";
            // 
            // radSplitContainerMain
            // 
            this.radSplitContainerMain.Controls.Add(this.splitPanelBottoni);
            this.radSplitContainerMain.Controls.Add(this.splitPanel2);
            this.radSplitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radSplitContainerMain.Name = "radSplitContainerMain";
            // 
            // splitPanelBottoni
            // 
            this.splitPanelBottoni.Controls.Add(this.pnlPulsantiLancio);
            this.splitPanelBottoni.Controls.Add(this.pnlSpiegazioni);
            this.splitPanelBottoni.Name = "splitPanelBottoni";
            this.splitPanelBottoni.SizeInfo.AbsoluteSize = new System.Drawing.Size(460, 150);
            this.splitPanelBottoni.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            // 
            // pnlSpiegazioni
            // 
            this.pnlSpiegazioni.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSpiegazioni.Name = "pnlSpiegazioni";
            this.pnlSpiegazioni.Size = new System.Drawing.Size(460, 8);
            // 
            // pnlPulsantiLancio
            // 
            this.pnlPulsantiLancio.Controls.Add(this.flowBottoni);
            this.pnlPulsantiLancio.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPulsantiLancio.Name = "pnlPulsantiLancio";
            this.pnlPulsantiLancio.DoubleClick += new System.EventHandler(this.pnlCollapse_DoubleClick);
            // 
            // flowBottoni
            // 
            this.flowBottoni.AutoScroll = true;
            this.flowBottoni.Controls.Add(this.cpnlGenerale);
            this.flowBottoni.Controls.Add(this.cpnlCommercialisti);
            this.flowBottoni.Controls.Add(this.cpnlFiscali);
            this.flowBottoni.Controls.Add(this.cpnlAltriServizi);
            this.flowBottoni.Controls.Add(this.cpnlImportazioni);
            this.flowBottoni.Controls.Add(this.cpnlPoste);
            this.flowBottoni.Controls.Add(this.cpnlManutenzione);
            this.flowBottoni.Controls.Add(this.cpnlCondomotica);
            this.flowBottoni.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowBottoni.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowBottoni.Name = "flowBottoni";
            this.flowBottoni.WrapContents = false;
            // 
            // cpnlGenerale
            // 
            this.cpnlGenerale.Controls.Add(this.cmdScaricoFatture);
            this.cpnlGenerale.Controls.Add(this.cmdFileF24);
            this.cpnlGenerale.Controls.Add(this.cmdCertificazioniAUT);
            this.cpnlGenerale.Controls.Add(this.cmdAssociazioneSoggetti);
            this.cpnlGenerale.Controls.Add(this.cmdVerificaAssociaSDI);
            this.cpnlGenerale.HeaderText = "Agenzia delle Entrate";
            this.cpnlGenerale.Name = "cpnlGenerale";
            this.cpnlGenerale.Size = new System.Drawing.Size(430, 162);
            this.cpnlGenerale.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdScaricoFatture
            // 
            this.cmdScaricoFatture.Location = new System.Drawing.Point(6, 30);
            this.cmdScaricoFatture.Name = "cmdScaricoFatture";
            this.cmdScaricoFatture.Size = new System.Drawing.Size(134, 60);
            this.cmdScaricoFatture.Text = "Fatture elettroniche";
            // 
            // cmdFileF24
            // 
            this.cmdFileF24.Location = new System.Drawing.Point(146, 30);
            this.cmdFileF24.Name = "cmdFileF24";
            this.cmdFileF24.Size = new System.Drawing.Size(134, 60);
            this.cmdFileF24.Text = "Tributi F24";
            // 
            // cmdCertificazioniAUT
            // 
            this.cmdCertificazioniAUT.Location = new System.Drawing.Point(286, 30);
            this.cmdCertificazioniAUT.Name = "cmdCertificazioniAUT";
            this.cmdCertificazioniAUT.Size = new System.Drawing.Size(134, 60);
            this.cmdCertificazioniAUT.Text = "Certificazioni uniche";
            // 
            // cmdAssociazioneSoggetti
            // 
            this.cmdAssociazioneSoggetti.Location = new System.Drawing.Point(6, 96);
            this.cmdAssociazioneSoggetti.Name = "cmdAssociazioneSoggetti";
            this.cmdAssociazioneSoggetti.Size = new System.Drawing.Size(134, 60);
            this.cmdAssociazioneSoggetti.Text = "Associazione soggetti";
            // 
            // cmdVerificaAssociaSDI
            // 
            this.cmdVerificaAssociaSDI.Location = new System.Drawing.Point(146, 96);
            this.cmdVerificaAssociaSDI.Name = "cmdVerificaAssociaSDI";
            this.cmdVerificaAssociaSDI.Size = new System.Drawing.Size(134, 60);
            this.cmdVerificaAssociaSDI.Text = "Verifica / Associa SDI";
            // 
            // cpnlCommercialisti
            // 
            this.cpnlCommercialisti.Controls.Add(this.cmdAttivaDeleghe);
            this.cpnlCommercialisti.HeaderText = "Commercialisti";
            this.cpnlCommercialisti.Name = "cpnlCommercialisti";
            this.cpnlCommercialisti.Size = new System.Drawing.Size(430, 96);
            this.cpnlCommercialisti.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdAttivaDeleghe
            // 
            this.cmdAttivaDeleghe.Location = new System.Drawing.Point(6, 30);
            this.cmdAttivaDeleghe.Name = "cmdAttivaDeleghe";
            this.cmdAttivaDeleghe.Size = new System.Drawing.Size(134, 60);
            this.cmdAttivaDeleghe.Text = "Attivazione deleghe";
            // 
            // cpnlFiscali
            // 
            this.cpnlFiscali.Controls.Add(this.cmdInvioTelematicoCU_770_CS);
            this.cpnlFiscali.Controls.Add(this.cmdCedFiscale);
            this.cpnlFiscali.Controls.Add(this.cmd770DaScraping);
            this.cpnlFiscali.HeaderText = "Fiscali";
            this.cpnlFiscali.Name = "cpnlFiscali";
            this.cpnlFiscali.Size = new System.Drawing.Size(430, 96);
            this.cpnlFiscali.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdInvioTelematicoCU_770_CS
            // 
            this.cmdInvioTelematicoCU_770_CS.Location = new System.Drawing.Point(6, 30);
            this.cmdInvioTelematicoCU_770_CS.Name = "cmdInvioTelematicoCU_770_CS";
            this.cmdInvioTelematicoCU_770_CS.Size = new System.Drawing.Size(134, 60);
            this.cmdInvioTelematicoCU_770_CS.Text = "Invio CU / 770 / CS";
            // 
            // cmdCedFiscale
            // 
            this.cmdCedFiscale.Location = new System.Drawing.Point(146, 30);
            this.cmdCedFiscale.Name = "cmdCedFiscale";
            this.cmdCedFiscale.Size = new System.Drawing.Size(134, 60);
            this.cmdCedFiscale.Text = "Ced fiscale";
            // 
            // cmd770DaScraping
            // 
            this.cmd770DaScraping.Location = new System.Drawing.Point(286, 30);
            this.cmd770DaScraping.Name = "cmd770DaScraping";
            this.cmd770DaScraping.Size = new System.Drawing.Size(134, 60);
            this.cmd770DaScraping.Text = "770 da dati AdE";
            // 
            // cpnlAltriServizi
            // 
            this.cpnlAltriServizi.Controls.Add(this.cmdPrivacy);
            this.cpnlAltriServizi.Controls.Add(this.cmdDuvri);
            this.cpnlAltriServizi.Controls.Add(this.cmdVerificaDurc);
            this.cpnlAltriServizi.Controls.Add(this.cmdInvioModelloA56);
            this.cpnlAltriServizi.Controls.Add(this.cmdVerificaCatasto);
            this.cpnlAltriServizi.Controls.Add(this.cmdCed);
            this.cpnlAltriServizi.Controls.Add(this.cmdVMeet);
            this.cpnlAltriServizi.Controls.Add(this.cmdH24);
            this.cpnlAltriServizi.Controls.Add(this.cmdPostalizzazione);
            this.cpnlAltriServizi.Controls.Add(this.cmdPEC);
            this.cpnlAltriServizi.HeaderText = "Altri servizi";
            this.cpnlAltriServizi.Name = "cpnlAltriServizi";
            this.cpnlAltriServizi.Size = new System.Drawing.Size(430, 294);
            this.cpnlAltriServizi.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdPrivacy
            // 
            this.cmdPrivacy.Location = new System.Drawing.Point(6, 30);
            this.cmdPrivacy.Name = "cmdPrivacy";
            this.cmdPrivacy.Size = new System.Drawing.Size(134, 60);
            this.cmdPrivacy.Text = "Privacy";
            // 
            // cmdDuvri
            // 
            this.cmdDuvri.Location = new System.Drawing.Point(146, 30);
            this.cmdDuvri.Name = "cmdDuvri";
            this.cmdDuvri.Size = new System.Drawing.Size(134, 60);
            this.cmdDuvri.Text = "Duvri - Dvr";
            // 
            // cmdVerificaDurc
            // 
            this.cmdVerificaDurc.Location = new System.Drawing.Point(286, 30);
            this.cmdVerificaDurc.Name = "cmdVerificaDurc";
            this.cmdVerificaDurc.Size = new System.Drawing.Size(134, 60);
            this.cmdVerificaDurc.Text = "Verifica Durc";
            // 
            // cmdInvioModelloA56
            // 
            this.cmdInvioModelloA56.Location = new System.Drawing.Point(6, 96);
            this.cmdInvioModelloA56.Name = "cmdInvioModelloA56";
            this.cmdInvioModelloA56.Size = new System.Drawing.Size(134, 60);
            this.cmdInvioModelloA56.Text = "Modello AA5/6";
            // 
            // cmdVerificaCatasto
            // 
            this.cmdVerificaCatasto.Location = new System.Drawing.Point(146, 96);
            this.cmdVerificaCatasto.Name = "cmdVerificaCatasto";
            this.cmdVerificaCatasto.Size = new System.Drawing.Size(134, 60);
            this.cmdVerificaCatasto.Text = "Verifica catasto";
            // 
            // cmdCed
            // 
            this.cmdCed.Location = new System.Drawing.Point(286, 96);
            this.cmdCed.Name = "cmdCed";
            this.cmdCed.Size = new System.Drawing.Size(134, 60);
            this.cmdCed.Text = "Ced";
            // 
            // cmdVMeet
            // 
            this.cmdVMeet.Location = new System.Drawing.Point(6, 162);
            this.cmdVMeet.Name = "cmdVMeet";
            this.cmdVMeet.Size = new System.Drawing.Size(134, 60);
            this.cmdVMeet.Text = "VMeet";
            // 
            // cmdH24
            // 
            this.cmdH24.Location = new System.Drawing.Point(146, 162);
            this.cmdH24.Name = "cmdH24";
            this.cmdH24.Size = new System.Drawing.Size(134, 60);
            this.cmdH24.Text = "T-Phone H24";
            // 
            // cmdPostalizzazione
            // 
            this.cmdPostalizzazione.Location = new System.Drawing.Point(286, 162);
            this.cmdPostalizzazione.Name = "cmdPostalizzazione";
            this.cmdPostalizzazione.Size = new System.Drawing.Size(134, 60);
            this.cmdPostalizzazione.Text = "Postalizzazione";
            // 
            // cmdPEC
            // 
            this.cmdPEC.Location = new System.Drawing.Point(6, 228);
            this.cmdPEC.Name = "cmdPEC";
            this.cmdPEC.Size = new System.Drawing.Size(134, 60);
            this.cmdPEC.Text = "PEC";
            // 
            // cpnlImportazioni
            // 
            this.cpnlImportazioni.Controls.Add(this.cmdEsportaDatiCsv);
            this.cpnlImportazioni.Controls.Add(this.cmdChatGpt);
            this.cpnlImportazioni.Controls.Add(this.cmdDurcDaInail);
            this.cpnlImportazioni.Controls.Add(this.cmd770ToCsv);
            this.cpnlImportazioni.HeaderText = "Importazioni";
            this.cpnlImportazioni.Name = "cpnlImportazioni";
            this.cpnlImportazioni.Size = new System.Drawing.Size(430, 162);
            this.cpnlImportazioni.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdEsportaDatiCsv
            // 
            this.cmdEsportaDatiCsv.Location = new System.Drawing.Point(6, 30);
            this.cmdEsportaDatiCsv.Name = "cmdEsportaDatiCsv";
            this.cmdEsportaDatiCsv.Size = new System.Drawing.Size(134, 60);
            this.cmdEsportaDatiCsv.Text = "Migrazione dati";
            // 
            // cmdChatGpt
            // 
            this.cmdChatGpt.Location = new System.Drawing.Point(146, 30);
            this.cmdChatGpt.Name = "cmdChatGpt";
            this.cmdChatGpt.Size = new System.Drawing.Size(134, 60);
            this.cmdChatGpt.Text = "Migrazione dati GPT";
            // 
            // cmdDurcDaInail
            // 
            this.cmdDurcDaInail.Location = new System.Drawing.Point(286, 30);
            this.cmdDurcDaInail.Name = "cmdDurcDaInail";
            this.cmdDurcDaInail.Size = new System.Drawing.Size(134, 60);
            this.cmdDurcDaInail.Text = "Durc da Inail";
            // 
            // cmd770ToCsv
            // 
            this.cmd770ToCsv.Location = new System.Drawing.Point(6, 96);
            this.cmd770ToCsv.Name = "cmd770ToCsv";
            this.cmd770ToCsv.Size = new System.Drawing.Size(134, 60);
            this.cmd770ToCsv.Text = "770 in Csv";
            // 
            // cpnlPoste
            // 
            this.cpnlPoste.Controls.Add(this.cmdScaricaDatiBPIOL);
            this.cpnlPoste.HeaderText = "Poste";
            this.cpnlPoste.Name = "cpnlPoste";
            this.cpnlPoste.Size = new System.Drawing.Size(430, 96);
            this.cpnlPoste.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdScaricaDatiBPIOL
            // 
            this.cmdScaricaDatiBPIOL.Location = new System.Drawing.Point(6, 30);
            this.cmdScaricaDatiBPIOL.Name = "cmdScaricaDatiBPIOL";
            this.cmdScaricaDatiBPIOL.Size = new System.Drawing.Size(134, 60);
            this.cmdScaricaDatiBPIOL.Text = "Banco Posta (BPIOL)";
            // 
            // cpnlManutenzione
            // 
            this.cpnlManutenzione.Controls.Add(this.cmdMaintego);
            this.cpnlManutenzione.HeaderText = "Manutenzione";
            this.cpnlManutenzione.Name = "cpnlManutenzione";
            this.cpnlManutenzione.Size = new System.Drawing.Size(430, 96);
            this.cpnlManutenzione.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdMaintego
            // 
            this.cmdMaintego.Location = new System.Drawing.Point(6, 30);
            this.cmdMaintego.Name = "cmdMaintego";
            this.cmdMaintego.Size = new System.Drawing.Size(134, 60);
            this.cmdMaintego.Text = "Maintego";
            // 
            // cpnlCondomotica
            // 
            this.cpnlCondomotica.Controls.Add(this.cmdMyKeys);
            this.cpnlCondomotica.Controls.Add(this.cmdRilevatorePresenze);
            this.cpnlCondomotica.HeaderText = "Condomotica";
            this.cpnlCondomotica.Name = "cpnlCondomotica";
            this.cpnlCondomotica.Size = new System.Drawing.Size(430, 96);
            this.cpnlCondomotica.Expanded += new System.EventHandler(this.panel_Expanded);
            // 
            // cmdMyKeys
            // 
            this.cmdMyKeys.Location = new System.Drawing.Point(6, 30);
            this.cmdMyKeys.Name = "cmdMyKeys";
            this.cmdMyKeys.Size = new System.Drawing.Size(134, 60);
            this.cmdMyKeys.Text = "MyKeys";
            // 
            // cmdRilevatorePresenze
            // 
            this.cmdRilevatorePresenze.Location = new System.Drawing.Point(146, 30);
            this.cmdRilevatorePresenze.Name = "cmdRilevatorePresenze";
            this.cmdRilevatorePresenze.Size = new System.Drawing.Size(134, 60);
            this.cmdRilevatorePresenze.Text = "Rilevatore presenze";
            // 
            // splitPanel2
            // 
            this.splitPanel2.Controls.Add(this.radSplitContainerAreaLavoro);
            this.splitPanel2.Name = "splitPanel2";
            // 
            // radSplitContainerAreaLavoro
            // 
            this.radSplitContainerAreaLavoro.Controls.Add(this.splitPanelOutput);
            this.radSplitContainerAreaLavoro.Controls.Add(this.splitPanelLog);
            this.radSplitContainerAreaLavoro.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radSplitContainerAreaLavoro.Name = "radSplitContainerAreaLavoro";
            this.radSplitContainerAreaLavoro.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitPanelOutput
            // 
            this.splitPanelOutput.Controls.Add(this.pnlOutput);
            this.splitPanelOutput.Name = "splitPanelOutput";
            // 
            // pnlOutput
            // 
            this.pnlOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.DoubleClick += new System.EventHandler(this.pnlCollapse_DoubleClick);
            // 
            // splitPanelLog
            // 
            this.splitPanelLog.Controls.Add(this.txtLog);
            this.splitPanelLog.Name = "splitPanelLog";
            this.splitPanelLog.SizeInfo.AbsoluteSize = new System.Drawing.Size(800, 150);
            this.splitPanelLog.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            // 
            // txtLog
            // 
            this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.Text = "";
            this.txtLog.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.TxtLog_LinkClicked);
            // 
            // menuContestualeDebug
            // 
            this.menuContestualeDebug.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ricaricaDatiLicenzeToolStripMenuItem,
            this.mostraBrowserToolStripMenuItem,
            this.settaComeDaInviareCRM,
            this.mostraBordoAreaLavoroToolStripMenuItem,
            this.spyToolStripMenuItem,
            this.riapplicaTemaToolStripMenuItem,
            this.mostraColoriTemaToolStripMenuItem,
            this.rimozioneSoggettiDuplicatiToolStripMenuItem,
            this.testToolStripMenuItem,
            this.svuotaCompletamenteLarchivioFattureToolStripMenuItem,
            this.convertiXmlFatturaToolStripMenuItem});
            this.menuContestualeDebug.Name = "menuContestualeDebug";
            this.menuContestualeDebug.Opening += new System.ComponentModel.CancelEventHandler(this.menuContestualeDebug_Opening);
            // 
            // ricaricaDatiLicenzeToolStripMenuItem
            // 
            this.ricaricaDatiLicenzeToolStripMenuItem.Name = "ricaricaDatiLicenzeToolStripMenuItem";
            this.ricaricaDatiLicenzeToolStripMenuItem.Text = "Ricarica dati licenze";
            this.ricaricaDatiLicenzeToolStripMenuItem.Click += new System.EventHandler(this.ricaricaDatiLicenzeToolStripMenuItem_Click);
            // 
            // mostraBrowserToolStripMenuItem
            // 
            this.mostraBrowserToolStripMenuItem.Name = "mostraBrowserToolStripMenuItem";
            this.mostraBrowserToolStripMenuItem.Text = "Mostra browser";
            this.mostraBrowserToolStripMenuItem.Click += new System.EventHandler(this.mostraBrowserToolStripMenuItem_Click);
            // 
            // settaComeDaInviareCRM
            // 
            this.settaComeDaInviareCRM.Name = "settaComeDaInviareCRM";
            this.settaComeDaInviareCRM.Text = "Imposta i soggetti come da inviare al Crm";
            this.settaComeDaInviareCRM.Click += new System.EventHandler(this.settaComeDaInviareCRM_Click);
            // 
            // mostraBordoAreaLavoroToolStripMenuItem
            // 
            this.mostraBordoAreaLavoroToolStripMenuItem.Name = "mostraBordoAreaLavoroToolStripMenuItem";
            this.mostraBordoAreaLavoroToolStripMenuItem.Text = "Mostra bordo area di lavoro";
            this.mostraBordoAreaLavoroToolStripMenuItem.Click += new System.EventHandler(this.mostraBordoAreaLavoroToolStripMenuItem_Click);
            // 
            // spyToolStripMenuItem
            // 
            this.spyToolStripMenuItem.Name = "spyToolStripMenuItem";
            this.spyToolStripMenuItem.Text = "Spy";
            this.spyToolStripMenuItem.Click += new System.EventHandler(this.spyToolStripMenuItem_Click);
            // 
            // riapplicaTemaToolStripMenuItem
            // 
            this.riapplicaTemaToolStripMenuItem.Name = "riapplicaTemaToolStripMenuItem";
            this.riapplicaTemaToolStripMenuItem.Text = "Riapplica tema";
            this.riapplicaTemaToolStripMenuItem.Click += new System.EventHandler(this.riapplicaTemaToolStripMenuItem_Click);
            // 
            // mostraColoriTemaToolStripMenuItem
            // 
            this.mostraColoriTemaToolStripMenuItem.Name = "mostraColoriTemaToolStripMenuItem";
            this.mostraColoriTemaToolStripMenuItem.Text = "Mostra colori tema";
            this.mostraColoriTemaToolStripMenuItem.Click += new System.EventHandler(this.mostraColoriTemaToolStripMenuItem_Click);
            // 
            // rimozioneSoggettiDuplicatiToolStripMenuItem
            // 
            this.rimozioneSoggettiDuplicatiToolStripMenuItem.Name = "rimozioneSoggettiDuplicatiToolStripMenuItem";
            this.rimozioneSoggettiDuplicatiToolStripMenuItem.Text = "Rimozione soggetti duplicati";
            this.rimozioneSoggettiDuplicatiToolStripMenuItem.Click += new System.EventHandler(this.rimozioneSoggettiDuplicatiToolStripMenuItem_Click);
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Text = "Test";
            this.testToolStripMenuItem.Click += new System.EventHandler(this.testToolStripMenuItem_Click);
            // 
            // svuotaCompletamenteLarchivioFattureToolStripMenuItem
            // 
            this.svuotaCompletamenteLarchivioFattureToolStripMenuItem.Name = "svuotaCompletamenteLarchivioFattureToolStripMenuItem";
            this.svuotaCompletamenteLarchivioFattureToolStripMenuItem.Text = "Svuota completamente l'archivio fatture";
            this.svuotaCompletamenteLarchivioFattureToolStripMenuItem.Click += new System.EventHandler(this.svuotaCompletamenteLarchivioFattureToolStripMenuItem_Click);
            // 
            // convertiXmlFatturaToolStripMenuItem
            // 
            this.convertiXmlFatturaToolStripMenuItem.Name = "convertiXmlFatturaToolStripMenuItem";
            this.convertiXmlFatturaToolStripMenuItem.Text = "Converti xml fattura in pdf";
            this.convertiXmlFatturaToolStripMenuItem.Click += new System.EventHandler(this.convertiXmlFatturaToolStripMenuItem_Click);
            // 
            // radButton1
            // 
            this.radButton1.Name = "radButton1";
            this.radButton1.Visible = false;
            // 
            // radButton3
            // 
            this.radButton3.Name = "radButton3";
            this.radButton3.Visible = false;
            // 
            // radButton4
            // 
            this.radButton4.Name = "radButton4";
            this.radButton4.Visible = false;
            // 
            // radButton6
            // 
            this.radButton6.Name = "radButton6";
            this.radButton6.Visible = false;
            // 
            // radButton8
            // 
            this.radButton8.Name = "radButton8";
            this.radButton8.Visible = false;
            // 
            // FrmIniziale
            // 
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.Controls.Add(this.radSplitContainerMain);
            this.Controls.Add(this.pnlBarraProgress);
            this.Controls.Add(this.pnlAboutBox);
            this.Controls.Add(this.pnlAlto);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.radButton1, this.radButton3, this.radButton4, this.radButton6, this.radButton8 });
            this.Name = "FrmIniziale";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Caronte";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmIniziale_FormClosing);
            this.Load += new System.EventHandler(this.FrmIniziale_Load);
            this.Shown += new System.EventHandler(this.FrmIniziale_Shown);
            this.menuContestualeDebug.ResumeLayout(false);
            this.splitPanelLog.ResumeLayout(false);
            this.splitPanelOutput.ResumeLayout(false);
            this.radSplitContainerAreaLavoro.ResumeLayout(false);
            this.splitPanel2.ResumeLayout(false);
            this.cpnlCondomotica.ResumeLayout(false);
            this.cpnlManutenzione.ResumeLayout(false);
            this.cpnlPoste.ResumeLayout(false);
            this.cpnlImportazioni.ResumeLayout(false);
            this.cpnlAltriServizi.ResumeLayout(false);
            this.cpnlFiscali.ResumeLayout(false);
            this.cpnlCommercialisti.ResumeLayout(false);
            this.cpnlGenerale.ResumeLayout(false);
            this.flowBottoni.ResumeLayout(false);
            this.pnlPulsantiLancio.ResumeLayout(false);
            this.splitPanelBottoni.ResumeLayout(false);
            this.radSplitContainerMain.ResumeLayout(false);
            this.pnlAboutBox.ResumeLayout(false);
            this.pnlBarraProgress.ResumeLayout(false);
            this.tlpBarraPulsantiAlto.ResumeLayout(false);
            this.pnlAlto.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
