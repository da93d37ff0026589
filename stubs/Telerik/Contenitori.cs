// Stand-in per Telerik UI for WinForms (non servito qui): i contenitori. RadSplitContainer dispone i suoi SplitPanel
// affiancati (o impilati) secondo SizeInfo; RadPageView è un TabControl le cui linguette si possono nascondere;
// RadWizard mostra una pagina alla volta con i pulsanti Indietro/Avanti/Fine/Annulla e ne solleva gli eventi.
using System.ComponentModel;
using Telerik.WinControls.UI.Docking;

namespace Telerik.WinControls.UI.Docking
{
    public enum SplitPanelSizeMode { Auto, Absolute }
}

namespace Telerik.WinControls.UI
{
    public class SplitPanelSizeInfo
    {
        private readonly SplitPanel _pannello;
        private SplitPanelSizeMode _sizeMode;
        private Size _absoluteSize, _minimumSize, _maximumSize;

        internal SplitPanelSizeInfo(SplitPanel pPannello) { _pannello = pPannello; }

        public SplitPanelSizeMode SizeMode { get { return _sizeMode; } set { _sizeMode = value; _pannello.Parent?.PerformLayout(); } }
        public Size AbsoluteSize { get { return _absoluteSize; } set { _absoluteSize = value; _pannello.Parent?.PerformLayout(); } }
        public Size MinimumSize { get { return _minimumSize; } set { _minimumSize = value; _pannello.Parent?.PerformLayout(); } }
        public Size MaximumSize { get { return _maximumSize; } set { _maximumSize = value; _pannello.Parent?.PerformLayout(); } }
    }

    public class SplitPanel : Panel, ISupportInitialize
    {
        private bool _collapsed;

        public SplitPanel()
        {
            SizeInfo = new SplitPanelSizeInfo(this);
        }

        public SplitPanelSizeInfo SizeInfo { get; }

        public bool Collapsed
        {
            get { return _collapsed; }
            set { _collapsed = value; Visible = !value; Parent?.PerformLayout(); }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>
    /// Dispone i SplitPanel nell'ordine in cui sono aggiunti: affiancati (Orientation.Vertical, come Telerik) o impilati.
    /// Un pannello Absolute prende la sua AbsoluteSize entro i limiti minimo e massimo, gli Auto si dividono il resto.
    /// </summary>
    public class RadSplitContainer : Panel, ISupportInitialize
    {
        /// <summary>
        /// No draggable splitter sits in these gaps, so the user cannot resize the panels with the
        /// mouse as in Telerik's RadSplitContainer.
        /// </summary>
        private const int SPAZIO_SPLITTER = 4;
        private Orientation _orientation = Orientation.Vertical;

        public Orientation Orientation { get { return _orientation; } set { _orientation = value; PerformLayout(); } }
        /// <summary>
        /// Kept but never read: no collapse buttons appear between the panels, unlike Telerik when
        /// this is true.
        /// </summary>
        public bool UseSplitterButtons { get; set; }
        public List<SplitPanel> SplitPanels => Controls.OfType<SplitPanel>().ToList();

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            List<SplitPanel> pannelli = SplitPanels.Where(x => !x.Collapsed).ToList();
            bool affiancati = _orientation == Orientation.Vertical;
            int disponibile = (affiancati ? ClientSize.Width : ClientSize.Height) - SPAZIO_SPLITTER * Math.Max(0, pannelli.Count - 1);
            var misure = new Dictionary<SplitPanel, int>();
            foreach (SplitPanel p in pannelli.Where(x => x.SizeInfo.SizeMode == SplitPanelSizeMode.Absolute))
            {
                misure[p] = Limita(affiancati ? p.SizeInfo.AbsoluteSize.Width : p.SizeInfo.AbsoluteSize.Height, p, affiancati);
            }
            List<SplitPanel> automatici = pannelli.Where(x => !misure.ContainsKey(x)).ToList();
            int resto = Math.Max(0, disponibile - misure.Values.Sum());
            foreach (SplitPanel p in automatici)
            {
                misure[p] = resto / automatici.Count;
            }
            if (automatici.Count == 0 && pannelli.Count > 0)
            {
                misure[pannelli.Last()] += resto;
            }
            int posizione = 0;
            foreach (SplitPanel p in pannelli)
            {
                p.Bounds = affiancati ? new Rectangle(posizione, 0, misure[p], ClientSize.Height) : new Rectangle(0, posizione, ClientSize.Width, misure[p]);
                posizione += misure[p] + SPAZIO_SPLITTER;
            }
        }

        private static int Limita(int pMisura, SplitPanel pPannello, bool pAffiancati)
        {
            int minimo = pAffiancati ? pPannello.SizeInfo.MinimumSize.Width : pPannello.SizeInfo.MinimumSize.Height;
            int massimo = pAffiancati ? pPannello.SizeInfo.MaximumSize.Width : pPannello.SizeInfo.MaximumSize.Height;
            pMisura = Math.Max(pMisura, minimo);
            return massimo > 0 ? Math.Min(pMisura, massimo) : pMisura;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public enum PageViewItemSizeMode { Individual, EqualHeight }
    public enum StripViewButtons { None, Scroll }

    /// <summary>La linguetta di una pagina: nasconderla (Collapsed/Hidden) toglie la pagina dalle schede visibili.</summary>
    public class RadPageViewItem : LightVisualElement
    {
        internal RadPageViewItem(RadPageViewPage pPagina) { Proprietario = pPagina; }

        /// <summary>
        /// Border settings are only stored, and the tabs are drawn by the TabControl without them,
        /// unlike Telerik, which draws these item borders.
        /// </summary>
        public bool DrawBorder { get; set; }
        public BorderBoxStyle BorderBoxStyle { get; set; }
        public float BorderLeftWidth { get; set; }
        public float BorderTopWidth { get; set; }
        public float BorderRightWidth { get; set; }
        public float BorderBottomWidth { get; set; }

        internal override void ApplicaAlProprietario(RadProperty pProprieta, object pValore)
        {
            if (pValore is ElementVisibility)
            {
                ((RadPageViewPage)Proprietario).Vista?.AggiornaSchede();
            }
        }
    }

    public class RadPageViewPage : TabPage
    {
        private Image _image;

        public RadPageViewPage()
        {
            Item = new RadPageViewItem(this);
        }

        public RadPageViewItem Item { get; }

        /// <summary>La vista a cui la pagina appartiene, anche mentre la sua linguetta è nascosta.</summary>
        internal RadPageView Vista { get; set; }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Vista?.AggiornaImmagine(this); }
        }
    }

