/*
 * Groups constants by area: timeouts, CSV formatting characters, absolute addresses of web portal
 * pages and a few relative paths. Being const, these values are copied into every assembly that
 * uses them at compile time. Changing one therefore requires rebuilding those callers before the
 * new value takes effect.
 */
namespace SolteDex.Classi
{
    public static class CGlobaliF24
    {
        /// <summary>
        /// The unit is not given here. The same 30 is repeated in CGlobaliFatture and
        /// CGlobaliRichiesteDelega as separate constants, so editing one leaves the others
        /// unchanged.
        /// </summary>
        public const int C_TIMEOUT = 30;
        /// <summary>
        /// The separator and its replacement are different characters. If they were made equal,
        /// replacing one with the other would leave the separator inside field text.
        /// </summary>
        public const string C_CSVSEPARATOR = ";";
        public const string C_CSVSEPREPLACE = "-";
        /// <summary>
        /// The comma used as decimal separator differs from the ';' CSV separator, so decimal
        /// values written with it do not split a CSV field.
        /// </summary>
        public const string C_DECSEPARATOR = ",";
        public const string C_URLTRIBUTIF24RICERCA = "https://telematici.agenziaentrate.gov.it/CassettoFiscale/Cassetto/CassettoFiscaleServlet?Ric=F24Sel";
        public const string C_URLCERTIFICAZIONIUNICHE = "https://cassetto.agenziaentrate.gov.it/cassfisc-web/CassettoFiscaleServlet?Ric=CUK";
        /// <summary>
        /// The address ends with an open Anno= parameter. A value has to be concatenated after it;
        /// used alone, it sends an empty parameter.
        /// </summary>
        public const string C_URLDICHIARAZIONI_ANNO = "https://cassetto.agenziaentrate.gov.it/cassfisc-web/CassettoFiscaleServlet?Ric=CUK&Anno=";
        public const string C_URLACCESSOCASSETTOFISCALE_V2 = "https://cassetto.agenziaentrate.gov.it/CassHomeWeb/home";
        /// <summary>
        /// The _V2 search address keeps the same Ric=F24Sel query as C_URLTRIBUTIF24RICERCA on a
        /// different host and path, and both constants remain available.
        /// </summary>
        public const string C_URLTRIBUTIF24RICERCA_V2 = "https://cassetto.agenziaentrate.gov.it/cassfisc-web/CassettoFiscaleServlet?Ric=F24Sel";
    }

    public static class CGlobaliFatture
    {
        public const int C_TIMEOUT = 30;
        public const string C_URLVISITAINFORMATIVA = "https://ivaservizi.agenziaentrate.gov.it/portale/informativa";
        public const string C_URLLOGOUT = "https://iampe.agenziaentrate.gov.it/sam/UI/Logout?realm=/agenziaentrate";
        public const string C_URLCAMBIAUTENZACOMMERCIALISTI = "https://ivaservizi.agenziaentrate.gov.it/portale/scelta-utenza-lavoro?p_p_id=SceltaUtenzaLavoro_WAR_SceltaUtenzaLavoroportlet&p_p_lifecycle=0&p_p_state=normal&p_p_mode=view";
        public const string C_URLACCESSOFATTURAZIONE = "https://portale.agenziaentrate.gov.it/PortaleWeb/servizi/accessoFatturazione";
        public const string C_URLELENCOFATTURERICEVUTE = "https://serviziae.agenziaentrate.gov.it/FattureWeb/fatture/elenco";
        public const string C_URLSITOCARONTE = "https://convenzioni.softwarehouse.example/listino-caronte";
        public const string C_URLDURCMBIT = "https://wiki.softwarehouse.example/benvenuto/";
        /// <summary>
        /// C_URLPRIVACYCRM, C_URLDUVRICRM and C_URLMODELLOAA56 start with '/' and carry no host.
        /// They must be combined with a base address before use; the other entries in this class
        /// are absolute.
        /// </summary>
        public const string C_URLPRIVACYCRM = "/clienti/privacy.php?op=cond";
        public const string C_URLDUVRICRM = "/clienti/duvri.php";
        public const string C_URLTPHONE_DEMO = "https://t-phone.it/";
        public const string C_URLTPHONE_LOGIN = "https://pbx.t-phone.it/";
        public const string C_URLMODELLOAA56 = "/clienti/vardati.php";
    }

    public static class CGlobaliRichiesteDelega
    {
        public const int C_TIMEOUT = 30;
        public const string C_URLDELEGHE = "https://telematici.agenziaentrate.gov.it/Servizi/Proposte.jsp";
        public const string C_URLDELEGHEPERINTERMEDIARI = "https://telematici.agenziaentrate.gov.it/Servizi/DelegaIntermediari/GestioneIntermDeleghe.jsp";
        public const string C_URLCASSETTOFISCALEDELEGATO = "https://telematici.agenziaentrate.gov.it/Servizi/DelegaIntermediari/GestDelegheCass/CassettoFiscaleDelegato.jsp";
        public const string C_URLINSERIMENTODELEGA = "https://telematici.agenziaentrate.gov.it/Servizi/DelegaIntermediari/GestDelegheCass/Inserimento/IIns.jsp";
    }

    public static class CGlobaliUrl
    {
        public const string C_URLLOGIN = "https://portale.agenziaentrate.gov.it/PortaleWeb/home";
        public const string C_URL_CAMBIA_UTENZA = "https://portale.agenziaentrate.gov.it/PortaleWeb/cambiautenza";
        public const string C_URL_PROFILO = "https://portale.agenziaentrate.gov.it/PortaleWeb/profilo";
        public const string C_URL_CAMBIA_PWD = "https://portale.agenziaentrate.gov.it/PortaleWeb/profilo/credenziali-certificati/cambioPassword";
    }
}
