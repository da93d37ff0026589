using SolteDex;
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TestScrapingLauncher
{
    



    public partial class FrmParametriRichiestaDelega : System.Windows.Forms.Form
    {


        private SolteDex.Classi.OperazioniDisponibiliEnum operazione { get; set; }

        public FrmParametriRichiestaDelega()
        {
            InitializeComponent();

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
            this.FormClosing += FrmParametriRichiestaDelega_FormClosing;


            // Determino i colori della form
            this.BackColor = CIstanzaScraping.colorePrincipaleInterfacciaUI;
        }


        /// <summary>
        /// Viene eseguito prima della chiusura della form, cancella la chiusura del form se questa è stata aperta con il pulsante OK 
        /// e la validazione dei parametri è errata
        /// </summary>
        private void FrmParametriRichiestaDelega_FormClosing(object sender, FormClosingEventArgs e)
        {
            // CmdOK_Click sets Cancel when validation fails; any close attempted while
            // DialogResult is Cancel is refused.
            if (this.DialogResult == DialogResult.Cancel)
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
                // cmdOK returns DialogResult.OK, so this marker is what stops the close.
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            Close();
        }

        /// <summary>
        /// Re-reads the text after the dialog has closed; blank lines are skipped and the fields
        /// are kept as pasted, without trimming or padding.
        /// </summary>
        public List<CRichiestaDelega> EstraiListaRichiesteDelega()
        {
            var retVal = new List<CRichiestaDelega>();


            foreach (string s in txtRichiesteDelega.Lines)
            {
                if (s.Trim().Length == 0) continue;
                string[] parametri = s.Split('\t');
                if (parametri.Length != 2)
                {
                    MessageBox.Show("Incollare nel formato Codice Fiscale Condominio <TAB> Codice Fiscale Amministratore." + System.Environment.NewLine +
                               "Errore sulla riga: " + s + System.Environment.NewLine +
                               "Numero colonne errato " + parametri.Length + " devono essere due");
                    // Stops at the first row without exactly two columns; rows read before it are
                    // still returned.
                    break;
                }

                retVal.Add(new CRichiestaDelega() { CodiceFiscaleCondominio = parametri[0], CodiceFiscaleAmministratore = parametri[1] });

            }

            // With no rows the user is told, DialogResult is set to Cancel and an empty list is
            // returned.
            if (retVal.Count <= 0)
            {
                MessageBox.Show("Specificare almeno un soggettoFiscale / amministratore");
                this.DialogResult = DialogResult.Cancel;
            }

            return retVal;
        }

        /// <summary>
        /// Restiuisce un oggetto di tipo CRispostaParametriLancio con i parametri per avviare l'applicazione di scraping
        /// </summary>
        public CRispostaParametriLancio MostraForm(OperazioniDisponibiliEnum pOperazione)
        {
            this.operazione = pOperazione;
            CRispostaParametriLancio retVal = new CRispostaParametriLancio();
            // Determina la posizione di avvio della form. In questo caso la form viene visualizzata al centro della finestra padre.
            this.StartPosition = FormStartPosition.CenterParent;

            // Visualizza la finestra di dialogo
            this.ShowDialog();

            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                
                // The list is built only after OK, from text Validazione has already accepted.
                retVal.listaRichiesteDelega = EstraiListaRichiesteDelega();
            }
            else
            {
                retVal = null;
            }

            return retVal;
        }


        /// <summary>
        /// Ritorna true se la validazione ha evitato errori formali
        /// </summary>
        private bool Validazione()
        {
            // Checks only that each non-blank line has exactly two tab-separated columns; the
            // codes themselves are not checked here.
            var retVal = true;


            errorProvider.SetError(txtRichiesteDelega, "");


            foreach (string s in txtRichiesteDelega.Lines)
            {
                if (s.Trim().Length == 0) continue;
                string[] parametri = s.Split('\t');
                if (parametri.Length != 2)
                {
                    errorProvider.SetError(txtRichiesteDelega, "Incollare nel formato Codice Fiscale Condominio <TAB> Codice Fiscale Amministratore." + System.Environment.NewLine +
                               "Errore sulla riga: " + s + System.Environment.NewLine +
                               "Numero colonne errato " + parametri.Length + " devono essere due");
                    retVal = false;
                    // Stops at the first bad row; the error quotes the line text rather than its
                    // number.
                    break;
                }

            }

            return retVal;
        }

    }
}
