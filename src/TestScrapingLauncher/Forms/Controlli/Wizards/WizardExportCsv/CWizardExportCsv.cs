/*
 * Runs a Windows Forms wizard that collects source files and options for one condominium and
 * produces .csv files for import. AvviaWizard creates a CWizardEngine over a shared
 * CStatoExportCsv, and CreazionePagine registers the pages under the string ids below and hooks
 * navigation, summary, validation and processing into the engine. As the user moves,
 * RegoleNavigazione reads the answers stored in that state, picks the next page id and, at some
 * pages, reads files at once. On completion ElaborazioneExportCsv records the condominium in the
 * profile, packs the state into a CReqImportDatiPerGeco and passes it to CGestoreImportDatiGeco.
 */
using SolteDex;
using SolteDex.Classi;
using SolteDex.Classi.Dati.ImportDatiDaGC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.TracciatiFiles;
using TestScrapingLauncher.Forms.Controlli.Wizards;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{

    /// <summary>
    /// Implements ILancioWizard. Every page, navigation rule and processing step shares
    /// MotoreWizard.Stato, so a page's answer reaches the navigation rules and the processing only
    /// through the matching object of that state.
    /// </summary>
    internal class CWizardExportCsv : ILancioWizard
    {
        // ---------------------------------------------------------
        // COSTANTI PER IDENTIFICARE LE PAGINE
        // ---------------------------------------------------------

        public const string pagInizio = "pagInizio";
        /// <summary>
        /// Page ids are both the keys under which CreazionePagine registers pages and the labels
        /// RegoleNavigazione switches on, so each id must be unique and needs a case there; an id
        /// without a case ends in the navigation anomaly message. This page is reached only when
        /// the profile list holds more than one entry.
        /// </summary>
        public const string pagSceltaProfilo = "pagSceltaProfilo";


        /// <summary>
        /// The CLPC question is asked only after the user answers no to the MrDoc question;
        /// choosing a MrDoc file leads straight to pagHaiAnagrafiche.
        /// </summary>
        public const string pagHaiClpc = "pagHaiClpc";
        public const string pagScegliClpc = "pagScegliClpc";

        public const string pagHaiMrDoc = "pagHaiMrDoc";
        public const string pagScegliMrDoc = "pagScegliMrDoc";

        public const string pagHaiAnagrafiche = "pagHaiAnagrafiche";
        public const string pagScegliAnagrafiche = "pagScegliAnagrafiche";
        /// <summary>
        /// Shown only when a CFileAnagraficheDanea1 anagrafiche file, together with a CLPC file,
        /// has a Subalterno used by more than one Pr row.
        /// </summary>
        public const string pagCompletaPalazzi = "pagCompletaPalazzi";

        /// <summary>
        /// Reached only when the first anagrafiche file has tracciato CFilePersoneMillesimo1, which
        /// needs a second file to merge with.
        /// </summary>
        public const string pagScegliAnagrafiche2 = "pagScegliAnagrafiche2";


        public const string pagHaiMillesimi = "pagHaiMillesimi";
        public const string pagScegliMillesimi = "pagScegliMillesimi";

        /// <summary>
        /// The piano dei conti pages are reached only from pagScegliMillesimi with a
        /// CFilePersoneMillesimo1 anagrafiche file; every other route skips them.
        /// </summary>
        public const string pagHaiPianoDeiConti = "pagHaiPianoDeiConti";
        public const string pagSceltaPianoDeiConti = "pagSceltaPianoDeiConti";

        /// <summary>
        /// Reached after the millesimi step, unless a millesimi file was given with a
        /// CFilePersoneMillesimo1 anagrafiche file, in which case the piano dei conti pages take
        /// its place.
        /// </summary>
        public const string pagHaiFileArchivioCompleto = "pagHaiFileArchivioCompleto";
        public const string pagSceltaFileArchivioCompleto = "pagSceltaFileArchivioCompleto";

        /// <summary>
        /// Routes meet here from the piano dei conti pages, from the archivio completo file page,
        /// or directly when no archivio completo or piano dei conti file is given.
        /// </summary>
        public const string pagDatiMancantiCondominio = "pagDatiMancantiCondominio";

        public const string pagOpzioniVarie = "pagOpzioniVarie";

        public const string pagSceltaCartellaDest = "pagSceltaCartellaDest";

        public const string pagFine = "pagFine";


        /// <summary>
        /// Shown once pagFine passes ValidazioneFinale; going back from here returns to pagInizio,
        /// after a full reset when ComeRicominciare asked for one.
        /// </summary>
        public const string pagEsitiFinali = "pagEsitiFinali";


        /// <summary>
        /// Created anew by AvviaWizard and null before that call, so CreazionePagine,
        /// ImpostaValoriDefault and every callback that reads Stato must run afterwards.
        /// </summary>
        public CWizardEngine<CStatoExportCsv> MotoreWizard { get; private set; }

        /// <summary>
        /// Set only by ComeRicominciare, the callback handed to the results page, and read when the
        /// user goes back from pagEsitiFinali to decide whether ResetWizardState runs.
        /// </summary>
        private bool _ricominciaDaVuoto = false;

        /// <summary>
        /// Holds the CGestoreImportDatiGeco built by IstanziaGestoreElaborazioneDll; a new one
        /// replaces it on each run of ElaborazioneExportCsv.
        /// </summary>
        private CGestoreImportDatiGeco _gestore;

        // ---------------------------------------------------------
        // METODI PRIVATI UTILITÀ
        // ---------------------------------------------------------

        private void ImpostaValoriDefault()
        {
            // Recupera valori di default da salvare in configurazione in seguito
            List<CConfigurazioneProfiloCaronte> elencoProfiliSelezionabili = ElencoProfiliSelezionabili();
            // Both branches publish the full profile list, but only a one-profile list also
            // preselects that profile; with several profiles ProfiloScelto stays as it is unless
            // the remembered licence code below matches. Example: with three profiles and
            // UltimoProfiloScelto equal to the second one's codice_licenza, the second profile is
            // selected.
            if (elencoProfiliSelezionabili.Count == 1)
            {
                MotoreWizard.Stato.SceltaProfilo.ListaProfiliSelezionabili = elencoProfiliSelezionabili;
                MotoreWizard.Stato.SceltaProfilo.ProfiloScelto = elencoProfiliSelezionabili.First();
            }
            else
            {
                MotoreWizard.Stato.SceltaProfilo.ListaProfiliSelezionabili = elencoProfiliSelezionabili;
            }

            // The remembered folder lives in a static field written by GetTestoRiepilogoFinale, so
            // it carries over between runs of the wizard in the same process; it is restored only
            // when not empty.
            if (!String.IsNullOrEmpty(CStatoExportCsv.UltimaCartellaDestScelta))
            {
                MotoreWizard.Stato.SceltaCartella.Path = CStatoExportCsv.UltimaCartellaDestScelta;
            }

            if (!String.IsNullOrEmpty(CStatoExportCsv.UltimoProfiloScelto))
            {
                // The remembered choice is matched by codice_licenza against the same session list
                // ElencoProfiliSelezionabili returns; when nothing matches, the earlier value of
                // ProfiloScelto is kept.
                CConfigurazioneProfiloCaronte profilo = AppCaronte.Session.settings.lstProfili
                        .FirstOrDefault(p => p.codice_licenza == CStatoExportCsv.UltimoProfiloScelto);
                if (profilo != null)
                {
                    MotoreWizard.Stato.SceltaProfilo.ProfiloScelto = profilo;
                }
            }
        }

        /// <summary>
        /// Offers every profile in the session settings; no filter is applied here.
        /// </summary>
        public List<CConfigurazioneProfiloCaronte> ElencoProfiliSelezionabili()
        {
            return AppCaronte.Session.settings.lstProfili;
        }

        /// <summary>
        /// Gathers one sub-outcome per problem into a single result. The pagFine rule, the summary
        /// text and the end page's ValidazioneFinale hook all call it, and it only reads the state,
        /// so calling it repeatedly is harmless.
        /// </summary>
        public CEsitoOperazione ValidazioneFinale()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.OK, "Validazione finale");

            // Recupero istanza stato wizard
            CStatoExportCsv Stato = MotoreWizard.Stato;

            // Verifica di essere in possesso minimo di un file

            if (!Stato.SceltaFileClpc.DisponeFile &&
                !Stato.SceltaFileMrDoc.DisponeFile &&
                !Stato.SceltaFileAnagrafica.DisponeFile &&
                !Stato.SceltaFileArchivioCompleto.DisponeFile)
            {
                // With none of the four primary sources there is nothing to build from, so it
                // returns at once without the later checks; millesimi or piano dei conti files
                // alone do not count as a source.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE,
                     "Purtroppo usando soltanto i files che hai fornito non è possibile procedere all'elaborazione." +
                     "\n\nFornisci almeno un file 'Lavori straordinari', 'Mr. Doc.' o 'Anagrafiche'"));
                return esito;
            }

            // An anagrafiche file without CLPC or MrDoc only raises a warning; whether an archivio
            // completo file is present plays no part in this check.
            if (!Stato.SceltaFileClpc.DisponeFile && !Stato.SceltaFileMrDoc.DisponeFile && Stato.SceltaFileAnagrafica.DisponeFile)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.AVVISO_NON_CONTINUABILE,
                "Avvisiamo che usando soltanto i files che hai fornito; non avendo a disposizione le % di comproprietà, " +
                "in caso di multiproprietà qualora si dovessero generare file fiscali potrebbe essere necessario l'intervento manuale da parte dell'utente."));
            }


            // The null-conditional gives the same warning for a missing Condominio and for an
            // empty tax code.
            if (String.IsNullOrEmpty(Stato.Condominio?.c_fisc))
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.AVVISO_NON_CONTINUABILE, "Sembra che non siano stati forniti i dati del condominio o che non sia riuscito a leggerli da uno dei files di origine."));

            }

            // Each of these names is checked for a lock inside the dated subfolder built below;
            // every locked file becomes its own blocking error.
            List<string> filesDaControllare = new List<string>();
            filesDaControllare.Add("condomini.csv");
            filesDaControllare.Add("nominativi.csv");
            filesDaControllare.Add("ui.csv");
            filesDaControllare.Add("esercizi.csv");
            filesDaControllare.Add("tabelle_millesimali.csv");
            filesDaControllare.Add("piano_dei_conti.csv");

            // The date parts come from the local clock at validation time, with two-digit day and
            // month and four-digit year, joined in the folder name as day-month-year.
            DateTime oggi = DateTime.Now;
            string anno = oggi.ToString("yyyy");
            string mese = oggi.ToString("MM");
            string giorno = oggi.ToString("dd");

            foreach (string file in filesDaControllare)
            {
                // The path is the chosen folder, then a subfolder named from Condominio, the
                // condominium's c_fisc, Export dati del and the date, then the file name from the
                // list.
                string fullPathFile = System.IO.Path.Combine(Stato.SceltaCartella.Path, $"Condominio {Stato.Condominio.c_fisc } Export dati del {giorno}-{mese}-{anno}", file);
                // CUtility.IsFileLocked decides what counts as in use; since each locked file adds
                // its own error, the final message can name several files.
                if (CUtility.IsFileLocked(fullPathFile))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE,
                        "Sembra che il file '" + fullPathFile + "' sia in uso, probabilmente aperto con un altro programma, chiudilo prima di procedere.\n"));
                }
            }

            return esito;
        }




        /// <summary>
        /// Sets a static path on CComuneGeco to the 770_codici_comuni.txt file in the Dati folder
        /// under the application base directory; being static, it applies to every user of that
        /// class in the process, and AvviaWizard sets it before the engine exists.
        /// </summary>
        public void ImpostaPercorsoFileComuniCaronte()
        {
            // Imposto anche i filesComuni
            string pathFilesComuni = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Dati");
            MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CComuneGeco.PercorsoFileComuni = System.IO.Path.Combine(pathFilesComuni, "770_codici_comuni.txt");
        }

        /// <summary>
        /// Callback for UcMostraEsitiWiz; it only records the choice, and the reset itself happens
        /// in RegoleNavigazione when the user goes back from pagEsitiFinali.
        /// </summary>
        private CEsitoOperazione ComeRicominciare(bool pDaVuoto)
        {
            _ricominciaDaVuoto = pDaVuoto;
            return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Come ricominciare");
        }

        /// <summary>
        /// Wires the engine hooks and defaults before adding pages, because the page constructors
        /// receive objects taken from MotoreWizard.Stato. ResetWizardState calls it again so every
        /// page is rebuilt against the current state.
        /// </summary>
        private void CreazionePagine()
        {

            MotoreWizard.RegoleNavigazione = RegoleNavigazione;
            MotoreWizard.GetMessaggioCompletamento = GetMessaggioCompletamento;
            ImpostaValoriDefault();

            // ElaborazioneExportCsv is registered as the processing step of the engine, next to
            // the completion text from GetMessaggioCompletamento.
            MotoreWizard.ElaborazioneDaFare = ElaborazioneExportCsv;


            // Pagina iniziale
            MotoreWizard.AggiungiPaginaIniziale(new UcWizardStartPage(), pagInizio, "Migrazione dati in files .csv", cTestoIniziale);

            // Scelta profilo
            MotoreWizard.AggiungiPagina(new UcSceltaProfiloWiz(pagHaiMrDoc, MotoreWizard.Stato.SceltaProfilo),
                pagSceltaProfilo, "Scegli il profilo di " + CIstanzaScraping.nomeProdotto + " con cui effettuare l'operazione");

            // file MR.DOC
            UcFaiDomanda ctrlFileMrDoc = new UcFaiDomanda("Disponi di un file 'Mr. Doc.'?", "DisponeFile", MotoreWizard.Stato.SceltaFileMrDoc);
            // The question page is given the property name DisponeFile and the MrDoc selection
            // object; RegoleNavigazione reads the answer from that same DisponeFile property to
            // choose the next page.
            MotoreWizard.AggiungiPagina(ctrlFileMrDoc, pagHaiMrDoc, "Richiesta file 'Mr. Doc.'");
            ctrlFileMrDoc.TestoDescrizione = cTestoMrDoc;

            // The MrDoc and CLPC file pages share DopoSceltaFileClpcMrDoc, which reads the
            // condominium from the primary file; the other file pages get no such callback.
            MotoreWizard.AggiungiPagina(
            new UcSceltaFileConVerifica("Seleziona un tipo di file 'Mr. Doc.'",
            MotoreWizard.Stato.SceltaFileMrDoc, DopoSceltaFileClpcMrDoc), pagScegliMrDoc, "Selezione file 'Mr. Doc.'");

            // file CLPC
            UcFaiDomanda ctrlFileClpc = new UcFaiDomanda("Disponi di un file 'Lavori straordinari'?", "DisponeFile", MotoreWizard.Stato.SceltaFileClpc);
            MotoreWizard.AggiungiPagina(ctrlFileClpc, pagHaiClpc, "Richiesta file 'Lavori straordinari'");
            ctrlFileClpc.TestoDescrizione = cTestoClpc;


            // Same callback as the MrDoc page: whichever of CLPC or MrDoc the state marks as
            // available is read, CLPC first.
            MotoreWizard.AggiungiPagina(
            new UcSceltaFileConVerifica("Seleziona un tipo di file 'Lavori straordinari'",
            MotoreWizard.Stato.SceltaFileClpc, DopoSceltaFileClpcMrDoc), pagScegliClpc, "Selezione file 'Lavori straodinari'");

            // file anagrafiche

            UcFaiDomanda ctrlFileAnagrafiche = new UcFaiDomanda("Disponi di un file 'Anagrafiche' proveniente da altro gestionale ?", "DisponeFile", MotoreWizard.Stato.SceltaFileAnagrafica);
            ctrlFileAnagrafiche.TestoDescrizione = cTestoFileAnagrafiche;
            MotoreWizard.AggiungiPagina(ctrlFileAnagrafiche, pagHaiAnagrafiche, "Richiesta file 'Anagrafiche'");

            MotoreWizard.AggiungiPagina(
            new UcSceltaFileConVerifica("Seleziona un tipo di file 'Anagrafiche' proveniente da altro gestionale",
            MotoreWizard.Stato.SceltaFileAnagrafica), pagScegliAnagrafiche, "Selezione file 'Anagrafiche'");


            // Completa dati palazzi

            UcCompletaPalazzi ucCompletaPalazzi = new UcCompletaPalazzi("Necessario specificare " +
                "le coordinate catastali per ciascun edificio. " +
                "( le coordinate selezionabili sono state prelevate dal file fiscale )");
            // The page is built without a state object; the Edificio and Scala groups it concerns
            // are put into stato.GruppiDistintiEdificiScale by RegoleNavigazione just before
            // routing here.
            MotoreWizard.AggiungiPagina(ucCompletaPalazzi
            , pagCompletaPalazzi, "Completare dati mancanti");


            // Secondo file anagrafiche per file persone1 millesimo

            MotoreWizard.AggiungiPagina(
            new UcSceltaFileConVerifica("Serve ulteriore file 'Persone 2'",
            MotoreWizard.Stato.SceltaFileAnagrafica2), pagScegliAnagrafiche2, "Selezione file 'Persone 2' aggiuntivo");

            // Tabelle millesimali


            MotoreWizard.AggiungiPagina(
            new UcFaiDomanda("Disponi di un file 'Millesimi' proveniente da altro gestionale ?", "DisponeFile", MotoreWizard.Stato.SceltaFileMillesimi), pagHaiMillesimi, "Richiesta file 'Millesimi'");

            MotoreWizard.AggiungiPagina(
           new UcSceltaFileConVerifica("Seleziona un tipo di file 'Millesimi' proveniente da altro gestionale",
           MotoreWizard.Stato.SceltaFileMillesimi), pagScegliMillesimi, "Selezione file 'Millesimi'");

            // Piano dei Conti

            MotoreWizard.AggiungiPagina(
            new UcFaiDomanda("Disponi di un file 'Piano dei conti' proveniente da altro gestionale ?", "DisponeFile", MotoreWizard.Stato.SceltaFilePianoDeiConti), pagHaiPianoDeiConti, "Richiesta file 'Piano dei conti'");

            MotoreWizard.AggiungiPagina(
      new UcSceltaFileConVerifica("Seleziona un tipo di file 'Piano dei conti' proveniente da altro gestionale",
      MotoreWizard.Stato.SceltaFilePianoDeiConti), pagSceltaPianoDeiConti, "Selezione file 'Piano dei conti'");

            // Archivio completo
            MotoreWizard.AggiungiPagina(
            new UcFaiDomanda("Disponi di un file 'Archivio completo' proveniente da altro gestionale ?", "DisponeFile", MotoreWizard.Stato.SceltaFileArchivioCompleto), pagHaiFileArchivioCompleto, "Richiesta file 'Archivio completo'");

            // Unlike the other file pages, the archivio completo page uses
            // UcSceltaFileEAnnoConVerifica; the Anno it stores becomes the -A argument of the
            // conversion tool.
            MotoreWizard.AggiungiPagina(
      new UcSceltaFileEAnnoConVerifica("Seleziona un tipo di file 'Archivio completo' proveniente da altro gestionale",
      MotoreWizard.Stato.SceltaFileArchivioCompleto), pagSceltaFileArchivioCompleto, "Selezione file 'Archivio completo'");



            // Dati mancanti del condominio

            MotoreWizard.AggiungiPagina(
      new UcDatiMancantiCondominio(), pagDatiMancantiCondominio, "Completare i dati mancanti del condominio");



            // Opzioni
            MotoreWizard.AggiungiPagina(
    new UcOpzioniExportCsv(), pagOpzioniVarie, "Richiesta opzioni");


            // Scelta cartella dati
            MotoreWizard.AggiungiPagina(new UcSceltaCartella("Selezionare una cartella dove salvare i file .csv",
                ProssimaPagina: pagFine, CartellaScelta: MotoreWizard.Stato.SceltaCartella), pagSceltaCartellaDest, "Scelta cartella in cui devono essere salvati i file .csv?");


            // Completamento wizard
            IWizardEndPage ctrlEndPage = MotoreWizard.AggiungiPaginaFinale(new UcWizardEndPage(UltimaPagina: pagEsitiFinali), pagFine, "Completamento wizard", "Riepilogo finale?");
            // The end page calls back into this class for validation and for its summary text;
            // producing that text also saves the remembered folder and profile.
            ctrlEndPage.ValidazioneFinale = ValidazioneFinale;
            ctrlEndPage.GetTestoRiepilogo = GetTestoRiepilogoFinale;

            // The results page gets pagInizio as its restart target and ComeRicominciare to report
            // whether the restart should begin from an empty state.
            MotoreWizard.AggiungiPagina(new UcMostraEsitiWiz("", pagInizio,
                ComeRicominciare
                ), pagEsitiFinali, "Esiti generazione files .csv");
        }

        /// <summary>
        /// Order matters here: the comuni path is set first, then the engine is created, and only
        /// then can CreazionePagine reach MotoreWizard.Stato; the awaited StartAsync result is the
        /// wizard's outcome.
        /// </summary>
        public async Task<CEsitoOperazione> AvviaWizard(FrmIniziale pFormRef, object pDove)
        {
            ImpostaPercorsoFileComuniCaronte();
            MotoreWizard = new("Wizard migrazione dati in files csv", pFormRef, pDove);

            CreazionePagine();

            return await MotoreWizard.StartAsync();
        }

        /// <summary>
        /// Has no error path: the outcome is OK and the list, possibly empty, is in datoAggiuntivo.
        /// </summary>
        public CEsitoOperazione<List<CEdificioScala>> EstraiPalazzineGruppiDistinti(List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV> pListaNominativi)
        {
            CEsitoOperazione<List<CEdificioScala>> esito = new CEsitoOperazione<List<CEdificioScala>>(EsitoOperazioneEnum.OK, default(TipoErroreEnum), "Estrazione palazzine gruppi distinti");

            // Example: rows with Edificio and Scala of ( A , 1), (A, 1), (null, 2) and two blanks
            // give (A, 1) and (empty, 2): the all-blank row is dropped, values are trimmed, the
            // repeat is removed, and sorting by Edificio then Scala puts the empty Edificio first.
            // DistinctBy compares case-sensitively and keeps the first of each pair, so (a, 1) and
            // (A, 1) both survive.
            List<CEdificioScala> ret = pListaNominativi
        .Where(x => !string.IsNullOrWhiteSpace(x.Edificio) || !string.IsNullOrWhiteSpace(x.Scala))
        .Select(x => new CEdificioScala
        {
            Edificio = x.Edificio?.Trim() ?? "",
            Scala = x.Scala?.Trim() ?? "",
        })
        .DistinctBy(x => new { x.Edificio, x.Scala })
        .OrderBy(x => x.Edificio)
        .ThenBy(x => x.Scala)
        .ToList();

            esito.datoAggiuntivo = ret;
            return esito;
        }

        /// <summary>
        /// Returns false as soon as a non-empty Subalterno repeats among rows whose Ruolo is
        /// exactly Pr; rows with other roles or an empty Subalterno are ignored, and an empty list
        /// gives true. Example: Pr rows with subalterni 5, 7, 5 return false at the third row,
        /// while a non-Pr row sharing 5 with one Pr row does not count.
        /// </summary>
        private bool VerificaSubalterniMultipli(List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV> pListaNominativi)
        {
            HashSet<string> subalterniUtilizzatiDaProprietari = new HashSet<string>();

            foreach (MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV r in
                pListaNominativi.Where(x => x.Ruolo == "Pr"))
            {
                if (!String.IsNullOrEmpty(r.Subalterno))
                {
                    // HashSet.Add returns false for a value already present; string comparison is
                    // ordinal, so 5 and 05 count as different subalterni.
                    if (!subalterniUtilizzatiDaProprietari.Add(r.Subalterno))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the engine state, calls ChiudiLoWizard(false, true), rebuilds every page and then
        /// applies the defaults again; CreazionePagine already applies them once, so the final call
        /// repeats that step with the pages in place.
        /// </summary>
        public void ResetWizardState()
        {
            // Resetta lo stato del motore wizard
            MotoreWizard.ResettaStato();

            MotoreWizard.ChiudiLoWizard(false, true);

            // Svuota ed ridefinisce tutte le UserControl
            CreazionePagine();

            ImpostaValoriDefault();
        }

        /// <summary>
        /// Only DialogResult.OK puts SelectedPath into datoAggiuntivo; Cancel or any other result
        /// gives AVVISO_NON_CONTINUABILE with no path, and an exception from the dialog becomes an
        /// error outcome instead of propagating.
        /// </summary>
        private CEsitoOperazione<string> ChiediSelezioneCartella(string descrizione = "Seleziona una cartella")
        {
            try
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.Description = descrizione;
                    dialog.ShowNewFolderButton = true;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        return new CEsitoOperazione<string>(EsitoOperazioneEnum.OK, "Cartella selezionata con successo.")
                        {
                            datoAggiuntivo = dialog.SelectedPath
                        };
                    }
                    else
                    {
                        return new CEsitoOperazione<string>(EsitoOperazioneEnum.AVVISO_NON_CONTINUABILE, "Operazione annullata dall'utente.");
                    }
                }
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione<string>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante la selezione della cartella: " + ex.Message);
            }
        }

        // Funzione per far selezionare codice condominio
        private CEsitoOperazione<int> ChiediCodiceCondominio(string descrizione = "Inserisci il codice condominio")
        {
            try
            {
                // InputBox returns an empty string when cancelled, so cancelling and leaving the
                // box blank both count as cancellation.
                string selezione = Microsoft.VisualBasic.Interaction.InputBox(descrizione, "Codice Condominio", "");
                if (string.IsNullOrWhiteSpace(selezione))
                {
                    return new CEsitoOperazione<int>(EsitoOperazioneEnum.AVVISO_NON_CONTINUABILE, "Operazione annullata dall'utente.");
                }
                else
                {
                    int result;
                    // Int32.TryParse with default settings accepts surrounding spaces and a sign,
                    // so ' 42 ' gives 42 and -3 gives -3, while 4a or a value beyond the int range
                    // gives the error outcome.
                    if (Int32.TryParse(selezione, out result))
                    {
                        return new CEsitoOperazione<int>(EsitoOperazioneEnum.OK, "Codice condominio inserito con successo.")
                        {
                            datoAggiuntivo = result
                        };
                    }
                    else
                    {
                        return new CEsitoOperazione<int>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Il valore inserito non è un numero intero valido.");
                    }
                }
            }
            catch (Exception ex)
            {
                return new CEsitoOperazione<int>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante l'inserimento del codice condominio: " + ex.Message);
            }
        }
        /// <summary>
        /// Runs an external converter on an archivio completo file and loads its JSON output into
        /// MotoreWizard.Stato. The converter is located through CToolUpdater for pTipoTool, which
        /// RegoleNavigazione has already brought up to date. Any exception, including
        /// NotImplementedException for an unsupported type, becomes the outcome through
        /// AssegnaEsitoDaEccezione.
        /// </summary>
        private async Task<CEsitoOperazione> ConvertiArchivioCompletoAsync(CToolUpdater.CToolUpdaterTypeEnum pTipoTool, CSceltaFileArchivioCompleto pSceltaFile)
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.OK, "Conversione archivio completo");
            try
            {
                // Inizializzazione tool updater
                CToolUpdater toolUpdater = new CToolUpdater(pTipoTool);

                // The executable path is the tool's local folder plus its file name; when that
                // file does not exist an error is set on the outcome.
                string fullExePath = System.IO.Path.Combine(toolUpdater.LocalToolPath, toolUpdater.ToolName);
                if (!File.Exists(fullExePath))
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Il file eseguibile per la conversione '" + fullExePath + "' non è stato trovato.");
                }

                // Cartella di output
                string userFolder = CUtility.GetPercorsoCartellaUtenteWindows();
                // Output goes to a fixed ExportArchivioCompleto folder under the user's Windows
                // folder, and the JSON files are read back from that folder after the tool exits.
                string pathOutput = Path.Combine(userFolder, "ExportArchivioCompleto");


                // Costruisci dinamicamente gli argomenti per il processo
                string argomentiProcesso = "";
                switch (pTipoTool)
                {
                    case CToolUpdater.CToolUpdaterTypeEnum.Gesticon:
                        // For CToolUpdaterTypeEnum.Gesticon the -R argument names a
                        // Dati_SINGOLO.RAR file in the same folder as the chosen input file.
                        string miocondominiOutputPath = System.IO.Path.Combine(Path.GetDirectoryName(pSceltaFile.PathFile), "Dati_SINGOLO.RAR");

                        // Paths are wrapped in double quotes so spaces survive the command line;
                        // the year is passed unquoted.
                        argomentiProcesso = $"-M \"{pSceltaFile.PathFile}\" -R \"{miocondominiOutputPath}\" -A {pSceltaFile.Anno} -O \"{pathOutput}\"";
                        break;


                    case CToolUpdater.CToolUpdaterTypeEnum.WStabi:

                        // Chiedi all'utente la cartella dei database dei condomini
                        var percorsoReviewWStabi = ChiediSelezioneCartella("Specificare la cartella in cui sono presenti i database dei condomini.");
                        // For CToolUpdaterTypeEnum.WStabi the tool also needs the folder of the
                        // condominium databases and a numeric condominium code, both asked of the
                        // user; cancelling either ends the conversion with an error outcome before
                        // any process starts.
                        if (!percorsoReviewWStabi.IsOk)
                        {
                            esito.esito = EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE;
                            esito.descrizione += "\nIl processo ha restituito un codice di errore.";
                            return esito;
                        }
                        var codiceCondominio = ChiediCodiceCondominio("Inserisci il codice condominio");
                        if (!codiceCondominio.IsOk)
                        {
                            esito.esito = EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE;
                            esito.descrizione += "\nIl processo ha restituito un codice di errore.";
                            return esito;
                        }

                        // Argument order is -M, -D, -C, -O, -A; the -C value is the int returned
                        // by ChiediCodiceCondominio.
                        argomentiProcesso = $"-M \"{pSceltaFile.PathFile}\" -D \"{percorsoReviewWStabi.datoAggiuntivo}\" -C {codiceCondominio.datoAggiuntivo} -O \"{pathOutput}\" -A {pSceltaFile.Anno}";
                        break;
                    case CToolUpdater.CToolUpdaterTypeEnum.Unknown:
                    default:
                        // Unknown and any other type land here; the exception is caught below and
                        // becomes the method's outcome.
                        throw new NotImplementedException("Tipo di tool non supportato per la conversione dell'archivio completo.");
                }


                // Configura il ProcessStartInfo per avviare un singolo comando cmd
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = $"/C \"\"{fullExePath}\" {argomentiProcesso} & pause\"",
                    UseShellExecute = true,
                    CreateNoWindow = false,
                    WorkingDirectory = Path.GetDirectoryName(fullExePath)
                };

                // Avvia il processo in modo asincrono
                using (Process process = new Process { StartInfo = startInfo })
                {
                    // The process is cmd.exe /C running the tool followed by & pause, in a visible
                    // window with shell execution, so the console stays open after the tool ends
                    // and WaitForExitAsync completes only once the user dismisses the pause.
                    process.Start();
                    // Attendi il termine del processo in modo asincrono
                    await process.WaitForExitAsync();

                    // Ottieni il codice di uscita
                    int exitCode = process.ExitCode;
                    esito.descrizione = $"Processo terminato con exit code {exitCode}.";
                    // A non-zero exit code ends the method with an error before any JSON is read;
                    // zero leads to reading the six JSON files in turn.
                    if (exitCode != 0)
                    {
                        esito.esito = EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE;
                        esito.descrizione += "\nIl processo ha restituito un codice di errore.";
                        return esito;
                    }

                    // The JSON files are read in a fixed order, condomini, nominativi,
                    // unita_immobiliari, tabelle_millesimali, esercizi, piano_dei_conti; the first
                    // failing read is added as a sub-outcome and ends the method, while data from
                    // files read before it stays in the state.
                    var esitoconverson = CUtility.DeserializzaFileDiTesto<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV>>(System.IO.Path.Combine(pathOutput, "condomini.json"));
                    if (!esitoconverson.IsOk)
                    {
                        esito.AggiungiSottoEsito(esitoconverson, true);
                        return esito;
                    }
                    // Only the first condominium of condomini.json is kept, in line with the
                    // one-condominium rule DopoSceltaFileClpcMrDoc applies to CLPC and MrDoc
                    // files.
                    MotoreWizard.Stato.Condominio = esitoconverson.datoAggiuntivo[0];


                    var nominativi = CUtility.DeserializzaFileDiTesto<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>(System.IO.Path.Combine(pathOutput, "nominativi.json"));
                    if (!nominativi.IsOk)
                    {
                        esito.AggiungiSottoEsito(nominativi, true);
                        return esito;
                    }
                    // These lists replace what earlier pages stored; ElaborazioneExportCsv copies
                    // them into the request whenever an archivio completo file is selected.
                    MotoreWizard.Stato.AnagraficheLette = nominativi.datoAggiuntivo;

                    var ui = CUtility.DeserializzaFileDiTesto<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CUnitaImmobiliareCSV>>(System.IO.Path.Combine(pathOutput, "unita_immobiliari.json"));
                    if (!ui.IsOk)
                    {
                        esito.AggiungiSottoEsito(ui, true);
                        return esito;
                    }
                    MotoreWizard.Stato.UnitaImmobiliariDaFileFiscale = ui.datoAggiuntivo;

                    var millesimi = CUtility.DeserializzaFileDiTesto<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali>>(System.IO.Path.Combine(pathOutput, "tabelle_millesimali.json"));
                    if (!millesimi.IsOk)
                    {
                        esito.AggiungiSottoEsito(millesimi, true);
                        return esito;
                    }
                    MotoreWizard.Stato.TabelleMillesimali = millesimi.datoAggiuntivo;
                    var esercizi = CUtility.DeserializzaFileDiTesto<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CEsercizioCSV>>(System.IO.Path.Combine(pathOutput, "esercizi.json"));
                    if (!esercizi.IsOk)
                    {
                        esito.AggiungiSottoEsito(esercizi, true);
                        return esito;
                    }
                    MotoreWizard.Stato.Esercizi = esercizi.datoAggiuntivo;
                    var pianoDeiConti = CUtility.DeserializzaFileDiTesto<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CPianoDeiContiCSV>>(System.IO.Path.Combine(pathOutput, "piano_dei_conti.json"));
                    if (!pianoDeiConti.IsOk)
                    {
                        esito.AggiungiSottoEsito(pianoDeiConti, true);
                        return esito;
                    }
                    MotoreWizard.Stato.PianoDeiConti = pianoDeiConti.datoAggiuntivo;
                }
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        /// <summary>
        /// Called by the engine with the current page id and the direction; it returns the next
        /// page id through OkProcediVersoPagina or a message through ErroreProcedi. Backward moves
        /// re-check the same DisponeFile flags as the forward routes, so a change to a forward
        /// route needs a matching change backward. Some forward moves read files, and those reads
        /// are awaited before the page changes.
        /// </summary>
        private async Task<CEsitoOperazione<TestScrapingLauncher.Forms.Controlli.Wizards.Engine.CWizardNextPageResult>> RegoleNavigazione(string pActualPage, CStatoExportCsv stato, WizardDirectionEnum pDirezione)
        {
            switch (pActualPage)
            {
                case pagInizio:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            // The profile page is skipped when there is at most one profile; with
                            // exactly one, ImpostaValoriDefault has already chosen it.
                            if (stato.SceltaProfilo.ListaProfiliSelezionabili.Count > 1)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagSceltaProfilo);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiMrDoc);
                            }
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.ErroreProcedi("Non puoi tornare indietro da qui");

                    }
                    break;

                case pagSceltaProfilo:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiMrDoc);
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagInizio);
                    }
                    break;


                case pagHaiMrDoc:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFileMrDoc.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliMrDoc);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiClpc);
                            }
                        case WizardDirectionEnum.Indietro:
                            if (stato.SceltaProfilo.ListaProfiliSelezionabili.Count > 1)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagSceltaProfilo);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagInizio);
                            }
                    }
                    break;

                case pagScegliMrDoc:


                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:

                            // Going forward needs both the yes answer and a non-empty path; the
                            // condominium was read when the file was chosen, and the CLPC pages
                            // are skipped.
                            if (stato.SceltaFileMrDoc.DisponeFile && !String.IsNullOrEmpty(stato.SceltaFileMrDoc.PathFile))
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiAnagrafiche);
                            }
                            else
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere un file valido");
                            }
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiMrDoc);
                    }

                    break;


                case pagHaiClpc:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFileClpc.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliClpc);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiAnagrafiche);
                            }
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiMrDoc);
                    }
                    break;

                case pagScegliClpc:


                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:

                            // LeggiContenutoClpc stores the fiscal file's units in
                            // stato.UnitaImmobiliariDaFileFiscale, which LeggiAnagrafiche later
                            // uses to assign cadastral coordinates.
                            if (stato.SceltaFileClpc.DisponeFile && !String.IsNullOrEmpty(stato.SceltaFileClpc.PathFile))
                            {
                                await LeggiContenutoClpc(stato);

                                return MotoreWizard.OkProcediVersoPagina(pagHaiAnagrafiche);
                            }
                            else
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere un file valido");
                            }
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiClpc);
                    }

                    break;

                // Richiesta file anagrafiche
                case pagHaiAnagrafiche:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFileAnagrafica.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliAnagrafiche);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                            }


                        case WizardDirectionEnum.Indietro:
                            // Only SceltaFileClpc.DisponeFile decides the way back; the MrDoc
                            // answer is not consulted here.
                            if (stato.SceltaFileClpc.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliClpc);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiClpc);
                            }
                    }


                    break;

                // Scelta file anagrafiche
                case pagScegliAnagrafiche:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            // A CFilePersoneMillesimo1 file is only read together with its second
                            // file, so it is sent to the second-file page and read later, in
                            // LeggiAnagrafiche, once both paths are known.
                            if (stato.SceltaFileAnagrafica.DisponeFile && !String.IsNullOrEmpty(stato.SceltaFileAnagrafica.PathFile))
                            {
                                if (stato.SceltaFileAnagrafica.TracciatoIdentificato is CFilePersoneMillesimo1)
                                {
                                    // Richiedo il secondo file anagrafiche
                                    return MotoreWizard.OkProcediVersoPagina(pagScegliAnagrafiche2);
                                }
                                else
                                {
                                    // Other tracciati are read now, filling
                                    // stato.AnagraficheLette; when the read fails the route still
                                    // goes on to pagHaiMillesimi, and the file is read again
                                    // during processing.
                                    var esito = await LeggiListaNominativiAsync(stato);

                                    if (esito.IsOk)
                                    {
                                        // The duplicate-subalterno check applies only to
                                        // CFileAnagraficheDanea1 files combined with a CLPC file.
                                        // Example: two Pr rows with Subalterno 12 set
                                        // SubalterniNonUnivoci, the distinct Edificio and Scala
                                        // pairs are stored and the route goes to
                                        // pagCompletaPalazzi; with unique subalterni it goes to
                                        // the millesimi question.
                                        if (stato.SceltaFileAnagrafica.TracciatoIdentificato is CFileAnagraficheDanea1 && stato.SceltaFileClpc.DisponeFile)
                                        {
                                            stato.SubalterniNonUnivoci = !VerificaSubalterniMultipli(stato.AnagraficheLette);
                                            if (stato.SubalterniNonUnivoci)
                                            {
                                                // è la casistica che mi permette di richiedere di accopiare edificio scala senza duplicazioni; che ho per l'appunto estratto in precedenza.
                                                CEsitoOperazione<List<CEdificioScala>> gruppiEdificioScala = EstraiPalazzineGruppiDistinti(stato.AnagraficheLette);
                                                // The groups are stored only when the extraction
                                                // reports OK, which, as
                                                // EstraiPalazzineGruppiDistinti is written, is every
                                                // time it returns.
                                                if (gruppiEdificioScala.IsOk)
                                                {
                                                    stato.GruppiDistintiEdificiScale = gruppiEdificioScala.datoAggiuntivo;
                                                }

                                                return MotoreWizard.OkProcediVersoPagina(pagCompletaPalazzi);
                                            }

                                        }
                                    }

                                    // Devo richiedere i dati per le tabelle millesimali
                                    return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                                }
                            }
                            else
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere un file valido");
                            }

                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiAnagrafiche);
                    }

                    break;

                // Completa dati palazzi
                case pagCompletaPalazzi:

                    // Going back from here skips pagScegliAnagrafiche and lands on the anagrafiche
                    // question.
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            // Devo richiedere i dati per le tabelle millesimali
                            return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                        case WizardDirectionEnum.Indietro:
                            // Torno alla richiesta file anagrafiche
                            return MotoreWizard.OkProcediVersoPagina(pagHaiAnagrafiche);
                    }

                    break;


                // Scelta file anagrafiche PERSONE 2
                case pagScegliAnagrafiche2:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            // Only the path of the second file is checked; it is read with the
                            // fixed CFilePersoneMillesimo2 tracciato in
                            // LeggiUnisciAnagraficheMillesimo.
                            if (!String.IsNullOrEmpty(stato.SceltaFileAnagrafica2.PathFile))
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                            }
                            else
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere un file valido");
                            }

                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagScegliAnagrafiche);
                    }

                    break;

                // Richiesta file tabelle millesimali
                case pagHaiMillesimi:


                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFileMillesimi.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliMillesimi);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiFileArchivioCompleto);
                            }
                        case WizardDirectionEnum.Indietro:
                            // Back from the millesimi question goes to the anagrafiche file page
                            // whenever a file was given, even if the route came through
                            // pagScegliAnagrafiche2 or pagCompletaPalazzi.
                            if (stato.SceltaFileAnagrafica.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliAnagrafiche);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiAnagrafiche);
                            }
                    }


                    break;



                // Scelta file millesimi
                case pagScegliMillesimi:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFileMillesimi.DisponeFile && !String.IsNullOrEmpty(stato.SceltaFileMillesimi.PathFile))
                            {
                                // The next page depends on the anagrafiche tracciato, not on the
                                // millesimi file: CFilePersoneMillesimo1 leads to the piano dei
                                // conti question, anything else to the archivio completo question.
                                if (stato.SceltaFileAnagrafica.TracciatoIdentificato is CFilePersoneMillesimo1)
                                {
                                    return MotoreWizard.OkProcediVersoPagina(pagHaiPianoDeiConti);
                                }
                                else
                                {
                                    return MotoreWizard.OkProcediVersoPagina(pagHaiFileArchivioCompleto);
                                }
                            }
                            else
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere un file valido");
                            }

                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                    }

                    break;



                // Richiesta file piano dei conti
                case pagHaiPianoDeiConti:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFilePianoDeiConti.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagSceltaPianoDeiConti);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagDatiMancantiCondominio);
                            }
                        case WizardDirectionEnum.Indietro:
                            if (stato.SceltaFileMillesimi.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliMillesimi);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                            }


                    }


                    break;

                // Scelta file piano dei conti
                case pagSceltaPianoDeiConti:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFilePianoDeiConti.DisponeFile && !String.IsNullOrEmpty(stato.SceltaFilePianoDeiConti.PathFile))
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagDatiMancantiCondominio);
                            }
                            else
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere un file valido");
                            }

                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiPianoDeiConti);
                    }

                    break;


                // Richiesta archivio completo

                case pagHaiFileArchivioCompleto:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            if (stato.SceltaFileArchivioCompleto.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagSceltaFileArchivioCompleto);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagDatiMancantiCondominio);
                            }
                        case WizardDirectionEnum.Indietro:
                            if (stato.SceltaFileMillesimi.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliMillesimi);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                            }
                    }


                    break;

                // Scelta file archivio completo
                case pagSceltaFileArchivioCompleto:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            // Before converting, the tool of the matching type is brought up to
                            // date; a tracciato of neither archive type leaves the type Unknown,
                            // for which ConvertiArchivioCompletoAsync has no case. Both steps are
                            // awaited, so the page changes only after the external tool has
                            // finished and its output is loaded into the state.
                            if (stato.SceltaFileArchivioCompleto.DisponeFile && !String.IsNullOrEmpty(stato.SceltaFileArchivioCompleto.PathFile))
                            {
                                // Procedura diversa a seconda del tipo di file

                                CToolUpdater.CToolUpdaterTypeEnum tipoTool = CToolUpdater.CToolUpdaterTypeEnum.Unknown;
                                if (stato.SceltaFileArchivioCompleto.TracciatoIdentificato is CArchivioCompletoGesCon)
                                {
                                    tipoTool = CToolUpdater.CToolUpdaterTypeEnum.Gesticon;
                                }
                                else if (stato.SceltaFileArchivioCompleto.TracciatoIdentificato is CArchivioCompletoWStabi)
                                {
                                    tipoTool = CToolUpdater.CToolUpdaterTypeEnum.WStabi;
                                }

                                CToolUpdater toolUpdater = new CToolUpdater(tipoTool);
                                CEsitoOperazione esitoupdate = await toolUpdater.EnsureToolIsUpToDateAndRunAsync();
                                if (!esitoupdate.IsOk)
                                {
                                    return MotoreWizard.ErroreProcedi("Errore durante l'aggiornamento del tool di conversione:\n\n" + esitoupdate.descrizione);
                                }

                                CEsitoOperazione esitoconvers = await ConvertiArchivioCompletoAsync(tipoTool, stato.SceltaFileArchivioCompleto);
                                if (!esitoconvers.IsOk)
                                {
                                    return MotoreWizard.ErroreProcedi("Errore durante la conversione dell'archivio completo:\n\n" + esitoconvers.descrizione);
                                }

                                return MotoreWizard.OkProcediVersoPagina(pagDatiMancantiCondominio);
                            }
                            else
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere un file valido");
                            }

                        // Going back skips the archivio completo question and returns to the
                        // millesimi question.
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                    }

                    break;


                // Inserimento dati mancanti  
                case pagDatiMancantiCondominio:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            return MotoreWizard.OkProcediVersoPagina(pagOpzioniVarie);
                        case WizardDirectionEnum.Indietro:
                            // The way back only distinguishes the millesimi answer; it does not
                            // lead to the piano dei conti or archivio completo pages.
                            if (stato.SceltaFileMillesimi.DisponeFile)
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagScegliMillesimi);
                            }
                            else
                            {
                                return MotoreWizard.OkProcediVersoPagina(pagHaiMillesimi);
                            }

                    }

                    break;

                // Opzioni varie    
                case pagOpzioniVarie:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            return MotoreWizard.OkProcediVersoPagina(pagSceltaCartellaDest);
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagDatiMancantiCondominio);
                    }

                    break;

                // Scelta cartella
                case pagSceltaCartellaDest:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            // The folder must already exist; nothing here creates it.
                            if (String.IsNullOrEmpty(stato.SceltaCartella.Path) || !System.IO.Directory.Exists(stato.SceltaCartella.Path))
                            {
                                return MotoreWizard.ErroreProcedi("Devi scegliere una cartella valida");
                            }
                            return MotoreWizard.OkProcediVersoPagina(pagFine);

                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagOpzioniVarie);
                    }

                    break;


                // Ultima pagina
                case pagFine:

                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            // Warnings from ValidazioneFinale do not block; only an outcome with
                            // IsErrore produces ErroreProcedi, carrying the top-level description.
                            CEsitoOperazione esito = ValidazioneFinale();
                            if (esito.IsErrore)
                            {
                                return MotoreWizard.ErroreProcedi(esito.descrizione);
                            }

                            return MotoreWizard.OkProcediVersoPagina(pagEsitiFinali);
                        case WizardDirectionEnum.Indietro:
                            return MotoreWizard.OkProcediVersoPagina(pagSceltaCartellaDest);
                    }

                    break;

                case pagEsitiFinali:
                    switch (pDirezione)
                    {
                        case WizardDirectionEnum.Avanti:
                            return MotoreWizard.OkProcediVersoPagina("");
                        case WizardDirectionEnum.Indietro:
                            // ResetWizardState runs only if the results page last called
                            // ComeRicominciare with true; otherwise the earlier answers are kept
                            // and the user starts again from pagInizio with them.
                            if (_ricominciaDaVuoto)
                            {
                                ResetWizardState();
                            }
                            return MotoreWizard.OkProcediVersoPagina(pagInizio);

                    }

                    break;

            }

            // Reached for any page id or direction without a rule: it breaks into the debugger,
            // shows a message box and returns an error result with the same text.
            Debugger.Break();
            CUtility.CaronteMessageBox("Anomalia nella navigazione\n\nCi troviamo su pagina '" + pActualPage + "' e non è stata impostata una regola per calcolare la pagina successiva.");
            return MotoreWizard.ErroreProcedi("Anomalia nella navigazione\n\nCi troviamo su pagina '" + pActualPage + "' e non è stata impostata una regola per calcolare la pagina successiva.");

        }

        /// <summary>
        /// pStato is not read; the text only names the management software from the session theme
        /// and gives the menu path for the import.
        /// </summary>
        private string GetMessaggioCompletamento(object pStato)
        {
            return ("Molto bene" + "\n\n" +
                "I file saranno generati nella cartella da te prescelta\n" +
                "Ricorda di aprire il software '" + AppCaronte.Session.tema.nome_gestionale + "' per importarli!\n" +
                "Il menù per l'importazione si raggiunge da\n\n" +
                " Configurazione\n" +
                "    Database\n" +
                "       Importazione file esterni\n" +
                "           Csv avanzati\n")
                ;
        }

        /// <summary>
        /// Builds the HTML summary shown on the end page, one entry per line, and also saves the
        /// chosen folder and profile licence code into the static fields ImpostaValoriDefault reads
        /// on the next run.
        /// </summary>
        private string GetTestoRiepilogoFinale()
        {
            void AggiungiRigaFile(List<string> righe, string descrizione, CSceltaFile sceltaFile)
            {
                // A selection counts as provided only when DisponeFile is true; a null selection
                // prints the NON FORNITO error text, the same as a no answer.
                if (sceltaFile?.DisponeFile == true)
                {
                    righe.Add($"- File '{descrizione}': '{CUtility.TestoHtmlGrassetto(sceltaFile.PathFile)}'");
                }
                else
                {
                    righe.Add($"- File '{descrizione}': " + CUtility.TestoHtmlErrore("NON FORNITO"));
                }

            }


            CStatoExportCsv stato = MotoreWizard.Stato;
            // The validation result decides the closing line: errors first, then warnings,
            // otherwise the prompt to press Fine.
            CEsitoOperazione esito = this.ValidazioneFinale();

            // Memorizzo impostazioni ultima esecuzione
            CStatoExportCsv.UltimaCartellaDestScelta = MotoreWizard.Stato?.SceltaCartella?.Path;
            // The null-conditional chain stores null when no profile or folder is set, which
            // ImpostaValoriDefault treats as nothing remembered.
            CStatoExportCsv.UltimoProfiloScelto = MotoreWizard.Stato?.SceltaProfilo?.ProfiloScelto?.codice_licenza;

            List<string> righe = new List<string>();
            {
                righe.Add("<html>");


                righe.Add("Grazie per la collaborazione");
                righe.Add("Adesso che abbiamo tutte le tue scelte a disposizione possiamo procedere con la generazione dei files .csv");

                righe.Add("Riepilogo delle scelte effettuate:");
                righe.Add("");

                righe.Add($"- Profilo {CIstanzaScraping.nomeProdotto} scelto: <b>{stato.SceltaProfilo.ProfiloScelto?.nome ?? "NESSUNO"}</b>");

                AggiungiRigaFile(righe, "Lavori straordinari", stato.SceltaFileClpc);
                AggiungiRigaFile(righe, "Mr. Doc.", stato.SceltaFileMrDoc);
                AggiungiRigaFile(righe, "Anagrafiche", stato.SceltaFileAnagrafica);
                AggiungiRigaFile(righe, "Millesimi", stato.SceltaFileMillesimi);
                AggiungiRigaFile(righe, "Archivio completo", stato.SceltaFileArchivioCompleto);

                righe.Add($"- Dati condominio: <b>Codice Fiscale: {stato.Condominio.c_fisc} Nome: {stato.Condominio.nome} Indirizzo: {stato.Condominio.indirizzo} ," +
                    $" {stato.Condominio.civico} ,{stato.Condominio.cap} {stato.Condominio.comune} ({stato.Condominio.sigla_provincia})</b>");


                righe.Add("- Opzione verifica dati catastali: " + CUtility.TestoHtmlGrassetto(stato.Opzioni.EseguireVerificaCatastoAdE ? "SI" : "NO"));
                righe.Add("- Opzione crea anche anagrafiche con codice fiscale vuoto: " + CUtility.TestoHtmlGrassetto(stato.Opzioni.CreaAnagraficheAncheSeCfVuoto ? "SI" : "NO"));
                righe.Add("- Opzione In caso di comproprietà ( es: marito e moglie ) crea automaticamente la famiglia per la gestione di un'unica riga nei riparti: " + CUtility.TestoHtmlGrassetto(stato.Opzioni.CreaAncheAnagraficheMaritoMoglie ? "SI" : "NO"));


                righe.Add("- Cartella in cui salvare i files: '" + CUtility.TestoHtmlGrassetto(stato.SceltaCartella.Path) + "'");
                righe.Add("");

                // IsErrore is tested first, so an outcome with both errors and warnings shows the
                // error style.
                if (esito.IsErrore)
                {
                    righe.Add(CUtility.TestoHtmlErrore(esito.GetTestoCompleto()));
                }
                else if (esito.esito == EsitoOperazioneEnum.AVVISO_NON_CONTINUABILE)
                {
                    righe.Add(CUtility.TestoHtmlAvviso(esito.GetTestoCompleto()));
                }
                else
                {
                    righe.Add("Premi Fine per procedere con la generazione dei files .csv");
                }

            }

            return String.Join(Environment.NewLine, righe);

        }

        /// <summary>
        /// Returns the names from the anagrafiche file and stores them in stato.AnagraficheLette,
        /// except when no file is given, where an empty OK list comes back and the state is
        /// untouched. Three cases follow: no file, the two-file CFilePersoneMillesimo1 case, and
        /// any other identified tracciato read through its own LetturaDati.
        /// </summary>
        private async Task<CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>> LeggiListaNominativiAsync(CStatoExportCsv stato)
        {
            if (!stato.SceltaFileAnagrafica.DisponeFile)
            {
                // Nessun file anagrafico da leggere
                return CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>.CreaEsitoOK(new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>());
            }

            // A null tracciato means the file page did not identify the format; the method breaks
            // into the debugger, tells the user and returns an error.
            CTracciatoFileBase? tracciato = stato.SceltaFileAnagrafica.TracciatoIdentificato;
            if (tracciato == null)
            {
                Debugger.Break();
                CUtility.CaronteMessageBox("Errore interno: il tracciato del file anagrafiche non è stato identificato correttamente.\n" +
                    "Segnala questo errore al supporto tecnico.", "Errore interno");

                return new CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Tracciato non identificato");
            }

            // Caso Persone 1 che richiede un secondo file
            if (tracciato is CFilePersoneMillesimo1)
            {
                // A local request only receives the merged list from
                // LeggiUnisciAnagraficheMillesimo; its TipoFileAna setting goes no further than
                // this method.
                SolteDex.Classi.CReqImportDatiPerGeco req = new CReqImportDatiPerGeco();

                var esito = await LeggiUnisciAnagraficheMillesimo(req, stato);
                if (esito.IsErrore)
                {
                    return new CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, esito.descrizione);
                }

                stato.AnagraficheLette = req.AnagraficheUlteriori;
                return CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>.CreaEsitoOK(req.AnagraficheUlteriori);
            }

            // Caso normale

            var esitoLetturaFile = await tracciato.LetturaDati<CRisultatoLetturaAnagrafiche>(stato.SceltaFileAnagrafica.PathFile, new CTracciatoLeggiDatiContextBase());
            if (esitoLetturaFile.IsErrore)
            {
                return new CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, esitoLetturaFile.descrizione);
            }
            else
            {
                stato.AnagraficheLette = esitoLetturaFile.datoAggiuntivo.Nominativi;
                return CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>>.CreaEsitoOK(esitoLetturaFile.datoAggiuntivo.Nominativi);
            }
        }
        /// <summary>
        /// Reads the CLPC file with its identified tracciato and a CLPC-specific context, storing
        /// the units in stato.UnitaImmobiliariDaFileFiscale; with no CLPC file it returns an empty
        /// OK list and leaves the state alone.
        /// </summary>
        private async Task<CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CUnitaImmobiliareCSV>>> LeggiContenutoClpc(CStatoExportCsv stato)
        {

            if (!stato.SceltaFileClpc.DisponeFile)
            {
                // Nessun file Clpc da leggere
                return CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CUnitaImmobiliareCSV>>.CreaEsitoOK(new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CUnitaImmobiliareCSV>());
            }

            CTracciatoFileBase? tracciato = stato.SceltaFileClpc.TracciatoIdentificato;

            if (tracciato == null)
            {
                CUtility.CaronteMessageBox("Errore interno: il tracciato del file Clpc non è stato identificato correttamente.\n" +
                "Segnala questo errore al supporto tecnico.", "Errore interno");

                return new CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CUnitaImmobiliareCSV>>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Tracciato non identificato");
            }

            var esitoLetturaFile = await tracciato.LetturaDati<CRisultatoLetturaClpc>(stato.SceltaFileClpc.PathFile, new CTracciatoLeggiDatiContextCLPC());
            if (esitoLetturaFile.IsErrore)
            {
                return new CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CUnitaImmobiliareCSV>>(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, esitoLetturaFile.descrizione);
            }
            else
            {
                stato.UnitaImmobiliariDaFileFiscale = esitoLetturaFile.datoAggiuntivo.UnitaImmobiliari;

                return CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CUnitaImmobiliareCSV>>.CreaEsitoOK(esitoLetturaFile.datoAggiuntivo.UnitaImmobiliari);
            }
        }

        /// <summary>
        /// First processing reader: it resets request.AnagraficheUlteriori, fills it from the
        /// anagrafiche file, then writes cadastral coordinates onto each name when fiscal units are
        /// known.
        /// </summary>
        private async Task<CEsitoOperazione> LeggiAnagrafiche(CReqImportDatiPerGeco request, CStatoExportCsv Stato)
        {
            request.AnagraficheUlteriori = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV>();

            // The file is read again here even if RegoleNavigazione already read it; for
            // CFilePersoneMillesimo1 this is where both files are first read and merged.
            var esito = await LeggiListaNominativiAsync(Stato);
            if (esito.IsErrore)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante la lettura del file anagrafiche: '" + esito.descrizione + "'");
            }

            request.AnagraficheUlteriori = esito.datoAggiuntivo;

            // Se ho unità immobiliari dal file fiscale assegno alle anagrafiche le coordinate catastali

            if (Stato.UnitaImmobiliariDaFileFiscale != null && Stato.UnitaImmobiliariDaFileFiscale.Count > 0)
            {
                // Coordinates are applied in one of two ways: a single distinct set from the
                // fiscal units goes to every name; otherwise names are matched to the groups in
                // stato.GruppiDistintiEdificiScale. Example: fiscal units all on one foglio and
                // particella give each name that sezione, foglio, particella and est_particella;
                // two distinct sets fall through to the groups, and with no groups the names keep
                // their own values.
                var coords = Stato.EstraiCoordinateCatastaliDistinte();
                if (coords.Count == 1)
                {
                    var c = coords[0];
                    foreach (var anagrafica in request.AnagraficheUlteriori)
                    {
                        anagrafica.sezione = c.sezione;
                        anagrafica.foglio = c.foglio;
                        anagrafica.particella = c.particella;
                        anagrafica.est_particella = c.est_particella;
                    }
                }
                else if (Stato.GruppiDistintiEdificiScale != null && Stato.GruppiDistintiEdificiScale.Count > 0)
                {
                    foreach (var anagrafica in request.AnagraficheUlteriori)
                    {
                        if (!string.IsNullOrWhiteSpace(anagrafica.Edificio))
                        {
                            // Matching ignores case for both Edificio and Scala, while the groups
                            // were made distinct case-sensitively, so the first matching group
                            // wins. Names with a blank Edificio are skipped even when they have a
                            // Scala.
                            var gruppo = Stato.GruppiDistintiEdificiScale
                                .FirstOrDefault(x => string.Equals(x.Edificio, anagrafica.Edificio, StringComparison.OrdinalIgnoreCase)
                                    && string.Equals(x.Scala, anagrafica.Scala, StringComparison.OrdinalIgnoreCase));

                            // Names whose group has no Coordinate keep their own cadastral fields.
                            if (gruppo.Coordinate != null)
                            {
                                CCoordinateCatasto c = gruppo.Coordinate;
                                anagrafica.sezione = c.sezione;
                                anagrafica.foglio = c.foglio;
                                anagrafica.particella = c.particella;
                                anagrafica.est_particella = c.est_particella;

                            }

                        }
                    }
                }
            }



            return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Lettura anagrafiche completata con successo.");
        }

        /// <summary>
        /// request.TabelleMillesimali is reset to an empty list first, so a run without a millesimi
        /// file sends an empty list and reports OK.
        /// </summary>
        private async Task<CEsitoOperazione> LeggiTabelleMillesimali(CReqImportDatiPerGeco request, CStatoExportCsv Stato)
        {
            request.TabelleMillesimali = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCondomininioTabelleMillesimali>();

            if (!Stato.SceltaFileMillesimi.DisponeFile)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Nessun file da leggere.");
            }

            CTracciatoFileBase? tracciato = Stato.SceltaFileMillesimi.TracciatoIdentificato;

            if (tracciato == null)
            {
                Debugger.Break();
                CUtility.CaronteMessageBox("Errore interno: il tracciato del file non è stato identificato correttamente.\n" +
                    "Segnala questo errore al supporto tecnico.", "Errore interno");

            }

            // The file is read with the tracciato the file page identified and a base context; a
            // read error becomes a blocking error with the reader's description.
            var esitoLetturaFile = await tracciato.LetturaDati<CRisultatoLetturaMillesimi>(Stato.SceltaFileMillesimi.PathFile, new CTracciatoLeggiDatiContextBase());
            if (esitoLetturaFile.IsErrore)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante la lettura del file: '" + esitoLetturaFile.descrizione + "'");
            }

            request.TabelleMillesimali = esitoLetturaFile.datoAggiuntivo.Millesimi;

            return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Lettura tabelle millesimali completata con successo.");
        }


        /// <summary>
        /// Same shape as LeggiTabelleMillesimali, filling request.PianoDeiConti from the piano dei
        /// conti file.
        /// </summary>
        private async Task<CEsitoOperazione> LeggiPianoDeiConti(CReqImportDatiPerGeco request, CStatoExportCsv Stato)
        {
            request.PianoDeiConti = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CPianoDeiContiCSV>();

            if (!Stato.SceltaFilePianoDeiConti.DisponeFile)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Nessun file da leggere.");
            }

            CTracciatoFileBase? tracciato = Stato.SceltaFilePianoDeiConti.TracciatoIdentificato;

            if (tracciato == null)
            {
                Debugger.Break();
                CUtility.CaronteMessageBox("Errore interno: il tracciato del file non è stato identificato correttamente.\n" +
                    "Segnala questo errore al supporto tecnico.", "Errore interno");
            }

            var esitoLetturaFile = await tracciato.LetturaDati<CRisultatoLetturaPianoDeiConti>(Stato.SceltaFilePianoDeiConti.PathFile, new CTracciatoLeggiDatiContextBase());
            if (esitoLetturaFile.IsErrore)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante la lettura del file: '" + esitoLetturaFile.descrizione + "'");

            }
            request.PianoDeiConti = esitoLetturaFile.datoAggiuntivo.PianoDeiConti;

            return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Lettura piano dei conti completata con successo.");
        }
        /// <summary>
        /// Reads the MrDoc file with CFileMrDoc whatever tracciato was identified, passing only the
        /// selected profile in the context; unlike the other readers it fails on any outcome that
        /// is not OK, so a warning from the read also stops processing.
        /// </summary>
        private async Task<CEsitoOperazione> LeggiDatiMrDoc(CReqImportDatiPerGeco request, CStatoExportCsv Stato)
        {
            request.DatiMrDoc = new List<CRigaDettaglioExcelMrDoc>();

            if (!Stato.SceltaFileMrDoc.DisponeFile)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Nessun file Mr.Doc. da leggere.");
            }

            // Nessuna verifica del tracciato; potrebbe essere un file mr.doc diverso dal mio

            var esitoLetturaFile = await new CFileMrDoc().LetturaDati<CRisultatoLetturaMrDoc>(Stato.SceltaFileMrDoc.PathFile, new CTracciatoLeggiDatiContextMrDoc() { ProfiliDaElaborare = new List<CConfigurazioneProfiloCaronte>() { Stato.SceltaProfilo.ProfiloScelto } });
            if (!esitoLetturaFile.IsOk)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante la lettura del file Mr.Doc.: '" + esitoLetturaFile.descrizione + "'");
            }

            request.DatiMrDoc = esitoLetturaFile.datoAggiuntivo.Dettagli;

            return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Lettura anagrafiche completata con successo.");
        }

        /// <summary>
        /// Merges the two CFilePersoneMillesimo files: both paths are required, each is read with
        /// its fixed tracciato, and the Persone 2 rows are the result, enriched with contact and
        /// unit data from Persone 1.
        /// </summary>
        private async Task<CEsitoOperazione> LeggiUnisciAnagraficheMillesimo(CReqImportDatiPerGeco request, CStatoExportCsv Stato)
        {
            if (!Stato.SceltaFileAnagrafica.DisponeFile || String.IsNullOrEmpty(Stato.SceltaFileAnagrafica2.PathFile))
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Non fornito file 'Persone 1' o 'Persone 2'. Necessario fornire entrambi.");
            }

            // Legge file PERSONE 1
            var esito = await new CFilePersoneMillesimo1().LetturaDati<CRisultatoLetturaAnagrafiche>(Stato.SceltaFileAnagrafica.PathFile, new CTracciatoLeggiDatiContextBase());

            if (esito.IsErrore)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante la lettura del file 'Persone 1': '" + esito.descrizione + "'");
            }

            List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV> ListaPersone1 = esito.datoAggiuntivo.Nominativi;

            // Legge file PERSONE 2
            var esito2 = await new CFilePersoneMillesimo2().LetturaDati<CRisultatoLetturaAnagrafiche>(Stato.SceltaFileAnagrafica2.PathFile, new CTracciatoLeggiDatiContextBase());

            if (esito2.IsErrore)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore durante la lettura del file 'Persone 2': '" + esito2.descrizione + "'");
            }

            List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CNominativoCSV> listaPersone2 = esito2.datoAggiuntivo.Nominativi;

            // For each Persone 2 row, the first Persone 1 row with an equal Interno, compared
            // exactly and with two nulls counting as equal, supplies Email1, Tel1, Tel2, TipoUi
            // and Piano, overwriting the Persone 2 values even when those from Persone 1 are
            // empty. Example: a Persone 2 row with Interno 3 takes Email1 from the Persone 1 row
            // with Interno 3; a row with Interno 9, absent from Persone 1, keeps its own values.
            // Unmatched Persone 1 rows are not carried over.
            foreach (var r in listaPersone2)
            {
                // Cerco il nominativo corrispondente in ListaPersone 1
                var corresondente = ListaPersone1.FirstOrDefault(p => r.Interno == p.Interno);

                if (corresondente != null)
                {
                    r.Email1 = corresondente.Email1;
                    r.Tel1 = corresondente.Tel1;
                    r.Tel2 = corresondente.Tel2;

                    r.TipoUi = corresondente.TipoUi;
                    r.Piano = corresondente.Piano;
                }
            }

            // The merged list goes into the request, and TipoFileAna takes the same
            // MILLESIMO_V1_PERSONE value ElaborazioneExportCsv assigns for this tracciato.
            request.AnagraficheUlteriori = listaPersone2;
            request.TipoFileAna = SolteDex.Classi.SoftwareImportAnagraficheEnum.MILLESIMO_V1_PERSONE;

            return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Lettura anagrafiche 'Persone 1' e 'Persone 2' e unione dei dati completata con successo.");
        }
        /// <summary>
        /// Runs when the wizard completes: records the condominium in the profile, builds the
        /// request from the state, runs four readers in order and passes the request to the
        /// gestore. A reader failure returns the running outcome with its sub-outcomes; otherwise
        /// the gestore's outcome is returned.
        /// </summary>
        public async Task<CEsitoOperazione> ElaborazioneExportCsv()
        {
            // Recupero gestore e forzo istanziazione
            CGestoreImportDatiGeco gestore = IstanziaGestoreElaborazioneDll();
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.OK, "Elaborazione dati per esportazione in corso...");

            CStatoExportCsv Stato = MotoreWizard.Stato;

            // A failure to record or send the condominium only shows a message box; processing
            // continues.
            var x = await InserisciCondominiInAnagraficheCaronte();

            if (!x.IsOk)
            {
                CUtility.CaronteMessageBox("Errore durante nella fase di\n\n" +
                    $" Salvataggio del condominio in {CIstanzaScraping.nomeProdotto}\n" +
                    $" invio al nostro portale\n\n" +
                    $"Dettaglio errore {x.descrizione}", "Invio condominio al crm");
            }


            CReqImportDatiPerGeco request = new CReqImportDatiPerGeco();

            // A CLPC file takes precedence over a MrDoc file, the same priority
            // LeggiCondominiDaFilePrimario uses; with neither, the type is NESSUNO with an empty
            // path.
            if (Stato.SceltaFileClpc.DisponeFile)
            {
                request.TipoFile = TipoFileCLPC_MRDOC.CLPC;
                request.PercorsoFileClpcMrDoc = Stato.SceltaFileClpc.PathFile;
            }
            else if (Stato.SceltaFileMrDoc.DisponeFile)
            {
                request.TipoFile = TipoFileCLPC_MRDOC.MR_DOC;
                request.PercorsoFileClpcMrDoc = Stato.SceltaFileMrDoc.PathFile;
            }
            else
            {
                request.TipoFile = TipoFileCLPC_MRDOC.NESSUNO;
                request.PercorsoFileClpcMrDoc = string.Empty;
            }


            // TipoFileAna follows the identified tracciato of the anagrafiche file; a tracciato
            // not listed here stops processing with an internal error before any reader runs.
            if (!Stato.SceltaFileAnagrafica.DisponeFile)
            {
                request.TipoFileAna = SolteDex.Classi.SoftwareImportAnagraficheEnum.NESSUN_TIPO;
            }
            else if (Stato.SceltaFileAnagrafica.TracciatoIdentificato is CFileAnagraficheDanea1)
            {
                request.TipoFileAna = SolteDex.Classi.SoftwareImportAnagraficheEnum.MILLESIMO_DANEA1;
            }
            else if (Stato.SceltaFileAnagrafica.TracciatoIdentificato is CFileAnagraficheDanea2)
            {
                request.TipoFileAna = SolteDex.Classi.SoftwareImportAnagraficheEnum.MILLESIMO_DANEA2;
            }
            else if (Stato.SceltaFileAnagrafica.TracciatoIdentificato is CFileAnagraficheBrainWare)
            {
                request.TipoFileAna = SolteDex.Classi.SoftwareImportAnagraficheEnum.MILLESIMO_BRAINWARE;
            }
            else if (Stato.SceltaFileAnagrafica.TracciatoIdentificato is CFilePersoneMillesimo1)
            {
                request.TipoFileAna = SolteDex.Classi.SoftwareImportAnagraficheEnum.MILLESIMO_V1_PERSONE;
            }
            else
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore interno: il tracciato del file anagrafiche non è stato identificato correttamente.\n" +
                    "Segnala questo errore al supporto tecnico.");
            }

            request.EffettuaVerificheCatastoAdE = Stato.Opzioni.EseguireVerificaCatastoAdE;
            request.CreaAnagraficheSenzaCF = Stato.Opzioni.CreaAnagraficheAncheSeCfVuoto;

            // The request carries a single condominium, together with the bank coordinates and
            // cadastral completion data taken from the same object.
            request.Condomini = new List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV>() { Stato.Condominio };
            request.CartellaDoveSalvareFile = Stato.SceltaCartella.Path;
            request.CoordinateBancarieCondondominio = Stato.Condominio.CoordinateBancarie;
            request.CompletamentoDatiCatastali = Stato.Condominio.CompletaDatiCatastali;
            request.CreaAncheAnagraficheMaritoMoglie = Stato.Opzioni.CreaAncheAnagraficheMaritoMoglie;

            request.Profilo = Stato.SceltaProfilo.ProfiloScelto;

            request.MostraBrowser = false;

            // A new default CancellationToken can never be cancelled, so the import cannot be
            // stopped through this token.
            request.CancellationToken = new System.Threading.CancellationToken();


            // Reader order is anagrafiche, MrDoc, millesimi, piano dei conti; each result is added
            // as a sub-outcome, and the first one that is not OK ends processing before the
            // gestore is called.
            CEsitoOperazione esitoAnagrafiche = await LeggiAnagrafiche(request, Stato);
            esito.AggiungiSottoEsito(esitoAnagrafiche, true);
            if (!esitoAnagrafiche.IsOk)
            {
                return esito;
            }


            CEsitoOperazione esitoMrDoc = await LeggiDatiMrDoc(request, Stato);
            esito.AggiungiSottoEsito(esitoMrDoc, true);
            if (!esitoMrDoc.IsOk)
            {
                return esito;
            }

            CEsitoOperazione esitoMillesimi = await LeggiTabelleMillesimali(request, Stato);
            esito.AggiungiSottoEsito(esitoMillesimi, true);
            if (!esitoMillesimi.IsOk)
            {
                return esito;
            }


            CEsitoOperazione esitoPianoDeiConti = await LeggiPianoDeiConti(request, Stato);
            esito.AggiungiSottoEsito(esitoPianoDeiConti, true);
            if (!esitoPianoDeiConti.IsOk)
            {
                return esito;
            }

            // With an archivio completo file, the converted data in the state replace what the
            // readers put in the request, and TipoFileAna becomes ARCHIVIO_COMPLETO_GESCON for
            // either converter type.
            if (Stato.SceltaFileArchivioCompleto.DisponeFile)
            {
                request.TipoFileAna = SolteDex.Classi.SoftwareImportAnagraficheEnum.ARCHIVIO_COMPLETO_GESCON;

                // regalo i dati delle UI se possiedo il tracciato
                request.UnitaImmobiliari = Stato.UnitaImmobiliariDaFileFiscale;

                request.Esercizi = Stato.Esercizi;
                request.AnagraficheUlteriori = Stato.AnagraficheLette;
                request.PianoDeiConti = Stato.PianoDeiConti;
                request.TabelleMillesimali = Stato.TabelleMillesimali;

            }


            // The gestore's outcome replaces the running one, so the reader sub-outcomes are not
            // part of what is returned on this path.
            esito = await gestore.ImportazioneDatiDaAltroGestionale(request);

            // Se non c'è descrizione scrivo un messaggio di successo
            if (String.IsNullOrEmpty(esito.descrizione))
            {
                // A blank description is filled by level: OK gives successo, IsErrore gives
                // errori, AVVISO_NON_CONTINUABILE gives avvisi; any other level leaves the word
                // empty.
                string ret = "";
                if (esito.IsOk)
                {
                    ret = "successo";
                }
                else
                if (esito.IsErrore)
                {
                    ret = "errori";
                }
                else
                if (esito.esito == EsitoOperazioneEnum.AVVISO_NON_CONTINUABILE)
                {
                    ret = "avvisi";
                }

                esito.descrizione = "La creazione dei file .csv è stata completata con " + ret;
            }


            return esito;

        }

        /// <summary>
        /// Builds a new gestore around the browser window of the form running the wizard and keeps
        /// it in _gestore.
        /// </summary>
        private CGestoreImportDatiGeco IstanziaGestoreElaborazioneDll()
        {
            FrmEdge frmLocale = MotoreWizard.GetInterfacciaFormEsecuzioneWizard().FinestraBrowser;
            _gestore = new CGestoreImportDatiGeco(frmLocale);
            return _gestore;
        }

        /// <summary>
        /// Called by the CLPC and MrDoc file pages after a file is chosen. It reads the condominium
        /// from whichever primary file the state marks as available, CLPC first, rather than from
        /// filePath; it requires exactly one condominium, then completes it from the matching
        /// fiscal subject of the selected profile.
        /// </summary>
        public async Task<CEsitoOperazione> DopoSceltaFileClpcMrDoc(string filePath, CSceltaFile model)
        {
            await Task.CompletedTask;

            CConfigurazioneProfiloCaronte profilo = MotoreWizard.Stato.SceltaProfilo.ProfiloScelto;

            FrmEdge browser = MotoreWizard.GetInterfacciaFormEsecuzioneWizard().FinestraBrowser;

            var esito = await LeggiCondominiDaFilePrimario(MotoreWizard.Stato, profilo);
            if (!esito.IsOk)
            {
                return esito;
            }
            List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV> listaCondominiDaFile = esito.datoAggiuntivo;
            // Zero condominiums, or more than one, is a blocking error; for example, a file with
            // two condominiums reports that 2 were found.
            if (listaCondominiDaFile.Count == 0)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Nel file '" + model.PathFile + "' non sono stati trovati condomini validi.");
            }
            if (listaCondominiDaFile.Count > 1)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE,
                    $"Nel file '{model.PathFile}' sono stati trovati {listaCondominiDaFile.Count} condomini." +
                    $" Al momento è possibile gestire solo un condominio per volta.");
            }


            // This becomes the state's only Condominio, which later pages, ValidazioneFinale, the
            // summary and the processing all read.
            MotoreWizard.Stato.Condominio = listaCondominiDaFile[0];

            // Ricavo il cap di default dal comune
            if (!String.IsNullOrEmpty(MotoreWizard.Stato.Condominio.codice_catastale_comune))
            {
                // When the catasto code resolves to a comune, cap becomes that comune's first cap,
                // or an empty string if it has none, replacing any cap read from the file; an
                // empty cap is then filled from the profile below.
                CComune_Italia? comune = CIstanzaScraping.getComuneDaCodiceCatastale(MotoreWizard.Stato.Condominio.codice_catastale_comune);
                if (comune != null)
                {
                    MotoreWizard.Stato.Condominio.cap = comune.cap.Count>0 ? comune.cap[0] : "";
                }
            }


            List<CSoggettoFiscale> lstSoggetti = profilo.GetListaSoggettiFiscali();

            // The profile subject is matched on cf_piva equal to the condominium's c_fisc; without
            // a match the condominium stays as read from the file.
            CSoggettoFiscale? condominioCaronte = lstSoggetti.FirstOrDefault(c => c.cf_piva == MotoreWizard.Stato.Condominio.c_fisc);
            if (condominioCaronte != null)
            {


                // Aggiungo l'iban se non presente
                var Condominio = MotoreWizard.Stato.Condominio;
                if (!String.IsNullOrEmpty(condominioCaronte.iban))
                {

                    // The profile's IBAN is added as the default only when no bank coordinate
                    // already carries that exact IBAN.
                    if (Condominio.CoordinateBancarie.FirstOrDefault(i => i.Iban == condominioCaronte.iban) == null)
                    {
                        Condominio.CoordinateBancarie.Add(new MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CCoordinateBancarieCSV
                        {
                            Iban = condominioCaronte.iban,
                            Predefinito = true
                        });
                    }
                }


                // Each field is taken from the profile only when it is empty in the file. Example:
                // a file with nome set and indirizzo empty keeps its nome and takes the profile's
                // indirizzo.
                Condominio.nome = String.IsNullOrEmpty(Condominio.nome!) ? condominioCaronte.nome : Condominio.nome;
                Condominio.indirizzo = String.IsNullOrEmpty(Condominio.indirizzo!) ? condominioCaronte.indirizzo : Condominio.indirizzo;
                Condominio.civico = String.IsNullOrEmpty(Condominio.civico) ? condominioCaronte.civico : Condominio.civico;
                Condominio.codice_catastale_comune = String.IsNullOrEmpty(Condominio.codice_catastale_comune) ? condominioCaronte.codice_catastale_comune : Condominio.codice_catastale_comune;
                Condominio.cap = String.IsNullOrEmpty(Condominio.cap) ? condominioCaronte.cap : Condominio.cap;
                Condominio.sigla_provincia = String.IsNullOrEmpty(Condominio.sigla_provincia) ? condominioCaronte.provincia : Condominio.sigla_provincia;

            }

            return new CEsitoOperazione(EsitoOperazioneEnum.OK, "Lettura dati condominio completata con successo.");
        }

        /// <summary>
        /// Picks the primary file, CLPC first, then MrDoc; with neither it breaks into the debugger
        /// and adds an error sub-outcome for an unsupported type. CLPC condominiums come from
        /// GetListaCondominiInCLPC, MrDoc ones from a full MrDoc read for the given profile, and
        /// any exception becomes an error sub-outcome.
        /// </summary>
        private async Task<CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV>>> LeggiCondominiDaFilePrimario(CStatoExportCsv pStatoWizard, CConfigurazioneProfiloCaronte pProfilo)
        {

            TipoFileCLPC_MRDOC tipoFile = TipoFileCLPC_MRDOC.NESSUNO;
            string PercorsoFileClpcMrDoc = "";
            if (pStatoWizard.SceltaFileClpc.DisponeFile)
            {
                PercorsoFileClpcMrDoc = pStatoWizard.SceltaFileClpc.PathFile;
                tipoFile = TipoFileCLPC_MRDOC.CLPC;
            }
            else if (pStatoWizard.SceltaFileMrDoc.DisponeFile)
            {
                tipoFile = TipoFileCLPC_MRDOC.MR_DOC;
                PercorsoFileClpcMrDoc = pStatoWizard.SceltaFileMrDoc.PathFile;
            }
            else
            {
                Debugger.Break();
            }



            // Legge condominio in file clpc
            CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV>> esito1 = new(EsitoOperazioneEnum.OK, $"Lettura condomini da file '{PercorsoFileClpcMrDoc}'");
            try
            {
                if (tipoFile == TipoFileCLPC_MRDOC.CLPC)
                {

                    CEsitoOperazione<List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV>> risultatoClpc = new TestScrapingLauncher.Classi.TracciatiFiles.CFileCLPC().GetListaCondominiInCLPC(PercorsoFileClpcMrDoc);
                    esito1.AggiungiSottoEsito(risultatoClpc, true);


                    // esito1 is tested right after the sub-outcome is added, so a failed read ends
                    // the method here with no list set.
                    if (!esito1.IsOk)
                    {
                        return esito1;
                    }

                    esito1.datoAggiuntivo = risultatoClpc.datoAggiuntivo;
                }
                else if (tipoFile == TipoFileCLPC_MRDOC.MR_DOC)
                {
                    CEsitoOperazione<TestScrapingLauncher.Classi.TracciatiFiles.CRisultatoLetturaMrDoc> esitoLetturaMrDoc = await new TestScrapingLauncher.Classi.TracciatiFiles.CFileMrDoc().LetturaDati<TestScrapingLauncher.Classi.TracciatiFiles.CRisultatoLetturaMrDoc>(PercorsoFileClpcMrDoc, new CTracciatoLeggiDatiContextMrDoc() { ProfiliDaElaborare = new List<CConfigurazioneProfiloCaronte>() { pProfilo } });
                    esito1.AggiungiSottoEsito(esitoLetturaMrDoc, true);

                    if (!esito1.IsOk)
                    {
                        return esito1;
                    }

                    esito1.datoAggiuntivo = esitoLetturaMrDoc.datoAggiuntivo.Condomini;
                }
                else
                {
                    esito1.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, $"Tipo file origine '{PercorsoFileClpcMrDoc}' non supportato"));
                }
            }
            catch (Exception ex)
            {
                esito1.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.ERRORE_NON_CONTINUABILE, "Errore imprevisto durante la lettura del file origine '" + ex.Message + "'"));
            }

            return esito1;


        }


        /// <summary>
        /// Wraps the state's single condominium in a list, records it in the selected profile,
        /// saves the configuration when something was inserted or changed, and sends the profile's
        /// subjects to the CRM when required.
        /// </summary>
        private async Task<CEsitoOperazione> InserisciCondominiInAnagraficheCaronte()
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.OK, "Inserimento condomini in anagrafiche Caronte");
            try
            {

                List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV> listaCondominiDaInserire = new();
                listaCondominiDaInserire.Add(MotoreWizard.Stato.Condominio);

                // Only an error stops here; a warning, such as a condominium already present, lets
                // the method continue.
                CEsitoOperazione<CCondDaInserireResult> esitoInserimento = InserisciCondominiInAnagrafiche(MotoreWizard.Stato.SceltaProfilo.ProfiloScelto, listaCondominiDaInserire);
                if (esitoInserimento.IsErrore)
                {
                    return esitoInserimento;
                }

                CCondDaInserireResult ris = esitoInserimento.datoAggiuntivo;

                // Salvo le configurazioni
                if (ris.Inserito || ris.Modificato)
                {
                    // Saving happens only after an insert or change, so a run that changes nothing
                    // leaves the configuration file alone.
                    CComuniStatiche.SalvaConfigurazione();
                }

                if (ris.NecessitaInvioCrm)
                {
                    // The CRM send runs inside a progress form owned by the wizard's form, with
                    // the selected profile passed to InviaSoggettiACrm.
                    await FrmProgress.MostraFormConParametroOggettoEBool<TestScrapingLauncher.Classi.CConfigurazioneProfiloCaronte>(
                        "",
                        "Invio soggetti fiscali a Crm...",
                        this.MotoreWizard.GetInterfacciaFormEsecuzioneWizard().getForm(),
                        this.MotoreWizard.Stato.SceltaProfilo.ProfiloScelto,
                        true,
                        this.MotoreWizard.GetInterfacciaFormEsecuzioneWizard().InviaSoggettiACrm);


                }

            }
            catch (System.Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        /// <summary>
        /// Flags set by InserisciCondominiInAnagrafiche and read by
        /// InserisciCondominiInAnagraficheCaronte to decide on saving and the CRM send.
        /// </summary>
        private class CCondDaInserireResult
        {
            public bool NecessitaInvioCrm;
            public bool Inserito;
            public bool GiaPresente;
            public bool Modificato;
        }

        /// <summary>
        /// For each condominium it converts to a CSoggettoFiscale, sets the representative's tax
        /// code from the profile's billing code, and either adds the subject to
        /// listaCondominiAmministrati or updates the IBAN of the entry with the same cf_piva.
        /// </summary>
        private CEsitoOperazione<CCondDaInserireResult> InserisciCondominiInAnagrafiche(CConfigurazioneProfiloCaronte pProfilo, List<MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV> pListaCondominiDaInserire)
        {
            CEsitoOperazione<CCondDaInserireResult> esito = new(EsitoOperazioneEnum.OK, "Inserimento condomini importati in " + CIstanzaScraping.nomeProdotto);
            CCondDaInserireResult ret = new CCondDaInserireResult();
            try
            {
                foreach (MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CCondominioCSV c in pListaCondominiDaInserire)
                {
                    CEsitoOperazione<SolteDex.Classi.CSoggettoFiscale> esitoCond = c.TrasformaInSoggettoFiscale();
                    esito.AggiungiSottoEsito(esitoCond, true);
                    // The first condominium that cannot be converted ends the loop, and the method
                    // returns at once.
                    if (!esito.IsOk)
                    {
                        return esito;
                    }

                    CSoggettoFiscale soggetto = esitoCond.datoAggiuntivo;
                    soggetto.codice_fiscale_rappresentante = pProfilo.cf_piva_fatturazione;

                    CSoggettoFiscale? condDaProfilo = pProfilo.listaCondominiAmministrati.Where(c => c.cf_piva == soggetto.cf_piva).FirstOrDefault();
                    if (condDaProfilo == null)
                    {
                        pProfilo.listaCondominiAmministrati.Add(soggetto);
                        ret.Inserito = true;
                        ret.NecessitaInvioCrm = true;
                    }
                    else
                    {
                        // An existing entry only has its IBAN overwritten, even by an empty value;
                        // its other fields stay, and a warning says the condominium was already
                        // present.
                        condDaProfilo.iban = soggetto.iban;


                        ret.GiaPresente = true;
                        ret.Modificato = true;
                        ret.NecessitaInvioCrm = true;
                        esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.AVVISO_NON_CONTINUABILE, $"Il condominio '{c.c_fisc} - {c.nome}' è già presente in anagrafiche {CIstanzaScraping.nomeProdotto}"));
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception NecessitaInvioCrm is cleared so no CRM send follows, while
                // flags set before the exception keep their values.
                esito.AssegnaEsitoDaEccezione(ex);
                ret.NecessitaInvioCrm = false;
            }
            esito.datoAggiuntivo = ret;
            return esito;
        }

        // ---------------------------------------------------------
        // DEFINIZIONE TESTI INFORMATIVI
        // ---------------------------------------------------------

        // BENVENUTO
        string cTestoIniziale = @"
Benvenuto,

Questo wizard ti guiderà nella migrazione da diverse fonti dati esportando i risultati in files .csv per il nostro gestionale.

Carica il file di partenza per creare la struttura del tuo condominio. Hai a disposizione la possibilità di utilizzare i seguenti file: 

    1) il file della verifica anagrafe prodotto tramite MRDOC, che include tutte le unità, i sub e i proprietari con le relative percentuali relativi al condominio ottenuto dalle informazioni presenti a catasto 

    2) il tracciato utilizzato per comunicare le detrazioni IRPEF all'agenzia delle entrate generato dal tuo software, il cosiddetto file CLPC (Certificazione Lavori Parti comuni). Tale file normalmente ha un'estensione tipo sac. 
