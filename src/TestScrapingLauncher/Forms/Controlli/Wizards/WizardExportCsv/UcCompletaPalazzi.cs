/*
 * A step of the CSV export wizard where the user picks, for each distinct building/staircase group
 * in the shared export state, one of the distinct cadastral coordinates from a grid combo column.
 * Entering the page rebuilds the grid columns, and binding points the grid at the state's group
 * list, whose CoordinateChiave property feeds the combo. Going forward first checks that every
 * group has a key. It then turns each key into the matching coordinate object and sends the wizard
 * to the destination-folder page.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    public class UcCompletaPalazzi : UcWizardPageBase, IWizardStepPage
    {
        private System.ComponentModel.IContainer components;
        private RadGridView grdDati;
        private RadLabel lblTesto;
        public UcCompletaPalazzi()
        { 
            InitializeComponent(); 
        }

        /// <summary>
        /// Callers supply the text shown above the grid; the parameterless constructor keeps the
        /// designer's placeholder label text.
        /// </summary>
        public UcCompletaPalazzi(string pTesto) : this()
        {
            lblTesto.Text = pTesto;
        }
        /// <summary>
        /// Columns are rebuilt on every entry, so the combo's choices come from the state as it is
        /// at that moment.
        /// </summary>
        public override Task OnEnterPageAsync()
        {
            // Al momento in cui si entra nella pagina viene effettuata la raccolta dei dati
            ConfiguraGrid();

            return base.OnEnterPageAsync();
        }

        /// <summary>
        /// Yields null when the engine is not typed to CStatoExportCsv, and the members below use
        /// it without a check, so the page only works inside this wizard.
        /// </summary>
        private CStatoExportCsv StatoWizard
        {
            get
            {
                if (WizardEngine is CWizardEngine<CStatoExportCsv> statoCorretto)
                    return statoCorretto.Stato;
                else
                    return null;
            }
        }

        public async override Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            await Task.Delay(500);
            // Controllo preventivo su campi pagina
            if (!Validazione())
            { 
                return WizardEngine.ErroreProcedi(WizardEngine.cTestoErroreValidazioneDefault);
            }

            // Popolo le coordinate grazie alla chiave univoca


            // Recupero le coordinate catastali distinte
            var coordCatDistinte = StatoWizard.EstraiCoordinateCatastaliDistinte();

            foreach (var gruppo in StatoWizard.GruppiDistintiEdificiScale)
            {
                // A key that matches no distinct coordinate leaves Coordinate null, and if two
                // coordinates share a key the first one wins; a group with key "A" gets the first
                // coordinate whose ChiaveUnivoca is "A".
                gruppo.Coordinate = coordCatDistinte.FirstOrDefault(c => c.ChiaveUnivoca == gruppo.CoordinateChiave);
            }

                return WizardEngine.OkProcediVersoPagina(CWizardExportCsv.pagSceltaCartellaDest);

        }

        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            // Null and empty keys both count as missing; with three groups and one left unset the
            // count is 1, which raises the grid error.
            int iContaElementiVuoti = StatoWizard.GruppiDistintiEdificiScale.Where(x => string.IsNullOrEmpty( x.CoordinateChiave)).Count();

            // The validator is re-initialised with the grid alone and its errors are cleared, so
            // marks from an earlier attempt don't persist.
            validatore.Inizializza();
            validatore.AggiungiControllo(grdDati);
            validatore.ResettaStatoErrori();

            if (iContaElementiVuoti>0)
            {
               validatore.SetError(grdDati, "E' necessario fornire le coordinate catastali per ogni Edificio / Scala", EsitoOperazioneEnum.Errore);
            }

            // Only an Errore-level state blocks here; otherwise the base class validation has the
            // final say.
            if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
            {
                validatore.MostraErrori_New(cmdAvanti);
                return false;
            }
            return base.Validazione(pSpostaInMultitab);
        }

        protected override void EffettuaBinding()
        {
            // Setting null first makes the grid rebind even when the same list instance is
            // assigned again.
            grdDati.DataSource = null;
            grdDati.DataSource = StatoWizard.GruppiDistintiEdificiScale;
        }

        private void ConfiguraGrid()
        {
            this.grdDati.Columns.Clear();
            this.grdDati.AllowAddNewRow = false;
            this.grdDati.AllowDeleteRow = false;
            this.grdDati.AllowEditRow = true;
            this.grdDati.EnableGrouping = false;
            this.grdDati.AutoSizeRows = false;
            
            GridViewTextBoxColumn column_Edificio = new GridViewTextBoxColumn("EdificioScala");
            column_Edificio.HeaderText = "Edificio / Scala";
            column_Edificio.Width = 150;
            // Read-only, so the coordinate choice is the only editable cell.
            column_Edificio.ReadOnly = true;

            this.grdDati.Columns.Add(column_Edificio);

            List<CCoordinateCatasto> coordCat = StatoWizard.EstraiCoordinateCatastaliDistinte().ToList();

            // The combo writes ChiaveUnivoca into each group's CoordinateChiave while showing
            // Descrizione, and DropDownList allows only listed entries.
            GridViewComboBoxColumn column_EdificioComboColonne = new GridViewComboBoxColumn("CoordinateChiave")
            {
                HeaderText = "Coordinate catastali",
                Width = 500,
                DataSource = coordCat,
                ValueMember = "ChiaveUnivoca",
                DisplayMember = "Descrizione",
                DropDownStyle = RadDropDownStyle.DropDownList
            };

            this.grdDati.Columns.Add(column_EdificioComboColonne);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
            this.grdDati = new Telerik.WinControls.UI.RadGridView();
            this.lblTesto = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWizard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAvanti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdIndietro)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDati)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDati.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTesto)).BeginInit();
            this.SuspendLayout();
            // 
            // grdDati
            // 
            this.grdDati.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdDati.Location = new System.Drawing.Point(18, 158);
            // 
            // 
            // 
            this.grdDati.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.grdDati.Name = "gridPalazzi";
            this.grdDati.Size = new System.Drawing.Size(894, 275);
            this.grdDati.TabIndex = 72;
            // 
            // lblTesto
            // 
            this.lblTesto.Location = new System.Drawing.Point(18, 134);
            this.lblTesto.Name = "lblTesto";
            this.lblTesto.Size = new System.Drawing.Size(55, 18);
            this.lblTesto.TabIndex = 0;
            this.lblTesto.Text = "radLabel1";
            // 
            // UcCompletaPalazzi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTesto);
            this.Controls.Add(this.grdDati);
            this.Name = "UcCompletaPalazzi";
            this.Controls.SetChildIndex(this.grdDati, 0);
            this.Controls.SetChildIndex(this.lblTesto, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWizard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAvanti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdIndietro)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDati.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdDati)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTesto)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
