namespace SolteDex.Classi
{
    public enum TipoFileF24Enum
    {
        Versamenti = 1,
        Compensazioni = 2,
        Tutti = 3
    }

    public enum TipoLoginEnum
    {
        conCredenziali = 0,
        conSPID = 10,
        conCartaServizi = 20,
        conCartaIdentitaElettronica = 30,
    }

    public enum TipoFileCLPC_MRDOC
    {
        NonDefinito = 0,
        FileCLPLC = 10,
        FileMrDoc = 20,
    }

    public enum TipoFileFiscaleEnum //Per Entratel/Fisconline
    {
        nonDefinito = 0,
        fileCU = 10,
        file770 = 20,
        fileLavoriStraordinari = 30,
        fileModelloA56 = 40,
    }

    public enum TipologiaUtenza_Enum //Utenze diverse associate a Condomini
    {
        NonDefinito = 0,
        AmministratoreCondominio = 10,
        CafCommercialista = 20,
        AmministratoreDelegatoFornitore = 30,
    }

    public enum TipoResponsabilePrivacy_Enum
    {
        NonDefinito = 0,
        Principale = 10,
        Altro = 20,
    }
}
