using SolteDex.Classi;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.TracciatiFiles;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
   /// <summary>
   /// Classi di base wizard
   /// </summary>
   public partial class UcSceltaFileEAnnoConVerifica : UcWizardPageBase, IWizardStepPage
   {
      #region PROPRIETA'
      /// <summary>
      /// Oggetto di binding della scelta del file
      /// </summary>
      public CSceltaFile OggettoBinding { get; set; } = default!;

      /// <summary>
      /// Operazione da fare dopo la validazione in caso di esito OK, che restituisce un Esito dell'operazione
      /// </summary>
      public virtual Func<string, CSceltaFile, Task<CEsitoOperazione>>? OperazioneDopoValidazioneAsync { get; set; }
      #endregion

      #region PROPRIETA' PROTECTED
      protected readonly string _testoRichiestaSceltaFile = "Non specificato testo richiesta selezione";
      #endregion

      #region COSTRUTTORI
      /// <summary>
      /// Same flow as UcSceltaFileConVerifica plus a year picker; pOggettoBinding must not be null
      /// because the click handler and Validazione dereference it.
      /// </summary>
      public UcSceltaFileEAnnoConVerifica(string pTestoRichiestaFile, CSceltaFile pOggettoBinding, Func<string, CSceltaFile, Task<CEsitoOperazione>>? pFunzioneDopoSceltaFileOK = null)
      {
         InitializeComponent();
         this.OggettoBinding = pOggettoBinding;
         this._testoRichiestaSceltaFile = pTestoRichiestaFile ?? this._testoRichiestaSceltaFile;
         lblSceltaFile.Text = _testoRichiestaSceltaFile;
         cmdFileSelect.Click += this.CmdFileSelect_Click;
         this.OperazioneDopoValidazioneAsync = pFunzioneDopoSceltaFileOK;

         // The range follows the clock: for current year Y the picker accepts Y-10 to Y+10.
         rspAnno.Minimum = DateTime.Now.Year - 10;
         rspAnno.Maximum = DateTime.Now.Year + 10;
      }
      #endregion

      #region FUNZIONI/PROCEDURE
      protected async void CmdFileSelect_Click(object? sender, EventArgs e)
      {
         // using var keeps the dialog alive until the handler ends, across the awaits below.
         using var FileDialog = new OpenFileDialog
         {
            Filter = "Tutti i file (*.*)|*.*",
            FilterIndex = 1,
            AutoUpgradeEnabled = false,    //Serve a evitare che su Windows 11 non visualizzi i filtri non solo per excel
            RestoreDirectory = true
         };
         // Show the dialog and process the result.
         var filePath = "";
         if (FileDialog.ShowDialog() == DialogResult.OK)
         {
            filePath = FileDialog.FileName;
         }
         // A cancelled dialog still runs the check with an empty path, so it can clear a
         // previously identified file.
         await this.VerificaSeTracciatoOk(filePath);
         this.BindingModel2Controls(false);                          //Forzo sempre l'aggiornamento dell'interfaccia in caso di scelta file.

      }

      /// <summary>
      /// Carica il FILE selezionato e verifica se è stato trovato il tracciato corretto
      /// Lo verifica rispetto all'elenco di tracciati accettati 
      /// </summary>
      /// <param name="filePath"></param>
      protected async Task VerificaSeTracciatoOk(string filePath)
      {
         //Verifichiamo il file
         bool AlmenoUnTracciatoValido = false;
         var errori = "";
         // The first tracciato accepting the file wins, so list order sets priority; an empty list
         // leaves the model unchanged and, with no messages, hides the label.
         foreach (CTracciatoFileBase tracciato in OggettoBinding.TracciatiFilesAmmessi)
         {
            //per l'elenco intestatari non va verificato se è in uso
            var esito = await tracciato.VerificaFile(filePath, tracciato.VerificaSeInUso);
            if (!esito.IsErrore)
            {
               //Trovata soluzione valida
               AlmenoUnTracciatoValido = true;
               OggettoBinding.TracciatoIdentificato = tracciato;
               OggettoBinding.PathFile = filePath;
               OggettoBinding.ErroriAvvisi = esito.descrizione;
               SegnalaAvviso(esito);
               break;
            }
            else
            {
               OggettoBinding.TracciatoIdentificato = null;
               OggettoBinding.PathFile = string.Empty;
               OggettoBinding.ErroriAvvisi = esito.descrizione;
               // Rejection texts accumulate separated by a blank line and are shown only if every
               // tracciato rejects the file.
               errori += esito.descrizione + "\n\n";
            }
         }

         if (!AlmenoUnTracciatoValido)
         {
            this.SegnalaErrore(errori);
         }
         else
         {
            if (OperazioneDopoValidazioneAsync != null)
            {
               var esitoEseguiAzioneSoloSeValido = await OperazioneDopoValidazioneAsync(filePath, this.OggettoBinding);
               // A failing post-validation operation only shows its message; TracciatoIdentificato
               // and PathFile stay set, so Validazione can still let the page advance.
               if (!esitoEseguiAzioneSoloSeValido.IsOk)
               {
                  this.SegnalaErrore(esitoEseguiAzioneSoloSeValido.descrizione);
               }
            }
         }
      }

      /// <summary>
      /// Può andare avanti solo se ha selezionato un file valido
      /// </summary>
      /// <returns></returns>
      public async override Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
      {
         await Task.CompletedTask;
         if (!this.Validazione())
         {
            return WizardEngine.ErroreProcedi(WizardEngine.cTestoErroreValidazioneDefault);
         }
         return WizardEngine.OkProcediVersoPagina("");
      }

      protected void SegnalaErrore(string pTesto)
      {
         lblAvvisi.ForeColor = System.Drawing.Color.Red;
         AvvisoInner(pTesto);
      }

      protected void SegnalaAvviso(CEsitoOperazione esito)
      {
         lblAvvisi.ForeColor = System.Drawing.Color.Black;
         // Only the Avviso outcome gets the distinct colour; any other non-error outcome is shown
         // in black.
         if (esito.esito == SolteDex.Classi.EsitoOperazioneEnum.Avviso)
         {
            lblAvvisi.ForeColor = System.Drawing.Color.BlueViolet;
         }
         AvvisoInner(esito.descrizione);
      }

      protected void AvvisoInner(string pTesto)
      {
         lblAvvisi.Font = new System.Drawing.Font(lblAvvisi.Font, System.Drawing.FontStyle.Regular);
         OggettoBinding.ErroriAvvisi = pTesto;
         lblAvvisi.Text = pTesto;
         lblAvvisi.Visible = !string.IsNullOrEmpty(pTesto);
      }
      #endregion

      #region METODI
      protected override void EffettuaBinding()
      {
         this.ImpostaBindingSource(OggettoBinding);
         // The year binds with OnValidation like the other fields, so OggettoBinding.Anno follows
         // the picker only when the picker validates.
         this.CreaBindings(
               (txtFileClpcMrDoc, nameof(Text), nameof(CSceltaFile.PathFile), System.Windows.Forms.DataSourceUpdateMode.OnValidation),
               (lblAvvisi, nameof(Text), nameof(CSceltaFile.ErroriAvvisi), System.Windows.Forms.DataSourceUpdateMode.OnValidation),
               (rspAnno, nameof(rspAnno.Value), nameof(CSceltaFile.Anno), System.Windows.Forms.DataSourceUpdateMode.OnValidation)
               );
      }

      /// <summary>
      /// Viene validato il controllo base della pagina + la validazione
      /// </summary>
      /// <param name="pSpostaInMultitab">Se True viene spostato sulla pagina dell'errore</param>
      /// <returns></returns>
      protected override bool Validazione(bool pSpostaInMultitab = true)
      {
         // Controls are registered and the error state reset before the checks, so errors from an
         // earlier attempt do not linger and all current ones are shown together.
         validatore.Inizializza();
         validatore.AggiungiControllo(txtFileClpcMrDoc);
         validatore.AggiungiControllo(cmdFileSelect);
         validatore.AggiungiControllo(rspAnno);
         validatore.ResettaStatoErrori();
         if (string.IsNullOrEmpty(txtFileClpcMrDoc.Text.Trim()))
         {
            validatore.SetError(txtFileClpcMrDoc, "Specificare un file.", EsitoOperazioneEnum.Errore);
         }
         if (rspAnno.Value == 0)
         {
            validatore.SetError(rspAnno, "Specificare un anno.", EsitoOperazioneEnum.Errore);
         }
         if (OggettoBinding.TracciatoIdentificato == null)
         {
            validatore.SetError(cmdFileSelect, "File non valido.", EsitoOperazioneEnum.Errore);
         }

         //Se Stato errore risulta Errore allora vuol dire che vanno segnalati
         if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
         {
            validatore.MostraErrori_New(cmdAvanti);
            return false;
         }
         // The base validation is not called here; these three checks are the whole rule set.
         return true;
      }
      #endregion
   }
}
