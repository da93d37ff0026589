namespace TestScrapingLauncher.Forms;

/// <summary>
/// Richiesta della password delle operazioni riservate (modalità debug): restituisce il pulsante premuto e il testo inserito, il confronto lo fa chi chiede
/// </summary>
public class FrmModalitaDebug : Form
{
	private readonly TextBox txtPassword = new TextBox { Left = 12, Top = 34, Width = 260, UseSystemPasswordChar = true };

	public FrmModalitaDebug()
	{
		Text = "Accesso operazioni riservate";
		FormBorderStyle = FormBorderStyle.FixedDialog;
		StartPosition = FormStartPosition.CenterParent;
		MinimizeBox = false;
		MaximizeBox = false;
		ClientSize = new Size(284, 100);
		Button cmdOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 116, Top = 66 };
		Button cmdAnnulla = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel, Left = 197, Top = 66 };
		Controls.AddRange(new Control[] { new Label { Text = "Password", Left = 12, Top = 12, AutoSize = true }, txtPassword, cmdOK, cmdAnnulla });
		// Enter presses OK and Esc presses Annulla. Each closes the dialog with its own
		// DialogResult, and Mostra returns that result.
		AcceptButton = cmdOK;
		CancelButton = cmdAnnulla;
	}

	public static (DialogResult esitoFinestra, string password) Mostra()
	{
		using (FrmModalitaDebug frm = new FrmModalitaDebug())
		{
			// The password is read inside the using block, while the form still exists. The text
			// comes back whatever button was pressed, so callers must check the DialogResult
			// before comparing it.
			DialogResult esito = frm.ShowDialog();
			return (esito, frm.txtPassword.Text);
		}
	}
}
