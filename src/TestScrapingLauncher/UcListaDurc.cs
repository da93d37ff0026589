/*
 * A user control that lists DURC records in a grid for a date range and a set of states chosen by
 * the user. The list is fetched from an API through CGestioneDurc, using licence credentials from
 * the profile given to Mostra. A free-text search on code and name is then applied to the results,
 * which are sorted by last request date and bound to the grid. Mostra must run before binding,
 * because it stores the profile and builds the grid columns. The control also lets the user select
 * all rows and, when the licence has the DURC service active, open the form that requests a new
 * DURC.
 */
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher
{
    public partial class UcListaDurc : UcBase
    {
        /// <summary>
        /// Indica se è ammessa la scelta di un solo elemento
        /// </summary>
        public bool SceltaUnicoElemento { get; set; } = false;

        /// <summary>
        /// Attiva la possibilità di selezionare elementi nella griglia
        /// </summary>
        public bool AttivaSelezione { get; set; } = false;

        public string Titolo { get; set; } = "Elenco Durc";

        /// <summary>
        /// Current grid source. It is replaced on every binding with the API result, filtered by
        /// the search text and then sorted.
        /// </summary>
        private List<CDurcFornitori> _listaDurc;

        /// <summary>
        /// Profile stored by Mostra. It supplies the licence code and password for API calls and
        /// the licence data checked before a new request.
        /// </summary>
        private CConfigurazioneProfiloCaronte _profilo;

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem downloadDurcToolStripMenuItem;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private Telerik.WinControls.UI.RadButton cmdDownload;
        private Telerik.WinControls.UI.RadButton cmdRichiediDurc;
        private Telerik.WinControls.UI.RadButton cmdAnnulla;
        private Telerik.WinControls.UI.RadButton cmdSelTutti;
        private Telerik.WinControls.UI.RadPanel radPanel1;
        private Telerik.WinControls.UI.RadPanel radPanel2;
        private Telerik.WinControls.UI.RadPictureBox picIconaOperazione;
        private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Label label1;
        private TextBox txtRicerca;
        private DateTimePicker dtpDallaData;
        private DateTimePicker dtpAllaData;
        private Telerik.WinControls.UI.RadButton cmdEstrai;
        private Telerik.WinControls.UI.RadCheckedDropDownList cddFiltroStato;
        private Telerik.WinControls.UI.RadLabel radLabel4;
        private Telerik.WinControls.UI.RadGridView grdDurc;

        public UcListaDurc(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            Inizializzazioni();
        }

        public UcListaDurc()
        {
            Inizializzazioni();
        }

        private void Inizializzazioni()
        {
            InitializeComponent();
            // Runs before any data is loaded, so the row count is zero here and the title gets no
            // count suffix.
            ImpostaTitolo("Elenco Durc");
            cmdSelTutti.Click += CmdSelTutti_Click;
            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
            dtpDallaData.Format = DateTimePickerFormat.Short;
            dtpAllaData.Format = DateTimePickerFormat.Short;
            grdDurc.AllowAddNewRow = false;
            grdDurc.AllowDeleteRow = false;
            grdDurc.AllowEditRow = false;
            grdDurc.AllowSearchRow = false;

            // The states are added in a fixed order. "Tutti" must stay at index 0, because the
            // checked-change handler clears Items[0] by position.
            cddFiltroStato.Items.Clear();
            AggiungiElementoFiltroStato("Tutti", false, null);
            AggiungiElementoFiltroStato("Mai richiesto", false, CStatoDurcFornitoreEnum.MaiRichiesto);
            AggiungiElementoFiltroStato("Nuova richiesta", false, CStatoDurcFornitoreEnum.NuovaRichiesta);
            AggiungiElementoFiltroStato("In lavorazione", false, CStatoDurcFornitoreEnum.InLavorazione);
            AggiungiElementoFiltroStato("Richieste annullata", false, CStatoDurcFornitoreEnum.Annullata);
            AggiungiElementoFiltroStato("Durc scaduto", false, CStatoDurcFornitoreEnum.Scaduto);
            // Only "Durc valido" starts checked, so a first extraction asks for valid records
            // only.
            AggiungiElementoFiltroStato("Durc valido", true, CStatoDurcFornitoreEnum.Valido);
            AggiungiElementoFiltroStato("Non presente", false, CStatoDurcFornitoreEnum.NonPresente);
            // The handler is attached after the items are added, so the initial checked values
            // above do not raise it.
            cddFiltroStato.ItemCheckedChanged += CddFiltroStato_ItemCheckedChanged;

            txtRicerca.TextChanged += TxtRicerca_TextChanged;
        }

        private void TxtRicerca_TextChanged(object sender, EventArgs e)
        {
        }

        private void AggiungiElementoFiltroStato(string nome, bool selezionato, CStatoDurcFornitoreEnum? stato)
        {
            // The item's Tag carries the state it stands for. A null Tag marks the "Tutti" entry,
            // and the handler and filter builders rely on that.
            Telerik.WinControls.UI.RadCheckedListDataItem item = new Telerik.WinControls.UI.RadCheckedListDataItem(nome, selezionato);
            item.Tag = stato;
            cddFiltroStato.Items.Add(item);
        }

        /// <summary>
        /// Returns every checked item in the drop-down, including "Tutti". Callers that need real
        /// states skip items whose Tag is null.
        /// </summary>
        private List<Telerik.WinControls.UI.RadListDataItem> getStatiSelezionatiFiltro()
        {
            List<Telerik.WinControls.UI.RadListDataItem> selezionati = new List<Telerik.WinControls.UI.RadListDataItem>();
            foreach (Telerik.WinControls.UI.RadListDataItem item in cddFiltroStato.Items)
            {
                if (item is Telerik.WinControls.UI.RadCheckedListDataItem checkedItem && checkedItem.Checked)
                {
                    selezionati.Add(checkedItem);
                }
            }
            return selezionati;
        }

        /// <summary>
        /// Keeps "Tutti" exclusive of the other states. Any change to the item with a null Tag,
        /// checking or unchecking, clears every other item. A change to any other item clears index
        /// 0. For example, checking "Durc scaduto" while "Tutti" is checked leaves only "Durc
        /// scaduto" checked.
        /// </summary>
        private void CddFiltroStato_ItemCheckedChanged(object sender, Telerik.WinControls.UI.RadCheckedListDataItemEventArgs e)
        {
            if (!(e.Item.Tag as CStatoDurcFornitoreEnum?).HasValue)
            {
                foreach (Telerik.WinControls.UI.RadCheckedListDataItem item in cddFiltroStato.Items)
                {
                    if (item != e.Item)
                    {
                        item.Checked = false;
                    }
                }
            }
            else
            {
                // Relies on "Tutti" being the first item, as Inizializzazioni adds it.
                cddFiltroStato.Items[0].Checked = false;
            }
        }

        /// <summary>
        /// Effettua il filtro della lista durc per la ricerca.
        /// Di default la lista dura contiene tutti i risultati per il filtro sul periodo,
        /// la select viene effettuta a livello di API.
        /// L'API magari risponde con 1000 record, e il filtro per soggetto viene fatto lato client.
        /// </summary>
        private void FiltraListaDurcPerRicerca()
        {
            // With an empty box the list is left exactly as the API returned it.
            if (!string.IsNullOrEmpty(txtRicerca.Text))
            {
                // Case-insensitive substring match on either the fiscal code or VAT number, or on
                // the description, with a null description treated as empty. For example, the text
                // "ABC" keeps a row described as "Impresa abc srl".
                _listaDurc = _listaDurc.Where(x =>
                    x.CodiceFiscalePiva.ToLower().Contains(txtRicerca.Text.ToLower())
                    || (x.Descrizione?.ToLower() ?? "").Contains(txtRicerca.Text.ToLower())).ToList();
            }
        }

        /// <summary>
        /// Mostra l'elenco dei durc degli ultimi 15 giorni
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Mostra(CConfigurazioneProfiloCaronte pProfilo)
        {
            // The profile must be stored before EffettuaDataBinding, which reads its credentials.
            _profilo = pProfilo;
            // Columns are cleared and rebuilt on each call, so calling Mostra again does not
            // duplicate them.
            ConfiguraColonneGrid();
            lblTitoloOperazione.Text = this.Text;
            // The range covers the last 15 days up to now, and the user can change it before
            // pressing Estrai.
            dtpDallaData.Value = DateTime.Now.AddDays(-15);
            dtpAllaData.Value = DateTime.Now;
            // EffettuaDataBinding is async void and is not awaited. The panel is shown while the
            // API call is still running, and the grid fills when the call completes.
            EffettuaDataBinding();
            // Returns true only when the panel closes with DialogResult.OK.
            return await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK;
        }

        /// <summary>
        /// Converts the checked states to their integer values for the API request. "Tutti" adds
        /// nothing because its Tag is null, so choosing it alone gives an empty list.
        /// </summary>
        private List<int> OttieniFiltroStati()
        {
            List<int> stati = new List<int>();
            foreach (Telerik.WinControls.UI.RadListDataItem item in getStatiSelezionatiFiltro())
            {
                if (item is Telerik.WinControls.UI.RadCheckedListDataItem checkedItem && checkedItem.Checked)
                {
                    CStatoDurcFornitoreEnum? stato = checkedItem.Tag as CStatoDurcFornitoreEnum?;
                    if (stato.HasValue)
                    {
                        stati.Add((int)stato.Value);
                    }
                }
            }
            return stati;
        }

        /// <summary>
        /// Same selection as OttieniFiltroStati, but keeps the enum values instead of their
        /// integers.
        /// </summary>
        private List<CStatoDurcFornitoreEnum> OttieniFiltroStatiEnum()
        {
            List<CStatoDurcFornitoreEnum> stati = new List<CStatoDurcFornitoreEnum>();
            foreach (Telerik.WinControls.UI.RadListDataItem item in getStatiSelezionatiFiltro())
            {
                if (item is Telerik.WinControls.UI.RadCheckedListDataItem checkedItem && checkedItem.Checked)
                {
                    CStatoDurcFornitoreEnum? stato = checkedItem.Tag as CStatoDurcFornitoreEnum?;
                    if (stato.HasValue)
                    {
                        stati.Add(stato.Value);
                    }
                }
            }
            return stati;
        }

        private List<CInfoFornitore> getDistinctFornitori()
        {
            // Builds one CInfoFornitore per row. Duplicates are removed according to the equality
            // that CInfoFornitore defines.
            return _listaDurc.Select(x => new CInfoFornitore(x.CodiceFiscalePiva, x.Descrizione)).Distinct().ToList();
        }

        /// <summary>
        /// Fills in the description of each given supplier by matching codiceFiscale against the
        /// info returned by CGestioneDurc. A supplier with no match gets a null description. A
        /// non-OK result raises an exception carrying the API's description, and
        /// EffettuaDataBinding turns it into a message box.
        /// </summary>
        private void CompletaDatiFornitori(List<CInfoFornitore> distinctFornitori)
        {
            CGestioneDurc gestioneDurc = new CGestioneDurc();
            (CEsitoOperazione, List<CInfoFornitore>) risultato = gestioneDurc.getInfoFornitori(new List<string>());
            if (risultato.Item1.esito != EsitoOperazioneEnum.OK)
            {
                throw new Exception("Errore durante la richiesta info fornitori. Errore: " + risultato.Item1.descrizione);
            }

            foreach (CInfoFornitore fornitore in distinctFornitori)
            {
                fornitore.descrizione = risultato.Item2.FirstOrDefault(x => x.codiceFiscale == fornitore.codiceFiscale)?.descrizione;
            }
        }

        /// <summary>
        /// Rebuilds the grid from the current dialog values. Any exception, from the API call or
        /// from the supplier lookup, is caught here and shown in an error message box, so the async
        /// void method does not let it escape.
        /// </summary>
        public async void EffettuaDataBinding()
        {
            try
            {
                // The grid is cleared first, so it stays empty if the call fails.
                grdDurc.DataSource = null;
                CGestioneDurc gestioneDurc = new CGestioneDurc();
                CRichiestaListaDurcAPI richiesta = new CRichiestaListaDurcAPI();
                // Both dates are sent as a four-digit year, month and day joined by dashes, with
                // the time dropped.
                richiesta.da_data = dtpDallaData.Value.ToString("yyyy-MM-dd");
                richiesta.a_data = dtpAllaData.Value.ToString("yyyy-MM-dd");
                richiesta.cod_cliente = _profilo.codice_licenza;
                richiesta.password = _profilo.password_licenza;
                richiesta.stati = OttieniFiltroStati();

                // Only the list part of the API result is used here.
                List<CDurcFornitori> listaDurc = (await gestioneDurc.getTuttiInfoDurcAPI(richiesta)).Item2;
                _listaDurc = listaDurc;
                // The search filter runs on the client, after the API has already applied the date
                // range and states.
                FiltraListaDurcPerRicerca();

                List<CInfoFornitore> distinctFornitori = getDistinctFornitori();
                CompletaDatiFornitori(distinctFornitori);

                // Ascending order, so the oldest last request comes first.
                _listaDurc = _listaDurc.OrderBy(x => x.DataUltimaRichiesta).ToList();
                grdDurc.DataSource = _listaDurc;
            }
            catch (Exception ex)
            {
                CUtility.CaronteMessageBox(ex.Message, "Elenco Durc", MessageBoxButtons.OK, MessageBoxIcon.Error, -1);
            }
        }

        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            // The control has no input to validate, so it always accepts.
            return true;
        }

        private async void cmdAnnulla_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();
        }

        private void CmdSelTutti_Click(object sender, EventArgs e)
        {
            // A null Tag means the button has never been clicked. It is seeded to false so the
            // first click selects all rows.
            if (cmdSelTutti.Tag == null)
            {
                cmdSelTutti.Tag = false;
            }
            // The Tag flips on each click, so clicks alternate between selecting all rows and
            // clearing the selection.
            cmdSelTutti.Tag = !(bool)cmdSelTutti.Tag;
            SelezionaDeselezionaTutti((bool)cmdSelTutti.Tag);
        }

        /// <summary>
        /// Imposta lo stato di selezione per le righe nella griglia
        /// </summary>
        /// <param name="pSeleziona"></param>
        public void SelezionaDeselezionaTutti(bool pSeleziona)
        {
            if (pSeleziona)
            {
                // Multi-select with cell selection mode is turned on first, because without
                // multi-select the grid would not keep every row selected.
                grdDurc.MultiSelect = true;
                grdDurc.SelectionMode = Telerik.WinControls.UI.GridViewSelectionMode.CellSelect;
                foreach (Telerik.WinControls.UI.GridViewRowInfo riga in grdDurc.Rows)
                {
                    riga.IsSelected = true;
                }
            }
            else
            {
                grdDurc.ClearSelection();
            }
        }

        private void OrdinamentoGrid()
        {
        }

        /// <summary>
        /// Configura le colonne presenti nel grid
        /// </summary>
        public void ConfiguraColonneGrid()
        {
            // Each column's FieldName must match a property of CDurcFornitori for the grid to bind
            // to it.
            grdDurc.Columns.Clear();

            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn
            {
                Name = "colStato",
                HeaderText = "Stato",
                FieldName = "Stato",
                Width = 150
            });

            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn
            {
                Name = "colCodiceSoggetto",
                HeaderText = "Codice soggetto",
                FieldName = "CodiceFiscalePiva",
                Width = 150
            });

            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn
            {
                Name = "colDescrizione",
                HeaderText = "Ragione sociale",
                FieldName = "Descrizione",
                Width = 350
            });

            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn
            {
                Name = "colSoggettoRichiedente",
                HeaderText = "Soggetto richiedente",
                FieldName = "SoggettoRichiedente",
                Width = 150
            });

            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewDateTimeColumn
            {
                Name = "colDataScadenza",
                HeaderText = "Data scadenza",
                FieldName = "DataScadenza",
                FormatString = "{0:dd/MM/yyyy}",
                Width = 100
            });

            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewDateTimeColumn
            {
                Name = "colDataUltimaRichiesta",
                HeaderText = "Data ultima richiesta",
                FieldName = "DataUltimaRichiesta",
                FormatString = "{0:dd/MM/yyyy}",
                Width = 150
            });

            // This column stays in the grid but is hidden from the user.
            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn
            {
                Name = "colNomeFile",
                HeaderText = "Nome file",
                FieldName = "NomeFile",
                Width = 150,
                IsVisible = false
            });

            grdDurc.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn
            {
                Name = "colPecMittente",
                HeaderText = "Pec mittente",
                FieldName = "PecMittente",
                Width = 200
            });
        }

        protected override void OnAfterShown()
        {
        }

        /// <summary>
        /// Stores the base title and shows it in both the control text and the header label.
        /// </summary>
        private void ImpostaTitolo(string pTitolo)
        {
            Titolo = pTitolo;
            this.Text = Titolo;
            lblTitoloOperazione.Text = this.Text;
            AggiornaTitolo();
        }

        private void AggiornaTitolo()
        {
            // The suffix is added only when the grid has rows. For example, with 12 rows the title
            // becomes "Elenco Durc (12)". With zero rows the text is left as it was.
            int numeroRighe = grdDurc.RowCount;
            if (numeroRighe > 0)
            {
                this.Text = Titolo + " (" + numeroRighe.ToString() + ")";
                lblTitoloOperazione.Text = this.Text;
            }
        }

        private void cmdRichiediDurc_Click(object sender, EventArgs e)
        {
            // Before Mostra has stored a profile, the click does nothing.
            if (_profilo == null)
            {
                return;
            }

            // The service counts as active only when the profile has a licence manager and its
            // licence lists a "DURC" service whose VerificaSeAttivo returns true. The first match
            // by code is the one checked.
            bool servizioAttivo = _profilo.gestoreLicenza != null;
            if (servizioAttivo)
            {
                CDatiServizio servizio = _profilo.gestoreLicenza.datiLicenza.lstServizi.Where(x => x.codiceServizio == "DURC").FirstOrDefault();
                if (servizio == null || !servizio.VerificaSeAttivo())
                {
                    servizioAttivo = false;
                }
            }

            if (!servizioAttivo)
            {
                CUtility.CaronteMessageBox("Impossibile procedere in quanto non è attivo il servizio DURC; richiedi l'attivazione del servizio sulla tua licenza.", "Servizio Durc non attivo", MessageBoxButtons.OK, MessageBoxIcon.Warning, -1);
                return;
            }

            // The request form is opened with the DURC verification operation and the same profile
            // used for the list.
            FrmChiediDurc frmChiediDurc = new FrmChiediDurc(formRef);
            frmChiediDurc.MostraForm(OperazioniDisponibiliEnum.verificaDurc, _profilo);
        }

        private void cmdEstrai_Click(object sender, EventArgs e)
        {
            // Uses the dates, states and search text currently set on screen.
            EffettuaDataBinding();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container, when there is one, before the base class
            // cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
