namespace TestScrapingLauncher.Forms.Controlli.Wizards.PagineBase
{
    partial class UcSceltaCondominioWiz
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            radLabel1 = new Telerik.WinControls.UI.RadLabel();
            lstProfili = new Telerik.WinControls.UI.RadListView();
            ((System.ComponentModel.ISupportInitialize)lstProfili).BeginInit();
            SuspendLayout();
            // 
            // radLabel1
            // 
            radLabel1.Location = new System.Drawing.Point(18, 134);
            radLabel1.Name = "radLabel1";
            radLabel1.Text = "Scegli il condominio";
            // 
            // lstProfili
            // 
            lstProfili.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lstProfili.Location = new System.Drawing.Point(18, 158);
            lstProfili.Name = "lstProfili";
            lstProfili.ShowCheckBoxes = true;
            lstProfili.Size = new System.Drawing.Size(894, 264);
            lstProfili.ViewType = Telerik.WinControls.UI.ListViewType.DetailsView;
            lstProfili.ColumnCreating += LstProfili_ColumnCreating;
            lstProfili.CellFormatting += LstProfili_CellFormatting;
            lstProfili.ItemCheckedChanging += LstProfili_ItemCheckedChanging;
            lstProfili.ItemCheckedChanged += LstProfili_ItemCheckedChanged;
            lstProfili.ItemMouseDoubleClick += LstProfili_ItemMouseDoubleClick;
            // 
            // UcSceltaCondominioWiz
            // 
            Controls.Add(radLabel1);
            Controls.Add(lstProfili);
            Name = "UcSceltaCondominioWiz";
            Controls.SetChildIndex(radLabel1, 0);
            Controls.SetChildIndex(lstProfili, 0);
            ((System.ComponentModel.ISupportInitialize)lstProfili).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Telerik.WinControls.UI.RadListView lstProfili;
    }
}
