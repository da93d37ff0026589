// Stand-in per FlexibleMessageBox (namespace JR.Utils.GUI.Forms, non servito qui): un messaggio in una finestra
// ridimensionabile con il testo scorrevole, grande al più MAX_WIDTH_FACTOR x MAX_HEIGHT_FACTOR dello schermo.
namespace JR.Utils.GUI.Forms
{
    public static class FlexibleMessageBox
    {
        public static double MAX_WIDTH_FACTOR = 0.7;
        public static double MAX_HEIGHT_FACTOR = 0.9;

        public static DialogResult Show(string text, string caption)
        {
            Rectangle schermo = Screen.PrimaryScreen.WorkingArea;
            using (var form = new Form())
            {
                form.Text = caption;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;

                var testo = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false,
                    Dock = DockStyle.Fill, Text = (text ?? "").Replace("\r\n", "\n").Replace("\n", Environment.NewLine) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(testo);
                form.Controls.Add(ok);
                form.AcceptButton = ok;

                Size misura = TextRenderer.MeasureText(testo.Text, testo.Font);
                form.ClientSize = new Size(
                    Math.Min(Math.Max(misura.Width + 40, 300), (int)(schermo.Width * MAX_WIDTH_FACTOR)),
                    Math.Min(misura.Height + ok.Height + 40, (int)(schermo.Height * MAX_HEIGHT_FACTOR)));
                return form.ShowDialog();
            }
        }
    }
}
