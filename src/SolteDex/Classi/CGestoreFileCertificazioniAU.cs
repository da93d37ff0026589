/*
 * Drives an embedded WebView2 browser through the tax agency portal to collect, for one year, the
 * CU records of each listed fiscal subject, turn each into an Excel row and optionally save its
 * PDF. OttieniFile stores the parameters and runs Validazione, then hands
 * NavigazioneCertificazioniAU to StartOperazioneAnnullabile. That method logs in once and, for
 * each subject, opens the cassetto fiscale and walks to the year's CU list read by getElencoCU.
 * For each CU it reads the name through GetDatiAnagraficiSoggetto and the values through
 * OttieniLinkQuadroAU and getValoriQuadroAU. Page data comes back from injected JavaScript as
 * JSON. Rows per subject and year are saved to temp JSON files every 20 new CUs, offered for
 * resume by VerificaTemporaneo and deleted by EliminaTemporaneo once a subject finishes without
 * cancellation.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.Json;
using JsonSerializer = System.Text.Json.JsonSerializer;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.Collections.Specialized.BitVector32;
using static System.Net.Mime.MediaTypeNames;

namespace SolteDex.Classi
{
	public class CGestoreFileCertificazioniAU : CGestoreBase
	{
		/// <summary>
		/// Used once per run, to log in before the subject loop starts.
		/// </summary>
		private CGestoreLogin gestoreLogin { get; set; }

		/// <summary>
		/// Shared across all subjects for the page check, the switch to the incaricato utenza and
		/// the cassetto fiscale access.
		/// </summary>
		private CGestoreCassettoFiscale gestoreCassettoFiscale { get; set; }

		/// <summary>
		/// Replaced by OttieniFile with the caller's list; subjects are processed in list order.
		/// </summary>
		public List<CSoggettoFiscale> listaSoggettiFiscali { get; set; } = new List<CSoggettoFiscale>();

		public CGestoreFileCertificazioniAU(FrmEdge formRef) : base(formRef)
		{
			this.gestoreLogin = new CGestoreLogin(formRef);
			this.gestoreCassettoFiscale = new CGestoreCassettoFiscale(formRef);
		}
		/// <summary>
		/// Read by Validazione (0 means missing), and used in the temp file names, the year page
		/// query and the CU heading text that is matched on each detail page.
		/// </summary>
		public int Anno { get; set; }

		/// <summary>
		/// When true, each CU detail page also triggers ScaricaPDF_CU into CartellaDownloadPdfCU.
		/// </summary>
		public bool ScaricaPdfCU { get; set; }
		public string CartellaDownloadPdfCU { get; set; }

		/// <summary>
		/// Entry point. Parameters must be stored before Validazione runs, because it reads Anno,
		/// listaSoggettiFiscali and loginData rather than the arguments. Any exception thrown
		/// before or during the navigation becomes an error result instead of propagating.
		/// </summary>
		public async Task<CEsitoOperazione> OttieniFile(string pUserName, string pPassword, string pCodPin, string pCOD_SEG,
			int pAnno, List<CSoggettoFiscale> pCondomini, FormatoFile pFormatoRisultato,
			CancellationToken pCancellationToken, string pUtenteLicenza, string pPasswordLicenza,
			bool pAttivaGestioneLicenze, bool pMostraBrowser = false, bool pScaricaPdfCU = false, string pCartellaDownloadPdfCU = "", IProgress<CProgressoElaborazione> pProgress = null)
		{
			try
			{
				if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);

				#region verifiche preliminari

				// Licence management is turned off only when both licence fields are empty; if
				// just one of them is empty, the flag stays as passed.
				if (String.IsNullOrEmpty(pUtenteLicenza) && String.IsNullOrEmpty(pPasswordLicenza)) pAttivaGestioneLicenze = false; //SOLO PER EVENTUALI TEST
				CEsitoOperazione esitoAuth = formRef.Autorizzazione();
				if (esitoAuth.esito != EsitoOperazioneEnum.ok) return esitoAuth;

				#endregion verifiche preliminari

				// Goes before InizioLavoro and the login data setup, so the cancellation token and
				// progress reporter are in place before navigation starts.
				InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);


				formRef.InizioLavoro();

				this.Anno = pAnno;
                this.listaSoggettiFiscali = pCondomini;
				ScaricaPdfCU = pScaricaPdfCU;
				CartellaDownloadPdfCU = pCartellaDownloadPdfCU;

				// Fills loginData, which Validazione and the login step both read.
				InizializzaDatiLogin(pUserName, pPassword, pCodPin, pCOD_SEG);

				CEsitoOperazione esitoValidazioneInput = Validazione();
				if (esitoValidazioneInput.esito != EsitoOperazioneEnum.ok)
				{
					// The message embeds the validation result object through its string form.
					return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nei parametri di lancio {esitoValidazioneInput}");
				}

				// The whole browser session runs inside this call; its result becomes the method's
				// return value.
				esitoOperazione = await StartOperazioneAnnullabile(NavigazioneCertificazioniAU);

			}
			catch (Exception ex)
			{
				return AssegnaEsitoDaEccezione(ex, $"CGestoreFileCertificazioniAU - OttieniFile ");
			}

			return esitoOperazione;
		}

		/// <summary>
		/// Runs the base checks first, then returns on the first local failure in this order: user
		/// name, subject list, password and PIN (only without SPID), secret code, year. If all
		/// local checks pass, whatever the base returned is passed back, including a base error.
		/// </summary>
		protected override CEsitoOperazione Validazione()
		{
			CEsitoOperazione esitoValidazione = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
			esitoValidazione = base.Validazione();

			if (String.IsNullOrEmpty(loginData.UserName))
			{
				return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Nome Utente'");

			}
			else
			if (listaSoggettiFiscali == null || listaSoggettiFiscali.Count == 0)
			{
				return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito elenco di soggetti fiscali su cui operare");
			}
			else
			{
				if (!formRef.AutenticazioneConSPID)
				{
					if (String.IsNullOrEmpty(loginData.Password))
					{
						return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Password'"); ;
					}
					if (String.IsNullOrEmpty(loginData.CodicePin))
					{
						return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Codice Pin'");
					}

				}

				// The secret code is required only if at least one subject is accessed as
				// Delegato; incaricato and other modes do not need it.
				if (listaSoggettiFiscali.Any(x => x.accedi_comeEnum == AccediCome_Enum.Delegato))
				{
					if (String.IsNullOrEmpty(loginData.CodiceSegreto))
					{
						return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Codice Segreto'");
					}

				}

				// Only zero is rejected; any other year reaches the portal as is.
				if (Anno == 0)
				{
					return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreIntervalloDate, "Non fornito anno di riferimento");
				}


			}

			return esitoValidazione;
		}

		/// <summary>
		/// Reads the whole text of the first #body_correlato element in the current page.
		/// ExecuteScriptAsync returns the script's value JSON-encoded, so the result is
		/// deserialized to strip the quoting and escapes.
		/// </summary>
		public async Task<string> OttieniDatiAnagraficiSoggetto()
		{
			string codiceJavascript = $@"
				 function OttieniDatiAnagraficiSoggetto() {{ 
					var grandeDiv = document.querySelectorAll('#body_correlato')[0];
					var testo = grandeDiv.textContent;
					return testo;
				}}
				OttieniDatiAnagraficiSoggetto();
			";
			string execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);
			string testoVero = JsonSerializer.Deserialize<string>(execJSResult);
			return testoVero;
		}

		/// <summary>
		/// Opens the sostituto's identification panel from the current CU page and returns only the
		/// name part of its text. Each failure records a warning against piva_cf and also returns
		/// an error, so the caller keeps the sostituto's tax code as the name.
		/// </summary>
		private async Task<CEsitoOperazione<string>> GetDatiAnagraficiSoggetto(
			CCertificazioneAU_RigaElenco cu_item,
			string piva_cf)
		{
			try
			{
				string messaggioErrore = $"impossibile raggiungere la pagina con le informazioni anagrafiche del soggetto {cu_item.sostituto_imposta}";
				Boolean okCaricata = false;
				string datiAnagraficiSoggetto = $"<Dati non disponibili>";

				#region click su link dati anagrafici del sostituto
				
				Logga($"click su link dati anagrafici soggetto fiscale {cu_item.sostituto_imposta}", LogGravitaEnum.dettagliato);
				
				// The button is located by its value attribute equal to the sostituto's tax code,
				// so the code must match the page text exactly.
				string elDOMModalDatiSostituto = $"button[value='{cu_item.sostituto_imposta}']";
				okCaricata = await formRef.WaitForVisibility(elDOMModalDatiSostituto, 5);
				if (!okCaricata)
				{
					AggiungiSottoEsitoWarning(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, messaggioErrore);
					return CEsitoOperazione<string>.CreaEsitoErrore(messaggioErrore, TipoErroreEnum.nonDefinito);
				}
				okCaricata = await formRef.querySelectorAllClick(elDOMModalDatiSostituto);
				// Fixed half-second pause after the click before polling for the panel title.
				await Task.Delay(500);
				// The double space is literal and has to match the page's text as written.
				var textToFind = $"Dati Identificativi  del soggetto {cu_item.sostituto_imposta}";
				okCaricata = await formRef.WaitForVisibilityText("span.text-primary", "textContent", textToFind, 2);
				if (!okCaricata)
				{
					AggiungiSottoEsitoWarning(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, messaggioErrore);
					return CEsitoOperazione<string>.CreaEsitoErrore(messaggioErrore, TipoErroreEnum.nonDefinito);
				}
				// An .alert.alert-danger element on the panel counts as a failure even though the
				// title appeared.
				okCaricata = await formRef.querySelectorAll(".alert.alert-danger");
				if (okCaricata)
				{
					string msgErrore = await formRef.getTextContent(".alert.alert-danger");
					AggiungiSottoEsitoWarning(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, messaggioErrore);
					return CEsitoOperazione<string>.CreaEsitoErrore(messaggioErrore, TipoErroreEnum.nonDefinito);
				}

				datiAnagraficiSoggetto = await OttieniDatiAnagraficiSoggetto();
				// Cuts the text at the first "Codice fiscale", so the tax code that follows the
				// name is dropped.
				var soloNome = EstraiSoloNome(datiAnagraficiSoggetto);
				soloNome = MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CUtilityImportazione.PulisciTestoPerCsv(soloNome);
				return CEsitoOperazione<string>.CreaEsitoOK(soloNome);

				#endregion click su link dati anagrafici del sostituto
			}
			catch (Exception ex)
			{
				return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in '{System.Reflection.MethodBase.GetCurrentMethod()}' - '{ex}'", TipoErroreEnum.nonDefinito);
			}
		}
		/// <summary>
		/// Runs inside StartOperazioneAnnullabile. An empty piva_cf, a cancellation or a Cancel
		/// answer at the resume prompt ends the whole subject loop with break. Navigation failures
		/// skip only the current subject or CU with continue. All completed subjects' rows are
		/// gathered into esitoOperazione.datoAggiuntivo.
		/// </summary>
		private async Task<CEsitoOperazione> NavigazioneCertificazioniAU()
		{
			await InizializzaWebBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home");

			// The temp folder must exist before SalvaTemporaneo writes to it and before
			// EliminaTemporaneo lists it.
			CreaTemporaneo();
			formRef.GestioneCafInterno = true;
			// Starts as ok; per-subject problems go into sub-results rather than changing this
			// directly here.
			this.esitoOperazione.esito = EsitoOperazioneEnum.ok;
			await formRef.NavigaVersoPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/home");


			// A single login serves every subject; a failure ends the run before any subject is
			// processed.
			CEsitoOperazione esitoLogin = await this.gestoreLogin.EseguiLoginSeNecessario(loginData, pNavigaVersoUrlLogin: true);
			if (esitoLogin.esito != EsitoOperazioneEnum.ok)
			{
				return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"{esitoLogin.descrizione}");
			}

			Logga($"inizio procedura CertificazioniAU", LogGravitaEnum.dettagliato);
			List<CCertificazioneAU_RigaExcel> elencoRigheTuttiSoggetti = new List<CCertificazioneAU_RigaExcel>();

			// iterazione di tutti i soggetti fiscali
			foreach (CSoggettoFiscale soggettoFiscale in this.listaSoggettiFiscali)
			{
				// Which identifier is used depends on the subject's type; it keys sub-results,
				// temp files and the incaricato switch.
				string piva_cf = soggettoFiscale.getPivaCFInBaseATipo();
				if (String.IsNullOrEmpty(piva_cf))
				{
					AggiungiSottoEsitoErrore(
						piva_cf,
						TipoErroreEnum.erroreNavigazioneSitoAdE,
						$"Specificare partita iva (se azienda) o codice fiscale (se condominio) per il soggetto fiscale. ",
						true);
					break;
				}

				Logga($"tratto soggetto {piva_cf}", LogGravitaEnum.dettagliato);

				#region verifica cancellation token

				if (cancellationToken.IsCancellationRequested)
				{
					AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, "procedura interrotta dall'utente", true);
					break;
				}
				#endregion verifica cancellation token

				Boolean okCaricata = await gestoreCassettoFiscale.VerificaSePaginaCaricata();

				// Holds rows recovered from a previous interrupted run; an empty list means
				// starting from scratch.
				List<CCertificazioneAU_RigaExcel> elenco_cu_temp = new List<CCertificazioneAU_RigaExcel>();
				elenco_cu_temp = VerificaTemporaneo(piva_cf, Anno);
				// Null comes only from the Cancel answer in VerificaTemporaneo.
				if (elenco_cu_temp == null) //interruzione dell'operazione avvenuta su richiesta utente
				{
					AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, "procedura interrotta dall'utente", true);
					break;
				}

				#region seleziona utenza come incaricato se serve

				if (soggettoFiscale.accedi_comeEnum == AccediCome_Enum.Incaricato)
				{
					// Switching utenza happens before the cassetto access, so the access runs
					// under the incaricato profile.
					CEsitoOperazione esitoCambioUtenza = await gestoreCassettoFiscale.SelezionaTipoUtenzaComeIncaricato(piva_cf);
					if (esitoCambioUtenza.esito != EsitoOperazioneEnum.ok)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile accedere al cassetto fiscale del soggetto {piva_cf} {soggettoFiscale.nome} {esitoCambioUtenza.descrizione}");
						continue;
					}
				}

				#endregion seleziona utenza come incaricato se serve

				#region accesso cassetto fiscale

				Logga($"prima di accesso cassetto fiscale {piva_cf}", LogGravitaEnum.dettagliato);

				CEsitoOperazione esitoAccessoCassettoFiscale = await this.gestoreCassettoFiscale.AccediCassettoFiscale(soggettoFiscale, loginData);
				// Only an explicit errore stops this subject here; any other outcome proceeds with
				// the navigation.
				if (esitoAccessoCassettoFiscale.esito == EsitoOperazioneEnum.errore)
				{
					AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile accedere al cassetto fiscale del soggetto {piva_cf} {soggettoFiscale.nome} {esitoAccessoCassettoFiscale.descrizione}");
				}
				else
				{
					await AttesaPseudoUmana(200, 1500);
					Logga($"ok accesso cassetto fiscale {piva_cf} come {soggettoFiscale.accedi_comeEnum.DescrizioneAccediCome()}", LogGravitaEnum.dettagliato);

					#region click su bottone 'Consultazioni'

					// Each step below waits for an element, clicks it and pauses, and any missing
					// element skips the rest of this subject.
					string elDomConsultazioni = "a[href='https://cassetto.agenziaentrate.gov.it/cassfisc-web']";

					okCaricata = await formRef.WaitForVisibility(elDomConsultazioni);
					if (!okCaricata)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile accedere al cassetto fiscale del soggetto {piva_cf} {soggettoFiscale.nome} non trovato bottone 'Consultazioni'");
						continue;
					}

					okCaricata = await formRef.querySelectorAllClick(elDomConsultazioni);

					await AttesaPseudoUmana(200, 1500);
					#endregion click su bottone 'Consultazioni'

					#region click su bottone 'Dichiarazioni fiscali'

					okCaricata = await formRef.WaitForVisibilityText(@".h4.card-title", "textContent", "Dichiarazioni fiscali");
					if (!okCaricata)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile accedere al cassetto fiscale {piva_cf} {soggettoFiscale.nome} : non trovato bottone 'Dichiarazioni fiscali' (.h4.card-title)");
						continue;
					}

					string elLinkDichiarazioniFiscali = "a[href='/cassfisc-web/CassettoFiscaleServlet?Ric=REDD']";
					await AttesaPseudoUmana(200, 1500);
					okCaricata = await formRef.WaitForVisibility(elLinkDichiarazioniFiscali);
					if (!okCaricata)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile accedere al cassetto fiscale {piva_cf} {soggettoFiscale.nome} : non trovato bottone 'Dichiarazioni fiscali' (" + elLinkDichiarazioniFiscali + ")");
						continue;
					}

					okCaricata = await formRef.querySelectorAllClick(elLinkDichiarazioniFiscali);
					await AttesaPseudoUmana(200, 1500);

					#endregion click su bottone 'Dichiarazioni fiscali'

					#region click su link 'Certificazioni uniche'

					string elDomCertificazioniUniche = "a[href='/cassfisc-web/CassettoFiscaleServlet?Ric=CUK']";

					okCaricata = await formRef.WaitForVisibility(elDomCertificazioniUniche);
					if (!okCaricata)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile accedere al cassetto fiscale {piva_cf} {soggettoFiscale.nome} : non trovato bottone 'Certificazioni uniche'");
						continue;
					}

					okCaricata = await formRef.querySelectorAllClick(elDomCertificazioniUniche);
					await AttesaPseudoUmana(200, 1500);

					#endregion click su link 'Certificazioni uniche'

					#region click su link dell'anno desiderato

					okCaricata = await formRef.WaitForVisibilityText(".section-anni", "textContent", "Annualità disponibili");
					if (!okCaricata)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile accedere alla pagina 'Certificazioni uniche' del cassetto fiscale {piva_cf} {soggettoFiscale.nome}");
						continue;
					}

					// The year page is requested directly; the query ends in Anno= followed by the
					// value of Anno rather than clicking a year link.
					var annoUrl = $"https://cassetto.agenziaentrate.gov.it/cassfisc-web/CassettoFiscaleServlet?Ric=CUK&Anno={Anno}";
					
					Logga($"prima di click anno {piva_cf} {annoUrl}", LogGravitaEnum.dettagliato);

					await formRef.NavigaVersoPagina(annoUrl);
					
					Logga($"ok click anno {piva_cf} {annoUrl}", LogGravitaEnum.dettagliato);

					
					await AttesaPseudoUmana(200, 1500);
					#endregion click su link dell'anno desiderato

					#region click su link 'Dati'

					string elBodyDOM = ".card-body";
					string elAlertDOM = ".alert-content";
					// Waits up to 30 for either the data body or an alert box, whichever appears
					// first; the outcome is only logged.
					okCaricata = await formRef.WaitForVisibilityAlternativeValues(elBodyDOM, elAlertDOM, 30);
					if (okCaricata) Logga($"trovato " + elBodyDOM + " oppure " + elAlertDOM, LogGravitaEnum.dettagliato);

					await AttesaPseudoUmana(200, 1500);
					// A non-empty alert text means the portal refused the request for this subject
					// and year, so the subject is skipped with that text in the error.
					string eventualeTestoErrore = await formRef.getTextContent(elAlertDOM);
					if (!String.IsNullOrEmpty(eventualeTestoErrore))
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Errore durante navigazione verso i dati CU del sito AdE: la pagina web ha risposto {eventualeTestoErrore.Trim()}");
						continue;
					}


					okCaricata = await formRef.WaitForVisibility(elBodyDOM);
					if (!okCaricata)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile accedere alla pagina 'Dichiarazioni' (" + elBodyDOM + ")");
						continue;
					}

					// The CU entries are li elements, so an ul must be present before getElencoCU
					// reads them.
					okCaricata = await formRef.WaitForVisibility("ul");
					if (!okCaricata)
					{
						AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile accedere alla pagina 'Dichiarazioni' (ul)");
						continue;
					}
					#endregion click su link 'Dati'

					#region ottieni elenco di tutte le Certificazioni


					Logga($"ottieni elenco cu {piva_cf}", LogGravitaEnum.dettagliato);


					List<CCertificazioneAU_RigaElenco>? elenco_cu = await getElencoCU();
					// A null list is treated like an empty one, so the subject still reaches
					// EliminaTemporaneo with no new rows.
					if (elenco_cu == null)
					{
						elenco_cu = new List<CCertificazioneAU_RigaElenco>();
						Logga($"non trovato elenco cu {piva_cf}", LogGravitaEnum.dettagliato);
					}
					Logga($"ok ottieni elenco cu {piva_cf} rilevate {elenco_cu.Count.ToString()} Certificazioni", LogGravitaEnum.dettagliato);


					// Temporary value; it is replaced by the accumulated Excel rows once this
					// subject's CU loop ends.
					this.esitoOperazione.datoAggiuntivo = elenco_cu;
					List<CCertificazioneAU_RigaExcel> elencoRigheExcel = new List<CCertificazioneAU_RigaExcel>();
					// Resumed rows go first, so saves and the final output keep them ahead of
					// newly read rows.
					if (elenco_cu_temp.Count > 0)
					{
						foreach (CCertificazioneAU_RigaExcel item in elenco_cu_temp)
						{
							elencoRigheExcel.Add(item);
						}
					};


					#endregion ottieni elenco di tutte le Certificazioni
					// With IsDebugging, the loop breaks when counter reaches 10, so at most nine
					// CUs are processed; otherwise -1 disables the limit.
					int limiteDebug = -1;
					int counter = 0;
					int counterBatchTemp = 0;
					int batchLength = 20;
					if (CIstanzaScraping.IsDebugging) limiteDebug = 10;
					foreach (CCertificazioneAU_RigaElenco cu_item in elenco_cu)
					{

						Logga($"elaborazione cu {piva_cf} soggetto fiscale {cu_item.sostituto_imposta}", LogGravitaEnum.dettagliato);

						counter++;
						if (limiteDebug > 0) if (counter >= limiteDebug) break;

						// Integer percentage of CUs visited, skipped ones included; for example,
						// item 3 of 8 reports 300 / 8 = 37.
						if (progress != null) progress.Report(new CProgressoElaborazione() { NumeroElemento = counter, PercentualeAvanzamento = counter * 100 / elenco_cu.Count, TotaleElementi = elenco_cu.Count });

						// se il soggetto è già presente in elenco_cu_temp allora non ha senso elaborarlo
						if (elenco_cu_temp.Any(x => x.numero_protocollo == cu_item.numero_protocollo && x.codice_fiscale_soggetto == cu_item.sostituto_imposta)) continue;

						// Only CUs that will actually be processed count toward the batch. On the
						// 20th, the rows gathered so far are saved before that CU is read, then
						// the count restarts.
						counterBatchTemp++;
						if (counterBatchTemp >= batchLength)
						{
							counterBatchTemp = 0;
							SalvaTemporaneo(piva_cf, elencoRigheExcel, Anno); // solo per sicurezza ogni 20 elementi
						}

						#region verifica cancellation token

						// Breaking here leads to EliminaTemporaneo, which returns early on
						// cancellation, so the saved progress file survives for a later resume.
						if (cancellationToken.IsCancellationRequested)
						{
							AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, "Procedura interrotta dall'utente");
							break;
						}
						#endregion verifica cancellation token


						#region click su link cu

						Logga($"click su link cu {piva_cf}  soggetto fiscale {cu_item.sostituto_imposta}", LogGravitaEnum.dettagliato);

						await Task.Delay(500);
						// Each CU page is opened by URL from the list, not by clicking.
						await formRef.NavigaVersoPagina(cu_item.link_cu);

						#endregion click su link cu


						// The heading must show exactly this protocol and year, with the double
						// space as written, for the page to count as loaded.
						string elTestoDaCercare = $"Certificazione n. {cu_item.numero_protocollo}  per l'anno d'imposta {this.Anno}";

						okCaricata = await formRef.WaitForVisibilityText("h3", "textContent", elTestoDaCercare);
						if (!okCaricata)
						{
							AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile accedere alla pagina/sezione con i dati della CU");
							continue;
						}

						#region ottieni dati anagrafici del sostituto

						// Defaults to the sostituto's tax code, so a failed name lookup still
						// yields a row.
						var datiAnagraficiSoggetto = cu_item.sostituto_imposta;
						var esitoDatiAnagrafici = await GetDatiAnagraficiSoggetto(cu_item, piva_cf);
						if (esitoDatiAnagrafici.esito != EsitoOperazioneEnum.ok)
						{
							AggiungiSottoEsitoWarning(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, esitoDatiAnagrafici.descrizione);
						}
						else
						{
							datiAnagraficiSoggetto = esitoDatiAnagrafici.datoAggiuntivo;

						}


						#endregion ottieni dati anagrafici del sostituto

						#region download pdf cu

						if (this.ScaricaPdfCU)
						{
							// A failed PDF download is recorded as an error but does not stop the
							// row from being built.
							CEsitoOperazione esitoDownloadPdf = await ScaricaPDF_CU(piva_cf, cu_item);
							if (esitoDownloadPdf.esito != EsitoOperazioneEnum.ok)
							{
								AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, esitoDownloadPdf.descrizione);
							}
							
						}
						#endregion download pdf cu

						#region ottieni valori del quadro AU
						List<CCertificazioneAU_Valori>? elenco_valori_quadroAU = new List<CCertificazioneAU_Valori>();
						Boolean okPresenzaQuadroAU = false;

						// An empty string means no link whose text contains "Quadro AU" was found
						// on the CU page.
						string linkQuadroAU = await OttieniLinkQuadroAU();
						if (!String.IsNullOrEmpty(linkQuadroAU))
						{
							okPresenzaQuadroAU = true;

							
							Logga($"click su quadroAU {piva_cf}  soggetto fiscale {cu_item.sostituto_imposta} link {linkQuadroAU}", LogGravitaEnum.dettagliato);

							await formRef.NavigaVersoPagina(linkQuadroAU);
							
							// Without the table, the CU is skipped entirely and no row is produced
							// for it.
							okCaricata = await formRef.WaitForVisibility(".table-responsive");
							if (!okCaricata)
							{
								string messaggioErrore = $"Non trovato il 'quadroAU' per il soggetto {cu_item.sostituto_imposta}";
								AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, messaggioErrore);
								continue;
							}

							elenco_valori_quadroAU = await getValoriQuadroAU();
							// A null result leaves an empty value list, so a row is still written.
							if (elenco_valori_quadroAU == null)
							{
								elenco_valori_quadroAU = new List<CCertificazioneAU_Valori>();
								Logga($"non trovato elenco valori quadro AU {piva_cf} {cu_item.sostituto_imposta}",   LogGravitaEnum.dettagliato);
							}
							Logga($"Completata acquisizione dati sostituto d'imposta {cu_item.sostituto_imposta} Cu { cu_item.numero_protocollo}", LogGravitaEnum.successo);
						}
						else
						{
							string messaggioErrore = $"impossibile ottenere il link al quadro CU per sostituto imposta {cu_item.sostituto_imposta}";
							
							AggiungiSottoEsitoWarning(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, messaggioErrore);
						}

						#endregion ottieni valori del quadro AU

						#region trascrivo dati nell'excel


						CCertificazioneAU_RigaExcel rigaExcel = new CCertificazioneAU_RigaExcel();
						rigaExcel.numero_protocollo = cu_item.numero_protocollo;
						// Rows built without quadro AU data are marked by prefixing the protocol;
						// for example, 12345 becomes "(*) 12345".
						if (!okPresenzaQuadroAU) rigaExcel.numero_protocollo = $"(*) {rigaExcel.numero_protocollo}";
						rigaExcel.data = cu_item.data;
						rigaExcel.codice_fiscale_soggetto = cu_item.sostituto_imposta;
						rigaExcel.nome_soggetto = datiAnagraficiSoggetto;
						rigaExcel.valoriDaSito = elenco_valori_quadroAU;
						// Maps the scraped row and column values into the row's cells; if this
						// fails, the CU produces no row.
						CEsitoOperazione esitoAcquisizioneRiga = rigaExcel.valorizzaCaselleDaValoriSito();
						if (esitoAcquisizioneRiga.esito != EsitoOperazioneEnum.ok)
						{
							AggiungiSottoEsitoErrore(piva_cf, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Errore durante l'acquisizione dei dati del quadro AU per il soggetto {piva_cf} sostituto {cu_item.sostituto_imposta}");
							continue;
						}
						elencoRigheExcel.Add(rigaExcel);

						#endregion trascrivo dati nell'excel
					}
					// Collects this subject's rows, resumed ones included, into the run-wide list.
					elencoRigheTuttiSoggetti.AddRange(elencoRigheExcel);
					this.esitoOperazione.datoAggiuntivo = elencoRigheTuttiSoggetti;
					// Reached only when the subject's CU loop exits, whether normally, by the
					// debug limit, or by cancellation; the cancellation case is filtered inside
					// EliminaTemporaneo.
					EliminaTemporaneo(piva_cf, Anno); //solo se arrivo in fondo vuol dire che ho completato tutto correttamente
				}
				#endregion accesso cassetto fiscale
			}

			// Signals the form once after all subjects, whatever their individual outcome.
			formRef.OnLavoroCompletato(null);
			return esitoOperazione;
		}

		/// <summary>
		/// Reads a response body asynchronously. The continuation runs when GetContentAsync
		/// completes, and any failure while reading is written to the console. The text read is
		/// kept only in a local.
		/// </summary>
		private void CoreWebView2_WebResourceResponseReceived(object sender, Microsoft.Web.WebView2.Core.CoreWebView2WebResourceResponseReceivedEventArgs e)
		{
			var awaiter = e.Response.GetContentAsync().GetAwaiter();
			awaiter.OnCompleted(() =>
			{
				try
				{
					Stream stream = awaiter.GetResult();
					StreamReader reader = new StreamReader(stream);
					string result = reader.ReadToEnd();



				}
				catch (Exception ex)
				{
					System.Console.WriteLine(ex);
				}
			});
		}

		/// <summary>
		/// Copies the request body, when present, into memory and decodes it as UTF-8, and gathers
		/// the URI and headers as text; the values stay local to the handler.
		/// </summary>
		private void CoreWebView2_WebResourceRequested(object sender, Microsoft.Web.WebView2.Core.CoreWebView2WebResourceRequestedEventArgs e)
		{
			var x = e.Request.Headers;
			var body = default(string);

			if (e.Request.Content is { } stream)
			{
				using (var ms = new MemoryStream())
				{
					stream.CopyTo(ms);
					ms.Position = 0;

					body = Encoding.UTF8.GetString(ms.ToArray());
				}
			}


			// Access the request URI
			string requestUri = e.Request.Uri;

			// Access the request headers
			StringBuilder requestHeaders = new StringBuilder();
			foreach (var header in x)
			{
				requestHeaders.AppendLine($"{header.Key}: {header.Value}");
			}

		}

		/// <summary>
		/// Reads the CU list from the first .card-body in the page: one entry per li, with the
		/// first link's text as protocol number and its href as link_cu. The first child text of
		/// span.correlato becomes the sostituto's tax code. The data field is never set by the
		/// script, so it arrives as an empty string.
		/// </summary>
		public async Task<List<CCertificazioneAU_RigaElenco>> getElencoCU()
		{
			List<CCertificazioneAU_RigaElenco> result = new List<CCertificazioneAU_RigaElenco>();
			// Verbatim string: \t and \n reach JavaScript as escape sequences, and doubled braces
			// become single braces in the script.
			string codiceJavascript = $@"
				 function CatturaElencoCU() {{ 
					var pulisci = function(testo) {{
						testo = testo.replaceAll('\t','');
						testo = testo.replaceAll('\n','');
						testo = testo.replaceAll('&nbsp;','');
						testo = testo.trim();
						return testo;
					}};
 
					var data = [];
					var datiContenuto = document.querySelectorAll('.card-body')[0];
					var righe = datiContenuto.querySelectorAll('li');
					for (var j=0; j<righe.length; j++) {{
						var liElement = datiContenuto.querySelectorAll('li')[j];
						
						var rowData = {{
								numero_protocollo:'',
								data:'',
								link_cu:'',
								sostituto_imposta:'',
								link_sostituto_imposta:''
						}};		
						rowData.numero_protocollo =  pulisci(liElement.querySelectorAll('a')[0].textContent);
						rowData.link_cu = liElement.querySelectorAll('a')[0].href;
						var elementoSostituto = liElement.querySelectorAll('span.correlato')[0];
		                if (elementoSostituto && elementoSostituto.firstChild) {{
							var testoSostituto = elementoSostituto.firstChild.textContent.trim();
							rowData.sostituto_imposta = pulisci(testoSostituto);
						}}
						rowData.link_sostituto_imposta = '';
						data.push(rowData);
					}}
						
					return data;
				}}


				CatturaElencoCU();
			";
			string execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);
			if (execJSResult != null)
			{
				// System.Text.Json matches names case-sensitively by default, so the script's keys
				// must match the property names of CCertificazioneAU_RigaElenco. A script result
				// of null comes back as the text "null" and deserializes to null, which the caller
				// checks for.
				result = JsonSerializer.Deserialize<List<CCertificazioneAU_RigaElenco>>(execJSResult);
			}
			return result;
		}

		/// <summary>
		/// Downloads the CU PDF outside the browser, reusing the browser session. The cookies
		/// WebView2 holds for the print URL are copied into an HttpClient, and the response is
		/// streamed to a file. Any exception, including a non-success HTTP status, turns the result
		/// into an error instead of propagating.
		/// </summary>
		public async Task<CEsitoOperazione> ScaricaPDF_CU(string pPivaCF, CCertificazioneAU_RigaElenco cu_item)
		{
			CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
			// The print URL is the CU link plus fixed query parameters, with CF set to the
			// sostituto's tax code.
			string urlStampaCU = String.Format(cu_item.link_cu + "&CF={0}&stampa=P&Fascicoli=SI&TipoStampa=C", cu_item.sostituto_imposta);

			try
			{

				List<Microsoft.Web.WebView2.Core.CoreWebView2Cookie>? cookieList =
							 await formRef.getBrowser().CoreWebView2.CookieManager.GetCookiesAsync(urlStampaCU);


				// Builds a file-name-friendly protocol; for example, "12345 del 15-03" becomes
				// "12345del15-03", then "12345del15_03", then "12345_15_03".
				string protoPulito = cu_item.numero_protocollo.Replace(" ", "").Replace("/", "").Replace("-", "_").Replace("del", "_");
				string dataPulita = cu_item.data.Replace("/", "");
				string nomeFilePdf = $"certificazione_unica_{protoPulito}_{cu_item.sostituto_imposta}.pdf";

				// With an empty CartellaDownloadPdfCU the name stays relative, so the file lands
				// in the current working directory.
				nomeFilePdf = Path.Combine(CartellaDownloadPdfCU, nomeFilePdf);

				Uri baseAddress = new Uri(urlStampaCU);

				var cookieContainer = new CookieContainer();

				foreach (var cookie in cookieList)
				{
					// Every cookie is bound to the print URL's host, regardless of the domain it
					// had in the browser.
					cookieContainer.Add(new Cookie(cookie.Name, cookie.Value) { Domain = baseAddress.Host });
				}
				using (var handler = new HttpClientHandler { CookieContainer = cookieContainer })
				using (var client = new HttpClient(handler) { BaseAddress = baseAddress })
				{
					var response = await client.GetAsync(baseAddress);
					response.EnsureSuccessStatusCode();
					// File.Create overwrites an existing file with the same protocol and
					// sostituto.
					using (var file = File.Create(nomeFilePdf))
					{
						var contentStream = await response.Content.ReadAsStreamAsync();

						Logga($"Download file pdf {nomeFilePdf}", LogGravitaEnum.dettagliato);

						await contentStream.CopyToAsync(file);

						Logga($"download completato {Path.GetFileName(nomeFilePdf)}", LogGravitaEnum.successo);

					}



				}

			}
			catch (Exception ex)
			{
				esito.AssegnaEsitoDaEccezione(ex, "Download pdf certificazione");
			}
			return esito;

		}

		/// <summary>
		/// Returns the href of the first link whose text matches "Quadro AU" as a regular
		/// expression, or an empty string when none matches.
		/// </summary>
		public async Task<string> OttieniLinkQuadroAU()
		{
			string codiceJavascript = $@"
				 function OttieniLinkQuadroAU() {{ 

					function contains(selector, text) {{
										var elements = document.querySelectorAll(selector);
									return Array.prototype.filter.call(elements, function(element){{
									return RegExp(text).test(element.textContent);
									}});
								}}

					var linksQuadroAU = contains('a','Quadro AU');
					var href = '';
					if (linksQuadroAU.length > 0) {{
						href = linksQuadroAU[0].href;
					}}
					return href;
				}}


				OttieniLinkQuadroAU();
			";
			string execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);
			string linkVero = JsonSerializer.Deserialize<string>(execJSResult);
			return linkVero;
		}
		/// <summary>
		/// Reads every tr in the page as one value: the th gives the row, and the first three td
		/// cells give column, description and value. Any tr lacking these cells makes the script
		/// fail.
		/// </summary>
		public async Task<List<CCertificazioneAU_Valori>> getValoriQuadroAU()
		{
			List<CCertificazioneAU_Valori> result = new List<CCertificazioneAU_Valori>();
			string codiceJavascript = $@"
				 function getValoriQuadroAU() {{ 
 
					var pulisci = function(testo) {{
						testo = testo.replaceAll('\t','');
						testo = testo.replaceAll('\n','');
						testo = testo.replaceAll('&nbsp;','');
						testo = testo.trim();
						return testo;
					}};
 
					var data = [];
					var righe = document.querySelectorAll('tr');
					for (var j=0; j<righe.length; j++) {{					
						var trElement = righe[j];
						var rowData = {{
								riga:'',
								colonna:'',
								descrizione:'',
								valore:'',
						}};		
						rowData.riga =  pulisci(trElement.querySelectorAll(""th"")[0].textContent);
						rowData.colonna = pulisci(trElement.querySelectorAll(""td"")[0].textContent);
						rowData.descrizione = pulisci(trElement.querySelectorAll(""td"")[1].textContent);
						rowData.valore = pulisci(trElement.querySelectorAll(""td"")[2].textContent);	
						data.push(rowData);
					}}
						
					return data;
				}}


				getValoriQuadroAU();
			";
			string execJSResult = await formRef.getBrowser().CoreWebView2.ExecuteScriptAsync(codiceJavascript);
			if (execJSResult != null)
			{
				result = JsonSerializer.Deserialize<List<CCertificazioneAU_Valori>>(execJSResult);
			}
			return result;
		}
		private void CreaTemporaneo()
		{
			string pathCompleto = PercorsoTemporaneo();
			// CreateDirectory also creates any missing parent folders.
			if (!Directory.Exists(pathCompleto)) Directory.CreateDirectory(pathCompleto);
		}

		/// <summary>
		/// The folder is "Temp\CertificazioniAU" under the path returned by
		/// CUtility.GetPercorsoCartellaUtenteWindows.
		/// </summary>
		private string PercorsoTemporaneo()
		{
			string pathCompleto = Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "Temp");
			pathCompleto = Path.Combine(pathCompleto, "CertificazioniAU");
			return pathCompleto;
		}
		/// <summary>
		/// Overwrites two files per subject and year: a parameters file holding Anno and piva_cf,
		/// and the rows file that VerificaTemporaneo reads back. Both are serialized with
		/// Newtonsoft.Json.
		/// </summary>
		private void SalvaTemporaneo(string piva_cf, List<CCertificazioneAU_RigaExcel> elencoRigheExcel, int Anno)
		{
			string pathCompleto = PercorsoTemporaneo();

			CParametriTemporaneo parametri = new CParametriTemporaneo();
			parametri.Anno = Anno;
			parametri.piva_cf = piva_cf;

			string output = JsonConvert.SerializeObject(parametri);
			string nomeFile = $"certificazioniAU_tmp_{piva_cf}_{Anno}_params.json";

			string filePathParametri = Path.Combine(pathCompleto, nomeFile);

			File.WriteAllText(filePathParametri, output);

			string outputJson = JsonConvert.SerializeObject(elencoRigheExcel);
			nomeFile = $"certificazioniAU_tmp_{piva_cf}_{Anno}.json";
			string filePathRigheExcel = Path.Combine(pathCompleto, nomeFile);

			File.WriteAllText(filePathRigheExcel, outputJson);


		}
		/// <summary>
		/// Removes only the two files named for this subject and year, and leaves other subjects'
		/// progress files alone.
		/// </summary>
		private void EliminaTemporaneo(string piva_cf, int Anno)
		{
			// Keeps the files when the run was cancelled, so the next run can offer to resume.
			if (cancellationToken.IsCancellationRequested) return;
			string pathCompleto = PercorsoTemporaneo();

			DirectoryInfo di = new DirectoryInfo(pathCompleto);
			foreach (FileInfo file in di.GetFiles())
			{
				string nomeFileParam = $"certificazioniAU_tmp_{piva_cf}_{Anno}_params.json";
				string nomeFileJson = $"certificazioniAU_tmp_{piva_cf}_{Anno}.json";


				if (file.Name == nomeFileJson || file.Name == nomeFileParam) file.Delete();
			}
		}

		/// <summary>
		/// Returns the rows to resume from. The answer Yes loads the saved rows, No returns an
		/// empty list so the subject starts over, and Cancel returns null, which stops the subject
		/// loop. Only the rows file's presence triggers the prompt.
		/// </summary>
		private List<CCertificazioneAU_RigaExcel> VerificaTemporaneo(string piva_cf, int Anno)
		{
			List<CCertificazioneAU_RigaExcel> elencoRigheExcel = new List<CCertificazioneAU_RigaExcel>();
			string nomeFileParam = $"certificazioniAU_tmp_{piva_cf}_{Anno}_params.json";
			string nomeFileJson = $"certificazioniAU_tmp_{piva_cf}_{Anno}.json";
			string pathCompleto = PercorsoTemporaneo();
			string filePathParametri = Path.Combine(pathCompleto, nomeFileParam);
			string filePathRigheExcel = Path.Combine(pathCompleto, nomeFileJson);

			if (File.Exists(filePathRigheExcel))
			{
				string msgTest = "Ho trovato un'operazione sospesa/interrotta con gli stessi parametri di avvio:" + Environment.NewLine +
					"    Soggetto fiscale: " + piva_cf + Environment.NewLine +
					$"    Anno: {Anno}{Environment.NewLine}{Environment.NewLine}" +
					" Vuoi proseguire dal punto in cui l'operazione si è interrotta?" + Environment.NewLine +
					" Rispondendo sì l'elaborazione proseguirà dal punto d'interruzione" + Environment.NewLine +
					" Rispondendo no l'elaborazione ricomincerà dall'inizio " + Environment.NewLine;
				// This modal dialog blocks the run until the user answers, once for each subject
				// that has a rows file.
				DialogResult result = System.Windows.Forms.MessageBox.Show(msgTest, "Recupero operazione sospesa", MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Yes)
				{
					//melreren prosegui
					string json = File.ReadAllText(filePathRigheExcel);
					elencoRigheExcel = JsonConvert.DeserializeObject<List<CCertificazioneAU_RigaExcel>>(json);
				}
				else if (result == DialogResult.Cancel)
				{
					elencoRigheExcel = null;
				}


			}
			return elencoRigheExcel;
		}

		/// <summary>
		/// estistrare solo il nome ad eccezione del codice fiscale alla fine della stringa
		/// </summary>
		/// <param name="testo"></param>
		/// <returns></returns>
		internal static string EstraiSoloNome(string testo)
		{
			// Lazy match from the start up to the first "Codice fiscale"; for example, "NOME
			// SOGGETTO Codice fiscale X" gives "NOME SOGGETTO " with its trailing space. Since "."
			// does not match a newline by default, text with a line break before the marker yields
			// no match.
			System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"^(.*?)(Codice fiscale)");

			// Find matches.
			System.Text.RegularExpressions.Match match = rx.Match(testo);




			if (match.Success)
			{
				return match.Groups[1].Value;
			}
			else
			{
				// No marker found yields an empty string, not the original text.
				return "";
			}
		}




	}
}
