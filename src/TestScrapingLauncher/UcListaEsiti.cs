/*
 * Shows the outcome of an operation as a titled summary with an icon, a read-only Telerik grid of
 * per-subject results and buttons to confirm or export. MostraEsiti is the entry point: it stores
 * the outcome, can flatten nested sub-outcomes into the subject list and renumber them, then
 * builds the grid columns, binds the data and shows the control in the form's rendering zone. The
 * title label is rebuilt from three shared strings (title, subtitle and counts summary), which are
 * set at different moments. Cell formatting and command clicks read each row's bound
 * CEsitoSoggetto to pick icons, tooltips and the file action.
 */
using SolteDex.Classi;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using TestScrapingLauncher.Classi;
using System.Windows.Forms;
using TestScrapingLauncher.Properties;
using System.Linq;
using Telerik.WinControls.Documents.FormatProviders.Xml;
using System.Drawing;
using Telerik.WinControls.Export;
using System.Diagnostics;

namespace TestScrapingLauncher
{
	public partial class UcListaEsiti : Controlli.UcBase
	{
		/// <summary>
		/// Outcome being shown; set by MostraEsiti and read by renumbering, binding and export.
		/// </summary>
		private CEsitoOperazione _esito = null;
		/// <summary>
		/// Read by CopiaSottoEsiti, so it must be assigned before sub-outcomes are copied.
		/// </summary>
		private bool _ignoraEsitiOK = false;
		/// <summary>
		/// Decides whether the "File" command column is visible when ConfiguraListView builds the
		/// grid.
		/// </summary>
		private bool _mostraColonnaFile = true;
		private System.ComponentModel.IContainer components = null;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem dimensioniColonneToolStripMenuItem;
		private ToolStripMenuItem downloadDurcToolStripMenuItem;
		private TableLayoutPanel tlpPrincipale;
		private TableLayoutPanel tlpAlto;
		private RadPictureBox picIconaOperazione;
		private RadLabel lblTitolo;
		private RadLabel lblDescrizioneEsito;
		private RadPanel radPanel2;
		private RadGridView grdEsiti;
		private TableLayoutPanel tlpSotto;
		private RadButton cmdEsporta;
		private RadButton cmdSalva;
		public string Titolo { get; set; } = "Mostra risultato";
		private string SottoTitolo { get; set; } = "";
		private string RiepilogoEsiti { get; set; } = "";
		private OperazioniDisponibiliEnum _operazione { get; set; }



		/// <summary>
		/// Keeps the operation locally as well as passing it to the base control, then builds the
		/// UI.
		/// </summary>
		public UcListaEsiti(Forms.FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
		{
			_operazione = pOperazione;
			Inizializzazioni();
		}

		public UcListaEsiti()
		{
			Inizializzazioni();
		}

		/// <summary>
		/// Both constructors share this setup, so the designer components exist before any label or
		/// button is touched.
		/// </summary>
		private void Inizializzazioni()
		{
			InitializeComponent();
			ImpostaTitolo(Titolo);

			cmdSalva.DialogResult = DialogResult.OK;
			cmdEsporta.Click += CmdEsporta_Click;
			lblDescrizioneEsito.AutoSize = true;
			// Height 0 leaves the height unbounded, so the auto-sized label wraps at the panel
			// width and grows downward.
			lblDescrizioneEsito.MaximumSize = new System.Drawing.Size(tlpPrincipale.Width, 0);

			lblTitolo.AutoSize = true;
			lblTitolo.MaximumSize = new System.Drawing.Size(tlpPrincipale.Width, 0);
			lblTitolo.TextAlignment = ContentAlignment.MiddleLeft;
			// Removing the handler before adding it keeps exactly one subscription if this setup
			// runs again.
			cmdSalva.Click -= cmdSalva_Click;
			cmdSalva.Click += cmdSalva_Click;
		}

		/// <summary>
		/// Writes the grid as currently displayed to an .xlsx file through Telerik's spread export.
		/// Cancelling the dialog does nothing. When CIstanzaScraping.EsecuzioneDaVisualStudio is
		/// true the button only renumbers the results instead of exporting.
		/// </summary>
		private void CmdEsporta_Click(object? sender, EventArgs e)
		{
			if (CIstanzaScraping.EsecuzioneDaVisualStudio == true)
			{
				RinumeraEsiti();
				return;
			}

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx";
			saveFileDialog.Title = "Salva un file Excel";
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				string filePath = saveFileDialog.FileName;
				GridViewSpreadExport exporter = new GridViewSpreadExport(grdEsiti);
				SpreadExportRenderer renderer = new SpreadExportRenderer();
				exporter.RunExport(filePath, renderer);

				MessageBox.Show("Esportazione completata con successo!", "Salvataggio file", MessageBoxButtons.OK, MessageBoxIcon.Information);
				if (CUtility.CaronteMessageBox("Vuoi aprire la cartella con il file?", "Apri file", MessageBoxButtons.YesNo, MessageBoxIcon.Information, -1))
				{
					// Apre la cartella e seleziona il file
					CUtility.ApriEsploraRisorseSuFile(filePath, true);
				}
			}
		}