    public class RadPageViewElement : LightVisualElement
    {
    }

    public class RadPageViewStripElement : RadPageViewElement
    {
        private readonly RadPageView _vista;

        internal RadPageViewStripElement(RadPageView pVista) { _vista = pVista; }

        public IEnumerable<RadPageViewItem> Items => _vista.Pages.Select(x => x.Item);
        /// <summary>
        /// Both are kept but change nothing: no close button appears on the tabs when
        /// ShowItemCloseButton is true, unlike Telerik, and StripButtons does not govern the
        /// TabControl's own scroll arrows.
        /// </summary>
        public bool ShowItemCloseButton { get; set; }
        public StripViewButtons StripButtons { get; set; }
    }

    public class RadPageView : TabControl, ISupportInitialize
    {
        private readonly List<RadPageViewPage> _pagine = new List<RadPageViewPage>();

        public RadPageView()
        {
            ShowToolTips = true;
            ViewElement = new RadPageViewStripElement(this);
        }

        public event EventHandler SelectedPageChanged;

        public IReadOnlyList<RadPageViewPage> Pages => _pagine;
        public RadPageViewElement ViewElement { get; }
        /// <summary>
        /// Stored only: the tab sizes follow the TabControl's own sizing, not this mode as in
        /// Telerik.
        /// </summary>
        public PageViewItemSizeMode ItemSizeMode { get; set; }

        public RadPageViewPage SelectedPage
        {
            get { return SelectedTab as RadPageViewPage; }
            set { SelectedTab = value; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedPageChanged?.Invoke(this, e);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is RadPageViewPage pagina && !_pagine.Contains(pagina))
            {
                _pagine.Add(pagina);
                pagina.Vista = this;
                AggiornaImmagine(pagina);
            }
        }

        /// <summary>Rimette fra le schede, nell'ordine delle pagine, quelle con la linguetta visibile e toglie le altre.</summary>
        internal void AggiornaSchede()
        {
            TabPage[] visibili = _pagine.Where(x => x.Item.Visibility == ElementVisibility.Visible).ToArray<TabPage>();
            if (!visibili.SequenceEqual(TabPages.Cast<TabPage>()))
            {
                TabPage selezionata = SelectedTab;
                TabPages.Clear();
                TabPages.AddRange(visibili);
                SelectedTab = visibili.Contains(selezionata) ? selezionata : SelectedTab;
            }
        }

        internal void AggiornaImmagine(RadPageViewPage pPagina)
        {
            string chiave = pPagina.GetHashCode().ToString();
            ImageList ??= new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            ImageList.Images.RemoveByKey(chiave);
            if (pPagina.Image != null)
            {
                ImageList.Images.Add(chiave, pPagina.Image);
            }
            pPagina.ImageKey = pPagina.Image != null ? chiave : "";
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class WizardPage
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Header { get; set; }
        public Panel ContentArea { get; set; }
    }

    public class WizardWelcomePage : WizardPage
    {
    }

    public class WizardCompletionPage : WizardPage
    {
    }

