namespace TestScrapingLauncher
{
    partial class UcSoggettoFiscale
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            multitab = new Telerik.WinControls.UI.RadPageView();
            radPanel1 = new Telerik.WinControls.UI.RadPanel();
            picIconaOperazione = new Telerik.WinControls.UI.RadPictureBox();
            lblTitoloOperazione = new Telerik.WinControls.UI.RadLabel();
            radPanel2 = new Telerik.WinControls.UI.RadPanel();
            cmdSalva = new Telerik.WinControls.UI.RadButton();
            pagGenerale = new Telerik.WinControls.UI.RadPageViewPage();
            panel2 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            txtNome = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            txtCF = new System.Windows.Forms.TextBox();
            label13 = new System.Windows.Forms.Label();
            txtCFRappr = new System.Windows.Forms.TextBox();
            label15 = new System.Windows.Forms.Label();
            cmbAccediCome = new System.Windows.Forms.ComboBox();
            label16 = new System.Windows.Forms.Label();
            cmbTipoCondominio = new System.Windows.Forms.ComboBox();
            label21 = new System.Windows.Forms.Label();
            txtCodiceAziendaBPIOL = new System.Windows.Forms.TextBox();
            chkAttivo = new System.Windows.Forms.CheckBox();
            chkAssociato = new System.Windows.Forms.CheckBox();
            pnlRecapito = new Telerik.WinControls.UI.RadPanel();
            label3 = new System.Windows.Forms.Label();
            txtPresso = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            txtIndirizzo = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            txtCivico = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            txtCAP = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            cmbComune = new System.Windows.Forms.ComboBox();
            label8 = new System.Windows.Forms.Label();
            txtComune = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            txtLocalita = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            txtProvincia = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            txtNazione = new System.Windows.Forms.TextBox();
            label17 = new System.Windows.Forms.Label();
            txtEmail = new System.Windows.Forms.TextBox();
            label18 = new System.Windows.Forms.Label();
            txtTelefono = new System.Windows.Forms.TextBox();
            label19 = new System.Windows.Forms.Label();
            txtCellulare = new System.Windows.Forms.TextBox();
            label20 = new System.Windows.Forms.Label();
            txtFax = new System.Windows.Forms.TextBox();
            label12 = new System.Windows.Forms.Label();
            txtIBAN = new System.Windows.Forms.TextBox();
            chkRid = new System.Windows.Forms.CheckBox();
            chkFatturaCondominio = new System.Windows.Forms.CheckBox();
            pagPrivacy = new Telerik.WinControls.UI.RadPageViewPage();
            grdResponsabiliPrivacy = new Telerik.WinControls.UI.RadGridView();
            label14 = new System.Windows.Forms.Label();
            cmdAddRespPrivacy = new Telerik.WinControls.UI.RadButton();
            chkPrivacyTedesco = new Telerik.WinControls.UI.RadCheckBox();
            SuspendLayout();
            // multitab
            multitab.Dock = DockStyle.Fill;
            multitab.Name = "multitab";
            multitab.Controls.Add(pagGenerale);
            multitab.Controls.Add(pagPrivacy);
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
            // pagGenerale
            pagGenerale.AutoScroll = true;
            pagGenerale.Name = "pagGenerale";
            pagGenerale.Text = "Generale";
            pagGenerale.Controls.Add(panel2);
            pagGenerale.Controls.Add(pnlRecapito);
            // panel2
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(800, 150);
            panel2.Controls.Add(label1);
            panel2.Controls.Add(txtNome);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(txtCF);
            panel2.Controls.Add(label13);
            panel2.Controls.Add(txtCFRappr);
            panel2.Controls.Add(label15);
            panel2.Controls.Add(cmbAccediCome);
            panel2.Controls.Add(label16);
            panel2.Controls.Add(cmbTipoCondominio);
            panel2.Controls.Add(label21);
            panel2.Controls.Add(txtCodiceAziendaBPIOL);
            panel2.Controls.Add(chkAttivo);
            panel2.Controls.Add(chkAssociato);
            // label1
            label1.AutoSize = true;
            label1.Location = new Point(16, 8);
            label1.Name = "label1";
            label1.Text = "Nome";
            // txtNome
            txtNome.Location = new Point(16, 26);
            txtNome.Name = "txtNome";
            txtNome.Size = new Size(510, 20);
            // label2
            label2.AutoSize = true;
            label2.Location = new Point(16, 54);
            label2.Name = "label2";
            label2.Text = "Codice fiscale / Partita IVA";
            // txtCF
            txtCF.Location = new Point(16, 72);
            txtCF.Name = "txtCF";
            txtCF.Size = new Size(250, 20);
            // label13
            label13.AutoSize = true;
            label13.Location = new Point(276, 54);
            label13.Name = "label13";
            label13.Text = "Codice fiscale rappresentante legale";
            // txtCFRappr
            txtCFRappr.Location = new Point(276, 72);
            txtCFRappr.Name = "txtCFRappr";
            txtCFRappr.Size = new Size(250, 20);
            // label15
            label15.AutoSize = true;
            label15.Location = new Point(536, 54);
            label15.Name = "label15";
            label15.Text = "Accedi come";
            // cmbAccediCome
            cmbAccediCome.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAccediCome.Location = new Point(536, 72);
            cmbAccediCome.Name = "cmbAccediCome";
            cmbAccediCome.Size = new Size(250, 20);
            // label16
            label16.AutoSize = true;
            label16.Location = new Point(16, 100);
            label16.Name = "label16";
            label16.Text = "Tipo condominio";
            // cmbTipoCondominio
            cmbTipoCondominio.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTipoCondominio.Location = new Point(16, 118);
            cmbTipoCondominio.Name = "cmbTipoCondominio";
            cmbTipoCondominio.Size = new Size(250, 20);
            // label21
            label21.AutoSize = true;
            label21.Location = new Point(276, 100);
            label21.Name = "label21";
            label21.Text = "Codice azienda BPIOL";
            // txtCodiceAziendaBPIOL
            txtCodiceAziendaBPIOL.Location = new Point(276, 118);
            txtCodiceAziendaBPIOL.Name = "txtCodiceAziendaBPIOL";
            txtCodiceAziendaBPIOL.Size = new Size(250, 20);
            // chkAttivo
            chkAttivo.AutoSize = true;
            chkAttivo.Location = new Point(536, 24);
            chkAttivo.Name = "chkAttivo";
            chkAttivo.Text = "Attivo";
            // chkAssociato
            chkAssociato.AutoSize = true;
            chkAssociato.Location = new Point(640, 24);
            chkAssociato.Name = "chkAssociato";
            chkAssociato.Text = "Associato al cassetto";
            // pnlRecapito
            pnlRecapito.Location = new Point(0, 150);
            pnlRecapito.Name = "pnlRecapito";
            pnlRecapito.Size = new Size(800, 240);
            pnlRecapito.Controls.Add(label3);
            pnlRecapito.Controls.Add(txtPresso);
            pnlRecapito.Controls.Add(label4);
            pnlRecapito.Controls.Add(txtIndirizzo);
            pnlRecapito.Controls.Add(label5);
            pnlRecapito.Controls.Add(txtCivico);
            pnlRecapito.Controls.Add(label6);
            pnlRecapito.Controls.Add(txtCAP);
            pnlRecapito.Controls.Add(label7);
            pnlRecapito.Controls.Add(cmbComune);
            pnlRecapito.Controls.Add(label8);
            pnlRecapito.Controls.Add(txtComune);
            pnlRecapito.Controls.Add(label9);
            pnlRecapito.Controls.Add(txtLocalita);
            pnlRecapito.Controls.Add(label10);
            pnlRecapito.Controls.Add(txtProvincia);
            pnlRecapito.Controls.Add(label11);
            pnlRecapito.Controls.Add(txtNazione);
            pnlRecapito.Controls.Add(label17);
            pnlRecapito.Controls.Add(txtEmail);
            pnlRecapito.Controls.Add(label18);
            pnlRecapito.Controls.Add(txtTelefono);
            pnlRecapito.Controls.Add(label19);
            pnlRecapito.Controls.Add(txtCellulare);
            pnlRecapito.Controls.Add(label20);
            pnlRecapito.Controls.Add(txtFax);
            pnlRecapito.Controls.Add(label12);
            pnlRecapito.Controls.Add(txtIBAN);
            pnlRecapito.Controls.Add(chkRid);
            pnlRecapito.Controls.Add(chkFatturaCondominio);
            // label3
            label3.AutoSize = true;
            label3.Location = new Point(16, 8);
            label3.Name = "label3";
            label3.Text = "Presso";
            // txtPresso
            txtPresso.Location = new Point(16, 26);
            txtPresso.Name = "txtPresso";
            txtPresso.Size = new Size(250, 20);
            // label4
            label4.AutoSize = true;
            label4.Location = new Point(276, 8);
            label4.Name = "label4";
            label4.Text = "Indirizzo";
            // txtIndirizzo
            txtIndirizzo.Location = new Point(276, 26);
            txtIndirizzo.Name = "txtIndirizzo";
            txtIndirizzo.Size = new Size(250, 20);
            // label5
            label5.AutoSize = true;
            label5.Location = new Point(536, 8);
            label5.Name = "label5";
            label5.Text = "Civico";
            // txtCivico
            txtCivico.Location = new Point(536, 26);
            txtCivico.Name = "txtCivico";
            txtCivico.Size = new Size(250, 20);
            // label6
            label6.AutoSize = true;
            label6.Location = new Point(16, 54);
            label6.Name = "label6";
            label6.Text = "CAP";
            // txtCAP
            txtCAP.Location = new Point(16, 72);
            txtCAP.Name = "txtCAP";
            txtCAP.Size = new Size(250, 20);
            // label7
            label7.AutoSize = true;
            label7.Location = new Point(276, 54);
            label7.Name = "label7";
            label7.Text = "Comune";
            // cmbComune
            cmbComune.Location = new Point(276, 72);
            cmbComune.Name = "cmbComune";
            cmbComune.Size = new Size(250, 20);
            // label8
            label8.AutoSize = true;
            label8.Location = new Point(536, 54);
            label8.Name = "label8";
            label8.Text = "Descrizione comune";
            // txtComune
            txtComune.Location = new Point(536, 72);
            txtComune.Name = "txtComune";
            txtComune.Size = new Size(250, 20);
            // label9
            label9.AutoSize = true;
            label9.Location = new Point(16, 100);
            label9.Name = "label9";
            label9.Text = "Località";
            // txtLocalita
            txtLocalita.Location = new Point(16, 118);
            txtLocalita.Name = "txtLocalita";
            txtLocalita.Size = new Size(250, 20);
            // label10
            label10.AutoSize = true;
            label10.Location = new Point(276, 100);
            label10.Name = "label10";
            label10.Text = "Provincia";
            // txtProvincia
            txtProvincia.Location = new Point(276, 118);
            txtProvincia.Name = "txtProvincia";
            txtProvincia.Size = new Size(250, 20);
            // label11
            label11.AutoSize = true;
            label11.Location = new Point(536, 100);
            label11.Name = "label11";
            label11.Text = "Nazione";
            // txtNazione
            txtNazione.Location = new Point(536, 118);
            txtNazione.Name = "txtNazione";
            txtNazione.Size = new Size(250, 20);
            // label17
            label17.AutoSize = true;
            label17.Location = new Point(16, 146);
            label17.Name = "label17";
            label17.Text = "Email";
            // txtEmail
            txtEmail.Location = new Point(16, 164);
            txtEmail.Name = "txtEmail";
            txtEmail.Size = new Size(250, 20);
            // label18
            label18.AutoSize = true;
            label18.Location = new Point(276, 146);
            label18.Name = "label18";
            label18.Text = "Telefono";
            // txtTelefono
            txtTelefono.Location = new Point(276, 164);
            txtTelefono.Name = "txtTelefono";
            txtTelefono.Size = new Size(250, 20);
            // label19
            label19.AutoSize = true;
            label19.Location = new Point(536, 146);
            label19.Name = "label19";
            label19.Text = "Cellulare";
            // txtCellulare
            txtCellulare.Location = new Point(536, 164);
            txtCellulare.Name = "txtCellulare";
            txtCellulare.Size = new Size(250, 20);
            // label20
            label20.AutoSize = true;
            label20.Location = new Point(16, 192);
            label20.Name = "label20";
            label20.Text = "Fax";
            // txtFax
            txtFax.Location = new Point(16, 210);
            txtFax.Name = "txtFax";
            txtFax.Size = new Size(250, 20);
            // label12
            label12.AutoSize = true;
            label12.Location = new Point(276, 192);
            label12.Name = "label12";
            label12.Text = "IBAN";
            // txtIBAN
            txtIBAN.Location = new Point(276, 210);
            txtIBAN.Name = "txtIBAN";
            txtIBAN.Size = new Size(250, 20);
            // chkRid
            chkRid.AutoSize = true;
            chkRid.Location = new Point(536, 202);
            chkRid.Name = "chkRid";
            chkRid.Text = "RID";
            // chkFatturaCondominio
            chkFatturaCondominio.AutoSize = true;
            chkFatturaCondominio.Location = new Point(600, 202);
            chkFatturaCondominio.Name = "chkFatturaCondominio";
            chkFatturaCondominio.Text = "Fattura intestata al soggetto";
            // pagPrivacy
            pagPrivacy.Name = "pagPrivacy";
            pagPrivacy.Padding = new Padding(0, 64, 0, 0);
            pagPrivacy.Text = "Privacy";
            pagPrivacy.Controls.Add(grdResponsabiliPrivacy);
            pagPrivacy.Controls.Add(label14);
            pagPrivacy.Controls.Add(cmdAddRespPrivacy);
            pagPrivacy.Controls.Add(chkPrivacyTedesco);
            // grdResponsabiliPrivacy
            grdResponsabiliPrivacy.Dock = DockStyle.Fill;
            grdResponsabiliPrivacy.Name = "grdResponsabiliPrivacy";
            // label14
            label14.AutoSize = true;
            label14.Location = new Point(8, 8);
            label14.Name = "label14";
            label14.Text = "Responsabili privacy (doppio clic su una riga per aprirla)";
            // cmdAddRespPrivacy
            cmdAddRespPrivacy.Location = new Point(8, 28);
            cmdAddRespPrivacy.Name = "cmdAddRespPrivacy";
            cmdAddRespPrivacy.Size = new Size(200, 30);
            cmdAddRespPrivacy.Text = "Aggiungi responsabile...";
            cmdAddRespPrivacy.Click += cmdAddRespPrivacy_Click;
            // chkPrivacyTedesco
            chkPrivacyTedesco.Location = new Point(224, 34);
            chkPrivacyTedesco.Name = "chkPrivacyTedesco";
            chkPrivacyTedesco.Size = new Size(200, 20);
            chkPrivacyTedesco.Text = "Privacy in tedesco";
            // UcSoggettoFiscale
            Size = new Size(820, 560);
            Controls.Add(multitab);
            Controls.Add(radPanel1);
            Controls.Add(radPanel2);
            Name = "UcSoggettoFiscale";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
