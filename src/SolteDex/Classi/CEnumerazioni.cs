/*
 * Holds the shared enumerations. Most of them give one underlying value several names, so that
 * different spellings compile to the same number. Because aliases share a value, comparisons
 * cannot tell them apart, and two case labels with the same value in one switch do not compile.
 * Enum.ToString on such a value may return any of its names, so code should compare values rather
 * than text.
 */
namespace SolteDex.Classi
{
    /// <summary>
    /// amministratore has the same value as Incaricato (10) and GestoreIncaricato the same as
    /// Intermediario (40). Only condomino adds a new value, 50, and a zero default reads as
    /// NonDefinito.
    /// </summary>
    public enum AccediCome_Enum
    {
        NonDefinito = 0,
        Incaricato = 10,
        Delegato = 20,
        MeStesso = 30,
        Intermediario = 40,
        // altri nomi usati nei file
        GestoreIncaricato = Intermediario,
        amministratore = Incaricato,
        condomino = 50
    }

    /// <summary>
    /// No member has value 0, so default(EnumTipoDataEstrazioneListaMovimenti) or an unset field
    /// holds a number that matches no name here.
    /// </summary>
    public enum EnumTipoDataEstrazioneListaMovimenti
    {
        Data_ricezione = 10,
        Data_accredito = 20
    }

    /// <summary>
    /// Every alias collapses to one of four values: 0, 10, 20 or 30. For example Busy, InProgress
    /// and Avviata are all 10, so a test for ok also accepts them. Annullata and Annullato are 20,
    /// like any warning.
    /// </summary>
    public enum EsitoOperazioneEnum
    {
        nonDefinito = 0,
        ok = 10,
        avviso = 20,
        errore = 30,
        // altri nomi usati nei file per gli stessi esiti
        indefinito = nonDefinito, Undefinited = nonDefinito, nonEseguito = nonDefinito, nessunafunzione = nonDefinito,
        OK = ok, Ok = ok, eseguitoOK = ok, Successo = ok, Corretto = ok, nessunErrore = ok, Normale = ok,
        completato = ok, Completato = ok, Completata = ok, Fatta = ok, Stato_OK = ok, OKCONDATI = ok, INFORMATIVO = ok,
        OperazioneEseguitaCorrettamente = ok, ESEGUITO_CON_SUCCESSO = ok, VERIFICA_PRE_ESECUZIONE_OK = ok,
        Avviata = ok, InProgress = ok, InCorso = ok, Busy = ok,
        Avviso = avviso, Avvisi = avviso, conAvvisi = avviso, avvertimento = avviso, Attenzione = avviso, attenzione = avviso,
        WARNING = avviso, WarningGenerico = avviso, WARN_GENERICO = avviso, OkWarning = avviso, AVVISO_NON_CONTINUABILE = avviso,
        ConAnomalieContinuabile = avviso, NessunRisultatoValido = avviso, Annullata = avviso, Annullato = avviso,
        Errore = errore, ERRORE = errore, ERROR = errore, Errori = errore, conErrori = errore, KO = errore, Ko = errore,
        Fallita = errore, NonRiuscito = errore, ERR_GENERICO = errore, ErroreGenerico = errore, erroreImprevisto = errore,
        ERRORE_NON_CONTINUABILE = errore, ERRORE_BLOCCANTE = errore, ERROREBLOCCANTE = errore, StatoErrore = errore,
        ESEGUITO_CON_ERRORI = errore, CompletatoConErrori = errore, ConErroriNessunaModifica = errore,
        ErroreDatiObbligatoriMancanti = errore, ErroreNelMerito = errore
    }

    /// <summary>
    /// fileCSV is 0, so default(FormatoFile) or an uninitialised field means CSV, not NonDefinito
    /// (-1). csv is only another name for fileCSV.
    /// </summary>
    public enum FormatoFile
    {
        fileCSV = 0,
        fileXML = 1,
        PDF = 2,
        Xls = 3,
        NonDefinito = -1,
        csv = fileCSV
    }

    /// <summary>
    /// Values run 0 to 4 in declaration order, so a zero default reads as WebView2 rather than
    /// NotInstalled.
    /// </summary>
    public enum InstallType
    {
        WebView2 = 0,
        EdgeChromiumBeta = 1,
        EdgeChromiumCanary = 2,
        EdgeChromiumDev = 3,
        NotInstalled = 4
    }

    /// <summary>
    /// The aliases INFO, DEBUG, ERRORE and OPERAZIONE reuse 0, 10, 20 and 30. A level stored or
    /// logged by number therefore cannot show which of the two names was written.
    /// </summary>
    public enum LogGravitaEnum
    {
        per_utente = 0,
        dettagliato = 10,
        errore = 20,
        successo = 30,
        altro = 40,
        warning = 50,
        ERRORE_BROWSER = 60,
        OPERAZIONE_ERRORE = 70,
        // altri nomi usati nei file
        INFO = per_utente,
        DEBUG = dettagliato,
        ERRORE = errore,
        OPERAZIONE = successo
    }

    /// <summary>
    /// Each upper-case name is an alias of one of the three real values 10, 20 and 30, so each
    /// value has exactly two names.
    /// </summary>
    public enum PosteBPIOLTipoDocumento
    {
        NonDefinito = 0,
        FileRH = 10,
        File896CBI = 20,
        ListaMovimenti = 30,
        MOVIMENTI_SCRITTURE = FileRH,
        FILE_DI_TESORERIA = File896CBI,
        MOVIMENTI_PDF = ListaMovimenti
    }

