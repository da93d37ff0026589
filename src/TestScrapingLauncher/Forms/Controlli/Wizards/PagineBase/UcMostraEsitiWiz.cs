/*
 * Shows the final result of a wizard operation and lets the user close the wizard or start again.
 * On binding, it takes the operation from WizardEngine.Esito and copies all nested sub-outcomes,
 * at any depth, into the operation's own list of subject outcomes. It then sorts that list by
 * creation time, numbers it, and binds it to a read-only grid, with a subtitle and summary counts
 * added to the title. The forward button, relabelled "Chiudi", goes to a configured page or closes
 * the wizard. The back button, relabelled "Ricomincia", asks how to restart, calls the reset
 * callback and goes to the restart page.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using TestScrapingLauncher.Properties;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    public partial class UcMostraEsitiWiz : UcWizardPageBase, IWizardStepPage
    {
        /// <summary>
        /// Se true, la pagina non mostra gli esiti OK. Quindi se l'operazione ha 10 esiti ma 3 sono OK, la pagina mostrerà solo 7 esiti
        /// </summary>
        bool _ignoraEsitiOK;
        /// <summary>
        /// Page name returned when moving forward; null or empty means moving forward closes the
        /// wizard.
        /// </summary>
        readonly string _paginaDoveProcedere;
        /// <summary>
        /// Page name returned after the user confirms a restart from the back button.
        /// </summary>
        readonly string _paginaPerRicomincia;
        private System.ComponentModel.IContainer components;
        private RadGridView grdEsiti;
        private RadLabel lblDescrizioneEsito;

        /// <summary>
        /// Reset callback called from PossoTornareIndietro: true means start from scratch, false
        /// means keep the data so it can be edited; its return value is not read.
        /// </summary>
        public Func<bool, CEsitoOperazione> OperazioneRicominciaDaVuoto { get; set; }

        /// <summary>
        /// Riepilogo degli esiti, mostrato in Titolo dopo il titolo (se definiti).
        /// </summary>
        string RiepilogoEsiti { get; set; } = "";

        /// <summary>
        /// Sottotitolo, mostrato in Titolo dopo il titolo (se definiti).
        /// </summary>
        string SottoTitolo { get; set; } = "";

        /// <summary>
        /// The grid columns and event handlers are set up once here, so each later binding only
        /// replaces the data source.
        /// </summary>
        public UcMostraEsitiWiz(string pPaginaSeOK, string pPaginaPerRicominciare, Func<bool, CEsitoOperazione> operazioneRicominciaDaVuoto)
        {
            InitializeComponent();
            _paginaDoveProcedere = pPaginaSeOK;
            _paginaPerRicomincia = pPaginaPerRicominciare;
            ConfiguraGrid();

            // Nascondo il pulsante Annulla
            cmdAnnulla.ButtonElement.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;

            cmdAvanti.Text = "Chiudi";
            cmdIndietro.Text = "Ricomincia";

            // Setto la funzione
            OperazioneRicominciaDaVuoto = operazioneRicominciaDaVuoto;
        }

        /// <summary>
        /// Se posso procedere alla pagina successiva ritorno l'ordine di pagina successiva
        /// </summary>
        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            // There is nothing to await; this only keeps the async signature, and the method
            // completes synchronously.
            await Task.CompletedTask;

            if (!Validazione(true))
            {
                return WizardEngine.ErroreProcedi(WizardEngine.cTestoErroreValidazioneDefault);
            }

            // Se non ho una pagina dove procedere, significa cha la pagina seguente finisce il wizard, che lo devo chiudere
            if (string.IsNullOrEmpty(_paginaDoveProcedere))
            {
                // The engine is asked to close the wizard, but the method still returns an OK
                // result towards the empty page name.
                WizardEngine.ChiudiLoWizard(true, false);
            }
            return WizardEngine.OkProcediVersoPagina(_paginaDoveProcedere);
        }

        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoTornareIndietro()
        {
            await Task.CompletedTask; 

            // Apro il menu per le scelte
            List<FrmScelta.CSceltaOpzione<int>> listaScelte = new List<FrmScelta.CSceltaOpzione<int>>()
            {
                new FrmScelta.CSceltaOpzione<int>
                {
                    Codice = 1,
                    Descrizione = "Ricominciare da capo"
                },
                new FrmScelta.CSceltaOpzione<int>
                {
                    Codice = 2,
                    Descrizione = "Modificare i dati inseriti"
                }
            };
            // The first option is passed as the default choice; a null result or a non-positive
            // code is treated as a cancel and keeps the user on this page.
            FrmScelta.CSceltaOpzione<int> opz = FrmScelta.MostraForm<int>("Ricomincia", "Cosa vuoi fare?", listaScelte, listaScelte[0], formRef);
            if ( ( opz == null ) || ( opz.Codice <= 0) )
            {
                return WizardEngine.ErroreProcedi("Impossibile procedere");
            }

            // Svuoto l'esito (in questa pagina non può esserci null)
            OperazioneRicominciaDaVuoto(opz.Codice == 1);
            // With code 1 the callback gets true, and with code 2 it gets false; either way
            // navigation goes to the restart page.
            return WizardEngine.OkProcediVersoPagina(_paginaPerRicomincia);
        }

        protected override async Task<bool> Closing()
        {
            await Task.CompletedTask;
            // Always allows the page to close.
            return true;
        }

        /// <summary>
        /// Rinumero le righe gli esiti 
        /// </summary>
        /// <param name="pEsito"></param>
        private void RinumeraEsiti(CEsitoOperazione pEsito)
        {
            // Sorts the list into a new list by creation time, then numbers it from 1. For
            // example, items created at t3, t1 and t2 end up in the order t1, t2, t3 with ids 1, 2
            // and 3. OrderBy is stable, so equal times keep their insertion order.
            int num = 0;
            pEsito.listaEsitiSoggetti = pEsito.listaEsitiSoggetti.OrderBy(x => x.DataOraCreazione).ToList();
            foreach (var esito in pEsito.listaEsitiSoggetti)
            {
                num++;
                esito.id = num;
            }
        }

        /// <summary>
        /// Walks sub-outcomes depth first and appends each one to pEsitoDest as a flat subject
        /// outcome. Siblings are taken in creation-time order, and each item is added before its
        /// own children. A null or empty list returns at once.
        /// </summary>
        private void CopiaSottoEsiti(List<CEsitoOperazione> pSottoEsiti, CEsitoOperazione pEsitoDest)
        {
            if ((pSottoEsiti == null) || pSottoEsiti.Count == 0) { return; }
            
            foreach (var sottoEsito in pSottoEsiti.OrderBy(x => x.DataOraCreazione))
            {

                // Se mi è stato chiesti di ignorare i sottoesiti OK, e il sottoesito è veramente OK, non lo considero
                if (_ignoraEsitiOK && sottoEsito?.esito == EsitoOperazioneEnum.Ok)
                {
                    // Skipped outcomes still return to the loop before recursion, so their
                    // children are skipped too.
                    continue;
                }

                // Il sottoesito è questo elemento, lo vado ad aggiungere
                CEsitoSoggetto nuovoEsito = new CEsitoSoggetto
                {
                    codiceErrore = sottoEsito?.codiceErrore ?? 0,
                    descrizione = sottoEsito?.descrizione ?? string.Empty,
                    esito = sottoEsito?.esito ?? 0,
                    identificativoSoggetto = sottoEsito?.identificativo,
                    icona = sottoEsito?.icona,
                    datoAggiuntivo = sottoEsito?.datoAggiuntivo,
                    DataOraCreazione = sottoEsito.DataOraCreazione,
                };
                // The destination object is the same at every level of recursion, so all nested
                // levels end up in a single flat list.
                pEsitoDest.AggiungiEsitoSoggetto(nuovoEsito, true);

                // Se ci sono dei sottosottoEsiti, li scorro ricorsivamente (passandomi pEsitoDest che non è cambiato)
                if ((sottoEsito.listaSottoEsiti != null) && (sottoEsito.listaSottoEsiti.Count > 0))
                {
                    CopiaSottoEsiti(sottoEsito.listaSottoEsiti, pEsitoDest);
                }
            }
        }

        protected override void EffettuaBinding()
        {
            // Order matters here: sub-outcomes are flattened first, then renumbered, and only then
            // bound. As a result, the ids shown in the grid follow the global creation-time order.
            CEsitoOperazione esito = WizardEngine.Esito;
            // Mostro la descrizione
            lblDescrizioneEsito.Text = esito.descrizione;

            // Copio tutti gli esiti dei sottoEsiti (se ci sono)
            CopiaSottoEsiti(esito.listaSottoEsiti, esito);

            // Rinumero gli esiti
            RinumeraEsiti(esito);

            // Any value not listed keeps the previous subtitle.
            switch (esito.esito)
            {
                case EsitoOperazioneEnum.Undefinited:
                    SottoTitolo = "Non definito";
                    break;
                case EsitoOperazioneEnum.Ok:
                    SottoTitolo = "Operazione completata con successo";
                    break;
                case EsitoOperazioneEnum.Avvisi:
                    SottoTitolo = "Operazione completata con avvisi";
                    break;
                case EsitoOperazioneEnum.Errori:
                    SottoTitolo = "Operazione completata con errori";
                    break;
            }

            // Clearing the data source first drops the grid's previous binding before the rebuilt
            // list is attached.
            grdEsiti.DataSource = null;
            grdEsiti.DataSource = esito.listaEsitiSoggetti;
            grdEsiti.BestFitColumns();


            // Mostro il riepilogo dei risultati (numErrori, numAvvisi e numOK)
            if (( esito.listaEsitiSoggetti != null ) && ( esito.listaEsitiSoggetti.Count > 0 ) )
            {
                // For example, 5 outcomes with 2 OK, 1 warning and 2 errors give "( 5 esiti di
                // cui: 2 OK, 1 Avvisi, 2 Errori)". Outcomes with any other value count in the
                // total only.
                int numErrori = esito.listaEsitiSoggetti.Count(x => x.esito == EsitoOperazioneEnum.Errori);
                int numAvvisi = esito.listaEsitiSoggetti.Count(x => x.esito == EsitoOperazioneEnum.Avvisi);
                int numOK = esito.listaEsitiSoggetti.Count(x => x.esito == EsitoOperazioneEnum.Ok);
                int numEsiti = esito.listaEsitiSoggetti.Count;
                RiepilogoEsiti = $"( {numEsiti} esiti di cui: {numOK} OK, {numAvvisi} Avvisi, {numErrori} Errori)";

                // The title is rebuilt only when there is at least one outcome to summarise.
                AggiornaLabelTitolo();
            }

        }

        /// <summary>
        /// Joins the title, subtitle and summary. For example, "Import", "Operazione completata con
        /// errori" and the summary become "Import", a line break, then the subtitle, " - " and the
        /// summary. Empty parts are left out, but the " - " separator does not depend on the
        /// subtitle.
        /// </summary>
        private void AggiornaLabelTitolo()
        {
            string titolo = "";
            if (!string.IsNullOrEmpty(this.Titolo))
            {
                titolo += this.Titolo + "\n";
            }
            if (!string.IsNullOrEmpty(SottoTitolo))
            {
                titolo += SottoTitolo;
            }
            if (!string.IsNullOrEmpty(RiepilogoEsiti))
            {
                titolo += " - " + RiepilogoEsiti;
            }
            ImpostaTitolo(titolo);
        }

        /// <summary>
        /// Configura la grid
        /// </summary>
        private void ConfiguraGrid()
        {
            // The grid is read-only. Each column is bound by a field name that must match a
            // CEsitoSoggetto property and the names tested in GrdEsiti_CellFormatting.
            grdEsiti.AllowAddNewRow = false;
            grdEsiti.AllowDeleteRow = false;
            grdEsiti.AllowEditRow = false;
            grdEsiti.EnableGrouping = false;
            grdEsiti.AutoSizeRows = true;
            grdEsiti.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;

            GridViewTextBoxColumn colId = new GridViewTextBoxColumn("id");
            colId.HeaderText = "#";
            colId.Width = 80;
            colId.AutoSizeMode = BestFitColumnMode.DisplayedCells;
            grdEsiti.Columns.Add(colId);

            // The creation time column is bound but hidden, so the data stays available without
            // being shown.
            GridViewTextBoxColumn colDataCreazione = new GridViewTextBoxColumn("DataOraCreazione");
            colDataCreazione.HeaderText = "";
            colDataCreazione.Width = 80;
            colDataCreazione.IsVisible = false;
            colDataCreazione.AutoSizeMode = BestFitColumnMode.DisplayedCells;
            grdEsiti.Columns.Add(colDataCreazione);

            // This column's text is bound, but its content is drawn as an image in
            // GrdEsiti_CellFormatting.
            GridViewTextBoxColumn colIcona = new GridViewTextBoxColumn("icona");
            colIcona.HeaderText = "";
            colIcona.Width = 40;
            colIcona.AutoSizeMode = BestFitColumnMode.DisplayedCells;
            grdEsiti.Columns.Add(colIcona);

            GridViewTextBoxColumn colEsito = new GridViewTextBoxColumn("esito");
            colEsito.HeaderText = "Esito";
            colEsito.Width = 100;
            colEsito.AutoSizeMode = BestFitColumnMode.FilterCells;
            grdEsiti.Columns.Add(colEsito);

            GridViewTextBoxColumn colIdSoggetto = new GridViewTextBoxColumn("identificativoSoggetto");
            colIdSoggetto.HeaderText = "Soggetto";
            colIdSoggetto.Width = 150;
            colIdSoggetto.AutoSizeMode = BestFitColumnMode.FilterCells;
            grdEsiti.Columns.Add(colIdSoggetto);

            GridViewTextBoxColumn colCodErrore = new GridViewTextBoxColumn("codiceErrore");
            colCodErrore.HeaderText = "Codice errore";
            colCodErrore.Width = 150;
            colCodErrore.AutoSizeMode = BestFitColumnMode.FilterCells;
            grdEsiti.Columns.Add(colCodErrore);

            GridViewTextBoxColumn colDescrizione = new GridViewTextBoxColumn("descrizione");
            colDescrizione.HeaderText = "Descrizione";
            colDescrizione.Width = 400;
            colDescrizione.AutoSizeMode = BestFitColumnMode.HeaderCells;
            grdEsiti.Columns.Add(colDescrizione);

            // Command column: it renders a button per row, and clicks are handled by
            // GrdEsiti_CommandCellClick.
            GridViewCommandColumn colCommnandColumn = new GridViewCommandColumn("percorsoFile");
            colCommnandColumn.HeaderText = "File";
            colCommnandColumn.Width = 80;
            colCommnandColumn.ImageAlignment = ContentAlignment.MiddleLeft;
            colCommnandColumn.TextAlignment = ContentAlignment.MiddleRight;
            colDescrizione.AutoSizeMode = BestFitColumnMode.None;
            grdEsiti.Columns.Add(colCommnandColumn);

            // Subscribed once in the constructor; subscribing again would run each handler more
            // than once.
            grdEsiti.CellFormatting += GrdEsiti_CellFormatting;
            grdEsiti.CommandCellClick += GrdEsiti_CommandCellClick;
        }

        private void GrdEsiti_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            // Cell elements are reused across rows and columns, so the image is cleared here and
            // other styles are reset in the final branch. This stops values from one cell showing
            // up in another.
            e.CellElement.TextWrap = true;
            var cellElement = e.CellElement;
            if (cellElement == null)
                return;

            var datoDb = e.Row.DataBoundItem as CEsitoSoggetto;
            cellElement.Image = null;

            if (e.Column.FieldName == "descrizione")
            {
                cellElement.TextWrap = true;
                // The tooltip holds the full description, passed through
                // CUtility.SuddividiInParole with 100 and a space.
                cellElement.ToolTipText = CUtility.SuddividiInParole(datoDb.descrizione, 100, " ");
                cellElement.AutoToolTip = true;
            }
            else if (e.Column.FieldName == "icona")
            {
                // Shows a 24x24 icon chosen from the whole row, with the result name as its
                // tooltip.
                cellElement.Image = CComuniStatiche.getIconaDaEsitoSoggetto(datoDb, 24, 24);
                cellElement.ToolTipText = datoDb.esito.ToString();
            }
            else if (e.Column.FieldName == "codiceErrore")
            {
                if ( datoDb.codiceErrore == TipoErroreEnum.Undefinited)
                {
                    // An undefined error code is shown as an empty cell instead of the enum name.
                    cellElement.Text = "";
                }
            }
            else if (e.Column.FieldName == "percorsoFile")
            {
                // The command cell's first child is its button. Its text, icon and tooltip are set
                // for each row, and it is hidden when the row has no path.
                var btn = (RadButtonElement)e.CellElement.Children[0];
                e.CellElement.Padding = new Padding(5);
                btn.Text = "Apri file...";
                btn.Image = Resources.icons8_file_24;
                btn.ToolTipText = "Contiene riferimento al file:\n\n'" + datoDb.percorsoFile + "'";
                if (String.IsNullOrEmpty(datoDb.percorsoFile))
                {
                    btn.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
                }
                else
                {
                    btn.Visibility = Telerik.WinControls.ElementVisibility.Visible;
                }
            }
            else
            {
                // Reset alcune proprietà delle celle
                e.CellElement.ResetValue(LightVisualElement.NumberOfColorsProperty, ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.BackColorProperty, ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.ForeColorProperty, ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.BorderColorProperty, ValueResetFlags.Local);
                e.CellElement.ResetValue(LightVisualElement.FontProperty, ValueResetFlags.Local);
            }
        }

        /// <summary>
        /// Rows without a bound CEsitoSoggetto, or with an empty path, do nothing.
        /// </summary>
        private void GrdEsiti_CommandCellClick(object sender, GridViewCellEventArgs e)
        {
            CEsitoSoggetto esitoSoggetto = e.Row.DataBoundItem as CEsitoSoggetto;
            if (esitoSoggetto == null)
                return;

            if (!string.IsNullOrEmpty(esitoSoggetto.percorsoFile))
            {
                // The path can point to either a folder or a file. A folder opens in the file
                // explorer, and anything else is opened with its associated program.
                if (Directory.Exists(esitoSoggetto.percorsoFile))
                {
                    CUtility.ApriCartellaExploraRisorse(esitoSoggetto.percorsoFile);
                }
                else
                {
                    CUtility.ApriFileConProgrammaAssociato(esitoSoggetto.percorsoFile);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // `components` is disposed only during an explicit dispose and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
