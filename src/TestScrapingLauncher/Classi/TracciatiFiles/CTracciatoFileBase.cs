using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher.Classi.TracciatiFiles;

public class CTracciatoLeggiDatiContextBase
{
}

// Oggetto con i dati letti da un tracciato (LetturaDati)
public interface IRisultatoLetturaFile
{
}

/// <summary>
/// Base for file layouts: VerificaFile runs the shared checks first, then the subclass check
/// VerificaTracciatoFile, and wraps its message in a fixed template.
/// </summary>
public abstract class CTracciatoFileBase
{
    public virtual string GetTipoFilePerUtente()
        => $"Non specificato";

    public bool VerificaSeInUso { get; set; } = true;
    
    // Metodo pubblico “finale” che non va sovrascritto
    public async Task<SolteDex.Classi.CEsitoOperazione> VerificaFile(string pFilePath, bool pControllaAncheSeInUso = true)
    {
        await Task.Delay(100);
        // Controlli preliminari (file esistente, file non in uso, ecc.)
        if (string.IsNullOrEmpty(pFilePath))
            return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Il percorso del file non può essere vuoto.");
        // File.Exists also returns false when the path cannot be accessed, so that case gets the
        // "does not exist" message too.
        if (!System.IO.File.Exists(pFilePath))
            return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Il file '{pFilePath}' non esiste.");
        // With the non-short-circuit &, IsFileLocked runs even when pControllaAncheSeInUso is
        // false; the flag only decides whether a lock fails verification.
        if (SolteDex.Classi.CUtility.IsFileLocked(pFilePath) & pControllaAncheSeInUso)
            return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Il file '{pFilePath}' è in uso, forse è aperto con un altro programma, chiuderlo per proseguire.");

        // Chiamiamo la verifica "astratta" che ogni classe figlia PUÒ sovrascrivere
        string MsgTemplateErrore = @"
Attenzione. 

Sembra che Il file selezionato non sia tra quelli supportati
                            
Ti consigliamo di verificare il file selezionato e riprovare.

Dettaglio tecnico errori:";

        string MsgTemplateOk = @"
Il file è stato verificato ed è corretto.";

        // Only reached once the path is non-empty, exists and, if requested, is not locked.
        var esitoVerificaFile = await VerificaTracciatoFile(pFilePath);

        // Personalizziamo i messaggi in base al risultato “astratto”
        if (esitoVerificaFile.esito == SolteDex.Classi.EsitoOperazioneEnum.Errore)
        {
            return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, MsgTemplateErrore + "\n\n" + esitoVerificaFile.descrizione);
        }
        else if (esitoVerificaFile.esito == SolteDex.Classi.EsitoOperazioneEnum.OkWarning)
        {
            return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.OkWarning, MsgTemplateOk + "\n\n" + esitoVerificaFile.descrizione);
        }
        else
        {

            // Any esito other than Errore or OkWarning is reported as OK.
            return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.OK, MsgTemplateOk + "\n\n" + esitoVerificaFile.descrizione);
        }
    }

    // Metodo “aperto” che ogni figlia può sovrascrivere
    protected virtual async Task<SolteDex.Classi.CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
    {
        // Unless a subclass overrides this, VerificaFile always ends in Errore.
        await Task.CompletedTask;
        // Di default indica “non implementato”
        return new SolteDex.Classi.CEsitoOperazione(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Non implementata funzione 'VerificaTracciatoFile'.");
    }

    // Metodo virtuale per estrarre dati.
    // Le implementazioni concrete lo sovrascriveranno definendo come ottenere il valore.
    public virtual async Task<SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext) where TOggettoRisultato : class, IRisultatoLetturaFile, new()
    {
        await Task.CompletedTask;
        return new SolteDex.Classi.CEsitoOperazione<TOggettoRisultato>(SolteDex.Classi.EsitoOperazioneEnum.Errore, $"Non implementata funzione 'LetturaDati'.");
    }
}