		/// <summary>
		/// The order matters: sub-outcomes are copied before renumbering so the copied rows also
		/// get ids, and the columns are defined before binding so the grid uses them. The returned
		/// DialogResult comes from ShowIntoPanelAsync; cmdSalva carries DialogResult.OK.
		/// </summary>
		public async Task<DialogResult> MostraEsiti(CEsitoOperazione pEsito, bool pVisualizzaAncheSottoEsiti = false, bool pRinumeraEsiti = false, bool pIgnoraEsitiOk = false, bool mostraColonnaFile = true)
		{
			_esito = pEsito;
			_ignoraEsitiOK = pIgnoraEsitiOk;
			_mostraColonnaFile = mostraColonnaFile;

			if (pVisualizzaAncheSottoEsiti)
			{
				CopiaSottoEsiti(_esito.listaSottoEsiti, _esito);
			}

			if (pRinumeraEsiti)
			{
				RinumeraEsiti();
			}

			ConfiguraListView();
			EffettuaDataBinding();
			return await ShowIntoPanelAsync(formRef.RenderingZone);
		}

		/// <summary>
		/// Flattens a tree of sub-outcomes depth-first into pEsitoDest's subject list. Each level
		/// is sorted by creation time, and a node's children are visited right after it. When OK
		/// results are ignored, an OK node is left out but its children are still visited. For
		/// example, with A(t=2) holding A1, and B(t=1), the order added is B, A, A1.
		/// </summary>
		void CopiaSottoEsiti(List<CEsitoOperazione> pSottoEsiti, CEsitoOperazione pEsitoDest)
		{
			if (pSottoEsiti == null || pSottoEsiti.Count == 0)
			{
				return;
			}

			// Sorting makes a copy, so the caller's list keeps its own order.
			List<CEsitoOperazione> esitiOperazione = pSottoEsiti.OrderBy(x => x.DataOraCreazione).ToList();
			foreach (CEsitoOperazione lEsitoOperazione in esitiOperazione)
			{
				if(_ignoraEsitiOK && lEsitoOperazione != null && lEsitoOperazione.esito == EsitoOperazioneEnum.ok)
				{
					//ignora gli esiti OK
				} else
				{
					pEsitoDest.AggiungiEsitoSoggetto(new CEsitoSoggetto
					{
						codiceErrore = lEsitoOperazione?.codiceErrore ?? TipoErroreEnum.ok,
						descrizione = lEsitoOperazione?.descrizione ?? "",
						esito = lEsitoOperazione?.esito ?? EsitoOperazioneEnum.indefinito,
						identificativoSoggetto = lEsitoOperazione?.identificativo,
						icona = lEsitoOperazione?.icona,
						datoAggiuntivo = lEsitoOperazione?.datoAggiuntivo,
						DataOraCreazione = lEsitoOperazione.DataOraCreazione
					}, true);
				}

				if (lEsitoOperazione.listaSottoEsiti != null && lEsitoOperazione.listaSottoEsiti.Count > 0)
				{
					CopiaSottoEsiti(lEsitoOperazione.listaSottoEsiti, pEsitoDest);
				}
			}
		}

