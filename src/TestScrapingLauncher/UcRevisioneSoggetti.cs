/*
 * Shows a list of condominium view models in a Telerik grid, with each field's value for the
 * product (the editable _C columns) next to the value read from the fiscal file (the read-only _F
 * columns), paired under one group header per field. The caller passes the rows, a profile and a
 * linked outcome to MostraForm, which builds the columns, binds the list and awaits display in the
 * host form's rendering zone. Only rows whose item is new can be edited. Each edit flags its row
 * Modificato, and changing the municipality fills in the cadastral code, CAP and province. Both
 * buttons run the save step, which writes valid modified rows into the profile, saves the
 * configuration and sends the data to the CRM through a progress form, then appends the result to
 * the linked outcome; Prosegui first requires every row to be valid.
 */
using SolteDex.Classi;
using Microsoft.Web.WebView2.WinForms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Themes;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher;

public partial class UcRevisioneSoggetti : UcBase
{
    /// <summary>
    /// Rows bound to the grid, replaced in MostraForm and later read by Validazione and the save
    /// step, so grid edits reach the save through these same objects.
    /// </summary>
    private List<CCondominioDaCompletareVM> _condomini = new();
    /// <summary>
    /// Profile whose listaCondominiAmministrati the save step adds to or updates before handing the
    /// whole profile to the CRM send; it is set only in MostraForm, so MostraForm must run before
    /// either button is clicked.
    /// </summary>
    private CConfigurazioneProfiloCaronte _profilo = null!;
    /// <summary>
    /// Outcome given by the caller, to which each button appends the save result as a sub-outcome
    /// before closing.
    /// </summary>
    private CEsitoOperazione? _esitoOperazioneCollegata = null!;

    private System.ComponentModel.IContainer? components = null;
    private ContextMenuStrip contextMenuStrip = null!;
    private ToolStripMenuItem dimensioniColonneToolStripMenuItem = null!;
    private ToolStripMenuItem downloadDurcToolStripMenuItem = null!;
    private TableLayoutPanel tlpPrincipale = null!;
    private TableLayoutPanel tlpAlto = null!;
    private RadPictureBox picIconaOperazione = null!;
    private RadLabel lblTitolo = null!;
    private RadPanel radPanel2 = null!;
    private RadGridView grdCondomini = null!;
    private TableLayoutPanel tlpSotto = null!;
    private RadButton cmdAnnulla = null!;
    private RadButton cmdProsegui = null!;
    private TableLayoutPanel tlpTitoli = null!;
    private RadLabel lblSottotitolo = null!;

    /// <summary>
    /// Kept so MostraForm can look up the header icon; with the parameterless constructor it keeps
    /// its default value.
    /// </summary>
    private OperazioniDisponibiliEnum _operazione { get; set; }

    public UcRevisioneSoggetti(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre)
        : base(pForm, pOperazione, pPadre)
    {
        _operazione = pOperazione;
        Inizializzazioni();
    }

    public UcRevisioneSoggetti()
    {
        Inizializzazioni();
    }

    /// <summary>
    /// Creates the designer controls first, because every line after InitializeComponent uses them,
    /// and then sets up the buttons and header labels.
    /// </summary>
    void Inizializzazioni()
    {
        InitializeComponent();


        cmdProsegui.DialogResult = DialogResult.OK;
        cmdAnnulla.Click += CmdAnnulla_Click;


        lblTitolo.AutoSize = true;
        // Capping the width at the panel's width with height 0 lets the title wrap at that width
        // while its height grows freely.
        lblTitolo.MaximumSize = new Size(tlpPrincipale.Width, 0);
        lblTitolo.TextAlignment = ContentAlignment.MiddleLeft;
        lblTitolo.Text = "Revisione e completamento condomini";


        lblSottotitolo.AutoSize = true;
        lblSottotitolo.TextWrap = true;
        lblSottotitolo.Dock = DockStyle.None;
        // The subtitle wraps inside a box of at most 1024 by 100 pixels.
        lblSottotitolo.MaximumSize = new Size(1024, 100);
        lblSottotitolo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        lblSottotitolo.Text =
            "Elenco dei condomini rilevati nel file telematico. " +
            $"E' richiesto il completamento dati mancanti per il salvataggio in {CIstanzaScraping.nomeProdotto} " +
            $"Saranno mostrati i dati presenti nel file telematico. Correggere eventuali anomalie e differenze." +
            $"Si potrà procedere con l'invio solo dopo aver completato tutti i condomini.";


        // Detaching before attaching leaves one handler even if this method runs again, so one
        // click triggers one save.
        cmdProsegui.Click -= cmdProsegui_Click;
        cmdProsegui.Click += cmdProsegui_Click;
    }


