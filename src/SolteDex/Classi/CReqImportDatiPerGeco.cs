using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi.Dati.ImportDatiDaGC;
using System;
using System.Collections.Generic;
using System.Threading;

namespace SolteDex.Classi
{
    /// <summary>
    /// Options and input/output lists for one import toward GECO. Every list starts empty except
    /// AnagraficheUlteriori, which starts null.
    /// </summary>
    public class CReqImportDatiPerGeco
    {
        public CConfigurazioneProfilo Profilo {
            get;
            set;
        }
        /// <summary>
        /// Se true, mostra il browser
        /// </summary>
        public bool MostraBrowser { get; set; } = false;

        /// <summary>
        /// Se valorizzato, il percorso del file da usare per l'import (indipendentemente dal codice fiscale)
        /// </summary>
        public string PercorsoFileClpcMrDoc { get; set; } = "";

        /// <summary>
        /// Cartella dove salvare il file a termine dell'elaborazione
        /// Se vuoto non viene creato o salvato nulla.
        /// </summary>
        public string CartellaDoveSalvareFile { get; set; } = "";

        /// <summary>
        /// Default value is the default token, which never signals cancellation unless the caller
        /// sets one.
        /// </summary>
        public CancellationToken CancellationToken {
            get; set;
        }

        /// <summary>
        /// Null unless the caller sets it.
        /// </summary>
        public IProgress<CProgressoElaborazione> Progress {
            get; set;
        }

        /// <summary>
        /// Tipo di file di partenza: Clpc o MrDoc
        /// </summary>
        public TipoFileCLPC_MRDOC TipoFile { get; set; } = TipoFileCLPC_MRDOC.NonDefinito;

        /// <summary>
        /// Se valorizzato, tipo di software da cui importare le anagrafiche dei condomini
        /// </summary>
        public SoftwareImportAnagraficheEnum TipoFileAna { get; set; } = SoftwareImportAnagraficheEnum.NonDefinito;
        /// <summary>
        /// Se valorizzato, il percorso del file dei comuni (CComuneGeco.PercorsoFileComuni)
        /// </summary>
        public string PercorsoFileComuni { get; set; } = "";

        /// <summary>
        /// True for any non-empty path, including one made only of whitespace; the file's existence
        /// is not checked.
        /// </summary>
        public bool OkFile_MrDoc_Clpc {
            get {
                return !string.IsNullOrEmpty(PercorsoFileClpcMrDoc);
            }
        }

        /// <summary>
        /// Se false non verranno effettuate le verifiche sul Catasto tramite l'Agenzia delle Entrate
        /// </summary>
        public bool EffettuaVerificheCatastoAdE { get; set; } = true;

        /// <summary>
        /// Checks for null first because AnagraficheUlteriori defaults to null rather than an empty
        /// list.
        /// </summary>
        public bool PresenzaAnagrafiche {
            get {
                return AnagraficheUlteriori != null && AnagraficheUlteriori.Count > 0;
            }
        }

        /// <summary>
        /// Se true vengono anche create anagrafiche 'vuote' (Senza dati) anche per i nomi 'x' Marito e 'y' Moglie
        /// tenendo conto del fatto che i campi di tali anagrafiche, nel formato del file CSV per GECO, hanno data molto maggiorni rispetto ad altri
        /// </summary>
        public bool CreaAncheAnagraficheMaritoMoglie { get; set; } = false;

        /// <summary>
        /// Se true vengono create evenutali anagrafiche senza 'Codice Fiscale' di taluni condomini
        /// </summary>
        public bool CreaAnagraficheSenzaCF { get; set; } = false;


        /// <summary>
        /// Anagrafiche (importate da altri software) che NON sono riuscito ad importare da ADE
        /// </summary>
        public List<CNominativoCSV> AnagraficheUlteriori { get; set; } = null;

        /// <summary>
        /// Condomini importati da file CLPC o MrDoc
        /// </summary>
        public List<CCondominioCSV> Condomini { get; set; } = new List<CCondominioCSV>();

        /// <summary>
        /// Righe del file MRDOC
        /// </summary>
        public List<CRigaDettaglioExcelMrDoc> DatiMrDoc { get; set; } = new List<CRigaDettaglioExcelMrDoc>();

        /// <summary>
        /// Coordinate Bancario da sostituire (se attivo specifico checkbox)
        /// </summary>
        public List<CCoordinateBancarieCSV> CoordinateBancarieCondondominio { get; set; } = new List<CCoordinateBancarieCSV>();

        public List<CCompletaDatiCatastali> CompletamentoDatiCatastali { get; set; } = new List<CCompletaDatiCatastali>();

        public List<CCondomininioTabelleMillesimali> TabelleMillesimali { get; set; } = new List<CCondomininioTabelleMillesimali>();

        public List<CPianoDeiContiCSV> PianoDeiConti { get; set; } = new List<CPianoDeiContiCSV>();

        public List<CEsercizioCSV> Esercizi { get; set; } = new List<CEsercizioCSV>();

        public List<CUnitaImmobiliareCSV> UnitaImmobiliari { get; set; } = new List<CUnitaImmobiliareCSV>();

        public CReqImportDatiPerGeco()
        {
        }
    }
}
