/*
 * Keeps a local LiteDB record per supplier tax code of its DURC status, last request date, expiry
 * and downloaded file, and fills it from a remote service. RichiediInfoDurcAPI asks the service
 * about a list of suppliers, then inserts or updates the "durcCollection" documents and stores
 * each returned Base64 file in the "filesDurc" storage under the id "$" plus the tax code. The
 * GetFileDurc overloads later copy those stored files into a per-user folder. The other methods
 * read the same collection, send request messages by PEC, or query a second web endpoint. Each
 * method opens and disposes its own database connection and reports failures through a
 * CEsitoOperazione instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CommandLine;
using SolteDex.Classi;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LiteDB;
using TestScrapingLauncher.Classi.Mapping;
using TestScrapingLauncher.Classi.Mapping.Dto;
using SolteDex.Classi.Dati;
using MimeKit;
using MailKit.Net.Smtp;
using MessaggiTrayGeco.ClassiDati;
using System.Net.Http.Headers;
using TestScrapingLauncher.Classi.API;
using System.Xml;
using System.IO.Compression;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Holds no fields, so every call stands alone; the shared state is only the LiteDB collection
    /// "durcCollection" and the file storage "filesDurc".
    /// </summary>
    public class CGestioneDurc
    {

        #region API


        /// <summary>
        /// The result's state starts as completed and becomes an error only in the catch block. Any
        /// exception stops the loop at that supplier, so suppliers handled earlier in the same
        /// response keep whatever was already written.
        /// </summary>
        public async Task<CEsitoOperazione> RichiediInfoDurcAPI(List<CInfoFornitore> pListaFornitori, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione esito = new CEsitoOperazione() { esito = EsitoOperazioneEnum.completato, descrizione = "Richiesta info durc completata con successo" };

            // Only the tax codes go to the service; descriptions stay in pListaFornitori and are
            // matched back by tax code when each reply is saved.
            List<string> lstCf = pListaFornitori.Select(x => x.codiceFiscale).ToList();

            try
            {
                CEsitoOperazione<CRispostaDurcAPI> richiestaDurc = await AppCaronte.Session.GestoreComunicazioni.RichiestaDurc(pProfilo.codice_licenza!, pProfilo.password_licenza!, lstCf);
                // An unsuccessful service reply is turned into an exception so that it reaches the
                // single catch block and its description becomes part of the returned message.
                if (!richiestaDurc.IsOk)
                {
                    throw new Exception("Risposta del servizio non valida: " + richiestaDurc.descrizione);
                }

                CRispostaDurcAPI risposta = richiestaDurc.datoAggiuntivo!;

                using (LiteDatabase db = CLiteDB.getLiteDBConnection())
                {
                    foreach (CRichiedentiDurcApi ric in risposta.richiedenti)
                    {
                        LiteDB.ILiteCollection<CDurcFornitoriDB> colDuricFornitori = db.GetCollection<CDurcFornitoriDB>("durcCollection");
                        // Both sides are lowercased, so a stored "abc123" matches a reply for
                        // "ABC123" and updates that record instead of adding a second one.
                        CDurcFornitoriDB? durcFornitoriDB = colDuricFornitori.Find(x => x.CodiceFiscalePiva.ToLower() == ric.cf.ToLower()).FirstOrDefault();
                        if (durcFornitoriDB == null)
                        {

                            // Inserisco il nuovo fornitore appena creato
                            var durcFornitori = new CDurcFornitori() { CodiceFiscalePiva = ric.cf };
                            // The description comes from the first input entry with exactly the
                            // same tax code (case-sensitive here), or an empty string when none
                            // matches.
                            durcFornitori.Descrizione = pListaFornitori.Where(x => x.codiceFiscale == ric.cf).FirstOrDefault()?.descrizione ?? "";
                            durcFornitori.DataUltimaRichiesta = CUtility.String2DateTime(ric.richiesta?.data_richiesta);
                            durcFornitori.DataScadenza = CUtility.String2DateTime(ric.richiesta?.durc?.data_scadenza);
                            durcFornitori.Stato = (CStatoDurcFornitoreEnum)ric.richiesta?.esito!;
                            // The stored name gets the tax code as a prefix: tax code "ABC" and
                            // file "d.pdf" give "ABC_d.pdf". If nome_file is null the result is
                            // just "ABC_".
                            durcFornitori.NomeFile = $@"{ric.cf}_{ric.richiesta?.durc?.nome_file}";

                            CDurcFornitoriDB durcFornitoriInsert = durcFornitori.MapToDb();
                            colDuricFornitori.Insert(durcFornitoriInsert);
                        }
                        else
                        {

                            // On update the two dates are overwritten only when the reply carries
                            // them, so an earlier request or expiry date survives a reply that has
                            // none. State and description are always replaced.
                            if (ric.richiesta?.data_richiesta != null)
                            {
                                durcFornitoriDB.DataUltimaRichiesta = CUtility.String2DateTime(ric.richiesta?.data_richiesta);
                            }

                            if (ric.richiesta?.durc?.data_scadenza != null)
                            {
                                durcFornitoriDB.DataScadenza = CUtility.String2DateTime(ric.richiesta?.durc?.data_scadenza);
                            }

                            durcFornitoriDB.Stato = (CStatoDurcFornitoreEnum)ric.richiesta?.esito!;
                            durcFornitoriDB.Descrizione = pListaFornitori.Where(x => x.codiceFiscale == ric.cf).FirstOrDefault()?.descrizione ?? "";
                            colDuricFornitori.Update(durcFornitoriDB);

                        }

                        //Procedo con l'eventuale inserimento nel LiteDB dei fornitori che hanno scaricato il file
                        if (ric.richiesta?.durc?.file != null)
                        {
                            ILiteStorage<string> st = db.GetStorage<string>("filesDurc");
                            // Convert.FromBase64String throws FormatException on text that is not
                            // valid Base64, which ends the whole loop through the outer catch.
                            using (MemoryStream fsSalva = new MemoryStream(Convert.FromBase64String(ric.richiesta?.durc.file!)))
                            {
                                // The file id is "$" followed by the tax code, the same key that
                                // both GetFileDurc overloads look up. The stored file name is
                                // nome_file without the tax-code prefix used for NomeFile.
                                st.Upload(string.Format("${0}", ric.cf), ric.richiesta?.durc?.nome_file, fsSalva);
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore imprevisto durante la Richiesta info durc. Errore: {ex.Message}";
            }

            return esito;
        }

        /// <summary>
        /// Looks the supplier up by document id, so pCodiceFiscalePiva must be the exact stored
        /// key.
        /// </summary>
        public CEsitoOperazione getInfoDurc(string pCodiceFiscalePiva)
        {
            CEsitoOperazione esito = new CEsitoOperazione() { esito = EsitoOperazioneEnum.completato, descrizione = "Richiesta info durc completata con successo" };

            try
            {
                using (LiteDatabase db = CLiteDB.getLiteDBConnection())
                {
                    LiteDB.ILiteCollection<CDurcFornitoriDB> colDuricFornitori = db.GetCollection<CDurcFornitoriDB>("durcCollection");
                    var durcFornitori = colDuricFornitori.FindById(pCodiceFiscalePiva).MapToModel();

                    // When the lookup and mapping yield null, a blank record is built for the
                    // requested code, so a successful result always carries a CDurcFornitori in
                    // datoAggiuntivo.
                    if (durcFornitori == null)
                    {
                        durcFornitori = CDurcFornitori.CDurcFornitori_CreaVuoto(pCodiceFiscalePiva);
                    }
                    esito.datoAggiuntivo = durcFornitori;

                }
            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore imprevisto durante la richiesta info durc. Errore: {ex.Message}";
            }


            return esito;
        }

        /// <summary>
        /// Returns the result state together with the list. On error the list is the one built so
        /// far, which is empty because it is only assigned after every filter has run.
        /// </summary>
        public (CEsitoOperazione, List<CDurcFornitori>) getTuttiInfoDurc(DateTime? pDallaData, DateTime? pAllaData, List<CStatoDurcFornitoreEnum> pFiltroStati)
        {
            CEsitoOperazione esito = new CEsitoOperazione() { esito = EsitoOperazioneEnum.completato, descrizione = "Richiesta info durc completata con successo" };
            List<CDurcFornitori> listaDurc = new List<CDurcFornitori>();
            try
            {
                using (LiteDatabase db = CLiteDB.getLiteDBConnection())
                {
                    LiteDB.ILiteCollection<CDurcFornitoriDB> colDuricFornitori = db.GetCollection<CDurcFornitoriDB>("durcCollection");
                    // All documents are loaded and filtered in memory, not by a database query.
                    var lstDurcFornitoriDB = colDuricFornitori.FindAll().ToList();

                    // The date filter applies only when both bounds are given, and both bounds are
                    // inclusive. Records whose last request date is the default DateTime (year 1)
                    // always pass, so suppliers never asked for still show up in any range.
                    if (pDallaData != null && pAllaData != null)
                    {
                        lstDurcFornitoriDB = lstDurcFornitoriDB.Where(x =>
                        (x.DataUltimaRichiesta >= pDallaData &&
                        x.DataUltimaRichiesta <= pAllaData) ||
                        x.DataUltimaRichiesta == new DateTime(1, 1, 1, 0, 0, 0)).ToList();
                    }

                    // An empty status list means no status filter.
                    if (pFiltroStati.Count > 0)
                    {
                        lstDurcFornitoriDB = lstDurcFornitoriDB.Where(x => pFiltroStati.Contains(x.Stato)).ToList();
                    }


                    listaDurc = lstDurcFornitoriDB.Select(x => x.MapToModel()).ToList();
                }
            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore imprevisto durante la richiesta info durc. Errore: {ex.Message}";
            }

            return (esito, listaDurc);
        }

        public async Task<CEsitoOperazione> inviaRichiestaDurcViaPEC(CConfigurazioneProfiloCaronte pProfilo , List<CDatiFattura> pDatiFatture)
        {
            CEsitoOperazione esito = new CEsitoOperazione() { esito = EsitoOperazioneEnum.completato, descrizione = "Invio richiesta durc via Pec completata con successo" };

            // Without a PEC account the method shows a message box and returns at once; nothing is
            // sent and the database is not touched.
            if (!pProfilo.IsAccountPecConfigurato())
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = "Attenzione. Non è stato configurato un account PEC valido. Impossibile inviare la richiesta di DURC via PEC";
                esito.titolo = "Attenzione";
                CUtility.CaronteMessageBox(esito,300);
                return esito;
            }

            try
            {
                string subject  = $"{pProfilo.codice_licenza}-{DateTime.Now.ToString("HHmmss")}";
                // Distinct on the anonymous type compares both properties. Three invoices where
                // two share the same condominium and supplier give two messages, not three.
                var item = pDatiFatture.Select(x => new { codice_fiscale_condominio = x.IdSoggettoFiscale, codice_fiscale_fornitore = x.IdCedentePrestatore}).Distinct().ToList();
                string pecRichiesteDurc = AppCaronte.Session.settings.pec_richieste_durc!;

                CGestoreInvioEmail gestEmail = new CGestoreInvioEmail();
                foreach (var curr in item)
                {
                    // The template holds three placeholders, each replaced by exactly one Replace
                    // call below. A placeholder that changes in the text without a matching change
                    // in its Replace call would be sent literally.
                    string message = ""+
                        "codice_fiscale_condominio: <!!!codice_fiscale_condominio!!!>\n" +
                        "codice_fiscale_durc: <!!!codice_fiscale_fornitore!!!>\n" +
                        "codice_licenza: <!!!codice_licenza!!!>\n" +
                        "applicativo: caronte\n" +
                        "\n" +
                        "Siamo a richiedere, per conto del condomino indicato, il DURC ( Documento Unico di Regolarità Contributiva ), in corso di validità alla data di oggi, del fornitore indicato ai sensi e per i fini previsti dalla normativa vigente, in quanto soggetti interessati e/o delegati, richiedendo la conservazione di tale documento presso i vostri server." +
                        "Si richiede inoltre, per una corretta archiviazione documentale, di mettere a disposizione del software gestionale il documento richiesto.";

                    message = message.Replace("<!!!codice_fiscale_condominio!!!>", curr.codice_fiscale_condominio);
                    message = message.Replace("<!!!codice_fiscale_fornitore!!!>", curr.codice_fiscale_fornitore);
                    message = message.Replace("<!!!codice_licenza!!!>", pProfilo.codice_licenza);

                    var esitoInvioEmail = await gestEmail.InviaMessaggioDurcViaPEC(
                        pProfilo.nome_mittente_smtp,
                        pProfilo.email_mittente_smtp,
                        pecRichiesteDurc!,
                        pecRichiesteDurc!,
                        pProfilo.server_smtp!,
                        pProfilo.porta_smtp.ToString(),
                        pProfilo.usa_tls_smtp,
                        pProfilo.utente_smtp,
                        pProfilo.password_smtp,
                        AppCaronte.Session.settings.subject_richieste_durc!,
                        message);

                    // A failed send is recorded against that condominium's tax code and the loop
                    // goes on with the next pair; it does not throw.
                    if (esitoInvioEmail.esito != EsitoOperazioneEnum.completato)
                    {
                        esito.AggiungiEsitoSoggetto(curr.codice_fiscale_condominio, EsitoOperazioneEnum.errore, TipoErroreEnum.nessuna, $"Errore durante l'invio della richiesta Durc via PEC da {pProfilo.nome_mittente_smtp} a" +
                            $" {pecRichiesteDurc} per il fornitore {curr.codice_fiscale_condominio} {curr.codice_fiscale_fornitore}");
                    }

                    // Dopo aver inviato la richiesta, aggiorno la data della ultima richiesta sul DB
                    using (LiteDatabase db = CLiteDB.getLiteDBConnection())
                    {
                        LiteDB.ILiteCollection<CDurcFornitoriDB> colDuricFornitori = db.GetCollection<CDurcFornitoriDB>("durcCollection");
                        // The match here is exact and case-sensitive, unlike the lowercased lookup
                        // in RichiediInfoDurcAPI. Only an existing record gets its date set to
                        // now; a supplier with no record stays absent.
                        var durcFornDB = colDuricFornitori.FindOne(x => x.CodiceFiscalePiva == curr.codice_fiscale_fornitore);
                        if (durcFornDB != null)
                        {
                            durcFornDB.DataUltimaRichiesta = DateTime.Now;
                            colDuricFornitori.Update(durcFornDB);
                        }
                        
                    }

                }

            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore imprevisto durante l'invio richiesta durc via PEC. Errore: {ex.Message}";
            }

            return esito;
        }

        /// <summary>
        /// The folder sits under the current user's folder returned by CUtility and is created on
        /// first use, so callers can write into it straight away.
        /// </summary>
        public static string GetPercorsoDurcFiles()
        {
            string pathDurcFiles = Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "filesDurc");
            if (!Directory.Exists(pathDurcFiles))
            {
                Directory.CreateDirectory(pathDurcFiles);
            }
            return pathDurcFiles;
        }

        private static string? GetPercorsoFileDurc(string pNomeFile)
        {
            // Path.GetFileName drops any directory part of the stored name, so "..\\x.pdf" becomes
            // "x.pdf" and the copy always lands directly in the DURC folder.
            string nomeFile = Path.GetFileName(pNomeFile ?? "");
            // Null, empty, whitespace, "." and ".." produce null, which both GetFileDurc overloads
            // report as an invalid file name.
            if (string.IsNullOrWhiteSpace(nomeFile) || nomeFile == "." || nomeFile == "..")
            {
                return null;
            }
            return Path.Combine(CGestioneDurc.GetPercorsoDurcFiles(), nomeFile);
        }

        public CEsitoOperazione GetFileDurc(string pCodiceFiscalePivaFornitore)
        {
            //Creo la risposta dell'operazione
            CEsitoOperazione esito = new CEsitoOperazione() { esito = EsitoOperazioneEnum.completato, descrizione = "Download durc completato con successo." };

            
            // Declared outside the try so that the catch block can put the target path in its
            // message. It stays empty if the failure happens before the path is chosen.
            string percorsoFile = "";
            try
            {
                //Avvio la connessione al DB
                using (LiteDatabase db = CLiteDB.getLiteDBConnection())
                {
                    ILiteStorage<string> st = db.GetStorage<string>("filesDurc");

                    LiteFileInfo<string>? vedi = st.FindById(string.Format("${0}", pCodiceFiscalePivaFornitore));

                    //Procedo col controllo nelle risposte salvate
                    string? percorsoDurc = vedi != null ? GetPercorsoFileDurc(vedi.Filename) : null;
                    // Three outcomes: a stored file with an unusable name, a stored file that is
                    // written to disk, and no stored file for that tax code.
                    if (vedi != null && percorsoDurc == null)
                    {
                        esito.esito = EsitoOperazioneEnum.errore;
                        esito.descrizione = string.Format("Il nome del file durc per il fornitore {0} non è valido", pCodiceFiscalePivaFornitore);
                    }
                    else if (vedi != null)
                    {
                        percorsoFile = percorsoDurc!;
                        // The second argument lets SaveAs overwrite an earlier copy, so each call
                        // rewrites the file from the database.
                        vedi.SaveAs(percorsoFile, true);
                        esito.datoAggiuntivo = percorsoFile;
                    }
                    else
                    {
                        esito.esito = EsitoOperazioneEnum.errore;
                        esito.descrizione = string.Format("Non è stato trovato il file durc per il fornitore {0}", pCodiceFiscalePivaFornitore);
                    }



                }
            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                // Matches the Italian system message for an IOException raised when another
                // process holds the file open. With a system in another language this branch is
                // not taken and the generic message is used.
                if (ex.Message.Contains(" processo non può accedere al file"))
                {
                    esito.descrizione = $"Il file durc {percorsoFile} è già aperto da un'altra applicazione.";
                }
                else
                {
                    esito.descrizione = $"Errore imprevisto durante GetFileDurc. Errore: {ex.Message}";
                }

            }

            return esito;
        }

        /// <summary>
        /// Handles each supplier on its own. Problems become per-supplier warnings instead of
        /// stopping the batch, and the list returns the local paths.
        /// </summary>
        public (CEsitoOperazione, List<string>) GetFileDurc(List<string> pListaCfFornitori)
        {
            //Creo la risposta dell'operazione
            CEsitoOperazione esito = new CEsitoOperazione("Download file Durc");

            List<string> lstRisp = new List<string>();
            try
            {
                //Avvio la connessione al DB
                using (LiteDatabase db = CLiteDB.getLiteDBConnection())
                {
                    ILiteStorage<string> st = db.GetStorage<string>("filesDurc");
                    foreach (string cf in pListaCfFornitori)
                    {
                        LiteFileInfo<string>? vedi = st.FindById(string.Format("${0}", cf));

                        //Procedo col controllo nelle risposte salvate
                        string? percorsoDurc = vedi != null ? GetPercorsoFileDurc(vedi.Filename) : null;
                        if (vedi != null && percorsoDurc == null)
                        {
                            esito.AggiungiEsitoSoggetto(cf, EsitoOperazioneEnum.avviso, TipoErroreEnum.nessuna, "Il nome del file durc non è valido");
                        }
                        else if (vedi != null)
                        {
                            string percorsoFile = percorsoDurc!;
                            // The path is added before saving, so it is listed even if SaveAs then
                            // fails.
                            lstRisp.Add(percorsoFile);

                            try
                            {
                                vedi.SaveAs(percorsoFile, true);

                            }
                            catch (Exception ex)
                            {
                                // Only the file-in-use message adds a warning. Any other save
                                // exception adds nothing and the loop moves on.
                                if (ex.Message.Contains(" processo non può accedere al file"))
                                {
                                    esito.AggiungiEsitoSoggetto(cf, EsitoOperazioneEnum.avviso, TipoErroreEnum.nessuna, $"Il file durc {percorsoFile} è già aperto da un'altra applicazione.");
                                }
                            }
                        }
                        else
                        {
                            esito.AggiungiEsitoSoggetto(cf, EsitoOperazioneEnum.avviso, TipoErroreEnum.nessuna, "Non è stato trovato il file durc");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception outside the per-file try, for example when the connection fails,
                // returns early with the paths collected so far and skips the summary below.
                esito.AssegnaEsitoDaEccezione(ex,"");
                return (esito, lstRisp);
            }

            // The summary uses the count of listed paths while the overall state is still
            // completed, and otherwise the number of per-supplier entries.
            if (esito.esito == EsitoOperazioneEnum.completato)
            {
                esito.descrizione = $"Download durc completato con successo per {lstRisp.Count} fornitori.";
            }
            else
            {
                esito.descrizione = $"Download durc completato con {esito.listaEsitiSoggetti.Count} avvisi.";
            }
            return (esito, lstRisp);
        }

        /// <summary>
        /// Combines a remote list of requests with the supplier names stored locally. Nothing
        /// received here is written back to the database.
        /// </summary>
        public async Task<(CEsitoOperazione, List<CDurcFornitori>)> getTuttiInfoDurcAPI(CRichiestaListaDurcAPI pRichiesta)
        {
            CEsitoOperazione esito = new CEsitoOperazione() { esito = EsitoOperazioneEnum.completato, descrizione = "Richiesta info durc via API completata con successo" };

            List<CDurcFornitori> listaDurc = new List<CDurcFornitori>();
            CRichiestaWebService webServiceReq = new CRichiestaWebService("/geco/richieste");
            webServiceReq.urlBase = AppCaronte.Session.settings.url_api_durc ?? "";
            try
            {

                // An empty list asks getInfoFornitori for every stored supplier; these local names
                // are the fallback descriptions below.
                var anaFornitoriResult = this.getInfoFornitori(new List<string>());
                if (anaFornitoriResult.Item1.esito != EsitoOperazioneEnum.completato)
                {
                    throw new Exception("Errore durante la richiesta info fornitori. Errore: " + anaFornitoriResult.Item1.descrizione);
                }

                string json = JsonConvert.SerializeObject(pRichiesta, Newtonsoft.Json.Formatting.Indented);

                // The JSON body is posted to the "/geco/richieste" path on the base address from
                // url_api_durc, or on an empty base when that setting is null.
                var item = await webServiceReq.PostJSONAsync(json);
                var lstRisposte = JsonConvert.DeserializeObject<List<CRichiestaListaDurcAPIResponse>>(item);

                // A body that deserializes to null is treated as an invalid reply, and the full
                // address goes into the error message.
                if (lstRisposte == null)
                {
                    throw new Exception($"Risposta del servizio non valida " + webServiceReq.urlCompleto);
                }

                foreach (CRichiestaListaDurcAPIResponse curr in lstRisposte)
                {
                    CDurcFornitori durc = new CDurcFornitori();
                    durc.CodiceFiscalePiva = curr.cf;
                    durc.DataUltimaRichiesta = CUtility.String2DateTime(curr.data_richiesta);
                    durc.DataScadenza = CUtility.String2DateTime(curr.data_scadenza);
                    durc.Descrizione = anaFornitoriResult.Item2.Where(x => x.codiceFiscale == curr.cf)
                                            .FirstOrDefault()?.descrizione ?? "";
                    // A non-empty company name from the service wins over the locally stored
                    // description.
                    if (!string.IsNullOrEmpty(curr.ragione_sociale))
                    {
                        durc.Descrizione = curr.ragione_sociale;
                    }

                    // The numeric state from the service is cast straight to
                    // CStatoDurcFornitoreEnum, so both sides must use the same numbering.
                    durc.Stato = (CStatoDurcFornitoreEnum) curr.stato;
                    durc.PecMittente = curr.pec_mittente;
                    durc.SoggettoRichiedente = curr.sog_richiedente;
                    listaDurc.Add(durc);
                }

            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore imprevisto durante la Richiesta info durc. Errore: {ex.Message}";
            }

            return (esito, listaDurc);
        }
        #endregion

        /// <summary>
        /// An empty list returns every stored supplier; otherwise only exact, case-sensitive
        /// matches on the tax code are kept.
        /// </summary>
        public (CEsitoOperazione, List<CInfoFornitore>) getInfoFornitori(List<string> pListaCodiciFiscali)
        {
            CEsitoOperazione esito = new CEsitoOperazione() { esito = EsitoOperazioneEnum.completato, descrizione = "Richiesta info fornitori completata con successo" };

            List<CInfoFornitore> listaInfoFornitori = new List<CInfoFornitore>();
            List<CDurcFornitori> listaDurc = new List<CDurcFornitori>();

            try
            {
                using (LiteDatabase db = CLiteDB.getLiteDBConnection())
                {
                    LiteDB.ILiteCollection<CDurcFornitoriDB> colDuricFornitori = db.GetCollection<CDurcFornitoriDB>("durcCollection");
                    var lstDurcFornitoriDB = colDuricFornitori.FindAll().ToList();

                    if (pListaCodiciFiscali.Count > 0)
                    {
                        lstDurcFornitoriDB = lstDurcFornitoriDB.Where(x => pListaCodiciFiscali.Contains(x.CodiceFiscalePiva)).ToList();
                    }


                    // Each record becomes a CInfoFornitore of tax code and description. Distinct
                    // removes duplicates only as far as CInfoFornitore defines equality.
                    listaInfoFornitori = lstDurcFornitoriDB.Select(x => x.MapToModel())
                        .ToList()
                        .Select(x => new CInfoFornitore(x.CodiceFiscalePiva, x.Descrizione))
                        .Distinct()
                        .ToList();
                }
            }
            catch (Exception ex)
            {
                // On error the list returned is the one built so far, which is empty here because
                // it is only assigned in a single step at the end of the try block.
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = $"Errore imprevisto durante la richiesta info durc. Errore: {ex.Message}";
            }

            return (esito, listaInfoFornitori);
        }
    }
}
