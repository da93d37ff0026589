/*
 * Enumerations shared by the operations: which operation to launch, whether to launch it
 * synchronously or not, which channel to download invoices from, what clicking a subject's result
 * does with the produced file, who is invoiced, and the kind of CED fiscal practice.
 */
namespace SolteDex.Classi
{
    // Operazioni che l'utente può lanciare (bottoni di FrmIniziale, CLancioOperazioneBase.IstanziaOperazione)
    public enum OperazioniDisponibiliEnum
    {
        /// <summary>
        /// Only the first member has an explicit value and each later one is one more. Inserting a
        /// member in the middle changes the number of every member after it.
        /// </summary>
        nonDefinito = 0,
        certificazioniAU,
        downloadFattureElettroniche,
        privacy,
        verificaDurc,
        downloadTributiF24,
        vmeet,
        duvri,
        attivazioneDeleghe,
        attivazioneSoggettiFiscali,
        rilevatorePresenze,
        invioFileTelematici_770_CU_CS,
        cedFiscale,
        invioModelloA56,
        h24,
        postalizzazione,
        verificaCatasto,
        ced,
        pec,
        importaDatiDaCLPC,
        importaDatiGPT,
        durcDaInail,
        file770toCsv,
        downloadBPIOLPoste,
        maintego,
        mykeys,
        associaSDIVerifica,
        associaSDIAssocia,
        Crea770DaScraping,
        verificheCatastoObridex,
        cambiaPassword,
        segnalaErrore,
        inviaRichiestaAttivazioneServizi
    }

    public enum CModalitaLancioOperazioneEnum
    {
        /// <summary>
        /// Sincrona is 0, so it is the default value of an uninitialized field.
        /// </summary>
        Sincrona = 0,
        Asincrona
    }

    public enum CanaleScaricoFattureEnum
    {
        /// <summary>
        /// AgenziaEntrate is 0, so a default value selects this channel.
        /// </summary>
        AgenziaEntrate = 0,
        CanaleSDI,
        TuttiICanali
    }

    // Cosa fare sul file prodotto quando l'utente clicca sull'esito del soggetto (UcListaEsiti)
    public enum OperazioneSuFileEnum
    {
        /// <summary>
        /// 0, so a default value does nothing on click.
        /// </summary>
        nessunaOperazione = 0,
        apriFile,
        apriCartella,
        GenerazioneDatiDaScraping
    }

    public enum TipoFatturazioneEnum
    {
        /// <summary>
        /// nonDefinito (0) is what an unset value reads as.
        /// </summary>
        nonDefinito = 0,
        fatturaAlCondominio,
        fatturaAlloStudio
    }

    public enum TipoPraticaCedFiscaleEnum
    {
        ModificaCivis = 0,
        CartelleEsattoriali,
        ElaborazioneManualeCU770,
        Altro
    }
}
