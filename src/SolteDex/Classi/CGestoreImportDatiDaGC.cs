/*
 * Reads a condominium-management SQLite database and turns it into six semicolon-separated CSV
 * files in a chosen output folder: condomini, nominativi, unità immobiliari, esercizi, tabelle
 * millesimali and piano dei conti. EffettuaImportazione validates the paths and the connection,
 * then runs EseguiImportazione, which calls the Importa* methods in a fixed order. Each of those
 * methods runs queries through getDataTableFromQuery and appends CSV row objects to a list field.
 * Later steps read lists filled earlier: millesimi needs condomini and esercizi, and piano dei
 * conti needs esercizi. EsportaFilesCSV then sorts every list and writes the files, and each step
 * reports through a CEsitoOperazione instead of throwing.
 */
using Newtonsoft.Json;
using MelreRenDLL.Classi;
using MelreRenDLL.Classi.Dati.ImportDati;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.IO.Compression;
using System.Threading;
using System.Runtime.InteropServices;
using System.Reflection;
using SolteDex.Classi;
using System.Data.SQLite;

namespace SolteDex.Classi
{
    /// <summary>
    /// Holds the SQLite connection, the input and output paths and the row lists for one run. The
    /// inherited formRef, esitoOperazione and progress members are used throughout: formRef for
    /// authorisation and start of work, esitoOperazione as the shared run result that several steps
    /// add warnings to, and progress through SegnalaAvanzamento.
    /// </summary>
    public class CGestoreImportDatiDaGC : CGestoreBase
    {
        /// <summary>
        /// Created, but not opened, by SetConnection from _percorsoFileSqlLite. Validazione opens
        /// and closes it once as a test, and getDataTableFromSqlQuery opens it again on the first
        /// real query and leaves it open for every later one.
        /// </summary>
        private SQLiteConnection _sqlConnection;
        /// <summary>
        /// The six output file names are used both by EliminaFilesCsv, which deletes them before a
        /// run, and by EsportaFilesCSV, which writes them. Changing a name here changes both
        /// places.
        /// </summary>
        private readonly string _nomeFileCondomini = "condomini.csv";
        private readonly string _nomeFileNominativi = "nominativi.csv";
        private readonly string _nomeFileUnitaImmobiliari = "ui.csv";
        private readonly string _nomeFileEsercizi = "esercizi.csv";
        private readonly string _nomeFileMillesimi = "tabelle_millesimali.csv";
        private readonly string _nomeFilePianoDeiConti = "piano_dei_conti.csv";
        /// <summary>
        /// Appears only inside progress messages and result texts shown to the user.
        /// </summary>
        private readonly string _nomeSoftwareGc = "Gestionale Condomini";
        /// <summary>
        /// Placed by MelreRenGeco between its two codes; for example "12" and "3" give "12__3".
        /// </summary>
        private readonly string _separatoreCodici = "__";





        // max numero conti correnti importabili per soggetto/condominio
        private readonly int MAX_NUMEROCC_IMPORTABILI = 5;

        private string _percorsoFileComuni = string.Empty;
        /// <summary>
        /// Set from the EffettuaImportazione arguments before SetConnection and Validazione read
        /// them.
        /// </summary>
        private string _percorsoFileSqlLite = string.Empty;
        private string _percorsoDirectoryOutputCsv = string.Empty;
        private string _connString = string.Empty;
        /// <summary>
        /// Reference lists that CaricaListeGeco clears and refills at the start of every run.
        /// ConversioneTipoFornitore matches fornitore settori against the third list.
        /// </summary>
        private List<string> _listaTitoliGeco = new List<string>();
        private List<string> _listaTipiUIGeco = new List<string>();
        private List<string> _listaTipiFornitoriGeco = new List<string>();

        // liste per esportazione csv
        private List<CCondominioCSV> _listaCondomini = new List<CCondominioCSV>();
        /// <summary>
        /// Each of these lists is filled by one Importa* method and written to its CSV by
        /// EsportaFilesCSV. EsportaFilesCSV also replaces the lists with sorted copies. The
        /// Importa* methods only append items, and SvuotaListe is what empties the lists.
        /// </summary>
        private List<CUnitaImmobiliareCSV> _listaUnitaImmobiliari = new List<CUnitaImmobiliareCSV>();
        private List<CNominativoCSV> _listaNominativi = new List<CNominativoCSV>();
        /// <summary>
        /// Filled by ImportaMillesimi with one entry per condominio, holding its tables and their
        /// per-unit details. TrasformaPerCsv regroups these entries into one block per table for
        /// the millesimi file.
        /// </summary>
        private List<CCondomininioTabelleMillesimali> _listaCondominiTabelleMillesimi = new List<CCondomininioTabelleMillesimali>();
        /// <summary>
        /// Filled by ImportaEsercizi with one bilancio per condominio. ImportaMillesimi and
        /// ImportaPianoDeiConti both iterate this list, so it must be populated before either of
        /// them runs.
        /// </summary>
        private List<CEsercizioCSV> _listaEsercizi = new List<CEsercizioCSV>();
        /// <summary>
        /// Filled by ImportaPianoDeiConti with one row per conto/sottoconto pair of each selected
        /// bilancio.
        /// </summary>
        private List<CPianoDeiContiCSV> _listaPianoDeiConti = new List<CPianoDeiContiCSV>();


        /// <summary>
        /// Passes the form to CGestoreBase, whose formRef is used later for Autorizzazione and
        /// InizioLavoro.
        /// </summary>
        public CGestoreImportDatiDaGC(FrmEdge pFormRef) : base(pFormRef)
        {
        }

        #region     ----- OPERAZIONI PUBBLICHE -----

        /// <summary>
        /// Public entry point. It stores the paths, then runs authorisation, initialisation,
        /// connection setup and validation in that order. It then hands EseguiImportazione to the
        /// inherited StartOperazioneAnnullabile and returns the esito that comes back.
        /// SetConnection must come before Validazione, because validation opens _sqlConnection. Any
        /// exception along the way becomes the returned esito instead of propagating to the caller.
        /// </summary>
        public async Task<CEsitoOperazione> EffettuaImportazione(
            string pPercorsoFileSQLite,
            string pPercorsoDirectoryOutputCsv,
            string pUtenteLicenza,
            string pPasswordLicenza,
            bool pAttivaGestioneLicenze,
            CancellationToken pCancellationToken,
            IProgress<CProgressoElaborazione> pProgress = null)
        {
            try
            {
                _percorsoFileSqlLite = pPercorsoFileSQLite;
                _percorsoDirectoryOutputCsv = pPercorsoDirectoryOutputCsv;

                // se non ho inserito le credenziali...
                if (string.IsNullOrEmpty(pUtenteLicenza) && string.IsNullOrEmpty(pPasswordLicenza))
                    // ...disattivo ogni verifica
                    pAttivaGestioneLicenze = false;

                /******* AUTORIZZAZIONE *******/
                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                // An authorisation failure is returned unchanged, before any initialisation,
                // connection or file access takes place.
                if (esitoAuth.esito != EsitoOperazioneEnum.ok)
                    return esitoAuth;

                /******* INIZIALIZZAZIONE *******/
                InizializzaDatiGenerali(pUtenteLicenza, pPasswordLicenza, pAttivaGestioneLicenze, false, pCancellationToken, pProgress);

                formRef.InizioLavoro();
                SetConnection();

                // A validation failure is rewrapped into a new error, with the validation text
                // embedded in its description.
                CEsitoOperazione esitoValidazioneInput = Validazione();
                if (esitoValidazioneInput.esito != EsitoOperazioneEnum.ok)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nei parametri di lancio {esitoValidazioneInput.descrizione}", "");
                }

                // The import runs as a delegate under StartOperazioneAnnullabile. Its result
                // becomes esitoOperazione, which is the same field the import steps write warnings
                // into.
                esitoOperazione = await StartOperazioneAnnullabile(EseguiImportazione);
            }
            catch (Exception ex)
            {
                // An exception thrown anywhere above ends up in the returned esito, tagged with
                // this method's name.
                esitoOperazione.AssegnaEsitoDaEccezione(ex, $"{System.Reflection.MethodBase.GetCurrentMethod()}");
            }
            return esitoOperazione;
        }


        #endregion


        #region     ----- OPERAZONI PRIVATE -----


        /// <summary>
        /// Builds the connection string from the file path alone, with no other options. The
        /// connection object is created here but not opened.
        /// </summary>
        private void SetConnection()
        {
            _connString = "Data Source=" + _percorsoFileSqlLite;
            _sqlConnection = new SQLiteConnection(_connString);
        }

        /// <summary>
        /// Runs the checks in order and returns at the first failure: SQLite path given, output
        /// folder given, file exists, folder exists, connection opens, version check passes. The
        /// string checks come before any file-system access. The esito returned by base.Validazione
        /// is the starting value, so when every local check passes, whatever the base produced is
        /// what comes back.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione esito = base.Validazione();

