namespace TestScrapingLauncher
{
    partial class FrmChiediDurc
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmChiediDurc));
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdAnnulla = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCartella = new System.Windows.Forms.Label();
            this.txtCFPiva = new System.Windows.Forms.TextBox();
            this.cmdVerificaDurc = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbCondominio = new System.Windows.Forms.ComboBox();
            this.cmdDownloadDurc = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.Location = new System.Drawing.Point(691, 469);
            this.cmdOK.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(97, 28);
            this.cmdOK.TabIndex = 38;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            // 
            // cmdAnnulla
            // 
            this.cmdAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdAnnulla.Location = new System.Drawing.Point(31, 469);
            this.cmdAnnulla.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmdAnnulla.Name = "cmdAnnulla";
            this.cmdAnnulla.Size = new System.Drawing.Size(85, 28);
            this.cmdAnnulla.TabIndex = 37;
            this.cmdAnnulla.Text = "Annulla";
            this.cmdAnnulla.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(21, 460);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(779, 1);
            this.label2.TabIndex = 39;
            // 
            // lblCartella
            // 
            this.lblCartella.AutoSize = true;
            this.lblCartella.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCartella.Location = new System.Drawing.Point(24, 20);
            this.lblCartella.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCartella.Name = "lblCartella";
            this.lblCartella.Size = new System.Drawing.Size(210, 13);
            this.lblCartella.TabIndex = 87;
            this.lblCartella.Text = "Codice fiscale / Partita Iva del Fornitore";
            // 
            // txtCFPiva
            // 
            this.txtCFPiva.Location = new System.Drawing.Point(28, 38);
            this.txtCFPiva.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtCFPiva.Name = "txtCFPiva";
            this.txtCFPiva.Size = new System.Drawing.Size(252, 23);
            this.txtCFPiva.TabIndex = 92;
            // 
            // cmdVerificaDurc
            // 
            this.cmdVerificaDurc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdVerificaDurc.BackColor = System.Drawing.Color.White;
            this.cmdVerificaDurc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdVerificaDurc.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdVerificaDurc.Image = ((System.Drawing.Image)(resources.GetObject("cmdVerificaDurc.Image")));
            this.cmdVerificaDurc.Location = new System.Drawing.Point(657, 27);
            this.cmdVerificaDurc.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmdVerificaDurc.Name = "cmdVerificaDurc";
            this.cmdVerificaDurc.Size = new System.Drawing.Size(133, 82);
            this.cmdVerificaDurc.TabIndex = 93;
            this.cmdVerificaDurc.Text = "Verifica";
            this.cmdVerificaDurc.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cmdVerificaDurc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.cmdVerificaDurc.UseVisualStyleBackColor = false;
            this.cmdVerificaDurc.Click += new System.EventHandler(this.cmdVerificaDurc_Click);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtLog.Location = new System.Drawing.Point(28, 142);
            this.txtLog.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtLog.Name = "txtLog";
            this.txtLog.Size = new System.Drawing.Size(603, 312);
            this.txtLog.TabIndex = 94;
            this.txtLog.Text = "";
            this.txtLog.WordWrap = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(28, 123);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 95;
            this.label1.Text = "Esito";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(24, 66);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(133, 13);
            this.label3.TabIndex = 96;
            this.label3.Text = "Condominio richiedente";
            // 
            // cmbCondominio
            // 
            this.cmbCondominio.FormattingEnabled = true;
            this.cmbCondominio.Location = new System.Drawing.Point(28, 84);
            this.cmbCondominio.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmbCondominio.Name = "cmbCondominio";
            this.cmbCondominio.Size = new System.Drawing.Size(537, 23);
            this.cmbCondominio.TabIndex = 97;
            // 
            // cmdDownloadDurc
            // 
            this.cmdDownloadDurc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdDownloadDurc.BackColor = System.Drawing.Color.White;
            this.cmdDownloadDurc.Enabled = false;
            this.cmdDownloadDurc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdDownloadDurc.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdDownloadDurc.Image = ((System.Drawing.Image)(resources.GetObject("cmdDownloadDurc.Image")));
            this.cmdDownloadDurc.Location = new System.Drawing.Point(657, 142);
            this.cmdDownloadDurc.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cmdDownloadDurc.Name = "cmdDownloadDurc";
            this.cmdDownloadDurc.Size = new System.Drawing.Size(133, 129);
            this.cmdDownloadDurc.TabIndex = 98;
            this.cmdDownloadDurc.Text = "Download Durc..";
            this.cmdDownloadDurc.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cmdDownloadDurc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.cmdDownloadDurc.UseVisualStyleBackColor = false;
            this.cmdDownloadDurc.Click += new System.EventHandler(this.cmdDownloadDurc_Click);
            // 
            // FrmChiediDurc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(827, 517);
            this.Controls.Add(this.cmdDownloadDurc);
            this.Controls.Add(this.cmbCondominio);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmdVerificaDurc);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.txtCFPiva);
            this.Controls.Add(this.lblCartella);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdAnnulla);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "FrmChiediDurc";
            this.Text = "Richiesta Durc...";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdAnnulla;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblCartella;
        private System.Windows.Forms.TextBox txtCFPiva;
        private System.Windows.Forms.Button cmdVerificaDurc;
        private System.Windows.Forms.RichTextBox txtLog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbCondominio;
        private System.Windows.Forms.Button cmdDownloadDurc;
    }
}
