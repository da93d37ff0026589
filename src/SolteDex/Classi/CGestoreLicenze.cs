using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TestScrapingLauncher.Classi;

namespace SolteDex.Classi;

/// <summary>
/// Licenza d'uso di un profilo (CConfigurazioneProfiloCaronte.gestoreLicenza): i servizi che il server licenze riporta
/// per la licenza e per ciascun soggetto, chiesti tramite CComunicazioni (Launcher o HTTP).
/// Un'operazione è concessa solo se la risposta del server riporta attivo un servizio che le serve: una risposta
/// negativa, mancante o illeggibile lascia il profilo senza servizi.
/// Risposta di /script/verifica_servizio.php (dal Launcher la stessa, in CMessaggioRispostaInfoServizi.DatiServizi):
/// { "return": 1 (licenza valida; altro valore: non valida), "contents": "messaggio", "ragione_sociale": "...",
///   "situazione_contabile": "...",
///   "servizi": [ { "codice": "CAR", "attivo": true, "data_scadenza": "2027-12-31", "condomini": [ "cf / p.iva", ... ] } ] }
/// </summary>
public class CGestoreLicenze
{
    // Servizio Caronte: serve alle operazioni per le quali il codice non nomina un servizio proprio
    private const string CODICE_SERVIZIO_CARONTE = "CAR";

    // Servizi che il codice nomina per le singole operazioni (uno qualsiasi basta); le prime tre non sono operazioni su licenza
    private static readonly Dictionary<OperazioniDisponibiliEnum, string[]> _serviziPerOperazione = new()
    {
        { OperazioniDisponibiliEnum.nonDefinito, new string[0] },
        { OperazioniDisponibiliEnum.segnalaErrore, new string[0] },
        { OperazioniDisponibiliEnum.inviaRichiestaAttivazioneServizi, new string[0] },
        { OperazioniDisponibiliEnum.verificaDurc, new[] { "DURC" } },
        { OperazioniDisponibiliEnum.certificazioniAU, new[] { GestoreServiziAzienda.CodiciServizi.ADECUAZ, GestoreServiziAzienda.CodiciServizi.ADECUAZF } }
    };

    public string codiceLicenza { get; set; }
    public string passwordLicenza { get; set; }
    public bool attivaGestioneLicenze { get; }
    public CRispostaInfoLicenza datiLicenza { get; private set; } = new();

    public CGestoreLicenze(string pCodiceLicenza, string pPasswordLicenza, bool pAttivaGestioneLicenze)
    {
        codiceLicenza = pCodiceLicenza;
        passwordLicenza = pPasswordLicenza;
        attivaGestioneLicenze = pAttivaGestioneLicenze;
    }

