/*
 * Shows an F24 launch-parameters panel inside the main form's rendering zone, preloads it from a
 * CParametriLancio and returns the dates, folder, per-subject folder flag and F24 file type as a
 * CRispostaParametriLancio. MostraForm fills the controls and then awaits ShowIntoPanelAsync.
 * Meanwhile, CmdOK_Click closes through ChiudiOK only when Validazione passes, and
 * CmdAnnulla_Click closes through ChiudiAnnulla. The operazione set by MostraForm decides both
 * whether the F24 type combo is shown and whether Validazione requires a selection, so MostraForm
 * must run before any validation. Any outcome other than OK yields null.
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
	public partial class UcParametriLancioDatiF24 : UcBase
	{
		/// <summary>
		/// Created once in Inizializzazioni and reused. Validazione re-initializes it and clears
		/// its errors on every call.
		/// </summary>
		CValidatoreControlli validatore;

		private System.ComponentModel.IContainer components;
		private Label label2;
		private Label lblTipoFileF24;
		private ComboBox cmbTipoFileF24;
		private TextBox txtCartella;
		private Label lblCartella;
		private CheckBox chkCartelleSeparate;
		private Button cmdCartella;
		private Label lblSummary;
		private RadButton cmdAnnulla;
		private RadButton cmdOK;
		private RadPanel radPanel1;
		private RadPanel radPanel2;
		private RadPictureBox picIconaOperazione;
		private RadLabel lblTitoloOperazione;
		private RadLabel lblTitolo;
		private RadDateTimePicker dtpAllaData;
		private RadDateTimePicker dtpDallaData;
		private Label lblAllaData;
		private Label lblDallaData;


		/// <summary>
		/// Set by MostraForm and read by Validazione, so validation follows the operation passed to
		/// the most recent MostraForm call.
		/// </summary>
		private OperazioniDisponibiliEnum operazione { get; set; }

		/// <summary>
		/// Shared by both constructors, and InitializeComponent must come first. The date format is
		/// applied after the default one-month range has been set.
		/// </summary>
		private void Inizializzazioni()
		{
			InitializeComponent();

			cmdOK.DialogResult = DialogResult.OK;

			cmdOK.Click += CmdOK_Click;
			cmdAnnulla.Click += CmdAnnulla_Click;

			dtpDallaData.Value = DateTime.Now.AddMonths(-1);
			dtpAllaData.Value = DateTime.Now;


			BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;

			validatore = new CValidatoreControlli(this);

			TabOrderManager tabManager = new TabOrderManager(this);
			tabManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

			CEstensioni.Configura(dtpDallaData, "dd/MM/yyyy");
			CEstensioni.Configura(dtpAllaData, "dd/MM/yyyy");
		}

		public UcParametriLancioDatiF24(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, Object pPadre)
				: base(pForm, pOperazione, pPadre)
		{
			Inizializzazioni();
		}

		public UcParametriLancioDatiF24()
		{
			Inizializzazioni();
		}

		/// <summary>
		/// Callers must handle a null result, which means the panel was closed without OK. Every
		/// value in the result is read from the controls after the await.
		/// </summary>
		public async Task<CRispostaParametriLancio> MostraForm(OperazioniDisponibiliEnum pOperazione, CParametriLancio pParametriLancio)
		{
			operazione = pOperazione;
			var risultato = new CRispostaParametriLancio();


			(RadSvgImage iconOperazione, string descrizioneOperazione) = formRef.GetIconaNomeOperazione(operazione);
			picIconaOperazione.SvgImage = iconOperazione;
			lblTitoloOperazione.Text = descrizioneOperazione;

			// The F24 type combo is hidden by default. It is shown, with its first item
			// preselected, only for downloadTributiF24 and Crea770DaScraping.
			cmbTipoFileF24.Visible = false;
			lblTipoFileF24.Visible = false;
			if (operazione == OperazioniDisponibiliEnum.downloadTributiF24 ||
					operazione == OperazioniDisponibiliEnum.Crea770DaScraping)
			{
				cmbTipoFileF24.Visible = true;
				lblTipoFileF24.Visible = true;
				cmbTipoFileF24.SelectedIndex = 0;
			}

			cmdCartella.Visible = pParametriLancio.pVisibilitaCartella;
			txtCartella.Visible = pParametriLancio.pVisibilitaCartella;
			lblCartella.Visible = pParametriLancio.pVisibilitaCartella;

			txtCartella.Text = pParametriLancio.pValoreCartella;
			// A blank folder from the parameters is replaced by the Windows user folder path.
			if (string.IsNullOrEmpty(txtCartella.Text.Trim()) == true)
			{
				txtCartella.Text = CUtility.GetPercorsoCartellaUtenteWindows();
			}

			chkCartelleSeparate.Visible = pParametriLancio.pVisibilitaSeparaCartelleSoggetti;
			chkCartelleSeparate.Checked = pParametriLancio.pValoreSeparaCartelleSoggetti;

			SetData(pParametriLancio.pDallaData, dtpDallaData);
			SetData(pParametriLancio.pAllaData, dtpAllaData);

			// A given file type overrides the preselection by matching the enum name against the
			// item text. FindStringExact returns -1 when nothing matches, which clears the
			// selection; for the two operations that show the combo, this then fails validation.
			// This step also runs when the combo is hidden.
			if (pParametriLancio.pTipoFileF24 != null)
				cmbTipoFileF24.SelectedIndex = cmbTipoFileF24.FindStringExact(pParametriLancio.pTipoFileF24.ToString());

			var esito = await ShowIntoPanelAsync(formRef.RenderingZone);

			if (esito == DialogResult.OK)
			{

				risultato.dallaData = dtpDallaData.Value;
				risultato.allaData = dtpAllaData.Value;
				risultato.Cartella = txtCartella.Text;
				risultato.CreaCartellaPerSoggetto = chkCartelleSeparate.Checked;
				// Options that this panel does not offer are forced to false in the result.
				risultato.AdesioneAutomatica = false;
				risultato.EscludiSDITmax = false;
				risultato.VerificaDurc = false;
				risultato.SuddividiPerSDI = false;
				risultato.SalvaPDF = false;
				risultato.FattureEmesse = false;
				risultato.Convertip7mInXml = false;

				// Item text is compared in lower case against versamenti, compensazioni and tutti.
				// Any other text, or no selection, leaves tipoFileF24 at its default. The mapping
				// also runs when the combo was hidden but has a selected item.
				if (cmbTipoFileF24.SelectedItem != null)
				{
					if (cmbTipoFileF24.SelectedItem.ToString().ToLower() == "versamenti")
						risultato.tipoFileF24 = TipoFileF24Enum.Versamenti;
					else if (cmbTipoFileF24.SelectedItem.ToString().ToLower() == "compensazioni")
						risultato.tipoFileF24 = TipoFileF24Enum.Compensazioni;
					else if (cmbTipoFileF24.SelectedItem.ToString().ToLower() == "tutti")
						risultato.tipoFileF24 = TipoFileF24Enum.Tutti;
				}
			}
			else
			{
				risultato = null;
			}

			return risultato;
		}

		/// <summary>
		/// Leaves the picker untouched when pData is null, so the default date remains. If the
		/// assignment throws, the picker falls back to the current date and time.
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
			validatore.AggiungiControllo(cmbTipoFileF24);
			validatore.AggiungiControllo(txtCartella);

			// Rejects a reversed range and any span under one whole day, because Days truncates.
			// For example, a span of 23 hours gives Days 0 and fails, while the default one-month
			// span passes.
			if (dtpDallaData.Value > dtpAllaData.Value || (dtpAllaData.Value - dtpDallaData.Value).Days == 0)
			{
				validatore.SetError(dtpDallaData, "Intervallo date non valido", EsitoOperazioneEnum.Ko);
			}

			if (string.IsNullOrEmpty(txtCartella.Text.Trim()) == true)
			{
				validatore.SetError(txtCartella, "Indicare la cartella dove scaricare i files.", EsitoOperazioneEnum.Ko);
			}

			// An empty path also fails Directory.Exists, so an empty field receives both folder
			// messages.
			if (System.IO.Directory.Exists(txtCartella.Text) == false)
			{
				validatore.SetError(txtCartella, "La cartella indicata non esiste.", EsitoOperazioneEnum.Ko);
			}


			// The file type is required only for the two operations that show the combo; for other
			// operations its value is not checked.
			if (operazione == OperazioniDisponibiliEnum.downloadTributiF24 ||
					operazione == OperazioniDisponibiliEnum.Crea770DaScraping)
			{
				if (cmbTipoFileF24.SelectedItem == null || cmbTipoFileF24.SelectedItem.ToString() == "")
				{
					validatore.SetError(cmbTipoFileF24, "Selezionare il tipo file F24", EsitoOperazioneEnum.Ko);
				}
			}

			if (validatore.StatoErrore == EsitoOperazioneEnum.Ko)
			{
				validatore.MostraErrori(cmdOK);
			}

			return validatore.StatoErrore == EsitoOperazioneEnum.Ok;
		}


		private async void CmdAnnulla_Click(object sender, EventArgs e)
		{
			await ChiudiAnnulla();
		}

		/// <summary>
		/// Closes only after validation passes. Otherwise the panel stays open with the errors
		/// shown.
		/// </summary>
		private async void CmdOK_Click(object sender, EventArgs e)
		{
			if (Validazione())
			{
				await ChiudiOK();
			}
		}

		/// <summary>
		/// Opens the folder picker at the current text and updates the field only when the picker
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
		/// Designer components are released only on explicit disposal, and the base class is always
		/// disposed.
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