		/// <summary>
		/// Sorts the subject results by creation time and assigns ids 1..n in that order. For
		/// results created at t=3, t=1 and t=2, they end up in the order t=1, t=2, t=3 with ids 1,
		/// 2 and 3.
		/// </summary>
		void RinumeraEsiti()
		{
			_esito.listaEsitiSoggetti = _esito.listaEsitiSoggetti.OrderBy(x => x.DataOraCreazione).ToList();
			int lID = 0;
			foreach (var item in _esito.listaEsitiSoggetti)
			{
				lID++;
				item.id = lID;
			}
		}

		/// <summary>
		/// Sets the description, the icon and subtitle for the overall result, then binds the grid
		/// and builds the counts summary.
		/// </summary>
		void EffettuaDataBinding()
		{
			lblDescrizioneEsito.Text = _esito.descrizione;

			switch (_esito.esito)
			{
				case EsitoOperazioneEnum.indefinito:
					picIconaOperazione.Image = Resources.icons8_question_64;
					SottoTitolo = "Non definito";
					break;
				case EsitoOperazioneEnum.ok:
					picIconaOperazione.Image = Resources.icons8_ok_64__1_;
					SottoTitolo = "Operazione completata con successo";
					break;
				case EsitoOperazioneEnum.errore:
					picIconaOperazione.Image = Resources.icons8_error_64;
					SottoTitolo = "Operazione completata con errori";
					break;
				case EsitoOperazioneEnum.avviso:
					picIconaOperazione.Image = Resources.icons8_warning_64;
					SottoTitolo = "Operazione completata con avvisi";
					break;
			}

			// Clearing the source first makes the grid rebind even when the same list instance is
			// assigned again.
			grdEsiti.DataSource = null;
			grdEsiti.DataSource = _esito.listaEsitiSoggetti;
			grdEsiti.BestFitColumns();


			//riepilogo esiti
			if (_esito.listaEsitiSoggetti != null && _esito.listaEsitiSoggetti.Count > 0)
			{
				int Num_Errori = _esito.listaEsitiSoggetti.Count(x => x.esito == EsitoOperazioneEnum.errore);
				int Num_Avvisi = _esito.listaEsitiSoggetti.Count(x => x.esito == EsitoOperazioneEnum.avviso);
				int Num_OK = _esito.listaEsitiSoggetti.Count(x => x.esito == EsitoOperazioneEnum.ok);
				int Num_Tot = _esito.listaEsitiSoggetti.Count;
				// Results with state indefinito count toward the total but fall in none of the
				// three groups. With 5 results (3 OK, 1 warning, 1 error) the text is "( 5 esiti
				// di cui: 3 OK, 1 Avvisi, 1 Errori)".
				this.RiepilogoEsiti = $"( {Num_Tot} esiti di cui: {Num_OK} OK, {Num_Avvisi} Avvisi, {Num_Errori} Errori)";
				AggiornaLabelTitolo();
			}
		}

		protected override void OnAfterShown()
		{
		}

