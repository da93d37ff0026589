/*
 * Lets the user check the DURC of a supplier, identified by a codice fiscale or partita IVA, on
 * behalf of a condominium picked from the profile passed to MostraForm, which opens the form as a
 * modal dialog. When the form is shown, the combo is bound to that profile's condominiums. The
 * Verifica button validates both inputs, asks CGestioneDurc for fresh data behind a progress form,
 * then reads the stored result and prints its summary. A record whose state is not VALIDO leads to
 * an offer to request the DURC by PEC, while a VALIDO one is kept in the download button's Tag and
 * enables that button. Editing either input clears the Tag, so a download refers to the inputs
 * last checked.
 */
using SolteDex;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;

namespace TestScrapingLauncher
{
    public partial class FrmChiediDurc : System.Windows.Forms.Form
    {
        private CValidatoreControlli validatore;
        /// <summary>
        /// Assigned in MostraForm before the dialog opens; while it is null,
        /// AggiornaBindingComboCondomini leaves the combo unbound.
        /// </summary>
        CConfigurazioneProfiloCaronte profilo;
        FrmIniziale formRef;
        private OperazioniDisponibiliEnum operazione { get; set; }
        /// <summary>
        /// Enter triggers cmdOK. Because cmdOK carries DialogResult.OK, a click sets the form's
        /// result to OK before cmdOK_Click runs. That handler may replace it with Abort, which
        /// FrmChiediDurc_FormClosing turns into a refusal to close.
        /// </summary>
        public FrmChiediDurc(FrmIniziale pFrmLancio)
        {
            InitializeComponent();
            formRef = pFrmLancio;
            AcceptButton = cmdOK;
            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.Click += cmdOK_Click;
            cmdAnnulla.Click += cmdAnnulla_Click;
            FormClosing += FrmChiediDurc_FormClosing;
            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
            Shown += FrmChiediDurc_Shown;
            validatore = new Forms.Controlli.CValidatoreControlli(this);
            var tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);
            txtCFPiva.TextChanged += TxtCFPiva_TextChanged;
            cmbCondominio.SelectedValueChanged += CmbCondominio_SelectedValueChanged;     


        }

        /// <summary>
        /// A change of condominium invalidates the last check: the download button is disabled and
        /// the DURC kept in its Tag is dropped, so cmdDownloadDurc_Click does nothing until
        /// Verifica succeeds again.
        /// </summary>
        private void CmbCondominio_SelectedValueChanged(object sender, EventArgs e)
        {
            cmdDownloadDurc.Enabled = false;
            cmdDownloadDurc.Tag = null;
        }

        /// <summary>
        /// Same reset as for the combo, because the code being checked has changed.
        /// </summary>
        private void TxtCFPiva_TextChanged(object sender, EventArgs e)
        {
            cmdDownloadDurc.Enabled = false;
            cmdDownloadDurc.Tag = null;
        }

        /// <summary>
        /// Binding happens here rather than in the constructor because profilo is only assigned in
        /// MostraForm, just before ShowDialog raises Shown.
        /// </summary>
        private void FrmChiediDurc_Shown(object sender, EventArgs e)
        {
            txtCFPiva.Focus();
            AggiornaBindingComboCondomini();
        }