    /// <summary>
    /// Stores the profile and linked outcome and turns a null list into an empty one. It then sets
    /// the icon, builds the columns and groups, binds, and returns the DialogResult from
    /// ShowIntoPanelAsync once that finishes.
    /// </summary>
    public async Task<DialogResult> MostraForm(List<CCondominioDaCompletareVM> pCondomini,
        CConfigurazioneProfiloCaronte pProfilo, CEsitoOperazione? pEsitoCollegato)
    {
        _profilo = pProfilo;
        _esitoOperazioneCollegata = pEsitoCollegato;

        _condomini = pCondomini ?? new List<CCondominioDaCompletareVM>();


        var (icona, nomeOperazione) = formRef.GetIconaNomeOperazione(_operazione);
        picIconaOperazione.SvgImage = icona;


        ConfiguraGrid();


        EffettuaDataBinding();

        return await ShowIntoPanelAsync(formRef.RenderingZone);
    }


    private void EffettuaDataBinding()
    {
        // Clearing the source first makes the next assignment a fresh binding, even when the same
        // list instance is assigned again.
        grdCondomini.DataSource = null;
        grdCondomini.DataSource = _condomini;
    }


    protected override void OnAfterShown()
    {
        // Non serve auto‑caricare nulla: {Condomini} verrà passato esternamente
    }


