/*
 * Asks a question in a modal dialog with one radio button per option plus OK and Annulla. Each
 * button keeps its option in Tag, and after OK the checked button's Tag is returned; Annulla or
 * closing the window returns null.
 */
namespace TestScrapingLauncher.Forms;

/// <summary>
/// Domanda con una scelta fra alcune opzioni (una per riga): restituisce l'opzione scelta, null se l'utente annulla
/// </summary>
public class FrmScelta : Form
{
	/// <summary>
	/// Codice is the value the caller acts on; Descrizione is the text shown next to the radio
	/// button.
	/// </summary>
	public class CSceltaOpzione<T>
	{
		public T Codice { get; set; }
		public string Descrizione { get; set; } = "";
	}

	private FrmScelta(string pTitolo, string pDomanda, IEnumerable<RadioButton> pScelte)
	{
		Text = pTitolo;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		StartPosition = FormStartPosition.CenterParent;
		MinimizeBox = false;
		MaximizeBox = false;
		// GrowAndShrink sizes the form to fit the question, the options and the buttons.
		AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;
		FlowLayoutPanel pnl = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
		pnl.Controls.Add(new Label { Text = pDomanda, AutoSize = true, Margin = new Padding(3, 3, 3, 9) });
		pnl.Controls.AddRange(pScelte.ToArray());
		Button cmdOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
		Button cmdAnnulla = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel };
		FlowLayoutPanel pnlPulsanti = new FlowLayoutPanel { AutoSize = true, Margin = new Padding(3, 12, 3, 3) };
		pnlPulsanti.Controls.AddRange(new Control[] { cmdOK, cmdAnnulla });
		pnl.Controls.Add(pnlPulsanti);
		Controls.Add(pnl);
		AcceptButton = cmdOK;
		CancelButton = cmdAnnulla;
	}

	public static CSceltaOpzione<T> MostraForm<T>(string pTitolo, string pDomanda, List<CSceltaOpzione<T>> pOpzioni, CSceltaOpzione<T> pPredefinita, IWin32Window pProprietario)
	{
		// The default is matched by reference, so pPredefinita must be an instance taken from
		// pOpzioni; otherwise no button starts checked.
		List<RadioButton> scelte = pOpzioni.Select(o => new RadioButton { Text = o.Descrizione, Tag = o, AutoSize = true, Checked = o == pPredefinita }).ToList();
		using (FrmScelta frm = new FrmScelta(pTitolo, pDomanda, scelte))
		{
			if (frm.ShowDialog(pProprietario) != DialogResult.OK)
			{
				return null;
			}
			// OK with no option checked also returns null, the same as cancelling.
			return scelte.FirstOrDefault(r => r.Checked)?.Tag as CSceltaOpzione<T>;
		}
	}
}
