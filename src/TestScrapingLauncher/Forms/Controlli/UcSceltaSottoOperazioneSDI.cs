/*
 * A page for choosing one of three SDI association actions: verify, associate or delete the
 * association. Each button handler stores its TipoSottoOperazioneSDIEnum value in SottoOperazione
 * and awaits ChiudiOK, since Validazione always passes. The buttons are created in OnBeforeShown
 * rather than in the constructors, so they appear only once that step has run.
 */
using SolteDex.Classi;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TestScrapingLauncher.Controlli;

namespace TestScrapingLauncher.Forms.Controlli
{
    public class UcSceltaSottoOperazioneSDI : UcSceltaSottoOperazione
    {
        /// <summary>
        /// Stays annulla until a button is clicked.
        /// </summary>
        public TipoSottoOperazioneSDIEnum SottoOperazione { get; set; } = TipoSottoOperazioneSDIEnum.annulla;

        public UcSceltaSottoOperazioneSDI(FrmIniziale pForm, OperazioniDisponibiliEnum pOperazione, object pPadre) : base(pForm, pOperazione, pPadre)
        {
            InizializzazioniAggiuntive();
        }

        public UcSceltaSottoOperazioneSDI()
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
        /// Always true, so every click goes on to ChiudiOK.
        /// </summary>
        protected override bool Validazione(bool pSpostaInMultitab = true)
        {
            return true;
        }
        /// <summary>
        /// The value is set before ChiudiOK is awaited, so it is already stored when closing
        /// starts.
        /// </summary>
        private async void cmdVerifica_Click(object sender, EventArgs e)
        {
            this.SottoOperazione = TipoSottoOperazioneSDIEnum.verifica;
            if (this.Validazione())
            {
                await ChiudiOK();
            }
        }
        private async void cmdAssocia_Click(object sender, EventArgs e)
        {
            this.SottoOperazione = TipoSottoOperazioneSDIEnum.associa;
            if (this.Validazione())
            {
                await ChiudiOK();
            }
        }
        private async void cmdEliminaAssociazione_Click(object sender, EventArgs e)
        {
            this.SottoOperazione = TipoSottoOperazioneSDIEnum.elimina_associazione;
            if (this.Validazione())
            {
                await ChiudiOK();
            }
        }
        private TMaxRadButton cmdVerifica;
        private TMaxRadButton cmdAssocia;
        private TMaxRadButton cmdEliminaAssociazione;
        /// <summary>
        /// The buttons are passed to AggiungiControlloAFlow in the order verify, associate, delete;
        /// the second and third share Location (3, 54).
        /// </summary>
        private void InitializeComponent()
        {
            cmdVerifica = new TMaxRadButton();
            cmdAssocia = new TMaxRadButton();
            cmdEliminaAssociazione = new TMaxRadButton();
            ((ISupportInitialize)cmdVerifica).BeginInit();
            ((ISupportInitialize)cmdAssocia).BeginInit();
            ((ISupportInitialize)cmdEliminaAssociazione).BeginInit();
            SuspendLayout();
            //
            // cmdVerifica
            //
            cmdVerifica.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmdVerifica.Location = new Point(3, 3);
            cmdVerifica.Name = "cmdVerifica";
            cmdVerifica.Size = new Size(527, 45);
            cmdVerifica.SvgImagePos = null;
            cmdVerifica.TabIndex = 12;
            cmdVerifica.Text = "Verifica associazione...";
            cmdVerifica.Click += cmdVerifica_Click;
            PersonalizzaStileBottone(cmdVerifica);
            AggiungiControlloAFlow(cmdVerifica);
            //
            // cmdAssocia
            //
            cmdAssocia.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmdAssocia.Location = new Point(3, 54);
            cmdAssocia.Name = "cmdAssocia";
            cmdAssocia.Size = new Size(527, 45);
            cmdAssocia.SvgImagePos = null;
            cmdAssocia.TabIndex = 12;
            cmdAssocia.Text = "Effettua associazione...";
            cmdAssocia.Click += cmdAssocia_Click;
            PersonalizzaStileBottone(cmdAssocia);
            AggiungiControlloAFlow(cmdAssocia);
            //
            // cmdEliminaAssociazione
            //
            cmdEliminaAssociazione.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cmdEliminaAssociazione.Location = new Point(3, 54);
            cmdEliminaAssociazione.Name = "cmdEliminaAssociazione";
            cmdEliminaAssociazione.Size = new Size(527, 45);
            cmdEliminaAssociazione.SvgImagePos = null;
            cmdEliminaAssociazione.TabIndex = 12;
            cmdEliminaAssociazione.Text = "Elimina associazione...";
            cmdEliminaAssociazione.Click += cmdEliminaAssociazione_Click;
            PersonalizzaStileBottone(cmdEliminaAssociazione);
            AggiungiControlloAFlow(cmdEliminaAssociazione);
            //
            // UcSceltaSottoOperazioneSDI
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            Margin = new Padding(5, 3, 5, 3);
            Name = "UcSceltaSottoOperazioneSDI";
            Size = new Size(835, 429);
            ((ISupportInitialize)cmdVerifica).EndInit();
            ((ISupportInitialize)cmdAssocia).EndInit();
            ((ISupportInitialize)cmdEliminaAssociazione).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
