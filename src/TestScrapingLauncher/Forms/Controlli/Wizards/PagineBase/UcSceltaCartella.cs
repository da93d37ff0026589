/*
 * Wizard page that lets the user pick a folder and stores it in a CSceltaCartella model. The
 * button handler opens a folder dialog, writes the chosen path into OggettoBinding.Path, then
 * either shows an error or clears the message. It then refreshes the controls from the model;
 * EffettuaBinding binds the disabled text box to Path and the message label to ErroriAvvisi. When
 * the wizard asks to advance, PossoAndareAvanti runs Validazione, which blocks an empty path, and
 * otherwise sends the wizard to the page name passed to the constructor.
 */
using SolteDex.Classi;
using System.ComponentModel;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;
using TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv;
using static TestScrapingLauncher.Forms.Controlli.Wizards.Engine.WizardEngine;
namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    public class UcSceltaCartella : UcWizardPageBase, IWizardStepPage
    {
        /// <summary>
        /// Fallback prompt, kept when the constructor receives a null prompt text.
        /// </summary>
        private readonly string _testoRichiestaSceltaFile = "Non specificato testo richiesta selezione";
        /// <summary>
        /// Page name returned to the wizard by PossoAndareAvanti once validation passes.
        /// </summary>
        private readonly string _paginaDoveProcedere;

        private System.ComponentModel.IContainer components = null;
        private TestScrapingLauncher.Controlli.TMaxRadButton cmdFileSelect;
        /// <summary>
        /// Disabled in the designer, so its text changes only through the binding to
        /// OggettoBinding.Path.
        /// </summary>
        private System.Windows.Forms.TextBox txtFileClpcMrDoc;
        private Telerik.WinControls.UI.RadLabel lblAvvisi;
        private Telerik.WinControls.UI.RadLabel lblSceltaFile;

        public CSceltaCartella OggettoBinding { get; set; }

        public Func<string, CSceltaCartella, Task<CEsitoOperazione>> OperazioneDopoValidazioneAsync { get; set; }

        public UcSceltaCartella(string pTestoRichiestaFile, string ProssimaPagina, CSceltaCartella CartellaScelta, Func<string, CSceltaCartella, Task<CEsitoOperazione>> pFunzioneDopoSceltaFileOK = null)
        {
            // Must run first, because the next lines set the prompt on lblSceltaFile and attach
            // the Click handler to cmdFileSelect, both created here.
            InitializeComponent();

            OggettoBinding = CartellaScelta;
            _testoRichiestaSceltaFile = pTestoRichiestaFile ?? _testoRichiestaSceltaFile;
            lblSceltaFile.Text = _testoRichiestaSceltaFile;
            _paginaDoveProcedere = ProssimaPagina;

            this.cmdFileSelect.Click += CmdFileSelect_Click;

            OperazioneDopoValidazioneAsync = pFunzioneDopoSceltaFileOK;
        }

        private async void CmdFileSelect_Click(object sender, EventArgs e)
        {
            await Task.CompletedTask;
            using (FolderBrowserDialog openFileDialog = new FolderBrowserDialog())
            {
                openFileDialog.Description = "Seleziona la cartella desiderata";
                openFileDialog.ShowNewFolderButton = true;

                string FilePath = "";
                // Mostra la finestra di dialogo e verifica il risultato
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    FilePath = openFileDialog.SelectedPath;
                }
                // The model is written even when the dialog is cancelled: FilePath then stays
                // empty, so a cancel clears any folder chosen earlier and triggers the error
                // below.
                OggettoBinding.Path=FilePath;
                if (string.IsNullOrEmpty(FilePath))
                {
                    SegnalaErrore("Non hai selezionato nessuna cartella.");
                    
                }
                else
                {
                    SegnalaAvviso("");
                }
                // Pushes the updated model into the bound controls, which is how the read-only
                // text box shows the new path.
                BindingModel2Controls(pBloccaUserInterface: false);
            }
        }

        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            validatore.Inizializza();

            validatore.AggiungiControllo(txtFileClpcMrDoc);
            validatore.AggiungiControllo(cmdFileSelect);

            validatore.ResettaStatoErrori();

            // Trim makes a path made only of spaces count as missing.
            if (string.IsNullOrEmpty(txtFileClpcMrDoc.Text.Trim()))
            {
                validatore.SetError(txtFileClpcMrDoc, "Specificare una cartella.", EsitoOperazioneEnum.Errore);
            }

            if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
            {
                // Any error is reported through MostraErrori_New, and base validation is skipped,
                // so the wizard does not advance.
                validatore.MostraErrori_New(cmdAvanti);
                return false;
            }

            return base.Validazione(pSpostaInMultitab);

        }



        public async override Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            await Task.CompletedTask;
            if (!Validazione(true))
                return ErroreProcedi(cTestoErroreValidazioneDefault);

            return OkProcediVersoPagina(_paginaDoveProcedere);
        }

        protected override void EffettuaBinding()
        {
            ImpostaBindingSource(OggettoBinding);
            // Both bindings update the model on validation; the label shows whatever ErroriAvvisi
            // holds.
            base.CreaBindings((txtFileClpcMrDoc, "Text", "Path", DataSourceUpdateMode.OnValidation), (lblAvvisi, "Text", "ErroriAvvisi", DataSourceUpdateMode.OnValidation));
        }

        private void SegnalaErrore(string pTesto)
        {
            lblAvvisi.ForeColor = Color.Red;
            AvvisoInner(pTesto);
        }

        private void SegnalaAvviso(string pTesto)
        {
            lblAvvisi.ForeColor = Color.Black;
            AvvisoInner(pTesto);
        }

        private void AvvisoInner(string pTesto)
        {
            // Builds a new Font from the current one, keeping its family and size, so any bold or
            // italic style set elsewhere is reset to regular.
            lblAvvisi.Font = new System.Drawing.Font(lblAvvisi.Font, System.Drawing.FontStyle.Regular);
            OggettoBinding.ErroriAvvisi = pTesto;
            lblAvvisi.Text = pTesto;
            // An empty message hides the label, so SegnalaAvviso with an empty string simply
            // clears it.
            lblAvvisi.Visible = !string.IsNullOrEmpty(pTesto);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true; base.Dispose runs in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdFileSelect = new TestScrapingLauncher.Controlli.TMaxRadButton();
            this.txtFileClpcMrDoc = new System.Windows.Forms.TextBox();
            this.lblAvvisi = new Telerik.WinControls.UI.RadLabel();
            this.lblSceltaFile = new Telerik.WinControls.UI.RadLabel();

            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWizard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAvanti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdIndietro)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdFileSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvvisi)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSceltaFile)).BeginInit();

            this.SuspendLayout();
            // 
            // cmdFileSelect
            // 
            this.cmdFileSelect.DisplayStyle = Telerik.WinControls.DisplayStyle.ImageAndText;
            this.cmdFileSelect.Image = global::TestScrapingLauncher.Properties.Resources.icons8_file_24;
            this.cmdFileSelect.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdFileSelect.Location = new System.Drawing.Point(41, 161);
            this.cmdFileSelect.Name = "cmdFileSelect";
            this.cmdFileSelect.Size = new System.Drawing.Size(32, 29);
            this.cmdFileSelect.SvgImagePos = null;
            this.cmdFileSelect.TabIndex = 155;
            ((Telerik.WinControls.UI.RadButtonItem)(this.cmdFileSelect.GetChildAt(0))).Image = global::TestScrapingLauncher.Properties.Resources.icons8_file_24;
            ((Telerik.WinControls.UI.RadButtonItem)(this.cmdFileSelect.GetChildAt(0))).ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            ((Telerik.WinControls.UI.RadButtonItem)(this.cmdFileSelect.GetChildAt(0))).DisplayStyle = ((Telerik.WinControls.DisplayStyle)(Telerik.WinControls.DisplayStyle.ImageAndText));
            // 
            // txtFileClpcMrDoc
            // 
            this.txtFileClpcMrDoc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileClpcMrDoc.Enabled = false;
            this.txtFileClpcMrDoc.Location = new System.Drawing.Point(80, 166);
            this.txtFileClpcMrDoc.Name = "txtFileClpcMrDoc";
            this.txtFileClpcMrDoc.Size = new System.Drawing.Size(809, 23);
            this.txtFileClpcMrDoc.TabIndex = 154;
            // 
            // lblAvvisi
            // 
            this.lblAvvisi.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAvvisi.AutoSize = false;
            this.lblAvvisi.Location = new System.Drawing.Point(41, 205);
            this.lblAvvisi.Name = "lblAvvisi";
            this.lblAvvisi.Size = new System.Drawing.Size(871, 209);
            this.lblAvvisi.TabIndex = 156;
            this.lblAvvisi.Text = "Testo avvisi o errori";
            this.lblAvvisi.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // lblSceltaFile
            // 
            this.lblSceltaFile.Location = new System.Drawing.Point(43, 142);
            this.lblSceltaFile.Name = "lblSceltaFile";
            this.lblSceltaFile.Size = new System.Drawing.Size(281, 18);
            this.lblSceltaFile.TabIndex = 157;
            this.lblSceltaFile.Text = "Seleziona un tipo di file 'Lavori straordinari' o 'Mr. Doc.'";

            // 
            // UcSceltaCartella
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblAvvisi);
            this.Controls.Add(this.cmdFileSelect);
            this.Controls.Add(this.txtFileClpcMrDoc);
            this.Controls.Add(this.lblSceltaFile);
            this.Name = "UcSceltaCartella";
            base.Controls.SetChildIndex(this.lblSceltaFile, 0);
            base.Controls.SetChildIndex(this.txtFileClpcMrDoc, 0);
            base.Controls.SetChildIndex(this.cmdFileSelect, 0);
            base.Controls.SetChildIndex(this.lblAvvisi, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWizard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAvanti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdIndietro)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdFileSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvvisi)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSceltaFile)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        #endregion

    }
}
