using TestScrapingLauncher.Controlli;

namespace TestScrapingLauncher
{
    partial class UcImportCLPCDatiMancanti
    {
        #region Codice generato da Progettazione componenti

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione.
        /// I dati del condominio, il suo recapito e le opzioni di importazione delle anagrafiche.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            label13 = new System.Windows.Forms.Label();
            txtCodice = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            txtCF = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            txtNome = new System.Windows.Forms.TextBox();
            pnlRecapito = new Telerik.WinControls.UI.RadPanel();
            label4 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            txtIndirizzo = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            txtCivico = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            cmbComune = new System.Windows.Forms.ComboBox();
            txtComune = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            txtCAP = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            txtProvincia = new System.Windows.Forms.TextBox();
            pnlImportAnagrafiche = new Telerik.WinControls.UI.RadPanel();
            label10 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            cmbTipoSoftwareInput = new System.Windows.Forms.ComboBox();
            label5 = new System.Windows.Forms.Label();
            txtFileAnagrafica = new System.Windows.Forms.TextBox();
            cmdFileSelect = new DalriNixRadButton();
            chkVerificheCatasto = new Telerik.WinControls.UI.RadCheckBox();
            chkCreaAncheAnaCFVuoto = new Telerik.WinControls.UI.RadCheckBox();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            cmdSalva = new Telerik.WinControls.UI.RadButton();
            radPanel1.SuspendLayout();
            pnlRecapito.SuspendLayout();
            pnlImportAnagrafiche.SuspendLayout();
            radPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // picIconaOperazione
            // 
            picIconaOperazione.Location = new System.Drawing.Point(12, 10);
            picIconaOperazione.Name = "picIconaOperazione";
            picIconaOperazione.Size = new System.Drawing.Size(40, 40);
            picIconaOperazione.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lblTitoloOperazione
            // 
            lblTitoloOperazione.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            lblTitoloOperazione.Location = new System.Drawing.Point(60, 18);
            lblTitoloOperazione.Name = "lblTitoloOperazione";
            lblTitoloOperazione.Text = "Dati mancanti del condominio";
            // 
            // radPanel1
            // 
            radPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new System.Drawing.Size(700, 60);
            radPanel1.Controls.Add(picIconaOperazione);
            radPanel1.Controls.Add(lblTitoloOperazione);
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(12, 70);
            label13.Name = "label13";
            label13.Text = "Codice";
            // 
            // txtCodice
            // 
            txtCodice.Location = new System.Drawing.Point(12, 88);
            txtCodice.Name = "txtCodice";
            txtCodice.Size = new System.Drawing.Size(91, 23);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(110, 70);
            label2.Name = "label2";
            label2.Text = "Codice fiscale";
            // 
            // txtCF
            // 
            txtCF.Location = new System.Drawing.Point(110, 88);
            txtCF.Name = "txtCF";
            txtCF.Size = new System.Drawing.Size(234, 23);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(355, 70);
            label1.Name = "label1";
            label1.Text = "Nome del condominio";
            // 
            // txtNome
            // 
            txtNome.Location = new System.Drawing.Point(355, 88);
            txtNome.Name = "txtNome";
            txtNome.Size = new System.Drawing.Size(317, 23);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            label4.Location = new System.Drawing.Point(0, 0);
            label4.Name = "label4";
            label4.Text = "Recapito";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(0, 22);
            label6.Name = "label6";
            label6.Text = "Indirizzo";
            // 
            // txtIndirizzo
            // 
            txtIndirizzo.Location = new System.Drawing.Point(0, 40);
            txtIndirizzo.Name = "txtIndirizzo";
            txtIndirizzo.Size = new System.Drawing.Size(332, 23);
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(343, 22);
            label7.Name = "label7";
            label7.Text = "N. Civico";
            // 
            // txtCivico
            // 
            txtCivico.Location = new System.Drawing.Point(343, 40);
            txtCivico.Name = "txtCivico";
            txtCivico.Size = new System.Drawing.Size(80, 23);
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(0, 66);
            label9.Name = "label9";
            label9.Text = "Comune";
            // 
            // cmbComune
            // 
            cmbComune.Location = new System.Drawing.Point(0, 84);
            cmbComune.Name = "cmbComune";
            cmbComune.Size = new System.Drawing.Size(245, 23);
            // 
            // txtComune
            // 
            txtComune.Location = new System.Drawing.Point(435, 84);
            txtComune.Name = "txtComune";
            txtComune.Size = new System.Drawing.Size(225, 23);
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(251, 66);
            label8.Name = "label8";
            label8.Text = "CAP";
            // 
            // txtCAP
            // 
            txtCAP.Location = new System.Drawing.Point(251, 84);
            txtCAP.Name = "txtCAP";
            txtCAP.Size = new System.Drawing.Size(80, 23);
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(343, 66);
            label11.Name = "label11";
            label11.Text = "Provincia";
            // 
            // txtProvincia
            // 
            txtProvincia.Location = new System.Drawing.Point(343, 84);
            txtProvincia.Name = "txtProvincia";
            txtProvincia.Size = new System.Drawing.Size(80, 23);
            // 
            // pnlRecapito
            // 
            pnlRecapito.Location = new System.Drawing.Point(12, 124);
            pnlRecapito.Name = "pnlRecapito";
            pnlRecapito.Size = new System.Drawing.Size(660, 112);
            pnlRecapito.Controls.Add(label4);
            pnlRecapito.Controls.Add(label6);
            pnlRecapito.Controls.Add(txtIndirizzo);
            pnlRecapito.Controls.Add(label7);
            pnlRecapito.Controls.Add(txtCivico);
            pnlRecapito.Controls.Add(label9);
            pnlRecapito.Controls.Add(cmbComune);
            pnlRecapito.Controls.Add(label8);
            pnlRecapito.Controls.Add(txtCAP);
            pnlRecapito.Controls.Add(label11);
            pnlRecapito.Controls.Add(txtProvincia);
            pnlRecapito.Controls.Add(txtComune);
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            label10.Location = new System.Drawing.Point(0, 0);
            label10.Name = "label10";
            label10.Text = "Importazione anagrafiche";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(0, 22);
            label3.Name = "label3";
            label3.Text = "Software di provenienza delle anagrafiche";
            // 
            // cmbTipoSoftwareInput
            // 
            cmbTipoSoftwareInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbTipoSoftwareInput.Location = new System.Drawing.Point(0, 40);
            cmbTipoSoftwareInput.Name = "cmbTipoSoftwareInput";
            cmbTipoSoftwareInput.Size = new System.Drawing.Size(400, 23);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(0, 66);
            label5.Name = "label5";
            label5.Text = "File anagrafiche";
            // 
            // txtFileAnagrafica
            // 
            txtFileAnagrafica.Location = new System.Drawing.Point(0, 84);
            txtFileAnagrafica.Name = "txtFileAnagrafica";
            txtFileAnagrafica.Size = new System.Drawing.Size(400, 23);
            // 
            // cmdFileSelect
            // 
            cmdFileSelect.Location = new System.Drawing.Point(406, 82);
            cmdFileSelect.Name = "cmdFileSelect";
            cmdFileSelect.Size = new System.Drawing.Size(32, 27);
            cmdFileSelect.Text = "...";
            cmdFileSelect.Click += cmdFileSelect_Click;
            // 
            // chkVerificheCatasto
            // 
            chkVerificheCatasto.AutoSize = true;
            chkVerificheCatasto.Location = new System.Drawing.Point(0, 114);
            chkVerificheCatasto.Name = "chkVerificheCatasto";
            chkVerificheCatasto.Text = "Effettua anche la verifica dati catastali tramite collegamento con Agenzia delle entrate.";
            // 
            // chkCreaAncheAnaCFVuoto
            // 
            chkCreaAncheAnaCFVuoto.AutoSize = true;
            chkCreaAncheAnaCFVuoto.Location = new System.Drawing.Point(0, 138);
            chkCreaAncheAnaCFVuoto.Name = "chkCreaAncheAnaCFVuoto";
            chkCreaAncheAnaCFVuoto.Text = "Crea anche le anagrafiche che nelle sorgenti dati non hanno il codice fiscale";
            // 
            // pnlImportAnagrafiche
            // 
            pnlImportAnagrafiche.Location = new System.Drawing.Point(12, 246);
            pnlImportAnagrafiche.Name = "pnlImportAnagrafiche";
            pnlImportAnagrafiche.Size = new System.Drawing.Size(660, 164);
            pnlImportAnagrafiche.Controls.Add(label10);
            pnlImportAnagrafiche.Controls.Add(label3);
            pnlImportAnagrafiche.Controls.Add(cmbTipoSoftwareInput);
            pnlImportAnagrafiche.Controls.Add(label5);
            pnlImportAnagrafiche.Controls.Add(txtFileAnagrafica);
            pnlImportAnagrafiche.Controls.Add(cmdFileSelect);
            pnlImportAnagrafiche.Controls.Add(chkVerificheCatasto);
            pnlImportAnagrafiche.Controls.Add(chkCreaAncheAnaCFVuoto);
            // 
            // cmdSalva
            // 
            cmdSalva.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cmdSalva.Location = new System.Drawing.Point(557, 11);
            cmdSalva.Name = "cmdSalva";
            cmdSalva.Size = new System.Drawing.Size(131, 28);
            cmdSalva.Text = "Salva";
            // 
            // radPanel2
            // 
            radPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Size = new System.Drawing.Size(700, 50);
            radPanel2.Controls.Add(cmdSalva);
            // 
            // UcImportCLPCDatiMancanti
            // 
            Name = "UcImportCLPCDatiMancanti";
            Size = new System.Drawing.Size(700, 470);
            Controls.Add(label13);
            Controls.Add(txtCodice);
            Controls.Add(label2);
            Controls.Add(txtCF);
            Controls.Add(label1);
            Controls.Add(txtNome);
            Controls.Add(pnlRecapito);
            Controls.Add(pnlImportAnagrafiche);
            Controls.Add(radPanel2);
            Controls.Add(radPanel1);
            radPanel1.ResumeLayout(false);
            pnlRecapito.ResumeLayout(false);
            pnlRecapito.PerformLayout();
            pnlImportAnagrafiche.ResumeLayout(false);
            pnlImportAnagrafiche.PerformLayout();
            radPanel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