        /// <summary>
        /// Abort marks a failed validation; cancelling keeps the dialog open so the user can
        /// correct the inputs.
        /// </summary>
        private void FrmChiediDurc_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Abort)
                e.Cancel = true;
        }



        private void cmdAnnulla_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void cmdOK_Click(object sender, EventArgs e)
        {
            if (!Validazione())
            {
                DialogResult = DialogResult.Abort;
                return;
            }
            Close();
        }

        /// <summary>
        /// Stores the operation and profile, centres the dialog on its owner and blocks until it
        /// closes. The returned outcome is built as OK before the dialog opens, and nothing in the
        /// dialog changes it.
        /// </summary>
        public CEsitoOperazione MostraForm(OperazioniDisponibiliEnum pOperazione, CConfigurazioneProfiloCaronte pProfilo)
        {
            operazione = pOperazione;
            CEsitoOperazione result = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.SistemaErrore, "Verifica Durc completata con successo");
            profilo = pProfilo;
            StartPosition = FormStartPosition.CenterParent;
            this.ShowDialog();
            return result;
        }

        


        /// <summary>
        /// DropDownList stops free typing, so SelectedItem is either one of the profile's
        /// condominiums or null, and Validazione reports null. DisplayMember and ValueMember name
        /// members of CSoggettoFiscale through nameof, so a rename keeps them in step.
        /// </summary>
        private void AggiornaBindingComboCondomini()
        {
            if (profilo == null)
                return;
            this.SuspendLayout();
            var bindingList = new BindingSource();
            cmbCondominio.DropDownStyle = ComboBoxStyle.DropDownList;

            bindingList.DataSource = profilo.listaCondominiAmministrati;


            cmbCondominio.DisplayMember = nameof(CSoggettoFiscale.getNomeParlante);
            cmbCondominio.ValueMember = nameof(CSoggettoFiscale.cf_piva);
            cmbCondominio.DataSource = bindingList;
            cmbCondominio.Invalidate();
            this.PerformLayout();
        }

        /// <summary>
        ///  Determina se si può proseguire con l'esecuzione, ovvero se codice fiscale / partita iva e condominio sono validi
        /// </summary>
        private bool Validazione()
        {
            validatore.Inizializza();
            validatore.AggiungiControllo(txtCFPiva);
            if (string.IsNullOrEmpty(txtCFPiva.Text.Trim()))
            {
                validatore.SetError(txtCFPiva, "Specificare codice fiscale / partiva iva del fornitore", EsitoOperazioneEnum.ERRORE);
            }
            else
            {
                string txtPulito = txtCFPiva.Text.Trim();
                // After trimming, 16 characters are checked as a codice fiscale and 11 as a
                // partita IVA. For example, "  12345678901 " trims to 11 characters and goes to
                // PartitaIvaValida, while 13 characters fail before either check.
                if (txtPulito.Length != 16 && txtPulito.Length != 11)
                {
                    validatore.SetError(txtCFPiva, "Specificare un codice fiscale o partiva iva valida.", EsitoOperazioneEnum.ERRORE);
                }
                else if (txtPulito.Length == 16)
                {
                    if (!CUtility.VerificaCodiceFiscale(txtPulito))
                    {
                        validatore.SetError(txtCFPiva, "Il codice fiscale specificato non è valido.", EsitoOperazioneEnum.ERRORE);
                    }
                }
                else//partita iva
                {
                    if (!CUtility.PartitaIvaValida(txtPulito))
                    {
                        validatore.SetError(txtCFPiva, "La partita iva specificata non è valida.", EsitoOperazioneEnum.ERRORE);
                    }
                }

            }

            // Checked even when the code is wrong, so both errors are collected and shown
            // together.
            if (cmbCondominio.SelectedItem == null)
            {
                validatore.SetError(cmbCondominio, "Selezionare un soggettoFiscale.", EsitoOperazioneEnum.ERRORE);
            }

            if (validatore.StatoErrore == EsitoOperazioneEnum.ERRORE)
                validatore.MostraErrori(cmdOK);

            // Only a state of OK passes.
            return validatore.StatoErrore == EsitoOperazioneEnum.OK;

        }

        private async void cmdVerificaDurc_Click(object sender, EventArgs e)
        {
            // Disabled first, so a DURC from an earlier check cannot be downloaded while this one
            // runs.
            cmdDownloadDurc.Enabled = false;
            // Setting Abort starts a close that FrmChiediDurc_FormClosing cancels, so the dialog
            // stays open for corrections.
            if (!Validazione())
            {
                DialogResult = DialogResult.Abort;
                return;
            }

            CGestioneDurc gestoreDurc = new CGestioneDurc();
            var listaCf = new List<CInfoFornitore>();
            listaCf.Add(new CInfoFornitore(txtCFPiva.Text.Trim(), ""));
            // The outcome of the API request is not inspected; what counts is what getInfoDurc
            // then returns for the same trimmed code.
            await FrmProgress.MostraForm("", "Richiesta info Durc..", this, async () =>
            {
                CEsitoOperazione esitoOp = await gestoreDurc.RichiediInfoDurcAPI(listaCf, profilo);

                return esitoOp;
            });

            CEsitoOperazione esito = gestoreDurc.getInfoDurc(txtCFPiva.Text.Trim());
            
            bool durcNonValido = false;
            // On failure, or when no data arrives, the handler stops here. The PEC request below
            // is therefore offered only when a record was received and its state is not VALIDO.
            if (esito.esito != EsitoOperazioneEnum.OK)
            {
                txtLog.Text = esito.descrizione;
                durcNonValido = true;
                return;
            }

            CDurcFornitori durc = esito.datoAggiuntivo as CDurcFornitori;
            if (durc == null)
            {
                txtLog.Text = "Non ho ricevuto alcun dato utile dal database di Caronte.";
                durcNonValido = true;
                return;
            }
            txtLog.Text = durc.RiepilogoTestuale();

            if (durc.Stato != CStatoDurcFornitoreEnum.VALIDO)
            {
                durcNonValido = true;

            }
            //Richiedi Durc 
            CSoggettoFiscale soggetto = cmbCondominio.SelectedItem as CSoggettoFiscale;
            // Validazione already required a selection, but the item can still fail this cast if
            // it is not a CSoggettoFiscale.
            if (soggetto == null)
            {
                CUtility.CaronteMessageBox("Impossibile fare la richiesta Durc se non si specifica il soggettoFiscale per il quale se ne fa richiesta", "Richiesta Durc", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (durcNonValido)
            {
                if (CUtility.CaronteMessageBox("Il durc richiesto non è disponibile, vuoi fare la richiesta? ", "Richiesta Durc", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {

                    //effettua la richiesta 
                    List<CDatiFattura> listaFatture = new List<CDatiFattura>();
                    // A single invoice entry pairs the condominium (soggetto.cf_piva) with the
                    // supplier code; this list is what inviaRichiestaDurcViaPEC receives.
                    listaFatture.Add(
                        new CDatiFattura() {
                            IdSoggettoFiscale = soggetto.cf_piva,
                            IdCedentePrestatore = txtCFPiva.Text.Trim()
                        });
         


                    CEsitoOperazione esitoOp2 = await FrmProgress.MostraForm("", "Richiesta Durc tramite Pec..", this, async () =>
                    {
                        CEsitoOperazione esitoOp = await gestoreDurc.inviaRichiestaDurcViaPEC(profilo, listaFatture);

                        return esitoOp;
                    });

                    if (esitoOp2.esito == EsitoOperazioneEnum.OK)
                        CUtility.CaronteMessageBox("Richiesta Durc inviata correttamente.", "Richiesta Durc", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                    {
                        CUtility.CaronteMessageBox("Errore durante la richiesta Durc: " + esitoOp2.descrizione, "Richiesta Durc", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

            }
            else
            {
                //segnala il durc al download
                cmdDownloadDurc.Enabled = true;
                // The valid DURC reaches cmdDownloadDurc_Click through the Tag. The Tag is cleared
                // again by any change to the code or the condominium.
                cmdDownloadDurc.Tag = durc;
            }


        }

        /// <summary>
        /// Does nothing unless the last check stored a VALIDO DURC. The file is looked up by the
        /// DURC's own CodiceFiscalePiva, and on success datoAggiuntivo is taken as the path to open
        /// with the associated program.
        /// </summary>
        private void cmdDownloadDurc_Click(object sender, EventArgs e)
        {
            CDurcFornitori durc = cmdDownloadDurc.Tag as CDurcFornitori;
            if (durc == null)
                return;
            if (CUtility.CaronteMessageBox("Vuoi scaricare il Durc?", "Richiesta Durc", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                CGestioneDurc gestoreDurc = new CGestioneDurc();
                CEsitoOperazione esito = gestoreDurc.GetFileDurc(durc.CodiceFiscalePiva); 
                if (esito.esito == EsitoOperazioneEnum.OK)
                {
                    CUtility.ApriFileConProgrammaAssociato(esito.datoAggiuntivo as string);
                }
                else
                    CUtility.CaronteMessageBox(esito, 300, false);
            }
        }
    }
}
