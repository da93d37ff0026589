/*
 * Wraps FolderBrowserDialog: it opens at InitialFolder over the window behind the given handle and
 * stores the chosen path in ResultPath only when the user confirms with OK.
 */
namespace TestScrapingLauncher.Forms.Controlli
{
    /// <summary>
    /// Scelta di una cartella, partendo da InitialFolder; la cartella scelta è in ResultPath
    /// </summary>
    public class CFolderPicker
    {
        public string InitialFolder { get; set; } = "";
        public string ResultPath { get; private set; } = "";

        public DialogResult ShowDialog(IntPtr pFinestraProprietaria)
        {
            using (FolderBrowserDialog dialogo = new FolderBrowserDialog())
            {
                dialogo.SelectedPath = InitialFolder ?? "";
                dialogo.ShowNewFolderButton = true;
                DialogResult risultato = dialogo.ShowDialog(Control.FromHandle(pFinestraProprietaria));
                // On Cancel ResultPath keeps its earlier value, which is empty on a new instance,
                // so callers check the returned result first.
                if (risultato == DialogResult.OK)
                {
                    ResultPath = dialogo.SelectedPath;
                }
                return risultato;
            }
        }
    }
}
