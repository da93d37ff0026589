/*
 * Shows the icon and name of a sub-operation in a panel, with a flow layout that callers fill
 * through AggiungiControlloAFlow, and awaits OK or cancel. MostraForm returns a new
 * CRispostaParametriLancio on OK and null on any other result. OK closes only after Validazione
 * passes, and the validator and tab order are set up at construction.
 */
using System.Text.Json;
using System;
using System.Windows.Forms;
using SolteDex.Classi;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms;
using System.Threading.Tasks;

namespace TestScrapingLauncher
{
	public partial class UcSceltaSottoOperazione : UcBase
    {
        CValidatoreControlli validatore;

        private System.ComponentModel.IContainer components;
        private Label label2;
        private Label lblSummary;
        private RadButton cmdAnnulla;
        private RadButton cmdOK;
        private RadPanel radPanel1;
        private RadPanel radPanel2;
        private RadPictureBox picIconaOperazione;
        private RadLabel lblTitoloOperazione;
        private RadLabel lblTitolo;
        private FlowLayoutPanel flowLayoutPanel;


        private OperazioniDisponibiliEnum operazione { get; set; }

		
		


		/// <summary>
		/// Metodo per inizializzazioni che si avviano dopo l'instanza del form
		/// </summary>
		private void Inizializzazioni()
		{
			InitializeComponent();
			cmdOK.DialogResult = DialogResult.OK;
			cmdOK.Click += CmdOK_Click;
			cmdAnnulla.Click += CmdAnnulla_Click;
			this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
			// The validator is bound to this control.
			validatore = new CValidatoreControlli(this);

            TabOrderManager tabOrderManager = new TabOrderManager(this);
			// Tab order is set once, at construction.
			tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);


		}


		/// <summary>
		/// Costruttore che imposta anche la form e l'operazione
		/// </summary>
		/// <param name="pForm"></param>
		/// <param name="pOperazione"></param>
		/// <param name="pPadre"></param>

		public UcSceltaSottoOperazione(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
		{
			
			Inizializzazioni();
		}

		/// <summary>
		/// Costruttore di default
		/// </summary>

		public UcSceltaSottoOperazione()
		{
			Inizializzazioni();
		}

		/// <summary>
		/// The returned object is created empty here and is not filled in the shown code; null
		/// signals that the user cancelled.
		/// </summary>
		public async Task<CRispostaParametriLancio> MostraForm(OperazioniDisponibiliEnum pOperazione)
		{
			operazione = pOperazione ;
			CRispostaParametriLancio risultato = new CRispostaParametriLancio();
            var (ico, nome) = formRef.GetIconaNomeOperazione(operazione);
			
			// Unlike the profile picker, the icon is assigned even when it is null.
			picIconaOperazione.SvgImage = ico;
			lblTitoloOperazione.Text = nome;

			DialogResult result = await ShowIntoPanelAsync(formRef.RenderingZone);
			if (result != DialogResult.OK)
				risultato = null;
			return risultato;
		}

		private async void CmdAnnulla_Click(object sender, EventArgs e)
		{
			await ChiudiAnnulla();
		}

        private async void CmdOK_Click(object sender, EventArgs e)
        {
            // OK closes the panel only when the inherited Validazione passes.
            if (Validazione())
            {
                await ChiudiOK();
            }
        }

        #region functions 


        /// <summary>
        /// Added controls follow the FlowLayoutPanel's own flow order.
        /// </summary>
        public void AggiungiControlloAFlow(Control pControllo)
        {
            flowLayoutPanel.Controls.Add(pControllo);
        }







        #endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

    }
}