Per poter importare il maggior numero di informazioni ti consigliamo di generare una spesa fittizia di 100 milioni di euro, avendo cura di dissociare le pertinenze dalle UI.
In questo modo, l'importo di 100 milioni permetterà di inserire la corretta quota millesimale nella struttura dell'UI. Mentre avendo dissociato le pertinenze, si potrà avere la creazione automatica delle Pertinenze (tipicamente SUB non abitativi quali BOX o Cantine) come Unità immobiliari all'interno del condominio.
Ricorda che, per sua natura, all'interno del file CLPC non sarà associato al SUB nessun proprietario nel caso in cui esso sia una società di capitali o sia privo di codice fiscale, nel software di provenienza (situazioni definite come casi particolari).

    3) il file anagrafico per i software più diffusi

Poichè è possibile su richiesta effettuare anche la verifica dei dati catastali in collegamento con l'Agenzia delle Entrate
ti chiediamo di accertarti che le credenziali di accesso al sito dell'Agenzia delle Entrate siano corrette. E' supportato anche l'utilizzo dello sPID.

Ti guideremo passo passo nella scelta della fonte dati per effettuare l'esportazione finale.

Premi Avanti per continuare
            ";

        // MRDOC
        string cTestoMrDoc = @"
 Importa il file MRDOC (CSV) della verifica anagrafe: contiene unità immobiliari, sub, proprietari e percentuali ricavate dal Catasto. Consigliato nelle nuove acquisizioni per un’importazione rapida e precisa. Dopo la richiesta, il file è scaricabile dall’Area Personale del software. MRDOC esclude la possibilità di caricare il file CLPC.
