/*
 * Hosts a WinForms control that searches stored electronic invoices by number, parties, direction,
 * date kind and date range, and lists them in a Telerik grid with buttons that open the XML, a PDF
 * preview or the attachments. MostraForm is the entry point. It stores the profile and the DURC
 * flag, applies optional filter presets, builds the grid columns, loads and binds the data, then
 * awaits the panel and returns the rows selected when it closed with OK. Search, delete and reload
 * all run CaricaDatiDalDb followed by EffettuaDataBinding, which replace _lstFatture and rebind
 * the grid. The profile must be set by MostraForm before any load, because the filter reads its
 * codice_licenza.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Export;
using Telerik.WinControls.Layouts;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using static System.Net.WebRequestMethods;
using File = System.IO.File;
using Application = System.Windows.Forms.Application;
using SolteDex;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Xml.Linq;
using TestScrapingLauncher.Forms;
using System.Xml;
using SolteDex.Classi.Dati;

namespace TestScrapingLauncher
{
    public partial class UcConsultazioneFatture : UcBase
    {

        /// <summary>
        /// Result of the last load. Each CaricaDatiDalDb call replaces it rather than appending to
        /// it, and it stays an empty list when the storage query fails.
        /// </summary>
        private List<CDatiFattura> _lstFatture;
        /// <summary>
        /// Set only by MostraForm. CaricaDatiDalDb reads codice_licenza from it, so MostraForm has
        /// to run before any search or reload.
        /// </summary>
        private CConfigurazioneProfilo _profilo;
        /// <summary>
        /// Decides whether ConfiguraGrid adds the Stato Durc column and whether the two DURC
        /// buttons are shown. MostraForm sets it before either of those runs.
        /// </summary>
        private bool _gestioneDurc = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem dimensioniColonneToolStripMenuItem;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitolo;
        private Telerik.WinControls.UI.RadButton cmdSelTutti;
        private Telerik.WinControls.UI.RadButton cmdNuovo;
        private Telerik.WinControls.UI.RadButton cmdElimina;
        private Telerik.WinControls.UI.RadButton cmdVerifica;
        private Telerik.WinControls.UI.RadButton cmdAnnulla;
        private Telerik.WinControls.UI.RadButton cmdSalva;
        private System.Windows.Forms.ToolStripMenuItem apriPdfToolStripMenuItem;
        private System.Windows.Forms.FlowLayoutPanel flowBottoni;
        private Telerik.WinControls.UI.RadButton cmdRichiediDurc;
        private Telerik.WinControls.UI.RadButton cmdDownloadDurc;
        private Telerik.WinControls.UI.RadGridView grdDati;
        private Telerik.WinControls.UI.RadDateTimePicker dtpAllaData;
        private Telerik.WinControls.UI.RadDateTimePicker dtpDallaData;
        private Telerik.WinControls.UI.RadButton cmdCerca;
        private Telerik.WinControls.UI.RadTextBox txtNumeroFattura;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Telerik.WinControls.UI.RadLabel radLabel4;
        private Telerik.WinControls.UI.RadLabel radLabel5;
        private Telerik.WinControls.UI.RadTextBox txtCedentePrestatore;
        private Telerik.WinControls.UI.RadTextBox txtCessionarioCommittente;
        private Telerik.WinControls.UI.RadButton cmdEsporta;
        /// <summary>
        /// Bound in Inizializzazioni to the codes "" (all), E and R. The selected code becomes the
        /// EmesseRicevute filter.
        /// </summary>
        private Telerik.WinControls.UI.RadDropDownList cmbEmesseRicevute;
        private Telerik.WinControls.UI.RadLabel radLabel6;
        /// <summary>
        /// The codes E, R and D choose which invoice date the from/to range applies to. MostraForm
        /// can preselect one through pTipoDataFiltro.
        /// </summary>
        private Telerik.WinControls.UI.RadDropDownList cmbTipoData;
        private Telerik.WinControls.UI.RadLabel radLabel7;

        /// <summary>
        /// Operation kind received from the host. MostraForm uses it to look up the header icon.
        /// </summary>
        private OperazioniDisponibiliEnum _operazione { get; set; }

        /// <summary>
        /// Base title without the row count. AggiornaTitolo builds the displayed text from it.
        /// </summary>
        public string Titolo { get; set; } = "Archivio fatture elettroniche";

        /// <summary>
        /// Holds the invoices that were selected before a rebind, so that EffettuaDataBinding can
        /// reselect them once the new data source is in place.
        /// </summary>
        private List<CDatiFattura> _listaSelezionati { get; set; } = new List<CDatiFattura>();

        /// <summary>
        /// Used by the host form. It keeps the operation kind for the icon lookup, then builds the
        /// UI.
        /// </summary>
        public UcConsultazioneFatture(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, Object pPadre)
        : base(pForm, pOperazione, pPadre)
        {
            _operazione = pOperazione;
            Inizializzazioni();
        }

        /// <summary>
        /// Leaves _operazione at the enum's default value.
        /// </summary>
        public UcConsultazioneFatture()
        : base()
        {
            Inizializzazioni();
        }

        const string TITOLO_DEFAULT = "Archivio fatture elettroniche";

        /// <summary>
        /// Builds the controls and sets the static UI state shared by both constructors: the title,
        /// the button roles, the date pickers defaulting to the last month up to now, and the two
        /// combo data sources.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();

            // No data is bound yet, so AggiornaTitolo sees zero rows and the title is shown
            // without a count.
            ImpostaTitolo(TITOLO_DEFAULT);

            cmdSelTutti.Click += CmdSelTutti_Click;

            //Il pulsante salva in questo contesto serve a chiudere in caso di aggiunta infatti non modifica dati
            cmdSalva.DialogResult = DialogResult.OK;
            cmdSalva.Text = "Chiudi";

            //Il pulsante salva in questo contesto serve a chiudere e tornare a video senza salvare le modifiche
            cmdVerifica.DialogResult = DialogResult.OK;

            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;

            lblTitoloOperazione.Text = TITOLO_DEFAULT;

            // Collapsed rather than hidden, so the New button takes no space in the button bar.
            cmdNuovo.ButtonElement.Visibility = ElementVisibility.Collapsed;


            // Applica il formato a RadDateTimePicker
            dtpDallaData.Configura("dd/MM/yyyy");
            dtpAllaData.Configura("dd/MM/yyyy");

            // The default range runs from one month ago up to now. CaricaDatiDalDb later stretches
            // the end to the last tick of its day.
            dtpDallaData.Value = DateTime.Now.AddMonths(-1);
            dtpAllaData.Value = DateTime.Now;

            cmdEsporta.Click += CmdEsporta_Click;

            // DropDownList style stops free typing, so the user can only pick the listed entries
            // and SelectedValue carries one of their codes.
            cmbEmesseRicevute.DropDownStyle = RadDropDownStyle.DropDownList;
            cmbTipoData.DropDownStyle = RadDropDownStyle.DropDownList;

            // The empty code means no direction filter. Index 0 makes it the default.
            List<COggettoPerCombo> lstEmesseRicevute = new List<COggettoPerCombo>
            {
                new COggettoPerCombo { Codice = "", Descrizione = "Tutte" },
                new COggettoPerCombo { Codice = "E", Descrizione = "Emesse" },
                new COggettoPerCombo { Codice = "R", Descrizione = "Ricevute" }
            };

            cmbEmesseRicevute.DataSource = lstEmesseRicevute;
            cmbEmesseRicevute.DisplayMember = "Descrizione";
            cmbEmesseRicevute.ValueMember = "Codice";
            cmbEmesseRicevute.SelectedIndex = 0;

            // Index 0 makes the issue date the default date kind, which matches the "E" fallback
            // in CaricaDatiDalDb.
            List<COggettoPerCombo> lstTipoData = new List<COggettoPerCombo>
            {
                new COggettoPerCombo { Codice = "E", Descrizione = "Data emissione" },
                new COggettoPerCombo { Codice = "R", Descrizione = "Data ricezione" },
                new COggettoPerCombo { Codice = "D", Descrizione = "Data download" }
            };

            cmbTipoData.DataSource = lstTipoData;
            cmbTipoData.DisplayMember = "Descrizione";
            cmbTipoData.ValueMember = "Codice";
            cmbTipoData.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the control in the host's rendering zone and returns the invoices whose rows were
        /// selected when it closed with OK, or an empty list otherwise. The optional arguments
        /// preset the date kind and the range before the first load.
        /// </summary>
        public async Task<List<CDatiFattura>> MostraForm(CConfigurazioneProfilo pProfilo, bool pGestioneDurc = false, string pTipoDataFiltro = "", DateTime? pDataDa = null, DateTime? pDataA = null)
        {
            _profilo = pProfilo;
            _gestioneDurc = pGestioneDurc;

            List<CDatiFattura> risultato = new List<CDatiFattura>();

            // An empty string keeps the default "Data emissione" selection.
            if (pTipoDataFiltro != "")
            {
                cmbTipoData.SelectedValue = pTipoDataFiltro;
            }
            if (pDataDa != null)
            {
                dtpDallaData.Value = (DateTime)pDataDa;
            }
            if (pDataA != null)
            {
                // Widens the end to the last tick of that day. A pDataA at midnight plus one day,
                // minus one tick, gives 23:59:59.9999999 on the same day.
                dtpAllaData.Value = ((DateTime)pDataA).AddDays(1).AddTicks(-1);
            }

            RadSvgImage icona = formRef.GetIconaNomeOperazione(_operazione).Item1;
            picIconaOperazione.SvgImage = icona;

            // Must run after _gestioneDurc is assigned, because the column set depends on it.
            ConfiguraGrid();

            // The first load uses the filter values now held by the controls, including any
            // presets applied above.
            await CaricaDatiDalDb();
            EffettuaDataBinding(true);

            cmdSelTutti.Enabled = true;
            cmdDownloadDurc.ButtonElement.Visibility = _gestioneDurc == true ? ElementVisibility.Visible : ElementVisibility.Collapsed;
            cmdRichiediDurc.ButtonElement.Visibility = _gestioneDurc == true ? ElementVisibility.Visible : ElementVisibility.Collapsed;

            // Returns only when the panel closes. Selected rows are collected only on OK, so any
            // other result returns the empty list.
            if (await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK)
            {
                // Aggregate is used here as a loop: each selected row's bound invoice is added to
                // risultato, and rows without a CDatiFattura are skipped.
                grdDati.SelectedRows.Aggregate(risultato, (current, row) => {
                    var item = row.DataBoundItem as CDatiFattura;
                    if (item != null)
                    {
                        risultato.Add(item);
                    }
                    return current;
                });
            }

            return risultato;
        }

        /// <summary>
        /// Rebinds the grid to _lstFatture and refreshes the counted title. With pMantieniSelezione
        /// true, it first records the invoices in the selected rows and, after binding, reselects
        /// each row whose bound item is in _listaSelezionati. The match uses the items' Equals
        /// through List.Contains.
        /// </summary>
        private void EffettuaDataBinding(bool pMantieniSelezione)
        {
            if (pMantieniSelezione == true)
            {
                grdDati.SelectedRows.Aggregate(_listaSelezionati, (current, row) => {
                    var item = row.DataBoundItem as CDatiFattura;
                    if (item != null)
                    {
                        _listaSelezionati.Add(item);
                    }
                    return current;
                });
            }

            // Clearing the source first makes the next assignment a real rebind, even when
            // _lstFatture is the same list reference as before.
            grdDati.DataSource = null;
            grdDati.DataSource = _lstFatture;
            AggiornaTitolo();

            OrdinaLeColonne();

            //Mantiene la selezione se richiesto
            if (pMantieniSelezione == true)
            {
                foreach (var row in grdDati.Rows)
                {
                    var item = row.DataBoundItem as CDatiFattura;
                    if (item != null && _listaSelezionati.Contains(item))
                    {
                        row.IsSelected = true;
                    }
                }
            }

            OrdinaPerNome();
            AggiornaTitolo();
        }

        private void OrdinaLeColonne()
        {
        }

        protected override void OnAfterShown()
        {

        }

        /// <summary>
        /// Rebuilds every column from scratch on each call and reattaches the grid event handlers.
        /// Columns bind by FieldName to CDatiFattura properties. The three command columns hold the
        /// file actions handled in grdDati_CommandCellClick.
        /// </summary>
        private void ConfiguraGrid()
        {
            this.grdDati.MultiSelect = true;
            this.grdDati.EnableHotTracking = true;

            this.grdDati.SelectionMode = GridViewSelectionMode.FullRowSelect;

            // With checkbox-only selection, clicking a cell or a command button does not change
            // which rows MostraForm returns.
            this.grdDati.ShowSelectColumn = true;

            // Configura la selezione tramite checkbox
            this.grdDati.MasterTemplate.UseCheckboxRowSelectionOnly = true;

            // The grid is read-only: rows cannot be added, edited or deleted in place. Deletion
            // goes through cmdElimina_Click.
            grdDati.AllowAddNewRow = false;
            grdDati.AllowColumnChooser = true;
            grdDati.AllowDeleteRow = false;
            grdDati.AllowEditRow = false;

            //La configurazione delle colonne viene fatta al volo poichè si vuol gestire il numero di colonne ed i nomi

            grdDati.Columns.Clear();

            if (_gestioneDurc == true)
            {
                // Added only in DURC mode, and first, so it becomes the leftmost column.
                grdDati.Columns.Add(new GridViewTextBoxColumn("InfoDurc") { HeaderText = "Stato Durc", Width = 100 });
            }
            grdDati.Columns.Add(new GridViewTextBoxColumn("EmessaRicevutaDescrizione") { HeaderText = "Emessa / Ricevuta", Width = 80});
            // The FieldName values of the command columns are the keys that GrdDati_CellFormatting
            // and grdDati_CommandCellClick switch on. Changing one here means changing it there
            // too.
            grdDati.Columns.Add(new GridViewCommandColumn() { Name = "XmlButton", FieldName = "PercorsoFileXmlScaricato", HeaderText = "Xml", Width = 70, DefaultText= "Xml..", UseDefaultText = true });
            grdDati.Columns.Add(new GridViewCommandColumn() { Name = "PdfPreviewButton",  FieldName = "PercorsoFilePdfScaricato", HeaderText = "Pdf anteprima", Width = 70, DefaultText = "Pdf..", UseDefaultText = true });
            // HaAllegati is a boolean. Its value only enables the button, and UseDefaultText keeps
            // the caption at File...
            grdDati.Columns.Add(new GridViewCommandColumn() { Name = "PdfCortesiaButton", FieldName = "HaAllegati", HeaderText = "Allegato", Width = 120, DefaultText = "File..", UseDefaultText = true });
            grdDati.Columns.Add(new GridViewTextBoxColumn("TipoDocumento") { HeaderText = "Tipo documento", Width = 80});
            grdDati.Columns.Add(new GridViewTextBoxColumn("NumeroFattura") { HeaderText = "Numero documento", Width = 100 });
            grdDati.Columns.Add(new GridViewDateTimeColumn("DataEmissione") { HeaderText = "Data emissione", Width = 117, FormatString = "{0:dd/MM/yyyy}" });
            grdDati.Columns.Add(new GridViewTextBoxColumn("RagSocCedentePrestatore") { HeaderText = "Cedente/Prestatore", Width = 270 });
            grdDati.Columns.Add(new GridViewTextBoxColumn("IdCedentePrestatore") { HeaderText = "Id Cedente/Prestatore", Width = 120 });
            grdDati.Columns.Add(new GridViewTextBoxColumn("RagSocCessionarioCommittente") { HeaderText = "Cessionario/Committente", Width = 200 });
            grdDati.Columns.Add(new GridViewTextBoxColumn("IdCessionarioCommittente") { HeaderText = "Id Cessionario/Committente", Width = 120 });
            grdDati.Columns.Add(new GridViewDecimalColumn("Imponibile") { HeaderText = "Imponibile", Width = 91 });
            grdDati.Columns.Add(new GridViewDecimalColumn("Imposta") { HeaderText = "Imposta", Width = 91 });
            grdDati.Columns.Add(new GridViewDecimalColumn("TotaleFattura") { HeaderText = "Totale", Width = 91 });
            grdDati.Columns.Add(new GridViewDateTimeColumn("DataRicezione") { HeaderText = "Data ricezione", Width = 110 });
            grdDati.Columns.Add(new GridViewTextBoxColumn("SdiFile") { HeaderText = "Sdi file", Width = 106 });
            grdDati.Columns.Add(new GridViewCheckBoxColumn("InConservazioneSuServer") { HeaderText = "In conservazione sui ns. server", WrapText = true });
            grdDati.Columns.Add(new GridViewDateTimeColumn("DataDownload") { HeaderText = "Data download", Width = 117, FormatString = "{0:dd/MM/yyyy}" });

            // Gestisce l'evento CommandCellClick
            this.grdDati.CommandCellClick -= new Telerik.WinControls.UI.CommandCellClickEventHandler(this.grdDati_CommandCellClick);
            this.grdDati.CommandCellClick += new Telerik.WinControls.UI.CommandCellClickEventHandler(this.grdDati_CommandCellClick);

            // Each handler is removed before it is added, so repeated ConfiguraGrid calls leave a
            // single subscription instead of firing the handler several times.
            this.grdDati.CellFormatting -= new CellFormattingEventHandler(GrdDati_CellFormatting);
            this.grdDati.CellFormatting += new CellFormattingEventHandler(GrdDati_CellFormatting);

            this.grdDati.CellDoubleClick -= new GridViewCellEventHandler(this.GrdDati_CellDoubleClick);
            this.grdDati.CellDoubleClick += new GridViewCellEventHandler(this.GrdDati_CellDoubleClick);
        }

        /// <summary>
        /// Double-clicking any cell of an invoice row checks that the recorded XML path still
        /// exists on disk and, if it does, opens the file explorer on it. Otherwise it warns and
        /// stops. Rows without a bound invoice are ignored.
        /// </summary>
        private void GrdDati_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            var row = e.Row;
            var item = row.DataBoundItem as CDatiFattura;

            if (item != null)
            {
                if (!File.Exists(item.PercorsoFileXmlScaricato))
                {
                    CUtility.CaronteMessageBox("Il file xml non è più presente in\n\n" + item.PercorsoFileXmlScaricato + "\n\nProbabilmente è stato eliminato.", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                CUtility.ApriEsploraRisorseSuFile(item.PercorsoFileXmlScaricato, true);
            }
        }

        /// <summary>
        /// Runs for every cell element as the grid paints it. Telerik reuses cell elements across
        /// rows, so Enabled is assigned on every pass rather than only switched off.
        /// </summary>
        private void GrdDati_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            var dato = e.Row.DataBoundItem as CDatiFattura;

            if (dato == null) return;

            if (e.CellElement is GridHeaderCellElement)
            {
                e.CellElement.TextWrap = true;
            }

            // The return after each command-column branch keeps the date formatting below from
            // touching these cells.
            if (e.Column.FieldName == "PercorsoFilePdfScaricato" || e.Column.FieldName == "PercorsoFileXmlScaricato")
            {
                if (e.CellElement is GridCommandCellElement cellElement)
                {
                    cellElement.Enabled = !string.IsNullOrEmpty(dato.PercorsoFileXmlScaricato); // se il path è vuoto, disabilita il bottone.
                }
                return;
            }

            if (e.Column.FieldName == "HaAllegati")
            {
                if (e.CellElement is GridCommandCellElement cellElement)
                {
                    cellElement.Enabled = dato.HaAllegati;
                }
                return;
            }

            // The text from TryFormatFatturaDate replaces the column's FormatString output, so
            // DataDownload shows seconds even though its format string is dd/MM/yyyy.
            if (e.CellElement is GridDateTimeCellElement cell)
            {
                if (TryFormatFatturaDate(e.Column.FieldName!, dato, out var formatted))
                {
                    cell.Text = formatted;
                }
            }
        }

        /// <summary>
        /// Maps a date column name to the invoice's value and renders it: the issue date as
        /// dd/MM/yyyy, the reception and download dates with HH:mm:ss. It returns true in every
        /// case, so the caller always applies formatted.
        /// </summary>
        private static bool TryFormatFatturaDate(string fieldName, CDatiFattura fattura, out string formatted)
        {
            formatted = "";

            DateTime? value = fieldName switch
            {
                "DataEmissione" => fattura.DataEmissione,
                "DataRicezione" => fattura.DataRicezione,
                "DataDownload" => fattura.DataDownload,
                _ => null
            };

            // A null value, DateTime.MinValue or an unknown field name leaves formatted empty, so
            // the cell is blank instead of showing the minimum date.
            if (value == null || value == DateTime.MinValue) return true;

            formatted = fieldName switch
            {
                "DataEmissione" => value.Value.ToString("dd/MM/yyyy"),
                "DataRicezione" => value.Value.ToString("dd/MM/yyyy HH:mm:ss"),
                "DataDownload" => value.Value.ToString("dd/MM/yyyy HH:mm:ss"),
                _ => ""
            };

            return true;
        }

        /// <summary>
        /// Dispatches on the clicked column's FieldName. For PDF and XML, it asks the storage to
        /// write the invoice's file into the temp folder, then opens it with the associated
        /// program. For attachments, it hands off to EstraiEVisualizzaAllegatiXml. A failed storage
        /// result shows its descrizione and stops before anything is opened.
        /// </summary>
        private async void grdDati_CommandCellClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {

            var row = e.Row;
            var item = row.DataBoundItem as CDatiFattura;
            if (item == null) return;

            if (e.Column.FieldName == "PercorsoFilePdfScaricato")
            {
                MelreRenDLL.Classi.Dati.IFatturaStorage fatturaStorage = new CLiteDB();
                // The temp name depends only on NomeFileFattura, so repeated clicks on the same
                // invoice target the same path.
                var nomeFileTemp = Path.Combine(Path.GetTempPath(), item.NomeFileFattura + ".pdf");
                var esito = await fatturaStorage.GetFilePdfFattura(item, nomeFileTemp);
                if (!esito.IsOk)
                {
                    CUtility.CaronteMessageBox("Errore durante il recupero del file PDF: " + esito.descrizione, "Errore recupero PDF", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                CUtility.ApriFileConProgrammaAssociato(nomeFileTemp);

            }
            else if (e.Column.FieldName == "PercorsoFileXmlScaricato")
            {
                MelreRenDLL.Classi.Dati.IFatturaStorage fatturaStorage = new CLiteDB();
                var nomeFileTemp = Path.Combine(Path.GetTempPath(), item.NomeFileFattura + ".xml");
                var esito = await fatturaStorage.GetFileXmlFattura(item, nomeFileTemp);

                if (!esito.IsOk)
                {
                    CUtility.CaronteMessageBox("Errore durante il recupero del file XML: " + esito.descrizione, "Errore recupero XML", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                CUtility.ApriFileConProgrammaAssociato(nomeFileTemp);
            }
            else if (e.Column.FieldName == "HaAllegati")
            {
                await EstraiEVisualizzaAllegatiXml(item);

            }
        }

        /// <summary>
        /// Fetches the invoice XML into the temp folder, parses it with CDatiFatturaADE, and writes
        /// its embedded attachments into a temp subfolder named after NomeFileFattura. Each
        /// failure, and the no-attachment case, shows a message and returns false. True means a
        /// file or the folder was opened.
        /// </summary>
        private static async Task<bool> EstraiEVisualizzaAllegatiXml(CDatiFattura fattura)
        {
            MelreRenDLL.Classi.Dati.IFatturaStorage fatturaStorage = new CLiteDB();
            var nomeFileXMLTemp = Path.Combine(Path.GetTempPath(), fattura.NomeFileFattura + ".xml");
            
            var esito = await fatturaStorage.GetFileXmlFattura(fattura, nomeFileXMLTemp);

            if (!esito.IsOk)
            {
                CUtility.CaronteMessageBox("Errore durante il recupero del file XML: " + esito.descrizione, "Errore recupero XML", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // A null NomeFileFattura combines to the temp directory itself, so the attachments
            // would be written straight into it.
            var pathCartellaFileUnzippati = Path.Combine(Path.GetTempPath(), fattura.NomeFileFattura ?? "");
            if (!Directory.Exists(pathCartellaFileUnzippati))
            {
                Directory.CreateDirectory(pathCartellaFileUnzippati);
            }

            var esitoDati = CDatiFatturaADE.LeggiDatiFatturaDaFileXML(nomeFileXMLTemp);
            if (!esitoDati.IsOk)
            {
                CUtility.CaronteMessageBox("Errore durante il parsing del file xml " + nomeFileXMLTemp + " dettaglio errore: " + esitoDati.descrizione, "Errore parsing file xml", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            var dati = esitoDati.datoAggiuntivo;

            // Checked before extraction, so an invoice without attachments gets an informational
            // message rather than an empty folder.
            if (dati.Allegati == null || dati.Allegati.Count == 0)
            {
                CUtility.CaronteMessageBox("Nessun allegato trovato nella fattura.", "Nessun allegato", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            var esitoAllegati = dati.EstraiAllegatiXml(pathCartellaFileUnzippati);

            if (!esitoAllegati.IsOk)
            {
                CUtility.CaronteMessageBox("Errore durante l'estrazione degli allegati: " + esitoAllegati.descrizione, "Errore estrazione allegati", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // One attachment is opened directly with its associated program. Two or more open the
            // folder in the file explorer instead.
            if (dati.Allegati.Count == 1)
            {
                CUtility.ApriFileConProgrammaAssociato(Path.Combine(pathCartellaFileUnzippati, dati.Allegati[0].Nome));
            }
            else
            {
                CUtility.ApriCartellaExploraRisorse(pathCartellaFileUnzippati);
            }
            return true;
        }

        /// <summary>
        /// Nothing here needs validating, so closing is always allowed.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            return true;
        }

        /// <summary>
        /// Validazione returns true here, so this goes straight to ChiudiOK.
        /// </summary>
        private async void cmdSalva_Click(object sender, EventArgs e)
        {

            if (Validazione() == false)
            {
                return;
            }

            await ChiudiOK();

        }

        private async void cmdAnnulla_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();
        }

        /// <summary>
        /// Toggles between select-all and clear, using the button's Tag as state. A null Tag counts
        /// as false, so the first click selects every row, the second clears them, and so on.
        /// </summary>
        private void CmdSelTutti_Click(object sender, EventArgs e)
        {

            if (cmdSelTutti.Tag == null)
            {
                cmdSelTutti.Tag = false;
            }

            cmdSelTutti.Tag = !(bool)cmdSelTutti.Tag;
            SelezionaDeselezionaTutti((bool)cmdSelTutti.Tag);

        }

        /// <summary>
        /// Public, so the host can drive the same selection. It does not update cmdSelTutti.Tag, so
        /// the next button click flips from the stored state, not from this call.
        /// </summary>
        public void SelezionaDeselezionaTutti(bool pSeleziona)
        {
            if (pSeleziona)
            {
                grdDati.SelectAll();
            }
            else
            {
                grdDati.ClearSelection();
            }
        }

        private void OrdinaPerNome()
        {
        }

        /// <summary>
        /// Stores the base title and shows it on the control and the label, then lets
        /// AggiornaTitolo add the row count if rows are loaded.
        /// </summary>
        private void ImpostaTitolo(string pTitolo)
        {
            Titolo = pTitolo;
            this.Text = Titolo;
            lblTitolo.Text = this.Text;
            AggiornaTitolo();
        }

        /// <summary>
        /// Appends the grid row count: 12 rows give "Archivio fatture elettroniche (12)". With zero
        /// rows it changes nothing, so the text keeps whatever was shown before.
        /// </summary>
        private void AggiornaTitolo()
        {
            int count = grdDati.RowCount;

            if (count > 0)
            {
                this.Text = Titolo + " (" + count.ToString() + ")";
                lblTitolo.Text = this.Text;
            }
        }

        private void cmdNuovo_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Deletes the selected invoices from storage after a confirmation that states how many are
        /// selected. It then reloads without keeping the selection, because the deleted rows are
        /// gone. A storage failure shows its descrizione and skips the reload.
        /// </summary>
        private async void cmdElimina_Click(object sender, EventArgs e)
        {

            var selezionate = grdDati.SelectedRows.Count;

            //Verifica ad indiziario per evitare di cancellare senza selezionare nulla

            if (selezionate == 0)
            {
                CUtility.CaronteMessageBox("Seleziona almeno una fattura", "Nessuna fattura selezionata", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // A true result is treated as the Yes answer. No returns before storage is touched.
            if (!CUtility.CaronteMessageBox($"Sei sicuro di voler eliminare le {selezionate} fatture selezionate?", "Conferma eliminazione", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }

            List<CDatiFattura> fattureDaEliminare = new List<CDatiFattura>();

            // The prompt counted selected rows. Rows without a bound invoice are skipped here, so
            // fewer invoices can be deleted than the prompt stated.
            foreach (var row in grdDati.SelectedRows)
            {
                var item = row.DataBoundItem as CDatiFattura;
                if (item != null)
                {
                    fattureDaEliminare.Add(item);
                }
            }

            MelreRenDLL.Classi.Dati.IFatturaStorage fatturaStorage = new CLiteDB();
            var esito = await fatturaStorage.EliminaFatture(fattureDaEliminare);

            if (!esito.IsOk)
            {
                CUtility.CaronteMessageBox("Errore durante l'eliminazione delle fatture: " + esito.descrizione, "Errore eliminazione", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CUtility.CaronteMessageBox($"Eliminazione completata con successo. {fattureDaEliminare.Count} fatture eliminate.", "Eliminazione completata", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // Ricarica i dati
            await RicaricaDati();
        }

        private void cmdIncollaDaExcel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Follows the same path as cmdSalva_Click.
        /// </summary>
        private async void cmdVerifica_Click(object sender, EventArgs e)
        {
            if (Validazione() == false)
            {
                return;
            }

            await ChiudiOK();
        }

        private void dimensioniColonneToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reloads using the current filter controls and rebinds without restoring the selection.
        /// Search and delete both go through here.
        /// </summary>
        private async Task RicaricaDati()
        {
            await CaricaDatiDalDb();

            EffettuaDataBinding(pMantieniSelezione: false);
        }

        /// <summary>
        /// Builds a search filter from the controls and replaces _lstFatture with the storage
        /// result. DataDa is passed with its time of day. DataA is stretched to the last tick of
        /// its day, so a picker value at any time on a day becomes 23:59:59.9999999 on that day. If
        /// the query fails, the user is told and _lstFatture stays an empty list, so the next
        /// rebind clears the grid.
        /// </summary>
        private async Task CaricaDatiDalDb()
        {
            _lstFatture = new List<CDatiFattura>();

            MelreRenDLL.Classi.Dati.IFatturaStorage fatturaStorage = new CLiteDB();

            // When a combo has no selection, direction falls back to all ("") and the date kind to
            // issue date ("E").
            MelreRenDLL.Classi.Dati.CFiltroRicercaFatture filtro = new MelreRenDLL.Classi.Dati.CFiltroRicercaFatture
            {
                NumeroFattura = txtNumeroFattura.Text.Trim(),
                CedentePrestatore = txtCedentePrestatore.Text.Trim(),
                CessionarioCommittente = txtCessionarioCommittente.Text.Trim(),
                DataDa = dtpDallaData.Value,
                DataA = dtpAllaData.Value.Date.AddDays(1).AddTicks(-1),
                IdProfilo = _profilo.codice_licenza,
                EmesseRicevute = cmbEmesseRicevute.SelectedValue?.ToString() ?? "",
                TipoDataFiltro = cmbTipoData.SelectedValue?.ToString() ?? "E"
            };

            var esito = await fatturaStorage.GetFatture(filtro);

            if (!esito.IsOk)
            {
                CUtility.CaronteMessageBox("Errore durante il recupero delle fatture: " + esito.descrizione, "Test visualizza fatture", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            _lstFatture = esito.datoAggiuntivo;
        }

        /// <summary>
        /// Runs the reload inside the progress form, which awaits the lambda. The lambda reports
        /// Fatta once the reload returns, because load errors are already shown by CaricaDatiDalDb.
        /// </summary>
        private async void cmdCerca_Click(object sender, EventArgs e)
        {
            await FrmProgress.MostraForm("", "Estrazione dati..", formRef, async () => {
                await RicaricaDati();
                return new CEsitoOperazione(EsitoOperazioneEnum.Fatta, "");
            });
        }

        /// <summary>
        /// Exports the grid's columns and current rows, through the Telerik spread export, to an
        /// .xlsx file the user chooses. It then offers to open the file explorer on the new file.
        /// Cancelling the dialog does nothing.
        /// </summary>
        private void CmdEsporta_Click(object sender, EventArgs e)
        {

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx";
            saveFileDialog.Title = "Salva un file Excel";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {

                string filePath = saveFileDialog.FileName;

                GridViewSpreadExport exporter = new GridViewSpreadExport(grdDati);
                SpreadExportRenderer renderer = new SpreadExportRenderer();
                exporter.RunExport(filePath, renderer);

                MessageBox.Show("Esportazione completata con successo!", "Salvataggio file", MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (CUtility.CaronteMessageBox("Vuoi aprire la cartella con il file?", "Apri file", MessageBoxButtons.YesNo, MessageBoxIcon.Information))
                    CUtility.ApriEsploraRisorseSuFile(filePath, true);

            }

        }

        /// <summary>
        /// Releases the components container when disposing, then defers to the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Code and description pair used as a combo item. ValueMember Codice supplies the filter
        /// code, and ToString returns Descrizione for display.
        /// </summary>
        private class COggettoPerCombo
        {
            public string Codice { get; set; }
            public string Descrizione { get; set; }
            public override string ToString() => Descrizione;
        }

    }
}
