/*
 * Drives a WebView2 browser through the Agenzia delle Entrate portals to make the logged-in legal
 * representative the appointed manager of each fiscal subject (condominium) in a list. When a
 * subject is not yet registered on Fisconline, it requests a PIN for it and saves the resulting
 * page as a PDF. AttivaCondomini stores the parameters in state shared with the base class, checks
 * authorization and input, then runs Navigazione as a cancellable operation. Navigazione logs in,
 * selects the administrator user type and calls ElaboraUnCondominio for each unprocessed subject,
 * which falls back to NavigazioneCaso2 for the PIN request. A second pass retries the association
 * for subjects whose PIN request got through. Most outcomes become per-subject sub-results on the
 * shared esitoOperazione, and flags on each subject steer the second pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using static System.Net.Mime.MediaTypeNames;

namespace SolteDex.Classi
{
    /// <summary>
    /// Builds on CGestoreBase, which supplies formRef, loginData, esitoOperazione, the cancellation
    /// token, the progress sink and the logging and anomaly helpers used throughout.
    /// </summary>
    public class CGestoreAssociazioneCondomini : CGestoreBase
    {
        /// <summary>
        /// Separate login helper bound to the same form. It is used for the initial login and
        /// user-type choice, and to re-check the session after each navigation to the incarichi
        /// pages.
        /// </summary>
        CGestoreLogin gestoreLogin { get; set; }
        /// <summary>
        /// Subjects to process. The items are changed in place: Elaborato marks a finished
        /// association, RichiestaPINSuperata marks a PIN request that reached the PIN page, and
        /// NomeFilePdfRichiestaPin holds the saved PDF path. Navigazione uses these flags to pick
        /// the items for each pass.
        /// </summary>
        public List<CRichiestaAttivazioneCondominio> listaCondomini { get; set; } = new List<CRichiestaAttivazioneCondominio>();
        /// <summary>
        /// Folder where the PIN request page is printed to PDF. NavigazioneCaso2 creates it if it
        /// does not exist.
        /// </summary>
        public string CartellaPdfRichiestaPin { get; set; }
        public CGestoreAssociazioneCondomini(SolteDex.FrmEdge pformRef) : base(pformRef)
        {
            gestoreLogin = new CGestoreLogin(pformRef);
        }
        /// <summary>
        /// Entry point. It returns the authorization result unchanged if authorization fails, a
        /// parameter error if validation fails, and otherwise the esitoOperazione filled during
        /// navigation. Any exception thrown here or while navigating becomes an error result
        /// instead of propagating.
        /// </summary>
        public async Task<CEsitoOperazione> AttivaCondomini(string pUserName, string pCodiceFiscale, string pPassword, string pCodPin, List<CRichiestaAttivazioneCondominio> pCondomini, CancellationToken pCancellationToken, string pUtenteLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze, bool pMostraBrowser = false, string pCartellaPdfRichiestaPin = "", IProgress<CProgressoElaborazione> pProgress = null)
        {
            try
            {
                // The browser window is shown before any initialization, so the user can watch the
                // whole run when pMostraBrowser is set.
                if (pMostraBrowser) formRef.MostraFinestraBrowser(false, false);
                // License management is switched off only when both license credentials are empty.
                // If just one of them is given, the caller's flag stands.
                if (string.IsNullOrEmpty(pUtenteLicenza) && string.IsNullOrEmpty(pPasswordLicenza)) pAttivaGestioneLicenze = false;

                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, pMostraBrowser, pCancellationToken, pProgress);
                // The tax code is not a parameter of InizializzaDatiLogin, so it is assigned to
                // loginData separately right after.
                InizializzaDatiLogin(pUserName, pPassword, pCodPin);
                loginData.CodiceFiscale = pCodiceFiscale;
                // The caller's list is stored by reference, so the Elaborato, RichiestaPINSuperata
                // and PDF path flags set during processing are visible to the caller afterwards.
                listaCondomini = pCondomini;
                CartellaPdfRichiestaPin = pCartellaPdfRichiestaPin;

                // Authorization runs before input validation, so an unauthorized call is rejected
                // even when its parameters are incomplete.
                var esitoAuth = formRef.Autorizzazione();
                if (esitoAuth.esito != EsitoOperazioneEnum.ok)
                {
                    return esitoAuth;
                }

                CEsitoOperazione esitoValidazioneInput = Validazione();
                if (esitoValidazioneInput.esito!=EsitoOperazioneEnum.ok)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nei parametri di lancio {esitoValidazioneInput}");
                }

                formRef.InizioLavoro();
                // Navigazione runs through the base-class cancellable wrapper. Its result replaces
                // esitoOperazione, which is what the method returns at the end.
                esitoOperazione = await StartOperazioneAnnullabile(Navigazione);

            }
            catch (Exception ex)
            {
                return this.AssegnaEsitoDaEccezione(ex, "CGestoreAssociazioneCondomini - AttivaCondomini ");
            }

            return esitoOperazione;
        }

        /// <summary>
        /// Reports only the first missing item, in this order: user name, representative tax code,
        /// subject list, password, PIN. Password and PIN are required only when the form is not
        /// using SPID authentication. If all local checks pass, whatever base.Validazione returned
        /// is passed through unchanged.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione esitoValidazione = new CEsitoOperazione(EsitoOperazioneEnum.ok);

            esitoValidazione = base.Validazione();
            if (string.IsNullOrEmpty(loginData.UserName))
            {
                return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Nome Utente'");
            }else if(string.IsNullOrEmpty(loginData.CodiceFiscale))
            {
                return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Codice fiscale' del rappresentante");
            }
            else if(listaCondomini==null || listaCondomini.Count==0)
            {
                return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, $"Non fornito elenco di soggetti fiscali da associare.");
            }
            else if (this.formRef.AutenticazioneConSPID==false && string.IsNullOrEmpty(loginData.Password))
            {
                return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Password'");
            }
            else if (this.formRef.AutenticazioneConSPID==false && string.IsNullOrEmpty(loginData.CodicePin))
            {
                return esitoValidazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, "Non fornito parametro in ingresso 'Codice Pin'");
            }
            return esitoValidazione;
        }
        /// <summary>
        /// Turns a value into text that can sit inside a JavaScript string literal. It serializes
        /// the value as a JSON string and drops the surrounding quotes. Quotes and other special
        /// characters come out as escape sequences, so the result works inside both the
        /// single-quoted and the double-quoted literals used below. Null becomes an empty string.
        /// </summary>
        private static string PerJavascript(string valore)
        {
            string json = System.Text.Json.JsonSerializer.Serialize(valore ?? "");
            return json.Substring(1, json.Length - 2);
        }
        /// <summary>
        /// Returns true when the Fisconline reprint page already shows a PIN request for this
        /// representative and subject. It fills both tax codes, submits, and reads the text of the
        /// second .formrisp element, with newlines and tabs removed. If the form field is missing,
        /// it adds an error sub-result. If the answer never appears, it just returns false.
        /// </summary>
        private async Task<bool> VerificaSeRichiestaPinGiaFatta(CRichiestaAttivazioneCondominio condominio)
        {
           
            string javascript = "";
            string strResult = "";
            // Vai alla pagina: 
            await formRef.NavigaEAttendiPagina("https://telematici.agenziaentrate.gov.it/Abilitazione/IRistampaPNF.jsp");
            bool okInputCodFisc = await formRef.WaitForVisibility("#codFisc", 30);
            if (okInputCodFisc == false)
            {
                var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Non trovato campo 'Codice Fiscale del Rappresentante' nella pagina 'Ristampa' del sito Fisconline");
                SegnalaAnomalia(subEsito.descrizione);
                return false;
            }
            //Inseriamo il codice fiscale del rappresentante e del condominio e lanciamo conferma
            javascript = @"
						document.querySelectorAll(""input[name='codFisc']"")[0].value = ""<#CFAmministratore#>"";
						document.querySelectorAll(""input[name='soc']"")[0].value = ""<#CFCondominio#>"";
						document.querySelectorAll(""input[type='submit']"")[0].click();
					";
			// Both placeholders are replaced with escaped values, so a quote inside a tax code
			// cannot break out of the script's string literals.
			javascript = javascript.Replace("<#CFAmministratore#>", PerJavascript(this.loginData.CodiceFiscale));
			javascript = javascript.Replace("<#CFCondominio#>", PerJavascript(condominio.CodiceFiscaleCondominio));
			strResult = await formRef.getBrowser().ExecuteScriptAsync(javascript);
            await Task.Delay(500);
            // Attendi che la pagina sia caricata
            bool OkRisposta = await formRef.WaitForVisibility(".formrisp", 30);
            if (OkRisposta==false)
            {
                return false;
            }
            // Leggiamo il codice corrente
            javascript = @"
						var testoRichiesta = '';
						if ( document.querySelectorAll('.formrisp').length > 0 ) {
							testoRichiesta = document.querySelectorAll('.formrisp')[1].textContent;
							testoRichiesta = testoRichiesta.replace(/\n/g, '').replace(/\t/g, '').trim();
						}
						testoRichiesta;
					";
			strResult = await formRef.getBrowser().ExecuteScriptAsync(javascript);
			// ExecuteScriptAsync returns the script's value as JSON, so it is deserialized back to
			// a plain string. A JSON null becomes a C# null.
			string numeroRichiesta = System.Text.Json.JsonSerializer.Deserialize<string>(strResult);
            // The result counts as "no request" when the text is null, blank, or simply the
            // subject's own tax code echoed back. Any other non-empty text, such as a request
            // number, makes the method return true.
            if(numeroRichiesta == null || (numeroRichiesta != "null" && numeroRichiesta.Trim().Length == 0) || numeroRichiesta.Trim()==condominio.CodiceFiscaleCondominio)
            {
                return false;
            }

            return true;                 
        }
		/// <summary>
		/// Runs the Fisconline PIN request for one subject, step by step: tick the consent boxes,
		/// enter the representative's code and PIN, enter the subject's code, confirm, then read
		/// the first half of the new PIN and print the page to PDF. It returns true when a request
		/// already exists or the subject is already registered. Failures add an error sub-result
		/// and return false. The caller in ElaboraUnCondominio ignores the returned value.
		/// </summary>
		private async Task<bool> NavigazioneCaso2(CRichiestaAttivazioneCondominio condominio)
		{
			//----- https://telematici.agenziaentrate.gov.it/Abilitazione/Fisconline.jsp ------//
			//				Implementata navigazione di cui alla circolare 24/2023
			//---------------------------------------------------------------------------------//
			bool result = false;
			string javascript = "";
			string strResult = "";
			// An existing request is recorded as an ok sub-result and the whole form sequence is
			// skipped, so the portal is never asked twice for the same subject.
			bool richiestaGiaInviata=await VerificaSeRichiestaPinGiaFatta(condominio);
			if (richiestaGiaInviata)
            {
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.ok, TipoErroreEnum.condominioGiaAssociato, $"Per il soggetto fiscale {condominio.CodiceFiscaleCondominio} e per il rappresentante {loginData.CodiceFiscale} è già stata inviata la richiesta del PIN");
				return true;
			}
			//Andiamo alla pagina: https://telematici.agenziaentrate.gov.it/Abilitazione/Fisconline.jsp
			await formRef.NavigaEAttendiPagina("https://telematici.agenziaentrate.gov.it/Abilitazione/Fisconline.jsp");
			//Attendiamo il caricamento della pagina
			bool bOkPagina = await formRef.WaitForVisibility("#soc", 30);
			if (bOkPagina==false)
            {
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Non riuscito il caricamento della pagina https://telematici.agenziaentrate.gov.it/Abilitazione/Fisconline.jsp in cui registrare il PIN del soggetto fiscale");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			//Inseriamo due flag e premiamo conferma
			javascript = @"
				document.querySelectorAll(""#soc"")[0].checked = true;
				document.querySelectorAll(""#informativa"")[0].checked = true;
				document.querySelectorAll(""input[type = 'submit']"")[0].click();
			";
			await formRef.getBrowser().ExecuteScriptAsync(javascript);
			//Attendiamo il caricamento della pagina successiva, riconoscibile dal campo del codice fiscale del rappresentante
			bOkPagina = await formRef.WaitForVisibility("input[name='codFiscRappr']", 30);
			if (bOkPagina == false)
			{
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Non riuscito il caricamento della pagina https://telematici.agenziaentrate.gov.it/Abilitazione/Fisconline.jsp in cui registrare il PIN del soggetto fiscale");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			//Inseriamo nella form il CF amministratore ed il PIN quindi confermiamo
			if(string.IsNullOrEmpty(loginData.CodiceFiscale) || string.IsNullOrEmpty(loginData.CodicePin))
            {
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Per la richiesta del PIN del soggetto fiscale sono necessari: Il codice fiscale ed il PIN del rappresentante. Verifica che questi dati siano stati compilati nella sezione relativa alle credenziali AdE");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			// The tax code and the PIN are written by two separate scripts. The half-second pause
			// after them gives the page time before the submit click.
			javascript=@"
				document.querySelectorAll(""input[name='codFiscRappr']"")[0].value = ""<#cfAmministratore#>"";";
			javascript=javascript.Replace("<#cfAmministratore#>", PerJavascript(loginData.CodiceFiscale));
            await formRef.getBrowser().ExecuteScriptAsync(javascript);
			javascript = @"document.querySelectorAll(""input[name='pincode']"")[0].value = ""<#pinCode#>"";";
            javascript = javascript.Replace("<#pinCode#>", PerJavascript(loginData.CodicePin));
            await formRef.getBrowser().ExecuteScriptAsync(javascript);
			await Task.Delay(500);
			javascript = @"document.querySelectorAll(""input[type='submit']"")[0].click();";
			await formRef.getBrowser().ExecuteScriptAsync(javascript);
            await Task.Delay(500);
			//Attendiamo il caricamento della pagina successiva
			bOkPagina = await formRef.WaitForVisibility("input[name='codFisc']", 30);
            if (bOkPagina == false)
            {
                var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Durante la procedura di richiesta PIN del condominio in fisconline si è verificato un errore; controllare che il codice PIN dell'amministratore di condominio sia corretto.");
                SegnalaAnomalia(subEsito.descrizione);
                return false;
            }
			//Inseriamo il Codice del condominio e diamo conferma 
			javascript = @"
						document.querySelectorAll(""input[name='codFisc']"")[0].value = ""<#codFiscCondominio#>"";
						document.querySelectorAll(""input[type='submit']"")[0].click();
					";
			javascript=javascript.Replace("<#codFiscCondominio#>", PerJavascript(condominio.CodiceFiscaleCondominio));
			await formRef.getBrowser().ExecuteScriptAsync(javascript);
			//Potrebbe accadere che ci sia avviso di condominio gia registrato; se esiste termianiamo qui gestendo l'eccezione
			await Task.Delay(200);
			//Verifichiamo se è apparso il testo "Il soggetto e' gia' stato registrato" 
			javascript = @"
				debugger;
				const paragraphs = document.querySelectorAll('p');
				let targetElements = [];
				paragraphs.forEach(paragraph => {
					console.log(paragraph.textContent);
					if (paragraph.textContent.toLowerCase().includes(""Il soggetto e' gia' stato registrato"".toLowerCase())) {
					targetElements.push(paragraph);
					}
				});
				targetElements.length;
			";
			strResult = await formRef.getBrowser().ExecuteScriptAsync(javascript);
			if(strResult!="0")
			{
				// A subject that is already registered ends the procedure as a warning but still
				// returns true, just like a PIN request that succeeds.
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.avviso, TipoErroreEnum.condominioGiaAssociato, $"il soggetto fiscale {condominio.CodiceFiscaleCondominio} risulta già registrato in fisconline per il rappresentante legale {loginData.CodiceFiscale}");
				return true;
			}
			//Attendiamo la pagina di conferma 
			bOkPagina = await formRef.WaitForVisibility("input[type='submit']", 30);
            if (bOkPagina == false)
            {
                var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Si è verificato un errore durante la richiesta del PIN del soggetto fiscale.");
                SegnalaAnomalia(subEsito.descrizione);
                return false;
            }
			//Verifichiamo se dopo conferma inizi "La domanda che sta presentando, se accettata, le permetterà di accedere"
			bool okPaginaConferma = await formRef.WaitForVisibilityText("p", "textContent", "La domanda che sta presentando, se accettata, le permetterà di accedere", 30);
			if (okPaginaConferma == false)
			{
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreRichiestaPin, "Impossibile completare la procedura di richiesta PIN");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			javascript = @"
						document.querySelectorAll(""input[type='submit']"")[0].click();
					";
			strResult = await formRef.getBrowser().ExecuteScriptAsync(javascript);
			await Task.Delay(1000);
			//Acquisiamo i dati del PIN
			bool okPinGiàRegistrato = await formRef.CercaTestoInHtml("Il soggetto e' gia' stato registrato");
			if(okPinGiàRegistrato)
            {
				condominio.NomeFilePdfRichiestaPin = "";
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.avviso, TipoErroreEnum.erroreRichiestaPin, $"Il pin del soggetto fiscale è già stato registrato");
				return true;
            }
			// The text searched for contains a newline between "utilizzare" and "i servizi", so it
			// has to match the page's text with that break in place.
			string testoDaCercare = "La prima parte del Codice PIN per utilizzare \ni servizi dell'Agenzia delle Entrate è";
			bool okPinOttenuto = await formRef.CercaTestoInHtml(testoDaCercare);
			if (okPinOttenuto)
			{
                // The flag is set as soon as the PIN page is recognized, before the PIN text is
                // read. Because of this, Navigazione's second pass retries the association even if
                // reading the PIN or writing the PDF fails below.
                condominio.RichiestaPINSuperata = true;
                // The first half of the PIN is taken from the second <strong> element on the page.
                // A JSON null, or a text containing "ATTENZIONE", means the page is showing a
                // warning rather than the PIN.
                javascript = @"document.querySelectorAll(""strong"")[1].textContent;";
				strResult = await formRef.getBrowser().ExecuteScriptAsync(javascript);
                if (strResult != "null" && strResult.Contains("ATTENZIONE")==false)
				{
                    string primaPartePIN = System.Text.Json.JsonSerializer.Deserialize<string>(strResult);
                    primaPartePIN = primaPartePIN.Trim();
					Logga($"Registrato soggetto fiscale {condominio.CodiceFiscaleCondominio} per il rappresentante legale {loginData.CodiceFiscale} La prima parte del PIN è stata ottenuta", LogGravitaEnum.successo);
					//Generiamo il file pdf con il pin
					string percorsoCompleto = CartellaPdfRichiestaPin;
                    if (!Directory.Exists(percorsoCompleto))
                    {
                        Directory.CreateDirectory(percorsoCompleto);
                    }
                    // The file name is the representative's tax code, the subject's tax code and
                    // today's date as yyyyMMdd, joined by underscores, with a .pdf extension. A
                    // second request on the same day writes to the same name.
                    string nomeFileCompleto = Path.Combine(percorsoCompleto, this.loginData.CodiceFiscale + "_" + condominio.CodiceFiscaleCondominio + "_" + DateTime.Now.ToString("yyyyMMdd") + ".pdf"); 
                    await formRef.getBrowser().CoreWebView2.PrintToPdfAsync(nomeFileCompleto);
                    // The PDF call's own result is not checked. Success is judged only by whether
                    // the file exists afterwards.
                    if (!File.Exists(nomeFileCompleto))
                    { 
						var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreRichiestaPin, $"La stampa del pdf con il pin non ha prodotto il file:{nomeFileCompleto}");
						SegnalaAnomalia(subEsito.descrizione);
						return false;
                    }
                   // The saved path is later attached to the subject's final ok sub-result once
                   // the association succeeds in the second pass.
                   condominio.NomeFilePdfRichiestaPin= nomeFileCompleto;
                }
				else
				{
					// la nuova pagina non è quella con il pin
					var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreRichiestaPin, $"La richiesta della prima parte del PIN è fallita. Con errore:{strResult}");
					SegnalaAnomalia(subEsito.descrizione);
					return false;
				}
			}
			else
			{
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreRichiestaPin, $"La richiesta della prima parte del PIN è fallita. {strResult}");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}

			// result is never reassigned, so the path that saves the PDF ends here returning
			// false.
			return result;
		}
		/// <summary>
		/// Associates the representative as manager of one subject on the portal's incarichi pages.
		/// It returns true only after the success alert confirms the operation, or when it hands
		/// the subject to NavigazioneCaso2. Only the full success path sets Elaborato, which keeps
		/// a subject out of later passes.
		/// </summary>
		private async Task<bool> ElaboraUnCondominio(CRichiestaAttivazioneCondominio condominio)
        {
            bool risultato=false;
            string javascript = "";
			string strResult = "";
			string cfCondominio = condominio.CodiceFiscaleCondominio;
			// A blank tax code is marked as processed and counted as success, without adding any
			// sub-result.
			if(cfCondominio.Trim()=="")
            {
				condominio.Elaborato = true;
				return true;
            }
			if(string.IsNullOrEmpty( loginData.CodiceFiscale))
            {
                var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile procedere senza il codice fiscale del legale rappresentante/incaricato");
                SegnalaAnomalia(subEsito.descrizione);
                return false;
            } 
            Logga($"inizio elaborazione per il soggetto fiscale {cfCondominio}", LogGravitaEnum.per_utente);

            //-----DA PORTALE.AGENZIAENTRATE.GOV.IT/ASSOCIAZIONE CONDOMINI-------//
			//		Dopo login se lo trova, legge il valore di stai operando come
			//-----------------------------------------------------------------//
			await formRef.NavigaEAttendiPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/profilo/incarichi");
            //Se ce ne fosse necessità eseguiamo il login
            await gestoreLogin.VerificaSePaginaCaricata();
			// The session is re-checked after each of the two navigations, because either page may
			// send the browser back to the login.
			await formRef.NavigaEAttendiPagina("https://portale.agenziaentrate.gov.it/PortaleWeb/profilo/incarichi/gestioneRappresentante");
			await gestoreLogin.VerificaSePaginaCaricata();
			bool bOkPaginaGestisciIncaricati = await formRef.WaitForVisibilityText("h1", "textContent", "Funzioni per la gestione degli incaricati (riservate ai rappresentanti legali)", 30);
            if (bOkPaginaGestisciIncaricati ==false)
            {
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Impossibile raggiungere la pagina 'Profilo utente' / 'Incarichi' / 'Gestisci incaricati' del rappresentante legale.");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			//Verifica che ci sia scritto Funzioni per la gestione degli incaricati (riservate ai rappresentanti legali)
			javascript = @"
				var element = document.getElementById('codicefiscale');
				var nativeInputValueSetter = Object.getOwnPropertyDescriptor(window.HTMLInputElement.prototype, ""value"").set;
				nativeInputValueSetter.call(element, '<<cfCondominio>>');
				var ev2 = new Event('input', { bubbles: true});
				element.dispatchEvent(ev2);
			".Replace("<<cfCondominio>>", PerJavascript(cfCondominio));
            await formRef.getBrowser().ExecuteScriptAsync(javascript);

			await formRef.querySelectorAllWithText("button.btn.btn-primary", "textContent", "Avanti",true);
			string idDomErrore = "div.alert.alert-danger";
			string idDomBottoneAggiungiIncaricato = "button.btn.btn-primary[data-bs-target='#modalAggiungiIncaricato']";
			// Waits for whichever comes first: the "add manager" button on success, or a red alert
			// on error. The two are then told apart by querying each selector.
			bool okPaginaGestoreIncaricato = await formRef.WaitForVisibilityAlternativeValues(idDomBottoneAggiungiIncaricato, idDomErrore, 30);

            if(okPaginaGestoreIncaricato==false)
            {
                var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Errore dopo l'inserimento del codice fiscale del soggetto fiscale: non è possibile raggiungere la pagina in cui si specifica l'incaricato");
                SegnalaAnomalia(subEsito.descrizione);
                return false;
            }
			bool okBottoneAggiungiIncaricato = await formRef.querySelectorAll(idDomBottoneAggiungiIncaricato);	
            // If the button is missing and no red alert is present either, none of these branches
            // runs and control moves on to the check of the "Stai operando come" banner below.
            if(okBottoneAggiungiIncaricato==false)
            {
				bool erroreInserimentoCF= await formRef.querySelectorAll(idDomErrore);
                if (erroreInserimentoCF)
                {
					
					strResult = await formRef.WaitForGetTextContent(idDomErrore, 15);
                    // All three messages mean the subject is not registered on Fisconline or
                    // Entratel, so the next step depends on what has already been tried for it.
                    if (strResult.Contains("Nessuna sede trovata per la società indicata") || strResult.Contains("L'operazione non è effettuabile perchè la società/l'ente indicati non risultano registrati ai servizi Fisconline o Entratel") || strResult.Contains("non risultano registrati ai servizi Fisconline o Entratel"))
                    {
						// Caso 1) Il condominio è già registrato per l'amministratore
						if(condominio.RichiestaPINSuperata)
                        {
							Logga($"La richiesta PIN è già stata fatta per il soggetto fiscale {condominio.CodiceFiscaleCondominio}", LogGravitaEnum.per_utente);
							return false;
                        } 
                        else if(loginData.CodiceFiscale!="" && loginData.CodicePin!="")
                        {
							//Caso 2) Il condominio non è registrato per questo amministratore, procediamo qui alla registrazione PIN
							Logga($"Procedo alla richiesta PIN del soggetto fiscale {condominio.CodiceFiscaleCondominio}", LogGravitaEnum.per_utente);
							// After requesting the PIN, the method returns true without
							// associating. The subject stays unprocessed, and the second pass
							// picks it up if RichiestaPINSuperata was set.
							await NavigazioneCaso2(condominio);
							return true;
                        }
                        else
                        {
							//Caso 3) Non possiamo procedere poiché non abbiamo il CF del rappresentante; Segnaliamo all'utente
							var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.avviso, TipoErroreEnum.erroreMancaPin, $"Il soggetto fiscale {cfCondominio} non è ancora registrato su 'fiscoOnline', occorre fare la procedura di registrazione: https://telematici.agenziaentrate.gov.it/Abilitazione/Fisconline.jsp , per completarla servirà il tuo PIN. Se non ce l'hai e non sai come ottenerlo richiedilo qui: https://telematici.agenziaentrate.gov.it/Abilitazione/SceltaAbil.do");
							SegnalaAnomalia(subEsito.descrizione);
							return false;
						}
                    }
                    // This message means the logged-in code is not recorded as the subject's legal
                    // representative. It gets its own error type so the user can be told which
                    // form to file.
                    if(strResult.Contains("Il CF dell'utenza di lavoro non risulta essere legale rappresentante della")||strResult.Contains("Il codice fiscale dell'utenza di lavoro non risulta essere legale rappresentante della"))
                    {
						var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.necessitaModuloA5_6, $"Il Codice Fiscale dell'amministratore non risulta essere legale rappresentante del Condominio. ( Verificare che sia stato inviato all'Agenzia delle entrate il modello AA5/6 )");
						SegnalaAnomalia(subEsito.descrizione);
						return false;
					}
                    else
                    {
						var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Errore da parte del sito ADE dopo l'inserimento del codice fiscale del soggetto fiscale. Errore: {strResult}");
						SegnalaAnomalia(subEsito.descrizione);
						return false;
					}
				}
            }
            //Dopo aver cliccato su Avanti rileva un messaggio che dovrebbe esserci il codice fiscale del condominio
            strResult = await formRef.WaitForGetTextContent("div.alert.alert-info", 15);
            // The info banner must name this exact subject, for example "Stai operando come
            // rappresentante legale di " followed by cfCondominio. Otherwise the page is treated
            // as being for the wrong subject.
            if (!strResult.Contains("Stai operando come rappresentante legale di <#cfCondominio#>".Replace("<#cfCondominio#>",cfCondominio)))
			{
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Dopo l'inserimento del codice fiscale del soggetto fiscale non è stato possibile raggiungere la pagina corretta:{strResult}");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}


			await formRef.querySelectorAllWithText("button.btn.btn-primary[data-bs-target='#modalAggiungiIncaricato']", "textContent", "Aggiungi gestore incaricato",true);
            bool okPresenzaDialogoModale = await formRef.WaitForVisibility("#codicefiscaleModal", 30);
			if(okPresenzaDialogoModale==false)
            {
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Non trovato campo in cui inserire codice fiscale del rappresentante legale");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			javascript = @"
					var element = document.getElementById('codicefiscaleModal');
					var nativeInputValueSetter = Object.getOwnPropertyDescriptor(window.HTMLInputElement.prototype, ""value"").set;
					nativeInputValueSetter.call(element, '<<cfAmministratore>>');
					var ev2 = new Event('input', { bubbles: true});
					element.dispatchEvent(ev2);
				".Replace("<<cfAmministratore>>", PerJavascript(this.loginData.CodiceFiscale));

			await formRef.getBrowser().ExecuteScriptAsync(javascript);

			// The Ok button is matched by its exact text, which is "Ok" padded with four
			// non-breaking spaces on each side. Plain spaces would not match.
			await formRef.querySelectorAllWithText("button.btn.btn-outline-primary[data-bs-target='#modalAggiungiIncaricato']", "textContent", "\u00A0\u00A0\u00A0\u00A0Ok\u00A0\u00A0\u00A0\u00A0", true);

			bool bPresenzaAlertFallimentoOSuccesso = await formRef.WaitForVisibilityAlternativeValues(".alert.alert-danger", ".alert.alert-success", 30);
			if (bPresenzaAlertFallimentoOSuccesso == false)
			{
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Errore dopo l'inserimento del codice fiscale del legale rappresentante: non è possibile raggiungere la pagina in cui si specifica l'incaricato");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			bool presenzaErrore = await formRef.querySelectorAll(".alert.alert-danger");
			bool presenzaSuccesso = await formRef.querySelectorAll(".alert.alert-success");
			// The red alert is checked before the green one. "Gestore Incaricato gia' presente"
			// becomes a warning, but the method still returns false, so the subject is not marked
			// as processed.
			if (presenzaErrore)
			{
				string testoErrore=await formRef.getTextContent(".alert.alert-danger");
				Logga($"Verifica Errori dopo conferma cf rappresentante legale, testoErrore ={testoErrore}", LogGravitaEnum.dettagliato);
				CEsitoSoggetto subEsito;
				if(testoErrore.Contains("Gestore Incaricato gia' presente"))
                {
					subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.avviso, TipoErroreEnum.soggettoGiaAssociato, "Il soggetto risulta già associato all'utente Fisconline");
				}
                else
                {
					subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Errore dopo conferma rappresentante legale: {testoErrore}");
				}
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			if (!presenzaSuccesso)
			{
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Anomalia dopo conferma rappresentante legale: Impossibile determinareil risultato dell'operazione di associazione");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			string testoSuccesso = await formRef .getTextContent(".alert.alert-success");
			// The green alert is trusted only if it contains "Operazione eseguita con successo";
			// any other green text is reported as an anomaly.
			bool bOperazioneEseguitaConSuccesso = testoSuccesso.Contains("Operazione eseguita con successo");
			if (bOperazioneEseguitaConSuccesso == false)
			{
				var subEsito = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, $"Anomalia dopo conferma rappresentante legale: Impossibile determinareil risultato dell'operazione di associazione");
				SegnalaAnomalia(subEsito.descrizione);
				return false;
			}
			//Tutto ok
			CEsitoSoggetto subEsitoFinale = esitoOperazione.AggiungiEsitoSoggetto(condominio.CodiceFiscaleCondominio, EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, $"Richiesta di associazione avvenuta con successo per soggetto fiscale {cfCondominio} e rappresentante legale {loginData.CodiceFiscale}");
			// The PDF path exists only for a subject that went through a PIN request earlier in
			// the run, and it is copied to both fields of the final sub-result.
			if(string.IsNullOrEmpty(condominio.NomeFilePdfRichiestaPin)==false)
            {
				subEsitoFinale.datoAggiuntivo= condominio.NomeFilePdfRichiestaPin;
				subEsitoFinale.percorsoFile= condominio.NomeFilePdfRichiestaPin;
			}
			Logga(subEsitoFinale.descrizione, LogGravitaEnum.successo);
            condominio.Elaborato = true;
			risultato= true;
			return risultato;
        }
        /// <summary>
        /// Reports progress for one subject. counter is the zero-based position passed by value,
        /// and it is incremented locally, so the first subject reports 1. The percentage uses the
        /// full list size even in the second pass. For example, the first of 4 subjects reports 1
        /// of 4 and 25 percent.
        /// </summary>
        private void ProgressoElaborazione(int counter, CRichiestaAttivazioneCondominio condominio, bool pPassoDue)
        {
			counter++;
			if (progress != null)
			{
				string SegnaPosto = "Elaborazione soggetto fiscale {0} ({1} di {2})";
                if (pPassoDue)
                    SegnaPosto = "Elaborazione soggetto fiscale - Passo 2 {0} ({1} di {2})";

				progress.Report(new CProgressoElaborazione()
				{
					NumeroElemento = counter,
					PercentualeAvanzamento = counter * 100 / this.listaCondomini.Count,
					TotaleElementi = this.listaCondomini.Count,
					MessaggioPersonalizzato = string.Format(SegnaPosto,
				condominio.CodiceFiscaleCondominio,
				counter,
				this.listaCondomini.Count)
                });
			}
		}
		/// <summary>
		/// Logs in once, then makes two passes over the list. The first pass handles every subject
		/// not yet processed. The second pass handles those still unprocessed whose PIN request
		/// reached the PIN page. Each outcome is collected on esitoOperazione, which is returned at
		/// the end.
		/// </summary>
		private async Task<CEsitoOperazione> Navigazione()
		{
			Logga("Inizio navigazione associazione condomini", LogGravitaEnum.dettagliato);
			// The browser is initialized on the portal home page before the login helper runs.
			await InizializzaWebBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home");
			// If the login fails, its description becomes the overall error and no subject is
			// processed.
			CEsitoOperazione esitoLogin = await gestoreLogin.EseguiLoginSeNecessario(loginData, true);
			if (esitoLogin.esito != EsitoOperazioneEnum.ok)
			{
				esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreparametriLogin, esitoLogin.descrizione);
				this.SegnalaAnomalia(esitoOperazione.descrizione);
				return esitoOperazione;
			}
			bool okSelezionaUtenza = await gestoreLogin.SelezionaTipoUtenzaAmministratore();
			if (okSelezionaUtenza ==false)
            {
                esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, esitoLogin.descrizione);
                this.SegnalaAnomalia(esitoOperazione.descrizione);
                return esitoOperazione;
            }
			//Ok arriva qui con lo username e se necessario il codice pin
			int counter = 0;
            // The filtered list is copied with ToList before the loop, so changes to Elaborato
            // during the pass do not affect which items it visits.
            foreach (CRichiestaAttivazioneCondominio condominio in this.listaCondomini.Where(c => c.Elaborato == false).ToList())
            {
                _ = cancellationToken;
                // Cancellation is checked before each subject of the first pass. On cancellation,
                // the subject about to run gets an error sub-result and the loop stops; the later
                // subjects get none.
                if (cancellationToken.IsCancellationRequested==true)
                {
					AggiungiSottoEsitoErrore(condominio.CodiceFiscaleCondominio, TipoErroreEnum.erroreNavigazioneSitoAdE, "procedura interrotta dall'utente");
					break;
				}
                ProgressoElaborazione(counter++, condominio, false);
                var OkCondominio = await ElaboraUnCondominio(condominio);
			}

			counter = 0;
			// Only subjects left unprocessed after a PIN request that got through are retried
			// here. For these, ElaboraUnCondominio does not request the PIN again if the portal
			// still reports them as unregistered.
			foreach (CRichiestaAttivazioneCondominio condominio in this.listaCondomini.Where(c => c.Elaborato == false && c.RichiestaPINSuperata == true).ToList())
			{
				ProgressoElaborazione(counter++, condominio, true);
				var OkCondominio = await ElaboraUnCondominio(condominio);
			}
			// Completion is signalled only on this path; the early returns after a login or
			// user-type failure skip it.
			formRef.OnLavoroCompletato(null);
			return esitoOperazione;
		}
	}
}
