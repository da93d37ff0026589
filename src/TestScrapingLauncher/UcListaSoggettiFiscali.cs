/*
 * Hosts a grid of CSoggettoFiscale items inside the main form's rendering zone and returns the
 * items the user checked. Most public properties keep no value of their own: they read and write
 * the matching setting on ucGridSoggettiFiscali. A caller builds the control, sets those
 * properties, then awaits MostraForm, which pushes the settings into the grid, sets the title and
 * icon, initializes the grid and waits on ShowIntoPanelAsync. The Conferma and Verifica buttons
 * run Validazione and then ChiudiOK. Annulla closes through ChiudiAnnulla without validating. Once
 * the wait returns OK, the checked items are gathered from the grid's list view.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using static SolteDex.Classi.CUtility;

namespace TestScrapingLauncher
{
    public partial class UcListaSoggettiFiscali : UcBase
    {
        #region [---------------------------------------- PROPRIETA ----------------------------------------]
        /// <summary>
        /// Held on this control and handed to the grid only inside MostraForm, and only when it has
        /// at least one element, so null or empty leaves the grid's own list alone.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<CSoggettoFiscale> SoggettiFiscaliDaMostrare { get; set; }

        /// <summary>
        /// Has no backing field here; both accessors go through the grid's getListaProfili and
        /// setListaProfili methods.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<CConfigurazioneProfiloCaronte> listaProfili
        {
            get { return ucGridSoggettiFiscali.getListaProfili(); }
            set { ucGridSoggettiFiscali.setListaProfili(value); }
        }

        /// <summary>
        /// Set only by the constructor that takes an operation; the parameterless constructor
        /// leaves it at the enum's default, which MostraForm still passes to
        /// GetIconaNomeOperazione.
        /// </summary>
        private OperazioniDisponibiliEnum _operazione { get; set; }

        /// <summary>
        /// Pure pass-through to the grid; the grid is created in InitializeComponent, which both
        /// constructors run, so these can be set any time after construction.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SceltaUnicoElemento
        {
            get { return ucGridSoggettiFiscali.SceltaUnicoElemento; }
            set { ucGridSoggettiFiscali.SceltaUnicoElemento = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AttivaSelezione
        {
            get { return ucGridSoggettiFiscali.AttivaSelezione; }
            set { ucGridSoggettiFiscali.AttivaSelezione = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MostraSoloUltimiAggiunti
        {
            get { return ucGridSoggettiFiscali.MostraSoloUltimiAggiunti; }
            set { ucGridSoggettiFiscali.MostraSoloUltimiAggiunti = value; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ConsentiModificaSoggettiFiscali
        {
            get { return ucGridSoggettiFiscali.ConsentiModificaSoggettiFiscali; }
            set { ucGridSoggettiFiscali.ConsentiModificaSoggettiFiscali = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MostraAncheRappresentanteLegale
        {
            get { return ucGridSoggettiFiscali.MostraAncheRappresentanteLegale; }
            set { ucGridSoggettiFiscali.MostraAncheRappresentanteLegale = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisabilitaCondominiSenzaLicenza
        {
            get { return ucGridSoggettiFiscali.DisabilitaCondominiSenzaLicenza; }
            set { ucGridSoggettiFiscali.DisabilitaCondominiSenzaLicenza = value; }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ModalitaRichiestaLicenze
        {
            get { return ucGridSoggettiFiscali.ModalitaRichiestaLicenze; }
            set { ucGridSoggettiFiscali.ModalitaRichiestaLicenze = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AbilitaIncollaDaExcel
        {
            get { return ucGridSoggettiFiscali.AbilitaIncollaDaExcel; }
            set { ucGridSoggettiFiscali.AbilitaIncollaDaExcel = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AbilitaVerifica
        {
            get { return ucGridSoggettiFiscali.AbilitaVerifica; }
            set { ucGridSoggettiFiscali.AbilitaVerifica = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisattivaControlloServizi
        {
            get { return ucGridSoggettiFiscali.DisattivaControlloServizi; }
            set { ucGridSoggettiFiscali.DisattivaControlloServizi = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MostraBottoneVerifica
        {
            // Written by the button handlers: cmdSalva sets it false and cmdVerifica sets it true,
            // before validation runs.
            get { return ucGridSoggettiFiscali.MostraBottoneVerifica; }
            set
            {
                ucGridSoggettiFiscali.MostraBottoneVerifica = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Verifica
        {
            get { return ucGridSoggettiFiscali.Verifica; }
            set
            {
                ucGridSoggettiFiscali.Verifica = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> listaCFSoggettiDaPreSelezionare
        {
            get { return ucGridSoggettiFiscali.listaCFSoggettiDaPreSelezionare; }
            set
            {
                ucGridSoggettiFiscali.listaCFSoggettiDaPreSelezionare = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoInserimentoSeVuoti
        {
            get { return ucGridSoggettiFiscali.AutoInserimentoSeVuoti; }
            set { ucGridSoggettiFiscali.AutoInserimentoSeVuoti = value; }
        }
                
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DoppioClickApreSoggetto
        {
            get { return ucGridSoggettiFiscali.DoppioClickApreSoggetto; }
            set { ucGridSoggettiFiscali.DoppioClickApreSoggetto = value; }
        }

        #endregion
        #region [---------------------------------------- COSTRUTTORI ----------------------------------------]
        /// <summary>
        /// Shared by both constructors. InitializeComponent must come first, because ImpostaTitolo
        /// and the DialogResult settings use controls created there.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();

            //Setto il titolo della userControl chiamata
            ucGridSoggettiFiscali.ImpostaTitolo("Elenco Soggetti Fiscali");

            // Conferma and Verifica both carry DialogResult.OK; Annulla is given none.
            cmdSalva.DialogResult = DialogResult.OK;
            cmdVerifica.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// The grid's ImpostaPadre call comes after Inizializzazioni because the grid does not
        /// exist until InitializeComponent has run.
        /// </summary>
        public UcListaSoggettiFiscali(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre):base(pForm,pOperazione,pPadre)
        {
            _operazione = pOperazione;
            Inizializzazioni();
            ucGridSoggettiFiscali.ImpostaPadre(pForm, pOperazione, pPadre);
        }

        /// <summary>
        /// Leaves _operazione at its default and never calls ImpostaPadre on the grid.
        /// </summary>
        public UcListaSoggettiFiscali()
        {
            Inizializzazioni();
        }
        #endregion
        #region [---------------------------------------- METODI ----------------------------------------]

        //Metodo chiamato per mostrare la listaSoggettiFiscali nella zona di rendering della finestra principale
        public async Task<List<CSoggettoFiscale>> MostraForm()
        {
            // Starts empty, so a cancelled or non-OK close returns an empty list rather than null.
            List<CSoggettoFiscale> risultato = new();

            ucGridSoggettiFiscali.ConsentiModificaSoggettiFiscali = ConsentiModificaSoggettiFiscali;
            // The Nuovo and Elimina buttons are shown only when editing of subjects is allowed.
            ucGridSoggettiFiscali.getBottoneNuovo().Visible = ConsentiModificaSoggettiFiscali;
            ucGridSoggettiFiscali.getBottoneElimina().Visible = ConsentiModificaSoggettiFiscali;

            ucGridSoggettiFiscali.getBottoneIncollaExcel().Visible = AbilitaIncollaDaExcel;

            // With a null list, ?.Count gives null and the comparison is false, so neither null
            // nor an empty list replaces the grid's data.
            if (SoggettiFiscaliDaMostrare?.Count > 0)
                ucGridSoggettiFiscali.SoggettiFiscaliDaMostrare = SoggettiFiscaliDaMostrare;

            cmdVerifica.Visible = AbilitaVerifica;


            var (pIcona, pNomeOperazione) = formRef.GetIconaNomeOperazione(_operazione);
            
            // Falls back to the icon already on the grid when the operation supplies none.
            ucGridSoggettiFiscali.getIconaTitolo().SvgImage = pIcona ?? ucGridSoggettiFiscali.getIconaTitolo().SvgImage;
            // A null or empty operation name falls back to the fixed title "Elenco soggetti
            // fiscali".
            ucGridSoggettiFiscali.getLabelTitoloOperazione().Text = string.IsNullOrEmpty(pNomeOperazione) ? "Elenco soggetti fiscali" : pNomeOperazione;
            // Runs after every setting above has been pushed, so the grid initializes with the
            // final configuration and before the control is displayed.
            await ucGridSoggettiFiscali.Inizializza();


            // Waits until the panel closes. Only items whose CheckState is On and whose bound
            // object is a CSoggettoFiscale are kept. For example, with three items where two are
            // checked and one of those is bound to another type, the result holds one subject.
            if (await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK)
                foreach (Telerik.WinControls.UI.ListViewDataItem itm in ucGridSoggettiFiscali.getListView().Items)
                    if (itm.CheckState == Telerik.WinControls.Enumerations.ToggleState.On && itm.DataBoundItem is CSoggettoFiscale)
                        risultato.Add(itm.DataBoundItem as CSoggettoFiscale);

            return risultato;
        }
        /// <summary>
        /// Clicks Nuovo automatically only when every condition holds: auto-insert is on, the
        /// button is visible and enabled, there is exactly one profile, and that profile has zero
        /// subjects. With two profiles, nothing happens.
        /// </summary>
        protected override void OnAfterShown()
        {
            if (AutoInserimentoSeVuoti && ucGridSoggettiFiscali.getBottoneNuovo().Visible && ucGridSoggettiFiscali.getBottoneNuovo().Enabled && listaProfili.Count == 1 && listaProfili[0].GetListaSoggettiFiscali(false).Count == 0)
                ucGridSoggettiFiscali.getBottoneNuovo().PerformClick();
        }

        #region [------------------ VALIDAZIONE ------------------]
        /// <summary>
        /// Fails only when selection is active, auto-insert is off and no item is checked. In that
        /// case it shows an informational message and returns false; every other combination
        /// passes.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            var numSoggettiSelezionati = ucGridSoggettiFiscali.getListView().CheckedItems.Count;
            if (AttivaSelezione && !AutoInserimentoSeVuoti && numSoggettiSelezionati == 0)
            {
                CUtility.CaronteMessageBox("Seleziona almeno un soggetto fiscale per il quale eseguire l'operazione.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }
        #endregion
        #endregion
        #region [------------------------ GESTIONE EVENTI BOTTONI ------------------------ ]
        /// <summary>
        /// The flag is changed before validation, so it stays false even when validation fails and
        /// the control remains open.
        /// </summary>
        private async void cmdSalva_Click(object sender, EventArgs e)
        {
            MostraBottoneVerifica = false;

            if (Validazione())
                await ChiudiOK();
        }

        /// <summary>
        /// Closes without calling Validazione, whatever the checked state.
        /// </summary>
        private async void cmdAnnulla_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();
        }
        

        /// <summary>
        /// Marks the close as a verification by setting both flags, then follows the same
        /// validate-and-close path as Conferma.
        /// </summary>
        private async void cmdVerifica_Click(object sender, EventArgs e)
        {
            MostraBottoneVerifica = true;
            Verifica = true;

            if (Validazione())
                await ChiudiOK();
        }

        #endregion
        /// <summary>
        /// Does nothing unless CIstanzaScraping.modalitaDebug is true. In debug mode it builds one
        /// C# Columns.Add statement per list-view column, using the header text and current width.
        /// For example, a column "Nome" 120 wide yields
        /// Columns.Add("Nome",120,HorizontalAlignment.Left);. The statements are joined with "\n\r"
        /// and shown in a message box.
        /// </summary>
        private void dimensioniColonneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CIstanzaScraping.modalitaDebug)
            {
                var stringaDimensioni = "";
                foreach (var colonna in ucGridSoggettiFiscali.getListView().Columns)
                    stringaDimensioni += $@"{ucGridSoggettiFiscali.getListView().Name}.Columns.Add(""{colonna.HeaderText}"",{colonna.Width},HorizontalAlignment.Left);" + "\n\r";

                CUtility.CaronteMessageBox(stringaDimensioni, "Melreren dimensioni colonne");
            }
        }
    }
}
