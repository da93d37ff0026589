// Stand-in per Telerik UI for WinForms (non servito qui): RadListView in vista dettagli sopra un ListView. Legata a
// una lista, crea una colonna per campo (passando per ColumnCreating) e un elemento per oggetto; ogni cella è un
// DetailListViewDataCellElement (sostituibile in CellCreating) che, ogni volta che la riga si disegna, si sincronizza col
// valore, passa per CellFormatting e dà testo e colori alla sottovoce. Spunte con ItemCheckedChanging annullabile, filtro, gruppi,
// ordinamento per colonna; un clic su una cella con un pulsante (RadButtonElement) ne solleva Click.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.Data
{
    public class SortDescriptor
    {
        public SortDescriptor(string pPropertyName, ListSortDirection pDirection)
        {
            PropertyName = pPropertyName;
            Direction = pDirection;
        }

        public string PropertyName { get; }
        public ListSortDirection Direction { get; }
    }

    public class GroupDescriptor
    {
        public GroupDescriptor()
        {
        }

        public GroupDescriptor(SortDescriptor pOrdinamento)
        {
            SortDescriptors.Add(pOrdinamento);
        }

        public List<SortDescriptor> SortDescriptors { get; } = new List<SortDescriptor>();
    }

    public class GroupDescriptorCollection : Collection<GroupDescriptor>
    {
        private readonly Action _cambiata;

        internal GroupDescriptorCollection(Action pCambiata) { _cambiata = pCambiata; }

        protected override void InsertItem(int index, GroupDescriptor item) { base.InsertItem(index, item); _cambiata(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _cambiata(); }
        protected override void ClearItems() { base.ClearItems(); _cambiata(); }
    }
}

namespace Telerik.WinControls.UI
{
    public enum ListViewType { ListView, DetailsView }

    public class ListViewDetailColumn
    {
        public ListViewDetailColumn(string pName, string pHeaderText)
        {
            Name = pName;
            FieldName = pName;
            HeaderText = pHeaderText;
        }

        public string Name { get; }
        public string FieldName { get; set; }
        public string HeaderText { get; set; }
        public float Width { get; set; } = 120;
        public bool Visible { get; set; } = true;
    }

    public class ListViewColumnCollection : Collection<ListViewDetailColumn>
    {
        private readonly RadListView _lista;

        internal ListViewColumnCollection(RadListView pLista) { _lista = pLista; }

        public void Move(int pDa, int pA)
        {
            ListViewDetailColumn colonna = this[pDa];
            Items.RemoveAt(pDa);
            Items.Insert(Math.Min(pA, Count), colonna);
            _lista.RichiediAggiornamento();
        }

        protected override void InsertItem(int index, ListViewDetailColumn item) { base.InsertItem(index, item); _lista.RichiediAggiornamento(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _lista.RichiediAggiornamento(); }
        protected override void ClearItems() { base.ClearItems(); _lista.RichiediAggiornamento(); }
    }

    public class ListViewDataItem
    {
        private Color _backColor;

        internal ListViewDataItem(RadListView pLista, object pDataBoundItem)
        {
            Lista = pLista;
            DataBoundItem = pDataBoundItem;
        }

        internal RadListView Lista { get; }
        internal ListViewItem Vista { get; set; }
        internal ToggleState Stato { get; set; }
        internal bool Selezionato { get; set; }

        public object DataBoundItem { get; }
        public object Value => DataBoundItem;
        /// <summary>
        /// Kept but unused: only BackColor reaches the row, with no gradient as Telerik draws from
        /// this setting.
        /// </summary>
        public int NumberOfColors { get; set; } = 2;

        public ToggleState CheckState
        {
            get { return Stato; }
            set { Lista.CambiaSpunta(this, value); }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                _backColor = value;
                foreach (ListViewItem.ListViewSubItem sotto in Vista?.SubItems.Cast<ListViewItem.ListViewSubItem>() ?? Enumerable.Empty<ListViewItem.ListViewSubItem>())
                {
                    sotto.BackColor = value;
                }
            }
        }
    }

    public class DetailListViewVisualItem : LightVisualElement
    {
        internal DetailListViewVisualItem(ListViewDataItem pDati) { Data = pDati; }

        public ListViewDataItem Data { get; }
    }

    public class DetailListViewCellElement : LightVisualElement
    {
        public DetailListViewCellElement(DetailListViewVisualItem owner, ListViewDetailColumn column)
        {
            RowElement = owner;
            Data = column;
        }

        public DetailListViewVisualItem RowElement { get; }
        public ListViewDetailColumn Data { get; }

        /// <summary>
        /// Nothing is themed here, so overriding ThemeEffectiveType has no effect, while in Telerik
        /// it selects the theme styles the cell receives.
        /// </summary>
        protected virtual Type ThemeEffectiveType => GetType();

        protected virtual void CreateChildElements()
        {
        }
    }

    public class DetailListViewHeaderCellElement : DetailListViewCellElement
    {
        public DetailListViewHeaderCellElement(ListViewDetailColumn column) : base(null, column)
        {
            Text = column.HeaderText;
        }
    }

    public class DetailListViewDataCellElement : DetailListViewCellElement
    {
        public DetailListViewDataCellElement(DetailListViewVisualItem owner, ListViewDetailColumn column) : base(owner, column)
        {
            CreateChildElements();
        }

        public ListViewDataItem Row => RowElement?.Data;

        /// <summary>Riporta nella cella il valore del campo della colonna per l'oggetto della riga.</summary>
        public virtual void Synchronize()
        {
            Text = Row == null ? "" : Convert.ToString(Row.Lista.ValoreCampo(Row, Data.FieldName));
        }

        public virtual bool IsCompatible(ListViewDetailColumn data, object context)
        {
            return true;
        }
    }

    public class ListViewColumnCreatingEventArgs : EventArgs
    {
        internal ListViewColumnCreatingEventArgs(ListViewDetailColumn pColonna) { Column = pColonna; }
        public ListViewDetailColumn Column { get; }
    }

    public class ListViewItemEventArgs : EventArgs
    {
        internal ListViewItemEventArgs(ListViewDataItem pItem) { Item = pItem; }
        public ListViewDataItem Item { get; }
    }

    public class ListViewItemCancelEventArgs : CancelEventArgs
    {
        internal ListViewItemCancelEventArgs(ListViewDataItem pItem) { Item = pItem; }
        public ListViewDataItem Item { get; }
    }

    public class ListViewCellFormattingEventArgs : EventArgs
    {
        internal ListViewCellFormattingEventArgs(DetailListViewCellElement pCella) { CellElement = pCella; }
        public DetailListViewCellElement CellElement { get; }
    }

    public class ListViewCellElementCreatingEventArgs : EventArgs
    {
        internal ListViewCellElementCreatingEventArgs(DetailListViewCellElement pCella) { CellElement = pCella; }
        public DetailListViewCellElement CellElement { get; set; }
    }

    public class ListViewDataView
    {
        private readonly RadListView _lista;
        private Predicate<ListViewDataItem> _filter;

        internal ListViewDataView(RadListView pLista) { _lista = pLista; }

        /// <summary>Gli elementi per cui il filtro dà false restano in Items ma non sono mostrati.</summary>
        public Predicate<ListViewDataItem> Filter
        {
            get { return _filter; }
            set { _filter = value; _lista.RichiediAggiornamento(); }
        }
    }

    public class RadListViewElement : LightVisualElement
    {
        internal RadListViewElement(RadListView pLista) { DataView = new ListViewDataView(pLista); }

        public ListViewDataView DataView { get; }
    }

    public class RadListView : Control, ISupportInitialize
    {
        private readonly ListView _vista = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private object _dataSource;
        private PropertyDescriptorCollection _proprieta;
        private bool _aggiornamentoRichiesto, _inAggiornamento, _doppioClic;
        private int _sospensioni;
        private ListViewDetailColumn _colonnaOrdinamento;
        private bool _ordineDiscendente;

        public RadListView()
        {
            Controls.Add(_vista);
            Columns = new ListViewColumnCollection(this);
            GroupDescriptors = new GroupDescriptorCollection(RichiediAggiornamento);
            ListViewElement = new RadListViewElement(this);
            _vista.ItemCheck += Vista_ItemCheck;
            _vista.MouseDown += (s, e) => _doppioClic = e.Clicks > 1;
            _vista.MouseUp += (s, e) => _doppioClic = false;
            _vista.MouseDoubleClick += (s, e) => { if (_vista.HitTest(e.Location).Item?.Tag is ListViewDataItem item) ItemMouseDoubleClick?.Invoke(this, new ListViewItemEventArgs(item)); };
            _vista.MouseClick += Vista_MouseClick;
            _vista.SelectedIndexChanged += Vista_SelectedIndexChanged;
            _vista.ColumnClick += Vista_ColumnClick;
            // come Telerik le celle si leggono dagli oggetti legati quando si disegnano: si vedono i valori cambiati dopo il legame
            _vista.OwnerDraw = true;
            _vista.DrawColumnHeader += (s, e) => e.DrawDefault = true;
            _vista.DrawSubItem += (s, e) => e.DrawDefault = true;
            _vista.DrawItem += Vista_DrawItem;
        }

        public event EventHandler<ListViewColumnCreatingEventArgs> ColumnCreating;
        public event EventHandler<ListViewCellElementCreatingEventArgs> CellCreating;
        public event EventHandler<ListViewCellFormattingEventArgs> CellFormatting;
        public event EventHandler<ListViewItemCancelEventArgs> ItemCheckedChanging;
        public event EventHandler<ListViewItemEventArgs> ItemCheckedChanged;
        public event EventHandler<ListViewItemEventArgs> ItemMouseDoubleClick;
        public event EventHandler<ListViewItemEventArgs> CurrentItemChanged;

        public List<ListViewDataItem> Items { get; } = new List<ListViewDataItem>();
        public ListViewColumnCollection Columns { get; }
        public GroupDescriptorCollection GroupDescriptors { get; }
        public RadListViewElement ListViewElement { get; }
        public List<ListViewDataItem> CheckedItems => Items.Where(x => x.CheckState == ToggleState.On).ToList();
        public ListViewDataItem SelectedItem => Items.FirstOrDefault(x => x.Selezionato);
        public ListViewDataItem CurrentItem => (_vista.FocusedItem?.Tag as ListViewDataItem) ?? SelectedItem;

        public bool ShowCheckBoxes { get { return _vista.CheckBoxes; } set { _vista.CheckBoxes = value; } }
        public bool FullRowSelect { get { return _vista.FullRowSelect; } set { _vista.FullRowSelect = value; } }
        public bool MultiSelect { get { return _vista.MultiSelect; } set { _vista.MultiSelect = value; } }
        public bool ShowItemToolTips { get { return _vista.ShowItemToolTips; } set { _vista.ShowItemToolTips = value; } }
        public bool ShowGroups { get { return _vista.ShowGroups; } set { _vista.ShowGroups = value; RichiediAggiornamento(); } }
        public bool EnableGrouping { get; set; }
        public bool EnableSorting { get; set; }
        public bool EnableColumnSort { get; set; }
        public bool EnableFiltering { get; set; }

        // Solo aspetto (la vista dettagli di WinForms ha righe di altezza fissa): i valori sono tenuti.
        public ListViewType ViewType { get; set; } = ListViewType.ListView;
        public bool EnableAlternatingRowColor { get; set; }
        public bool AllowArbitraryItemHeight { get; set; }
        public bool AllowDragDrop { get; set; }
        public int ItemHeight { get; set; }
        public int ItemSpacing { get; set; }
        public Size ItemSize { get; set; }

        public int SelectedIndex
        {
            get { return Items.FindIndex(x => x.Selezionato); }
            set
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].Selezionato = i == value;
                    if (Items[i].Vista?.ListView == _vista) Items[i].Vista.Selected = i == value;
                }
            }
        }

        /// <summary>Lega la lista: ricrea le colonne (una per campo, via ColumnCreating) e gli elementi.</summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                Items.Clear();
                Columns.Clear();
                _proprieta = value == null ? null : ListBindingHelper.GetListItemProperties(value);
                if (value != null)
                {
                    foreach (PropertyDescriptor p in _proprieta.Cast<PropertyDescriptor>().Where(x => x.IsBrowsable))
                    {
                        var colonna = new ListViewDetailColumn(p.Name, p.DisplayName);
                        ColumnCreating?.Invoke(this, new ListViewColumnCreatingEventArgs(colonna));
                        Columns.Add(colonna);
                    }
                    // The list is read once, so items later added to or removed from the source,
                    // even an IBindingList, show only after DataSource is set again, whereas
                    // Telerik follows the source's ListChanged notifications.
                    foreach (object oggetto in (IEnumerable)ListBindingHelper.GetList(value))
                    {
                        Items.Add(new ListViewDataItem(this, oggetto));
                    }
                }
                RichiediAggiornamento();
            }
        }

        public void CheckAllItems()
        {
            Items.ForEach(x => x.CheckState = ToggleState.On);
        }

        public void UncheckAllItems()
        {
            Items.ForEach(x => x.CheckState = ToggleState.Off);
        }

        public void BeginUpdate()
        {
            _sospensioni++;
        }

        /// <summary>Ridisegna la vista (riapplicando filtro, gruppi e ordinamento).</summary>
        public void EndUpdate()
        {
            _sospensioni = Math.Max(0, _sospensioni - 1);
            Aggiorna();
        }

        internal object ValoreCampo(ListViewDataItem pItem, string pCampo)
        {
            return pItem.DataBoundItem == null || pCampo == null ? null : _proprieta?.Find(pCampo, true)?.GetValue(pItem.DataBoundItem);
        }

        /// <summary>Cambia la spunta di un elemento se ItemCheckedChanging non lo annulla; false se annullato.</summary>
        internal bool CambiaSpunta(ListViewDataItem pItem, ToggleState pStato, bool pDallaVista = false)
        {
            if (pItem.Stato == pStato)
            {
                return true;
            }
            var annullabile = new ListViewItemCancelEventArgs(pItem);
            ItemCheckedChanging?.Invoke(this, annullabile);
            if (annullabile.Cancel)
            {
                return false;
            }
            pItem.Stato = pStato;
            if (!pDallaVista)
            {
                RiallineaCasella(pItem);
            }
            ItemCheckedChanged?.Invoke(this, new ListViewItemEventArgs(pItem));
            return true;
        }

        /// <summary>Mette la casella della riga mostrata come la spunta dell'elemento, senza sollevare eventi.</summary>
        private void RiallineaCasella(ListViewDataItem pItem)
        {
            if (pItem.Vista?.ListView == _vista)
            {
                bool inAggiornamento = _inAggiornamento;
                _inAggiornamento = true;
                pItem.Vista.Checked = pItem.Stato == ToggleState.On;
                _inAggiornamento = inAggiornamento;
            }
        }

        /// <summary>Ridisegna la vista appena il controllo è libero (una volta sola per più cambi di fila).</summary>
        internal void RichiediAggiornamento()
        {
            if (_aggiornamentoRichiesto)
            {
                return;
            }
            _aggiornamentoRichiesto = true;
            if (IsHandleCreated)
            {
                BeginInvoke(new Action(Aggiorna));
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_aggiornamentoRichiesto)
            {
                BeginInvoke(new Action(Aggiorna));
            }
        }

        private void Aggiorna()
        {
            _aggiornamentoRichiesto = false;
            if (_sospensioni > 0)
            {
                return;
            }
            _inAggiornamento = true;
            _vista.BeginUpdate();
            try
            {
                _vista.Items.Clear();
                _vista.Columns.Clear();
                _vista.Groups.Clear();
                List<ListViewDetailColumn> colonne = Columns.Where(x => x.Visible).ToList();
                foreach (ListViewDetailColumn colonna in colonne)
                {
                    var intestazione = new DetailListViewHeaderCellElement(colonna);
                    CellFormatting?.Invoke(this, new ListViewCellFormattingEventArgs(intestazione));
                    // Of the header cell only the text set in CellFormatting is used; colors and
                    // font given to it there don't reach the column header, unlike Telerik.
                    _vista.Columns.Add(intestazione.Text, (int)colonna.Width);
                }
                IEnumerable<ListViewDataItem> visibili = Items.Where(x => ListViewElement.DataView.Filter == null || ListViewElement.DataView.Filter(x));
                if (_colonnaOrdinamento != null)
                {
                    visibili = _ordineDiscendente ? visibili.OrderByDescending(x => ValoreCampo(x, _colonnaOrdinamento.FieldName), Confronto.Istanza)
                        : visibili.OrderBy(x => ValoreCampo(x, _colonnaOrdinamento.FieldName), Confronto.Istanza);
                }
                SortDescriptor gruppo = ShowGroups && EnableGrouping ? GroupDescriptors.SelectMany(x => x.SortDescriptors).FirstOrDefault() : null;
                var gruppi = new SortedDictionary<string, ListViewGroup>(gruppo?.Direction == ListSortDirection.Descending ? (IComparer<string>)Comparer<string>.Create((a, b) => string.Compare(b, a, StringComparison.CurrentCulture)) : StringComparer.CurrentCulture);
                var righe = new List<ListViewItem>();
                foreach (ListViewDataItem item in visibili)
                {
                    ListViewItem riga = CreaRiga(item, colonne);
                    if (gruppo != null)
                    {
                        string chiave = Convert.ToString(ValoreCampo(item, gruppo.PropertyName));
                        if (!gruppi.TryGetValue(chiave, out ListViewGroup g))
                        {
                            gruppi[chiave] = g = new ListViewGroup(chiave, chiave);
                        }
                        riga.Group = g;
                    }
                    righe.Add(riga);
                }
                _vista.Groups.AddRange(gruppi.Values.ToArray());
                _vista.Items.AddRange(righe.ToArray());
            }
            finally
            {
                _vista.EndUpdate();
                _inAggiornamento = false;
            }
        }

        private ListViewItem CreaRiga(ListViewDataItem pItem, List<ListViewDetailColumn> pColonne)
        {
            var riga = new ListViewItem { Tag = pItem, Checked = pItem.Stato == ToggleState.On, Selected = pItem.Selezionato, UseItemStyleForSubItems = false };
            var visuale = new DetailListViewVisualItem(pItem);
            for (int i = 0; i < pColonne.Count; i++)
            {
                ListViewItem.ListViewSubItem sotto = i == 0 ? riga.SubItems[0] : riga.SubItems.Add("");
                sotto.Tag = CreaCella(visuale, pColonne[i]);
                MostraCella(sotto, pItem);
            }
            pItem.Vista = riga;
            return riga;
        }

        /// <summary>Dà alla sottovoce il testo (o il pulsante) e i colori della sua cella.</summary>
        private static void MostraCella(ListViewItem.ListViewSubItem pSotto, ListViewDataItem pItem)
        {
            var cella = (DetailListViewCellElement)pSotto.Tag;
            RadButtonElement pulsante = cella.Children.OfType<RadButtonElement>().FirstOrDefault(x => x.Visibility == ElementVisibility.Visible);
            // A button in a cell is shown only as its text in brackets and clicked through a hit
            // test on the cell, not drawn as a real button as Telerik does.
            pSotto.Text = pulsante != null ? $"[{pulsante.Text}]" : cella.Text;
            // Only text, back color, fore color and font pass to the row; other settings made in
            // CellFormatting, such as images, alignment or borders, are not drawn, unlike Telerik.
            Color sfondo = cella.Valore(VisualElement.BackColorProperty) != null ? cella.BackColor : pItem.BackColor;
            if (!sfondo.IsEmpty) pSotto.BackColor = sfondo;
            if (cella.Valore(VisualElement.ForeColorProperty) != null) pSotto.ForeColor = cella.ForeColor;
            if (cella.Font != null) pSotto.Font = cella.Font;
        }

        /// <summary>Riporta nella cella il valore dell'oggetto e la passa per CellFormatting.</summary>
        private void Sincronizza(DetailListViewCellElement pCella)
        {
            (pCella as DetailListViewDataCellElement)?.Synchronize();
            CellFormatting?.Invoke(this, new ListViewCellFormattingEventArgs(pCella));
        }

        // Il form torna abilitato (per esempio chiusa una finestra di avanzamento) e Telerik ridisegna le celle dopo il lavoro in corso,
        // che spesso ne cambia i valori; mono le ridisegna subito: si ridisegnano di nuovo quando il programma è libero
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Application.Idle -= RidisegnaQuandoLibero;
            Application.Idle += RidisegnaQuandoLibero;
        }

        private void RidisegnaQuandoLibero(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                return;
            }
            Application.Idle -= RidisegnaQuandoLibero;
            _vista.Invalidate(true);
        }

        private void Vista_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            foreach (ListViewItem.ListViewSubItem sotto in e.Item.SubItems)
            {
                Sincronizza((DetailListViewCellElement)sotto.Tag);
                MostraCella(sotto, (ListViewDataItem)e.Item.Tag);
            }
            e.DrawDefault = true;
        }

        /// <summary>La cella di una colonna per una riga: quella predefinita o quella data da CellCreating, se compatibile.</summary>
        private DetailListViewCellElement CreaCella(DetailListViewVisualItem pRiga, ListViewDetailColumn pColonna)
        {
            // Each refresh makes a new cell for every row and column, and that cell stays with its
            // row, while Telerik recycles cell elements across rows while scrolling; IsCompatible
            // is asked only here, and a custom cell that it rejects is replaced by the default
            // one.
            var predefinita = new DetailListViewDataCellElement(pRiga, pColonna);
            var creazione = new ListViewCellElementCreatingEventArgs(predefinita);
            CellCreating?.Invoke(this, creazione);
            DetailListViewCellElement cella = creazione.CellElement ?? predefinita;
            if (cella is DetailListViewDataCellElement dati && !dati.IsCompatible(pColonna, pRiga.Data))
            {
                cella = predefinita;
            }
            Sincronizza(cella);
            return cella;
        }

        private void Vista_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_inAggiornamento || !(_vista.Items[e.Index].Tag is ListViewDataItem item))
            {
                return;
            }
            // Il doppio clic è di ItemMouseDoubleClick: la spunta automatica del ListView non vale.
            if (_doppioClic || !CambiaSpunta(item, e.NewValue == CheckState.Checked ? ToggleState.On : ToggleState.Off, true))
            {
                e.NewValue = e.CurrentValue;
                // mono cambia la casella anche se NewValue la lascia com'era: la si rimette appena possibile.
                BeginInvoke(new Action(() => RiallineaCasella(item)));
            }
        }

        private void Vista_MouseClick(object sender, MouseEventArgs e)
        {
            if (_vista.HitTest(e.Location).SubItem?.Tag is DetailListViewCellElement cella)
            {
                cella.Children.OfType<RadButtonElement>().FirstOrDefault()?.EseguiClick();
            }
        }

        private void Vista_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_inAggiornamento)
            {
                return;
            }
            foreach (ListViewItem riga in _vista.Items)
            {
                ((ListViewDataItem)riga.Tag).Selezionato = riga.Selected;
            }
            CurrentItemChanged?.Invoke(this, new ListViewItemEventArgs(CurrentItem));
        }

        private void Vista_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (!EnableSorting && !EnableColumnSort)
            {
                return;
            }
            ListViewDetailColumn colonna = Columns.Where(x => x.Visible).ElementAt(e.Column);
            _ordineDiscendente = colonna == _colonnaOrdinamento && !_ordineDiscendente;
            _colonnaOrdinamento = colonna;
            Aggiorna();
        }

        private sealed class Confronto : IComparer<object>
        {
            public static readonly Confronto Istanza = new Confronto();

            public int Compare(object x, object y)
            {
                return x is IComparable a && y != null && x.GetType() == y.GetType() ? a.CompareTo(y)
                    : string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture);
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
