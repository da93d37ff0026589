/*
 * Hosts a WebView2 browser in a WinForms window and exposes one entry point per browser-driven
 * job: invoices, F24, delegations, subject association, credential checks, password change,
 * certifications, cadastral checks, SDI association, data import and BPIOL download. Each entry
 * point builds a dedicated gestore object and passes `this` as the IBrowserHost, so the gestore
 * drives the page through the helper methods here, which all forward to the shared
 * CGestoreBrowser. Synchronous variants claim the single operation slot with StartOperazioneSync,
 * pump Windows messages until the gestore's task finishes or is cancelled, and release the slot in
 * finally. Task-returning variants either await the gestore the same way or hand back its task
 * without claiming the slot. Error lists, options, the cancellation source and the
 * running-operation marker live in GestoreBrowser, and most properties here are pass-throughs to
 * it.
 */
using SolteDex.Classi;
using MelreRenDLL;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SolteDex
{
	/// <summary>
	/// Implements IBrowserHost, so every gestore created below receives this form and reaches the
	/// browser, the log writer and the cancellation source through it.
	/// </summary>
	public class FrmEdge : Form, IBrowserHost
	{
		private Panel panel2;
		private Button cmdNaviga;
		private TextBox txtUrl;
		private WebView2 webBrowser;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Reset to an empty string by InizioLavoro together with the error state.
		/// </summary>
		public string ContenutoFile { get; set; }
		public CUtility utility { get; set; }
		/// <summary>
		/// Assigned once in the constructor and never replaced; every forwarding property below
		/// reads or writes through it, so they only work after the constructor has created it.
		/// </summary>
		public CGestoreBrowser GestoreBrowser { get; }

		public bool GestioneCafInterno { get; set; }

		/// <summary>
		/// These properties store nothing in the form itself: reading or writing them changes state
		/// on GestoreBrowser or its Opzioni, which every gestore using this host sees at once.
		/// </summary>
		public bool PresenzaErrori { get => GestoreBrowser.PresenzaErrori; set => GestoreBrowser.PresenzaErrori = value; }
		public List<string> Errori { get => GestoreBrowser.Errori; set => GestoreBrowser.Errori = value; }
		/// <summary>
		/// Checked by OttieniFattureXMLSync, which fills it from the caller's folder only while it
		/// is still empty, and used by AttendiFineDownload as the default save folder.
		/// </summary>
		public string CartellaDownloadFiles { get => GestoreBrowser.Opzioni.CartellaDownloadFiles; set => GestoreBrowser.Opzioni.CartellaDownloadFiles = value; }
		public bool SvuotaCache { get => GestoreBrowser.Opzioni.SvuotaCache; set => GestoreBrowser.Opzioni.SvuotaCache = value; }
		public bool DebugConsole { get => GestoreBrowser.Opzioni.DebugConsole; set => GestoreBrowser.Opzioni.DebugConsole = value; }

		/// <summary>
		/// When true, AttendiFineDownload saves into the folder it is given per call instead of
		/// CartellaDownloadFiles.
		/// </summary>
		public bool SeparaInCartellePerCondominio { get => GestoreBrowser.Opzioni.SeparaInCartellePerCondominio; set => GestoreBrowser.Opzioni.SeparaInCartellePerCondominio = value; }

		/// <summary>
		/// Every entry point sets this from its login type: any value other than
		/// TipoLoginEnum.conCredenziali counts as SPID.
		/// </summary>
		public bool AutenticazioneConSPID { get => GestoreBrowser.AutenticazioneConSPID; set => GestoreBrowser.AutenticazioneConSPID = value; }

		/// <summary>
		/// When true, OttieniFattureXMLSync skips its check for user, password and PIN on
		/// credential logins.
		/// </summary>
		public bool AutenticazioneConCredenzialiCAFBPM { get => GestoreBrowser.Opzioni.AutenticazioneConCredenzialiCAFBPM; set => GestoreBrowser.Opzioni.AutenticazioneConCredenzialiCAFBPM = value; }

		public bool MostraBrowser { get => GestoreBrowser.MostraBrowser; set => GestoreBrowser.MostraBrowser = value; }
		public bool TaskConcluso { get => GestoreBrowser.TaskConcluso; set => GestoreBrowser.TaskConcluso = value; }
		/// <summary>
		/// Read-only view of the source that SetCancellationToken stores in GestoreBrowser; the
		/// wait loops below read it after each entry point has stored the caller's source.
		/// </summary>
		private CancellationTokenSource cancellationToken => GestoreBrowser.cancellationToken;
		public string OperazioneInCorso { get => GestoreBrowser.OperazioneInCorso; set => GestoreBrowser.OperazioneInCorso = value; }
		public string LastLoggedUserName { get; set; } = "";//user usato l'ultima volta per il login.

		public CLogWriter logWriter { get => GestoreBrowser.logWriter; set => GestoreBrowser.logWriter = value; }

		/// <summary>
		/// Copied from the static key on CGestoreBrowser when the form is built; Autorizzazione
		/// accepts it, and AbilitatoUsoCaf accepts only it.
		/// </summary>
		private Guid ChiaveGeco = CGestoreBrowser.ChiaveGeco;

		/// <summary>
		/// Second key that Autorizzazione accepts; AbilitatoUsoCaf does not accept it.
		/// </summary>
		private Guid ChiaveMelreno = Guid.Parse("22222222-2222-2222-2222-222222222222");
		/// <summary>
		/// Filled by the constructor from its string argument; any text that Guid.TryParse rejects,
		/// including an empty string, leaves it at Guid.Empty.
		/// </summary>
		public Guid ChiaveAutorizzazione { get; set; } = Guid.Empty;

		/// <summary>
		/// Passed as the profile type to CGestoreFatture.OttieniFattureXML by both invoice entry
		/// points.
		/// </summary>
		public TipologiaUtenza_Enum TipoProfilo { get; set; } = TipologiaUtenza_Enum.NonDefinito;

		/// <summary>
		/// The order matters: InitializeComponent must create the controls before they are hidden
		/// and wrapped, and GestoreBrowser must exist before logWriter is assigned, because that
		/// property's setter writes into GestoreBrowser.
		/// </summary>
		public FrmEdge(String pChiaveAutorizzazione = "")
		{
			InitializeComponent();
			// visibile solo quando il motore del browser è partito (come in UcBrowser): senza runtime WebView2 il controllo non si disegna
			webBrowser.Visible = false;
			// The control becomes visible only if engine start-up reports success; a failed start
			// leaves it hidden.
			webBrowser.CoreWebView2InitializationCompleted += (s, e) => webBrowser.Visible = e.IsSuccess;
			GestoreBrowser = new CGestoreBrowser(webBrowser);
			// Keeps the address box in step with URL changes that GestoreBrowser reports.
			GestoreBrowser.UrlCambiato += url => txtUrl.Text = url;
			// The window title shows the WebView2 version, which can only be read once the engine
			// has finished initializing.
			GestoreBrowser.InizializzazioneCompletata += ImpostaTitoloForm;

			Guid chiaveIn;
			// For example, the default "" fails to parse and takes the else branch, so the key
			// stays Guid.Empty.
			if (Guid.TryParse(pChiaveAutorizzazione, out chiaveIn)) ChiaveAutorizzazione = chiaveIn;
			else ChiaveAutorizzazione = Guid.Empty;
			
			this.webBrowser.NavigationStarting += WebBrowser_NavigationStarting;
			// CUtility gets this form as its host; the SegnalaAnomalia calls below go through it.
			utility = new CUtility(this);

			// Stored through the forwarding property, so the gestori share this writer via
			// GestoreBrowser.
			logWriter = new CLogWriter("", "");
			// Replaces user closing with hiding, so the same form and browser can be reused for
			// later operations.
			FormClosing += FrmEdge_FormClosing;
		}

		

		/// <summary>
		/// Lets the base class handle the resize first, then writes the new window state to the
		/// console.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Stampa il nuovo stato della finestra
			Console.WriteLine($"OnResize: {WindowState}");
		}

		

		/// <summary>
		/// Raised only through OnLavoroCompletato; nothing in this file calls that method.
		/// </summary>
		public event EventHandler LavoroCompletato; //per uso esterno
		



        /// <summary>
        /// Claims the single operation slot: if GestoreBrowser reports anything other than ok, that
        /// result is returned unchanged and the slot is left as it was; otherwise the description
        /// becomes OperazioneInCorso. Any exception is logged and turned into an error result, so
        /// callers only need to test IsOk.
        /// </summary>
        public CEsitoOperazione StartOperazioneSync(String pDescrizioneOperazione)
		{
			try
			{
				CEsitoOperazione esito = VerificaSeOperazioniInCorso();
				if (esito.esito != EsitoOperazioneEnum.ok) return esito;


				// This is reached only after the check has passed, so a second caller receives the
				// first caller's not-ok result and never overwrites OperazioneInCorso.
				SettaOperazioneInCorso(pDescrizioneOperazione);
				return esito;
			}
			catch (Exception err)
			{
				logWriter.LogWrite($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {err}", LogGravitaEnum.per_utente);

				return CEsitoOperazione<bool>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante("StartOperazioneSync")}' - '{err}'");
			}
		}
		

		/// <summary>
		/// Runs either the list of associated subjects or the invoice download, depending on
		/// pEstraiSoloListaCondomini, and blocks the calling thread until the gestore's task ends
		/// or the caller's source is cancelled.
		/// </summary>
		public CEsitoOperazione OttieniFattureXMLSync(String pUserName, String pPassword, String pCodPin, DateTime pDataDa, DateTime pDataA
														, List<String> pCondomini, List<String> pFiltroPivaFornitore, List<String> pFattureDaEscludere
														, CancellationTokenSource pCancellationToken
														, String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze
														, Int32 pTempoMassimoInattivita = 30
														, List<String> plistaSdiEsclusi = null, Boolean pMostraBrowser = false
														, bool pAdesioneAutomaticaServizio = false, bool pEscludiSDITMax=true, bool pEstraiSoloListaCondomini=false, bool pCreaSottoCartellaCondominio=true, 
															TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali, String pCartellaDownloadFileFatture = "",
															bool pAttivaLogSuFile = true, bool pVerificaCondomini = false)
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			// This call comes before the try on purpose: if the slot is busy the method returns at
			// once, and the finally below does not reset the marker of the operation that is
			// already running.
			CEsitoOperazione esito = StartOperazioneSync(pEstraiSoloListaCondomini ? "Verifica incarichi" : "Scarico fatture AdE");
			if (!esito.IsOk) return esito;

			try
			{

				// Checked inside the try, so a rejected key still releases the slot in finally.
				CEsitoOperazione esitoAutorizzazione = Autorizzazione();
				if (esitoAutorizzazione.esito != EsitoOperazioneEnum.ok)
				{
					return esitoAutorizzazione;
				}

				// Must be stored before any gestore starts, because cancellationToken.Token is
				// read when the task is created.
				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

				// Example: a credential login with AutenticazioneConCredenzialiCAFBPM true and an
				// empty PIN passes this check; the same input with the option false returns the
				// error.
				if (pTipoLogin == TipoLoginEnum.conCredenziali && !AutenticazioneConCredenzialiCAFBPM)
				{
					if (pUserName == "" || pPassword == "" || pCodPin == "")
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Inserire utente,password e codice pin.";
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}
				}

				// Stored in shared state so AttendiFineDownload knows whether to hide the window
				// again after forcing it visible.
				MostraBrowser = pMostraBrowser;
				if (pMostraBrowser)
				{
					ImpostaZoom(0.7);
					this.Show();
				}


				Task<CEsitoOperazione> task;
				// Both gestori are built whatever the mode; the verification one is also read
				// after completion to return its listaCondomini.
				var gestoreVerificaIncarichi = new CGestoreVerificaIncarichi(this);
				var gestoreFatture = new CGestoreFatture(this);

				if (pEstraiSoloListaCondomini)
				{
					logWriter.LogWrite("Inizio Estrazione Soggetti Fiscali associati", LogGravitaEnum.per_utente);
					task = gestoreVerificaIncarichi.VerificaIncarichi(pUserName, pPassword, pCodPin, cancellationToken.Token,
																		pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze,
																		pMostraBrowser, null, null);
				}
				else
				{
                    // A folder already set on the options wins and pCartellaDownloadFileFatture is
                    // then ignored; only when the option is empty is the parameter required. Both
                    // empty gives the error below.
                    if (String.IsNullOrEmpty(CartellaDownloadFiles))
                    {

                        if (pCartellaDownloadFileFatture == "")
                        {
                            risultato.esito = EsitoOperazioneEnum.errore;
                            risultato.descrizione = "Specifica un percorso in cui scaricare le fatture";
                            utility.SegnalaAnomalia(risultato.descrizione);
                            return risultato;
                        }

                        CartellaDownloadFiles = pCartellaDownloadFileFatture;
                    }

                    

                    // Decides, inside AttendiFineDownload, whether files go to
                    // CartellaDownloadFiles or to the per-call folder.
                    SeparaInCartellePerCondominio = pCreaSottoCartellaCondominio;


					logWriter.LogWrite("Inizio Scarico Fatture dalla data " + pDataDa.ToString("dd/MM/yyyy") + " alla data " + pDataA.ToString("dd/MM/yyyy"), LogGravitaEnum.per_utente);


					gestoreFatture.aderisciAutomaticamenteServizio = pAdesioneAutomaticaServizio;
					gestoreFatture.escludiSDITMax = pEscludiSDITMax;
					// In this branch pEstraiSoloListaCondomini is always false, so this flag is
					// set to false here.
					gestoreFatture.estraiSoloCondominiAmministrati = pEstraiSoloListaCondomini;

					task = gestoreFatture.OttieniFattureXML(pUserName, pPassword, pCodPin, pDataDa, pDataA, pCondomini, pFiltroPivaFornitore,
															pFattureDaEscludere, cancellationToken.Token,
															pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, plistaSdiEsclusi, pMostraBrowser, pVerificaCondomini,
															null, TipoProfilo);
				}

				// The loop runs on the caller's thread. Application.DoEvents lets the message loop
				// handle queued WebView2 events and continuations posted to the UI
				// SynchronizationContext while this method waits. It stops when the shared
				// TaskConcluso flag reads true, when the task has completed, or on cancellation.
				while (!TaskConcluso)
				{
					// Cancellation returns an operazioneAnnullata error such as "Operazione
					// 'Scarico fatture AdE' interrotta"; the finally still releases the slot.
					if (cancellationToken != null && cancellationToken.IsCancellationRequested)
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Operazione '" + OperazioneInCorso + "' interrotta";
						risultato.codiceErrore = TipoErroreEnum.operazioneAnnullata;
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}

					Application.DoEvents();

					if (task.IsCompleted)
					{
						logWriter.LogWrite("Fine operazione " + OperazioneInCorso, LogGravitaEnum.dettagliato);
						// IsCompleted is true here, so Result does not block; if the task faulted,
						// Result throws an AggregateException, which leaves the method after
						// finally has reset the slot.
						risultato = task.Result; // Ottiene il risultato	
						// In list mode the list of subjects found by the verification gestore goes
						// back to the caller in datoAggiuntivo.
						if (pEstraiSoloListaCondomini) risultato.datoAggiuntivo = gestoreVerificaIncarichi.listaCondomini;
						break;
					}

				}


				// If TaskConcluso turns true before the task completes, the default result created
				// at the top is what is returned.
				return risultato;
			}
			finally
			{
				// Releases the slot on every path after a successful claim: early validation
				// returns, cancellation, normal end and exceptions.
				ResetOperazioneInCorso();
			}
		}

		/// <summary>
		/// Same claim, poll and release pattern as the invoice method, but the cancellation source
		/// and the start log line come before the authorization check. There is no credential
		/// validation, and MostraBrowser is not stored, only the window shown.
		/// </summary>
		public CEsitoOperazione OttieniFileF24Sync(String pUserName, String pPassword, String pCodPin, string pPIVA, String pCOD_SEG,
														  DateTime pDataDa, DateTime pDataA, TipoFileF24Enum pTipoFileRichiesto,
														  FormatoFile pFormatoRisultato, CancellationTokenSource pCancellationToken,
														  string pUtenteLicenza, string pPasswordLicenza, Boolean pAttivaGestioneLicenze,
														  TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali,
														  Boolean pMostraBrowser = false, bool pAttivaLogSuFile = true, Int32 pTempoMassimoInattivita = 30
														  )
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			CEsitoOperazione esito = StartOperazioneSync("Prelievo dati F24");
			if (!esito.IsOk) return esito;

			try
			{

				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				// OperazioneInCorso already holds "Prelievo dati F24" here, because
				// StartOperazioneSync set it.
				logWriter.LogWrite("Inizio " + OperazioneInCorso + " dalla data " + pDataDa.ToString("dd/MM/yyyy") + " alla data " + pDataA.ToString("dd/MM/yyyy"), LogGravitaEnum.per_utente);


				CEsitoOperazione esitoAutorizzazione = Autorizzazione();
				if (esitoAutorizzazione.esito != EsitoOperazioneEnum.ok)
				{
					return esitoAutorizzazione;
				}


				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

				// The window is shown without changing the zoom level.
				if (pMostraBrowser) this.Show();
				var gestoreF24 = new CGestoreFileF24(this);
				var task = gestoreF24.OttieniFileF24(pUserName, pPassword, pCodPin, pPIVA, pCOD_SEG, pDataDa, pDataA, pTipoFileRichiesto, pFormatoRisultato, cancellationToken.Token,
														 pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser);


				// Same exit conditions as in OttieniFattureXMLSync: TaskConcluso, task completion
				// or cancellation, with DoEvents keeping the message loop alive.
				while (!TaskConcluso)
				{
					if (cancellationToken != null && cancellationToken.IsCancellationRequested)
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Operazione '" + OperazioneInCorso + "' interrotta";
						risultato.codiceErrore = TipoErroreEnum.operazioneAnnullata;
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}

					Application.DoEvents();

					if (task.IsCompleted)
					{
						logWriter.LogWrite("Fine operazione " + OperazioneInCorso, LogGravitaEnum.dettagliato);
						risultato = task.Result; // Ottiene il risultato
						break;
					}

				}


				return risultato;
			}
			finally
			{
				ResetOperazioneInCorso();
			}
		}

		/// <summary>
		/// Prepares and starts the invoice download without claiming the operation slot, without
		/// the authorization check and without setting the download folder; the caller awaits the
		/// returned task. The try only catches exceptions thrown while the task is being prepared
		/// and started. Failures inside the gestore after it has started show up in the returned
		/// task instead.
		/// </summary>
		public Task<CEsitoOperazione> OttieniFattureXMLAsync(String pUserName, String pPassword, String pCodPin,
																DateTime pDataDa, DateTime pDataA
																, List<String> pCondomini,
																List<String> pFiltroPivaFornitore,
																List<String> pFattureDaEscludere,
																CancellationTokenSource pCancellationToken,
																String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze
																,Int32 pTempoMassimoInattivita = 30, List<String> plistaSdiEsclusi = null, Boolean pMostraBrowser = false,
																IProgress<CProgressoElaborazione> pProgress = null
																, bool pAdesioneAutomaticaServizio = false, bool pEscludiSDITMax=true, bool pEstraiSoloListaCondomini=false
																, bool pCreaSottoCartellaCondominio = true,
																TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali, String pCartellaDownloadFileFatture = "",
																bool pAttivaLogSuFile = true, bool pVerificaCondomini = false)
																
		{
			try
			{

				// Stored before the gestore is built, so the token passed below belongs to the
				// caller's source.
				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				CEsitoOperazione risultato = new CEsitoOperazione();

				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

				// Unlike the Sync variant, pCreaSottoCartellaCondominio and
				// pCartellaDownloadFileFatture are not applied here; the options keep whatever
				// values they already have.
				var gestoreFatture = new CGestoreFatture(this);
				gestoreFatture.aderisciAutomaticamenteServizio = pAdesioneAutomaticaServizio;
				gestoreFatture.escludiSDITMax = pEscludiSDITMax;
				gestoreFatture.estraiSoloCondominiAmministrati = pEstraiSoloListaCondomini;

				return gestoreFatture.OttieniFattureXML(pUserName, pPassword, pCodPin, pDataDa, pDataA, pCondomini, pFiltroPivaFornitore,
															pFattureDaEscludere, cancellationToken.Token,
															pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, plistaSdiEsclusi, pMostraBrowser, pVerificaCondomini,
															pProgress, TipoProfilo);
			}
			catch (Exception err)
			{
				String msg = String.Format($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {err}");
				logWriter.LogWrite(msg, LogGravitaEnum.per_utente);

				// Errors during preparation come back as an already completed task carrying an
				// error result, so the caller gets a result whether the failure was early or late.
				return Task.FromResult<CEsitoOperazione>(new CEsitoOperazione() { esito = EsitoOperazioneEnum.errore, descrizione = msg });
			}

		}


		/// <summary>
		/// Sends delegation requests under the operation slot. There is no authorization check and
		/// no credential validation; the window is shown at 0.7 zoom when asked.
		/// </summary>
		public CEsitoOperazione InviaRichiesteDelegheSync(String pUserName, String pPassword, String pCodPin, String pPIVA, String pCOD_SEG,
														List<CRichiestaDelega> pListaRichieste,
														CancellationTokenSource pCancellationToken,
														int pTempoMassimoInattivita = 30, Boolean pMostraBrowser = false, bool pAttivaLogSuFile = true)
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			CEsitoOperazione esito = StartOperazioneSync( "Invio richieste deleghe");
			if (!esito.IsOk) return esito;

			try
			{

				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				logWriter.LogWrite("Inizio " + OperazioneInCorso, LogGravitaEnum.per_utente);

				if (pMostraBrowser)
				{
					ImpostaZoom(0.7);
					this.Show();
				}

				var gestoreFatture = new CGestoreFatture(this);
				// The last three arguments are fixed as false and two empty strings, which is how
				// this call fills the licence fields.
				var task = gestoreFatture.InviaRichiesteDelegheAsync(pUserName, pPassword, pCodPin, pPIVA, pCOD_SEG, pListaRichieste, cancellationToken.Token,false,"","");


				// Same polling pattern as the other Sync methods; the slot is released in finally.
				while (!TaskConcluso)
				{
					if (cancellationToken != null && cancellationToken.IsCancellationRequested)
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Operazione '" + OperazioneInCorso + "' interrotta";
						risultato.codiceErrore = TipoErroreEnum.operazioneAnnullata;
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}
					Application.DoEvents();

					if (task.IsCompleted)
					{
						logWriter.LogWrite("Fine operazione " + OperazioneInCorso, LogGravitaEnum.dettagliato);
						risultato = task.Result; // Ottiene il risultato
						break;
					}

				}


				return risultato;
			}
			finally
			{
				ResetOperazioneInCorso();
			}
		}

		/// <summary>
		/// Sends subject association requests under the operation slot, after the authorization
		/// check. It validates credentials by login type and makes sure a folder exists for the PIN
		/// request PDFs.
		/// </summary>
		public CEsitoOperazione AssociazioneCondominiSync(string pUserName, string pCodiceFiscale, string pPassword, string pCodPin,
															List<CRichiestaAttivazioneCondominio> pListaRichieste,
															CancellationTokenSource pCancellationToken,
															String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
															int pTempoMassimoInattivita = 30,
															Boolean pMostraBrowser = false, String pCartellaPdfRichiestaPin = "",
															TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali,
															bool pAttivaLogSuFile = true)
		{
			
			CEsitoOperazione risultato = new CEsitoOperazione();
			
			CEsitoOperazione esito = StartOperazioneSync("Richieste Associazione Soggetti Fiscali");
			if (!esito.IsOk) return esito;

			try
			{
				CEsitoOperazione esitoAutorizzazione = Autorizzazione();
				if (esitoAutorizzazione.esito != EsitoOperazioneEnum.ok) return esitoAutorizzazione;

				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				
				// An empty folder defaults to "RichiestaPIN" under the application's base
				// directory, which is created if it does not exist; a folder that is passed in is
				// used as given.
				if (pCartellaPdfRichiestaPin == "")
				{
					pCartellaPdfRichiestaPin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RichiestaPIN");
					if (!Directory.Exists(pCartellaPdfRichiestaPin)) Directory.CreateDirectory(pCartellaPdfRichiestaPin);
				}

				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

				// Credential logins need all four fields; any other login type still needs the
				// PIN, so SPID with an empty PIN is rejected.
				if (pTipoLogin == TipoLoginEnum.conCredenziali)
				{
					if (pUserName == "" || pCodiceFiscale == "" || pPassword == "" || pCodPin == "")
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Inserire utente,codice fiscale,password e codice pin.";
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}
				}
				else
				{
					if (pCodPin == "")
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Specificare il codice PIN";
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}
				}

				// Stored only after validation, so early validation returns leave the source in
				// GestoreBrowser unchanged.
				SetCancellationToken(pCancellationToken);

				logWriter.LogWrite("Inizio " + OperazioneInCorso, LogGravitaEnum.per_utente);

				if (pMostraBrowser)
				{
					ImpostaZoom(0.7);
					this.Show();
				}


				var gestoreAssociazioneCondomini = new CGestoreAssociazioneCondomini(this);
				var task = gestoreAssociazioneCondomini.AttivaCondomini(pUserName, pCodiceFiscale, pPassword, pCodPin, pListaRichieste, cancellationToken.Token,
																		pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCartellaPdfRichiestaPin);
																		
				// Polls the association task in the same way as the other Sync entry points.
				while (!TaskConcluso)
				{
					if (cancellationToken != null && cancellationToken.IsCancellationRequested)
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Operazione '" + OperazioneInCorso + "' interrotta";
						risultato.codiceErrore = TipoErroreEnum.operazioneAnnullata;
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}
					Application.DoEvents();

					if (task.IsCompleted)
					{
						logWriter.LogWrite("Fine operazione " + OperazioneInCorso, LogGravitaEnum.dettagliato);
						risultato = task.Result; // Ottiene il risultato						
						break;
					}

				}


				return risultato;
			}
			finally
			{
				ResetOperazioneInCorso();
			}
		}

		/// <summary>
		/// Checks the login on the portal under the operation slot, after the authorization check.
		/// Here the zoom is set directly on the control instead of through ImpostaZoom.
		/// </summary>
		public CEsitoOperazione VerificaAutenticazioneSync(string pUserName, string pPassword, string pCodPin, 
															CancellationTokenSource pCancellationToken, int pTempoMassimoInattivita = 30, Boolean pMostraBrowser = false
															, TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali, bool pAttivaLogSuFile = true)
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			CEsitoOperazione esito = StartOperazioneSync("Verifica credenziali");
			if (!esito.IsOk) return esito;

			try
			{

				CEsitoOperazione esitoAutorizzazione = Autorizzazione();
				if (esitoAutorizzazione.esito != EsitoOperazioneEnum.ok)
				{
					return esitoAutorizzazione;
				}

				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

				if (pTipoLogin == TipoLoginEnum.conCredenziali)
				{
					if (pUserName == "" || pPassword == "" || pCodPin == "")
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Inserire utente,password e codice pin.";
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}
				}
				MostraBrowser = pMostraBrowser;
				if (pMostraBrowser)
				{
					webBrowser.ZoomFactor = 0.7;
					this.Show();
				}

				// The login gestore gets this host and the stored cancellation token; its task is
				// polled below.
				CGestoreLogin gestoreLogin = new CGestoreLogin(this);
				var task = gestoreLogin.VerificaAutenticazione(pUserName, pPassword, pCodPin,cancellationToken.Token,pMostraBrowser);


				while (!TaskConcluso)
				{
					if (cancellationToken != null && cancellationToken.IsCancellationRequested)
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Operazione '" + OperazioneInCorso + "' interrotta";
						risultato.codiceErrore = TipoErroreEnum.operazioneAnnullata;
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}

					Application.DoEvents();

					if (task.IsCompleted)
					{
						logWriter.LogWrite("Fine operazione " + OperazioneInCorso, LogGravitaEnum.dettagliato);
						risultato = task.Result; // Ottiene il risultato						
						break;
					}
				}

				return risultato;
			}
			finally
			{
				ResetOperazioneInCorso();
			}
		}

		/// <summary>
		/// Awaits the login check instead of polling, but still claims the slot, so the finally
		/// only releases it once the awaited check has finished. There is no authorization check.
		/// Exceptions are turned into the result by AssegnaEsitoDaEccezione, and
		/// pDeterminaScadenzaPwd is passed on to the login gestore.
		/// </summary>
		public async Task<CEsitoOperazione> VerificaAutenticazioneAsync(string pUserName, string pPassword, string pCodPin,
															CancellationTokenSource pCancellationToken, int pTempoMassimoInattivita = 30, Boolean pMostraBrowser = false
															, TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali, bool pAttivaLogSuFile = true
															, bool pDeterminaScadenzaPwd = false)
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			// A busy slot returns its not-ok result straight away, before the try, so the running
			// operation's marker is left alone.
			CEsitoOperazione esitoStart = StartOperazioneSync("Verifica credenziali");
			if (!esitoStart.IsOk) return esitoStart;

			try
			{

				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

				if (pTipoLogin == TipoLoginEnum.conCredenziali)
				{
					if (pUserName == "" || pPassword == "" || pCodPin == "")
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Inserire utente,password e codice pin.";
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}
				}
				MostraBrowser = pMostraBrowser;
				if (pMostraBrowser)
				{
					ImpostaZoom(0.7);
					this.Show(); // per il login
				}

				CGestoreLogin gestoreLogin = new CGestoreLogin(this);
				// This method resumes here after the await; the slot stays claimed until the
				// finally after it runs.
				risultato = await gestoreLogin.VerificaAutenticazione(pUserName, pPassword, pCodPin, cancellationToken.Token,pMostraBrowser, pDeterminaScadenzaPwd);							
			}
			catch (Exception ex)
			{
                risultato.AssegnaEsitoDaEccezione(ex);
            }
			finally
			{
				ResetOperazioneInCorso();
			}
		
			return risultato;
		}


		/// <summary>
		/// Fetches certification files for the listed subjects and year under the slot. It checks
		/// authorization after logging the start line, and shows the window without changing the
		/// zoom.
		/// </summary>
		public CEsitoOperazione OttieniFileCertificazioniSync(String pUserName, String pPassword, String pCodPin, String pCOD_SEG,
														List<CSoggettoFiscale> pCondomini, int pAnno,
														FormatoFile pFormatoRisultato, CancellationTokenSource pCancellationToken,
														String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
														TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali, Boolean pMostraBrowser = false, bool pAttivaLogSuFile = true
														, int pTempoMassimoInattivita = 30)
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			CEsitoOperazione esito = StartOperazioneSync("Prelievo dati certificazione unica");
			if (!esito.IsOk) return esito;

			try
			{

				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				// The log line names the year, for example "Inizio Prelievo dati certificazione
				// unica Anno:2023" for pAnno 2023.
				logWriter.LogWrite("Inizio " + OperazioneInCorso + " Anno:" + pAnno.ToString(), LogGravitaEnum.per_utente);


				CEsitoOperazione esitoAutorizzazione = Autorizzazione();
				if (esitoAutorizzazione.esito != EsitoOperazioneEnum.ok)
				{
					return esitoAutorizzazione;
				}

				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

				if (pMostraBrowser) this.Show();
				var gestoreFile = new CGestoreFileCertificazioniAU(this);
				var task = gestoreFile.OttieniFile(pUserName, pPassword, pCodPin, pCOD_SEG, pAnno, pCondomini,
													pFormatoRisultato, cancellationToken.Token,
													pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser);

				// Polls the certification task with the same exit conditions as the other Sync
				// methods.
				while (!TaskConcluso)
				{
					if (cancellationToken != null && cancellationToken.IsCancellationRequested)
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Operazione '" + OperazioneInCorso + "' interrotta";
						risultato.codiceErrore = TipoErroreEnum.operazioneAnnullata;
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}

					Application.DoEvents();

					if (task.IsCompleted)
					{
						logWriter.LogWrite("Fine operazione " + OperazioneInCorso, LogGravitaEnum.dettagliato);
						risultato = task.Result; // Ottiene il risultato
						break;
					}

				}

				return risultato;
			}
			finally
			{
				ResetOperazioneInCorso();
			}
		}

		/// <summary>
		/// Checks cadastral data under the slot after the authorization check; pProgress goes to
		/// the gestore so progress can be reported while this thread pumps messages.
		/// </summary>
		public CEsitoOperazione VerificaDatiCatastaliSync(String pUserName, String pPassword, String pCodPin, String pCOD_SEG,
														  List<CDatiCatastali_Richiesta> pDatiDaVerificare, CancellationTokenSource pCancellationToken,
														  String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
														  TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali,
														  Boolean pMostraBrowser = false, bool pAttivaLogSuFile = true, IProgress<CProgressoElaborazione> pProgress = null
														  , int pTempoMassimoInattivita = 30)
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			CEsitoOperazione esito = StartOperazioneSync("Verifica dati catastali");
			if (!esito.IsOk) return esito;

			try
			{

				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				logWriter.LogWrite("Inizio " + OperazioneInCorso, LogGravitaEnum.per_utente);


				CEsitoOperazione esitoAutorizzazione = Autorizzazione();
				if (esitoAutorizzazione.esito != EsitoOperazioneEnum.ok)
				{
					return esitoAutorizzazione;
				}

				AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;


				if (pMostraBrowser) this.Show();
				CGestoreDatiCatastali gestore = new CGestoreDatiCatastali(this);
				var task = gestore.EffettuaVerifica(pUserName, pPassword, pCodPin, pCOD_SEG, pDatiDaVerificare, cancellationToken.Token,
													pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pProgress);

				// Same polling loop: it stops on TaskConcluso, task completion or cancellation.
				while (!TaskConcluso)
				{
					if (cancellationToken != null && cancellationToken.IsCancellationRequested)
					{
						risultato.esito = EsitoOperazioneEnum.errore;
						risultato.descrizione = "Operazione '" + OperazioneInCorso + "' interrotta";
						risultato.codiceErrore = TipoErroreEnum.operazioneAnnullata;
						utility.SegnalaAnomalia(risultato.descrizione);
						return risultato;
					}

					Application.DoEvents();

					if (task.IsCompleted)
					{
						logWriter.LogWrite("Fine operazione " + OperazioneInCorso, LogGravitaEnum.dettagliato);
						risultato = task.Result; // Ottiene il risultato
						break;
					}

				}

				return risultato;
			}
			finally
			{
				ResetOperazioneInCorso();
			}
		}

		/// <summary>
		/// Starts the cadastral check without the slot or the authorization check and returns the
		/// gestore's task for the caller to await.
		/// </summary>
		public Task<CEsitoOperazione> VerificaDatiCatastaliAsync(String pUserName, String pPassword, String pCodPin, String pCOD_SEG,
															  List<CDatiCatastali_Richiesta> pDatiDaVerificare, CancellationTokenSource pCancellationToken,
															  String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
															  TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali,
															  Boolean pMostraBrowser = false, bool pAttivaLogSuFile = true, IProgress<CProgressoElaborazione> pProgress=null
															  , int pTempoMassimoInattivita = 30)
		{
			SetCancellationToken(pCancellationToken);
			logWriter.AttivaLogSuFile = pAttivaLogSuFile;

			CEsitoOperazione risultato = new CEsitoOperazione();
						
			AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

			CGestoreDatiCatastali gestore = new CGestoreDatiCatastali(this);
			return gestore.EffettuaVerifica(pUserName, pPassword, pCodPin, pCOD_SEG, pDatiDaVerificare, cancellationToken.Token,
													pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pProgress);
			
		}

		/// <summary>
		/// Returns the gestore's task that reads the SDI association state of the listed subjects;
		/// it does not claim the slot and does not check authorization.
		/// </summary>
		public Task<CEsitoOperazione> OttieniStatoAssociazioneSDIAsync(String pUserName, String pPassword, String pCodPin,
																   List<CSoggettoFiscale> pSoggettiDaVerificare,
																   CancellationTokenSource pCancellationToken,
																   String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
																   TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali,
																   Boolean pMostraBrowser = false, bool pAttivaLogSuFile = true,
																   IProgress<CProgressoElaborazione> pProgress = null, int pTempoMassimoInattivita = 30)
			{
			SetCancellationToken(pCancellationToken);
			logWriter.AttivaLogSuFile = pAttivaLogSuFile;


			CEsitoOperazione risultato = new CEsitoOperazione();

			AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

			CGestoreAssociazioneSDI gestore = new CGestoreAssociazioneSDI(this);
            return gestore.OttieniStatoAssociazioneSDI(pUserName, pPassword, pCodPin, pSoggettiDaVerificare, cancellationToken.Token,
													   pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pProgress);

		}

		/// <summary>
		/// Returns the gestore's task that associates pCodiceSDIDaAssociare with the listed
		/// subjects, using the same slot-free pattern as the read above.
		/// </summary>
		public Task<CEsitoOperazione> SettaAssociazioneSDIAsync(String pUserName, String pPassword, String pCodPin,
															  List<CSoggettoFiscale> pSoggettiDaVerificare,
															  String pCodiceSDIDaAssociare,
															  CancellationTokenSource pCancellationToken,
															  String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
															  TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali,
															  Boolean pMostraBrowser = false, bool pAttivaLogSuFile = true,
															  IProgress<CProgressoElaborazione> pProgress = null, int pTempoMassimoInattivita = 30)
		{
			SetCancellationToken(pCancellationToken);
			logWriter.AttivaLogSuFile = pAttivaLogSuFile;


			CEsitoOperazione risultato = new CEsitoOperazione();

			AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

			CGestoreAssociazioneSDI gestore = new CGestoreAssociazioneSDI(this);
            return gestore.AssociaSDI(pUserName, pPassword, pCodPin, pSoggettiDaVerificare, pCodiceSDIDaAssociare,cancellationToken.Token,
					 									 pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pProgress);
			
		}

		/// <summary>
		/// Starts an import from a SQLite file to CSV output through its own gestore. It sets no
		/// login type and shows no browser; file logging is off by default here.
		/// </summary>
		public Task<CEsitoOperazione> ImportazioneDatiGCAsync(String pPercorsoFileSQLite,
															  String pPercorsoDirectoryOutputCsv,
															  String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
															  CancellationTokenSource pCancellationToken,
															  IProgress<CProgressoElaborazione> pProgress = null,
															  bool pAttivaLogSuFile = false)
		{
			SetCancellationToken(pCancellationToken);
			logWriter.AttivaLogSuFile = pAttivaLogSuFile;


			CEsitoOperazione risultato = new CEsitoOperazione();

			
			CGestoreImportDatiDaGC gestore = new CGestoreImportDatiDaGC(this);
			return gestore.EffettuaImportazione(pPercorsoFileSQLite,
															  pPercorsoDirectoryOutputCsv,
															  pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze,
															  cancellationToken.Token,
															  pProgress
															  );
		}

		/// <summary>
		/// Changes the portal password under the slot, awaiting the login gestore. Non-credential
		/// logins are refused before the fields are checked, because only credential profiles can
		/// change the password.
		/// </summary>
		public async Task<CEsitoOperazione> CambioPasswordAsync(string pUserName, string pPassword, string pCodPin, string pNuovaPassword, 
															CancellationTokenSource pCancellationToken, int pTempoMassimoInattivita = 30, Boolean pMostraBrowser = false
															, TipoLoginEnum pTipoLogin = TipoLoginEnum.conCredenziali, bool pAttivaLogSuFile = true)
		{
			CEsitoOperazione risultato = new CEsitoOperazione();

			CEsitoOperazione esitoStart = StartOperazioneSync("Cambio password");
			if (!esitoStart.IsOk) return esitoStart;

			try
			{

				SetCancellationToken(pCancellationToken);
				logWriter.AttivaLogSuFile = pAttivaLogSuFile;

				// Example: pTipoLogin conSPID returns this error even when every field is filled
				// in.
				if (pTipoLogin != TipoLoginEnum.conCredenziali)
				{
					risultato.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "Il cambio password può essere effettuato solo se il profilo ha accesso tramite credenziali.");
					return risultato;
				}

				if (pUserName == "" || pPassword == "" || pCodPin == "")
				{
					risultato.esito = EsitoOperazioneEnum.errore;
					risultato.descrizione = "Inserire utente,password e codice pin.";
					utility.SegnalaAnomalia(risultato.descrizione);
					return risultato;
				}

				MostraBrowser = pMostraBrowser;
				if (pMostraBrowser)
				{
					ImpostaZoom(0.7);
					this.Show();
				}

				CGestoreLogin gestoreLogin = new CGestoreLogin(this);
				// The slot stays claimed across the await and is released in finally once the
				// change has finished or failed.
				risultato = await gestoreLogin.CambioPassword(pUserName, pPassword, pCodPin, pNuovaPassword, cancellationToken.Token, pMostraBrowser);
			}
			catch (Exception ex)
			{
				risultato.AssegnaEsitoDaEccezione(ex);
			}
			finally
			{
				ResetOperazioneInCorso();
			}

			return risultato;
		}
	
		/// <summary>
		/// Downloads BPIOL data through its own gestore without the slot. The login type defaults
		/// to SPID here, unlike the other entry points, and file logging is off by default.
		/// </summary>
		public Task<CEsitoOperazione> DownloadDatiBPIOLAsync(CBPIOLRichiesta pDatiRichiesta,
                                                               CancellationTokenSource pCancellationToken,
                                                               String pUtenteLicenza, String pPasswordLicenza, Boolean pAttivaGestioneLicenze,
                                                               TipoLoginEnum pTipoLogin = TipoLoginEnum.conSPID,
                                                               Boolean pMostraBrowser = false, bool pAttivaLogSuFile = false,
                                                               IProgress<CProgressoElaborazione> pProgress = null, int pTempoMassimoInattivita = 30)
        { 
            SetCancellationToken(pCancellationToken);
            logWriter.AttivaLogSuFile = pAttivaLogSuFile;

            CEsitoOperazione risultato = new CEsitoOperazione();

            AutenticazioneConSPID = pTipoLogin != TipoLoginEnum.conCredenziali;

            CGestorePosteBPIOL gestore = new CGestorePosteBPIOL(this);
			return gestore.DownloadDatiBPIOL(pDatiRichiesta, cancellationToken.Token,
													pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pProgress);
                                                      
        }

		/// <summary>
		/// Disposes the designer container when one has been assigned, then lets the base Form
		/// dispose its controls.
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
        /// Builds the layout: an address panel docked at the top and the browser filling the rest.
        /// WinForms docks controls from the last added to the first, so adding panel2 after
        /// webBrowser lets the panel take the top strip before the browser fills what is left.
        /// </summary>
        private void InitializeComponent()
		{
			webBrowser = new WebView2();
			panel2 = new Panel();
			cmdNaviga = new Button();
			txtUrl = new TextBox();
			((System.ComponentModel.ISupportInitialize)webBrowser).BeginInit();
			panel2.SuspendLayout();
			SuspendLayout();
			// 
			// webBrowser
			// 
			webBrowser.AllowExternalDrop = true;
			webBrowser.CreationProperties = null;
			webBrowser.DefaultBackgroundColor = Color.White;
			webBrowser.Dock = DockStyle.Fill;
			webBrowser.Location = new Point(0, 42);
			webBrowser.Name = "webBrowser";
			webBrowser.Size = new Size(1192, 730);
			webBrowser.TabIndex = 4;
			webBrowser.ZoomFactor = 1D;
			// 
			// panel2
			// 
			panel2.Controls.Add(cmdNaviga);
			panel2.Controls.Add(txtUrl);
			panel2.Dock = DockStyle.Top;
			panel2.Location = new Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new Size(1192, 42);
			panel2.TabIndex = 2;
			// 
			// cmdNaviga
			// 
			cmdNaviga.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cmdNaviga.Location = new Point(951, 6);
			cmdNaviga.Name = "cmdNaviga";
			cmdNaviga.Size = new Size(75, 30);
			cmdNaviga.TabIndex = 1;
			cmdNaviga.Text = "Vai";
			cmdNaviga.UseVisualStyleBackColor = true;
			cmdNaviga.Click += cmdNaviga_Click;
			// 
			// txtUrl
			// 
			txtUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtUrl.Location = new Point(12, 12);
			txtUrl.Name = "txtUrl";
			txtUrl.Size = new Size(933, 20);
			txtUrl.TabIndex = 0;
			// 
			// FrmEdge
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(1192, 772);
			Controls.Add(webBrowser);
			Controls.Add(panel2);
			Name = "FrmEdge";
			Text = "FrmEdge";
			((System.ComponentModel.ISupportInitialize)webBrowser).EndInit();
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			ResumeLayout(false);
		}
		#region "Metodi di supporto"
		// il browser è guidato da GestoreBrowser: questi metodi passano la richiesta a lui
		public void SetCancellationToken(CancellationTokenSource pCancellationToken) => GestoreBrowser.SetCancellationToken(pCancellationToken);
		/// <summary>
		/// Like the other one-line helpers in this region, this just forwards to GestoreBrowser, so
		/// timeouts, waits and page scripting all behave as GestoreBrowser defines them.
		/// </summary>
		public WebView2 getBrowser() => GestoreBrowser.getBrowser();
		public void SettaOperazioneInCorso(String pNomeOperazione) => GestoreBrowser.SettaOperazioneInCorso(pNomeOperazione);
		public void ResetOperazioneInCorso() => GestoreBrowser.ResetOperazioneInCorso();
		public CEsitoOperazione VerificaSeOperazioniInCorso() => GestoreBrowser.VerificaSeOperazioniInCorso();
		public void ImpostaZoom(double pZoom) => GestoreBrowser.ImpostaZoom(pZoom);
		public String GetVersioneWebView2() => GestoreBrowser.GetVersioneWebView2();
		public Task<CEsitoOperazione> InizializzaWebBrowser() => GestoreBrowser.InizializzaWebBrowser();
		public Task<bool> NavigaEAttendiPagina(string pUrl, int pTimeoutSeconds = 30) => GestoreBrowser.NavigaEAttendiPagina(pUrl, pTimeoutSeconds);
		public Task<bool> NavigaVersoPagina(string pUrl, int pTimeoutSeconds = 30) => GestoreBrowser.NavigaVersoPagina(pUrl, pTimeoutSeconds);
		public Task<bool> WaitForVisibility(String pID, int pTimeoutSeconds = 30) => GestoreBrowser.WaitForVisibility(pID, pTimeoutSeconds);
		public Task<bool> WaitForCondition(String javascript, Func<string, bool> funcComparer, int pTimeoutSeconds = 30) => GestoreBrowser.WaitForCondition(javascript, funcComparer, pTimeoutSeconds);
		public Task<bool> WaitForVisibilityText(String pID, String pTextProperty, String pText, int pTimeoutSeconds = 30) => GestoreBrowser.WaitForVisibilityText(pID, pTextProperty, pText, pTimeoutSeconds);
		public Task<bool> WaitForVisibilityAlternativeValues(String pID, String pIDAlternativo, int pTimeoutSeconds = 30) => GestoreBrowser.WaitForVisibilityAlternativeValues(pID, pIDAlternativo, pTimeoutSeconds);
		public Task<bool> querySelectorAll(String pID) => GestoreBrowser.querySelectorAll(pID);
		public Task<string> getTextContent(String pID) => GestoreBrowser.getTextContent(pID);
		public Task<string> getTextValue(String pID) => GestoreBrowser.getTextValue(pID);
		public Task<string> getCurrentUrlAsync() => GestoreBrowser.getCurrentUrlAsync();
		public Task<Boolean> WaitForUrl(String targetUrl, int timeoutSeconds = 30) => GestoreBrowser.WaitForUrl(targetUrl, timeoutSeconds);
		public Task<String> WaitForGetTextContent(String pID, int pTimeoutSeconds = 30) => GestoreBrowser.WaitForGetTextContent(pID, pTimeoutSeconds);
		public Task<Boolean> querySelectorAllWithText(String pID, String pTextProperty, String pText, Boolean pEffettuaClick = false) => GestoreBrowser.querySelectorAllWithText(pID, pTextProperty, pText, pEffettuaClick);
		public Task<bool> querySelectorAllClick(String pID) => GestoreBrowser.querySelectorAllClick(pID);
		public Task<bool> CercaTestoInHtml(String pTesto) => GestoreBrowser.CercaTestoInHtml(pTesto);
		public Task ImpostaTestoCampoForm(string pID, string pTesto) => GestoreBrowser.ImpostaTestoCampoForm(pID, pTesto);

		public void SetTitolo(String pTitolo)
		{
			this.Text = pTitolo;
		}

		/// <summary>
		/// Only a user close is cancelled and turned into Hide; closes with any other reason, such
		/// as application exit or Windows shutdown, go ahead. A hidden form counts as closed for
		/// CheckFinestraBrowserAperta.
		/// </summary>
		private void FrmEdge_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				((Form)sender).Hide();
			}
		}

		public virtual void OnLavoroCompletato(EventArgs e)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// between the null check and the call cannot cause a null reference.
			EventHandler handler = LavoroCompletato;
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Builds a title such as "Browser Geco (webView2 version: …)"; when the version string is
		/// empty, only "Browser Caronte" or "Browser Geco" is shown.
		/// </summary>
		public void ImpostaTitoloForm()
		{
			String nomeEseguibileOrigine = CIstanzaScraping.eseguitoDaGeco ? "Geco" : "Caronte";

			String versionWebView2 = GetVersioneWebView2();
			if (!String.IsNullOrEmpty(versionWebView2)) versionWebView2 = " (webView2 version: " + versionWebView2 + ")";
			else versionWebView2 = "";

			SetTitolo($"Browser {nomeEseguibileOrigine}{versionWebView2}");
		}

		/// <summary>
		/// Shows the window, optionally on another monitor, then sets its final state and brings it
		/// to the front.
		/// </summary>
		public void MostraFinestraBrowser(Boolean pMassimizzata = false, bool suAltroMonitor=false)
		{
			ImpostaTitoloForm();
			if (!this.Visible) this.Show();

			if (suAltroMonitor && Screen.AllScreens.Length > 1)
			{
				
				// Uses the first screen whose device name differs from the current one; with a
				// single screen the outer check has already skipped this block.
				Screen schermoAttuale = Screen.FromControl(this);

				// Trova il primo schermo diverso dallo schermo attuale
				Screen schermoAltro = Screen.AllScreens.FirstOrDefault(s => s.DeviceName != schermoAttuale.DeviceName);
				if (schermoAltro != null)
				{					
					this.StartPosition = FormStartPosition.Manual;

					// A maximized window ignores Location and Size, so it is restored first, and
					// DoEvents lets that change apply before the new bounds are set.
					if (this.WindowState == FormWindowState.Maximized)
						this.WindowState = FormWindowState.Normal;

					Application.DoEvents();

					this.Location = schermoAltro.WorkingArea.Location;
					this.Size = schermoAltro.WorkingArea.Size;

					Application.DoEvents();
				}
			}


			// This runs last, so with pMassimizzata the window is maximized on whichever screen it
			// has just been moved to; otherwise it keeps the working-area size set above.
			this.WindowState = pMassimizzata ? FormWindowState.Maximized : FormWindowState.Normal;

			this.BringToFront(); // Porta la finestra in primo piano
			Activate();     // Attiva la finestra
			this.Focus();

		}


		/// <summary>
		/// Clears the error flag, the error list and ContenutoFile so a new job does not report
		/// results left from an earlier one.
		/// </summary>
		public void InizioLavoro()
		{
			PresenzaErrori = false;
			Errori = new List<string>();
			ContenutoFile = "";
		}



		private void cmdNaviga_Click(object sender, EventArgs e)
		{
			// GetUri decides whether the typed text is usable; a null result leaves the browser
			// where it is.
			Uri uri = CGestoreBrowser.GetUri(txtUrl.Text);
			if (uri != null) webBrowser.Source = uri;
		}



		/// <summary>
		/// Returns the address box text, which follows navigation but can also hold something the
		/// user typed; getCurrentUrlAsync asks GestoreBrowser instead.
		/// </summary>
		public String getCurrentUrl()
		{
			return txtUrl.Text;
		}

		private void WebBrowser_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
		{
			// Copies the control's current Source into the address box when a navigation starts.
			txtUrl.Text = webBrowser.Source.ToString();
		}


		/// <summary>
		/// Waits for one browser download and saves it under a name and folder chosen here. The
		/// handler attached to DownloadStarting redirects the file and watches its state changes.
		/// The loop polls every 100 ms until the download completes or is interrupted, the timeout
		/// passes, or the shared source is cancelled. On success datoAggiuntivo holds the saved
		/// path.
		/// </summary>
		public async Task<CEsitoOperazione> AttendiFineDownload(string pPrefissoNomeFile, String pNomeCartellaPersonalizzata="", int pTimeoutSeconds = 120, bool pSalvaPdfFattura = false)
		{

			CEsitoOperazione esitoTmp = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");

			Boolean esitoIstanzia = await GestoreBrowser.IstanziaBrowserSeNull();
			// If the browser cannot be created, an error with an empty description is returned
			// before any handler is attached.
			if (!esitoIstanzia) return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, ""); ;

			Boolean downloadCompletato = false;

			// Declared as null first so that the lambda can refer to its own variable and remove
			// itself from DownloadStarting.
			EventHandler<CoreWebView2DownloadStartingEventArgs> gestoreDownload = null;
			gestoreDownload = (sender, args) =>
			{
				logWriter.LogWrite("DownloadStarting...", LogGravitaEnum.dettagliato);

				var downloadOp = args.DownloadOperation;

				downloadOp.StateChanged += async (sender2, args2) =>
				{
					await Task.CompletedTask;

					CoreWebView2DownloadState myState = downloadOp.State;

                    switch (myState)
					{
						case CoreWebView2DownloadState.InProgress:
							logWriter.LogWrite("Download StateChanged: InProgress", LogGravitaEnum.dettagliato);
							break;
						// Completed sets the flag the wait loop checks and removes the start
						// handler, so a later download is not redirected by this call.
						case CoreWebView2DownloadState.Completed:

                            logWriter.LogWrite("Download StateChanged: Completed", LogGravitaEnum.dettagliato);
							downloadCompletato = true;

							logWriter.LogWrite($"download completato {Path.GetFileName(args.ResultFilePath)}", LogGravitaEnum.successo);

							webBrowser.CoreWebView2.DownloadStarting -= gestoreDownload;
							break;
						// An interrupted download also sets downloadCompletato, so the loop ends
						// with the error result instead of waiting for the timeout.
						case CoreWebView2DownloadState.Interrupted:
							logWriter.LogWrite($"Download StateChanged: Interrupted, reason: {downloadOp.InterruptReason.ToString()}", LogGravitaEnum.errore);
							esitoTmp.esito = EsitoOperazioneEnum.errore;
							esitoTmp.descrizione = $"Download interrotto: {downloadOp.InterruptReason}";
							downloadCompletato = true;

							logWriter.LogWrite("download interrotto!", LogGravitaEnum.dettagliato);
							webBrowser.CoreWebView2.DownloadStarting -= gestoreDownload;
							break;
						default:
							break;
					}
				};

				// The deferral lets the event handler return while the save path is chosen later
				// on the UI context; disposing it at the end of the using block lets WebView2 go
				// on with the download.
				CoreWebView2Deferral deferral = args.GetDeferral();
				SynchronizationContext.Current.Post((_) =>
				{
					using (deferral)
					{
						// Handled set to true hides WebView2's default download UI.
						args.Handled = true;

						// Example: prefix "FT1" and suggested file "a.xml" give "FT1____a.xml".
						var nomeFile = pPrefissoNomeFile + $"____{Path.GetFileName(args.ResultFilePath)}";
						// Combining with "" returns the folder unchanged; with
						// SeparaInCartellePerCondominio, the per-call folder replaces
						// CartellaDownloadFiles.
						var nomeCartella = Path.Combine(CartellaDownloadFiles, "");
						if (SeparaInCartellePerCondominio) nomeCartella = Path.Combine(pNomeCartellaPersonalizzata, "");


						if (!Directory.Exists(nomeCartella)) Directory.CreateDirectory(nomeCartella);

						string filePath = Path.Combine(nomeCartella, nomeFile);
						// An older file at the same path is deleted before the download is pointed
						// there, so the path reported in datoAggiuntivo refers to this download's
						// file.
						if (File.Exists(filePath))
						{
							File.Delete(filePath);
						}

						// Setting ResultFilePath before the deferral completes is what sends the
						// download to this folder and file name.
						args.ResultFilePath = filePath;

						esitoTmp.datoAggiuntivo = filePath;
					}
				}, null);
				
            };

			DateTime tempoStart = DateTime.Now;

			///
			/// se ade non ha impostato l'abilitazione ad aprire file multipli in soluzioni di download automatiche, 
			/// forzo una finestra del browser visibile
			///
			bool forzaturaBrowserVisibile = false;
			// Subscribes before the preference check, so a download that starts while the window
			// is being shown is still caught.
			webBrowser.CoreWebView2.DownloadStarting += gestoreDownload;
			bool okAutorizzazioniDownloadMultipli = GestoreBrowser.VerificaPreferenzeBrowser(false);
			if (!okAutorizzazioniDownloadMultipli)
			{
				forzaturaBrowserVisibile = true;
				Show();
			}


            // Aspetta che il download sia completato o fino al timeout
            while (!downloadCompletato)
			{
				// Cancellation was already requested, so ThrowIfCancellationRequested throws an
				// OperationCanceledException to the caller; the warning text is only written to
				// the log.
				if(cancellationToken !=null && cancellationToken.IsCancellationRequested)
				{
					esitoTmp.esito = EsitoOperazioneEnum.avviso;
					esitoTmp.descrizione = "AttendiFineDownload interrotta dall'utente";
					logWriter.LogWrite(esitoTmp.descrizione, LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return esitoTmp;
				}

                if (downloadCompletato) break;


				// Example: with the default 120 seconds and 100 ms waits, roughly 1200 checks run
				// before the timeout branch removes the handler and returns an error.
				await CUtility.AttesaNonBloccante(100);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					webBrowser.CoreWebView2.DownloadStarting -= gestoreDownload;
					esitoTmp.esito = EsitoOperazioneEnum.errore;
					esitoTmp.descrizione = "Timeout raggiunto durante l'attesa del download di un file";					
					utility.SegnalaAnomalia(esitoTmp.descrizione);
					return esitoTmp;
				}
			}

			// A window shown only because of the browser preferences is hidden again unless the
			// caller asked to see the browser, then the method waits 3 seconds.
			if (forzaturaBrowserVisibile)
			{
				forzaturaBrowserVisibile = false;
				if(!MostraBrowser)this.Hide();
				await Task.Delay(3000);
			}
			//il wait aziona la finalizzazione del download con stop automatico.


			return esitoTmp;
		}


        /// <summary>
        /// Looks for any visible FrmEdge among the open forms; a form hidden by FrmEdge_FormClosing
        /// counts as closed.
        /// </summary>
        private bool CheckFinestraBrowserAperta()
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is FrmEdge && form.Visible)
                    return true; // Se trova almeno una finestra aperta, ritorna true
            }
            return false; // Se non trova alcuna finestra aperta
        }


		/// <summary>
		/// Polls querySelectorAll with no pause between attempts until it succeeds, the timeout
		/// passes, or no FrmEdge window is visible any more. Example: with 30 seconds, the loop
		/// keeps trying until 30 seconds have gone by since the start, then returns the last
		/// result, false.
		/// </summary>
		public async Task<bool> WaitForVisibilityConCheckChiusuraBrowser(String pID, int pTimeoutSeconds = 30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			bool risultato = false;

            while (!risultato)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForVisibility interrotta con cancellationToken",LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}

				// The timeout is checked after each query, so a late success on the last attempt
				// is still returned as true.
				risultato = await querySelectorAll(pID);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					logWriter.LogWrite("Timeout raggiunto durante l'attesa dell'elemento con id " + pID, LogGravitaEnum.dettagliato);
					break;
				}

				bool finestraAperta = CheckFinestraBrowserAperta();
                if (!finestraAperta)
                {
                    logWriter.LogWrite("L'utente ha chiuso la finestra del browser",LogGravitaEnum.dettagliato);
                    // Cancelling the shared source stops every other wait that checks it, so
                    // closing the window ends the whole operation, not just this wait.
                    cancellationToken?.Cancel();
                    break;
                }
            }

            return risultato;
        }
        

#endregion

		/// <summary>
		/// Ritorna un esito di errore se utente non autorizzato ad utilizzare software
		/// </summary>	
		public  CEsitoOperazione Autorizzazione()
		{
			// In this file, six entry points call this check: the invoice, F24, association,
			// credential and certification Sync methods plus VerificaDatiCatastaliSync. A key that
			// matches neither of the two accepted keys turns the result into an error and is
			// reported through SegnalaAnomalia.
			CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Verifica autorizzazione");

			if (ChiaveAutorizzazione != ChiaveMelreno && ChiaveAutorizzazione != ChiaveGeco)
			{
				risultato.esito = EsitoOperazioneEnum.errore;
				risultato.descrizione="Non autorizzato. Non indicata chiave software valida.";
				utility.SegnalaAnomalia(risultato.descrizione);
			}

			return risultato;
		}

		public Boolean AbilitatoUsoCaf()
		{
			// True only for ChiaveGeco; ChiaveMelreno passes Autorizzazione but gives false here.
			return  (ChiaveAutorizzazione == ChiaveGeco);
		}
	}
}
