namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    partial class UcMostraEsitiWiz
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblDescrizioneEsito = new Telerik.WinControls.UI.RadLabel();
            grdEsiti = new Telerik.WinControls.UI.RadGridView();
            ((System.ComponentModel.ISupportInitialize)grdEsiti).BeginInit();
            SuspendLayout();
            // 
            // lblDescrizioneEsito
            // 
            lblDescrizioneEsito.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblDescrizioneEsito.AutoSize = false;
            lblDescrizioneEsito.Location = new System.Drawing.Point(18, 132);
            lblDescrizioneEsito.Name = "lblDescrizioneEsito";
            lblDescrizioneEsito.Size = new System.Drawing.Size(894, 36);
            lblDescrizioneEsito.Text = "Descrizione esito";
            lblDescrizioneEsito.TextWrap = true;
            // 
            // grdEsiti
            // 
            grdEsiti.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            grdEsiti.Location = new System.Drawing.Point(18, 172);
            grdEsiti.Name = "grdEsiti";
            grdEsiti.Size = new System.Drawing.Size(894, 250);
            // 
            // UcMostraEsitiWiz
            // 
            Controls.Add(lblDescrizioneEsito);
            Controls.Add(grdEsiti);
            Name = "UcMostraEsitiWiz";
            Controls.SetChildIndex(lblDescrizioneEsito, 0);
            Controls.SetChildIndex(grdEsiti, 0);
            ((System.ComponentModel.ISupportInitialize)grdEsiti).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