    /// <summary>
    /// Aliases map the upper-case names onto NonDefinito, the two Danea values, BrainWare and
    /// Millesimo. ARCHIVIO_COMPLETO_GESCON (600) has no alias.
    /// </summary>
    public enum SoftwareImportAnagraficheEnum
    {
        NonDefinito = 0,
        Danea_1 = 380,
        Danea_2 = 390,
        BrainWare = 400,
        Millesimo = 500,
        ARCHIVIO_COMPLETO_GESCON = 600,
        // altri nomi usati nei file
        NESSUN_TIPO = NonDefinito,
        MILLESIMO_DANEA1 = Danea_1,
        MILLESIMO_DANEA2 = Danea_2,
        MILLESIMO_BRAINWARE = BrainWare,
        MILLESIMO_V1_PERSONE = Millesimo
    }

    public enum SoftwareImportMillesimiEnum
    {
        NonDefinito = 0,
        /// <summary>
        /// Danea_1 is 380 both here and in SoftwareImportAnagraficheEnum, so casting one enum to
        /// the other through its number keeps Danea_1. Other values of the anagrafiche enum have no
        /// name here.
        /// </summary>
        Danea_1 = 380
    }

    /// <summary>
    /// Neutro and Inserimento alias consultazione (0) and inserimentoNuovo (10). An unset form
    /// state therefore reads as consultazione.
    /// </summary>
    public enum StatoFormEnum
    {
        consultazione = 0,
        inserimentoNuovo = 10,
        modificaEsistente = 20,
        Neutro = consultazione,
        Inserimento = inserimentoNuovo
    }

    /// <summary>
    /// Values mostly rise by ten inside each group. Declaration order has no effect on values:
    /// erroreImprevisto is 9999 although it is declared before the members numbered 1010 to 1080.
    /// </summary>
    public enum TipoErroreEnum
    {
        nonDefinito = 0,
        credenzialiErrate = 10,
        timeout = 20,
        soggettoNonCollegato = 30,
        servizioNonAttivato = 40,
        erroreparametriLogin = 50,
        operazioneAnnullata = 60,
        condominioGiaAssociato = 70,
        erroreRichiestaPin = 80,
        erroreNavigazioneSitoAdE = 90,
        erroreMancaPin = 100,
        erroreIntervalloDate = 110,
        licenzaCondominioNonPresente = 120,
        nessunaDelega = 130,
        necessitaModuloA5_6 = 140,
        soggettoGiaAssociato = 150,
        adesioneFattureInElaborazioneAde = 160,
        adesioneFattureNonEffettuata = 170,
        /// <summary>
        /// 178 sits between 170 and 180, off the step of ten used around it, so a new member in
        /// that range must not reuse it.
        /// </summary>
        adesioneFattureEffettuata = 178,
        nonEsistonoIncaricati = 180,
        servizioNonInEsecuzioneSulServer = 400,
        NessunAccountSmtpAmm = 410,
        ImpossibileOttenereAccountSmtpIdAmm = 420,
        AccountSmtpIdAmmNoFlagCompleanni = 430,
        ErroreInvioEmailTest = 440,
        ErroreDeserializzazioneJSON = 450,
        NessunCompleannoOggi = 460,
        MailCompleannoInviata = 470,
        MailCompleannoNonInviata = 480,
        ParametriMancanti = 490,
        NominativoNonAttivo = 500,
        NominativoNonAbilitatoOnline = 510,
        NominativoNonAccettaAguri = 520,
        NominativoNonAssociatoCondominio = 530,
        CondominioNonAttivo = 540,
        CondominioCeduto = 550,
        SitoCondominialeNonAttivo = 560,
        DestinatarioSenzaRecapitoEmail = 570,
        EmailAuguriGiaInviata = 580,
        NominativoNonAssociatoAmm = 590,
        AccountEmailAmmNonImpostato = 600,
        AccountEmailAmmSenzaSmtp = 610,
        AccountEmailAmmSenzaPwdSmtp = 620,
        AccountEmailAmmSenzaPortaSmtp = 630,
        ErroreSalvaTemplateZip = 640,
        FoglioParticellaNonTrovati = 700,
        DatiCatastaliNonTrovati = 710,
        DatiCatastaliOkMaDiversaPercProprieta = 720,
        FoglioParticellaOkSubalternoDiverso = 730,
        TrovatiMoltepliciSubalterni = 740,
        DatiRichiestaNonValidi = 750,
        ParticellaDiversa = 760,
        FoglioDiverso = 770,
        DimenticataPassword = 780,
        SoggettoSenzaSDIAssociato = 800,
        SoggettoConSDIAssociato = 810,
        OperazioneInCorso = 900,
        erroreImprevisto = 9999,
        ErroreGenerico = 1010,
        Validazione = 1020,
        ProgrammazioneCaronte = 1030,
        ErroreFunzionePerOperazioneEsterna = 1040,
        PreLancio = 1050,
        SistemaErrore = 1060,
        User = 1070,
        Licenza = 1080,
        // altri nomi usati nei file
        Nessuno = nonDefinito, nessuno = nonDefinito, nessuna = nonDefinito, None = nonDefinito, ok = nonDefinito, Normale = nonDefinito,
        NessunErrore = nonDefinito, nessunErrore = nonDefinito, Errori_Nessuno = nonDefinito, NoErroreSpecifico = nonDefinito, Undefinited = nonDefinito,
        /// <summary>
        /// ERRORE_GENERICO and GENERICO equal ErroreGenerico (1010). ErroreImprevisto differs from
        /// erroreImprevisto only in letter case, which C# treats as a separate identifier, and both
        /// are 9999.
        /// </summary>
        ERRORE_GENERICO = ErroreGenerico, GENERICO = ErroreGenerico, ErroreImprevisto = erroreImprevisto
    }
}
