/*
 * Asks for the path of a telematic file and for explicit consent before the file is sent.
 * MostraForm sets the operation's icon and title and shows the control in the host form's
 * rendering zone. On OK it returns a result carrying the file path with tipoFatturazione set to
 * nonDefinito; otherwise it returns null. The OK button runs Validazione first, which requires a
 * non-empty path and the ticked disclaimer. The browse button fills the path from a standard file
 * dialog.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms.Controlli;
using SolteDex.Classi;
using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher
{
	public partial class UcParametriLancioFileFiscali : Controlli.UcBase
	{
		private CValidatoreControlli validatore;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtFileTelematico;
		private System.Windows.Forms.Label lblCartella;
		private System.Windows.Forms.Button cmdCartella;
		private System.Windows.Forms.Label lblSummary;
		private Telerik.WinControls.UI.RadButton cmdAnnulla;
		private Telerik.WinControls.UI.RadButton cmdOK;
		private Telerik.WinControls.UI.RadPanel radPanel1;
		private Telerik.WinControls.UI.RadPanel radPanel2;
		private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
		private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
		private Telerik.WinControls.UI.RadLabel lblTitolo;
		private Telerik.WinControls.UI.RadCheckBox chkDisclaimer;
		private SolteDex.Classi.OperazioniDisponibiliEnum operazione { get; set; }

		private void Inizializzazioni()
		{
			InitializeComponent();
			cmdOK.DialogResult = DialogResult.OK;
			cmdOK.Click += CmdOK_Click;
			cmdAnnulla.Click += CmdAnnulla_Click;
			this.BackColor = SolteDex.Classi.CIstanzaScraping.colorePrincipaleInterfacciaUI;
			validatore = new CValidatoreControlli(this);
			var tomanager = new TabOrderManager(this);
			tomanager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
			// Validazione refuses to close with OK until this consent box is ticked.
			chkDisclaimer.Text = "Eseguendo questa operazione acconsenti all'invio del file telematico all'agenzia delle entrate tramite il nostro CAF";
		}

		public UcParametriLancioFileFiscali(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, Object pPadre) : base(pForm, pOperazione, pPadre)
		{
			Inizializzazioni();
		}

		public UcParametriLancioFileFiscali()
		{
			Inizializzazioni();
		}
		/// <summary>
		/// pOperazione only drives the icon and title; the result carries just the file path and a
		/// fixed nonDefinito billing type.
		/// </summary>
		async public Task<SolteDex.Classi.CRispostaParametriLancio> MostraForm(SolteDex.Classi.OperazioniDisponibiliEnum pOperazione)
		{
			this.operazione = pOperazione;
			SolteDex.Classi.CRispostaParametriLancio risultato = new SolteDex.Classi.CRispostaParametriLancio();
			var formInfo = formRef.GetIconaNomeOperazione(operazione);
			Telerik.WinControls.RadSvgImage icona = formInfo.radSvgImage;
			string nomeOperazione = formInfo.nomeComando;
			picIconaOperazione.SvgImage = icona;
			lblTitoloOperazione.Text = nomeOperazione;
			if (await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK)
			{
				risultato.FileTelematico = txtFileTelematico.Text;
				risultato.tipoFatturazione = TipoFatturazioneEnum.nonDefinito;
			}
			else
			{
				risultato = null;
			}
			return risultato;
		}

		/// <summary>
		/// Both checks always run, so an empty path and an unticked disclaimer are reported
		/// together against cmdOK. It returns true only when no error was recorded.
		/// </summary>
		protected override bool Validazione(bool pSpostaInMultitab = true)
		{
			validatore.Inizializza();
			validatore.ResettaStatoErrori();
			validatore.AggiungiControllo(txtFileTelematico);
			validatore.AggiungiControllo(chkDisclaimer);
			if (String.IsNullOrEmpty(txtFileTelematico.Text.Trim()))
			{
				validatore.SetError(txtFileTelematico, "Indicare il file telematico da caricare.", EsitoOperazioneEnum.errore);
			}

			if (!chkDisclaimer.Checked)
			{
				validatore.SetError(chkDisclaimer, "Accettare l'avvertenza.", EsitoOperazioneEnum.errore);
			}
			if (validatore.StatoErrore == EsitoOperazioneEnum.errore)
			{
				validatore.MostraErrori(cmdOK);
			}
			return (validatore.StatoErrore == EsitoOperazioneEnum.nessunErrore);
		}

		private async void CmdAnnulla_Click(object sender, EventArgs e)
		{
			await ChiudiAnnulla();
		}

		private async void CmdOK_Click(object sender, EventArgs e)
		{
			if (Validazione())
			{
				await ChiudiOK();
			}
		}

		/// <summary>
		/// A cancelled dialog yields null, which keeps the path already in the text box.
		/// </summary>
		private async void cmdCartella_Click(object sender, EventArgs e)
		{
			string result = await ApriFileConDialogoAsync();
			if (result != null)
			{
				txtFileTelematico.Text = result;
			}
		}

		/// <summary>
		/// ShowDialog is modal and blocks until it closes, so the TaskCompletionSource is already
		/// completed when awaited. The method returns the chosen file name, or null on cancel,
		/// without yielding. The filter accepts any file type.
		/// </summary>
		public async Task<string> ApriFileConDialogoAsync()
		{
			var tcs = new TaskCompletionSource<string>();
			OpenFileDialog openFileDialog = new OpenFileDialog();

			openFileDialog.Filter = "All Files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				tcs.SetResult(openFileDialog.FileName);
			}
			else
			{
				tcs.SetResult(null);
			}
			return await tcs.Task;
		}

		/// <summary>
		/// Disposes the designer components container before the base control.
		/// </summary>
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
