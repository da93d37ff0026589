/*
 * Holds the current session's login credentials and its tax subjects. The constructor copies
 * username, password, PIN, secret code and tax code from a profile. Validity starts true and the
 * outcome starts as a success until code changes them. The SPID flag is derived from the login
 * type.
 */
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using HttpStatusCode = System.Net.HttpStatusCode;

namespace SolteDex.Classi;
public class CCredenzialiCorrenti
{
    /// <summary>
    /// Indica se la dotazione delle credenziali è stata effettuata e se consentono operazioni consentite
    /// </summary>
    public bool Valide { get; set; } = true;


    /// <summary>
    /// Esito della operazione di login
    /// </summary>
    public CEsitoOperazione Esito { get; set; } = new CEsitoOperazione(EsitoOperazioneEnum.Successo, TipoErroreEnum.Normale, "");

    public string? pUserName { get; set; } = null;

    public string? pPassword { get; set; } = null;
    public string? pCodPin { get; set; } = null;

    public string? pCodiceFiscale { get; set; } = null;

    public string? pCodiceSegreto { get; set; } = null;



    public List<string> listaCFPivaSoggettiFiscali { get; set; }= new List<string>();
    public List<CSoggettoFiscale> listaSoggettiFiscali { get; set; } = new List<CSoggettoFiscale>();

    public TipoLoginEnum tipoLogin { get; set; }
    /// <summary>
    /// True for every login type except Nessuno. It is computed on each read, so it follows any
    /// later change to tipoLogin.
    /// </summary>
    public bool AutenticazioneConSPID => tipoLogin != TipoLoginEnum.Nessuno;

    public CCredenzialiCorrenti(TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte profilo)
    {
        pUserName = profilo.utente;
        pPassword = profilo.password;
        pCodPin = profilo.pin;
        pCodiceSegreto = profilo.codiceSegreto;
        pCodiceFiscale = profilo.codice_fiscale;
    }
}