    public class WizardCancelEventArgs : CancelEventArgs
    {
    }

    public delegate void WizardCancelEventHandler(object sender, WizardCancelEventArgs e);

    public class SelectedPageChangedEventArgs : EventArgs
    {
        internal SelectedPageChangedEventArgs(WizardPage pSelezionata)
        {
            SelectedPage = pSelezionata;
        }

        public WizardPage SelectedPage { get; }
    }

    /// <summary>
    /// Procedura guidata: in alto titolo e intestazione della pagina, in mezzo il suo ContentArea, in basso i pulsanti.
    /// Avanti e Indietro sollevano Next e Previous (annullabili) e, se nessuno annulla, passano alla pagina seguente o
    /// precedente di Pages; Fine (sulla pagina di completamento) solleva Finish, Annulla solleva Cancel.
    /// </summary>
    public class RadWizard : Control, ISupportInitialize
    {
        private readonly Panel _testata = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Color.White };
        private readonly Label _titolo = new Label { Dock = DockStyle.Top, Height = 26, Padding = new Padding(8, 6, 0, 0) };
        private readonly Label _intestazione = new Label { Dock = DockStyle.Fill, Padding = new Padding(16, 2, 0, 0) };
        // pulsanti e pannello a misura del testo: il form che scala col suo font li rimpicciolirebbe fino a non scriverne il testo con mono
        private readonly FlowLayoutPanel _pulsanti = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4), AutoSize = true };
        private readonly Button _annulla = new Button { Text = "Cancel", AutoSize = true };
        private readonly Button _fine = new Button { Text = "Finish", AutoSize = true };
        private readonly Button _avanti = new Button { Text = "Next >", AutoSize = true };
        private readonly Button _indietro = new Button { Text = "< Back", AutoSize = true };
        private WizardPage _selectedPage;

        public RadWizard()
        {
            _titolo.Font = new Font(Font, FontStyle.Bold);
            _testata.Controls.Add(_intestazione);
            _testata.Controls.Add(_titolo);
            _pulsanti.Controls.AddRange(new Control[] { _annulla, _fine, _avanti, _indietro });
            Controls.Add(_testata);
            Controls.Add(_pulsanti);
            _avanti.Click += (s, e) => Sposta(Next, +1);
            _indietro.Click += (s, e) => Sposta(Previous, -1);
            _fine.Click += (s, e) => Finish?.Invoke(this, EventArgs.Empty);
            _annulla.Click += (s, e) => Cancel?.Invoke(this, EventArgs.Empty);
        }

        public event WizardCancelEventHandler Next;
        public event WizardCancelEventHandler Previous;
        public event EventHandler Finish;
        public event EventHandler Cancel;
        public event EventHandler<SelectedPageChangedEventArgs> SelectedPageChanged;

        public List<WizardPage> Pages { get; } = new List<WizardPage>();
        public WizardWelcomePage WelcomePage { get; set; }
        public WizardCompletionPage CompletionPage { get; set; }
        /// <summary>
        /// Kept but never drawn, while Telerik shows this icon in the page header.
        /// </summary>
        public Image PageHeaderIcon { get; set; }

        public WizardPage SelectedPage
        {
            get { return _selectedPage ?? WelcomePage ?? Pages.FirstOrDefault(); }
            set
            {
                WizardPage precedente = SelectedPage;
                _selectedPage = value;
                MostraPagina();
                if (precedente != value)
                {
                    SelectedPageChanged?.Invoke(this, new SelectedPageChangedEventArgs(value));
                }
            }
        }

        private void Sposta(WizardCancelEventHandler pEvento, int pDirezione)
        {
            var args = new WizardCancelEventArgs();
            pEvento?.Invoke(this, args);
            int indice = Pages.IndexOf(SelectedPage) + pDirezione;
            if (!args.Cancel && indice >= 0 && indice < Pages.Count)
            {
                SelectedPage = Pages[indice];
            }
        }

        /// <summary>Mostra il contenuto della pagina selezionata nell'area fra testata e pulsanti e adegua i pulsanti.</summary>
        private void MostraPagina()
        {
            WizardPage pagina = SelectedPage;
            Rectangle area = Rectangle.FromLTRB(0, _testata.Bottom, ClientSize.Width, _pulsanti.Top);
            foreach (WizardPage p in Pages.Where(x => x.ContentArea != null))
            {
                p.ContentArea.Bounds = area;
                p.ContentArea.Visible = p == pagina;
            }
            _titolo.Text = pagina?.Title;
            _intestazione.Text = pagina?.Header;
            _indietro.Enabled = pagina != null && Pages.IndexOf(pagina) > 0;
            _avanti.Visible = pagina != CompletionPage;
            _fine.Visible = pagina == CompletionPage;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            MostraPagina();
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { MostraPagina(); }
    }
}