		/// <summary>
		/// Builds a read-only grid whose columns map by field name to CEsitoSoggetto properties.
		/// The creation time column is hidden but kept, and the file column is a command column
		/// whose button is styled in GrdEsiti_CellFormatting.
		/// </summary>
		void ConfiguraListView()
		{
			grdEsiti.AllowAddNewRow = false;
			grdEsiti.AllowDeleteRow = false;
			grdEsiti.AllowEditRow = false;
			grdEsiti.EnableGrouping = false;
			grdEsiti.AutoSizeRows = true;
			grdEsiti.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;

			GridViewTextBoxColumn textColumn;
			GridViewCommandColumn filenameCommand;

			textColumn = new GridViewTextBoxColumn("id");
			textColumn.HeaderText = "#";
			textColumn.Width = 80;
			textColumn.AutoSizeMode = BestFitColumnMode.DisplayedCells;
			grdEsiti.Columns.Add(textColumn);

			textColumn = new GridViewTextBoxColumn("DataOraCreazione");
			textColumn.HeaderText = "";
			textColumn.Width = 80;
			textColumn.IsVisible = false;
			textColumn.AutoSizeMode = BestFitColumnMode.DisplayedCells;
			grdEsiti.Columns.Add(textColumn);

			textColumn = new GridViewTextBoxColumn("icona");
			textColumn.HeaderText = "";
			textColumn.Width = 40;
			textColumn.AutoSizeMode = BestFitColumnMode.DisplayedCells;
			grdEsiti.Columns.Add(textColumn);

			textColumn = new GridViewTextBoxColumn("esito");
			textColumn.HeaderText = "Esito";
			textColumn.Width = 100;
			textColumn.AutoSizeMode = BestFitColumnMode.FilterCells;
			grdEsiti.Columns.Add(textColumn);

			textColumn = new GridViewTextBoxColumn("identificativoSoggetto");
			textColumn.HeaderText = "Soggetto";
			textColumn.Width = 150;
			textColumn.AutoSizeMode = BestFitColumnMode.FilterCells;
			grdEsiti.Columns.Add(textColumn);

			textColumn = new GridViewTextBoxColumn("codiceErrore");
			textColumn.HeaderText = "Codice errore";
			textColumn.Width = 150;
			textColumn.AutoSizeMode = BestFitColumnMode.FilterCells;
			grdEsiti.Columns.Add(textColumn);

			textColumn = new GridViewTextBoxColumn("descrizione");
			textColumn.HeaderText = "Descrizione";
			textColumn.Width = 400;
			textColumn.AutoSizeMode = BestFitColumnMode.HeaderCells;
			grdEsiti.Columns.Add(textColumn);


			filenameCommand = new GridViewCommandColumn("percorsoFile");
			filenameCommand.HeaderText = "File";
			filenameCommand.IsVisible = _mostraColonnaFile;
			filenameCommand.Width = 80;
			filenameCommand.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			filenameCommand.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			textColumn.AutoSizeMode = BestFitColumnMode.None;
			grdEsiti.Columns.Add(filenameCommand);

			this.grdEsiti.CellFormatting += GrdEsiti_CellFormatting;
			grdEsiti.CommandCellClick += GrdEsiti_CommandCellClick;
		}

		/// <summary>
		/// Telerik reuses cell elements while scrolling, so the image is cleared and local style
		/// values are reset each time to keep one row's look from carrying over into another.
		/// </summary>
		private void GrdEsiti_CellFormatting(object sender, CellFormattingEventArgs e)
		{
			e.CellElement.TextWrap = true;
			GridCellElement cell = e.CellElement;
			if(cell == null)
			{
				return;
			}

			var currentItem = e.Row.DataBoundItem as CEsitoSoggetto;
			cell.Image = null;
			if (e.Column.FieldName == "descrizione")
			{
				cell.TextWrap = true;
				cell.ToolTipText = CUtility.SuddividiInParole(currentItem.descrizione, 100, " ");
				cell.AutoToolTip = true;
			}
			else if (e.Column.FieldName == "icona")
			{
				cell.Image = Classi.CComuniStatiche.getIconaDaEsitoSoggetto(currentItem, 24, 24);
				cell.ToolTipText = currentItem.esito.ToString();
			}
			else if (e.Column.FieldName == "codiceErrore")
			{
				// An error code of ok is shown as a blank cell, so only real error codes appear.
				if (currentItem.codiceErrore == TipoErroreEnum.ok)
				{
					cell.Text = "";
				}
			}
			else if (e.Column.FieldName == "percorsoFile")
			{
				// The command column's button is the cell's first child. It is collapsed when the
				// row has no file path, so only rows that reference a file show "Apri file...".
				RadButtonElement filenameButton = ((RadButtonElement)e.CellElement.Children[0]);
				e.CellElement.Padding = new System.Windows.Forms.Padding(5);
				filenameButton.Text = "Apri file...";
				filenameButton.Image = Properties.Resources.icons8_file_24;
				filenameButton.ToolTipText = $"Contiene riferimento al file:\n\n'{currentItem.percorsoFile}'";

				//gestione visibilitè
				if (string.IsNullOrEmpty(currentItem.percorsoFile))
				{
					filenameButton.Visibility = ElementVisibility.Collapsed;
				}
				else
				{
					filenameButton.Visibility = ElementVisibility.Visible;
				}
			}
			else
			{
				e.CellElement.ResetValue(LightVisualElement.NumberOfColorsProperty, ValueResetFlags.Local);
				e.CellElement.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
				e.CellElement.ResetValue(VisualElement.ForeColorProperty, ValueResetFlags.Local);
				e.CellElement.ResetValue(LightVisualElement.BorderColorProperty, ValueResetFlags.Local);
				e.CellElement.ResetValue(VisualElement.FontProperty, ValueResetFlags.Local);
			}

		}

