using System;
using System.Collections.Generic;
using System.Linq;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi;
using TestScrapingLauncher.Classi.TracciatiFiles;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    /// <summary>
    /// State shared by the pages of the CSV export wizard. Every collection and choice object
    /// starts non-null, so pages can read or add to them without checking first.
    /// </summary>
    public class CStatoExportCsv : CWizardState
    {
        // Indicatore : se rilevati subalterni non univoci (esempio: 2 unita con stesso nome ma comune o cat. diversa) la presenza e' dovuta a bug 2.2.0 dove lo scambio
        // tra MILLESIMI_GENERALI e CONSUMI era automatica.
        public bool SubalterniNonUnivoci { get; set; } = false;

        #region Metodi 

        /// <summary>
        /// Estrae tutte le coordinare catastali e elimina i doppioni, viene usata per 
        /// sfruttare un vecchio codice in GECO per la verifica dei dati catastali su AdE.
        /// </summary>
        /// <returns></returns>
        public List<CCoordinateCatasto> EstraiCoordinateCatastaliDistinte()
        {
            // The setter is public, so the list can be set to null. In that case an empty list is
            // returned instead of throwing.
            if (UnitaImmobiliariDaFileFiscale == null)
                return new List<CCoordinateCatasto>();

            // Fields are trimmed and null becomes "" before Distinct, so " 12", "12" and null
            // versus "" do not count as different coordinates. Distinct still depends on how
            // CCoordinateCatasto defines equality. Sorting compares text, not numbers: foglio "10"
            // comes before "2".
            return UnitaImmobiliariDaFileFiscale
                .ToList()                                    // crea copia sicura (IEnumerable → List)
                .Select(ui => new CCoordinateCatasto()
                {
                    sezione = ui.sezione?.Trim() ?? "",
                    foglio = ui.foglio?.Trim() ?? "",
                    particella = ui.particella?.Trim() ?? "",
                    est_particella = ui.est_particella?.Trim() ?? "",
                })
                .Distinct()
                .OrderBy(x => x.sezione)
                .ThenBy(x => x.foglio)
                .ThenBy(x => x.particella)
                .ThenBy(x => x.est_particella)
                .ToList();
        }
        #endregion

        #region Dati 

        /// <summary>
        /// Each choice object sets its own list of accepted file layouts in its constructor, so a
        /// replaced instance brings its own list.
        /// </summary>
        public CSceltaProfilo SceltaProfilo { get; set; } = new CSceltaProfilo();
        public CSceltaFileClpc SceltaFileClpc { get; set; } = new CSceltaFileClpc();
        public CSceltaFileMrDoc SceltaFileMrDoc { get; set; } = new CSceltaFileMrDoc();
        public CSceltaFileAnagrafica SceltaFileAnagrafica { get; set; } = new CSceltaFileAnagrafica();
        public CSceltaFileAnagrafica2 SceltaFileAnagrafica2 { get; set; } = new CSceltaFileAnagrafica2();
        public CSceltaFileMillesimi SceltaFileMillesimi { get; set; } = new CSceltaFileMillesimi();
        public CSceltaFilePianoDeiConti SceltaFilePianoDeiConti { get; set; } = new CSceltaFilePianoDeiConti();
        public CSceltaFileArchivioCompleto SceltaFileArchivioCompleto { get; set; } = new CSceltaFileArchivioCompleto();

        public COpzioniExportCsv Opzioni { get; set; } = new COpzioniExportCsv();


        public CSceltaCartella SceltaCartella { get; set; } = new CSceltaCartella();


        //Output
        public CCondominioCSV Condominio { get; set; } = new CCondominioCSV();
        public List<CNominativoCSV> AnagraficheLette { get; set; } = new List<CNominativoCSV>();

        // Proprietà pubbliche dello stato del wizard
        public List<CEdificioScala> GruppiDistintiEdificiScale { get; set; } = new List<CEdificioScala>();
        /// <summary>
        /// Source for EstraiCoordinateCatastaliDistinte.
        /// </summary>
        public List<CUnitaImmobiliareCSV> UnitaImmobiliariDaFileFiscale { get; set; } = new List<CUnitaImmobiliareCSV>();
        public List<CEsercizioCSV> Esercizi { get; set; } = new List<CEsercizioCSV>();
        public List<CCondomininioTabelleMillesimali> TabelleMillesimali { get; set; } = new List<CCondomininioTabelleMillesimali>();
        public List<CPianoDeiContiCSV> PianoDeiConti { get; set; } = new List<CPianoDeiContiCSV>();

        #endregion


        /// <summary>
        /// Usata come stringa statica perche poi magari si vuol far partire un
        /// secondo caso e non voglio che sul secondo ci sia il messaggio di default con l'utlimo caricato in precedenza
        /// </summary>
        public static string UltimaCartellaDestScelta { get; set; } = ""; 
        /// <summary>
        /// Usata come stringa statica perche poi magari si vuol far partire un
        /// secondo caso e non voglio che sul secondo ci sia il messaggio di default con l'utlimo caricato in precedenza
        /// </summary>
        public static string UltimoProfiloScelto { get; set; } = ""; 

    }

    /// <summary>
    /// Defaults: husband/wife records are not created, the AdE cadastral check runs, and records
    /// are created even when the CF is empty.
    /// </summary>
    public class COpzioniExportCsv
    {
        public bool CreaAncheAnagraficheMaritoMoglie { get; set; } = false;
        public bool EseguireVerificaCatastoAdE { get; set; } = true;
        public bool CreaAnagraficheAncheSeCfVuoto { get; set; } = true;
    }

    public class CSceltaCartella
    {
        public string Path { get; set; } = "";
        public string ErroriAvvisi { get; set; } = "";

    }



    #region Tipi di pagine di scelte di file

    /// <summary>
    /// Accepts several layouts for the first registry file. CSceltaFileAnagrafica2 accepts only
    /// CFilePersoneMillesimo2.
    /// </summary>
    public class CSceltaFileAnagrafica : CSceltaFile
    {
        public CSceltaFileAnagrafica()
        {
            this.TracciatiFilesAmmessi = new List<CTracciatoFileBase>()
            {
                new CFileAnagraficheDanea1(),
                new CFileAnagraficheDanea2(),
                new CFileAnagraficheBrainWare(),
                new CFilePersoneMillesimo1()
            };
        }
    }
    public class CSceltaFileAnagrafica2 : CSceltaFile
    {
        public CSceltaFileAnagrafica2()
        {
            this.TracciatiFilesAmmessi = new List<CTracciatoFileBase>()
            {
                new CFilePersoneMillesimo2(),
            };
        }
    }

    public class CSceltaFileClpc : CSceltaFile
    {
        public CSceltaFileClpc()
        {
            this.TracciatiFilesAmmessi = new List<CTracciatoFileBase>()
            {
              new CFileCLPC()
            };
        }
    }

    public class CSceltaFileMillesimi : CSceltaFile
    {
        public CSceltaFileMillesimi()
        {
            this.TracciatiFilesAmmessi = new List<CTracciatoFileBase>()
            {
                new CFileMillesimiDanea1(),
                new CFileMillesimiMillesimo(),
                new CFileMillesimiBrainware(),
            };
        }
    }

    public class CSceltaFilePianoDeiConti : CSceltaFile
    {
        public CSceltaFilePianoDeiConti()
        {
            this.TracciatiFilesAmmessi = new List<CTracciatoFileBase>()
            {
              new CPianoDeiContiMillesimo(),
            };
        }
    }

    public class CSceltaFileArchivioCompleto : CSceltaFile
    {
        public CSceltaFileArchivioCompleto()
        {
            this.TracciatiFilesAmmessi = new List<CTracciatoFileBase>()
            {
              new TestScrapingLauncher.Classi.TracciatiFiles.CArchivioCompletoGesCon(),
              new TestScrapingLauncher.Classi.TracciatiFiles.CArchivioCompletoWStabi(),
            };
            // The default year is the one before the local clock's current year. A run during year
            // N proposes N-1.
            this.Anno = DateTime.Now.Year - 1;
        }
    }
    public class CSceltaFileMrDoc : CSceltaFile
    {
        public CSceltaFileMrDoc()
        {
            this.TracciatiFilesAmmessi = new List<CTracciatoFileBase>()
            {
              new TestScrapingLauncher.Classi.TracciatiFiles.CFileMrDoc(),
            };
        }
    }
    #endregion

}
