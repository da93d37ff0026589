using SolteDex.Classi;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Classi.Interfacce;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher.Controlli
{
    /// <summary>
    /// Base delle schermate mostrate nella zona centrale di FrmIniziale al posto di finestre modali: ShowIntoPanelAsync le mette
    /// in cima alla pila di CGestoreUserControl e attende che si chiudano con ChiudiOK/ChiudiAnnulla (o con tcsResult).
    /// </summary>
    public class UcBase : UserControl, IShowableUserControl
    {
        /// <summary>
        /// Set only by the constructor that takes pForm; the parameterless one leaves it null, and
        /// ShowIntoPanelAsync and ApplicaTemaGrafico both read it.
        /// </summary>
        protected FrmIniziale formRef;

        /// <summary>Risultato della schermata mostrata: completarlo la chiude</summary>
        protected TaskCompletionSource<DialogResult> tcsResult;

        private readonly RadButton cmdHelp;

        /// <summary>Dopo che la schermata è stata mostrata</summary>
        public event EventHandler OnAfterShow;

        /// <summary>Quando la schermata si chiude</summary>
        public event EventHandler OnCloseUserControl;

        /// <summary>Una schermata modale spegne i comandi di FrmIniziale finché è aperta</summary>
        public bool Modale { get; set; } = true;

        public UcBase()
        {
            // Anchored top-right, so it stays in the corner when the schermata is resized; the
            // starting position uses the default Width.
            cmdHelp = new RadButton { Text = "?", Size = new Size(28, 28), Anchor = AnchorStyles.Top | AnchorStyles.Right, TabStop = false };
            cmdHelp.Location = new Point(Width - cmdHelp.Width - 4, 4);
            // GetMethod returns the most derived HelpClick, so the button shows only when a
            // subclass overrides HelpClick.
            cmdHelp.Visible = GetType().GetMethod(nameof(HelpClick), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).DeclaringType != typeof(UcBase);
            cmdHelp.Click += (s, e) => HelpClick();
            Controls.Add(cmdHelp);
        }

        /// <summary>pForm è la finestra principale (FrmIniziale), nella cui zona centrale la schermata si mostra</summary>
        public UcBase(IFrmPrincipale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : this()
        {
            // pForm must be a FrmIniziale, otherwise the cast throws; pOperazione and pPadre are
            // not kept here.
            formRef = (FrmIniziale)pForm;
        }

        /// <summary>
        /// Mostra la schermata nella zona centrale di FrmIniziale (pPannello, la RenderingZone che la pila di CGestoreUserControl usa)
        /// e restituisce il risultato con cui si chiude; chiusa, la toglie dalla pila
        /// </summary>
        public async Task<DialogResult> ShowIntoPanelAsync(Control pPannello)
        {
            // A new source for each showing. Continuations run asynchronously, so the closing
            // steps below do not run inside the TrySetResult call made from a button handler.
            tcsResult = new TaskCompletionSource<DialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            formRef.GestoreUserControl.ShowUserControl(this);

            DialogResult risultato = await tcsResult.Task;

            // The event is raised before the schermata leaves the stack, while it is still the
            // current one.
            OnCloseUserControl?.Invoke(this, EventArgs.Empty);
            formRef.GestoreUserControl.GoBackToPreviousUserControl();
            return risultato;
        }

        public async Task ChiudiOK()
        {
            if (await Closing())
            {
                // TrySetResult makes repeated closes harmless. Before any showing tcsResult is
                // null and nothing happens.
                tcsResult?.TrySetResult(DialogResult.OK);
            }
        }

        public async Task ChiudiAnnulla()
        {
            if (await Closing())
            {
                tcsResult?.TrySetResult(DialogResult.Cancel);
            }
        }

        /// <summary>Prima di chiudere: false tiene aperta la schermata</summary>
        protected virtual Task<bool> Closing()
        {
            return Task.FromResult(true);
        }

        protected virtual bool Validazione(bool pSpostaInMultitab = true)
        {
            return true;
        }

        void IShowableUserControl.BeforeShown()
        {
            ApplicaTemaGrafico();
            OnBeforeShown();
        }

        void IShowableUserControl.AfterShown()
        {
            // Keeps the help button above the schermata's own controls, whatever order they were
            // added in.
            cmdHelp.BringToFront();
            OnAfterShown();
            OnAfterShow?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnBeforeShown()
        {
        }

        protected virtual void OnAfterShown()
        {
        }

        /// <summary>I colori del tema grafico, come per FrmIniziale</summary>
        protected virtual void ApplicaTemaGrafico()
        {
            // With no theme in the session no colours are applied.
            AppCaronte.Session.tema?.ConfigurazioneGrafica(formRef, this);
        }

        /// <summary>Pulsante "?" della schermata, visibile quando la schermata ha un aiuto (ridefinisce HelpClick)</summary>
        protected virtual void HelpClick()
        {
        }

        protected Control GetHelpButton()
        {
            return cmdHelp;
        }

        /// <summary>
        /// Alla scelta di un comune nella combo (elementi CComune_Italia) passa provincia, cap e codice catastale a pComuneScelto;
        /// non quando la combo mostra il comune di un profilo o soggetto salvato (CIstanzaScraping.ComuniItaliaImpostaSelectedItem)
        /// </summary>
        protected void ConfiguraComboComuni(ComboBox pCombo, Action<string, string, string> pComuneScelto)
        {
            // ListItems as the completion source: suggestions come only from the comuni already in
            // the combo.
            pCombo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            pCombo.AutoCompleteSource = AutoCompleteSource.ListItems;
            pCombo.SelectedIndexChanged += (s, e) =>
            {
                // The flag is on while CIstanzaScraping fills the combo from saved data; that must
                // not overwrite the saved province and CAP. An empty cap list gives "".
                if (pCombo.SelectedItem is CComune_Italia comune && !CIstanzaScraping.ImpostazioneComuneInCorso)
                {
                    pComuneScelto(comune.sigla, comune.cap.FirstOrDefault() ?? "", comune.codiceCatastale);
                    // i campi accanto, legati ai dati che la scelta ha cambiato (provincia, CAP), li rimostrano
                    foreach (Binding legame in pCombo.Parent.Controls.Cast<Control>().Where(c => c != pCombo).SelectMany(c => c.DataBindings.Cast<Binding>()))
                        legame.ReadValue();
                }
            };
        }

        /// <summary>
        /// A read-only field also leaves the tab order.
        /// </summary>
        protected void SetCampoReadOnly(TextBox pCampo, bool pSolaLettura)
        {
            pCampo.ReadOnly = pSolaLettura;
            pCampo.TabStop = !pSolaLettura;
        }

        protected void SetCampoReadOnly(ComboBox pCampo, bool pSolaLettura)
        {
            // ComboBox has no read-only mode, so it is disabled instead.
            pCampo.Enabled = !pSolaLettura;
        }

        /// <summary>Pulsanti grandi di scelta (es. sotto-operazioni): testo a sinistra, sfondo bianco, testo nel colore scuro del tema</summary>
        protected void PersonalizzaStileBottone(TMaxRadButton pBottone)
        {
            pBottone.TextAlign = ContentAlignment.MiddleLeft;
            pBottone.Font = new Font(pBottone.Font.FontFamily, 11f);
            pBottone.BackColor = Color.White;
            // Unlike ApplicaTemaGrafico this needs a theme in the session.
            pBottone.ForeColor = AppCaronte.Session.tema.ColoreScuro;
            pBottone.Cursor = Cursors.Hand;
        }
    }
}
