/*
 * Main window of the launcher. It registers each launch button with an operation value, then
 * enables and licence-flags those buttons from the loaded profiles. On click it either starts a
 * wizard or creates the matching operation and gives it a browser host. Configuration is read and
 * written through the settings property, which forwards to AppCaronte.Session.settings, and is
 * persisted through CComuniStatiche. One hidden browser window (FinestraBrowser) is created lazily
 * and reused by credential checks, subject extraction and pre-launch setup; each of these installs
 * a fresh cancellationTokenSource that the stop button cancels. Other paths write an XML file of
 * managed subjects, send it to the licence portal, stamp the subjects as sent, and log into the
 * personal area automatically.
 */
using SolteDex;
using SolteDex.Classi;
using JR.Utils.GUI.Forms;
using Microsoft.Win32;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Xml.Serialization;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using TestScrapingLauncher;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.Interfacce;
using TestScrapingLauncher.Classi.Migrations;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Forms.Controlli.Wizards;
using TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv;

namespace TestScrapingLauncher.Forms
{
    public partial class FrmIniziale : RadForm, IFrmPrincipale
    {
        #region Properties

        /// <summary>
        /// Progress window created on the first MostraNascondiSpinner call that is not suppressed,
        /// then reused for every later show or hide instead of being rebuilt.
        /// </summary>
        private FrmProgress frmProgress;

        /// <summary>
        /// Designer container; the ToolTip built in the constructor is added to it, so Dispose
        /// releases the tooltip together with the other components.
        /// </summary>
        private IContainer components;
        private RadPanel pnlAlto;
        private DalriNixRadButton cmdAbout;
        private DalriNixRadButton cmdWizardProfilo;
        private DalriNixRadButton cmdProfiliUtente;
        private RadPanel pnlBarraProgress;
        private DalriNixRadButton cmdInterrompi;
        private RadProgressBar prgProgressBar;
        private RadPanel pnlPulsantiLancio;
        private RadPanel pnlOutput;
        private RadPanel pnlAboutBox;
        private FlowLayoutPanel flowBottoni;
        private RadCollapsiblePanel cpnlGenerale;
        private RadCollapsiblePanel cpnlCommercialisti;
        private RadCollapsiblePanel cpnlFiscali;
        private RadCollapsiblePanel cpnlAltriServizi;
        private System.Windows.Forms.Button cmdDebug;
        private System.Windows.Forms.Button cmdMostraBrowser;
        private RadButton radButton3;
        private RadButton radButton6;
        private RadButton radButton4;
        private DalriNixRadButton cmdFileF24;
        private DalriNixRadButton cmdDuvri;
        private DalriNixRadButton cmdVMeet;
        private DalriNixRadButton cmdAssociazioneSoggetti;
        private DalriNixRadButton cmdAttivaDeleghe;
        private DalriNixRadButton cmdInvioTelematicoCU_770_CS;
        private DalriNixRadButton cmdCedFiscale;
        private DalriNixRadButton cmdInvioModelloA56;
        private DalriNixRadButton cmdPEC;
        private DalriNixRadButton cmdPostalizzazione;
        private DalriNixRadButton cmdCed;
        private DalriNixRadButton cmdVerificaCatasto;
        private ContextMenuStrip menuContestualeDebug;
        private ToolStripMenuItem ricaricaDatiLicenzeToolStripMenuItem;
        private ToolStripMenuItem mostraBrowserToolStripMenuItem;
        private ToolStripMenuItem settaComeDaInviareCRM;
        private ToolStripMenuItem mostraBordoAreaLavoroToolStripMenuItem;
        private RadSplitContainer radSplitContainerAreaLavoro;
        private SplitPanel splitPanelOutput;
        private SplitPanel splitPanelLog;
        private System.Windows.Forms.RichTextBox txtLog;
        private DalriNixRadButton cmdSoggettiFiscali;
        private RadPanel pnlSpiegazioni;
        private DalriNixRadButton cmdScaricoFatture;
        private DalriNixRadButton cmdVerificaDurc;
        private DalriNixRadButton cmdPrivacy;
        private DalriNixRadButton cmdAreaRiservata;
        private DalriNixRadButton cmdEseguiAssistenzaRemota;
        private DalriNixRadButton cmdApriCartellaCaronte;
        private DalriNixRadButton cmdCertificazioniAUT;
        private RadSplitContainer radSplitContainerMain;
        private SplitPanel splitPanelBottoni;
        private SplitPanel splitPanel2;
        private ToolStripMenuItem spyToolStripMenuItem;
        private RadPanel radPanel1;
        private RadLabel lblDistributore;
        private RadPictureBox picLogoDistributore;
        private RadLabel lblCopyRightCaronte;
        private RadPictureBox picLogoCopyRight;
        private DalriNixRadButton cmdAggiornaDatiLicenze;
        private ToolStripMenuItem riapplicaTemaToolStripMenuItem;
        private ToolStripMenuItem mostraColoriTemaToolStripMenuItem;
        private DalriNixRadButton cmdDownloadSoftware;
        private RadPictureBox picLogo;
        private RadCollapsiblePanel cpnlImportazioni;
        private DalriNixRadButton cmdEsportaDatiCsv;
        private DalriNixRadButton cmdDurcDaInail;
        private DalriNixRadButton cmd770ToCsv;
        private DalriNixRadButton cmdCambiaPassword;
        private ToolStripMenuItem rimozioneSoggettiDuplicatiToolStripMenuItem;
        private ToolStripMenuItem testToolStripMenuItem;
        private TableLayoutPanel tlpBarraPulsantiAlto;
        private DalriNixRadButton cmdOpzioniAvanzate;
        private RadButton radButton8;
        private ToolStripMenuItem svuotaCompletamenteLarchivioFattureToolStripMenuItem;
        private DalriNixRadButton cmdArchivioFatture;
        private RadButton radButton1;
        private RadCollapsiblePanel cpnlPoste;
        private DalriNixRadButton cmdScaricaDatiBPIOL;
        private DalriNixRadButton cmdChatGpt;
        private RadCollapsiblePanel cpnlManutenzione;
        private DalriNixRadButton cmdH24;
        private RadCollapsiblePanel cpnlCondomotica;
        private DalriNixRadButton cmdMaintego;
        private DalriNixRadButton cmdMyKeys;
        private DalriNixRadButton cmdRilevatorePresenze;
        private DalriNixRadButton cmdVerificaAssociaSDI;
        private ToolStripMenuItem convertiXmlFatturaToolStripMenuItem;
        private DalriNixRadButton cmd770DaScraping;

        /// <summary>
        /// Tracks the embedded user controls of the output area. operazione_Click closes all of
        /// them before a new operation, and ApriAreaPersonale asks it whether a UcBrowser is
        /// already open so that one can be reused.
        /// </summary>
        public CGestoreUserControl GestoreUserControl { get; set; }

        /// <summary>
        /// Read-only access to pnlOutput for callers that only know the IFrmPrincipale interface.
        /// </summary>
        public RadPanel RenderingZone
        {
            get
            {
                return pnlOutput;
            }
        }

        /// <summary>
        /// Shared browser window, assigned by IstanziaBrowser. A user close only hides it, so the
        /// same instance and its page state serve every later credential check, extraction and
        /// navigation.
        /// </summary>
        public FrmEdge FinestraBrowser { get; set; }

        public string UltimoNomeProfiloScelto { get; set; }

        /// <summary>
        /// Cancelled by the stop button and passed to TerminaApplicazioneEThreads on close.
        /// VerificaCredenziali, EstraiCondomini and ApriAreaPersonale each replace it with a new
        /// source, so a stop request reaches only the work that installed the latest one.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource { get; set; }

        /// <summary>
        /// Licence-load result assigned from outside this form. FrmIniziale_Shown reads its esito
        /// without a null check, so it must be set before the form is shown; a non-empty subject
        /// list in datoAggiuntivo is then displayed.
        /// </summary>
        public CEsitoOperazione esitoCaricaDatiLicenza { get; set; }

        /// <summary>
        /// While true, MostraNascondiSpinner returns immediately, so no progress window is created
        /// or shown during splash initialisation.
        /// </summary>
        public bool SplashInFaseInizializzazione { get; set; }

        /// <summary>
        /// Forwards reads and writes to the session configuration. The replacement made in
        /// CaricaConfigurazione is therefore seen by every other component that uses
        /// AppCaronte.Session.settings.
        /// </summary>
        public CConfigurazione settings
        {
            get
            {
                return AppCaronte.Session.settings;
            }
            set
            {
                AppCaronte.Session.settings = value;
            }
        }

        /// <summary>
        /// Separate cancellation source initialised at construction. Nothing in this form replaces
        /// it, unlike cancellationTokenSource.
        /// </summary>
        public CancellationTokenSource cancellationTokenSourceDialoghi { get; set; } = new CancellationTokenSource();

        /// <summary>
        /// Toolbar buttons captured once in the constructor. ApplicaTemaGrafico styles only this
        /// list, so a button added to pnlAlto later would not get the white separator border.
        /// </summary>
        private List<RadButton> bottoniToolBar = new List<RadButton>();

        /// <summary>
        /// Runs CComuniStatiche.getControlliRicorsiva on every call, so the result follows the
        /// current control tree rather than the snapshot in bottoniToolBar.
        /// </summary>
        private List<DalriNixRadButton> getBottoniToolbar()
        {
            return TestScrapingLauncher.Classi.CComuniStatiche.getControlliRicorsiva<DalriNixRadButton>(pnlAlto.Controls);
        }

        /// <summary>
        /// AbilitaDisabilitaControlliInBaseAProfili looks up each button returned here by Name in
        /// _dictComandiLancioOperazioni. Every DalriNixRadButton placed under pnlPulsantiLancio
        /// must therefore be registered in InizializzaOperazioniBottoni, or that lookup throws.
        /// </summary>
        private List<DalriNixRadButton> getBottoniOperazioni()
        {
            return TestScrapingLauncher.Classi.CComuniStatiche.getControlliRicorsiva<DalriNixRadButton>(pnlPulsantiLancio.Controls);
        }

        /// <summary>
        /// Collects the RadCollapsiblePanel controls under pnlPulsantiLancio with the same helper
        /// used for the buttons.
        /// </summary>
        private List<RadCollapsiblePanel> getPannelliCollassabili()
        {
            return TestScrapingLauncher.Classi.CComuniStatiche.getControlliRicorsiva<RadCollapsiblePanel>(pnlPulsantiLancio.Controls);
        }

        /// <summary>
        /// Sets the hover texts once, from the constructor. Buttons not listed here get no tooltip,
        /// and the texts are fixed strings that do not depend on brand or licence.
        /// </summary>
        private void SetToolTips(ToolTip toolTip1)
        {
            toolTip1.SetToolTip(this.cmdAssociazioneSoggetti, "Questa operazione aggiunge negli incarichi dell'utenza fisconline uno o più soggetti fiscali.\n" +
                                                              "(Corrisponde all'operazione che manualmente si effettua dal sito Agenzia delle Entrate tramite: \n'" +
                                                              "Profilo Utente / Incarichi / Gestisci i tuoi incaricati / Come Rappresentante Legale')");
            toolTip1.SetToolTip(this.cmdScaricoFatture, "Questa operazione scarica le fatture elettroniche\n" +
                                                        "di uno o più soggetti fiscali di cui l'utente Fisconline è incaricato/gestore.");
            toolTip1.SetToolTip(this.cmdFileF24, "Questa operazione scarica un file con i Versamenti/Rimborsi dei tributi F24 di uno o più soggetti fiscali\n" +
                                                 "di cui l'utente Fisconline è incaricato.\n" +
                                                 "(Corrisponde all'operazione che manualmente si effettua dal sito Agenzia delle Entrate tramite: \n'" +
                                                 "Casetto Fiscale / Consultazioni / Ricerche tributi F24 per data versamento')");
            toolTip1.SetToolTip(this.cmdAttivaDeleghe, "Questa operazione, riservata ai soli consulenti/commercialisti,\n" +
                                                        "registra la propria utenza fisconline come delegato alla gestione del cassetto fiscale di uno o più soggetti fiscali.");
            toolTip1.SetToolTip(this.cmdCertificazioniAUT, "Questa operazione scarica i dati delle certificazioni AU dei sostituti d'imposta");
            toolTip1.SetToolTip(this.cmdAreaRiservata, "Accedi alla tua area riservata");
            toolTip1.SetToolTip(this.cmdProfiliUtente, "Tramite questa funzione si accede alla configurazione dei profili utente");
            toolTip1.SetToolTip(this.cmdOpzioniAvanzate, "Tramite questa funzione si accede ad impostazioni avanzate che non dovrebbero essere modificate a meno di particolari esigenze e/o malfunzionamenti.");
            toolTip1.SetToolTip(this.cmdInterrompi, "Cliccando su questo pulsante, quando un'operazione è in corso, è possibile interromperla senza attendere che sia completata\n(Attenzione: in questo caso la navigazione in corso potrebbe segnalare errori di navigazione che comunque dovranno essere ignorati)");
            toolTip1.SetToolTip(this.cmdMostraBrowser, "Cliccando su questo pulsante, quando un'operazione è in corso, è possibile visualizzare il browser per vedere cosa sta accadendo\n(da utilizzarsi per verificare la correttezza delle operazioni e/o nei casi in cui si notano anomalie)");
            toolTip1.SetToolTip(this.cmdAggiornaDatiLicenze, "Cliccando su questo pulsante è possibile aggiornare le licenze software.");
            toolTip1.SetToolTip(this.cmdArchivioFatture, "Cliccando su questo pulsante si accede all'archivio fatture elettroniche scaricate.");
            toolTip1.SetToolTip(this.cmdCambiaPassword, "Cliccando su questo pulsante si accede alla gestione del cambio password.");

            toolTip1.SetToolTip(this.cmdWizardProfilo, "Cliccando su questo pulsante si avvia la procedura guidata di creazione di un profilo utente.");
            toolTip1.SetToolTip(this.cmdSoggettiFiscali, "Cliccando su questo pulsante si accede all'elenco dei soggetti fiscali gestiti.");
            toolTip1.SetToolTip(this.cmdVerificaAssociaSDI, "Questa operazione consente di verificare, associare ed eliminare il codice SDI di DalriNixLab\n" +
                " (Indirizzo telematico fatturazione) di uno o più soggetti fiscali. Abilitando l'indirizzo telematico\n" +
                " al nostro SDI, le fatture elettroniche saranno recapitate automaticamente sui nostri server.");
        }

