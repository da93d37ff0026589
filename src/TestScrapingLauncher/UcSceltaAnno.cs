/*
 * Presents an in-panel form where the user picks a reference year and, depending on the caller, a
 * download folder and some options. MostraForm applies an UcSceltaAnnoParams, or a default one, to
 * show, hide and preset the controls, then awaits ShowIntoPanelAsync. On OK it copies the control
 * values into a CRispostaParametriLancio; otherwise it returns null. The OK button runs
 * Validazione before closing, and Validazione reads the same stored parameters to decide whether
 * the folder must be checked, so MostraForm must set them before OK is handled. Both constructors
 * share Inizializzazioni for wiring, year limits and tab order.
 */
using SolteDex.Classi;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms;
using TestScrapingLauncher.Forms.Controlli;
using TestScrapingLauncher.Properties;
using Telerik.WinControls.UI;

namespace TestScrapingLauncher
{
    public partial class UcSceltaAnno : UcBase
    {
        private OperazioniDisponibiliEnum operazione { get; set; }
        private CValidatoreControlli validatore;
        /// <summary>
        /// Set by MostraForm and read again by Validazione to know whether the folder row is in
        /// use.
        /// </summary>
        private UcSceltaAnnoParams _parametri;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDallaData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown txtAnno;
        private System.Windows.Forms.CheckBox chkDownloadFile;
        private System.Windows.Forms.Label lblSummary;
        private System.Windows.Forms.TextBox txtCartella;
        private System.Windows.Forms.Label lblCartella;
        private System.Windows.Forms.CheckBox chkSoloSDISconosciuti;
        private System.Windows.Forms.CheckBox chkCartelleSeparate;
        private System.Windows.Forms.Button cmdCartella;
        private System.Windows.Forms.CheckBox chkAdesione;
        private RadButton cmdOK;
        private RadButton cmdAnnulla;
        private RadPanel radPanel1;
        private RadPanel radPanel2;
        private RadPictureBox picIconaOperazione;
        private RadLabel lblTitoloOperazione;
        private RadLabel lblTitolo;

        /// <summary>
        /// The designer controls are built first, because every following step refers to them.
        /// </summary>
        private void Inizializzazioni()
        {
            InitializeComponent();

            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.Click += CmdOK_Click;
            cmdAnnulla.Click += CmdAnnulla_Click;

            // The limits are set before Value because NumericUpDown rejects a value outside
            // Minimum..Maximum. The starting value is the year before the current one.
            txtAnno.Minimum = 2000;
            txtAnno.Maximum = 2050;
            txtAnno.Value = DateTime.Now.Year - 1;

            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;

            validatore = new CValidatoreControlli(this);
            Classi.TabOrderManager tabOrderManager = new Classi.TabOrderManager(this);
            tabOrderManager.SetTabOrder(Classi.TabOrderManager.TabScheme.AcrossFirst);


        }

        public UcSceltaAnno(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            Inizializzazioni();
        }
        public UcSceltaAnno()
        {
            Inizializzazioni();
        }

        /// <summary>
        /// Mostra il form per la selezione dell'anno.
        /// </summary>
        /// <param name="pOperazione"></param>
        /// <param name="pAnnoDa"></param>
        /// <param name="pAnnoA"></param>
        /// <param name="pParametri">Permette all'operazione chiamante di definire gli elementi da inserire nella form</param>
        /// <returns></returns>
        public async Task<CRispostaParametriLancio> MostraForm(OperazioniDisponibiliEnum pOperazione, int? pAnnoDa = null, int? pAnnoA = null, UcSceltaAnnoParams pParametri = null)
        {
            operazione = pOperazione;

            CRispostaParametriLancio risultato = new CRispostaParametriLancio();

            // A missing parameter object falls back to defaults in which every optional checkbox
            // and the folder row are hidden and unchecked.
            _parametri = pParametri ?? new UcSceltaAnnoParams();

            (var img, var testo) = formRef.GetIconaNomeOperazione(operazione);
            picIconaOperazione.SvgImage = img;

            lblTitoloOperazione.Text = testo;

            lblDallaData.Text = _parametri.EtichettaAnnoDa.Testo;

            // A null year compares as false here and is left untouched. A year below 2000, for
            // example 1999, is replaced by the current year before it is assigned.
            if (pAnnoDa < txtAnno.Minimum)
                pAnnoDa = DateTime.Now.Year;

            if (pAnnoDa.HasValue)
                txtAnno.Value = (int)pAnnoDa;


            // The checkbox keeps its designer text unless the caller supplies a non-empty one.
            if (!string.IsNullOrEmpty(_parametri.DownloadFile.Testo))
                chkDownloadFile.Text = _parametri.DownloadFile.Testo;
            chkDownloadFile.Visible = _parametri.DownloadFile.Visibile;
            chkDownloadFile.Checked = _parametri.DownloadFile.Valore;

            // The folder button, text box and label share one visibility flag, which Validazione
            // also uses to decide whether the folder is mandatory.
            cmdCartella.Visible = _parametri.Cartella.Visibile;
            txtCartella.Visible = _parametri.Cartella.Visibile;
            lblCartella.Visible = _parametri.Cartella.Visibile;
            txtCartella.Text = _parametri.Cartella.Valore;

            chkCartelleSeparate.Visible = _parametri.CartelleSeparate.Visibile;
            chkCartelleSeparate.Checked = _parametri.CartelleSeparate.Valore;
            chkAdesione.Visible = _parametri.AdesioneAutomatica.Visibile;
            chkAdesione.Checked = _parametri.AdesioneAutomatica.Valore;

            chkSoloSDISconosciuti.Visible = _parametri.EscludiSdiTmax.Visibile;
            chkSoloSDISconosciuti.Checked = _parametri.EscludiSdiTmax.Valore;



            //se la form è stata visualizzata correttamente riporto indietro i dati
            if (await ShowIntoPanelAsync(formRef.RenderingZone) == DialogResult.OK)
            {
                risultato.Anno = (int)txtAnno.Value;
                risultato.DownloadFile = chkDownloadFile.Checked;
                risultato.Cartella = txtCartella.Text;
                risultato.CreaCartellaPerSoggetto = chkCartelleSeparate.Checked;
                risultato.AdesioneAutomatica = chkAdesione.Checked;
                risultato.EscludiSDITmax = chkSoloSDISconosciuti.Checked;
            }
            else
            {
                // A cancel or any other non-OK result gives null rather than an empty response, so
                // callers must test for null before reading the fields.
                risultato = null;
            }

            return risultato;
        }


