namespace TestScrapingLauncher
{
    partial class UcResponsabilePrivacy
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            cmdSalva = new Telerik.WinControls.UI.RadButton();
            label15 = new System.Windows.Forms.Label();
            cmbTipoResponsabile = new System.Windows.Forms.ComboBox();
            label3 = new System.Windows.Forms.Label();
            txtTitolo = new System.Windows.Forms.TextBox();
            lbDataIncarico = new System.Windows.Forms.Label();
            dtpDataIncarico = new Telerik.WinControls.UI.RadDateTimePicker();
            label1 = new System.Windows.Forms.Label();
            txtRagioneSociale = new System.Windows.Forms.TextBox();
            label13 = new System.Windows.Forms.Label();
            txtCodiceFiscale = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            txtPIVA = new System.Windows.Forms.TextBox();
            pnlRecapito = new Telerik.WinControls.UI.RadPanel();
            label4 = new System.Windows.Forms.Label();
            txtPresso = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            txtIndirizzo = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            txtCivico = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            txtCAP = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            cmbComune = new System.Windows.Forms.ComboBox();
            label9 = new System.Windows.Forms.Label();
            txtComune = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            txtLocalita = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            txtProvincia = new System.Windows.Forms.TextBox();
            label12 = new System.Windows.Forms.Label();
            txtNazione = new System.Windows.Forms.TextBox();
            label17 = new System.Windows.Forms.Label();
            txtEmail = new System.Windows.Forms.TextBox();
            label16 = new System.Windows.Forms.Label();
            txtPec = new System.Windows.Forms.TextBox();
            label18 = new System.Windows.Forms.Label();
            txtTelefono = new System.Windows.Forms.TextBox();
            label19 = new System.Windows.Forms.Label();
            txtCellulare = new System.Windows.Forms.TextBox();
            label14 = new System.Windows.Forms.Label();
            txtNote = new System.Windows.Forms.TextBox();
            SuspendLayout();
            // radPanel1
            radPanel1.Dock = DockStyle.Top;
            radPanel1.Name = "radPanel1";
            radPanel1.Size = new Size(800, 64);
            radPanel1.Controls.Add(picIconaOperazione);
            radPanel1.Controls.Add(lblTitoloOperazione);
            // picIconaOperazione
            picIconaOperazione.Location = new Point(8, 8);
            picIconaOperazione.Name = "picIconaOperazione";
            picIconaOperazione.Size = new Size(48, 48);
            // lblTitoloOperazione
            lblTitoloOperazione.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblTitoloOperazione.Location = new Point(64, 18);
            lblTitoloOperazione.Name = "lblTitoloOperazione";
            // radPanel2
            radPanel2.Dock = DockStyle.Bottom;
            radPanel2.Name = "radPanel2";
            radPanel2.Padding = new Padding(8);
            radPanel2.Size = new Size(800, 48);
            radPanel2.Controls.Add(cmdSalva);
            // cmdSalva
            cmdSalva.Dock = DockStyle.Right;
            cmdSalva.Name = "cmdSalva";
            cmdSalva.Size = new Size(130, 32);
            cmdSalva.Text = "Salva";
            // label15
            label15.AutoSize = true;
            label15.Location = new Point(16, 80);
            label15.Name = "label15";
            label15.Text = "Tipo responsabile";
            // cmbTipoResponsabile
            cmbTipoResponsabile.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTipoResponsabile.Location = new Point(16, 98);
            cmbTipoResponsabile.Name = "cmbTipoResponsabile";
            cmbTipoResponsabile.Size = new Size(250, 20);
            // label3
            label3.AutoSize = true;
            label3.Location = new Point(276, 80);
            label3.Name = "label3";
            label3.Text = "Titolo";
            // txtTitolo
            txtTitolo.Location = new Point(276, 98);
            txtTitolo.Name = "txtTitolo";
            txtTitolo.Size = new Size(250, 20);
            // lbDataIncarico
            lbDataIncarico.AutoSize = true;
            lbDataIncarico.Location = new Point(536, 80);
            lbDataIncarico.Name = "lbDataIncarico";
            lbDataIncarico.Text = "Data incarico";
            // dtpDataIncarico
            dtpDataIncarico.Location = new Point(536, 98);
            dtpDataIncarico.Name = "dtpDataIncarico";
            dtpDataIncarico.Size = new Size(250, 20);
            // label1
            label1.AutoSize = true;
            label1.Location = new Point(16, 126);
            label1.Name = "label1";
            label1.Text = "Ragione sociale";
            // txtRagioneSociale
            txtRagioneSociale.Location = new Point(16, 144);
            txtRagioneSociale.Name = "txtRagioneSociale";
            txtRagioneSociale.Size = new Size(510, 20);
            // label13
            label13.AutoSize = true;
            label13.Location = new Point(16, 172);
            label13.Name = "label13";
            label13.Text = "Codice fiscale";
            // txtCodiceFiscale
            txtCodiceFiscale.Location = new Point(16, 190);
            txtCodiceFiscale.Name = "txtCodiceFiscale";
            txtCodiceFiscale.Size = new Size(250, 20);
            // label2
            label2.AutoSize = true;
            label2.Location = new Point(276, 172);
            label2.Name = "label2";
            label2.Text = "Partita IVA";
            // txtPIVA
            txtPIVA.Location = new Point(276, 190);
            txtPIVA.Name = "txtPIVA";
            txtPIVA.Size = new Size(250, 20);
            // pnlRecapito
            pnlRecapito.Location = new Point(8, 218);
            pnlRecapito.Name = "pnlRecapito";
            pnlRecapito.Size = new Size(790, 240);
            pnlRecapito.Controls.Add(label4);
            pnlRecapito.Controls.Add(txtPresso);
            pnlRecapito.Controls.Add(label5);
            pnlRecapito.Controls.Add(txtIndirizzo);
            pnlRecapito.Controls.Add(label6);
            pnlRecapito.Controls.Add(txtCivico);
            pnlRecapito.Controls.Add(label7);
            pnlRecapito.Controls.Add(txtCAP);
            pnlRecapito.Controls.Add(label8);
            pnlRecapito.Controls.Add(cmbComune);
            pnlRecapito.Controls.Add(label9);
            pnlRecapito.Controls.Add(txtComune);
            pnlRecapito.Controls.Add(label10);
            pnlRecapito.Controls.Add(txtLocalita);
            pnlRecapito.Controls.Add(label11);
            pnlRecapito.Controls.Add(txtProvincia);
            pnlRecapito.Controls.Add(label12);
            pnlRecapito.Controls.Add(txtNazione);
            pnlRecapito.Controls.Add(label17);
            pnlRecapito.Controls.Add(txtEmail);
            pnlRecapito.Controls.Add(label16);
            pnlRecapito.Controls.Add(txtPec);
            pnlRecapito.Controls.Add(label18);
            pnlRecapito.Controls.Add(txtTelefono);
            pnlRecapito.Controls.Add(label19);
            pnlRecapito.Controls.Add(txtCellulare);
            // label4
            label4.AutoSize = true;
            label4.Location = new Point(8, 8);
            label4.Name = "label4";
            label4.Text = "Presso";
            // txtPresso
            txtPresso.Location = new Point(8, 26);
            txtPresso.Name = "txtPresso";
            txtPresso.Size = new Size(250, 20);
            // label5
            label5.AutoSize = true;
            label5.Location = new Point(268, 8);
            label5.Name = "label5";
            label5.Text = "Indirizzo";
            // txtIndirizzo
            txtIndirizzo.Location = new Point(268, 26);
            txtIndirizzo.Name = "txtIndirizzo";
            txtIndirizzo.Size = new Size(250, 20);
            // label6
            label6.AutoSize = true;
            label6.Location = new Point(528, 8);
            label6.Name = "label6";
            label6.Text = "Civico";
            // txtCivico
            txtCivico.Location = new Point(528, 26);
            txtCivico.Name = "txtCivico";
            txtCivico.Size = new Size(250, 20);
            // label7
            label7.AutoSize = true;
            label7.Location = new Point(8, 54);
            label7.Name = "label7";
            label7.Text = "CAP";
            // txtCAP
            txtCAP.Location = new Point(8, 72);
            txtCAP.Name = "txtCAP";
            txtCAP.Size = new Size(250, 20);
            // label8
            label8.AutoSize = true;
            label8.Location = new Point(268, 54);
            label8.Name = "label8";
            label8.Text = "Comune";
            // cmbComune
            cmbComune.Location = new Point(268, 72);
            cmbComune.Name = "cmbComune";
            cmbComune.Size = new Size(250, 20);
            // label9
            label9.AutoSize = true;
            label9.Location = new Point(528, 54);
            label9.Name = "label9";
            label9.Text = "Descrizione comune";
            // txtComune
            txtComune.Location = new Point(528, 72);
            txtComune.Name = "txtComune";
            txtComune.Size = new Size(250, 20);
            // label10
            label10.AutoSize = true;
            label10.Location = new Point(8, 100);
            label10.Name = "label10";
            label10.Text = "Località";
            // txtLocalita
            txtLocalita.Location = new Point(8, 118);
            txtLocalita.Name = "txtLocalita";
            txtLocalita.Size = new Size(250, 20);
            // label11
            label11.AutoSize = true;
            label11.Location = new Point(268, 100);
            label11.Name = "label11";
            label11.Text = "Provincia";
            // txtProvincia
            txtProvincia.Location = new Point(268, 118);
            txtProvincia.Name = "txtProvincia";
            txtProvincia.Size = new Size(250, 20);
            // label12
            label12.AutoSize = true;
            label12.Location = new Point(528, 100);
            label12.Name = "label12";
            label12.Text = "Nazione";
            // txtNazione
            txtNazione.Location = new Point(528, 118);
            txtNazione.Name = "txtNazione";
            txtNazione.Size = new Size(250, 20);
            // label17
            label17.AutoSize = true;
            label17.Location = new Point(8, 146);
            label17.Name = "label17";
            label17.Text = "Email";
            // txtEmail
            txtEmail.Location = new Point(8, 164);
            txtEmail.Name = "txtEmail";
            txtEmail.Size = new Size(250, 20);
            // label16
            label16.AutoSize = true;
            label16.Location = new Point(268, 146);
            label16.Name = "label16";
            label16.Text = "PEC";
            // txtPec
            txtPec.Location = new Point(268, 164);
            txtPec.Name = "txtPec";
            txtPec.Size = new Size(250, 20);
            // label18
            label18.AutoSize = true;
            label18.Location = new Point(528, 146);
            label18.Name = "label18";
            label18.Text = "Telefono";
            // txtTelefono
            txtTelefono.Location = new Point(528, 164);
            txtTelefono.Name = "txtTelefono";
            txtTelefono.Size = new Size(250, 20);
            // label19
            label19.AutoSize = true;
            label19.Location = new Point(8, 192);
            label19.Name = "label19";
            label19.Text = "Cellulare";
            // txtCellulare
            txtCellulare.Location = new Point(8, 210);
            txtCellulare.Name = "txtCellulare";
            txtCellulare.Size = new Size(250, 20);
            // label14
            label14.AutoSize = true;
            label14.Location = new Point(16, 466);
            label14.Name = "label14";
            label14.Text = "Note";
            // txtNote
            txtNote.Location = new Point(16, 484);
            txtNote.Multiline = true;
            txtNote.Name = "txtNote";
            txtNote.Size = new Size(770, 60);
            // UcResponsabilePrivacy
            AutoScroll = true;
            Size = new Size(820, 620);
            Controls.Add(radPanel1);
            Controls.Add(radPanel2);
            Controls.Add(label15);
            Controls.Add(cmbTipoResponsabile);
            Controls.Add(label3);
            Controls.Add(txtTitolo);
            Controls.Add(lbDataIncarico);
            Controls.Add(dtpDataIncarico);
            Controls.Add(label1);
            Controls.Add(txtRagioneSociale);
            Controls.Add(label13);
            Controls.Add(txtCodiceFiscale);
            Controls.Add(label2);
            Controls.Add(txtPIVA);
            Controls.Add(pnlRecapito);
            Controls.Add(label14);
            Controls.Add(txtNote);
            Name = "UcResponsabilePrivacy";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