        /// <summary>
        /// Starts the clicked link text through the shell (UseShellExecute true), so the system's
        /// default handler for that kind of link opens it instead of this process.
        /// </summary>
        private void TxtLog_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo()
            {
                FileName = e.LinkText,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Re-applies the fixed column size, the reserved-area permission, the button enable state,
        /// the profile check and the brand-based hiding. Any exception in these steps makes the
        /// method return false.
        /// </summary>
        public async Task<bool> Inizializzazioni()
        {
            try
            {

                // Absolute size mode keeps the operations column at 460 by 150 instead of a
                // proportional share. FrmIniziale_Shown sets the same two values again.
                splitPanelBottoni.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
                splitPanelBottoni.SizeInfo.AbsoluteSize = new Size(460, 150);

                // The reserved-area button is usable only when licence management is active in the
                // session.
                cmdAreaRiservata.OperazioneConcessa = AppCaronte.Session.attivaGestioneLicenze;

                // pForza false selects the licence-aware branch: every operation button is enabled
                // and its operazioneLicenziata flag is recomputed from the profiles.
                this.AbilitaDisabilitaControlliInBaseAProfili(true, false);

                // With no profiles, this opens the modal creation wizard, and any URL it returns,
                // before the brand-specific buttons are hidden below.
                CheckEsistenzaProfili();
                MostraDialogoProfiliConPasswordScaduta();

                NascondiBottoniPerBrand();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// cmdPEC is hidden for every brand. For the brand value tested here, two whole panels and
        /// three launch buttons are hidden, and three toolbar buttons are hidden through
        /// MostraNascondiBottoneBarraAlto, which also shifts the following toolbar columns left.
        /// </summary>
        public void NascondiBottoniPerBrand()
        {
            this.cmdPEC.Visible = false;

            if (AppCaronte.Session.Brand == EnumBrandSoftware.Gartevia)
            {
                this.cpnlCommercialisti.Visible = false;
                this.cpnlFiscali.Visible = false;
                this.cmdH24.Visible = false;
                // cmdPostalizzazione takes the location of the now hidden cmdH24, so the postal
                // button fills the slot that button leaves empty.
                this.cmdPostalizzazione.Location = this.cmdH24.Location;
                this.cmdVerificaCatasto.Visible = false;
                this.cmdCed.Visible = false;
                this.cmdPEC.Visible = false;

                MostraNascondiBottoneBarraAlto(this.cmdEseguiAssistenzaRemota, false);
                MostraNascondiBottoneBarraAlto(this.cmdCambiaPassword, false);
                MostraNascondiBottoneBarraAlto(this.cmdDownloadSoftware, false);
            }
        }

        /// <summary>
        /// Ensures the shared browser exists, initialises it, and navigates to the portal home page
        /// with a timeout argument of 30. A failed initialisation returns a new error result. An
        /// exception is logged in red only in debug mode, and the method then returns the OK result
        /// created at the start.
        /// </summary>
        public async Task<CEsitoOperazione> InizializzaWebBrowser()
        {
            CEsitoOperazione esito = new() { esito = EsitoOperazioneEnum.OK };

            try
            {
                this.IstanziaBrowser();

                CEsitoOperazione esitoInizializzazione = await FinestraBrowser.GestoreBrowser.InizializzaWebBrowser();

                if (!esitoInizializzazione.IsOk)
                {
                    return new CEsitoOperazione(esito: EsitoOperazioneEnum.Errore);
                }

                await FinestraBrowser.GestoreBrowser.NavigaEAttendiPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/home", 30);
            }
            catch (Exception ex)
            {
                if (CIstanzaScraping.modalitaDebug)
                {
                    this.Logga($"Errore imprevisto in InizializzaWebBrowser. Dettaglio errore: {ex}", Color.Red);
                }
            }

            return esito;
        }


        /// <summary>
        /// Set to true when IstanziaBrowser creates the window and back to false by its FormClosed
        /// event. IstanziaBrowser creates a window only while this is false and FinestraBrowser is
        /// null.
        /// </summary>
        public bool BrowserInstanziato { get; set; }

        /// <summary>
        /// Seleziona dalla lista dei profili un profilo su cui agire.
        /// Se sono presenti più di 1 profilo
        /// </summary>
        /// <param name="pPadre"></param>
        /// <param name="pOperazione"></param>
        /// <param name="pTitolo"></param>
        /// <param name="pSottoTitolo"></param>
        /// <returns></returns>
        public async Task<CConfigurazioneProfiloCaronte> GetProfiloLicenziato(object pPadre, OperazioniDisponibiliEnum pOperazione = OperazioniDisponibiliEnum.nonDefinito, string pTitolo = "", string pSottoTitolo = "")
        {
            // Result rules: an empty profile list gives null. A single profile is returned only if
            // it has both a licence code and a licence password, and no dialog is shown. With
            // several profiles, a single-choice dialog appears and its first chosen entry must
            // pass the same licence check; otherwise the result is null.
            CConfigurazioneProfiloCaronte risultato = null;

            if (AppCaronte.Session.settings?.lstProfili?.Count == 0)
            {
                return risultato;
            }

            if (AppCaronte.Session.settings.lstProfili.Count == 1)
            {
                // A sole profile that lacks either licence field gives null here. Callers such as
                // cmdSoggettiFiscali_Click and cmdArchivioFatture_Click then simply do nothing.
                risultato = AppCaronte.Session.settings.lstProfili.FirstOrDefault(x => !string.IsNullOrEmpty(x.codice_licenza) && !string.IsNullOrEmpty(x.password_licenza));
                return risultato;
            }
            else
            {
                // The dialog allows one selection and hides its purchase button. The using block
                // disposes it after MostraForm completes.
                using (UcSceltaProfili frmSceltaProfili = new(AppCaronte.Session.settings.lstProfili, this, pOperazione, pPadre)
                {
                    SceltaUnicoElemento = true,
                    AcquistaServiziVisibile = false
                })
                {
                    List<CConfigurazioneProfiloCaronte> profiloScelto = await frmSceltaProfili.MostraForm(pOperazione, pTitolo, pSottoTitolo);

                    // Only the first entry of the returned list is considered, and it is still
                    // checked for null and for both licence fields.
                    if (profiloScelto.Count > 0)
                    {
                        CConfigurazioneProfiloCaronte profilo = profiloScelto[0];
                        if (profilo != null && !string.IsNullOrEmpty(profilo.codice_licenza) && !string.IsNullOrEmpty(profilo.password_licenza))
                        {
                            risultato = profilo;
                        }
                    }
                }
            }

            return risultato;
        }


        /// <summary>
        /// SetOperazioneAttivaDisattiva
        /// </summary>
        /// <param name="pBottoneOperazione"></param>
        /// <param name="pAttiva"></param>
        private void SetOperazioneAttivaDisattiva(RadButton pBottoneOperazione, bool pAttiva)
        {
            // Highlights the running operation. With pAttiva true, every other registered button
            // loses its border and this one gets a 3-pixel red border. With false, only this
            // button's border is hidden. operazione_Click passes true when it launches and false
            // from the operation's Chiusura event.
            if (pAttiva == true)
            {
                foreach (var item in _dictComandiLancioOperazioni)
                {
                    var op = item.Value;

                    // Buttons are compared by Name because the registry is keyed by button name.
                    if (op.bottoneRiferimento.Name != pBottoneOperazione.Name)
                    {
                        op.bottoneRiferimento.ButtonElement.BorderElement.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
                    }
                }

                pBottoneOperazione.ButtonElement.BorderElement.ForeColor = System.Drawing.Color.Red;
                pBottoneOperazione.ButtonElement.BorderElement.Width = 3.0f;
                pBottoneOperazione.ButtonElement.BorderElement.Visibility = Telerik.WinControls.ElementVisibility.Visible;

            }
            else
            {
                pBottoneOperazione.ButtonElement.BorderElement.Visibility = Telerik.WinControls.ElementVisibility.Hidden;
            }
        }


        /// <summary>
        /// CaricaDatiLicenza
        /// </summary>
        /// <returns></returns>
        public async Task<CEsitoOperazione> CaricaDatiLicenza()
        {
            // Disables the operation buttons and the profiles button while the session reloads
            // licence data, and returns any new subjects in datoAggiuntivo. The finally block
            // re-enables both even when the load throws; the exception becomes the result's error.
            CEsitoOperazione esito = new() { esito = EsitoOperazioneEnum.OK };

            this.AbilitaDisabilitaControlliInBaseAProfili(false);

            try
            {
                this.cmdProfiliUtente.OperazioneConcessa = false;

                // RicaricaDatiLicenze calls the same session method with true and a specific
                // profile; this path passes false and null.
                List<CSoggettoFiscale> soggettiNuoviDaAggiungere = await AppCaronte.Session.settings.CaricaDatiLicenza(false, null);
                esito.datoAggiuntivo = soggettiNuoviDaAggiungere;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }
            finally
            {
                this.cmdProfiliUtente.OperazioneConcessa = true;
                this.AbilitaDisabilitaControlliInBaseAProfili(true);
            }

            return esito;
        }

        /// <summary>
        /// Click handler shared by every registered launch button, wired in
        /// AggiungiOperazioneAListaOperazioniDisponibili with that button's options captured. A
        /// button whose OperazioneConcessa is false does nothing. A button with a wizard (only the
        /// CSV export is registered with one) runs the wizard with this form as both arguments. Any
        /// other button builds the operation through CLancioOperazioneBase.IstanziaOperazione, and
        /// a null result ends the click silently.
        /// </summary>
        private async void operazione_Click(object sender, EventArgs e, COpzioniOperazione opzioni)
        {
            if (opzioni.bottoneRiferimento.OperazioneConcessa == false)
            {
                return;
            }

            if (opzioni.WizardLancio != null)
            {
                await opzioni.WizardLancio.AvviaWizard(this, this);
            }
            else
            {
                var operazioneSelezionata = CLancioOperazioneBase.IstanziaOperazione(
                         opzioni.nomeOperazione,
                         opzioni.operazione,
                         null,
                         settings,
                         this);

                if (operazioneSelezionata != null)
                {
                    // The Chiusura handler is attached before Esegui, so the red border is removed
                    // however and whenever the operation closes.
                    operazioneSelezionata.Chiusura += (o, a) =>
                    {
                        SetOperazioneAttivaDisattiva(opzioni.bottoneRiferimento, false);
                    };

                    SetOperazioneAttivaDisattiva(opzioni.bottoneRiferimento, true);
                    // Previously opened embedded controls are closed so the new operation starts
                    // on an empty output area.
                    GestoreUserControl.CloseAllUserControls();

                    // The operations listed here get a new embedded UcBrowser with ordering off
                    // and no processing spinner. Every other operation drives the shared
                    // FinestraBrowser window.
                    if (opzioni.operazione == OperazioniDisponibiliEnum.h24 ||
                        opzioni.operazione == OperazioniDisponibiliEnum.importaDatiGPT ||
                        opzioni.operazione == OperazioniDisponibiliEnum.rilevatorePresenze ||
                        opzioni.operazione == OperazioniDisponibiliEnum.postalizzazione ||
                        opzioni.operazione == OperazioniDisponibiliEnum.duvri ||
                        opzioni.operazione == OperazioniDisponibiliEnum.vmeet ||
                        opzioni.operazione == OperazioniDisponibiliEnum.verificaCatasto ||
                        opzioni.operazione == OperazioniDisponibiliEnum.invioModelloA56 ||
                        opzioni.operazione == OperazioniDisponibiliEnum.privacy ||
                        opzioni.operazione == OperazioniDisponibiliEnum.maintego ||
                        opzioni.operazione == OperazioniDisponibiliEnum.mykeys)
                    {
                        UcBrowser notizie = new UcBrowser(this, opzioni.operazione, this, null)
                        {
                            AttivaOrdine = false
                        };

                        operazioneSelezionata.SetBrowserHost(notizie);
                        operazioneSelezionata.MostraSpinnerDuranteElaborazione = false;
                    }
                    else
                    {
                        operazioneSelezionata.SetBrowserHost(this.FinestraBrowser);
                    }

                    await operazioneSelezionata.Esegui();
                }
            }
        }

        private void panel_Expanded(object sender, EventArgs e)
        {

        }




        #endregion

        #region Inizializzazione controlli

        /// <summary>
        /// Construction order matters. The designer controls must exist before the toolbar list is
        /// captured and the buttons are registered. Registration must happen before any call to
        /// AbilitaDisabilitaControlliInBaseAProfili, which indexes the registry by button name. The
        /// tooltips and the toolbar table layout are set up last.
        /// </summary>
        public FrmIniziale()
        {
            InitializeComponent();

            GestoreUserControl = new CGestoreUserControl(this);
            bottoniToolBar.AddRange(getBottoniToolbar());
            InizializzaOperazioniBottoni();
            SetToolTips(new ToolTip(components));
            ConfiguraTableLayoutPanel();
        }

        /// <summary>
        /// Applica alcune restrizioni al panel
        /// </summary>
        /// <param name="panel"></param>
        private void ApplyPanelRestrictions(Telerik.WinControls.UI.SplitPanel panel, Size minSize, Size maxSize)
        {
            // Set the minimum size for the container
            panel.SizeInfo.MinimumSize = minSize;

            // Set the maximum size for the container
            panel.SizeInfo.MaximumSize = maxSize;
        }

        /// <summary>
        /// Operation registry keyed by button Name, filled once by InizializzaOperazioniBottoni.
        /// The same option objects are used for highlighting, licence flags, icon lookup and the
        /// purchase list, so a change made to one entry is visible to all of these.
        /// </summary>
        private Dictionary<string, COpzioniOperazione> _dictComandiLancioOperazioni = new Dictionary<string, COpzioniOperazione>();

        /// <summary>
        /// Registers every launch button with its operation value and a help text. The assignment
        /// sets testoHelp on the object returned by the add call.
        /// </summary>
        private void InizializzaOperazioniBottoni()
        {
            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdCertificazioniAUT,
                OperazioniDisponibiliEnum.certificazioniAU).testoHelp = "Possibilità di scaricare da Agenzia delle Entrate i dati ed i pdf relativi alle certificazioni uniche";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdScaricoFatture,
                OperazioniDisponibiliEnum.downloadFattureElettroniche).testoHelp = "Possibilità di scaricare da Agenzia delle Entrate le fatture elettroniche in formato xml/pdf.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdPrivacy,
                OperazioniDisponibiliEnum.privacy).testoHelp = "Servizio di preparazione e pubblicazione dell'Informativa sul trattamento dei dati personali..";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdVerificaDurc,
                OperazioniDisponibiliEnum.verificaDurc).testoHelp = "Servizio per la richiesta ed il download dei Durc dei soggetti fiscali.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdFileF24,
                OperazioniDisponibiliEnum.downloadTributiF24).testoHelp = "Possibilità di scaricare da Agenzia delle Entrate i dati relativi ai versamenti ed alle compensazioni f24.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdVMeet,
                OperazioniDisponibiliEnum.vmeet).testoHelp = "Possibilità di gestire in videoconferenza le assemblee condominiali.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdDuvri,
                OperazioniDisponibiliEnum.duvri).testoHelp = "Servizio pubblicazione Duvri-Dvr.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdAttivaDeleghe,
                OperazioniDisponibiliEnum.attivazioneDeleghe).testoHelp = "Possibilità di associare al proprio account fisconline uno o più soggetti fiscali in qualità di delegato.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdAssociazioneSoggetti,
                OperazioniDisponibiliEnum.attivazioneSoggettiFiscali).testoHelp = "Possibilità di associare al proprio account fisconline uno o più soggetti fiscali in qualità di incaricato.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdRilevatorePresenze,
                OperazioniDisponibiliEnum.rilevatorePresenze).testoHelp = "QRTIME è un nuovo sistema che consente a fornitori e collaboratori dell'amministratore di condominio di segnalare attivamente la propria presenza tutte le volte che si recano presso un edificio. ";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdInvioTelematicoCU_770_CS,
                OperazioniDisponibiliEnum.invioFileTelematici_770_CU_CS).testoHelp = "Invio file telematico CU/770/CS";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdCedFiscale,
                OperazioniDisponibiliEnum.cedFiscale).testoHelp = "Invio telematico generiche pratiche fiscali.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdInvioModelloA56,
                OperazioniDisponibiliEnum.invioModelloA56).testoHelp = "Genera modulo AA5/6";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdH24, OperazioniDisponibiliEnum.h24).testoHelp = "T-Phone: un sistema innovativo che consente all’amministratore di condominio una gestione più efficace ed efficiente delle chiamate telefoniche.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdPostalizzazione, OperazioniDisponibiliEnum.postalizzazione).testoHelp = "Possibilità di gestire la postalizzazione";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdVerificaCatasto, OperazioniDisponibiliEnum.verificaCatasto).testoHelp = "Possibilità di effettuare verifiche catastali";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdCed, OperazioniDisponibiliEnum.ced).testoHelp = "Invio richieste";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdPEC, OperazioniDisponibiliEnum.pec).testoHelp = "Richiesta casella di posta elettronica certificata";

            // The only registration with a wizard: clicking cmdEsportaDatiCsv runs
            // CWizardExportCsv instead of creating an operation.
            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdEsportaDatiCsv, OperazioniDisponibiliEnum.importaDatiDaCLPC, new CWizardExportCsv()).testoHelp =
                  "Migrazione dati da diverse fonti. Genera i files necessari per il nostro gestionale amministrazione condominiale.";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmdChatGpt, OperazioniDisponibiliEnum.importaDatiGPT).testoHelp = "Migrazione dati usando intelligenza artificiale Gpt.";

            AggiungiOperazioneAListaOperazioniDisponibili(
               cmdDurcDaInail, OperazioniDisponibiliEnum.durcDaInail).testoHelp = "Importazione durc da Inail (Solo Nostro Caf)";

            AggiungiOperazioneAListaOperazioniDisponibili(
                cmd770ToCsv, OperazioniDisponibiliEnum.file770toCsv).testoHelp = "Conversione 770 in Csv  (Solo Nostro Caf)";

            AggiungiOperazioneAListaOperazioniDisponibili(
              cmdScaricaDatiBPIOL, OperazioniDisponibiliEnum.downloadBPIOLPoste).testoHelp = "Scarico dati Banco Posta (BPIOL)";

            AggiungiOperazioneAListaOperazioniDisponibili(
             cmdMaintego, OperazioniDisponibiliEnum.maintego).testoHelp = "Gestione manutenzioni";

            AggiungiOperazioneAListaOperazioniDisponibili(
            cmdMyKeys, OperazioniDisponibiliEnum.mykeys).testoHelp = "Gestione chiavi digitali";

            AggiungiOperazioneAListaOperazioniDisponibili(
             cmdVerificaAssociaSDI, OperazioniDisponibiliEnum.associaSDIVerifica).testoHelp = "Verifica / Associa SDI Fatture elettroniche";

            AggiungiOperazioneAListaOperazioniDisponibili(
            cmd770DaScraping, OperazioniDisponibiliEnum.Crea770DaScraping).testoHelp = "Creazione file telematico 770 da dati AdE";
        }

        /// <summary>
        /// Builds the options from the button's current Text, stores them under the button Name and
        /// attaches the click handler. If the name is already registered, the new options are
        /// neither stored nor wired, but the caller still receives them. Example: registering
        /// cmdPEC twice keeps the first entry and one click handler, and a help text set on the
        /// second return value never reaches the registry.
        /// </summary>
        private COpzioniOperazione AggiungiOperazioneAListaOperazioniDisponibili(DalriNixRadButton pulsante, SolteDex.Classi.OperazioniDisponibiliEnum pOperazione, ILancioWizard pWizard = null)
        {
            COpzioniOperazione opzioni = new COpzioniOperazione(pulsante.Text, pulsante, pOperazione);
            opzioni.WizardLancio = pWizard;

            if (_dictComandiLancioOperazioni.ContainsKey(pulsante.Name) == false)
            {
                _dictComandiLancioOperazioni.Add(pulsante.Name, opzioni);

                // The lambda captures this exact options instance, so later changes to its fields,
                // such as operazioneLicenziata or selezionata, are what the click handler sees.
                pulsante.Click += (s, e) => operazione_Click(s, e, opzioni);
            }

            return opzioni;
        }

        /// <summary>
        /// Returns true when any profile matches either of two licence criteria: a fixed licence
        /// code together with a secret equal to a Base64-decoded constant, or a second fixed
        /// licence code alone. Null settings or any exception give false. The result controls the
        /// two CAF-only buttons and the show-browser button.
        /// </summary>
        public bool EsisteProfiloCaf()
        {
            try
            {
                if (settings == null)
                {
                    return false;
                }

                var profiloCaronte = settings.lstProfili.FirstOrDefault(p => p.codice_licenza == "000640" && p.codiceSegreto == CUtility.Base64Decode(CDefaultUserData.COD_SEG));
                if (profiloCaronte != null)
                {
                    return true;
                }
                var profiloVecchiCaf = settings.lstProfili.FirstOrDefault(p => p.codice_licenza == "001575");
                if (profiloVecchiCaf != null)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// With a non-empty URL, shows the registration notice and then opens the URL in the shared
        /// browser. The task returned by MostraBrowser is not awaited, so this method can return
        /// while the navigation is still running.
        /// </summary>
        public void ApriSitoConvenzioni(string pUrlSito)
        {
            if (!string.IsNullOrEmpty(pUrlSito))
            {
                CUtility.CaronteMessageBox("Compila il modulo di registrazione, " +
                "al termine della registrazione otterrai tramite posta elettronica le credenziali necessarie per utilizzare il software",
                "Registrazione", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                this.MostraBrowser(pUrlSito);
            }
        }

        /// <summary>
        /// Se non esiste alcun profilo utente, visualizza il dialogo di aggiunta di un profilo utente
        /// </summary>
        private void CheckEsistenzaProfili()
        {
            if (settings.lstProfili.Count == 0)
            {
                // The spinner is hidden first so the progress window is not left showing while the
                // warning and the modal wizard are open.
                this.MostraNascondiSpinner(false);

                CUtility.CaronteMessageBox("Non esistono profili utente configurati, inserire i dati di un nuovo profilo utente",
                    "Creazione di un profilo",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                // ShowDialog blocks until the wizard closes. Only then is its UrlDaAprire read and
                // passed to ApriSitoConvenzioni.
                FrmWizardProfilo frm = new FrmWizardProfilo(this);
                frm.ShowDialog();

                if (!string.IsNullOrEmpty(frm.UrlDaAprire))
                {
                    ApriSitoConvenzioni(frm.UrlDaAprire);
                }

                return;
            }
        }

        /// <summary>
        /// CaricaConfigurazione
        /// </summary>
        /// <returns></returns>
        /// 
        public async Task<CEsitoOperazione> CaricaConfigurazione(bool pVerificaSeEsistonoProfili = true)
        {
            // Loads the configuration while the buttons are disabled and the spinner is shown. The
            // finally block always hides the spinner and re-enables the profiles and operation
            // buttons, including after the early return below.
            CEsitoOperazione esito = new CEsitoOperazione(esito: EsitoOperazioneEnum.OK);

            try
            {
                // Completes immediately; the loading work that follows runs synchronously on the
                // calling thread.
                await Task.CompletedTask;

                AbilitaDisabilitaControlliInBaseAProfili(false);
                MostraNascondiSpinner(true, "Caricamento file configurazione...");

                this.cmdProfiliUtente.OperazioneConcessa = false;

                try
                {
                    // The migration runs before the database load. A non-OK result is only shown
                    // in a message box, and loading continues.
                    var esitoMigrazione = CComuniStatiche.MigrazioneDaVersioneJSON();

                    if (esitoMigrazione.esito != EsitoOperazioneEnum.OK)
                    {
                        CUtility.CaronteMessageBox(esitoMigrazione, 300);
                    }

                    // A null result from the database becomes an empty configuration, so the code
                    // after this point works with non-null settings.
                    settings = CLiteDB.CaricaConfigurazioneDaDB();

                    if (settings == null)
                    {
                        settings = new CConfigurazione();
                    }
                }
                catch (Exception ex)
                {

                    // The failure path writes through FinestraBrowser.logWriter, so the browser
                    // window must already exist when a load error occurs.
                    FinestraBrowser.logWriter.LogWrite($"Errore imprevisto in CaricaConfigurazione: {ex}", LogGravitaEnum.ERRORE);

                    //In caso di errore, rinomino il file db
                    string nuovoNomeConBackup = Path.GetFileNameWithoutExtension(AppSettings<CConfigurazione>.PercorsoFileConfigurazione) + "_backup_carontedb_" +
                        DateTime.Now.ToString("yyyyMMddHHmmss") + ".db";

                    CUtility.CaronteMessageBox("La versione installata non è compatibile con il db di configurazione precedente. Verrà fatta una copia di backup del db di configurazione in: " + Environment.NewLine + Environment.NewLine + nuovoNomeConBackup + Environment.NewLine + Environment.NewLine + "I profili utente dovranno essere ricreati.",
                        "Attenzione",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    // Existence and deletion use PercorsoFileConfigurazione, while the copy source
                    // is CLiteDB.GetConnectionString(). Settings are reset to an empty
                    // configuration only inside this branch; when the file is missing, settings
                    // keep their earlier value.
                    if (File.Exists(AppSettings<CConfigurazione>.PercorsoFileConfigurazione))
                    {
                        File.Copy(TestScrapingLauncher.Classi.CLiteDB.GetConnectionString(), nuovoNomeConBackup, true);
                        File.Delete(AppSettings<CConfigurazione>.PercorsoFileConfigurazione);

                        settings = new CConfigurazione();
                    }
                }

                // When true, only the profile check runs and the method returns. The CAF button
                // visibility below is skipped, while the finally block still runs.
                if (pVerificaSeEsistonoProfili)
                {
                    CheckEsistenzaProfili();
                    return esito;
                }

                // cmdMostraBrowser is made visible for a CAF profile but left unchanged in the
                // other case.
                if (EsisteProfiloCaf())
                {
                    cmdDurcDaInail.Visible = true;
                    cmd770ToCsv.Visible = true;
                    cmdMostraBrowser.Visible = true;
                }
                else
                {
                    cmdDurcDaInail.Visible = false;
                    cmd770ToCsv.Visible = false;
                }

            }
            finally
            {
                MostraNascondiSpinner(false);

                this.cmdProfiliUtente.OperazioneConcessa = true;
                AbilitaDisabilitaControlliInBaseAProfili(true);
            }

            return esito;
        }


        /// <summary>
        /// FrmIniziale_Shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void FrmIniziale_Shown(object sender, EventArgs e)
        {
            // The log panel is collapsed in both try and finally, so it ends up collapsed even if
            // opening the news page throws.
            try
            {
                this.WindowState = FormWindowState.Maximized;

                this.AbilitaDisabilitaPanelLog(false);

                if (AppCaronte.Session.tema != null)
                {
                    // The news URL opens only when a theme is loaded, because the URL comes from
                    // the theme.
                    CComuniStatiche.ApriUrlNotizia(AppCaronte.Session.tema.url_notizie, this, this);
                }
            }
            finally
            {

                this.AbilitaDisabilitaPanelLog(false);
            }

            // The first panel of the work area sizes itself automatically, and splitter buttons
            // let the user collapse the panels.
            radSplitContainerAreaLavoro.SplitPanels[0].SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Auto;
            radSplitContainerAreaLavoro.UseSplitterButtons = true;

            splitPanelBottoni.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            splitPanelBottoni.SizeInfo.AbsoluteSize = new Size(460, 150);

            cmdAreaRiservata.OperazioneConcessa = AppCaronte.Session.attivaGestioneLicenze;

            // datoAggiuntivo is cast with as, so a value that is not a List of CSoggettoFiscale is
            // ignored just like null.
            if (this.esitoCaricaDatiLicenza.esito == EsitoOperazioneEnum.OK && this.esitoCaricaDatiLicenza.datoAggiuntivo != null)
            {
                List<CSoggettoFiscale> lst = this.esitoCaricaDatiLicenza.datoAggiuntivo as List<CSoggettoFiscale>;
                if (lst != null && lst.Count() > 0)
                {
                    CUtility.CaronteMessageBox(
                   $"Sono stati trovati {lst.Count().ToString()} nuovi soggetti fiscali associati ai profili utente.",
                   "Attenzione",
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Warning);

                    // The list shows only the latest additions with selection off. The
                    // configuration is saved after the list closes, so the new subjects are
                    // persisted.
                    using (UcListaSoggettiFiscali frmListaCondomini = new UcListaSoggettiFiscali(this, OperazioniDisponibiliEnum.nonDefinito, this))
                    {
                        frmListaCondomini.AttivaSelezione = false;
                        frmListaCondomini.MostraSoloUltimiAggiunti = true;
                        frmListaCondomini.listaProfili = AppCaronte.Session.settings.lstProfili;
                        await frmListaCondomini.MostraForm();

                        SalvaConfigurazione();
                    }

                }
            }

            // Buttons are re-enabled with licence flags after the subject list, then the profile
            // check, the password-expiry hook and the brand hiding run in that order.
            this.AbilitaDisabilitaControlliInBaseAProfili(true);

            CheckEsistenzaProfili();

            MostraDialogoProfiliConPasswordScaduta();

            NascondiBottoniPerBrand();
        }

        private async void MostraDialogoProfiliConPasswordScaduta()
        {
            await Task.CompletedTask;
        }

        public async Task<CEsitoOperazione> VerificaScadenzaPassword()
        {
            // Checks password expiry at most once every three days. A never-set date (MinValue) is
            // replaced by now minus 100 days so the check runs. Example: a last check 2 days and
            // 23 hours ago gives Days 2, which is below 3, so the method returns at once. The
            // finally block saves the configuration on every path, including that early return.
            CConfigurazione config = AppCaronte.Session.settings;
            CEsitoOperazione esito = new CEsitoOperazione(esito: EsitoOperazioneEnum.OK);

            try
            {
                if (config.UltimaDataVerificaPassword == DateTime.MinValue)
                {
                    config.UltimaDataVerificaPassword = DateTime.Now.AddDays(-100);
                }

                if ((System.DateTime.Now.Subtract(config.UltimaDataVerificaPassword).Days < 3))
                {
                    return esito;
                }

                //Per ogni profilo eseguo il login con tipologia di utente PRIVATO, in questo modo non viene restituito SPID
                foreach (var profilo in config.lstProfili)
                {
                    // Only profiles without SPID that have a user, a password and a PIN are
                    // checked, each with a private-type login that also reads the password expiry.
                    if (profilo.usa_SPID == false && !string.IsNullOrEmpty(profilo.utente) && !string.IsNullOrEmpty(profilo.password) && !string.IsNullOrEmpty(profilo.pin))
                    {
                        // VerificaCredenziali replaces cancellationTokenSource on every call, so
                        // the profiles are checked one after another and the stop button cancels
                        // only the current login.
                        var esitoAutenticazione = await VerificaCredenziali(profilo.utente, profilo.password, profilo.pin, TipoLoginEnum.Privato, true);
                        if (esitoAutenticazione.IsOk)
                        {
                            // The expiry is stored only when the login succeeds and datoAggiuntivo
                            // is a DateTime other than MinValue; otherwise the profile keeps its
                            // previous expiry.
                            if (esitoAutenticazione.datoAggiuntivo is DateTime dataScadenzaPassword)
                            {
                                if (dataScadenzaPassword != DateTime.MinValue)
                                {
                                    profilo.dataora_scadenza_password = dataScadenzaPassword;
                                }
                            }
                        }
                    }
                }

                // Stamped only after the loop ends. An exception jumps to catch first, so the next
                // call checks again instead of waiting three days.
                config.UltimaDataVerificaPassword = DateTime.Now;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "Verifica scadenza password");
            }
            finally
            {
                this.SalvaConfigurazione();
            }

            return esito;
        }

        /// <summary>
        /// Every save goes through CComuniStatiche.SalvaConfigurazione, the same call the handlers
        /// below make directly.
        /// </summary>
        public void SalvaConfigurazione()
        {
            CComuniStatiche.SalvaConfigurazione();
        }

        private void FrmIniziale_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Background work and threads are ended with the current cancellation source. e.Cancel
            // is set to false, so closing this form is never vetoed here.
            CComuniStatiche.TerminaApplicazioneEThreads(cancellationTokenSource);
            e.Cancel = false;
        }


        private void FrmIniziale_Load(object sender, EventArgs e)
        {
            // On load, the new-version check runs first, then the migrations, then the theme, so
            // the theme is applied after any migration has run.
            CComuniStatiche.ControllaNuovaVersioneDisponibile();

            CGestoreMigrations gestoreMigrations = new CGestoreMigrations(this);
            gestoreMigrations.EseguiMigrationsSeNecessario();

            this.ApplicaTemaGrafico();

        }

        public void ApplicaTemaGrafico()
        {
            // Applies the theme to the whole form before the logos, colours and labels below. In
            // debug mode, a null theme only shows a warning and returns, which also skips the
            // toolbar borders. Outside debug mode, a null theme skips only the block below.
            AppCaronte.Session.tema.ConfigurazioneGrafica(this, null);

            CTema tema = AppCaronte.Session.tema;
            if (CIstanzaScraping.modalitaDebug)
            {
                if (tema == null)
                {
                    CUtility.CaronteMessageBox("Attenzione! Non è stato possibile caricare il tema grafico", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            if (tema != null)
            {
                // A transparent background lets the product logo sit on the themed panel colour.
                this.picLogo.BackColor = Color.Transparent;

                AppCaronte.Session.CaricaPictureBox(this.picLogo, "LogoProdotto");
                this.picLogoCopyRight.PictureBoxElement.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                AppCaronte.Session.CaricaPictureBox(this.picLogoDistributore, "LogoBassoDestra");


                // A single fill colour makes the top panel a flat block of the theme's dark
                // colour.
                this.pnlAlto.PanelElement.PanelFill.NumberOfColors = 1;
                this.pnlAlto.PanelElement.PanelFill.BackColor = AppCaronte.Session.tema.ColoreScuro;

                this.pnlPulsantiLancio.BackColor = AppCaronte.Session.tema.ColoreChiaro3;
                this.prgProgressBar.BackColor = AppCaronte.Session.tema.ColoreChiaro2;

                this.pnlSpiegazioni.BackColor = AppCaronte.Session.tema.ColoreChiaro3;
              


                // Each label is hidden when its theme text is empty, so no blank label takes up
                // space.
                this.lblCopyRightCaronte.Text = tema.testo_logo_basso_sinistra;
                this.lblDistributore.Text = tema.testo_logo_basso_destra;

                this.lblCopyRightCaronte.Visible = !string.IsNullOrEmpty(lblCopyRightCaronte.Text);
                this.lblDistributore.Visible = !string.IsNullOrEmpty(lblDistributore.Text);

                // The stop button image is stretched to a fixed 36 by 36 and centred, regardless
                // of the image's own size.
                cmdInterrompi.ButtonElement.ImagePrimitive.AutoSize = false;
                cmdInterrompi.ButtonElement.ImagePrimitive.StretchHorizontally = true;
                cmdInterrompi.ButtonElement.ImagePrimitive.StretchVertically = true;
                cmdInterrompi.ButtonElement.ImagePrimitive.ImageLayout = ImageLayout.Stretch;
                cmdInterrompi.ButtonElement.ImagePrimitive.Alignment = ContentAlignment.MiddleCenter;
                cmdInterrompi.ButtonElement.ImagePrimitive.Size = new Size(36, 36);

                CEstensioni.SetAllineamentoImmagine(cmdInterrompi, ContentAlignment.MiddleCenter);
            }

            //Imposta bordo dei bottoni di toolbar in basso
            foreach (var bottone in this.bottoniToolBar)
            {
                this.ImpostaBordoBiancoBottoniToolbar(bottone);
            }
        }

        private void ImpostaBordoBiancoBottoniToolbar(RadButton pBottone)
        {
            // Disable parent shape painting to ensure custom border is respected
            pBottone.ButtonElement.BorderElement.PaintUsingParentShape = false;

            // Ensure the border is shown
            pBottone.ButtonElement.ShowBorder = true;

            // Use a separate border for each side
            pBottone.ButtonElement.BorderElement.BoxStyle = Telerik.WinControls.BorderBoxStyle.FourBorders;

            // Disable borders on top and bottom
            pBottone.ButtonElement.BorderElement.TopWidth = 0;
            pBottone.ButtonElement.BorderElement.BottomWidth = 0;

            // Disable border on the left
            pBottone.ButtonElement.BorderElement.LeftWidth = 0;


            // Set the color of the right border to white
            pBottone.ButtonElement.BorderElement.RightColor = Color.White;

            // Set the width of the right border
            pBottone.ButtonElement.BorderElement.RightWidth = 4;

            //Cambia simbolo mouse
            pBottone.Cursor = Cursors.Hand;

            // The text colour comes from an HTML colour string in the theme. For example, #FFFFFF
            // gives white. An empty string leaves the designer colour in place.
            if (!string.IsNullOrEmpty(AppCaronte.Session.tema.colore_testo_toolbar_alto))
            {
                pBottone.ForeColor = ColorTranslator.FromHtml(AppCaronte.Session.tema.colore_testo_toolbar_alto);
            }
        }

        #region Interfaccia

        /// <summary>
        /// While an operation runs (true), only the stop button is enabled among these four, and
        /// the about, download and reserved-area buttons are blocked; false reverses all four.
        /// </summary>
        public void AbilitaDisabilitaComandoInterrompi(bool pAbilita)
        {
            cmdInterrompi.OperazioneConcessa = pAbilita;
            cmdAbout.OperazioneConcessa = !pAbilita;
            cmdDownloadSoftware.OperazioneConcessa = !pAbilita;
            cmdAreaRiservata.OperazioneConcessa = !pAbilita;
        }

        public void AbilitaDisabilitaComandiInterfaccia(bool pAbilita)
        {
            // Applies to every toolbar and operation button found at call time. For the brand
            // value tested inside, toolbar text is also forced to white whenever a theme is
            // loaded.
            foreach (var cmd in this.getBottoniToolbar())
            {
                cmd.OperazioneConcessa = pAbilita;

                if (AppCaronte.Session.tema != null)
                {
                    if (AppCaronte.Session.Brand == EnumBrandSoftware.Gartevia)
                    {
                        cmd.ButtonElement.ForeColor = Color.White;
                    }
                }
            }

            foreach (var cmd in this.getBottoniOperazioni())
            {
                cmd.OperazioneConcessa = pAbilita;
            }
        }

        public void AbilitaDisabilitaControlliInBaseAProfili(bool pAbilita, bool pForza = false)
        {
            // Three cases. With no settings or no profiles, every operation button is disabled.
            // With pForza, every button takes pAbilita. Otherwise every button is enabled and its
            // licence flag is recomputed; pAbilita is read only in the forced case.
            if (settings == null || settings.lstProfili.Count == 0)
            {
                foreach (var btn in this.getBottoniOperazioni())
                {
                    btn.OperazioneConcessa = false;
                }
            }
            else
            {
                if (pForza == true)
                {
                    foreach (var btn in this.getBottoniOperazioni())
                    {
                        btn.OperazioneConcessa = pAbilita;
                    }
                }
                else
                {
                    // Operations allowed by the licences of all profiles together are compared
                    // with each button's registered operation.
                    List<OperazioniDisponibiliEnum> operazioniConcesseLicenza = CGestoreLicenze.GetOperazioniConsentite(settings.lstProfili);

                    foreach (var btn in this.getBottoniOperazioni())
                    {
                        // The button stays clickable even when its operation is not licensed; only
                        // the operazioneLicenziata flag of the registry entry tells the two apart.
                        btn.OperazioneConcessa = true;

                        var elemento = this._dictComandiLancioOperazioni[btn.Name];

                        //Se l'operazione non è licenziata dal produttore, mostrerò il logo di attenzione
                        elemento.operazioneLicenziata = operazioniConcesseLicenza.Contains(elemento.operazione);
                    }
                }
            }

            // Runs after every branch, including the no-profile one, so certificazioniAU is always
            // flagged as licensed.
            this._dictComandiLancioOperazioni[this.cmdCertificazioniAUT.Name].operazioneLicenziata = true;
        }

        private async void cmdMostraBrowser_Click(object sender, EventArgs e)
        {
            // An existing browser is shown on its current page; a missing one is created and sent
            // to the portal home page.
            if (this.FinestraBrowser != null)
            {
                await MostraBrowser("");
            }
            else
            {
                await MostraBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home");
            }
        }
        public async Task MostraBrowser(string pUrl = "")
        {
            // Creates the browser when needed, shows it, and navigates only when a URL is given,
            // using a timeout argument of 30.
            IstanziaBrowser();

            if (this.FinestraBrowser != null)
            {
                FinestraBrowser.MostraFinestraBrowser(false, false);
            }

            if (!string.IsNullOrEmpty(pUrl))
            {
                await FinestraBrowser.GestoreBrowser.NavigaEAttendiPagina(pUrl, 30);
            }
        }

        public void AbilitaDisabilitaMostraBrowserInBaseAProfilo(CConfigurazioneProfiloCaronte pProfilo, bool pAbilitaDisabilita)
        {
            // Visibility is recomputed from the CAF and debug rules; the profile and flag
            // arguments are not consulted.
            cmdMostraBrowser.Visible = IsComandoMostraBrowserVisibile();
            cmdDebug.Visible = CIstanzaScraping.modalitaDebug;
        }

        #endregion

        #region ILanciatoreOperazioni

        public void DoEvents()
        {
            // Processes pending window messages, so long-running loops can keep the UI repainting
            // and responding.
            Application.DoEvents();
        }

        public void InizializzaProgressoElaborazione(CLancioOperazioneBase pOperazione)
        {
            InizializzaProgressoElaborazione(pOperazione.NomeOperazione);
        }

        public void InizializzaProgressoElaborazione(string pNomeOperazione)
        {
            // Clears the bar first, then shows Elaborazione followed by the operation name and in
            // corso....
            ResettaProgressoElaborazione();
            this.prgProgressBar.Text = "Elaborazione " + pNomeOperazione + " in corso...";
        }

        private void LoggaDebug(string pTesto)
        {
            // Writes a red line only in debug mode. Invoke moves the write to the UI thread, so
            // this can be called from worker threads.
            if (CIstanzaScraping.modalitaDebug)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.Logga(pTesto, Color.Red);
                });
            }
        }

        /// <summary>
        /// Genera il file xml dei soggetti del profilo e lo invia al Crm.
        /// </summary>
        /// <param name="profilo"></param>
        /// <param name="progress"></param>
        /// <param name="pNonMostrareMessaggi"></param>
        /// <returns></returns>
        public async Task<CEsitoOperazione> InviaSoggettiACrm(CConfigurazioneProfiloCaronte profilo, IProgress<CProgressoElaborazione> progress = null, bool pNonMostrareMessaggi = false)
        {
            // Sends a profile's subjects to the portal. The steps are: reject a missing profile, a
            // non-administrator profile, a profile without a licence or a demo profile; build the
            // XML; ask for confirmation when running from Visual Studio; send with the licence
            // credentials; optionally offer the quotes; finally stamp the sent subjects.
            CEsitoOperazione esito = new CEsitoOperazione(pEsito: EsitoOperazioneEnum.OK, pTitolo: "Invio soggetti fiscali a crm");
            try
            {
                // The time is captured before the XML is built. Subjects changed while the file is
                // generated and sent get a modification time later than this stamp, so they are
                // sent again next time.
                DateTime dataInvioCrm = DateTime.Now;

                if (profilo == null)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.Errore,
                        pDescrizione: "Profilo utente non specificato");
                    return esito;
                }

                // Only profiles of the condominium-administrator type reach the portal; any other
                // type ends with an error result.
                if (profilo.tipologiaUtenzaEnum != TipologiaUtenza_Enum.AmministratoreCondominio)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.Errore,
                        pDescrizione: "Profilo utente non è 'Amministratore di condominio', i dati non saranno inviati al portale.");
                    return esito;
                }

                //Se non ci sono credenziali oppure il profilo è impostato come Demo
                if (profilo.gestoreLicenza == null || profilo.demo || string.IsNullOrEmpty(profilo.codice_licenza) || string.IsNullOrEmpty(profilo.password_licenza))
                {
                    // The text collects every reason that applies. A profile with no licence that
                    // is also in demo mode produces both fragments, one after the other.
                    string testo = $"I soggetti non saranno inviati in quanto il profilo utente '{profilo.nome}'";

                    if (profilo.gestoreLicenza == null || string.IsNullOrEmpty(profilo.codice_licenza) || string.IsNullOrEmpty(profilo.password_licenza))
                    {
                        testo += " non ha la licenza";
                    }

                    if (profilo.demo)
                    {
                        testo += " è in modalità 'Demo'";
                    }

                    if (pNonMostrareMessaggi == false)
                    {
                        CUtility.CaronteMessageBox(testo,
                         "Invio soggetti a Crm",
                         MessageBoxButtons.OK,
                         MessageBoxIcon.Warning);
                    }

                    esito.AssegnaEsito(EsitoOperazioneEnum.Errore, testo);
                    return esito;
                }

                var esitoXML = GenerazioneFileXml(profilo);
                esito.AggiungiSottoEsito(esitoXML);

                // An XML generation error stops the send before anything leaves the machine.
                if (esitoXML.IsErrore)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.Errore,
                                        pDescrizione: "Errore durante la generazione del file xml per l'invio al portale.");
                    LoggaDebug(esito.descrizione);
                    return esito;
                }

                // No file path means there were no subjects or none had changed. This counts as
                // success with nothing sent and nothing stamped.
                if (esitoXML.datoAggiuntivo == null)
                {
                    return esito;
                }

                string path = esitoXML.datoAggiuntivo as string;
                if (path == null)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.Errore,
                        pDescrizione: "Il file xml per l'invio dati non è stato specificato.");
                    LoggaDebug(esito.descrizione);
                    return esito;
                }

                // The extra Yes/No prompt names the product and the CRM base URL and appears only
                // when EsecuzioneDaVisualStudio is set. No returns a new error result.
                if (CIstanzaScraping.EsecuzioneDaVisualStudio == true)
                {
                    if (CUtility.CaronteMessageBox($"Si stanno per inviare i condomini di {CIstanzaScraping.nomeProdotto}\n" +
                                     $"al Crm su canale {AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex}\n\n" +
                                     $"Vuoi davvero proseguire ?",
                               "Invio soggetti a Crm",
                               MessageBoxButtons.YesNo,
                               MessageBoxIcon.Warning) == false)
                    {
                        return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Invio soggetti fiscali a crm annullato.");
                    }
                }

                var esitoInvio = await AppCaronte.Session.GestoreComunicazioni.InviaSoggettiFiscali(profilo.codice_licenza, profilo.password_licenza, path, true);
                esito.AggiungiSottoEsito(esitoInvio);

                // The overall result is checked after the send result has been attached to it, and
                // a failure returns before any subject is stamped as sent.
                if (esito.IsOk == false)
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.Errore,
                                       pDescrizione: "Errore durante l'invio dati al portale.");
                    LoggaDebug(esito.descrizione);
                    return esito;
                }

                // The quotes notice appears only for the brand value tested here and only when
                // messages are allowed, so batch callers passing pNonMostrareMessaggi skip it.
                if (AppCaronte.Session.Brand == EnumBrandSoftware.DalriNixLab)
                {
                    //Se risultato dell'operazione ok, mostro automaticamente le pagine dei preventivi
                    if (pNonMostrareMessaggi == false)
                    {
                        await MostraNotificaPreventivi(profilo);
                    }
                }

                //Se tutto è andato consideriamo tutti i soggetti inviati

                this.ImpostaCondominiComeInviati(profilo, dataInvioCrm);

            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        private async Task<CEsitoOperazione> MostraNotificaPreventivi(CConfigurazioneProfiloCaronte profilo)
        {
            // Lists the subjects still flagged as new and offers to open the personal area. At
            // most ten names are shown. Example: 13 new subjects show ten names followed by +
            // altri 3 soggetti. With no new subjects, no dialog appears.
            CEsitoOperazione risultato = new CEsitoOperazione(esito: EsitoOperazioneEnum.OK);

            try
            {
                //Se soggetto nuovo è stato creato un preventivo, se utente attende la generazione deveidi mostrare la pagina preventivi
                List<CSoggettoFiscale> lstSoggNuovi = profilo.GetListaSoggettiFiscali(false).Where(c => c.nuovo_soggetto == true).ToList();

                int numeroNuoviSoggetti = lstSoggNuovi.Count();
                if (numeroNuoviSoggetti > 0)
                {
                    string soggAggiunti = "";
                    if (numeroNuoviSoggetti > 10)
                    {
                        soggAggiunti = string.Join(Environment.NewLine, lstSoggNuovi.Take(10).Select(c => c.GetNomeCompletoDiIndirizzo()));
                        soggAggiunti = soggAggiunti + Environment.NewLine + "+ altri " + (numeroNuoviSoggetti - 10).ToString() + " soggetti";
                    }
                    else
                    {
                        soggAggiunti = string.Join(Environment.NewLine, lstSoggNuovi.Select(c => c.GetNomeCompletoDiIndirizzo()));
                    }

                    if (CUtility.CaronteMessageBox($"Sono stati inseriti nuovi soggetti e trasmessi al portale licenze:\n\n" +
                                            soggAggiunti + "\n\n" +
                                            $"Per questi soggetti sono stati creati preventivi di attivazione per i servizi necessari.\nE' necessario accettare i preventivi per attivare i servizi necessari." + "\n\n" + $"Si desidera aprire l'area personale per mostrare i preventivi ?",
                                            "Mostra preventivi",
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Warning))
                    {
                        // The personal-area result is not checked; the method still returns its
                        // own OK result.
                        var esito = await ApriAreaPersonale(profilo);
                    }
                }

            }
            catch (Exception ex)
            {
                risultato.AssegnaEsitoDaEccezione(ex);
            }

            return risultato;
        }

        /// <summary>
        /// Imposta tutti i condomini del profilo come inviati per il controllo modifiche.
        /// </summary>
        /// <param name="profilo"></param>
        private CEsitoOperazione ImpostaCondominiComeInviati(CConfigurazioneProfiloCaronte profilo, DateTime pDataOraInvioCrm)
        {
            // Stamps subjects as sent at the given time and clears their new flag. Examples with a
            // send at 10:00: a subject modified at 11:00 is restamped, one modified at 09:00 keeps
            // its stamp, and one never sent is stamped. A modification time equal to the last send
            // is left alone here.
            CEsitoOperazione esito = new CEsitoOperazione { codiceErrore = 0, esito = EsitoOperazioneEnum.OK, descrizione = "" };

            try
            {
                var soggetti = profilo.listaCondominiAmministrati;
                // A null or empty subject list is a success with nothing changed.
                if (soggetti == null || soggetti.Count == 0)
                {
                    return esito;
                }

                //Considero solo i soggetti che non hanno una data di ultimo invio oppure sono da reinviare perchè modificati successivamente
                foreach (var soggetto in soggetti)
                {
                    if (soggetto.dataora_ultimo_invio_crm != null &&
                        !(soggetto.dataora_ultima_modifica > soggetto.dataora_ultimo_invio_crm))
                    {
                        continue;
                    }

                    soggetto.dataora_ultimo_invio_crm = pDataOraInvioCrm;
                    soggetto.nuovo_soggetto = false;
                }
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "Imposta condomini come inviati al crm");
            }

            return esito;
        }

        private void Logga(string pMessaggio)
        {
            // Black log line marshalled to the UI thread, so GenerazioneFileXml can call it from
            // any thread.
            this.Invoke((MethodInvoker)delegate
                       {
                           this.Logga(pMessaggio, Color.Black);
                       });
        }

        /// <summary>
        /// Genera il file xml da inviare al portale licenze contenente i soggetti del profilo
        /// </summary>
        /// <param name="profilo"></param>
        private CEsitoOperazione GenerazioneFileXml(CConfigurazioneProfiloCaronte profilo, bool pDettaglioCondomini = true)
        {
            // Builds the XML object with the licence code, the licence password and the billing
            // name, and adds the subjects that need sending. A missing gestoreLicenza throws here
            // and becomes an error result through the catch.
            CEsitoOperazione esito = new CEsitoOperazione(pEsito: EsitoOperazioneEnum.OK,
                                                          pTitolo: "Generazione xml per invio dati al portale.");
            try
            {
                AttivazioneLicenzeXML licenze = new AttivazioneLicenzeXML();
                licenze.licenza = new LicenzaXML();
                licenze.licenza.codice = profilo.gestoreLicenza.codiceLicenza;
                licenze.licenza.password = profilo.gestoreLicenza.passwordLicenza;
                licenze.licenza.ragionesociale = profilo.ragsoc_fatturazione;

                if (pDettaglioCondomini)
                {
                    // No subjects ends with an OK result and no datoAggiuntivo, which
                    // InviaSoggettiACrm treats as nothing to send.
                    var soggetti = profilo.GetListaSoggettiFiscali(true);
                    if (soggetti == null || soggetti.Count == 0)
                    {
                        return esito;
                    }

                    foreach (var soggetto in soggetti)
                    {
                        // A logically deleted subject is still sent, but with attivo set to false.
                        if (soggetto.eliminato_logicamente == true)
                        {
                            soggetto.attivo = false;
                        }

                        if (soggetto.dataora_ultima_modifica == null)
                        {
                            // A missing modification time becomes 1 January 1900, which is earlier
                            // than any real send. Example: a subject sent last month with no
                            // modification date is skipped below, unless it was never sent.
                            soggetto.dataora_ultima_modifica = new DateTime(1900, 1, 1);
                        }

                        //Condominio nuovo mai inviato
                        if (soggetto.dataora_ultimo_invio_crm == null)
                        {
                            // Subjects never sent are flagged new here. MostraNotificaPreventivi
                            // reads this flag and ImpostaCondominiComeInviati clears it.
                            soggetto.nuovo_soggetto = true;
                        }

                        //Soggetto non modificato dopo l'ultimo invio, non lo reinvio
                        if (soggetto.dataora_ultima_modifica != null &&
                           soggetto.dataora_ultimo_invio_crm != null &&
                           soggetto.dataora_ultima_modifica < soggetto.dataora_ultimo_invio_crm)
                        {
                            continue;
                        }

                        if (CIstanzaScraping.modalitaDebug || CIstanzaScraping.EsecuzioneDaVisualStudio)
                        {
                            this.Logga("Invio al crm il soggetto " + soggetto.GetNomeCompletoDiIndirizzo());
                        }

                        // The fiscal code is trimmed in place on the subject object before it is
                        // added to the file.
                        soggetto.cf_piva = soggetto.cf_piva.Trim();
                        licenze.condomini.Add(soggetto);
                    }
                }

                // A file is written only when at least one subject is queued; otherwise
                // datoAggiuntivo stays null.
                if (licenze.condomini.Count > 0)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(AttivazioneLicenzeXML));

                    string path = Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "InvioSoggettiACrm");
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    // One file per licence code in the InvioSoggettiACrm subfolder of the user
                    // folder. Any old file is deleted first, so each send writes a fresh file.
                    string percorso = Path.Combine(path, $"lista_condomini_{profilo.codice_licenza}.xml");
                    if (File.Exists(percorso))
                    {
                        File.Delete(percorso);
                    }

                    FileStream stream = File.Create(percorso);
                    serializer.Serialize(stream, licenze);
                    stream.Close();

                    // The file path returned in datoAggiuntivo is what InviaSoggettiACrm passes to
                    // the communication manager.
                    esito.datoAggiuntivo = percorso;
                }
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        public void Logga(string pTesto, Color pColore)
        {
            // Writes directly to txtLog, so it must run on the UI thread. The other Logga overload
            // and LoggaDebug wrap it in Invoke for callers on other threads.
            txtLog.AppendText(pTesto + Environment.NewLine, pColore);
            txtLog.ScrollToCaret();
        }

        public void MostraNascondiSpinner(bool pMostra, string pTesto = "")
        {
            // Suppressed entirely during splash initialisation, including the creation of the
            // progress window.
            if (SplashInFaseInizializzazione)
            {
                return;
            }

            if (frmProgress == null)
            {
                frmProgress = new FrmProgress(this);
            }

            // The position is recomputed on every call, so the spinner follows the main window
            // wherever it has moved.
            frmProgress.InizializzaPosizioneForm(this);
            frmProgress.MostraNascondiSpinner(pMostra, pTesto);

            if (pMostra)
            {
                frmProgress.Show();
            }
            else
            {
                frmProgress.Hide();
            }
        }

        public void NotificaProgressoElaborazione(int pPercentualeAvanzamento, int pElemento, int pTotaleElementi, string pMessaggioDaFormattare = "Elaborati {0} di {1}", string pMessaggioPersonalizzato = "")
        {
            // The bar value is set as given. The text is the custom message when one is supplied,
            // otherwise built from the counts. Example: element 3 of 10 gives Elaborati 3 di 10.
            prgProgressBar.Value1 = pPercentualeAvanzamento;

            if (!string.IsNullOrEmpty(pMessaggioPersonalizzato))
            {
                prgProgressBar.Text = pMessaggioPersonalizzato;
            }
            else
            {
                prgProgressBar.Text = $"Elaborati {pElemento} di {pTotaleElementi}";
            }
        }

        public void ResettaProgressoElaborazione()
        {
            this.prgProgressBar.Value1 = 0;
            this.prgProgressBar.Text = "";
            this.prgProgressBar.Text = "";
        }

        public void SvuotaLog()
        {
            this.txtLog.Clear();
        }

        public async Task<bool> VerificaEInizializzaPreLancio(CConfigurazioneProfiloCaronte profilo, string pFolderName)
        {
            // Prepares the shared browser for a run with this profile. A null profile is logged
            // and returns false. Browser options are copied from settings and the profile, any
            // open portal sessions are closed by navigation, and the log delegate is installed.
            // Any exception logs its message in red and returns false.
            bool risultato = false;

            try
            {
                if (profilo == null)
                {
                    this.Logga("Selezionare prima un profilo utente", Color.Red);
                    return false;
                }

                this.Logga("Inizio elaborazione profilo " + profilo.nome, Color.Black);
                this.IstanziaBrowser();

                // The flag is set through the CIstanzaScraping type name, so the value applies
                // process-wide and not only to this browser.
                CIstanzaScraping.usaAttesaDOMInveceDiCompleted = settings.usaAttesaDOMInveceDiCompleted;
                this.FinestraBrowser.GestoreBrowser.Opzioni.DebugConsole = settings.debug_console;
                this.FinestraBrowser.GestoreBrowser.Opzioni.SvuotaCache = settings.svuota_cache;
                this.FinestraBrowser.GestoreBrowser.AutenticazioneConSPID = profilo.usa_SPID;
                // Downloads for this run go to the folder given by the caller; EstraiCondomini
                // passes an empty string.
                this.FinestraBrowser.GestoreBrowser.Opzioni.CartellaDownloadFiles = pFolderName;

                // Navigates to the portal's CloseSessions address with a timeout argument of 30
                // before any new login takes place.
                await this.FinestraBrowser.GestoreBrowser.NavigaEAttendiPagina("https://telematici.agenziaentrate.gov.it/Servizi/CloseSessions", 30);
                this.FinestraBrowser.GestoreBrowser.Opzioni.AutenticazioneConCredenzialiCAFBPM = false;

                // Replaces any earlier delegate, so log lines always go to this form with the
                // colours of the latest setup. Mapping: INFO black, DEBUG black only with detailed
                // logging, ERRORE red, ERRORE_BROWSER and OPERAZIONE_ERRORE purple, OPERAZIONE
                // green, anything else black.
                this.FinestraBrowser.logWriter.delegatoLog = (string pTesto, LogGravitaEnum pTipo) =>
                {
                    switch (pTipo)
                    {
                        case LogGravitaEnum.INFO:
                            this.Logga(pTesto, Color.Black);
                            break;

                        case LogGravitaEnum.DEBUG:
                            // log_dettagliato is read when each message arrives, so changing the
                            // option takes effect in the middle of a run.
                            if (this.settings.log_dettagliato == true)
                            {
                                this.Logga(pTesto, Color.Black);
                            }
                            break;

                        case LogGravitaEnum.ERRORE:
                            this.Logga(pTesto, Color.Red);
                            break;

                        case LogGravitaEnum.ERRORE_BROWSER:
                            this.Logga(pTesto, Color.Purple);
                            break;

                        case LogGravitaEnum.OPERAZIONE:
                            this.Logga(pTesto, Color.Green);
                            break;

                        case LogGravitaEnum.OPERAZIONE_ERRORE:
                            this.Logga(pTesto, Color.Purple);
                            break;

                        default:
                            this.Logga(pTesto, Color.Black);
                            break;
                    }
                };

                risultato = true;
                return risultato;
            }
            catch (Exception ex)
            {
                this.Logga("[VerificaPreLancio] Errore imprevisto: " + ex.Message, Color.Red);
                return false;
            }
        }

        #endregion

        #region Private Methods

        private void cmdInterrompi_Click(object sender, EventArgs e)
        {
            // Ignores a click when the sender is not a DalriNixRadButton or the button is
            // disabled. With no source set, the null-conditional call does nothing.
            var button = sender as DalriNixRadButton;
            if (button == null)
            {
                return;
            }

            if (button.OperazioneConcessa == false)
            {
                return;
            }

            this.cancellationTokenSource?.Cancel();
        }

        public async Task<CEsitoOperazione> VerificaCredenziali(string pUtente, string pPassword, string pPin, TipoLoginEnum pTipoLogin = TipoLoginEnum.Privato, bool pDeterminaScadenzaPwd = false)
        {
            // A new source is handed to FinestraBrowser before IstanziaBrowser runs, so the
            // browser must already exist when this is called. The stop button is then enabled, and
            // the login uses the configured timeout and browser visibility. An exception becomes
            // the result's error.
            CEsitoOperazione esito = new();

            try
            {
                cancellationTokenSource = new CancellationTokenSource();
                this.FinestraBrowser.SetCancellationToken(cancellationTokenSource);

                this.AbilitaDisabilitaComandoInterrompi(true);
                this.IstanziaBrowser();

                esito = await this.FinestraBrowser.VerificaAutenticazioneAsync(pUtente, pPassword, pPin, cancellationTokenSource,
                                                settings.timeout, settings.mostra_browser, pTipoLogin, true, pDeterminaScadenzaPwd);
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        private async void IstanziaBrowser()
        {
            // Completes immediately; the rest runs synchronously on the calling thread.
            await Task.CompletedTask;

            // Creates the window only when there is no instance and the flag is false. Because
            // FinestraBrowser keeps its reference after FormClosed, later calls reuse the existing
            // object.
            if (FinestraBrowser == null && BrowserInstanziato == false)
            {
                FinestraBrowser = new FrmEdge(MelreRenDLL.CGestoreBrowser.ChiaveGeco.ToString());
                // The FormClosing handler turns a user close into a hide, so the same window and
                // its loaded pages survive.
                FinestraBrowser.FormClosing += FinestraBrowser_FormClosing;

                BrowserInstanziato = true;

                FinestraBrowser.FormClosed += (innerSender, innerE) =>
                {
                    BrowserInstanziato = false;
                };
            }

            // An existing window that is visible is hidden again whenever the configuration says
            // the browser should not be shown.
            if (FinestraBrowser.Visible == true)
            {
                if (AppCaronte.Session.settings.mostra_browser == false)
                {
                    FinestraBrowser.Hide();

                }
            }

        }

        private void FinestraBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close started by the user is turned into a hide. Closes for other reasons,
            // such as application shutdown, go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;

                // don't close the form but hide it to enable further use of the data inside the webbrowser
                (sender as Form).Hide();
            }
        }

        private async void picLogo_Click(object sender, EventArgs e)
        {
            // Completes immediately; the handler then opens the theme's news URL in the same way
            // as the about button.
            await Task.CompletedTask;

            CComuniStatiche.ApriUrlNotizia(AppCaronte.Session.tema.url_notizie, this, this);
        }

        private async void cmdOpzioniAvanzate_Click(object sender, EventArgs e)
        {
            // Shows the options dialog. When it returns true, the settings are saved, the browser
            // buttons are refreshed and, in debug mode, the debug button is shown.
            using (UcOpzioni frmOpzioni = new UcOpzioni(this, OperazioniDisponibiliEnum.nonDefinito, this))
            {
                if (await frmOpzioni.MostraForm(settings, AppCaronte.Session.attivaGestioneLicenze))
                {
                    CComuniStatiche.SalvaConfigurazione();
                    AbilitaDisabilitaMostraBrowserInBaseAProfilo(null, false);

                    //Se sono attive le opzioni avanzate e  è attiva la modalitàDebug, mostro i pulsanti debug
                    if (CIstanzaScraping.modalitaDebug)
                    {
                        this.cmdDebug.Visible = true;
                    }
                }
            }
        }

        public async Task<bool> RicaricaDatiLicenze(bool pMessaggiConferma = true, CConfigurazioneProfiloCaronte pProfilo = null)
        {
            // Optional confirmation, whose text names either all profiles or the given one. A null
            // pProfilo reloads every profile. Returns false only when the user declines. New
            // subjects are listed and saved. An exception propagates after the finally block has
            // hidden the spinner.
            if (pMessaggiConferma)
            {
                bool conferma;
                if (pProfilo == null)
                {
                    conferma = CUtility.CaronteMessageBox($"Ricarica i dati licenza di tutti i profili utente?",
                        "Ricarica dati licenze",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information);
                }
                else
                {
                    conferma = CUtility.CaronteMessageBox($"Ricarica i dati licenza del profilo {pProfilo.nome} ?",
                        "Ricarica dati licenze",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information);
                }

                if (conferma == false)
                {
                    return false;
                }

            }

            try
            {
                MostraNascondiSpinner(true, "Ricarica Dati Licenze...");
                // true together with pProfilo selects a forced reload for one profile or, when
                // null, for all profiles, unlike the false, null call in CaricaDatiLicenza.
                List<CSoggettoFiscale> soggettiNuovi = await AppCaronte.Session.settings.CaricaDatiLicenza(true, pProfilo);
                if (soggettiNuovi != null && soggettiNuovi.Count() > 0)
                {
                    System.Windows.Forms.MessageBox.Show("Sono stati trovati " + soggettiNuovi.Count().ToString() + " nuovi soggetti fiscali associati al profilo utente.");

                    using (UcListaSoggettiFiscali frmListaCondomini = new UcListaSoggettiFiscali(this, OperazioniDisponibiliEnum.nonDefinito, this))
                    {
                        frmListaCondomini.AttivaSelezione = false;
                        frmListaCondomini.MostraSoloUltimiAggiunti = true;
                        frmListaCondomini.listaProfili = AppCaronte.Session.settings.lstProfili;
                        await frmListaCondomini.MostraForm();
                        CComuniStatiche.SalvaConfigurazione();
                    }
                }
            }
            finally
            {
                MostraNascondiSpinner(false);
            }

            return true;
        }


        public async Task<CEsitoOperazione> EstraiCondomini(CConfigurazioneProfiloCaronte profilo, bool pAggiornaAutomaticamenteAnagraficaProfilo = true, IProgress<CProgressoElaborazione> pProgress = null)
        {
            // Collects the subjects the profile is authorised for through CGestoreLogin. The new
            // cancellation source is set on FinestraBrowser before the pre-launch setup, so the
            // browser must already exist. A pre-launch failure returns a PreLancio error, and an
            // extraction failure returns that step's own result unchanged.
            CEsitoOperazione risultato = new CEsitoOperazione();

            this.cancellationTokenSource = new CancellationTokenSource();
            this.FinestraBrowser.SetCancellationToken(cancellationTokenSource);

            risultato.esito = EsitoOperazioneEnum.OK;

            if (await this.VerificaEInizializzaPreLancio(profilo, "") == false)
            {
                return risultato.AssegnaEsito(EsitoOperazioneEnum.Errore,
                                              TipoErroreEnum.PreLancio,
                                              "Errore in Verifica ed Inizializza Lancio Operazione");
            }

            //Inizia raccolta soggetti fiscali
            CGestoreLogin gestoreLogin = new(this.FinestraBrowser);

            var resSoggetti = await gestoreLogin.GetInformazioniAnagraficheSoggettiIncaricati(profilo, false, cancellationTokenSource.Token, pProgress);
            if (resSoggetti.esito.esito != EsitoOperazioneEnum.OK)
            {
                return resSoggetti.esito;
            }

            // On success the list is returned in datoAggiuntivo. When requested, it is also merged
            // into the profile and the configuration is saved.
            risultato.datoAggiuntivo = resSoggetti.listaSoggetti;

            if (pAggiornaAutomaticamenteAnagraficaProfilo)
            {
                profilo.AggiornaListaCondominiDaAdE(profilo, resSoggetti.listaSoggetti);
                CComuniStatiche.SalvaConfigurazione();
            }

            return risultato;
        }

        public async Task<CEsitoOperazione> EstraiCondominiEAggiornaDati(CConfigurazioneProfiloCaronte profilo, IProgress<CProgressoElaborazione> pProgress)
        {
            // Always merges the extracted subjects into the profile's data.
            return await EstraiCondomini(profilo, true, pProgress);
        }

        private async void cmdProfiliUtente_Click(object sender, EventArgs e)
        {
            // While the profiles panel is open, the operations column and the log are collapsed.
            // Buttons are re-evaluated afterwards, and the finally block always expands the
            // operations column again.
            var button = sender as DalriNixRadButton;
            if (button == null)
            {
                return;
            }

            if (button.OperazioneConcessa == false)
            {
                return;
            }

            try
            {
                this.splitPanelBottoni.Collapsed = true;
                AbilitaDisabilitaPanelLog(false);

                // Layout is suspended while the profile control is built and resumed before
                // awaiting it, so the form lays out once with the new control in place.
                this.SuspendLayout();
                using (UcProfilo frmProfili = new UcProfilo(this, OperazioniDisponibiliEnum.nonDefinito, this))
                {
                    this.ResumeLayout();
                    await frmProfili.MostraForm();
                }

                this.AbilitaDisabilitaControlliInBaseAProfili(true);
            }
            finally
            {
                this.splitPanelBottoni.Collapsed = false;

            }
        }

        private void cmdDebug_Click(object sender, EventArgs e)
        {
            // Opens the debug menu just below the debug button.
            menuContestualeDebug.Show(cmdDebug, new Point(0, cmdDebug.Height));

        }

        private async void ricaricaDatiLicenzeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reloads every profile without asking for confirmation.
            await this.RicaricaDatiLicenze(pMessaggiConferma: false);
        }

        private async void mostraBrowserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await this.MostraBrowser();
        }


        private void settaComeDaInviareCRM_Click(object sender, EventArgs e)
        {
            // Clears the send date and touches the modification time of every subject in every
            // profile. On the next GenerazioneFileXml each subject is flagged new and included in
            // the file.
            foreach (var item in settings.lstProfili)
            {
                foreach (var sogg in item.listaCondominiAmministrati)
                {
                    sogg.dataora_ultimo_invio_crm = null;
                    sogg.dataora_ultima_modifica = DateTime.Now;
                }
            }

            CComuniStatiche.SalvaConfigurazione();
        }
        private void mostraBordoAreaLavoroToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Draws a red border round the output panel to make its bounds visible.
            this.pnlOutput.PanelElement.PanelBorder.Visibility = Telerik.WinControls.ElementVisibility.Visible;
            this.pnlOutput.PanelElement.PanelBorder.ForeColor = Color.Red;
        }

        private bool IsComandoMostraBrowserVisibile()
        {
            // A CAF profile always shows the button. Without one, it is shown only outside a
            // release build and only in debug mode.
            if (EsisteProfiloCaf())
            {
                return true;
            }

            return CIstanzaScraping.EsecuzioneInRelease() == false && CIstanzaScraping.modalitaDebug == true;
        }

        private void prgProgressBar_Click(object sender, EventArgs e)
        {

            // Reacts only to the XButton2 mouse button, and does nothing when debug mode is
            // already on. The entered password is compared with a fixed constant. A match turns
            // debug mode on, opens the advanced options through PerformClick and shows the browser
            // and debug buttons together; a mismatch shows an error message.
            if (((MouseEventArgs)e).Button == MouseButtons.XButton2)
            {
                if (CIstanzaScraping.modalitaDebug == true)
                {
                    return;
                }

                var result = FrmModalitaDebug.Mostra();
                string password = result.password;
                if (result.esitoFinestra != DialogResult.OK)
                {
                    return;
                }

                if (password == "<DEBUG_PASSWORD>")
                {
                    CIstanzaScraping.modalitaDebug = true;
                    this.cmdOpzioniAvanzate.PerformClick();

                    this.cmdMostraBrowser.Visible = IsComandoMostraBrowserVisibile();
                    this.cmdDebug.Visible = this.cmdMostraBrowser.Visible;
                }
                else
                {
                    CUtility.CaronteMessageBox("Password errata", "Accesso operazioni riservate", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private async void cmdAbout_Click(object sender, EventArgs e)
        {
            // Completes immediately; a disabled button is ignored, and otherwise the theme's news
            // URL is opened.
            await Task.CompletedTask;

            var button = sender as DalriNixRadButton;
            if (button == null)
            {
                return;
            }

            if (button.OperazioneConcessa == false)
            {
                return;
            }

            CComuniStatiche.ApriUrlNotizia(AppCaronte.Session.tema.url_notizie, this, this);
        }

        /// <summary>
        /// Searches the uninstall entries of the local machine for an exact, case-insensitive
        /// display name. A 32-bit system has one key to check. A 64-bit system checks the native
        /// key first and then the Wow6432Node key, and returns the first one that finds a match.
        /// </summary>
        private (bool isInstalled, string installedSoftwareName, string installLocation) IsSoftwareInstalled(string softwareName)
        {
            /*
             * On 32 bit Windows systems, we only have to check the corresponding SOFTWARE key, but on 64 bit Windows system, 
             * we have to check a couple of other keys for software installations.
             * Therefore, we can use two Registry keys for 64 bit systems and one for 32 bit — our “external” target containers.
             * Our “external” target container paths:
             * Microsoft\Windows\CurrentVersion\Uninstall
             * Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall
             */

            var uninstallKeyPathInRegistry_Container1 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            // Opened in the 64-bit registry view, this explicit path reaches the node where 32-bit
            // programs register.
            var uninstallKeyPathInRegistry_Container2 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

            if (Is32BitWindows())
            {
                return IsSoftwareInstalled(softwareName, RegistryView.Registry32, uninstallKeyPathInRegistry_Container1);
            }

            var resultWin64_1 = IsSoftwareInstalled(softwareName, RegistryView.Registry64, uninstallKeyPathInRegistry_Container1);
            if (resultWin64_1.isInstalled)
            {
                return resultWin64_1;
            }

            var resultWin64_2 = IsSoftwareInstalled(softwareName, RegistryView.Registry64, uninstallKeyPathInRegistry_Container2);
            if (resultWin64_2.isInstalled)
            {
                return resultWin64_2;
            }

            return (false, "", "");
        }

        private bool Is32BitWindows()
        {
            return !Environment.Is64BitOperatingSystem;
        }

        /*
         * 1. string installationKeyPath: The “internal” subfolder in the target container path (installationKeyPath)
            2. RegistryKey uninstallKey: The reference to the target container
            3. string softwareName: The name of the software we are looking for (e.g. Visual Studio)
         */
        private (bool isInstalled, string installedSoftwareName, string installLocation) IsSoftwareInstalled(string softwareName, RegistryView registryView, string installedProgrammsPath)
        {
            // A missing uninstall key means not installed.
            var uninstallKey = RegistryKey
                                .OpenBaseKey(RegistryHive.LocalMachine, registryView)
                                .OpenSubKey(installedProgrammsPath);

            if (uninstallKey == null)
            {
                return (false, "", "");
            }

            //Prendo l'elenco delle installazioni delle applicazioni localizzate
            var lstPercorsiApplicazioniNelRegistro = uninstallKey.GetSubKeyNames()
                    .Select(installedSoftwareString =>
                            {
                                // Each subkey name is opened to read its DisplayName and
                                // InstallLocation; entries without a DisplayName are dropped.
                                return uninstallKey.OpenSubKey(installedSoftwareString);
                            })
                    .Select(installedSoftwareKey => new
                    {
                        Nome = installedSoftwareKey.GetValue("DisplayName") as string,
                        Posizione = installedSoftwareKey.GetValue("InstallLocation") as string
                    })
                    .Where(installedSoftwareName =>
                           installedSoftwareName.Nome != null &&
                           installedSoftwareName.Nome.ToLower() == softwareName.ToLower())
                    .ToList();

            var installazione = lstPercorsiApplicazioniNelRegistro.FirstOrDefault();

            // Counts as installed only when exactly one entry matches. Two entries with the same
            // display name give not installed.
            if (lstPercorsiApplicazioniNelRegistro.Count == 1 && installazione != null)
            {
                return (true, installazione.Nome, installazione.Posizione);
            }

            return (false, "", "");
        }

        private async void cmdDownloadSoftware_Click(object sender, EventArgs e)
        {
            var button = sender as DalriNixRadButton;
            if (button == null)
            {
                return;
            }

            if (button.OperazioneConcessa == false)
            {
                return;
            }

            // Only the brand value tested here is handled. An installed management program is
            // started from its install location, with doubled backslashes collapsed; otherwise its
            // download page opens in the shared browser.
            if (AppCaronte.Session.Brand == EnumBrandSoftware.DalriNixLab)
            {
                //Controllo se voce allinterno del regitro
                var installazione = IsSoftwareInstalled(AppCaronte.Session.tema.nome_gestionale);
                if (installazione.isInstalled)
                {
                    //Esegue il gestionale dalla cartella d'installazione
                    Process.Start(Path.Combine(installazione.installLocation.Replace(@"\\", @"\"), AppCaronte.Session.tema.nome_eseguibile_gestionale));
                }
                else
                {
                    //Scarico eseguibile da online
                    await this.MostraBrowser(AppCaronte.Session.tema.url_download_gestionale);
                }
            }
            else
            {
                CUtility.CaronteMessageBox("Funzione non disponibile per il brand selezionato", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void cmdWizardProfilo_Click(object sender, EventArgs e)
        {
            // The wizard is modal, and any URL it leaves is opened only after it closes.
            FrmWizardProfilo frm = new FrmWizardProfilo(this);
            frm.ShowDialog();

            if (!string.IsNullOrEmpty(frm.UrlDaAprire))
            {
                ApriSitoConvenzioni(frm.UrlDaAprire);
            }
        }

        /// <summary>
        /// Apre il browser in un nuovo thread esterno alla winform
        /// </summary>
        /// <param name="url"></param>
        public CEsitoOperazione<bool> ApriUrlInBrowserEsterno(string url)
        {
            // Runs Process.Start on a separate STA thread. Join blocks the caller until
            // Process.Start returns, not until the browser exits. An error inside the thread is
            // shown in a message box and does not change the result, which is OK once the thread
            // has joined.
            try
            {
                // Crea un nuovo thread con apartment model STA (Single Threaded Apartment)
                Thread thread = new Thread(() =>
                {
                    try
                    {

                        var sInfo = new System.Diagnostics.ProcessStartInfo()
                        {
                            FileName = url,
                            UseShellExecute = true
                        };
                        Process.Start(sInfo);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show("Errore nell'apertura del browser: " + ex.Message);
                    }
                });

                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join(); // Attendi che il thread finisca prima di procedere

                return CEsitoOperazione<bool>.CreaEsitoOK(true);
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<bool>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante("ApriUrlInBrowserEsterno")}' - '{ex}'",
                                                                default(TipoErroreEnum));
            }
        }

        /// <summary>
        /// Apro area personale mediante login automatico nel browser predefinito dell'utente
        /// </summary>
        /// <returns></returns>
        private async Task<CEsitoOperazione> ApriAreaPersonale(CConfigurazioneProfiloCaronte profilo)
        {
            // Opens the personal area in a way that depends on the brand value. One brand opens a
            // fixed address in the external browser. Another loads the CRM login page inside an
            // embedded UcBrowser and submits the licence code and password. Any other brand only
            // gets a message.
            CEsitoOperazione risultato = new CEsitoOperazione();

            try
            {
                string url = "";

                if (AppCaronte.Session.Brand == EnumBrandSoftware.Gartevia)
                {
                    url = "https://areapersonale.example/";
                    if (!string.IsNullOrEmpty(url))
                    {
                        this.ApriUrlInBrowserEsterno(url);
                    }
                }
                else if (AppCaronte.Session.Brand == EnumBrandSoftware.DalriNixLab)
                {
                    var urlBase = AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex;

                    url = urlBase + "/login.php";

                    UcBrowser notizie = null;
                    // An already open UcBrowser is reused, reinitialised and navigated. Otherwise
                    // a new one is created and shown at the login URL.
                    if (!this.GestoreUserControl.IsOpened(typeof(UcBrowser)))
                    {
                        notizie = new UcBrowser(this, OperazioniDisponibiliEnum.nonDefinito, this, null)
                        {
                            AttivaOrdine = false
                        };

                        await notizie.MostraForm(url, null, OperazioniDisponibiliEnum.nonDefinito);
                    }
                    else
                    {
                        notizie = this.GestoreUserControl.GetUcBaseFromType<UcBrowser>().FirstOrDefault();
                        if (notizie != null)
                        {
                            notizie.AttivaOrdine = false;

                            await notizie.GestoreBrowser.InizializzaWebBrowser();
                            notizie.GestoreBrowser.NavigaVersoPagina(url);
                        }
                    }

                    // If no browser instance was obtained, the method returns an error before
                    // touching any form fields.
                    if (notizie == null)
                    {
                        risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, default(TipoErroreEnum), "Impossibile ottenere un'istanza del browser.");
                        return risultato;
                    }

                    // A new cancellation source replaces the shared one, so the stop button can
                    // end the 30-second wait for the submit button.
                    cancellationTokenSource = new CancellationTokenSource();
                    notizie.GestoreBrowser.SetCancellationToken(cancellationTokenSource);
                    // A failed wait marks the result as an error. The field filling and the submit
                    // click that follow run in either case.
                    if (await notizie.GestoreBrowser.WaitForVisibility("input[type='submit']", 30) == false)
                    {
                        risultato.AssegnaEsito(EsitoOperazioneEnum.Errore, default(TipoErroreEnum), "Errore durante login area personale");
                    }

                    // The username and pwd fields receive the profile's licence code and licence
                    // password, and then every submit input is clicked.
                    await notizie.GestoreBrowser.ImpostaTestoCampoForm("username", profilo.codice_licenza);
                    await notizie.GestoreBrowser.ImpostaTestoCampoForm("pwd", profilo.password_licenza);
                    await notizie.GestoreBrowser.querySelectorAllClick("input[type='submit']");

                }
                else
                {
                    CUtility.CaronteMessageBox("Funzione non disponibile per il brand selezionato", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                risultato.AssegnaEsitoDaEccezione(ex);
            }

            return risultato;
        }

        private async void cmdSegnalaErrore_Click(object sender, EventArgs e)
        {
            // A disabled button is ignored. Otherwise a licensed profile is chosen and its
            // personal area opened; no chosen profile means nothing happens.
            var button = sender as DalriNixRadButton;
            if (button == null)
            {
                return;
            }

            if (button.OperazioneConcessa == false)
            {
                return;
            }

            CConfigurazioneProfiloCaronte profilo = await this.GetProfiloLicenziato(this, OperazioniDisponibiliEnum.segnalaErrore);

            if (profilo != null)
            {
                await ApriAreaPersonale(profilo);
            }
        }

        private void cmdEseguiAssistenzaRemota_Click(object sender, EventArgs e)
        {
            // Other brands get an unavailable message. The executable is looked up in a fixed
            // subfolder of the application directory and started only if the file exists.
            if (AppCaronte.Session.Brand != EnumBrandSoftware.DalriNixLab)
            {
                CUtility.CaronteMessageBox("Funzione momentaneamente non disponibile", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string cartella = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Supremo");
            string nomeEseguibile = "Supremo.exe";

            cartella = System.IO.Path.Combine(cartella, nomeEseguibile);

            if (System.IO.File.Exists(cartella))
            {
                System.Diagnostics.Process.Start(cartella);
            }
            else
            {
                CUtility.CaronteMessageBox("File " + cartella + " non trovato", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void cmdApriCartellaCaronte_Click(object sender, EventArgs e)
        {
            // Opens the user data folder, the same folder where GenerazioneFileXml writes its
            // subfolder.
            CUtility.ApriCartellaExploraRisorse(CUtility.GetPercorsoCartellaUtenteWindows());
        }

        public Form getForm()
        {
            // Gives interface callers the underlying Form, for use as a parent or owner.
            return this;
        }

        public (Telerik.WinControls.RadSvgImage radSvgImage, string nomeComando) GetIconaNomeOperazione(OperazioniDisponibiliEnum pOperazione)
        {
            (Telerik.WinControls.RadSvgImage radSvgImage, string nomeComando) risultato = (null, "");

            if (pOperazione == OperazioniDisponibiliEnum.segnalaErrore)
            {
                return (cmdAreaRiservata.SvgImage, cmdAreaRiservata.Text);
            }
            else
            {
                foreach (var item in this._dictComandiLancioOperazioni)
                {
                    if (item.Value.operazione == pOperazione)
                    {
                        return (item.Value.bottoneRiferimento.SvgImagePos ?? item.Value.bottoneRiferimento.SvgImage, item.Value.bottoneRiferimento.Text);
                    }
                }
            }

            return risultato;
        }

        private async void cmdSoggettiFiscali_Click(object sender, EventArgs e)
        {
            // Shows the subject list for one chosen profile, with editing and automatic insertion
            // enabled, and saves the configuration when the list closes.
            CConfigurazioneProfiloCaronte profilo = await this.GetProfiloLicenziato(this);

            if (profilo != null)
            {
                using (UcListaSoggettiFiscali frmListaCondomini = new UcListaSoggettiFiscali(this, OperazioniDisponibiliEnum.nonDefinito, this))
                {
                    frmListaCondomini.listaProfili = new List<CConfigurazioneProfiloCaronte> { profilo };
                    frmListaCondomini.ConsentiModificaSoggettiFiscali = true;
                    frmListaCondomini.MostraAncheRappresentanteLegale = true;
                    frmListaCondomini.DisattivaControlloServizi = true;
                    frmListaCondomini.AutoInserimentoSeVuoti = true;
                    frmListaCondomini.AttivaSelezione = true; //Deve essere true per funzioanre la chiusura con doppio click
                    frmListaCondomini.DoppioClickApreSoggetto = true;
                    await frmListaCondomini.MostraForm();
                    CComuniStatiche.SalvaConfigurazione();
                }
            }
        }

        public void AbilitaDisabilitaPanelLog(bool pAbilitaDisabilita)
        {
            // false collapses the log panel and true expands it.
            splitPanelLog.Collapsed = !pAbilitaDisabilita;
        }

        private void spyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the Telerik control spy, which inspects the element tree of the running
            // controls.
            Telerik.WinControls.RadControlSpy.RadControlSpyForm radControlSpyForm = new Telerik.WinControls.RadControlSpy.RadControlSpyForm();
            radControlSpyForm.Show();
        }

        public async Task<bool> AcquistaOperazioni(OperazioniDisponibiliEnum pOperazioneDaPreselezionare)
        {
            // Asks which profile to buy for; a cancelled choice or a profile without a licence
            // skips the purchase. Always returns true.
            CConfigurazioneProfiloCaronte profilo = await this.GetProfiloLicenziato(this, OperazioniDisponibiliEnum.nonDefinito,
                                                                          "Per quale profilo vuoi acquistare servizi?",
                                                                          "Scegli un profilo per il quale richiedere l'attivazione di servizi");
            if (profilo != null)
            {
                await AcquistaOperazioni(profilo, pOperazioneDaPreselezionare);
            }

            return true;
        }

        public async Task<bool> AcquistaOperazioni(CConfigurazioneProfiloCaronte profilo, OperazioniDisponibiliEnum pOperazioneDaPreselezionare)
        {
            // Builds the list of registered operations this profile is not licensed for and lets
            // the user choose. The services needed for the chosen operations are then marked
            // enabled and passed to the order form.
            try
            {
                //Mostro maschera di scelta delle operazioni/servizi da acquistare

                using (UcAcquistaOperazioni frmAcquista = new UcAcquistaOperazioni(this, OperazioniDisponibiliEnum.nonDefinito, this))
                {
                    List<CConfigurazioneProfiloCaronte> lst = new List<CConfigurazioneProfiloCaronte>();
                    lst.Add(profilo);

                    //Raccolgo le operazioni non ancora acquistate, impostandole come non selezionate
                    List<COpzioniOperazione> elementiPresenti = new List<COpzioniOperazione>();
                    foreach (COpzioniOperazione operazione in _dictComandiLancioOperazioni.Values.ToList())
                    {
                        // The licensed list is recomputed for each registered operation from the
                        // same single profile, so every iteration gives the same result.
                        var operLicenziate = CGestoreLicenze.GetOperazioniConsentite(lst);
                        if (operLicenziate.Contains(operazione.operazione) == false)
                        {
                            // The selection flag is reset on the shared registry objects, so
                            // choices from an earlier purchase dialog do not carry over.
                            operazione.selezionata = false;
                            elementiPresenti.Add(operazione);
                        }
                    }

                    // When every registered operation is already licensed, only an information
                    // message appears.
                    if (elementiPresenti.Count == 0)
                    {
                        CUtility.CaronteMessageBox("Hai già tutte le operazioni disponibili per questo profilo.", "Acquista Servizi", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return true;
                    }

                    var operazioniScelte = await frmAcquista.MostraForm(profilo, elementiPresenti, pOperazioneDaPreselezionare);
                    if (operazioniScelte.Count > 0)
                    {
                        //operazioni selezionate

                        var codiciServiziNecessari = CGestoreLicenze.getServiziNecessariPerOperazione(operazioniScelte, profilo).Distinct().ToList();
                        // Codes are deduplicated, then matched against the session's service
                        // catalogue. abilitato is set on those catalogue objects before they go to
                        // the order form.
                        var serviziNecessari = AppCaronte.Session.AnagraficaServizi.Where(s => codiciServiziNecessari.Contains(s.codice)).ToList();
                        //Imposto a true tutti i servizi necessari per l'acquisizione
                        serviziNecessari.ForEach(s => s.abilitato = true);

                        using (UcOrdinaServizio formOrdine = new UcOrdinaServizio(this, OperazioniDisponibiliEnum.nonDefinito, this))
                        {
                            await formOrdine.Mostra(profilo, serviziNecessari);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early return, so the operations column is
                // expanded and the log is shown afterwards.
                this.splitPanelBottoni.Collapsed = false;
                this.AbilitaDisabilitaPanelLog(true);
            }

            return true;
        }

        #endregion

        private async void cmdAggiornaDatiLicenze_Click(object sender, EventArgs e)
        {
            // Reloads every profile without asking for confirmation, the same as the debug menu
            // entry.
            await this.RicaricaDatiLicenze(pMessaggiConferma: false);
        }
        private void riapplicaTemaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Applies the theme again, including the toolbar borders, without restarting.
            ApplicaTemaGrafico();
        }

        private void mostraColoriTemaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the theme colours in a test form.
            var frm = new frmTest();
            frm.MostraColoriTema();
        }

        private async void cmdCambiaPassword_Click(object sender, EventArgs e)
        {
            // Completes immediately; the handler shows only a maintenance notice.
            await Task.CompletedTask;
            CUtility.CaronteMessageBox("Funzionalità in fase di manutenzione", "Cambio password", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void rimozioneSoggettiDuplicatiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // For each profile, finds subjects that share a fiscal code and keeps the one with the
            // latest CRM send date. Nulls sort last in descending order, so a never-sent duplicate
            // is removed before a sent one. Example: for a pair, the first pass removes one, and
            // in the second pass Skip(1) finds nothing.
            var msg = "Eliminazione duplicati\n";
            msg += "Sono stati trovati alcuni soggetti doppi, verrà eliminato il più vecchio\n\n";

            // The counter is not reset between profiles, and the message check runs after each
            // profile.
            int numeroTotaliCancellati = 0;
            foreach (var profilo in settings.lstProfili)
            {
                // Iterare sui condomini del profilo corrente
                foreach (var soggetto in profilo.listaCondominiAmministrati
                            .Where(x => profilo.listaCondominiAmministrati.Count(y => y.cf_piva == x.cf_piva) > 1)
                            .ToList())
                {
                    // Fra i soggetti con lo stesso codice fiscale prendo il più vecchio
                    var elementoDaCancellare = profilo.listaCondominiAmministrati
                            .Where(x => x.cf_piva == soggetto.cf_piva)
                            .OrderByDescending(x => x.dataora_ultimo_invio_crm)
                            .Skip(1)
                            .FirstOrDefault();

                    if (elementoDaCancellare != null)
                    {
                        msg += $"Eliminato {elementoDaCancellare.cf_piva} {elementoDaCancellare.nome}\n";

                        profilo.listaCondominiAmministrati.Remove(elementoDaCancellare);

                        numeroTotaliCancellati++;
                    }
                }

                if (numeroTotaliCancellati > 0)
                {
                    // Width and height factors of 0.7 and 0.5 (70 and 50 divided by 100) limit the
                    // size of the message box before it is shown.
                    FlexibleMessageBox.MAX_WIDTH_FACTOR = 70 / (double)100;
                    FlexibleMessageBox.MAX_HEIGHT_FACTOR = 50 / (double)100;
                    FlexibleMessageBox.Show(msg, "Anomalia, trovati soggetti doppi.");
                }
            }
        }

        public RadSvgImage GetIconaWizard()
        {
            // Lets other screens reuse the profile wizard's icon.
            return cmdWizardProfilo.SvgImage;
        }

        private async void testToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Manual test of the cadastral check, built with one fixed sample request. It needs an
            // open shared browser and forces SPID authentication on that browser. The outcome is
            // reported in a message box, and Debugger.Break then breaks into an attached debugger.
            try
            {
                CEsitoOperazione esito = new();

                //Prendo la finestra del browser delle operazioni (i gestori lavorano su FrmEdge)
                var frmBrowser = this.FinestraBrowser;

                if (frmBrowser == null)
                {
                    CUtility.CaronteMessageBox("Nessun browser aperto per effettuare il test", "Test verifiche catasto", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                var request = new List<CDatiCatastali_Richiesta>();

                CDatiCatastali_Richiesta dati = new CDatiCatastali_Richiesta("1", "12345678901");

                #region richieste

                #region 1

                CDatiCatastaliUI_Richiesta Ui = new CDatiCatastaliUI_Richiesta("20.1", "RSSMRA80A01H501U", "A/2", "SA/4", "1382", "48", 100, "F", "VA", "L682");

                dati.listaUI.Add(Ui);

                request.Add(dati);

                frmBrowser.GestoreBrowser.AutenticazioneConSPID = true;
                CEsitoOperazione esitoVerifica = await new CGestoreDatiCatastali(frmBrowser).EffettuaVerifica("BNCLGU75C10F205X", "", "", "", request, CancellationToken.None, "", "", false);

                if (esitoVerifica.IsOk)
                {
                    CUtility.CaronteMessageBox($"Test completato con successo, {request.Count} richieste effettuate", "Test verifiche catasto", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    CUtility.CaronteMessageBox($"Errore durante il test: " + esitoVerifica.descrizione, "Test verifiche catasto", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                Debugger.Break();

                #endregion

                #endregion
            }
            catch (Exception ex)
            {
                CUtility.CaronteMessageBox($"Errore imprevisto in {CUtility.GetFunzioneChiamante("testToolStripMenuItem_Click")} {ex}", "Test verifiche catasto", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void MostraNascondiBottoneBarraAlto(Control pButton, bool pMostra)
        {
            // Finds the button's column and hides or shows it by moving the controls after that
            // column.
            TableLayoutPanelCellPosition pos = tlpBarraPulsantiAlto.GetPositionFromControl(pButton);

            if (!pMostra)
            {
                NascondiPulsante(tlpBarraPulsantiAlto, pos.Column);
            }
            else
            {
                MostraPulsante(tlpBarraPulsantiAlto, pos.Column);
            }

        }

        private void ConfiguraTableLayoutPanel()
        {
            // Adds one column and inserts a 100 percent style at index 0, then sets every other
            // column to AutoSize. Example: 8 columns become 9; column 0 takes all the spare width,
            // and the other columns are only as wide as their content.
            tlpBarraPulsantiAlto.ColumnCount = tlpBarraPulsantiAlto.ColumnCount + 1;

            tlpBarraPulsantiAlto.ColumnStyles.Insert(0, new ColumnStyle(SizeType.Percent, 100F));

            for (int i = 1; i < tlpBarraPulsantiAlto.ColumnCount; i++)
            {
                tlpBarraPulsantiAlto.ColumnStyles[i].SizeType = SizeType.AutoSize;
            }
        }

        /// <summary>
        /// Hides the control at the column, then moves every later control one column left.
        /// Example: hiding column 3 of 7 moves the controls at columns 4, 5 and 6 to 3, 4 and 5.
        /// </summary>
        private void NascondiPulsante(TableLayoutPanel tlp, int colonna)
        {
            // Nascondi il controllo nella colonna specificata
            var controlloDaNascondere = tlp.GetControlFromPosition(colonna, 0);
            if (controlloDaNascondere != null)
            {
                controlloDaNascondere.Visible = false;
            }

            // Sposta i controlli successivi di una posizione a sinistra
            for (int i = colonna + 1; i < tlp.ColumnCount; i++)
            {
                var controlloDaSpostare = tlp.GetControlFromPosition(i, 0);
                if (controlloDaSpostare != null)
                {
                    tlp.SetColumn(controlloDaSpostare, i - 1);
                }
            }
        }

        /// <summary>
        /// Shows the control at the column, then walks from the right and moves each control one
        /// column right. Example: with 7 columns and column 3, the controls at 5, 4 and 3 move to
        /// 6, 5 and 4, including the control found at column 3 itself.
        /// </summary>
        private void MostraPulsante(TableLayoutPanel tlp, int colonna)
        {
            // Mostra il controllo nella colonna specificata
            var controlloDaMostrare = tlp.GetControlFromPosition(colonna, 0);
            if (controlloDaMostrare != null)
            {
                controlloDaMostrare.Visible = true;
            }

            // Sposta i controlli successivi di una posizione a destra
            for (int i = tlp.ColumnCount - 1; i > colonna; i--)
            {
                var controlloDaSpostare = tlp.GetControlFromPosition(i - 1, 0);
                if (controlloDaSpostare != null)
                {
                    tlp.SetColumn(controlloDaSpostare, i);
                }
            }
        }

        private void pnlCollapse_DoubleClick(object sender, EventArgs e)
        {
            // A double-click toggles the collapsed state of the operations column.
            splitPanelBottoni.Collapsed = !splitPanelBottoni.Collapsed;
        }

        private void svuotaCompletamenteLarchivioFattureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Asks first, since the deletion cannot be undone; only a Yes empties the invoice and
            // attachment archive.
            if (CUtility.CaronteMessageBox("Vuoi eliminare tutto l'archivio delle fatture e degli allegati prima di procedere ?" + "\n\n" + "Attenzione!! Procedendo non sarà più possibile recuperare questi dati",
                            "Elimina archivio fatture", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                TestScrapingLauncher.Classi.CLiteDB.SvuotaArchivioFattureEAllegati(true);
            }
        }

        private async void cmdArchivioFatture_Click(object sender, EventArgs e)
        {
            // Requires the archiving option. A licensed profile is then chosen and its stored
            // invoices are shown.
            if (AppCaronte.Session.settings.AttivaArchiviazioneFatture == false)
            {
                CUtility.CaronteMessageBox("L'archiviazione delle fatture non è attiva." + "\n" + "Per attivarla, vai nelle impostazioni dell'applicazione.",
                    "Archivio Fatture",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            //Prendo profilo di default
            CConfigurazioneProfiloCaronte profilo = await this.GetProfiloLicenziato(this);

            if (profilo != null)
            {
                using (UcConsultazioneFatture frmMostraFatture = new UcConsultazioneFatture(this, OperazioniDisponibiliEnum.downloadFattureElettroniche, this))
                {
                    await frmMostraFatture.MostraForm(profilo);
                }
            }
        }

        private void menuContestualeDebug_Opening(object sender, CancelEventArgs e)
        {

        }
        private async void convertiXmlFatturaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Crea un'istanza del convertitore
            CConvertitoreFileFattura convertitore = new CConvertitoreFileFattura();

            // Crea un'istanza di OpenFileDialog
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // Configura il dialogo per filtrare solo per file XML
            openFileDialog.Filter = "File XML|*.xml";

            // Mostra il dialogo e verifica se l'utente ha premuto OK
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Chiama il metodo di conversione con il percorso del file selezionato
                var risultato = await convertitore.ConvertXMLtoPdf(openFileDialog.FileName);

                // Mostra il risultato della conversione
                if (risultato.IsErrore)
                {
                    CUtility.CaronteMessageBox("Errore durante la conversione: " + risultato.descrizione, "Conversione fallita", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    CUtility.CaronteMessageBox("Conversione completata con successo. Il file PDF è stato salvato nella stessa cartella del file XML.", "Conversione riuscita", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components, including the tooltip added to them in the
            // constructor, before the base form releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

}
