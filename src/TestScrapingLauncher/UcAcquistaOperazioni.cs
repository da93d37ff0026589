/*
 * Lets the user pick which services to buy for a profile. MostraForm stores the profile and the
 * operation list and binds the profile-type combo to the profile. It then configures the list
 * view, binds the operations and awaits the panel. Checking an item writes its state into the
 * bound COpzioniOperazione.selezionata, so the caller's list objects carry the selection. On OK,
 * MostraForm returns the operations whose flag is set. Procedi closes the panel only if at least
 * one item is checked.
 */
using SolteDex.Classi;
using System.Data;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using static System.Net.Mime.MediaTypeNames;

namespace TestScrapingLauncher;

public partial class UcAcquistaOperazioni : UcBase
{
    /// <summary>
    /// Profilo sul quale acquistare le licenze
    /// </summary>
    CConfigurazioneProfiloCaronte _profilo;
    /// <summary>
    /// Holds the operation to check on load. nonDefinito means no preselection.
    /// </summary>
    OperazioniDisponibiliEnum _operazioneDaPreselezionare;

    /// <summary>
    /// Read only in ConfiguraListView to show or hide the checkboxes, so it must be set before
    /// MostraForm runs.
    /// </summary>
    public bool AttivaSelezione { get; set; } = true;

    /// <summary>
    /// Al termine contiene l'elenco delle operazioni selezionate
    /// </summary>
    private List<OperazioniDisponibiliEnum> _risultatoListaOperazioni = new List<OperazioniDisponibiliEnum>();

    /// <summary>
    /// Elenco delle operazioni del profilo. La proprietà selezionata viene aggiornata al cambio di selezione
    /// </summary>
    private List<COpzioniOperazione> _listaOperazioni = new List<COpzioniOperazione>();

    /// <summary>
    /// Maps the three selectable user types to their descriptions for the combo. Dictionary.Add
    /// throws on a duplicate key, so Inizializzazioni must run once per instance, as each
    /// constructor does.
    /// </summary>
    Dictionary<TipologiaUtenza_Enum, string> tipologiaProfiloDict = new Dictionary<TipologiaUtenza_Enum, string>();
    /// <summary>
    /// Wraps the profile so the combo binding can write the chosen type back to the profile's
    /// tipologiaUtenzaEnum.
    /// </summary>
    BindingSource bindingSource_profilo = new BindingSource();
    private void Inizializzazioni()
    {
        this.InitializeComponent();
        this.cmdProcedi.DialogResult = DialogResult.OK;
        this.cmdSelTutti.Click += CmdSelTutti_Click;
        this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
        // The services button stays hidden and is never shown by this control.
        this.cmdAttivaServizi.Visible = false;

        tipologiaProfiloDict.Add(TipologiaUtenza_Enum.Cliente, TipologiaUtenza_Enum.Cliente.Descrizione());
        tipologiaProfiloDict.Add(TipologiaUtenza_Enum.CafEpatronato, TipologiaUtenza_Enum.CafEpatronato.Descrizione());
        tipologiaProfiloDict.Add(TipologiaUtenza_Enum.MutuatoCaf, TipologiaUtenza_Enum.MutuatoCaf.Descrizione());
    }

    public UcAcquistaOperazioni(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre) {
        Inizializzazioni();
    }

    public UcAcquistaOperazioni()
    {
        Inizializzazioni();
    }

