using System.Reflection;
using SolteDex.Classi;
using TestScrapingLauncher.Classi;

namespace TestScrapingLauncher.Forms;

/// <summary>
/// Finestra di prova (menu debug): mostra i colori del tema grafico caricato, ciascuno con il suo nome
/// </summary>
public class frmTest : Form
{
	/// <summary>
	/// Shows the fixed UI colour first, then every public instance property or field of the session
	/// theme that holds a Color, plus string members named "colore..." whose value starts with "#".
	/// </summary>
	public void MostraColoriTema()
	{
		Text = "Colori del tema";
		Size = new Size(420, 520);
		StartPosition = FormStartPosition.CenterScreen;
		FlowLayoutPanel pnlColori = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
		Controls.Add(pnlColori);

		List<(string nome, Color colore)> colori = new List<(string, Color)> { ("colorePrincipaleInterfacciaUI", CIstanzaScraping.colorePrincipaleInterfacciaUI) };
		object tema = AppCaronte.Session.tema;
		// With no theme loaded this loops over an empty array, so only the main UI colour is
		// listed.
		foreach (MemberInfo membro in tema?.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance) ?? new MemberInfo[0])
		{
			object valore = (membro as PropertyInfo)?.GetValue(tema) ?? (membro as FieldInfo)?.GetValue(tema);
			if (valore is Color colore)
			{
				colori.Add((membro.Name, colore));
			}
			else if (valore is string testo && membro.Name.StartsWith("colore", StringComparison.OrdinalIgnoreCase) && testo.StartsWith("#"))
			{
				// String values are read as HTML colour notation, for example "#FF8000".
				colori.Add((membro.Name, ColorTranslator.FromHtml(testo)));
			}
		}

		foreach ((string nome, Color colore) in colori)
		{
			// Text turns white on colours with brightness below 0.5 and black otherwise, so each
			// label stays readable on its own background.
			pnlColori.Controls.Add(new Label { Text = $"{nome}  {ColorTranslator.ToHtml(colore)}", BackColor = colore, Width = 370, Height = 28, TextAlign = ContentAlignment.MiddleLeft,
				ForeColor = colore.GetBrightness() < 0.5 ? Color.White : Color.Black });
		}
		Show();
	}
}
