/*
 * Recognises and reads the fixed-position CLPC file. The check requires a leading 'A' record and
 * at least one 'B' record. Reading the data turns each 'C' line into a property unit with its
 * cadastral fields and tax code, and a separate method turns each 'B' line into a condominium
 * whose municipality is looked up from its cadastral code. Field positions are 1-based and every
 * value is trimmed by ValoreCampo. Both reading methods add errors as sub-outcomes instead of
 * throwing them.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi.TracciatiFiles;

// OggettoRisultato specifico per il tracciato CLPC: le unità immobiliari (record 'C') con i dati catastali
public class CRisultatoLetturaClpc : IRisultatoLetturaFile
{
    /// <summary>
    /// Starts empty, so a file with no 'C' lines yields an empty list.
    /// </summary>
    public List<CUnitaImmobiliareCSV> UnitaImmobiliari { get; set; } = new();
}

public class CTracciatoLeggiDatiContextCLPC : CTracciatoLeggiDatiContextBase
{
}

/// <summary>
/// File telematico della comunicazione dei lavori straordinari sulle parti comuni (CLPC): righe a posizioni fisse,
/// record 'A' di testa, un record 'B' per ogni condominio, un record 'C' per ogni unità immobiliare/condòmino
/// </summary>
public class CFileCLPC : CTracciatoFileBase
{
    public override string GetTipoFilePerUtente()
        => "File lavori straordinari (CLPC)";

    protected override async Task<CEsitoOperazione> VerificaTracciatoFile(string pFilePath)
    {
        await Task.CompletedTask;
        string[] righe = File.ReadAllLines(pFilePath);
        // An empty file, or one whose first line does not start with 'A', is rejected before the
        // other lines are counted.
        if (righe.Length == 0 || !righe[0].StartsWith("A"))
            return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Il file non inizia con il record di testa 'A' di una comunicazione lavori straordinari.");
        int condomini = righe.Count(r => r.StartsWith("B"));
        if (condomini == 0)
            return new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Nel file non è presente nessun record 'B' (dati del condominio).");
        // The success message carries the counts of 'B' and 'C' lines; for example, two
        // condominiums with fifteen units give 'Condomini nel file: 2, righe unità immobiliari:
        // 15.'
        return new CEsitoOperazione(EsitoOperazioneEnum.OK, $"Condomini nel file: {condomini}, righe unità immobiliari: {righe.Count(r => r.StartsWith("C"))}.");
    }

    public override async Task<CEsitoOperazione<TOggettoRisultato>> LetturaDati<TOggettoRisultato>(string pFilePath, CTracciatoLeggiDatiContextBase pContext)
    {
        await Task.CompletedTask;
        var esito = new CEsitoOperazione<TOggettoRisultato>(EsitoOperazioneEnum.OK, TipoErroreEnum.Nessuno, $"Lettura dati da tracciato '{GetTipoFilePerUtente()}'");
        var risultato = new CRisultatoLetturaClpc();
        // The result is attached before the loop, so units read before an error are still
        // returned; if TOggettoRisultato is not a type that CRisultatoLetturaClpc converts to, the
        // as cast gives null.
        esito.datoAggiuntivo = risultato as TOggettoRisultato;
        try
        {
            foreach (string r in File.ReadAllLines(pFilePath).Where(r => r.StartsWith("C")))
            {
                // Positions are 1-based: sezione at 72 with length 4 is taken from indexes 71 to
                // 74 and trimmed; a line shorter than a field makes Substring throw, which ends
                // the loop in the catch.
                CUnitaImmobiliareCSV ui = new CUnitaImmobiliareCSV()
                {
                    tipo_abit = ValoreCampo(r, 31, 1),
                    tipo_cat = ValoreCampo(r, 71, 1),
                    sezione = ValoreCampo(r, 72, 4),
                    foglio = ValoreCampo(r, 76, 5),
                    particella = ValoreCampo(r, 81, 5),
                    est_particella = ValoreCampo(r, 86, 4),
                    sub = ValoreCampo(r, 90, 4),
                    codice_fiscale = ValoreCampo(r, 104, 16),
                };
                // A tax code area that holds only spaces counts as absent after trimming.
                ui.CodiceFiscalePresente = !string.IsNullOrEmpty(ui.codice_fiscale);
                risultato.UnitaImmobiliari.Add(ui);
            }
        }
        catch (Exception ex)
        {
            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, $"Errore durante la lettura del file '{pFilePath}': {ex.Message}"), true);
        }
        return esito;
    }

    public CEsitoOperazione<List<CCondominioCSV>> GetListaCondominiInCLPC(string pPercorsoFileCLPC)
    {
        CEsitoOperazione<List<CCondominioCSV>> esito = new CEsitoOperazione<List<CCondominioCSV>>(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Rilevazione condomini presenti nel file");
        List<CCondominioCSV> lc = new List<CCondominioCSV>();
        try
        {
            // Leggo il testo dal file
            CEsitoOperazione<string> esitoLeggiFile = CUtility.GetTestoDelFile(pPercorsoFileCLPC);
            esito.AggiungiSottoEsito(esitoLeggiFile);
            // If reading the file did not succeed, the method returns at once without setting the
            // list.
            if (!esito.IsOk)
                return esito;
            string testoFile = esitoLeggiFile.datoAggiuntivo;
            // Lines are split on the platform newline only.
            var righe = testoFile.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            int nr_condominii = 0;
            int rigaFile = 0;
            foreach (string r in righe)
            {
                rigaFile += 1;
                if (r.StartsWith("B"))
                {
                    nr_condominii += 1;
                    CCondominioCSV condominio = new CCondominioCSV();
                    condominio.c_fisc = ValoreCampo(r, 245, 11);
                    // An unknown cadastral code leaves the municipality and province fields empty;
                    // provincia and sigla_provincia both take CodiceProvincia.
                    CComuneGeco? comune = CComuneGeco.GetComuneDaCatastale(ValoreCampo(r, 259, 4));
                    condominio.comune = comune == null ? string.Empty : comune.Descrizione;
                    condominio.provincia = comune == null ? string.Empty : comune.CodiceProvincia;
                    condominio.codice_catastale_comune = comune == null ? string.Empty : comune.CodiceCatastale;
                    condominio.sigla_provincia = comune == null ? string.Empty : comune.CodiceProvincia;
                    condominio.nome_cassa1 = "Cassa Contanti presso amministratore";
                    condominio.nome_fondo1 = "Fondo Accantonamento";
                    // The year sits at positions 26 to 29; a non-numeric value throws and stops
                    // the scan, keeping the condominiums already added.
                    condominio.anno_riferimento = int.Parse(ValoreCampo(r, 26, 4));
                    // Assegnazione di un codice al condominio importato
                    condominio.codice = ("C" + condominio.c_fisc).ToUpper();
                    // Inserimento del dato nella lista
                    lc.Add(condominio);
                }
            }
        }
        catch (Exception ex)
        {
            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("GetListaCondominiInCLPC"), ex)));
        }
        // The list is assigned even after an exception, so the caller gets the condominiums read
        // up to the failing line.
        esito.datoAggiuntivo = lc;
        return esito;
    }

    /// <summary>
    /// Valore del campo che inizia alla posizione pPosizioneInizio (da 1) della riga, senza spazi
    /// </summary>
    static string ValoreCampo(string pRiga, int pPosizioneInizio, int pLunghezza)
        => pRiga.Substring(pPosizioneInizio - 1, pLunghezza).Trim();
}
