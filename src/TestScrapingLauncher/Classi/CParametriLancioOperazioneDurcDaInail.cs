/*
 * Declares the launch parameter type for the DURC operation, which adds nothing to its base, and
 * CPrompt, a small modal input box. CPrompt.ShowDialog builds a form with a label, a text box
 * prefilled with defaultValue and an Ok button. It returns the text only when the form closes with
 * DialogResult.OK, from a click or from Enter through AcceptButton; closing it any other way
 * returns an empty string.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Parametri di lancio specifici di scraping per operazione di download dei DURC
    /// </summary>
    public class CParametriLancioOperazioneDurcDaInail : CParametriLancioOperazioneBase
    {
        public CParametriLancioOperazioneDurcDaInail()
        {
        }
    }

    public static class CPrompt
    {
        public static string ShowDialog(string text, string caption, string defaultValue)
        {
            Form prompt = new Form()
            {
                Width = 500,
                Height = 200,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = caption,
                StartPosition = FormStartPosition.CenterScreen
            };
            Label textLabel = new Label() { Left = 50, Top = 20, Text = text, AutoSize = true };
            TextBox textBox = new TextBox() { Left = 50, Top = 50, Width = 400 };
            Button confirmation = new Button() { Text = "Ok", Left = 350, Width = 100, Top = 100, DialogResult = DialogResult.OK };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(textBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            textBox.Text = defaultValue;
            prompt.AcceptButton = confirmation;

            return prompt.ShowDialog() == DialogResult.OK ? textBox.Text : "";
        }
    }
}