";

        // CLPC
        string cTestoClpc = @"
Importa il file CLPC – Detrazioni parti comuni (tracciato del tuo gestionale per la comunicazione all’Agenzia delle Entrate). Alternativa a MRDOC quando non disponibile. Crea le Unità Immobiliari e importa le percentuali di possesso in caso di comproprietà, questo permetterà una gestione corretta per la generazione dei fiscali a inizio anno. Prima dell’export dissocia le pertinenze nel tuo software; se manca il CF o il proprietario è una società, l’UI viene creata ma il condomino non può essere associato. Potrai associarlo in un secondo momento all'interno del gestionale dopo aver terminato le importazioni. Tali UI saranno identificabili in quanto come proprietario troverai un'anagrafica simile a questa NON DEFINITO (codice fiscale del proprietario). 
";

        // Testo file anagrafiche
        string cTestoFileAnagrafiche = @"
Se disponi di un file anagrafe proveniente da altri software, prova a caricarlo. 
Cercheremo di ordinare le UI, nel medesimo modo con cui le gestisci attualmente.

Se possibile tramite l'informazione del Subalterno, andremo a inserire le principali informazioni da te precedentemente inserite sull'unità immobiliare (come scala, edificio, interno) mentre tramite il CF inseriremo i contatti all'interno delle anagrafiche recuperate in precedenza.

Qualora non dovessimo trovare collegamenti con un'anagrafica precedente, ad esempio nel caso di un'anagrafica priva di codice fiscale e di un import con file CLPC, essa sarà importata, per permettere la gestione dei contatti o l'associazione all'unità immobiliare.

";

    }
}
