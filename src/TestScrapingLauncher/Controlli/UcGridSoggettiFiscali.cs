/*
 * Shows the fiscal subjects of one or more configuration profiles in a Telerik RadListView, with
 * licence-based filtering, check-box selection, text search and add, edit, delete and
 * paste-from-Excel actions. A host sets the public flags and listaProfili, calls ImpostaPadre,
 * then awaits Inizializza, which configures the list view and runs EffettuaDataBinding.
 * EffettuaDataBinding rebuilds _lstForDataBinding from the profiles, applying the licence rules
 * and the display flags. It runs again after every "show all" toggle, edit, delete or paste,
 * saving the checked items first and re-checking them afterwards through _listaSelezionati. Edits
 * and deletions change the single profile's listaCondominiAmministrati, save the configuration and
 * send the subjects to the CRM through formRef.
 */
using SolteDex;
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher.Controlli
{
    public partial class UcGridSoggettiFiscali : UserControl
    {
        /// <summary>
        /// Receives pListaDataSource at the start of each binding; the list view is bound to it and
        /// then immediately unbound before the real list is built.
        /// </summary>
        private List<CSoggettoFiscale> _listaSoggettiFiscali;
        /// <summary>
        /// Backing field for listaProfili; every binding iterates it, and several actions are
        /// allowed only when it holds exactly one profile.
        /// </summary>
        private List<CConfigurazioneProfiloCaronte> _listaProfili;
        /// <summary>
        /// Parent form set by ImpostaPadre; it is passed to the subject editor and the
        /// service-activation request, and is used to send subjects to the CRM after edits or
        /// deletions.
        /// </summary>
        protected FrmIniziale formRef;
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.UI.RadButton cmdElimina;
        private Telerik.WinControls.UI.RadButton cmdNuovo;
        private Telerik.WinControls.UI.RadButton cmdIncollaDaExcel;
        private Telerik.WinControls.UI.RadButton cmdSelTutti;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadCheckBox chkMostraTutti;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitolo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtRicerca;
        private Telerik.WinControls.UI.RadListView listViewSoggetti;
        private Telerik.WinControls.UI.RadButton cmdAttivaServizi;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<CConfigurazioneProfiloCaronte> listaProfili
        {
            // Besides storing the list, the setter shows the New and Delete buttons only for a
            // single profile, because both actions need one target profile. Inizializza later sets
            // the same buttons from ConsentiModificaSoggettiFiscali, so whichever runs last
            // decides their visibility.
            get { return _listaProfili; }
            set
            {
                _listaProfili = value;                
                cmdNuovo.Visible = _listaProfili.Count == 1;
                cmdElimina.Visible = _listaProfili.Count == 1;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<CSoggettoFiscale> SoggettiFiscaliDaMostrare { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SceltaUnicoElemento { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AttivaSelezione { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MostraSoloUltimiAggiunti { get; set; }

        /// <summary>
        /// Operation set by ImpostaPadre; it drives the licence check per subject, the visibility
        /// of the "associato" column and the mode of the editor and activation popups.
        /// </summary>
        OperazioniDisponibiliEnum _operazione { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ConsentiModificaSoggettiFiscali { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ModalitaRichiestaLicenze { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AbilitaIncollaDaExcel { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AbilitaVerifica { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisattivaControlloServizi { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MostraBottoneVerifica { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Verifica { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoInserimentoSeVuoti { get; set; }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DoppioClickApreSoggetto { get; set; }

        /// <summary>
        /// Called only by the constructor: builds the designer controls, sets the default title and
        /// wires the handlers that do not depend on host settings. Checked is set to false before
        /// CheckStateChanged is attached, so the assignment does not start a binding while
        /// listaProfili is still unset.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();
            ImpostaTitolo("Elenco Soggetti Fiscali");

            cmdSelTutti.Click += CmdSelTutti_Click;
            chkMostraTutti.Checked = false;
            chkMostraTutti.CheckStateChanged += ChkMostraAncheSenzaLic_CheckedChanged;
            txtRicerca.TextChanged += TxtRicerca_TextChanged;
            cmdAttivaServizi.Click += CmdAttivaServizi_Click;
        }

        /// <summary>
        /// Refuses when more than one profile is loaded. Otherwise FirstOrDefault yields the single
        /// profile, or null for an empty list, and that value is passed with the current operation
        /// to the shared activation request.
        /// </summary>
        private async void CmdAttivaServizi_Click(object sender, EventArgs e)
        {
            if (listaProfili.Count > 1)
            {
                CUtility.CaronteMessageBox("Attualmente non è possibile gestire la richiesta di attivazione dei servizi per più profili contemporaneamente", "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            var ps = listaProfili.FirstOrDefault();
          

            await CComuniStatiche.RichiediAttivazioneServiziTramiteOrdine(formRef, this, ps, _operazione, true, null);
        }

        /// <summary>
        /// The list actually bound to the view after filtering and sorting;
        /// GestioneMostrarePrimaISelezionati replaces it with a new sorted list on every binding.
        /// </summary>
        private List<CSoggettoFiscale> _lstForDataBinding { get; set; } = new List<CSoggettoFiscale>();
        /// <summary>
        /// Every subject that passed the licence-manager gate during the last binding, including
        /// those hidden by the "show all", licence-mode or recent-only filters.
        /// </summary>
        private List<CSoggettoFiscale> lstCompletaSoggetti { get; set; } = new List<CSoggettoFiscale>();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MostraAncheRappresentanteLegale { get; set; } = true;


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisabilitaCondominiSenzaLicenza { get; set; } = true;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Titolo { get; set; } = "Scelta soggetti fiscali";
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> listaCFSoggettiDaPreSelezionare { get; set; } = new List<string>();
        /// <summary>
        /// Subjects remembered as checked between bindings; filled from the view by
        /// SalvaSelezionePrecedente and from listaCFSoggettiDaPreSelezionare, and used both to sort
        /// checked subjects first and to re-check them.
        /// </summary>
        private List<CSoggettoFiscale> _listaSelezionati { get; set; } = new List<CSoggettoFiscale>();
        /// <summary>
        /// Index of the current item, kept by ListViewSoggetti_CurrentItemChanged and restored
        /// after rebinding. It starts at -1, and a null value (IndexOf through a null list) fails
        /// the range test, so nothing is restored in either case.
        /// </summary>
        private int? selectedRowIndex = -1;

        #region "Costruttori"

        public UcGridSoggettiFiscali()
        {
            Inizializzazioni();
        }

        #endregion

        #region "Metodi"
        /// <summary>
        /// Imposta il puntatore al form padre e i parametri di partenza.
        /// </summary>
        /// <param name="pFormPrincipale"></param>        
        /// <param name="pOperazione"></param>
        /// <param name="pPadre"></param>
        public void ImpostaPadre(FrmIniziale pFormPrincipale, OperazioniDisponibiliEnum pOperazione, object pPadre)
        {
            // Only the form and the operation are kept; the operation must be set before
            // Inizializza, because binding and column creation read it.
            formRef = pFormPrincipale;
            _operazione = pOperazione;
        }

        /// <summary>
        /// These accessors hand out the inner controls so a host can restyle, hide or reposition
        /// them without this control exposing each property.
        /// </summary>
        public Telerik.WinControls.UI.RadButton getBottoneNuovo()
        {
            return cmdNuovo;
        }
        public Telerik.WinControls.UI.RadButton getBottoneElimina()
        {
            return cmdElimina;
        }
        public Telerik.WinControls.UI.RadButton getBottoneIncollaExcel()
        {
            return cmdIncollaDaExcel;
        }
        public RadPictureBox getIconaTitolo()
        {
            return picIconaOperazione;
        }

        public RadLabel getLabelTitoloOperazione()
        {
            return lblTitoloOperazione;
        }
        public RadLabel getLabelTitolo()
        {
            return lblTitolo;
        }
        public Telerik.WinControls.UI.RadListView getListView()
        {
            return listViewSoggetti;
        }

        public List<CConfigurazioneProfiloCaronte> getListaProfili()
        {
            return listaProfili;
        }
        public void setListaProfili(List<CConfigurazioneProfiloCaronte> pListaProfili)
        {
            listaProfili = pListaProfili;            
        }

        /// <summary>
        /// Must run after listaProfili and the flags are set. Button visibility comes from the
        /// flags, ConfiguraListView installs the view settings and handlers, and the recent-only
        /// mode hides every editing and selection control and changes the title before the first
        /// binding. Select-all is enabled only when check-box selection is on.
        /// </summary>
        public async Task<List<CSoggettoFiscale>> Inizializza()
        {
            await Task.CompletedTask;
            List<CSoggettoFiscale> lst = new List<CSoggettoFiscale>();

            this.cmdNuovo.Visible = ConsentiModificaSoggettiFiscali;
            this.cmdElimina.Visible = ConsentiModificaSoggettiFiscali;
            this.cmdIncollaDaExcel.Visible = AbilitaIncollaDaExcel;

            ConfiguraListView();

            if (MostraSoloUltimiAggiunti)
            {
                ImpostaTitolo("Elenco dei nuovi soggetti fiscali trovati dai dati della licenza");
                lblTitolo.Text = this.Text;
                cmdNuovo.Visible = false;
                cmdElimina.Visible = false;
                cmdSelTutti.Visible = false;
                chkMostraTutti.Visible = false;


            }

            EffettuaDataBinding();

            cmdSelTutti.Enabled = AttivaSelezione;

            return lst;
        }

        /// <summary>
        /// Checks items whose cf_piva appears in listaCFSoggettiDaPreSelezionare.
        /// List&lt;string&gt;.Contains compares exactly, so "abc" does not match "ABC". Nothing
        /// happens unless selection is active and the list is non-empty.
        /// </summary>
        private void GestioneListaCfDaPreselezionare()
        {
            if (AttivaSelezione && listaCFSoggettiDaPreSelezionare.Count > 0)
            {
                foreach (ListViewDataItem v in listViewSoggetti.Items)
                {
                    if (v.DataBoundItem is CSoggettoFiscale)
                    {
                        if (listaCFSoggettiDaPreSelezionare.Contains((v.DataBoundItem as CSoggettoFiscale).cf_piva))
                        {
                            v.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the pre-selected codes into _listaSelezionati, skipping subjects already there,
        /// then sorts checked subjects first and the rest by name. Example: remembered {B} and list
        /// [A, C, B] gives [B, A, C]. ToList creates a new list, so a caller-supplied
        /// SoggettiFiscaliDaMostrare is not reordered or later cleared.
        /// </summary>
        private void GestioneMostrarePrimaISelezionati()
        {
            if (AttivaSelezione)
            {
                foreach (string cf in listaCFSoggettiDaPreSelezionare)
                {
                    _listaSelezionati.AddRange(_lstForDataBinding.Where(s => s.cf_piva == cf && !_listaSelezionati.Contains(s)));
                }
            }
            _lstForDataBinding = _lstForDataBinding.OrderByDescending(s => _listaSelezionati.Any(sel => sel.cf_piva == s.cf_piva)).ThenBy(s => s.nome).ToList();
        }

        /// <summary>
        /// Must run before the data source changes, while the old items are still in the view. The
        /// list is cleared first, so a subject unchecked by the user is forgotten rather than
        /// restored.
        /// </summary>
        private void SalvaSelezionePrecedente(bool pMantieniSelezione)
        {
            if (pMantieniSelezione)
            {
                _listaSelezionati.Clear();
                foreach (ListViewDataItem Item in listViewSoggetti.Items)
                {
                    if (Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
                    {
                        if (Item.DataBoundItem is CSoggettoFiscale)
                        {
                            _listaSelezionati.Add(Item.DataBoundItem as CSoggettoFiscale);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-checks items whose bound subject is in _listaSelezionati. List.Contains uses the
        /// type's Equals, so a subject is restored only when it is equal in that sense to a
        /// remembered one.
        /// </summary>
        private void MettiCheckBoxAiSelezionati(bool pMantieniSelezione)
        {
            if (pMantieniSelezione)
            {
                foreach (ListViewDataItem Item in listViewSoggetti.Items)
                {
                    if (Item.DataBoundItem is CSoggettoFiscale)
                    {
                        if (_listaSelezionati.Contains(Item.DataBoundItem as CSoggettoFiscale))
                        {
                            Item.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Central rebuild used by initialisation and by every action. With pMantieniSelezione
        /// false the previous checks are neither saved nor restored, as the Excel paste needs, and
        /// pListaDataSource replaces each profile's own subject list. Licence mode forces "show
        /// all" on and locks it, since that mode lists the subjects that are not enabled.
        /// </summary>
        private void EffettuaDataBinding(bool pMantieniSelezione = true, List<CSoggettoFiscale> pListaDataSource = null)
        {
            SalvaSelezionePrecedente(pMantieniSelezione);

            _listaSoggettiFiscali = pListaDataSource;

            listViewSoggetti.DataSource = _listaSoggettiFiscali;

            if (ModalitaRichiestaLicenze)
            {
                chkMostraTutti.Checked = true;
                chkMostraTutti.Enabled = false;
            }

            // Clearing here empties the list produced by the previous sort, never the caller's
            // SoggettiFiscaliDaMostrare, because that list was replaced by ToList on the last
            // pass.
            _lstForDataBinding.Clear();
            lstCompletaSoggetti.Clear();
            listViewSoggetti.DataSource = null;
            // A non-empty SoggettiFiscaliDaMostrare is bound as given, bypassing every licence
            // check and display filter below.
            if (SoggettiFiscaliDaMostrare?.Count > 0)
            {
                _lstForDataBinding = SoggettiFiscaliDaMostrare;
            }
            else
            {
                // q counts the subjects found not enabled during this pass.
                int q = 0;
                foreach (CConfigurazioneProfiloCaronte profilo in listaProfili)
                {
                    List<CSoggettoFiscale> ListaDaMostrare = new List<CSoggettoFiscale>();
                    if (pListaDataSource != null)
                    {
                        ListaDaMostrare = pListaDataSource;
                    }
                    else
                    {
                        // Excludes the placeholder entry whose cf_piva equals "TUTTI", ignoring
                        // case.
                        ListaDaMostrare = profilo.GetListaSoggettiFiscali(false).Where(x => x.cf_piva.ToLower() != "TUTTI".ToLower()).ToList();
                    }
                    foreach (CSoggettoFiscale c in ListaDaMostrare)
                    {
                        // Each subject starts enabled and is tagged with its profile's name and
                        // demo flag; the name feeds grouping and the demo flag the "abilitato"
                        // cell text.
                        c.abilitato = true;
                        c.nomeProfilo = profilo.nome;
                        c.profiloDemo = profilo.demo;
                        // Subjects of a profile without a licence manager are skipped entirely,
                        // and do not reach even lstCompletaSoggetti, unless licence management is
                        // off or service checks are disabled.
                        if (profilo.gestoreLicenza != null || AppCaronte.Session.attivaGestioneLicenze == false || DisattivaControlloServizi)
                        {
                            // The licence manager is queried only when licence management is on,
                            // checks are not disabled and the profile is not a demo; otherwise the
                            // subject stays enabled.
                            if (AppCaronte.Session.attivaGestioneLicenze && !(DisattivaControlloServizi || profilo.demo))
                            {
                                c.serviziAttivi = string.Join(", ", profilo.gestoreLicenza.ServiziAttiviSuCondominio(c.cf_piva).ToArray());
                                c.abilitato = profilo.gestoreLicenza.CondominioAbilitatoAdOperazione(c.cf_piva, _operazione, profilo);
                            }

                            if (DisattivaControlloServizi)
                            {
                                c.abilitato = true;
                            }
                            if (!c.abilitato)
                            {
                                q++;
                            }

                            lstCompletaSoggetti.Add(c);
                            // Inclusion rules in order: in licence mode only non-enabled subjects
                            // pass; then a subject needs "show all" or to be enabled; then, in
                            // recent-only mode, it must be flagged aggiunto. Example: in licence
                            // mode an enabled subject is dropped, and a disabled one is kept
                            // because "show all" is forced on.
                            if (!ModalitaRichiestaLicenze || !c.abilitato)
                            {
                                if (chkMostraTutti.Checked || c.abilitato)
                                {
                                    if (!MostraSoloUltimiAggiunti || c.aggiunto)
                                    {
                                        _lstForDataBinding.Add(c);
                                    }
                                }
                            }
                        }
                    }

                }
            }
            GestioneMostrarePrimaISelezionati();

            // The handler is detached while the source is swapped, so the binding's own
            // current-item changes do not overwrite selectedRowIndex before it is restored.
            listViewSoggetti.CurrentItemChanged -= ListViewSoggetti_CurrentItemChanged;
            listViewSoggetti.DataSource = _lstForDataBinding;
            if (selectedRowIndex >= 0 && selectedRowIndex < listViewSoggetti.Items.Count)
            {
                listViewSoggetti.SelectedIndex = selectedRowIndex.Value;
            }
            listViewSoggetti.CurrentItemChanged += ListViewSoggetti_CurrentItemChanged;

            // With several profiles the items are grouped by profile name, in descending order.
            if (listaProfili.Count > 1)
            {
                listViewSoggetti.EnableGrouping = true;
                listViewSoggetti.ShowGroups = true;
                var descriptor = new GroupDescriptor(new SortDescriptor("nomeProfilo", ListSortDirection.Descending));
                listViewSoggetti.GroupDescriptors.Add(descriptor);
            }

            // Ordina le colonne
            OrdinaLeColonne();

            // Order matters: columns exist only after binding, the pre-selected codes are checked
            // next, remembered checks are restored after that, and the title count is read last,
            // from the final item count.
            GestioneListaCfDaPreselezionare();

            MettiCheckBoxAiSelezionati(pMantieniSelezione);
            OrdinaPerNome();

            AggiornaTitolo();
        }

        /// <summary>
        /// Moves the known columns to the front in the listed order. q advances only for columns
        /// that exist, so if "IndirizzoCompleto" is absent, "codice_fiscale_rappresentante" takes
        /// position 2.
        /// </summary>
        private void OrdinaLeColonne()
        {
            int q = 0;
            SpostaColonnaInPosizione("nome", ref q);
            SpostaColonnaInPosizione("cf_piva", ref q);
            SpostaColonnaInPosizione("IndirizzoCompleto", ref q);
            SpostaColonnaInPosizione("codice_fiscale_rappresentante", ref q);
            SpostaColonnaInPosizione("abilitato", ref q);
            SpostaColonnaInPosizione("PresenzaDatiPrivacy", ref q);
        }

        /// <summary>
        /// Installed as the DataView filter: case-insensitive substring match on the item's value
        /// text. Empty search text matches every item, because Contains("") is true. Example:
        /// "rossi" matches "Condominio ROSSI".
        /// </summary>
        private bool funzioneFiltroListView(ListViewDataItem item)
        {
            if (item.Value.ToString().ToLower().Contains(txtRicerca.Text.ToLower()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// EndUpdate makes the view refresh, so the filter above is applied again with the new
        /// search text.
        /// </summary>
        private void TxtRicerca_TextChanged(object sender, EventArgs e)
        {
            listViewSoggetti.BeginUpdate();
            listViewSoggetti.EndUpdate();
        }

        /// <summary>
        /// Toggling "show all" rebuilds the list with the checks kept, because that filter is
        /// applied while building _lstForDataBinding, not by the view.
        /// </summary>
        private void ChkMostraAncheSenzaLic_CheckedChanged(object sender, EventArgs e)
        {
            EffettuaDataBinding();
        }

        /// <summary>
        /// Check boxes appear only when selection is on; without selection, "show all" is locked.
        /// Multi-select is on unless a single choice is required. The double-click handler is
        /// removed before being added, so that event keeps a single subscription.
        /// </summary>
        private void ConfiguraListView()
        {
            listViewSoggetti.ViewType = ListViewType.DetailsView;
            listViewSoggetti.FullRowSelect = true;
            listViewSoggetti.ShowCheckBoxes = false;
            if (AttivaSelezione)
            {
                listViewSoggetti.ShowCheckBoxes = true;
            }
            else
            {
                chkMostraTutti.Enabled = false;
            }
            listViewSoggetti.MultiSelect = false;
            if (!SceltaUnicoElemento)
            {
                listViewSoggetti.MultiSelect = true;
            }

            listViewSoggetti.ListViewElement.DataView.Filter = funzioneFiltroListView;

            listViewSoggetti.ColumnCreating += ListViewSoggetti_ColumnCreating;
            listViewSoggetti.CellFormatting += ListViewSoggetti_CellFormatting;
            listViewSoggetti.ItemCheckedChanging += ListViewSoggetti_ItemCheckedChanging;
            listViewSoggetti.ItemCheckedChanged += ListViewSoggetti_ItemCheckedChanged;

            listViewSoggetti.EnableColumnSort = true;
            listViewSoggetti.EnableSorting = true;
            listViewSoggetti.EnableFiltering = true;

            listViewSoggetti.ItemMouseDoubleClick -= ListViewSoggetti_ItemMouseDoubleClick;
            listViewSoggetti.ItemMouseDoubleClick += ListViewSoggetti_ItemMouseDoubleClick;
            listViewSoggetti.CurrentItemChanged += ListViewSoggetti_CurrentItemChanged;

        }

        /// <summary>
        /// In single-choice mode, checking one item unchecks every other. The resulting Off events
        /// fail the On test, so they do not cascade.
        /// </summary>
        private void ListViewSoggetti_ItemCheckedChanged(object sender, ListViewItemEventArgs e)
        {
            if (SceltaUnicoElemento && e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
            {
                foreach (var item in listViewSoggetti.Items)
                {
                    if (item != e.Item)
                    {
                        item.CheckState = Telerik.WinControls.Enumerations.ToggleState.Off;
                    }
                }
            }
        }

        /// <summary>
        /// Records the position of the new current item for restoring after the next binding.
        /// </summary>
        private void ListViewSoggetti_CurrentItemChanged(object sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
        {
            selectedRowIndex = listViewSoggetti?.Items?.IndexOf(e.Item);
        }

        /// <summary>
        /// A double-click toggles the check, which ItemCheckedChanging may still cancel for
        /// subjects without a licence, and optionally opens the subject editor.
        /// </summary>
        private void ListViewSoggetti_ItemMouseDoubleClick(object sender, ListViewItemEventArgs e)
        {
            e.Item.CheckState = e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On ? Telerik.WinControls.Enumerations.ToggleState.Off : Telerik.WinControls.Enumerations.ToggleState.On;
            if (DoppioClickApreSoggetto)
            {
                if (e.Item.DataBoundItem is CSoggettoFiscale soggetto)
                {
                    ApriCondominio(soggetto);
                }
            }
        }

        /// <summary>
        /// Blocks checking or unchecking of non-enabled subjects when that option is on, except in
        /// licence mode, where those subjects are the ones being selected.
        /// </summary>
        private void ListViewSoggetti_ItemCheckedChanging(object sender, Telerik.WinControls.UI.ListViewItemCancelEventArgs e)
        {
            var condominio = e.Item.DataBoundItem as CSoggettoFiscale;
            if (condominio is object)
            {
                if (!condominio.abilitato && DisabilitaCondominiSenzaLicenza && !ModalitaRichiestaLicenze)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Sets captions, widths and visibility by field name; any field not listed is hidden.
        /// Representative codes follow MostraAncheRappresentanteLegale, "associato" shows only for
        /// subject activation or an undefined operation, and "serviziAttivi" only when there is no
        /// selection.
        /// </summary>
        private void ListViewSoggetti_ColumnCreating(object sender, Telerik.WinControls.UI.ListViewColumnCreatingEventArgs e)
        {
            if (e.Column.FieldName == "nome")
            {
                e.Column.HeaderText = "Nome";
            }
            else if (e.Column.FieldName == "cf_piva")
            {
                e.Column.HeaderText = "Codice fiscale";
                e.Column.Width = 150;
            }
            else if (e.Column.FieldName == "IndirizzoCompleto")
            {
                e.Column.HeaderText = "Indirizzo";
                e.Column.Width = 300;
            }
            else if (e.Column.FieldName == "codice_fiscale_rappresentante")
            {
                e.Column.HeaderText = "Codice fiscale rappresentante";
                e.Column.Visible = MostraAncheRappresentanteLegale;
                e.Column.Width = 150;
            }
            else if (e.Column.FieldName == "associato")
            {
                e.Column.HeaderText = "Associato al cassetto";
                e.Column.Visible = _operazione == OperazioniDisponibiliEnum.attivazioneSoggettiFiscali || _operazione == OperazioniDisponibiliEnum.nonDefinito;
                e.Column.Width = 80;
            }
            else if (e.Column.FieldName == "abilitato")
            {
                e.Column.HeaderText = "Abilitazione servizio";
                e.Column.Width = 150;
            }
            else if (e.Column.FieldName == "serviziAttivi")
            {
                e.Column.HeaderText = "Servizi attivi";
                e.Column.Visible = !AttivaSelezione;
                e.Column.Width = 80;
            }
            else if (e.Column.FieldName == "accedi_comeEnum")
            {
                e.Column.HeaderText = "Accedi come";
                e.Column.Width = 100;
            }

            else if (e.Column.FieldName == "PresenzaDatiPrivacy")
            {
                e.Column.HeaderText = "Dati privacy";
                e.Column.Width = 80;
            }

            else
            {
                e.Column.Visible = false;
            }
        }

        private void ListViewSoggetti_CellFormatting(object sender, ListViewCellFormattingEventArgs e)
        {
            // Header captions wrap, so long titles fit the narrow columns.
            if (e.CellElement is DetailListViewHeaderCellElement)
            {
                ((LightVisualElement)e.CellElement).TextWrap = true;
            }

            // Non-enabled subjects get the shared "not licensed" solid background under the same
            // rule that blocks their check boxes. Otherwise local style values are cleared, which
            // also matters because list-view cell elements are reused for other rows.
            if (e.CellElement is DetailListViewDataCellElement detailCell)
            {
                var condominio = detailCell.Row.DataBoundItem as CSoggettoFiscale;
                if (condominio.abilitato == false && DisabilitaCondominiSenzaLicenza && !ModalitaRichiestaLicenze)
                {
                    detailCell.BackColor = CIstanzaScraping.coloreNonLicenziati;
                    detailCell.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                }
                else
                {
                    // Ripristiniamo il colore nella casistica del soggetto diventato licenziato
                    detailCell.ResetValue(VisualElement.BackColorProperty, Telerik.WinControls.ValueResetFlags.Local);
                    detailCell.ResetValue(VisualElement.ForeColorProperty, Telerik.WinControls.ValueResetFlags.Local);
                    detailCell.ResetValue(LightVisualElement.GradientStyleProperty, Telerik.WinControls.ValueResetFlags.Local);
                    detailCell.ResetValue(VisualElement.FontProperty, Telerik.WinControls.ValueResetFlags.Local);
                }

                // The "abilitato" column shows text instead of the boolean, and demo profiles
                // always read "Licenza demo" whatever the flag.
                if (detailCell.Data.FieldName == "abilitato")
                {
                    if (condominio.profiloDemo)
                    {
                        detailCell.Text = "Licenza demo";
                    }
                    else
                    {
                        detailCell.Text = condominio.abilitato ? "Abilitato" : "Servizio non attivo";
                    }
                }

                if (detailCell.Data.FieldName == "associato")
                {
                    detailCell.Text = condominio.associato ? "Associato al cassetto" : "";
                }
                if (detailCell.Data.FieldName == "PresenzaDatiPrivacy")
                {
                    detailCell.Text = condominio.PresenzaDatiPrivacy ? "Sì" : "No";
                }

            }
        }

        /// <summary>
        /// A profile is chosen only when exactly one is loaded; with several, the editor gets null
        /// and nothing is saved afterwards. In insert mode the new subject takes the profile's
        /// administrator code, and administrator profiles mark it as "COND". On confirmation the
        /// result is matched by case-insensitive cf_piva: a new code is appended to the profile,
        /// while a known one has its registry fields copied over. Then the configuration is saved,
        /// the subjects are sent to the CRM and the list is rebound.
        /// </summary>
        private async void ApriCondominio(CSoggettoFiscale pSoggettoFiscale, bool pInserimento = false)
        {
            CConfigurazioneProfiloCaronte profilo = null;
            if (listaProfili.Count == 1)
            {
                profilo = listaProfili[0];
            }
            using (UcSoggettoFiscale frmPopupCondominio = new UcSoggettoFiscale(formRef, _operazione, this))
            {
                if (pInserimento)
                {
                    pSoggettoFiscale.codice_fiscale_rappresentante = profilo.cf_piva_amm;
                    if (profilo.tipologiaUtenzaEnum == TipologiaUtenza_Enum.amministratore)
                    {
                        pSoggettoFiscale.tipoCondominio = "COND";
                    }
                }
                if (await frmPopupCondominio.MostraForm(pSoggettoFiscale, profilo, pInserimento, true))
                {
                    if (profilo != null)
                    {
                        var condominioEsistente = profilo.GetListaSoggettiFiscali(false).Where(c => c.cf_piva.ToLower() == frmPopupCondominio.soggettoFiscale.cf_piva.ToLower()).FirstOrDefault();
                        if (condominioEsistente == null)
                        {
                            profilo.listaCondominiAmministrati.Add(frmPopupCondominio.soggettoFiscale);
                        }
                        else
                        {
                            condominioEsistente.nome = frmPopupCondominio.soggettoFiscale.nome;
                            condominioEsistente.codice_fiscale_rappresentante = frmPopupCondominio.soggettoFiscale.codice_fiscale_rappresentante;
                            condominioEsistente.presso = frmPopupCondominio.soggettoFiscale.presso;
                            condominioEsistente.indirizzo = frmPopupCondominio.soggettoFiscale.indirizzo;
                            condominioEsistente.civico = frmPopupCondominio.soggettoFiscale.civico;
                            condominioEsistente.cap = frmPopupCondominio.soggettoFiscale.cap;
                            condominioEsistente.comune = frmPopupCondominio.soggettoFiscale.comune;
                            condominioEsistente.localita = frmPopupCondominio.soggettoFiscale.localita;
                            condominioEsistente.provincia = frmPopupCondominio.soggettoFiscale.provincia;
                            condominioEsistente.nazione = frmPopupCondominio.soggettoFiscale.nazione;
                            condominioEsistente.codice_azienda_bpiol = frmPopupCondominio.soggettoFiscale.codice_azienda_bpiol;
                            condominioEsistente.iban = frmPopupCondominio.soggettoFiscale.iban;
                        }

                        CComuniStatiche.SalvaConfigurazione();
                        await formRef.InviaSoggettiACrm(profilo, null, false);
                        EffettuaDataBinding();
                    }
                }
            }
        }

        /// <summary>
        /// Fails only when selection is on, automatic insertion is off and nothing is checked,
        /// showing a message; any other case passes.
        /// </summary>
        protected bool Validazione(bool pSpostaInMultitab = true)
        {
            bool lbol_Return = true;
            int checkedCount = listViewSoggetti.CheckedItems.Count;
            if (AttivaSelezione && AutoInserimentoSeVuoti == false && checkedCount == 0)
            {
                CUtility.CaronteMessageBox("Seleziona almeno un soggetto fiscale per il quale eseguire l'operazione.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return lbol_Return;
        }

        private void cmdSalva_Click(object sender, EventArgs e)
        {
        }

        private void cmdAnnulla_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The button's Tag holds the last action: null becomes false, then is inverted, so the
        /// first click selects all and the next deselects. It alternates on each click whatever the
        /// current checks are.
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
        /// Forgets remembered selections, then checks or unchecks every item; cancelling in
        /// ItemCheckedChanging still applies to each item.
        /// </summary>
        public void SelezionaDeselezionaTutti(bool pSeleziona)
        {
            _listaSelezionati.Clear();
            if (pSeleziona)
            {
                listViewSoggetti.CheckAllItems();
            }
            else
            {
                listViewSoggetti.UncheckAllItems();
            }

        }

        private void OrdinaPerNome()
        {
        }

        /// <summary>
        /// Titolo keeps the base text, so AggiornaTitolo can append a count without repeating an
        /// earlier count.
        /// </summary>
        public void ImpostaTitolo(string pTitolo)
        {

            Titolo = pTitolo;
            this.Text = Titolo;
            lblTitolo.Text = this.Text;

            AggiornaTitolo();
        }

        public void NascondiTitolo()
        {
            lblTitoloOperazione.Visible = false;
            picIconaOperazione.Visible = false;
        }
        /// <summary>
        /// Appends the item count, for example "Elenco Soggetti Fiscali (12)"; with zero items the
        /// text is left as it was.
        /// </summary>
        private void AggiornaTitolo()
        {
            var numero = listViewSoggetti.Items.Count;
            if (numero > 0)
            {
                this.Text = Titolo + " (" + numero.ToString() + ")";
                lblTitolo.Text = this.Text;
            }

        }

        /// <summary>
        /// Needs exactly one profile to own the new subject. The access role comes from the profile
        /// type, condomino or otherwise amministratore, before the editor opens in insert mode.
        /// </summary>
        private void cmdNuovo_Click(object sender, EventArgs e)
        {
            if(listaProfili.Count == 1)
            {
                CSoggettoFiscale condominio = new CSoggettoFiscale("", "");
                if (listaProfili[0].tipologiaUtenzaEnum == TipologiaUtenza_Enum.condomino)
                {
                    condominio.accedi_comeEnum = AccediCome_Enum.condomino;
                }
                else
                {
                    condominio.accedi_comeEnum = AccediCome_Enum.amministratore;
                }
                ApriCondominio(condominio, true);
            }
            else
            {
                MessageBox.Show("Essendo selezionati più profili utente, non è possibile determinare in che profilo utente va creato questo nuovo soggetto fiscale.");
            }
        }

        /// <summary>
        /// Acts only with a single profile. It counts the checked subjects, asks for confirmation
        /// with that count and removes each checked subject's exact cf_piva match from the
        /// profile's list. c becomes positive once any entry is removed, and only then are the
        /// subjects sent to the CRM. The configuration is saved and the list rebound either way.
        /// </summary>
        private async void cmdElimina_Click(object sender, EventArgs e)
        {
            if (listaProfili.Count == 1)
            {
                int checkedCount = 0;

                foreach (var item in listViewSoggetti.Items)
                {
                    var condominio = item.DataBoundItem as CSoggettoFiscale;
                    if (condominio is object)
                    {
                        if (item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
                        {
                            checkedCount += 1;                            
                        }
                    }
                }

                
                if(checkedCount == 0)
                {
                    CUtility.CaronteMessageBox("Seleziona almeno un soggetto da eliminare", "Eliminazione soggetti fiscali", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                var pps= listaProfili[0];
                if(MessageBox.Show(String.Format("Sei sicuro di voler eliminare i {0} soggetti fiscali selezionati dall'elenco ?",checkedCount), "Eliminazione soggetti fiscali", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }

                int c = 0;
                foreach (var item in listViewSoggetti.Items)
                {
                    var condominio = item.DataBoundItem as CSoggettoFiscale;
                    if (condominio is object)
                    {
                        if (item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
                        {
                            var condominoEsistente = pps.listaCondominiAmministrati.FirstOrDefault(x => x.cf_piva == condominio.cf_piva);
                            if (condominoEsistente != null)
                            {
                                pps.listaCondominiAmministrati.Remove(condominoEsistente);
                                c = checkedCount + 1;
                            }
                        }
                    }
                }

                if(c > 0)
                {
                    await formRef.InviaSoggettiACrm(pps, null, false);                    
                }
                
                CComuniStatiche.SalvaConfigurazione();
                EffettuaDataBinding();
            }
        }

        /// <summary>
        /// Only one profile is accepted. Pasted delegation requests become subjects flagged
        /// selezionato, which are bound without keeping the old checks. The check states are set
        /// after binding, because binding replaces the items: items whose cf_piva matches a pasted
        /// row are checked and all others unchecked.
        /// </summary>
        private void cmdIncollaDaExcel_Click(object sender, EventArgs e)
        {
            if (listaProfili.Count > 1)
            {
                MessageBox.Show("Selezionare un solo profilo.");
                return;
            }

            var pp= listaProfili[0];
            FrmIncollaDaExcel frm = new FrmIncollaDaExcel();
            CRispostaParametriLancio r = null;

            // With service checks disabled, the paste form does not need an administrator column.
            if (DisattivaControlloServizi)
            {
                frm.DisabilitaNecessitaColonnaAmministratore = true;
            }

            r = frm.MostraForm(OperazioniDisponibiliEnum.attivazioneDeleghe);
            if (r != null)
            {
                List<CSoggettoFiscale> lst = new List<CSoggettoFiscale>();
                foreach(CRichiestaDelega dd in r.listaRichiesteDelega)
                {
                    lst.Add(new CSoggettoFiscale()
                    {
                        cf_piva = dd.CodiceFiscaleCondominio,
                        codice_fiscale_rappresentante=dd.CodiceFiscaleAmministratore,
                        selezionato = true
                    });
                }
                
                EffettuaDataBinding(false, lst);
                foreach (var item in listViewSoggetti.Items)
                {
                    var condominio = item.DataBoundItem as CSoggettoFiscale;
                    if (condominio is object)
                    {
                        if(lst.Where(c=>c.selezionato).Any(c=>condominio.cf_piva == c.cf_piva))
                        {
                            item.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
                        }
                        else
                        {
                            item.CheckState = Telerik.WinControls.Enumerations.ToggleState.Off;
                        }
                    }                    
                }

            }
        }

        /// <summary>
        /// Sets both verification flags on the control; nothing here reads them.
        /// </summary>
        private void cmdVerifica_Click(object sender, EventArgs e)
        {
            MostraBottoneVerifica = true;
            Verifica = true;
        }

        /// <summary>
        /// Works only in debug mode: it builds one column-add statement per column, with header and
        /// current width, and shows them so the sizes can be copied.
        /// </summary>
        private void dimensioniColonneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CIstanzaScraping.modalitaDebug == false)
            {
                return;
            }
            String ls = "";
            foreach (ListViewDetailColumn p in listViewSoggetti.Columns)
            {
                ls += String.Format("{0}.Columns.Add(\"{1}\",{2},HorizontalAlignment.Left);\n\r", this.listViewSoggetti.Name, p.HeaderText, p.Width);
            }
            CUtility.CaronteMessageBox(ls, "Melreren dimensioni colonne", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void radPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Disposes the designer component container when disposing explicitly, then the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        /// <summary>
        /// Moves the named column to position pOrdine and advances the counter; a missing column
        /// leaves the counter unchanged, so the following columns close the gap.
        /// </summary>
        private void SpostaColonnaInPosizione(string pNomeCampo,ref int pOrdine)
        {
            var colonna = listViewSoggetti.Columns.Where(c => c.FieldName == pNomeCampo).FirstOrDefault();
            if (colonna!=null)
            {
                listViewSoggetti.Columns.Move(listViewSoggetti.Columns.IndexOf(colonna), pOrdine);
                pOrdine += 1;
            }
            
        }
    }
}
