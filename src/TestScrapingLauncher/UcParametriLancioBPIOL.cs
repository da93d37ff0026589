/*
 * Shows a launch-parameters panel inside the main form's rendering zone, preloads it from a
 * CParametriLancio and returns the user's choices as a CRispostaParametriLancio. MostraForm fills
 * the controls and then awaits ShowIntoPanelAsync. While it waits, CmdOK_Click runs Validazione
 * and closes through ChiudiOK only when it passes, and CmdAnnulla_Click closes through
 * ChiudiAnnulla. After the await, an OK outcome copies the date range, the folder and the three
 * download flags into the result, and any other outcome returns null.
 */
using System;
using System.Threading.Tasks;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.Windows.Forms;
using SolteDex.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Classi;

namespace TestScrapingLauncher
{
	public partial class UcParametriLancioBPIOL : UcBase
	{
		/// <summary>
		/// Created once in Inizializzazioni and reused. Validazione re-initializes it and resets
		/// its error state on every call, so errors from an earlier attempt do not carry over.
		/// </summary>
		CValidatoreControlli validatore;

		private System.ComponentModel.IContainer components;
		private Label lblAllaData;
		private Label lblDallaData;
		private Label label2;
		private TextBox txtCartella;
		private Label lblCartella;
		private Button cmdCartella;
		private Label lblSummary;
		private RadButton cmdAnnulla;
		private RadButton cmdOK;
		private RadPanel radPanel1;
		private RadPanel radPanel2;
		private RadPictureBox picIconaOperazione;
		private RadLabel lblTitoloOperazione;
		private RadLabel lblTitolo;
		private RadDateTimePicker dtpDallaData;
		private RadDateTimePicker dtpAllaData;
		private Label label1;
		private RadCheckBox chkFileRH;
		private RadCheckBox chkFile896;
		private RadCheckBox chkElencoMovPdf;


		/// <summary>
		/// Set by MostraForm and used here only to look up the header icon and title.
		/// </summary>
		private OperazioniDisponibiliEnum operazione { get; set; }

		/// <summary>
		/// Shared by both constructors. InitializeComponent must run first because every following
		/// line uses designer-created controls. The default range of one month ago to now passes
		/// the range check in Validazione.
		/// </summary>
		private void Inizializzazioni()
		{
			InitializeComponent();

			cmdOK.DialogResult = DialogResult.OK;

			cmdOK.Click += CmdOK_Click;
			cmdAnnulla.Click += CmdAnnulla_Click;

			CEstensioni.Configura(dtpDallaData, "dd/MM/yyyy");
			CEstensioni.Configura(dtpAllaData, "dd/MM/yyyy");

			dtpDallaData.Value = DateTime.Now.AddMonths(-1);
			dtpAllaData.Value = DateTime.Now;


			BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;

			validatore = new CValidatoreControlli(this);

			TabOrderManager tabManager = new TabOrderManager(this);
			tabManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
		}

		public UcParametriLancioBPIOL(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, Object pPadre)
				: base(pForm, pOperazione, pPadre)
		{
			Inizializzazioni();
		}

		public UcParametriLancioBPIOL()
		{
			Inizializzazioni();
		}

		/// <summary>
		/// Maps a download channel to its Italian display label.
		/// </summary>
		public static string GetDescrizioneCanale(CanaleScaricoFattureEnum canale)
		{
			switch (canale)
			{
				case CanaleScaricoFattureEnum.AgenziaEntrate:
					return "Agenzia delle Entrate";
				case CanaleScaricoFattureEnum.CanaleSDI:
					return "Canale SDI";
				case CanaleScaricoFattureEnum.TuttiICanali:
					return "Tutti i canali";
				default:
					return canale.ToString(); // fallback nel caso il canale non sia mappato
			}
		}

