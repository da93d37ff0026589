namespace TestScrapingLauncher.Forms.Controlli.Wizards.TestWizard
{
    partial class UcWizardTestStep1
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
            txtIndirizzoServer = new Telerik.WinControls.UI.RadTextBox();
            radLabel1 = new Telerik.WinControls.UI.RadLabel();
            radLabel2 = new Telerik.WinControls.UI.RadLabel();
            txtPortaServer = new Telerik.WinControls.UI.RadTextBox();
            ((System.ComponentModel.ISupportInitialize)cmdAvanti).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdAnnulla).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmdIndietro).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtIndirizzoServer).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radLabel1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)radLabel2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtPortaServer).BeginInit();
            SuspendLayout();
            // 
            // txtIndirizzoServer
            // 
            txtIndirizzoServer.Location = new System.Drawing.Point(43, 183);
            txtIndirizzoServer.Name = "txtIndirizzoServer";
            txtIndirizzoServer.Size = new System.Drawing.Size(336, 20);
            txtIndirizzoServer.TabIndex = 72;
            // 
            // radLabel1
            // 
            radLabel1.Location = new System.Drawing.Point(43, 166);
            radLabel1.Name = "radLabel1";
            radLabel1.Size = new System.Drawing.Size(100, 18);
            radLabel1.TabIndex = 73;
            radLabel1.Text = "Indirizzo del server";
            // 
            // radLabel2
            // 
            radLabel2.Location = new System.Drawing.Point(401, 168);
            radLabel2.Name = "radLabel2";
            radLabel2.Size = new System.Drawing.Size(33, 18);
            radLabel2.TabIndex = 75;
            radLabel2.Text = "Porta";
            // 
            // txtPortaServer
            // 
            txtPortaServer.Location = new System.Drawing.Point(401, 183);
            txtPortaServer.Name = "txtPortaServer";
            txtPortaServer.Size = new System.Drawing.Size(99, 20);
            txtPortaServer.TabIndex = 74;
            // 
            // UcWizardTestStep1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(txtPortaServer);
            Controls.Add(txtIndirizzoServer);
            Controls.Add(radLabel1);
            Controls.Add(radLabel2);
            Name = "UcWizardTestStep1";
            Controls.SetChildIndex(radLabel2, 0);
            Controls.SetChildIndex(radLabel1, 0);
            Controls.SetChildIndex(txtIndirizzoServer, 0);
            Controls.SetChildIndex(txtPortaServer, 0);
            ((System.ComponentModel.ISupportInitialize)cmdAvanti).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdAnnulla).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmdIndietro).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtIndirizzoServer).EndInit();
            ((System.ComponentModel.ISupportInitialize)radLabel1).EndInit();
            ((System.ComponentModel.ISupportInitialize)radLabel2).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtPortaServer).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadTextBox txtIndirizzoServer;
        private Telerik.WinControls.UI.RadTextBox txtPortaServer;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadLabel radLabel2;
    }
}
