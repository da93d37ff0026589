// Stand-in per Telerik UI for WinForms (non servito qui): RadGridView sopra un DataGridView. Le colonne Telerik
// diventano colonne del DataGridView legate a FieldName; prima di disegnare ogni cella la griglia crea il suo
// elemento (testo, colori, carattere, immagine, pulsante), solleva CellFormatting/ViewCellFormatting e ne applica
// il risultato; gli eventi del DataGridView (clic, doppio clic, modifica, validazione, riga corrente, nuova riga)
// sono risollevati con gli argomenti Telerik che i gestori leggono.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Each Telerik column lazily owns one DataGridView column, and every property setter except
    /// FormatString and AutoSizeMode copies its value onto it. Row and cell wrappers are built anew
    /// from the DataGridView on each access.
    /// </summary>
    public enum GridViewSelectionMode { FullRowSelect, CellSelect }
    public enum GridViewAutoSizeColumnsMode { None, Fill }
    public enum BestFitColumnMode { None, AllCells, DisplayedCells, FilterCells, HeaderCells }
    public enum GridUINotifyAction { ColumnsChanged }

    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);
    public delegate void GridViewCellEventHandler(object sender, GridViewCellEventArgs e);
    public delegate void CommandCellClickEventHandler(object sender, GridViewCellEventArgs e);

    public class GridCellElement : LightVisualElement
    {
        public object Value { get; internal set; }
        public GridViewRowInfo RowInfo { get; internal set; }
        internal GridViewDataColumn ColumnInfo { get; set; }

        /// <summary>Applica allo stile della cella del DataGridView quanto impostato sull'elemento.</summary>
        internal void ApplicaStile(DataGridViewCellStyle pStile)
        {
            if (Valore(BackColorProperty) != null) pStile.BackColor = BackColor;
            if (Valore(ForeColorProperty) != null) pStile.ForeColor = ForeColor;
            if (Font != null) pStile.Font = Font;
            if (TextWrap) pStile.WrapMode = DataGridViewTriState.True;
            if (Padding != Padding.Empty) pStile.Padding = Padding;
        }
    }

    public class GridHeaderCellElement : GridCellElement
    {
    }

    public class GridColumnGroupCellElement : GridHeaderCellElement
    {
    }

    public class GridDateTimeCellElement : GridCellElement
    {
    }

    /// <summary>Cella di una colonna di comandi: il suo primo figlio è il pulsante disegnato nella cella.</summary>
    public class GridCommandCellElement : GridCellElement
    {
        public GridCommandCellElement()
        {
            Children.Add(new RadButtonElement());
        }

        internal RadButtonElement Pulsante => (RadButtonElement)Children[0];
    }

    public abstract class GridViewDataColumn
    {
        private DataGridViewColumn _colonna;
        private string _name, _fieldName, _headerText, _formatString = "";
        private int _width = 100;
        private bool _isVisible = true, _readOnly, _wrapText;
        private ContentAlignment _textAlignment = ContentAlignment.MiddleLeft;

        protected GridViewDataColumn(string pFieldName)
        {
            _name = pFieldName;
            _fieldName = pFieldName;
            _headerText = pFieldName;
        }

        internal GridViewColumnCollection Collezione { get; set; }

        public string Name { get { return _name; } set { _name = value; Sincronizza(); } }
        public string FieldName { get { return _fieldName; } set { _fieldName = value; Sincronizza(); } }
        public string HeaderText { get { return _headerText; } set { _headerText = value; Sincronizza(); } }
        public int Width { get { return _width; } set { _width = value; Sincronizza(); } }
        public bool IsVisible { get { return _isVisible; } set { _isVisible = value; Sincronizza(); } }
        public bool ReadOnly { get { return _readOnly; } set { _readOnly = value; Sincronizza(); } }
        public bool WrapText { get { return _wrapText; } set { _wrapText = value; Sincronizza(); } }
        public ContentAlignment TextAlignment { get { return _textAlignment; } set { _textAlignment = value; Sincronizza(); } }
        public string FormatString { get { return _formatString; } set { _formatString = value ?? ""; } }
        public BestFitColumnMode AutoSizeMode { get; set; }
        public int Index => Collezione?.IndexOf(this) ?? -1;

        /// <summary>La colonna del DataGridView che mostra questa colonna (creata alla prima richiesta).</summary>
        internal DataGridViewColumn Colonna
        {
            get
            {
                if (_colonna == null)
                {
                    _colonna = CreaColonna();
                    _colonna.Tag = this;
                    Sincronizza();
                }
                return _colonna;
            }
        }

        internal abstract DataGridViewColumn CreaColonna();

        internal virtual GridCellElement CreaElemento()
        {
            return new GridCellElement();
        }

        /// <summary>Il testo mostrato per un valore: FormatString ("{0:dd/MM/yyyy}") se c'è, altrimenti il valore.</summary>
        internal string Formatta(object pValore)
        {
            if (pValore == null || pValore == DBNull.Value || pValore is Image) return "";
            if (_formatString.Contains("{0")) return string.Format(_formatString, pValore);
            if (_formatString != "" && pValore is IFormattable f) return f.ToString(_formatString, null);
            return pValore.ToString();
        }

        protected virtual void Sincronizza()
        {
            if (_colonna == null) return;
            _colonna.Name = _name ?? _fieldName ?? "";
            _colonna.DataPropertyName = _fieldName ?? "";
            _colonna.HeaderText = _headerText;
            _colonna.Width = Math.Max(_width, 5);
            _colonna.FillWeight = Math.Max(_width, 1);
            _colonna.Visible = _isVisible;
            _colonna.ReadOnly = _readOnly;
            _colonna.DefaultCellStyle.Alignment = (DataGridViewContentAlignment)_textAlignment;
            _colonna.DefaultCellStyle.WrapMode = _wrapText ? DataGridViewTriState.True : DataGridViewTriState.NotSet;
        }
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
        public GridViewTextBoxColumn() : this(null) { }
        public GridViewTextBoxColumn(string pFieldName) : base(pFieldName) { }

        public int MaxLength { get; set; }

        internal override DataGridViewColumn CreaColonna()
        {
            // MaxLength is read only when the DataGridView column is first created, so setting it
            // afterwards has no effect here, unlike Telerik, where a later change still applies to
            // the editor.
            return new DataGridViewTextBoxColumn { MaxInputLength = MaxLength > 0 ? MaxLength : 32767 };
        }
    }

    public class GridViewDecimalColumn : GridViewTextBoxColumn
    {
        public GridViewDecimalColumn(string pFieldName) : base(pFieldName)
        {
            TextAlignment = ContentAlignment.MiddleRight;
        }
    }

    public class GridViewDateTimeColumn : GridViewTextBoxColumn
    {
        public GridViewDateTimeColumn() : this(null) { }
        public GridViewDateTimeColumn(string pFieldName) : base(pFieldName) { }

        internal override GridCellElement CreaElemento()
        {
            return new GridDateTimeCellElement();
        }
    }

    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
        public GridViewCheckBoxColumn(string pFieldName) : base(pFieldName) { }

        internal override DataGridViewColumn CreaColonna()
        {
            return new DataGridViewCheckBoxColumn();
        }
    }

    public class GridViewComboBoxColumn : GridViewDataColumn
    {
        public GridViewComboBoxColumn(string pFieldName) : base(pFieldName) { }

        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        /// <summary>
        /// DropDownStyle is stored but never read in this stub, unlike Telerik, where it decides
        /// whether the cell's combo editor accepts typed text or only a choice from the list.
        /// </summary>
        public RadDropDownStyle DropDownStyle { get; set; }

        internal override DataGridViewColumn CreaColonna()
        {
            // DataSource, DisplayMember and ValueMember are copied only at creation, so changing
            // them after the column joins a grid does nothing here, unlike Telerik.
            return new DataGridViewComboBoxColumn { DataSource = DataSource, DisplayMember = DisplayMember, ValueMember = ValueMember, DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox };
        }
    }

    /// <summary>Colonna di pulsanti: il testo è DefaultText (con UseDefaultText) o il valore del campo.</summary>
    public class GridViewCommandColumn : GridViewDataColumn
    {
        public GridViewCommandColumn() : this(null) { }
        public GridViewCommandColumn(string pFieldName) : base(pFieldName) { }

        public string DefaultText { get; set; }
        public bool UseDefaultText { get; set; }
        public ContentAlignment ImageAlignment { get; set; }

        internal override DataGridViewColumn CreaColonna()
        {
            return new DataGridViewButtonColumn();
        }

        internal override GridCellElement CreaElemento()
        {
            return new GridCommandCellElement();
        }
    }

    public class GridViewColumnCollection : Collection<GridViewDataColumn>
    {
        private readonly RadGridView _griglia;

        internal GridViewColumnCollection(RadGridView pGriglia) { _griglia = pGriglia; }

        protected override void InsertItem(int index, GridViewDataColumn item)
        {
            base.InsertItem(index, item);
            item.Collezione = this;
            _griglia.Griglia.Columns.Insert(index + (_griglia.ColonnaSelezione != null ? 1 : 0), item.Colonna);
        }

        protected override void RemoveItem(int index)
        {
            _griglia.Griglia.Columns.Remove(this[index].Colonna);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (GridViewDataColumn colonna in this)
            {
                _griglia.Griglia.Columns.Remove(colonna.Colonna);
            }
            base.ClearItems();
        }

        protected override void SetItem(int index, GridViewDataColumn item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }
    }

    public class GridViewCellInfo
    {
        private readonly DataGridViewCell _cella;

        internal GridViewCellInfo(DataGridViewCell pCella) { _cella = pCella; }

        /// <summary>Il valore della cella; su una colonna legata lo scrive nella proprietà dell'oggetto della riga.</summary>
        public object Value
        {
            get { return _cella?.Value; }
            set { if (_cella != null) _cella.Value = value; }
        }
    }

    public class GridViewCellInfoCollection
    {
        private readonly GridViewRowInfo _riga;

        internal GridViewCellInfoCollection(GridViewRowInfo pRiga) { _riga = pRiga; }

        public GridViewCellInfo this[int pIndice] => Cella(_riga.Griglia.Columns[pIndice]);
        public GridViewCellInfo this[string pNome] => Cella(_riga.Griglia.Columns.FirstOrDefault(x => x.Name == pNome) ?? _riga.Griglia.Columns.FirstOrDefault(x => x.FieldName == pNome));

        private GridViewCellInfo Cella(GridViewDataColumn pColonna)
        {
            return new GridViewCellInfo(pColonna == null || _riga.Riga == null ? null : _riga.Riga.Cells[pColonna.Colonna.Index]);
        }
    }

    public class GridViewRowInfo
    {
        internal GridViewRowInfo(RadGridView pGriglia, DataGridViewRow pRiga)
        {
            Griglia = pGriglia;
            Riga = pRiga;
        }

        internal RadGridView Griglia { get; }
        internal DataGridViewRow Riga { get; }

        public object DataBoundItem => Riga?.DataBoundItem;
        public GridViewCellInfoCollection Cells => new GridViewCellInfoCollection(this);

        public bool IsSelected
        {
            get { return Riga != null && Griglia.RigaSelezionata(Riga); }
            set { if (Riga != null) Griglia.SelezionaRiga(Riga, value); }
        }

        public bool IsCurrent
        {
            get { return Riga != null && Griglia.Griglia.CurrentRow == Riga; }
            set { if (value && Riga != null) Griglia.RendiCorrente(Riga); }
        }
    }

    public class GridViewNewRowInfo : GridViewRowInfo
    {
        internal GridViewNewRowInfo(RadGridView pGriglia, DataGridViewRow pRiga) : base(pGriglia, pRiga) { }

        public void CancelAddNewRow()
        {
            Griglia.AnnullaNuovaRiga();
        }
    }

    /// <summary>Le righe di dati della griglia (senza la riga di inserimento), nell'ordine mostrato.</summary>
    public class GridViewRowCollection : IReadOnlyList<GridViewRowInfo>
    {
        private readonly RadGridView _griglia;
        private readonly Func<DataGridViewRow, bool> _filtro;

        internal GridViewRowCollection(RadGridView pGriglia, Func<DataGridViewRow, bool> pFiltro)
        {
            _griglia = pGriglia;
            _filtro = pFiltro;
        }

        /// <summary>
        /// Every access to Count, the indexer or the enumerator rebuilds the list with new
        /// GridViewRowInfo objects, so two reads of the same row never give the same instance,
        /// unlike Telerik, where a row keeps one GridViewRowInfo.
        /// </summary>
        private List<GridViewRowInfo> Righe => _griglia.Griglia.Rows.Cast<DataGridViewRow>()
            .Where(x => !x.IsNewRow && _filtro(x)).Select(x => new GridViewRowInfo(_griglia, x)).ToList();

        public GridViewRowInfo this[int index] => Righe[index];
        public int Count => Righe.Count;
        public IEnumerator<GridViewRowInfo> GetEnumerator() => Righe.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IGridViewDefinition
    {
    }

    public class TableViewDefinition : IGridViewDefinition
    {
    }

    public class GridViewColumnGroupRow
    {
        public List<string> ColumnNames { get; } = new List<string>();
    }

    public class GridViewColumnGroup
    {
        public GridViewColumnGroup(string pText) { Text = pText; }

        public string Text { get; set; }
        public bool IsPinned { get; set; }
        public List<GridViewColumnGroupRow> Rows { get; } = new List<GridViewColumnGroupRow>();
    }

    /// <summary>Intestazioni a due piani: sopra i gruppi, sotto le colonne (un gruppo fissato blocca le sue colonne).</summary>
    public class ColumnGroupsViewDefinition : IGridViewDefinition
    {
        public List<GridViewColumnGroup> ColumnGroups { get; } = new List<GridViewColumnGroup>();
    }

    public class GridViewTemplate : ISupportInitialize
    {
        private readonly RadGridView _griglia;

        internal GridViewTemplate(RadGridView pGriglia)
        {
            _griglia = pGriglia;
            Columns = new GridViewColumnCollection(pGriglia);
        }

        public GridViewColumnCollection Columns { get; }
        public bool AutoGenerateColumns { get; set; } = true;

        /// <summary>Con la colonna di selezione, la selezione delle righe si cambia solo dalle sue caselle.</summary>
        public bool UseCheckboxRowSelectionOnly { get; set; }

        public IGridViewDefinition ViewDefinition
        {
            get { return _griglia.ViewDefinition; }
            set { _griglia.ViewDefinition = value; }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class GridViewInfo
    {
        /// <summary>
        /// The insertion row wraps no DataGridView row. IsSelected and IsCurrent read false,
        /// setting them does nothing, and its cells read null. In Telerik, TableAddNewRow is a real
        /// row of the grid with cells of its own.
        /// </summary>
        internal GridViewInfo(RadGridView pGriglia) { TableAddNewRow = new GridViewNewRowInfo(pGriglia, null); }

        public GridViewNewRowInfo TableAddNewRow { get; }
    }

    public class GridTableElement
    {
        private readonly RadGridView _griglia;

        internal GridTableElement(RadGridView pGriglia) { _griglia = pGriglia; }

        public int RowHeight
        {
            get { return _griglia.Griglia.RowTemplate.Height; }
            set
            {
                _griglia.Griglia.RowTemplate.Height = value;
                foreach (DataGridViewRow riga in _griglia.Griglia.Rows) riga.Height = value;
            }
        }

        /// <summary>Ridisegna la griglia rileggendo i valori dagli oggetti legati.</summary>
        public void Update(GridUINotifyAction pAzione)
        {
            // The action is ignored and every call repaints the whole DataGridView, whereas
            // Telerik uses the action to choose what to update.
            _griglia.Griglia.Refresh();
        }
    }

    public class CellFormattingEventArgs : EventArgs
    {
        internal CellFormattingEventArgs(GridCellElement pCella)
        {
            CellElement = pCella;
        }

        public GridCellElement CellElement { get; }
        public GridViewRowInfo Row => CellElement.RowInfo;
        public GridViewDataColumn Column => CellElement.ColumnInfo;
    }

    public class GridViewCellEventArgs : EventArgs
    {
        internal GridViewCellEventArgs(GridViewRowInfo pRiga, GridViewDataColumn pColonna)
        {
            Row = pRiga;
            Column = pColonna;
        }

        public GridViewRowInfo Row { get; }
        public GridViewDataColumn Column { get; }
    }

    public class GridViewCellCancelEventArgs : CancelEventArgs
    {
        internal GridViewCellCancelEventArgs(GridViewRowInfo pRiga, GridViewDataColumn pColonna)
        {
            Row = pRiga;
            Column = pColonna;
        }

        public GridViewRowInfo Row { get; }
        public GridViewDataColumn Column { get; }
    }

    public class CellValidatingEventArgs : GridViewCellCancelEventArgs
    {
        internal CellValidatingEventArgs(GridViewRowInfo pRiga, GridViewDataColumn pColonna, object pValore, object pValorePrecedente)
            : base(pRiga, pColonna)
        {
            Value = pValore;
            OldValue = pValorePrecedente;
        }

        public object Value { get; }
        public object OldValue { get; }
    }

    public class CellValidatedEventArgs : GridViewCellEventArgs
    {
        internal CellValidatedEventArgs(GridViewRowInfo pRiga, GridViewDataColumn pColonna, object pValore) : base(pRiga, pColonna)
        {
            Value = pValore;
        }

        public object Value { get; }
    }

    public class RowValidatingEventArgs : CancelEventArgs
    {
    }

    public class RowValidatedEventArgs : EventArgs
    {
        internal RowValidatedEventArgs(GridViewRowInfo pRiga) { Row = pRiga; }
        public GridViewRowInfo Row { get; }
    }

    public class GridViewRowCancelEventArgs : CancelEventArgs
    {
        internal GridViewRowCancelEventArgs(params GridViewRowInfo[] pRighe) { Rows = pRighe; }
        public GridViewRowInfo[] Rows { get; }
    }

    public class CurrentRowChangingEventArgs : CancelEventArgs
    {
    }

    public class CurrentRowChangedEventArgs : EventArgs
    {
        internal CurrentRowChangedEventArgs(GridViewRowInfo pCorrente) { CurrentRow = pCorrente; }
        public GridViewRowInfo CurrentRow { get; }
    }
}