		/// <summary>
		/// Callers must handle a null result, which means the panel was closed without OK. The
		/// result is filled from control values read after the await, so the edits the user made
		/// while the panel was shown are what gets returned.
		/// </summary>
		public async Task<CRispostaParametriLancio> MostraForm(OperazioniDisponibiliEnum pOperazione, CParametriLancio pParametriLancio)
		{
			operazione = pOperazione;
			var risultato = new CRispostaParametriLancio();

			(RadSvgImage iconOperazione, string descrizioneOperazione) = formRef.GetIconaNomeOperazione(operazione);
			picIconaOperazione.SvgImage = iconOperazione;
			lblTitoloOperazione.Text = descrizioneOperazione;

			cmdCartella.Visible = pParametriLancio.pVisibilitaCartella;
			txtCartella.Visible = pParametriLancio.pVisibilitaCartella;
			lblCartella.Visible = pParametriLancio.pVisibilitaCartella;

			txtCartella.Text = pParametriLancio.pValoreCartella;
			chkFileRH.Checked = pParametriLancio.pValoreScaricaFileRH;
			chkFile896.Checked = pParametriLancio.pValoreScaricaFile896;
			chkElencoMovPdf.Checked = pParametriLancio.pValoreScaricaFilePdfMovimenti;

			// A blank folder from the parameters is replaced by the Windows user folder path, so
			// the field starts with a usable default.
			if (string.IsNullOrEmpty(txtCartella.Text.Trim()) == true)
			{
				txtCartella.Text = CUtility.GetPercorsoCartellaUtenteWindows();
			}

			// Null dates keep the defaults set in Inizializzazioni.
			SetData(pParametriLancio.pDallaData, dtpDallaData);
			SetData(pParametriLancio.pAllaData, dtpAllaData);

			var esito = await ShowIntoPanelAsync(formRef.RenderingZone);

			if (esito == DialogResult.OK)
			{
				risultato.dallaData = dtpDallaData.Value;
				risultato.allaData = dtpAllaData.Value;
				risultato.Cartella = txtCartella.Text;
				risultato.ScaricaFileRH = chkFileRH.Checked;
				risultato.ScaricaFile896 = chkFile896.Checked;
				risultato.ScaricaFilePdfMovimenti = chkElencoMovPdf.Checked;
			}
			else
			{
				risultato = null;
			}

			return risultato;
		}

		/// <summary>
		/// Leaves the picker untouched when pData is null. If assigning the value throws, the
		/// picker falls back to the current date and time instead of failing the whole panel.
		/// </summary>
		private void SetData(DateTime? pData, RadDateTimePicker pControlloPicker)
		{
			if (pData.HasValue == true)
			{
				try
				{
					pControlloPicker.Value = pData.Value;
				}
				catch (Exception ex)
				{
					pControlloPicker.Value = DateTime.Now;
				}
			}
		}

		protected override bool Validazione(bool pSpostaInMultitab = true)
		{
			validatore.Inizializza();
			validatore.ResettaStatoErrori();

			validatore.AggiungiControllo(dtpDallaData);
			validatore.AggiungiControllo(dtpAllaData);
			validatore.AggiungiControllo(txtCartella);

			// Rejects a reversed range and any span shorter than one whole day, because
			// TimeSpan.Days truncates. For example, 10:00 one day to 09:00 the next is 23 hours,
			// so Days is 0 and the check fails.
			if (dtpDallaData.Value > dtpAllaData.Value || (dtpAllaData.Value - dtpDallaData.Value).Days == 0)
			{
				validatore.SetError(dtpDallaData, "Intervallo date non valido", EsitoOperazioneEnum.Ko);
			}


			if (string.IsNullOrEmpty(txtCartella.Text.Trim()) == true)
			{
				validatore.SetError(txtCartella, "Indicare la cartella dove scaricare i files.", EsitoOperazioneEnum.Ko);
			}

			// Directory.Exists also returns false for an empty path, so an empty field gets this
			// message as well as the previous one.
			if (System.IO.Directory.Exists(txtCartella.Text) == false)
			{
				validatore.SetError(txtCartella, "La cartella indicata non esiste.", EsitoOperazioneEnum.Ko);
			}

			if (validatore.StatoErrore == EsitoOperazioneEnum.Ko)
			{
				validatore.MostraErrori(cmdOK);
			}

			// True only if none of the checks above set a Ko state.
			return validatore.StatoErrore == EsitoOperazioneEnum.Ok;
		}


		private async void CmdAnnulla_Click(object sender, EventArgs e)
		{
			await ChiudiAnnulla();
		}

		/// <summary>
		/// The panel closes only when validation passes. Otherwise MostraErrori has already shown
		/// the errors and the panel stays open.
		/// </summary>
		private async void CmdOK_Click(object sender, EventArgs e)
		{
			if (Validazione())
			{
				await ChiudiOK();
			}
		}

		/// <summary>
		/// Starts the folder picker at the current text. The field changes only when the picker
		/// returns OK.
		/// </summary>
		private void cmdCartella_Click(object sender, EventArgs e)
		{
			var dlg = new Forms.Controlli.CFolderPicker();
			dlg.InitialFolder = txtCartella.Text.Trim();

			if (dlg.ShowDialog(this.Handle) == DialogResult.OK)
			{
				txtCartella.Text = dlg.ResultPath;
			}
		}

		/// <summary>
		/// Designer components are released only on explicit disposal, and the base class is
		/// disposed in every case.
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
