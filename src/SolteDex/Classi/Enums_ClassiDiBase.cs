/*
 * Defines the enumerations for F24 file kind, login method, CLPC/MrDoc file kind, fiscal file
 * kind, user type and privacy role. Each enum lists its main members first, then alias members
 * that reuse their values, so several spellings map to one number. Because aliases share values,
 * ToString on such a value may return any of its names, so compare numbers rather than names.
 */
namespace SolteDex.Classi
{
    public enum TipoFileF24Enum
    {
        Versamenti = 1,
        Compensazioni = 2,
        Tutti = 3,
        /// <summary>
        /// These lower-case aliases differ from their targets only by case, which lets a default,
        /// case-sensitive Enum.Parse accept either spelling.
        /// </summary>
        versamenti = Versamenti,
        compensazioni = Compensazioni,
        tutti = Tutti
    }

    public enum TipoLoginEnum
    {
        conCredenziali = 0,
        conSPID = 10,
        conCartaServizi = 20,
        conCartaIdentitaElettronica = 30,
        // altri nomi usati nei file
        Nessuno = conCredenziali,
        Classico = conCredenziali,
        Privato = conCredenziali,
        PROFILO = conCredenziali,
        SPID = conSPID,
        Spid = conSPID,
    }

    public enum TipoFileCLPC_MRDOC
    {
        NonDefinito = 0,
        FileCLPLC = 10,
        FileMrDoc = 20,
        NESSUNO = NonDefinito,
        CLPC = FileCLPLC,
        MR_DOC = FileMrDoc,
    }

    public enum TipoFileFiscaleEnum //Per Entratel/Fisconline
    {
        nonDefinito = 0,
        fileCU = 10,
        file770 = 20,
        fileLavoriStraordinari = 30,
        fileModelloA56 = 40,
        certDiAssenzaPercTrattPens = 50,
        datiVarii = 60,
        Fiscale730 = 70,
        FiscaleUnico = 80,
        FiscaleIVA = 90,
        // altri nomi usati nei file
        NonDefinito = nonDefinito,
        indefinito = nonDefinito,
        CU = fileCU,
        cu = fileCU,
        mod770 = file770,
        cs = certDiAssenzaPercTrattPens,
    }

    /// <summary>
    /// Only the first four members have aliases; condomino (40) and MutuatoCaf (50) can be reached
    /// only by their own names or numbers.
    /// </summary>
    public enum TipologiaUtenza_Enum //Utenze diverse associate a Condomini
    {
        NonDefinito = 0,
        AmministratoreCondominio = 10,
        CafCommercialista = 20,
        AmministratoreDelegatoFornitore = 30,
        condomino = 40,
        MutuatoCaf = 50,
        // altri nomi usati nei file (tipologiaUtenza "AMM", "CAF", "AZDEL")
        NONDEFINITA = NonDefinito,
        amministratore = AmministratoreCondominio,
        Amministratore = AmministratoreCondominio,
        amministratoreCondomini = AmministratoreCondominio,
        AmministratoriCondominio = AmministratoreCondominio,
        TIPOPROFILO_Condominio = AmministratoreCondominio,
        Cliente = AmministratoreCondominio,
        Delegato = CafCommercialista,
        TIPOPROFILO_Caf = CafCommercialista,
        IntermediarioCommercialista = CafCommercialista,
        CafEpatronato = CafCommercialista,
        Fornitore = AmministratoreDelegatoFornitore,
        TIPOPROFILO_AziendaDelegata = AmministratoreDelegatoFornitore,
    }

    public enum TipoResponsabilePrivacy_Enum
    {
        NonDefinito = 0,
        Principale = 10,
        Altro = 20,
        ResponsabileTrattamento = 30,
        // altri nomi usati nei file
        Titolare = Principale,
        TitolareTrattamento = Principale,
        TitolareEffettivo = Principale,
        Amministratore = Principale,
        Responsabile = ResponsabileTrattamento,
        AltroIncaricato = Altro,
        Alternativo = Altro,
        /// <summary>
        /// ResponsabileProtezioneDati maps to Altro (20), not to ResponsabileTrattamento (30).
        /// </summary>
        ResponsabileProtezioneDati = Altro,
    }
}
