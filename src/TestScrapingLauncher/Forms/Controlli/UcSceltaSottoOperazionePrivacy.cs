/*
 * A page for choosing the sub-operation of the privacy operation, with three buttons: transmit,
 * transmit with the new version, and open the reserved area. Each click stores its
 * TipoSottoOperazionePrivacyEnum value in SottoOperazione and then, because Validazione always
 * returns true, awaits ChiudiOK. The buttons are built in OnBeforeShown, not in the constructors,
 * so they exist only once that step has run.
 */
using SolteDex.Classi;
using System;
using System.ComponentModel;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Forms.Controlli.Wizards.Engine;

namespace TestScrapingLauncher.Forms.Controlli
{
    public class UcSceltaSottoOperazionePrivacy : UcSceltaSottoOperazione
    {
        /// <summary>
        /// Stays annulla until one of the three buttons is clicked.
        /// </summary>
        public TipoSottoOperazionePrivacyEnum SottoOperazione { get; set; } = TipoSottoOperazionePrivacyEnum.annulla;


        public UcSceltaSottoOperazionePrivacy(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            InizializzazioniAggiuntive();
        }

        public UcSceltaSottoOperazionePrivacy()
        {
            InizializzazioniAggiuntive();
        }

        protected override void OnBeforeShown()
        {
            base.OnBeforeShown();
            InitializeComponent();
        }

        private void InizializzazioniAggiuntive()
        {

        }
        /// <summary>
        /// No checks: it always returns true, so every button click reaches ChiudiOK.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            return true;
        }








        /// <summary>
        /// The choice is stored before ChiudiOK is awaited, so it is already set when closing
        /// begins.
        /// </summary>
        private async void CmdTrasmetti_Click(object sender, EventArgs e)
        {
            this.SottoOperazione = TipoSottoOperazionePrivacyEnum.trasmetti;
            if (this.Validazione())
            {
                await ChiudiOK();
            }
        }
        private async void CmdTrasmettiV2_Click(object sender, EventArgs e)
        {
            this.SottoOperazione = TipoSottoOperazionePrivacyEnum.trasmettiV2;
            if (this.Validazione())
            {
                await ChiudiOK();
            }
        }

        private async void CmdAccediAreaRiservata_Click(object sender, EventArgs e)
        {
            this.SottoOperazione = TipoSottoOperazionePrivacyEnum.areariservata;
            if (this.Validazione())
            {
                await ChiudiOK();
            }
        }
        private TMaxRadButton cmdTrasmetti;
        private TMaxRadButton cmdTrasmettiV2;
        /// <summary>
        /// The three buttons share the same Location, Size and TabIndex; each one is styled by
        /// PersonalizzaStileBottone and passed to AggiungiControlloAFlow in creation order.
        /// </summary>
        private void InitializeComponent()
        {
            cmdTrasmetti = new TMaxRadButton();
            cmdTrasmettiV2 = new TMaxRadButton();
            cmdAreaRiservata = new TMaxRadButton();
            ((ISupportInitialize)cmdTrasmetti).BeginInit();
            ((ISupportInitialize)cmdAreaRiservata).BeginInit();
            SuspendLayout();
            //
            // cmdTrasmetti
            //
            cmdTrasmetti.Location = new System.Drawing.Point(37, 134);
            cmdTrasmetti.Name = "cmdTrasmetti";
            cmdTrasmetti.Size = new System.Drawing.Size(527, 45);
            cmdTrasmetti.SvgImagePos = null;
            cmdTrasmetti.TabIndex = 12;
            cmdTrasmetti.Text = "Trasmetti dati al portale privacy...";
            cmdTrasmetti.Click += CmdTrasmetti_Click;
            PersonalizzaStileBottone(cmdTrasmetti);
            AggiungiControlloAFlow(cmdTrasmetti);
            //
            // cmdTrasmettiV2
            //
            cmdTrasmettiV2.Location = new System.Drawing.Point(37, 134);
            cmdTrasmettiV2.Name = "cmdTrasmettiV2";
            cmdTrasmettiV2.Size = new System.Drawing.Size(527, 45);
            cmdTrasmettiV2.SvgImagePos = null;
            cmdTrasmettiV2.TabIndex = 12;
            cmdTrasmettiV2.Text = "Trasmetti dati al portale privacy (Nuova versione)...";
            cmdTrasmettiV2.Click += CmdTrasmettiV2_Click;
            PersonalizzaStileBottone(cmdTrasmettiV2);
            AggiungiControlloAFlow(cmdTrasmettiV2);
            //
            // cmdAreaRiservata
            //
            cmdAreaRiservata.Location = new System.Drawing.Point(37, 134);
            cmdAreaRiservata.Name = "cmdAreaRiservata";
            cmdAreaRiservata.Size = new System.Drawing.Size(527, 45);
            cmdAreaRiservata.SvgImagePos = null;
            cmdAreaRiservata.TabIndex = 12;
            cmdAreaRiservata.Text = "Accedi all'area riservata...";
            cmdAreaRiservata.Click += CmdAccediAreaRiservata_Click;
            PersonalizzaStileBottone(cmdAreaRiservata);
            AggiungiControlloAFlow(cmdAreaRiservata);
            //
            // UcSceltaSottoOperazionePrivacy
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "UcSceltaSottoOperazionePrivacy";
            ((ISupportInitialize)cmdTrasmetti).EndInit();
            ((ISupportInitialize)cmdAreaRiservata).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        private TMaxRadButton cmdAreaRiservata;
    }
}
