namespace TestScrapingLauncher
{
    partial class UcListaSoggettiFiscali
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
            components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.dimensioniColonneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadDurcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdVerifica = new Telerik.WinControls.UI.RadButton();
            this.cmdAnnulla = new Telerik.WinControls.UI.RadButton();
            this.cmdSalva = new Telerik.WinControls.UI.RadButton();
            this.ucGridSoggettiFiscali = new Controlli.UcGridSoggettiFiscali();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmdVerifica)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdSalva)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dimensioniColonneToolStripMenuItem,
            this.downloadDurcToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(190, 48);
            // 
            // dimensioniColonneToolStripMenuItem
            // 
            this.dimensioniColonneToolStripMenuItem.Name = "dimensioniColonneToolStripMenuItem";
            this.dimensioniColonneToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.dimensioniColonneToolStripMenuItem.Text = "Dimensioni colonne...";
            this.dimensioniColonneToolStripMenuItem.Click += new System.EventHandler(this.dimensioniColonneToolStripMenuItem_Click);
            // 
            // downloadDurcToolStripMenuItem
            // 
            this.downloadDurcToolStripMenuItem.Name = "downloadDurcToolStripMenuItem";
            this.downloadDurcToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.downloadDurcToolStripMenuItem.Text = "Download Durc...";
            // 
            // cmdVerifica
            // 
            this.cmdVerifica.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdVerifica.Location = new System.Drawing.Point(760, 396);
            this.cmdVerifica.Name = "cmdVerifica";
            this.cmdVerifica.Size = new System.Drawing.Size(75, 25);
            this.cmdVerifica.TabIndex = 79;
            this.cmdVerifica.Text = "Verifica...";
            this.cmdVerifica.Click += new System.EventHandler(this.cmdVerifica_Click);
            ((Telerik.WinControls.UI.RadButtonElement)(this.cmdVerifica.GetChildAt(0))).Text = "Verifica...";
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(0))).BackColor2 = System.Drawing.Color.FromArgb(31, 177, 201);
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(0))).BackColor3 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(0))).BackColor4 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(0))).NumberOfColors = 2;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(0))).BackColor = System.Drawing.Color.FromArgb(67, 98, 123);
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(0))).StretchHorizontally = false;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(0))).StretchVertically = false;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(0))).ImageScaling = Telerik.WinControls.Enumerations.ImageScaling.None;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(0))).SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(0))).AutoSize = false;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(1))).LineLimit = false;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(1))).ForeColor = System.Drawing.Color.White;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(1).GetChildAt(1))).Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(2))).ForeColor2 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(2))).ForeColor3 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(2))).ForeColor4 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdVerifica.GetChildAt(0).GetChildAt(2))).ForeColor = System.Drawing.Color.Empty;
            // 
            // cmdAnnulla
            // 
            this.cmdAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdAnnulla.Location = new System.Drawing.Point(841, 396);
            this.cmdAnnulla.Name = "cmdAnnulla";
            this.cmdAnnulla.Size = new System.Drawing.Size(75, 25);
            this.cmdAnnulla.TabIndex = 80;
            this.cmdAnnulla.Text = "Annulla..";
            this.cmdAnnulla.Click += new System.EventHandler(this.cmdAnnulla_Click);
            ((Telerik.WinControls.UI.RadButtonElement)(this.cmdAnnulla.GetChildAt(0))).Text = "Annulla..";
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(0))).BackColor2 = System.Drawing.Color.FromArgb(31, 177, 201);
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(0))).BackColor3 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(0))).BackColor4 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(0))).NumberOfColors = 2;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(0))).BackColor = System.Drawing.Color.FromArgb(67, 98, 123);
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(0))).StretchHorizontally = false;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(0))).StretchVertically = false;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(0))).ImageScaling = Telerik.WinControls.Enumerations.ImageScaling.None;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(0))).SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(0))).AutoSize = false;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(1))).LineLimit = false;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(1))).ForeColor = System.Drawing.Color.White;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(1).GetChildAt(1))).Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(2))).ForeColor2 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(2))).ForeColor3 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(2))).ForeColor4 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdAnnulla.GetChildAt(0).GetChildAt(2))).ForeColor = System.Drawing.Color.Empty;
            // 
            // cmdSalva
            // 
            this.cmdSalva.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSalva.Location = new System.Drawing.Point(922, 396);
            this.cmdSalva.Name = "cmdSalva";
            this.cmdSalva.Size = new System.Drawing.Size(75, 25);
            this.cmdSalva.TabIndex = 81;
            this.cmdSalva.Text = "Conferma";
            this.cmdSalva.Click += new System.EventHandler(this.cmdSalva_Click);
            ((Telerik.WinControls.UI.RadButtonElement)(this.cmdSalva.GetChildAt(0))).Text = "Conferma";
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(0))).BackColor2 = System.Drawing.Color.FromArgb(31, 177, 201);
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(0))).BackColor3 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(0))).BackColor4 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(0))).NumberOfColors = 2;
            ((Telerik.WinControls.Primitives.FillPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(0))).BackColor = System.Drawing.Color.FromArgb(67, 98, 123);
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(0))).StretchHorizontally = false;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(0))).StretchVertically = false;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(0))).ImageScaling = Telerik.WinControls.Enumerations.ImageScaling.None;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(0))).SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            ((Telerik.WinControls.Primitives.ImagePrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(0))).AutoSize = false;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(1))).LineLimit = false;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(1))).ForeColor = System.Drawing.Color.White;
            ((Telerik.WinControls.Primitives.TextPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(1).GetChildAt(1))).Alignment = System.Drawing.ContentAlignment.MiddleCenter;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(2))).ForeColor2 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(2))).ForeColor3 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(2))).ForeColor4 = System.Drawing.Color.Empty;
            ((Telerik.WinControls.Primitives.BorderPrimitive)(this.cmdSalva.GetChildAt(0).GetChildAt(2))).ForeColor = System.Drawing.Color.Empty;
            // 
            // ucGridSoggettiFiscali
            // 
            this.ucGridSoggettiFiscali.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucGridSoggettiFiscali.Location = new System.Drawing.Point(3, 3);
            this.ucGridSoggettiFiscali.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucGridSoggettiFiscali.Name = "ucGridSoggettiFiscali";
            this.ucGridSoggettiFiscali.Size = new System.Drawing.Size(1008, 423);
            this.ucGridSoggettiFiscali.TabIndex = 82;
            // 
            // UcListaSoggettiFiscali
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cmdSalva);
            this.Controls.Add(this.cmdAnnulla);
            this.Controls.Add(this.cmdVerifica);
            this.Controls.Add(this.ucGridSoggettiFiscali);
            this.Name = "UcListaSoggettiFiscali";
            this.Size = new System.Drawing.Size(1048, 445);
            this.Controls.SetChildIndex(this.ucGridSoggettiFiscali, 0);
            this.Controls.SetChildIndex(this.cmdVerifica, 0);
            this.Controls.SetChildIndex(this.cmdAnnulla, 0);
            this.Controls.SetChildIndex(this.cmdSalva, 0);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cmdVerifica)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmdSalva)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem dimensioniColonneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadDurcToolStripMenuItem;
        private Telerik.WinControls.UI.RadButton cmdVerifica;
        private Telerik.WinControls.UI.RadButton cmdAnnulla;
        private Telerik.WinControls.UI.RadButton cmdSalva;
        private Controlli.UcGridSoggettiFiscali ucGridSoggettiFiscali;
    }
}
