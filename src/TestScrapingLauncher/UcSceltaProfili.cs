/*
 * Shows a list of profiles and returns the ones the user checks, using the profile list supplied
 * through the four-argument constructor. MostraForm first checks each profile and sets its note
 * and abilitato in place, using its licence, demo flag, required services, the CAF restriction
 * and, for password changes, the days left. It then sets up the list view, binds the data,
 * preselects and colours rows, and awaits the panel's dialog result. The option properties
 * (SceltaUnicoElemento, SoloCaf, AttivaSelezione, AcquistaServiziVisibile,
 * listaNomiProfiliDaPreSelezionare) are read inside MostraForm, so set them before calling it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolteDex.Classi;
using TestScrapingLauncher;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Properties;
using Telerik.WinControls;
using Telerik.WinControls.UI;


namespace TestScrapingLauncher
{
    public partial class UcSceltaProfili : UcBase
    {
        /// <summary>
        /// The caller's list is both checked and used as the list's DataSource, so the note and
        /// abilitato changes made by MostraForm show up on the caller's objects.
        /// </summary>
        private List<CConfigurazioneProfiloCaronte> listaProfili;

        private System.ComponentModel.IContainer components;
        private RadLabel lblTitolo;
        private RadPanel radPanel1;
        private RadListView lstProfili;
        private RadPictureBox picIconaOperazione;
        private RadLabel lblTitoloOperazione;
        private RadPanel radPanel2;
        private RadButton cmdSelTutti;
        private RadButton cmdAnnulla;
        private RadButton cmdProcedi;
        private RadButton cmdAttivaServizi;

        /// <summary>
        /// When true, select-all is disabled, MultiSelect is off and checking one row unchecks
        /// every other row, so at most one profile comes back.
        /// </summary>
        public bool SceltaUnicoElemento { get; set; }
        /// <summary>
        /// Only applied while licence management is active; a non-CAF profile is then disabled
        /// unless it is a demo.
        /// </summary>
        public bool SoloCaf { get; set; }
        public OperazioniDisponibiliEnum Operazione { get; set; }

        /// <summary>
        /// Set to true when the panel closes with any result other than OK, so callers can tell a
        /// cancel apart from an empty choice.
        /// </summary>
        public bool SceltaAnnullataDaUtente { get; set; }

        /// <summary>
        /// Becomes the list's ShowCheckBoxes in ConfiguraListView.
        /// </summary>
        public bool AttivaSelezione { get; set; } = true;

        public bool AcquistaServiziVisibile { get; set; } = true;

        /// <summary>
        /// Matched against each profile's nome during binding, with exact, case-sensitive
        /// comparison.
        /// </summary>
        public List<string> listaNomiProfiliDaPreSelezionare { get; set; } = new List<string>();

        /// <summary>
        /// Metodo per inizializzazioni che si avviano dopo l'instanza del form
        /// </summary>
        private void Inizializzazioni()
        {
            // This must run first, because the lines below use controls that it creates.
            InitializeComponent();
            // A click on cmdProcedi ends the panel with OK, which MostraForm checks before
            // collecting the checked rows.
            cmdProcedi.DialogResult = DialogResult.OK; 
            cmdSelTutti.Click += CmdSelTutti_Click;
            cmdAttivaServizi.Click += CmdAttivaServizi_Click;
            BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
        }

        private async void CmdAttivaServizi_Click(object sender, EventArgs e)
        {
            // Passes the current Operazione so the service request matches the operation being
            // launched.
            await CComuniStatiche.RichiediAttivazioneServiziTramiteOrdine(formRef, this, null, Operazione, true, null);
        }

        /// <summary>
        /// Costruttore che imposta anche la form padre
        /// </summary>
        /// <param name="pListaProfili"></param>
        /// <param name="pForm"></param>
        /// <param name="pOperazione"></param>
        /// <param name="pPadre"></param>

        public UcSceltaProfili(List<CConfigurazioneProfiloCaronte> pListaProfili, FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            listaProfili = pListaProfili;
            Inizializzazioni();
        }

        /// <summary>
        /// Costruttore di default
        /// </summary>

        public UcSceltaProfili()
        {
            Inizializzazioni();
        }

        /// <summary>
        /// When pTitolo is empty, the header comes from the operation name (or a default) and the
        /// subtitle depends on single or multiple choice; otherwise pTitolo and pSottoTitolo are
        /// used as given.
        /// </summary>
        public async Task<List<CConfigurazioneProfiloCaronte>> MostraForm(OperazioniDisponibiliEnum pOperazione, string pTitolo ="", string pSottoTitolo="")
        {
            List<CConfigurazioneProfiloCaronte> risultato = new List<CConfigurazioneProfiloCaronte>();

            Operazione = pOperazione;
            var (ico, nome) = formRef.GetIconaNomeOperazione(Operazione);
            
            if (ico!=null)
                picIconaOperazione.SvgImage = ico;

            if (string.IsNullOrEmpty(pTitolo))
            {
                lblTitoloOperazione.Text = string.IsNullOrEmpty(nome) ? "Scelta profili utente" : nome;
                if(SceltaUnicoElemento)
                    this.Text = "Seleziona un profilo utente per il lancio dell'operazione";
                else
                    this.Text = "Seleziona uno o più profili utente per il lancio dell'operazione";
                lblTitolo.Text = this.Text;

            }
            else
            {
                lblTitoloOperazione.Text = pTitolo;
                lblTitolo.Text = pSottoTitolo;
            }

            // Applied on each call, so the property must be set beforehand.
            cmdAttivaServizi.Visible = AcquistaServiziVisibile;  

            cmdSelTutti.Enabled = !SceltaUnicoElemento;

            // Note and abilitato are reset for every profile, so calling this again starts from a
            // clean state.
            foreach (var profilo in listaProfili)
            {
                profilo.note = "";
                profilo.abilitato = true;

                // Controllo se la licenza esiste
                if (profilo.gestoreLicenza == null)
                {
                    profilo.note = "Profilo Utente senza licenza valida.";
                    profilo.abilitato = false;
                }
                else
                {
                    // A demo profile stays enabled even when later checks fail, because every
                    // later disable assigns demoDaAbilatare instead of false. For example, a demo
                    // profile that lacks a service gets the "Servizi Non attivi" note but stays
                    // checkable.
                    bool demoDaAbilitare = false;
                    // per operazioni su singolo profilo rendi eventualmente abilitato elemento se demo
                    if (profilo.demo)
                    {
                        demoDaAbilitare = true;
                        profilo.abilitato = demoDaAbilitare;
                    }

                    if (!profilo.gestoreLicenza.OperazioneConsentita(Operazione, profilo))
                    {
                        // The note is written only when this list is non-empty; a disallowed
                        // profile with no listed services stays disabled with an empty note, so
                        // binding does not colour it.
                        List<string> error = CGestoreLicenze.getServiziNecessariPerOperazione(pOperazione, profilo);

                        if(error.Count>0)
                        {
                            profilo.note = "Servizi Non attivi: " + string.Join(", ",error.ToArray());
                        }
                        profilo.abilitato = demoDaAbilitare;
                    }

                    if (AppCaronte.Session.attivaGestioneLicenze)
                    {
                        // This note replaces any services note set just above.
                        if (SoloCaf && profilo.tipologiaUtenza != "CAF")
                        {
                            profilo.note = "Funzione disponibile solo per CAF";
                            profilo.abilitato = demoDaAbilitare;
                        }
                    }


                    if (Operazione == OperazioniDisponibiliEnum.cambiaPassword)
                    {
                        // The cast truncates toward zero: an expiry 10.7 days away gives 10, and a
                        // date already past gives a negative number.
                        var diffGgPwd = (int)(profilo.dataora_scadenza_password - DateTime.Now).TotalDays;
                        // This replaces any earlier note and is never empty, so during binding
                        // every licensed profile is coloured and counted. abilitato is left as the
                        // checks above set it.
                        profilo.note = $"La password scadrà tra {diffGgPwd} giorni";
                    }

                }

            }

            // This must come before binding so the ColumnCreating handler is attached when the
            // DataSource creates the columns.
            ConfiguraListView();

            EffettuaDataBinding();  // Eseguo DataBinding per prendere i dati dalla List<CConfigurazioneProfiloCaronte> e caricarli nella lista

            DialogResult result = await ShowIntoPanelAsync(formRef.RenderingZone);
            if (result == DialogResult.OK)
            { 
                // Checked rows are gathered in list order; if none are checked the result is an
                // empty list, not null.
                foreach (ListViewDataItem item in lstProfili.Items)
                {
                    if(item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
                    {
						CConfigurazioneProfiloCaronte profiloScelto = item.DataBoundItem as CConfigurazioneProfiloCaronte;
						if (profiloScelto != null)
						{
							risultato.Add(profiloScelto);
						}
					}
                }
            }
            else
                SceltaAnnullataDaUtente = true;

            return risultato;
        }

        /// <summary>
        /// Effettua la validazione degli input
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            // pSpostaInMultitab is not used here; only the count of checked rows decides.
            bool validato = true;

            if(lstProfili.CheckedItems.Count() == 0)
            {
                CUtility.CaronteMessageBox("Seleziona almeno un profilo utente per il quale eseguire l'operazione.", "", MessageBoxButtons.OK, MessageBoxIcon.Information, -1);
                validato = false;
            }

            return validato;

        }

        private async void cmdProcedi_Click(object sender, EventArgs e)
        {
            // With no profile checked, a message is shown and the panel stays open.
            if (Validazione())
            {
                await ChiudiOK();
            }
        }

        private async void cmdAnnulla_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();
        }

        private void CmdSelTutti_Click(object sender, EventArgs e)
        {
            // A null Tag counts as false, so the first click checks all rows and the next one
            // unchecks them.
            if (cmdSelTutti.Tag == null)
                cmdSelTutti.Tag = false;

            cmdSelTutti.Tag = !(bool)cmdSelTutti.Tag;

            SelezionaDeselezionaTutti((bool)cmdSelTutti.Tag);
        }

        
        private void SelezionaDeselezionaTutti(bool pSeleziona)
        {
            if (pSeleziona)
            {
                lstProfili.CheckAllItems();
            }
            else
            {
                lstProfili.UncheckAllItems();
            }
        }

        /// <summary>
        /// Effettua il collegamento tra una entità di dominio e gli oggetti grafici
        /// </summary>
        private void EffettuaDataBinding()
        {
            lstProfili.DataSource = listaProfili;

            // Counts rows with a non-empty note; these rows are only recoloured, and whether they
            // can be checked depends on abilitato.
            int numProfiliDaDisabilitare = 0;

            // Controllo le checkbox superflue
            foreach (ListViewDataItem lstItem in lstProfili.Items)
            {
                CConfigurazioneProfiloCaronte riga = lstItem.DataBoundItem as CConfigurazioneProfiloCaronte;
                if (riga != null)
                {
                    // Preselection happens here, after the ItemCheckedChanging handler was
                    // attached in ConfiguraListView.
                    if (listaNomiProfiliDaPreSelezionare.Contains(riga.nome))
                    { 
                        lstItem.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
                    }

                    // Note was set to a string for every profile in MostraForm, so Trim does not
                    // meet null here.
                    if (riga.note.Trim().Length > 0)
                    {
                        lstItem.NumberOfColors = 1;
                        lstItem.BackColor = CIstanzaScraping.coloreNonLicenziati;
                        numProfiliDaDisabilitare++;
                    }

                    // Assigned after the note colour, so a demo row always shows the demo colour
                    // even when it has a note.
                    if (riga.demo)
                    {
                        lstItem.NumberOfColors = 1;
                        lstItem.BackColor = Color.FromArgb(0xeb, 0xe7, 0x71);
                    }
                }
            }

            // The services button is enabled only when at least one row has a note.
            cmdAttivaServizi.Enabled = numProfiliDaDisabilitare > 0;

            // For certificazioniAU the button is enabled whatever the row count.
            if(Operazione == OperazioniDisponibiliEnum.certificazioniAU)
            {
                cmdAttivaServizi.Enabled = true;
			}

		}
        /// <summary>
        /// Definisce il comportamento della lista
        /// </summary>
		private void ConfiguraListView()
		{
			lstProfili.ViewType = ListViewType.DetailsView;
			lstProfili.FullRowSelect = true;
			lstProfili.ShowItemToolTips = true;
			// With AttivaSelezione false no check boxes appear, so Validazione cannot pass through
			// the UI.
			lstProfili.ShowCheckBoxes = AttivaSelezione;
			lstProfili.MultiSelect = !SceltaUnicoElemento;


			lstProfili.ColumnCreating += LstProfili_ColumnCreating;
            lstProfili.ItemCheckedChanging += LstProfili_ItemCheckedChanging;
            lstProfili.ItemCheckedChanged += LstProfili_ItemCheckedChanged;
            lstProfili.ItemMouseDoubleClick += LstProfili_ItemMouseDoubleClick;
            lstProfili.CellFormatting += LstProfili_CellFormatting;

            // Needed together with TextWrap in CellFormatting so that long notes can make a row
            // taller.
            lstProfili.AllowArbitraryItemHeight = true;


        }

        private void LstProfili_CellFormatting(object sender, ListViewCellFormattingEventArgs e)
        {
            e.CellElement.TextWrap = true;

            DetailListViewDataCellElement cell = e.CellElement as DetailListViewDataCellElement;
            if (cell != null)
            {
				CConfigurazioneProfiloCaronte riga = cell.Row.DataBoundItem as CConfigurazioneProfiloCaronte;
				// The demo column would otherwise show the raw boolean; true becomes a label and
				// false becomes empty.
				if (cell.Data.FieldName == "demo")
                {
					cell.Text = riga.demo ? "Versione di prova" : ""; 
				}
            }
		}

        private void LstProfili_ItemCheckedChanged(object sender, ListViewItemEventArgs e)
        {
            // se scelta mono deseleziona gli altri
            if(SceltaUnicoElemento && e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
            {
                foreach (ListViewDataItem itemAltro in lstProfili.Items)
                {
                    if (itemAltro != e.Item)
                        itemAltro.CheckState = Telerik.WinControls.Enumerations.ToggleState.Off;
                }
            }

        }

		private void LstProfili_ItemMouseDoubleClick(object sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
		{
			// Flips the check state, then proceeds through cmdProcedi, so Validazione still
			// applies. Double-clicking a checked row unchecks it and may then fail validation.
			if (e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				e.Item.CheckState = Telerik.WinControls.Enumerations.ToggleState.Off;
			else
				e.Item.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;

			// PerformClick goes through cmdProcedi_Click, which runs Validazione before closing
			// with OK.
			if (lstProfili.SelectedItem != null)
			{
				cmdProcedi.PerformClick();
			}
		}

		private void LstProfili_ItemCheckedChanging(object sender, Telerik.WinControls.UI.ListViewItemCancelEventArgs e)
        {
            CConfigurazioneProfiloCaronte riga = e.Item.DataBoundItem as CConfigurazioneProfiloCaronte;
            if (riga != null)
            {
                // Cancels every check-state change on a disabled profile, in either direction.
                e.Cancel = !riga.abilitato;
            }
        }


        /// <summary>
        /// Indica la configurazione delle colonne
        /// </summary>

        private void LstProfili_ColumnCreating(object sender, ListViewColumnCreatingEventArgs e)
		{
			// Only nome, note and demo stay visible with their own headers; every other field of
			// the profile is hidden.
			if (e.Column.FieldName == "nome")
			{
				e.Column.HeaderText = "Nome profilo";
				return;
			}
			if (e.Column.FieldName == "note")
			{
				e.Column.HeaderText = "Note";
				return;
			}
            if (e.Column.FieldName == "demo")
            {
                e.Column.HeaderText = "Demo";
                return;
            }
            e.Column.Visible = false;
		}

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
