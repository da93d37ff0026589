namespace TestScrapingLauncher;

partial class UcOrdinaServizio
{
    private System.ComponentModel.IContainer components = null;
    private Telerik.WinControls.UI.RadLabel lblTitoloOperazione;
    private Telerik.WinControls.UI.RadLabel lblTitolo;
    private Telerik.WinControls.UI.RadListView listViewServizi;
    private Telerik.WinControls.UI.RadButton cmdAnnulla;
    private Telerik.WinControls.UI.RadButton cmdProcedi;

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
        this.lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
        this.lblTitolo = new Telerik.WinControls.UI.RadLabel();
        this.listViewServizi = new Telerik.WinControls.UI.RadListView();
        this.cmdAnnulla = new Telerik.WinControls.UI.RadButton();
        this.cmdProcedi = new Telerik.WinControls.UI.RadButton();
        ((System.ComponentModel.ISupportInitialize)(this.lblTitoloOperazione)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.lblTitolo)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.listViewServizi)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmdProcedi)).BeginInit();
        this.SuspendLayout();
        // 
        // lblTitoloOperazione
        // 
        this.lblTitoloOperazione.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
        this.lblTitoloOperazione.Location = new System.Drawing.Point(12, 10);
        this.lblTitoloOperazione.Name = "lblTitoloOperazione";
        this.lblTitoloOperazione.Size = new System.Drawing.Size(700, 25);
        this.lblTitoloOperazione.TabIndex = 0;
        this.lblTitoloOperazione.Text = "Acquista servizi";
        // 
        // lblTitolo
        // 
        this.lblTitolo.Location = new System.Drawing.Point(12, 40);
        this.lblTitolo.Name = "lblTitolo";
        this.lblTitolo.Size = new System.Drawing.Size(700, 18);
        this.lblTitolo.TabIndex = 1;
        this.lblTitolo.Text = "Seleziona i servizi di cui richiedere l'attivazione";
        // 
        // listViewServizi
        // 
        this.listViewServizi.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.listViewServizi.Location = new System.Drawing.Point(12, 66);
        this.listViewServizi.Name = "listViewServizi";
        this.listViewServizi.Size = new System.Drawing.Size(776, 306);
        this.listViewServizi.TabIndex = 2;
        // 
        // cmdAnnulla
        // 
        this.cmdAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdAnnulla.Location = new System.Drawing.Point(632, 382);
        this.cmdAnnulla.Name = "cmdAnnulla";
        this.cmdAnnulla.Size = new System.Drawing.Size(75, 25);
        this.cmdAnnulla.TabIndex = 3;
        this.cmdAnnulla.Text = "Annulla";
        this.cmdAnnulla.Click += new System.EventHandler(this.cmdAnnulla_Click);
        // 
        // cmdProcedi
        // 
        this.cmdProcedi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cmdProcedi.Location = new System.Drawing.Point(713, 382);
        this.cmdProcedi.Name = "cmdProcedi";
        this.cmdProcedi.Size = new System.Drawing.Size(75, 25);
        this.cmdProcedi.TabIndex = 4;
        this.cmdProcedi.Text = "Procedi";
        this.cmdProcedi.Click += new System.EventHandler(this.cmdProcedi_Click);
        // 
        // UcOrdinaServizio
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.lblTitoloOperazione);
        this.Controls.Add(this.lblTitolo);
        this.Controls.Add(this.listViewServizi);
        this.Controls.Add(this.cmdAnnulla);
        this.Controls.Add(this.cmdProcedi);
        this.Name = "UcOrdinaServizio";
        this.Size = new System.Drawing.Size(800, 420);
        ((System.ComponentModel.ISupportInitialize)(this.lblTitoloOperazione)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.lblTitolo)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.listViewServizi)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmdAnnulla)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmdProcedi)).EndInit();
        this.ResumeLayout(false);
    }
}
