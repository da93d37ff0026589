namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    partial class UcOpzioniExportCsv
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
            chkCreaAncheAnaCFVuoto = new Telerik.WinControls.UI.RadCheckBox();
            chkVerificheCatasto = new Telerik.WinControls.UI.RadCheckBox();
            chkMaritoMoglie = new Telerik.WinControls.UI.RadCheckBox();
            ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdAvanti).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdAnnulla).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdIndietro).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkCreaAncheAnaCFVuoto).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkVerificheCatasto).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkMaritoMoglie).BeginInit();
            SuspendLayout();
            // 
            // chkCreaAncheAnaCFVuoto
            // 
            chkCreaAncheAnaCFVuoto.Location = new System.Drawing.Point(18, 219);
            chkCreaAncheAnaCFVuoto.Name = "chkCreaAncheAnaCFVuoto";
            chkCreaAncheAnaCFVuoto.Size = new System.Drawing.Size(398, 18);
            chkCreaAncheAnaCFVuoto.TabIndex = 148;
            chkCreaAncheAnaCFVuoto.Text = "Crea anche le anagrafiche che nelle sorgenti dati non hanno il codice fiscale";
            chkCreaAncheAnaCFVuoto.TextWrap = true;
            chkCreaAncheAnaCFVuoto.Visible = false;
            // 
            // chkVerificheCatasto
            // 
            chkVerificheCatasto.Location = new System.Drawing.Point(18, 148);
            chkVerificheCatasto.Name = "chkVerificheCatasto";
            chkVerificheCatasto.Size = new System.Drawing.Size(450, 18);
            chkVerificheCatasto.TabIndex = 147;
            chkVerificheCatasto.Text = "Effettua anche la verifica dati catastali tramite collegamento con Agenzia delle entrate.";
            // 
            // chkMaritoMoglie
            // 
            chkMaritoMoglie.Location = new System.Drawing.Point(18, 186);
            chkMaritoMoglie.Name = "chkMaritoMoglie";
            chkMaritoMoglie.Size = new System.Drawing.Size(627, 18);
            chkMaritoMoglie.TabIndex = 149;
            chkMaritoMoglie.Text = "In caso di comproprietà ( es: marito e moglie ) crea automaticamente la famiglia per la gestione di un'unica riga nei riparti";
            chkMaritoMoglie.TextWrap = true;
            // 
            // UcOpzioniExportCsv
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(chkMaritoMoglie);
            Controls.Add(chkCreaAncheAnaCFVuoto);
            Controls.Add(chkVerificheCatasto);
            Name = "UcOpzioniExportCsv";
            Controls.SetChildIndex(chkVerificheCatasto, 0);
            Controls.SetChildIndex(chkCreaAncheAnaCFVuoto, 0);
            Controls.SetChildIndex(chkMaritoMoglie, 0);
            ((System.ComponentModel.ISupportInitialize)bindingSourceWizard).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdAvanti).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdAnnulla).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdIndietro).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkCreaAncheAnaCFVuoto).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkVerificheCatasto).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkMaritoMoglie).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadCheckBox chkCreaAncheAnaCFVuoto;
        private Telerik.WinControls.UI.RadCheckBox chkVerificheCatasto;
        private Telerik.WinControls.UI.RadCheckBox chkMaritoMoglie;
    }
}