		/// <summary>
		/// The row's operazioneSuFile chooses the action: apriFile opens the path with its
		/// associated program and apriCartella opens it in the file explorer. In both cases an
		/// empty path does nothing.
		/// </summary>
		private void GrdEsiti_CommandCellClick(object sender, GridViewCellEventArgs e)
		{
			var currentItem = e.Row.DataBoundItem as CEsitoSoggetto;

			if(currentItem == null)
			{
				return;
			}

			switch (currentItem.operazioneSuFile)
			{
				case OperazioneSuFileEnum.nessunaOperazione:
					Debugger.Break();
					break;
				case OperazioneSuFileEnum.apriFile:
					if(!string.IsNullOrEmpty(currentItem.percorsoFile))
					{
						CUtility.ApriFileConProgrammaAssociato(currentItem.percorsoFile);
					}

					break;
				case OperazioneSuFileEnum.apriCartella:
					if(!string.IsNullOrEmpty(currentItem.percorsoFile))
					{
						CUtility.ApriEsploraRisorseSuFile(currentItem.percorsoFile, false);
					}

					break;
			}

		}

		/// <summary>
		/// Always passes, so cmdSalva_Click always goes on to ChiudiOK.
		/// </summary>
		protected override bool Validazione(bool pSpostaInMultitab = true)
		{
			return true;
		}

		private async void cmdSalva_Click(object sender, EventArgs e)
		{
			if (!Validazione())
			{
				return;
			}

			await ChiudiOK();
		}

		/// <summary>
		/// Also sets the control's Text so the host can show the same title.
		/// </summary>
		private void ImpostaTitolo(string pTitolo)
		{
			Titolo = pTitolo;
			this.Text = Titolo;
			AggiornaLabelTitolo();
		}

		/// <summary>
		/// Composes the label as title, newline, subtitle, then " - " and the summary, skipping any
		/// empty part. For example: "Mostra risultato\nOperazione completata con errori - ( 5 esiti
		/// di cui: ... )".
		/// </summary>
		private void AggiornaLabelTitolo()
		{
			//label titolo
			string titolo = "";
			if (!string.IsNullOrEmpty(Titolo))
			{
				titolo = Titolo + "\n";
			}

			if (!string.IsNullOrEmpty(SottoTitolo))
			{
				titolo += SottoTitolo;
			}

			if (!string.IsNullOrEmpty(RiepilogoEsiti))
			{
				titolo += " - " + RiepilogoEsiti;
			}

			lblTitolo.Text = titolo;
		}


		/// <summary>
		/// Only the caption changes; the button still confirms through cmdSalva_Click.
		/// </summary>
		public void ImpostaTestoBottoneOK(string pTesto)
		{
			cmdSalva.Text = pTesto;
		}

		/// <summary>
		/// Disposes the designer components before the base control.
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