    /// <summary>
    /// Chiede al server licenze la licenza e i suoi servizi. Errore solo se la risposta non arriva o non si legge;
    /// una licenza rifiutata dà esito ok con datiLicenza.esito false e il messaggio del server.
    /// </summary>
    public async Task<CEsitoOperazione> infoLicenza(bool pServizi, bool pCondomini)
    {
        // The reset comes before the request, so a failed reading keeps no services from an
        // earlier one, and every operation that needs a service is then refused.
        datiLicenza = new CRispostaInfoLicenza();
        var risposta = await AppCaronte.Session.GestoreComunicazioni.ChiediInfoServizi(codiceLicenza, passwordLicenza, pServizi, pCondomini);
        try
        {
            if (!risposta.IsOk)
            {
                throw new Exception(risposta.descrizione);
            }

            JObject json = JObject.Parse(risposta.datoAggiuntivo);
            // A missing "return" gives null, and null > 0 is false, so the license counts as not
            // valid. Any positive number counts as valid. A non-numeric value or an unparsable
            // body throws and is reported as a communication error.
            var dati = new CRispostaInfoLicenza { datiLicenzaCaricati = true, esito = (int?)json["return"] > 0 };
            dati.esitoVerificaLicenza = dati.esito ? CEsitoVerificaLicenzaEnum.licenzaValida : CEsitoVerificaLicenzaEnum.licenzaNonValida;
            if (dati.esito)
            {
                dati.ragioneSociale = (string)json["ragione_sociale"];
                dati.situazioneContabile = (string)json["situazione_contabile"];
                dati.lstServizi = json["servizi"]?.ToObject<List<CDatiServizio>>() ?? new();
            }
            datiLicenza = dati;
            // The server message is used for a refused license, with the fixed text only when
            // "contents" is missing. A valid license gives an empty message.
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, dati.esito ? "" : (string)json["contents"] ?? "La licenza non è valida");
        }
        catch (Exception ex)
        {
            // datiLicenza is still the empty object from the reset here unless it was already
            // replaced, so it has no services.
            datiLicenza.esitoVerificaLicenza = CEsitoVerificaLicenzaEnum.erroreComunicazione;
            return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.Licenza, $"Impossibile verificare la licenza {codiceLicenza}: {ex.Message}");
        }
    }

    public async Task<CEsitoOperazione> VerificaLicenza(bool pServizi, bool pCondomini)
    {
        CEsitoOperazione esito = await infoLicenza(pServizi, pCondomini);
        // A refused license becomes an error that keeps the server message. Communication errors
        // pass through unchanged.
        if (esito.IsOk && !datiLicenza.esito)
        {
            esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.Licenza, esito.descrizione);
        }
        return esito;
    }

    public async Task<CEsitoOperazione> VerificaLicenzaConMessaggiInterattivi()
    {
        CEsitoOperazione esito = await VerificaLicenza(true, true);
        if (!esito.IsOk)
        {
            CUtility.CaronteMessageBox(esito.descrizione, "Verifica licenza", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        return esito;
    }

    /// <summary>
    /// Aggiunge al profilo i soggetti fiscali che il crm associa alla licenza e che il profilo non ha ancora (tutti, o solo pCodiceFiscale).
    /// </summary>
    /// <returns>i soggetti aggiunti</returns>
    public async Task<List<CSoggettoFiscale>> AggiornaListaCondominiDaCrm(CConfigurazioneProfiloCaronte pProfilo, string pCodiceFiscale = "")
    {
        List<CSoggettoFiscale> nuoviSoggetti = new();
        if (AppCaronte.Session.settings.DisabilitaRicezioneSoggettiDaCrm)
        {
            return nuoviSoggetti;
        }

        var risposta = await AppCaronte.Session.GestoreComunicazioni.GetListaCondominiDaCrm(codiceLicenza, passwordLicenza);
        if (!risposta.IsOk || risposta.datoAggiuntivo?.condomini == null)
        {
            return nuoviSoggetti;
        }

        // Archived crm entries are never added.
        foreach (CCondominiDaCrm condominio in risposta.datoAggiuntivo.condomini.Where(c => c.archiviato == 0))
        {
            // The tax code is preferred, and the VAT number is used only when the tax code is
            // empty. A subject with neither is skipped.
            string cfPiva = string.IsNullOrEmpty(condominio.cf) ? condominio.piva : condominio.cf;
            if (string.IsNullOrEmpty(cfPiva) || (!string.IsNullOrEmpty(pCodiceFiscale) && !cfPiva.Equals(pCodiceFiscale, StringComparison.OrdinalIgnoreCase)))
            {
                continue;
            }

            // An existing subject is matched by tax code or VAT number ignoring case, so the same
            // subject is not added twice.
            CSoggettoFiscale soggetto = pProfilo.listaCondominiAmministrati.FirstOrDefault(s => s.cf_piva.Equals(cfPiva, StringComparison.OrdinalIgnoreCase));
            if (soggetto == null)
            {
                soggetto = new CSoggettoFiscale(condominio.nome, cfPiva)
                {
                    aggiunto = true,
                    attivo = condominio.attivo == 1,
                    indirizzo = condominio.indirizzo ?? "",
                    civico = condominio.civico ?? "",
                    cap = condominio.cap ?? "",
                    localita = condominio.localita ?? "",
                    comune = condominio.comune ?? "",
                    codice_catastale_comune = CIstanzaScraping.OttieniCodiceCatastaleDaNome(condominio.comune),
                    provincia = condominio.provincia ?? "",
                    presso = condominio.presso ?? "",
                    dataora_ultima_modifica = DateTime.Now
                };
                pProfilo.listaCondominiAmministrati.Add(soggetto);
                nuoviSoggetti.Add(soggetto);
            }
            // This is refreshed for subjects already in the profile too. The other fields of
            // existing subjects keep their local values.
            soggetto.modificabile = condominio.modificabile;
        }

        return nuoviSoggetti;
    }

    public async Task<(CEsitoOperazione, CRispostaJsonApiGetAnagraficaDaCrm)> GetDatiAnagraficiDaLicenzaCrmTupla(string pCodiceLicenza, string pPasswordLicenza)
    {
        var risposta = await AppCaronte.Session.GestoreComunicazioni.GetAnagraficaClienteCrm(pCodiceLicenza, pPasswordLicenza);
        CRispostaJsonApiGetAnagraficaDaCrm anagrafica = risposta.datoAggiuntivo;
        // A call that succeeds but has no body or a negative return_code becomes a license error.
        // A failed call keeps its own error. The returned data may be null.
        if (risposta.IsOk && (anagrafica == null || anagrafica.return_code < 0))
        {
            risposta.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.Licenza, anagrafica?.contents ?? "Risposta del crm non valida");
        }
        return (risposta, anagrafica);
    }

    // I servizi Agenzia Entrate per le aziende fanno del profilo un profilo azienda; altrimenti resta la tipologia scelta
    public TipologiaUtenza_Enum OttieniTipologiaProfiloDaServizi(CConfigurazioneProfiloCaronte pProfilo)
    {
        string[] serviziAzienda = { GestoreServiziAzienda.CodiciServizi.ADECUAZ, GestoreServiziAzienda.CodiciServizi.ADECUAZF };
        // Either company service makes the profile a company one, even if a different type was
        // chosen.
        return ServiziAttivi().Any(s => serviziAzienda.Contains(s.codiceServizio, StringComparer.OrdinalIgnoreCase))
            ? TipologiaUtenza_Enum.AmministratoreDelegatoFornitore
            : pProfilo.tipologiaUtenzaEnum;
    }

    public bool OperazioneConsentita(OperazioniDisponibiliEnum pOperazione, CConfigurazioneProfiloCaronte pProfilo)
    {
        string[] servizi = ServiziPerOperazione(pOperazione);
        // An empty service list means the operation needs no license service. Otherwise one active
        // service from the list is enough, with codes compared ignoring case.
        return servizi.Length == 0 || ServiziAttivi().Any(s => servizi.Contains(s.codiceServizio, StringComparer.OrdinalIgnoreCase));
    }

    public List<string> ServiziAttiviSuCondominio(string pCodiceFiscale)
    {
        // A service with a null subject list counts as active on no subject, and the tax code is
        // matched ignoring case.
        return ServiziAttivi().Where(s => s.condomini?.Contains(pCodiceFiscale, StringComparer.OrdinalIgnoreCase) == true)
                              .Select(s => s.codiceServizio).ToList();
    }

    public bool CondominioAbilitatoAdOperazione(string pCodiceFiscale, OperazioniDisponibiliEnum pOperazione, CConfigurazioneProfiloCaronte pProfilo)
    {
        string[] servizi = ServiziPerOperazione(pOperazione);
        return servizi.Length == 0 || ServiziAttiviSuCondominio(pCodiceFiscale).Intersect(servizi, StringComparer.OrdinalIgnoreCase).Any();
    }

    public CEsitoOperazione verificaSeSoggettoFiscaleAbilitato(OperazioniDisponibiliEnum pOperazione, string pPartitaIva)
    {
        if (CondominioAbilitatoAdOperazione(pPartitaIva, pOperazione, null))
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
        }
        return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.Licenza,
            $"Il soggetto {pPartitaIva} non ha attivi i servizi: {string.Join(", ", ServiziPerOperazione(pOperazione))}");
    }

    public static List<OperazioniDisponibiliEnum> GetOperazioniConsentite(List<CConfigurazioneProfiloCaronte> pProfili)
    {
        // Profiles without a license manager are skipped, and Distinct removes operations allowed
        // by more than one profile.
        return pProfili.Where(p => p.gestoreLicenza != null).SelectMany(p => p.GetListaOperazioniConsentite()).Distinct().ToList();
    }

    public static List<string> getServiziNecessariPerOperazione(OperazioniDisponibiliEnum pOperazione, CConfigurazioneProfiloCaronte pProfilo)
    {
        return ServiziPerOperazione(pOperazione).ToList();
    }

    public static List<string> getServiziNecessariPerOperazione(List<OperazioniDisponibiliEnum> pOperazioni, CConfigurazioneProfiloCaronte pProfilo)
    {
        // Codes are concatenated in operation order without removing duplicates.
        return pOperazioni.SelectMany(ServiziPerOperazione).ToList();
    }

    private static string[] ServiziPerOperazione(OperazioniDisponibiliEnum pOperazione)
    {
        // Operations missing from the table need the Caronte service. For example, an operation
        // with no entry gives ["CAR"], while nonDefinito gives an empty list and needs nothing.
        return _serviziPerOperazione.TryGetValue(pOperazione, out string[] servizi) ? servizi : new[] { CODICE_SERVIZIO_CARONTE };
    }

    private IEnumerable<CDatiServizio> ServiziAttivi()
    {
        // Only services that VerificaSeAttivo accepts are used for any permission check.
        return datiLicenza.lstServizi.Where(s => s.VerificaSeAttivo());
    }
}