    /// <param name="pProfilo">Profilo per cui effettuare l'acquisto</param>
    /// <param name="pListaOperazioni">Se non null, associa ai checkbutton le opzioni con questo parametro. Si intende che di un'operazione mostrata a video non viene permesso di cambiare il prezzo o una parte dei dati legati all'operazione. Si puo solo cambiare la proprietà selezionata riferita all'operazione </param>
    /// <param name="pOperazioneDaPreSelezionare">Operazione che di default viene selezionata all'operazione</param>
    /// <returns></returns>
    public async Task<List<OperazioniDisponibiliEnum>> MostraForm(CConfigurazioneProfiloCaronte pProfilo, List<COpzioniOperazione> pListaOperazioni, OperazioniDisponibiliEnum pOperazioneDaPreselezionare = OperazioniDisponibiliEnum.nonDefinito )
    {
        _profilo = pProfilo;
        _listaOperazioni = pListaOperazioni;
        // A fresh result list is made on each call, so an earlier call's selection never leaks
        // into a later one.
        _risultatoListaOperazioni = new List<OperazioniDisponibiliEnum>();
        _operazioneDaPreselezionare = pOperazioneDaPreselezionare;

        this.lblTitoloOperazione.Text = $"Acquista servizi per il profilo \"{pProfilo.nome}\"";
        this.Text = $"Seleziona i servizi che vuoi acquistare";
        this.lblTitolo.Text = this.Text;

        // The profile type can be changed only on demo profiles.
        this.cmbTipoProfilo.Enabled = _profilo.demo;

        bindingSource_profilo.DataSource = _profilo;

        // A BindingSource over the dictionary exposes KeyValuePair items: the Value (description)
        // is shown and the Key (enum) is the SelectedValue.
        this.cmbTipoProfilo.DataSource=new BindingSource(tipologiaProfiloDict, null);
        this.cmbTipoProfilo.DisplayMember = "Value";
        this.cmbTipoProfilo.ValueMember = "Key";
        
        // With OnValidation, the profile's property is updated when the combo validates, not on
        // every change.
        cmbTipoProfilo.DataBindings.Add("SelectedValue", bindingSource_profilo, nameof(_profilo.tipologiaUtenzaEnum), true, DataSourceUpdateMode.OnValidation);

        cmbTipoProfilo.SelectedValueChanged += CmbTipoProfilo_SelectedValueChanged;


        // The list view is configured before binding so that the ColumnCreating handler is
        // attached before the DataSource creates the columns.
        ConfiguraListView();
        EffettuaDataBinding();


        // Waits until the panel closes. Only an OK result produces a non-empty return value.
        if (await this.ShowIntoPanelAsync(formRef.RenderingZone) == System.Windows.Forms.DialogResult.OK)
        {
            // Reads the selezionata flags rather than CheckedItems. This works because
            // listView_ItemCheckedChanged keeps each flag in step with its item's check state.
            this._risultatoListaOperazioni=this._listaOperazioni.Where(x => x.selezionata).Select(x=>x.operazione).ToList();
        }

        return _risultatoListaOperazioni;
    }

    private void CmbTipoProfilo_SelectedValueChanged(object? sender, EventArgs e)
    {
        // Rebinds the list view when the profile type changes: items are rebuilt from a fresh copy
        // of the list, and the preselection is applied again.
        EffettuaDataBinding();
    }

    protected override bool Validazione(bool pSpostaInMultitab = true)
    {
        // Returning false after the message keeps the panel open.
        if (listViewOperazioni.CheckedItems.Count== 0)
        {
            CUtility.CaronteMessageBox("Seleziona almeno un servizio da acquistare.", "");
            return false;
        }
        return true;
    }


    /// <summary>
    /// ChiudiOK runs only once Validazione has passed.
    /// </summary>
    private async void cmdProcedi_Click(object sender, EventArgs e)
    {
        if (this.Validazione(true))
        {
            await ChiudiOK();
        }
    }
 
    private async void cmdAnnulla_Click(object sender, EventArgs e)
    {
        await ChiudiAnnulla();
    }

    private void CmdSelTutti_Click(object sender, EventArgs e)
    {
        // The Tag holds the toggle state and starts as null, which is treated as false. The first
        // click flips it to true and checks all items, the second unchecks them, and so on.
        if (cmdSelTutti.Tag == null)
        {
            cmdSelTutti.Tag = false;
        }
        cmdSelTutti.Tag = !(bool)cmdSelTutti.Tag;

        SelezionaDeselezionaTutti((bool)cmdSelTutti.Tag);
    }

    private void SelezionaDeselezionaTutti(bool pSeleziona)
    {
        if (pSeleziona)
        {
            listViewOperazioni.CheckAllItems();
        }
        else
        {
            listViewOperazioni.UncheckAllItems();
        }
    }



