namespace TestScrapingLauncher
{
    partial class FrmParametriRichiestaDelega
    {
        private System.Windows.Forms.ErrorProvider errorProvider;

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
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdAnnulla = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.txtRichiesteDelega = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(358, 169);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(72, 23);
            this.cmdOK.TabIndex = 38;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            // 
            // cmdAnnulla
            // 
            this.cmdAnnulla.Location = new System.Drawing.Point(25, 169);
            this.cmdAnnulla.Name = "cmdAnnulla";
            this.cmdAnnulla.Size = new System.Drawing.Size(62, 23);
            this.cmdAnnulla.TabIndex = 37;
            this.cmdAnnulla.Text = "Annulla";
            this.cmdAnnulla.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(15, 161);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(424, 1);
            this.label2.TabIndex = 39;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label21.Location = new System.Drawing.Point(12, 9);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(404, 13);
            this.label21.TabIndex = 57;
            this.label21.Text = "Formato: <Codice Fiscale Condominio> TAB <Codice Fiscale Amministratore>";
            // 
            // txtRichiesteDelega
            // 
            this.txtRichiesteDelega.Location = new System.Drawing.Point(15, 25);
            this.txtRichiesteDelega.Name = "txtRichiesteDelega";
            this.txtRichiesteDelega.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.txtRichiesteDelega.Size = new System.Drawing.Size(424, 129);
            this.txtRichiesteDelega.TabIndex = 56;
            this.txtRichiesteDelega.Text = "";
            // 
            // FrmParametriRichiestaDelega
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(449, 206);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.txtRichiesteDelega);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdAnnulla);
            this.Name = "FrmParametriRichiestaDelega";
            this.Text = "Specificare parametri";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdAnnulla;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.RichTextBox txtRichiesteDelega;
    }
}
