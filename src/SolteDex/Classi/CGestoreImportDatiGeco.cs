/*
 * Converts condominium data from a request into semicolon-separated CSV files: one condominio, its
 * units (one row per person and role on a unit), the people (nominativi), a starting exercise,
 * millesimal tables and a chart of accounts. ImportazioneDatiDaAltroGestionale checks
 * authorization and input, then runs EseguiImportazione as a cancellable operation. That run
 * clears old output, calls one importer chosen from the request, fills IBAN slots, can check units
 * against the catasto, reorders units and writes the files. The importers share the instance lists
 * below and call common helpers in a fixed order. Problems are collected as sub-results on
 * esitoOperazione, because many methods catch their own exceptions.
 */
#pragma warning disable CS1998, CS0168, CS0162, CS8618
using MelreRenDLL.Classi.Dati.ImportDati;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi.Dati.ImportDatiDaGC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;

namespace SolteDex.Classi
{
    /// <summary>
    /// Working data lives in instance fields. Each run fills them through the importers, and
    /// EsportaFilesCSV reads them back when it writes the files.
    /// </summary>
    public class CGestoreImportDatiGeco: CGestoreBase
    {
        /// <summary>
        /// Set at the start of ImportazioneDatiDaAltroGestionale. Nearly every other method reads
        /// it, so they depend on that assignment having happened first.
        /// </summary>
        CReqImportDatiPerGeco _request;
        /// <summary>
        /// Created in the constructor and used only by CompletaUnitaImmobiliariTramiteCatastoAdE to
        /// run the catasto verification.
        /// </summary>
        CGestoreDatiCatastali gestoreDatiCatastali { get; set; }
        /// <summary>
        /// Output names inside the export folder. EliminaFiles deletes the same six CSV names that
        /// EsportaFilesCSV writes, so the two lists have to stay in step.
        /// </summary>
        readonly string _nomeFileCondomini = "condomini.csv";
        readonly string _nomeFileUnitaImmobiliari = "ui.csv";
        readonly string _nomeFileNominativi = "nominativi.csv";
        readonly string _nomeFileMillesimi = "tabelle_millesimali.csv"; 
        readonly string _nomeFileEsercizi = "esercizi.csv";
        readonly string _nomeFilePianoDeiConti = "piano_dei_conti.csv";
        /// <summary>
        /// File name used to build a path inside the export folder during the catasto verification
        /// step.
        /// </summary>
        readonly string _nomeFileJsonVerificaCatasto = "verifica_catasto_result.json";
        /// <summary>
        /// Incremented before each id is made for coordinates flagged Vuote. Successive blank units
        /// therefore hash different strings, such as FITTIZIO_&lt;cf&gt;_1 and then
        /// FITTIZIO_&lt;cf&gt;_2.
        /// </summary>
        int _contatoreIdFittizi = 0;
        /// <summary>
        /// Maps each generated unit id to the coordinates first seen with it. GetIdUI searches it
        /// to reuse ids, and GetProssimoInterno takes the highest interno stored here to number a
        /// new unit.
        /// </summary>
        Dictionary<string, CCoordinateCatasto> _chiaviUI = new Dictionary<string, CCoordinateCatasto>();
        /// <summary>
        /// Pending merges of several people on one unit. ApplicaGestioneMaritoMoglie and
        /// CompletaAnagraficheDaAltreSorgenti queue them, and ElaboraMaritoMoglie consumes them.
        /// </summary>
        List<CMaritoEMoglieWork> _maritoEMoglieToWork = new List<CMaritoEMoglieWork>();
        /// <summary>
        /// Set once ElaboraMaritoMoglie has run and reset at the start of each request. It keeps
        /// the merge from running a second time, which would append the extra unit rows again.
        /// </summary>
        bool _maritoEMoglieElaborati = false;

        /// <summary>
        /// Replaced by the request's own list at start, so edits to the condominio (code, IBAN
        /// slots) land on the request's objects. Index 0 is the condominio that every importer
        /// works on.
        /// </summary>
        List<CCondominioCSV> _listaCondomini = new List<CCondominioCSV>();
        /// <summary>
        /// Several rows can share one Id, one per person and role on the same unit. Grouping by Id
        /// drives the percentage split, the bil reset and the gathering of people for the merge.
        /// </summary>
        List<CUnitaImmobiliareCSV> _listaUnitaImmobiliari = new List<CUnitaImmobiliareCSV>();
        List<CNominativoCSV> _listaNominativi = new List<CNominativoCSV>();
        /// <summary>
        /// Empty, or the request's TabelleMillesimali after the table cleanup. Read by the
        /// chart-of-accounts step and by the millesimi CSV writer.
        /// </summary>
        List<CCondomininioTabelleMillesimali> _listaCondominiTabelleMillesimi = new List<CCondomininioTabelleMillesimali>();

        List<CEsercizioCSV> _listaEsercizi = new List<CEsercizioCSV>();
        List<CPianoDeiContiCSV> _listaPianoDeiConti = new List<CPianoDeiContiCSV>();
        /// <summary>
        /// Work item that pairs one source unit with the people to merge on it. The second
        /// constructor wraps a single person in a one-element list so that ElaboraMaritoMoglie can
        /// test the count.
        /// </summary>
        class CMaritoEMoglieWork
        {
            public CUnitaImmobiliareCSV UnitaImmobiliareOrigine { get; set; }
            public List<CNominativoCSV> NominativiDaUnire { get; set; } = new List<CNominativoCSV>();
            public CMaritoEMoglieWork(CUnitaImmobiliareCSV unitaImmobiliareOrigine, List<CNominativoCSV> nominativiDaUnire)
            {
                UnitaImmobiliareOrigine = unitaImmobiliareOrigine;
                NominativiDaUnire = nominativiDaUnire;
            }
            public CMaritoEMoglieWork(CUnitaImmobiliareCSV unitaImmobiliareOrigine, CNominativoCSV nominativoDaUnire)
            {
                UnitaImmobiliareOrigine = unitaImmobiliareOrigine;
                NominativiDaUnire = new List<CNominativoCSV>() { nominativoDaUnire };
            }
        }

        /// <summary>
        /// The land-registry helper gets the same form reference that the base class keeps in
        /// formRef.
        /// </summary>
        public CGestoreImportDatiGeco(FrmEdge pFormRef) : base(pFormRef)
        {
            gestoreDatiCatastali = new CGestoreDatiCatastali(formRef);

        }

