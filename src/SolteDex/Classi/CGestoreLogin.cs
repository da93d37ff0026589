/*
 * Logs in to the Agenzia delle Entrate reserved area inside the FrmEdge browser, then chooses the
 * work identity and reads data from the user profile page. The public entry points first fill the
 * shared base-class state (InizializzaDatiGenerali, then InizializzaDatiLogin) and then reach
 * EseguiLogin through NuovoAccesso or through SelezionaUtenzaDiLavoro. Other managers can call
 * EseguiLoginSeNecessario directly with their own CLoginData. formRef.LastLoggedUserName is set
 * after a successful login and cleared on logout, and it lets a repeat login for the same user be
 * skipped. The inherited loginData field supplies the credentials for every later re-login
 * triggered by an expired session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SolteDex.Classi
{
    /// <summary>
    /// Accesso all'area riservata dell'Agenzia delle Entrate (credenziali Fisconline/Entratel o SPID) e scelta dell'utenza di lavoro:
    /// lo usano i gestori che operano sul sito AdE, la verifica delle credenziali e il cambio password del profilo
    /// </summary>
    public class CGestoreLogin : CGestoreBase
    {
        /// <summary>
        /// Selector of the element the site shows only when a user is logged in. Its presence is
        /// the success marker for login, session checks and the change of work identity.
        /// </summary>
        internal const string C_ID_UTENTE_CONNESSO = "#user-info-data-container";

        private const string C_URL_LOGIN_CREDENZIALI = "https://iampe.agenziaentrate.gov.it/sam/UI/Login?realm=/agenziaentrate";
        private const string C_ID_UTENTE = "#username-fo-ent";
        private const string C_ID_PASSWORD = "#password-fo-ent";
        private const string C_ID_PIN = "#pin-fo-ent";
        private const string C_ID_ERRORE = ".alert.alert-danger";
        private const string C_ID_SUCCESSO = ".alert.alert-success";
        /// <summary>
        /// SPID wait in seconds, the same unit as pTimeoutSeconds. It replaces
        /// CGlobaliFatture.C_TIMEOUT because the user completes the SPID login by hand in the
        /// browser.
        /// </summary>
        private const int C_TIMEOUT_LOGIN_SPID = 300;

        public CGestoreLogin(FrmEdge pFormRef) : base(pFormRef)
        {
        }

        #region Operazioni richiamate da FrmEdge

        /// <summary>
        /// Always opens a fresh session, even when this user is already logged in. If the login
        /// succeeds and pDeterminaScadenzaPwd is true, datoAggiuntivo carries the expiry DateTime,
        /// or DateTime.MinValue when the profile page shows none. Exceptions are turned into a
        /// result object and are not rethrown.
        /// </summary>
        public async Task<CEsitoOperazione> VerificaAutenticazione(string pUserName, string pPassword, string pCodPin, CancellationToken pCancellationToken,
                                                                   bool pMostraBrowser = false, bool pDeterminaScadenzaPwd = false)
        {
            // Empty licence code and password with the flag false: this is a plain credential
            // check, not bound to a licence.
            InizializzaDatiGenerali("", "", false, pMostraBrowser, pCancellationToken);
            // Must run before NuovoAccesso, which reads the loginData set here.
            InizializzaDatiLogin(pUserName, pPassword, pCodPin);
            try
            {
                return await StartOperazioneAnnullabile(async () =>
                {
                    CEsitoOperazione esitoLogin = await NuovoAccesso();
                    // The expiry is read only after a successful login, so a failed login returns
                    // without visiting the profile page.
                    if (esitoLogin.IsOk && pDeterminaScadenzaPwd) esitoLogin.datoAggiuntivo = await LeggiScadenzaPassword();
                    return esitoLogin;
                });
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreLogin - VerificaAutenticazione");
            }
        }

        public async Task<CEsitoOperazione> CambioPassword(string pUserName, string pPassword, string pCodPin, string pNuovaPassword,
                                                           CancellationToken pCancellationToken, bool pMostraBrowser = false)
        {
            InizializzaDatiGenerali("", "", false, pMostraBrowser, pCancellationToken);
            InizializzaDatiLogin(pUserName, pPassword, pCodPin);
            try
            {
                return await StartOperazioneAnnullabile(async () =>
                {
                    // Needs a fresh login because the form below asks for the current password,
                    // which must be the one just used successfully.
                    CEsitoOperazione esitoLogin = await NuovoAccesso();
                    if (!esitoLogin.IsOk) return esitoLogin;

                    await formRef.NavigaEAttendiPagina(CGlobaliUrl.C_URL_CAMBIA_PWD, CGlobaliFatture.C_TIMEOUT);
                    // The wait on #nuovaPassword confirms that the change-password form actually
                    // loaded and that the site did not redirect elsewhere.
                    if (!await formRef.WaitForVisibility("#nuovaPassword", CGlobaliFatture.C_TIMEOUT))
                        return AssegnaEsitoErrore(TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di cambio password");

                    // The old password comes from loginData, the same value that just passed
                    // login.
                    await ValorizzaInputAngular("#vecchiaPassword", loginData.Password);
                    await ValorizzaInputAngular("#nuovaPassword", pNuovaPassword);
                    await ValorizzaInputAngular("#confermaNuovaPassword", pNuovaPassword);
                    // A random pause between 200 and 800 before submitting, the same step used by
                    // EseguiLogin.
                    await AttesaPseudoUmana(200, 800);
                    await formRef.querySelectorAllWithText("button[type='submit']", "textContent", "Conferma", true);

                    // Waits until either the success alert or the error alert appears. False means
                    // neither appeared within the timeout.
                    if (!await formRef.WaitForVisibilityAlternativeValues(C_ID_SUCCESSO, C_ID_ERRORE, CGlobaliFatture.C_TIMEOUT))
                        return AssegnaEsitoErrore(TipoErroreEnum.timeout, "Il sito dell'Agenzia delle Entrate non ha risposto alla richiesta di cambio password");
                    // If the success alert is absent, the error alert must be the one shown, and
                    // its text is copied into the message.
                    if (!await formRef.querySelectorAll(C_ID_SUCCESSO))
                        return AssegnaEsitoErrore(TipoErroreEnum.credenzialiErrate, $"Password non modificata: {await formRef.getTextContent(C_ID_ERRORE)}");

                    // Keeps loginData in step with the site, so a re-login later in this instance
                    // uses the new password.
                    loginData.Password = pNuovaPassword;
                    Logga("Password modificata sul sito dell'Agenzia delle Entrate", LogGravitaEnum.successo);
                    return esitoOperazione.AssegnaEsito(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Password modificata");
                });
            }
            catch (Exception ex)
            {
                return AssegnaEsitoDaEccezione(ex, "CGestoreLogin - CambioPassword");
            }
        }

        #endregion

        #region Login usato dagli altri gestori

        /// <summary>
        /// Accede all'area riservata con i dati di login del gestore chiamante, se non vi è già l'utente stesso
        /// </summary>
        public async Task<CEsitoOperazione> EseguiLoginSeNecessario(CLoginData pLoginData, bool pNavigaVersoUrlLogin = true)
        {
            // Replaces loginData with the caller's credentials. VerificaSePaginaCaricata and
            // EseguiLogin then use them for any re-login.
            loginData = pLoginData;
            Logga("Inizio procedura di login", LogGravitaEnum.dettagliato);
            if (pNavigaVersoUrlLogin) await formRef.NavigaEAttendiPagina(CGlobaliUrl.C_URLLOGIN, CGlobaliFatture.C_TIMEOUT);

            // A short 5-second probe for an open session. For example, if LastLoggedUserName is
            // "ABC" and the new user is "abc", the comparison ignores case and the login is
            // skipped. Any other logged-in user is logged out first.
            if (await formRef.WaitForVisibility(C_ID_UTENTE_CONNESSO, 5))
            {
                if (string.Equals(formRef.LastLoggedUserName, loginData.UserName, StringComparison.OrdinalIgnoreCase))
                    return new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Utente già autenticato");
                await EseguiLogout();
            }

            // The credentials login page is opened for SPID too; EseguiLogin then either fills it
            // in or waits for the user.
            await formRef.NavigaEAttendiPagina(C_URL_LOGIN_CREDENZIALI, CGlobaliFatture.C_TIMEOUT);
            return await EseguiLogin();
        }

        /// <summary>
        /// Attende la pagina dell'area riservata; se il sito ha chiuso la sessione e mostra la form di login, ripete l'accesso
        /// </summary>
        public async Task<bool> VerificaSePaginaCaricata(int pTimeoutSeconds = 30)
        {
            // Waits until either the logged-in marker or the username field appears, whichever
            // comes first. If neither appears, the method returns false.
            if (!await formRef.WaitForVisibilityAlternativeValues(C_ID_UTENTE_CONNESSO, C_ID_UTENTE, pTimeoutSeconds)) return false;
            if (await formRef.querySelectorAll(C_ID_UTENTE_CONNESSO)) return true;
            // The login form is showing but there are no credentials to fill in, so no re-login is
            // attempted.
            if (string.IsNullOrEmpty(loginData.UserName)) return false;

            Logga("Sessione scaduta: ripeto il login", LogGravitaEnum.dettagliato);
            // The re-login starts from the login form already on screen. Success is reported as
            // true without going back to the page that was requested.
            return (await EseguiLogin()).IsOk;
        }

        public async Task<bool> SelezionaTipoUtenzaAmministratore()
        {
            // An empty fiscal code selects the user's own identity ("Me stesso").
            return (await SelezionaUtenzaDiLavoro("")).IsOk;
        }

        /// <summary>
        /// Sceglie l'utenza di lavoro nella pagina di cambio utenza: l'utente stesso (pCfSoggetto vuoto)
        /// o il soggetto fiscale di cui l'utente è incaricato
        /// </summary>
        internal async Task<CEsitoOperazione> SelezionaUtenzaDiLavoro(string pCfSoggetto)
        {
            await formRef.NavigaEAttendiPagina(CGlobaliUrl.C_URL_CAMBIA_UTENZA, CGlobaliFatture.C_TIMEOUT);
            // Its result is not checked here; the h1 heading test below decides whether the
            // change-user page was reached.
            await VerificaSePaginaCaricata();
            if (!await formRef.WaitForVisibilityText("h1", "textContent", "Cambia utenza di lavoro", CGlobaliFatture.C_TIMEOUT))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di Cambio Utenza");

            if (string.IsNullOrEmpty(pCfSoggetto))
            {
                // senza incarichi la pagina non offre scelte: l'utente lavora già per sé stesso
                if (await formRef.querySelectorAllWithText("label", "textContent", "Me stesso", true))
                    await formRef.querySelectorAllWithText("button", "textContent", "Prosegui", true);
                // The choice counts as done only when the logged-in marker is visible again after
                // Prosegui.
                return await formRef.WaitForVisibility(C_ID_UTENTE_CONNESSO, CGlobaliFatture.C_TIMEOUT)
                    ? new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Utenza di lavoro: utente stesso")
                    : new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Cambio utenza non riuscito");
            }

            // Clicking the "Incaricato" option is what shows the #utenza list. If the option is
            // missing, the user has no delegations.
            if (!await formRef.querySelectorAllWithText("label", "textContent", "Incaricato", true))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nonEsistonoIncaricati,
                                            "Non esistono soggetti fiscali associati alle credenziali dell'utente.");
            if (!await formRef.WaitForVisibility("#utenza", CGlobaliFatture.C_TIMEOUT))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile leggere l'elenco delle utenze (id: #utenza)");

            // JsonConvert.SerializeObject turns the fiscal code into a quoted, escaped JavaScript
            // string. The script picks the first option whose trimmed text begins with that code,
            // so "12345678901 - Condominio" matches "12345678901". The change event lets the page
            // register the selection.
            string javascript = $@"(function() {{
                var combo = document.querySelector('#utenza');
                for (var i = 0; i < combo.options.length; i++) {{
                    if (combo.options[i].text.trim().indexOf({JsonConvert.SerializeObject(pCfSoggetto)}) == 0) {{
                        combo.selectedIndex = i;
                        combo.dispatchEvent(new Event('change', {{ bubbles: true }}));
                        return true;
                    }}
                }}
                return false;
            }})();";
            CEsitoOperazione<bool> esitoScelta = await EseguiJavascript<bool>(javascript);
            if (!esitoScelta.datoAggiuntivo)
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.soggettoNonCollegato,
                                            $"Il soggetto fiscale '{pCfSoggetto}' non risulta tra quelli di cui l'utente è incaricato");

            await formRef.querySelectorAllWithText("button", "textContent", "Prosegui", true);
            // The switch is confirmed only when the logged-in marker's text contains the chosen
            // fiscal code.
            return await formRef.WaitForVisibilityText(C_ID_UTENTE_CONNESSO, "textContent", pCfSoggetto, CGlobaliFatture.C_TIMEOUT)
                ? new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, $"Utenza di lavoro: incaricato per {pCfSoggetto}")
                : new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Cambio utenza non riuscito");
        }

        /// <summary>
        /// Elenco dei soggetti fiscali di cui l'utente del profilo è incaricato, con i dati anagrafici letti dal loro profilo AdE
        /// </summary>
        public async Task<(CEsitoOperazione esito, List<CDatiAnagraficiProfilo> listaSoggetti)> GetInformazioniAnagraficheSoggettiIncaricati(
            CConfigurazioneProfilo pProfilo, bool pMostraBrowser, CancellationToken pCancellationToken, IProgress<CProgressoElaborazione> pProgress)
        {
            var listaSoggetti = new List<CDatiAnagraficiProfilo>();
            var gestoreIncarichi = new CGestoreVerificaIncarichi(formRef);
            // The incarichi manager signs in with the profile credentials and fills
            // listaCondomini, the fiscal codes that are walked through below.
            CEsitoOperazione esitoIncarichi = await gestoreIncarichi.VerificaIncarichi(pProfilo.utente, pProfilo.password, pProfilo.pin, pCancellationToken,
                                                                                       pProfilo.codice_licenza, pProfilo.password_licenza, true, pMostraBrowser, pProgress);
            // On any result other than ok, that result is returned together with an empty list.
            if (esitoIncarichi.esito != EsitoOperazioneEnum.ok) return (esitoIncarichi, listaSoggetti);

            InizializzaDatiGenerali(pProfilo.codice_licenza, pProfilo.password_licenza, true, pMostraBrowser, pCancellationToken, pProgress);
            // Must precede the loop: SelezionaUtenzaDiLavoro, through VerificaSePaginaCaricata,
            // uses these credentials to log in again when the site shows the login form.
            InizializzaDatiLogin(pProfilo.utente, pProfilo.password, pProfilo.pin, pProfilo.codiceSegreto);
            NrTotaleUnitaDaElaborare = gestoreIncarichi.listaCondomini.Count;
            try
            {
                foreach (string cf in gestoreIncarichi.listaCondomini)
                {
                    // A cancellation throws here and ends up in the catch below, which returns the
                    // subjects read so far.
                    cancellationToken.ThrowIfCancellationRequested();
                    // The subject number shown to the user is one-based (NrUnitaElaborate + 1).
                    ComunicaAggiornamentoProgresso(true, cf, $"Lettura dati anagrafici del soggetto fiscale {cf} ({NrUnitaElaborate + 1} di {NrTotaleUnitaDaElaborare})", "");
                    CEsitoOperazione esitoUtenza = await SelezionaUtenzaDiLavoro(cf);
                    // A subject whose identity cannot be selected becomes a warning sub-result and
                    // is skipped, so the list can hold fewer entries than listaCondomini.
                    if (!esitoUtenza.IsOk)
                    {
                        AggiungiSottoEsitoWarning(cf, esitoUtenza.codiceErrore, esitoUtenza.descrizione);
                        continue;
                    }
                    listaSoggetti.Add(await LeggiDatiAnagrafici(cf));
                }
                ComunicaFineProgresso();
            }
            catch (Exception ex)
            {
                // The exception is recorded in esitoOperazione and execution falls through, so the
                // caller still gets the partial list.
                AssegnaEsitoDaEccezione(ex, "CGestoreLogin - GetInformazioniAnagraficheSoggettiIncaricati");
            }
            // Returns the shared esitoOperazione, which holds the warnings and any exception, not
            // esitoIncarichi.
            return (esitoOperazione, listaSoggetti);
        }

        #endregion

        #region Metodi privati

        // Una verifica delle credenziali parte sempre da un accesso nuovo, mai da una sessione già aperta
        private async Task<CEsitoOperazione> NuovoAccesso()
        {
            await InizializzaWebBrowser(CGlobaliUrl.C_URLLOGIN);
            // Logging out clears LastLoggedUserName. That prevents the same-user shortcut in
            // EseguiLoginSeNecessario from matching any non-empty user name, which forces a real
            // login.
            await EseguiLogout();
            return await EseguiLoginSeNecessario(loginData, true);
        }

        private async Task EseguiLogout()
        {
            Logga("Logout", LogGravitaEnum.dettagliato);
            // The name is cleared before navigating, so it is empty even if the logout page fails
            // to load.
            formRef.LastLoggedUserName = "";
            await formRef.NavigaEAttendiPagina(CGlobaliFatture.C_URLLOGOUT, CGlobaliFatture.C_TIMEOUT);
        }

        // Dalla pagina di login: con SPID attende l'accesso fatto dall'utente nel browser, altrimenti compila le credenziali
        private async Task<CEsitoOperazione> EseguiLogin()
        {
            int timeout = CGlobaliFatture.C_TIMEOUT;
            // With SPID nothing is typed: the browser window is shown and the code waits up to
            // C_TIMEOUT_LOGIN_SPID for the user to finish.
            if (formRef.AutenticazioneConSPID)
            {
                Logga("Accesso con SPID: completare il login nella finestra del browser", LogGravitaEnum.per_utente);
                formRef.MostraFinestraBrowser(true, true);
                timeout = C_TIMEOUT_LOGIN_SPID;
            }
            else
            {
                // Without the username field the credentials cannot be entered, so the method
                // stops with a navigation error.
                if (!await formRef.WaitForVisibility(C_ID_UTENTE, CGlobaliFatture.C_TIMEOUT))
                    return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Errore durante la fase di login - Impossibile ottenere la form di login.");
                // The fields are set through ValorizzaInputAngular, the same helper used for the
                // password change fields.
                await ValorizzaInputAngular(C_ID_UTENTE, loginData.UserName);
                await ValorizzaInputAngular(C_ID_PASSWORD, loginData.Password);
                await ValorizzaInputAngular(C_ID_PIN, loginData.CodicePin);
                await AttesaPseudoUmana(200, 800);
                await formRef.querySelectorAllWithText("button[type='submit']", "textContent", "Accedi", true);
            }

            // Waits until either the logged-in marker or the error alert appears, using the SPID
            // timeout when SPID is in use.
            if (!await formRef.WaitForVisibilityAlternativeValues(C_ID_UTENTE_CONNESSO, C_ID_ERRORE, timeout))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.timeout, "Login non riuscito: il sito dell'Agenzia delle Entrate non ha risposto");
            // If the marker is absent, the error alert is what appeared, and its text explains the
            // refusal.
            if (!await formRef.querySelectorAll(C_ID_UTENTE_CONNESSO))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.credenzialiErrate, $"Login non riuscito: {await formRef.getTextContent(C_ID_ERRORE)}");

            // Records the user so a later EseguiLoginSeNecessario for the same name can skip
            // logging in.
            formRef.LastLoggedUserName = loginData.UserName;
            Logga($"Login effettuato per l'utente {loginData.UserName}", LogGravitaEnum.successo);
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Login effettuato");
        }

        // Data di scadenza della password indicata nel profilo utente (DateTime.MinValue se non si legge)
        private async Task<DateTime> LeggiScadenzaPassword()
        {
            await formRef.NavigaEAttendiPagina(CGlobaliUrl.C_URL_PROFILO, CGlobaliFatture.C_TIMEOUT);
            // Goes through VerificaSePaginaCaricata so that an expired session is renewed before
            // the page text is read.
            await VerificaSePaginaCaricata();
            CEsitoOperazione<string> testo = await EseguiJavascript<string>("document.body.innerText");
            // Looks for a word starting with "scad" (case ignored), then at most 40 non-digit
            // characters, then a date in dd/MM/yyyy form. Any digit inside that gap stops the
            // match, and only the first match is used.
            Match data = Regex.Match(testo.datoAggiuntivo ?? "", @"scad\w*\D{0,40}(\d{2}/\d{2}/\d{4})", RegexOptions.IgnoreCase);
            // The capture is parsed with InvariantCulture in the fixed dd/MM/yyyy layout. With no
            // match the result is DateTime.MinValue.
            return data.Success ? DateTime.ParseExact(data.Groups[1].Value, "dd/MM/yyyy", CultureInfo.InvariantCulture) : DateTime.MinValue;
        }

        // Dati anagrafici del soggetto dell'utenza di lavoro scelta, letti dalle coppie etichetta/valore del profilo
        private async Task<CDatiAnagraficiProfilo> LeggiDatiAnagrafici(string pCf)
        {
            await formRef.NavigaEAttendiPagina(CGlobaliUrl.C_URL_PROFILO, CGlobaliFatture.C_TIMEOUT);
            await VerificaSePaginaCaricata();
            // Builds a map from each dt label, trimmed and lower-cased, to the trimmed text of the
            // element right after it. If a label appears twice, the later value wins.
            CEsitoOperazione<Dictionary<string, string>> esitoDati = await EseguiJavascript<Dictionary<string, string>>(@"(function() {
                var dati = {};
                document.querySelectorAll('dt').forEach(function(dt) {
                    var dd = dt.nextElementSibling;
                    if (dd) dati[dt.textContent.trim().toLowerCase()] = dd.textContent.trim();
                });
                return dati;
            })();");
            // A null script result becomes an empty map, and then every field except
            // codice_fiscale is empty.
            Dictionary<string, string> dati = esitoDati.datoAggiuntivo ?? new Dictionary<string, string>();
            // A label that is missing from the page gives "".
            string Valore(string pEtichetta) => dati.TryGetValue(pEtichetta, out string valore) ? valore : "";

            // The fiscal code comes from the caller, not from the page. The other fields are
            // looked up by their lower-case labels.
            return new CDatiAnagraficiProfilo
            {
                codice_fiscale = pCf,
                ragione_sociale = Valore("denominazione"),
                indirizzo_esteso = Valore("domicilio fiscale"),
                indirizzo = Valore("indirizzo"),
                numero_civico = Valore("numero civico"),
                cap = Valore("cap"),
                comune = Valore("comune"),
                sigla_provincia = Valore("provincia")
            };
        }

        #endregion
    }
}
