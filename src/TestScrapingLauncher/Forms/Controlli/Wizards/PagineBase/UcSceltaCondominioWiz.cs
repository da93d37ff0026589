/*
 * Wizard page holding a CSceltaCondominio model that always lets the wizard move on. Validazione
 * only initializes the validator and returns true, so PossoAndareAvanti goes straight to the page
 * name given to the constructor. Its LstProfili handlers shape a list of
 * CConfigurazioneProfiloCaronte items: they set column headers, mark demo profiles and keep
 * disabled profiles from changing their check state.
 */
using SolteDex.Classi;
using System.ComponentModel;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using static TestScrapingLauncher.Forms.Controlli.Wizards.Engine.WizardEngine;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    public partial class UcSceltaCondominioWiz : UcWizardPageBase, IWizardStepPage
    {
        /// <summary>
        /// Target page returned by PossoAndareAvanti.
        /// </summary>
        private readonly string _paginaDoveProcedere;
        private IContainer components;
        private Telerik.WinControls.UI.RadLabel radLabel1;

        public CSceltaCondominio OggettoBinding { get; set; }

        public UcSceltaCondominioWiz(string pPaginaSeOK, CSceltaCondominio pSceltaCondominio)
        {
            InitializeComponent();

            _paginaDoveProcedere = pPaginaSeOK;
            OggettoBinding = pSceltaCondominio;

            ConfiguraListView();
        }

        public async override Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            await Task.CompletedTask;

            // Validazione returns true in every case here, so this error branch is not taken.
            if (!Validazione(true))
                return ErroreProcedi(cTestoErroreValidazioneDefault);

            ValorizzaModel();
            return OkProcediVersoPagina(_paginaDoveProcedere);
        }

        private void ValorizzaModel()
        {

        }

        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            validatore.Inizializza();

            return true;

        }

        protected override void EffettuaBinding()
        {

        }

        private void ConfiguraListView()
        {
        }

        /// <summary>
        /// Turns on text wrapping for every cell, and replaces the demo column's boolean with
        /// Versione di prova when true or with empty text when false.
        /// </summary>
        private void LstProfili_CellFormatting(object? sender, Telerik.WinControls.UI.ListViewCellFormattingEventArgs e)
        {
            e.CellElement.TextWrap = true;
            if (e.CellElement is Telerik.WinControls.UI.DetailListViewDataCellElement cellElement)
            {
                CConfigurazioneProfiloCaronte ccc = (cellElement.Row.DataBoundItem as CConfigurazioneProfiloCaronte);

                if (cellElement.Data.FieldName == "demo")
                {
                    cellElement.Text = ccc.demo ? "Versione di prova" : "";
                }
            }
        }

        private void LstProfili_ItemCheckedChanged(object? sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
        {

        }

        private void LstProfili_ItemMouseDoubleClick(object? sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// Cancelling the change keeps profiles whose abilitato is false from being checked or
        /// unchecked; items not bound to a CConfigurazioneProfiloCaronte are left as they are.
        /// </summary>
        private void LstProfili_ItemCheckedChanging(object? sender, Telerik.WinControls.UI.ListViewItemCancelEventArgs e)
        {
            CConfigurazioneProfiloCaronte conf = (e.Item.DataBoundItem as CConfigurazioneProfiloCaronte);
            if (conf != null)
                e.Cancel = !conf.abilitato;
        }

        /// <summary>
        /// Gives Italian headers to the nome, note and demo fields and hides every other column
        /// generated from the bound object, so only those three show.
        /// </summary>
        private void LstProfili_ColumnCreating(object? sender, Telerik.WinControls.UI.ListViewColumnCreatingEventArgs e)
        {
            if (e.Column.FieldName == "nome")
            {
                e.Column.HeaderText = "Nome profilo";
            }
            else if (e.Column.FieldName == "note")
            {
                e.Column.HeaderText = "Note";
            }
            else if (e.Column.FieldName == "demo")
            {
                e.Column.HeaderText = "Demo";
            }
            else
                e.Column.Visible = false;


        }

        /// <summary>
        /// Adds nothing to the base behaviour when the page is entered.
        /// </summary>
        public async override Task OnEnterPageAsync()
        {
            await base.OnEnterPageAsync();
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the component container only on explicit disposal; base.Dispose always
            // runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
