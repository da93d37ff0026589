/*
 * Shows a generic in-panel list from which the user checks one or more items of type T, and
 * returns them. MostraForm stores the list and display settings, configures the list view
 * (checkboxes, multi-select, sorting, a text filter and a column handler), binds the data and then
 * awaits ShowIntoPanelAsync. ListViewElementi_ItemCheckedChanged and SelezionaDeselezionaTutti
 * keep SelectedItems in step with the check boxes, and MostraForm returns that same list. The list
 * is emptied when the panel closes without OK. Saving requires at least one selected item.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Properties;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher
{
    public partial class UcSceltaElementi<T> : UcBase where T : class, ISelezionabileInElenco
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem dimensioniColonneToolStripMenuItem;
        private RadButton cmdSalva;
        private RadButton cmdAnnulla;
        private RadButton cmdSelTutti;
        private RadLabel radLabel1;
        private RadListView listViewElementi;
        private RadCheckBox chkMostraTutti;
        private RadTextBox txtRicerca;
        private RadPanel radPanel2;
        private RadPictureBox picIconaOperazione;
        private RadLabel lblTitolo;
        private RadLabel lblSottoTitolo;

        /// <summary>
        /// Setting the title updates the control text and the label, then AggiornaTitolo may add
        /// the item count.
        /// </summary>
        public string Titolo
        {
            get
            {
                return _titolo;
            }
            set
            {
                _titolo = value;
                this.Text = _titolo;
                lblTitolo.Text = _titolo;
                AggiornaTitolo();
            }
        }

        /// <summary>
        /// Appends the current item count only when the list has rows. For example, a title of
        /// "Scegli" with 3 rows shows "Scegli (3)", while an empty list leaves the plain title.
        /// </summary>
        void AggiornaTitolo()
        {
            int nElementi = listViewElementi.Items.Count;
            if (nElementi > 0)
            {
                this.Text = Titolo + " (" + nElementi.ToString() + ")";
                lblTitolo.Text = this.Text;
            }
        }

        public string SottoTitolo
        {
            get
            {
                return _sottoTitolo;
            }
            // This setter also overwrites this.Text, so whichever of Titolo or SottoTitolo is set
            // last decides the control text; MostraForm sets SottoTitolo last.
            set
            {
                _sottoTitolo = value;
                this.Text = _sottoTitolo;
                lblSottoTitolo.Text = _sottoTitolo;
            }
        }

        public bool AttivaSelezione { get; set; } = true;

        public bool AbilitaSelezioneMultipla { get; set; }

        /// <summary>
        /// MostraForm returns this same instance, so the caller receives the live list rather than
        /// a copy.
        /// </summary>
        public List<T> SelectedItems { get; private set; }

        private string _titolo = "Scegli";
        private string _sottoTitolo = "Seleziona elementi";

        private List<T> items;


        public UcSceltaElementi(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            Inizializzazioni();
        }
        public UcSceltaElementi()
        {
            Inizializzazioni();
        }

        private void Inizializzazioni()
        {
            InitializeComponent();

            // Created once here; later code only clears and refills this list and never replaces
            // it.
            SelectedItems = new List<T>();

            this.Load += FrmSceltaElementi_Load;

            listViewElementi.ItemCheckedChanged += ListViewElementi_ItemCheckedChanged;

            cmdSelTutti.Click += CmdSelTutti_Click;
            cmdSalva.Click += btnOK_Click;
            cmdAnnulla.Click += btnCancel_Click;

        }


        /// <summary>
        /// Keeps SelectedItems in line with the check state: checking a row adds its bound item,
        /// and unchecking removes it. In single-selection mode every other row is turned Off first,
        /// so only the newly checked row stays checked.
        /// </summary>
        private void ListViewElementi_ItemCheckedChanged(object sender, ListViewItemEventArgs e)
        {

            T selezionato = e.Item.DataBoundItem as T;

            if (e.Item.CheckState == ToggleState.On)
            {
                if (AbilitaSelezioneMultipla == false)
                {
                    //deseleziono gli altri elementi
                    foreach (ListViewDataItem item in listViewElementi.Items)
                    {
                        if (item != e.Item)
                        {
                            item.CheckState = ToggleState.Off;
                        }
                    }
                }

                SelectedItems.Add(selezionato);
            }
            else
            {
                SelectedItems.Remove(selezionato);
            }
        }

        /// <summary>
        /// The button's Tag stores the last action, and null is treated as false. The first click
        /// therefore flips it to true and selects everything, the next click deselects everything,
        /// and so on.
        /// </summary>
        private void CmdSelTutti_Click(object sender, EventArgs e)
        {
            if (cmdSelTutti.Tag == null)
                cmdSelTutti.Tag = false;

            //inverte il valore di seleziona_tutti
            cmdSelTutti.Tag = !((bool)cmdSelTutti.Tag);

            SelezionaDeselezionaTutti(((bool)cmdSelTutti.Tag));
        }

        /// <summary>
        /// Clears SelectedItems, checks or unchecks every row, then rebuilds the list from the rows
        /// whose bound object is a T. The Contains test keeps each item in the list at most once.
        /// </summary>
        public void SelezionaDeselezionaTutti(bool pSeleziona)
        {
            SelectedItems.Clear();


            if (pSeleziona)
            {
                listViewElementi.CheckAllItems();
            }
            else
            {

                listViewElementi.UncheckAllItems();
            }

            //aggiorno la lista di oggetti selezionati
            foreach (ListViewDataItem item in listViewElementi.Items)
            {
                T selezionato = item.DataBoundItem as T;
                if (selezionato != null)
                {
                    item.CheckState = pSeleziona ? ToggleState.On : ToggleState.Off;
                    if (pSeleziona && !SelectedItems.Contains(selezionato))
                    {
                        SelectedItems.Add(selezionato);
                    }
                }
            }

        }

        private void FrmSceltaElementi_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs before EffettuaDataBinding, so the filter and the ColumnCreating handler are
        /// already in place when binding creates the columns.
        /// </summary>
        public void ConfiguraListView()
        {
            listViewElementi.ViewType = ListViewType.DetailsView;
            listViewElementi.FullRowSelect = true;
            listViewElementi.ShowCheckBoxes = false;
            // Without checkboxes the show-all box is disabled as well; multi-select follows
            // AbilitaSelezioneMultipla.
            if (AttivaSelezione)
            {
                listViewElementi.ShowCheckBoxes = true;
            }
            else
            {
                chkMostraTutti.Enabled = false;
            }

            listViewElementi.MultiSelect = false;
            if (AbilitaSelezioneMultipla)
            {
                listViewElementi.MultiSelect = true;
            }

            listViewElementi.EnableColumnSort = true;
            listViewElementi.EnableSorting = true;
            listViewElementi.EnableFiltering = true;
            listViewElementi.ListViewElement.DataView.Filter = (item) => { return funzioneFiltroListView(item); };

            listViewElementi.Columns.Clear();

            listViewElementi.ColumnCreating += listViewElementi_ColumnCreating;

        }

        /// <summary>
        /// Only Codice (150 wide) and Descrizione (400 wide) are shown; every other column the
        /// binding creates from T is hidden.
        /// </summary>
        private void listViewElementi_ColumnCreating(object sender, ListViewColumnCreatingEventArgs e)
        {
            if (e.Column.FieldName == "Codice")
            {
                e.Column.HeaderText = "Codice";
                e.Column.Width = 150F;
            }
            else if (e.Column.FieldName == "Descrizione")
            {
                e.Column.HeaderText = "Descrizione";
                e.Column.Width = 400F;
            }
            else
            {
                e.Column.Visible = false;
            }
        }

        private async void btnOK_Click(object sender, EventArgs e)
        {
            if (Validazione(true))
            {
                await ChiudiOK();
            }
        }

        private async void btnCancel_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();
        }

        /// <summary>
        /// Blocks closing with OK while nothing is selected and shows an information message
        /// instead.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            //Verifica SelectedItems

            if (SelectedItems.Count == 0)
            {
                CUtility.CaronteMessageBox("Seleziona almeno un elemento.", "", MessageBoxButtons.OK, MessageBoxIcon.Information, -1);
                return false;
            }

            return true;
        }




        /// <summary>
        /// Mostra il form per la selezione di uno o più elementi da una lista
        /// </summary>
        /// <param name="pParent"></param>
        /// <param name="pElementi"></param>
        /// <param name="pTitolo"></param>
        /// <param name="pSelezioneMultipla"></param>
        /// <param name="pAbilitaCheckBox"></param>
        /// <returns></returns>
        public async Task<List<T>> MostraForm(Form pParent, List<T> pElementi, string pTitolo = "Scegli", bool pSelezioneMultipla = false, bool pAbilitaCheckBox = true, string pSottoTitolo = "Scegli elementi", System.Drawing.Image pIcona = null)
        {
            // The settings are stored before ConfiguraListView runs, because it reads
            // AttivaSelezione and AbilitaSelezioneMultipla.
            items = pElementi;
            Titolo = pTitolo;
            SottoTitolo = pSottoTitolo;
            AbilitaSelezioneMultipla = pSelezioneMultipla;
            AttivaSelezione = pAbilitaCheckBox;

            // Falls back to a question icon and scales whichever image is used to 24x24 for the
            // header.
            pIcona = pIcona ?? Resources.icons8_question_64;
            picIconaOperazione.Image = new Bitmap(pIcona, new Size(24, 24));


            ConfiguraListView();
            EffettuaDataBinding();

            // Any result other than OK empties the selection, so cancelling returns an empty list,
            // never null.
            if (await ShowIntoPanelAsync(formRef.RenderingZone) != DialogResult.OK)
                SelectedItems.Clear();

            return SelectedItems;
        }


        private void EffettuaDataBinding()
        {
            listViewElementi.DataSource = null;

            listViewElementi.DataSource = items;
        }

        /// <summary>
        /// Case-insensitive substring match of the row value's text against the search box. An
        /// empty search matches every row, because any string contains the empty string.
        /// </summary>
        private bool funzioneFiltroListView(ListViewDataItem item)
        {
            if (item.Value.ToString().ToLower().Contains(txtRicerca.Text.ToLower()))
            {
                return true;
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