            if (string.IsNullOrEmpty(_percorsoFileSqlLite))
            {
                return esito.AssegnaEsito(
                    EsitoOperazioneEnum.errore,
                    TipoErroreEnum.nonDefinito,
                    "Non è stato indicato il file sqlLite da importare.");
            }
            else if (string.IsNullOrEmpty(_percorsoDirectoryOutputCsv))
            {
                return esito.AssegnaEsito(
                    EsitoOperazioneEnum.errore,
                    TipoErroreEnum.nonDefinito,
                    "Non è stata indicata la cartella in cui esportare i dati.");
            }
            else if (!System.IO.File.Exists(_percorsoFileSqlLite))
            {
                return esito.AssegnaEsito(
                    EsitoOperazioneEnum.errore,
                    TipoErroreEnum.nonDefinito,
                    $"Il file sqlLite da importare '{_percorsoFileSqlLite}' non esiste.");
            }
            else if (!System.IO.Directory.Exists(_percorsoDirectoryOutputCsv))
            {
                return esito.AssegnaEsito(
                    EsitoOperazioneEnum.errore,
                    TipoErroreEnum.nonDefinito,
                    $"La cartella in cui esportare i dati '{_percorsoDirectoryOutputCsv}' non esiste.");
            }
            else
            {
                try
                {
                    // Opening and closing at once only proves that the file can be opened as a
                    // SQLite database. The real queries open the connection again through
                    // getDataTableFromSqlQuery.
                    _sqlConnection.Open();
                    _sqlConnection.Close();

                }
                catch (System.Exception ex)
                {
                    esito.AssegnaEsitoDaEccezione(ex, $"Errore durante la connessione al database SqlLite: {ex}");
                    return esito;
                }

                // Validazione is synchronous, so the task's Result is read directly. Only the
                // esito field of the result decides the outcome; the bool payload is not
                // inspected.
                CEsitoOperazione<bool> esitoverVersioneDb = VerificaVersioneDbSqlite().Result;
                if (esitoverVersioneDb.esito != EsitoOperazioneEnum.ok)
                {
                    return esito.AssegnaEsito(
                        EsitoOperazioneEnum.errore,
                        TipoErroreEnum.nonDefinito,
                        $"Errore nella verifica della versione del db sqlite: {esitoverVersioneDb.descrizione}");
                }
                return esito;
            }
        }

        private async Task<CEsitoOperazione<bool>> VerificaVersioneDbSqlite()
        {
            try
            {
                CEsitoOperazione<bool> esito = new CEsitoOperazione<bool>();

                await Task.CompletedTask;

                return CEsitoOperazione<bool>.CreaEsitoOK(true);
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<bool>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }
        }

        /// <summary>
        /// Clears the six row lists. The reference lists are reset separately, by CaricaListeGeco.
        /// </summary>
        private void SvuotaListe()
        {
            _listaNominativi.Clear();
            _listaCondomini.Clear();
            _listaEsercizi.Clear();
            _listaCondominiTabelleMillesimi.Clear();
            _listaPianoDeiConti.Clear();
            _listaUnitaImmobiliari.Clear();

        }

        /// <summary>
        /// Returns a Temp subfolder of the output directory and creates it on first use.
        /// Directory.CreateDirectory also succeeds when the folder already exists, so the Exists
        /// check only skips a redundant call.
        /// </summary>
        private string GetCartellaLavoro()
        {
            String outPutDir = Path.Combine(_percorsoDirectoryOutputCsv, $"Temp");
            if (!Directory.Exists(outPutDir)) Directory.CreateDirectory(outPutDir);
            return outPutDir;
        }

        /// <summary>
        /// Deletes only the six known output files. File.Delete does nothing when a file is absent
        /// but throws when another process holds the file open. That exception becomes an error
        /// esito, and EseguiImportazione then stops with a files-in-use message. The Temp folder
        /// and any other files are left alone.
        /// </summary>
        private async Task<CEsitoOperazione> EliminaFilesCsv()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                // The awaited delay is the method's only asynchronous step; everything after it
                // runs synchronously. The same pattern opens the Importa* methods.
                await Task.Delay(10);
                System.IO.File.Delete(System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileCondomini));
                System.IO.File.Delete(System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileUnitaImmobiliari));
                System.IO.File.Delete(System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileNominativi));
                System.IO.File.Delete(System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileEsercizi));
                System.IO.File.Delete(System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileMillesimi));
                System.IO.File.Delete(System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFilePianoDeiConti));

            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "CGestoreImportDatiDaGC - EliminaFilesCsv");
            }
            return esito;
        }

        /// <summary>
        /// Prende una lista di oggetti CCondomininioTabelleMillesimali e la raggruppa per condominio e tabella millesimale, creando una nuova lista di oggetti CMillesimoCSV, dove ogni oggetto rappresenta un condominio e una tabella millesimale, con la lista dei dettagli delle unità immobiliari associate a quella tabella.
        /// </summary>
        /// <returns></returns>
        private List<CMillesimoCSV> TrasformaPerCsv()
        {
            // The grouping key is condominio code, edificio, table code and table name. The first
            // table to reach a group supplies its id and the condominio's id_bilancio and
            // NomeEsercizio, and later tables only add details. Example: two tables both coded "A"
            // and named "Generale" in condominio "7" merge into one group that carries the first
            // table's id.
            List<CMillesimoCSV> millesimi = new List<CMillesimoCSV>();

            foreach (var condTab in _listaCondominiTabelleMillesimi)
            {
                var id_bilancio = condTab.id_bilancio;
                string nomeEsercizio = condTab.NomeEsercizio;
                string CodEdificio = condTab.CodEdificio;
                string CodTab = "";
                string NomeTab = "";
                string CodScala = "";
                string Interno = "";


                // A new group is created only inside the detail loop, so a table with no Dettagli
                // produces no CMillesimoCSV and no CSV lines.
                foreach (CTabellaMillesimale t in condTab.TabelleMillesimali)
                {
                    CodTab = t.CodTab;
                    NomeTab = t.NomeTab;
                    foreach (CMillesimiDettaglio dett in t.Dettagli)
                    {
                        CodScala = dett.CodScala;
                        Interno = dett.Interno;
                        CMillesimiDettaglioCsv mill = new CMillesimiDettaglioCsv()
                        {
                            id_ui = dett.id_ui,
                            CodScala = dett.CodScala,
                            Interno = dett.Interno,
                            PercentPR = dett.PercentPR,
                            PercentIN = dett.PercentIN,
                            PercentUSU = dett.PercentUSU,
                            PercentNP = dett.PercentNP,
                            Mill = dett.Mill
                        };

                        // Linear search over all groups built so far, repeated for every detail
                        // row, so the cost grows with the number of details times the number of
                        // groups.
                        var millesimo = millesimi.FirstOrDefault(x => x.id_Condominio == condTab.CodCond && x.CodEdificio == CodEdificio && x.CodTab == CodTab && x.NomeTab == NomeTab);
                        if (millesimo == null)
                        {
                            CMillesimoCSV mmCSv = new CMillesimoCSV()
                            {
                                id = t.id,
                                id_bilancio = id_bilancio,
                                id_Condominio = condTab.CodCond,
                                NomeBreveEsercizio = nomeEsercizio,
                                CodEdificio = CodEdificio,
                                CodTab = CodTab,
                                NomeTab = NomeTab,
                            };
                            mmCSv.Dettagli.Add(mill);
                            millesimi.Add(mmCSv);
                        }
                        else
                        {
                            millesimo.Dettagli.Add(mill);
                        }
                    }
                }
            }
            return millesimi;
        }
        /// <summary>
        /// Writes the millesimi file directly rather than through CGeneratoreCsvImportGeco. The
        /// file has a header of fifteen columns, then one line per unit detail, with the
        /// group-level fields repeated on every line. The file is overwritten, encoded as UTF-8,
        /// and any exception is returned inside the esito rather than thrown.
        /// </summary>
        private CEsitoOperazione GeneraCsvMillesimiPerGeco(string filePath, string separator = ";")
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                // Groups are built from _listaCondominiTabelleMillesimi at call time. The CodCond
                // sort that EsportaFilesCSV applies just before this call therefore fixes the
                // order of the blocks in the file.
                var _tabelleDistinte = TrasformaPerCsv();

                using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    // Scrittura intestazione
                    string header =
                        "Id" + separator +
                        "Id_Bilancio" + separator +
                        "Cod_Condominio" + separator +
                        "NomeBreveEsercizio" + separator +
                        "Cod_Tab" + separator +
                        "Nome_Tab" + separator +
                        "Id_ui" + separator +
                        "Cod_Edificio" + separator +
                        "Cod_Scala" + separator +
                        "Interno" + separator +
                        "%PR" + separator +
                        "%IN" + separator +
                        "%USU" + separator +
                        "%NP" + separator +
                        "mill."
                        ;

                    writer.WriteLine(header);

                    // Scrittura dti di ogni utenza
                    foreach (CMillesimoCSV m in _tabelleDistinte)
                    {
                        // ordino i dettai per scala e interno
                        m.Dettagli = m.Dettagli.OrderBy(x => x.CodScala).ThenBy(x => x.Interno).ToList();

                        foreach (CMillesimiDettaglioCsv dett in m.Dettagli)
                        {
                            // Each field is passed through
                            // CUtilityImportazione.PulisciTestoPerCsv. The column order must match
                            // the header above, so adding a column means editing both lists.
                            string line = CUtilityImportazione.PulisciTestoPerCsv(m.id) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(m.id_bilancio) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(m.id_Condominio) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(m.NomeBreveEsercizio) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(m.CodTab) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(m.NomeTab) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.id_ui) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(m.CodEdificio) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.CodScala) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.Interno) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.PercentPR) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.PercentIN) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.PercentUSU) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.PercentNP) + separator +
                                CUtilityImportazione.PulisciTestoPerCsv(dett.Mill)
                                ;
                            writer.WriteLine(line);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, $"{System.Reflection.MethodBase.GetCurrentMethod()} : {ex}");
            }
            return esito;
        }

        /// <summary>
        /// Sorts every list and writes all six files. Each generator runs whatever happened to the
        /// earlier ones, and the six results are checked together at the end. A failure in one file
        /// therefore does not stop the others from being written.
        /// </summary>
        private async Task<CEsitoOperazione> EsportaFilesCSV()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                await Task.Delay(10);

                // mi assicuro che gli elementi siano ordinati.
                _listaCondomini = _listaCondomini.OrderBy(x => x.codice).ToList();
                _listaEsercizi = _listaEsercizi.OrderBy(x => x.id_condominio).ToList();
                _listaUnitaImmobiliari = _listaUnitaImmobiliari.OrderBy(x => x.id_condominio)
                                                                .ThenBy(x => x.cod_edificio)
                                                                .ThenBy(x => x.cod_scala)
                                                                .ThenBy(x => x.interno).ToList();
                // This CodCond ordering decides the block order of the millesimi file, because
                // TrasformaPerCsv walks this list.
                _listaCondominiTabelleMillesimi = _listaCondominiTabelleMillesimi.OrderBy(x => x.CodCond).ToList();
                // The sort before esito6 replaces this ordering. OrderBy is stable, however, so
                // rows that are equal on all eight later keys keep the relative order set here.
                _listaPianoDeiConti = _listaPianoDeiConti.OrderBy(x => x.id_bilancio)
                                                            .ThenBy(x => x.CodCond)
                                                            .ThenBy(x => x.Codice)
                                                            .ThenBy(x => x.CodiceSottocapitolo)
                                                            .ToList();

                // Every file uses ";" as separator and is written straight into the output
                // directory, not into the Temp working folder.
                CEsitoOperazione esito1 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaCondomini, System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileCondomini), ";");
                CEsitoOperazione esito2 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaUnitaImmobiliari, System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileUnitaImmobiliari), ";");
                CEsitoOperazione esito3 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaNominativi, System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileNominativi), ";");
                CEsitoOperazione esito4 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaEsercizi, System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileEsercizi), ";");
                CEsitoOperazione esito5 = GeneraCsvMillesimiPerGeco(System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFileMillesimi), ";");

                // ordinamento del piano dei conti per il tracciato di esportazione
                _listaPianoDeiConti = _listaPianoDeiConti.OrderBy(x => x.CodCond)
                                                            .ThenBy(x => x.NomeBreveEsercizio)
                                                            .ThenBy(x => x.Tipo)
                                                            .ThenBy(x => x.Codice)
                                                            .ThenBy(x => x.NomeCapitolo)
                                                            .ThenBy(x => x.CodiceTabella)
                                                            .ThenBy(x => x.CodiceSottocapitolo)
                                                            .ThenBy(x => x.NomeSottocapitolo)
                                                            .ToList();
                CEsitoOperazione esito6 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaPianoDeiConti, System.IO.Path.Combine(_percorsoDirectoryOutputCsv, _nomeFilePianoDeiConti), ";");

                // A single failed file is enough to turn the whole export into an error.
                if (esito1.esito != EsitoOperazioneEnum.ok || esito2.esito != EsitoOperazioneEnum.ok || esito3.esito != EsitoOperazioneEnum.ok || esito4.esito != EsitoOperazioneEnum.ok || esito5.esito != EsitoOperazioneEnum.ok || esito6.esito != EsitoOperazioneEnum.ok)
                {
                    esito.descrizione = $"Errore nella generazione dei file csv " + esito1.descrizione + esito2.descrizione + esito3.descrizione + esito4.descrizione + esito5.descrizione + esito6.descrizione;
                    esito = AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nella generazione dei file csv.", "");

                }
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex, "CGestoreImportDatiDaGC - EliminaFilesCsv");
            }
            return esito;
        }

        /// <summary>
        /// Reports a percentage as a CProgressoElaborazione with 100 total elements, so
        /// NumeroElemento and PercentualeAvanzamento carry the same value; for example, 60 reads as
        /// element 60 of 100. Nothing is reported when no progress sink was supplied, and a null
        /// phase text becomes an empty string.
        /// </summary>
        private void SegnalaAvanzamento(int pPercentuale, string pFase)
        {
            if (progress != null)
            {
                progress.Report(
                    new CProgressoElaborazione()
                    {
                        NumeroElemento = pPercentuale,
                        PercentualeAvanzamento = pPercentuale,
                        TotaleElementi = 100,
                        MessaggioPersonalizzato = pFase ?? ""
                    });
            }
        }

        /// <summary>
        /// Builds a zip file name stamped with the current local day in yyyyMMdd form, so two runs
        /// on the same day produce the same name.
        /// </summary>
        private string GetNomeFileZip()
        {
            return $"ImportGecoDaGestionaleCondomini_{DateTime.Now.ToString("yyyyMMdd")}.zip";
        }

        /// <summary>
        /// Runs the steps in dependency order with fixed progress marks: reference lists, file
        /// deletion, condomini, soggetti, fornitori, unità immobiliari, esercizi, millesimi, piano
        /// dei conti, CSV export. Each step's esito is merged into esitoOperazione, and the run
        /// stops at the first error. Esercizi must come before millesimi and piano dei conti, and
        /// condomini before millesimi, because those steps read the lists filled earlier.
        /// </summary>
        private async Task<CEsitoOperazione> EseguiImportazione()
        {
            try
            {
                // Resets the shared esito before any step runs, because steps such as
                // ImportaCondomini add their warnings straight into this field while the run is
                // under way.
                esitoOperazione = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");

                SegnalaAvanzamento(0, $"Inizio importazione dati da {_nomeSoftwareGc}");

                // Must run before fornitori are imported, because ConversioneTipoFornitore matches
                // against the list filled here.
                CaricaListeGeco();

                SegnalaAvanzamento(5, "Eliminazione files csv precedenti");
                CEsitoOperazione esitoEliminaFiles = await EliminaFilesCsv();
                // AssegnaEsitoDaAltraOperazione merges the step result into the run result.
                // IsErrore on the merged value decides whether the run stops here.
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoEliminaFiles);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nell'eliminazione dei file di lavoro in {_percorsoDirectoryOutputCsv}, verificare che non ci siano file in uso. " + esitoEliminaFiles.descrizione, "");
                }

                SegnalaAvanzamento(10, "Importazione condomini");
                CEsitoOperazione esitoImportCondomini = await ImportaCondomini();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoImportCondomini);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nell'importazione dei condomini " + esitoImportCondomini.descrizione, "");
                }

                SegnalaAvanzamento(30, "Importazione nominativi da soggetti");
                // Soggetti and fornitori both append to _listaNominativi, so nominativi.csv holds
                // both kinds. Fornitore ids carry an "F" prefix that keeps them apart from
                // soggetto ids.
                CEsitoOperazione esitoImportNominativiDaSoggetti = await ImportaNominativiDaSoggetti();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoImportNominativiDaSoggetti);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.nonDefinito, $"Errore nell'importazione dei nominativi " + esitoImportNominativiDaSoggetti.descrizione, "");
                }
                SegnalaAvanzamento(40, "Importazione nominativi da fornitori");
                CEsitoOperazione esitoImportNominativiDaFornitori = await ImportaNominativiDaFornitori();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoImportNominativiDaFornitori);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nell'importazione dei fornitori " + esitoImportNominativiDaFornitori.descrizione, "");
                }

                SegnalaAvanzamento(50, "Importazione unità immobiliari");
                CEsitoOperazione esitoImportUnitaImmobiliari = await ImportaUnitaImmobiliari();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoImportUnitaImmobiliari);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nell'importazione delle unità immobiliari " + esitoImportUnitaImmobiliari.descrizione, "");
                }

                SegnalaAvanzamento(60, "Importazione bilanci");
                CEsitoOperazione esitoImportEsercizi = await ImportaEsercizi();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoImportEsercizi);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nell'importazione degli esercizi " + esitoImportEsercizi.descrizione, "");
                }

                SegnalaAvanzamento(70, "Importazione tabelle millesimali");
                CEsitoOperazione esitoImportMillesimi = await ImportaMillesimi();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoImportMillesimi);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nell'importazione delle tabelle millesimali " + esitoImportMillesimi.descrizione, "");
                }

                SegnalaAvanzamento(80, "Importazione piano dei conti");
                CEsitoOperazione esitoImportPianoDeiConti = await ImportaPianoDeiConti();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoImportPianoDeiConti);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nell'importazione del piano dei conti " + esitoImportPianoDeiConti.descrizione, "");
                }

                SegnalaAvanzamento(90, "Generazione file csv");
                CEsitoOperazione esitoExportCsv = await EsportaFilesCSV();
                esitoOperazione.AssegnaEsitoDaAltraOperazione(esitoExportCsv);
                if (esitoOperazione.IsErrore)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, $"Errore nella generazione dei file csv " + esitoExportCsv.descrizione, "");
                }

                // The success message and the summary sub-esito are added only after every step,
                // including the CSV export, has passed.
                string messaggio = $"File csv per importazione dati da {_nomeSoftwareGc} generati con successo";
                esitoOperazione.descrizione = messaggio;
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto(
                        $"Import da {_nomeSoftwareGc}",
                        esitoOperazione.esito,
                        TipoErroreEnum.nonDefinito,
                        $"file csv per importazione dati da {_nomeSoftwareGc} generati con successo",
                        false,
                        "");

                SegnalaAvanzamento(100, "Fine importazione dati");
            }
            catch (Exception ex)
            {
                esitoOperazione.AssegnaEsitoDaEccezione(ex, $"{System.Reflection.MethodBase.GetCurrentMethod()}");
            }

            return esitoOperazione;
        }

        /// <summary>
        /// Maps the numeric tipologia text to a name. Any value outside "1" to "4", including the
        /// empty text of a NULL column, falls back to "Condominio".
        /// </summary>
        private string TraduciTipologiaCondominio(string pTipo)
        {
            string result = "Condominio";

            switch (pTipo)
            {
                case "1":
                    result = "Condominio";
                    break;
                case "2":
                    result = "Supercondominio";
                    break;
                case "4":
                    result = "Residence";
                    break;
                case "3":
                    result = "Consorzio";
                    break;
            }
            return result;
        }


        /// <summary>
        /// Returns the condomini that have a non-empty CodiceFiscale, joined to their
        /// amministratore and to addresses with TipoRiferimento 2, the value of
        /// CEnumTipoRiferimento.Condomini. The INNER JOIN drops condomini that have no matching
        /// Amministratori row. The LEFT JOIN keeps condomini without an address, and their address
        /// fields then read as empty strings in ImportaCondomini.
        /// </summary>
        private CEsitoOperazione<DataTable> getCondomini()
        {
            // tutti i condomini la cui anagrafica contiene il codice fiscale

            // deve esserci il campo <<NomeAmministratore>> perchè spesso i codici fiscali dell'amministratore sono errati
            string query = @"
                SELECT c.*,
                    i.*,
                    a.Nominativo as NomeAmministratore,
                    a.CodiceFiscale as CFAmministratore
                FROM Condomini c

                INNER JOIN Amministratori a
                ON a.Id = c.AmministratoreId

                LEFT JOIN Indirizzi i
                ON i.TipoRiferimento  = 2
                AND i.RiferimentoId  = c.Id

                WHERE COALESCE(c.CodiceFiscale,'')<>''

                ORDER BY c.ConversionId";

            return getDataTableFromQuery(query, "elenco condomini");
        }

        /// <summary>
        /// Returns the conti correnti tied to one condominio through TipoRiferimento 2. There is no
        /// ORDER BY, so which account fills slots 1 to 5 in ImportaCondomini follows SQLite's row
        /// order.
        /// </summary>
        private CEsitoOperazione<DataTable> getContiCorrentiCondominio(object pIdCondominio)
        {
            List<SQLiteParameter> parametri = new List<SQLiteParameter>();
            parametri.Add(new SQLiteParameter("@IdCondominio", pIdCondominio));

            string query = @"  SELECT cc.* 
                    FROM ContiCorrenti cc
                    WHERE cc.RiferimentoId = @IdCondominio
                    AND cc.TipoRiferimento = 2";

            return getDataTableFromQuery(query, "conti correnti", parametri);
        }

        /// <summary>
        /// restituisce i soggetti usati in almeno una unità immobiliare relativa a un condominio con codice fiscale 
        /// </summary>
        /// <returns></returns>
        private CEsitoOperazione<DataTable> getSoggetti()
        {
            // Applies two filters. The soggetto must appear in UiComposizione, and at least one of
            // its composition rows must lead, through Ui and Scale, to a condominio with a
            // CodiceFiscale. No date filter is applied, so soggetti whose compositions have ended
            // are still included, whereas getDatiUI only uses today's composition.
            string query = @"  
                    SELECT sss.* FROM Soggetti sss

                    -- che hanno legami con le ui
                    INNER join (SELECT DISTINCT SoggettoId from UiComposizione) legateUI
                    ON legateUI.SoggettoId = sss.Id

                    -- che non riguardano condomini scartati
                    INNER join (
	                    SELECT DISTINCT ccc.SoggettoId
	
	                    FROM UiComposizione ccc
	
	                    INNER JOIN Ui uuu
	                    ON uuu.Id = ccc.UiId
	
	                    INNER JOIN ""Scale"" scal
	                    ON scal.Id = uuu.ScalaId
	
	                    INNER JOIN Condomini cond
	                    ON cond.Id = scal.CondominioId
	
	                    WHERE coalesce(cond.CodiceFiscale,'')<>'') AS FiltroCondomini

                    ON FiltroCondomini.SoggettoId = sss.Id

                    ORDER BY sss.ConversionId;";

            return getDataTableFromQuery(query, "elenco soggetti");
        }

        /// <summary>
        /// Returns all fornitori, not only those linked to condomini with a CodiceFiscale. The LEFT
        /// JOIN leaves DescrizioneSettore NULL for fornitori without a settore, and
        /// ImportaNominativiDaFornitori reads that as an empty string.
        /// </summary>
        private CEsitoOperazione<DataTable> getFornitori()
        {
            string query = @"
                    SELECT f.*,sf.Descrizione as DescrizioneSettore 
                    FROM Fornitori f
                    LEFT JOIN SettoriFornitori sf 
                    ON sf.Id = f.SettoreId 
                    ORDER BY f.ConversionId ";

            return getDataTableFromQuery(query, "elenco fornitori");
        }

        /// <summary>
        /// Picks exactly one Gestioni row per condominio and joins it to the condomini that have a
        /// CodiceFiscale. A condominio without any gestione is absent from the result, and so from
        /// every later step that works per bilancio.
        /// </summary>
        private CEsitoOperazione<DataTable> getEsercizi()
        {
            // IsOrdinario is 1 when the description contains ORDINARIA or CONDOMINIALE in any
            // letter case. Rows are ranked by lower stato first, then ordinary before
            // extraordinary, then later Inizio, then higher Id, and rank 1 is kept. Example: an
            // open straordinaria beats a closed ordinaria, because stato is compared first.
            // Between two open ordinarie, the one that starts later wins.
            string query = @"  
                  WITH BilanciConTipo AS (
                    SELECT 
                        g.*,
                        -- Determino il tipo bilancio: ordinario (1) o straordinario (0)
                        CASE 
                            WHEN UPPER(g.Descrizione) LIKE '%ORDINARIA%' 
                              OR UPPER(g.Descrizione) LIKE '%CONDOMINIALE%' 
                            THEN 1 ELSE 0 
                        END AS IsOrdinario
                    FROM Gestioni g
                ),
                UltimiBilanci AS (
                    -- Per ogni condominio prendo:
                    -- - l’ultimo bilancio ordinario aperto
                    -- - se non c'è, l’ultimo bilancio straordinario aperto
                    -- - se non ci sono aperti, l’ultimo chiuso (prima ordinario, poi straordinario)
                    SELECT bc.*
                    FROM BilanciConTipo bc
                    WHERE bc.Id IN (
                        SELECT Id FROM (
                            SELECT Id, CondominioId,
                                   ROW_NUMBER() OVER (
                                       PARTITION BY CondominioId
                                       ORDER BY 
                                           stato ASC,              -- Preferisci stato=0 (aperto) su stato=1
                                           IsOrdinario DESC,       -- Preferisci ordinario (1) su straordinario (0)
                                           Inizio DESC,            -- Più recente
                                           Id DESC                 -- In caso di parità su Inizio
                                   ) as rn
                            FROM BilanciConTipo
                            WHERE COALESCE(CondominioId, '') <> ''
                        )
                        WHERE rn = 1
                    )
                )
                SELECT 
                    c.ConversionId AS CodiceCondominio,
                    c.Id AS CondominioId, 
                    ub.Id AS IdBilancio,
                    ub.ConversionId AS ConversionIdBilancio,
                    ub.Descrizione, 
                    ub.Inizio, 
                    ub.Fine,
                    ub.stato
                FROM Condomini c
                INNER JOIN UltimiBilanci ub ON ub.CondominioId = c.Id
                WHERE COALESCE(c.CodiceFiscale, '') <> ''
                ORDER BY c.ConversionID;
                    ";

            return getDataTableFromQuery(query, "esercizi / bilanci");
        }

        /// <summary>
        /// Collapses Conti rows that share gestione, description and millesimi table into one
        /// group, keeping the highest ConversionId as the group's id. Example: two "Pulizie" conti
        /// in gestione 7 on table 4, with ConversionId 30 and 41, give one row with 41. Conti
        /// without a condominio, or whose condominio has no CodiceFiscale, drop out because
        /// COALESCE turns the missing value into an empty string. The ordering keeps each
        /// gestione's rows together, which the numbering in ImportaPianoDeiConti relies on.
        /// </summary>
        private CEsitoOperazione<DataTable> getContiPerRinumerazione()
        {
            string query = @"                                          
                SELECT c.GestioneId, c.Descrizione,c.MillesimoId,Max(c.ConversionId) as ConversionId
	
                FROM Conti c

                --rif. bilancio
                INNER JOIN Gestioni g 
                ON g.Id  = c.GestioneId

                LEFT JOIN Condomini cond
                ON cond.Id = c.CondominioId

                WHERE COALESCE(cond.CodiceFiscale,'')<>''
                GROUP BY c.GestioneId, c.Descrizione, c.MillesimoId
                ORDER BY c.GestioneId, c.Descrizione, c.MillesimoId
               ";

            return getDataTableFromQuery(query, "conti per rinumerazione");
        }

        /// <summary>
        /// Applies the same grouping one level down. Sottoconti are keyed by their conto's
        /// gestione, description and table plus their own description, and the highest ConversionId
        /// is kept. The ordering keeps each conto's sottoconti next to each other, which the
        /// per-conto restart of the numbering needs.
        /// </summary>
        private CEsitoOperazione<DataTable> getSottoContiPerRinumerazione()
        {
            string query = @"                                          
                SELECT c.GestioneId, c.Descrizione, c.MillesimoId, s.Descrizione as DescrizioneSottoConto,Max(s.ConversionId) as ConversionId
                FROM Sottoconti s

                INNER JOIN Conti c 
                ON c.Id = s.ContoId

                INNER JOIN Gestioni g 
                ON g.Id  = c.GestioneId

                GROUP BY c.GestioneId, c.Descrizione, c.MillesimoId,s.Descrizione
                ORDER BY c.GestioneId, c.Descrizione, c.MillesimoId,s.Descrizione
                ";

            return getDataTableFromQuery(query, "sottoconti per rinumerazione");
        }
        /// <summary>
        /// Returns the conto/sottoconto pairs of one condominio and one gestione, with the
        /// millesimi table's code, ConversionId and description. Pairs without a table or without a
        /// sottoconto are discarded. GROUP BY uses the same columns as the rinumerazione queries.
        /// ImportaPianoDeiConti looks up the keys built from these rows in the dictionaries built
        /// from those queries, and a key that is not found throws and ends the step with an error.
        /// </summary>
        private CEsitoOperazione<DataTable> getPianoDeiConti(object pIdCondominio, object pIdBilancio)
        {
            List<SQLiteParameter> parametri = new List<SQLiteParameter>();
            parametri.Add(new SQLiteParameter("@IdCondominio", pIdCondominio));
            parametri.Add(new SQLiteParameter("@IdBilancio", pIdBilancio));

            string query = $@"                      
                 SELECT 
 
 	                c.GestioneId, c.Descrizione AS DescrizioneConto, c.MillesimoId,sc.Descrizione AS DescrizioneSottoConto, 
                    cond.ConversionId AS CodiceCondominio,
                    m.Codice as CodiceTabella,
                    m.ConversionId as TabellaConvesionId,
                    m.Descrizione AS DescrizioneTabellaMillesimale
   
                 FROM Conti c 

                 LEFT JOIN Sottoconti sc
                 ON sc.ContoId = c.Id

                 --rif. bilancio
                 LEFT JOIN Gestioni g 
                 ON g.Id  = c.GestioneId

                 --rif. tab mill.
                 LEFT JOIN Millesimi m 
                 ON m.Id = c.MillesimoId

                 LEFT JOIN Condomini cond
                 ON cond.Id = c.CondominioId

                 WHERE cond.Id = @IdCondominio
                 AND g.Id = @IdBilancio

                 --scarta i conti senza tabelle millesimali e i sottoconti vuoti
                 AND m.Id IS NOT NULL
                 AND sc.Id IS NOT NULL

                 GROUP BY c.GestioneId, c.Descrizione, c.MillesimoId,sc.Descrizione
                 ORDER BY c.GestioneId, c.Descrizione, c.MillesimoId,sc.Descrizione
            ";

            return getDataTableFromQuery(query, "piano dei conti", parametri);
        }

        /// <summary>
        /// Returns the millesimi tables of one condominio, but only when that condominio has a
        /// CodiceFiscale. Tables are ordered by id, so their order inside each CSV group stays the
        /// same from run to run.
        /// </summary>
        private CEsitoOperazione<DataTable> getTabelleMillPerCondo(object pIdCondominio)
        {
            List<SQLiteParameter> parametri = new List<SQLiteParameter>();
            parametri.Add(new SQLiteParameter("@IdCondominio", pIdCondominio));

            string query = $@"  
                    SELECT m.CondominioId,
                    m.Id as TabellaId,
                    m.Codice, 
                    m.ConversionId,
                    m.Descrizione
                      
                    FROM Millesimi m 
                    INNER JOIN Condomini c 
                    ON c.Id  = m.CondominioId
                    WHERE coalesce(c.CodiceFiscale,'')<>''
                    AND m.CondominioId = @IdCondominio
                    ORDER BY m.CondominioId, m.Id               
                ";

            return getDataTableFromQuery(query, "tabelle millesimali per condominio", parametri);
        }

        /// <summary>
        /// Returns one row per unit of a table, with its scala, interno, unit ConversionId and
        /// millesimal Valore. Units without a Ui or Scale row are dropped by the INNER JOINs.
        /// </summary>
        private CEsitoOperazione<DataTable> getMillesimi(object pIdTabella)
        {
            List<SQLiteParameter> parametri = new List<SQLiteParameter>();
            parametri.Add(new SQLiteParameter("@IdMillesimi", pIdTabella));

            string query = $@"  
                    SELECT m.Id as TabellaId,
                    m.Codice, 
                    m.Descrizione,
                    s.Codice AS CodiceScala,
                    s.Descrizione AS DescrizioneScala,
                    u.Codice  AS Interno,
                    u.ConversionId as ProgressivoUi,
                    mu.Valore 

                    FROM Millesimi m 
                    INNER JOIN MillesimiUi mu 
                    ON mu.MillesimiId  = m.Id 
                    INNER JOIN Ui u 
                    ON u.Id  = mu.UiId
                    INNER JOIN ""Scale"" s 
                    ON s.Id  = u.ScalaId 
                    WHERE m.Id = @IdMillesimi    
                    ORDER BY u.Codice, u.Codice
                    ";

            return getDataTableFromQuery(query, "tabelle millesimali", parametri);
        }


        /// <summary>
        /// Returns a WITH clause rather than a full statement, so callers put it in front of their
        /// own SELECT. It keeps composition rows whose DataInizio is on or before today and whose
        /// DataFine is on or after today. The stored default DataFine '0001-01-01 00:00:00' is
        /// replaced by '9999-12-31', so such rows count as open-ended. date('now') in SQLite gives
        /// the UTC date.
        /// </summary>
        private string getQueryUiComposizioneAdOggi()
        {
            return @"
                    --fissare la composizione delle unità immobiliari al giorno odierno
                    WITH uiComposizioneAdOggi AS ( SELECT * FROM UiComposizione
                    WHERE DataInizio <= date('now')
	                    AND (
		                    CASE
			                    WHEN DataFine = '0001-01-01 00:00:00' THEN '9999-12-31'
			                    ELSE DataFine
		                    END
	                    ) >= date('now') )
            ";
        }

        /// <summary>
        /// Quando la proprietà è composta da più soggetti.
        /// L'unità immobiliare è inserita con due righe in UiComposizione: una per il soggetto principale e 
        /// una per quello non principale. Questa query serve a farsi restituire i dati su cui c'è la più presenza di soggetti non principali
        /// raggruppati per tipologia di diritto  (usufruttuaria, nudaProprietaria, etc) e unità immobiliare
        /// </summary>
        /// <returns></returns>
        private CEsitoOperazione<DataTable> getDatiUITipologia()
        {
            string queryUiComposizioneAdOggi = getQueryUiComposizioneAdOggi();

            // Counts the rows with Principale = 0 for each unit and tipologia among today's
            // compositions, across all soggetti. ImportaUnitaImmobiliari loads the result into
            // CUITipo items, and CercaInUiTipo only tests whether a unit/tipologia pair exists.
            // Example: unit 10 with one principal and one non-principal owner of tipologia 1 gives
            // the row (10, 1, 1).
            string query = $@"
                    {queryUiComposizioneAdOggi}
                    SELECT  uic.UiId, 
                            uic.Tipologia,
                            sum(CASE WHEN  Principale= 0 THEN 1 ELSE 0 END) AS PresenzaNonPrincipali
                    FROM uiComposizioneAdOggi uic 
                    GROUP BY uic.UiId , uic.Tipologia
                ";
            return getDataTableFromQuery(query, "dati unità immobiliari tipologia");
        }
        /// <summary>
        /// Returns one row per current composition entry of each unit in condomini that have a
        /// CodiceFiscale, joining unit, soggetto, scala and condominio. The edificio code and name
        /// are the constants 'A' and 'Edificio', matching the CodEdificio that ImportaMillesimi
        /// sets.
        /// </summary>
        private CEsitoOperazione<DataTable> getDatiUI()
        {
            string queryUiComposizioneAdOggi = getQueryUiComposizioneAdOggi();

            // check_principali counts the non-principal rows for the same unit, tipologia and
            // soggetto, and the WHERE drops a principal row only when that count is positive.
            // Example: soggetto 3 on unit 10 with tipologia 1, in one row with Principale 1 and
            // one with Principale 0, keeps only the second row. A lone principal row matches its
            // own group with a count of 0 and is kept.
            string query = $@"
                    {queryUiComposizioneAdOggi}
                    SELECT
	                c.ConversionId AS CodiceCondominio,
	                c.Id AS CondominioId,
	                'A' AS CodiceEdificio,
	                'Edificio' AS NomeEdificio,
	                sc.Codice AS CodiceScala,
	                sc.Descrizione AS DescrizioneScala,
                    ui.ConversionId as ProgressivoUi,
	                COALESCE(ui.Codice,'') AS Interno,
	                ui.Classificazione,
	                uc.tipologia,
	                uc.Percentuale,
	                uc.Principale,
	                ui.Piano,
	                c.CatastoCodice,
	                c.CatastoFoglio,
	                ui.CatastoParticella,
	                ui.CatastoSubalterno,
	                ui.Id AS UnitaImmobiliareId,
	                s.ConversionId AS CodiceSoggetto,
	                s.Nome,
	                s.CodiceFiscale,
	                s.PartitaIva,
	                uc.Principale,
	                check_principali.PresenzaNonPrincipali
	
	
                FROM
	                uiComposizioneAdOggi uc
                INNER JOIN Ui ui 
	                ON ui.Id = uc.UiId
                INNER JOIN Soggetti s 
	                ON s.Id = uc.SoggettoId
                INNER JOIN ""SCALE"" sc
	                ON sc.Id = ui.ScalaId
                INNER JOIN Condomini c 
	                ON c.Id = sc.CondominioId
                


                    LEFT JOIN (
                            SELECT  uic.UiId, 
                                    uic.Tipologia,
                                    uic.SoggettoId,
                                    sum(CASE WHEN  Principale= 0 THEN 1 ELSE 0 END) AS PresenzaNonPrincipali
                            FROM uiComposizioneAdOggi uic 
                            GROUP BY uic.UiId , uic.Tipologia, uic.SoggettoId
                        ) AS check_principali
                        ON check_principali.UiID = uc.UiID
                        AND check_principali.Tipologia = uc.Tipologia
                        AND check_principali.SoggettoId = uc.SoggettoId
		
                WHERE
                    --se ci sono <<non principali>> esportare solo quelli
                    --se c'è solo la <<principale>> esportare quella con 100%
	                NOT (uc.Principale= 1 AND COALESCE(presenzaNonPrincipali,0) > 0)
	
	                AND COALESCE(c.CodiceFiscale,''	)<> ''
                ";
            return getDataTableFromQuery(query, "dati unità immobiliari");
        }

        /// <summary>
        /// Returns the addresses of one soggetto or fornitore. TipoRiferimento selects the kind of
        /// owner, using values from CEnumTipoRiferimento, and RiferimentoId is that owner's Id.
        /// There is no ORDER BY, so which address becomes the main one and which the postal one
        /// follows SQLite's row order.
        /// </summary>
        private CEsitoOperazione<DataTable> getIndirizziSoggetto(object pSoggettoId, object pTipoRiferimento)
        {
            List<SQLiteParameter> parametri = new List<SQLiteParameter>();
            parametri.Add(new SQLiteParameter("@soggettoid", pSoggettoId));
            parametri.Add(new SQLiteParameter("@tiporiferimento", pTipoRiferimento));

            string query = $@"  SELECT i.* 
                    FROM Indirizzi i
                    WHERE i.TipoRiferimento = @tiporiferimento
                    AND i.RiferimentoId = @soggettoid
                ";

            return getDataTableFromQuery(query, "indirizzi del soggetto", parametri);
        }

        /// <summary>
        /// Returns the contacts of one owner for one contact type. The type argument is the int
        /// value of CEnumTipoContatto, so those enum numbers must match the Contatti.TipoContatto
        /// codes.
        /// </summary>
        private CEsitoOperazione<DataTable> getContattiSoggetto(object pSoggettoId, object pTipoRiferimento, object pTipoContatto)
        {
            List<SQLiteParameter> parametri = new List<SQLiteParameter>();
            parametri.Add(new SQLiteParameter("@soggettoid", pSoggettoId));
            parametri.Add(new SQLiteParameter("@tiporiferimento", pTipoRiferimento));
            parametri.Add(new SQLiteParameter("@tipoContatto", pTipoContatto));

            string query = $@"  SELECT c.* 
                    FROM Contatti c
                    WHERE c.TipoRiferimento = @tiporiferimento
                    AND c.RiferimentoId = @soggettoid
                    AND c.TipoContatto = @tipoContatto
                ";

            return getDataTableFromQuery(query, "contatti del soggetto", parametri);
        }
        /// <summary>
        /// Returns the accounts of one owner, selected the same way as its addresses.
        /// ImportaNominativiDaSoggetti and ImportaNominativiDaFornitori keep at most two IBANs from
        /// the result.
        /// </summary>
        private CEsitoOperazione<DataTable> getContiCorrentiSoggetto(object pSoggettoId, object pTipoRiferimento)
        {
            List<SQLiteParameter> parametri = new List<SQLiteParameter>();
            parametri.Add(new SQLiteParameter("@soggettoid", pSoggettoId));
            parametri.Add(new SQLiteParameter("@tiporiferimento", pTipoRiferimento));

            string query = $@"  SELECT cc.* 
                    FROM ContiCorrenti cc
                    WHERE cc.RiferimentoId = @soggettoid
                    AND cc.TipoRiferimento = @tiporiferimento";

            return getDataTableFromQuery(query, "conti correnti del soggetto", parametri);
        }



        /// <summary>
        /// Joins two codes with _separatoreCodici, trimming only the first. A null first code
        /// throws NullReferenceException.
        /// </summary>
        private string MelreRenGeco(string pCodice, string pCodice2)
        {
            return $"{pCodice.Trim()}{_separatoreCodici}{pCodice2}";
        }
        /// <summary>
        /// Trims the ConversionId text. Condomini, esercizi, unità immobiliari and piano dei conti
        /// all take their condominio code from here, so the four files refer to the same string.
        /// </summary>
        private string CodiceCondominioPerGeco(string pCodice)
        {
            return $"{pCodice.Trim()}" ?? "";
        }

        /// <summary>
        /// Example: " 4B " becomes "4B", and "" or a value of only spaces becomes "0". The argument
        /// must not be null; values produced by calling ToString on a DataRow item never are.
        /// </summary>
        private string CodiceInternoPerGeco(string pInterno)
        {
            // nel caso il campo <<interno>> fosse vuoto
            // metto un <<0>> altrimenti non viene importata
            string retVal = pInterno.Trim();
            if (string.IsNullOrEmpty(retVal)) retVal = "0";

            retVal = $"{retVal}" ?? "";
            return retVal;
        }

        /// <summary>
        /// Turns each row from getCondomini into a CCondominioCSV with up to five bank accounts. If
        /// a condominio's accounts fail to load, a warning goes to the shared esitoOperazione and
        /// that condominio is not added to _listaCondomini, so ImportaMillesimi never sees it
        /// either. Any exception returns an error esito that carries the exception text.
        /// </summary>
        public async Task<CEsitoOperazione<List<CCondominioCSV>>> ImportaCondomini()
        {
            CEsitoOperazione<List<CCondominioCSV>> esito = new CEsitoOperazione<List<CCondominioCSV>>();

            try
            {
                await Task.Delay(10);
                CEsitoOperazione<DataTable> esitoCaricaCondomini = getCondomini();
                if (esitoCaricaCondomini.IsErrore)
                {
                    return CEsitoOperazione<List<CCondominioCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco condomini {esitoCaricaCondomini.descrizione}");
                }
                DataTable dttCondomini = esitoCaricaCondomini.datoAggiuntivo;
                // An empty result is only a warning on the shared esito, and the run goes on.
                if (dttCondomini.Rows.Count == 0)
                {
                    esitoOperazione.AggiungiEsitoSoggetto($"Importazione condomini",
                        EsitoOperazioneEnum.avviso,
                        TipoErroreEnum.nonDefinito,
                        $"Nessun condominio trovato");
                }

                foreach (DataRow condominioRow in dttCondomini.Rows)
                {
                    CCondominioCSV condominio = new CCondominioCSV();
                    // The raw Id object is kept for the conti correnti query below and for
                    // matching esercizi in ImportaMillesimi.
                    condominio.IdCondominio = condominioRow["Id"];
                    condominio.amministratore = condominioRow["NomeAmministratore"].ToString();

                    // The CSV code is the trimmed ConversionId, not the database Id.
                    condominio.codice = CodiceCondominioPerGeco(condominioRow["ConversionId"].ToString());

                    condominio.tipo = TraduciTipologiaCondominio(condominioRow["Tipologia"].ToString());
                    condominio.nome = condominioRow["Denominazione"].ToString();
                    condominio.c_fisc = condominioRow["CodiceFiscale"].ToString();
                    condominio.indirizzo = condominioRow["Via"].ToString();
                    // The whole Via text goes into indirizzo, and civico is left empty.
                    condominio.civico = "";
                    condominio.cap = condominioRow["Cap"].ToString();
                    condominio.comune = condominioRow["Comune"].ToString();
                    condominio.provincia = condominioRow["Provincia"].ToString();


                    // Accounts are looked up by the condominio's database Id, not by its CSV code.
                    CEsitoOperazione<DataTable> esitoCaricaCC = getContiCorrentiCondominio(condominioRow["Id"]);
                    if (esitoCaricaCC.IsErrore)
                    {
                        esitoOperazione.AggiungiEsitoSoggetto($"Caricamento CC Condomini",
                        EsitoOperazioneEnum.avviso,
                        TipoErroreEnum.nonDefinito,
                        $"Errore nel caricamento elenco conti correnti del condominio {condominio.nome} : {esitoCaricaCC.descrizione}");
                    }
                    else
                    {
                        DataTable dttContiCorrenti = esitoCaricaCC.datoAggiuntivo;
                        int numConti = dttContiCorrenti.Rows.Count;

                        // Going over the limit adds one summary warning here. Each account after
                        // the fifth also gets its own warning and log entry below. Example: seven
                        // accounts fill slots 1 to 5, and the other two are reported and left out.
                        if (numConti > MAX_NUMEROCC_IMPORTABILI)
                        {
                            esito.AggiungiEsitoSoggetto($"",
                                EsitoOperazioneEnum.avviso,
                                TipoErroreEnum.nonDefinito,
                                $"Il condominio {condominio.nome} ha più di {MAX_NUMEROCC_IMPORTABILI} conti correnti," +
                                " soltanto i primi tre conti correnti saranno importati.");
                        }

                        // i counts the rows, so the n-th account lands in the n-th group of iban,
                        // sia, cuc and Swift fields.
                        int i = 0;
                        foreach (DataRow ccRow in dttContiCorrenti.Rows)
                        {
                            i++;
                            if (i == 1)
                            {
                                condominio.iban1 = ccRow["CodiceIban"].ToString();
                                condominio.sia1 = ccRow["CodiceSia"].ToString();
                                condominio.cuc1 = ccRow["CodiceCuc"].ToString();
                                condominio.Swift1 = ccRow["CodiceSwift"].ToString();
                            }
                            else if (i == 2)
                            {
                                condominio.iban2 = ccRow["CodiceIban"].ToString();
                                condominio.sia2 = ccRow["CodiceSia"].ToString();
                                condominio.cuc2 = ccRow["CodiceCuc"].ToString();
                                condominio.Swift2 = ccRow["CodiceSwift"].ToString();
                            }
                            else if (i == 3)
                            {
                                condominio.iban3 = ccRow["CodiceIban"].ToString();
                                condominio.sia3 = ccRow["CodiceSia"].ToString();
                                condominio.cuc3 = ccRow["CodiceCuc"].ToString();
                                condominio.Swift3 = ccRow["CodiceSwift"].ToString();
                            }
                            else if (i == 4)
                            {
                                condominio.iban4 = ccRow["CodiceIban"].ToString();
                                condominio.sia4 = ccRow["CodiceSia"].ToString();
                                condominio.cuc4 = ccRow["CodiceCuc"].ToString();
                                condominio.Swift4 = ccRow["CodiceSwift"].ToString();
                            }
                            else if (i == 5)
                            {
                                condominio.iban5 = ccRow["CodiceIban"].ToString();
                                condominio.sia5 = ccRow["CodiceSia"].ToString();
                                condominio.cuc5 = ccRow["CodiceCuc"].ToString();
                                condominio.Swift5 = ccRow["CodiceSwift"].ToString();
                            }
                            else
                            {
                                string msgErr = $"Il condominio {condominio.nome} ha più di {MAX_NUMEROCC_IMPORTABILI} conti correnti," +
                                        " il conto con iban " +
                                        ccRow["CodiceIban"].ToString() + " non è stato importato";
                                // Sixth and later accounts are both logged for the user and added
                                // as warnings to this step's esito.
                                Logga(msgErr, LogGravitaEnum.per_utente);
                                esito.AggiungiEsitoSoggetto($"",
                                            EsitoOperazioneEnum.avviso,
                                            TipoErroreEnum.nonDefinito,
                                            msgErr);

                            }
                        }

                        // nel doubbio mettiamo string.Empty (in questo modo nelle variabili non ci sarà null che è male accetto dal tracciato)
                        condominio.nome_cassa1 = "";
                        condominio.nome_cassa2 = "";
                        condominio.nome_fondo1 = "";
                        condominio.descrizione_fondo1 = "";
                        condominio.nome_fondo2 = "";
                        condominio.descrizione_fondo2 = "";
                        condominio.nome_fondo3 = "";
                        condominio.descrizione_fondo3 = "";
                        condominio.nome_fondo4 = "";
                        condominio.descrizione_fondo4 = "";
                        condominio.nome_fondo5 = "";
                        condominio.descrizione_fondo5 = "";

                        // The condominio is added only on the path where its accounts loaded.
                        _listaCondomini.Add(condominio);
                    }
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<List<CCondominioCSV>>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }

            esito.datoAggiuntivo = _listaCondomini;
            return esito;
        }

        /// <summary>
        /// importa i soggetti e li inserisce nella lista _listaNominativi 
        /// </summary>
        /// <returns></returns>
        public async Task<CEsitoOperazione<List<CNominativoCSV>>> ImportaNominativiDaSoggetti()
        {
            // CNominativoCSV

            CEsitoOperazione<List<CNominativoCSV>> esito = new CEsitoOperazione<List<CNominativoCSV>>();
            // Unlike ImportaCondomini, a failed address, contact or account query for any soggetto
            // ends the whole step with an error esito.
            try
            {
                await Task.Delay(10);
                CEsitoOperazione<DataTable> esitoCaricaSoggetti = getSoggetti();
                if (esitoCaricaSoggetti.IsErrore)
                {
                    return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco soggetti {esitoCaricaSoggetti.descrizione}");
                }
                DataTable dttSoggetti = esitoCaricaSoggetti.datoAggiuntivo;
                if (dttSoggetti.Rows.Count == 0)
                {
                    esito.AggiungiEsitoSoggetto($"Soggetti",
                        EsitoOperazioneEnum.avviso,
                        TipoErroreEnum.nonDefinito,
                        $"La tabella dei Soggetti è vuota.");
                }

                foreach (DataRow soggettoRow in dttSoggetti.Rows)
                {
                    CNominativoCSV nominativo = new CNominativoCSV();

                    nominativo.NominativoId = soggettoRow["Id"];

                    // ConversioneTitolo expands known salutation abbreviations and passes any
                    // other title through unchanged.
                    nominativo.Titolo = ConversioneTitolo(soggettoRow["Titolo"].ToString());
                    // The soggetto's ConversionId becomes the nominativo Id.
                    // ImportaUnitaImmobiliari writes the same ConversionId as id_nominativo, which
                    // links the two files.
                    nominativo.Id = soggettoRow["ConversionId"].ToString();
                    nominativo.Cognome = "";
                    nominativo.Nome = "";
                    // Soggetti keep their whole name in RagioneSociale, with Cognome and Nome left
                    // empty. An empty name falls back to the Id, so the field is never blank.
                    nominativo.RagioneSociale = soggettoRow["Nome"].ToString();

                    if (string.IsNullOrEmpty(nominativo.RagioneSociale))
                    {
                        nominativo.RagioneSociale = nominativo.Id ?? "";
                    }

                    nominativo.CodiceFiscale = soggettoRow["CodiceFiscale"].ToString();
                    nominativo.PartitaIva = soggettoRow["PartitaIva"].ToString();
                    // carico tutti gli indirizzi del soggetto
                    #region      --------   CARICA INDIRIZZI SOGGETTI  --------
                    CEsitoOperazione<DataTable> esitoCaricaIndirizzi = getIndirizziSoggetto(soggettoRow["Id"], (int)CEnumTipoRiferimento.Soggetti);
                    if (esitoCaricaIndirizzi.IsErrore)
                    {
                        return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco indirizzi del soggetto {nominativo.RagioneSociale} : {esitoCaricaIndirizzi.descrizione}");
                    }
                    DataTable dttIndirizzi = esitoCaricaIndirizzi.datoAggiuntivo;
                    int numIndirizzi = dttIndirizzi.Rows.Count;
                    // All multi-valued data follows the same pattern: one summary warning when the
                    // count exceeds the available slots, then a log entry or warning for each
                    // extra row. Example: three addresses fill the main and postal groups, and the
                    // third is reported.
                    if (numIndirizzi > 2)
                    {
                        esito.AggiungiEsitoSoggetto($"Soggetti",
                            EsitoOperazioneEnum.avviso,
                            TipoErroreEnum.nonDefinito,
                            $"Il soggetto " + nominativo.RagioneSociale + $" ha più di 2 indirizzi, soltanto i primi due indirizzi"
                                + "saranno importati.");
                    }

                    int i = 0;
                    foreach (DataRow indirizzoRow in dttIndirizzi.Rows)
                    {
                        i++;
                        if (i == 1)
                        {
                            nominativo.Indirizzo = indirizzoRow["Via"].ToString();
                            nominativo.NumeroCivico = "";
                            nominativo.Cap = indirizzoRow["Cap"].ToString();
                            nominativo.Citta = indirizzoRow["Comune"].ToString();
                            nominativo.Provincia = indirizzoRow["Provincia"].ToString();
                            nominativo.CodiceNazione = "";
                        }
                        else if (i == 2)
                        {
                            nominativo.IndirizzoPostale = indirizzoRow["Via"].ToString();
                            nominativo.NumeroCivicoPostale = "";
                            nominativo.CapPostale = indirizzoRow["Cap"].ToString();
                            nominativo.CittaPostale = indirizzoRow["Comune"].ToString();
                            nominativo.ProvinciaPostale = indirizzoRow["Provincia"].ToString();
                            nominativo.CodiceNazionePostale = "";
                        }
                        else
                        {
                            string msgErr = "Il soggetto " + nominativo.RagioneSociale + " ha più di 2 indirizzi, l'indirizzo " + indirizzoRow["Via"].ToString() + " non è stato importato";
                            Logga(msgErr, LogGravitaEnum.per_utente);
                            esito.AggiungiEsitoSoggetto($"Soggetti",
                                            EsitoOperazioneEnum.avviso,
                                            TipoErroreEnum.nonDefinito,
                                            msgErr);
                        }
                    }
                    // The fiscal and withholding fields are filled only for fornitori. Soggetti
                    // get empty strings rather than nulls.
                    nominativo.RegimeFiscale = "";
                    nominativo.Tipo = "";
                    nominativo.CodiceTributoF24 = "";
                    nominativo.PercentualeRA = "";
                    nominativo.PercentualeIVA = "";
                    nominativo.PercentualeRP = "";
                    nominativo.ApplicaRASuRP = "";
                    #endregion

                    #region      --------   CARICA CONTATTI SOGGETTI  --------
                    // Maps each contact type to the number of slots the nominativo has for it. A
                    // new dictionary is built for each soggetto and one query runs per type, so
                    // every soggetto costs five Contatti queries.
                    Dictionary<CEnumTipoContatto, CTipoContatto> dictContatti = new Dictionary<CEnumTipoContatto, CTipoContatto>()
                    {
                        { CEnumTipoContatto.TelFisso,new CTipoContatto(){max=3,Descrizione="Telefono fisso" } },
                        { CEnumTipoContatto.Email,new CTipoContatto(){max=2,Descrizione="Email" } },
                        { CEnumTipoContatto.Pec,new CTipoContatto(){max=1,Descrizione="Pec" } },
                        { CEnumTipoContatto.Fax,new CTipoContatto(){max=1,Descrizione="Fax" } },
                        { CEnumTipoContatto.Cellulare,new CTipoContatto(){max=3,Descrizione="Cellulare" } }

                    };
                    foreach (KeyValuePair<CEnumTipoContatto, CTipoContatto> tipoContatto in dictContatti)
                    {
                        CEsitoOperazione<DataTable> esitoContatti = getContattiSoggetto(soggettoRow["Id"], (int)CEnumTipoRiferimento.Soggetti, (int)tipoContatto.Key);
                        if (esitoContatti.IsErrore)
                        {
                            return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco contatti del tipo '{tipoContatto.Value.Descrizione}' del soggetto '{nominativo.RagioneSociale}' : '{esitoContatti.descrizione}'");
                        }
                        DataTable dttContatti = esitoContatti.datoAggiuntivo;
                        int numContatti = dttContatti.Rows.Count;

                        if (numContatti > tipoContatto.Value.max)
                        {
                            esito.AggiungiEsitoSoggetto($"",
                                EsitoOperazioneEnum.avviso,
                                TipoErroreEnum.nonDefinito,
                                $"Il soggetto {nominativo.RagioneSociale} ha più di '{tipoContatto.Value.max}' contatti del tipo '{tipoContatto.Value.Descrizione}', " +
                                $"soltanto i primi '{tipoContatto.Value.max}' saranno importati.");
                        }

                        int j = 0;
                        foreach (DataRow contattoRow in dttContatti.Rows)
                        {
                            j++;
                            // j is the position within the current type only, so the first fax and
                            // the first email each land in slot 1 of their own fields.
                            if (j <= tipoContatto.Value.max)
                            {
                                switch (tipoContatto.Key)
                                {
                                    case CEnumTipoContatto.TelFisso:
                                        if (j == 1) { nominativo.Tel1 = contattoRow["Valore"].ToString(); }
                                        else if (j == 2) { nominativo.Tel2 = contattoRow["Valore"].ToString(); }
                                        else if (j == 3) { nominativo.Tel3 = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Email:
                                        if (j == 1) { nominativo.Email1 = contattoRow["Valore"].ToString(); }
                                        else if (j == 2) { nominativo.Email2 = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Pec:
                                        if (j == 1) { nominativo.Pec = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Fax:
                                        if (j == 1) { nominativo.Fax = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Cellulare:
                                        if (j == 1) { nominativo.Cell1 = contattoRow["Valore"].ToString(); }
                                        else if (j == 2) { nominativo.Cell2 = contattoRow["Valore"].ToString(); }
                                        else if (j == 3) { nominativo.Cell3 = contattoRow["Valore"].ToString(); }
                                        break;
                                }
                            }
                            else
                            {
                                // il contatto supera il numero di contatti del tipo specificato
                                Logga($"Il soggetto {nominativo.RagioneSociale} ha più di {tipoContatto.Value.max} contatti del tipo" +
                                    $" {tipoContatto.Key}," +
                                        " il contatto " + contattoRow["Valore"].ToString() + " non è stato importato", LogGravitaEnum.per_utente);

                            }

                        }
                    }
                    #endregion

                    nominativo.Www = "";

                    #region      --------   CARICA CONTI CORRENTI SOGGETTI  --------

                    CEsitoOperazione<DataTable> esitoCC = getContiCorrentiSoggetto(soggettoRow["Id"], (int)CEnumTipoRiferimento.Soggetti);
                    if (esitoCC.IsErrore)
                    {
                        return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco conti correnti del soggetto {nominativo.RagioneSociale} : {esitoCC.descrizione}");
                    }
                    DataTable dttCC = esitoCC.datoAggiuntivo;
                    // A nominativo has only Iban1 and Iban2, so accounts from the third onwards
                    // are logged and skipped. The counter i is reused from the address loop and
                    // still holds the address count, so it is reset before this loop.
                    int maxCC = 2;
                    int numCC = dttCC.Rows.Count;
                    if (numCC > maxCC)
                    {
                        esito.AggiungiEsitoSoggetto($"",
                            EsitoOperazioneEnum.avviso,
                            TipoErroreEnum.nonDefinito,
                            $"Il soggetto {nominativo.RagioneSociale} ha più di {maxCC} conti correnti, " +
                            $"soltanto i primi {maxCC} saranno importati."
                            );
                    }
                    i = 0;
                    foreach (DataRow ccRow in dttCC.Rows)
                    {
                        i++;
                        if (i == 1)
                        {
                            nominativo.Iban1 = ccRow["CodiceIban"].ToString();
                        }
                        else if (i == 2)
                        {
                            nominativo.Iban2 = ccRow["CodiceIban"].ToString();
                        }
                        else
                        {
                            Logga($"Il soggetto {nominativo.RagioneSociale} ha più di {maxCC} conti correnti," +
                                    " il conto con iban " +
                                    ccRow["CodiceIban"].ToString() + " non è stato importato", LogGravitaEnum.per_utente);
                        }
                    }

                    #endregion

                    nominativo.Whatsapp = "";

                    _listaNominativi.Add(nominativo);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }

            esito.datoAggiuntivo = _listaNominativi;
            return esito;
        }


        /// <summary>
        /// Builds nominativi from every fornitore, with the same address, contact and account
        /// handling as ImportaNominativiDaSoggetti, plus fiscal and withholding fields. The results
        /// go into the same _listaNominativi, after the soggetti.
        /// </summary>
        private async Task<CEsitoOperazione<List<CNominativoCSV>>> ImportaNominativiDaFornitori()
        {
            // CNominativoCSV

            CEsitoOperazione<List<CNominativoCSV>> esito = new CEsitoOperazione<List<CNominativoCSV>>();
            try
            {
                await Task.Delay(10);
                CEsitoOperazione<DataTable> esitoCaricaFornitori = getFornitori();
                if (esitoCaricaFornitori.IsErrore)
                {
                    return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco fornitori {esitoCaricaFornitori.descrizione}");
                }
                DataTable dttFornitori = esitoCaricaFornitori.datoAggiuntivo;

                // There is no empty-result warning here; with no fornitori the loop simply adds
                // nothing.
                foreach (DataRow fornitoreRow in dttFornitori.Rows)
                {

                    CNominativoCSV nominativo = new CNominativoCSV();

                    nominativo.Titolo = "";
                    // The "F" prefix keeps fornitore ids apart from soggetto ids in the shared
                    // list: fornitore ConversionId 12 becomes "F12", while soggetto 12 stays "12".
                    nominativo.Id = "F" + fornitoreRow["ConversionId"].ToString();
                    nominativo.Cognome = fornitoreRow["Cognome"].ToString();
                    nominativo.Nome = fornitoreRow["Nome"].ToString();
                    nominativo.RagioneSociale = fornitoreRow["RagioneSociale"].ToString();

                    // Fornitori keep separate Cognome, Nome and RagioneSociale. The Id becomes the
                    // ragione sociale only when all three are empty.
                    if (string.IsNullOrEmpty(nominativo.RagioneSociale) && string.IsNullOrEmpty(nominativo.Nome) && string.IsNullOrEmpty(nominativo.Cognome))
                    {
                        nominativo.RagioneSociale = nominativo.Id ?? "";
                    }

                    nominativo.CodiceFiscale = fornitoreRow["CodiceFiscale"].ToString();
                    nominativo.PartitaIva = fornitoreRow["PartitaIva"].ToString();


                    #region      --------   CARICA INDIRIZZI FORNITORI  --------
                    // Fornitore addresses are read with TipoRiferimento Fornitori, so the same
                    // Indirizzi table serves both kinds of owner.
                    CEsitoOperazione<DataTable> esitoCaricaIndirizzi = getIndirizziSoggetto(fornitoreRow["Id"], (int)CEnumTipoRiferimento.Fornitori);
                    if (esitoCaricaIndirizzi.IsErrore)
                    {
                        return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco indirizzi del soggetto {nominativo.RagioneSociale} : {esitoCaricaIndirizzi.descrizione}");
                    }
                    DataTable dttIndirizzi = esitoCaricaIndirizzi.datoAggiuntivo;
                    int numIndirizzi = dttIndirizzi.Rows.Count;
                    if (numIndirizzi > 2)
                    {
                        esito.AggiungiEsitoSoggetto($"",
                            EsitoOperazioneEnum.avviso,
                            TipoErroreEnum.nonDefinito,
                            $"Il soggetto " + nominativo.RagioneSociale + $" ha più di 2 indirizzi, soltanto i primi due indirizzi"
                                + "saranno importati.");
                    }

                    int i = 0;
                    foreach (DataRow indirizzoRow in dttIndirizzi.Rows)
                    {
                        i++;
                        if (i == 1)
                        {
                            nominativo.Indirizzo = indirizzoRow["Via"].ToString();
                            nominativo.NumeroCivico = "";
                            nominativo.Cap = indirizzoRow["Cap"].ToString();
                            nominativo.Citta = indirizzoRow["Comune"].ToString();
                            nominativo.Provincia = indirizzoRow["Provincia"].ToString();
                            nominativo.CodiceNazione = "";
                        }
                        else if (i == 2)
                        {
                            nominativo.IndirizzoPostale = indirizzoRow["Via"].ToString();
                            nominativo.NumeroCivicoPostale = "";
                            nominativo.CapPostale = indirizzoRow["Cap"].ToString();
                            nominativo.CittaPostale = indirizzoRow["Comune"].ToString();
                            nominativo.ProvinciaPostale = indirizzoRow["Provincia"].ToString();
                            nominativo.CodiceNazionePostale = "";
                        }
                        else
                        {
                            // For fornitori, addresses after the second are only logged, not added
                            // as esito warnings.
                            Logga("Il soggetto " + nominativo.RagioneSociale + " ha più di 2 indirizzi, l'indirizzo " + indirizzoRow["Via"].ToString() + " non è stato importato", LogGravitaEnum.per_utente);
                        }
                    }

                    // RegimeFiscale defaults to RF01 and switches to RF02 only when the
                    // RegimeMinimo column reads exactly "1".
                    nominativo.RegimeFiscale = "RF01";
                    if (fornitoreRow["RegimeMinimo"].ToString() == "1")
                    {
                        nominativo.RegimeFiscale = "RF02";
                    }
                    // The settore description is matched against _listaTipiFornitoriGeco, so
                    // CaricaListeGeco must already have run.
                    nominativo.Tipo = ConversioneTipoFornitore(fornitoreRow["DescrizioneSettore"].ToString());
                    nominativo.CodiceTributoF24 = fornitoreRow["Tributo"].ToString();

                    // GECO si aspetta un importo e delle note riguardanti le percentuali che abbiamo sul sqlite
                    // nello specifico le percentuali sono:
                    // percent_ra  - Percentuale Ritenuta Acconto  (è il campo ritenuta) - e va compilato anche il campo <<ApplicaRASuRP>> coi valori forniti da gc nel campo cassaprevidenzialeapplicaritenute
                    // percent_iva - Percentuale IVA (è il campo iva)
                    // percent_rp  - Percentuale rivalsa previdenziale (è il campo CassaProvidenziale) - in questo caso l'info è: RIVALSA PREVIDENZIALE PARI AL xx %
                    //                                                  e bisogna mettere anche il valore passato nel campo CassaProvidenzialeApplicaRitenute
                    nominativo.PercentualeRA = fornitoreRow["Ritenuta"].ToString();
                    nominativo.PercentualeIVA = fornitoreRow["Iva"].ToString();
                    nominativo.PercentualeRP = fornitoreRow["CassaPrevidenziale"].ToString();
                    nominativo.ApplicaRASuRP = fornitoreRow["CassaPrevidenzialeApplicaRitenute"].ToString();
                    #endregion

                    #region      --------   CARICA CONTATTI SOGGETTI  --------
                    Dictionary<CEnumTipoContatto, CTipoContatto> dictContatti = new Dictionary<CEnumTipoContatto, CTipoContatto>()
                    {
                        { CEnumTipoContatto.TelFisso,new CTipoContatto(){max=3,Descrizione="Telefono fisso" } },
                        { CEnumTipoContatto.Email,new CTipoContatto(){max=2,Descrizione="Email" } },
                        { CEnumTipoContatto.Pec,new CTipoContatto(){max=1,Descrizione="Pec" } },
                        { CEnumTipoContatto.Fax,new CTipoContatto(){max=1,Descrizione="Fax" } },
                        { CEnumTipoContatto.Cellulare,new CTipoContatto(){max=3,Descrizione="Cellulare" } }

                    };
                    foreach (KeyValuePair<CEnumTipoContatto, CTipoContatto> tipoContatto in dictContatti)
                    {

                        CEsitoOperazione<DataTable> esitoContatti = getContattiSoggetto(fornitoreRow["Id"], (int)CEnumTipoRiferimento.Fornitori, (int)tipoContatto.Key);
                        if (esitoContatti.IsErrore)
                        {
                            return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco contatti del tipo '{tipoContatto.Value.Descrizione}' del soggetto '{nominativo.RagioneSociale}' : '{esitoContatti.descrizione}'");
                        }
                        DataTable dttContatti = esitoContatti.datoAggiuntivo;
                        int numContatti = dttContatti.Rows.Count;

                        if (numContatti > tipoContatto.Value.max)
                        {
                            esito.AggiungiEsitoSoggetto($"",
                                EsitoOperazioneEnum.avviso,
                                TipoErroreEnum.nonDefinito,
                                $"Il soggetto {nominativo.RagioneSociale} ha più di '{tipoContatto.Value.max}' contatti del tipo '{tipoContatto.Value.Descrizione}', " +
                                $"soltanto i primi '{tipoContatto.Value.max}' saranno importati.");
                        }

                        int j = 0;
                        foreach (DataRow contattoRow in dttContatti.Rows)
                        {
                            j++;
                            if (j <= tipoContatto.Value.max)
                            {
                                switch (tipoContatto.Key)
                                {
                                    case CEnumTipoContatto.TelFisso:
                                        if (j == 1) { nominativo.Tel1 = contattoRow["Valore"].ToString(); }
                                        else if (j == 2) { nominativo.Tel2 = contattoRow["Valore"].ToString(); }
                                        else if (j == 3) { nominativo.Tel3 = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Email:
                                        if (j == 1) { nominativo.Email1 = contattoRow["Valore"].ToString(); }
                                        else if (j == 2) { nominativo.Email2 = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Pec:
                                        if (j == 1) { nominativo.Pec = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Fax:
                                        if (j == 1) { nominativo.Fax = contattoRow["Valore"].ToString(); }
                                        break;
                                    case CEnumTipoContatto.Cellulare:
                                        if (j == 1) { nominativo.Cell1 = contattoRow["Valore"].ToString(); }
                                        else if (j == 2) { nominativo.Cell2 = contattoRow["Valore"].ToString(); }
                                        else if (j == 3) { nominativo.Cell3 = contattoRow["Valore"].ToString(); }
                                        break;
                                }
                            }
                            else
                            {
                                // il contatto supera il numero di contatti del tipo specificato
                                Logga($"Il soggetto {nominativo.RagioneSociale} ha più di {tipoContatto.Value.max} contatti del tipo" +
                                    $" {tipoContatto.Key}," +
                                        " il contatto " + contattoRow["Valore"].ToString() + " non è stato importato", LogGravitaEnum.per_utente);

                            }

                        }
                    }
                    #endregion

                    nominativo.Www = "";

                    #region      --------   CARICA CONTI CORRENTI SOGGETTI  --------

                    CEsitoOperazione<DataTable> esitoCC = getContiCorrentiSoggetto(fornitoreRow["Id"], (int)CEnumTipoRiferimento.Fornitori);
                    if (esitoCC.IsErrore)
                    {
                        return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore nel caricamento elenco conti correnti del soggetto {nominativo.RagioneSociale} : {esitoCC.descrizione}");
                    }
                    DataTable dttCC = esitoCC.datoAggiuntivo;
                    int maxCC = 2;
                    int numCC = dttCC.Rows.Count;
                    if (numCC > maxCC)
                    {
                        esito.AggiungiEsitoSoggetto($"",
                            EsitoOperazioneEnum.avviso,
                            TipoErroreEnum.nonDefinito,
                            $"Il soggetto {nominativo.RagioneSociale} ha più di {maxCC} conti correnti, " +
                            $"soltanto i primi {maxCC} saranno importati."
                            );
                    }
                    i = 0;
                    foreach (DataRow ccRow in dttCC.Rows)
                    {
                        i++;
                        if (i == 1)
                        {
                            nominativo.Iban1 = ccRow["CodiceIban"].ToString();
                        }
                        else if (i == 2)
                        {
                            nominativo.Iban2 = ccRow["CodiceIban"].ToString();
                        }
                        else
                        {
                            Logga($"Il soggetto {nominativo.RagioneSociale} ha più di {maxCC} conti correnti," +
                                    " il conto con iban " +
                                    ccRow["CodiceIban"].ToString() + " non è stato importato", LogGravitaEnum.per_utente);
                        }
                    }

                    #endregion

                    nominativo.Whatsapp = "";

                    _listaNominativi.Add(nominativo);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<List<CNominativoCSV>>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }

            esito.datoAggiuntivo = _listaNominativi;
            return esito;
        }

        /// <summary>
        /// Classifies the code produced by TraduciTipoUI. Only APP and ATT give "A"; every other
        /// code, such as CAN or GAR, gives "B". The match is case-sensitive.
        /// </summary>
        private string TraduciAbitativaNonAbitativa(string pTipoUiGeco)
        {
            List<string> UIAbitative = new List<string>() { "APP", "ATT" };
            if (UIAbitative.Contains(pTipoUiGeco))
            {
                return "A";
            }
            else
            {
                return "B";
            }
        }

        /// <summary>
        /// Maps the source classification, compared in lower case, to a short unit code, and
        /// unknown classifications default to APP. When there is no classification, a scala code
        /// that contains "box" in any letter case gives BO, and anything else gives APP. Examples:
        /// "Mansarda" gives ATT, "Lastrico solare" gives SOL, and an empty classification on scala
        /// "Box 2" gives BO.
        /// </summary>
        private string TraduciTipoUI(string pClassificazioneGc, string pCodiceScalaGc, string pDescrizioneScalaGc)
        {
            if (!string.IsNullOrEmpty(pClassificazioneGc))
            {
                if (pClassificazioneGc.ToLower() == "abitazione")
                {
                    return "APP";
                }
                else if (pClassificazioneGc.ToLower() == "garage")
                {
                    return "GAR";
                }
                else if (pClassificazioneGc.ToLower() == "box auto")
                {
                    return "BO";
                }
                else if (pClassificazioneGc.ToLower() == "mansarda")
                {
                    return "ATT";
                }
                else if (pClassificazioneGc.ToLower() == "deposito")
                {
                    return "DEP";
                }
                else if (pClassificazioneGc.ToLower() == "cantina")
                {
                    return "CAN";
                }
                else if (pClassificazioneGc.ToLower() == "posto auto")
                {
                    return "PA";
                }
                else if (pClassificazioneGc.ToLower() == "lastrico")
                {
                    return "SOL";
                }
                else if (pClassificazioneGc.ToLower() == "bottega")
                {
                    return "NEG";
                }
                else if (pClassificazioneGc.ToLower() == "magazzino")
                {
                    return "MAG";
                }
                else if (pClassificazioneGc.ToLower() == "cantinato")
                {
                    return "CAN";
                }
                else if (pClassificazioneGc.ToLower() == "lastrico solare")
                {
                    return "SOL";
                }
                else
                {
                    return "APP";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(pCodiceScalaGc))
                {
                    if (pCodiceScalaGc.ToLower().Contains("box"))
                    {
                        return "BO";
                    }

                }
                return "APP";
            }
        }

        /// <summary>
        /// Turns the single bilancio that getEsercizi chose for each condominio into a
        /// CEsercizioCSV labelled as the initial esercizio. Because getEsercizi returns one row per
        /// condominio, _listaEsercizi ends up with at most one entry per condominio, and
        /// ImportaMillesimi relies on this when it takes the first match.
        /// </summary>
        private async Task<CEsitoOperazione<List<CEsercizioCSV>>> ImportaEsercizi()
        {
            // CEsercizioCSV

            CEsitoOperazione<List<CEsercizioCSV>> esito = new CEsitoOperazione<List<CEsercizioCSV>>();
            try
            {
                await Task.Delay(10);
                CEsitoOperazione<DataTable> esitoCaricaDati = getEsercizi();
                if (esitoCaricaDati.IsErrore)
                {
                    return CEsitoOperazione<List<CEsercizioCSV>>.CreaEsitoErrore($"Errore nel caricamento dati {esitoCaricaDati.descrizione}");
                }
                DataTable dttDati = esitoCaricaDati.datoAggiuntivo;

                foreach (DataRow uiEsercizio in dttDati.Rows)
                {
                    CEsercizioCSV esercizio = new CEsercizioCSV();

                    // The bilancio's ConversionId becomes the esercizio id. ImportaMillesimi and
                    // ImportaPianoDeiConti copy it into their id_bilancio columns.
                    esercizio.id = uiEsercizio["ConversionIdBilancio"].ToString();
                    esercizio.id_condominio = CodiceCondominioPerGeco(uiEsercizio["CodiceCondominio"].ToString());
                    // Every exported esercizio gets the same fixed type and names. NomeBreve
                    // reappears as NomeBreveEsercizio in the millesimi and piano dei conti files.
                    esercizio.TipoEs = "INI";
                    esercizio.NomeBreve = "INI";
                    esercizio.NomeEsteso = "Iniziale";
                    esercizio.DataInizio = uiEsercizio["Inizio"].ToString();
                    esercizio.DataFine = uiEsercizio["Fine"].ToString();
                    // questi dati li metto apposta per essere riutilizzati sotto quando faccio l'import dei millesimi
                    esercizio.IdCondominio = uiEsercizio["CondominioId"];
                    esercizio.IdBilancio = uiEsercizio["IdBilancio"];
                    _listaEsercizi.Add(esercizio);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<List<CEsercizioCSV>>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }

            esito.datoAggiuntivo = _listaEsercizi;
            return esito;
        }

        /// <summary>
        /// Builds a dictionary key from the gestione id, conto description and millesimi table id
        /// joined by "|", for example "7|Pulizie|4". A NULL table id gives an empty last part.
        /// </summary>
        private string getChiaveConto(string pBilancioId, string pDescrizione, string pTabellaMillesimaleId)
        {
            return $"{pBilancioId}|{pDescrizione}|{pTabellaMillesimaleId}";
        }
        /// <summary>
        /// Extends the conto key with the sottoconto description, for example "7|Pulizie|4|Scale".
        /// </summary>
        private string getChiaveSottoConto(string pBilancioId, string pDescrizione, string pTabellaMillesimaleId, string pDescrizioneSottoConto)
        {
            return $"{pBilancioId}|{pDescrizione}|{pTabellaMillesimaleId}|{pDescrizioneSottoConto}";
        }
        /// <summary>
        /// Works in two passes. First it numbers conti and sottoconti within each bilancio and
        /// stores each group's number and ConversionId in two dictionaries. Then, for each
        /// esercizio in _listaEsercizi, it loads that bilancio's pairs and looks up their numbers.
        /// It must run after ImportaEsercizi; with an empty _listaEsercizi it produces no rows.
        /// </summary>
        private async Task<CEsitoOperazione<List<CPianoDeiContiCSV>>> ImportaPianoDeiConti()
        {
            CEsitoOperazione<List<CPianoDeiContiCSV>> esito = new CEsitoOperazione<List<CPianoDeiContiCSV>>();
            try
            {
                await Task.CompletedTask;

                // chiave della tabella è bilancio+_+conto+_+tabella millesimale
                // chiave della tabella è bilancio+_+conto+_{tabella millesimale}+_+{sottoconto}
                //verranno poi assegnati codice progressivo tra i conti e idem per i sottoconti
                Dictionary<string, CCodiceConId> dictTraduzioneCodiceConto = new Dictionary<string, CCodiceConId>();
                Dictionary<string, CCodiceConId> dictTraduzioneCodiceSottoConto = new Dictionary<string, CCodiceConId>();

                // 1) calcolare codici conti e sottoconti eliminando i duplicati
                CEsitoOperazione<DataTable> esitoContiRinumerazione = getContiPerRinumerazione();
                if (esitoContiRinumerazione.IsErrore)
                {
                    return CEsitoOperazione<List<CPianoDeiContiCSV>>.CreaEsitoErrore($"Errore nel caricamento dati conti per rinumerazione {esitoContiRinumerazione.descrizione}");
                }
                DataTable dttContiRinumerazione = esitoContiRinumerazione.datoAggiuntivo;
                string chiaveBilancio = "";
                string chiaveConto = "";
                int progressivoConto = 0;
                // Rows arrive sorted by gestione, so the counter restarts at each new gestione.
                // Conti "Acqua" and "Pulizie" in gestione 7 get 1 and 2, and the first conto of
                // gestione 8 gets 1 again.
                foreach (DataRow cRow in dttContiRinumerazione.Rows)
                {
                    chiaveConto = getChiaveConto(cRow["GestioneId"].ToString(), cRow["Descrizione"].ToString(), cRow["MillesimoId"].ToString());
                    if (cRow["GestioneId"].ToString() != chiaveBilancio)
                    {
                        progressivoConto = 0;
                        chiaveBilancio = cRow["GestioneId"].ToString();
                    }
                    progressivoConto++;
                    CCodiceConId ccId = new CCodiceConId()
                    {
                        codice = progressivoConto,
                        id = cRow["ConversionId"].ToString()
                    };
                    // The query groups by exactly the three key columns, so each group produces
                    // its own key for this Add.
                    dictTraduzioneCodiceConto.Add(chiaveConto, ccId);
                }

                CEsitoOperazione<DataTable> esitoSottoContiRinumerazione = getSottoContiPerRinumerazione();
                if (esitoSottoContiRinumerazione.IsErrore)
                {
                    return CEsitoOperazione<List<CPianoDeiContiCSV>>.CreaEsitoErrore($"Errore nel caricamento dati sottoconti per rinumerazione {esitoSottoContiRinumerazione.descrizione}");
                }
                DataTable dttSottoContiRinumerazione = esitoSottoContiRinumerazione.datoAggiuntivo;
                int progressivoSottoConto = 0;
                chiaveConto = "";
                string chiaveSottoConto = "";
                // The numbering restarts whenever the conto part of the key changes, so sottoconti
                // are numbered within their conto: "Scale" and "Vetri" under conto 7|Pulizie|4 get
                // 1 and 2.
                foreach (DataRow sRow in dttSottoContiRinumerazione.Rows)
                {
                    chiaveSottoConto = getChiaveSottoConto(sRow["GestioneId"].ToString(), sRow["Descrizione"].ToString(), sRow["MillesimoId"].ToString(), sRow["DescrizioneSottoConto"].ToString());
                    if (getChiaveConto(sRow["GestioneId"].ToString(), sRow["Descrizione"].ToString(), sRow["MillesimoId"].ToString()) != chiaveConto)
                    {
                        progressivoSottoConto = 0;
                        chiaveConto = getChiaveConto(sRow["GestioneId"].ToString(), sRow["Descrizione"].ToString(), sRow["MillesimoId"].ToString());
                    }
                    progressivoSottoConto++;
                    CCodiceConId ccId = new CCodiceConId()
                    {
                        codice = progressivoSottoConto,
                        id = sRow["ConversionId"].ToString()
                    };
                    dictTraduzioneCodiceSottoConto.Add(chiaveSottoConto, ccId);
                }

                // 2) per ogni esercizio (bilancio) caricare il piano dei conti
                foreach (CEsercizioCSV bilancio in _listaEsercizi)
                {
                    // IdCondominio and IdBilancio are the raw database ids that ImportaEsercizi
                    // kept, bound here as SQL parameters.
                    CEsitoOperazione<DataTable> esitoCaricaDati = getPianoDeiConti(bilancio.IdCondominio, bilancio.IdBilancio);
                    if (esitoCaricaDati.IsErrore)
                    {
                        return CEsitoOperazione<List<CPianoDeiContiCSV>>.CreaEsitoErrore($"Errore nel caricamento dati {esitoCaricaDati.descrizione}");
                    }
                    DataTable dttDati = esitoCaricaDati.datoAggiuntivo;
                    foreach (DataRow pdcRow in dttDati.Rows)
                    {
                        // The keys are rebuilt from the row in the same way as in the numbering
                        // pass. A key not found in either dictionary throws KeyNotFoundException,
                        // which the catch turns into an error esito for the whole step.
                        chiaveConto = getChiaveConto(pdcRow["GestioneId"].ToString(), pdcRow["DescrizioneConto"].ToString(), pdcRow["MillesimoId"].ToString());
                        chiaveSottoConto = getChiaveSottoConto(pdcRow["GestioneId"].ToString(), pdcRow["DescrizioneConto"].ToString(), pdcRow["MillesimoId"].ToString(),
                            pdcRow["DescrizioneSottoConto"].ToString());

                        CPianoDeiContiCSV pdc = new CPianoDeiContiCSV();

                        //codice bilancio (non id_esercizio)
                        pdc.id_bilancio = bilancio.id;

                        pdc.CodCond = CodiceCondominioPerGeco(pdcRow["CodiceCondominio"].ToString());
                        pdc.NomeBreveEsercizio = bilancio.NomeBreve;
                        // Every row gets Tipo "GEN". Codice and CodiceSottocapitolo are the
                        // progressive numbers, while id_capitolo and id_sottocapitolo are the kept
                        // ConversionIds.
                        pdc.Tipo = "GEN";
                        //prendere il valore del record in conti sul DB SQLite
                        pdc.id_capitolo = dictTraduzioneCodiceConto[chiaveConto].id;
                        pdc.Codice = dictTraduzioneCodiceConto[chiaveConto].codice;
                        pdc.NomeCapitolo = pdcRow["DescrizioneConto"].ToString();

                        // The column alias is spelled TabellaConvesionId in getPianoDeiConti, and
                        // the two spellings must stay identical.
                        pdc.id_tabella = pdcRow["TabellaConvesionId"].ToString();

                        pdc.CodiceTabella = pdcRow["CodiceTabella"].ToString().Trim();

                        //id_sottocapitolo
                        // prendere il valore del record sottoconti sul DB SQLite
                        pdc.id_sottocapitolo = dictTraduzioneCodiceSottoConto[chiaveSottoConto].id;
                        pdc.CodiceSottocapitolo = dictTraduzioneCodiceSottoConto[chiaveSottoConto].codice;
                        pdc.NomeSottocapitolo = pdcRow["DescrizioneSottoConto"].ToString();

                        // impostato sempre a zero, puoi omettere
                        pdc.ImportoPrev = "0";

                        _listaPianoDeiConti.Add(pdc);


                    }
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<List<CPianoDeiContiCSV>>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");

            }

            esito.datoAggiuntivo = _listaPianoDeiConti;
            return esito;
        }

        /// <summary>
        /// For each exported condominio, takes its esercizio, then loads its tables and each
        /// table's per-unit values into a CCondomininioTabelleMillesimali. It needs _listaCondomini
        /// and _listaEsercizi already filled. A condominio without an esercizio is skipped, and a
        /// failed query ends the step with an error.
        /// </summary>
        private async Task<CEsitoOperazione<List<CCondomininioTabelleMillesimali>>> ImportaMillesimi()
        {
            CEsitoOperazione<List<CCondomininioTabelleMillesimali>> esito = new CEsitoOperazione<List<CCondomininioTabelleMillesimali>>();
            try
            {
                await Task.Delay(10);

                // ultimoEsercizio è il periodo di riferimento più recente per il condominio
                foreach (CCondominioCSV condominio in _listaCondomini)
                {
                    // The ids are compared through ToString because both sides are boxed database
                    // values. Comparing the objects with == would compare references, so equal ids
                    // would not match.
                    CEsercizioCSV ultimoEsercizio = _listaEsercizi.Where(x => x.IdCondominio.ToString() == condominio.IdCondominio.ToString()).FirstOrDefault();

                    if (ultimoEsercizio == null)
                    {
                        // il condominio non ha bilanci.
                        // Questo non dovrebbe mai accadere perchè 
                        // ogni condominio dovrebbe avere almeno un bilancio aperto
                        continue;
                    }

                    CCondomininioTabelleMillesimali condTab = new CCondomininioTabelleMillesimali();

                    // id_bilancio è un id bilancio, non è un id esercizio
                    // per inciso: l'id del bilancio coincide con l'id del secondo dei due esercizi perchè negli import tramite csv
                    // geco non fa una distinzione chiara fra bilanci ed esercizi
                    condTab.id_bilancio = ultimoEsercizio.id;
                    condTab.IdCondominio = condominio.IdCondominio;
                    condTab.CodCond = condominio.codice;
                    condTab.NomeEsercizio = ultimoEsercizio.NomeBreve;
                    // Fixed at "A", the same edificio code that ImportaUnitaImmobiliari gives
                    // every unit.
                    condTab.CodEdificio = "A";


                    #region --------- CARICA TABELLE MILLESIMALI PER CONDOMINIO ----------

                    CEsitoOperazione<DataTable> tabPerCond = getTabelleMillPerCondo(condTab.IdCondominio);
                    if (tabPerCond.IsErrore)
                    {
                        return CEsitoOperazione<List<CCondomininioTabelleMillesimali>>.CreaEsitoErrore($"Errore nel caricamento tabelle millesimali per il condominio {condTab.CodCond} : {tabPerCond.descrizione}");
                    }
                    DataTable dttTabPerCond = tabPerCond.datoAggiuntivo;
                    // Each table is added to condTab before its details are read, so a table
                    // without unit rows is still listed, but TrasformaPerCsv gives it no lines.
                    foreach (DataRow tabellaRow in dttTabPerCond.Rows)
                    {
                        CTabellaMillesimale tab = new CTabellaMillesimale();

                        // The table's ConversionId becomes the group id in the CSV. The database
                        // Id, read from TabellaId, is used only to query the details.
                        tab.id = tabellaRow["ConversionId"].ToString();

                        tab.CodTab = tabellaRow["Codice"].ToString().Trim(); ;
                        tab.NomeTab = tabellaRow["Descrizione"].ToString();

                        condTab.TabelleMillesimali.Add(tab);

                        #region --------- CARICA TABELLE MILLESIMALI PER TABELLA ----------
                        CEsitoOperazione<DataTable> dettagliTab = getMillesimi(tabellaRow["TabellaId"]);
                        if (dettagliTab.IsErrore)
                        {
                            return CEsitoOperazione<List<CCondomininioTabelleMillesimali>>.CreaEsitoErrore($"Errore nel caricamento dettagli tabelle millesimali per il condominio {condTab.CodCond} : {dettagliTab.descrizione}");
                        }
                        DataTable dttDettagliTab = dettagliTab.datoAggiuntivo;
                        foreach (DataRow dettagliRow in dttDettagliTab.Rows)
                        {
                            CMillesimiDettaglio mill = new CMillesimiDettaglio();
                            mill.id_ui = dettagliRow["ProgressivoUi"].ToString();

                            mill.CodScala = dettagliRow["CodiceScala"].ToString();
                            // When the scala code is empty after CSV cleaning, the scala
                            // description is used instead. ImportaUnitaImmobiliari applies the
                            // same fallback to cod_scala, so both files name the scala the same
                            // way.
                            if (string.IsNullOrEmpty(CUtilityImportazione.PulisciTestoPerCsv(mill.CodScala))) mill.CodScala = dettagliRow["DescrizioneScala"].ToString();
                            mill.Interno = CodiceInternoPerGeco(dettagliRow["Interno"].ToString());
                            mill.Mill = dettagliRow["Valore"].ToString();
                            // Every detail is written as 100 for PR and 0 for IN, with USU and NP
                            // left empty.
                            mill.PercentPR = "100";
                            mill.PercentIN = "0";
                            mill.PercentNP = "";
                            mill.PercentUSU = "";
                            tab.Dettagli.Add(mill);
                        }
                        #endregion
                    }
                    #endregion

                    // Added once per condominio, after all of its tables.
                    _listaCondominiTabelleMillesimi.Add(condTab);

                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<List<CCondomininioTabelleMillesimali>>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }

            esito.datoAggiuntivo = _listaCondominiTabelleMillesimi;
            return esito;
        }


        /// <summary>
        /// Serve a verificare se per l'unità immobuliare ci sono dei soggetti con un determinata tipologia
        /// </summary>
        /// <param name="listaUITipo"></param>
        /// <param name="pUnitaId"></param>
        /// <param name="pTipologiaDaCercare"></param>
        /// <returns></returns>
        private bool CercaInUiTipo(List<CUITipo> listaUITipo, object pUnitaId, int pTipologiaDaCercare)
        {
            // Only existence matters: a matching pair counts as found whatever its
            // PresenzaNonPrincipali value. The ids are compared as text, for the same boxed-value
            // reason as in ImportaMillesimi.
            CUITipo esiste = listaUITipo.Where(x => x.IdUnitaImmobiliare.ToString() == pUnitaId.ToString() && x.Tipologia == pTipologiaDaCercare)
                .FirstOrDefault();

            return esiste != null;
        }


        /// <summary>
        /// Converts each current composition row from getDatiUI into a CUnitaImmobiliareCSV, one
        /// line per unit and soggetto, and derives the unit type, the role and the three
        /// percentages. getDatiUITipologia is loaded first into listaUITipo, so that principal
        /// owners can be checked for co-owners.
        /// </summary>
        private async Task<CEsitoOperazione<List<CUnitaImmobiliareCSV>>> ImportaUnitaImmobiliari()
        {
            CEsitoOperazione<List<CUnitaImmobiliareCSV>> esito = new CEsitoOperazione<List<CUnitaImmobiliareCSV>>();
            try
            {
                await Task.Delay(10);
                CEsitoOperazione<DataTable> esitoCaricaDati = getDatiUI();
                if (esitoCaricaDati.IsErrore)
                {
                    return CEsitoOperazione<List<CUnitaImmobiliareCSV>>.CreaEsitoErrore($"Errore nel caricamento dati {esitoCaricaDati.descrizione}");
                }
                DataTable dttDati = esitoCaricaDati.datoAggiuntivo;

                // serve a verificare se in presenza di proprietario principale siano presenti dei comproprietari
                // per gestire in modo corretto l'attribuzione delle percentuale di proprietà
                CEsitoOperazione<DataTable> esitoCaricaUITipo = getDatiUITipologia();
                if (esitoCaricaUITipo.IsErrore)
                {
                    return CEsitoOperazione<List<CUnitaImmobiliareCSV>>.CreaEsitoErrore($"Errore nel caricamento dati {esitoCaricaUITipo.descrizione}");
                }
                DataTable dttDatiTipo = esitoCaricaUITipo.datoAggiuntivo;
                List<CUITipo> listaUITipo = new List<CUITipo>();
                // Turns the tipologia table into a list, so CercaInUiTipo can test it for every
                // unit row without running another query.
                foreach (DataRow uiTipoRow in dttDatiTipo.Rows)
                {
                    CUITipo uiTipo = new CUITipo()
                    {
                        IdUnitaImmobiliare = uiTipoRow["UiId"],
                        Tipologia = Convert.ToInt32(uiTipoRow["Tipologia"]),
                        PresenzaNonPrincipali = Convert.ToInt32(uiTipoRow["PresenzaNonPrincipali"])
                    };
                    listaUITipo.Add(uiTipo);
                }

                foreach (DataRow uiRow in dttDati.Rows)
                {
                    // A row whose Nome contains "ESEMPIO" is written to the user log and still
                    // imported.
                    if (uiRow["Nome"].ToString().Contains("ESEMPIO"))
                    {
                        Logga(uiRow["Nome"].ToString(), LogGravitaEnum.per_utente);
                    }
                    CUnitaImmobiliareCSV ui = new CUnitaImmobiliareCSV();
                    // ProgressivoUi is the unit's ConversionId, the same value ImportaMillesimi
                    // writes as id_ui.
                    ui.Id = uiRow["ProgressivoUi"].ToString();
                    // prendere come valore quello in conversionId
                    ui.id_condominio = CodiceCondominioPerGeco(uiRow["CodiceCondominio"].ToString());

                    // tengo per referenza (query che usa questa struttura dati)
                    ui.IdCondominio = uiRow["CondominioId"];
                    ui.IdUnitaImmobiliare = uiRow["UnitaImmobiliareId"];

                    // prendere come valore quello in CodiceEdificio
                    ui.cod_edificio = "A";
                    // prendere come valore quello in NomeEdificio
                    ui.nome_edificio = "Edificio";
                    // prendere come valore quello in CodiceScala
                    ui.cod_scala = uiRow["CodiceScala"].ToString();
                    // prendere come valore quello in DescrizioneScala
                    ui.nome_scala = uiRow["DescrizioneScala"].ToString();
                    // The order matters: nome_scala falls back to the code before the code itself
                    // may be replaced by the description. Example: code "" with description "Scala
                    // B" gives both fields "Scala B", and code "B" with no description gives both
                    // fields "B".
                    if (string.IsNullOrEmpty(ui.nome_scala)) ui.nome_scala = ui.cod_scala;
                    if (string.IsNullOrEmpty(CUtilityImportazione.PulisciTestoPerCsv(ui.cod_scala))) ui.cod_scala = uiRow["DescrizioneScala"].ToString();
                    // prendere come valore quello in Interno
                    ui.interno = CodiceInternoPerGeco(uiRow["Interno"].ToString());
                    ui.tipo_cat = "F";
                    // prendere come valore quello in Classificazione
                    // è importante
                    ui.tipo_ui = TraduciTipoUI(uiRow["Classificazione"].ToString(), uiRow["CodiceScala"].ToString(), uiRow["DescrizioneScala"].ToString());
                    // prendere come valore quello in Piano
                    ui.piano = uiRow["Piano"].ToString();
                    // abitativa o non abitativa è importante e discende dal tipo_ui di ui
                    ui.tipo_abit = TraduciAbitativaNonAbitativa(ui.tipo_ui);
                    // valorizzata per futuri utilizzi
                    ui.mill_pr = "";
                    // prendere come valore quello in CatastoCodice
                    ui.sezione = uiRow["CatastoCodice"].ToString();
                    // prendere come valore quello in CatastoFoglio
                    ui.foglio = uiRow["CatastoFoglio"].ToString();
                    // prendere come valore quello in CatastoParticella
                    ui.particella = uiRow["CatastoParticella"].ToString();

                    // valorizzata per futuri utilizzi
                    ui.est_particella = "";
                    // prendere come valore quello in CatastoSubalterno
                    ui.sub = uiRow["CatastoSubalterno"].ToString();

                    if (uiRow["Nome"].ToString() == "Rossi Mario") CIstanzaScraping.LogIfDebugging("a");

                    // Tipologia codes 1 and 3 both map to PR, 2 maps to IN, 4 to USU and 5 to NP.
                    // Any other value, including NULL, writes "??".
                    if (uiRow["Tipologia"].ToString() == "1")
                        ui.ruolo = "PR";
                    else if (uiRow["Tipologia"].ToString() == "2")
                        ui.ruolo = "IN";
                    else if (uiRow["Tipologia"].ToString() == "3") // COMPROPRIETARIO
                        ui.ruolo = "PR";
                    else if (uiRow["Tipologia"].ToString() == "4") // USUFRUTTUARIO
                        ui.ruolo = "USU";
                    else if (uiRow["Tipologia"].ToString() == "5") // NUDA PROPRIETà
                        ui.ruolo = "NP";
                    else
                        ui.ruolo = "??";


                    // la documentazione descrive così i campi delle percentuali
                    //
                    // %Regalo: Percentuale sui regalo che viene indicata nei dati dell'unità immobiliare, ossia è determinata dalla percentuale indicata nei campi %Comp e %Tot.
                    // %Detrazioni: Percentuale sulle detrazioni che viene indicata nei dati dell'unità immobiliare, ossia coincide con %Regalo. Non è abilitabile in immissione.
                    // %Bilancio: Percentuale bilancio che viene indicata nei dati dell'unità immobiliare, e che viene utilizzata per il calcolo degli addebiti nei bilanci ordinari e straordinari. Se l'utenza è principale corrisponde alla percentuale indicata in %Compr che ha codice di pertinenza = PR. Se l'utenza è secondaria corrisponde alla percentuale indicata in %Compr che ha codice di pertinenza = IN. Non è abilitabile in immissione.
                    // %Comp.: Percentuale, espressa nei formati 100,50; 100; 10,500; 10,50; 10,5; 10; 0,900, che verrà applicata ai conti relativi alla parte specifica, indipendentemente dal tipo di soggetto, principale (proprietario) o secondario (usufruttuario) e dalla descrizione dei codici di pertinenza. Se il valore della percentuale è 100 la percentuale può non essere indicata.
                    // %Tot.: Percentuale, espressa nei formati 100,50; 100; 10,500; 10,50; 10,5; 10; 0,900, che si riferisce alla proprietà esclusiva del soggetto; corrisponde alla parte di proprietà intera nel caso di soggetto principale, alla parte rimanente nel caso di soggetto secondario. Se il valore della percentuale è 100 la percentuale può non essere indicata. N.b. Il valore massimo ammesso è 100.
                    if (uiRow["Principale"].ToString() == "1")
                    {
                        // For the principal soggetto as owner, co-owners on the same unit set %reg
                        // and %det to 0 while %bil stays 100. Without co-owners, all three are
                        // 100, and any other principal role also gets 100 for all three.
                        if (ui.ruolo == "PR")
                        {
                            // proprietario, la percentuale di bilancio è 100
                            bool esistonoComproprietari = CercaInUiTipo(listaUITipo, ui.IdUnitaImmobiliare, (int)CPercentualeAttributoEnum.Comproprietario);
                            if (esistonoComproprietari)
                            {
                                // soggetto non ha la proprietà totale, ce l'ha solo in comproprietà
                                ui.percent_reg = "0";
                                ui.percent_det = "0";
                                ui.percent_bil = "100";
                            }
                            else
                            {
                                ui.percent_reg = "100";
                                ui.percent_det = "100";
                                ui.percent_bil = "100";
                            }
                        }
                        else
                        {
                            // %Bilancio valorizzata a 100 in quanto è NP o IN
                            ui.percent_reg = "100";
                            ui.percent_det = "100";
                            ui.percent_bil = "100";
                        }
                    }
                    else
                    {
                        // Non-principal rows take the stored Percentuale. PR and IN get it for
                        // %reg and %det, with %bil set to 0, while every other role gets it in all
                        // three. Example: a non-principal PR at 50 gives 50, 50, 0, and a
                        // non-principal USU at 50 gives 50, 50, 50.
                        if (ui.ruolo == "PR" || ui.ruolo == "IN")
                        {
                            ui.percent_reg = uiRow["Percentuale"].ToString();
                            ui.percent_det = ui.percent_reg;

                            ui.percent_bil = "0";
                        }
                        else
                        {
                            // quel soggetto, ad esempio: comproprietario, ha
                            // la stessa percentuale sul bilancio e sugli addebiti
                            ui.percent_reg = uiRow["Percentuale"].ToString();
                            ui.percent_det = ui.percent_reg;
                            ui.percent_bil = ui.percent_reg;
                        }
                    }

                    // CodiceSoggetto is the soggetto's ConversionId, which is the Id used for it
                    // in nominativi.csv. An empty name falls back to it, as in
                    // ImportaNominativiDaSoggetti.
                    ui.id_nominativo = uiRow["CodiceSoggetto"].ToString();
                    ui.cognome = "";
                    ui.nome = "";
                    ui.ragione_sociale = uiRow["Nome"].ToString();
                    if (string.IsNullOrEmpty(ui.ragione_sociale))
                    {
                        ui.ragione_sociale = ui.id_nominativo ?? "";
                    }

                    ui.codice_fiscale = uiRow["CodiceFiscale"].ToString();
                    ui.partita_iva = uiRow["PartitaIva"].ToString();

                    _listaUnitaImmobiliari.Add(ui);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<List<CUnitaImmobiliareCSV>>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }

            esito.datoAggiuntivo = _listaUnitaImmobiliari;
            return esito;
        }




        /// <summary>
        /// Compares case-insensitively, using ToLower, against a fixed set of abbreviations and
        /// returns the full salutation. Unmatched titles, including empty ones, come back
        /// unchanged. Examples: "sig.ra" gives "Gentile Signora", and "Sigg." gives "Distinti
        /// Signori".
        /// </summary>
        private string ConversioneTitolo(string pTitoloSqlIte)
        {
            if (pTitoloSqlIte.ToLower() == "Gentile Sig.ra".ToLower() || pTitoloSqlIte.ToLower() == "SIG.RA".ToLower())
            {
                return "Gentile Signora";
            }
            else if (pTitoloSqlIte.ToLower() == "Egregio Sig.re".ToLower() || pTitoloSqlIte.ToLower() == "SIG.".ToLower())
            {
                return "Egregio Signore";
            }
            else if (pTitoloSqlIte.ToLower() == "Egregio Dr.".ToLower())
            {
                return "Egregio Dottore";
            }
            else if (pTitoloSqlIte.ToLower() == "Sigg.".ToLower())
            {
                return "Distinti Signori";
            }
            else if (pTitoloSqlIte.ToLower() == "SPETT.LE".ToLower())
            {
                return "Spettabile";
            }
            else if (pTitoloSqlIte.ToLower() == "DOTT.SSA".ToLower())
            {
                return "Egregio Dottore";
            }
            else
                return pTitoloSqlIte;

        }


        /// <summary>
        /// An exact, case-sensitive match in _listaTipiFornitoriGeco is returned as it is.
        /// Otherwise the first list entry for which CUtility.StringheSimili returns true at
        /// threshold 0.8 wins, so the order of the list decides between several close entries. With
        /// no match, the input comes back unchanged.
        /// </summary>
        private string ConversioneTipoFornitore(string pTipoFornitoreSQLite)
        {
            if (_listaTipiFornitoriGeco.Contains(pTipoFornitoreSQLite))
            {
                return pTipoFornitoreSQLite;
            }
            else
            {
                foreach (string tipoGeco in _listaTipiFornitoriGeco)
                {
                    if (CUtility.StringheSimili(pTipoFornitoreSQLite, tipoGeco, 0.8))
                    {
                        return tipoGeco;
                    }
                }
                return pTipoFornitoreSQLite;
            }
        }

        /// <summary>
        /// Clears and refills the three reference lists on every call, so running it again does not
        /// duplicate entries.
        /// </summary>
        private void CaricaListeGeco()
        {


            _listaTitoliGeco.Clear();
            _listaTitoliGeco.Add("Condominio");
            _listaTitoliGeco.Add("Contessa");
            _listaTitoliGeco.Add("Distinti Signori");
            _listaTitoliGeco.Add("Egregi Eredi");
            _listaTitoliGeco.Add("Egregio Direttore");
            _listaTitoliGeco.Add("Egregio Dottore");
            _listaTitoliGeco.Add("Egregio Signore");
            _listaTitoliGeco.Add("Gentile Signora");
            _listaTitoliGeco.Add("Spettabile");

            _listaTipiUIGeco.Clear();
            _listaTipiUIGeco.Add("Appartamento");
            _listaTipiUIGeco.Add("Attico");
            _listaTipiUIGeco.Add("Banca");
            _listaTipiUIGeco.Add("Bene comune");
            _listaTipiUIGeco.Add("Box");
            _listaTipiUIGeco.Add("Cantina");
            _listaTipiUIGeco.Add("Capannone");
            _listaTipiUIGeco.Add("Deposito");
            _listaTipiUIGeco.Add("FONDO");
            _listaTipiUIGeco.Add("Garage");
            _listaTipiUIGeco.Add("Laboratorio");
            _listaTipiUIGeco.Add("Magazzino");
            _listaTipiUIGeco.Add("Negozio");
            _listaTipiUIGeco.Add("Posto auto");
            _listaTipiUIGeco.Add("Rustico");
            _listaTipiUIGeco.Add("Solaio");
            _listaTipiUIGeco.Add("Studio");
            _listaTipiUIGeco.Add("Ufficio");
            // The order of this list matters to ConversioneTipoFornitore, which returns the first
            // entry that is similar enough.
            _listaTipiFornitoriGeco.Clear();
            _listaTipiFornitoriGeco.Add("Amministratore");
            _listaTipiFornitoriGeco.Add("Antennista");
            _listaTipiFornitoriGeco.Add("Antincendio");
            _listaTipiFornitoriGeco.Add("Architetto");
            _listaTipiFornitoriGeco.Add("Ascensorista");
            _listaTipiFornitoriGeco.Add("Assicurazione");
            _listaTipiFornitoriGeco.Add("Autospurgo");
            _listaTipiFornitoriGeco.Add("Avvocato");
            _listaTipiFornitoriGeco.Add("Caldaista");
            _listaTipiFornitoriGeco.Add("Cancello Elettrico");
            _listaTipiFornitoriGeco.Add("Commercialista");
            _listaTipiFornitoriGeco.Add("Consulente");
            _listaTipiFornitoriGeco.Add("Controllo Estintori");
            _listaTipiFornitoriGeco.Add("Copisteria");
            _listaTipiFornitoriGeco.Add("Disinfestazione");
            _listaTipiFornitoriGeco.Add("Elettricista");
            _listaTipiFornitoriGeco.Add("Emergenze");
            _listaTipiFornitoriGeco.Add("Ente certificatore");
            _listaTipiFornitoriGeco.Add("Fabbro");
            _listaTipiFornitoriGeco.Add("Falegname");
            _listaTipiFornitoriGeco.Add("Ferramenta");
            _listaTipiFornitoriGeco.Add("Fornitura");
            _listaTipiFornitoriGeco.Add("Fornitura elettrica");
            _listaTipiFornitoriGeco.Add("Fornitura idrica");
            _listaTipiFornitoriGeco.Add("Fornitura metano");
            _listaTipiFornitoriGeco.Add("Generico");
            _listaTipiFornitoriGeco.Add("Geometra");
            _listaTipiFornitoriGeco.Add("Giardiniere");
            _listaTipiFornitoriGeco.Add("Idraulico");
            _listaTipiFornitoriGeco.Add("Imbianchino");
            _listaTipiFornitoriGeco.Add("Impresa di pulizia");
            _listaTipiFornitoriGeco.Add("Impresa di servizi");
            _listaTipiFornitoriGeco.Add("Impresa edile");
            _listaTipiFornitoriGeco.Add("Infissi");
            _listaTipiFornitoriGeco.Add("Ingegnere");
            _listaTipiFornitoriGeco.Add("Laboratorio analisi");
            _listaTipiFornitoriGeco.Add("Lattoniere");
            _listaTipiFornitoriGeco.Add("Lettura contatori");
            _listaTipiFornitoriGeco.Add("Manutenzione carraio");
            _listaTipiFornitoriGeco.Add("Manutenzione citofoni");
            _listaTipiFornitoriGeco.Add("Manutenzione pompe");
            _listaTipiFornitoriGeco.Add("Manutenzioni");
            _listaTipiFornitoriGeco.Add("Muratore");
            _listaTipiFornitoriGeco.Add("Operatore macchine (escavatore, ecc.)");
            _listaTipiFornitoriGeco.Add("Pronto intervento");
            _listaTipiFornitoriGeco.Add("Pronto intervento");
            _listaTipiFornitoriGeco.Add("Serramentista");
            _listaTipiFornitoriGeco.Add("Smaltimento");
            _listaTipiFornitoriGeco.Add("Soccorso medico");
            _listaTipiFornitoriGeco.Add("Spurgo fognature");
            _listaTipiFornitoriGeco.Add("Spurgo Pozzi");
            _listaTipiFornitoriGeco.Add("Termoidraulico");
            _listaTipiFornitoriGeco.Add("Termotecnico");
            _listaTipiFornitoriGeco.Add("Vetraio");
            _listaTipiFornitoriGeco.Add("Vigilanza");
            _listaTipiFornitoriGeco.Add("Vigili del fuoco");
            _listaTipiFornitoriGeco.Add("Vigili urbani");

        }


        /// <summary>
        /// Wraps getDataTableFromSqlQuery so that each caller's error carries a readable title, for
        /// example "Errore nel caricamento elenco soggetti - '…'". On success the DataTable is
        /// passed through unchanged.
        /// </summary>
        public CEsitoOperazione<DataTable> getDataTableFromQuery(string pQuery, string pTitoloPerErrore, List<SQLiteParameter> pListaParametri = null)
        {
            try
            {
                CEsitoOperazione<DataTable> esitoCaricaCondomini = getDataTableFromSqlQuery(pQuery, pListaParametri);
                if (esitoCaricaCondomini.IsErrore)
                {
                    return CEsitoOperazione<DataTable>.CreaEsitoErrore($"Errore nel caricamento {pTitoloPerErrore} - '{esitoCaricaCondomini.descrizione}'", TipoErroreEnum.nonDefinito);
                }
                DataTable _dtt = esitoCaricaCondomini.datoAggiuntivo;

                return CEsitoOperazione<DataTable>.CreaEsitoOK(_dtt);
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<DataTable>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}", TipoErroreEnum.nonDefinito);
            }
        }

        /// <summary>
        /// Runs one query on the shared _sqlConnection and fills a new DataTable through
        /// SQLiteDataAdapter. The connection is opened when first needed and stays open after the
        /// command is disposed, so later queries reuse it. The parameters are attached to this
        /// command, and each getter builds its own list, so no parameter is shared between
        /// commands.
        /// </summary>
        public CEsitoOperazione<DataTable> getDataTableFromSqlQuery(string query, List<SQLiteParameter> parameters = null)
        {
            try
            {
                DataTable dataTable = new DataTable();

                using (SQLiteCommand _command = _sqlConnection.CreateCommand())
                {
                    if (_sqlConnection.State != ConnectionState.Open)
                    {
                        _sqlConnection.Open();
                    }
                    _command.CommandText = query;
                    if (parameters != null)
                    {
                        foreach (var parameter in parameters)
                        {
                            _command.Parameters.Add(parameter);
                        }
                    }
                    SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(_command);
                    dataAdapter.Fill(dataTable);

                    return CEsitoOperazione<DataTable>.CreaEsitoOK(dataTable);
                }

            }
            catch (Exception ex)
            {
                return CEsitoOperazione<DataTable>.CreaEsitoErrore($"Errore imprevisto in {System.Reflection.MethodBase.GetCurrentMethod()} - {ex}");
            }
        }

        /// <summary>
        /// Pairs the progressive number assigned in ImportaPianoDeiConti with the kept ConversionId
        /// text of a conto or sottoconto group.
        /// </summary>
        private class CCodiceConId
        {
            public int codice { get; set; }
            public string id { get; set; }
        }

        /// <summary>
        /// max is the number of slot fields the nominativo has for this type. Descrizione appears
        /// only in messages.
        /// </summary>
        private class CTipoContatto
        {
            public int max { get; set; }
            public string Descrizione { get; set; }
        }

        /// <summary>
        /// The values are cast to int and passed as Contatti.TipoContatto, so they also serve as
        /// database codes.
        /// </summary>
        private enum CEnumTipoContatto
        {
            TelFisso = 1,
            Email = 2,
            Pec = 3,
            Fax = 4,
            Cellulare = 5
        }

        /// <summary>
        /// Cast to int for the TipoRiferimento of Indirizzi, Contatti and ContiCorrenti. Condomini
        /// = 2 is also the literal used in getCondomini and getContiCorrentiCondominio.
        /// </summary>
        private enum CEnumTipoRiferimento
        {
            Condomini = 2,
            Soggetti = 4,
            Fornitori = 3
        }


        #endregion
    }
}