        /// <summary>
        /// Entry point. It returns the authorization result when that fails, and an error built by
        /// AssegnaEsitoErrore when Validazione fails. Otherwise it runs EseguiImportazione through
        /// StartOperazioneAnnullabile and returns that result. Exceptions become an error
        /// sub-result instead of propagating to the caller.
        /// </summary>
        public async Task<CEsitoOperazione> ImportazioneDatiDaAltroGestionale(CReqImportDatiPerGeco pRequest)
        {
            try
            {
                // Reset so that the spouse merge can run again when the same instance handles a
                // new request.
                _maritoEMoglieElaborati = false;
                esitoOperazione = new CEsitoOperazione(EsitoOperazioneEnum.ok, "");
                _request = pRequest;
                if (pRequest.MostraBrowser)
                    formRef.MostraFinestraBrowser(false);
                // The static comuni file path is overridden only when the request supplies one.
                // Otherwise whatever path was set earlier in the process stays in force for
                // CComuneGeco lookups.
                if (!string.IsNullOrEmpty(pRequest.PercorsoFileComuni))
                    CComuneGeco.PercorsoFileComuni = pRequest.PercorsoFileComuni;
                CEsitoOperazione esitoAuth = formRef.Autorizzazione();
                esitoOperazione.AggiungiSottoEsito(esitoAuth);
                if (!esitoOperazione.IsOk)
                    return esitoAuth;

                InizializzaDatiGenerali(pRequest.Profilo.codice_licenza, pRequest.Profilo.password_licenza, false, pRequest.MostraBrowser, pRequest.CancellationToken, pRequest.Progress);
                formRef.InizioLavoro();
                InizializzaDatiLogin(pRequest.Profilo.utente, pRequest.Profilo.password, pRequest.Profilo.pin, pRequest.Profilo.codiceSegreto);
                formRef.AutenticazioneConSPID = pRequest.Profilo.usa_SPID;
                // Assigns the reference, not a copy. Clearing or editing _listaCondomini also
                // changes the request's Condomini list.
                _listaCondomini = _request.Condomini;
                // Validazione reads _request, so it has to run after the assignment above. It
                // returns all detected problems together as sub-results.
                CEsitoOperazione esitoValidazioneInput = Validazione();
                esitoOperazione.AggiungiSottoEsito(esitoValidazioneInput);
                if (!esitoOperazione.IsOk)
                {
                    return AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, string.Format("Errore nei parametri di lancio {0}", esitoValidazioneInput), "");
                }

                // EseguiImportazione adds to esitoOperazione and returns that same object. The
                // sub-results gathered so far therefore travel with the final result.
                esitoOperazione = await StartOperazioneAnnullabile(EseguiImportazione);
            }
            catch (Exception ex)
            {
                esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("ImportazioneDatiDaAltroGestionale"), ex)));
            }
            return esitoOperazione;
        }

        /// <summary>
        /// Runs the pipeline in this order: browser start, deletion of old files, the chosen
        /// importer, bank slots, optional catasto check, ordering and CSV export. It stops early
        /// when the importer or the export leaves an error. On success it records the export folder
        /// as the produced file.
        /// </summary>
        async Task<CEsitoOperazione> EseguiImportazione()
        {
            try
            {
                // Il browser serve solo alle verifiche catasto (che lo riaprono da sé): senza, i file si generano lo stesso
                try { await InizializzaWebBrowser("https://portale.agenziaentrate.gov.it/PortaleWeb/home"); }
                catch (InvalidOperationException ex) { esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, ex.Message), false); }

                // Old outputs are deleted first because the export folder name depends only on the
                // condominio and the day. Reruns on the same day write into the same folder.
                CEsitoOperazione esitoElimina = await EliminaFiles();
                if (!esitoElimina.IsOk)
                {
                    esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore nell'eliminazione dei file di lavoro in\n\n" + GetCartellaExportCSV() + "\n\nverificare che non ci siano file in uso." + "\n\nDettaglio errore: " + esitoElimina.descrizione));
                    return esitoOperazione;
                }
                // The initial value is replaced at once by the importer's result.
                CEsitoOperazione esitoImport = new CEsitoOperazione(EsitoOperazioneEnum.ok, "EseguiImportazione");
                esitoImport = AvviaImportazioneSpecifica();
                esitoOperazione.AggiungiSottoEsito(esitoImport);
                // Only an error stops here. Warnings from the importer let the run continue to
                // export.
                if (esitoOperazione.esito == EsitoOperazioneEnum.errore)
                    return esitoOperazione;
                // Bank slots are filled after the import because the fixed-width path can load
                // _listaCondomini from the file when the request supplies none.
                CEsitoOperazione esitoCompletaIban = CompletaCoordinateBancarieCondominio();
                esitoOperazione.AggiungiSottoEsito(esitoCompletaIban);
                // The catasto check runs before ordering and export, so names it fills in on units
                // and nominativi reach the CSV files.
                if (_request.EffettuaVerificheCatastoAdE)
                {
                    CEsitoOperazione esitoCompletaUI = await CompletaUnitaImmobiliariTramiteCatastoAdE();
                    esitoOperazione.AggiungiSottoEsito(esitoCompletaUI, false);
                }
                // Ordering runs after every row exists, including rows added by the spouse merge.
                // It only changes the order in which units are written to ui.csv.
                CEsitoOperazione esitoOrdinamenti = OrdinaFiles();
                CEsitoOperazione esitoExportCsv = await EsportaFilesCSV();
                esitoOperazione.AggiungiSottoEsito(esitoOrdinamenti);
                if (esitoExportCsv != esitoOperazione) // in errore EsportaFilesCSV rende esitoOperazione stesso (AssegnaEsitoErrore)
                    esitoOperazione.AggiungiSottoEsito(esitoExportCsv);
                if (esitoOperazione.esito == EsitoOperazioneEnum.errore)
                    return esitoOperazione;
                CCondominioCSV condominio = _listaCondomini[0];
                // The result points to the folder that holds the generated CSV files.
                esitoOperazione.fileProdotto = GetCartellaExportCSV();
                CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto("Migrazione dati", esitoOperazione.esito, TipoErroreEnum.nonDefinito, "File csv per migrazione dati generati con successo", false, esitoOperazione.fileProdotto);
            }
            catch (Exception ex)
            {
                esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("EseguiImportazione"), ex)));

            }
            return esitoOperazione;
        }

        /// <summary>
        /// TipoFile is tested before TipoFileAna. A request with both a main file and anagrafiche
        /// runs the main-file importer, which uses the anagrafiche only to enrich its data. Only
        /// one importer runs per request.
        /// </summary>
        CEsitoOperazione AvviaImportazioneSpecifica()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Avvio importazione da files");
            try
            {
                if (_request.TipoFile == TipoFileCLPC_MRDOC.FileCLPLC)
                    esito = EseguiImportDaCLPC();
                else if (_request.TipoFile == TipoFileCLPC_MRDOC.FileMrDoc)
                    esito = EseguiImportDaMrDoc();
                else if (_request.PresenzaAnagrafiche && (_request.TipoFileAna == SoftwareImportAnagraficheEnum.Danea_1))
                    esito = EseguiImportAnagraficaDanea1();
                else if (_request.PresenzaAnagrafiche && (_request.TipoFileAna == SoftwareImportAnagraficheEnum.Millesimo))
                    esito = EseguiImportAnagraficaMillesimo();
                else if (_request.PresenzaAnagrafiche && _request.TipoFileAna == SoftwareImportAnagraficheEnum.BrainWare)
                    esito = EseguiImportAnagraficaBrainware();                    
                else
                {
                    // Reached when neither TipoFile nor an anagrafiche type with
                    // PresenzaAnagrafiche selects an importer. The error result stops
                    // EseguiImportazione before any export.
                    Debugger.Break();
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Impossibile determinare quale tipo di importazione avviare."));
                }

            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("AvviaImportazioneSpecifica"), ex)));
            }
            return esito;
        }

        /// <summary>
        /// Moves units that match an extra anagrafica to the front, in the order of that list. Keys
        /// join the five cadastral fields, trimmed and upper-cased, with '|'. Example: sezione
        /// null, foglio ' 12', particella '345', est_particella null and sub '3' give '|12|345||3'.
        /// Unmatched units get position int.MaxValue, and ThenBy on the original index keeps their
        /// relative order at the end.
        /// </summary>
        public CEsitoOperazione OrdinaFiles()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Ordinamento delle righe dei file .csv");
            try
            {
                // Without extra anagrafiche there is nothing to order by, so the list is left as
                // it is.
                if (_request.AnagraficheUlteriori == null || _request.AnagraficheUlteriori.Count == 0)
                    return esito;

                var chiaveToIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < _request.AnagraficheUlteriori.Count; i++)
                {
                    var n = _request.AnagraficheUlteriori[i];
                    string key =
                        (n.sezione?.Trim().ToUpperInvariant()) + "|" +
                        (n.foglio?.Trim().ToUpperInvariant()) + "|" +
                        (n.particella?.Trim().ToUpperInvariant()) + "|" +
                        (n.est_particella?.Trim().ToUpperInvariant()) + "|" +
                        (n.Subalterno?.Trim().ToUpperInvariant());

                    // The first occurrence of a key wins. A duplicate later in the anagrafiche
                    // list does not move the matching unit further back.
                    if (!chiaveToIndex.ContainsKey(key))
                        chiaveToIndex[key] = i;
                }

                var riordinati = _listaUnitaImmobiliari
                    .Select((ui, origIdx) =>
                    {
                        string key =
                            (ui.sezione?.Trim().ToUpperInvariant()) + "|" +
                            (ui.foglio?.Trim().ToUpperInvariant()) + "|" +
                            (ui.particella?.Trim().ToUpperInvariant()) + "|" +
                            (ui.est_particella?.Trim().ToUpperInvariant()) + "|" +
                            (ui.sub?.Trim().ToUpperInvariant());

                        // Units that share a key get the same position and then fall back to their
                        // original order. For example, the person rows of one unit stay together
                        // and keep their order.
                        int pos = chiaveToIndex.TryGetValue(key, out var p) ? p : int.MaxValue;
                        return new { ui, pos, origIdx };
                    })
                    .OrderBy(x => x.pos)      // prima quelli con match (nell'ordine di Anagrafiche)
                    .ThenBy(x => x.origIdx)   // poi quelli non matchati mantengono l’ordine attuale
                    .Select(x => x.ui)
                    .ToList();

                // Riassegna all'elenco finale
                _listaUnitaImmobiliari = riordinati;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("OrdinaFiles"), ex)));
            }
            return esito;
        }


        /// <summary>
        /// Completa i dati delle coordinate bancarie in condominio usando la lista coordinateBancarieCondondominio
        /// </summary>
        /// <returns></returns>
        CEsitoOperazione CompletaCoordinateBancarieCondominio()
        {
            // Copies the request's bank entries into condominio 0 and moves entries flagged
            // Predefinito to the front, keeping the others in input order. It then fills the five
            // iban/sia/cuc/Swift slots from the first five entries. Example: entries A, B
            // (Predefinito) and C give slot 1 = B, slot 2 = A and slot 3 = C, and slots 4 and 5
            // are left unchanged. A sixth entry stays in CoordinateBancarie but gets no slot.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Completamento coordinate bancarie con IBAN");
            try
            {
                // An empty condominio list or an empty bank list is not treated as an error. The
                // method returns ok and leaves the slots untouched.
                if (_listaCondomini == null || _listaCondomini.Count == 0)
                {
                    Debugger.Break();
                    return esito;
                }
                if (_request.CoordinateBancarieCondondominio == null || _request.CoordinateBancarieCondondominio.Count == 0)
                {
                    Debugger.Break();
                    return esito;
                }
                CCondominioCSV condominio = _listaCondomini[0];
                // Starts from a new list, so any entries already on the condominio are dropped
                // rather than merged.
                condominio.CoordinateBancarie = new List<CCoordinateBancarieCSV>(); 
                foreach (var cb in _request.CoordinateBancarieCondondominio)
                    condominio.CoordinateBancarie.Add(cb);
                // Duplica prima di sovrascrivere:
                var _copiaIbanNormalizzati = condominio.CoordinateBancarie.ToList();

                // Prepara la lista...
                condominio.CoordinateBancarie = _copiaIbanNormalizzati
                    .Select((c, idx) => new { c, idx })
                    .OrderByDescending(x => x.c.Predefinito == true)           // i "true" prima
                    .ThenBy(x => x.idx)                                        // a parità, rispetto l'ordine originale
                    .Select(x => x.c)
                    .ToList();
                // Five matches the number of slot sets handled by the switch below. The switch has
                // no default case, so raising this count without adding cases would change
                // nothing.
                var _countIban = 5;
                for (int i = 0; i < _countIban; i++)
                {
                    if (i < condominio.CoordinateBancarie.Count)
                    {
                        var iban = condominio.CoordinateBancarie[i];
                        switch (i)
                        {
                            case 0:
                                condominio.iban1 = iban.Iban;
                                condominio.sia1 = iban.Sia;
                                condominio.cuc1 = iban.Cuc;
                                condominio.Swift1 = iban.Swift;
                                break;
                            case 1:
                                condominio.iban2 = iban.Iban;
                                condominio.sia2 = iban.Sia;
                                condominio.cuc2 = iban.Cuc;
                                condominio.Swift2 = iban.Swift;
                                break;
                            case 2:
                                condominio.iban3 = iban.Iban;
                                condominio.sia3 = iban.Sia;
                                condominio.cuc3 = iban.Cuc;
                                condominio.Swift3 = iban.Swift;
                                break;
                            case 3:
                                condominio.iban4 = iban.Iban;
                                condominio.sia4 = iban.Sia;
                                condominio.cuc4 = iban.Cuc;
                                condominio.Swift4 = iban.Swift;
                                break;
                            case 4:
                                condominio.iban5 = iban.Iban;
                                condominio.sia5 = iban.Sia;
                                condominio.cuc5 = iban.Cuc;
                                condominio.Swift5 = iban.Swift;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debugger.Break();
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("CompletaCoordinateBancarieCondominio"), ex)));
            }
            return esito;
        }

        /// <summary>
        /// Reports three problems: a request with neither a main file nor anagrafiche; an
        /// anagrafiche-only request whose format is not one of the three importers that build units
        /// from anagrafiche; and a main file whose TipoFile is undefined. Each problem is added
        /// separately, so several can be reported at once.
        /// </summary>
        protected override CEsitoOperazione Validazione()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Validazione dati");
            if (!_request.OkFile_MrDoc_Clpc && !_request.PresenzaAnagrafiche)
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Non specificati file 'Lavori straordinari', 'Mr. Doc.', 'Anagrafiche' , impossibile procedere"));
            if (!_request.OkFile_MrDoc_Clpc && _request.PresenzaAnagrafiche &&
                (_request.TipoFileAna != SoftwareImportAnagraficheEnum.Danea_1 && _request.TipoFileAna != SoftwareImportAnagraficheEnum.Millesimo && _request.TipoFileAna != SoftwareImportAnagraficheEnum.BrainWare))
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "In mancanza di un file 'Lavori straordinari' o 'Mr. Doc.' il file  'Anagrafiche' fornito deve contenere dati delle unità immobiliari. Il file anagrafiche fornito non è del tipo corretto."));

            if (_request.OkFile_MrDoc_Clpc && _request.TipoFile == TipoFileCLPC_MRDOC.NonDefinito)
            {
                Debugger.Break();
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Il tipo di file non è stato specificato"));
            }
            return esito;
        }

        /// <summary>
        /// Case-sensitive list lookup. 'APP' or 'ATT' give 'A'; anything else, including 'app', an
        /// empty string or null, gives 'B'.
        /// </summary>
        string TraduciAbitativaNonAbitativa(string pTipoUiGeco)
        {
            List<string> vAbitativa = new List<string> { "APP", "ATT" };
            return vAbitativa.Contains(pTipoUiGeco) ? "A" : "B";
        }

        /// <summary>
        /// Builds one unit row per extra anagrafica row. Rows for different people on the same
        /// edificio, scala and Progressivo get the same Id, which later steps use to treat them as
        /// one unit. After the loop the steps run in a fixed order: defaults, spouse merge, role
        /// percentages, exercise, millesimal tables. The tables need the exercise id, so they come
        /// last.
        /// </summary>
        CEsitoOperazione EseguiImportAnagraficaDanea1()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Import da 'Anagrafiche'");
            try
            {
                // Both precondition checks return an error result before any list is changed.
                if (_listaCondomini.Count == 0)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Impossibile elaborare in quanto non specificato il condominio di riferimento."));
                    return esito;
                }
                if (_request.TipoFileAna != SoftwareImportAnagraficheEnum.Danea_1)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Impossibile elaborare in quanto il tracciato anagrafiche fornito non è compatibile con questa operazione."));
                    return esito;
                }
                CCondominioCSV condominio = _listaCondomini[0];
                // Fixed names for the condominio's first cash and fund entries.
                condominio.nome_cassa1 = "Contanti";
                condominio.nome_fondo1 = "Fondo Accantonamento";
                foreach (CNominativoCSV ana in _request.AnagraficheUlteriori)
                {
                    // Condominio code, Edificio, Scala and Progressivo are concatenated without
                    // separators and then passed to GeneraHashID with length argument 18.
                    string chiave = condominio.codice + ana.Edificio + ana.Scala + ana.Progressivo;
                    chiave = CUtility.GeneraHashID(chiave, 18);
                    CUnitaImmobiliareCSV ui = new CUnitaImmobiliareCSV()
                    {
                        Id = chiave,
                        id_condominio = condominio.codice,
                        cod_edificio = ana.Edificio,
                        nome_edificio = ana.Edificio,
                        cod_scala = ana.Scala,
                        nome_scala = ana.Scala,
                        piano = ana.Piano,
                        interno = ana.Interno,
                        Progressivo = ana.Progressivo,
                        tipo_cat = "F",
                        tipo_ui = TraduciTipoUiDanea(ana.TipoUi),
                        ruolo = ana.Ruolo,
                        nome = ana.Nome,
                        cognome = ana.Cognome,
                        ragione_sociale = ana.RagioneSociale,
                        codice_fiscale = ana.CodiceFiscale,
                        partita_iva = ana.PartitaIva,
                        sub = ana.Subalterno
                    };
                    // A unit without interno gets 'P-' plus Progressivo. For example, Progressivo
                    // '7' gives 'P-7'.
                    if (string.IsNullOrEmpty(ui.interno))
                        ui.interno = "P-" + ana.Progressivo;
                    ui.tipo_abit = TraduciAbitativaNonAbitativa(ui.tipo_ui);
                    // VERIFICO CHE IL NOMINATIVO NON SIA GIA PRESENTE
                    CNominativoCSV nominativo = _listaNominativi.FirstOrDefault(n => n.ChiaveUnivoca == ana.ChiaveUnivoca);
                    if (nominativo == null)
                    {
                        // The request's own object is stored, so the Id assigned below also
                        // appears on the matching entry of _request.AnagraficheUlteriori.
                        nominativo = ana;
                        string idana = AssegnaCodiceNominativo(ana);
                        _listaNominativi.Add(nominativo);
                        ui.id_nominativo = idana;
                    }
                    else
                    {
                        ui.id_nominativo = nominativo.Id;
                    }
                    _listaUnitaImmobiliari.Add(ui);
                }
                // Altre conversioni necessarie
                ImpostaValoriDefault();
                // The merge runs before the role percentages. The rows it adds carry role 'PR',
                // which the following 'Pr' call matches ignoring case. Their percentages are
                // therefore recalculated together with the other owner rows of the unit.
                ApplicaGestioneMaritoMoglie(condominio);
                // Order matters. Each call rewrites ruolo to the target code, and the source code
                // is compared ignoring case. A later call whose source equals an earlier target
                // would recalculate those rows as well. Here 'Co' becomes 'IN' after the 'In'
                // call, so co rows are split only among themselves.
                AssegnaPercentualiPerUI_Ruolo("Pr", "PR");
                AssegnaPercentualiPerUI_Ruolo("In", "IN");
                AssegnaPercentualiPerUI_Ruolo("Us", "USU");
                AssegnaPercentualiPerUI_Ruolo("Co", "IN");
                // The third argument forces every matched row to 0 percent instead of an even
                // split. With 'As' running after 'Pr', those rows keep 0.
                AssegnaPercentualiPerUI_Ruolo("As", "PR",0);
                // Creazione di un esercizio
                CEsitoOperazione esitoCreazioneEsercizio = CreaEsercizio(condominio);
                if (esitoCreazioneEsercizio.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Creazione esercizio", TipoErroreEnum.erroreImprevisto, "Errore nella creazione dell'esercizio " + esitoCreazioneEsercizio.descrizione);
                }
                // Links table detail rows to the unit rows built above, so it must run after the
                // loop and after CreaEsercizio.
                ImportazioneTabelleMillesimaliDanea(condominio);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}': '{1}'", CUtility.GetFunzioneChiamante("EseguiImportAnagraficaDanea1"), ex)));
             }
            return esito;
        }
        /// <summary>
        /// Same flow as EseguiImportAnagraficaDanea1, with these differences: the unit Id includes
        /// cadastral fields and codice_unita; tipo_ui is fixed to 'APP'; the fallback interno uses
        /// Subalterno; three role mappings run with no forced percentages; and tables are matched
        /// on cadastral data.
        /// </summary>
        CEsitoOperazione EseguiImportAnagraficaBrainware()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Import da 'Anagrafiche'");
            try
            {
                if (_listaCondomini.Count == 0)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Impossibile elaborare in quanto non specificato il condominio di riferimento."));
                    return esito;
                }
                if (_request.TipoFileAna != SoftwareImportAnagraficheEnum.BrainWare)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Impossibile elaborare in quanto il tracciato anagrafiche fornito non è compatibile con questa operazione."));
                    return esito;
                }
                CCondominioCSV condominio = _listaCondomini[0];
                condominio.nome_cassa1 = "Contanti";
                condominio.nome_fondo1 = "Fondo Accantonamento";
                foreach (CNominativoCSV ana in _request.AnagraficheUlteriori)
                {
                    // Rows that differ in any of these fields hash different strings. Rows for
                    // several people on the same unit share them, and so share the Id.
                    string chiave = condominio.codice + ana.Edificio + ana.foglio + ana.particella + ana.Subalterno + ana.Piano + ana.Interno + ana.codice_unita;
                    chiave = CUtility.GeneraHashID(chiave, 18);
                    CUnitaImmobiliareCSV ui = new CUnitaImmobiliareCSV()
                    {
                        Id = chiave,
                        id_condominio = condominio.codice,
                        cod_edificio = ana.Edificio,
                        nome_edificio = ana.Edificio,
                        cod_scala = ana.Scala,
                        nome_scala = ana.Scala,
                        piano = ana.Piano,
                        interno = ana.Interno,
                        Progressivo = ana.Progressivo,
                        codice_unita=ana.codice_unita,
                        tipo_cat = "F",
                        tipo_ui = "APP",
                        ruolo = ana.Ruolo,
                        nome = ana.Nome,
                        cognome = ana.Cognome,
                        ragione_sociale = ana.RagioneSociale,
                        codice_fiscale = ana.CodiceFiscale,
                        partita_iva = ana.PartitaIva,
                        sub = ana.Subalterno,
                        foglio=ana.foglio,
                        particella=ana.particella
                    };
                    // The fallback interno uses Subalterno here. For example, Subalterno '12'
                    // gives 'P-12'.
                    if (string.IsNullOrEmpty(ui.interno))
                        ui.interno = "P-" + ana.Subalterno;
                    ui.tipo_abit = TraduciAbitativaNonAbitativa(ui.tipo_ui);
                    // VERIFICO CHE IL NOMINATIVO NON SIA GIA PRESENTE
                    CNominativoCSV nominativo = _listaNominativi.FirstOrDefault(n => n.ChiaveUnivoca == ana.ChiaveUnivoca);
                    if (nominativo == null)
                    {
                        nominativo = ana;
                        string idana = AssegnaCodiceNominativo(ana);
                        _listaNominativi.Add(nominativo);
                        ui.id_nominativo = idana;
                    }
                    else
                    {
                        ui.id_nominativo = nominativo.Id;
                    }
                    _listaUnitaImmobiliari.Add(ui);
                }
                // Altre conversioni necessarie
                ImpostaValoriDefault();
                ApplicaGestioneMaritoMoglie(condominio);
                // There is no 'Co' or 'As' mapping in this path. Rows with other role codes keep
                // them and get no percentages from this step.
                AssegnaPercentualiPerUI_Ruolo("Proprietario", "PR");
                AssegnaPercentualiPerUI_Ruolo("Inquilino", "IN");
                AssegnaPercentualiPerUI_Ruolo("Usufruttuario", "USU");
                // Creazione di un esercizio
                CEsitoOperazione esitoCreazioneEsercizio = CreaEsercizio(condominio);
                if (esitoCreazioneEsercizio.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Creazione esercizio", TipoErroreEnum.erroreImprevisto, "Errore nella creazione dell'esercizio " + esitoCreazioneEsercizio.descrizione);
                }
                // Runs after CreaEsercizio because the table ids and id_bilancio come from the
                // first exercise.
                ImportazioneTabelleMillesimaliBrainware(condominio);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}': '{1}'", CUtility.GetFunzioneChiamante("EseguiImportAnagraficaBrainware"), ex)));
            }
            return esito;
        }

        /// <summary>
        /// Links each detail of every millesimal table to a unit, then drops what could not be
        /// linked. Each table id is hashed from CodCond, exercise id, CodTab and NomeTab. A detail
        /// is matched first on edificio (from the group), scala and Progressivo (held in Interno),
        /// then on edificio, scala and ragione sociale. An unmatched detail adds a warning and is
        /// removed later. With no exercise, the method returns without changes.
        /// </summary>
        void ImportazioneTabelleMillesimaliDanea(CCondominioCSV pCondominio)
        {
            CEsercizioCSV esercizio = _listaEsercizi.FirstOrDefault();
            if (esercizio == null)
                return;
            foreach (CCondomininioTabelleMillesimali condTab in _request.TabelleMillesimali)
            {
                // Every group takes the id of the first exercise and the code of condominio 0, so
                // all tables belong to that one exercise.
                condTab.id_bilancio = esercizio.id;
                condTab.CodCond = pCondominio.codice;
                foreach (CTabellaMillesimale tab in condTab.TabelleMillesimali)
                {
                    tab.id = CUtility.GeneraHashNumerico(condTab.CodCond + condTab.id_bilancio + tab.CodTab + tab.NomeTab, 13).ToString();
                    foreach (CMillesimiDettaglio item in tab.Dettagli)
                    {
                        string _CodEdificio = condTab.CodEdificio;
                        string _CodScala = item.CodScala;
                        string _Progressivo = item.Interno;
                        CUnitaImmobiliareCSV unita = _listaUnitaImmobiliari.Where(u => u.cod_edificio.Equals(_CodEdificio, StringComparison.OrdinalIgnoreCase)
                        && u.cod_scala.Equals(_CodScala, StringComparison.OrdinalIgnoreCase)
                        && u.Progressivo.Equals(_Progressivo, StringComparison.OrdinalIgnoreCase)
                        ).FirstOrDefault();
                        // The second search replaces the Progressivo test with ragione sociale,
                        // for details whose Interno does not match any unit's Progressivo.
                        if (unita == null)
                        {
                            CIstanzaScraping.LogIfDebugging("Come mai non trovo ui?");
                            unita = _listaUnitaImmobiliari.Where(u => u.cod_edificio.Equals(_CodEdificio, StringComparison.OrdinalIgnoreCase)
                            && u.cod_scala.Equals(_CodScala, StringComparison.OrdinalIgnoreCase)
                            && u.ragione_sociale.Equals(item.RagioneSociale, StringComparison.OrdinalIgnoreCase)
                            ).FirstOrDefault();
                        }
                        if (unita == null)
                        {
                            CIstanzaScraping.LogIfDebugging("Come mai non trovo ui?");

                            esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Elaborazione tabelle millesimali, non trovata unità immobiliare corrispondente a Edificio: " + _CodEdificio + " Scala: " + _CodScala + " Progressivo " + _Progressivo));
                        }
                        else
                            item.id_ui = unita.Id;
                    }
                }
            }

            // Ora le pulizie...
            foreach (var condTab in _request.TabelleMillesimali)
            {
                condTab.CodEdificio = "";
                foreach (var tab in condTab.TabelleMillesimali)
                {
                    // Details that found no unit lose their row here. They are not exported.
                    tab.Dettagli.RemoveAll(dett => string.IsNullOrEmpty(dett.id_ui));
                    tab.Dettagli.ForEach(d =>
                    {
                        d.Interno = "";
                        d.CodScala = "";
                    });
                }
            }
            // Removal works bottom-up: details first, then tables with no details, then groups
            // with no tables. A group whose details all failed to match disappears completely.
            foreach (var condTab in _request.TabelleMillesimali)
            {
                condTab.TabelleMillesimali.RemoveAll(tab => tab.Dettagli == null || tab.Dettagli.Count == 0);
            }
            _request.TabelleMillesimali.RemoveAll(tb => tb.TabelleMillesimali == null || tb.TabelleMillesimali.Count == 0);


            // Assigns the request's list by reference. Later changes to either list show in both.
            _listaCondominiTabelleMillesimi = _request.TabelleMillesimali;
        }

        /// <summary>
        /// Needs processed tables and returns when there are none. Each chart row takes the
        /// exercise id of the first table group and hashes its capitolo and sottocapitolo codes
        /// together with condominio and exercise. Its id_tabella changes from a table name to that
        /// table's generated id. Rows whose name matches no table, ignoring case, are skipped and
        /// never reach _listaPianoDeiConti.
        /// </summary>
        void ImportazionePianoDeiContiMillesimo(CCondominioCSV pCondominio)
        {
            if (_listaCondominiTabelleMillesimi == null || _listaCondominiTabelleMillesimi.Count == 0)
                return;
            foreach (CPianoDeiContiCSV pdc in _request.PianoDeiConti)
            {
                CCondomininioTabelleMillesimali condTab = _listaCondominiTabelleMillesimi.FirstOrDefault();
                pdc.id_bilancio = condTab.id_bilancio;
                pdc.CodCond = pCondominio.codice;
                pdc.id_capitolo = CUtility.GeneraHashNumerico(pdc.CodCond + pdc.id_bilancio + pdc.id_capitolo, 13).ToString();
                pdc.id_sottocapitolo = CUtility.GeneraHashNumerico(pdc.CodCond + pdc.id_bilancio + pdc.id_sottocapitolo, 13).ToString();
                // The table is looked up across all groups by NomeTab. When two tables share a
                // name, the first one in group order is used.
                CTabellaMillesimale tab = _listaCondominiTabelleMillesimi.SelectMany(t => t.TabelleMillesimali).FirstOrDefault(x => x.NomeTab.Equals(pdc.id_tabella, StringComparison.OrdinalIgnoreCase));
                if (tab == null)
                {
                    CIstanzaScraping.LogIfDebugging("Anomalia??");
                    continue;
                }
                // The row keeps both the generated table id and the table's short CodTab.
                pdc.id_tabella = tab.id;
                pdc.CodiceTabella = tab.CodTab;
                _listaPianoDeiConti.Add(pdc);
            }
        }


        /// <summary>
        /// Same flow and cleanup as the other table importers. A detail is matched on interno
        /// alone, ignoring case, against the first unit in list order, so two units sharing an
        /// interno both map to the first. Unmatched details add no warning and are dropped in the
        /// cleanup.
        /// </summary>
        void ImportazioneTabelleMillesimaliMillesimo(CCondominioCSV pCondominio)
        {
            CEsercizioCSV esercizio = _listaEsercizi.FirstOrDefault();
            if (esercizio == null)
                return;
            foreach (CCondomininioTabelleMillesimali condTab in _request.TabelleMillesimali)
            {
                condTab.id_bilancio = esercizio.id;
                condTab.CodCond = pCondominio.codice;
                foreach (CTabellaMillesimale tab in condTab.TabelleMillesimali)
                {
                    tab.id = CUtility.GeneraHashNumerico(condTab.CodCond + condTab.id_bilancio + tab.CodTab + tab.NomeTab, 13).ToString();
                    foreach (CMillesimiDettaglio item in tab.Dettagli)
                    {
                        CUnitaImmobiliareCSV unita = _listaUnitaImmobiliari.Where(u => u.interno.Equals(item.Interno, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if (unita == null)
                        {
                            CIstanzaScraping.LogIfDebugging("Come mai non trovo ui?");
                        }
                        else
                            item.id_ui = unita.Id;
                    }
                }
            }

            // Ora le pulizie...
            foreach (var condTab in _request.TabelleMillesimali)
            {
                condTab.CodEdificio = "";
                foreach (var tab in condTab.TabelleMillesimali)
                {
                    tab.Dettagli.RemoveAll(dett => string.IsNullOrEmpty(dett.id_ui));
                    tab.Dettagli.ForEach(d =>
                    {
                        d.Interno = "";
                        d.CodScala = "";
                    });
                }
            }
            foreach (var condTab in _request.TabelleMillesimali)
            {
                condTab.TabelleMillesimali.RemoveAll(tab => tab.Dettagli == null || tab.Dettagli.Count == 0);
            }
            _request.TabelleMillesimali.RemoveAll(tb => tb.TabelleMillesimali == null || tb.TabelleMillesimali.Count == 0);


            _listaCondominiTabelleMillesimi = _request.TabelleMillesimali;
        }
        /// <summary>
        /// Same flow and cleanup as the other table importers. A detail is matched when its
        /// CodiceUI equals the unit's ChiaveCalcolataBrainware and foglio, particella and sub are
        /// equal, all ignoring case. Unmatched details add a warning listing code, scala, foglio
        /// and particella, and are dropped in the cleanup.
        /// </summary>
        void ImportazioneTabelleMillesimaliBrainware(CCondominioCSV pCondominio)
        {
            CEsercizioCSV esercizio = _listaEsercizi.FirstOrDefault();
            if (esercizio == null)
                return;
            foreach (CCondomininioTabelleMillesimali condTab in _request.TabelleMillesimali)
            {
                condTab.id_bilancio = esercizio.id;
                condTab.CodCond = pCondominio.codice;
                foreach (CTabellaMillesimale tab in condTab.TabelleMillesimali)
                {
                    tab.id = CUtility.GeneraHashNumerico(condTab.CodCond + condTab.id_bilancio + tab.CodTab + tab.NomeTab, 13).ToString();
                    foreach (CMillesimiDettaglio item in tab.Dettagli)
                    {
                        string _CodiceUI = item.CodiceUI;
                        string _Foglio = item.Foglio;
                        string _Particella = item.Particella;
                        string _Sub = item.Sub;
                        CUnitaImmobiliareCSV unita = _listaUnitaImmobiliari.Where(u => u.ChiaveCalcolataBrainware.Equals(_CodiceUI, StringComparison.OrdinalIgnoreCase)
                        && u.foglio.Equals(item.Foglio, StringComparison.OrdinalIgnoreCase)
                        && u.particella.Equals(item.Particella, StringComparison.OrdinalIgnoreCase)
                        && u.sub.Equals(item.Sub, StringComparison.OrdinalIgnoreCase)
                        ).FirstOrDefault();
                        if (unita == null)
                        {
                            CIstanzaScraping.LogIfDebugging("Come mai non trovo ui?");
                        }
                        if (unita == null)
                        {
                            esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Elaborazione tabelle millesimali, non trovata unità immobiliare corrispondente a Codice: " + item.CodiceUI + " Scala: " + item.CodScala + " Foglio " +item.Foglio+ " Particella "+item.Particella));
                        }
                        else
                            item.id_ui = unita.Id;
                    }
                }
            }

            // Ora le pulizie...
            foreach (var condTab in _request.TabelleMillesimali)
            {
                condTab.CodEdificio = "";
                foreach (var tab in condTab.TabelleMillesimali)
                {
                    tab.Dettagli.RemoveAll(dett => string.IsNullOrEmpty(dett.id_ui));
                    tab.Dettagli.ForEach(d =>
                    {
                        d.Interno = "";
                        d.CodScala = "";
                    });
                }
            }
            foreach (var condTab in _request.TabelleMillesimali)
            {
                condTab.TabelleMillesimali.RemoveAll(tab => tab.Dettagli == null || tab.Dettagli.Count == 0);
            }
            _request.TabelleMillesimali.RemoveAll(tb => tb.TabelleMillesimali == null || tb.TabelleMillesimali.Count == 0);


            _listaCondominiTabelleMillesimi = _request.TabelleMillesimali;
        }
        /// <summary>
        /// Builds unit rows from the extra anagrafiche, with an Id hashed from interno, subalterno,
        /// piano, edificio, scala and TipoUi. Rows with empty interno are not added as units, but
        /// the person has already been stored as a nominativo by then. After the usual defaults,
        /// merge, role percentages and exercise, it imports tables and then the chart of accounts.
        /// The chart needs the tables processed first.
        /// </summary>
        CEsitoOperazione EseguiImportAnagraficaMillesimo()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Import da 'Anagrafiche'");
            try
            {
                if (_listaCondomini.Count == 0)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Impossibile elaborare in quanto non specificato il condominio di riferimento."));
                    return esito;
                }
                if (_request.TipoFileAna != SoftwareImportAnagraficheEnum.Millesimo)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Impossibile elaborare in quanto il tracciato anagrafiche fornito non è compatibile con questa operazione."));
                    return esito;
                }
                CCondominioCSV condominio = _listaCondomini[0];
                
                foreach (CNominativoCSV ana in _request.AnagraficheUlteriori)
                {
                    string chiave = condominio.codice + ana.Interno + ana.Subalterno + ana.Piano + ana.Edificio + ana.Scala + ana.TipoUi;
                    chiave = CUtility.GeneraHashID(chiave, 18);
                    CUnitaImmobiliareCSV ui = new CUnitaImmobiliareCSV()
                    {
                        Id = chiave,
                        id_condominio = condominio.codice,
                        cod_edificio = ana.Edificio,
                        nome_edificio = ana.Edificio,
                        cod_scala = ana.Scala,
                        nome_scala = ana.Scala,
                        piano = ana.Piano,
                        interno = ana.Interno,
                        tipo_cat = "F",
                        tipo_ui = TraduciTipoUiMillesimo(ana.TipoUi),
                        ruolo = ana.Ruolo,
                        nome = ana.Nome,
                        cognome = ana.Cognome,
                        ragione_sociale = ana.RagioneSociale,
                        codice_fiscale = ana.CodiceFiscale,
                        partita_iva = ana.PartitaIva,
                        sub = ana.Subalterno
                    };
                    ui.tipo_abit = TraduciAbitativaNonAbitativa(ui.tipo_ui);
                    // VERIFICO CHE IL NOMINATIVO NON SIA GIA PRESENTE
                    CNominativoCSV nominativo = _listaNominativi.FirstOrDefault(n => n.ChiaveUnivoca == ana.ChiaveUnivoca);
                    if (nominativo == null)
                    {
                        nominativo = ana;
                        string idana = AssegnaCodiceNominativo(ana);
                        _listaNominativi.Add(nominativo);
                        ui.id_nominativo = idana;
                    }
                    else
                    {
                        ui.id_nominativo = nominativo.Id;
                    }
                    // The table step of this path matches details on interno, so a unit without
                    // one could never be linked to a table.
                    if (!string.IsNullOrEmpty(ui.interno))
                        _listaUnitaImmobiliari.Add(ui);

                }
                // Altre conversioni necessarie
                ImpostaValoriDefault();
                ApplicaGestioneMaritoMoglie(condominio);
                // 'Affittuario' and 'Inquilino' both map to 'IN'. 'Inquilino' does not equal 'IN'
                // even ignoring case, so the second call does not touch rows already rewritten by
                // the first. 'Coproprietario' rows get 'PR' with a forced 0.
                AssegnaPercentualiPerUI_Ruolo("Proprietario", "PR");
                AssegnaPercentualiPerUI_Ruolo("Affittuario", "IN");
                AssegnaPercentualiPerUI_Ruolo("Inquilino", "IN");
                AssegnaPercentualiPerUI_Ruolo("Coproprietario", "PR",0);
                // Creazione di un esercizio
                CEsitoOperazione esitoCreazioneEsercizio = CreaEsercizio(condominio);
                if (esitoCreazioneEsercizio.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Creazione esercizio", TipoErroreEnum.erroreImprevisto, "Errore nella creazione dell'esercizio " + esitoCreazioneEsercizio.descrizione);
                }
                ImportazioneTabelleMillesimaliMillesimo(condominio);
                ImportazionePianoDeiContiMillesimo(condominio);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}': '{1}'", CUtility.GetFunzioneChiamante("EseguiImportAnagraficaMillesimo"), ex)));
             }
            return esito;
        }

        /// <summary>
        /// Within each group of rows sharing a unit Id, rows whose ruolo equals pCodiceRuolo
        /// (ignoring case) get an equal share of 100. Shares are rounded to 5 decimals, and the
        /// rounding remainder goes to the last row. Example: 3 rows get 33.33333 each, the sum is
        /// 99.99999, and the last becomes 33.33334. The value is stored in percentuale_proprieta
        /// and, formatted like '33,33334', in the three percent_ fields. Groups with no matching
        /// row are untouched.
        /// </summary>
        void AssegnaPercentualiPerUI_Ruolo(string pCodiceRuolo, string pCodiceRuoloGeco, decimal? pForzaPercentuale=null)
        {
            var unitaRaggruppate = _listaUnitaImmobiliari
                                 .GroupBy(ui => ui.Id)
                                 .ToList();

            foreach (var ui in unitaRaggruppate)
            {
                List<CUnitaImmobiliareCSV> unita = ui.Where(ui => string.Equals(ui.ruolo, pCodiceRuolo, StringComparison.OrdinalIgnoreCase)).ToList();
                int num = unita.Count;

                if (num > 0)
                {
                    if (num > 1)
                        CIstanzaScraping.LogIfDebugging("Molteplici con ruolo '" + pCodiceRuolo + "'");
                    // dividiamo la percentuale in modo uguale
                    decimal quota = 100m / num;

                    // Calcoliamo le percentuali arrotondate
                    List<decimal> percentuali = Enumerable.Repeat(quota, num)
                                                  .Select(p => Math.Round(p, 5))
                                                  .ToList();

                    // Aggiusta l'ultima per sistemare eventuali millesimi mancanti
                    decimal somma = percentuali.Sum();
                    decimal differenza = 100m - somma;
                    percentuali[percentuali.Count - 1] += differenza;

                    for (int i = 0; i < unita.Count; i++)
                    {
                        // A forced value replaces the computed share for every matched row. For
                        // example, 0 writes '0,00000' to each of them.
                        if (pForzaPercentuale != null)
                            percentuali[i] = pForzaPercentuale.Value;
                        string percReg = FormattaDecimal(percentuali[i]);
                        // The role code is overwritten here, which is why the order of calls from
                        // the importers matters.
                        unita[i].ruolo = pCodiceRuoloGeco;
                        unita[i].percent_bil = percReg;
                        unita[i].percent_det = percReg;
                        unita[i].percent_reg = percReg;
                        unita[i].percentuale_proprieta = percentuali[i];
                    }
                }
            }
        }

        /// <summary>
        /// Fills only empty fields. Names are set after codes, so a missing name uses the final
        /// code. Example: no edificio data gives cod '1' and name 'Edificio 1'; an existing
        /// cod_scala 'B' with no name gives 'Scala B'.
        /// </summary>
        void ImpostaValoriDefault()
        {
            foreach(var ui in _listaUnitaImmobiliari)
            {
                if (string.IsNullOrEmpty(ui.cod_edificio))
                    ui.cod_edificio = "1";
                if (string.IsNullOrEmpty(ui.nome_edificio))
                    ui.nome_edificio = "Edificio " + ui.cod_edificio;
                if (string.IsNullOrEmpty(ui.cod_scala))
                    ui.cod_scala = "A";
                if (string.IsNullOrEmpty(ui.nome_scala))
                    ui.nome_scala = "Scala " + ui.cod_scala;
            }
        }

        /// <summary>
        /// Reads the file text, loads the condomini from the same file when the request supplied
        /// none, and then parses the records with LeggiFileCLPC. Each failing step returns the
        /// collected result at once, so later steps do not run.
        /// </summary>
        CEsitoOperazione EseguiImportDaCLPC()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Import da CLPC");

            try
            {
                // Leggo il testo dal file
                CEsitoOperazione<string> esitoLeggiFile = CUtility.GetTestoDelFile(_request.PercorsoFileClpcMrDoc);
                esito.AggiungiSottoEsito(esitoLeggiFile);
                if (!esito.IsOk)
                    return esito;
                string testoFile = esitoLeggiFile.datoAggiuntivo;
                if (_listaCondomini.Count == 0) // se non sono stati forniti dati tramite il file comuni 
                {
                    // OTTENGO LA LISTA DEI CONDOMINI
                    CEsitoOperazione<List<CCondominioCSV>> esitoGetListaCondomini = GetListaCondominiInCLPC(_request.PercorsoFileClpcMrDoc);
                    esito.AggiungiSottoEsito(esitoGetListaCondomini);
                    if (!esito.IsOk)
                        return esito;
                    _listaCondomini = esitoGetListaCondomini.datoAggiuntivo;
                }
                // Lettura dei dati dal file
                CEsitoOperazione esitoLeggiFileCLPC = LeggiFileCLPC(testoFile);
                esito.AggiungiSottoEsito(esitoLeggiFileCLPC);
                if (!esito.IsOk)
                    return esito;
                
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore imprevisto nell'importazione da CLPC: " + ex.Message));
            }
            return esito;
        }
        /// <summary>
        /// Builds one unit row per spreadsheet row for condominio 0. The reference year is set to
        /// last year, so CreaEsercizio later makes that year's exercise. Ids and interno numbers
        /// come from GetIdUI, so rows for several people on the same coordinates share both.
        /// Afterwards it creates the exercise, enriches from extra anagrafiche, runs the spouse
        /// merge and imports tables for the anagrafiche format in use.
        /// </summary>
        CEsitoOperazione EseguiImportDaMrDoc()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Import da MrDoc");

            try
            {
                // Impostazione condominio a partire dai files comuni e solo ora
                CCondominioCSV condominio = _listaCondomini[0];
                condominio.anno_riferimento = DateTime.Now.Year - 1;
                int i = 0;
                foreach (CRigaDettaglioExcelMrDoc rigaMrDoc in _request.DatiMrDoc)
                {
                    // The counter is the 1-based row number used in warnings. It also counts rows
                    // that are skipped.
                    i++;
                    CUnitaImmobiliareCSV ui = new CUnitaImmobiliareCSV();
                    ui.sezione = "";
                    ui.foglio = rigaMrDoc.Foglio;
                    ui.particella = rigaMrDoc.Particella;
                    ui.est_particella = "";
                    ui.sub = rigaMrDoc.Sub;
                    ui.codice_fiscale = rigaMrDoc.CodiceFiscale;
                    ui.CodiceFiscalePresente = true;
                    if (string.IsNullOrEmpty(ui.codice_fiscale))
                    {
                        ui.CodiceFiscalePresente = false;
                        if (_request.CreaAnagraficheSenzaCF)
                        {
                            // Example: sezione '', foglio '12', particella '345', est_particella
                            // '' and sub '3' join to '123453', which is padded on the left to
                            // 'XXXXXXXXXX123453'. The catasto step leaves out codes starting with
                            // 'XX'.
                            ui.codice_fiscale = getCfSconosciuto(ui.sezione, ui.foglio, ui.particella, ui.est_particella, ui.sub);
                            AggiungiSottoEsitoWarning($"Riga:{i}", TipoErroreEnum.nonDefinito, "Mancanza di Codice fiscale dell'unità immobiliare " + ui.codice_fiscale + " sarà usato il codice fiscale fittizio " + ui.codice_fiscale);
                        }
                        else
                        {
                            AggiungiSottoEsitoWarning($"Riga:{i}", TipoErroreEnum.nonDefinito, "Impossibile completare i dati in mancanza di Codice fiscale dell'unità immobiliare " + ui.codice_fiscale);
                            // Without placeholder codes allowed, the row is skipped entirely: no
                            // unit and no nominativo is created for it.
                            continue;
                        }
                    }
                    ui.id_condominio = condominio.codice;
                    ui.tipo_cat = "F";
                    ui.tipo_ui = "APP";
                    ui.piano = "1";
                    ui.tipo_abit = "A";
                    CCoordinateCatasto cc = new CCoordinateCatasto { sezione = ui.sezione, foglio = ui.foglio, particella = ui.particella, est_particella = ui.est_particella, sub = ui.sub };
                    // GetIdUI also sets cc.interno, which is read a few lines below. The call has
                    // to come before ui.interno is assigned.
                    string chiave = GetIdUI(cc, condominio.c_fisc);
                    if (!string.IsNullOrEmpty(chiave))
                        ui.Id = chiave;
                    else 
                       throw new Exception("Errore nel recupero dell'id univoco per l'unità immobiliare " + ui.codice_fiscale);
                    ui.interno = cc.interno.ToString();
                    // Lettura e rimappatura del ruolo
                    string titolaritaFile = rigaMrDoc.Titolarita;
                    // Matching uses lower-case substrings. Text containing 'proprieta' or 'nuda',
                    // or an empty value, gives 'PR'; text containing 'usufrutto' or 'abitazione'
                    // gives 'IN'. Any other text throws, which ends the whole import through the
                    // catch below and leaves the rows added so far in the lists.
                    titolaritaFile = titolaritaFile.ToLower();

                    if (titolaritaFile.Contains("proprieta") || titolaritaFile.Contains("nuda") || titolaritaFile == "")
                        ui.ruolo = "PR";
                    else if (titolaritaFile.Contains("usufrutto") || titolaritaFile.Contains("abitazione"))
                        ui.ruolo = "IN";
                    else
                        throw new Exception($"Errore nel parsing del tipo soggetto nella riga {rigaMrDoc}");
                    ui.id_nominativo = "";
                    ui.cognome = rigaMrDoc.Cognome;
                    ui.nome = rigaMrDoc.Nome;
                    string ragioneSociale = "";
                    // With both names empty, the denomination column is used as ragione sociale.
                    // Otherwise it is 'cognome nome'.
                    if (string.IsNullOrEmpty(ui.cognome) && string.IsNullOrEmpty(ui.nome))
                        ragioneSociale = rigaMrDoc.NominativoODenominazione;
                    else
                        ragioneSociale = ui.cognome + " " + ui.nome;
                    ui.ragione_sociale = ragioneSociale;                    
                    ui.partita_iva = "";
                    ui.importo_spesa = 0;
                    ui.categoria = rigaMrDoc.Categoria;
                    ui.classe = rigaMrDoc.Classe;
                    ui.consistenza = rigaMrDoc.Consistenza;
                    ui.rendita = rigaMrDoc.Rendita;
                    ui.partita_catastale = rigaMrDoc.Partita;
                    // Percentages come straight from the file rather than being calculated. For
                    // example, 50 is written as '50,00000' to all three percent_ fields.
                    ui.percentuale_proprieta = rigaMrDoc.PercentualeProprieta;
                    ui.percent_reg = FormattaDecimal(ui.percentuale_proprieta);
                    ui.percent_det = ui.percent_reg;
                    ui.percent_bil = ui.percent_reg;
                    _listaUnitaImmobiliari.Add(ui);
                    CEsitoOperazione<CNominativoCSV> nominativoEsito = CreaNominativoDaUI(ui);
                    if (nominativoEsito.esito == EsitoOperazioneEnum.ok)
                    {
                        CNominativoCSV nominativo = nominativoEsito.datoAggiuntivo;
                        ui.id_nominativo = nominativo.Id;                        
                        // Ricerca di ulteriori dati nei nominativi
                        nominativo = _listaNominativi.FirstOrDefault(n => n.Id == ui.id_nominativo);
                        if (nominativo != null)
                        {
                            nominativo.Indirizzo = rigaMrDoc.Indirizzo;
                            if (!string.IsNullOrEmpty(rigaMrDoc.Civico))
                            {
                                // Example: Civico '10' with Piano '2' gives '10 - Piano: 2'. With
                                // no Civico, the existing NumeroCivico is kept.
                                if (!string.IsNullOrEmpty(rigaMrDoc.Piano))
                                    nominativo.NumeroCivico = rigaMrDoc.Civico + " - Piano: " + rigaMrDoc.Piano;
                                else
                                    nominativo.NumeroCivico = rigaMrDoc.Civico;

                            }
                            nominativo.Citta = condominio.comune;
                            nominativo.Cap = condominio.cap;
                            nominativo.Provincia = condominio.provincia;
                            // Marks the entry so that AssegnaIndirizzoCondominioANominativo would
                            // not replace this address with the condominio's.
                            nominativo.CompletatoDaSorgentiEsterne = true;
                        }
                    }
                }
                // Creazione di un esercizio
                CEsitoOperazione esitoCreazioneEsercizio = CreaEsercizio(condominio);
                if (esitoCreazioneEsercizio.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Creazione esercizio", TipoErroreEnum.erroreImprevisto, "Errore nella creazione dell'esercizio " + esitoCreazioneEsercizio.descrizione);
                }
                // Completamento dei dati anagrafici con i dati delle anagrafiche + eventuale gestione mar
                CEsitoOperazione esitoAnagrefiche = CompletaAnagraficheDaAltreSorgenti(condominio);
                if (esitoAnagrefiche.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Completamento dati anagrafici da altre sorgenti", TipoErroreEnum.erroreImprevisto, "Errore nell'elaborazione " + esitoAnagrefiche.descrizione);
                }
                ApplicaGestioneMaritoMoglie(condominio);
                // Only these two anagrafiche formats have a table importer in this path. The chart
                // of accounts is imported only for the second one, after its tables.
                if (_request.TipoFileAna == SoftwareImportAnagraficheEnum.Danea_1)
                {
                    ImportazioneTabelleMillesimaliDanea(condominio);
                }
                else if (_request.TipoFileAna == SoftwareImportAnagraficheEnum.Millesimo)
                {
                    ImportazioneTabelleMillesimaliMillesimo(condominio);
                    ImportazionePianoDeiContiMillesimo(condominio);
                }

            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, "Errore imprevisto nell'importazione da CLPC: " + ex.Message));
            }
            return esito;
        }

        /// <summary>
        /// Gives the nominativo its code before storing it, so that entries in _listaNominativi can
        /// be found by Id.
        /// </summary>
        void CreaIdEAggiuntiNominativo(CNominativoCSV nominativo)
        {
            AssegnaCodiceNominativo(nominativo);
            _listaNominativi.Add(nominativo);
        }

        /// <summary>
        /// Ottiene l'id in base a sezione_foglio_particella_estparticella_sub
        /// </summary>
        /// <param name="pCoordinate"></param>
        /// <returns></returns>
        string GetIdUIDaCoordinateCatastali(CCoordinateCatasto pCoordinate)
        {
            // The five fields are concatenated without separators, and null fields add nothing.
            // The string is then hashed with length argument 18.
            string idUniString = pCoordinate.sezione + pCoordinate.foglio + pCoordinate.particella + pCoordinate.est_particella + pCoordinate.sub;
            string id = CUtility.GeneraHashNumerico(idUniString, 18).ToString();
            return id;
        }

        /// <summary>
        /// Ottiene l'id in base a un id generico per unità immobiliari prive di coordinate catastali
        /// </summary>
        /// <param name="pCFCondominio"></param>
        /// <returns></returns>
        string GetIdUIDaCoordinateCatastaliVuote(string pCFCondominio)
        {
            // The counter is not changed here. GetIdUI increments it just before calling, so the
            // first blank unit uses suffix 1.
            string idUniString = $"FITTIZIO_{pCFCondominio}_{_contatoreIdFittizi}";
            string id = CUtility.GeneraHashNumerico(idUniString, 18).ToString();
            return id;
        }

        /// <summary>
        /// Returns 1 for an empty map, otherwise the largest interno so far plus 1. For example,
        /// interni 1, 2 and 5 give 6.
        /// </summary>
        int GetProssimoInterno()
        {
            if (_chiaviUI == null || _chiaviUI.Count == 0)
                return 1;
            int massimo = _chiaviUI.Max(x => x.Value.interno);
            int retVal = massimo + 1;
            return retVal;
        }

        /// <summary>
        /// Ritorna l'id univoco dell'unità immobiliare in base alle coordinate catastali
        /// </summary>
        /// <returns></returns>
        string GetIdUI(CCoordinateCatasto pCoordinate, string pCFCondominio)
        {
            string idUI = string.Empty;
            if (pCoordinate != null)
            {
                if (pCoordinate.Vuote)
                {
                    _contatoreIdFittizi++;
                    idUI = GetIdUIDaCoordinateCatastaliVuote(pCFCondominio);
                    pCoordinate.interno = 1;
                }
                else
                {
                    var coppia = _chiaviUI.FirstOrDefault(x => x.Value.sezione == pCoordinate.sezione
                                                        && x.Value.foglio == pCoordinate.foglio
                                                        && x.Value.particella == pCoordinate.particella
                                                        && x.Value.sub == pCoordinate.sub);
                    // FirstOrDefault on a dictionary returns a default pair whose Key is null when
                    // nothing matches, and this test detects that case.
                    if (string.IsNullOrEmpty(coppia.Key))
                    {
                        idUI = GetIdUIDaCoordinateCatastali(pCoordinate);
                        pCoordinate.interno = GetProssimoInterno();
                        // Dictionary.Add throws when another coordinate set has already produced
                        // the same id.
                        _chiaviUI.Add(idUI, pCoordinate);
                    }
                    else
                    {
                        idUI = coppia.Key;
                        pCoordinate.interno = coppia.Value.interno;
                    }
                }
            }
            return idUI;
        }

        /// <summary>
        /// Clears the lists in place. _listaCondomini, and possibly
        /// _listaCondominiTabelleMillesimi, refer to the request's own lists, so this also empties
        /// those request collections.
        /// </summary>
        void SvuotaListe()
        {
             _listaNominativi.Clear();
            _listaCondomini.Clear();
            _listaEsercizi.Clear();
            _listaCondominiTabelleMillesimi.Clear();
            _listaPianoDeiConti.Clear();
            _listaUnitaImmobiliari.Clear();
        }

        /// <summary>
        /// Creates the request's output folder when it is missing. Directory.CreateDirectory also
        /// creates any missing parent folders.
        /// </summary>
        string GetCartellaLavoro()
        {
            string percorsoImportDatiGeco = _request.CartellaDoveSalvareFile;
            if (!System.IO.Directory.Exists(percorsoImportDatiGeco))
                System.IO.Directory.CreateDirectory(percorsoImportDatiGeco);
            return percorsoImportDatiGeco;
        }

        /// <summary>
        /// Builds and creates the folder 'Condominio &lt;c_fisc&gt; Export dati del dd-MM-yyyy' for
        /// condominio 0, using today's date, under the work folder. Runs on the same day for the
        /// same condominio share one folder. Throws when no condominio is available; every caller
        /// shown catches this.
        /// </summary>
        string GetCartellaExportCSV()
        {
            if (_listaCondomini.Count == 0)
                throw new Exception("Errore nel recupero della cartella di lavoro, la lista dei condomini è vuota");
            CCondominioCSV pCondominio = _listaCondomini[0];
            if (pCondominio == null)
                throw new Exception("Errore nel recupero della cartella di lavoro, il condominio è nullo");
            DateTime data = DateTime.Now;
            string anno = data.ToString("yyyy");
            string mese = data.ToString("MM");
            string giorno = data.ToString("dd");
            string cartella = Path.Combine(GetCartellaLavoro(), "Condominio " + pCondominio.c_fisc + " Export dati del " + giorno + "-" + mese + "-" + anno);
            if (!Directory.Exists(cartella))
                Directory.CreateDirectory(cartella);
            return cartella;
        }
        async Task<CEsitoOperazione> EliminaFiles()
        {
            // Any failure becomes an error sub-result. EseguiImportazione then stops before the
            // import and reports the folder to check.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                await Task.Delay(10);
                string pPercorsoImportDatiGeco = GetCartellaExportCSV();
                // File.Delete does nothing when a file is absent. A locked file throws, and the
                // remaining deletions are skipped.
                File.Delete(Path.Combine(pPercorsoImportDatiGeco, _nomeFileCondomini));
                File.Delete(Path.Combine(pPercorsoImportDatiGeco, _nomeFileUnitaImmobiliari));
                File.Delete(Path.Combine(pPercorsoImportDatiGeco, _nomeFileNominativi));
                File.Delete(Path.Combine(pPercorsoImportDatiGeco, _nomeFileEsercizi));
                File.Delete(Path.Combine(pPercorsoImportDatiGeco, _nomeFileMillesimi));
                File.Delete(Path.Combine(pPercorsoImportDatiGeco, _nomeFilePianoDeiConti));
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("EliminaFiles"), ex)));
            }
            return esito;
        }

        /// <summary>
        /// Flattens the table groups into one CSV entry per condominio, edificio, CodTab and
        /// NomeTab, collecting every matching detail under it. The entry's id and id_bilancio come
        /// from the table that created it. Tables without details produce no entry.
        /// </summary>
        List<CMillesimoCSV> TrasformaDatiMillesimiPerCsv()
        {
            List<CMillesimoCSV> listaCsv = new List<CMillesimoCSV>();
            foreach (CCondomininioTabelleMillesimali condTab in _listaCondominiTabelleMillesimi)
            {
                string NomeBreveEsercizio = condTab.NomeEsercizio;
                string CodEdificio = condTab.CodEdificio;
                string CodTab = ""; string NomeTab = ""; string CodScala = ""; string Interno = "";
                foreach (CTabellaMillesimale tab in condTab.TabelleMillesimali)
                {
                    CodTab = tab.CodTab;
                    NomeTab = tab.NomeTab;
                    foreach (CMillesimiDettaglio dett in tab.Dettagli)
                    {
                        CodScala = dett.CodScala;
                        Interno = dett.Interno;
                        CMillesimiDettaglioCsv vDettPerCsv = new CMillesimiDettaglioCsv()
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
                        // Linear search over the entries built so far, comparing exact strings.
                        // Two tables with the same CodTab and NomeTab in one condominio merge into
                        // one entry.
                        CMillesimoCSV shMil = listaCsv.FirstOrDefault(x => x.id_Condominio == condTab.CodCond
                        && x.CodEdificio == CodEdificio
                        && x.CodTab == CodTab && x.NomeTab == NomeTab);
                        if (shMil == null)
                        {
                            CMillesimoCSV vMilPerCSV = new CMillesimoCSV()
                            {
                                id = tab.id,
                                id_bilancio = condTab.id_bilancio,
                                id_Condominio = condTab.CodCond,
                                NomeBreveEsercizio = NomeBreveEsercizio,
                                CodEdificio = CodEdificio,
                                CodTab = CodTab,
                                NomeTab = NomeTab
                            };
                            vMilPerCSV.Dettagli.Add(vDettPerCsv);
                            listaCsv.Add(vMilPerCSV);
                        }
                        else
                        {
                            shMil.Dettagli.Add(vDettPerCsv);
                        }
                    }
                }
            }
            return listaCsv;
        }
        
        /// <summary>
        /// Writes a header plus one row per detail and replaces any existing file. Encoding.UTF8
        /// writes a byte-order mark first. Each value passes through PulisciTestoPerCsv before
        /// being joined with the separator. Any failure becomes an error sub-result instead of an
        /// exception.
        /// </summary>
        CEsitoOperazione GeneraCsvMillesimiPerGeco(string filePath, string separator = ";")
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                List<CMillesimoCSV> lm = TrasformaDatiMillesimiPerCsv();
                string riga; string shRiga;
                using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    riga = "Id_Tabella" + separator +
                        "Id_Esercizio" + separator +
                        "Id_Condominio" + separator +
                        "NomeBreveEsercizio" + separator +
                        "Cod_Tab" + separator +
                        "Nome_Tab" + separator +
                        "Id_UI" + separator +
                        "Cod_Edificio" + separator +
                        "Cod_Scala" + separator +
                        "Interno" + separator +
                        "%PR" + separator +
                        "%IN" + separator +
                        "%USU" + separator +
                        "%NP" + separator +
                        "mill.";
                    writer.WriteLine(riga);
                    foreach (CMillesimoCSV csv in lm)
                    {
                        // Sorting is by string, so interno '10' comes before '2'. After the table
                        // cleanup both fields are empty, and the stable sort keeps the input
                        // order.
                        csv.Dettagli = csv.Dettagli.OrderBy(x => x.CodScala).ThenBy(x=>x.Interno).ToList();
                        foreach (CMillesimiDettaglioCsv dett in csv.Dettagli)
                        {
                            shRiga = CUtilityImportazione.PulisciTestoPerCsv(csv.id) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(csv.id_bilancio) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(csv.id_Condominio) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(csv.NomeBreveEsercizio) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(csv.CodTab) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(csv.NomeTab) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.id_ui) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(csv.CodEdificio) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.CodScala) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.Interno) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.PercentPR) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.PercentIN) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.PercentUSU) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.PercentNP) + separator +
                            CUtilityImportazione.PulisciTestoPerCsv(dett.Mill);
                            writer.WriteLine(shRiga);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("GeneraCsvMillesimiPerGeco"), ex)));
            }
            return esito;
        }
        /// <summary>
        /// Writes all six files even when an earlier one fails, and only then checks their results
        /// together. The exception handler covers the folder lookup as well as the writers.
        /// </summary>
        async Task<CEsitoOperazione> EsportaFilesCSV()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                await Task.Delay(10);
                string pPercorsoCartellaFilesCsv = GetCartellaExportCSV();
                CEsitoOperazione esito1 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaCondomini, Path.Combine(pPercorsoCartellaFilesCsv,_nomeFileCondomini), ";");
                CEsitoOperazione esito2 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaUnitaImmobiliari, Path.Combine(pPercorsoCartellaFilesCsv, _nomeFileUnitaImmobiliari), ";");
                CEsitoOperazione esito3 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaNominativi, Path.Combine(pPercorsoCartellaFilesCsv, _nomeFileNominativi), ";");
                CEsitoOperazione esito4 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaEsercizi, Path.Combine(pPercorsoCartellaFilesCsv, _nomeFileEsercizi), ";");
                CEsitoOperazione esito5 = GeneraCsvMillesimiPerGeco(Path.Combine(pPercorsoCartellaFilesCsv, _nomeFileMillesimi), ";");
                CEsitoOperazione esito6 = CGeneratoreCsvImportGeco.GeneraCsvPerGeco(_listaPianoDeiConti, Path.Combine(pPercorsoCartellaFilesCsv, _nomeFilePianoDeiConti), ";");
                // Any single failure marks the whole export as failed. The result is replaced by
                // the one from AssegnaEsitoErrore.
                if (!(esito1.esito == EsitoOperazioneEnum.ok &&
                    esito2.esito == EsitoOperazioneEnum.ok &&
                    esito3.esito == EsitoOperazioneEnum.ok &&
                    esito4.esito == EsitoOperazioneEnum.ok &&
                    esito5.esito == EsitoOperazioneEnum.ok &&
                    esito6.esito == EsitoOperazioneEnum.ok
                    ))
                {
                    esito.descrizione = "Errore nella generazione dei file csv " + esito1.descrizione + esito2.descrizione + esito3.descrizione + esito4.descrizione+ esito5.descrizione+ esito6.descrizione;
                    esito = AssegnaEsitoErrore(TipoErroreEnum.erroreparametriLogin, "Errore nella generazione dei file csv", "");
                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("EsportaFilesCSV"), ex)));
            }
            return esito;
        }

        void AssegnaCodiceCondominio(CCondominioCSV pCondominio)
        {
            // Example: c_fisc 'abc123' gives the code 'CABC123'.
            pCondominio.codice = ("C" + pCondominio.c_fisc).ToUpper();
        }
        /// <summary>
        /// The code is 'N' plus a hash, with length argument 9, of fiscal code, VAT number, ragione
        /// sociale and address joined. Changing any of these before the call changes the code. The
        /// code is written back on the nominativo and also returned.
        /// </summary>
        string AssegnaCodiceNominativo(CNominativoCSV pNominativo)
        {
            string chiave = pNominativo.CodiceFiscale + pNominativo.PartitaIva + pNominativo.RagioneSociale + pNominativo.Indirizzo;
            string idstring = CUtility.GeneraHashNumerico(chiave, 9).ToString();
            pNominativo.Id = ("N" + idstring).ToUpper();
            return pNominativo.Id;
        }

        void AssegnaCodiceEsercizio(CEsercizioCSV pEsercizio)
        {
            // The key includes the dates, so exercises differing only in their period get
            // different hash inputs. The code is 'E' plus the hash.
            string chiave = pEsercizio.id_condominio + pEsercizio.NomeBreve + pEsercizio.NomeEsteso + pEsercizio.DataInizio + pEsercizio.DataFine;
            string idString = CUtility.GeneraHashNumerico(chiave, 18).ToString();
            pEsercizio.id = ("E" + idString).ToUpper();
        }

        public CEsitoOperazione<List<CCondominioCSV>> GetListaCondominiInCLPC(string pPercorsoFileCLPC)
        {
            return new TestScrapingLauncher.Classi.TracciatiFiles.CFileCLPC().GetListaCondominiInCLPC(pPercorsoFileCLPC);
        }

        /// <summary>
        /// Condomini del file CLPC nelle classi di importazione dati (CCondominio)
        /// </summary>
        public Task<(CEsitoOperazione, List<CCondominio>)> GetListaCondominiNelFile(string pPercorsoFile)
        {
            CEsitoOperazione<List<CCondominioCSV>> esito = GetListaCondominiInCLPC(pPercorsoFile);
            List<CCondominio> lista = new List<CCondominio>();
            foreach (CCondominioCSV c in esito.datoAggiuntivo ?? new List<CCondominioCSV>())
            {
                CCondominio condominio = new CCondominio();
                CUtilityImportazione.AggiornaOggettoConReflection<object>(condominio, c);
                lista.Add(condominio);
            }
            return Task.FromResult<(CEsitoOperazione, List<CCondominio>)>((esito, lista));
        }

        /// <summary>
        /// Il file dei comuni (codice catastale, nome, provincia) è quello che Caronte installa nella sua cartella 'Dati'
        /// </summary>
        public void ImpostaPercorsoFileComuniCaronte()
        {
            // Sets a process-wide static path to a fixed file in the Dati folder under the
            // application base directory. A later request with PercorsoFileComuni set overrides
            // it.
            CComuneGeco.PercorsoFileComuni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dati", "770_codici_comuni.txt");
        }
        
        /// <summary>
        /// Joins the five cadastral parts, treating nulls as empty, and pads on the left with 'X'
        /// up to 16 characters. Example: '123453' becomes 'XXXXXXXXXX123453'. Results of 16
        /// characters or more are returned unpadded.
        /// </summary>
        string getCfSconosciuto(string pSezione,string pFoglio,string pParticella,string pEstParticella,string pSubalterno)
        {
            string retVal=pSezione + pFoglio + pParticella + pEstParticella + pSubalterno;
            if(retVal.Length<16)
                retVal = retVal.PadLeft(16,'X');
            return retVal;
        }

        /// <summary>
        /// Legge il file CLPC e popola le liste interne
        /// </summary>
        /// <param name="pTestoFileCLPC">Il contenuto testuale del file</param>
        /// <returns>L'esito dell'operazione</returns>
        CEsitoOperazione LeggiFileCLPC(string pTestoFileCLPC)
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Importazione file CLPC");
            try
            {
                decimal totaleGenerale = 0;
                // EseguiImportDaCLPC has filled the list before this call, either from the request
                // or from the file.
                CCondominioCSV condominio = _listaCondomini[0];
                var righe = pTestoFileCLPC.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                int rigaFile = 0;


                foreach (string r in righe)
                {
                    rigaFile += 1;
                    if (r.StartsWith("B"))
                    {
                        string? cognomeAmministratore = ValoreCampo(r, 47, 24);
                        string? nomeAmministratore = ValoreCampo(r, 71, 20);
                        string? sedeAmministratore = ValoreCampo(r, 142, 60);
                        // With both names present it stores 'nome cognome'. With only a sede it
                        // stores the sede text. Otherwise amministratore keeps its previous value.
                        if (!string.IsNullOrEmpty(cognomeAmministratore) && !string.IsNullOrEmpty(nomeAmministratore))
                            condominio.amministratore = nomeAmministratore + " " + cognomeAmministratore!;
                        else if (!string.IsNullOrEmpty(sedeAmministratore))
                            condominio.amministratore = ValoreCampo(r, 142, 60);
                    }
                    else
                    {
                        if (r.StartsWith("C"))
                        {
                            CUnitaImmobiliareCSV ui = new CUnitaImmobiliareCSV();
                            ui.sezione = ValoreCampo(r, 72, 4);
                            ui.foglio = ValoreCampo(r, 76, 5);
                            ui.particella = ValoreCampo(r, 81, 5);
                            ui.est_particella = ValoreCampo(r, 86, 4);
                            ui.sub = ValoreCampo(r, 90, 4);
                            // The coordinates are captured before the fiscal code check so that
                            // GetIdUI numbers the unit from the file's values.
                            CCoordinateCatasto cc = new CCoordinateCatasto { sezione = ui.sezione, foglio = ui.foglio, particella = ui.particella, est_particella = ui.est_particella, sub = ui.sub };
                            ui.codice_fiscale = ValoreCampo(r, 104, 16);
                            ui.CodiceFiscalePresente = true;
                            // Calcolo il codice fiscale 'civetta'
                            if (string.IsNullOrEmpty(ui.codice_fiscale))
                            {
                                ui.CodiceFiscalePresente = false;
                                if (_request.CreaAnagraficheSenzaCF)
                                {
                                    ui.codice_fiscale = getCfSconosciuto(ui.sezione, ui.foglio, ui.particella, ui.est_particella, ui.sub);
                                    AggiungiSottoEsitoWarning($"Riga:{rigaFile}", TipoErroreEnum.nonDefinito, "Mancanza di Codice fiscale dell'unità immobiliare " + ui.codice_fiscale + " sarà usato il codice fiscale fittizio " + ui.codice_fiscale);
                                }
                                else
                                {
                                    AggiungiSottoEsitoWarning($"Riga:{rigaFile}", TipoErroreEnum.nonDefinito, "Impossibile completare i dati in mancanza di Codice fiscale dell'unità immobiliare " + ui.codice_fiscale);
                                    continue;
                                }
                            }
                            ui.id_condominio = condominio.codice;
                            // tipo_cat and tipo_abit come from single-character fields of the
                            // record. tipo_ui and piano are fixed defaults.
                            ui.tipo_cat = ValoreCampo(r, 71, 1);
                            ui.tipo_ui = "APP";
                            ui.piano = "1";
                            ui.tipo_abit = ValoreCampo(r, 31, 1);
                            string chiave = GetIdUI(cc, condominio.c_fisc);
                            if (!string.IsNullOrEmpty(chiave))
                                ui.Id = chiave;
                            else
                                throw new Exception("Errore nel recupero dell'id univoco per l'unità immobiliare " + ui.codice_fiscale);
                            string titolarita = ValoreCampo(r, 120, 1);
                            ui.interno = cc.interno.ToString();
                            // '0' or blank gives 'PR', and '1' and '2' both give 'IN'. Any other
                            // character throws and stops the rest of the file.
                            if (titolarita == "0" || titolarita == "")
                                ui.ruolo = "PR";
                            else if (titolarita == "1")
                                ui.ruolo = "IN";
                            else if (titolarita == "2")
                                ui.ruolo = "IN";
                            else
                                throw new Exception($"Errore nel parsing del tipo soggetto nella riga {r}");
                            ui.id_nominativo = "";
                            ui.cognome = "";
                            ui.nome = "";
                            // The ragione sociale is a placeholder until the enrichment or catasto
                            // steps replace it. Without a fiscal code it lists the cadastral
                            // coordinates; otherwise it shows the code.
                            if (!ui.CodiceFiscalePresente)
                                ui.ragione_sociale = "NON DEFINITO (cond: " + condominio.c_fisc + " sez:" + ui.sezione + " foglio:" + ui.foglio + " part:" + ui.particella + " sub:" + ui.sub + ")";
                            else
                                ui.ragione_sociale = "NON DEFINITO (" + ui.codice_fiscale + ")";
                            ui.partita_iva = "";
                            decimal importoSpesa;
                            // The spend amount comes from a different fixed field depending on
                            // whether a fiscal code was present. TryParse uses the current culture
                            // and leaves 0 on failure.
                            if (ui.CodiceFiscalePresente)
                            {
                                decimal.TryParse(ValoreCampo(r, 121, 9), out importoSpesa);
                                ui.importo_spesa = importoSpesa;
                            }
                            else
                            {
                                decimal.TryParse(ValoreCampo(r, 95, 9), out importoSpesa);
                                ui.importo_spesa = importoSpesa;
                            }
                            // The running total is reported as an ok sub-result after the loop, so
                            // the sum can be checked against the file.
                            totaleGenerale = totaleGenerale + ui.importo_spesa;
                            _listaUnitaImmobiliari.Add(ui);
                            CEsitoOperazione<CNominativoCSV> nominativoEsito = CreaNominativoDaUI(ui);
                            if (nominativoEsito.esito == EsitoOperazioneEnum.ok)
                            {
                                CNominativoCSV nominativo = nominativoEsito.datoAggiuntivo;
                                ui.id_nominativo = nominativo.Id;
                            }
                        }
                    }
                }
                // Conversioni semplici
                ImpostaValoriDefault();
                // Aggiungo un messaggio col totale generale per verifica conformità sul debug
                AggiungiSottoEsitoOK($"Riga:{rigaFile}", $"Totale generale {totaleGenerale}", true);
                // CALCOLO DELLE PERCENTUALI
                CEsitoOperazione esitoCalcolaPercentualiUI = CalcolaPercentualiProprietaUI();
                // CalcolaPercentualiProprietaUI divides by the total spend of every row, so it
                // needs the complete list. A failure is logged as an error sub-result but does not
                // stop the exercise or enrichment steps.
                if (esitoCalcolaPercentualiUI.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Calcolo percentuali proprietà", TipoErroreEnum.erroreImprevisto, "Errore nel calcolo delle percentuali di proprietà " + esitoCalcolaPercentualiUI.descrizione);
                }
                // Creazione di un esercizio
                CEsitoOperazione esitoCreazioneEsercizio = CreaEsercizio(condominio);
                if (esitoCreazioneEsercizio.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Creazione esercizio", TipoErroreEnum.erroreImprevisto, "Errore nella creazione dell'esercizio " + esitoCreazioneEsercizio.descrizione);
                }

                // Addresses are filled before the external anagrafiche are applied, so data from
                // those sources can overwrite them afterwards.
                foreach (CUnitaImmobiliareCSV ui in _listaUnitaImmobiliari)
                {
                    AssegnaIndirizzoCondominioANominativo(ui);
                }
                // Completamento dei dati anagrafici con i dati delle anagrafiche + eventuale gestione mar
                CEsitoOperazione esitoAnagrefiche = CompletaAnagraficheDaAltreSorgenti(condominio);
                if (esitoAnagrefiche.esito != EsitoOperazioneEnum.ok)
                {
                    AggiungiSottoEsitoErrore("Completamento dati anagrafici da altre sorgenti", TipoErroreEnum.erroreImprevisto, "Errore nell'elaborazione " + esitoAnagrefiche.descrizione);
                }
                // Runs after CompletaAnagraficheDaAltreSorgenti, which already calls
                // ElaboraMaritoMoglie and sets the flag. This call then returns at once.
                ApplicaGestioneMaritoMoglie(condominio);

                if (_request.TipoFileAna == SoftwareImportAnagraficheEnum.Danea_1)
                {
                    ImportazioneTabelleMillesimaliDanea(condominio);
                }
                else if (_request.TipoFileAna == SoftwareImportAnagraficheEnum.Millesimo)
                {
                    ImportazioneTabelleMillesimaliMillesimo(condominio);
                    ImportazionePianoDeiContiMillesimo(condominio);
                }

            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("LeggiFileCLPC"), ex)));
            }
            return esito;
        }
        /// <summary>
        /// Queues every unit whose cadastral coordinates are shared by more than one row, together
        /// with the nominativi linked to rows of the same Id, and then runs the merge. Does nothing
        /// when the merge already ran or when the request does not ask for those extra records.
        /// </summary>
        void ApplicaGestioneMaritoMoglie(CCondominioCSV pCondominio)
        {
            if (_maritoEMoglieElaborati)
                return;
            if (!_request.CreaAncheAnagraficheMaritoMoglie)
                return;
            // Andiamo a raccogliere tutti i dati coinvolti nell'operazione
            foreach (var ui in _listaUnitaImmobiliari)
            {
                int nProprietari = GetNumeroProprietariUI(ui);
                if (nProprietari > 1)
                {
                    List<CNominativoCSV> nominativiDaNormalizzare = GetNominativiAssociatiAllaUI(ui);
                    // Each row of a shared unit queues its own item. ElaboraMaritoMoglie keeps
                    // only the first item per unit Id.
                    _maritoEMoglieToWork.Add(new CMaritoEMoglieWork(ui, nominativiDaNormalizzare));
                }
            }
            ElaboraMaritoMoglie(pCondominio);

        }

        /// <summary>
        /// Matches the fiscal code ignoring case. When several extra anagrafiche carry the same
        /// code, the first one wins.
        /// </summary>
        CNominativoCSV? CercaNominativoInAnagraficheUlteriori(string pCodiceFiscale)
        {
            var retVal = _request.AnagraficheUlteriori.FirstOrDefault(x => x.CodiceFiscale.Equals(pCodiceFiscale,StringComparison.OrdinalIgnoreCase));
            return retVal;
        }

        /// <summary>
        /// Copies names, contact and postal fields and Progressivo from the external record.
        /// CodiceFiscale and Id are not copied, so the stored entry keeps its identity and its
        /// links from units. Either argument being null leaves everything unchanged.
        /// </summary>
        void AggiornaNominativo(CNominativoCSV? pDaAggiornare,CNominativoCSV? pNominativoEsterno)
        {
            if (pDaAggiornare == null)
                return;
            if(pNominativoEsterno==null)
                return;
            pDaAggiornare.Titolo = pNominativoEsterno.Titolo;
            pDaAggiornare.Cognome = pNominativoEsterno.Cognome;
            pDaAggiornare.Nome = pNominativoEsterno.Nome;
            pDaAggiornare.RagioneSociale = pNominativoEsterno.RagioneSociale;
            pDaAggiornare.PartitaIva = pNominativoEsterno.PartitaIva;
            pDaAggiornare.Indirizzo = pNominativoEsterno.Indirizzo;
            pDaAggiornare.NumeroCivico = pNominativoEsterno.NumeroCivico;
            pDaAggiornare.Cap = pNominativoEsterno.Cap;
            pDaAggiornare.Citta = pNominativoEsterno.Citta;
            pDaAggiornare.Provincia = pNominativoEsterno.Provincia;
            pDaAggiornare.CodiceNazione = pNominativoEsterno.CodiceNazione;
            pDaAggiornare.Email1 = pNominativoEsterno.Email1;
            pDaAggiornare.Email2 = pNominativoEsterno.Email2;
            pDaAggiornare.Tel1 = pNominativoEsterno.Tel1;
            pDaAggiornare.Tel2 = pNominativoEsterno.Tel2;
            pDaAggiornare.Tel3 = pNominativoEsterno.Tel3;
            pDaAggiornare.Fax = pNominativoEsterno.Fax;
            pDaAggiornare.Pec = pNominativoEsterno.Pec;
            pDaAggiornare.IndirizzoPostale = pNominativoEsterno.IndirizzoPostale;
            pDaAggiornare.NumeroCivicoPostale = pNominativoEsterno.NumeroCivicoPostale;
            pDaAggiornare.CapPostale = pNominativoEsterno.CapPostale;
            pDaAggiornare.CittaPostale = pNominativoEsterno.CittaPostale;
            pDaAggiornare.ProvinciaPostale = pNominativoEsterno.ProvinciaPostale;
            pDaAggiornare.CodiceNazionePostale = pNominativoEsterno.CodiceNazionePostale;
            pDaAggiornare.CompletatoDaSorgentiEsterne = true;
            pDaAggiornare.GiàElaborato = true;
            pDaAggiornare.Progressivo = pNominativoEsterno.Progressivo;
        }
        /// <summary>
        /// Overwrites the unit's names, fiscal and VAT data and Progressivo with the external
        /// record. It then updates the nominativo linked by id_nominativo the same way and marks
        /// the external record processed, so the final step of CompletaAnagraficheDaAltreSorgenti
        /// does not add it again as a separate nominativo.
        /// </summary>
        void AggiornaDatiNominativoDellaUI(CUnitaImmobiliareCSV pUi,CNominativoCSV pNominativo)
        {
            if (pUi == null)
            {
                Debugger.Break();
                return;
            }
            if (pNominativo == null)
            {
                Debugger.Break();
                return;

            }
            pUi.cognome = pNominativo.Cognome;
            pUi.nome = pNominativo.Nome;
            pUi.ragione_sociale = pNominativo.RagioneSociale;
            pUi.partita_iva = pNominativo.PartitaIva;
            pUi.codice_fiscale = pNominativo.CodiceFiscale;
            pUi.Progressivo = pNominativo.Progressivo;
            CNominativoCSV nominativoDaAgg = CercaNominativoLegatoAllaUI(pUi);
            AggiornaNominativo(nominativoDaAgg, pNominativo); 
            pNominativo.GiàElaborato = true;
        }

        /// <summary>
        /// Clones the source unit with AggiornaOggettoConReflection, so the copy keeps its Id and
        /// cadastral data and groups with the original. It then sets the given percentage strings
        /// and role and takes the person fields from pNominativo. The AggiuntaDaElaborazione flag
        /// marks rows created this way.
        /// </summary>
        CUnitaImmobiliareCSV CreaDaUiConPerc(CUnitaImmobiliareCSV pOrigine,
                                                             string pPercentualeBil,
                                                             string pPercentualeDet,
                                                             string pPercentualeReg,
                                                             string pCodiceRuoloGeco,
                                                             CNominativoCSV pNominativo)
        {
            CUnitaImmobiliareCSV daAggiungere = new CUnitaImmobiliareCSV();
            CUtilityImportazione.AggiornaOggettoConReflection<CUnitaImmobiliareCSV>(daAggiungere, pOrigine);
            daAggiungere.percent_bil = pPercentualeBil;
            daAggiungere.percent_det = pPercentualeDet;
            daAggiungere.percent_reg = pPercentualeReg;
            daAggiungere.ruolo = pCodiceRuoloGeco;
            daAggiungere.id_nominativo = pNominativo.Id;
            daAggiungere.cognome = pNominativo.Cognome;
            daAggiungere.nome = pNominativo.Nome;
            daAggiungere.ragione_sociale = pNominativo.RagioneSociale;
            daAggiungere.partita_iva = pNominativo.PartitaIva;
            daAggiungere.codice_fiscale = pNominativo.CodiceFiscale;
            daAggiungere.AggiuntaDaElaborazione = true;
            return daAggiungere;
        }

        /// <summary>
        /// For each person: assigns a code, stores the person in _listaNominativi, marks them
        /// processed and queues a cloned unit row with the given percentages and role in
        /// listaDaAggiungereUI. The caller appends that list after its own loop.
        /// </summary>
        void AggiungiNominativiEUiPerRuolo(List<CNominativoCSV> nominativiPerRuolo,
                                              string pPercentualeBil,
                                             string pPercentualeDet,
                                              string pPercentualeReg,
                                              string ruoloGeco,
                                              List<CNominativoCSV> listaNominativi,
                                              List<CUnitaImmobiliareCSV> listaDaAggiungereUI,
                                              CUnitaImmobiliareCSV uiOrigine)
        {
            foreach (var n in nominativiPerRuolo)
            {
                CreaIdEAggiuntiNominativo(n);
                n.GiàElaborato = true;
                CUnitaImmobiliareCSV daAggiungere = CreaDaUiConPerc(uiOrigine, pPercentualeBil,pPercentualeDet, pPercentualeReg, ruoloGeco, n);
                daAggiungere.AggiuntaDaElaborazione = true;
                listaDaAggiungereUI.Add(daAggiungere);
            }
        }

        /// <summary>
        /// Sets percent_bil to '0' on every row sharing the unit Id. The other two percentages and
        /// percentuale_proprieta stay as they were.
        /// </summary>
        void AzzeraPerBilancioSuUI(CUnitaImmobiliareCSV pUI)
        {
            foreach (var ui in _listaUnitaImmobiliari.Where(u => u.Id == pUI.Id).ToList())
                    ui.percent_bil = "0";
        }

        /// <summary>
        /// Metodo per risolvere la situazione in cui a partire da un dato in input ci sono 2 nominativi (marito e moglie)
        /// Questo metodo deve: 
        /// - Aggiornare il nominativo originale con il nome del marito (dovranno essergli assegnati le uscite in 
        ///  bilancio e le percentuali di proprieta)
        /// - Aggiungere una unità immobiliare che sfrutta il nominativo della moglie e la stessa UI ma a cui non devono essere
        /// assegnate percentuali bilancio
        /// </summary>
        void ElaboraMaritoMoglie(CCondominioCSV pCondominio)
        {
            // Keeps one work item per unit Id, the first one queued. With one person, bil is
            // zeroed on the existing rows and a cloned row for that person is added with bil
            // '100', det and reg '0' and role 'PR'. With several people, one combined nominativo
            // gets that cloned row, while the existing rows keep their percentages. An item with
            // no people adds nothing.
            if (_maritoEMoglieElaborati == false)
            {
                // The key allows null, so items without a source unit form one null group instead
                // of throwing.
                List<CMaritoEMoglieWork> lavori = _maritoEMoglieToWork
                .GroupBy(x => x.UnitaImmobiliareOrigine?.Id)
                .Select(g => g.First())
                .ToList();

                foreach (var wrk in lavori)
                {
                    // Se ci sono solo 2 unità immobiliari oppure solo il marito
                    if (wrk.NominativiDaUnire.Count == 1)
                    {
                        AzzeraPerBilancioSuUI(wrk.UnitaImmobiliareOrigine);
                        CreaIdEAggiuntiNominativo(wrk.NominativiDaUnire[0]);
                        wrk.NominativiDaUnire[0].GiàElaborato = true;
                        CUnitaImmobiliareCSV daAggiungere = CreaDaUiConPerc(wrk.UnitaImmobiliareOrigine, "100", "0","0", "PR", wrk.NominativiDaUnire[0]);
                        _listaUnitaImmobiliari.Add(daAggiungere);
                    }
                    else
                    {
                        CNominativoCSV? nominativoCumulativo = null;
                        if (wrk.NominativiDaUnire.Count > 1)
                        {
                            nominativoCumulativo = GeneraNominativoCumulativo(wrk.NominativiDaUnire, pCondominio);
                            CUnitaImmobiliareCSV daAggiungere = CreaDaUiConPerc(wrk.UnitaImmobiliareOrigine, "100", "0", "0", "PR", nominativoCumulativo);
                            _listaUnitaImmobiliari.Add(daAggiungere);
                        }
                    }
                }
                _maritoEMoglieElaborati = true;
            }
        }

        /// <summary>
        /// Enriches the stored nominativi and units from the request's extra anagrafiche. It queues
        /// spouse merges and adds extra rows for 'Co' and 'In' records, then runs the merge.
        /// Finally it stores every unused extra record as a nominativo. Returns at once when there
        /// are no extra anagrafiche.
        /// </summary>
        CEsitoOperazione CompletaAnagraficheDaAltreSorgenti(CCondominioCSV pCondominio)
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                // Se non esiste la lista esco
                if (_request.AnagraficheUlteriori == null || _request.AnagraficheUlteriori.Count == 0)
                    return esito;

                // Aggiorniamo i dati dell'anagrafica da sorgenti esterne
                foreach (var n in _listaNominativi)
                {
                    // The first pass updates every stored nominativo whose fiscal code has a
                    // matching extra record.
                    CNominativoCSV? ana = CercaNominativoInAnagraficheUlteriori(n.CodiceFiscale);
                    if (ana != null)
                        AggiornaNominativo(n,ana);
                }
                // Appoggio necessario per le elaborazioni fuori dal foreach
                List<CUnitaImmobiliareCSV> uiDaAggiungereEmar = new List<CUnitaImmobiliareCSV>();

                foreach (var ui in _listaUnitaImmobiliari)
                {
                    // Ricerca del nominativo che ci serve allineare e piano
                    CNominativoCSV? ana = CercaNominativoInAnagraficheUlteriori(ui.codice_fiscale);
                    if (ana != null)
                    {
                        AggiornaDatiNominativoDellaUI(ui,ana);
                    }
                    // Modifica del piano e del subalterno
                    int nrPropietari = GetNumeroProprietariUI(ui);
                    // Collects the 'Pr' extra records whose cadastral data match this unit and
                    // whose Subalterni list contains its sub.
                    List<CNominativoCSV> daAggiornarePerTipoUi = GetNominativiPerSub(_request.AnagraficheUlteriori, ui, "Pr");
                    // A unit with a single row and exactly one matching owner record that has a
                    // ragione sociale takes that record's data.
                    if (nrPropietari == 1 && daAggiornarePerTipoUi.Count == 1 && !String.IsNullOrEmpty(daAggiornarePerTipoUi[0].RagioneSociale))
                    {
                        AggiornaDatiNominativoDellaUI(ui, daAggiornarePerTipoUi[0]);
                    }
                    // For shared units the queued people are the one matching owner record, all
                    // matching owner records, or, when none match, the nominativi already linked
                    // to the unit.
                    if (_request.CreaAncheAnagraficheMaritoMoglie && nrPropietari > 1 && !_maritoEMoglieElaborati)
                    {
                        if (daAggiornarePerTipoUi.Count == 1)
                        {
                            _maritoEMoglieToWork.Add(new CMaritoEMoglieWork(ui, daAggiornarePerTipoUi[0]));
                        }
                        else
                        {
                            if (daAggiornarePerTipoUi == null || daAggiornarePerTipoUi.Count == 0)
                            {
                                List<CNominativoCSV> nominativiDaNormalizzare = GetNominativiAssociatiAllaUI(ui);
                                _maritoEMoglieToWork.Add(new CMaritoEMoglieWork(ui, nominativiDaNormalizzare));
                            }
                            else
                                _maritoEMoglieToWork.Add(new CMaritoEMoglieWork(ui, daAggiornarePerTipoUi));
                        }
                    }
                    // With exactly one owner record, its non-empty edificio, piano, scala and
                    // interno replace the unit's values, and the names are rebuilt; for example,
                    // scala 'B' gives 'Scala B'. Progressivo is copied even when it is empty.
                    if (daAggiornarePerTipoUi.Count == 1)
                    {
                        ana = daAggiornarePerTipoUi[0]; // prendo il primo e solo in lista
                        if (!string.IsNullOrEmpty(ana.Edificio))
                        {
                            ui.cod_edificio = ana.Edificio;
                            ui.nome_edificio = "Edificio " + ui.cod_edificio;
                        }
                        if (!string.IsNullOrEmpty(ana.Piano))
                        {
                            ui.piano = ana.Piano;
                        }
                        if (!string.IsNullOrEmpty(ana.Scala))
                        {
                            ui.cod_scala = ana.Scala;
                            ui.nome_scala = "Scala " + ui.cod_scala;
                        }
                        if (!string.IsNullOrEmpty(ana.Interno))
                        {
                            ui.interno = ana.Interno;
                        }
                        // DANEA - Gestione prog. interno
                        ui.Progressivo = ana.Progressivo;
                    }
                    // Ricerca se ci sono inquilini
                    List<CNominativoCSV> daAggiornarePerTipoUiTemp = GetNominativiPerSub(_request.AnagraficheUlteriori, ui, "Co");
                    // 'Co' matches add one cloned row per person with role 'PR' and all three
                    // percentages '0'. 'In' matches add rows with role 'IN' and '100'. Each
                    // matched person is stored as a new nominativo.
                    if (daAggiornarePerTipoUiTemp.Count > 0)
                    {
                        AggiungiNominativiEUiPerRuolo(daAggiornarePerTipoUiTemp, "0","0","0", "PR", _listaNominativi, uiDaAggiungereEmar, ui);
                    }
                    daAggiornarePerTipoUiTemp = GetNominativiPerSub(_request.AnagraficheUlteriori, ui, "In");
                    if (daAggiornarePerTipoUiTemp.Count > 0)
                    {
                        AggiungiNominativiEUiPerRuolo(daAggiornarePerTipoUiTemp, "100", "100", "100", "IN", _listaNominativi, uiDaAggiungereEmar, ui);
                    }
                }
                // Aggiungiamo le unità immobiliari raccolte e completiamo con i nominativi non precedentemente gestiti
                foreach (var ui in uiDaAggiungereEmar)
                {
                    _listaUnitaImmobiliari.Add(ui);
                }
                // Runs the merge once every unit, including the rows just appended, is in the
                // list. The flag set there makes the later ApplicaGestioneMaritoMoglie call return
                // at once.
                ElaboraMaritoMoglie(pCondominio);

                // Extra records not used above are added as nominativi, one per ChiaveUnivoca, so
                // people without a unit still reach nominativi.csv.
                var nominativiCompleti = _request.AnagraficheUlteriori
                    .Where(x => !x.GiàElaborato)
                    .GroupBy(x => x.ChiaveUnivoca) // crei gruppi per chiave univoca
                    .Select(g => g.First())        // prendi il primo per ogni chiave
                    .ToList();

                foreach (var n in nominativiCompleti)
                {
                    CreaIdEAggiuntiNominativo(n);
                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("CompletaAnagraficheDaAltreSorgenti"), ex)));
            }
            return esito;
        }

        /// <summary>
        /// Returns the stored nominativi linked to every row with the same unit Id, in list order.
        /// A person linked by two rows appears twice. Null input gives an empty list.
        /// </summary>
        List<CNominativoCSV> GetNominativiAssociatiAllaUI(CUnitaImmobiliareCSV pUiSorgente)
        {
            if (pUiSorgente == null)
                return new List<CNominativoCSV>();
            string idUi = pUiSorgente.Id;
            List<CNominativoCSV> lista = new List<CNominativoCSV>();
            List<CUnitaImmobiliareCSV> lu = _listaUnitaImmobiliari.Where(u => u.Id == idUi).ToList();
            foreach (var ui in lu)
            {
                var nominativo = _listaNominativi.FirstOrDefault(n => n.Id == ui.id_nominativo);
                if (nominativo != null)
                    lista.Add(nominativo);
            }
            return lista;
        }

        /// <summary>
        /// Example: ragioni sociali 'A', '' and 'B' give 'A - B'. The first person's address is
        /// kept only when all five address fields match for everyone, ignoring case; otherwise the
        /// condominio's address is used, with sigla_provincia as Provincia. The new nominativo
        /// takes the first person's Subalterno, gets a code and is stored. Null or empty input
        /// returns null.
        /// </summary>
        CNominativoCSV GeneraNominativoCumulativo(List<CNominativoCSV> pNominativi,CCondominioCSV pCondominio)
        {
            if (pNominativi == null || pNominativi.Count == 0)
                return null;
            CNominativoCSV n = new CNominativoCSV();
            n.RagioneSociale = string.Join(" - ", pNominativi.Where(n => !string.IsNullOrEmpty(n.RagioneSociale)).Select(n => n.RagioneSociale));
            string indirizzo = pNominativi[0].Indirizzo;
            string numeroCivico = pNominativi[0].NumeroCivico;
            string cap = pNominativi[0].Cap;
            string citta = pNominativi[0].Citta;
            string provincia = pNominativi[0].Provincia;
            bool stessoIndirizzo = pNominativi.All(n =>
             string.Equals(n.Indirizzo, indirizzo, StringComparison.OrdinalIgnoreCase)
             && string.Equals(n.NumeroCivico, numeroCivico, StringComparison.OrdinalIgnoreCase)
             && string.Equals(n.Cap, cap, StringComparison.OrdinalIgnoreCase)
             && string.Equals(n.Citta, citta, StringComparison.OrdinalIgnoreCase)
             && string.Equals(n.Provincia, provincia, StringComparison.OrdinalIgnoreCase));
            if (stessoIndirizzo)
            {
                n.Indirizzo = indirizzo;
                n.NumeroCivico = numeroCivico;
                n.Cap = cap;
                n.Citta = citta;
                n.Provincia = provincia;
            }
            else
            {
                n.Indirizzo = pCondominio.indirizzo;
                n.NumeroCivico = pCondominio.civico;
                n.Cap = pCondominio.cap;
                n.Citta = pCondominio.comune;
                n.Provincia = pCondominio.sigla_provincia;
            }
            n.Subalterno = pNominativi[0].Subalterno;
            CreaIdEAggiuntiNominativo(n);
            return n;
        }

        /// <summary>
        /// The role is compared in lower case. Sezione, foglio, particella and est_particella must
        /// match ignoring case, and one trimmed entry of Subalterni must equal the unit's trimmed
        /// sub.
        /// </summary>
        List<CNominativoCSV> GetNominativiPerSub(List<CNominativoCSV> pNominativi,CUnitaImmobiliareCSV ui,string pRuolo)
        {
            return pNominativi.Where(x => x.Ruolo.ToLower() == pRuolo.ToLower() &&
                                                     x.sezione.Equals(ui.sezione, StringComparison.OrdinalIgnoreCase) &&
                                                     x.foglio.Equals(ui.foglio, StringComparison.OrdinalIgnoreCase) &&
                                                     x.particella.Equals(ui.particella, StringComparison.OrdinalIgnoreCase) &&
                                                     x.est_particella.Equals(ui.est_particella, StringComparison.OrdinalIgnoreCase) && 
                                                     x.Subalterni.Any(s => s.Trim().Equals(ui.sub.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
        }

        /// <summary>
        /// Returns 0 when the unit's sub is empty. Rows with a null sub never count.
        /// </summary>
        int GetNumeroProprietariUI(CUnitaImmobiliareCSV ui)
        {
            return _listaUnitaImmobiliari.Where(x =>!string.IsNullOrEmpty(ui.sub) && x.sub != null && x.sub.Trim().Equals(ui.sub.Trim(), StringComparison.OrdinalIgnoreCase)
                && string.Equals(x.sezione, ui.sezione, StringComparison.OrdinalIgnoreCase)
                && string.Equals(x.foglio, ui.foglio, StringComparison.OrdinalIgnoreCase)
                && string.Equals(x.particella, ui.particella, StringComparison.OrdinalIgnoreCase)
                && string.Equals(x.est_particella, ui.est_particella, StringComparison.OrdinalIgnoreCase)).Count();
        }

        CNominativoCSV? CercaNominativoLegatoAllaUI(CUnitaImmobiliareCSV ui)
        {
            return _listaNominativi.FirstOrDefault(x => x.Id == ui.id_nominativo);
        }


        /// <summary>
        /// Calcolo delle percentuali di proprietà delle unità immobiliari, deve essere chiamato dopo aver riempito la lista delle uinita immobiliari
        /// </summary>
        CEsitoOperazione CalcolaPercentualiProprietaUI()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                // calcolo totale spesa
                decimal totSpesa = new decimal(0.0);
                foreach (CUnitaImmobiliareCSV ui in _listaUnitaImmobiliari)
                    totSpesa = totSpesa + ui.importo_spesa;
                if (CIstanzaScraping.modalitaDebug)
                    esitoOperazione.AggiungiEsitoSoggetto("Totale", EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, $"Spesa complessiva = {totSpesa.ToString("N")}", true);
                //Il millesimo di ogni ui è calcolato come spesa/spesa_totale * 1000
                // si raggruppano per chiavi catastali e ruolo
                var uiCatRaggruppate = _listaUnitaImmobiliari
                                  .GroupBy(unita => new
                                  {
                                      unita.sezione,
                                      unita.foglio,
                                      unita.particella,
                                      unita.est_particella,
                                      unita.sub,
                                      unita.ruolo
                                  })
                                  .Select(gruppo => new
                                  {
                                      gruppo.Key.sezione,
                                      gruppo.Key.foglio,
                                      gruppo.Key.particella,
                                      gruppo.Key.est_particella,
                                      gruppo.Key.sub,
                                      gruppo.Key.ruolo,
                                      totale_spesa_ui = gruppo.Sum(unita => unita.importo_spesa)
                                  });

                // Calcolo del totale spesa per le unità catastali
                foreach (var uicat in uiCatRaggruppate)
                {
                    string sdcUI = uicat.sezione + "/" + uicat.foglio + "/" + uicat.particella + "/" + uicat.est_particella + "/" + uicat.sub;
                    if (CIstanzaScraping.modalitaDebug)
                        esitoOperazione.AggiungiEsitoSoggetto(sdcUI, EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, $"Spesa complessiva per UI {sdcUI} = {uicat.totale_spesa_ui.ToString("N")}", true);
                    // Skipping these groups also keeps the divisions below from using a zero group
                    // total.
                    if (uicat.totale_spesa_ui <= 0)
                    {
                        continue;
                    }
                    // Prendo le unità immobiliari delle varie UI catastali
                    List<CUnitaImmobiliareCSV> ui = _listaUnitaImmobiliari
                                             .Where(x => x.sezione.Equals(uicat.sezione)
                                               && x.foglio.Equals(uicat.foglio)
                                               && x.particella.Equals(uicat.particella)
                                               && x.est_particella.Equals(uicat.est_particella)
                                               && x.sub.Equals(uicat.sub)
                                               && x.ruolo.Equals(uicat.ruolo))
                                             .ToList();
                    // calcolo la spesa*1000/(tot_spesa)
                    // per il foglio e subalterno corrente
                    decimal millesimiUI = (((uicat.totale_spesa_ui / totSpesa) * 1000));
                    // Scrivo il centesimo (importo_spesa/tot_spesa)*100 per unità immobiliare corrente
                    AggiornaMillesimi(uicat.sezione, uicat.foglio, uicat.particella, uicat.est_particella, uicat.sub, millesimiUI);
                    // Division can leave a sum just short of 100, for example three equal shares
                    // of 33.333…. A difference larger than 1 point throws. A smaller one is passed
                    // to DistribuisciDifferenza with target 100 and 2 as its third argument, and
                    // the returned values replace the percentages in order.
                    decimal totaleCentesimi = decimal.Zero;
                    foreach (var u in ui)
                    {
                        u.percentuale_proprieta = ((u.importo_spesa / uicat.totale_spesa_ui) * 100);
                        totaleCentesimi = totaleCentesimi + u.percentuale_proprieta;
                        AggiornaPercentualiPerReport(u);
                    }
                    // Riassegnazione di eventuali microscopiche differenze
                    if (totaleCentesimi != 100)
                    {
                        if (Math.Abs(100 - totaleCentesimi) > 1)
                            throw new Exception("Errore nel calcolo delle percentuali di proprietà per l'unità catastale " + uicat.sezione +" "+ uicat.foglio +" "+ uicat.particella +" "+ uicat.est_particella +" "+ uicat.sub + " " + $"la somma delle percentuali di proprietà è {totaleCentesimi} invece di 100");

                        List<decimal> listaCentesimi = CUtilityImportazione.DistribuisciDifferenza(ui.Select(x => x.percentuale_proprieta).ToList(), 100, 2);
                        for(int j=0;j<listaCentesimi.Count;j++)
                        {
                            ui[j].percentuale_proprieta = listaCentesimi[j];
                            AggiornaPercentualiPerReport(ui[j]);                            
                        }
                    }
                    // Throws when the values still do not sum to exactly 100. The catch turns this
                    // into an error result, and the groups not yet processed are not handled.
                    decimal sommaPercentuali=ui.Sum(x=>x.percentuale_proprieta);
                    if (sommaPercentuali != 100)
                        throw new Exception("Errore nel calcolo delle percentuali di proprietà per l'unità catastale " + uicat.sezione + " " + uicat.foglio + " " + uicat.particella + " " + uicat.est_particella + " " + uicat.sub +" " + $"la somma delle percentuali di proprietà è {sommaPercentuali}% invece di 100%");

                }
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("CalcolaPercentualiProprietaUI"), ex)));
            }
            return esito;
        }

        /// <summary>
        /// Crea l'esercizio generico per completare la mimima quantità di dati richiesti per l'importazione
        /// </summary>
        CEsitoOperazione CreaEsercizio(CCondominioCSV pCondominio)
        {
            // Creates one 'INI' exercise running from 1 January to 31 December of the reference
            // year. When anno_riferimento is 0 it uses the current year and writes it back on the
            // condominio. The '/' in the date format is the current culture's date separator. Each
            // call appends another exercise, and later steps read only the first.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                if (pCondominio.anno_riferimento == 0)
                    pCondominio.anno_riferimento = DateTime.Now.Year;
                CEsercizioCSV esercizio = new CEsercizioCSV()
                {
                    id_condominio = pCondominio.codice,
                    TipoEs = "INI",
                    NomeBreve = "INIZIALE",
                    NomeEsteso = "INIZIALE",
                    DataInizio = new DateTime(pCondominio.anno_riferimento, 1, 1).ToString("dd/MM/yyyy"),
                    DataFine = new DateTime(pCondominio.anno_riferimento, 12, 31).ToString("dd/MM/yyyy")
                };
                AssegnaCodiceEsercizio(esercizio);
                _listaEsercizi.Add(esercizio);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("CreaEsercizio"), ex)));
             }
            return esito;
        }


        /// <summary>
        /// Crea l'oggetto nominativo a partire dai dati ricavati dall'unità immobiliare corrente
        /// la struttura nominativo sarà aggiunta anche alla lista
        /// </summary>
        CEsitoOperazione<CNominativoCSV> CreaNominativoDaUI(CUnitaImmobiliareCSV pUI)
        {
            // Returns an error result, without storing anything, when the unit has no fiscal code.
            // An existing entry with exactly the same fiscal code (case-sensitive) is updated from
            // the new data and its Id is copied onto the returned object; otherwise the new object
            // gets a code and is stored. The callers read only the Id of the returned object.
            try
            {
                CNominativoCSV nominativo = new CNominativoCSV()
                {
                    CodiceFiscale = pUI.codice_fiscale,
                    Cognome = pUI.cognome,
                    Nome = pUI.nome,
                    RagioneSociale = pUI.ragione_sociale,
                    PartitaIva = pUI.partita_iva,
                    Subalterno = pUI.sub
                };
                if (string.IsNullOrEmpty(nominativo.CodiceFiscale))
                {
                    return CEsitoOperazione<CNominativoCSV>.CreaEsitoErrore("Codice fiscale non valorizzato", TipoErroreEnum.nonDefinito);
                }
                CNominativoCSV? nominativoEsistente = _listaNominativi.FirstOrDefault(x => x.CodiceFiscale.Equals(nominativo.CodiceFiscale));
                if (nominativoEsistente == null)
                {
                    CreaIdEAggiuntiNominativo(nominativo);
                }
                else
                {
                    nominativo.Id = nominativoEsistente.Id;
                    CUtilityImportazione.AggiornaOggettoConReflection<CNominativoCSV>(nominativoEsistente, nominativo);
                }
                return CEsitoOperazione<CNominativoCSV>.CreaEsitoOK(nominativo);
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<CNominativoCSV>.CreaEsitoErrore(string.Format("Errore imprevisto in {0} - '{1}'", CUtility.GetFunzioneChiamante("CreaNominativoDaUI"), ex) ,TipoErroreEnum.nonDefinito);
            }
        }

        /// <summary>
        /// Per la verifica catastale ricava il foglio catasto a partire dai dati di sezione e foglio caricati dal Mr.Doc.
        /// </summary>
        /// <param name="ui"></param>
        /// <returns></returns>
        string GetFoglioCatastoPerVerifica(CUnitaImmobiliareCSV ui)
        {
            // sezione + foglio -> sezione/foglio
            // sezione -> sezione
            // foglio -> foglio
            if (!string.IsNullOrEmpty(ui.sezione) && !string.IsNullOrEmpty(ui.foglio))
            {
                // verifica che la sezione sia un codice di comune
                CComuneGeco? comune = CComuneGeco.GetComuneDaCatastale(ui.sezione);
                // Example: sezione 'B' with foglio '12' gives 'B/12', unless 'B' is found as a
                // comune cadastral code, in which case only '12' is returned. Foglio alone gives
                // the foglio, sezione alone gives the sezione, and neither gives an empty string.
                if (comune != null)
                    return ui.foglio ?? "";
                else
                    return $"{ui.sezione}/{ui.foglio}"; // non c'è il nome del comune, è sezione/foglio
            }
            else if (!string.IsNullOrEmpty(ui.foglio)) // solo foglio, niente sezione
                return ui.foglio ?? "";
            else if (!string.IsNullOrEmpty(ui.sezione)) // solo sezione, niente foglio
                return ui.sezione ?? "";
            return string.Empty;
        }

        /// <summary>
        /// Per la verifica catastale ricava particella catasto a partire dai dati di particella caricati dal Mr.Doc.
        /// </summary>
        /// <param name="ui"></param>
        /// <returns></returns>
        string GetParticellaCatastoPerVerifica(CUnitaImmobiliareCSV ui)
        {
            // '0000' counts as no particella. Example: particella '345' with est_particella '2'
            // gives '345/2', '0000' with '2' gives '2', and '345' alone gives '345'.
            string particella = ui.particella == "0000" ? "" : ui.particella;
            if (!string.IsNullOrEmpty(particella) && !string.IsNullOrEmpty(ui.est_particella))
                return $"{particella}/{ui.est_particella}";
            else if (!string.IsNullOrEmpty(particella))
                return particella ?? "";
            else if (!string.IsNullOrEmpty(ui.est_particella))
                return ui.est_particella ?? "";
            return string.Empty;
        }

        void CompletaDatiAnagraficiDaEsitiCatasto(CEsitoOperazione esitoVerifica)
        {
            // Walks the catasto results that carry a list of table rows. For each row with a
            // fiscal code, every unit with exactly that code gets cognome, nome and ragione
            // sociale 'cognome nome', and its linked nominativo gets the same. Results carrying
            // other data types are ignored.
            if (esitoVerifica.listaEsitiSoggetti.Any())
            {
                foreach (CEsitoSoggetto esitoLineaCondominio in esitoVerifica.listaEsitiSoggetti)
                // Leggiamo gli esiti restituiti dal Catasto
                {
                    if (esitoLineaCondominio.datoAggiuntivo != null)
                    {
                        if (esitoLineaCondominio.datoAggiuntivo is List<CRigaTabellaCatasto>)
                        {
                            List<CRigaTabellaCatasto> listaCatastoTabellaRighe = (List<CRigaTabellaCatasto>)esitoLineaCondominio.datoAggiuntivo;
                            foreach (CRigaTabellaCatasto riga in listaCatastoTabellaRighe)
                            {
                                if (!string.IsNullOrEmpty(riga.codice_fiscale))
                                { 
                                    // Ricerca dell'ui partendo da codice fiscale
                                    foreach (CUnitaImmobiliareCSV ui in _listaUnitaImmobiliari)
                                    {
                                        if (ui.codice_fiscale != riga.codice_fiscale)
                                            continue;
                                        ui.cognome = riga.cognome; 
                                        ui.nome = riga.nome;
                                        ui.ragione_sociale = ui.cognome + " " + ui.nome;
                                        ui.CompletatoDaCatastoAdE = true;
                                        // Ricerca del nominativo in lista e correzione dei dati
                                        CNominativoCSV nominativoCorrispondente= _listaNominativi.FirstOrDefault(x => x.Id == ui.id_nominativo);
                                        if(nominativoCorrispondente != null)
                                        {
                                            nominativoCorrispondente.Cognome= riga.cognome;
                                            nominativoCorrispondente.Nome= riga.nome;
                                            nominativoCorrispondente.RagioneSociale= nominativoCorrispondente.Cognome + " " + nominativoCorrispondente.Nome;
                                            nominativoCorrispondente.CompletatoDaCatastoAdE= true;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the condominio's address onto the nominativo that has the unit's fiscal code and
        /// sets CodiceNazione to 'IT'. Nominativi already completed from external sources keep
        /// their address. Units without a fiscal code are skipped.
        /// </summary>
        void AssegnaIndirizzoCondominioANominativo(CUnitaImmobiliareCSV ui)
        {
            if (string.IsNullOrEmpty(ui.codice_fiscale))
                return;
            CNominativoCSV? n = _listaNominativi.FirstOrDefault(n => n.CodiceFiscale == ui.codice_fiscale);
            if (n.CompletatoDaSorgentiEsterne)
                return;
            CCondominioCSV condominio = _listaCondomini.FirstOrDefault(c => c.codice == ui.id_condominio);
            if(condominio == null || n == null)
            {
                SegnalaAnomalia("In 'AssegnaIndirizzoCondominioANominativo' non trovato condominio e/o nominativo");
                return;
            }
            n.Indirizzo = condominio.indirizzo;
            n.NumeroCivico = condominio.civico;
            n.Cap = condominio.cap;
            n.Citta = condominio.comune;
            n.Provincia = condominio.provincia;
            n.CodiceNazione = "IT";
        }

        /// <summary>
        /// Effettua la verifica contro il catasto AdE
        /// </summary>
        /// <returns></returns>
        async Task<CEsitoOperazione> CompletaUnitaImmobiliariTramiteCatastoAdE()
        {
            // Builds one request per condominio from the unit rows that have a plausible fiscal
            // code. It calls the catasto helper with the stored credentials and licence data,
            // copies names from the results and adds each result line as a sub-result. Without a
            // user name it returns a warning and sends nothing.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Verifica con catasto Ade");
            try
            {   
                // Creazione del file di richiesta a catasto
                List<CDatiCatastali_Richiesta> listaCondominiDaVerificare = new List<CDatiCatastali_Richiesta>();
                foreach (var condominio in _listaCondomini)
                {
                    CDatiCatastali_Richiesta richiestaCondominio = new CDatiCatastali_Richiesta { id_condominio = condominio.codice, cf_condominio = condominio.c_fisc };
                    listaCondominiDaVerificare.Add(richiestaCondominio);
                    // The inner loop does not filter by condominio, so each condominio request
                    // lists the rows of the whole unit list.
                    foreach (var ui in _listaUnitaImmobiliari)
                    {
                        if (ui.codice_fiscale == null)
                            continue;
                        // Placeholder codes from getCfSconosciuto start with 'XX' when the
                        // cadastral parts total 14 characters or fewer, and those rows are left
                        // out here.
                        if (ui.codice_fiscale.StartsWith("XX"))
                        {
                            continue;
                        }
                        if (!CUtility.VerificaCodiceFiscale(ui.codice_fiscale))
                        {
                            continue;
                        }
                        CDatiCatastaliUI_Richiesta richiestaUI = new CDatiCatastaliUI_Richiesta
                        {
                            id_richiesta = ui.GetChiave(),
                            codice_catastale_comune = condominio.codice_catastale_comune ?? "",
                            cf_proprietario = ui.codice_fiscale?.Trim() ?? "",
                            sezione = ui.sezione ?? "",
                            foglio = GetFoglioCatastoPerVerifica(ui) ?? "",
                            particella = GetParticellaCatastoPerVerifica(ui) ?? "",
                            sub = ui.sub ?? "",
                            tipoUnita = ui.tipo_cat ?? "",
                            sigla_provincia = condominio.sigla_provincia ?? "",
                            percentuale_proprieta = ui.percentuale_proprieta,
                        
                        };
                        richiestaCondominio.listaUI.Add(richiestaUI);
                    }
                }
                // Controllo se abbiamo codice fiscale e password catasto
                string fileName = Path.Combine(GetCartellaExportCSV(), _nomeFileJsonVerificaCatasto);
                // The request list is built before this check, but nothing is sent unless a user
                // name is set.
                if (string.IsNullOrEmpty(loginData.UserName))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, TipoErroreEnum.nonDefinito, "Impossibile effettuare verifiche catasto con AdE senza dati di login."));
                    return esito;
                }


                CEsitoOperazione esitoVerifica = await gestoreDatiCatastali.EffettuaVerifica(loginData.UserName, loginData.Password, loginData.CodicePin, loginData.CodiceSegreto, listaCondominiDaVerificare, cancellationToken, CodiceLicenza, PasswordLicenza, AttivaVerificaLicenza, MostraBrowser,progress);

                CompletaDatiAnagraficiDaEsitiCatasto(esitoVerifica);

                foreach (CEsitoSoggetto item in esitoVerifica.listaEsitiSoggetti)
                    esito.AggiungiSottoEsito(new CEsitoOperazione(item.esito, item.descrizione) { identificativo = item.identificativoSoggetto });
                esito.AggiungiSottoEsito(esitoVerifica);
            }
            catch (Exception ex)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("CompletaUnitaImmobiliariTramiteCatastoAdE"), ex)));
             }
            return esito;
        }
        #region UtilitàFile
        /// <summary>
        /// Legge il campo indicato da una riga a lunghezza fissa
        /// </summary>
        /// <param name="pRiga">La concatenazione di stringhe di lunghezza fissa</param>
        /// <param name="pPosizioneInizio">La posizione di inizio del campo ricercato (la prima posizione della stringa è 1)</param>
        /// <param name="pLunghezza"></param>
        /// <returns></returns>
        string ValoreCampo(string pRiga, int pPosizioneInizio, int pLunghezza)
        {
            // Positions count from 1. For example, ValoreCampo(r, 47, 24) reads Substring(46, 24),
            // which is characters 47 to 70, and trims the result. A line too short throws
            // ArgumentOutOfRangeException.
            string retVal = pRiga.Substring(pPosizioneInizio - 1, pLunghezza).Trim();
            return retVal;
        }


        string FormattaDecimal(decimal pValore)
        {
            // Formats with a comma as decimal point, no grouping and exactly 5 decimals. For
            // example, 33.333334 gives '33,33333' and 1234.5 gives '1234,50000'. The culture
            // object is created on each call, so changing its settings affects only this
            // formatting.
            CultureInfo localiItaliani = new CultureInfo("it-IT");
            NumberFormatInfo settings = localiItaliani.NumberFormat;
            settings.NumberDecimalSeparator = ",";
            settings.NumberGroupSeparator = "";
            settings.NumberDecimalDigits = 5;
            string retVal = pValore.ToString("N", settings);
            return retVal;
        }
        /// <summary>
        /// Crea il file zip da inviare a GECO
        /// </summary>
        /// <param name="condominio"></param>
        void ZippaIlFile(CCondominioCSV condominio)
        {

            // Zips the export folder into the work folder. The zip name is built from c_fisc, a
            // fixed infix and today's date as yyyyMMdd. It throws when the zip fails; on success
            // it sets the folder as datoAggiuntivo and the zip as the produced file.
            string percorsoImportDatiGeco = GetCartellaLavoro();
            string cartellaDaZippare = GetCartellaExportCSV();
            string pathZip = Path.Combine(percorsoImportDatiGeco, condominio.c_fisc + "_ImportGeco_" + DateTime.Now.ToString("yyyyMMdd") + ".zip");
            CEsitoOperazione esitoZip = CUtilityImportazione.CreaZipDaCartella(cartellaDaZippare, pathZip, true);
            if (esitoZip.esito != EsitoOperazioneEnum.ok)
                throw new Exception("Errore nella creazione del file zip " + esitoZip.descrizione);
            esitoOperazione.datoAggiuntivo = cartellaDaZippare;
            esitoOperazione.fileProdotto = pathZip;
            CEsitoSoggetto subEsito = esitoOperazione.AggiungiEsitoSoggetto("File CLPC", esitoOperazione.esito, TipoErroreEnum.nonDefinito, "File csv per importazione dati generati con successo", false, pathZip);
        }
        #endregion

        internal static string TraduciTipoUiDanea(string pTipoDanea)
        {
            // Checks lower-cased substrings in this order: 'appartamento' or 'abitazione' give
            // 'APP', then 'box' gives 'BO', 'garage' 'GAR' and 'negozio' 'NEG'; anything else
            // gives 'APP'. Example: 'Garage box' gives 'BO', because 'box' is tested before
            // 'garage'.
            if (pTipoDanea.ToLower().Contains("appartamento") || pTipoDanea.ToLower().Contains("abitazione"))
                return "APP";
            else if (pTipoDanea.ToLower().Contains("box"))
                return "BO";
            else if (pTipoDanea.ToLower().Contains("garage"))
                return "GAR";
            else if (pTipoDanea.ToLower().Contains("negozio"))
                return "NEG";
            else
                return "APP";
        }
        internal static string TraduciTipoUiMillesimo(string pTipoMillesimo)
        {
            // Same mapping and test order as the method above, including the 'APP' fallback.
            if (pTipoMillesimo.ToLower().Contains("appartamento") || pTipoMillesimo.ToLower().Contains("abitazione"))
                return "APP";
            else if (pTipoMillesimo.ToLower().Contains("box"))
                return "BO";
            else if (pTipoMillesimo.ToLower().Contains("garage"))
                return "GAR";
            else if (pTipoMillesimo.ToLower().Contains("negozio"))
                return "NEG";
            else
                return "APP";
        }

        internal static string GeneraIdNominativo(CNominativoCSV pNominativo)
        {
            // Static copy of AssegnaCodiceNominativo with the same key and format, usable without
            // an instance. It also writes the code back on the nominativo.
            string chiave = pNominativo.CodiceFiscale + pNominativo.PartitaIva + pNominativo.RagioneSociale + pNominativo.Indirizzo;
            string idstring = CUtility.GeneraHashNumerico(chiave, 9).ToString();
            pNominativo.Id = ("N" + idstring).ToUpper();
            return pNominativo.Id;
        }

        void AggiornaPercentualiPerReport(CUnitaImmobiliareCSV pUnita)
        {
            // Keeps the three text percentages in step with percentuale_proprieta. For example, 75
            // gives '75,00000' in each field.
            pUnita.percent_reg = FormattaDecimal(pUnita.percentuale_proprieta);
            pUnita.percent_det = pUnita.percent_reg;
            pUnita.percent_bil = pUnita.percent_reg;
        }

        void AggiornaMillesimi(string pSezione, string pFoglio, string pParticella, string pEstParticella, string pSubalterno, decimal pMillesimiUI)
        {
            // Writes to the first row with exactly these coordinates, whatever its role. When the
            // same coordinates form groups under two roles, the group processed later sets the
            // final mill_pr value.
            CUnitaImmobiliareCSV uv = _listaUnitaImmobiliari.Where(x => x.sezione == pSezione &&
                                                x.foglio == pFoglio &&
                                                x.particella == pParticella &&
                                                x.est_particella == pEstParticella &&
                                                x.sub == pSubalterno).FirstOrDefault();
            if (uv != null)
                uv.mill_pr = FormattaDecimal(pMillesimiUI);
        }
    }
}
