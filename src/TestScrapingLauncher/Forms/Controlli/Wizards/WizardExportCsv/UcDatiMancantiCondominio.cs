/*
 * Collects the missing data of a condominium for the CSV export wizard: code, name, fiscal code,
 * address, comune, CAP, province and a grid of bank coordinates. The constructor builds the
 * layout, adds the grid columns and handlers, and hooks a comune lookup that fills the hidden
 * cadastral code, CAP and province when focus leaves the comune box. EffettuaBinding binds the
 * boxes to StatoWizard.Condominio and the grid to its CoordinateBancarie list, whose rows are
 * checked on insert and whose Predefinito flags are adjusted after validation. PossoAndareAvanti
 * moves to pagOpzioniVarie only when Validazione passes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles;
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    public partial class UcDatiMancantiCondominio : UcWizardPageBase, IWizardStepPage
    {
        public UcDatiMancantiCondominio()
        {
            // Must run before the next two calls, which use grdIban and the text boxes that
            // InitializeComponent creates.
            InitializeComponent();
            ConfiguraGrid();
            GestioneCampiComune();
        }


        /// <summary>
        /// Derives the cadastral code, CAP and province from the typed comune name; province and
        /// cadastral code are disabled so only the lookup fills them.
        /// </summary>
        private void GestioneCampiComune()
        {
        

            txtNomeComune.Leave += (sender, e) =>
            {
                var nomeComune = txtNomeComune.Text.Trim();
                // An emptied name also clears the derived fields, so values left from an earlier
                // comune cannot pass validation.
                if (string.IsNullOrEmpty(nomeComune))
                {
                    txtCodiceCatastaleComune.Text = string.Empty;
                    txtCAP.Text = string.Empty;
                    txtProvincia.Text = string.Empty;
                    return;
                }
               

                // A null or empty result is taken to mean the name matched no comune.
                var codiceCatastale = CIstanzaScraping.OttieniCodiceCatastaleDaNome(nomeComune);
                if (string.IsNullOrEmpty(codiceCatastale))
                {
                    // The name is cleared too, so the name/cadastral-code check in Validazione
                    // fails until a valid comune is entered.
                    CUtility.CaronteMessageBox("Il comune specificato non è stato trovato nell'elenco dei comuni italiani.", "Comune non trovato", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtCodiceCatastaleComune.Text = string.Empty;
                    txtCAP.Text = string.Empty;
                    txtProvincia.Text = string.Empty;
                    txtNomeComune.Text = string.Empty;
                    return;
                }

                var comuneItalia = CIstanzaScraping.getComuneDaCodiceCatastale(codiceCatastale);
                
                




                txtCodiceCatastaleComune.Text = codiceCatastale;
                // A comune with several postal codes gets the first one in its list; an empty list
                // gives an empty CAP, which Validazione then reports.
                txtCAP.Text = comuneItalia.cap.Count>0? comuneItalia.cap[0] : "";
                txtProvincia.Text = comuneItalia.sigla;
                // The typed text is replaced by the name the lookup returns.
                txtNomeComune.Text = comuneItalia.nome;
                
            };
           // CAP stays editable, so the user can change the suggested first code.
           txtCAP.Enabled = true; ;
           txtProvincia.Enabled = false;
           txtCodiceCatastaleComune.Enabled = false;
        }




        /// <summary>
        /// Null when WizardEngine is null or not a CWizardEngine&lt;CStatoExportCsv&gt;;
        /// Validazione and EffettuaBinding read Condominio from it without a null check.
        /// </summary>
        private CStatoExportCsv StatoWizard => (WizardEngine as CWizardEngine<CStatoExportCsv>)?.Stato;


        /// <summary>
        /// Validation is synchronous; awaiting the completed task only lets the method satisfy the
        /// async signature.
        /// </summary>
        public override async Task<CEsitoOperazione<CWizardNextPageResult>> PossoAndareAvanti()
        {
            await Task.CompletedTask;
            if (Validazione() == false)
            {
                return WizardEngine.ErroreProcedi(WizardEngine.cTestoErroreValidazioneDefault);
            }
            return WizardEngine.OkProcediVersoPagina(CWizardExportCsv.pagOpzioniVarie);
        }



        /// <summary>
        /// Controls are registered and old errors reset before any SetError, so errors from an
        /// earlier run do not carry over.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            validatore.Inizializza();

            // Aggiungiamo solo i campi obbligatori
            validatore.AggiungiControllo(txtCodice);
            validatore.AggiungiControllo(txtNome);
            validatore.AggiungiControllo(txtCF);
            // The hidden cadastral-code box is registered, but its missing value is reported on
            // txtNomeComune below.
            validatore.AggiungiControllo(txtCodiceCatastaleComune);
            validatore.AggiungiControllo(txtIndirizzo);
            validatore.AggiungiControllo(txtCivico);
            validatore.AggiungiControllo(txtCAP);
            validatore.AggiungiControllo(txtProvincia);
            validatore.AggiungiControllo(grdIban);
            validatore.ResettaStatoErrori();

            // Controlli dati obbligatori
            if (string.IsNullOrEmpty(txtCodice.Text.Trim()))
            {
                validatore.SetError(txtCodice, "Specificare un codice.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }

            if (string.IsNullOrEmpty(txtNome.Text.Trim()))
            {
                validatore.SetError(txtNome, "Specificare un nome.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }
            if (string.IsNullOrEmpty(txtCF.Text.Trim()))
            {
                validatore.SetError(txtCF, "Specificare un codice fiscale.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }
            else
            {
                // Runs only when the box is not blank; the formal check receives the untrimmed
                // text.
                var cf = CUtility.VerificaFormaleCfPiva(txtCF.Text, true);
                if (!cf.IsOk)
                {
                    validatore.SetError(txtCF, "Il codice fiscale non è formalmente corretto.",
                        EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
                }
            }
            // A comune counts as set only when both the name and the code filled by the lookup are
            // present.
            if (string.IsNullOrEmpty(txtNomeComune.Text.Trim()) || string.IsNullOrEmpty(txtCodiceCatastaleComune.Text.Trim()))
            {
                validatore.SetError(txtNomeComune, "Specificare un comune.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }
            if (string.IsNullOrEmpty(txtIndirizzo.Text.Trim()))
            {
                validatore.SetError(txtIndirizzo, "Specificare un indirizzo.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }
            if (string.IsNullOrEmpty(txtCivico.Text.Trim()))
            {
                validatore.SetError(txtCivico, "Specificare un civico.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }
            if (string.IsNullOrEmpty(txtCAP.Text.Trim()))
            {
                validatore.SetError(txtCAP, "Specificare un CAP.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }
            if (string.IsNullOrEmpty(txtProvincia.Text.Trim()))
            {
                validatore.SetError(txtProvincia, "Specificare una provincia.",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }
            // Validazione coordinate bancarie (almeno una)
            if (StatoWizard.Condominio.CoordinateBancarie.Count == 0)
            {
                validatore.SetError(grdIban, "Inserire almeno una coordinata bancaria",
                    EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti);
            }

            //validazioni finali campi obbligatori
            if (validatore.StatoErrore == EsitoOperazioneEnum.ErroreDatiObbligatoriMancanti)
            {
                validatore.MostraErrori_New(cmdAvanti);
                return false;
            }

            // Se non ci sono errori obbligatori, procedi con la validazione standard
            return base.Validazione(pSpostaInMultitab);
        }

        /// <summary>
        /// ImpostaBindingSource runs before CreaBindings; with OnPropertyChanged every keystroke is
        /// written straight to the named property of the condominium.
        /// </summary>
        protected override void EffettuaBinding()
        {
            var condominio = StatoWizard.Condominio;
            txtCodiceCatastaleComune.Visible = false;
            ImpostaBindingSource(condominio);

            // Binding semplice senza validazioni custom
            CreaBindings(
                (txtCodice, "Text", "codice", DataSourceUpdateMode.OnPropertyChanged),
                (txtNome, "Text", "nome", DataSourceUpdateMode.OnPropertyChanged),
                (txtCF, "Text", "c_fisc", DataSourceUpdateMode.OnPropertyChanged),
                (txtNomeComune, "Text", "comune", DataSourceUpdateMode.OnPropertyChanged),
                (txtCodiceCatastaleComune, "Text", "codice_catastale_comune", DataSourceUpdateMode.OnPropertyChanged),
                (txtCAP, "Text", "cap", DataSourceUpdateMode.OnPropertyChanged),
                (txtProvincia, "Text", "sigla_provincia", DataSourceUpdateMode.OnPropertyChanged),
                (txtIndirizzo, "Text", "indirizzo", DataSourceUpdateMode.OnPropertyChanged),
                (txtCivico, "Text", "civico", DataSourceUpdateMode.OnPropertyChanged));

            // BindingList wraps the given list instead of copying it, so grid inserts and edits
            // change Condominio.CoordinateBancarie; the grid handlers cast DataSource back to this
            // type.
            var ibanList = new BindingList<CCoordinateBancarieCSV>(StatoWizard.Condominio.CoordinateBancarie);
            grdIban.DataSource = ibanList;
        }

        public override async Task OnEnterPageAsync()
        {
            await base.OnEnterPageAsync();
        }

        /// <summary>
        /// The column names are the keys the row handlers use in Cells[...]; the Predefinito check
        /// column holds the default-account flag.
        /// </summary>
        private void ConfiguraGrid()
        {
            grdIban.EnableGrouping = false;
            grdIban.AutoSizeRows = true;
            grdIban.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;

            ////impostazione elementi al grid
            Telerik.WinControls.UI.GridViewTextBoxColumn txtCol;
            Telerik.WinControls.UI.GridViewCheckBoxColumn chkCol;

            // Colonna iban
            txtCol = new Telerik.WinControls.UI.GridViewTextBoxColumn("Iban");
            txtCol.HeaderText = "Iban (*)";
            txtCol.Width = 150;
            txtCol.AutoSizeMode = Telerik.WinControls.UI.BestFitColumnMode.AllCells;
            grdIban.Columns.Add(txtCol);

            // Colonna sia
            txtCol = new Telerik.WinControls.UI.GridViewTextBoxColumn("Sia");
            txtCol.HeaderText = "Sia";
            txtCol.Width = 100;
            txtCol.AutoSizeMode = Telerik.WinControls.UI.BestFitColumnMode.AllCells;
            grdIban.Columns.Add(txtCol);

            // Colonna cuc
            txtCol = new Telerik.WinControls.UI.GridViewTextBoxColumn("Cuc");
            txtCol.HeaderText = "Cuc";
            txtCol.Width = 100;
            txtCol.AutoSizeMode = Telerik.WinControls.UI.BestFitColumnMode.AllCells;
            grdIban.Columns.Add(txtCol);

            // Colonna Swift
            txtCol = new Telerik.WinControls.UI.GridViewTextBoxColumn("Swift");
            txtCol.HeaderText = "Swift";
            txtCol.Width = 100;
            txtCol.AutoSizeMode = Telerik.WinControls.UI.BestFitColumnMode.AllCells;
            grdIban.Columns.Add(txtCol);

            // Colonna Predefinito
            chkCol = new Telerik.WinControls.UI.GridViewCheckBoxColumn("Predefinito");
            chkCol.HeaderText = "Predefinito";
            chkCol.Width = 70;
            chkCol.AutoSizeMode = Telerik.WinControls.UI.BestFitColumnMode.AllCells;
            grdIban.Columns.Add(chkCol);
            
            // Attached once, from the constructor; the validating handler has no body.
            grdIban.RowValidating += GrdIban_RowValidating;
            grdIban.RowValidated += GrdIban_RowValidated;
            grdIban.UserAddingRow += GrdIban_UserAddingRow;

        }

        /// <summary>
        /// Runs the checks in order (missing IBAN, spaces removed, formal validity, duplicate);
        /// each failure cancels the event, shows a message and cancels the pending new row.
        /// </summary>
        private void GrdIban_UserAddingRow(object sender, Telerik.WinControls.UI.GridViewRowCancelEventArgs e)
        {
            var newRow = e.Rows[0] as Telerik.WinControls.UI.GridViewNewRowInfo;

            if (newRow.Cells["Iban"].Value == null)
            {
                e.Cancel = true;
                grdIban.MasterView.TableAddNewRow.CancelAddNewRow();
                CUtility.CaronteMessageBox("L'iban è obbligatorio", "Errore inserimento", MessageBoxButtons.OK, MessageBoxIcon.Error);
                grdIban.MasterView.TableAddNewRow.CancelAddNewRow();
                return;
            }
            // The cleaned value is written back into the cell, so an IBAN typed in space-separated
            // groups is stored without spaces and checked in that form.
            var ibanRemove = CUtility.RimuoviSpazi(newRow.Cells["Iban"].Value as string);
            newRow.Cells["Iban"].Value = ibanRemove;
            if (!CUtility.IbanValido(ibanRemove))
            {
                e.Cancel = true;
                CUtility.CaronteMessageBox("L'iban non è formalmente valido","Errore inserimento",MessageBoxButtons.OK,MessageBoxIcon.Error);
                grdIban.MasterView.TableAddNewRow.CancelAddNewRow();
                return;
            }

            // Verifica iban duplicato
            var ibanList = grdIban.DataSource as BindingList<CCoordinateBancarieCSV>;
            // When the grid is not yet bound to the list, the duplicate check is skipped.
            if (!string.IsNullOrWhiteSpace(ibanRemove) && ibanList != null)
            {
                // Controlla se ci sono già righe valide con questo IBAN (escludendo la riga corrente)
                var currentRowItem = newRow.DataBoundItem as CCoordinateBancarieCSV;

                // Matching trims and ignores case, so the same IBAN typed in lowercase counts as a
                // duplicate.
                var ibanDuplicato = ibanList
                    .Where(x => x != currentRowItem) // Escludi la riga corrente
                    .Any(x => string.Equals(x.Iban?.Trim(), ibanRemove.Trim(),
                        StringComparison.OrdinalIgnoreCase));

                if (ibanDuplicato)
                {
                    e.Cancel = true;
                    CUtility.CaronteMessageBox("L'iban è già presente nell'elenco",
                        "Errore inserimento", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    grdIban.MasterView.TableAddNewRow.CancelAddNewRow();
                    return;
                }
            }

        }


        /// <summary>
        /// Adjusts the Predefinito flags after a row is validated, so a lone account is the default
        /// and two defaults are reduced.
        /// </summary>
        private void GrdIban_RowValidated(object sender, Telerik.WinControls.UI.RowValidatedEventArgs e)
        {
            string iban = e.Row.Cells["Iban"].Value as string;
            var ibanList = grdIban.DataSource as BindingList<CCoordinateBancarieCSV>;

            //prima riga predefinito sempre a true se unico
            if (ibanList == null || ibanList.Count == 0)
            {
                e.Row.Cells["Predefinito"].Value = true;
                return;
            }

            // A single account is forced to be the default, even if the user unchecked it.
            if (ibanList.Count == 1)
            {

                if (!ibanList[0].Predefinito)
                {
                    // Forza il valore a true se è l'unico
                    ibanList[0].Predefinito = true;

                }
                return;

            }

            // Example: accounts A and B both flagged and B just validated, so A is unflagged and B
            // stays. With no flags set, nothing changes here. This comparison is exact, unlike the
            // trimmed case-insensitive duplicate check.
            var predefinitiAttivi = ibanList.Where(x => x.Predefinito).ToList();
            if (predefinitiAttivi.Count > 1)
            {
                // Disattiva tutti tranne quello appena validato            
                foreach (var obj in predefinitiAttivi)
                {
                    if (obj.Iban != iban)
                        obj.Predefinito = false;
                }
            }




            // Flags were changed on the bound objects directly, so the grid is told to redraw to
            // show them.
            grdIban.TableElement.Update(Telerik.WinControls.UI.GridUINotifyAction.ColumnsChanged);


        }

        private void GrdIban_RowValidating(object sender, Telerik.WinControls.UI.RowValidatingEventArgs e)
        {

        }
    }
}
