namespace SolteDex.Classi
{
    public enum AccediCome_Enum
    {
        NonDefinito = 0,
        Incaricato = 10,
        Delegato = 20,
        MeStesso = 30,
        Intermediario = 40
    }

    public enum EnumTipoDataEstrazioneListaMovimenti
    {
        Data_ricezione = 10,
        Data_accredito = 20
    }

    public enum EsitoOperazioneEnum
    {
        nonDefinito = 0,
        ok = 10,
        avviso = 20,
        errore = 30
    }

    public enum FormatoFile
    {
        fileCSV = 0,
        fileXML = 1
    }

    public enum InstallType
    {
        WebView2 = 0,
        EdgeChromiumBeta = 1,
        EdgeChromiumCanary = 2,
        EdgeChromiumDev = 3,
        NotInstalled = 4
    }

    public enum LogGravitaEnum
    {
        per_utente = 0,
        dettagliato = 10,
        errore = 20,
        successo = 30,
        altro = 40,
        warning = 50
    }

    public enum PosteBPIOLTipoDocumento
    {
        NonDefinito = 0,
        FileRH = 10,
        File896CBI = 20,
        ListaMovimenti = 30
    }

    public enum SoftwareImportAnagraficheEnum
    {
        NonDefinito = 0,
        Danea_1 = 380,
        Danea_2 = 390,
        BrainWare = 400,
        Millesimo = 500
    }

    public enum SoftwareImportMillesimiEnum
    {
        NonDefinito = 0,
        Danea_1 = 380
    }

    public enum StatoFormEnum
    {
        consultazione = 0,
        inserimentoNuovo = 10,
        modificaEsistente = 20
    }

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
        erroreImprevisto = 9999
    }
}
