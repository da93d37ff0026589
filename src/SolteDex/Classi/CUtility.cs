/*
 * Static helpers for message boxes and input dialogs, user and download folders, file, zip and
 * process handling, Base64, hashing and per-user encryption, string, number and date formatting,
 * and formal checks of tax codes, VAT numbers, e-mails and IBANs. The one instance member forwards
 * anomalies to the browser host given to the constructor. Most file, zip and process helpers catch
 * exceptions and return a CEsitoOperazione with an error description, so callers test the result
 * instead of handling exceptions. Several helpers build on each other: the IBAN coordinates use
 * IbanValido and RimuoviSpazi, and the tax code check uses PartitaIvaValida and
 * VerificaCodiceFiscale.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json;

namespace SolteDex.Classi
{
    // Funzioni di utilità del programma: messaggi, percorsi, file, stringhe, codici fiscali e iban.
    public class CUtility
    {
        /// <summary>
        /// Host of the browser running the current operation; only SegnalaAnomalia uses it.
        /// </summary>
        private readonly MelreRenDLL.IBrowserHost _host;

        public CUtility(MelreRenDLL.IBrowserHost pHost)
        {
            _host = pHost;
        }

        // Registra un'anomalia dell'operazione in corso nel browser che la esegue (log ed elenco errori)
        public void SegnalaAnomalia(string pMessaggio)
        {
            _host.GestoreBrowser.SegnalaAnomalia(pMessaggio);
        }

        #region Messaggi

        /// <summary>
        /// Returns true only when the user presses OK or Yes, so Cancel, No or closing the box
        /// yields false. With pMaxCaratteriPerRiga at -1 or 0 the text is shown without wrapping,
        /// and an empty title becomes the product name.
        /// </summary>
        public static bool CaronteMessageBox(string pMessaggio, string pTitolo = "", MessageBoxButtons pBottoni = MessageBoxButtons.OK,
                                             MessageBoxIcon pIcona = MessageBoxIcon.Information, int pMaxCaratteriPerRiga = -1)
        {
            if (pMaxCaratteriPerRiga > 0) pMessaggio = SuddividiInParole(pMessaggio, pMaxCaratteriPerRiga, " ");
            if (string.IsNullOrEmpty(pTitolo)) pTitolo = CIstanzaScraping.nomeProdotto;

            DialogResult risposta = MessageBox.Show(pMessaggio, pTitolo, pBottoni, pIcona);
            return risposta == DialogResult.OK || risposta == DialogResult.Yes;
        }

        public static bool CaronteMessageBox(CEsitoOperazione pEsito, int pMaxCaratteriPerRiga = -1, bool pIncludiDettagli = true)
        {
            // Relies on the enum order: every outcome from errore upwards gets the error icon,
            // avviso the warning icon, and anything else, such as ok, the information icon.
            MessageBoxIcon icona = pEsito.esito >= EsitoOperazioneEnum.errore ? MessageBoxIcon.Error
                                 : pEsito.esito == EsitoOperazioneEnum.avviso ? MessageBoxIcon.Warning : MessageBoxIcon.Information;
            string testo = pEsito.GetTestoCompleto(false, EsitoOperazioneEnum.nonDefinito, pIncludiDettagli, pIncludiDettagli);
            return CaronteMessageBox(testo, pEsito.titolo, MessageBoxButtons.OK, icona, pMaxCaratteriPerRiga);
        }

        /// <summary>
        /// The typed text is copied back into pInput whatever the result, so after Cancel the
        /// caller must check the returned DialogResult before using it.
        /// </summary>
        public static DialogResult ShowInputDialog(ref string pInput, int pLarghezza, int pAltezza, string pTitolo)
        {
            using (Form finestra = new Form())
            {
                finestra.FormBorderStyle = FormBorderStyle.FixedDialog;
                finestra.StartPosition = FormStartPosition.CenterParent;
                finestra.MinimizeBox = false;
                finestra.MaximizeBox = false;
                finestra.ClientSize = new Size(pLarghezza, pAltezza);
                finestra.Text = pTitolo;

                TextBox testo = new TextBox { Location = new Point(5, 5), Size = new Size(pLarghezza - 10, 23), Text = pInput };
                // The buttons are placed from the right and bottom edges: with a width of 300 the
                // OK button starts at x = 140 and Annulla at x = 220, both 30 pixels above the
                // bottom.
                Button ok = new Button { DialogResult = DialogResult.OK, Text = "&OK", Size = new Size(75, 23), Location = new Point(pLarghezza - 160, pAltezza - 30) };
                Button annulla = new Button { DialogResult = DialogResult.Cancel, Text = "&Annulla", Size = new Size(75, 23), Location = new Point(pLarghezza - 80, pAltezza - 30) };
                finestra.Controls.AddRange(new Control[] { testo, ok, annulla });
                // Enter presses OK and Esc presses Annulla, and these also set the result returned
                // by ShowDialog.
                finestra.AcceptButton = ok;
                finestra.CancelButton = annulla;

                DialogResult risultato = finestra.ShowDialog();
                pInput = testo.Text;
                return risultato;
            }
        }

        public static string TestoHtmlGrassetto(string pTesto) => $"<b>{pTesto}</b>";

        public static string TestoHtmlErrore(string pTesto) => $"<span style=\"color:red\"><b>{pTesto}</b></span>";

        public static string TestoHtmlAvviso(string pTesto) => $"<span style=\"color:darkorange\"><b>{pTesto}</b></span>";

        // Nome "File.Metodo" di chi chiama, per i messaggi di errore
        public static string GetFunzioneChiamante([CallerMemberName] string pNomeFunzione = "", [CallerFilePath] string pFile = "")
        {
            // The path is split on both separators because a path recorded on Windows keeps
            // backslashes that Path does not treat as separators on Linux. Example:
            // "C:\src\Classi\CUtility.cs" with member "Foo" gives "CUtility.Foo".
            string classe = Path.GetFileNameWithoutExtension(pFile.Replace('\\', '/').Split('/').Last());
            return string.IsNullOrEmpty(classe) ? pNomeFunzione : $"{classe}.{pNomeFunzione}";
        }

        #endregion

        #region Percorsi

        // Cartella dei dati dell'utente (caronte.db, log, file prodotti): Documenti\<prodotto> su Windows, ~/<prodotto> su Linux
        public static string GetPercorsoCartellaUtenteWindows()
        {
            // The folder is created on first use, so callers can write into it straight away.
            string percorso = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), CIstanzaScraping.nomeProdotto);
            if (!Directory.Exists(percorso)) Directory.CreateDirectory(percorso);
            return percorso;
        }

        // Cartella dei dati utente del browser WebView2
        public static string GetPercorsoRuntimeWebView2()
        {
            return Path.Combine(GetPercorsoCartellaUtenteWindows(), "WebView2");
        }

        public static string GetPercorsoTemporaneo()
        {
            return Path.GetTempPath();
        }

        public static CEsitoOperazione<string> GetCartellaDownloadWindows()
        {
            // Unlike the user folder, this folder is never created: a missing Downloads folder is
            // returned as an error outcome.
            string percorso = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            if (!Directory.Exists(percorso)) return CEsitoOperazione<string>.CreaEsitoErrore($"Non trovata la cartella dei download '{percorso}'");
            return CEsitoOperazione<string>.CreaEsitoOK(percorso);
        }

        // Restituisce "" se la cartella è utilizzabile, altrimenti la descrizione del problema
        public static string VerificaSeCartellaRaggiungibile(string pCartella, bool pCreaSeNonEsiste)
        {
            if (string.IsNullOrWhiteSpace(pCartella)) return "Cartella non specificata";
            try
            {
                if (!Directory.Exists(pCartella))
                {
                    if (!pCreaSeNonEsiste) return $"La cartella '{pCartella}' non esiste o non è raggiungibile";
                    Directory.CreateDirectory(pCartella);
                }
                // A file with a random name is written and deleted to prove write access, not just
                // existence. Any failure, such as access denied, comes back as the exception
                // message rather than as a thrown exception.
                string fileProva = Path.Combine(pCartella, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(fileProva, "");
                File.Delete(fileProva);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Returns the name unchanged if it is free. Otherwise it counts up from 1 until a free
        /// name is found: if "a.pdf" and "a (1).pdf" exist, the result is "a (2).pdf".
        /// </summary>
        public static string getNextFileName(string pNomeFile)
        {
            string cartella = Path.GetDirectoryName(pNomeFile) ?? "";
            string nome = Path.GetFileNameWithoutExtension(pNomeFile);
            string estensione = Path.GetExtension(pNomeFile);
            string risultato = pNomeFile;
            for (int i = 1; File.Exists(risultato); i++)
            {
                risultato = Path.Combine(cartella, $"{nome} ({i}){estensione}");
            }
            return risultato;
        }

        public static string CleanFileName(string pNomeFile)
        {
            // The Windows-invalid characters are added by hand because on Linux
            // GetInvalidFileNameChars returns a shorter set, so names stay valid on both systems.
            // Example: "F24: 01/2024" becomes "F24_ 01_2024".
            char[] nonValidi = Path.GetInvalidFileNameChars().Concat("\\/:*?\"<>|").ToArray();
            return new string(pNomeFile.Select(c => nonValidi.Contains(c) ? '_' : c).ToArray());
        }

        #endregion

        #region File e programmi esterni

        public static void ApriFileConProgrammaAssociato(string pPercorso)
        {
            // mono su Linux, con UseShellExecute, prova a eseguire il documento ("Access denied"): lo apre xdg-open
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + pPercorso + "\"");
            else
                Process.Start(new ProcessStartInfo(pPercorso) { UseShellExecute = true });
        }

        public static void ApriCartellaExploraRisorse(string pCartella)
        {
            ApriFileConProgrammaAssociato(pCartella);
        }

        /// <summary>
        /// Selecting the file works only with Windows Explorer; on other systems, or when no
        /// selection is wanted, the containing folder is opened instead.
        /// </summary>
        public static void ApriEsploraRisorseSuFile(string pFile, bool pSelezionaFile)
        {
            if (pSelezionaFile && Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start("explorer.exe", $"/select,\"{pFile}\"");
            else
                ApriCartellaExploraRisorse(Path.GetDirectoryName(pFile));
        }

        /// <summary>
        /// Process start errors are caught and returned as error outcomes. When pAttendiFine is
        /// false the outcome is ok as soon as the process has started, without checking the exit
        /// code.
        /// </summary>
        public static CEsitoOperazione shellEsegui(string pEseguibile, string pArgomenti, bool pAttendiFine, bool pNascondiFinestra,
                                                   bool pUsaShellExecute, ProcessWindowStyle pStileFinestra)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(pEseguibile, pArgomenti)
                {
                    UseShellExecute = pUsaShellExecute,
                    CreateNoWindow = pNascondiFinestra,
                    WindowStyle = pStileFinestra
                };
                using (Process processo = Process.Start(info))
                {
                    if (!pAttendiFine) return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
                    processo.WaitForExit();
                    // A process that ends with a non-zero exit code is treated as a failure.
                    if (processo.ExitCode != 0)
                        return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"'{pEseguibile}' terminato con codice {processo.ExitCode}");
                    return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
                }
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore nell'esecuzione di '{pEseguibile}': {ex.Message}");
            }
        }

        /// <summary>
        /// Opens the file for exclusive read-write access and closes it at once; only an
        /// IOException counts as locked, and other exceptions reach the caller. A missing file is
        /// reported as not locked.
        /// </summary>
        public static bool IsFileLocked(string pFile)
        {
            if (!File.Exists(pFile)) return false;
            try
            {
                using (File.Open(pFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public static bool IsXmlFile(string pFile)
        {
            try
            {
                using (XmlReader lettore = XmlReader.Create(pFile))
                {
                    // Reads the whole document, so a file whose start is XML but whose content
                    // later breaks the syntax is still rejected.
                    while (lettore.Read()) { }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static CEsitoOperazione<string> GetTestoDelFile(string pFile)
        {
            try
            {
                return CEsitoOperazione<string>.CreaEsitoOK(File.ReadAllText(pFile));
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore nella lettura del file '{pFile}': {ex.Message}");
            }
        }

        public static CEsitoOperazione ScriviFileSuDisco(string pFile, byte[] pContenuto)
        {
            try
            {
                string cartella = Path.GetDirectoryName(pFile);
                if (!string.IsNullOrEmpty(cartella) && !Directory.Exists(cartella)) Directory.CreateDirectory(cartella);
                File.WriteAllBytes(pFile, pContenuto);
                return new CEsitoOperazione(EsitoOperazioneEnum.ok, $"Salvato il file '{pFile}'");
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore nel salvataggio del file '{pFile}': {ex.Message}");
            }
        }

        /// <summary>
        /// Read errors and JSON errors both become error outcomes, and the description tells the
        /// two apart.
        /// </summary>
        public static CEsitoOperazione<T> DeserializzaFileDiTesto<T>(string pFile)
        {
            CEsitoOperazione<string> testo = GetTestoDelFile(pFile);
            if (!testo.IsOk) return CEsitoOperazione<T>.CreaEsitoErrore(testo.descrizione);
            try
            {
                return CEsitoOperazione<T>.CreaEsitoOK(JsonConvert.DeserializeObject<T>(testo.datoAggiuntivo));
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<T>.CreaEsitoErrore($"Contenuto non valido nel file '{pFile}': {ex.Message}");
            }
        }

        // Il file contiene testo Base64: datoAggiuntivo sono i byte decodificati
        public static CEsitoOperazione ConvertiFileDaBase64AStringa(string pFile)
        {
            try
            {
                // Reads the whole file as text, so large files are held in memory twice: once as
                // text and once as bytes.
                byte[] contenuto = Convert.FromBase64String(File.ReadAllText(pFile).Trim());
                return new CEsitoOperazione(EsitoOperazioneEnum.ok, "") { datoAggiuntivo = contenuto };
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Il file '{pFile}' non è in formato Base64: {ex.Message}");
            }
        }

        public static CEsitoOperazione EliminaFile(string pFile)
        {
            try
            {
                // A file that does not exist counts as deleted and gives an ok outcome.
                if (File.Exists(pFile)) File.Delete(pFile);
                return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Impossibile eliminare il file '{pFile}': {ex.Message}");
            }
        }

        public static CEsitoOperazione EliminaCartellaETuttoIlContenuto(string pCartella, bool pErroreSeNonEsiste)
        {
            try
            {
                // pErroreSeNonEsiste decides whether a missing folder is an error or counts as
                // already deleted.
                if (!Directory.Exists(pCartella))
                {
                    if (pErroreSeNonEsiste) return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"La cartella '{pCartella}' non esiste");
                    return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
                }
                // Deletes recursively, removing subfolders and every file they hold.
                Directory.Delete(pCartella, true);
                return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Impossibile eliminare la cartella '{pCartella}': {ex.Message}");
            }
        }

        // Il file più recente della cartella che inizia per pNomeFile, con l'estensione data, modificato dalla data indicata in poi
        public static CEsitoOperazione<string> TrovaFilePiuRecente(string pCartella, string pNomeFile, string pEstensione, DateTime pDallaData)
        {
            // The search pattern is pNomeFile, any text, then the extension: "F24" and "pdf"
            // search for "F24*.pdf". A missing folder makes GetFiles throw, and the exception is
            // not caught here.
            FileInfo trovato = new DirectoryInfo(pCartella).GetFiles($"{pNomeFile}*.{pEstensione}")
                                   .Where(f => f.LastWriteTime >= pDallaData)
                                   .OrderByDescending(f => f.LastWriteTime)
                                   .FirstOrDefault();
            if (trovato == null)
                return CEsitoOperazione<string>.CreaEsitoErrore($"Nessun file '{pNomeFile}*.{pEstensione}' dal {pDallaData:dd/MM/yyyy} in '{pCartella}'");
            return CEsitoOperazione<string>.CreaEsitoOK(trovato.FullName);
        }

        #endregion

        #region Zip

        public static CEsitoOperazione AggiungiFileAArchivioZip(string pArchivio, string[] pFiles)
        {
            try
            {
                string cartella = Path.GetDirectoryName(pArchivio);
                if (!string.IsNullOrEmpty(cartella) && !Directory.Exists(cartella)) Directory.CreateDirectory(cartella);
                // An existing archive is opened for update, so new files are added next to the
                // entries already in it instead of replacing the archive.
                using (ZipArchive zip = ZipFile.Open(pArchivio, File.Exists(pArchivio) ? ZipArchiveMode.Update : ZipArchiveMode.Create))
                {
                    // Entries are stored flat, under the file name only, without the source
                    // folder.
                    foreach (string file in pFiles) zip.CreateEntryFromFile(file, Path.GetFileName(file));
                }
                return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore nella creazione dell'archivio '{pArchivio}': {ex.Message}");
            }
        }

        public static CEsitoOperazione DecomprimiZipInCartella(string pArchivio, string pCartella)
        {
            try
            {
                // Errors from the extraction, such as a file that already exists in the target
                // folder, come back as an error outcome.
                ZipFile.ExtractToDirectory(pArchivio, pCartella);
                return new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore nella decompressione di '{pArchivio}': {ex.Message}");
            }
        }

        public static CEsitoOperazione<byte[]> LeggiContenutoPrimoFileDaZip(string pArchivio)
        {
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(pArchivio))
                {
                    // Entries with an empty Name are folders, so they are skipped and the first
                    // real file is read.
                    ZipArchiveEntry primo = zip.Entries.FirstOrDefault(e => !string.IsNullOrEmpty(e.Name));
                    if (primo == null) return CEsitoOperazione<byte[]>.CreaEsitoErrore($"L'archivio '{pArchivio}' è vuoto");
                    using (Stream flusso = primo.Open())
                    using (MemoryStream memoria = new MemoryStream())
                    {
                        flusso.CopyTo(memoria);
                        return CEsitoOperazione<byte[]>.CreaEsitoOK(memoria.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<byte[]>.CreaEsitoErrore($"Errore nella lettura dell'archivio '{pArchivio}': {ex.Message}");
            }
        }

        #endregion

        #region Codifiche e crittografia

        public static string Base64Encode(string pTesto)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(pTesto));
        }

        public static string Base64Decode(string pTestoBase64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(pTestoBase64));
        }

        // Hash MD5 in esadecimale minuscolo (come lo calcola il portale licenze)
        public static string GetMD5Hash(string pTesto)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Each byte becomes two lowercase hex digits, so the result always has 32
                // characters.
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(pTesto)).Select(b => b.ToString("x2")));
            }
        }

        // Le credenziali salvate nel profilo sono protette per l'utente del sistema operativo
        public static string CrittografareStringa(string pTesto)
        {
            if (string.IsNullOrEmpty(pTesto)) return "";
            // Uses the Windows data protection API with the CurrentUser scope, so only the same
            // operating system user can decrypt the result. Empty input gives "" instead of an
            // encrypted empty value.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pTesto), null, DataProtectionScope.CurrentUser));
        }

        public static string DecrittografareStringa(string pTestoCrittografato)
        {
            if (string.IsNullOrEmpty(pTestoCrittografato)) return "";
            try
            {
                // Malformed Base64 or data protected by another user gives "", so the caller
                // cannot tell a failure from an empty value.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(pTestoCrittografato), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string GeneraHashID(string pTesto, int pLunghezza)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // The SHA-256 hash gives 64 hex characters, so any pLunghezza above 64 returns all
                // 64.
                string hex = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(pTesto)).Select(b => b.ToString("x2")));
                return hex.Substring(0, Math.Min(pLunghezza, hex.Length));
            }
        }

        public static BigInteger GeneraHashNumerico(string pTesto, int pNumeroCifre)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(pTesto));
                // The hash bytes are read little-endian; the added zero byte keeps the sign bit
                // clear, so the value is never negative.
                BigInteger valore = new BigInteger(hash.Concat(new byte[] { 0 }).ToArray());
                // The result lies between 0 and 10^pNumeroCifre - 1; with 6 digits it is between 0
                // and 999999 and may have fewer digits when shown.
                return valore % BigInteger.Pow(10, pNumeroCifre);
            }
        }

        #endregion

        #region Stringhe, numeri e date

        public static string AddDoubleQuotes(string pTesto) => "\"" + pTesto + "\"";

        // Toglie dal testo i caratteri che romperebbero una riga CSV (separatore, virgolette, a capo)
        public static string SanitizeString(string pTesto)
        {
            if (pTesto == null) return "";
            // Each semicolon, double quote, CR or LF becomes a space, then the ends are trimmed:
            // "a;\"b\"\r\n" becomes "a  b". Null input gives "".
            return Regex.Replace(pTesto, "[;\"\r\n]", " ").Trim();
        }

        public static string RimuoviSpazi(string pTesto) => pTesto == null ? "" : Regex.Replace(pTesto, @"\s+", "");

        public static string StrRepeat(string pTesto, int pVolte) => string.Concat(Enumerable.Repeat(pTesto, pVolte));

        /// <summary>
        /// Searches for pFine only after the end of pInizio. For "a[x]b" with "[" and "]" the
        /// result is "x", or "[x]" with pIncludiEstremi; a missing marker gives "".
        /// </summary>
        public static string SubstringBetween(string pTesto, string pInizio, string pFine, bool pIncludiEstremi)
        {
            int inizio = pTesto.IndexOf(pInizio, StringComparison.Ordinal);
            if (inizio < 0) return "";
            int fine = pTesto.IndexOf(pFine, inizio + pInizio.Length, StringComparison.Ordinal);
            if (fine < 0) return "";
            return pIncludiEstremi ? pTesto.Substring(inizio, fine + pFine.Length - inizio)
                                   : pTesto.Substring(inizio + pInizio.Length, fine - inizio - pInizio.Length).Trim();
        }

        // Va a capo prima che una riga superi pLunghezzaMassima caratteri, senza spezzare le parole
        public static string SuddividiInParole(string pTesto, int pLunghezzaMassima, string pSeparatore)
        {
            if (string.IsNullOrEmpty(pTesto)) return "";
            List<string> righe = new List<string>();
            foreach (string riga in pTesto.Replace("\r\n", "\n").Split('\n'))
            {
                StringBuilder corrente = new StringBuilder();
                foreach (string parola in riga.Split(new[] { pSeparatore }, StringSplitOptions.None))
                {
                    // The check on corrente.Length stops an empty first line from being emitted
                    // when the first word is already too long.
                    if (corrente.Length > 0 && corrente.Length + pSeparatore.Length + parola.Length > pLunghezzaMassima)
                    {
                        righe.Add(corrente.ToString());
                        corrente.Clear();
                    }
                    if (corrente.Length > 0) corrente.Append(pSeparatore);
                    corrente.Append(parola);
                }
                righe.Add(corrente.ToString());
            }
            return string.Join(Environment.NewLine, righe);
        }

        /// <summary>
        /// Always returns exactly pNumeroValori trimmed values: missing ones are padded with "" and
        /// extra ones are dropped. Example: "a; b" with ';' and 3 gives ["a", "b", ""].
        /// </summary>
        public static string[] SplitMultiValue(string pTesto, char pSeparatore, int pNumeroValori)
        {
            string[] valori = new string[pNumeroValori];
            string[] parti = (pTesto ?? "").Split(pSeparatore);
            for (int i = 0; i < pNumeroValori; i++) valori[i] = i < parti.Length ? parti[i].Trim() : "";
            return valori;
        }

        public static bool StringheUguali(string pTesto1, string pTesto2)
        {
            // Null and whitespace-only values count as equal to "", and case is ignored.
            return string.Equals((pTesto1 ?? "").Trim(), (pTesto2 ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        // Somiglianza 1 - distanza di Levenshtein / lunghezza maggiore, senza distinguere maiuscole
        public static bool StringheSimili(string pTesto1, string pTesto2, double pSogliaSomiglianza)
        {
            string a = (pTesto1 ?? "").Trim().ToLowerInvariant(), b = (pTesto2 ?? "").Trim().ToLowerInvariant();
            if (a.Length == 0 && b.Length == 0) return true;
            // d[i, j] holds the edit distance between the first i characters of a and the first j
            // characters of b; the edges are filled with i and j deletions or insertions.
            int[,] d = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= a.Length; i++) d[i, 0] = i;
            for (int j = 0; j <= b.Length; j++) d[0, j] = j;
            for (int i = 1; i <= a.Length; i++)
                for (int j = 1; j <= b.Length; j++)
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
            // Example: "casa" and "cosa" are at distance 1 over a length of 4, so the similarity
            // is 0.75, which passes a threshold of 0.75 but not one of 0.8.
            return 1.0 - (double)d[a.Length, b.Length] / Math.Max(a.Length, b.Length) >= pSogliaSomiglianza;
        }

        public static bool IsDigitsOnly(string pTesto) => pTesto != null && pTesto.All(c => c >= '0' && c <= '9');

        /// <summary>
        /// Any text that is not an integer, including null and overflowing values, gives 0.
        /// </summary>
        public static int ConvertiStringaInInt(string pTesto) => int.TryParse(pTesto, out int valore) ? valore : 0;

        /// <summary>
        /// Uses Italian grouping and decimal separators: 1234.5 gives "1.234,50 €".
        /// </summary>
        public static string ConvertiImportoItaliano(double pImporto) => pImporto.ToString("N2", new CultureInfo("it-IT")) + " €";

        public static string BytesToReadableSize(ulong pBytes)
        {
            string[] unita = { "B", "KB", "MB", "GB", "TB" };
            double valore = pBytes;
            int i = 0;
            // Divides by 1024 until the value is below 1024 or the unit is TB: 1536 gives "1.5 KB"
            // or "1,5 KB" depending on the current culture, and larger sizes stay in TB.
            while (valore >= 1024 && i < unita.Length - 1) { valore /= 1024; i++; }
            return $"{valore:0.##} {unita[i]}";
        }

        // Date come le danno le API ("2024-01-31", "2024-01-31 10:20:00", "31/01/2024")
        public static DateTime? String2DateTime(string pData)
        {
            if (string.IsNullOrWhiteSpace(pData)) return null;
            // Italian rules are tried first, so "01/02/2024" is read as 1 February; invariant
            // rules are only a fallback.
            if (DateTime.TryParse(pData, new CultureInfo("it-IT"), DateTimeStyles.None, out DateTime data)) return data;
            if (DateTime.TryParse(pData, CultureInfo.InvariantCulture, DateTimeStyles.None, out data)) return data;
            return null;
        }

        public static DateTime? ConvertiStringInDateTimeFormatoInglese(string pData)
        {
            if (DateTime.TryParse(pData, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime data)) return data;
            return null;
        }

        public static bool IntervalloDateCompresoInEstremi(DateTime pDallaData, DateTime pAllaData, DateTime pDataMinima, DateTime pDataMassima)
        {
            // Also requires pDallaData not to be after pAllaData, so a reversed range fails even
            // if both ends lie within the limits.
            return pDallaData >= pDataMinima && pAllaData <= pDataMassima && pDallaData <= pAllaData;
        }

        public static Task AttesaNonBloccante(int pMillisecondi) => Task.Delay(pMillisecondi);

        #endregion

        #region Verifiche formali

        public static bool EmailValida(string pEmail)
        {
            // Checks only the shape: some text, one @, then a domain containing a dot, with no
            // spaces.
            return !string.IsNullOrWhiteSpace(pEmail) && Regex.IsMatch(pEmail.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        // Partita iva (e codice fiscale numerico): 11 cifre con il carattere di controllo
        public static bool PartitaIvaValida(string pPartitaIva)
        {
            string piva = (pPartitaIva ?? "").Trim();
            if (piva.Length != 11 || !IsDigitsOnly(piva)) return false;
            // The first ten digits are summed; each digit at an odd index is doubled, and 9 is
            // subtracted when the result exceeds 9, so a 7 counts as 5.
            int somma = 0;
            for (int i = 0; i < 10; i++)
            {
                int cifra = piva[i] - '0';
                if (i % 2 == 1) { cifra *= 2; if (cifra > 9) cifra -= 9; }
                somma += cifra;
            }
            // The check digit is what brings the sum to a multiple of 10: a sum of 43 needs 7, and
            // a sum of 40 needs 0 because of the final % 10.
            return (10 - somma % 10) % 10 == piva[10] - '0';
        }

        public static bool CodiceFiscaleCondominioValido(string pCodiceFiscale) => PartitaIvaValida(pCodiceFiscale);

        // Codice fiscale di persona fisica (16 caratteri, anche omocodico) con il carattere di controllo
        public static bool VerificaCodiceFiscale(string pCodiceFiscale)
        {
            string cf = (pCodiceFiscale ?? "").Trim().ToUpperInvariant();
            // Digit positions also accept the letters that the regex lists, so homocodic codes
            // pass the format check.
            if (!Regex.IsMatch(cf, "^[A-Z]{6}[0-9LMNPQRSTUV]{2}[A-Z][0-9LMNPQRSTUV]{2}[A-Z][0-9LMNPQRSTUV]{3}[A-Z]$")) return false;
            int[] dispari = { 1, 0, 5, 7, 9, 13, 15, 17, 19, 21, 2, 4, 18, 20, 11, 3, 6, 8, 12, 14, 16, 10, 22, 25, 24, 23 };
            int somma = 0;
            for (int i = 0; i < 15; i++)
            {
                char c = cf[i];
                // Digits count 0 to 9 and letters count 0 to 25 from A; characters at even indexes
                // are mapped through the table, and those at odd indexes count with their plain
                // value.
                int valore = char.IsDigit(c) ? c - '0' : c - 'A';
                somma += i % 2 == 0 ? dispari[valore] : valore;
            }
            // The check character is the letter at position sum % 26 from A: a remainder of 0
            // requires A, and 25 requires Z.
            return cf[15] == (char)('A' + somma % 26);
        }

        // pSoloNumerico: accetta solo codice fiscale numerico / partita iva (11 cifre)
        public static CEsitoOperazione VerificaFormaleCfPiva(string pCodice, bool pSoloNumerico = false)
        {
            string codice = (pCodice ?? "").Trim();
            // The 11-digit form is tried first; the 16-character personal code is only accepted
            // when pSoloNumerico is false.
            bool valido = PartitaIvaValida(codice) || (!pSoloNumerico && VerificaCodiceFiscale(codice));
            return valido ? new CEsitoOperazione(EsitoOperazioneEnum.ok, "")
                          : new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Il codice '{codice}' non è un codice fiscale / partita iva formalmente corretto");
        }

        public static bool IbanValido(string pIban)
        {
            string iban = RimuoviSpazi(pIban).ToUpperInvariant();
            // Spaces are removed and letters are made uppercase before the check, so "it60
            // x054..." is accepted; the total length must be 15 to 34 characters.
            if (!Regex.IsMatch(iban, "^[A-Z]{2}[0-9]{2}[A-Z0-9]{11,30}$")) return false;
            // Follows the ISO 13616 mod-97 check: the first four characters move to the end and
            // letters become numbers with A = 10 up to Z = 35.
            string riordinato = iban.Substring(4) + iban.Substring(0, 4);
            int resto = 0;
            foreach (char c in riordinato)
            {
                string cifre = char.IsDigit(c) ? c.ToString() : (c - 'A' + 10).ToString();
                // The remainder is updated one digit at a time, so the long number is never built
                // and cannot overflow an int.
                foreach (char cifra in cifre) resto = (resto * 10 + (cifra - '0')) % 97;
            }
            return resto == 1;
        }

        // Iban italiano: IT + 2 di controllo + CIN + ABI(5) + CAB(5) + conto(12)
        public static CEsitoOperazione<CCoordinateBancarie> EstraiCoordinateDaIban(string pIban)
        {
            string iban = RimuoviSpazi(pIban).ToUpperInvariant();
            // Only 27-character Italian IBANs that also pass the mod-97 check are split; any other
            // input gives an error outcome.
            if (iban.Length != 27 || !iban.StartsWith("IT") || !IbanValido(iban))
                return CEsitoOperazione<CCoordinateBancarie>.CreaEsitoErrore($"L'iban '{pIban}' non è un iban italiano valido");
            return CEsitoOperazione<CCoordinateBancarie>.CreaEsitoOK(new CCoordinateBancarie
            {
                Abi = iban.Substring(5, 5),
                Cab = iban.Substring(10, 5),
                Conto = iban.Substring(15, 12)
            });
        }

        #endregion
    }
}
