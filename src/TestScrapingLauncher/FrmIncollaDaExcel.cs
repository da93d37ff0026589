using SolteDex;
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TestScrapingLauncher
{
    public partial class FrmIncollaDaExcel : System.Windows.Forms.Form
    {


        private SolteDex.Classi.OperazioniDisponibiliEnum operazione { get; set; }

        /// <summary>
        /// Se true è richiesta la sola colonna del codice fiscale del condominio
        /// </summary>
        public bool DisabilitaNecessitaColonnaAmministratore { get; set; }

        public FrmIncollaDaExcel()
        {
            InitializeComponent();

            this.Text = "Incolla da Excel";
            // Determina il controllo che deve essere invocato quando venga premuto il tasto INVIO senza che sia selezionato nessun altro pulsante nella form
            this.AcceptButton = this.cmdOK;
            // Determina il risultato della form alla pressione del pulsante cmdOK, che sarà quindi OK. 
            cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            // Evento click su pulsante OK
            cmdOK.Click += CmdOK_Click;
            // Evento click su pulsante Annulla
            cmdAnnulla.Click += CmdAnnulla_Click;

            errorProvider = new System.Windows.Forms.ErrorProvider();

            // Evento di chiusura del form. Utilizzato per ignorare la chiusura del form se questa è stata aperta con il pulsante OK e la validazione dei parametri è errata
            this.FormClosing += FrmIncollaDaExcel_FormClosing;


            // Determino i colori della form
            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
        }


        /// <summary>
        /// Viene eseguito prima della chiusura della form, cancella la chiusura del form se questa è stata aperta con il pulsante OK 
        /// e la validazione dei parametri è errata
        /// </summary>
        private void FrmIncollaDaExcel_FormClosing(object sender, FormClosingEventArgs e)
        {
            // CmdOK_Click sets Abort when validation fails; cancelling the close keeps the pasted
            // text on screen for correction.
            if (this.DialogResult == DialogResult.Abort)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Gestisce la chiusura della form utilizzando il pulsante Annulla
        /// </summary>
        private void CmdAnnulla_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Gestisce la chiusura della form utilizzando il pulsante OK
        /// </summary>
        private void CmdOK_Click(object sender, EventArgs e)
        {
            if (!Validazione())
            {
                // cmdOK returns DialogResult.OK, so without Abort the dialog would close even with
                // invalid data.
                this.DialogResult = DialogResult.Abort;
                return;
            }

            Close();
        }

        /// <summary>
        /// Restiuisce un oggetto di tipo CRispostaParametriLancio con i parametri per avviare l'applicazione di scraping
        /// </summary>
        public CRispostaParametriLancio MostraForm(OperazioniDisponibiliEnum pOperazione, DateTime? pDallaData = default(DateTime?), DateTime? pAllaData = default(DateTime?), TipoFileF24Enum? pTipoFileF24 = default(TipoFileF24Enum?))
        {
            // Returns null unless the dialog closed with OK; the list is the one filled by the
            // last successful Validazione.
            this.operazione = pOperazione;
            CRispostaParametriLancio retVal = new CRispostaParametriLancio();
            this.StartPosition = FormStartPosition.CenterParent;
            // When only the condominium column is needed, the title tells the user to paste just
            // those codes.
            if (DisabilitaNecessitaColonnaAmministratore) lblTitolo.Text = "Incollare da Excel elenco codici fiscali condomini";

            // Visualizza la finestra di dialogo
            this.ShowDialog();

            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                retVal.listaRichiesteDelega = this.listaRichiesteDelega;
            }
            else
            {
                retVal = null;
            }

            return retVal;
        }

        public List<CRichiestaDelega> listaRichiesteDelega { get; set; } = new List<CRichiestaDelega>();

        /// <summary>
        /// Ritorna true se la validazione ha evitato errori formali. Riempie la lista listaRichiesteDelega
        /// </summary>
        private bool Validazione()
        {

            // Rebuilt on every attempt, so rows from an earlier failed attempt never reach the
            // result.
            listaRichiesteDelega = new List<CRichiestaDelega>();
            List<string> errori = new List<string>();

            errorProvider.SetError(txtRichiesteDelega, "");
            // Counts blank lines too, so the reported row number is the 1-based line in the text
            // box.
            int riga = 0;
            foreach (string s in txtRichiesteDelega.Lines)
            {
                riga++;
                // Excel copies cells as tab-separated columns: "condominio<TAB>amministratore", or
                // only the condominium code when the second column is disabled.
                string[] parametri = s.Split('\t');

                if (s.Trim().Length > 0)
                {
                    if (DisabilitaNecessitaColonnaAmministratore)
                    {
                        if (parametri.Length == 1)
                        {

                        }
                        else
                        {
                            errori.Add("Incollare nel formato Codice Fiscale Condominio" + System.Environment.NewLine +
                                       "Errore sulla riga: " + riga + " " + System.Environment.NewLine +
                                       "Numero colonne errato (" + parametri.Length + "), devono essere 1");
                            // A wrong column count stops the scan at that row; earlier rows stay
                            // in the list, but the method still returns false.
                            break;
                        }
                    }
                    else
                    {
                        if (parametri.Length != 2)
                        {
                            errori.Add("Incollare nel formato Codice Fiscale Condominio <TAB> Codice Fiscale Amministratore." + System.Environment.NewLine +
                                       "Errore sulla riga: " + riga + " " + System.Environment.NewLine +
                                       "Numero colonne errato (" + parametri.Length + "), devono essere 2");
                            break;
                        }
                    }

                    string codiceFiscaleCondominio = parametri[0].Trim();
                    // Excel drops leading zeros from numeric codes, so "1234567890" (10 digits)
                    // becomes "01234567890" before the check.
                    if (codiceFiscaleCondominio.Trim().Length < 11) codiceFiscaleCondominio = codiceFiscaleCondominio.PadLeft(11, '0');
                    if (!CUtility.CodiceFiscaleCondominioValido(codiceFiscaleCondominio))
                    {
                        errori.Add("il codice fiscale del soggettoFiscale '" + codiceFiscaleCondominio + "' non risulta corretto formalmente. Riga " + riga);
                    }

                    string codiceFiscaleLegaleRappresentante = "";
                    if (!DisabilitaNecessitaColonnaAmministratore)
                    {
                        codiceFiscaleLegaleRappresentante = parametri[1].Trim();
                        // An all-digit code is treated as a partita IVA and padded to 11 digits;
                        // anything else is checked as a personal codice fiscale.
                        if (CUtility.IsDigitsOnly(codiceFiscaleLegaleRappresentante))
                        {
                            if (codiceFiscaleLegaleRappresentante.Trim().Length < 11) codiceFiscaleLegaleRappresentante = codiceFiscaleLegaleRappresentante.PadLeft(11, '0');
                            if (!CUtility.PartitaIvaValida(codiceFiscaleLegaleRappresentante))
                            {
                                errori.Add("La partita iva del legale rappresentante '" + codiceFiscaleLegaleRappresentante + "' non risulta corretta formalmente. Riga " + riga);
                            }
                        }
                        else
                        {
                            if (!SolteDex.Classi.CUtility.VerificaCodiceFiscale(codiceFiscaleLegaleRappresentante))
                            {
                                errori.Add("il codice fiscale del legale rappresentante '" + codiceFiscaleLegaleRappresentante + "' non risulta corretto formalmente. Riga " + riga);
                            }

                        }
                    }

                    // Rows are added even when a code is invalid, so every formal error is
                    // collected and shown at once.
                    listaRichiesteDelega.Add(new CRichiestaDelega()
                    {
                        CodiceFiscaleCondominio = codiceFiscaleCondominio,
                        CodiceFiscaleAmministratore = codiceFiscaleLegaleRappresentante
                    });
                }
            }

            // A paste made only of blank lines ends up here with an empty list.
            if (listaRichiesteDelega.Count <= 0)
            {
                errori.Add("Specificare almeno un soggettoFiscale / amministratore");
            }

            if (errori.Count > 0)
            {
                errorProvider.SetError(txtRichiesteDelega, string.Join(Environment.NewLine, errori));
                // The error list can be long, so the message box size limits are set before
                // showing it.
                JR.Utils.GUI.Forms.FlexibleMessageBox.MAX_WIDTH_FACTOR = 0.7;
                JR.Utils.GUI.Forms.FlexibleMessageBox.MAX_HEIGHT_FACTOR = 0.5;
                JR.Utils.GUI.Forms.FlexibleMessageBox.Show("Si sono verificati alcuni errori, verificare formato dei dati: " + System.Environment.NewLine + string.Join(Environment.NewLine, errori.ToArray()), "Errore nei dati");
                return false;
            }

            return true;
        }

    }
}