    /// <summary>
    /// Columns are created by field name so that binding maps them to CCondominioDaCompletareVM
    /// properties. Column-level ReadOnly locks every _F column, while GrdCondomini_CellBeginEdit
    /// locks whole rows, so a cell is editable only in a _C column on a new row.
    /// </summary>
    private void ConfiguraGrid()
    {
        grdCondomini.AllowAddNewRow = false;
        grdCondomini.AllowDeleteRow = false;
        grdCondomini.AllowEditRow = true;
        grdCondomini.EnableGrouping = false;
        // Rows 50 pixels high, together with TextWrap set in grid_CellFormatting, give wrapped
        // values room to show.
        grdCondomini.TableElement.RowHeight = 50;
        // In Fill mode the Width values below work as proportions of the available width rather
        // than fixed pixel sizes.
        grdCondomini.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;


        GridViewTextBoxColumn txt;
        GridViewCheckBoxColumn chk;

        // STATO
        txt = new GridViewTextBoxColumn("Stato")
        {
            HeaderText = "Stato",
            Width = 80,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // VALIDO
        chk = new GridViewCheckBoxColumn("Valido")
        {
            HeaderText = "Valido",
            Width = 80,
            ReadOnly = true,
            TextAlignment = ContentAlignment.MiddleRight
        };
        grdCondomini.Columns.Add(chk);

        // CODICE_FISCALE
        txt = new GridViewTextBoxColumn("CodiceFiscale")
        {
            HeaderText = "Codice fiscale",
            Width = 80,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // NOME_C
        txt = new GridViewTextBoxColumn("Nome_C")
        {
            HeaderText = CIstanzaScraping.nomeProdotto,
            Width = 200
        };
        // The header shows only the product name, because the group header above names the field;
        // each pair reads as product value next to file value.
        grdCondomini.Columns.Add(txt);

        // NOME_F
        txt = new GridViewTextBoxColumn("Nome_F")
        {
            HeaderText = "File fiscale",
            Width = 200,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // CODICE_FISCALE_RAPPRESENTANTE_C
        txt = new GridViewTextBoxColumn("CodiceFiscaleRappresentante_C")
        {
            HeaderText = CIstanzaScraping.nomeProdotto,
            Width = 200
        };
        grdCondomini.Columns.Add(txt);

        // CODICE_FISCALE_RAPPRESENTANTE_F
        txt = new GridViewTextBoxColumn("CodiceFiscaleRappresentante_F")
        {
            HeaderText = "File fiscale",
            Width = 200,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // INDIRIZZO_C
        txt = new GridViewTextBoxColumn("Indirizzo_C")
        {
            HeaderText = CIstanzaScraping.nomeProdotto,
            Width = 400
        };
        grdCondomini.Columns.Add(txt);

        // INDIRIZZO_F
        txt = new GridViewTextBoxColumn("Indirizzo_F")
        {
            HeaderText = "File fiscale",
            Width = 400,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // CIVICO_C
        txt = new GridViewTextBoxColumn("Civico_C")
        {
            HeaderText = CIstanzaScraping.nomeProdotto,
            Width = 100
        };
        grdCondomini.Columns.Add(txt);

        // CIVICO_F
        txt = new GridViewTextBoxColumn("Civico_F")
        {
            HeaderText = "File fiscale",
            Width = 100,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // COMUNE_C
        txt = new GridViewTextBoxColumn("Comune_C")
        {
            HeaderText = CIstanzaScraping.nomeProdotto,
            Width = 400
        };
        grdCondomini.Columns.Add(txt);

        // CODICE_CATASTALE_C
        txt = new GridViewTextBoxColumn("CodiceCatastale_C")
        {
            IsVisible = false,
            Width = 100
        };
        // A hidden column for the cadastral code. It must exist, because SetValoreColonna skips
        // any field that has no column, and without it the value found in CellValidated would
        // never reach the model that the save step reads.
        grdCondomini.Columns.Add(txt);

        // COMUNE_F
        txt = new GridViewTextBoxColumn("Comune_F")
        {
            HeaderText = "File fiscale",
            Width = 100,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // CAP_C
        txt = new GridViewTextBoxColumn("CAP_C")
        {
            HeaderText = CIstanzaScraping.nomeProdotto,
            Width = 200
        };
        grdCondomini.Columns.Add(txt);

        // CAP_F
        txt = new GridViewTextBoxColumn("CAP_F")
        {
            HeaderText = "File fiscale",
            Width = 200,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // PROVINCIA_C
        txt = new GridViewTextBoxColumn("Provincia_C")
        {
            HeaderText = CIstanzaScraping.nomeProdotto,
            Width = 200
        };
        grdCondomini.Columns.Add(txt);

        // PROVINCIA_F
        txt = new GridViewTextBoxColumn("Provincia_F")
        {
            HeaderText = "File fiscale",
            Width = 200,
            ReadOnly = true
        };
        grdCondomini.Columns.Add(txt);

        // GROUP 1: GENERALE
        ColumnGroupsViewDefinition viewDefinition = new ColumnGroupsViewDefinition();

        GridViewColumnGroup group1 = new GridViewColumnGroup("Generale");
        // Pinning keeps status, validity and tax code in view while the grid scrolls sideways.
        group1.IsPinned = true;
        // Each group gets exactly one row, and the ColumnNames calls below rely on this by using
        // Rows[0].
        group1.Rows.Add(new GridViewColumnGroupRow());

        // GROUP 2: Nome
        GridViewColumnGroup group2 = new GridViewColumnGroup("Nome");
        group2.Rows.Add(new GridViewColumnGroupRow());

        // GROUP 3: CodiceFiscaleRappresentante
        GridViewColumnGroup group3 = new GridViewColumnGroup("Codice fiscale rappresentante");
        group3.Rows.Add(new GridViewColumnGroupRow());

        // GROUP 4: Indirizzo
        GridViewColumnGroup group4 = new GridViewColumnGroup("Indirizzo");
        group4.Rows.Add(new GridViewColumnGroupRow());

        // GROUP 5: Civico
        GridViewColumnGroup group5 = new GridViewColumnGroup("Civico");
        group5.Rows.Add(new GridViewColumnGroupRow());

        // GROUP 6: Comune
        GridViewColumnGroup group6 = new GridViewColumnGroup("Comune");
        group6.Rows.Add(new GridViewColumnGroupRow());

        // GROUP 7: CAP
        GridViewColumnGroup group7 = new GridViewColumnGroup("Cap");
        group7.Rows.Add(new GridViewColumnGroupRow());

        // GROUP 8: Provincia
        GridViewColumnGroup group8 = new GridViewColumnGroup("Provincia");
        group8.Rows.Add(new GridViewColumnGroupRow());

        // The order in which groups are added sets their left-to-right order in the header.
        viewDefinition.ColumnGroups.Add(group1);
        viewDefinition.ColumnGroups.Add(group2);
        viewDefinition.ColumnGroups.Add(group3);
        viewDefinition.ColumnGroups.Add(group4);
        viewDefinition.ColumnGroups.Add(group5);
        viewDefinition.ColumnGroups.Add(group6);
        viewDefinition.ColumnGroups.Add(group7);
        viewDefinition.ColumnGroups.Add(group8);

        //FIRST ROW - BASE COLUMN GROUPS
        group1.Rows[0].ColumnNames.Add("Stato");
        group1.Rows[0].ColumnNames.Add("Valido");
        group1.Rows[0].ColumnNames.Add("CodiceFiscale");

        //Second gruppo colonne
        group2.Rows[0].ColumnNames.Add("Riporta_ValoriFiscale");
        group2.Rows[0].ColumnNames.Add("Nome_C");
        group2.Rows[0].ColumnNames.Add("Nome_F");

        //Terzo gruppo colonne
        group3.Rows[0].ColumnNames.Add("CodiceFiscaleRappresentante_C");
        group3.Rows[0].ColumnNames.Add("CodiceFiscaleRappresentante_F");

        //quarto gruppo colonne
        group4.Rows[0].ColumnNames.Add("Indirizzo_C");
        group4.Rows[0].ColumnNames.Add("Indirizzo_F");

        //quinto gruppo colonne
        group5.Rows[0].ColumnNames.Add("Civico_C");
        group5.Rows[0].ColumnNames.Add("Civico_F");

        //sesto gruppo colonne
        group6.Rows[0].ColumnNames.Add("Comune_C");
        group6.Rows[0].ColumnNames.Add("Comune_F");

        //settimo gruppo colonne
        group7.Rows[0].ColumnNames.Add("CAP_C");
        group7.Rows[0].ColumnNames.Add("CAP_F");

        //ottavo gruppo colonne
        group8.Rows[0].ColumnNames.Add("Provincia_C");
        group8.Rows[0].ColumnNames.Add("Provincia_F");


        // Switches the grid to the grouped header layout built above.
        grdCondomini.ViewDefinition = viewDefinition;


        grdCondomini.CellFormatting += grid_CellFormatting;
        grdCondomini.ViewCellFormatting += GrdCondomini_ViewCellFormatting;

        grdCondomini.CommandCellClick += grid_CommandCellClick;

        grdCondomini.CellValidating += GrdCondomini_CellValidating;
        grdCondomini.CellValidated += GrdCondomini_CellValidated;

        grdCondomini.CellBeginEdit += GrdCondomini_CellBeginEdit;
    }


    /// <summary>
    /// Cancels editing whenever the current row's item is not new, so rows that already exist stay
    /// read-only. Rows not bound to CCondominioDaCompletareVM are left editable.
    /// </summary>
    private void GrdCondomini_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
    {
        var cond = grdCondomini.CurrentCell.RowInfo.DataBoundItem as CCondominioDaCompletareVM;
        if (cond == null)
            return;


        e.Cancel = !cond.Nuovo;
    }


    /// <summary>
    /// Group header cells are drawn bold, and ordinary column headers are reset to regular, because
    /// the grid reuses cell elements and a reused element would otherwise keep a bold font it was
    /// given earlier.
    /// </summary>
    private void GrdCondomini_ViewCellFormatting(object sender, CellFormattingEventArgs e)
    {
        var h = e.CellElement as GridHeaderCellElement;
        if (h != null)
        {
            if (e.CellElement is GridColumnGroupCellElement)
            {
                var ff = h.Font;
                h.Font = new Font(ff, FontStyle.Bold);
                return;
            }


            var f = h.Font;
            if (f != null && f.Bold)
            {
                h.Font = new Font(f, FontStyle.Regular);
            }
        }
    }

    /// <summary>
    /// Valida l'inserimento
    /// </summary>
    private void GrdCondomini_CellValidating(object? sender, CellValidatingEventArgs e)
    {
        // Never cancels, so any input is accepted. Its only effect is to set Modificato when the
        // old and new values differ, and that flag is what SalvaCondominiInCaronte later uses to
        // choose rows.
        var cond = e.Row.DataBoundItem as CCondominioDaCompletareVM;
        if (cond == null)
            return;


        if (e.OldValue != e.Value)
        {
            cond.Modificato = true;
        }
    }

    /// <summary>
    /// Aggiorna il model e valori correlati
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void GrdCondomini_CellValidated(object? sender, CellValidatedEventArgs e)
    {
        // Writes a value into the edited row's cell by field name, which updates the bound item.
        // If no column has that FieldName, it does nothing.
        void SetValoreColonna(CellValidatedEventArgs d, string pCampo, string pValore)
        {
            var col = grdCondomini.Columns.FirstOrDefault(h => h.FieldName == pCampo);
            if (col == null)
                return;
            d.Row.Cells[col.Index].Value = pValore;
        }


        var cond = e.Row.DataBoundItem as CCondominioDaCompletareVM;
        if (cond == null)
            return;

        // Only a change to Comune_C triggers the lookups. For example, a name that resolves to a
        // cadastral code sets CodiceCatastale_C, sets CAP_C to the first entry of the
        // municipality's cap list (or empty if the list is empty), and sets Provincia_C to its
        // sigla.
        if (e.Column.FieldName == "Comune_C")
        {
            string catastale = CIstanzaScraping.OttieniCodiceCatastaleDaNome(e.Value as string);
            // When the name does not resolve to a code, the dependent cells keep their previous
            // values.
            if (string.IsNullOrEmpty(catastale) == false)
            {
                // A failure here is written to the console and does not reach the grid. Cells set
                // before the failure keep their new values, so the code can change while CAP and
                // province do not.
                try
                {
                    var comune = CIstanzaScraping.getComuneDaCodiceCatastale(catastale);
                    SetValoreColonna(e, "CodiceCatastale_C", catastale);
                    SetValoreColonna(e, "CAP_C", comune.cap.Count > 0 ? comune.cap[0] : "");
                    SetValoreColonna(e, "Provincia_C", comune.sigla);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    System.Diagnostics.Debugger.Break();
                }
            }
        }
    }

    /// <summary>
    /// Formatta le celle
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void grid_CellFormatting(object? sender, CellFormattingEventArgs e)
    {
        // Wrapping is turned on for every cell that is formatted.
        e.CellElement.TextWrap = true;

        GridCellElement cell = e.CellElement;
        if (cell == null)
            return;

        var cond = e.Row.DataBoundItem as CCondominioDaCompletareVM;
        if (cond == null)
            return; // non binded

        // The image is cleared on every pass because cell elements are reused across rows and
        // could carry an image over from another row.
        cell.Image = null;

        // Only the Valido column is coloured, green when the row is valid and red when it is not;
        // BackColor is not set on any other cell here.
        if (e.Column.FieldName == "Valido")
        {
            cell.BackColor = cond.Valido
                ? System.Drawing.ColorTranslator.FromHtml("#3bc92e") // Verde
                : System.Drawing.ColorTranslator.FromHtml("#fa7369"); // Rosso
        }
    }

    /// <summary>
    /// Click sulla cella di comando
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void grid_CommandCellClick(object sender, GridViewCellEventArgs e)
    {
        var cond = e.Row.DataBoundItem as CCondominioDaCompletareVM;
        if (cond == null)
            return;
    }

    /// <summary>
    /// salva i condomini in caronte
    /// </summary>
    /// <returns></returns>
    private async Task<CEsitoOperazione> SalvaCondominiInCaronte()
    {
        // The outer outcome starts as ConAnomalieContinuabile, and the CRM result is added to it
        // as a sub-outcome. Any exception is turned into this same outcome by
        // AssegnaEsitoDaEccezione rather than being rethrown.
        var esito = new CEsitoOperazione(EsitoOperazioneEnum.ConAnomalieContinuabile, $"Salvataggio condomini e invio dati al crm");
        try
        {
            var daTrattare = _condomini.Where(x => x.Valido && x.Modificato).ToList();
            if (daTrattare.Count <= 0)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.Annullata, $"Nessun condominio valido da salvare in Caronte");
            }

            bool procedi = CUtility.CaronteMessageBox($"Ci sono {daTrattare.Count} condomini modificati\n" +
                                                      $"che è possibile salvare in {CIstanzaScraping.nomeProdotto}\n" +
                                                      $"ed inviare al crm.\n\n" +
                                                      $"Proseguire?",
                "Conferma salvataggio condomini in Caronte", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (procedi == false)
            {
                return new CEsitoOperazione(EsitoOperazioneEnum.Annullata,
                    $"Operazione di salvataggio condomini annullata dall'utente");
            }


            foreach (var condominio in daTrattare)
            {
                if (condominio.Nuovo == true)
                {
                    // New entries take all their values from the _C fields, with the last change
                    // time set to now and no CRM send time.
                    var soggetto = new CSoggettoFiscale
                    {
                        nome = condominio.Nome_C,
                        cf_piva = condominio.CodiceFiscale,
                        indirizzo = condominio.Indirizzo_C,
                        civico = condominio.Civico_C,
                        comune = condominio.Comune_C,
                        codice_catastale_comune = condominio.CodiceCatastale_C,
                        cap = condominio.CAP_C,
                        provincia = condominio.Provincia_C,
                        codice_fiscale_rappresentante = condominio.CodiceFiscaleRappresentante_C,
                        dataora_ultima_modifica = DateTime.Now,
                        dataora_ultimo_invio_crm = null
                    };
                    _profilo.listaCondominiAmministrati.Add(soggetto);
                }
                else
                {
                    // Matches the tax code ignoring case, using the current culture. If no profile
                    // entry matches, the row is skipped without notice. For existing entries the
                    // tax code and CRM send time are left unchanged.
                    var soggetto = _profilo.listaCondominiAmministrati.FirstOrDefault(x =>
                        x.cf_piva.Equals(condominio.CodiceFiscale, StringComparison.CurrentCultureIgnoreCase));
                    if (soggetto != null)
                    {
                        soggetto.nome = condominio.Nome_C;
                        soggetto.indirizzo = condominio.Indirizzo_C;
                        soggetto.civico = condominio.Civico_C;
                        soggetto.comune = condominio.Comune_C;
                        soggetto.codice_catastale_comune = condominio.CodiceCatastale_C;
                        soggetto.cap = condominio.CAP_C;
                        soggetto.provincia = condominio.Provincia_C;
                        soggetto.codice_fiscale_rappresentante = condominio.CodiceFiscaleRappresentante_C;
                        soggetto.dataora_ultima_modifica = DateTime.Now;
                    }
                }
            }


            // Runs before the CRM send, so a send that fails or throws does not undo what this
            // call stored.
            TestScrapingLauncher.Classi.CComuniStatiche.SalvaConfigurazione();


            // Runs formRef.InviaSoggettiACrm on the updated profile inside a progress form owned
            // by the main form, and awaits its outcome.
            var esito2 = await FrmProgress.MostraFormConParametroOggettoEBool<CConfigurazioneProfiloCaronte>(
                "",
                "Invio soggetti fiscali a Crm...",
                formRef.getForm(),
                _profilo, true,
                formRef.InviaSoggettiACrm);


            esito.AggiungiSottoEsito(esito2, true);
        }
        catch (Exception ex)
        {
            esito.AssegnaEsitoDaEccezione(ex, "");
        }

        return esito;
    }

    /// <summary>
    /// ANDs Valido across all rows: valid, invalid, valid gives true &amp; false &amp; true =
    /// false, which shows the warning and returns false. An empty list passes.
    /// </summary>
    protected override bool Validazione(bool pSpostaInMultitab = true)
    {
        bool esitoControllo = true;
        foreach (var condominio in _condomini)
            esitoControllo &= condominio.Valido;

        if (esitoControllo == false)
        {
            CUtility.CaronteMessageBox("Impossibile proseguire\n\nCi sono condomini con dati non validi o incompleti",
                "Presenza anomalie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        return true;
    }


    /// <summary>
    /// Saves and closes with OK only when Validazione passes; otherwise the control stays open
    /// after its warning. Errors inside the save come back as an outcome rather than an exception.
    /// </summary>
    private async void cmdProsegui_Click(object sender, EventArgs e)
    {
        if (Validazione())
        {
            var esito2 = await SalvaCondominiInCaronte();
            _esitoOperazioneCollegata.AggiungiSottoEsito(esito2, true);
            await base.ChiudiOK();
        }
    }

    /// <summary>
    /// Runs the same save step, including its confirmation prompt, without validation and then
    /// closes via ChiudiAnnulla. Because the save takes only rows already marked Valido, invalid
    /// rows are left out instead of blocking the close.
    /// </summary>
    private async void CmdAnnulla_Click(object sender, EventArgs e)
    {
        var esito2 = await SalvaCondominiInCaronte();
        _esitoOperazioneCollegata.AggiungiSottoEsito(esito2, true);
        await base.ChiudiAnnulla();
    }

    /// <summary>
    /// Releases the designer components when called with disposing set to true, then lets the base
    /// class dispose the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
}
