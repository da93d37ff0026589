/*
 * Runs one user-launched operation from choice to closing: a static factory maps an operation enum
 * to a derived class and fills in its name, type, parameters, settings and main form. Esegui then
 * follows a fixed order of steps: default and last-used parameters, profile choice, the
 * BeforeChoosingSubjects event, subject choice, extra parameters and saving them, then a loop over
 * profiles. For each profile the loop runs the demo check, credentials, a new cancellation token,
 * pre-launch checks and folder preparation, and then the sync or async operation. The steps share
 * state through instance fields that earlier steps fill and later ones read, and derived classes
 * change behaviour by overriding the virtual hooks. OnChiusura runs in Esegui's finally block on
 * every exit path.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TestScrapingLauncher;
using TestScrapingLauncher.Classi;

namespace SolteDex.Classi
{
    /// <summary>
    /// Base of every operation that IstanziaOperazione can return; a derived class supplies the
    /// real work through OperazioneSync or OperazioneAsync and may override the selection,
    /// parameter and check hooks.
    /// </summary>
    public class CLancioOperazioneBase
    {

        /// <summary>
        /// Stays null until CaricaUltimiParametriLancio finds a stored entry or
        /// SalvataggioUltimiParametriLancio assigns one; while it is non-null, its profile names
        /// and tax codes preselect items in the choice dialogs.
        /// </summary>
        protected CUltimiParametriLancio ultimiParametriLancio;
        /// <summary>
        /// Reset to false at the start of every Esegui run; nothing in this class sets it to true.
        /// </summary>
        protected Boolean almenoUnFile = false;

        //Per evitare che lo stesso form venga richiamato per eseguire due operazioni diverse nello stesso momento
        private static int OperazioniInEsecuzione = 0;

        /// <summary>
        /// Key into settings.dictUltimiParametriLancio and the operation passed to license checks
        /// and dialogs, so each operation type keeps its own last-used parameters.
        /// </summary>
        public OperazioniDisponibiliEnum TipoOperazione { get; set; }

        protected CParametriLancioOperazioneBase ParametriLancio { get; set; }

        /// <summary>
        /// The 'as' cast yields null when ParametriLancio is null or is not a T, so callers must
        /// check the result.
        /// </summary>
        protected T? GetParametriLancio<T>() where T : CParametriLancioOperazioneBase
        {
            return ParametriLancio as T;
        }

        /// <summary>
        /// Setting parameters before Esegui makes Esegui skip IstanziaParametriDefault, because it
        /// only builds defaults when ParametriLancio is null.
        /// </summary>
        public void SetParametriLancio<T>(T parametri) where T : CParametriLancioOperazioneBase
        {
            ParametriLancio = parametri;
        }

        //Parametri del costruttore 
        protected CConfigurazione settings { get; set; }

        /// <summary>
        /// The main form through which this class does almost all UI work; it must be set before
        /// Esegui, because Esegui's catch and finally blocks also call it.
        /// </summary>
        protected TestScrapingLauncher.Forms.FrmIniziale formRef { get; set; }

        /// <summary>
        /// Assigned only through SetBrowserHost; no code in this class reads it.
        /// </summary>
        protected MelreRenDLL.IBrowserHost BrowserHost { get; set; }

        public void SetBrowserHost(MelreRenDLL.IBrowserHost pBrowserHost)
        {
            BrowserHost = pBrowserHost;
        }

        /// <summary>
        /// Taken from the subject dialog's Verifica flag; when true, the spinner text becomes
        /// "Verifica (name)".
        /// </summary>
        protected Boolean soloVerifica { get; set; } = false;

        /// <summary>
        /// A new source is made for each profile in Esegui and also handed to the form and its
        /// browser window, so the form's stop command can cancel the current profile.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource { get; set; }

        /// <summary>
        /// Rebuilt for each profile by ElaboraCredenziali and then passed to OperazioneSync or
        /// OperazioneAsync.
        /// </summary>
        protected CCredenzialiCorrenti credenzialiCorrenti { get; set; }

        /// <summary>
        /// Recreated for each profile by IstanziaOggettoProgress; a Progress&lt;T&gt; posts its
        /// callback to the synchronization context that was current when it was built.
        /// </summary>
        protected Progress<CProgressoElaborazione> progress { get; set; }

        /// <summary>
        /// When false, MostraNascondiSpinner returns at once and never shows or hides the form's
        /// spinner.
        /// </summary>
        public Boolean MostraSpinnerDuranteElaborazione { get; set; } = true;

        protected Object DatiAggiuntivi { get; set; }

        // Delegate for the event
        public delegate Task BeforeChoosingSubjectsEventHandler(object sender, BeforeChoosingSubjectsEventArgs e);

        // Event declaration
        public event BeforeChoosingSubjectsEventHandler BeforeChoosingSubjects;

        /// <summary>
        /// Set only in the multi-profile branch of SceltaProfili, from the dialog's cancel flag;
        /// the single-profile path leaves it as it was.
        /// </summary>
        public Boolean OperazioneAnnullataDaUtente { get; set; } = false;

        // Method to raise the event
        // Method to raise the event and get the result
        protected virtual async Task<BeforeChoosingSubjectsEventArgs> OnBeforeChoosingSubjects()
        {
            // A fresh args object is returned even when nobody subscribes, so Cancel then keeps
            // its default value.
            BeforeChoosingSubjectsEventArgs args = new BeforeChoosingSubjectsEventArgs();
            // Calling Invoke on a multicast delegate that returns Task gives back only the last
            // handler's Task, so only that handler is awaited before Cancel is read.
            if (BeforeChoosingSubjects != null)
                await BeforeChoosingSubjects.Invoke(this, args);
            return args;
        }




        /// <summary>
        /// Not called by Esegui; CheckOperazioneInCorso calls it after finding no operation in
        /// progress.
        /// </summary>
        protected static void IncrementaNrOperazioneInEsecuzione()
        {
            OperazioniInEsecuzione++;
        }

        /// <summary>
        /// Esegui calls this in each profile's finally block.
        /// </summary>
        protected static void DecrementaNrOperazioneInEsecuzione()
        {
            // The guard keeps the count at zero or above when decrements outnumber increments.
            if (OperazioniInEsecuzione > 0)
                OperazioniInEsecuzione--;
        }

        // Nome dell'operazione per comporre vari messaggi all'utente
        public string NomeOperazione { get; set; } = "Operazione non definita";

        /// <summary>
        /// Filled by SceltaProfili, by appending the single profile or by replacing the list with
        /// the dialog's choice; Esegui loops over it, and its first entry is remembered on the
        /// form.
        /// </summary>
        protected List<TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte> profiliDaElaborare = new List<TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte>();
        /// <summary>
        /// Replaced by the subject dialog when subject choice is enabled and otherwise left empty;
        /// ElaboraCredenziali filters it by profile name.
        /// </summary>
        protected List<CSoggettoFiscale> listaSoggettiFiscaliDaElaborare = new List<CSoggettoFiscale>();
        /// <summary>
        /// Replaced by OttieniParametriAggiuntivi; it provides the download folder and the
        /// per-subject folder flag, and it is copied into the last-used parameters.
        /// </summary>
        protected CRispostaParametriLancio parametriLancioAggiuntivi = new CRispostaParametriLancio();

        /// <summary>
        /// Protected, so only derived classes can be built; IstanziaOperazione then fills in the
        /// injected members.
        /// </summary>
        protected CLancioOperazioneBase() { }

        /// <summary>
        /// Created anew at the start of Esegui; SceltaProfili, SceltaSoggettiFiscali and
        /// ElaboraCredenziali write failures into it, so those methods need it to be set first.
        /// </summary>
        protected CEsitoOperazione esitoGenerale { get; set; }

        /// <summary>
        /// Factory that turns an enum value into a configured operation; it returns null when no
        /// class handles the value, after showing a "non ancora implementata" box.
        /// </summary>
        public static CLancioOperazioneBase IstanziaOperazione(String pNomeOperazione, OperazioniDisponibiliEnum pTipoOperazione, CParametriLancioOperazioneBase parametriLancio, CConfigurazione pSettings, TestScrapingLauncher.Forms.FrmIniziale pFormRef)
        {
            CLancioOperazioneBase retOperazione = null; ;
            // Each case creates one derived class; associaSDIVerifica and associaSDIAssocia share
            // a class, which can tell them apart later through TipoOperazione.
            switch (pTipoOperazione)
            {
                // nonDefinito throws instead of falling through to the not-implemented path, so
                // the caller gets an exception rather than a message box.
                case OperazioniDisponibiliEnum.nonDefinito:
                    throw new ArgumentNullException("Non è stato specificato il tipo di operazione da eseguire!");
                case OperazioniDisponibiliEnum.downloadFattureElettroniche:
                    retOperazione = new CLFatture();
                    break;
                case OperazioniDisponibiliEnum.attivazioneSoggettiFiscali:
                    retOperazione = new CLAssociazione();
                    break;
                case OperazioniDisponibiliEnum.downloadTributiF24:
                    retOperazione = new CLDatiF24();
                    break;
                case OperazioniDisponibiliEnum.attivazioneDeleghe:
                    retOperazione = new CLAttivaDeleghe();
                    break;
                case OperazioniDisponibiliEnum.certificazioniAU:
                    retOperazione = new CLCertificazioniCU();
                    break;
                case OperazioniDisponibiliEnum.verificaDurc:
                    retOperazione = new CLVerificaDurc();
                    break;
                case OperazioniDisponibiliEnum.h24:
                    retOperazione = new CLH24();
                    break;
                case OperazioniDisponibiliEnum.duvri:
                    retOperazione = new CLDuvri();
                    break;
                case OperazioniDisponibiliEnum.privacy:
                    retOperazione = new CLPrivacy();
                    break;
                case OperazioniDisponibiliEnum.vmeet:
                    retOperazione = new CLVMeet();
                    break;
                case OperazioniDisponibiliEnum.rilevatorePresenze:
                    retOperazione = new CLQRTIME();
                    break;
                case OperazioniDisponibiliEnum.invioFileTelematici_770_CU_CS:
                    retOperazione = new CLFiscali();
                    break;
                case OperazioniDisponibiliEnum.cedFiscale:
                    retOperazione = new CLCedFiscale();
                    break;
                case OperazioniDisponibiliEnum.invioModelloA56:
                    retOperazione = new CLInvioModelloAA56();
                    break;
                case OperazioniDisponibiliEnum.postalizzazione:
                    retOperazione = new TestScrapingLauncher.Classi.Operazioni.CLPostalizzazione();
                    break;
                case OperazioniDisponibiliEnum.verificaCatasto:
                    retOperazione = new CLMRDOC();
                    break;
                case OperazioniDisponibiliEnum.ced:
                    retOperazione = new CLCed();
                    break;
                case OperazioniDisponibiliEnum.verificheCatastoObridex:
                    retOperazione = new CLVerificheCatasto();
                    break;
                case OperazioniDisponibiliEnum.durcDaInail:
                    retOperazione = new CLDurcDaInail();
                    break;
                case OperazioniDisponibiliEnum.associaSDIVerifica:
                case OperazioniDisponibiliEnum.associaSDIAssocia:
                    retOperazione = new TestScrapingLauncher.Classi.Operazioni.CLAssociaSDIVerificaAssocia();
                    break;
                case OperazioniDisponibiliEnum.file770toCsv:
                    retOperazione = new CL770toCsv();
                    break;

                case OperazioniDisponibiliEnum.cambiaPassword:
                    retOperazione = new TestScrapingLauncher.Classi.Operazioni.CLCambioPassword();
                    break;

                case OperazioniDisponibiliEnum.downloadBPIOLPoste:
                    retOperazione = new CLDownloadPosteBPIOL();
                    break;

                case OperazioniDisponibiliEnum.importaDatiGPT:
                    retOperazione = new CLChatGpt();
                    break;

                case OperazioniDisponibiliEnum.maintego:
                    retOperazione = new CLMaintego();
                    break;

                case OperazioniDisponibiliEnum.mykeys:
                    retOperazione = new CLMyKeys();
                    break;

                case OperazioniDisponibiliEnum.Crea770DaScraping:
                    retOperazione = new TestScrapingLauncher.Classi.Operazioni.CL770DaScraping();
                    break;



                // segnalaErrore and pec, like any enum value with no case here, leave
                // retOperazione null and take the not-implemented path below.
                case OperazioniDisponibiliEnum.segnalaErrore:
                    break;

                case OperazioniDisponibiliEnum.pec:
                    break;
            }
            // The null result is returned as it is after this, so callers must check for null
            // before calling Esegui.
            if (retOperazione == null)
            {
                CUtility.CaronteMessageBox($"{pNomeOperazione} non ancora implementata!",
                    "Attenzione", MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                // The last argument is the first profile from the session settings, or null when
                // that list is empty, because FirstOrDefault is used.
                TestScrapingLauncher.Classi.CComuniStatiche.ApriUrlVideoDemo("https://www.vendor.example/blog/",
                                                                       pFormRef, pFormRef,
                                                                       OperazioniDisponibiliEnum.nonDefinito,
                                                                       TestScrapingLauncher.Classi.AppCaronte.Session.settings.lstProfili.FirstOrDefault());

            }
            // Copies in the values that Esegui and its steps depend on; settings and formRef are
            // read without null checks later.
            if (retOperazione != null)
            {
                retOperazione.NomeOperazione = pNomeOperazione;
                retOperazione.TipoOperazione = pTipoOperazione;
                retOperazione.ParametriLancio = parametriLancio;
                retOperazione.settings = pSettings;
                retOperazione.formRef = pFormRef;
            }

            return retOperazione;
        }

        /// <summary>
        /// The base check only validates the insertion date of demo profiles, so a non-demo profile
        /// always passes unless a derived class adds checks.
        /// </summary>
        public virtual CEsitoOperazione VerificaPreLancio(TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione retValue = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, "");
            if (pProfilo.demo)
                retValue = VerificaDataInserimentoClienteDemo(pProfilo);

            return retValue;
        }

        //Se presente nel dictionary ultimi parametri di lancio ne popola la proprietà ultimiParametriLancio
        // delegando a classi derivate la specifica ridefinizione nell'ovveride di
        //ModificaParametriLancio
        protected virtual void ModificaParametriLancio()
        {

        }

        /// <summary>
        /// Esegui runs this after ModificaParametriLancio, so a derived change to
        /// UtilizzaUltimiParametriLancio takes effect; ParametriLancio must be non-null here.
        /// </summary>
        protected virtual void CaricaUltimiParametriLancio()
        {
            if (ParametriLancio.UtilizzaUltimiParametriLancio && settings.dictUltimiParametriLancio.ContainsKey(TipoOperazione))
            {
                ultimiParametriLancio = settings.dictUltimiParametriLancio[TipoOperazione];
            }
        }

        /// <summary>
        /// Source of profiles for SceltaProfili, which calls it several times; overrides can narrow
        /// the list, and its Count decides whether a dialog is shown.
        /// </summary>
        protected virtual List<TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte> GetListaProfili()
        {
            return settings.lstProfili;
        }

        /// <summary>
        /// Returns false to stop Esegui; on success profiliDaElaborare holds at least one profile.
        /// </summary>
        protected virtual async Task<Boolean> SceltaProfili()
        {
            // With exactly one profile no dialog appears, and only a license check stands between
            // it and the run.
            if (GetListaProfili().Count == 1)
            {
                var profilo = GetListaProfili()[0];
                // Demo profiles skip the license check here; VerificaPreLancio and CosaFareSeDemo
                // handle them later.
                if (!profilo.demo && !profilo.gestoreLicenza.OperazioneConsentita(TipoOperazione, profilo))
                {
                    //Non ha la licenza per questa operazione. Informo l'utente
                    var servizi = CGestoreLicenze.getServiziNecessariPerOperazione(TipoOperazione, profilo);
                    // For example, services "A" and "B" give "A,\n\r B".
                    String stringaServizi = String.Join(",\n\r ", servizi.ToArray());
                    CEsitoOperazione EsitoNoLicenza = new CEsitoOperazione();
                    EsitoNoLicenza.esito = EsitoOperazioneEnum.Errore;
                    EsitoNoLicenza.codiceErrore = TipoErroreEnum.Licenza;
                    EsitoNoLicenza.titolo = "Servizi non attivati";
                    // One brand gets a Yes/No box that offers to request activation; every other
                    // brand gets an OK-only box that points to the affiliate.
                    if (TestScrapingLauncher.Classi.AppCaronte.Session.Brand == TestScrapingLauncher.Classi.EnumBrandSoftware.DalriNixLab)
                    {
                        EsitoNoLicenza.descrizione = $"Impossibile procedere in quanto il profilo utente non ha la licenza per " +
                                   $"l'utilizzo di questa funzione.\n\r\n\r" +
                                   $"E' necessario acquistare la licenza " +
                                   $"d'uso dei seguenti servizi:\n\r\n\r {stringaServizi} \n\r\n\r" +
                                   $"Vuoi richiedere l'attivazione di questi servizi?";

                        // When the box returns true, an activation request is started for this
                        // profile and operation; the method still returns false afterwards.
                        if (CUtility.CaronteMessageBox(EsitoNoLicenza.descrizione, EsitoNoLicenza.titolo, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                        {
                            await TestScrapingLauncher.Classi.CComuniStatiche.RichiediAttivazioneServiziTramiteOrdine(formRef, this, profilo, TipoOperazione);
                        }
                    }
                    else
                    {
                        EsitoNoLicenza.descrizione = $"Impossibile procedere in quanto il profilo utente non ha la licenza per " +
                                   $"l'utilizzo di questa funzione.\n\r\n\r" +
                                   $"E' necessario acquistare la licenza " +
                                   $"d'uso dei seguenti servizi:\n\r\n\r {stringaServizi} \n\r\n\r" +
                                   $"Per informazioni rivolgiti al tuo affiliato.";
                        CUtility.CaronteMessageBox(EsitoNoLicenza.descrizione, EsitoNoLicenza.titolo, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // esitoGenerale is not written on this path, so Esegui returns its initial OK
                    // result even though nothing ran.
                    return false;
                }
                profiliDaElaborare.Add(profilo);

            }
            else
            {
                //Mostro le credenziali configurate per la scelta del profilo utente da usare
                using (TestScrapingLauncher.UcSceltaProfili frmSceltaProfili = new TestScrapingLauncher.UcSceltaProfili(GetListaProfili(), formRef, TipoOperazione, formRef))
                {
                    // Profiles used in the previous run of this operation type are preselected.
                    if (ultimiParametriLancio != null)
                        frmSceltaProfili.listaNomiProfiliDaPreSelezionare = ultimiParametriLancio.listaNomiProfili;

                    // Single selection unless the parameters allow several profiles; SoloCaf
                    // limits the list to CAF profiles.
                    frmSceltaProfili.SceltaUnicoElemento = !ParametriLancio.AbilitaProfiliMultipli;
                    frmSceltaProfili.SoloCaf = ParametriLancio.SoloProfiliCaf;

                    //Ritorna il profilo selezionato tra quelli mostrati
                    profiliDaElaborare = await frmSceltaProfili.MostraForm(TipoOperazione);
                    // Read before the empty check, so a cancelled dialog that returns nothing is
                    // both flagged here and reported as an error below.
                    OperazioneAnnullataDaUtente = frmSceltaProfili.SceltaAnnullataDaUtente;

                    // An empty choice becomes an error in esitoGenerale, and Esegui returns that
                    // error.
                    if (profiliDaElaborare.Count == 0)
                    {
                        esitoGenerale.esito = EsitoOperazioneEnum.Errore;
                        esitoGenerale.codiceErrore = TipoErroreEnum.Nessuno;
                        esitoGenerale.descrizione = "Impossibile procedere in quanto non sono stati selezionati profili utenti";
                        return false;
                    }
                }
            }
            // Safe to index because both branches reach this point only with at least one profile
            // in the list.
            formRef.UltimoNomeProfiloScelto = profiliDaElaborare[0].nome;
            return true;
        }

        /// <summary>
        /// Returns false to stop Esegui; when subject choice is disabled it returns true and leaves
        /// the subject list as it was.
        /// </summary>
        protected virtual async Task<Boolean> SceltaSoggettiFiscali()
        {
            if (ParametriLancio.AbilitaSceltaCondomini)
            {
                //Mostro la lista dei condomini configurati per la scelta di quali condomini elaborare con l'operazione in corso
                using (TestScrapingLauncher.UcListaSoggettiFiscali frmSceltaCondomini = new TestScrapingLauncher.UcListaSoggettiFiscali(formRef, TipoOperazione, formRef))
                {

                    // The dialog receives every chosen profile, so subjects of several profiles
                    // can be picked in one go; ElaboraCredenziali later splits them by profile
                    // name.
                    frmSceltaCondomini.listaProfili = profiliDaElaborare;
                    frmSceltaCondomini.AttivaSelezione = true;

                    frmSceltaCondomini.AbilitaVerifica = ParametriLancio.AbilitaOperazioneVerifica;
                    frmSceltaCondomini.DisabilitaCondominiSenzaLicenza = ParametriLancio.DisabilitaCondominiSenzaLicenza;
                    frmSceltaCondomini.AbilitaIncollaDaExcel = ParametriLancio.AbilitaIncollaDaExcel;
                    // Each parameter flag maps to one dialog option; single selection unless
                    // multiple subjects are allowed.
                    frmSceltaCondomini.SceltaUnicoElemento = !ParametriLancio.AbilitaCondominiMultipli;


                    // Tax codes from the previous run of this operation type are preselected.
                    if (ultimiParametriLancio != null)
                        frmSceltaCondomini.listaCFSoggettiDaPreSelezionare = ultimiParametriLancio.listaCfSoggetti;

                    // The service check in the dialog is turned off when the session does not
                    // manage licenses or when debug mode is on.
                    frmSceltaCondomini.DisattivaControlloServizi = !TestScrapingLauncher.Classi.AppCaronte.Session.attivaGestioneLicenze
                                                                    || CIstanzaScraping.modalitaDebug;

                    listaSoggettiFiscaliDaElaborare = await frmSceltaCondomini.MostraForm();

                    // An empty selection becomes an error in esitoGenerale, and soloVerifica is
                    // then not updated.
                    if (listaSoggettiFiscaliDaElaborare.Count == 0)
                    {
                        esitoGenerale.esito = EsitoOperazioneEnum.Errore;
                        esitoGenerale.codiceErrore = TipoErroreEnum.Nessuno;
                        esitoGenerale.descrizione = "Impossibile procedere in quanto non sono stati selezionati i soggetti fiscali su cui operare";
                        return false;
                    }
                    soloVerifica = frmSceltaCondomini.Verifica;
                }
            }
            return true;
        }

        /// <summary>
        /// Called by Esegui just before ElaboraCredenziali for the same profile.
        /// </summary>
        protected virtual void PreElaboraCredenziali(TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte profilo)
        {
            //Di default non fa nulla
        }

        /// <summary>
        /// Builds the credentials for one profile: it gathers that profile's subjects, checks the
        /// AdE login data when the operation needs it, picks the login mode, shows per-subject
        /// errors, and fails when no usable subject remains. Esegui only goes on when Esito.esito
        /// is OK.
        /// </summary>
        protected virtual async Task<CCredenzialiCorrenti> ElaboraCredenziali(TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte profilo)
        {
            //settaggio delle credenziali per l'accesso 
            CCredenzialiCorrenti credenziali = new CCredenzialiCorrenti(profilo);

            // A new list for each call, so subjects from an earlier profile do not carry over.
            credenziali.listaCFPivaSoggettiFiscali = new List<string>();
            foreach (CSoggettoFiscale soggetto in listaSoggettiFiscaliDaElaborare)
            {
                // Matching by name means each profile's run gets only the subjects chosen under
                // that profile.
                if (soggetto.nomeProfilo == profilo.nome)
                {
                    String CFPiva = soggetto.getPivaCFInBaseATipo();
                    // A subject with neither a tax code nor a VAT number is logged as a
                    // per-subject error and left out of both lists, without stopping the others.
                    if (String.IsNullOrEmpty(CFPiva))
                    {
                        credenziali.Esito.AggiungiEsitoSoggetto(soggetto.nome, EsitoOperazioneEnum.Errore, TipoErroreEnum.Nessuno, "Non sono stati specificati nè Codice Fiscale nè Partita Iva per il soggetto fiscale: " + soggetto.nome);
                    }
                    else
                    {
                        credenziali.listaCFPivaSoggettiFiscali.Add(CFPiva);
                        credenziali.listaSoggettiFiscali.Add(soggetto);
                    }

                }
            }

            // Operations that don't need AdE credentials return here and skip the credential
            // check, the error dialog and the empty-subject check below.
            if (!ParametriLancio.RichiedeCredenzialiAde)
                return credenziali;

            // The user, password and pin fields are checked only when the profile uses neither
            // SPID nor CAF access.
            if (!profilo.usa_SPID && !profilo.accedi_tramite_caf)
            {
                //Su profililo specificato non sono state configurate le credenziali per l'accesso
                String MessaggioNoCredenziali = $"Per questa operazione è necessario\n" +
                    $"che nel profilo utente selezionato\n\n" +
                    $"({profilo.nome})\n\n" +
                    $"siano state indicate le credenziali per accedere\n" +
                    $"al proprio account dell'Agenzia delle Entrate.\n\n" +
                    $"In particolare: codice fiscale o nome utente, password e codice pin\n\n" +
                    $"Impossibile procedere.";

                // Only exact empty strings count as missing; for example, user "x", password ""
                // and pin "1" give vuoti = true.
                Boolean vuoti = profilo.utente == "" || profilo.password == "" || profilo.pin == "";
                if (this.ParametriLancio.RichiediCodiceFiscale)
                {
                    vuoti = vuoti || profilo.codice_fiscale == "";
                    MessaggioNoCredenziali += ", codice fiscale";
                }

                if (vuoti)
                {

                    // Newlines are turned into spaces so the log shows one line, while the message
                    // box keeps the layout.
                    Logga(MessaggioNoCredenziali.Replace("\n", " "), Color.Red);
                    CUtility.CaronteMessageBox(MessaggioNoCredenziali, "Non presenti credenziali AdE", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Valide is set to false and an error sub-result is added before returning,
                    // without showing the per-subject error list.
                    credenziali.Valide = false;
                    credenziali.Esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Non specificate credenziali Agenzia delle entrate."), true);
                    return credenziali;
                }
            }
            // CAF access replaces personal login data: user, password and pin are blanked and the
            // secret code comes from a stored default.
            if (profilo.accedi_tramite_caf)
            {
                credenziali.pUserName = "";
                credenziali.pPassword = "";
                credenziali.pCodPin = "";
                credenziali.pCodiceSegreto = CUtility.Base64Decode(CDefaultUserData.COD_SEG);
            }
            // SPID is chosen only when CAF is off, so CAF wins when a profile has both flags.
            if (profilo.usa_SPID && !profilo.accedi_tramite_caf)
            {
                credenziali.tipoLogin = TipoLoginEnum.Spid;
            }


            // Subjects dropped for missing identifiers are shown to the user before going on.
            if (credenziali.Esito.listaEsitiSoggetti.Count > 0)
            {
                //Esiti dei controlli dei soggetti fiscali
                using (TestScrapingLauncher.UcListaEsiti frmMostraEsiti = new TestScrapingLauncher.UcListaEsiti(formRef, TipoOperazione, formRef))
                {
                    await frmMostraEsiti.MostraEsiti(credenziali.Esito);
                }
            }
            // When no subject of this profile is usable, the error goes both into the credentials
            // result, which makes Esegui skip the profile, and into esitoGenerale under the
            // profile name.
            if (credenziali.listaCFPivaSoggettiFiscali.Count == 0)
            {
                credenziali.Esito.esito = EsitoOperazioneEnum.Errore;
                credenziali.Esito.codiceErrore = TipoErroreEnum.Nessuno;
                credenziali.Esito.descrizione = "Non sono stati selezionati soggetti fiscali per i quali estrarre i dati per il profilo: " + profilo.nome;
                Logga(credenziali.Esito.descrizione, Color.Red);
                esitoGenerale.AggiungiEsitoSoggetto(profilo.nome, credenziali.Esito.esito,
                    credenziali.Esito.codiceErrore,
                    credenziali.Esito.descrizione, true);
                return credenziali;
            }

            return credenziali;
        }

        /// <summary>
        /// Called for each profile right before the operation runs, so progress reports go back to
        /// the context that was current in Esegui and reach the form there.
        /// </summary>
        protected virtual void IstanziaOggettoProgress()
        {
            progress = new Progress<CProgressoElaborazione>((x) =>
            {
                formRef.NotificaProgressoElaborazione(x.PercentualeAvanzamento, x.NumeroElemento, x.TotaleElementi, x.MessaggioDaFormattare, x.MessaggioPersonalizzato);
            });
        }

        /// <summary>
        /// Spinner text is the operation name, wrapped as "Verifica (name)" when soloVerifica is
        /// true.
        /// </summary>
        protected void MostraNascondiSpinner(bool pMostra)
        {
            if (!MostraSpinnerDuranteElaborazione)
                return;
            String testo = NomeOperazione;
            if (soloVerifica)
                testo = "Verifica (" + NomeOperazione + ")";

            formRef.MostraNascondiSpinner(pMostra, testo);
        }



        /// <summary>
        /// Resets the form's spinner, stop command and progress, then raises Chiusura.
        /// </summary>
        protected virtual void OnChiusura()
        {
            MostraNascondiSpinner(false);
            formRef.AbilitaDisabilitaComandoInterrompi(false);
            formRef.ResettaProgressoElaborazione();
            if (Chiusura != null)
            {
                // With a synchronization context, Chiusura is posted so handlers run after the
                // current work; without one, they run at once on this thread.
                var context = SynchronizationContext.Current;
                if (context != null)
                {
                    context.Post(_ => Chiusura?.Invoke(this, EventArgs.Empty), null);
                }
                else
                {
                    Chiusura?.Invoke(this, EventArgs.Empty);
                }

            }
        }

        // Evento a cui agganciarsi
        public event EventHandler<EventArgs> Chiusura;

        // Logica ASYNC  
        public async Task<CEsitoOperazione> Esegui()
        {

            // The outer try covers the whole run: any exception not caught in a profile becomes an
            // error result and a message box, and the finally block always calls OnChiusura.
            try
            {
                // The browser zoom and the stop command are set up before any step that can return
                // early.
                formRef.FinestraBrowser.ImpostaZoom(0.7);
                formRef.AbilitaDisabilitaComandoInterrompi(true);
                almenoUnFile = false;

                // Every early return below hands back this object, which keeps OK unless a step
                // wrote an error into it.
                esitoGenerale = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, NomeOperazione);
                formRef.SvuotaLog();


                // Defaults are built only when no parameters were injected; the base hook leaves
                // ParametriLancio null, so a derived class must assign it.
                if (ParametriLancio == null)
                    IstanziaParametriDefault();

                // Order matters: derived changes come before loading the last-used parameters, and
                // both come before the dialogs that preselect from them.
                ModificaParametriLancio();
                CaricaUltimiParametriLancio();

                // Lancio elaborazione per ciascun profilo selezionato
                if (!await SceltaProfili())
                {
                    return esitoGenerale;
                }

                // A subscriber can stop the run between profile choice and subject choice by
                // setting Cancel.
                if ((await OnBeforeChoosingSubjects()).Cancel)
                {
                    return esitoGenerale;
                }

                if (!await SceltaSoggettiFiscali())
                {
                    return esitoGenerale;
                }

                // Null from the hook means the user backed out, so the run ends with the current
                // result.
                parametriLancioAggiuntivi = await OttieniParametriAggiuntivi();

                if (parametriLancioAggiuntivi == null)
                {
                    return esitoGenerale;
                }

                // The folder choice from the extra parameters overrides the launch parameter
                // before any profile runs.
                ParametriLancio.UsaSottoCartellaProfilo = parametriLancioAggiuntivi.UsaCartellaProfilo;

                // Choices are saved before the profile loop, so they persist even if every profile
                // fails.
                SalvataggioUltimiParametriLancio();

                CEsitoOperazione contenutoRisposta;

                // Each profile is handled on its own; folder errors and failed credentials skip to
                // the next one, while an exception or Interrompi ends the whole run.
                foreach (TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte profilo in profiliDaElaborare)
                {

                    // Per-profile result; in this class it is used only to report a download
                    // folder error.
                    CEsitoOperazione esitoProfilo = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, NomeOperazione);
                    formRef.AbilitaDisabilitaMostraBrowserInBaseAProfilo(profilo, true);

                    //Verifico se profilo corrente demo: no esecuzione operazione.
                    if (!profilo.demo || CosaFareSeDemo(profilo))
                    {
                        //Accendo il "SPINNER" sul form della LOG
                        MostraNascondiSpinner(true);

                        // Lets the form repaint so the spinner shows before the credential work.
                        formRef.DoEvents();

                        PreElaboraCredenziali(profilo);

                        //Do la possibilità alle varie classi operazioni (compreso la classe base) di ESTRARRE le
                        //proprie informazioni
                        //in base al profilo corrente e di fare vari controlli prima del lancio vero e proprio del processo
                        credenzialiCorrenti = await ElaboraCredenziali(profilo);


                        // Any result other than OK skips this profile without a further message;
                        // the errors were already logged or shown.
                        if (credenzialiCorrenti.Esito.esito == EsitoOperazioneEnum.OK)
                        {
                            // The form's previous source is disposed and replaced, so each profile
                            // gets a token that has not been cancelled.
                            formRef.cancellationTokenSource?.Dispose();
                            cancellationTokenSource = new CancellationTokenSource();
                            
                            // PER USO INTERNO:
                            formRef.cancellationTokenSource = cancellationTokenSource;
                            
                            formRef.FinestraBrowser.SetCancellationToken(formRef.cancellationTokenSource);

                            //Eseguo gli ultimi controlli pre lancio della classe base (verifiche cartelle download)
                            //e quelli delle eventuali derivate
                            if (await formRef.VerificaEInizializzaPreLancio(profilo,
                                                                   OttieniPercorsoCartella(profilo,
                                                                   this.ParametriLancio.UsaSottoCartellaProfilo))
                                && VerificaPreLancio(profilo).esito == EsitoOperazioneEnum.OK)
                            {

                                // CAF profiles switch the browser to CAF credential login before
                                // the run.
                                if (profilo.accedi_tramite_caf)
                                    formRef.FinestraBrowser.GestoreBrowser.Opzioni.AutenticazioneConCredenzialiCAFBPM = true;

                                // Folder setup happens only for operations that produce files;
                                // other operations go straight to the run.
                                if (ParametriLancio.ProduceFiles)
                                {
                                    // creazione se non già creato e controllo cartelle di download: cartella di lavoro e per il condominio
                                    String cartellaDownload = OttieniPercorsoCartella(profilo, ParametriLancio.UsaSottoCartellaProfilo);
                                    // The browser downloads into the profile folder and, when
                                    // asked, into one subfolder per subject.
                                    formRef.FinestraBrowser.GestoreBrowser.Opzioni.CartellaDownloadFiles = cartellaDownload;
                                    formRef.FinestraBrowser.GestoreBrowser.Opzioni.SeparaInCartellePerCondominio = parametriLancioAggiuntivi.CreaCartellaPerSoggetto;
                                    formRef.FinestraBrowser.GestoreBrowser.Opzioni.SeparaInCartellePerCondominio = parametriLancioAggiuntivi.CreaCartellaPerSoggetto;

                                    // The folder is created before it is checked, so the check
                                    // sees an existing path unless creation failed.
                                    CreaCartellaSeNonEsiste(cartellaDownload);

                                    // The base check returns an empty string, so only an override
                                    // can report errors here.
                                    String erroriPercorso = GetErroriVerificaCartelle(cartellaDownload);
                                    if (erroriPercorso != "")
                                    {
                                        esitoProfilo.esito = EsitoOperazioneEnum.Errore;
                                        esitoProfilo.codiceErrore = TipoErroreEnum.Nessuno;
                                        esitoProfilo.descrizione = $"Errore nell'accesso al percorso {cartellaDownload}. Verificare che esista e, nel caso si tratti di un percorso di rete, che la connessione al server sia funzionante. (Sono state avviate le eventuali connessioni VPN necessarie per raggiungere il server?) " + System.Environment.NewLine + System.Environment.NewLine + $"Dettaglio: {erroriPercorso}";

                                        Logga(esitoProfilo.descrizione, Color.Red);
                                        MostraNascondiSpinner(false);
                                        formRef.AbilitaDisabilitaComandoInterrompi(false);
                                        esitoGenerale.AggiungiEsitoSoggetto(profilo.nome, esitoProfilo.esito,
                                            esitoProfilo.codiceErrore,
                                            esitoProfilo.descrizione, true);
                                        // Marks this profile as failed in the general result and
                                        // moves on to the next profile.
                                        continue;
                                    }
                                }
                                //Eseguo operazione di download per il profilo selezionato
                                DateTime timer = DateTime.Now;

                                MostraNascondiSpinner(true);
                                formRef.AbilitaDisabilitaComandoInterrompi(true);

                                // A new progress object for each profile, built just before the
                                // operation that reports through it.
                                IstanziaOggettoProgress();

                                try
                                {
                                    formRef.AbilitaDisabilitaPanelLog(true);
                                    // Profile switching stays disabled while the operation runs
                                    // and is turned back on in the finally block.
                                    formRef.AbilitaDisabilitaControlliInBaseAProfili(false, true); //Disabilita il cambio profilo durante l'elaborazione

                                    // The sync path runs OperazioneSync on the caller's thread;
                                    // the async path awaits OperazioneAsync and then clears the
                                    // browser's current-operation state.
                                    if (ParametriLancio.ModalitaLancioOperazione == CModalitaLancioOperazioneEnum.Sincrona)
                                    {
                                        contenutoRisposta = OperazioneSync(this.credenzialiCorrenti, profilo);
                                    }
                                    else
                                    {
                                        formRef.FinestraBrowser.SetCancellationToken(formRef.cancellationTokenSource);
                                        contenutoRisposta = await OperazioneAsync(this.credenzialiCorrenti, profilo);
                                        formRef.FinestraBrowser.GestoreBrowser.ResetOperazioneInCorso();
                                    }

                                    // InterpretaRisultatoGenerale returns void, so Esegui
                                    // continues once that method reaches its first await, without
                                    // waiting for it to finish.
                                    InterpretaRisultatoGenerale(contenutoRisposta, profilo);
                                    // Interrompi ends the whole run; the finally block below still
                                    // runs, and so does OnChiusura.
                                    if (esitoGenerale.Interrompi)
                                        return esitoGenerale;

                                    formRef.AbilitaDisabilitaControlliInBaseAProfili(true, true); //Ripristina la possibilita di scelta del profilo
                                }
                                catch (Exception ex)
                                {
                                    // An exception in one profile's operation ends the run, and
                                    // the full exception text goes into the result.
                                    formRef.Logga("Errore imprevisto :" + ex.Message, Color.Red);
                                    esitoGenerale.esito = EsitoOperazioneEnum.Errore;
                                    esitoGenerale.descrizione = $"Errore imprevisto durante l'esecuzione dell'operazione {NomeOperazione} " +
                                                                $"sul profilo {profilo.nome}. Dettaglio errore: {ex}";
                                    return esitoGenerale;
                                }
                                finally
                                {
                                    // Runs after every profile attempt that reached the operation,
                                    // whether it succeeded, stopped or threw, and restores the
                                    // form's controls.
                                    MostraNascondiSpinner(false);
                                    formRef.AbilitaDisabilitaComandoInterrompi(false);
                                    formRef.ResettaProgressoElaborazione();
                                    DecrementaNrOperazioneInEsecuzione();
                                    formRef.AbilitaDisabilitaControlliInBaseAProfili(true, true); //Ripristina la possibilita di scelta del profilo
                                }


                                // Elapsed time in seconds, for example "12.5" for twelve and a
                                // half seconds.
                                formRef.Logga("Fine lavoro. Tempo trascorso = " + (DateTime.Now - timer).TotalSeconds.ToString(), Color.Green);
                            }
                        }
                    }
                    ;
                }
            }
            catch (Exception ex)
            {
                // Needed because the exception may come before esitoGenerale is created.
                esitoGenerale ??= new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, NomeOperazione);
                esitoGenerale.esito = EsitoOperazioneEnum.Errore;
                esitoGenerale.codiceErrore = TipoErroreEnum.Nessuno;
                esitoGenerale.descrizione = $"Errore imprevisto in operazione {NomeOperazione}. Dettagli {ex.Message} {ex.StackTrace}";
                String messaggioErroreImprevisto = $"Errore imprevisto nel lancio dell'operazione\n\n" +
                    $"Dettaglio errore:\n\n{ex.ToString()}";
                formRef.Logga(messaggioErroreImprevisto, Color.Red);
                CUtility.CaronteMessageBox(messaggioErroreImprevisto, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            finally
            {
                // Every path, including early returns and exceptions, ends with spinner reset and
                // the Chiusura event.
                OnChiusura();
            }
            return esitoGenerale;

        }
        //Cartella in cui l'operazione scrive i suoi file
        protected virtual string OttieniPercorsoCartella(CConfigurazioneProfiloCaronte pProfilo,
                        Boolean pUsaSottoCartellaProfilo = true)
        {
            // An empty folder falls back to the user's Windows folder, and that value is written
            // back into the extra parameters.
            if (String.IsNullOrEmpty(parametriLancioAggiuntivi.Cartella))
                parametriLancioAggiuntivi.Cartella = CUtility.GetPercorsoCartellaUtenteWindows();

            // Path.Combine with a single argument returns that path unchanged.
            String retValue = Path.Combine(parametriLancioAggiuntivi.Cartella);
            if (pUsaSottoCartellaProfilo)
            {
                // Spaces in the profile name become underscores; for example, folder C:\Dati and
                // profile "Studio Nord" give C:\Dati\Studio_Nord.
                retValue = Path.Combine(parametriLancioAggiuntivi.Cartella,
                                 pProfilo.nome.Replace(" ", "_").Trim());
            }

            return retValue;
        }

        /// <summary>
        /// Hook for folder checks: a non-empty string is treated as error text for the profile, and
        /// the base version always returns an empty string.
        /// </summary>
        protected virtual string GetErroriVerificaCartelle(string folderName)
        {
            return String.Empty;
        }

        protected virtual void IstanziaParametriDefault()
        {
            //Le sottoclassi che necessitano di ulteriori parametri devono fare l'override di questa funzione per istanziare una propria classe.
            //Es: CUltimiParametriLancioFatture, CUltimiParametriLancioF24 ecc

        }

        /// <summary>
        /// Lets callers get the default parameters without running; the result is null when no
        /// override assigns ParametriLancio.
        /// </summary>
        public CParametriLancioOperazioneBase IstanziaEPrelevaParametriDefault()
        {
            IstanziaParametriDefault();
            return ParametriLancio;
        }

        /// <summary>
        /// The base version returns a new object and never null, so it never stops Esegui.
        /// </summary>
        protected virtual async Task<CRispostaParametriLancio> OttieniParametriAggiuntivi()
        {
            await Task.CompletedTask;
            return new CRispostaParametriLancio();
        }

        /// <summary>
        /// An existing entry for this operation type is reused and the new object is dropped; a
        /// missing entry is added, and either way the entry is then overwritten with the current
        /// choices.
        /// </summary>
        protected virtual void SalvataggioUltimiParametriLancio()
        {
            ultimiParametriLancio = new CUltimiParametriLancio();
            if (!settings.dictUltimiParametriLancio.ContainsKey(TipoOperazione))
            {
                settings.dictUltimiParametriLancio.Add(TipoOperazione, ultimiParametriLancio);
            }
            else
            {
                ultimiParametriLancio = settings.dictUltimiParametriLancio[TipoOperazione];
            }

            CopiaParametriAggiuntiviInUltimi();
        }

        /// <summary>
        /// Copies every remembered field from the extra parameters into the dictionary entry that
        /// SalvataggioUltimiParametriLancio selected.
        /// </summary>
        protected virtual void CopiaParametriAggiuntiviInUltimi()
        {
            ultimiParametriLancio.Anno = parametriLancioAggiuntivi.Anno;
            ultimiParametriLancio.dataDa = parametriLancioAggiuntivi.dallaData;
            ultimiParametriLancio.dataA = parametriLancioAggiuntivi.allaData;
            ultimiParametriLancio.tipoFileF24 = parametriLancioAggiuntivi.tipoFileF24;
            ultimiParametriLancio.Cartella = parametriLancioAggiuntivi.Cartella;
            ultimiParametriLancio.CreaCartellaPerSoggetto = parametriLancioAggiuntivi.CreaCartellaPerSoggetto;
            ultimiParametriLancio.AdesioneAutomatica = parametriLancioAggiuntivi.AdesioneAutomatica;
            ultimiParametriLancio.EscludiSDIDalrinix = parametriLancioAggiuntivi.EscludiSDIDalrinix;
            ultimiParametriLancio.DownloadFile = parametriLancioAggiuntivi.DownloadFile;
            ultimiParametriLancio.VerificaDurc = parametriLancioAggiuntivi.VerificaDurc;
            ultimiParametriLancio.SuddividiPerSDI = parametriLancioAggiuntivi.SuddividiPerSDI;
            ultimiParametriLancio.SalvaPDF = parametriLancioAggiuntivi.SalvaPDF;
            ultimiParametriLancio.Convertip7mInXml = parametriLancioAggiuntivi.Convertip7mInXml;
            ultimiParametriLancio.FattureEmesse = parametriLancioAggiuntivi.FattureEmesse;
            ultimiParametriLancio.CanaleScaricoFatture = parametriLancioAggiuntivi.CanaleScaricoFatture;
            ultimiParametriLancio.UsaCartellaProfilo = parametriLancioAggiuntivi.UsaCartellaProfilo;
            ultimiParametriLancio.ScaricaFileRH = parametriLancioAggiuntivi.ScaricaFileRH;
            ultimiParametriLancio.ScaricaFile896 = parametriLancioAggiuntivi.ScaricaFile896;
            ultimiParametriLancio.ScaricaFilePdfMovimenti = parametriLancioAggiuntivi.ScaricaFilePdfMovimenti;
        }

        /// <summary>
        /// Fails while the shared counter is above zero and otherwise increments it; Esegui does
        /// not call this method, and Esegui's per-profile finally block decrements the counter.
        /// </summary>
        protected virtual CEsitoOperazione CheckOperazioneInCorso()
        {
            CEsitoOperazione retValue = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, "");
            if (OperazioniInEsecuzione > 0)
            {
                retValue.esito = EsitoOperazioneEnum.Errore;
                retValue.descrizione = "C'è già un'operazione/task in corso, attendere che sia terminata.";
                return retValue;
            }

            IncrementaNrOperazioneInEsecuzione();
            return retValue;
        }

        /// <summary>
        /// Hook for sync operations, used when ModalitaLancioOperazione is Sincrona; the base
        /// version returns OK without doing anything.
        /// </summary>
        protected virtual CEsitoOperazione OperazioneSync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione retValue = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, this.NomeOperazione);
            return retValue;
        }

        /// <summary>
        /// Hook for async operations; the base version completes at once with an OK result.
        /// </summary>
        protected virtual async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            await Task.CompletedTask;
            CEsitoOperazione retValue = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, this.NomeOperazione);

            return retValue;
        }

        /// <summary>
        /// Base version only waits briefly; overrides can set esitoGenerale.Interrompi to stop the
        /// remaining profiles.
        /// </summary>
        protected virtual async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            await Task.Delay(10); //COSI PER DIRE
        }

        /// <summary>
        /// CreateDirectory also creates any missing parent folders.
        /// </summary>
        protected void CreaCartellaSeNonEsiste(string pFolderName)
        {
            if (!System.IO.Directory.Exists(pFolderName))
            {
                System.IO.Directory.CreateDirectory(pFolderName);
            }
        }

        //Funzione di logging
        protected void Logga(string pTesto, Color pColore)
        {

            // Invoke runs the log call on the form's UI thread and waits for it, so this can be
            // called from worker threads.
            formRef.getForm().Invoke(new Action(() =>
            {
                formRef.Logga(pTesto, pColore);
            }));
        }

        //Definisce se alcune operazioni sono attive per utenti demo od hanno strutture
        //che impongono diversi set di operazioni eseguibili in corso di launch

        protected virtual Boolean CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            // Base behaviour lets demo profiles run every operation; returning false skips the
            // profile in Esegui without any message.
            return true;
        }

        /// <summary>
        /// Treats an unset or very old insertion date as invalid: DateTime.MinValue or any date on
        /// or before the cutoff in the code gives an error and a message box, while later dates
        /// pass.
        /// </summary>
        private CEsitoOperazione VerificaDataInserimentoClienteDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione retValue = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, "");
            if (pProfilo.data_inserimento == DateTime.MinValue || pProfilo.data_inserimento <= new DateTime(1900, 1, 01))
            {
                retValue.esito = EsitoOperazioneEnum.Errore;
                retValue.descrizione = $"Il profilo selezionato:\n\r\n\r" +
               $"   '{pProfilo.nome}'\n\r" +
               $"   (Codice Licenza {pProfilo.codice_licenza})\n\r\n\r" +
               $"Non ha una data di inserimento valida ({pProfilo.data_inserimento.ToString()}).\n\r" +
               $"Contattare il supporto tecnico per risolvere il problema.";
                CUtility.CaronteMessageBox(retValue.descrizione, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retValue;
        }
    }
}
