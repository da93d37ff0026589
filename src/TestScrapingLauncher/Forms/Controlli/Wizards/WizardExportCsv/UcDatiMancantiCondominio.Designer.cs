namespace TestScrapingLauncher.Forms.Controlli.Wizards.WizardExportCsv
{
    partial class UcDatiMancantiCondominio
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            Telerik.WinControls.UI.TableViewDefinition tableViewDefinition1 = new Telerik.WinControls.UI.TableViewDefinition();
            this.txtCodiceCatastaleComune = new System.Windows.Forms.TextBox();
            this.txtCAP = new System.Windows.Forms.TextBox();
            this.txtCivico = new System.Windows.Forms.TextBox();
            this.txtProvincia = new System.Windows.Forms.TextBox();
            this.txtIndirizzo = new System.Windows.Forms.TextBox();
            this.label6 = new Telerik.WinControls.UI.RadLabel();
            this.label7 = new Telerik.WinControls.UI.RadLabel();
            this.label9 = new Telerik.WinControls.UI.RadLabel();
            this.label11 = new Telerik.WinControls.UI.RadLabel();
            this.label8 = new Telerik.WinControls.UI.RadLabel();
            this.txtCodice = new System.Windows.Forms.TextBox();
            this.label13 = new Telerik.WinControls.UI.RadLabel();
            this.txtCF = new System.Windows.Forms.TextBox();
            this.label2 = new Telerik.WinControls.UI.RadLabel();
            this.txtNome = new System.Windows.Forms.TextBox();
            this.label1 = new Telerik.WinControls.UI.RadLabel();
            this.grdIban = new Telerik.WinControls.UI.RadGridView();
            this.label3 = new Telerik.WinControls.UI.RadLabel();
            this.txtNomeComune = new System.Windows.Forms.TextBox();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWizard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAvanti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdIndietro)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdIban)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdIban.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.label3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdAvanti
            // 
            this.cmdAvanti.Location = new System.Drawing.Point(714, 8);
            // 
            // cmdAnnulla
            // 
            this.cmdAnnulla.Location = new System.Drawing.Point(811, 8);
            // 
            // cmdIndietro
            // 
            this.cmdIndietro.Location = new System.Drawing.Point(623, 8);
            // 
            // txtCodiceCatastaleComune
            // 
            this.txtCodiceCatastaleComune.Location = new System.Drawing.Point(496, 244);
            this.txtCodiceCatastaleComune.Name = "txtCodiceCatastaleComune";
            this.txtCodiceCatastaleComune.Size = new System.Drawing.Size(80, 23);
            this.txtCodiceCatastaleComune.TabIndex = 160;
            this.txtCodiceCatastaleComune.Visible = false;
            // 
            // txtCAP
            // 
            this.txtCAP.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtCAP.Location = new System.Drawing.Point(281, 244);
            this.txtCAP.Name = "txtCAP";
            this.txtCAP.Size = new System.Drawing.Size(80, 23);
            this.txtCAP.TabIndex = 158;
            // 
            // txtCivico
            // 
            this.txtCivico.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtCivico.Location = new System.Drawing.Point(385, 200);
            this.txtCivico.Name = "txtCivico";
            this.txtCivico.Size = new System.Drawing.Size(80, 23);
            this.txtCivico.TabIndex = 156;
            // 
            // txtProvincia
            // 
            this.txtProvincia.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtProvincia.Location = new System.Drawing.Point(385, 244);
            this.txtProvincia.Name = "txtProvincia";
            this.txtProvincia.Size = new System.Drawing.Size(80, 23);
            this.txtProvincia.TabIndex = 162;
            // 
            // txtIndirizzo
            // 
            this.txtIndirizzo.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtIndirizzo.Location = new System.Drawing.Point(31, 200);
            this.txtIndirizzo.Name = "txtIndirizzo";
            this.txtIndirizzo.Size = new System.Drawing.Size(330, 23);
            this.txtIndirizzo.TabIndex = 154;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(33, 184);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(63, 18);
            this.label6.TabIndex = 153;
            this.label6.Text = "Indirizzo (*)";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(385, 183);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 18);
            this.label7.TabIndex = 155;
            this.label7.Text = "N. Civico (*)";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(30, 227);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(63, 18);
            this.label9.TabIndex = 159;
            this.label9.Text = "Comune (*)";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(385, 228);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(66, 18);
            this.label11.TabIndex = 161;
            this.label11.Text = "Provincia (*)";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(281, 228);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(42, 18);
            this.label8.TabIndex = 157;
            this.label8.Text = "CAP (*)";
            // 
            // txtCodice
            // 
            this.txtCodice.Location = new System.Drawing.Point(32, 156);
            this.txtCodice.Name = "txtCodice";
            this.txtCodice.Size = new System.Drawing.Size(91, 23);
            this.txtCodice.TabIndex = 152;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(32, 139);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(55, 18);
            this.label13.TabIndex = 151;
            this.label13.Text = "Codice (*)";
            // 
            // txtCF
            // 
            this.txtCF.Location = new System.Drawing.Point(127, 156);
            this.txtCF.Name = "txtCF";
            this.txtCF.Size = new System.Drawing.Size(234, 23);
            this.txtCF.TabIndex = 150;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(131, 139);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 18);
            this.label2.TabIndex = 149;
            this.label2.Text = "Codice fiscale (*)";
            // 
            // txtNome
            // 
            this.txtNome.Location = new System.Drawing.Point(385, 156);
            this.txtNome.Name = "txtNome";
            this.txtNome.Size = new System.Drawing.Size(304, 23);
            this.txtNome.TabIndex = 148;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(385, 139);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 18);
            this.label1.TabIndex = 147;
            this.label1.Text = "Nome del condominio (*)";
            // 
            // grdIban
            // 
            this.grdIban.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdIban.Location = new System.Drawing.Point(30, 291);
            this.grdIban.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.grdIban.Name = "grdIban";
            this.grdIban.Size = new System.Drawing.Size(874, 131);
            this.grdIban.TabIndex = 165;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(32, 273);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(122, 18);
            this.label3.TabIndex = 166;
            this.label3.Text = "Coordinate bancarie (*)";
            // 
            // txtNomeComune
            // 
            this.txtNomeComune.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtNomeComune.Location = new System.Drawing.Point(30, 244);
            this.txtNomeComune.Name = "txtNomeComune";
            this.txtNomeComune.Size = new System.Drawing.Size(245, 23);
            this.txtNomeComune.TabIndex = 167;
            // 
            // radLabel1
            // 
            this.radLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.radLabel1.ForeColor = System.Drawing.Color.DarkRed;
            this.radLabel1.Location = new System.Drawing.Point(650, 267);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size(232, 18);
            this.radLabel1.TabIndex = 168;
            this.radLabel1.Text = "I campi contraddistinti da '*' sono obbligatori";
            // 
            // UcDatiMancantiCondominio
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radLabel1);
            this.Controls.Add(this.txtNomeComune);
            this.Controls.Add(this.grdIban);
            this.Controls.Add(this.txtCodiceCatastaleComune);
            this.Controls.Add(this.txtCAP);
            this.Controls.Add(this.txtCivico);
            this.Controls.Add(this.txtProvincia);
            this.Controls.Add(this.txtIndirizzo);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txtCodice);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.txtCF);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtNome);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Name = "UcDatiMancantiCondominio";
            this.Size = new System.Drawing.Size(951, 471);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.txtNome, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.txtCF, 0);
            this.Controls.SetChildIndex(this.label13, 0);
            this.Controls.SetChildIndex(this.txtCodice, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.label11, 0);
            this.Controls.SetChildIndex(this.label9, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.txtIndirizzo, 0);
            this.Controls.SetChildIndex(this.txtProvincia, 0);
            this.Controls.SetChildIndex(this.txtCivico, 0);
            this.Controls.SetChildIndex(this.txtCAP, 0);
            this.Controls.SetChildIndex(this.txtCodiceCatastaleComune, 0);
            this.Controls.SetChildIndex(this.grdIban, 0);
            this.Controls.SetChildIndex(this.txtNomeComune, 0);
            this.Controls.SetChildIndex(this.radLabel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWizard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAvanti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdIndietro)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdIban.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdIban)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.label3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtCodiceCatastaleComune;
        private System.Windows.Forms.TextBox txtCAP;
        private System.Windows.Forms.TextBox txtCivico;
        private System.Windows.Forms.TextBox txtProvincia;
        private System.Windows.Forms.TextBox txtIndirizzo;
        private Telerik.WinControls.UI.RadLabel label6;
        private Telerik.WinControls.UI.RadLabel label7;
        private Telerik.WinControls.UI.RadLabel label9;
        private Telerik.WinControls.UI.RadLabel label11;
        private Telerik.WinControls.UI.RadLabel label8;
        private System.Windows.Forms.TextBox txtCodice;
        private Telerik.WinControls.UI.RadLabel label13;
        private System.Windows.Forms.TextBox txtCF;
        private Telerik.WinControls.UI.RadLabel label2;
        private System.Windows.Forms.TextBox txtNome;
        private Telerik.WinControls.UI.RadLabel label1;
        private Telerik.WinControls.UI.RadGridView grdIban;
        private Telerik.WinControls.UI.RadLabel label3;
        private System.Windows.Forms.TextBox txtNomeComune;
        private Telerik.WinControls.UI.RadLabel radLabel1;
    }
}
