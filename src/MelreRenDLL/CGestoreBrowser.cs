/*
 * Drives a WebView2 control for automated browsing: lazy initialization, navigation that waits for
 * the page, and polling helpers that run JavaScript until an element, text, URL or condition
 * appears or a timeout in seconds expires. Each wait loop first checks the shared
 * cancellationToken, if one is set, and throws OperationCanceledException when it is cancelled.
 * Some timeouts only log, while others go through SegnalaAnomalia, which fills PresenzaErrori and
 * Errori. SettaOperazioneInCorso and ResetOperazioneInCorso bracket a long operation so that
 * VerificaSeOperazioniInCorso can refuse another one. A script injected at document creation posts
 * each new URL back; it is kept in UrlCorrente and raised through UrlCambiato.
 */
using SolteDex.Classi;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MelreRenDLL
{
	// Opzioni del browser impostate dall'operazione prima di lanciarlo
	public class COpzioniBrowser
	{
		public string CartellaDownloadFiles { get; set; }
		/// <summary>
		/// Read by InizializzaWebBrowser: when true, the browser cache is cleared through the
		/// DevTools protocol right after the core is created.
		/// </summary>
		public bool SvuotaCache { get; set; } = false;
		/// <summary>
		/// When true, InizializzaWebBrowser opens the DevTools window once setup is done.
		/// </summary>
		public bool DebugConsole { get; set; } = false;
		public bool SeparaInCartellePerCondominio { get; set; } = false;
		public bool AutenticazioneConCredenzialiCAFBPM { get; set; } = false;
	}

	/// <summary>
	/// Guida un controllo WebView2: inizializzazione, navigazione, attese ed esecuzione di javascript nella pagina.
	/// Lo usano le finestre e i controlli che ospitano un browser (IBrowserHost: FrmEdge, UcBrowser).
	/// </summary>
	public class CGestoreBrowser
	{
		// chiave software con cui Caronte/Geco apre il browser (FrmEdge.Autorizzazione)
		public static readonly Guid ChiaveGeco = Guid.Parse("11111111-1111-1111-1111-111111111111");

		/// <summary>
		/// The hosted control. Every script, navigation and setting goes through it, and its
		/// CoreWebView2 stays null until initialization succeeds.
		/// </summary>
		private readonly WebView2 webBrowser;

		public COpzioniBrowser Opzioni { get; } = new COpzioniBrowser();
		public bool AutenticazioneConSPID { get; set; } = false;
		public bool MostraBrowser { get; set; } = false;
		/// <summary>
		/// True means no operation is running. SettaOperazioneInCorso sets it to false,
		/// ResetOperazioneInCorso sets it back to true, and VerificaSeOperazioniInCorso reads it.
		/// </summary>
		public bool TaskConcluso { get; set; } = true;
		public string OperazioneInCorso { get; set; }
		/// <summary>
		/// May be null. Every wait loop tests for null before checking IsCancellationRequested, so
		/// without a source a wait can end only by success or timeout.
		/// </summary>
		public CancellationTokenSource cancellationToken { get; private set; }
		public CLogWriter logWriter { get; set; }

		/// <summary>
		/// Not reset by any method of this class; together with Errori it accumulates every anomaly
		/// reported through SegnalaAnomalia for the life of the instance.
		/// </summary>
		public bool PresenzaErrori { get; set; } = false;
		public List<string> Errori { get; set; } = new List<string>();

		// ultimo indirizzo comunicato dalla pagina
		public string UrlCorrente { get; private set; } = "";
		/// <summary>
		/// Raised from UpdateAddressBar with each URL the page reports. InizializzazioneCompletata
		/// is raised only at the end of a successful InizializzaWebBrowser.
		/// </summary>
		public event Action<string> UrlCambiato;
		public event Action InizializzazioneCompletata;

		public CGestoreBrowser(WebView2 pWebBrowser)
		{
			webBrowser = pWebBrowser;
			logWriter = new CLogWriter("", "");
		}

		/// <summary>
		/// Central error reporting: it marks the instance as having errors, keeps the message in
		/// Errori and logs it at error level. It is used by the operation guard and by the timeouts
		/// of NavigaEAttendiPagina and WaitForVisibilityAlternativeValues.
		/// </summary>
		public void SegnalaAnomalia(string pMessaggio)
		{
			PresenzaErrori = true;
			Errori.Add(pMessaggio);
			logWriter.LogWrite(pMessaggio, LogGravitaEnum.errore);
		}

		public void ImpostaZoom(double pZoom)
		{
			webBrowser.ZoomFactor = pZoom;
		}

		/// <summary>
		/// A null argument is replaced by a fresh source that has not been cancelled, so after this
		/// call cancellationToken is never null.
		/// </summary>
		public  void SetCancellationToken(CancellationTokenSource pCancellationToken)
		{
			cancellationToken = pCancellationToken;
			if (cancellationToken == null) cancellationToken = new CancellationTokenSource();
		}
		public WebView2 getBrowser()
		{
			return webBrowser;
		}

		/// <summary>
		/// Pair this with ResetOperazioneInCorso at the end of the operation. Otherwise
		/// TaskConcluso stays false, and every later VerificaSeOperazioniInCorso reports the
		/// operation as still running.
		/// </summary>
		public void SettaOperazioneInCorso(String pNomeOperazione)
		{
			TaskConcluso = false;
			OperazioneInCorso = pNomeOperazione;
		}
		public void ResetOperazioneInCorso()
		{
			TaskConcluso = true;
			OperazioneInCorso = "";
		}


		/// <summary>
		/// Returns ok when idle. While an operation is marked as running, it returns an error with
		/// code OperazioneInCorso that names that operation, and also records the error through
		/// SegnalaAnomalia.
		/// </summary>
		public CEsitoOperazione VerificaSeOperazioniInCorso()
		{
			CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
			if (!TaskConcluso)
			{
				esito.esito = EsitoOperazioneEnum.errore;
				esito.descrizione = "E' in corso l'operazione '" + OperazioneInCorso + "', attendere che sia completata l'operazione prima di eseguirne un'altra.";
				esito.codiceErrore = TipoErroreEnum.OperazioneInCorso;
				SegnalaAnomalia(esito.descrizione);
				return esito;
			}

			return esito;
		}

		/// <summary>
		/// Returns an empty string until the core has been created, because CoreWebView2 is null
		/// before initialization.
		/// </summary>
		public String GetVersioneWebView2()
		{
			if (webBrowser.CoreWebView2?.Environment?.BrowserVersionString != null)
			{
				return webBrowser.CoreWebView2.Environment.BrowserVersionString;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Creates the environment with the runtime folder from CUtility as user data folder and
		/// attaches it to the control. Any exception is swallowed and shown only in debug mode. The
		/// result is true in both cases, so a failure shows only as CoreWebView2 staying null.
		/// </summary>
		public async Task<bool> VerificaSeBrowserPronto()
		{
			try
			{
				CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(null, CUtility.GetPercorsoRuntimeWebView2());

				await webBrowser.EnsureCoreWebView2Async(env);
			}
			catch (Exception ex)
			{
				if (CIstanzaScraping.modalitaDebug) MessageBox.Show("Errore inizializzazione browser: " + ex.Message, "VerificaSeBrowserPronto",
												 MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return true;
		}

		public async Task<CEsitoOperazione> InizializzaWebBrowser()
		{
			try
			{
                // The runtime folder must exist before the environment is created on it; the
                // Preferences file read by VerificaPreferenzeBrowser lives under it.
                if (!Directory.Exists(CUtility.GetPercorsoRuntimeWebView2()))
				{
					Directory.CreateDirectory(CUtility.GetPercorsoRuntimeWebView2());
				}

				

				// If initialization failed silently, the next access to CoreWebView2 throws, and
				// the catch below turns that into an error result.
				await VerificaSeBrowserPronto();
				if (Opzioni.SvuotaCache) await webBrowser.CoreWebView2.CallDevToolsProtocolMethodAsync("Network.clearBrowserCache", "{}");

				// The handler is attached before the start-up script is registered, so the URL of
				// every document created from now on reaches UpdateAddressBar.
				// IstanziaBrowserSeNull runs this method only while CoreWebView2 is null.
				webBrowser.CoreWebView2.WebMessageReceived += UpdateAddressBar;
				// Runs in every new document and posts its URL to the host as a string web
				// message.
				await webBrowser.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync("window.chrome.webview.postMessage(window.document.URL);");

				webBrowser.CoreWebView2.Settings.IsStatusBarEnabled = true;

				webBrowser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = true;
				webBrowser.CoreWebView2.Settings.AreDevToolsEnabled = true;
				webBrowser.CoreWebView2.Settings.IsScriptEnabled = true; //richiesto per js injection
				
				if (Opzioni.DebugConsole) webBrowser.CoreWebView2.OpenDevToolsWindow();

				// Raised only when every step above has succeeded.
				InizializzazioneCompletata?.Invoke();

                return new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            }
            catch (Exception ex)
			{
				// The full exception is logged only at detail level; callers receive a generic
				// message about the WebView2 module.
				logWriter.LogWrite($"Errore imprevisto in {nameof(InizializzaWebBrowser)}: {ex}", LogGravitaEnum.dettagliato);
				return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito,
												"Errore nella fase di inizializzazione del modulo webBrowser/webView2, verificare che l'aggiornamento sia andato a buon fine.");
			}
		}

		/// <summary>
		/// Handler for the message posted by the start-up script, whose text is the document URL.
		/// It is async void, so no caller awaits it or sees its exceptions.
		/// </summary>
		private async void UpdateAddressBar(object sender, CoreWebView2WebMessageReceivedEventArgs args)
		{
			String uri = args.TryGetWebMessageAsString();
			UrlCorrente = uri;
			UrlCambiato?.Invoke(uri);
			logWriter.LogWrite("URL Cambiato: " + uri.ToString(), LogGravitaEnum.dettagliato);

			// On the service's login error page, the first link is clicked after a one-second
			// pause so the login is repeated.
			if (uri == "https://ivaservizi.agenziaentrate.gov.it/common/fc-static-web/error-login.html")
			{
				// imposto automaticamente il click sulla pagina con link per ripetere il login.
				await Task.Delay(1000);
				await querySelectorAllClick("a");
			}

			// The session-closed page is only logged as an error and followed by a one-second
			// wait; no recovery step follows.
			if (uri == "https://telematici.agenziaentrate.gov.it/Servizi/CloseSession.jsp")
			{
				logWriter.LogWrite($"Attenzione, il sito Ade ha risposto con un errore di sessione non valida. {uri.ToString()}", LogGravitaEnum.errore);
				await Task.Delay(1000);
			}

			// Echoes the URL back to the page as a web message.
			webBrowser.CoreWebView2.PostWebMessageAsString(uri);
		}

		/// <summary>
		/// Preferences file of the Default profile, inside the runtime folder used as user data
		/// folder.
		/// </summary>
		public String GetPercorsoFilePreferenzeWebView2()
		{
			return Path.Combine(CUtility.GetPercorsoRuntimeWebView2(), "EBWebView\\Default\\Preferences");
		}

		/// <summary>
		/// pMessaggiErrore se true visualizza messaggi di errore
		/// </summary>
		public Boolean VerificaPreferenzeBrowser(Boolean pMessaggiErrore = true)
		{
			// Returns false, with an optional message box, when the profile has not written its
			// Preferences file yet.
			if (!System.IO.File.Exists(GetPercorsoFilePreferenzeWebView2()))
			{
				if (pMessaggiErrore) MessageBox.Show("Non trovato file preferenze in " + GetPercorsoFilePreferenzeWebView2());
				return false;
			}

			var json = JObject.Parse(System.IO.File.ReadAllText(GetPercorsoFilePreferenzeWebView2()));

			// Accedi al valore
			var automaticDownloads = json["profile"]?["content_settings"]?["exceptions"]?["automatic_downloads"] as JObject;
			// The key is the site pattern on port 443 looked up among the download exceptions. It
			// is chosen by whether UrlCorrente contains ivaservizi, so it depends on the last page
			// reported.
			var myKey = "";
			if (UrlCorrente.Contains("ivaservizi")) myKey = $"https://ivaservizi.agenziaentrate.gov.it:443,*";
			else myKey = $"https://dichiarazioneprecompilata.agenziaentrate.gov.it:443,*";

			// True only when the automatic_downloads exceptions contain that exact key.
			if (automaticDownloads == null || !automaticDownloads.TryGetValue(myKey, out _))
			{
				if (pMessaggiErrore) MessageBox.Show("Non trovate eccezioni/permessi per abilitare automaticamente il download dei file relativi ai siti dell'agenzia delle entrate nel file di preferenze in " + GetPercorsoFilePreferenzeWebView2());

				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Lazy initialization happens only when the core does not exist yet; the boolean is the
		/// IsOk of InizializzaWebBrowser.
		/// </summary>
		public async Task<Boolean> IstanziaBrowserSeNull()
		{
			try
			{
				if (webBrowser.CoreWebView2 == null) return (await InizializzaWebBrowser()).IsOk;
				
				return true;
			}
			catch (Exception ex)
			{
				logWriter.LogWrite($"Errore imprevisto in {nameof(IstanziaBrowserSeNull)} : {ex}", LogGravitaEnum.dettagliato);
				return false;
			}
		}

		/// <summary>
		/// Navigates and then polls a flag that a one-shot event handler sets when the page signals
		/// completion.
		/// </summary>
		public async Task<bool> NavigaEAttendiPagina(string pUrl, int pTimeoutSeconds = 30)
		{
			logWriter.LogWrite($"NavigaEAttendiPagina {pUrl}", LogGravitaEnum.dettagliato);

			Boolean esitoIstanzia = await IstanziaBrowserSeNull();
			if (!esitoIstanzia) return false;

			Boolean navigazioneCompletata = false;

			// When the browser is already on that exact URL, there is no navigation and no wait,
			// so the page is not reloaded.
			if (pUrl == webBrowser.CoreWebView2.Source) return true;

			// Collega l'evento NavigationCompleted
			EventHandler<CoreWebView2NavigationCompletedEventArgs> naviga = null;
			// On success this sets the flag and detaches itself. On failure it only logs and stays
			// attached, so the loop keeps waiting until a later successful completion or the
			// timeout.
			naviga = (sender, e) =>
			{
				if (e.IsSuccess)
				{
					navigazioneCompletata = true;

					var  webView = sender as WebView2 ; 
					var currentUrl = webView.Source;

					logWriter.LogWrite("URL completato: " + currentUrl.ToString(), LogGravitaEnum.dettagliato);
					webBrowser.NavigationCompleted -= naviga;
				}
				else
				{
					logWriter.LogWrite("Errore in WebBrowser_NavigationCompleted per la pagina : " + pUrl + " errore: " + e.WebErrorStatus.ToString(), LogGravitaEnum.dettagliato);
				}
			};

			EventHandler<CoreWebView2DOMContentLoadedEventArgs> naviga2 = null;
			// Fires when the DOM has been parsed, before other resources finish loading, and
			// detaches itself at once.
			naviga2 = (sender, e) =>
			{
				navigazioneCompletata = true;

				var coreWebView = sender as CoreWebView2;
				var currentUrl = coreWebView.Source;

				logWriter.LogWrite("URL completato: " + currentUrl.ToString(), LogGravitaEnum.dettagliato);
				webBrowser.CoreWebView2.DOMContentLoaded -= naviga2;
			};

			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;

			// The global switch CIstanzaScraping.usaAttesaDOMInveceDiCompleted chooses which event
			// marks the page as ready; only that handler is attached.
			if (CIstanzaScraping.usaAttesaDOMInveceDiCompleted)
			{
				webBrowser.CoreWebView2.DOMContentLoaded -= naviga2;
				webBrowser.CoreWebView2.DOMContentLoaded += naviga2;
			}
			else
			{
				webBrowser.NavigationCompleted -= naviga;
				webBrowser.NavigationCompleted += naviga;
			}


			// Esegui la navigazione
			webBrowser.CoreWebView2.Navigate(pUrl);

			// Aspetta che la navigazione sia completata o fino al timeout
			while (!navigazioneCompletata)
			{
				// Cancellation reaches the caller as OperationCanceledException, in the same way
				// as in every other wait loop.
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"NavigaEAttendiPagina interrotta con cancellationToken", LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}

				if (navigazioneCompletata) { break; }


				await CUtility.AttesaNonBloccante(100);

				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				// On timeout the handler is detached, the anomaly is recorded and the result is
				// false. For example, with the default of 30, a page that never completes returns
				// false after just over 30 seconds.
				if (diffInSeconds > pTimeoutSeconds)
				{
					if (CIstanzaScraping.usaAttesaDOMInveceDiCompleted) webBrowser.CoreWebView2.DOMContentLoaded -= naviga2;
					else webBrowser.NavigationCompleted -= naviga;
					SegnalaAnomalia("Timeout raggiunto durante l'attesa della pagina con url " + pUrl);
					break;
				}
			}

			logWriter.LogWrite($"NavigaEAttendiPagina {pUrl}....Finito.", LogGravitaEnum.dettagliato);
			return navigazioneCompletata;
		}


		/// <summary>
		/// Starts navigation and returns true at once without waiting; it returns false only when
		/// the browser could not be initialized.
		/// </summary>
		public async Task<bool> NavigaVersoPagina(string pUrl, int pTimeoutSeconds = 30)
		{
			Boolean esitoIstanzia = await IstanziaBrowserSeNull();
			if (!esitoIstanzia) return false;

			if (pUrl == webBrowser.CoreWebView2.Source) return true;

			webBrowser.CoreWebView2.Navigate(pUrl);

			return true;
		}

		/// <summary>
		/// Attende che un elemento sia visibile nella pagina
		/// </summary>
		/// <param name="pID">ID dell'elemento HTML</param>
		/// <param name="pTimeoutSeconds">Timeout massimo in secondi</param>
		/// <returns></returns>
		public async Task<bool> WaitForVisibility(String pID, int pTimeoutSeconds = 30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			bool risultato = false;

			// Calls querySelectorAll back to back until there is a match or the timeout expires.
			// The timeout only logs, and the result is false.
			while (!risultato)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForVisibility interrotta con cancellationToken",LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}

				// pID is used as a CSS selector, so an element id needs its '#' prefix.
				risultato = await querySelectorAll(pID);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					logWriter.LogWrite("Timeout raggiunto durante l'attesa dell'elemento con id " + pID, LogGravitaEnum.dettagliato);
					break;
				}
			}

			return risultato;
		}

		/// <summary>
		/// Runs the script on each poll and passes its result to funcComparer. The script has to
		/// produce a string or null, because its JSON result is deserialized as a string.
		/// </summary>
		public async Task<bool> WaitForCondition(String javascript, Func<string,bool> funcComparer, int pTimeoutSeconds = 30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			bool risultato = false;
			string strResult = "";

			while (!risultato)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForCondition interrotta con cancellationToken", LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}

				// The comparer sees the result of the previous poll. The first check receives an
				// empty string, and a value the script returns is judged on the next iteration.
				risultato = funcComparer(strResult);
				strResult = await getBrowser().ExecuteScriptAsync(javascript);
				strResult = System.Text.Json.JsonSerializer.Deserialize<string>(strResult);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					logWriter.LogWrite("Timeout raggiunto durante WaitForCondition " + javascript, LogGravitaEnum.dettagliato);
					break;
				}
			}

			return risultato;
		}


		/// <summary>
		/// Waits until an element matching the selector has pTextProperty containing pText,
		/// compared without regard to case.
		/// </summary>
		public async Task<bool> WaitForVisibilityText(String pID, String pTextProperty,String pText, int pTimeoutSeconds = 30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			bool risultato = false;

			while (!risultato)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForVisibilityText interrotta con cancellationToken",LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}

				risultato = await querySelectorAllWithText(pID, pTextProperty,  pText);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					logWriter.LogWrite("Timeout raggiunto durante l'attesa dell'elemento con id " + pID + " con proprietà " + pTextProperty + " = " + pText, LogGravitaEnum.dettagliato);
					break;
				}
			}

			return risultato;
		}

		/// <summary>
		/// Both selectors are queried on each poll, and the result is true if either one matched.
		/// Unlike WaitForVisibility, the timeout is recorded through SegnalaAnomalia.
		/// </summary>
		public async Task<bool> WaitForVisibilityAlternativeValues(String pID, String pIDAlternativo,  int pTimeoutSeconds = 30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			bool risultato=false;
			bool risultatoAlternativo= false;

			while (!risultato && !risultatoAlternativo)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForVisibilityAlternativeValues interrotta con cancellationToken",LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}

				risultato= await querySelectorAll(pID);
				risultatoAlternativo = await querySelectorAll(pIDAlternativo);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					SegnalaAnomalia("Timeout raggiunto durante l'attesa dell'elemento con id " + pID + " oppure " + pIDAlternativo);
					break;
				}
			}

			return risultato || risultatoAlternativo;
		}

		/// <summary>
		/// ExecuteScriptAsync returns the JSON text of the value, so "0" means no match and "null"
		/// means the script produced no value. Single quotes in the selector are escaped for the
		/// JavaScript literal.
		/// </summary>
		public async Task<bool> querySelectorAll(String pID)
		{
			string result = await webBrowser.ExecuteScriptAsync("document.querySelectorAll('" + pID.Replace("'", @"\'") + "').length");
			return result != "0" && result != "null";
		}

		/// <summary>
		/// Text of the first match. A result of "null" becomes empty; otherwise the JSON string is
		/// decoded, newlines and tabs are removed and the rest is trimmed. For example, a newline,
		/// "  Totale" and a tab give "Totale".
		/// </summary>
		public async Task<string> getTextContent(String pID)
		{
			string result = await webBrowser.ExecuteScriptAsync("document.querySelectorAll('" + pID.Replace("'", @"\'") + "')[0].textContent");
			if (result == null || result == "null") result = "";
			else result = JsonSerializer.Deserialize<string>(result) ?? "";
			result = result.Replace("\n", "").Replace("\t", "").Trim();
			return result;
		}

		/// <summary>
		/// Value of the first match as raw JSON text. It is not decoded, so a string keeps its
		/// quotes, and the Replace calls remove the escaped \n and \t sequences.
		/// </summary>
		public async Task<string> getTextValue(String pID)
		{
			string result = await webBrowser.ExecuteScriptAsync("document.querySelectorAll('" + pID.Replace("'", @"\'") + "')[0].value");
			if (result == null || result == "null") result = "";
			result = result.Replace("\\n", "").Replace("\\t", "").Trim();
			return result;
		}

		/// <summary>
		/// Reads location.href from the page itself, so it can differ from UrlCorrente, which
		/// changes only when a new document is created.
		/// </summary>
		public async Task<string> getCurrentUrlAsync()
		{
			var currentUrl = await webBrowser.ExecuteScriptAsync("location.href");
			currentUrl = JsonSerializer.Deserialize<string>(currentUrl);
			return currentUrl;
		}

		/// <summary>
		/// Polls every 100 ms until location.href equals targetUrl, ignoring case. A different
		/// query string or trailing slash still counts as a different URL.
		/// </summary>
		public async Task<Boolean> WaitForUrl(String targetUrl, int timeoutSeconds = 30)
		{
			DateTime startTime = DateTime.Now;

			while (true)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForUrl interrotta con cancellationToken",LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}


				string currentUrl = await getCurrentUrlAsync();
				if (currentUrl.Equals(targetUrl, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}

				if ((DateTime.Now - startTime).TotalSeconds > timeoutSeconds)
				{
					logWriter.LogWrite($"Timeout raggiunto durante l'attesa dell'URL: {targetUrl}",LogGravitaEnum.dettagliato);
					return false;
				}

				await Task.Delay(100); // Polling ogni 100ms
			}
		}

		
		/// <summary>
		/// Loops until the text content is non-empty, so an empty result is returned only when the
		/// timeout expires or on cancellation.
		/// </summary>
		public async Task<String> WaitForGetTextContent(String pID, int pTimeoutSeconds = 30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			string risultato = "";

			while (String.IsNullOrEmpty(risultato)) 
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForVisibility interrotta con cancellationToken",LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return "";
				}

				risultato = await getTextContent(pID);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					logWriter.LogWrite("Timeout raggiunto durante l'attesa del textContent dell'elemento con id " + pID, LogGravitaEnum.dettagliato);
					break;
				}
			}

			return risultato;
		}
		
		/// <summary>
		/// Builds a script that scans every match of the selector and checks whether the named
		/// property, lowered, contains pText. pTextProperty is inserted as written, so it must be a
		/// valid property name. With pEffettuaClick, the first matching element is clicked.
		/// </summary>
		public async Task<Boolean> querySelectorAllWithText(String pID, String pTextProperty,  String pText, Boolean pEffettuaClick = false)
		{
			// The text is lowered here and the property in the script, which gives a
			// case-insensitive match. Quotes are escaped because the text goes inside a
			// single-quoted literal.
			pText = pText.ToLower();
			pText = pText.Replace("'", @"\'");

			String javascript = @"
					function findElementsWithText(){
						var elements = document.querySelectorAll('<<pID>>');
						var found = false;
						for ( var i = 0; i < elements.length; i++ ) {
							if ( elements[i].<<pTextProperty>>.toLowerCase().indexOf('<<pText>>') >= 0 ) {
								found = true;
								<<effettuaClick>>
								break;
							}
						}           
						return found;
					};

					findElementsWithText();
				".Replace("<<pID>>", pID.Replace("'", @"\'"))
				.Replace("<<pTextProperty>>", pTextProperty)
				.Replace("<<pText>>", pText);


			if (pEffettuaClick)
			{
				javascript = javascript.Replace("<<effettuaClick>>", "elements[i].click();");
			}
			else
			{
				javascript = javascript.Replace("<<effettuaClick>>", "");
			}


			string result = await webBrowser.ExecuteScriptAsync(javascript);
			// The script returns a boolean, whose JSON text is true or false.
			return result == "true";
		}

		/// <summary>
		/// Clicks only the first match and returns true whatever happens, because the script result
		/// is not read.
		/// </summary>
		public async Task<bool> querySelectorAllClick(String pID)
		{
			string javascript = "document.querySelectorAll('" + pID.Replace("'", @"\'") + "')[0].click();";
			await webBrowser.ExecuteScriptAsync(javascript);
			return true;
		}

		/// <summary>
		/// Verifica la presenza di "pTesto" nella stringa relatva all'Html della pagina attuale
		/// </summary>
		/// <param name="pTesto"></param>
		/// <returns></returns>
		public async Task<bool> CercaTestoInHtml(String pTesto)
		{			
			// outerHTML comes back as a JSON string. Regex.Unescape turns its escapes back into
			// characters, and the two Remove calls drop the surrounding quotes; for example, a
			// quote, <html>, and a quote leave <html>. The search ignores case.
			string html = await webBrowser.ExecuteScriptAsync("document.documentElement.outerHTML;");
			html = Regex.Unescape(html);
			html = html.Remove(0, 1);
			html = html.Remove(html.Length - 1, 1);

			return html.ToLower().Contains(pTesto.ToLower());
		}

		/// <summary>
		/// Polls CercaTestoInHtml until the text appears; on timeout it only logs and returns
		/// false.
		/// </summary>
		public async Task<bool> WaitForTextInHtml(String pTesto, int pTimeoutSeconds = 30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			bool risultato = false;

			while (!risultato)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}

				risultato= await CercaTestoInHtml(pTesto);
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					logWriter.LogWrite("Timeout raggiunto durante l'attesa in WaitForTextInHtml, Id: " + pTesto, LogGravitaEnum.dettagliato);
					break;
				}
			}

			return risultato;
		}


		/// <summary>
		/// Returns the raw result of ExecuteScriptAsync, still JSON-encoded with quotes and
		/// escapes, unlike the text that CercaTestoInHtml searches.
		/// </summary>
		public async Task<String> GetTestoHtml()
		{
			String html = await webBrowser.ExecuteScriptAsync("document.documentElement.outerHTML;");
			return html;
		}

		public async Task ImpostaTestoCampoForm(string pID, string pTesto)
		{
			// pID is an element id here, not a selector. JsonSerializer.Serialize produces a
			// quoted, escaped JavaScript string literal, and setting value through a script does
			// not fire input or change events.
			await webBrowser.ExecuteScriptAsync("document.getElementById('" + pID + "').value = " + JsonSerializer.Serialize(pTesto) + ";");
		}

		public async Task<bool> ImpostaTestoCampoFormQuerySelectorAll(String pID, String pTesto)
		{
			// Same as ImpostaTestoCampoForm, but on the first match of a CSS selector.
			string javascript = "document.querySelectorAll('" + pID.Replace("'", @"\'") + "')[0].value = " + JsonSerializer.Serialize(pTesto);
			await webBrowser.ExecuteScriptAsync(javascript);
			return true;
		}

		/// <summary>
		/// UriBuilder adds a default http scheme when none is given. Input it cannot parse shows a
		/// message box and returns null.
		/// </summary>
		public static Uri GetUri(string s)
		{
			Uri u = null;
			try
			{
				u = new UriBuilder(s).Uri;
			}
			catch (Exception)
			{
				MessageBox.Show("L'url digitato non è un Url valido: " + s);
			}
			return u;
		}

		/// <summary>
		/// True only when the selector matches exactly one element and that element has no inline
		/// display style. More than one match gives false, and a display value set by a stylesheet
		/// is not seen.
		/// </summary>
		public async Task<Boolean> checkIfElementIsVisible(String pID)
		{
			string result = "0";

			string javascript = @"
					function isVisible() {						
						var elements = document.querySelectorAll('<<pID>>');
						if (!elements) return false;
						if (elements.length > 1) return false; 
						var elem = elements[0];
						if (elem.style['display'] == 'none') return false;
						if (elem.style['display'] == '') return true;
						return false;
					};
					
					isVisible();
				".Replace("<<pID>>", pID.Replace("'", @"\'"));

			result = await getBrowser().ExecuteScriptAsync(javascript);

			return result == "true";
		}

		/// <summary>
		/// Polls checkIfElementIsVisible until it returns true or the timeout expires; the timeout
		/// only logs.
		/// </summary>
		public async Task<Boolean> WaitForUserVisibility(String pID, int pTimeoutSeconds=30)
		{
			// Imposta il tempo di inizio
			DateTime tempoStart = DateTime.Now;
			bool risultato = false;

			while (!risultato)
			{
				if (cancellationToken != null && cancellationToken.IsCancellationRequested)
				{
					logWriter.LogWrite($"WaitForUserVisibility interrotta con cancellationToken",LogGravitaEnum.dettagliato);
					cancellationToken.Token.ThrowIfCancellationRequested();
					return false;
				}
								
				risultato = await checkIfElementIsVisible(pID); 
				double diffInSeconds = (DateTime.Now - tempoStart).TotalSeconds;
				if (diffInSeconds > pTimeoutSeconds)
				{
					logWriter.LogWrite($"Timeout raggiunto durante l'attesa in {nameof(WaitForUserVisibility)}, Id: {pID}", LogGravitaEnum.dettagliato);
					break;
				}
			}
			return risultato;
		}
	}
}
