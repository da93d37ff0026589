/*
 * Exchanges data with remote services: licence and service checks, fiscal subject and fiscal file
 * uploads, DURC lookups, privacy data, the service catalogue, customer and condominium registries,
 * and invoice lists and archives. Most public methods choose a path from
 * AppCaronte.Session.EseguitoDaLauncher. When it is true, they send a typed request over the
 * named-pipe client opened by StartClientNamedPipes and await a typed reply within the shared
 * timeout. Otherwise they call a web endpoint through CRichiestaWebService (RestSharp for one
 * privacy upload) and parse the JSON reply. StartClientNamedPipes must succeed before any
 * pipe-path call. Failures inside each method's try block come back as error results, not
 * exceptions.
 */
using MelreRenDLL.Classi.Dati;
using SolteDex.Classi;
using MessaggiTrayGeco;
using MessaggiTrayGeco.ClassiDati;
using MessaggiTrayGeco.Fiscali;
using MessaggiTrayGeco.Privacy;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TestScrapingLauncher.Classi.API;
using TipoFileFiscaleEnum = SolteDex.Classi.TipoFileFiscaleEnum;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Each call builds its own request; the only state kept between calls is the pipe client, the
    /// pipe timeout and the CRM base address.
    /// </summary>
    public class CComunicazioni
    {
        /// <summary>
        /// Stays null until StartClientNamedPipes assigns it. A pipe-path method called earlier
        /// fails inside its try block and returns an error result.
        /// </summary>
        private NorriNo.CNamedPipesClient _npClient;
        /// <summary>
        /// Wait limit passed to every InviaMessaggioEAttendiRisposta call in this class, so all
        /// pipe requests share the same limit.
        /// </summary>
        private int _timeoutInSecondiInvioNamedPipes = 300;
		/// <summary>
		/// Base address used only by the RestSharp upload in InviaDatiPrivacy; the web-service
		/// paths take their base from CRichiestaWebService instead.
		/// </summary>
		private string _urlBaseCrmBelteDex = "https://servizi.crm.example";
		public string urlBaseCrmBelteDex { get { return _urlBaseCrmBelteDex; } set { _urlBaseCrmBelteDex = value; } }

        /// <summary>
        /// Does nothing; the pipe connection is opened later by StartClientNamedPipes.
        /// </summary>
        public CComunicazioni()
        {
        }

        /// <summary>
        /// Creates the pipe client from the session's pipe name and client identifier, hooks the
        /// message handler, then connects. A failed connection returns its description as an error.
        /// An identifier that Guid.Parse rejects throws, and the catch turns that into an error
        /// naming the calling function.
        /// </summary>
        public async Task<CEsitoOperazione<bool>> StartClientNamedPipes()
        {            
            try
            {
                _npClient = new NorriNo.CNamedPipesClient(AppCaronte.Session.NPName, Guid.Parse(AppCaronte.Session.NPClientID));
                _npClient.OnRicezioneMessaggio += _npClient_OnRicezioneMessaggio;    
                AlteRia.CEsitoOperazione connessione = await _npClient.Connetti();                
                if (!connessione.IsOk)
                {
                    return CEsitoOperazione<bool>.CreaEsitoErrore(connessione.descrizione);
                }
                else
                {
                    return CEsitoOperazione<bool>.CreaEsitoOK(true);
                }                
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<bool>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }

        /// <summary>
        /// Handles messages the pipe server pushes on its own; the body is empty, so they are
        /// dropped. Replies to requests reach callers through the awaited
        /// InviaMessaggioEAttendiRisposta calls instead.
        /// </summary>
        private void _npClient_OnRicezioneMessaggio(CMessaggioNamedPipesBase obj)
        {
        }

        /// <summary>
        /// Returns the raw service data for a licence. The pipe path takes DatiServizi from the
        /// typed reply. The web path GETs the verification script and returns the body unparsed.
        /// The two flags go out as "1"/"0", so pServizi true and pCondomini false send servizi=1
        /// and condomini=0, together with the application version.
        /// </summary>
        public async Task<CEsitoOperazione<string>> ChiediInfoServizi(string pCodiceLicenza, string pPasswordLicenza, bool pServizi, bool pCondomini)
        {
            try
            {

                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    CMessaggioRichiestaInfoServizi req = new CMessaggioRichiestaInfoServizi() { Utente = pCodiceLicenza, Password = pPasswordLicenza, servizi = pServizi, condomini = pCondomini };
                    // A failed reply carries its reason in descrizione, which is passed through
                    // unchanged as the error text.
                    var res = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaInfoServizi>(req, _timeoutInSecondiInvioNamedPipes);
                    if (!res.IsOk)
                    {                        
                        return CEsitoOperazione<string>.CreaEsitoErrore(res.descrizione);
                    }
                    return CEsitoOperazione<string>.CreaEsitoOK(res.GetdatoAggiuntivoTipizzato().DatiServizi);
                }
                else
                {
                    CRichiestaWebService webServiceReq = new CRichiestaWebService("/script/verifica_servizio.php");
                    webServiceReq.AggiungiParametro("cod_cliente", pCodiceLicenza, TipoParametroEnum.normale).AggiungiParametro("pwd", pPasswordLicenza, TipoParametroEnum.normale).AggiungiParametro("servizi", pServizi ? "1" : "0", TipoParametroEnum.normale).AggiungiParametro("condomini", pCondomini ? "1" : "0", TipoParametroEnum.normale).AggiungiParametro("versione", AppCaronte.Versione, TipoParametroEnum.normale);
                    var rispostaProvvisoria = await webServiceReq.GetAsync();
                    return CEsitoOperazione<string>.CreaEsitoOK(rispostaProvvisoria);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }

        /// <summary>
        /// Uploads the condominium XML file at pPercorsoFile, with pAggiorna sent as "1"/"0".
        /// Success on the pipe path carries an empty string. The web path returns the service's
        /// response text unparsed, so callers must interpret it themselves.
        /// </summary>
        public async Task<CEsitoOperazione<string>> InviaSoggettiFiscali(string pCodiceLicenza, string pPasswordLicenza, string pPercorsoFile, bool pAggiorna)
        {
            try
            {
                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    CMessaggioRichiestaFileXmlCondomini req = new CMessaggioRichiestaFileXmlCondomini() { PercorsoFile = pPercorsoFile, Aggiorna = pAggiorna, Utente = pCodiceLicenza, Password = pPasswordLicenza };
                    var res = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRichiestaFileXmlCondomini>(req, _timeoutInSecondiInvioNamedPipes);
                    if (!res.IsOk)
                    {
                        return CEsitoOperazione<string>.CreaEsitoErrore(res.descrizione);
                    }                    
                    return CEsitoOperazione<string>.CreaEsitoOK("");
                }
                else
                {
                    CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/filexml_condomini.php");
                    // The path is registered as a file-type parameter; PostXMLSoggettiAsync is
                    // also given the path directly below.
                    webServiceReq.AggiungiParametro("file", pPercorsoFile, TipoParametroEnum.file);
                    webServiceReq.AggiungiParametro("aggiorna", pAggiorna ? "1" : "0", TipoParametroEnum.normale);

                    // In debug mode the collected parameters are shown before sending.
                    if (CIstanzaScraping.modalitaDebug)
                    {
                        webServiceReq.MostraParametri();
                    }

                    var rispostaProvvisoria = await webServiceReq.PostXMLSoggettiAsync(pPercorsoFile);
                    return CEsitoOperazione<string>.CreaEsitoOK(rispostaProvvisoria);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }

        /// <summary>
        /// JSON body for the web DURC request. Newtonsoft uses these property names as the keys.
        /// cod_fiscale starts as an empty list so AddRange can fill it, and applicativo has a fixed
        /// default.
        /// </summary>
        class CRichiestaDurcAPI
        {
            public string cod_cliente { get; set; }
            public string password { get; set; }
            public List<string> cod_fiscale { get; set; } = new List<string>();
            public string applicativo { get; set; } = "caronte";
        }
        /// <summary>
        /// Looks up DURC data for a list of tax codes. Both paths return a CRispostaDurcAPI: the
        /// pipe path takes RispostaDurc from the reply, and the web path POSTs a JSON body and
        /// deserializes the answer.
        /// </summary>
        public async Task<CEsitoOperazione<CRispostaDurcAPI>> RichiestaDurc(string pCodiceLicenza, string pPasswordLicenza, List<string> pCodiciFiscali)
        {
            try
            {                
                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    CMessaggioRichiestaDurc req = new CMessaggioRichiestaDurc() { cod_fiscale = pCodiciFiscali, applicativo = "caronte", Utente = pCodiceLicenza, Password = pPasswordLicenza };
                    var res = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaDurc>(req, _timeoutInSecondiInvioNamedPipes);
                    if (!res.IsOk)
                    {
                        return CEsitoOperazione<CRispostaDurcAPI>.CreaEsitoErrore(res.descrizione);
                    }
                    return CEsitoOperazione<CRispostaDurcAPI>.CreaEsitoOK(res.GetdatoAggiuntivoTipizzato().RispostaDurc);
                }
                else
                {
                    // Built with an empty service name because base address and service name are
                    // overwritten next from the session settings.
                    CRichiestaWebService webServiceReq = new CRichiestaWebService("");
                    webServiceReq.urlBase = AppCaronte.Session.settings.url_api_durc;
                    webServiceReq.nomeWebService = "/geco";

                    CRichiestaDurcAPI richiesta = new CRichiestaDurcAPI();
                    richiesta.cod_cliente = pCodiceLicenza;
                    richiesta.password = pPasswordLicenza;
                    richiesta.cod_fiscale.AddRange(pCodiciFiscali);
                    // Serialized indented; the list becomes a JSON array, so an empty
                    // pCodiciFiscali sends [] rather than omitting the key.
                    var payloadJson = Newtonsoft.Json.JsonConvert.SerializeObject(richiesta, Newtonsoft.Json.Formatting.Indented);

                    var rispostaWS = await webServiceReq.PostJSONAsync(payloadJson);

                    // Newtonsoft returns null for an empty body or a literal null. The throw below
                    // turns that into an error result whose text includes the full requested URL.
                    var risultato = JsonConvert.DeserializeObject<CRispostaDurcAPI>(rispostaWS);
                    if(risultato == null)
                    {
                        throw new Exception("Risposta del servizio non valida " + webServiceReq.urlCompleto);
                    }

                    return CEsitoOperazione<CRispostaDurcAPI>.CreaEsitoOK(risultato);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<CRispostaDurcAPI>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }

        /// <summary>
        /// Runs in two steps: CreazioneFileDatiPrivacy writes the data file, then the file path is
        /// sent either through the pipe or by HTTP upload. The creation result is attached as a
        /// sub-result, so its per-subject outcomes reach the caller. If creation fails, nothing is
        /// sent and the top-level result is set to error.
        /// </summary>
        public async Task<CEsitoOperazione<string>> InviaDatiPrivacy(CConfigurazioneProfiloCaronte pProfilo, List<CSoggettoFiscale> pCondominiDaInviare)
        {
			var esito = new CEsitoOperazione<string>(EsitoOperazioneEnum.ok, "Invio dati privacy");

			try
            {
				var creazioneFile = CreazioneFileDatiPrivacy(pProfilo, pCondominiDaInviare);
                esito.AggiungiSottoEsito(creazioneFile, true);

                if(!creazioneFile.IsOk)
                {					
					esito.AssegnaEsito(EsitoOperazioneEnum.errore, "Invio dati privacy non effettuato.", "");
					return esito;
				}

                // datoAggiuntivo holds the file path only when creation succeeded, which the check
                // above guarantees here.
                string filePerInviarlo = creazioneFile.datoAggiuntivo as string;
                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    var messaggio = new CMessaggioRichiestaUploadDatiPrivacy() { Utente = pProfilo.codice_licenza, Password = pProfilo.password_licenza, PercorsoFile = filePerInviarlo };
                    var risposta = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaUploadDatiPrivacy>(messaggio, _timeoutInSecondiInvioNamedPipes);
                    // A failed pipe reply adds the reason as a sub-result and marks the whole
                    // operation as failed before returning.
                    if (!risposta.IsOk)
					{
						esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, risposta.descrizione), true);
						esito.AssegnaEsito(EsitoOperazioneEnum.errore, "Invio dati privacy non effettuato.", "");
						return esito;
					}
				}
				else
				{
					// The client is built per call from urlBaseCrmBelteDex, so changing the
					// property affects the next upload.
					RestSharp.RestClientOptions opzioni = new RestSharp.RestClientOptions(this.urlBaseCrmBelteDex);
					RestSharp.RestClient client = new RestSharp.RestClient(opzioni);

					// Licence code and password travel in the query string; the file goes as the
					// form field "file".
					var request = new RestSharp.RestRequest("/servizi/privacy/script/parser.php?cod_cliente=" + pProfilo.codice_licenza + "&password=" + pProfilo.password_licenza, RestSharp.Method.Get);
					request.AddFile("file", filePerInviarlo);

					var risposta = await client.PostAsync(request);
					// A non-success HTTP status is recorded as an error sub-result.
					if (!risposta.IsSuccessStatusCode)
					{
						esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore durante l'invio dei dati privacy al crm (API)"), true);
					}
				}

			}
            catch(Exception ex)
            {
				// Exceptions from either step are attached as an error sub-result carrying the
				// calling function's name and the exception text.
				esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
			}

			return esito;
		}

		/// <summary>
		/// Maps null and "" to null and returns any other text unchanged, so a value of only spaces
		/// passes through. The privacy message below uses it so blank fields carry null rather than
		/// empty text.
		/// </summary>
		internal static string NullSeVuoto(string pValore)
		{
			if(string.IsNullOrEmpty(pValore))
			{
				return null;
			}

			return pValore;
		}
		/// <summary>
		/// Sends privacy data as a structured pipe message instead of a file, with one CCondominio
		/// per entry in pCondominiDaInviare. It works only through the launcher; the non-launcher
		/// path returns an error without sending anything. Two failure levels are checked: the pipe
		/// transport, then the Esito inside the reply.
		/// </summary>
		public async Task<CEsitoOperazione<string>> InviaDatiPrivacyV2(CConfigurazioneProfiloCaronte pProfilo, List<CSoggettoFiscale> pCondominiDaInviare)
		{
			var esito = new CEsitoOperazione<string>(EsitoOperazioneEnum.ok, "Invio dati privacy");

			try
			{
				if (AppCaronte.Session.EseguitoDaLauncher)
				{
					var messaggio = new CMsgReqInviaDatiPrivacy() { Utente = pProfilo.codice_licenza, Password = pProfilo.password_licenza, Condomini = new List<CCondominio>()};

					// Address, holder and list containers are created up front, so every
					// condominium carries them even when no matching privacy contacts exist.
					foreach(var condomino in pCondominiDaInviare)
					{
						var msgCondominio = new CCondominio();						
						msgCondominio.indirizzo = new CIndirizzo();
						msgCondominio.titolareTrattamento = new CSoggetto();
						msgCondominio.responsabiliTrattamento = new List<CSoggettoConDataIncarico>();
						msgCondominio.altriIncaricati = new List<CSoggettoConDataIncarico>();

						msgCondominio.nominativo = NullSeVuoto(condomino.nome);
						msgCondominio.codiceFiscale = NullSeVuoto(condomino.cf_piva);
						msgCondominio.indirizzo.cap = NullSeVuoto(condomino.cap);
						msgCondominio.indirizzo.civico = NullSeVuoto(condomino.civico);
						msgCondominio.indirizzo.comune = NullSeVuoto(condomino.comune);
						msgCondominio.indirizzo.localita = NullSeVuoto(condomino.localita);
						msgCondominio.indirizzo.provincia = NullSeVuoto(condomino.provincia);
						msgCondominio.indirizzo.via = NullSeVuoto(condomino.indirizzo);

						// Timestamp of sending in local time, formatted with the invariant culture
						// as year-month-day, a literal T, then hours:minutes:seconds, with no
						// time-zone suffix.
						msgCondominio.dataAggiornamento = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
						// "it" is always present; PrivacyInTedesco adds "de", giving either ["it"]
						// or ["it","de"].
						msgCondominio.lang.Add("it");
						if (condomino.PrivacyInTedesco)
						{
							msgCondominio.lang.Add("de");
						}

						// Only the first Titolare entry is used. Without one, titolareTrattamento
						// stays the empty CSoggetto created above, with no address object.
						var titolare = condomino.responsabili_privacy.FirstOrDefault(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.Titolare);
						if(titolare != null)
						{
							msgCondominio.titolareTrattamento.nominativo = NullSeVuoto(titolare.RagioneSociale);
							msgCondominio.titolareTrattamento.email = NullSeVuoto(titolare.Email);
							msgCondominio.titolareTrattamento.pec = NullSeVuoto(titolare.Pec);
							msgCondominio.titolareTrattamento.telefono = NullSeVuoto(titolare.Telefono);
							msgCondominio.titolareTrattamento.indirizzo = new CIndirizzo();
							msgCondominio.titolareTrattamento.indirizzo.cap = NullSeVuoto(titolare.CAP);
							msgCondominio.titolareTrattamento.indirizzo.civico = NullSeVuoto(titolare.Civico);
							msgCondominio.titolareTrattamento.indirizzo.comune = NullSeVuoto(titolare.DescrizioneComune);
							msgCondominio.titolareTrattamento.indirizzo.localita = NullSeVuoto(titolare.Localita);
							msgCondominio.titolareTrattamento.indirizzo.provincia = NullSeVuoto(titolare.Provincia);
							msgCondominio.titolareTrattamento.indirizzo.nazione = NullSeVuoto(titolare.Nazione);
							msgCondominio.titolareTrattamento.indirizzo.via = NullSeVuoto(titolare.Indirizzo);
						}

						// Every Responsabile entry becomes one list item. dataIncarico is
						// formatted as year-month-day and bypasses NullSeVuoto, so it is always
						// text. Entries of other types are not sent in this list.
						foreach (var responsabile in condomino.responsabili_privacy.Where(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.Responsabile))
						{
							var msgResponsabile = new CSoggettoConDataIncarico();

							msgResponsabile.indirizzo = new CIndirizzo();

							msgResponsabile.nominativo = NullSeVuoto(responsabile.RagioneSociale);
							msgResponsabile.dataIncarico = responsabile.DataIncarico.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
							msgResponsabile.email = NullSeVuoto(responsabile.Email);
							msgResponsabile.pec = NullSeVuoto(responsabile.Pec);
							msgResponsabile.telefono = NullSeVuoto(responsabile.Telefono);
							msgResponsabile.indirizzo.cap = NullSeVuoto(responsabile.CAP);
							msgResponsabile.indirizzo.civico = NullSeVuoto(responsabile.Civico);
							msgResponsabile.indirizzo.comune = NullSeVuoto(responsabile.DescrizioneComune);
							msgResponsabile.indirizzo.localita = NullSeVuoto(responsabile.Localita);
							msgResponsabile.indirizzo.provincia = NullSeVuoto(responsabile.Provincia);
							msgResponsabile.indirizzo.nazione = NullSeVuoto(responsabile.Nazione);
							msgResponsabile.indirizzo.via = NullSeVuoto(responsabile.Indirizzo);

							msgCondominio.responsabiliTrattamento.Add(msgResponsabile);
						}

                        // AltroIncaricato entries are mapped the same way into altriIncaricati, so
                        // each privacy contact lands in at most one of the three groups by its
                        // type.
                        foreach (var altroIncaricato in condomino.responsabili_privacy.Where(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.AltroIncaricato))
                        {
                            var msgAltroIncaricato = new CSoggettoConDataIncarico();

                            msgAltroIncaricato.indirizzo = new CIndirizzo();

                            msgAltroIncaricato.nominativo = NullSeVuoto(altroIncaricato.RagioneSociale);
                            msgAltroIncaricato.dataIncarico = altroIncaricato.DataIncarico.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                            msgAltroIncaricato.email = NullSeVuoto(altroIncaricato.Email);
                            msgAltroIncaricato.pec = NullSeVuoto(altroIncaricato.Pec);
                            msgAltroIncaricato.telefono = NullSeVuoto(altroIncaricato.Telefono);
                            msgAltroIncaricato.indirizzo.cap = NullSeVuoto(altroIncaricato.CAP);
                            msgAltroIncaricato.indirizzo.civico = NullSeVuoto(altroIncaricato.Civico);
                            msgAltroIncaricato.indirizzo.comune = NullSeVuoto(altroIncaricato.DescrizioneComune);
                            msgAltroIncaricato.indirizzo.localita = NullSeVuoto(altroIncaricato.Localita);
                            msgAltroIncaricato.indirizzo.provincia = NullSeVuoto(altroIncaricato.Provincia);
                            msgAltroIncaricato.indirizzo.nazione = NullSeVuoto(altroIncaricato.Nazione);
                            msgAltroIncaricato.indirizzo.via = NullSeVuoto(altroIncaricato.Indirizzo);

                            msgCondominio.altriIncaricati.Add(msgAltroIncaricato);
                        }

						messaggio.Condomini.Add(msgCondominio);
					}

					// Every condominium goes in a single request, so one transport failure or
					// timeout fails the whole batch.
					var risposta = await _npClient.InviaMessaggioEAttendiRisposta<CMsgResInviaDatiPrivacy>(messaggio, _timeoutInSecondiInvioNamedPipes);
					if (!risposta.IsOk)
                    {
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, risposta.descrizione), true);
                        esito.AssegnaEsito(EsitoOperazioneEnum.errore, "Invio dati privacy non effettuato.", "");
                        return esito;
					}

					// The transport succeeded; the service's own verdict is in the reply's Esito
					// and is checked separately.
					CMsgResInviaDatiPrivacy risp = risposta.GetdatoAggiuntivoTipizzato();

					// On a service-side failure, the top description becomes an error sub-result,
					// and each of the service's sub-results is copied as a nested error entry with
					// its description.
					if (!risp.Esito.IsOk)
					{						
						var subEsito = new CEsitoOperazione(EsitoOperazioneEnum.errore, risp.Esito.descrizione);

						foreach (var sub in risp.Esito.listaSottoEsiti)
						{
							subEsito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, sub.descrizione), true);
						}

						esito.AggiungiSottoEsito(subEsito, true);
						return esito;
					}
					else
					{
						// On success, the service's description is kept as an ok sub-result.
						esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ok, risp.Esito.descrizione), true);
					}
				}
				else
				{
					esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Operazione consentita solo in presenza di Launcher."), true);
					esito.AssegnaEsito(EsitoOperazioneEnum.errore, "Invio dati privacy non effettuato.", "");
					return esito;
				}
			}
			catch (Exception ex)
			{
				esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
			}

			return esito;
		}

		/// <summary>
		/// Writes a pipe-delimited text file InvioDati.dat in an InvioDatiPrivacy folder under the
		/// user's folder, created if missing. StreamWriter overwrites any earlier file. It walks
		/// the profile's fiscal subjects in profile order and keeps those whose cf_piva appears in
		/// pCondominiDaInviare. Subjects passed in but absent from the profile are not written. On
		/// success datoAggiuntivo holds the file path.
		/// </summary>
		private CEsitoOperazione CreazioneFileDatiPrivacy(CConfigurazioneProfiloCaronte pProfilo, List<CSoggettoFiscale> pCondominiDaInviare)
        {
			string percorsoFileCreato = "";
			var esito = new CEsitoOperazione();

            try
            {
                bool almenoUnoDaInviare = false;
                string percorsoCartella = Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "InvioDatiPrivacy");
                if (!Directory.Exists(percorsoCartella))
                {
                    Directory.CreateDirectory(percorsoCartella);
                }

                percorsoFileCreato = Path.Combine(percorsoCartella, "InvioDati.dat");
                using (StreamWriter sw = new StreamWriter(percorsoFileCreato))
                {
					// Iterating the profile rather than the argument means the profile's subject
					// objects, with their privacy contacts, supply the written data.
					foreach (var condomino in pProfilo.GetListaSoggettiFiscali(false))
					{
						var condominiDaInviare = pCondominiDaInviare;
						// Matching is by cf_piva only; if the profile holds two subjects with the
						// same cf_piva, both are written.
						if (condominiDaInviare.FirstOrDefault(x => x.cf_piva == condomino.cf_piva) != null)
						{
							var responsabilePrincipale = condomino.responsabili_privacy.FirstOrDefault(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.Titolare);
							// A subject without a Titolare gets an error outcome under its cf_piva
							// and no rows. The remaining subjects are still processed.
							if (responsabilePrincipale == null)
							{
								esito.AggiungiEsitoSoggetto(condomino.cf_piva, EsitoOperazioneEnum.errore, TipoErroreEnum.nessuno, "Nessun responsabile privacy principale trovato");
								continue;
							}

							// The "010" row holds the condominium fields followed by the
							// Titolare's fields, each ending with '|'. The field after cf_piva is
							// always empty. Interpolated nulls become empty text, with or without
							// the ?? fallbacks.
							string rigaPrincipale = $"010|{condomino.Id}|{(condomino.tipoCondominio != null ? condomino.tipoCondominio.ToString() : "")}|{condomino.nome}|{condomino.presso ?? ""}|{condomino.indirizzo_con_civico ?? ""}|{condomino.cap ?? ""}|{condomino.comune ?? ""}|" +
								$"{condomino.provincia ?? ""}|{condomino.cf_piva}||{condomino.email ?? ""}|{condomino.telefono ?? ""}|{condomino.cellulare ?? ""}|{condomino.fax ?? ""}|{responsabilePrincipale.Titolo ?? ""}|{responsabilePrincipale.RagioneSociale}|{responsabilePrincipale.Presso}|" +
								$"{responsabilePrincipale.indirizzo_con_civico}|{responsabilePrincipale.CAP}|{responsabilePrincipale.DescrizioneComune}|{responsabilePrincipale.Provincia}|{responsabilePrincipale.CodiceFiscale}|{responsabilePrincipale.PartitaIVA}|{responsabilePrincipale.Email}|{responsabilePrincipale.Telefono}|{responsabilePrincipale.Cellulare}|";

							sw.WriteLine(rigaPrincipale);
                            // Set only after a "010" row is written, so it tells whether the file
                            // holds any data.
                            almenoUnoDaInviare = true;

							// Numbers the "020" rows 1, 2, 3… within each condominium and restarts
							// for the next one. With two AltroIncaricato contacts, the rows end in
							// |1 and |2. Responsabile contacts produce no rows in this file.
							int i = 0;
							foreach (var responsabile in condomino.responsabili_privacy.Where(x => x.TipoResponsabile == TipoResponsabilePrivacy_Enum.AltroIncaricato))
							{
                                i++;

								string rigaResponsabile = $"020|{responsabile.RagioneSociale}|{responsabile.Note}|{responsabile.CampoNoteAltroResponsabile}|{i.ToString()}";
								sw.WriteLine(rigaResponsabile);
							}

                            esito.AggiungiEsitoSoggetto(condomino.cf_piva, EsitoOperazioneEnum.ok, TipoErroreEnum.nessuno, "Dati da inviare creati correttamente");
                        }
					}
				}

				// With no "010" row written, the result is an error and no path is returned,
				// though an empty file remains on disk.
				if(almenoUnoDaInviare)
                {
					esito.esito = EsitoOperazioneEnum.ok;
					esito.descrizione = "File dati privacy creato correttamente";
					esito.datoAggiuntivo = percorsoFileCreato;
				}
                else
                {
					esito.esito = EsitoOperazioneEnum.errore;
					esito.descrizione = "Nessun dato da inviare";
				}

				return esito;
			}
			catch(Exception ex)
            {
				// Failures such as folder creation or writing are recorded through
				// AssegnaEsitoDaEccezione, and datoAggiuntivo is not set.
				esito.AssegnaEsitoDaEccezione(ex, "Creazione file dati privacy da inviare crm");
			}

            return esito;
		}

		/// <summary>
		/// Reloads the service catalogue into AppCaronte.Session.AnagraficaServizi. Any brand other
		/// than the one checked returns ok at once and leaves the session list untouched. Otherwise
		/// it POSTs the program name to the services endpoint and builds a CServizio for each entry
		/// of the Servizi dictionary, keyed by service code.
		/// </summary>
		public async Task<CEsitoOperazione> GetAnagraficaServizi()
        {
            CEsitoOperazione esito = new CEsitoOperazione() { codiceErrore = TipoErroreEnum.nessuno, esito = EsitoOperazioneEnum.ok, descrizione = "" };
            if(AppCaronte.Session.Brand != EnumBrandSoftware.DalriNixLab)
            {
                return esito;
            }

            try
            {
                string nomeProg = "caronte";
                CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/servizi.php");
                webServiceReq.AggiungiParametro("whois", nomeProg, TipoParametroEnum.normale);

                if (CIstanzaScraping.modalitaDebug)
                {
                    webServiceReq.MostraParametri();
                }

                var rispostaWS = await webServiceReq.PostAsync();
                // A null result, for example from an empty body, makes the loop below throw, which
                // the catch turns into an error.
                CRispostaJsonAnagraficaServizi risposta = JsonConvert.DeserializeObject<CRispostaJsonAnagraficaServizi>(rispostaWS);

                esito.esito = EsitoOperazioneEnum.ok;
                // The session list is replaced before filling, so an exception partway through
                // leaves it holding only the services added so far.
                AppCaronte.Session.AnagraficaServizi = new List<CServizio>();

                foreach(var riga in risposta.Servizi)
                {
					CServizio servizio = new CServizio();

                    servizio.codice = riga.Key;
					servizio.nome = riga.Value.Nome;
                    servizio.descr = servizio.nome;
					// Only the exact text "1" sets a flag; anything else, including null, gives
					// false.
					servizio.ha_gestione_condomini = riga.Value.Condomini == "1" ? true : false;
					servizio.ha_gestione_fiscali = riga.Value.Fiscali == "1" ? true : false;
					servizio.ha_gestione_ratei = riga.Value.Rateo == "1" ? true : false;

					if (servizio.codice == "CAR") // caronte valido sia in produzione sia in test, mentre gli altri servizi presentano due record in tabella: quello con le varianti in produzione
                    {
						servizio.varianti = riga.Value.Varianti.ToList();                        
                    }
                    else
                    {
						// The Contains check is case-sensitive. A variant code such as "XDEMO1" is
						// dropped, while a lowercase "demo" is kept.
						servizio.varianti = riga.Value.Varianti.Where(v => !v.CodiceVariante.Contains("DEMO")).ToList();
					}

					AppCaronte.Session.AnagraficaServizi.Add(servizio);

                }


                
            }
            catch(Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}'. ({ex})";
                return esito;
            }

            return esito;
        }

        /// <summary>
        /// Fetches the licence holder's registry record. The pipe path converts the launcher's
        /// Anagrafica with FromLauncher. The web path authenticates with an MD5 hash of the licence
        /// code followed by the password, sent as stringamd5, and deserializes the reply.
        /// </summary>
        public async Task<CEsitoOperazione<CRispostaJsonApiGetAnagraficaDaCrm>> GetAnagraficaClienteCrm(string pCodiceLicenza, string pPasswordLicenza)
        {
            try
            {
                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    var messaggio = new CMessaggioRichiestaAnaCliCaronte() { codice = pCodiceLicenza, password = pPasswordLicenza };
					var risposta = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaAnaCliCaronte>(messaggio, _timeoutInSecondiInvioNamedPipes);
					if (!risposta.IsOk)
					{
						return CEsitoOperazione<CRispostaJsonApiGetAnagraficaDaCrm>.CreaEsitoErrore(risposta.descrizione);
					}

					CMessaggioRispostaAnaCliCaronte risp = risposta.GetdatoAggiuntivoTipizzato();
					// The reply can fail in two ways, checked in order: a non-empty
					// MessaggioErrore, then an Esito that is present and not ok. A null Esito
					// passes.
					if(!string.IsNullOrEmpty(risp.MessaggioErrore))
					{
						return CEsitoOperazione<CRispostaJsonApiGetAnagraficaDaCrm>.CreaEsitoErrore(risp.MessaggioErrore);
					}

					if (risp.Esito != null && !risp.Esito.IsOk)
					{
						return CEsitoOperazione<CRispostaJsonApiGetAnagraficaDaCrm>.CreaEsitoErrore(risp.Esito.descrizione);
					}

					var riferitoAlCrm = CRispostaJsonApiGetAnagraficaDaCrm.FromLauncher(risposta.GetdatoAggiuntivoTipizzato().Anagrafica);

					return CEsitoOperazione<CRispostaJsonApiGetAnagraficaDaCrm>.CreaEsitoOK(riferitoAlCrm);
                }
                else
                {
					CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/dati_anagrafica.php");
					string md5 = CUtility.GetMD5Hash(pCodiceLicenza + pPasswordLicenza);
					webServiceReq.AggiungiParametro("stringamd5", md5, TipoParametroEnum.normale);
					if (CIstanzaScraping.modalitaDebug)
					{
						webServiceReq.MostraParametri();
					}
					var rispostaWS = await webServiceReq.PostAsync();

					CRispostaJsonApiGetAnagraficaDaCrm risposta = JsonConvert.DeserializeObject<CRispostaJsonApiGetAnagraficaDaCrm>(rispostaWS);
					return CEsitoOperazione<CRispostaJsonApiGetAnagraficaDaCrm>.CreaEsitoOK(risposta);
				}                
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<CRispostaJsonApiGetAnagraficaDaCrm>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }

		/// <summary>
		/// Returns every customer record known to the launcher, each converted with FromLauncher.
		/// It refuses to run outside the launcher. An empty Anagrafiche list yields a successful
		/// empty list.
		/// </summary>
		public async Task<CEsitoOperazione<List<CRispostaJsonApiGetAnagraficaDaCrm>>> GetListaClientiDaLauncher(string pCodiceLicenza, string pPasswordLicenza)
		{
            try
            {
				if (!AppCaronte.Session.EseguitoDaLauncher)
				{
					return CEsitoOperazione<List<CRispostaJsonApiGetAnagraficaDaCrm>>.CreaEsitoErrore("Questa funzione è disponibile solo se " + CIstanzaScraping.nomeProdotto + " è avviato tramite Launcher");
				}

				var messaggio = new CMessaggioRichiestaGetClientiCaronte() { Utente = pCodiceLicenza, Password = pPasswordLicenza };
				var risposta = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaGetClientiCaronte>(messaggio, _timeoutInSecondiInvioNamedPipes);
				if (!risposta.IsOk)
				{
                    return CEsitoOperazione<List<CRispostaJsonApiGetAnagraficaDaCrm>>.CreaEsitoErrore(risposta.descrizione);
				}

				CMessaggioRispostaGetClientiCaronte risp = risposta.GetdatoAggiuntivoTipizzato();
                // The transport can succeed while the launcher reports failure; that verdict sits
                // in the reply's Esito.
                if (!risp.Esito.IsOk)
                {
                    return CEsitoOperazione<List<CRispostaJsonApiGetAnagraficaDaCrm>>.CreaEsitoErrore(risp.Esito.descrizione);                    
				}

                List<CRispostaJsonApiGetAnagraficaDaCrm> ris = new List<CRispostaJsonApiGetAnagraficaDaCrm>();
                foreach(var cli in risp.Anagrafiche)
                {
					var riferitoAlCrm = CRispostaJsonApiGetAnagraficaDaCrm.FromLauncher(cli);
                    ris.Add(riferitoAlCrm);
				}


				return CEsitoOperazione<List<CRispostaJsonApiGetAnagraficaDaCrm>>.CreaEsitoOK(ris);
			}
			catch (Exception ex)
			{
				return CEsitoOperazione<List<CRispostaJsonApiGetAnagraficaDaCrm>>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
			}
		}

		/// <summary>
		/// Lists the licence's condominiums as a CRispostaJsonApiCrmCondomini. The pipe path copies
		/// each launcher record into a CCondominiDaCrm. The web path sends only the licence code
		/// and deserializes the reply in the same shape.
		/// </summary>
		public async Task<CEsitoOperazione<CRispostaJsonApiCrmCondomini>> GetListaCondominiDaCrm(string pCodiceLicenza, string pPasswordLicenza)
        {
            try
            {
                var risultato = new CRispostaJsonApiCrmCondomini();

                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    var messaggio = new CMessaggioRichiestaGetCondomini() { Utente = pCodiceLicenza, Password = pPasswordLicenza, codice_licenza = pCodiceLicenza };

                    var risposta = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaGetCondomini>(messaggio, _timeoutInSecondiInvioNamedPipes);
                    if (!risposta.IsOk)
                    {                        
                        return CEsitoOperazione<CRispostaJsonApiCrmCondomini>.CreaEsitoErrore(risposta.descrizione);
                    }

                    var datiCrm = risposta.GetdatoAggiuntivoTipizzato();
                    risultato.condomini = new List<CCondominiDaCrm>();
                    foreach (var cond in datiCrm.condomini)
                    {
                        // int.Parse throws on a non-numeric condominio_id, and the catch then
                        // fails the whole call. attivo and archiviato become 1 when true and 0
                        // otherwise. Address fields are read from the nested indirizzo object.
                        CCondominiDaCrm condomino = new CCondominiDaCrm()
                        {
                            idcondominio = int.Parse(cond.condominio_id),
                            cf = cond.codice_fiscale,
                            nome = cond.nome_condominio,
                            attivo = cond.attivo == true ? 1 : 0,
                            archiviato = cond.archiviato == true ? 1 : 0,
                            indirizzo = cond.indirizzo.via,
                            civico = cond.indirizzo.civico,
                            localita = cond.indirizzo.localita,
                            comune = cond.indirizzo.comune,
                            provincia = cond.indirizzo.provincia,
                            cap = cond.indirizzo.cap,
                            lat = cond.indirizzo.lat,
                            lng = cond.indirizzo.lng,
                            presso = cond.indirizzo.presso,
                            modificabile = cond.modificabile
                        };
                        risultato.condomini.Add(condomino);                        
                    }

                    return CEsitoOperazione<CRispostaJsonApiCrmCondomini>.CreaEsitoOK(risultato);
                }
                else
                {
                    CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/lista_condomini.php");
                    webServiceReq.AggiungiParametro("cod_cliente", pCodiceLicenza, TipoParametroEnum.normale);
                    if (CIstanzaScraping.modalitaDebug)
                    {
                        webServiceReq.MostraParametri();
                    }
                    var rispostaWS = await webServiceReq.PostAsync();

                    risultato = JsonConvert.DeserializeObject<CRispostaJsonApiCrmCondomini>(rispostaWS);
                    return CEsitoOperazione<CRispostaJsonApiCrmCondomini>.CreaEsitoOK(risultato);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<CRispostaJsonApiCrmCondomini>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }

        }

        /// <summary>
        /// Fetches invoice data for a date range and optional counterpart filters as raw text. The
        /// pipe path passes the dates and lists as typed values. The web path turns them into query
        /// parameters.
        /// </summary>
        public async Task<CEsitoOperazione<string>> GetElencoFatture(string pCodiceLicenza, string pPasswordLicenza, DateTime pDataInizio, DateTime pDataFine, List<string> pCommittenti, List<string> pPrestatori)
        {
            try
            {
                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    CMessaggioRichiestaElencoFatture req = new CMessaggioRichiestaElencoFatture() { Utente = pCodiceLicenza, Password = pPasswordLicenza, data_inizio = pDataInizio, data_fine = pDataFine, committenti = pCommittenti, prestatori = pPrestatori };
                    var res = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaElencoFatture>(req, _timeoutInSecondiInvioNamedPipes);
                    if (!res.IsOk)
                    {
                        return CEsitoOperazione<string>.CreaEsitoErrore(res.descrizione);
                    }
                    return CEsitoOperazione<string>.CreaEsitoOK(res.GetdatoAggiuntivoTipizzato().DatiFatture);
                }
                else
                {
                    CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/download_dati_fatture.php");
                    webServiceReq.AggiungiParametro("cod_cliente", pCodiceLicenza, TipoParametroEnum.normale)
                        .AggiungiParametro("password", pPasswordLicenza, TipoParametroEnum.normale)
                        .AggiungiParametro("data_inizio", pDataInizio.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture), TipoParametroEnum.normale)
                        .AggiungiParametro("data_fine", pDataFine.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture), TipoParametroEnum.normale);

                    // Each filter list is sent as a parenthesised comma list, so ["A","B"] becomes
                    // "(A,B)". An empty list omits the parameter, and a null list throws on Count
                    // and ends as an error result.
                    if (pCommittenti.Count > 0)
                    {
                        string committenti = "(" + string.Join(",", pCommittenti) + ")";
                        webServiceReq.AggiungiParametro("committenti", committenti, TipoParametroEnum.normale);
                    }
                    if (pPrestatori.Count > 0)
                    {
                        string prestatori = "(" + string.Join(",", pPrestatori) + ")";
                        webServiceReq.AggiungiParametro("prestatori", prestatori, TipoParametroEnum.normale);
                    }
                    var rispostaWS = await webServiceReq.GetAsync();
                    return CEsitoOperazione<string>.CreaEsitoOK(rispostaWS);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }

        /// <summary>
        /// Fetches the listed invoices as an archive saved at NomeFileZip. The pipe path returns
        /// the file name from the launcher's reply. The web path downloads the bytes itself and
        /// writes them to NomeFileZip, overwriting any existing file.
        /// </summary>
        public async Task<CEsitoOperazione<string>> DownloadFatture(string pCodiceLicenza, string pPasswordLicenza, List<string> ListaIdFatture, bool DecodificaP7m, string NomeFileZip)
        {
            try
            {
                if (AppCaronte.Session.EseguitoDaLauncher)
                {
                    CMessaggioRichiestaDownloadFatture req = new CMessaggioRichiestaDownloadFatture() { Utente = pCodiceLicenza, Password = pPasswordLicenza, ListaIdFatture = ListaIdFatture, DecodificaP7m = DecodificaP7m, NomeFileZip = NomeFileZip };
                    var res = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaDownloadFatture>(req, _timeoutInSecondiInvioNamedPipes);
                    if (!res.IsOk)
                    {
                        return CEsitoOperazione<string>.CreaEsitoErrore(res.descrizione);
                    }
                    return CEsitoOperazione<string>.CreaEsitoOK(res.GetdatoAggiuntivoTipizzato().NomeFileZip);
                }
                else
                {
                    // Ids are joined with commas into the query string, so ["12","15"] sends
                    // lista_fatture=12,15. An empty list sends an empty value.
                    string strListaID = "";
                    if (ListaIdFatture.Count > 0)
                    {
                        strListaID = string.Join(",", ListaIdFatture);
                    }

                    // The unzip flag is the inverse of DecodificaP7m: true sends 0 and false sends
                    // 1.
                    string unzip = DecodificaP7m == true ? "0" : "1";
                    CRichiestaWebService webServiceReq = new CRichiestaWebService($"/api/download_lista_fatture.php?cod_cliente={pCodiceLicenza}&password={pPasswordLicenza}&lista_fatture={strListaID}&unzip={unzip}");
                    var rispostaWS = await webServiceReq.PostAsyncBytes();
                    // A null or zero-length download is an error, and no file is written.
                    if (rispostaWS == null || rispostaWS.Length == 0)
                    {
                        return CEsitoOperazione<string>.CreaEsitoErrore("La risposta del servizio '/api/download_lista_fatture.php' è vuota o nulla.");
                    }
                    try
                    {
                        // The write runs on a worker thread. Its own catch reports failures with
                        // the target path, separately from request failures.
                        await Task.Run(() =>
                        {
                            File.WriteAllBytes(NomeFileZip, rispostaWS);
                        });
                    }
                    catch (Exception exFile)
                    {
                        return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' salvataggio .zip in '{NomeFileZip}' dettaglio: '{exFile}'");
                    }
                    return CEsitoOperazione<string>.CreaEsitoOK(NomeFileZip);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }

        /// <summary>
        /// Shape of the fiscal upload reply: every level carries an error code and a contents text.
        /// </summary>
        private abstract class CResFiscaliBase
        {
            public int error { get; set; }
            public string contents { get; set; } 
        }

        /// <summary>
        /// Top level of the reply, with one entry per condominium in dati.
        /// </summary>
        private class CResInvioFileFiscale : CResFiscaliBase
        {            
            public List<CResInvioFileCondominio> dati { get; set; }            
        }

        /// <summary>
        /// One condominium, identified by cf, with a result per subject.
        /// </summary>
        private class CResInvioFileCondominio : CResFiscaliBase
        {
            public string cf { get; set; }
            public List<CResInvioFileSoggetto> soggetti { get; set; }
        }

        /// <summary>
        /// Result for one subject, identified by cf_soggetto.
        /// </summary>
        private class CResInvioFileSoggetto : CResFiscaliBase
        {
            public string cf_soggetto { get; set; }
        }
        
        /// <summary>
        /// Sends a fiscal telematic file of type CU, 770 or CS for a tax year. Both paths first map
        /// the local type and reject anything else. The outer result reports only whether the
        /// exchange worked; the service's verdict is in the returned message's Esito.
        /// </summary>
        public async Task<CEsitoOperazione<CMessaggioRispostaInvioFileFiscale>> InvioFileTelematico(string pCodiceLicenza, string pPasswordLicenza, TipoFileFiscaleEnum pTipoFiscale, string pPercorsoFile, int pAnnoFiscale)
        {
            try
            {
                if (AppCaronte.Session.EseguitoDaLauncher)
                {
					MessaggiTrayGeco.Fiscali.TipoFileFiscaleEnum tipoFinaleLauncher	= MessaggiTrayGeco.Fiscali.TipoFileFiscaleEnum.nessuno;
					// The local and launcher enums are separate types, so each supported value is
					// mapped by hand; unmapped values fall to nessuno.
					switch (pTipoFiscale)
					{
						case TipoFileFiscaleEnum.cu:
							tipoFinaleLauncher = MessaggiTrayGeco.Fiscali.TipoFileFiscaleEnum.cu;
							break;
						case TipoFileFiscaleEnum.mod770:
							tipoFinaleLauncher = MessaggiTrayGeco.Fiscali.TipoFileFiscaleEnum.mod770;
							break;
						case TipoFileFiscaleEnum.cs:
							tipoFinaleLauncher = MessaggiTrayGeco.Fiscali.TipoFileFiscaleEnum.cs;
							break;
						default:
							tipoFinaleLauncher = MessaggiTrayGeco.Fiscali.TipoFileFiscaleEnum.nessuno;
							break;
					}

					if(tipoFinaleLauncher == MessaggiTrayGeco.Fiscali.TipoFileFiscaleEnum.nessuno)
                    {
						return CEsitoOperazione<CMessaggioRispostaInvioFileFiscale>.CreaEsitoErrore($"Tipo di file fiscale non valido ({tipoFinaleLauncher})");
					}

					// ForzaInvio is always true on this path.
					CMessaggioRichiestaInvioFileFiscale req = new CMessaggioRichiestaInvioFileFiscale() { Utente = pCodiceLicenza, Password = pPasswordLicenza, PercorsoFile = pPercorsoFile, AnnoFiscale = pAnnoFiscale, Tipo = tipoFinaleLauncher, ForzaInvio = true };
                    var risposta = await _npClient.InviaMessaggioEAttendiRisposta<CMessaggioRispostaInvioFileFiscale>(req, _timeoutInSecondiInvioNamedPipes);
                    if (!risposta.IsOk)
                    {
                        return CEsitoOperazione<CMessaggioRispostaInvioFileFiscale>.CreaEsitoErrore(risposta.descrizione);
                    }
                    return CEsitoOperazione<CMessaggioRispostaInvioFileFiscale>.CreaEsitoOK(risposta.GetdatoAggiuntivoTipizzato());
                }
                else
                {
                    string servizioDaUsare = "";
                    switch(pTipoFiscale)
                    {
                        case TipoFileFiscaleEnum.cu:
                            servizioDaUsare = "CU";
                            break;
                        case TipoFileFiscaleEnum.mod770:
                            servizioDaUsare = "770";
                            break;
                        case TipoFileFiscaleEnum.cs:
                            servizioDaUsare = "CS";
                            break;
                        default:
                            servizioDaUsare = "";
                            break;
					}
                    if (string.IsNullOrEmpty(servizioDaUsare))
					{
						return CEsitoOperazione<CMessaggioRispostaInvioFileFiscale>.CreaEsitoErrore($"Tipo di file fiscale non valido ({pTipoFiscale})");
					}

					CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/fiscali.php");
	                // Credentials go as request headers here, not as form parameters, while the
	                // file is posted together with op, tipo_fiscale and sorgente_file.
	                webServiceReq.AggiungiIntestazione("cod_cliente", pCodiceLicenza);
					webServiceReq.AggiungiIntestazione("password", pPasswordLicenza);
	                webServiceReq.AggiungiParametro("op", "invio", TipoParametroEnum.normale);
	                webServiceReq.AggiungiParametro("tipo_fiscale", servizioDaUsare, TipoParametroEnum.normale);
	                webServiceReq.AggiungiParametro("sorgente_file", "C", TipoParametroEnum.normale);
					webServiceReq.AggiungiParametro("file", pPercorsoFile, TipoParametroEnum.file);
	                var rispostaWS = await webServiceReq.PostXMLSoggettiAsync(pPercorsoFile);
                    CResInvioFileFiscale ris = JsonConvert.DeserializeObject<CResInvioFileFiscale>(rispostaWS);

                    // The summary text is HTML-decoded. A null ris, for example from an empty
                    // body, throws here and is reported by the outer catch.
                    string descrizioneRispostaDaApi = WebUtility.HtmlDecode(ris.contents);
                    try
                    {
                        // One line is appended per subject: condominium cf, subject cf, error code
                        // and contents, separated by spaces. Entries without subjects add nothing.
                        if (ris.dati != null && ris.dati.Count > 0)
                        {
                            foreach (var condo in ris.dati)
                            {
                                if(condo.soggetti != null && condo.soggetti.Count > 0)
                                {
                                    foreach (var sogg in condo.soggetti)
                                    {
                                        descrizioneRispostaDaApi += $"\n{condo.cf} {sogg.cf_soggetto} {sogg.error.ToString()} {sogg.contents}";
                                    }
                                }                                
							}
                        }
                    }
                    catch(Exception exPar)
                    {
                        descrizioneRispostaDaApi += $"\nImpossibile determinare dettagli della risposta api {exPar}";
					}

					var risposta = new CMessaggioRispostaInvioFileFiscale();

					// Codes -1 and 1 map to errore, 0 to ok, and 2 and 3 to avvertimento with an
					// explanatory note appended.
					if (ris.error == -1)
                    {                        
						risposta.Esito = new AlteRia.CEsitoOperazione(AlteRia.EsitoOperazioneEnum.errore, descrizioneRispostaDaApi);
					}
					else if (ris.error == 0)
					{                        
						risposta.Esito = new AlteRia.CEsitoOperazione(AlteRia.EsitoOperazioneEnum.ok, descrizioneRispostaDaApi); 
					}
					else if (ris.error == 1)
					{                        
						risposta.Esito = new AlteRia.CEsitoOperazione(AlteRia.EsitoOperazioneEnum.errore, descrizioneRispostaDaApi);
					}
					else if (ris.error == 2)
					{
						risposta.Esito = new AlteRia.CEsitoOperazione(AlteRia.EsitoOperazioneEnum.avvertimento, descrizioneRispostaDaApi + "\n\n(Uno o più condomini risultano assegnati a altro amministratore)");
					}
					else if (ris.error == 3)
					{
                        risposta.Esito = new AlteRia.CEsitoOperazione(AlteRia.EsitoOperazioneEnum.avvertimento, descrizioneRispostaDaApi + "\n\n(Uno o più condomini non hanno il servizio attivato)");						
					}                                        

                    // Success here means the API answered. Callers must read risposta.Esito for
                    // the actual outcome, as on the pipe path.
                    return CEsitoOperazione<CMessaggioRispostaInvioFileFiscale>.CreaEsitoOK(risposta);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<CMessaggioRispostaInvioFileFiscale>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'");
            }
        }
    }
}
