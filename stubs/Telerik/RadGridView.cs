// Stand-in per Telerik UI for WinForms (non servito qui): il controllo RadGridView, un DataGridView interno con le
// proprietà, i metodi e gli eventi Telerik che il codice usa (vedi GridView.cs per colonne, righe ed elementi).
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;
using Telerik.WinControls.UI.Localization;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// Shows the bound list in an inner DataGridView and turns that grid's events into the
    /// Telerik-shaped events and element objects the rest of the program handles. Each formatted
    /// cell gets an element built by its column, which is passed through CellFormatting and then
    /// ViewCellFormatting and cached by row and column index. Painting, tooltips and command clicks
    /// reuse that cached element, and the cache is emptied whenever the data source is set or
    /// binding completes. The read-only state and the add-new-row button are recomputed together in
    /// AggiornaModifica whenever an editing flag or the data source changes. Leaving the current
    /// row runs UserAddingRow (for a just-added row), RowValidating and CurrentRowChanging in turn.
    /// If one of them cancels and the handle exists, a posted call guarded by _ripristinoRiga moves
    /// the current cell back.
    /// </summary>
    public class RadGridView : Control, ISupportInitialize
    {
        private readonly Dictionary<(int, int), GridCellElement> _elementi = new Dictionary<(int, int), GridCellElement>();
        private object _dataSource;
        private IGridViewDefinition _viewDefinition;
        private readonly Button _nuovaRiga = new Button { Dock = DockStyle.Top, FlatStyle = FlatStyle.Flat, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Visible = false };
        private bool _readOnly, _allowEditRow = true, _allowAddNewRow = true, _ripristinoRiga, _nuovaRigaAnnullata;
        private object _elementoCorrente, _nuovoElemento, _valoreValidato;

        public RadGridView()
        {
            Griglia = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                BackgroundColor = SystemColors.Window,
            };
            Controls.Add(Griglia);
            Controls.Add(_nuovaRiga);
            _nuovaRiga.Click += (s, e) => AggiungiRiga();
            MasterTemplate = new GridViewTemplate(this);
            MasterView = new GridViewInfo(this);
            TableElement = new GridTableElement(this);
            Griglia.CellFormatting += Griglia_CellFormatting;
            Griglia.CellPainting += Griglia_CellPainting;
            Griglia.Paint += Griglia_Paint;
            Griglia.CellToolTipTextNeeded += (s, e) => e.ToolTipText = Elemento(e.RowIndex, e.ColumnIndex) is GridCommandCellElement c ? c.Pulsante.ToolTipText ?? "" : Elemento(e.RowIndex, e.ColumnIndex)?.ToolTipText ?? e.ToolTipText;
            Griglia.CellClick += Griglia_CellClick;
            Griglia.CellContentClick += Griglia_CellContentClick;
            Griglia.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) CellDoubleClick?.Invoke(this, new GridViewCellEventArgs(Riga(e.RowIndex), Colonna(e.ColumnIndex))); };
            Griglia.CellBeginEdit += Griglia_CellBeginEdit;
            Griglia.CellValidating += Griglia_CellValidating;
            Griglia.CellValidated += (s, e) => { if (e.RowIndex >= 0 && Colonna(e.ColumnIndex) != null) CellValidated?.Invoke(this, new CellValidatedEventArgs(Riga(e.RowIndex), Colonna(e.ColumnIndex), _valoreValidato)); };
            Griglia.CurrentCellChanged += Griglia_CurrentCellChanged;
            Griglia.DataBindingComplete += (s, e) => _elementi.Clear();
            Griglia.DataError += Griglia_DataError;
            Griglia.CellMouseClick += Griglia_CellMouseClick;
        }

        public event CellFormattingEventHandler CellFormatting;
        public event CellFormattingEventHandler ViewCellFormatting;
        public event CommandCellClickEventHandler CommandCellClick;
        public event GridViewCellEventHandler CellDoubleClick;
        public event EventHandler<GridViewCellCancelEventArgs> CellBeginEdit;
        public event EventHandler<CellValidatingEventArgs> CellValidating;
        public event EventHandler<CellValidatedEventArgs> CellValidated;
        public event EventHandler<RowValidatingEventArgs> RowValidating;
        public event EventHandler<RowValidatedEventArgs> RowValidated;
        public event EventHandler<GridViewRowCancelEventArgs> UserAddingRow;
        public event EventHandler<CurrentRowChangingEventArgs> CurrentRowChanging;
        public event EventHandler<CurrentRowChangedEventArgs> CurrentRowChanged;

        internal DataGridView Griglia { get; }
        internal DataGridViewCheckBoxColumn ColonnaSelezione { get; private set; }

        public GridViewTemplate MasterTemplate { get; }
        public GridViewInfo MasterView { get; }
        public GridTableElement TableElement { get; }
        public GridViewColumnCollection Columns => MasterTemplate.Columns;
        public GridViewRowCollection Rows => new GridViewRowCollection(this, x => true);
        public GridViewRowCollection SelectedRows => new GridViewRowCollection(this, RigaSelezionata);
        public int RowCount => Rows.Count;

        /// <summary>
        /// Come in Telerik, una riga in cima ("clicca qui per aggiungere una nuova riga") aggiunge un oggetto alla lista;
        /// la riga di inserimento del DataGridView non si usa perché sotto mono non funziona con una lista legata.
        /// </summary>
        public bool AllowAddNewRow { get { return _allowAddNewRow; } set { _allowAddNewRow = value; AggiornaModifica(); } }
        public bool AllowDeleteRow { get { return Griglia.AllowUserToDeleteRows; } set { Griglia.AllowUserToDeleteRows = value; } }
        public bool AllowEditRow { get { return _allowEditRow; } set { _allowEditRow = value; AggiornaModifica(); } }
        public bool ReadOnly { get { return _readOnly; } set { _readOnly = value; AggiornaModifica(); } }
        public bool MultiSelect { get { return Griglia.MultiSelect; } set { Griglia.MultiSelect = value; } }
        public bool AutoSizeRows { get { return Griglia.AutoSizeRowsMode != DataGridViewAutoSizeRowsMode.None; } set { Griglia.AutoSizeRowsMode = value ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None; } }
        public bool AutoGenerateColumns { get { return MasterTemplate.AutoGenerateColumns; } set { MasterTemplate.AutoGenerateColumns = value; } }

        // Raggruppamento, ricerca, scelta colonne e hot tracking non sono usati dai lavori: i valori sono solo tenuti.
        public bool EnableGrouping { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool EnableHotTracking { get; set; }
        public bool AllowColumnChooser { get; set; }
        public bool AllowSearchRow { get; set; }

        public GridViewSelectionMode SelectionMode
        {
            get { return Griglia.SelectionMode == DataGridViewSelectionMode.CellSelect ? GridViewSelectionMode.CellSelect : GridViewSelectionMode.FullRowSelect; }
            set { Griglia.SelectionMode = value == GridViewSelectionMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect; }
        }

        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode
        {
            get { return Griglia.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill ? GridViewAutoSizeColumnsMode.Fill : GridViewAutoSizeColumnsMode.None; }
            set { Griglia.AutoSizeColumnsMode = value == GridViewAutoSizeColumnsMode.Fill ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
        }

        /// <summary>Mostra per prima una colonna di caselle con cui si selezionano le righe.</summary>
        public bool ShowSelectColumn
        {
            get { return ColonnaSelezione != null; }
            set
            {
                if (value && ColonnaSelezione == null)
                {
                    ColonnaSelezione = new DataGridViewCheckBoxColumn { Width = 30, ReadOnly = true, HeaderText = "", Frozen = true };
                    Griglia.Columns.Insert(0, ColonnaSelezione);
                }
                else if (!value && ColonnaSelezione != null)
                {
                    Griglia.Columns.Remove(ColonnaSelezione);
                    ColonnaSelezione = null;
                }
            }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                _nuovoElemento = null;
                _elementi.Clear();
                if (value != null && AutoGenerateColumns)
                {
                    GeneraColonne(value);
                }
                Griglia.DataSource = value;
                AggiornaModifica();
            }
        }

        public IGridViewDefinition ViewDefinition
        {
            get { return _viewDefinition; }
            set
            {
                _viewDefinition = value;
                if (value is ColumnGroupsViewDefinition definizione)
                {
                    Griglia.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                    Griglia.ColumnHeadersHeight = 2 * (Griglia.Font.Height + 10);
                    foreach (GridViewDataColumn colonna in ColonneDelGruppo(definizione.ColumnGroups.Where(x => x.IsPinned)))
                    {
                        colonna.Colonna.Frozen = true;
                    }
                }
                Griglia.Invalidate();
            }
        }

        public GridViewRowInfo CurrentRow
        {
            get
            {
                DataGridViewRow riga = Griglia.CurrentRow ?? Griglia.Rows.Cast<DataGridViewRow>().FirstOrDefault(RigaSelezionata);
                return riga == null || riga.IsNewRow ? null : new GridViewRowInfo(this, riga);
            }
        }

        public GridCellElement CurrentCell
        {
            get
            {
                DataGridViewCell cella = Griglia.CurrentCell;
                return cella == null ? null : new GridCellElement { RowInfo = Riga(cella.RowIndex), ColumnInfo = Colonna(cella.ColumnIndex), Value = cella.Value };
            }
        }

        public void BestFitColumns()
        {
            foreach (GridViewDataColumn colonna in Columns.Where(x => x.IsVisible && x.AutoSizeMode != BestFitColumnMode.None))
            {
                AdattaColonna(colonna.Colonna, colonna.AutoSizeMode == BestFitColumnMode.HeaderCells ? DataGridViewAutoSizeColumnMode.ColumnHeader
                    : colonna.AutoSizeMode == BestFitColumnMode.DisplayedCells ? DataGridViewAutoSizeColumnMode.DisplayedCells : DataGridViewAutoSizeColumnMode.AllCells);
            }
        }

        public void SelectAll()
        {
            if (ColonnaSelezione != null)
            {
                Rows.ToList().ForEach(x => x.IsSelected = true);
            }
            else if (Griglia.MultiSelect)
            {
                Griglia.SelectAll();
            }
        }

        public void ClearSelection()
        {
            if (ColonnaSelezione != null)
            {
                Rows.ToList().ForEach(x => x.IsSelected = false);
            }
            Griglia.ClearSelection();
        }

        internal bool RigaSelezionata(DataGridViewRow pRiga)
        {
            if (ColonnaSelezione != null)
            {
                return pRiga.Cells[ColonnaSelezione.Index].Value is true;
            }
            return pRiga.Selected || pRiga.Cells.Cast<DataGridViewCell>().Any(x => x.Selected);
        }

        internal void SelezionaRiga(DataGridViewRow pRiga, bool pSelezionata)
        {
            if (ColonnaSelezione != null)
            {
                pRiga.Cells[ColonnaSelezione.Index].Value = pSelezionata;
            }
            else if (Griglia.SelectionMode == DataGridViewSelectionMode.CellSelect)
            {
                foreach (DataGridViewCell cella in pRiga.Cells) cella.Selected = pSelezionata;
            }
            else
            {
                pRiga.Selected = pSelezionata;
            }
        }

        internal void RendiCorrente(DataGridViewRow pRiga)
        {
            DataGridViewCell cella = pRiga.Cells.Cast<DataGridViewCell>().FirstOrDefault(x => x.Visible);
            if (cella != null)
            {
                Griglia.CurrentCell = cella;
            }
        }

        private IBindingList ListaModificabile => _dataSource == null ? null : ListBindingHelper.GetList(_dataSource) as IBindingList;

        private void AggiornaModifica()
        {
            Griglia.ReadOnly = _readOnly || !_allowEditRow;
            _nuovaRiga.Text = Localizza("AddNewRowString");
            _nuovaRiga.Visible = _allowAddNewRow && !Griglia.ReadOnly && ListaModificabile?.AllowNew == true;
        }

        /// <summary>Aggiunge alla lista un oggetto nuovo e ne apre la prima cella: lasciando la riga si solleva UserAddingRow.</summary>
        private void AggiungiRiga()
        {
            IBindingList lista = ListaModificabile;
            if (lista == null || _nuovoElemento != null)
            {
                return;
            }
            _nuovoElemento = lista.AddNew();
            (lista as ICancelAddNew)?.EndNew(lista.IndexOf(_nuovoElemento));
            _nuovaRigaAnnullata = false;
            DataGridViewRow riga = Griglia.Rows.Cast<DataGridViewRow>().FirstOrDefault(x => x.DataBoundItem == _nuovoElemento);
            if (riga != null)
            {
                RendiCorrente(riga);
                Griglia.BeginEdit(true);
            }
        }

        /// <summary>Annulla l'inserimento in corso della nuova riga: toglie dalla lista l'oggetto appena creato.</summary>
        internal void AnnullaNuovaRiga()
        {
            if (_nuovoElemento == null || _nuovaRigaAnnullata)
            {
                return;
            }
            _nuovaRigaAnnullata = true;
            Griglia.CancelEdit();
            object elemento = _nuovoElemento;
            Action annulla = () => { ListaModificabile?.Remove(elemento); _nuovoElemento = null; };
            if (IsHandleCreated) BeginInvoke(annulla); else annulla();
        }

        private GridViewRowInfo Riga(int pIndice)
        {
            return new GridViewRowInfo(this, pIndice >= 0 && pIndice < Griglia.Rows.Count ? Griglia.Rows[pIndice] : null);
        }

        private GridViewDataColumn Colonna(int pIndice)
        {
            return pIndice >= 0 ? Griglia.Columns[pIndice].Tag as GridViewDataColumn : null;
        }

        private GridCellElement Elemento(int pRiga, int pColonna)
        {
            return _elementi.TryGetValue((pRiga, pColonna), out GridCellElement elemento) ? elemento : null;
        }

        private static string Localizza(string pId)
        {
            return RadGridLocalizationProvider.CurrentProvider.GetLocalizedString(pId);
        }

        private void AdattaColonna(DataGridViewColumn pColonna, DataGridViewAutoSizeColumnMode pModo)
        {
            int larghezza = pColonna.GetPreferredWidth(pModo, true);
            if (pColonna.InheritedAutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
            {
                pColonna.FillWeight = Math.Max(1, larghezza);
            }
            else
            {
                pColonna.Width = Math.Max(5, larghezza);
            }
        }

        /// <summary>Come Telerik: con AutoGenerateColumns una colonna per ogni campo che non ne ha già una.</summary>
        private void GeneraColonne(object pDataSource)
        {
            foreach (PropertyDescriptor p in ListBindingHelper.GetListItemProperties(pDataSource))
            {
                if (!p.IsBrowsable || Columns.Any(x => string.Equals(x.FieldName, p.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                Type tipo = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                GridViewDataColumn colonna = tipo == typeof(bool) ? new GridViewCheckBoxColumn(p.Name)
                    : tipo == typeof(DateTime) ? new GridViewDateTimeColumn(p.Name)
                    : tipo == typeof(decimal) || tipo == typeof(double) || tipo == typeof(float) ? new GridViewDecimalColumn(p.Name)
                    : new GridViewTextBoxColumn(p.Name);
                colonna.HeaderText = p.DisplayName;
                Columns.Add(colonna);
            }
        }

        private IEnumerable<GridViewDataColumn> ColonneDelGruppo(IEnumerable<GridViewColumnGroup> pGruppi)
        {
            return pGruppi.SelectMany(x => x.Rows).SelectMany(x => x.ColumnNames)
                .Select(n => Columns.FirstOrDefault(c => c.Name == n) ?? Columns.FirstOrDefault(c => c.FieldName == n)).Where(x => x != null);
        }

        private void Griglia_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridViewDataColumn colonna = Colonna(e.ColumnIndex);
            if (e.RowIndex < 0 || colonna == null || Griglia.Rows[e.RowIndex].IsNewRow)
            {
                return;
            }
            GridCellElement cella = colonna.CreaElemento();
            cella.RowInfo = Riga(e.RowIndex);
            cella.ColumnInfo = colonna;
            cella.Value = e.Value;
            cella.Font = e.CellStyle.Font ?? Griglia.Font;
            cella.Image = e.Value as Image;
            string testo = colonna.Formatta(e.Value);
            cella.Text = testo;
            if (cella is GridCommandCellElement comando)
            {
                var colonnaComandi = (GridViewCommandColumn)colonna;
                comando.Pulsante.Text = colonnaComandi.UseDefaultText ? colonnaComandi.DefaultText : testo;
            }
            var args = new CellFormattingEventArgs(cella);
            CellFormatting?.Invoke(this, args);
            ViewCellFormatting?.Invoke(this, args);
            _elementi[(e.RowIndex, e.ColumnIndex)] = cella;
            cella.ApplicaStile(e.CellStyle);
            if (cella is GridCommandCellElement pulsante)
            {
                e.Value = pulsante.Pulsante.Text;
                e.FormattingApplied = true;
            }
            else if (colonna is GridViewTextBoxColumn || cella.Text != testo)
            {
                e.Value = cella.Text;
                e.FormattingApplied = true;
            }
        }

        private void Griglia_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            GridViewDataColumn colonna = Colonna(e.ColumnIndex);
            if (colonna == null)
            {
                return;
            }
            if (e.RowIndex < 0)
            {
                DipingiIntestazione(e, colonna);
                return;
            }
            GridCellElement cella = Elemento(e.RowIndex, e.ColumnIndex);
            if (cella is GridCommandCellElement comando)
            {
                e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
                RadButtonElement pulsante = comando.Pulsante;
                if (pulsante.Visibility == ElementVisibility.Visible)
                {
                    Rectangle area = Rectangle.Inflate(e.CellBounds, -2, -2);
                    ButtonRenderer.DrawButton(e.Graphics, area, pulsante.Text, e.CellStyle.Font, false, comando.Enabled ? PushButtonState.Normal : PushButtonState.Disabled);
                    if (pulsante.Image != null)
                    {
                        e.Graphics.DrawImage(pulsante.Image, area.X + 3, area.Y + (area.Height - Math.Min(pulsante.Image.Height, area.Height)) / 2, Math.Min(pulsante.Image.Width, area.Height), Math.Min(pulsante.Image.Height, area.Height));
                    }
                }
                e.Handled = true;
            }
            else if (cella?.Image != null)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                int lato = Math.Min(cella.Image.Height, e.CellBounds.Height - 2);
                e.Graphics.DrawImage(cella.Image, e.CellBounds.X + 2, e.CellBounds.Y + (e.CellBounds.Height - lato) / 2, lato * cella.Image.Width / Math.Max(1, cella.Image.Height), lato);
                e.Handled = true;
            }
        }

        /// <summary>Le intestazioni passano per ViewCellFormatting; con i gruppi di colonne il testo va nella metà bassa.</summary>
        private void DipingiIntestazione(DataGridViewCellPaintingEventArgs e, GridViewDataColumn pColonna)
        {
            var cella = new GridHeaderCellElement { RowInfo = Riga(-1), ColumnInfo = pColonna, Value = pColonna.HeaderText, Text = pColonna.HeaderText, Font = e.CellStyle.Font ?? Griglia.Font };
            ViewCellFormatting?.Invoke(this, new CellFormattingEventArgs(cella));
            cella.ApplicaStile(e.CellStyle);
            if (!(_viewDefinition is ColumnGroupsViewDefinition))
            {
                return;
            }
            e.PaintBackground(e.ClipBounds, false);
            Rectangle basso = Rectangle.FromLTRB(e.CellBounds.Left, e.CellBounds.Top + e.CellBounds.Height / 2, e.CellBounds.Right, e.CellBounds.Bottom);
            TextRenderer.DrawText(e.Graphics, cella.Text, e.CellStyle.Font, basso, e.CellStyle.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            e.Handled = true;
        }

        private void Griglia_Paint(object sender, PaintEventArgs e)
        {
            if (RowCount == 0)
            {
                Rectangle area = Rectangle.FromLTRB(0, Griglia.ColumnHeadersVisible ? Griglia.ColumnHeadersHeight : 0, Griglia.ClientSize.Width, Griglia.ClientSize.Height);
                TextRenderer.DrawText(e.Graphics, Localizza("NoDataText"), Griglia.Font, area, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (!(_viewDefinition is ColumnGroupsViewDefinition definizione) || !Griglia.ColumnHeadersVisible)
            {
                return;
            }
            // Only the top-level ColumnGroups are drawn here, as one band over the upper half of
            // the header. Telerik's ColumnGroupsViewDefinition also renders nested subgroups as
            // further header rows, and those are not shown by this code.
            foreach (GridViewColumnGroup gruppo in definizione.ColumnGroups)
            {
                List<Rectangle> celle = ColonneDelGruppo(new[] { gruppo }).Where(x => x.IsVisible)
                    .Select(x => Griglia.GetCellDisplayRectangle(x.Colonna.Index, -1, false)).Where(x => x.Width > 0).ToList();
                if (celle.Count == 0)
                {
                    continue;
                }
                Rectangle area = Rectangle.FromLTRB(celle.Min(x => x.Left), celle[0].Top, celle.Max(x => x.Right), celle[0].Top + Griglia.ColumnHeadersHeight / 2);
                var cella = new GridColumnGroupCellElement { RowInfo = Riga(-1), Text = gruppo.Text, Font = Griglia.ColumnHeadersDefaultCellStyle.Font ?? Griglia.Font };
                ViewCellFormatting?.Invoke(this, new CellFormattingEventArgs(cella));
                e.Graphics.FillRectangle(SystemBrushes.Control, area);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, area.X, area.Y, area.Width - 1, area.Height - 1);
                TextRenderer.DrawText(e.Graphics, cella.Text, cella.Font, area, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        private void Griglia_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (ColonnaSelezione != null && e.RowIndex >= 0 && e.ColumnIndex == ColonnaSelezione.Index && !Griglia.Rows[e.RowIndex].IsNewRow)
            {
                Riga(e.RowIndex).IsSelected = !Riga(e.RowIndex).IsSelected;
            }
        }

        private void Griglia_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && Colonna(e.ColumnIndex) is GridViewCommandColumn colonna
                && (!(Elemento(e.RowIndex, e.ColumnIndex) is GridCommandCellElement cella) || (cella.Enabled && cella.Pulsante.Visibility == ElementVisibility.Visible)))
            {
                CommandCellClick?.Invoke(this, new GridViewCellEventArgs(Riga(e.RowIndex), colonna));
            }
        }

        private void Griglia_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var args = new GridViewCellCancelEventArgs(Riga(e.RowIndex), Colonna(e.ColumnIndex));
            CellBeginEdit?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        private void Griglia_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            GridViewDataColumn colonna = Colonna(e.ColumnIndex);
            if (e.RowIndex < 0 || colonna == null)
            {
                return;
            }
            // Il valore nuovo è quello scritto nella cella (sotto mono CellValidated arriva prima che sia salvato).
            _valoreValidato = Griglia.IsCurrentCellInEditMode ? e.FormattedValue : Griglia[e.ColumnIndex, e.RowIndex].Value;
            var args = new CellValidatingEventArgs(Riga(e.RowIndex), colonna, _valoreValidato, Griglia[e.ColumnIndex, e.RowIndex].Value);
            CellValidating?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        /// <summary>
        /// Cambio della riga corrente (i DataGridView di mono non sollevano RowValidating: la validazione della riga sta qui).
        /// Lasciando la riga appena aggiunta solleva UserAddingRow, poi RowValidating/RowValidated e CurrentRowChanging:
        /// se uno li annulla si torna alla riga di prima, altrimenti CurrentRowChanged.
        /// </summary>
        private void Griglia_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewRow nuova = Griglia.CurrentRow;
            object elemento = nuova?.DataBoundItem;
            if (_ripristinoRiga || Equals(elemento, _elementoCorrente))
            {
                return;
            }
            DataGridViewRow precedente = Griglia.Rows.Cast<DataGridViewRow>().FirstOrDefault(x => x.DataBoundItem != null && Equals(x.DataBoundItem, _elementoCorrente));
            var args = new CurrentRowChangingEventArgs();
            if (precedente != null && LasciaRiga(precedente))
            {
                CurrentRowChanging?.Invoke(this, args);
            }
            else if (precedente != null)
            {
                args.Cancel = true;
            }
            if (args.Cancel && IsHandleCreated)
            {
                BeginInvoke(new Action(() =>
                {
                    _ripristinoRiga = true;
                    try { RendiCorrente(precedente); }
                    finally { _ripristinoRiga = false; }
                }));
                return;
            }
            _elementoCorrente = elemento;
            CurrentRowChanged?.Invoke(this, new CurrentRowChangedEventArgs(new GridViewRowInfo(this, nuova)));
        }

        /// <summary>Validazione della riga che si lascia; false se un gestore la annulla (si resta sulla riga).</summary>
        private bool LasciaRiga(DataGridViewRow pRiga)
        {
            if (_nuovoElemento != null && pRiga.DataBoundItem == _nuovoElemento)
            {
                if (_nuovaRigaAnnullata)
                {
                    return true;
                }
                var aggiunta = new GridViewRowCancelEventArgs(new GridViewNewRowInfo(this, pRiga));
                UserAddingRow?.Invoke(this, aggiunta);
                if (aggiunta.Cancel)
                {
                    return _nuovaRigaAnnullata;
                }
                _nuovoElemento = null;
            }
            var validazione = new RowValidatingEventArgs();
            RowValidating?.Invoke(this, validazione);
            if (validazione.Cancel)
            {
                return false;
            }
            RowValidated?.Invoke(this, new RowValidatedEventArgs(new GridViewRowInfo(this, pRiga)));
            return true;
        }

        private void Griglia_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            if ((e.Context & DataGridViewDataErrorContexts.Commit) != 0 || (e.Context & DataGridViewDataErrorContexts.Parsing) != 0)
            {
                MessageBox.Show(Localizza("PleaseSetValidCellValue"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>Menu del tasto destro: "Copia" sulle celle, "Adatta larghezza" sulle intestazioni.</summary>
        private void Griglia_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.ColumnIndex < 0)
            {
                return;
            }
            // The menu holds a single item: Copy on data cells, or Best Fit on column headers.
            // Telerik's own context menus offer more entries, such as Paste on cells and Sort,
            // Hide Column or Pin on headers.
            var menu = new ContextMenuStrip();
            if (e.RowIndex >= 0)
            {
                object valore = Griglia[e.ColumnIndex, e.RowIndex].FormattedValue;
                menu.Items.Add(Localizza("CopyMenuItem"), null, (s, a) => Clipboard.SetText(valore?.ToString() ?? ""));
            }
            else
            {
                DataGridViewColumn colonna = Griglia.Columns[e.ColumnIndex];
                menu.Items.Add(Localizza("BestFitMenuItem"), null, (s, a) => AdattaColonna(colonna, DataGridViewAutoSizeColumnMode.AllCells));
            }
            menu.Show(Griglia, Griglia.PointToClient(Cursor.Position));
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
