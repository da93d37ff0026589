using SolteDex.Classi;

namespace TestScrapingLauncher.Classi.TracciatiFiles;

/// <summary>
/// Archivio completo di un altro gestionale: un database Access (.mdb/.accdb) che il tool di conversione
/// (CToolUpdater) trasforma nei file per Geco; qui si riconosce soltanto il tipo di file
/// </summary>
public abstract class CArchivioCompletoBase : CTracciatoFileBase
{
    protected override async Task<CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
    {
        await Task.CompletedTask;
        // Intestazione dei database Access: "Standard Jet DB" (.mdb) o "Standard ACE DB" (.accdb) dal quinto byte
        byte[] intestazione = new byte[19];
        // FileShare.ReadWrite lets the header be read even while another program keeps the file
        // open. A file shorter than 19 bytes leaves the rest of the buffer at zero, so the
        // signature check fails.
        using (FileStream fs = new FileStream(pFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            fs.Read(intestazione, 0, intestazione.Length);
        // The signature is bytes 4 to 18, which is 15 characters. Both accepted strings are
        // exactly 15 long.
        string firma = System.Text.Encoding.ASCII.GetString(intestazione, 4, 15);
        if (firma != "Standard Jet DB" && firma != "Standard ACE DB")
            return new CEsitoOperazione(EsitoOperazioneEnum.Errore, $"Il file non è un archivio Access (.mdb) di {GetTipoFilePerUtente()}.");
        return new CEsitoOperazione(EsitoOperazioneEnum.OK, "");
    }
}

public class CArchivioCompletoGesCon : CArchivioCompletoBase
{
    // Il tool di conversione di GesCon legge anche l'archivio dei dati del condominio, accanto al file scelto
    public const string NomeArchivioDati = "Dati_SINGOLO.RAR";

    public override string GetTipoFilePerUtente()
        => "Archivio completo GesCon";

    protected override async Task<CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
    {
        var esito = await base.VerificaTracciatoFile(pFilePath);
        // The companion archive is checked only after the Access signature passes, so a wrong file
        // reports the Access error first.
        if (!esito.IsErrore && !File.Exists(Path.Combine(Path.GetDirectoryName(pFilePath), NomeArchivioDati)))
            return new CEsitoOperazione(EsitoOperazioneEnum.Errore, $"Nella cartella del file manca l'archivio '{NomeArchivioDati}' di GesCon.");
        return esito;
    }
}

public class CArchivioCompletoWStabi : CArchivioCompletoBase
{
    public override string GetTipoFilePerUtente()
        => "Archivio completo WStabi";
}
