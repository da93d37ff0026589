/*
 * Stores the configuration and the invoice records in one LiteDB file in the user's folder,
 * opening a new connection for each operation and disposing it when the operation ends. Invoices
 * go in the "fatture" collection, and their XML files go in LiteDB FileStorage, linked by a
 * generated id saved on the record. Save, delete, existence checks and file retrieval all find an
 * invoice by the same six fields: profile, fiscal subject, number, issue date, seller id and buyer
 * id. Instance methods start their result as OK, add failure sub-results to it, and catch
 * exceptions instead of letting them propagate.
 */
using MelreRenDLL.Classi.Dati;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using LiteDB;
using Newtonsoft.Json;
using TestScrapingLauncher.Classi.Mapping;
using TestScrapingLauncher.Classi.Mapping.Dto;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Implements IFatturaStorage over LiteDB; every method opens its own connection, so calls
    /// share no in-memory state and see only what is already written to the file.
    /// </summary>
    public class CLiteDB : IFatturaStorage
    {
        /// <summary>
        /// LiteDB accepts a plain file path as its connection string, so the database is the
        /// "caronte.db" file in the folder returned by CUtility.GetPercorsoCartellaUtenteWindows.
        /// </summary>
        public static string GetConnectionString()
        {
            return Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "caronte.db");
        }

        // Metodo per ottenere la connessione a LiteDB
        public static LiteDatabase getLiteDBConnection()
        {
            return new LiteDatabase(GetConnectionString());
        }

        // Metodo per salvare la configurazione nel DB
        public static void SalvaConfigurazioneNelDB(CConfigurazione pConfigurazione)
        {
            using (var db = getLiteDBConnection())
            {
                // Upsert uses the Id of the mapped document to decide between inserting and
                // replacing, so the mapping must keep a stable Id for the saved configuration to
                // be replaced rather than duplicated.
                var doc = pConfigurazione.MapToDb();
                var col = db.GetCollection<CConfigurazioneDB>("configurazione");
                col.Upsert(doc);                // inserisce o aggiorna
                col.EnsureIndex(x => x.Id);     // indice sull’_id
            }
        }

        // Metodo per caricare la configurazione dal DB
        public static CConfigurazione CaricaConfigurazioneDaDB()
        {
            using (var db = getLiteDBConnection())
            {
                var col = db.GetCollection<CConfigurazioneDB>("configurazione");
                // Only the first document in the collection is read, so a single configuration is
                // used per database file.
                return col.Query().FirstOrDefault().MapToModel();
            }
        }

        /// <summary>
        /// The steps are: ensure the unique index, map, validate, look for an existing record,
        /// attach the XML, then upsert. A validation failure returns before anything is written;
        /// any exception, including a unique-index violation, becomes a NonRiuscito sub-result.
        /// </summary>
        public async Task<CEsitoOperazione> SalvaFattura(CDatiFattura pFattura)
        {
            // Awaiting an already completed task does not yield, so all the blocking database work
            // below runs synchronously on the caller's thread; the other async methods here follow
            // the same pattern.
            await Task.CompletedTask;

            CEsitoOperazione esito = new(EsitoOperazioneEnum.OK, "Salva fattura nel database");

            try
            {
                using (var db = getLiteDBConnection())
                {
                    // Ensuring the unique index does nothing once the index exists, but it must
                    // run before the insert so that a second record with the same
                    // ChiaveUnicaFattura is rejected by LiteDB.
                    var col = db.GetCollection<CFatturaDB>("fatture");

                    // Indice unico
                    col.EnsureIndex("idx_chiave_unica_fattura",
                                    x => x.ChiaveUnicaFattura,
                                    unique: true);

                    // Mapping
                    var fatturaDB = pFattura.MapToDb();

                    // Validation runs on the mapped DB object before any write, so an invalid
                    // invoice leaves both the collection and FileStorage untouched.
                    var erroreValidazione = fatturaDB.Validazione();
                    if (!erroreValidazione.IsOk)
                    {
                        esito.AggiungiSottoEsito(erroreValidazione, true);
                        return esito;
                    }

                    // Cerca fattura esistente
                    var existing = col.FindOne(x =>
                        x.IdProfilo == fatturaDB.IdProfilo &&
                        x.IdSoggettoFiscale == fatturaDB.IdSoggettoFiscale &&
                        x.NumeroFattura == fatturaDB.NumeroFattura &&
                        x.DataEmissione == fatturaDB.DataEmissione &&
                        x.IdCedentePrestatore == fatturaDB.IdCedentePrestatore &&
                        x.IdCessionarioCommittente == fatturaDB.IdCessionarioCommittente);

                    // Reusing the stored Id makes the later Upsert replace the existing document
                    // for the same six-field key instead of adding a second one.
                    if (existing != null)
                    {
                        fatturaDB.Id = existing.Id;
                    }

                    // Salva il file XML in FileStorage (se presente)
                    if (!string.IsNullOrEmpty(pFattura.PercorsoFileXmlScaricato) &&
                        File.Exists(pFattura.PercorsoFileXmlScaricato))
                    {
                        // Each save that has a readable file uploads it again under a fresh
                        // ObjectId string, and the record then points to that new id.
                        var fileId = ObjectId.NewObjectId().ToString();
                        using (FileStream fs = File.OpenRead(pFattura.PercorsoFileXmlScaricato))
                        {
                            db.FileStorage.Upload(
                                id: fileId,
                                filename: Path.GetFileName(pFattura.PercorsoFileXmlScaricato),
                                stream: fs);
                        }
                        // When there is no path or the file is missing, IdFileXml keeps whatever
                        // value MapToDb produced.
                        fatturaDB.IdFileXml = fileId;
                    }

                    // Upsert (inserisci o sostituisci se Id esiste)
                    col.Upsert(fatturaDB);
                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new(EsitoOperazioneEnum.NonRiuscito, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
            }

            return esito;
        }

        /// <summary>
        /// Returns every invoice of one profile, mapped back to the model; an unknown profile gives
        /// an empty list with an OK result.
        /// </summary>
        public async Task<CEsitoOperazione<List<CDatiFattura>>> GetFatture(string pIdProfilo)
        {
            await Task.CompletedTask;

            CEsitoOperazione<List<CDatiFattura>> esito = new(EsitoOperazioneEnum.OK, "Recupera fatture dal database");

            List<CDatiFattura> fattureRestituite = [];

            try
            {
                using (var db = getLiteDBConnection())
                {
                    var col = db.GetCollection<CFatturaDB>("fatture");

                    // Skip 0 with limit int.MaxValue means the result is not paged, so all matches
                    // are read.
                    var fatture = col.Find(x => x.IdProfilo == pIdProfilo,
                                            0,
                                            int.MaxValue);

                    foreach (var fatturaDB in fatture)
                    {
                        var fatturaModel = fatturaDB.MapToModel();
                        fattureRestituite.Add(fatturaModel);
                    }
                }

                // The list is assigned only after the connection closes without error; if an
                // exception occurs, datoAggiuntivo is never set here.
                esito.datoAggiuntivo = fattureRestituite;
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new(EsitoOperazioneEnum.NonRiuscito, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
            }

            return esito;
        }

        /// <summary>
        /// Builds one query from the filter. The profile always applies, and each non-empty
        /// criterion adds another Where, so all the criteria must match together.
        /// </summary>
        public async Task<CEsitoOperazione<List<CDatiFattura>>> GetFatture(CFiltroRicercaFatture filtro)
        {
            await Task.CompletedTask;

            CEsitoOperazione<List<CDatiFattura>> esito = new(EsitoOperazioneEnum.OK, "Recupera fatture dal database");
            List<CDatiFattura> fattureRestituite = new();

            try
            {
                using (var db = getLiteDBConnection())
                {
                    var col = db.GetCollection<CFatturaDB>("fatture");

                    var query = col.Query().Where(x => x.IdProfilo == filtro.IdProfilo);

                    if (!string.IsNullOrEmpty(filtro.NumeroFattura))
                        query = query.Where(x => x.NumeroFattura != null && x.NumeroFattura.Contains(filtro.NumeroFattura));

                    if (!string.IsNullOrEmpty(filtro.CedentePrestatore))
                        query = query.Where(x => (x.RagSocCedentePrestatore != null && x.RagSocCedentePrestatore.ToLowerInvariant().Contains(filtro.CedentePrestatore.ToLowerInvariant())) ||
                            (x.IdCedentePrestatore != null && x.IdCedentePrestatore.ToLowerInvariant().Contains(filtro.CedentePrestatore.ToLowerInvariant())));

                    if (!string.IsNullOrEmpty(filtro.CessionarioCommittente))
                        query = query.Where(x => (x.RagSocCessionarioCommittente != null && x.RagSocCessionarioCommittente.ToLowerInvariant().Contains(filtro.CessionarioCommittente.ToLowerInvariant())) ||
                            (x.IdCessionarioCommittente != null && x.IdCessionarioCommittente.ToLowerInvariant().Contains(filtro.CessionarioCommittente.ToLowerInvariant())));

                    // TipoDataFiltro picks the date field: "E" or empty means issue date, "R"
                    // means received date and "D" means download date. Any other value silently
                    // skips the date bound, and both bounds are inclusive.
                    if (filtro.DataDa != null)
                    {
                        if (filtro.TipoDataFiltro == "E" || string.IsNullOrEmpty(filtro.TipoDataFiltro))
                        {
                            query = query.Where(x => x.DataEmissione >= filtro.DataDa.Value);
                        }
                        else if (filtro.TipoDataFiltro == "R")
                        {
                            query = query.Where(x => x.DataRicezione >= filtro.DataDa.Value);
                        }
                        else if (filtro.TipoDataFiltro == "D")
                        {
                            query = query.Where(x => x.DataDownload >= filtro.DataDa.Value);
                        }
                    }

                    if (filtro.DataA != null)
                    {
                        if (filtro.TipoDataFiltro == "E" || string.IsNullOrEmpty(filtro.TipoDataFiltro))
                        {
                            query = query.Where(x => x.DataEmissione <= filtro.DataA.Value);
                        }
                        else if (filtro.TipoDataFiltro == "R")
                        {
                            query = query.Where(x => x.DataRicezione <= filtro.DataA.Value);
                        }
                        else if (filtro.TipoDataFiltro == "D")
                        {
                            query = query.Where(x => x.DataDownload <= filtro.DataA.Value);
                        }
                    }

                    // The sent/received flag must match exactly, not as a substring.
                    if (!string.IsNullOrEmpty(filtro.EmesseRicevute))
                        query = query.Where(x => x.EmessaRicevuta == filtro.EmesseRicevute);

                    // The query runs only here; every Where before this line only composes the
                    // query.
                    var list = query.ToList();


                    foreach (var fatturaDB in list)
                    {
                        var model = fatturaDB.MapToModel();
                        fattureRestituite.Add(model);
                    }
                }

                esito.datoAggiuntivo = fattureRestituite;
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new(EsitoOperazioneEnum.NonRiuscito, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
            }

            return esito;
        }

        /// <summary>
        /// Finds each invoice by the six-field key and deletes its FileStorage file before the
        /// record. An invoice that is not found adds a failure and the loop moves on to the next
        /// one; an exception ends the loop, and invoices already deleted stay deleted.
        /// </summary>
        public async Task<CEsitoOperazione> EliminaFatture(List<CDatiFattura> fattureDaEliminare)
        {
            await Task.CompletedTask;

            CEsitoOperazione esito = new(EsitoOperazioneEnum.OK, "Eliminazione fatture");

            try
            {
                using (var db = getLiteDBConnection())
                {
                    var col = db.GetCollection<CFatturaDB>("fatture");

                    foreach (var fattura in fattureDaEliminare)
                    {
                        var fattureDB = col.FindOne(x =>
                            x.IdProfilo == fattura.IdProfilo &&
                            x.IdSoggettoFiscale == fattura.IdSoggettoFiscale &&
                            x.NumeroFattura == fattura.NumeroFattura &&
                            x.DataEmissione == fattura.DataEmissione &&
                            x.IdCedentePrestatore == fattura.IdCedentePrestatore &&
                            x.IdCessionarioCommittente == fattura.IdCessionarioCommittente);

                        if (fattureDB != null)
                        {
                            // The file is removed only when an id is linked, so records without
                            // XML delete cleanly.
                            if (!string.IsNullOrEmpty(fattureDB.IdFileXml))
                            {
                                db.FileStorage.Delete(fattureDB.IdFileXml);
                            }

                            col.Delete(fattureDB.Id);
                        }
                        else
                        {
                            esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.NonRiuscito, $"Fattura non trovata: {fattura.NumeroFattura} - {fattura.DataEmissione}"), true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new(EsitoOperazioneEnum.NonRiuscito, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
            }

            return esito;
        }

        /// <summary>
        /// Returns true only when the profile had at least one invoice and every deletion
        /// succeeded. A profile with no invoices, or a failed read, gives an empty list and
        /// therefore false.
        /// </summary>
        public async Task<bool> EliminaTutteFatture(string pIdProfilo)
        {
            await Task.CompletedTask;

            CEsitoOperazione<List<CDatiFattura>> esitoGetFatture = await GetFatture(pIdProfilo);
            // If GetFatture failed, datoAggiuntivo may be null, and it is replaced by an empty
            // list so that nothing is deleted.
            List<CDatiFattura> fattureDaEliminare = esitoGetFatture.datoAggiuntivo ?? new();
            CEsitoOperazione esitoEliminazione = await EliminaFatture(fattureDaEliminare);

            bool eliminazioneOk = fattureDaEliminare.Any() && esitoEliminazione.IsOk;

            return eliminazioneOk;
        }

        /// <summary>
        /// Carica un file in LiteDB.FileStorage e restituisce l'id del file caricato
        /// </summary>
        /// <param name="db"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static string? UploadFileToFileStorage(LiteDatabase db, string filePath)
        {
            // Returns null without touching storage when the path is empty or the file does not
            // exist; otherwise it returns the new ObjectId string used as the file id.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                var allegaFileId = ObjectId.NewObjectId().ToString();
                using (FileStream fs = File.OpenRead(filePath))
                {
                    db.FileStorage.Upload(
                        id: allegaFileId,
                        filename: Path.GetFileName(filePath),
                        stream: fs);
                }

                return allegaFileId;
            }

            return null;
        }

        /// <summary>
        /// Identifies the record only by the LiteDB Id carried through MapToDb, not by the
        /// six-field key. If no document has that Id, the method reports a failure and writes
        /// nothing.
        /// </summary>
        public async Task<CEsitoOperazione> AggiornaFattura(CDatiFattura fattura)
        {
            await Task.CompletedTask;

            CEsitoOperazione esito = new(EsitoOperazioneEnum.OK, "Aggiornamento fattura");

            try
            {
                using (var db = getLiteDBConnection())
                {
                    var col = db.GetCollection<CFatturaDB>("fatture");

                    var fatturaDaAggiornare = fattura.MapToDb();

                    // Recupero da DB la fattura esistente (per sicurezza se identificiamo in base all'Id di LiteDB)
                    var esistente = col.FindById(fatturaDaAggiornare.Id);
                    if (esistente == null)
                    {
                        CEsitoOperazione esitoErrore = new(EsitoOperazioneEnum.NonRiuscito, $"Fattura non trovata per Id: {fatturaDaAggiornare.Id}");
                        esito.AggiungiSottoEsito(esitoErrore, true);
                        return esito;
                    }

                    // Update replaces the whole stored document with the mapped one, so any field
                    // the mapping leaves empty is overwritten too.
                    col.Update(fatturaDaAggiornare);
                }
            }
            catch (Exception ex)
            {
                CEsitoOperazione esitoErrore = new(EsitoOperazioneEnum.NonRiuscito, $"Errore in AggiornaFattura: {ex}");
                esito.AggiungiSottoEsito(esitoErrore, true);
            }

            return esito;
        }

        /// <summary>
        /// Both outcomes, found and not found, are OK results, and datoAggiuntivo carries the
        /// answer; only an exception produces NonRiuscito.
        /// </summary>
        public async Task<CEsitoOperazione<bool>> FatturaEsiste(CDatiFattura pFattura)
        {
            await Task.CompletedTask;

            CEsitoOperazione<bool> esito = new(EsitoOperazioneEnum.OK, "Verifica esistenza fattura");

            try
            {
                using (var db = getLiteDBConnection())
                {
                    var col = db.GetCollection<CFatturaDB>("fatture");
                    var fattura = col.FindOne(x =>
                        x.IdProfilo == pFattura.IdProfilo &&
                        x.IdSoggettoFiscale == pFattura.IdSoggettoFiscale &&
                        x.NumeroFattura == pFattura.NumeroFattura &&
                        x.DataEmissione == pFattura.DataEmissione &&
                        x.IdCedentePrestatore == pFattura.IdCedentePrestatore &&
                        x.IdCessionarioCommittente == pFattura.IdCessionarioCommittente);


                    if (fattura != null)
                    {
                        esito.AssegnaEsito(EsitoOperazioneEnum.OK, "Fattura già presente nel database");
                        esito.datoAggiuntivo = true;
                    }
                    else
                    {
                        esito.AssegnaEsito(EsitoOperazioneEnum.OK, "Fattura non trovata nel database");
                        esito.datoAggiuntivo = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CEsitoOperazione esitoErrore = new(EsitoOperazioneEnum.NonRiuscito, $"Errore in FatturaEsiste: {ex}");
                esito.AggiungiSottoEsito(esitoErrore, true);
            }

            return esito;
        }

        /// <summary>
        /// Shared by the XML and PDF paths: getFileId selects which stored id to follow, and
        /// tipoFile appears only in messages. With a destination path, the method writes the bytes
        /// there and returns the path; without one, it returns the file content as Base64.
        /// </summary>
        private async Task<CEsitoOperazione<string>> GetFileFattura(CDatiFattura pFattura, Func<CFatturaDB, string?> getFileId, string tipoFile, string? percorsoDestinazione = null)
        {
            await Task.CompletedTask;

            var esito = new CEsitoOperazione<string>(EsitoOperazioneEnum.OK, $"Recupero file {tipoFile} fattura");

            try
            {
                using (var db = getLiteDBConnection())
                {
                    var col = db.GetCollection<CFatturaDB>("fatture");
                    var fattura = col.FindOne(x =>
                        x.IdProfilo == pFattura.IdProfilo &&
                        x.IdSoggettoFiscale == pFattura.IdSoggettoFiscale &&
                        x.NumeroFattura == pFattura.NumeroFattura &&
                        x.DataEmissione == pFattura.DataEmissione &&
                        x.IdCedentePrestatore == pFattura.IdCedentePrestatore &&
                        x.IdCessionarioCommittente == pFattura.IdCessionarioCommittente);

                    // getFileId is called only when a record exists, so the selector never
                    // receives null.
                    var fileId = fattura != null ? getFileId(fattura) : null;
                    if (fattura == null || string.IsNullOrEmpty(fileId))
                    {
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.NonRiuscito, $"Fattura o file {tipoFile} non trovati"), true);
                        return esito;
                    }

                    // A record can point to an id that FileStorage no longer holds, and that case
                    // is reported separately from a missing record.
                    var fileXml = db.FileStorage.FindById(fileId);
                    if (fileXml == null)
                    {
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.NonRiuscito, $"File {tipoFile} non trovato nello storage"), true);
                        return esito;
                    }

                    using (var ms = new MemoryStream())
                    {
                        // The whole file is copied into memory before it is written or encoded.
                        fileXml.CopyTo(ms);
                        var fileBytes = ms.ToArray();

                        if (!string.IsNullOrEmpty(percorsoDestinazione))
                        {
                            File.WriteAllBytes(percorsoDestinazione, fileBytes);
                            // The result is replaced by a new OK result, so the earlier
                            // description text is not carried over on success.
                            esito = CEsitoOperazione<string>.CreaEsitoOK(percorsoDestinazione);
                        }
                        else
                        {
                            // 4. Converto in Base64 e lo restituisco
                            var fileContent = Convert.ToBase64String(fileBytes);
                            esito = CEsitoOperazione<string>.CreaEsitoOK(fileContent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.NonRiuscito, $"Errore in GetFile{tipoFile}Fattura: {ex}"), true);
            }

            return esito;
        }

        public async Task<CEsitoOperazione<string>> GetFileXmlFattura(CDatiFattura pFattura, string? percorsoDestinazione = null)
        {
            // Returns the XML as Base64 text, or writes it to percorsoDestinazione and returns
            // that path.
            return await GetFileFattura(pFattura, f => f.IdFileXml, "XML", percorsoDestinazione);
        }

        /// <summary>
        /// Writes the XML to the temporary folder, converts it to PDF, and then places the PDF
        /// where it was requested. Each step's result is added as a sub-result and IsOk is checked,
        /// so the first failing step ends the method.
        /// </summary>
        public async Task<CEsitoOperazione<string>> GetFilePdfFattura(CDatiFattura pFattura, string? percorsoDestinazione = null)
        {
            var esito = new CEsitoOperazione<string>(EsitoOperazioneEnum.OK, "Generazione file PDF anteprima della fattura");

            try
            {
                // Scarica l'XML nella cartella temporanea
                var percorsoTmpXml = Path.Combine(Path.GetTempPath(), pFattura.NomeFileFattura + ".xml");
                var esitoXml = await GetFileFattura(pFattura, f => f.IdFileXml, "XML", percorsoTmpXml);
                esito.AggiungiSottoEsito(esitoXml, true);
                if (!esito.IsOk) return esito;

                // Converte l'XML in PDF
                var convertitore = new CConvertitoreFileFattura();
                var esitoConversione = await convertitore.ConvertXMLtoPdf(percorsoTmpXml);
                esito.AggiungiSottoEsito(esitoConversione, true);
                if (!esito.IsOk) return esito;

                // Aggiorno il percorso del PDF che verrà utilizzato
                var percorsoPdf = esitoConversione.datoAggiuntivo!;

                // Posiziona il PDF nel percorso originariamente richiesto
                if (!string.IsNullOrEmpty(percorsoDestinazione) && percorsoPdf != percorsoDestinazione)
                {
                    File.Copy(percorsoPdf, percorsoDestinazione, true);
                    esito.datoAggiuntivo = percorsoDestinazione;
                }
                else
                {
                    esito.datoAggiuntivo = percorsoPdf;
                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.NonRiuscito, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
            }

            return esito;
        }

        /// <summary>
        /// Funzione da utilizzare solo con finalità di TEST o di comando utente
        /// </summary>
        public static void SvuotaArchivioFattureEAllegati(bool pFaiAncheLaCompattazioneDB = false)
        {
            using (var db = getLiteDBConnection())
            {
                var col = db.GetCollection<CFatturaDB>("fatture");

                var listaFileStorage = db.FileStorage.FindAll();
                foreach (var file in listaFileStorage)
                {
                    db.FileStorage.Delete(file.Id);
                }

                col.DeleteAll();
            }

            if (pFaiAncheLaCompattazioneDB)
            {
                RebuildDatabase(); // Compatta il file LiteDB
            }
        }

        public static void RebuildDatabase()
        {
            using (var db = getLiteDBConnection())
            {
                // Rebuild rewrites the data file, reclaiming the space freed by the deletions.
                db.Rebuild();
            }
        }
    }
}
