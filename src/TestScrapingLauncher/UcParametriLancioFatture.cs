/*
 * Collects the launch parameters for an invoice download: date range, target folder, a set of
 * option checkboxes and the download channel. MostraForm fills the controls from a
 * CParametriLancio, where each option comes as a visibility flag plus an initial value. It then
 * shows the control inside the host form's rendering zone through ShowIntoPanelAsync. On an OK
 * result it copies the control values into a CRispostaParametriLancio; otherwise it returns null.
 * The OK button runs Validazione before ChiudiOK, so the result is only built from input that
 * passed those checks.
 */
using System;
using System.IO;
using System.Linq;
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
	public partial class UcParametriLancioFatture : Controlli.UcBase
	{
		/// <summary>
		/// Rebuilt on every Validazione call: it is reinitialised, its errors are reset and the
		/// controls are registered again, so errors from an earlier attempt do not carry over.
		/// </summary>
		private CValidatoreControlli validatore;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblAllaData;
		private System.Windows.Forms.Label lblDallaData;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtCartella;
		private System.Windows.Forms.Label lblCartella;
		private System.Windows.Forms.CheckBox chkSoloSDISconosciuti;
		private System.Windows.Forms.CheckBox chkUsaCartellaSoggettoFiscale;
		private System.Windows.Forms.Button cmdCartella;
		private System.Windows.Forms.Label lblSummary;
		private System.Windows.Forms.CheckBox chkVerificaDurc;
		private System.Windows.Forms.CheckBox chkSuddividiPerSDI;
		private System.Windows.Forms.CheckBox chkSalvaPDF;
		private Telerik.WinControls.UI.RadButton cmdAnnulla;
		private Telerik.WinControls.UI.RadButton cmdOK;
		private Telerik.WinControls.UI.RadPanel radPanel1;
		private Telerik.WinControls.UI.RadPanel radPanel2;
		private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
		private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
		private Telerik.WinControls.UI.RadLabel lblTitolo;
		private System.Windows.Forms.CheckBox chkFattureAttive;
		private System.Windows.Forms.CheckBox chkConvertiP7m;
		private Telerik.WinControls.UI.RadDateTimePicker dtpDallaData;
		private Telerik.WinControls.UI.RadDateTimePicker dtpAllaData;
		private Telerik.WinControls.UI.RadDropDownList cmbCanaleScarico;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkUsaCartellaProfilo;
		private System.Windows.Forms.CheckBox chkNonScaricareSeGiaInStorage;
		private System.Windows.Forms.CheckBox chkNonScaricareSeGiaInCartella;
		/// <summary>
		/// Set by MostraForm and used there to look up the operation's icon and title.
		/// </summary>
		private SolteDex.Classi.OperazioniDisponibiliEnum operazione { get; set; }

		/// <summary>
		/// Shared by both constructors. InitializeComponent must run first because every later line
		/// uses the designer-created controls. The pickers default to one month ago through now,
		/// which passes the date-range check in Validazione. The combo must be loaded before
		/// SelectedValue is set, because 10 is matched against the int Valore of the bound items.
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
			this.BackColor = SolteDex.Classi.CIstanzaScraping.colorePrincipaleInterfacciaUI;
			validatore = new CValidatoreControlli(this);
			var tomanager = new TabOrderManager(this);
			tomanager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
			CaricaComboCanaleScarico();
			cmbCanaleScarico.SelectedValue = 10;

		}

		public UcParametriLancioFatture(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, Object pPadre) : base(pForm, pOperazione, pPadre)
		{
			Inizializzazioni();
		}

		public UcParametriLancioFatture()
		{
			Inizializzazioni();
		}

		/// <summary>
		/// Binds one item per CanaleScaricoFattureEnum member as an anonymous object: Descrizione
		/// is shown and Valore holds the member as int. So SelectedValue is an int, which
		/// MostraForm and Validazione cast back to the enum.
		/// </summary>
		private void CaricaComboCanaleScarico()
		{
			this.cmbCanaleScarico.DisplayMember = "Descrizione";
			this.cmbCanaleScarico.ValueMember = "Valore";

			this.cmbCanaleScarico.DataSource = Enum.GetValues(typeof(CanaleScaricoFattureEnum))
				.Cast<CanaleScaricoFattureEnum>()
				.Select(e => new
				{
					Descrizione = GetDescrizioneCanale(e),
					Valore = (int)e
				})
				.ToList();
		}

		/// <summary>
		/// Gives the three known channels readable labels; any other member falls back to its enum
		/// name, so it still appears in the combo.
		/// </summary>
		public static string GetDescrizioneCanale(CanaleScaricoFattureEnum canale)
		{
			return canale switch
			{
				CanaleScaricoFattureEnum.AgenziaEntrate => "Agenzia delle Entrate",
				CanaleScaricoFattureEnum.CanaleSDI => "Canale SDI",
				CanaleScaricoFattureEnum.TuttiICanali => "Tutti i canali",
				_ => canale.ToString()
			};
		}

		/// <summary>
		/// Returns null when the panel closes with anything other than OK, so callers must treat
		/// null as a cancelled launch.
		/// </summary>
		async public Task<SolteDex.Classi.CRispostaParametriLancio> MostraForm(SolteDex.Classi.OperazioniDisponibiliEnum pOperazione, CParametriLancio pParametriLancio)
		{
			this.operazione = pOperazione;
			SolteDex.Classi.CRispostaParametriLancio risultato = new SolteDex.Classi.CRispostaParametriLancio();
			var formInfo = formRef.GetIconaNomeOperazione(operazione);
			Telerik.WinControls.RadSvgImage icona = formInfo.radSvgImage;
			string nomeOperazione = formInfo.nomeComando;
			picIconaOperazione.SvgImage = icona;
			lblTitoloOperazione.Text = nomeOperazione;
			cmdCartella.Visible = pParametriLancio.pVisibilitaCartella;
			txtCartella.Visible = pParametriLancio.pVisibilitaCartella;
			lblCartella.Visible = pParametriLancio.pVisibilitaCartella;
			txtCartella.Text = pParametriLancio.pValoreCartella;
			// Trim makes a whitespace-only folder count as empty; it is then replaced with the
			// path from CUtility.GetPercorsoCartellaUtenteWindows.
			if (string.IsNullOrEmpty(txtCartella.Text.Trim())) { txtCartella.Text = CUtility.GetPercorsoCartellaUtenteWindows(); }
			chkUsaCartellaSoggettoFiscale.Visible = pParametriLancio.pVisibilitaSeparaCartelleSoggetti;
			chkUsaCartellaSoggettoFiscale.Checked = pParametriLancio.pValoreSeparaCartelleSoggetti;
			chkUsaCartellaProfilo.Visible = pParametriLancio.pVisibilitaUsaCartellaProfilo;
			chkUsaCartellaProfilo.Checked = pParametriLancio.pValoreUsaCartellaProfilo;
			chkVerificaDurc.Visible = pParametriLancio.pVisibilitaVerificaDurc;
			chkVerificaDurc.Checked = pParametriLancio.pValoreVerificaDurc;
			chkSoloSDISconosciuti.Visible = pParametriLancio.pVisibilitaEscludiSdiTmax;
			chkSoloSDISconosciuti.Checked = pParametriLancio.pValoreEscludiSdiTmax;
			chkSuddividiPerSDI.Visible = pParametriLancio.pVisibilitaSuddividiSDI;
			chkSuddividiPerSDI.Checked = pParametriLancio.pValoreSuddividiSDI;
			chkSalvaPDF.Visible = pParametriLancio.pVisibilitaSalvaPDF;
			chkSalvaPDF.Checked = pParametriLancio.pValoreSalvaPDF;
			chkConvertiP7m.Visible = pParametriLancio.pvisibilitaConvertiP7m;
			chkConvertiP7m.Checked = pParametriLancio.pValoreConvertiP7m;
			chkFattureAttive.Visible = pParametriLancio.pVisibilitaFattureEmesse;
			chkFattureAttive.Checked = pParametriLancio.pValoreFattureEmesse;

			// Imposta il valore selezionato nella combo
			cmbCanaleScarico.SelectedValue = (int)pParametriLancio.pCanaleScaricoFatture; // Usa direttamente il valore dell'enum

			// Assicurati che ci sia una selezione valida
			if (cmbCanaleScarico.SelectedValue == null)
			{
				cmbCanaleScarico.SelectedValue = CanaleScaricoFattureEnum.AgenziaEntrate;
			}

			chkNonScaricareSeGiaInStorage.Visible = pParametriLancio.pVisibilitaNonScaricareSeGiaInStorage;
			// Both checkboxes always start unchecked whatever the incoming parameters say. Both
			// also take their visibility from the same flag,
			// pVisibilitaNonScaricareSeGiaInStorage.
			chkNonScaricareSeGiaInStorage.Checked = false; // importante: solo on demand
			chkNonScaricareSeGiaInCartella.Visible = pParametriLancio.pVisibilitaNonScaricareSeGiaInStorage;
			chkNonScaricareSeGiaInCartella.Checked = false; // importante: solo on demand

			// A null date in the parameters leaves the picker at the default set in
			// Inizializzazioni.
			SetData(pParametriLancio.pDallaData, dtpDallaData);
			SetData(pParametriLancio.pAllaData, dtpAllaData);

            // Il checkbox è abilitato solo se le impostazioni lo consentono
            chkNonScaricareSeGiaInStorage.Enabled = formRef.settings.AttivaArchiviazioneFatture;

			if (await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK)
			{
				risultato.dallaData = dtpDallaData.Value;
				risultato.allaData = dtpAllaData.Value;
				risultato.Cartella = txtCartella.Text;
				risultato.CreaCartellaPerSoggetto = chkUsaCartellaSoggettoFiscale.Checked;
				risultato.UsaCartellaProfilo = chkUsaCartellaProfilo.Checked;
				risultato.EscludiSDITmax = chkSoloSDISconosciuti.Checked;
				risultato.VerificaDurc = chkVerificaDurc.Checked;
				risultato.SuddividiPerSDI = chkSuddividiPerSDI.Checked;
				risultato.SalvaPDF = chkSalvaPDF.Checked;
				risultato.FattureEmesse = chkFattureAttive.Checked;
				risultato.Convertip7mInXml = chkConvertiP7m.Checked;
				// SelectedValue is the int Valore of the bound item, cast back to the enum.
				risultato.CanaleScaricoFatture = (CanaleScaricoFattureEnum)cmbCanaleScarico.SelectedValue;

                risultato.NonScaricareSeGiaInStorage = chkNonScaricareSeGiaInStorage.Checked;
                risultato.NonScaricareSeGiaInCartella = chkNonScaricareSeGiaInCartella.Checked;

            }
            else
			{
				risultato = null;
			}
			return risultato;
		}
		/// <summary>
		/// Does nothing when pData is null. If assigning the value throws, the picker is set to the
		/// current date and time instead, so a bad date never stops the form from opening.
		/// </summary>
		private void SetData(DateTime? pData, RadDateTimePicker pControlloPicker)
		{
			if (pData.HasValue)
			{
				try
				{
					pControlloPicker.Value = pData.Value;
				}
				catch (Exception)
				{
					pControlloPicker.Value = DateTime.Now;
				}
			}
		}

		/// <summary>
		/// Runs every check and accumulates errors rather than stopping at the first one. It shows
		/// them all against cmdOK and returns true only when the validator ends in nessunErrore.
		/// </summary>
		protected override bool Validazione(bool pSpostaInMultitab = true)
		{
			validatore.Inizializza();
			validatore.ResettaStatoErrori();
			validatore.AggiungiControllo(dtpDallaData);
			validatore.AggiungiControllo(dtpAllaData);
			validatore.AggiungiControllo(txtCartella);
			validatore.AggiungiControllo(chkFattureAttive);

			// The range must span at least one full day. For example, 10/03 08:00 to 10/03 20:00
			// gives a 12-hour TimeSpan whose Days is 0, so it is rejected, as is any start after
			// the end.
			if (dtpDallaData.Value > dtpAllaData.Value || (dtpAllaData.Value - dtpDallaData.Value).Days == 0)
			{
				validatore.SetError(dtpDallaData, "Intervallo date non valido", EsitoOperazioneEnum.errore);
			}

			if (String.IsNullOrEmpty(txtCartella.Text.Trim()))
			{
				validatore.SetError(txtCartella, "Indicare la cartella dove scaricare i files.", EsitoOperazioneEnum.errore);
			}

			// An empty folder fails this check too, since Directory.Exists returns false for an
			// empty string, so both folder errors appear together.
			if (!Directory.Exists(txtCartella.Text))
			{
				validatore.SetError(txtCartella, "La cartella indicata non esiste.", EsitoOperazioneEnum.errore);
			}

			// Issued invoices are only accepted with the AgenziaEntrate channel; any other channel
			// with this box ticked blocks the launch.
			if (chkFattureAttive.Checked && (CanaleScaricoFattureEnum)cmbCanaleScarico.SelectedValue != CanaleScaricoFattureEnum.AgenziaEntrate)
			{
				validatore.SetError(chkFattureAttive, "Per il canale selezionato non è possibile scaricare le fatture emesse. Funzione in fase di implementazione.", EsitoOperazioneEnum.errore);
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
			// When validation fails the control stays open with the errors shown, and MostraForm
			// keeps waiting.
			if (Validazione())
			{
				await ChiudiOK();
			}
		}

		/// <summary>
		/// Starts the picker at the current text and changes the folder only on OK, so cancelling
		/// keeps the previous path.
		/// </summary>
		private void cmdCartella_Click(object sender, EventArgs e)
		{
			CFolderPicker picker = new CFolderPicker();
			picker.InitialFolder = txtCartella.Text.Trim();
			if (picker.ShowDialog(this.Handle) == System.Windows.Forms.DialogResult.OK)
			{
				txtCartella.Text = picker.ResultPath;
			}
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