        /// <summary>
        /// Collects errors for the year and folder controls in validatore and returns true only
        /// when its state ends as Corretto. When there are errors they are shown anchored to cmdOK
        /// and the form stays open.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            validatore.Inizializza();
            validatore.AggiungiControllo(txtAnno);
            validatore.AggiungiControllo(txtCartella);

            // The year is checked through its text, because the numeric Value itself can never be
            // empty.
            if (string.IsNullOrEmpty(txtAnno.Text.Trim()))
            {
                validatore.SetError(txtAnno, "Specificare l'anno", EsitoOperazioneEnum.Errore);
            }

            if (_parametri.Cartella.Visibile) //quando il controllo relativo alla cartella è visibile deve essere compilato
            {
                if (string.IsNullOrEmpty(txtCartella.Text.Trim()))
                {
                    validatore.SetError(txtCartella, "Indicare la cartella dove scaricare i files.", EsitoOperazioneEnum.Errore);
                }

                if (System.IO.Directory.Exists(txtCartella.Text) == false)
                {
                    validatore.SetError(txtCartella, "La cartella indicata non esiste.", EsitoOperazioneEnum.Errore);
                }
            }



            if (validatore.StatoErrore == EsitoOperazioneEnum.Errore)
            {
                validatore.MostraErrori(cmdOK);
            }

            return validatore.StatoErrore == EsitoOperazioneEnum.Corretto;
        }


        private async void CmdAnnulla_Click(object sender, EventArgs e)
        {
            await ChiudiAnnulla();
        }

        /// <summary>
        /// The panel closes with OK only after Validazione passes; otherwise the errors are shown
        /// and the user can correct them.
        /// </summary>
        private async void CmdOK_Click(object sender, EventArgs e)
        {
            if (Validazione(true))
            {
                await ChiudiOK();
            }
        }

        private void txtAnno_ValueChanged(object sender, EventArgs e)
        {
            // The income year is always one less than the chosen year: a value of 2024 reads as
            // data of 2024 referring to income of 2023.
            lblSummary.Text = $"Saranno scaricati i dati dell'anno {txtAnno.Value} riferiti ai redditi dell'anno {(txtAnno.Value - 1)}";
        }

        /// <summary>
        /// Opens the picker at the current text. Only an OK result replaces the path, so cancelling
        /// keeps whatever was already typed.
        /// </summary>
        private void cmdCartella_Click(object sender, EventArgs e)
        {
            CFolderPicker folderPicker = new CFolderPicker();
            folderPicker.InitialFolder = txtCartella.Text.Trim();

            if (folderPicker.ShowDialog(this.Handle) == DialogResult.OK)
            {
                txtCartella.Text = folderPicker.ResultPath;
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Caller-supplied layout whose properties can only be set at initialization. With the
        /// defaults, the year label is shown and every optional row is hidden.
        /// </summary>
        public sealed class UcSceltaAnnoParams
        {
            public CLabelParams EtichettaAnnoDa { get; init; } = new CLabelParams("Anno di riferimento", true);
            public CLabelParams EtichettaAnnoA { get; init; } = new CLabelParams("Anno", false);
            public CCheckBoxParams DownloadFile { get; init; } = new CCheckBoxParams();
            public CCartellaParams Cartella { get; init; } = new CCartellaParams();
            public CCheckBoxParams CartelleSeparate { get; init; } = new CCheckBoxParams();
            public CCheckBoxParams AdesioneAutomatica { get; init; } = new CCheckBoxParams();
            public CCheckBoxParams EscludiSdiTmax { get; init; } = new CCheckBoxParams();
        }

        public sealed class CLabelParams
        {
            public string Testo { get; init; } = "";
            public bool Visibile { get; init; } = true;

            public CLabelParams(string testo, bool visibile)
            {
                Testo = testo;
                Visibile = visibile;
            }
        }

        /// <summary>
        /// The parameterless constructor gives a hidden, unchecked box with empty text, and
        /// MostraForm then keeps the designer text.
        /// </summary>
        public sealed class CCheckBoxParams
        {
            public bool Visibile { get; init; }
            public bool Valore { get; init; }
            public string Testo { get; init; } = "";

            public CCheckBoxParams()
            {
            }

            public CCheckBoxParams(string testo, bool visibile, bool valore)
            {
                Testo = testo;
                Visibile = visibile;
                Valore = valore;
            }
        }

        /// <summary>
        /// Visibile controls the whole folder row and also whether validation requires an existing
        /// folder. Valore becomes the initial path shown in the text box.
        /// </summary>
        public sealed class CCartellaParams
        {
            public bool Visibile { get; init; }
            public string TestoEtichetta { get; init; } = "Cartella";
            public string Valore { get; init; } = "";

            public CCartellaParams()
            {
            }

            public CCartellaParams(string testoEtichetta, bool visibile, string valore)
            {
                TestoEtichetta = testoEtichetta;
                Visibile = visibile;
                Valore = valore;
            }
        }
    }
}
