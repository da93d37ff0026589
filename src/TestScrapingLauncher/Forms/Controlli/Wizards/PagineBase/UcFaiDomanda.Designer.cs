namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    partial class UcFaiDomanda
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            lblAvvisi = new Telerik.WinControls.UI.RadLabel();
            chkDomanda = new Telerik.WinControls.UI.RadCheckBox();
            ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdAvanti).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdAnnulla).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdIndietro).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblAvvisi).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkDomanda).BeginInit();
            SuspendLayout();
            // 
            // lblAvvisi
            // 
            lblAvvisi.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblAvvisi.AutoSize = false;
            lblAvvisi.Location = new System.Drawing.Point(41, 192);
            lblAvvisi.Name = "lblAvvisi";
            lblAvvisi.Size = new System.Drawing.Size(871, 228);
            lblAvvisi.TabIndex = 157;
            lblAvvisi.Text = "Testo avvisi o errori";
            lblAvvisi.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            // 
            // UcFaiDomanda
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // 
            // chkDomanda
            // 
            chkDomanda.Location = new System.Drawing.Point(53, 159);
            chkDomanda.Name = "chkDomanda";
            chkDomanda.Size = new System.Drawing.Size(163, 18);
            chkDomanda.TabIndex = 72;
            chkDomanda.Text = "Testo della domanda da fare";
            chkDomanda.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            chkDomanda.TextWrap = true;
            Controls.Add(lblAvvisi);
            Controls.Add(chkDomanda);
            Name = "UcFaiDomanda";
            Controls.SetChildIndex(chkDomanda, 0);
            Controls.SetChildIndex(lblAvvisi, 0);
            ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdAvanti).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdAnnulla).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdIndietro).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblAvvisi).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkDomanda).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadCheckBox chkDomanda;
        private Telerik.WinControls.UI.RadLabel lblAvvisi;
    }
}
