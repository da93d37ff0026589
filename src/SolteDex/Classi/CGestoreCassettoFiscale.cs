/*
 * Opens a subject's tax drawer on the Revenue Agency site, for use by other managers. An assigned
 * user first switches working identity with SelezionaTipoUtenzaComeIncaricato and then calls
 * AccediCassettoFiscale. A delegated intermediary goes through the delegate access form inside
 * AccediCassettoFiscale. Work on the login pages is handed to a CGestoreLogin built on the same
 * form, so both act on the same browser.
 */
using System.Threading.Tasks;

namespace SolteDex.Classi
{
    /// <summary>
    /// Ingresso nel cassetto fiscale di un soggetto sul sito dell'Agenzia delle Entrate: come incaricato (cambio utenza)
    /// o come intermediario delegato; lo usano i gestori di F24 e Certificazioni Uniche
    /// </summary>
    public class CGestoreCassettoFiscale : CGestoreBase
    {
        /// <summary>
        /// The Consultazioni link marks a drawer home page that opened; C_ID_ERRORE matches either
        /// error style the portal uses.
        /// </summary>
        private const string C_ID_CONSULTAZIONI = "a[href='https://cassetto.agenziaentrate.gov.it/cassfisc-web']";
        private const string C_ID_CF_DELEGANTE = "input[name='cfDelegante']";
        private const string C_ID_CODICE_SEGRETO = "input[name='codiceSegreto']";
        private const string C_ID_ERRORE = ".alert.alert-danger, .errore";

        /// <summary>
        /// Built on the same form, so its checks and clicks act on the page this class navigates.
        /// </summary>
        private readonly CGestoreLogin _gestoreLogin;

        public CGestoreCassettoFiscale(FrmEdge pFormRef) : base(pFormRef)
        {
            _gestoreLogin = new CGestoreLogin(pFormRef);
        }

        /// <summary>
        /// Passed through to the login manager, so callers can wait for a page without their own
        /// CGestoreLogin.
        /// </summary>
        public Task<bool> VerificaSePaginaCaricata(int pTimeoutSeconds = 30)
        {
            return _gestoreLogin.VerificaSePaginaCaricata(pTimeoutSeconds);
        }

        /// <summary>
        /// Sceglie come utenza di lavoro il soggetto di cui l'utente è incaricato; con pVerificaUtenzaSelezionata attende che il portale la mostri
        /// </summary>
        public async Task<CEsitoOperazione> SelezionaTipoUtenzaComeIncaricato(string pCfSoggetto, bool pVerificaUtenzaSelezionata = true)
        {
            CEsitoOperazione esito = await _gestoreLogin.SelezionaUtenzaDiLavoro(pCfSoggetto);
            // With verification on, a switch reported as ok is accepted only once the
            // connected-user element shows the tax code. Otherwise the ok is turned into a
            // navigation error. With verification off, the login manager's result is returned
            // unchanged.
            if (esito.IsOk && pVerificaUtenzaSelezionata
                && !await formRef.WaitForVisibilityText(CGestoreLogin.C_ID_UTENTE_CONNESSO, "textContent", pCfSoggetto, CGlobaliF24.C_TIMEOUT))
            {
                esito.AssegnaEsito(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE,
                                   $"Cambio utenza non riuscito: il portale non mostra il soggetto fiscale '{pCfSoggetto}' come utenza di lavoro");
            }
            return esito;
        }

        /// <summary>
        /// Apre la home del cassetto fiscale del soggetto (dove si trova il link 'Consultazioni')
        /// </summary>
        public async Task<CEsitoOperazione> AccediCassettoFiscale(CSoggettoFiscale pSoggettoFiscale, CLoginData pLoginData)
        {
            string cf = pSoggettoFiscale.cf_piva;
            Logga($"Accesso al cassetto fiscale di {cf} come {pSoggettoFiscale.accedi_comeEnum}", LogGravitaEnum.dettagliato);

            // Delegated access fills in the delegator's tax code, adds the secret code only if the
            // page asks for it, waits a random 200–800 ms and submits.
            if (pSoggettoFiscale.accedi_comeEnum == AccediCome_Enum.Delegato)
            {
                // The delegate page uses the URL and timeout of CGlobaliRichiesteDelega, then the
                // F24 timeout for the field wait.
                await formRef.NavigaEAttendiPagina(CGlobaliRichiesteDelega.C_URLCASSETTOFISCALEDELEGATO, CGlobaliRichiesteDelega.C_TIMEOUT);
                if (!await formRef.WaitForVisibility(C_ID_CF_DELEGANTE, CGlobaliF24.C_TIMEOUT))
                    return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Impossibile raggiungere la pagina di accesso al cassetto fiscale delegato");
                await ValorizzaInputAngular(C_ID_CF_DELEGANTE, cf);
                if (await formRef.querySelectorAll(C_ID_CODICE_SEGRETO)) await ValorizzaInputAngular(C_ID_CODICE_SEGRETO, pLoginData.CodiceSegreto);
                await AttesaPseudoUmana(200, 800);
                await formRef.querySelectorAllClick("input[type='submit']");
            }
            else
            {
                // Every other access mode goes straight to the drawer, which opens for the working
                // identity already selected on the portal.
                await formRef.NavigaEAttendiPagina(CGlobaliF24.C_URLACCESSOCASSETTOFISCALE_V2, CGlobaliF24.C_TIMEOUT);
            }

            // Waits for the Consultazioni link or an error box, whichever shows first. If neither
            // appears in time, the result is a generic failure.
            if (!await formRef.WaitForVisibilityAlternativeValues(C_ID_CONSULTAZIONI, C_ID_ERRORE, CGlobaliF24.C_TIMEOUT))
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.erroreNavigazioneSitoAdE, "Il cassetto fiscale non si è aperto");
            // If the error box appeared instead, the error type depends on the access mode: a
            // missing delegation for a delegate, an unlinked subject otherwise. The page's error
            // text becomes the description.
            if (!await formRef.querySelectorAll(C_ID_CONSULTAZIONI))
            {
                TipoErroreEnum tipoErrore = pSoggettoFiscale.accedi_comeEnum == AccediCome_Enum.Delegato ? TipoErroreEnum.nessunaDelega : TipoErroreEnum.soggettoNonCollegato;
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, tipoErrore, await formRef.getTextContent(C_ID_ERRORE));
            }
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, $"Aperto il cassetto fiscale di {cf}");
        }
    }
}
