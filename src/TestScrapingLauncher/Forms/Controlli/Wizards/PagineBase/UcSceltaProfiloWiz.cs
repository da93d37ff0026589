using SolteDex.Classi;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
   /// <summary>
   /// Qusta pagina di scelta ha il seguente comportamento:
   /// se l'utente vuole scegliere un profilo per una pagina iniziale, dove viene decisa l'applicazione, imposta l'attributo AttivaSelezione a false cosicchè viene disattivata la visualizzazione della selezione
   /// Se l'utente vuole una scelta MULTIPLA iniziale allora mette ConsentiMultipli=False, in ques caso è possibile spuntarne uno solo (funziona come radio buttons)
   /// Esempio 1) scelta di una applicazione tramite profilo
   /// Esempio 2) scelta di un profilo per una funzione si Scarica, invia o cancella, in questo caso l'utente può dover criptare o utilizzare la scelta profilo utente.
   /// Ad esempio puoi dire Invia, ma vuoi il profilo criptato per un ente che richiede la criptazione.
   /// Esempio 3) Scelta utenti per ottenere una modulistica specifica, ad esempio se non hai un profilo il sistema non ti fa entrare
   /// </summary>
   public partial class UcSceltaProfiloWiz : UcWizardPageBase, IWizardStepPage
   {
      #region PROPIETA'
      /// <summary>
      /// Page name handed to the wizard engine once this page validates.
      /// </summary>
      private readonly string _paginaDoveProcedere;
      /// <summary>
      /// Recuperiamo l'oggetto di binding per gestire la scelta dell'utente
      /// </summary>
      public CSceltaProfilo OggettoBinding { get; set; } = default!;
      #endregion

      #region COSTRUTTORI
      /// <summary>
      /// Crea un oggetto di visualizzazione e scelta, ma senza passare dalle pagine di configurazione utente perchè dovrebbe essere quella finestra a farlo.
      /// </summary>
      public UcSceltaProfiloWiz(string pPaginaSeOK, CSceltaProfilo pSceltaProfilo)
      {
         // ConfiguraListView reads AttivaSelezione and ConsentiMultipli, so pSceltaProfilo must be
         // non-null and configured before this runs; later changes to those flags are not
         // reapplied.
         InitializeComponent();
         this._paginaDoveProcedere = pPaginaSeOK;
         this.OggettoBinding = pSceltaProfilo;
         ConfiguraListView();
      }
      #endregion

      #region FUNZIONI/PROCEDURE
      /// <summary>
      /// Può andare avanti solo se ha selezionato un profilo valido e ha iniziato il processo di salvataggio modelli
      /// </summary>
      /// <returns></returns>
      public async override Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
      {
         await Task.CompletedTask;
         if (!this.Validazione())
         {
            return WizardEngine.ErroreProcedi(WizardEngine.cTestoErroreValidazioneDefault);
         }
         // The model is written only after validation passes, so leaving the page any other way
         // keeps the previous ProfiloScelto.
         ValorizzaModel();
         return WizardEngine.OkProcediVersoPagina(_paginaDoveProcedere);
      }

      private void ValorizzaModel()
      {
         // Only the first checked profile is stored, even when ConsentiMultipli allows more; items
         // not bound to CConfigurazioneProfiloCaronte are skipped.
         foreach (ListViewDataItem itemAttuale in lstProfili.Items)
         {
            if ((itemAttuale.DataBoundItem is CConfigurazioneProfiloCaronte profilo)
                && (itemAttuale.CheckState == ToggleState.On))
            {
               OggettoBinding.ProfiloScelto = profilo;
               break;
            }
         }
      }
      #endregion

      #region METODI
      protected override bool Validazione(bool pSpostaInMultitab = true)
      {
         validatore.Inizializza();
         validatore.AggiungiControllo(lstProfili);
         validatore.ResettaStatoErrori();
         if (lstProfili.CheckedItems.Count == 0)
         {
            string TestoErr = "Seleziona almeno un profilo utente per il quale eseguire l'operazione.";
            validatore.SetError(lstProfili, TestoErr, EsitoOperazioneEnum.Errore);
            // The method returns right after the message box, so MostraErrori_New is not reached
            // for this error.
            CUtility.CaronteMessageBox(TestoErr, "Validazione scelta profilo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
         }

         //Se Stato errore risulta Errore allora vuol dire che vanno segnalati
         if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
         {
            validatore.MostraErrori_New(lstProfili);
            return false;
         }
         return true;
      }

      protected override void EffettuaBinding()
      {
         // Clearing first makes the list rebuild even when the same list instance is assigned
         // again.
         this.lstProfili.DataSource = null;
         this.lstProfili.DataSource = OggettoBinding.ListaProfiliSelezionabili;
      }

      private void ConfiguraListView()
      {
         lstProfili.ViewType = ListViewType.DetailsView;
         lstProfili.FullRowSelect = true;
         lstProfili.ShowItemToolTips = true;
         lstProfili.ShowCheckBoxes = OggettoBinding.AttivaSelezione;
         lstProfili.MultiSelect = OggettoBinding.ConsentiMultipli;

         lstProfili.ColumnCreating += LstProfili_ColumnCreating;
         lstProfili.ItemCheckedChanging += LstProfili_ItemCheckedChanging;
         lstProfili.ItemCheckedChanged += LstProfili_ItemCheckedChanged;
         lstProfili.ItemMouseDoubleClick += LstProfili_ItemMouseDoubleClick;
         lstProfili.CellFormatting += LstProfili_CellFormatting;
         // Lets rows grow so the TextWrap set in CellFormatting can show wrapped text in full.
         lstProfili.AllowArbitraryItemHeight = true;
      }

      private void LstProfili_CellFormatting(object? sender, ListViewCellFormattingEventArgs e)
      {
         e.CellElement.TextWrap = true;
          if (e.CellElement is DetailListViewDataCellElement cell)
          {
              // Assumes every row is bound to CConfigurazioneProfiloCaronte; another type would
              // throw on the demo column.
              var oggetto = cell.Row.DataBoundItem as CConfigurazioneProfiloCaronte;
              if (cell.Data.FieldName == "demo")
              {
                  cell.Text = oggetto!.demo ? "Versione di prova" : "";
              }
          }
      }

      private void LstProfili_ItemCheckedChanged(object? sender, ListViewItemEventArgs e)
      {
         //In caso di profilo singolo li deseleziono
         if (!OggettoBinding.ConsentiMultipli && e.Item.CheckState == ToggleState.On)
         {
            // Setting the others to Off re-enters this handler, which the ToggleState.On condition
            // ignores; a disabled profile can refuse the change through ItemCheckedChanging.
            foreach (ListViewDataItem itemAttuale in lstProfili.Items)
            {
               if ((itemAttuale != e.Item))
               {
                  itemAttuale.CheckState = Telerik.WinControls.Enumerations.ToggleState.Off;
               }
            }
         }
      }

      private void LstProfili_ItemMouseDoubleClick(object? sender, ListViewItemEventArgs e)
      {
         e.Item.CheckState = e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On ?
            Telerik.WinControls.Enumerations.ToggleState.Off : Telerik.WinControls.Enumerations.ToggleState.On;
         // The toggle happens first, so a double-click that unchecks the only checked item still
         // presses Avanti and then fails validation.
         if (lstProfili.SelectedItem != null)
         {
            cmdAvanti.PerformClick();
         }
      }

      private void LstProfili_ItemCheckedChanging(object? sender, ListViewItemCancelEventArgs e)
      {
         // Disabled profiles can be neither checked nor unchecked; items bound to other types are
         // not restricted.
         if (e.Item.DataBoundItem is CConfigurazioneProfiloCaronte profiloSelezionato)
            e.Cancel = !profiloSelezionato.abilitato;
      }

      private void LstProfili_ColumnCreating(object? sender, ListViewColumnCreatingEventArgs e)
      {
         // Field names must match the bound property names exactly; a renamed property falls into
         // the hidden branch.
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
         else //In maniera esplicita vanno disattivate, diversamente vengono visualizzate.
         {
            e.Column.Visible = false;
         }
      }

      public override async Task OnEnterPageAsync()
      {
         //Selezione automatica dell'item.
         await base.OnEnterPageAsync();
         foreach (ListViewDataItem itemAttuale in lstProfili.Items)
         {
            if (itemAttuale.DataBoundItem is CConfigurazioneProfiloCaronte profilo)
            {
               // With no ProfiloScelto the right side is null, so only profiles whose
               // codice_licenza is null get checked. In single-choice mode each check clears the
               // others, so of several matches the last one stays.
               if (profilo.codice_licenza == OggettoBinding.ProfiloScelto?.codice_licenza)
               {
                  itemAttuale.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
               }
            }
         }
      }

      #endregion
   }
}