    private void EffettuaDataBinding()
    {
        // ToList gives the list view a new list object each time. It still holds the same
        // COpzioniOperazione instances, so check changes reach the entries of _listaOperazioni.
        this.listViewOperazioni.DataSource = this._listaOperazioni.ToList();

        // --- Se impostata, preseleziona l'operazione passata come parametro ---
        if (this._operazioneDaPreselezionare != OperazioniDisponibiliEnum.nonDefinito)
        {
            // --- Scegli l'operazione nella list view e impostala come checked ---
            var operazioneRiga = this.listViewOperazioni.Items.Where(x=>x.DataBoundItem != null && ((COpzioniOperazione)x.DataBoundItem).operazione == this._operazioneDaPreselezionare).FirstOrDefault();
            // If no bound item has the preselected operation, nothing is checked.
            if (operazioneRiga != null)
            {
                operazioneRiga.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
            }
        }
    }

    private void ConfiguraListView()
    {
        this.listViewOperazioni.ViewType = Telerik.WinControls.UI.ListViewType.DetailsView;
        this.listViewOperazioni.FullRowSelect = true;
        this.listViewOperazioni.ShowItemToolTips = true;
        this.listViewOperazioni.ShowCheckBoxes = AttivaSelezione;
        this.listViewOperazioni.MultiSelect = true;

        // Together with TextWrap in listView_CellFormatting, this lets long descriptions wrap into
        // taller rows.
        listViewOperazioni.AllowArbitraryItemHeight = true;

        this.listViewOperazioni.ColumnCreating += listView_ColumnCreating;

        this.listViewOperazioni.ItemCheckedChanging += listView_ItemCheckedChanging;
        this.listViewOperazioni.ItemCheckedChanged += listView_ItemCheckedChanged;
        this.listViewOperazioni.ItemMouseDoubleClick += listView_ItemMouseDoubleClick;
        this.listViewOperazioni.CellFormatting += listView_CellFormatting;
    }

    private void listView_CellFormatting(object sender, Telerik.WinControls.UI.ListViewCellFormattingEventArgs e)
    {
        e.CellElement.TextWrap = true;
        if (e.CellElement is Telerik.WinControls.UI.DetailListViewDataCellElement dataCell)
        {
            COpzioniOperazione rd = dataCell.Row.DataBoundItem as COpzioniOperazione;
            // The annual price is shown as an Italian-formatted amount instead of the raw value.
            // Its column is hidden in listView_ColumnCreating, however.
            if (dataCell.Data.FieldName == "prezzo_annuale")
            {
                dataCell.Text = CUtility.ConvertiImportoItaliano(rd.prezzo_annuale);
            }

        }


    }

    private void listView_ItemCheckedChanged(object sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
    {
        // --- Qui mi devo aggiornare la lista delle operazioni disponibili ---
        COpzioniOperazione op = e.Item.DataBoundItem as COpzioniOperazione;
        if (op != null)
        {
            // Only On counts as selected. Any other state clears the flag.
            op.selezionata = e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On;
        }
    }

    private void listView_ItemMouseDoubleClick(object sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
    {
        // Toggles the check: On becomes Off, and any other state becomes On.
        e.Item.CheckState = e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On ? Telerik.WinControls.Enumerations.ToggleState.Off : Telerik.WinControls.Enumerations.ToggleState.On;
    }

    private void listView_ItemCheckedChanging(object sender, Telerik.WinControls.UI.ListViewItemCancelEventArgs e)
    {
    }

    private void listView_ColumnCreating(object sender, Telerik.WinControls.UI.ListViewColumnCreatingEventArgs e)
    {
        // Works as a whitelist: name (200 px) and description (800 px) are shown, price is created
        // but hidden, the enum column appears only while debugging, and every other field is
        // hidden.
        if (e.Column.FieldName == "nomeOperazione")
        {
            e.Column.HeaderText = "Nome operazione";
            e.Column.Width = 200;
        }
        else if (e.Column.FieldName == "testoHelp")
        {
            e.Column.HeaderText = "Descrizione";
            e.Column.Width = 800;
        }
        else if (e.Column.FieldName == "prezzo_annuale")
        {
            e.Column.HeaderText = "Prezzo annuale";
            e.Column.Width = 80;
            e.Column.Visible = false;
        }
        else if(CIstanzaScraping.IsDebugging && e.Column.FieldName == "operazione")
        {
            e.Column.HeaderText = "Operazione (enum)";
            e.Column.Width = 80;
        }
        else
        {
            e.Column.Visible = false;
        }
    }
}
