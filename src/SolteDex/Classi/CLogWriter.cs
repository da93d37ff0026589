/*
 * Writes timestamped messages to a log file and forwards each raw message to an optional delegate,
 * which receives it even when file logging is off. The log folder and file name come from the
 * constructor or, when empty, from defaults that depend on CIstanzaScraping.eseguitoDaGeco. Once
 * the file passes 50,000,000 bytes it is emptied before the next write rather than rotated. A
 * separate delegate receives progress as a percentage.
 */
namespace SolteDex.Classi;

using System;
using System.IO;
using System.Runtime.CompilerServices;

public class CLogWriter
{
    // Costante di 50 MB  
    private const int MAXLOGSIZE = 50000000;

    // Cartella di log
    private string _baseLogPath = string.Empty;

    // Nome file di log senza il cammino (es.: CaronteAdeLog.log)
    private string _nomeFileLog = string.Empty;

    /// <summary>
    /// When false, LogWrite skips the file but still invokes delegatoLog.
    /// </summary>
    public bool AttivaLogSuFile { get; set; } = true;


    public CLogWriter(string pBaseLogPath="",string pNomeFileLog="")
    {
        ImpostaBaseLogPath(pBaseLogPath);
        ImpostaNomeFileLog(pNomeFileLog);
    }

    private void ImpostaBaseLogPath(string pBaseLogPath)
    {
        // Se il chiamante specifica lo "Path" lo uso direttamente
        if (!String.IsNullOrEmpty(pBaseLogPath)) _baseLogPath=pBaseLogPath;
        else
        {
            // An empty path falls back to the application's base folder when eseguitoDaGeco is
            // set, otherwise to a user folder from CUtility.
            if (CIstanzaScraping.eseguitoDaGeco) _baseLogPath = AppDomain.CurrentDomain.BaseDirectory;
            else _baseLogPath = CUtility.GetPercorsoCartellaUtenteWindows();
        }
    }

    private void ImpostaNomeFileLog(string pNomeFileLog)
    {
        if (!string.IsNullOrEmpty(pNomeFileLog)) _nomeFileLog = pNomeFileLog;
        else
        {
            if (CIstanzaScraping.eseguitoDaGeco) _nomeFileLog = "GecoWebScraper.log";
            else _nomeFileLog = "CaronteAdeLog.log";
        }
    }

    // percorso completo del file di log
    public string fullLogPath
    {
        get
        {
            // Recomputed on each access from the folder and name chosen in the constructor.
            return Path.Combine(_baseLogPath, _nomeFileLog);
        }
    }
    
    
    public delegate void logDelegate(string pTesto, LogGravitaEnum pTipo = LogGravitaEnum.dettagliato);
    public logDelegate delegatoLog { get; set; }

    public delegate void progressDelegate(int pPercentualeAvanzamento, int pElemento, int pTotaleElementi);
    public progressDelegate delegatoPercentualeAvanzamento { get; set; }

    public void LogWrite(string logMessage, LogGravitaEnum pLogGravita= LogGravitaEnum.dettagliato)
    {
        if (AttivaLogSuFile)
        {
            // cancello file di log se > 50 MB  
            if (File.Exists(this.fullLogPath))
            {
                // The size check runs before every file write; over the limit the file's contents
                // are discarded.
                if (new FileInfo(this.fullLogPath).Length > MAXLOGSIZE) File.WriteAllText(this.fullLogPath, string.Empty);
            }

            // The file is opened in append mode and closed again for each message, so each call is
            // independent of earlier ones.
            using (StreamWriter w = new StreamWriter(this.fullLogPath, append: true))
            {
                Log(logMessage, w, pLogGravita);
            }
        }
        else
        {
            // The formatted text is discarded here; only the delegate call matters.
            FormattaMessaggio(logMessage, pLogGravita);
        }
    }

    /// <summary>
    /// The delegate gets the message without the timestamp, while the returned text has the form
    /// "dd/MM/yyyy HH:mm:ss message".
    /// </summary>
    private string FormattaMessaggio(string logMessage, LogGravitaEnum pLogGravita)
    {
        // Specifichiamo il formato "dd/MM/yyyy HH:mm:ss"
        string messaggioCompleto = String.Format("{0} {1}: {2}", DateTime.Now.ToString("dd/MM/yyyy"), DateTime.Now.ToString("HH:mm:ss"), logMessage);

        // chiamo eventuale delegato
        if (delegatoLog != null) delegatoLog(logMessage, pLogGravita);
            
        return messaggioCompleto;
    }


    public void NotificaAvanzamentoElaborazione(int pNumeroElemento, int pTotaleElementi)
    {
        // Integer division truncates, e.g. element 3 of 8 gives 300 / 8 = 37; a total of zero
        // throws DivideByZeroException, but only when a delegate is set.
        if (delegatoPercentualeAvanzamento != null) delegatoPercentualeAvanzamento(100 * pNumeroElemento / pTotaleElementi, pNumeroElemento, pTotaleElementi);
    }


    /// <summary>
    /// Writes to any TextWriter, so it serves both the log file and callers' own writers.
    /// </summary>
    public void Log(string logMessage, TextWriter txtWriter, LogGravitaEnum pLogGravita)
    {
        String textToWrite=FormattaMessaggio(logMessage, pLogGravita);
        txtWriter.WriteLine(textToWrite);
    }
}
