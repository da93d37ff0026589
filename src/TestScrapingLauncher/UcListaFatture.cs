/*
 * Shows a list of invoice documents as a checkable Telerik list view inside the host form's
 * rendering zone and returns the documents that are checked when the view closes with OK.
 * MostraForm is the entry point: it applies the public option flags to the buttons, configures the
 * list view, binds the list, and waits for the panel to close. EffettuaDataBinding rebinds the
 * same document list each time it runs and keeps the checked items across the rebind; when Durc
 * handling is on, it first fills each document's Durc info through CGestioneDurc. Column captions,
 * order, formatting and the custom PDF button cell are applied through list view events, and the
 * toolbar buttons request or download Durc documents for the chosen suppliers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.Licensing;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.RichTextEditor.UI.ExportImport.Docx.Schema;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using static System.ComponentModel.Design.ObjectSelectorEditor;
using static System.Net.Mime.MediaTypeNames;
using SolteDex;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using System.ComponentModel.Design;
using static Telerik.WinControls.UI.ShapedItem;

namespace TestScrapingLauncher
{
    public partial class UcListaFatture : UcBase
    {
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem dimensioniColonneToolStripMenuItem;
        private RadListView listViewDocumenti;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtRicerca;
        private RadPanel radPanel1;
        private RadPanel radPanel2;
        private RadPictureBox picIconaOperazione;
        private RadLabel lblTitoloOperazione;
        private RadLabel lblTitolo;
        private RadButton cmdSelTutti;
        private RadButton cmdIncollaDaExcel;
        private RadButton cmdNuovo;
        private RadButton cmdElimina;
        private RadButton cmdVerifica;
        private RadButton cmdAnnulla;
        private RadButton cmdSalva;
        private RadCheckBox chkMostraTutti;
        private ToolStripMenuItem apriPdfToolStripMenuItem;
        private FlowLayoutPanel flowBottoni;
        private RadButton cmdRichiediDurc;
        private RadButton cmdDownloadDurc;

        /// <summary>
        /// Setting this list shows the Nuovo and Elimina buttons only when it holds exactly one
        /// profile. MostraForm later sets the same two buttons from ConsentiModificaFattura, so
        /// whichever runs last decides their visibility. The count is read without a null check, so
        /// the value must not be null.
        /// </summary>
        public List<CConfigurazioneProfiloCaronte> listaProfili
        {
            get
            { return _listaProfili; }
            set 
            {
                _listaProfili = value;

                cmdNuovo.Visible = _listaProfili.Count == 1;
                cmdElimina.Visible = _listaProfili.Count == 1;
            }
        }

        /// <summary>
        /// Operation passed to the constructor; MostraForm uses it to fetch the icon and caption
        /// shown in the header.
        /// </summary>
        private OperazioniDisponibiliEnum _operazione { get; set; }

        List<CConfigurazioneProfiloCaronte> _listaProfili = new List<CConfigurazioneProfiloCaronte>();

        

        /// <summary>
        /// Se il valore è true appare l'elenco solo con selezionabile singolo altrimenti si puo' scegliere piu' di uno.
        /// </summary>
        public bool SceltaUnicoElemento { get; set; }

        /// <summary>
        /// Se false, rende comunque i soggetti visibili, ma non permette una scelta.
        /// </summary>
        public bool AttivaSelezione { get; set; }

        /// <summary>
        /// Filtro, mostra sono gli ultimi soggetti aggiunti.
        /// </summary>
        public bool MostraSoloUltimiAggiunti { get; set; }

        /// <summary>
        /// Se false, non vengono mostrati i bottoni Nuovo ed Elimina a disposizione dell'utente.
        /// </summary>
        public bool ConsentiModificaFattura { get; set; }

        /// <summary>
        /// Modalità per consentire la scelta da parte dell'utente delle licenze 
        /// </summary>
        public bool ModalitaRichiestaLicenze { get; set; }

        /// <summary>
        /// Visibilità bottone "Incolla da Excel".
        /// </summary>
        public bool AbilitaIncollaDaExcel { get; set; }

        /// <summary>
        /// Visibilità bottone "Verifica".
        /// </summary>
        public bool AbilitaVerifica { get; set; }

        /// <summary>
        /// Solo in verifica. Ove false interrompe procedura "profilo allineati" per l'utente corrente. Default nel caso non
        /// venga impostata la proprietà.
        /// </summary>
        public bool DisattivaControlloServizi { get; set; }

        /// <summary>
        /// Vale true se la maschera è stata chiusa con il bottone "Verifica".
        /// </summary>
        public bool MostraBottoneVerifica { get; set; }

        /// <summary>
        /// Il tasto verifica è stato attivato.
        /// </summary>
        public bool Verifica { get; set; }


        /// <summary>
        /// Se true e se non ci sono soggetti creati preseleziona automaticamente il bottone "Nuovo".
        /// </summary>
        public bool AutoInserimentoSeVuoti { get; set; }

        /// <summary>
        /// Se true all'uso di "MostraForm" vengono tentate le operazioni su durc.
        /// </summary>
        public bool GestioneDurc { get; set; }

        /// <summary>
        /// Base title; AggiornaTitolo appends the item count to it, so it must hold the title
        /// without any count.
        /// </summary>
        public string Titolo { get; set; } = "Scelta documenti";

        /// <summary>
        /// Lista che contiene gli elementi che erano già presenti in precedenza dall'apertura del modale nel DataGridView.
        /// </summary>
        private List<CDatiFattura> _listaDocumenti = new List<CDatiFattura>();

        /// <summary>
        /// lstFatture and _listaDocumenti below both receive the same list passed to MostraForm, so
        /// Durc info written through one is visible through the other. nomeProfiloFatture is the
        /// profile name used to find the session profile for every Durc operation.
        /// </summary>
        public List<string> listaCFSoggettiDaPreSelezionare { get; set; } = new List<string>();
        List<CDatiFattura> lstFatture;
        private string nomeProfiloFatture;

        /// <summary>
        /// Tiene conto degli elementi aggiunti/rimossi dall'utente durante la corrente visualizzazione.
        /// </summary>
        List<CDatiFattura> _listaSelezionati { get; set; } = new List<CDatiFattura>();


        #region "Inizializzazioni"

        /// <summary>
        /// Shared by both constructors. InitializeComponent has to run first, because ImpostaTitolo
        /// and the handler wiring use controls that it creates.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();

            ImpostaTitolo("Elenco documenti");

            // cmdSalva and cmdVerifica both close with OK, which is the only result for which
            // MostraForm collects the checked documents; the save button is shown with the caption
            // "Chiudi".
            this.cmdSelTutti.Click += CmdSelTutti_Click;
            cmdSalva.DialogResult = DialogResult.OK;
            cmdSalva.Text = "Chiudi";
            cmdVerifica.DialogResult = DialogResult.OK;
            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
            // The checkbox is cleared before its handler is attached, so this assignment does not
            // start a rebinding.
            chkMostraTutti.Checked = false;
            chkMostraTutti.CheckStateChanged += ChkMostraAncheSenzaLic_CheckedChanged;

            // Each keystroke refreshes the list view, which makes the filter predicate from
            // ConfiguraListView run again with the new text.
            this.txtRicerca.TextChanged += TxtRicerca_TextChanged;
        }

        #endregion

        #region "Costruttori"

        /// <summary>
        /// Stores the operation before initializing, so MostraForm can later resolve the header
        /// icon from it.
        /// </summary>
        public UcListaFatture(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre)
            : base(pForm, pOperazione, pPadre)
        {
            _operazione = pOperazione;
            Inizializzazioni();
        }

        /// <summary>
        /// Parameterless constructor; it calls only the shared initialization and leaves
        /// _operazione at its default value.
        /// </summary>
        public UcListaFatture()
        {
            Inizializzazioni();
        }

        #endregion



        /// <summary>
        /// Carica la maschera in base alle impostazioni precedenti.
        /// </summary>
        public async Task<List<CDatiFattura>> MostraForm(List<CDatiFattura> pFatture, bool pGestioneDurc = false, string pNomeProfilo = "")
        {
            // The same list instance is kept in both lstFatture and _listaDocumenti; the Durc
            // methods read lstFatture while the binding and the request-button count read
            // _listaDocumenti.
            GestioneDurc = pGestioneDurc;
            lstFatture = pFatture;
            nomeProfiloFatture = pNomeProfilo;

            _listaDocumenti = pFatture;
            // Stays empty unless the view closes with OK, so cancelling returns an empty list
            // rather than null.
            List<CDatiFattura> risultato = new List<CDatiFattura>();

            cmdNuovo.Visible = this.ConsentiModificaFattura;
            cmdElimina.Visible = this.ConsentiModificaFattura;
            cmdIncollaDaExcel.Visible = this.AbilitaIncollaDaExcel;
            cmdVerifica.Visible = this.AbilitaVerifica;

            // The header falls back to "Elenco documenti" when the operation has no command name.
            var iconaNomeOperazione = formRef.GetIconaNomeOperazione(_operazione);
            var icona = iconaNomeOperazione.radSvgImage;
            var nomeOpe = iconaNomeOperazione.nomeComando;
            this.picIconaOperazione.SvgImage = icona;
            this.lblTitoloOperazione.Text = string.IsNullOrEmpty(nomeOpe) ? "Elenco documenti" : nomeOpe;

            ConfiguraListView();

            // In "latest added only" mode the view is read-only: the title changes and the
            // editing, select-all, show-all and close buttons are hidden.
            if (MostraSoloUltimiAggiunti)
            {
                ImpostaTitolo("Elenco dei nuovi documenti ottenuti");

                this.lblTitolo.Text = this.Text;

                cmdNuovo.Visible = false;
                cmdElimina.Visible = false;
                cmdSelTutti.Visible = false;
                chkMostraTutti.Visible = false;
                cmdSalva.Visible = false;
            }

            cmdRichiediDurc.Visible = this.GestioneDurc;
            cmdDownloadDurc.Visible = this.GestioneDurc;

            // The first binding is asked to keep the selection, but at that point the list view
            // has no checked items, so nothing is restored yet.
            await EffettuaDataBinding(true);
            cmdSelTutti.Enabled = this.AttivaSelezione;

            // Waits until the panel closes; only an OK result from Chiudi or Verifica leads to the
            // collection loop below.
            var dialResult = await ShowIntoPanelAsync(formRef.RenderingZone);
            //Se esito==OK
            if (dialResult == DialogResult.OK)
            {
                // Walks every item bound to the list view and keeps the checked ones whose bound
                // object is a CDatiFattura.
                foreach (ListViewDataItem itemSelezionato in this.listViewDocumenti.Items)
                {
                    if (itemSelezionato.CheckState == Telerik.WinControls.Enumerations.ToggleState.On && itemSelezionato.DataBoundItem is CDatiFattura)
                    {
                        risultato.Add(itemSelezionato.DataBoundItem as CDatiFattura);
                    }
                }


            }

            return risultato;
        }


        /// <summary>
        /// Carica dati nella griglia.
        /// </summary>
        /// <param name="pMantieniSelezione"></param>
        private async Task EffettuaDataBinding(bool pMantieniSelezione)
        {
            //Se siamo in modalità richiesta licenze vengono mostrati anche gli elementi senza licenze come selezionabili
            if (this.ModalitaRichiestaLicenze)
            {
                // When the checkbox was unchecked, checking it here raises CheckStateChanged,
                // whose handler starts another EffettuaDataBinding; the box is then locked so the
                // user cannot clear it.
                chkMostraTutti.Checked = true;
                this.chkMostraTutti.Enabled = false;
            }

            //Salva gli elementi che erano checked per poi riportali selezionati
            if (pMantieniSelezione)
            {
                // Captures the checked documents before the rebind; they are matched back after
                // the new DataSource is set.
                this._listaSelezionati.Clear();
                foreach (ListViewDataItem itemSelezionato in this.listViewDocumenti.Items)
                {
                    if (itemSelezionato.CheckState == Telerik.WinControls.Enumerations.ToggleState.On && itemSelezionato.DataBoundItem is CDatiFattura)
                    {
                        this._listaSelezionati.Add(itemSelezionato.DataBoundItem as CDatiFattura);
                    }
                }
            }




            // Runs before the DataSource assignment, so the InfoDurc values it writes onto the
            // documents are present when the cells are created.
            if (GestioneDurc)
            {
                await ElaborazioneDurc();
            }


            //Popola la griglia con gli elementi
            this.listViewDocumenti.DataSource = _listaDocumenti;

            // Grouping is turned on only when more than one profile was supplied; the group
            // descriptor sorts groups by TipoDocumento in descending order.
            if (listaProfili.Count > 1)
            {
                listViewDocumenti.EnableGrouping = true;
                listViewDocumenti.ShowGroups = true;
                // create a new group descriptor
                GroupDescriptor groupDescriptor = new GroupDescriptor();
                // set the sort property name.
                // the sorting of the DataItemGroup could be done using
                // the GroupComparer property of the RadListView or by handling the Sorting event
                groupDescriptor.SortDescriptors.Add(new SortDescriptor("TipoDocumento", System.ComponentModel.ListSortDirection.Descending));

                // add the descriptor to the groups collection of the RadListView
                this.listViewDocumenti.GroupDescriptors.Add(groupDescriptor);
            }

            // Columns exist only after binding, so captions and order can be applied only from
            // this point.
            AggiornaTitolo();

            OrdinaLeColonne();

            // Checks again every rebuilt item whose document was in the saved list; matching uses
            // List.Contains on the bound objects.
            if (pMantieniSelezione)
            {
                foreach (var fornitoreSelezionato in this.listViewDocumenti.Items)
                {
                    if (fornitoreSelezionato.DataBoundItem is CDatiFattura && _listaSelezionati.Contains(fornitoreSelezionato.DataBoundItem as CDatiFattura))
                    {
                        fornitoreSelezionato.CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
                    }
                }
            }

            OrdinaPerNome();

            AggiornaTitolo();
        }


        /// <summary>
        /// Fetches Durc data for each distinct supplier in the document list, attaches the result
        /// to every document of that supplier, and enables the request button. The profile is
        /// looked up by the name passed to MostraForm; a null result only raises an error message,
        /// and the rest of the method still runs.
        /// </summary>
        private async Task ElaborazioneDurc()
        {
            var profilo = AppCaronte.Session.settings.lstProfili.Where(x => x.nome == this.nomeProfiloFatture).FirstOrDefault();


            if (profilo == null)
            {
                CUtility.CaronteMessageBox("Non è stato possibile identificare per quale profilo utente richiedere i Durc.", "Richiedi Durc", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (GestioneDurc)
            {
                CGestioneDurc gestoreDurc = new CGestioneDurc();
                // One CInfoFornitore is built per document from the supplier id and name, and
                // Distinct reduces them according to that class's equality.
                List<CInfoFornitore> distinctFornitori = lstFatture.Select(fattura => new CInfoFornitore(fattura.IdCedentePrestatore, fattura.RagSocCedentePrestatore)).Distinct().ToList();

                if (distinctFornitori.Count() > 0)
                {
                    // The remote lookup runs under the progress form and only when there is at
                    // least one supplier; the lookups by supplier id below read from the same
                    // gestoreDurc instance.
                    await FrmProgress.MostraForm("", "Richiesta info Durc..", formRef.getForm(), async () =>
                    {
                        return await gestoreDurc.RichiediInfoDurcAPI(distinctFornitori, profilo);
                    });
                }

                foreach (var item in lstFatture)
                {
                    // Documents whose lookup is not Corretto, or that return no data, keep their
                    // previous InfoDurc value.
                    var esito = gestoreDurc.getInfoDurc(item.IdCedentePrestatore);
                    if (esito.esito == EsitoOperazioneEnum.Corretto && esito.datoAggiuntivo != null)
                    {
                        item.InfoDurc = esito.datoAggiuntivo as CDurcFornitori;
                    }
                }
            }


            if (GestioneDurc && cmdRichiediDurc != null)
            {
                // Counts documents that have Durc info in any state other than daRichiedere or
                // inAttesa. For example, three documents with states inAttesa, another state and
                // no info give a count of 1, so the button is enabled.
                var numFiltrati = _listaDocumenti.Where(x => x.InfoDurc != null)
                                                 .Select(x => x.InfoDurc)
                                                 .Where(x => x.Stato != CStatoDurcFornitoreEnum.daRichiedere && x.Stato != CStatoDurcFornitoreEnum.inAttesa).Count();
                cmdRichiediDurc.Enabled = numFiltrati > 0;
            }
        }

        /// <summary>
        /// Moves the known columns to the front in this fixed order. The position counter advances
        /// only when a column is found, so a missing field leaves no gap: if InfoDurc is absent,
        /// the Pdf column goes to index 0.
        /// </summary>
        private void OrdinaLeColonne()
        {

            int ordine = 0;
            SpostaColonnaInPosizione("InfoDurc", ref ordine);
            SpostaColonnaInPosizione("PercorsoFilePdfScaricato", ref ordine);
            SpostaColonnaInPosizione("TipoDocumento", ref ordine);
            SpostaColonnaInPosizione("NumeroFattura", ref ordine);
            SpostaColonnaInPosizione("DataEmissione", ref ordine);
            SpostaColonnaInPosizione("RagSocCedentePrestatore", ref ordine);
            SpostaColonnaInPosizione("IdCedentePrestatore", ref ordine);
            SpostaColonnaInPosizione("RagSocCessionarioCommittente", ref ordine);
            SpostaColonnaInPosizione("Imponibile", ref ordine);
            SpostaColonnaInPosizione("Imposta", ref ordine);
            SpostaColonnaInPosizione("DataRicezione", ref ordine);
            SpostaColonnaInPosizione("SdiFile", ref ordine);
            SpostaColonnaInPosizione("PercorsoFileXmlScaricato", ref ordine);


        }

        /// <summary>
        /// When auto-insert is on, a single profile with no fiscal subjects triggers the Nuovo
        /// button automatically, but only if that button is visible and enabled.
        /// </summary>
        protected override void OnAfterShown()
        {
            if (this.AutoInserimentoSeVuoti)
            {
                if (cmdNuovo.Visible && cmdNuovo.Enabled && listaProfili.Count == 1 && listaProfili[0].GetListaSoggettiFiscali().Count == 0)
                {
                    cmdNuovo.PerformClick();
                }
            }
        }

        /// <summary>
        /// Funzione per filtrare gli elementi visualizzati in base al testo di ricerca.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool funzioneFiltroListView(ListViewDataItem item)
        {
            if (item.Value.ToString().ToLower().Contains(this.txtRicerca.Text.ToLower()))
            {
                return true;
            }
            return false;
        }




        /// <summary>
        /// Lets the user choose suppliers and sends Durc requests to them by PEC for the current
        /// profile. Unlike ElaborazioneDurc, this handler stops when no profile with the stored
        /// name is found.
        /// </summary>
        private async void CmdRichiediDurc_Click(object sender, EventArgs e)
        {
            var profilo = AppCaronte.Session.settings.lstProfili.Where(x => x.nome == this.nomeProfiloFatture).FirstOrDefault();

            if (profilo == null)
            {
                CUtility.CaronteMessageBox("Non è stato possibile identificare per quale profilo utente richiedere i Durc.", "Richiedi Durc", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Documents whose Durc state is daRichiedere or inAttesa are left out; the filter
            // reads InfoDurc.Stato directly, so every document in lstFatture needs InfoDurc to be
            // set.
            var filterValues = new List<CStatoDurcFornitoreEnum>()
            {
                {CStatoDurcFornitoreEnum.daRichiedere},
                {CStatoDurcFornitoreEnum.inAttesa }
            };
            // Groups by supplier id so each supplier appears once, using the name from the first
            // document of its group.
            var selezionabili = lstFatture
                .Where(x => !filterValues.Contains(x.InfoDurc.Stato))
                .GroupBy(x => x.IdCedentePrestatore)
                .Select(x => new CSelezionabileInElenco()
                {
                    Codice = x.First().IdCedentePrestatore,
                    Descrizione = x.First().RagSocCedentePrestatore
                })
                .ToList();

            List<CSelezionabileInElenco> scelta = new List<CSelezionabileInElenco>();

            using (UcSceltaElementi<CSelezionabileInElenco> formScegli = new UcSceltaElementi<CSelezionabileInElenco>(this.formRef, OperazioniDisponibiliEnum.nonDefinito, this))
            {
                scelta = await formScegli.MostraForm(formRef.getForm(), selezionabili, "Scegli fornitori per richiesta Durc", true, true);

                // Cancelling, or confirming with nothing chosen, ends the handler before any
                // request is sent.
                if (scelta == null || scelta.Count == 0)
                {
                    return;
                }
            }


            if (scelta != null && scelta.Count > 0)
            {
                // Requests cover every document of each chosen supplier, not only one document per
                // supplier.
                List<CDatiFattura> listaDaChiedere = lstFatture.Where(x => scelta.Select(y => y.Codice).Contains(x.IdCedentePrestatore)).ToList();

                // The confirmation lists at most ten chosen names. With 13 suppliers chosen, ten
                // names are shown and then "... e altri 3 fornitori".
                var numDistinctItems = scelta.Select(x => x.Descrizione).Count();
                int maxOnError = 10;
                var ellenco = string.Join("\n\r", scelta.Select(x => x.Descrizione).Take(maxOnError).ToList());

                if(numDistinctItems>maxOnError)
                {
                    ellenco += "\n\r... e altri " + (numDistinctItems - maxOnError).ToString() + " fornitori";
                }


                // Requests are sent only when the confirmation helper returns true; any other
                // answer does nothing.
                if (CUtility.CaronteMessageBox("Confermi l'invio delle richieste Durc per questi fornitori ?\n\r\n\r" + ellenco + "\n\r\n\rProcedere?", "Richiedi Durc", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == true)
                {
                    CGestioneDurc gestoreDurc = new CGestioneDurc();
                    var esito = await FrmProgress.MostraForm("", "Richiesta Durc tramite Pec..", formRef.getForm(), async () =>
                    {
                        return await gestoreDurc.inviaRichiestaDurcViaPEC(profilo, listaDaChiedere);
                    });

                    if (esito.esito == EsitoOperazioneEnum.Corretto)
                    {
                        CUtility.CaronteMessageBox("Richieste Durc inviate con successo.", "Richiedi Durc");
                    }
                    else
                    {
                        CUtility.CaronteMessageBox("Si è verificato un errore durante l'invio delle richieste Durc.", "Richiedi Durc", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        // When per-subject results exist, the overall result is relabelled as
                        // errors with no changes and shown in the results list before the view is
                        // refreshed.
                        if (esito.listaEsitiSoggetti.Count > 0)
                        {
                            esito.esito = EsitoOperazioneEnum.ConErroriNessunaModifica;
                            esito.descrizione = "Si sono verificati errori durante l'invio di uno o più Pec.";

                            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(this.formRef, OperazioniDisponibiliEnum.nonDefinito, this))
                            {
                                await frmMostraEsiti.MostraEsiti(esito, false, false, false);
                            }

                        }
                    }

                    //rinfresca griglia
                    await EffettuaDataBinding(true);
                }
            }
        }

        /// <summary>
        /// Offers every supplier found in the documents, then opens the Durc file of the first
        /// chosen supplier with the program associated with its file type. On failure, the result
        /// object itself is passed to the message helper.
        /// </summary>
        private async void cmdDownloadDurc_Click(object sender, EventArgs e)
        {
            var profilo = AppCaronte.Session.settings.lstProfili.Where(x => x.nome == this.nomeProfiloFatture).FirstOrDefault();
            if (profilo == null)
            {
                CUtility.CaronteMessageBox("Non è stato possibile identificare per quale profilo utente richiedere i Durc.", "Richiedi Durc", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Same supplier grouping as the request button, but with no Durc state filter, so
            // suppliers with no Durc info are offered too.
            var selezionabili = lstFatture.GroupBy(x=>x.IdCedentePrestatore).Select(x => new CSelezionabileInElenco()
            {
                Codice = x.First().IdCedentePrestatore,
                Descrizione = x.First().RagSocCedentePrestatore
            }).ToList();


            List<CSelezionabileInElenco> scelta = new List<CSelezionabileInElenco>();

            using (UcSceltaElementi<CSelezionabileInElenco> formScegli = new UcSceltaElementi<CSelezionabileInElenco>(this.formRef, OperazioniDisponibiliEnum.nonDefinito, this))
            {
                scelta = await formScegli.MostraForm(formRef.getForm(), selezionabili, "Scegli il fornitore del quale scaricare il durc", false, true);

                if (scelta == null || scelta.Count == 0)
                {
                    return;
                }
            }

         
            if (scelta!=null && scelta.Count()>0)
            {
                CGestioneDurc gestoreDurc = new CGestioneDurc();
                // Only the first entry of the choice is used, even if more than one comes back.
                var esito = gestoreDurc.GetFileDurc(scelta[0].Codice);

                if (esito.esito == EsitoOperazioneEnum.Corretto)
                {
                    CUtility.ApriFileConProgrammaAssociato(esito.datoAggiuntivo as string);
                }
                else
                {
                    CUtility.CaronteMessageBox(esito,300,false);
                }
            }
        }

        /// <summary>
        /// The paired calls do nothing else; they refresh the list view so the filter predicate
        /// runs again.
        /// </summary>
        private void TxtRicerca_TextChanged(object sender, EventArgs e)
        {
            this.listViewDocumenti.BeginUpdate();
            this.listViewDocumenti.EndUpdate();

        }

        /// <summary>
        /// Rebinding with the selection kept, so toggling the checkbox does not lose the documents
        /// already checked.
        /// </summary>
        private async void ChkMostraAncheSenzaLic_CheckedChanged(object sender, EventArgs e)
        {
            await EffettuaDataBinding(true);
        }




        /// <summary>
        /// Imposta la visualizzazione della ListView in base alle scelte dell'utente.
        /// </summary>
        private void ConfiguraListView()
        {
            // Details view with full-row selection; checkboxes appear only when selection is
            // enabled, and otherwise the show-all checkbox is disabled too.
            listViewDocumenti.ViewType = ListViewType.DetailsView;
            listViewDocumenti.FullRowSelect = true;
            listViewDocumenti.ShowCheckBoxes = false;

            if (AttivaSelezione)
            {
                listViewDocumenti.ShowCheckBoxes = true;
            }
            else
            {
                this.chkMostraTutti.Enabled = false;
            }

            // Single-row selection is kept only when SceltaUnicoElemento is true.
            listViewDocumenti.MultiSelect = false;

            if (!SceltaUnicoElemento)
            {
                
                listViewDocumenti.MultiSelect = true;
                
            }

            // The filter predicate is evaluated each time the list view refreshes, which is how
            // the search box takes effect.
            listViewDocumenti.ListViewElement.DataView.Filter = new Predicate<ListViewDataItem>(this.funzioneFiltroListView);
            // These handlers are attached every time this method runs; MostraForm calls it once
            // per display.
            listViewDocumenti.ColumnCreating += ListViewDocumenti_ColumnCreating;
            listViewDocumenti.CellFormatting += ListViewDocumenti_CellFormatting;
            listViewDocumenti.ItemCheckedChanging += ListViewDocumenti_ItemCheckedChanging;
            listViewDocumenti.CellCreating += ListViewDocumenti_CellCreating;

            listViewDocumenti.EnableColumnSort = true;
            listViewDocumenti.EnableSorting = true;
            listViewDocumenti.EnableFiltering = true;

            listViewDocumenti.ItemMouseDoubleClick += this.ListViewDocumenti_ItemMouseDoubleClick;
            

        }

        /// <summary>
        /// Chooses the visual cell per column. The Pdf column gets the cell with a button only when
        /// the row's document has a PDF path, and otherwise keeps the default cell; every other
        /// column gets a RegularCell. Each custom element's IsCompatible limits which column it can
        /// be reused for when the list view recycles cells.
        /// </summary>
        private void ListViewDocumenti_CellCreating(object sender, ListViewCellElementCreatingEventArgs e)
        {
            DetailListViewDataCellElement cell = e.CellElement as DetailListViewDataCellElement;

            if (cell != null && cell.Data.Name == "PercorsoFilePdfScaricato")
            {
                // The row's bound item is cast to CDatiFattura and used without a null check, so
                // the Pdf column expects every row to hold one.
                if (!string.IsNullOrEmpty((cell.Row.DataBoundItem as CDatiFattura).PercorsoFilePdfScaricato))
                {
                    e.CellElement = new CustomDetailListViewDataCellElement(cell.RowElement, (e.CellElement as DetailListViewCellElement).Data);
                }
            }
            else if (cell != null && cell.Data.Name != "PercorsoFilePdfScaricato")
            {
                e.CellElement = new RegularCell(cell.RowElement, (e.CellElement as DetailListViewCellElement).Data);
            }

        }

        /// <summary>
        /// A double click flips the item's check state and also opens the file explorer on the
        /// document's XML path.
        /// </summary>
        private void ListViewDocumenti_ItemMouseDoubleClick(object sender, ListViewItemEventArgs e)
        {
            e.Item.CheckState = e.Item.CheckState == Telerik.WinControls.Enumerations.ToggleState.On ? Telerik.WinControls.Enumerations.ToggleState.Off : Telerik.WinControls.Enumerations.ToggleState.On;

            CDatiFattura fattura = (e.Item.DataBoundItem as CDatiFattura);

            if (fattura != null)
            {
                CUtility.ApriEsploraRisorseSuFile(fattura.PercorsoFileXmlScaricato, true);
            }
        }

        #region "Gestori eventi listview"

        private void ListViewDocumenti_ItemCheckedChanging(object sender, ListViewItemCancelEventArgs e)
        {
        }

        /// <summary>
        /// Sets the caption and width for each known document field; any other property of the
        /// bound type becomes a hidden column. Column order is set separately by OrdinaLeColonne
        /// after binding.
        /// </summary>
        private void ListViewDocumenti_ColumnCreating(object sender, ListViewColumnCreatingEventArgs e)
        {

            if (e.Column.FieldName == "InfoDurc")
            {
                e.Column.HeaderText = "Stato Durc";
                e.Column.Width = 100;

            }
            else if (e.Column.FieldName == "PercorsoFilePdfScaricato")
            {
                e.Column.HeaderText = "Pdf";
                e.Column.Width = 70;

            }
            else if (e.Column.FieldName == "TipoDocumento")
            {
                e.Column.HeaderText = "Tipo documento";
                e.Column.Width = 80;

            }
            else if (e.Column.FieldName == "NumeroFattura")
            {
                e.Column.HeaderText = "Numero documento";
                e.Column.Width = 100;

            }
            else if (e.Column.FieldName == "DataEmissione")
            {
                e.Column.HeaderText = "Data emissione";
                e.Column.Width = 117;

            }
            else if (e.Column.FieldName == "RagSocCedentePrestatore")
            {
                e.Column.HeaderText = "Cedente / Prestatore";
                e.Column.Width = 270;

            }
            else if (e.Column.FieldName == "IdCedentePrestatore")
            {
                e.Column.HeaderText = "Id cedente / prestatore";
                e.Column.Width = 120;

            }
            else if (e.Column.FieldName == "RagSocCessionarioCommittente")
            {
                e.Column.HeaderText = "Cessionario / Committente";
                e.Column.Width = 200;

            }
            else if (e.Column.FieldName == "Imponibile")
            {
                e.Column.HeaderText = "Imponibile";
                e.Column.Width = 91;

            }
            else if (e.Column.FieldName == "Imposta")
            {
                e.Column.HeaderText = "Imposta";
                e.Column.Width = 91;

            }
            else if (e.Column.FieldName == "DataRicezione")
            {
                e.Column.HeaderText = "Data ricezione";
                e.Column.Width = 110;

            }
            else if (e.Column.FieldName == "SdiFile")
            {
                e.Column.HeaderText = "Sdi file";
                e.Column.Width = 106;

            }
            else if (e.Column.FieldName == "PercorsoFileXmlScaricato")
            {
                e.Column.HeaderText = "Percorso file xml";
                e.Column.Width = 400;

            }
            else
            {
                e.Column.Visible = false;
            }
        }

        /// <summary>
        /// Blanks empty dates. DataRicezione is compared as formatted cell text against the default
        /// date's text, while DataEmissione is compared as a value with DateTime.MinValue and
        /// otherwise shown as day/month/four-digit year with no time part.
        /// </summary>
        private void ListViewDocumenti_CellFormatting(object sender, ListViewCellFormattingEventArgs e)
        {
            DetailListViewDataCellElement cell = e.CellElement as DetailListViewDataCellElement;
            if (cell != null)
            {
                CDatiFattura item = cell.Row.DataBoundItem as CDatiFattura;
                if (item == null)
                {
                    return;
                }

                if (cell.Data.FieldName == "DataRicezione")
                {
                    if (cell.Text == "01/01/0001 00:00:00")
                    {
                        cell.Text = "";
                    }

                }
                else if (cell.Data.FieldName == "DataEmissione")
                {

                    if (item.DataEmissione == DateTime.MinValue)
                    {
                        cell.Text = "";
                    }
                    else
                    {
                        cell.Text = item.DataEmissione.ToString("dd/MM/yyyy");
                    }

                }

            }
        }


        #endregion


        /// <summary>
        /// Blocks closing with OK when selection is enabled, auto-insert is off and nothing is
        /// checked; in every other case it returns true.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {

            int quantiSelezionati = listViewDocumenti.CheckedItems.Count;

            if (AttivaSelezione && this.AutoInserimentoSeVuoti == false && quantiSelezionati == 0)
            {
                CUtility.CaronteMessageBox("Seleziona almeno un documento per il quale eseguire l'operazione.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        #region ButtonClick

        /// <summary>
        /// Clears the verification flag before validating, so a caller can tell a close from a
        /// verification.
        /// </summary>
        private async void cmdSalva_Click(object sender, EventArgs e)
        {
            MostraBottoneVerifica = false;
            if (Validazione())
            {
                await ChiudiOK();
            }
        }



        private async void cmdAnnulla_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();

        }

        /// <summary>
        /// The button's Tag holds the last select-all state. The first click turns null into false
        /// and then true, so it checks every item; the next click unchecks them all.
        /// </summary>
        private void CmdSelTutti_Click(object sender, EventArgs e)
        {
            if (cmdSelTutti.Tag == null)
            {
                cmdSelTutti.Tag = false;
            }
            cmdSelTutti.Tag = !(bool)cmdSelTutti.Tag;

            SelezionaDeselezionaTutti((bool)cmdSelTutti.Tag);
        }

        /// <summary>
        /// Seleziona o deseleziona tutti i checkbox.
        /// </summary>
        /// <param name="pSeleziona"></param>
        public void SelezionaDeselezionaTutti(bool pSeleziona)
        {
            // Clears the saved selection so that a later rebind restores only what the list view
            // itself shows as checked.
            _listaSelezionati.Clear();

            if (pSeleziona)
            {
                listViewDocumenti.CheckAllItems();
            }
            else
            {
                listViewDocumenti.UncheckAllItems();
            }
        }

        #endregion


        private void OrdinaPerNome()
        {

        }

        /// <summary>
        /// Imposta il testo della finestra.
        /// </summary>
        /// <param name="pTitolo"></param>
        private void ImpostaTitolo(string pTitolo)
        {
            Titolo = pTitolo;
            this.Text = Titolo;
            this.lblTitolo.Text = this.Text;
            AggiornaTitolo();
        }

        /// <summary>
        /// With 12 items, the title "Elenco documenti" becomes "Elenco documenti (12)". With no
        /// items, the text is left as it was.
        /// </summary>
        private void AggiornaTitolo()
        {
            int itemCount = listViewDocumenti.Items.Count;

            if (itemCount > 0)
            {
                this.Text = Titolo + " (" + itemCount + ")";
                this.lblTitolo.Text = this.Text;
            }
        }


        #region "Gestione toolbar"

        private void cmdNuovo_Click(object sender, EventArgs e)
        {

        }


        private async void cmdElimina_Click(object sender, EventArgs e)
        {

            await Task.CompletedTask;
        }

        private void cmdIncollaDaExcel_Click(object sender, EventArgs e)
        {
           
        }

        #endregion

        /// <summary>
        /// Like cmdSalva_Click, but it sets MostraBottoneVerifica to true so the caller knows the
        /// view closed through Verifica.
        /// </summary>
        private async void cmdVerifica_Click(object sender, EventArgs e)
        {
            MostraBottoneVerifica = true;
            if (Validazione())
            {
                await ChiudiOK();
            }
        }

        /// <summary>
        /// Funzione utile per popolare dimensioni elementi che siano colonne o altro in radcontrols.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dimensioniColonneToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (!CIstanzaScraping.modalitaDebug)
            {
                return;
            }

            string codice = "";

            foreach (var item in this.listViewDocumenti.Columns)
            {
                codice += $"{this.listViewDocumenti.Name}.Columns.Add(\"{item.HeaderText}\",{item.Width},HorizontalAlignment.Left);\n\r";
            }


            CUtility.CaronteMessageBox(codice, "Melreren dimensioni colonne");
        }

        /// <summary>
        /// Opens the PDF of the current item with its associated program, or warns when the
        /// document has no PDF path. CurrentItem is read without a null check.
        /// </summary>
        private void apriPdfToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var itemSelezionato = this.listViewDocumenti.CurrentItem.DataBoundItem;

            CDatiFattura fattura = itemSelezionato as CDatiFattura;

            if (fattura != null)
            {
                if (String.IsNullOrEmpty(fattura.PercorsoFilePdfScaricato))
                {
                    CUtility.CaronteMessageBox("Il file pdf non è presente", "Apri pdf", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    CUtility.ApriFileConProgrammaAssociato(fattura.PercorsoFilePdfScaricato);
                }

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Moves the column bound to the given field to the position in pOrdine and advances the
        /// counter; an unknown field leaves both the columns and the counter unchanged.
        /// </summary>
        void SpostaColonnaInPosizione(string pNomeCampo,ref int pOrdine)
        {
            ListViewDetailColumn colonna = null;
            colonna = this.listViewDocumenti.Columns.Where(c => c.FieldName == pNomeCampo).FirstOrDefault();
            if (colonna != null)
            {
                this.listViewDocumenti.Columns.Move(this.listViewDocumenti.Columns.IndexOf(colonna), pOrdine);
                pOrdine++;
            }



        }

        /// <summary>
        /// Cell for the Pdf column that adds a button element next to the default content. Because
        /// the list view reuses cell elements for other rows, Synchronize refreshes the button's
        /// caption and click handler for the row currently shown.
        /// </summary>
        public class CustomDetailListViewDataCellElement : DetailListViewDataCellElement
        {
            RadButtonElement button;
            EventHandler _operazioneEventHandler;

            public CustomDetailListViewDataCellElement(DetailListViewVisualItem owner, ListViewDetailColumn column)
                : base(owner, column)
            {

            }
            protected override void CreateChildElements()
            {
                base.CreateChildElements();
                button = new RadButtonElement();
                this.Children.Add(button);
            }

            /// <summary>
            /// Returns the header cell type, so the theme styles this cell the same way it styles
            /// header cells; RegularCell does the same.
            /// </summary>
            protected override Type ThemeEffectiveType
            {
                get
                {
                    return typeof(DetailListViewHeaderCellElement);
                }
            }

            public override void Synchronize()
            {
                base.Synchronize();

                // The cell text is always cleared, so only the button caption is visible in this
                // column.
                this.Text = "";
                if (this.Row == null)
                {
                    return;
                }

                // The bound item is used without a null check, so every row that reaches this cell
                // must hold a CDatiFattura.
                CDatiFattura fattura = (this.Row.DataBoundItem as CDatiFattura);

                if (!String.IsNullOrEmpty(fattura.PercorsoFilePdfScaricato))
                {
                    button.Text = "Pdf...";
                    button.Image = null;

                    // Removing the stored handler before adding a new one keeps a single Click
                    // handler, bound to the document of the row now shown, even after the element
                    // is reused.
                    AssegnaRimuoviEventHandler(false, fattura);
                    AssegnaRimuoviEventHandler(true, fattura);
                }
                else
                {
                    button.Text = "";
                    // With no PDF, the button is left with no caption and no handler, so clicking
                    // it does nothing.
                    AssegnaRimuoviEventHandler(false, fattura);
                }



            }

            /// <summary>
            /// Only the last handler is kept in _operazioneEventHandler, so a removal detaches only
            /// the handler added most recently. Removing while the field is still null leaves the
            /// event unchanged.
            /// </summary>
            private void AssegnaRimuoviEventHandler(bool assegna, CDatiFattura pFattura)
            {
                if (assegna)
                {
                    button.Click += _operazioneEventHandler = (object sender, EventArgs e) => { operazione_Click(sender, e, pFattura); };
                }
                else
                {
                    button.Click -= _operazioneEventHandler;
                }
            }

            private async void operazione_Click(object sender, EventArgs e, CDatiFattura pFattura)
            {

                await Task.CompletedTask;
                CUtility.ApriFileConProgrammaAssociato(pFattura.PercorsoFilePdfScaricato);


            }

            /// <summary>
            /// Restricts reuse of this element to the Pdf column; everything else goes through the
            /// base check.
            /// </summary>
            public override bool IsCompatible(ListViewDetailColumn data, object context)
            {
                if (data.Name != "PercorsoFilePdfScaricato")
                {
                    return false;
                }

                return base.IsCompatible(data, context);
            }


        }

        /// <summary>
        /// Plain cell used for every column except Pdf; its IsCompatible is the reverse of the
        /// custom cell's, so the two kinds of element are never swapped during recycling.
        /// </summary>
        public class RegularCell : DetailListViewDataCellElement
        {
            public RegularCell(DetailListViewVisualItem owner, ListViewDetailColumn column)
            : base(owner, column)
            {

            }
            protected override Type ThemeEffectiveType
            {
                get
                {
                    return typeof(DetailListViewHeaderCellElement);
                }
            }

            public override bool IsCompatible(ListViewDetailColumn data, object context)
            {
                if (data.Name != "PercorsoFilePdfScaricato")
                {
                    return true;
                }

                return false;
            }


        }

    }
}
