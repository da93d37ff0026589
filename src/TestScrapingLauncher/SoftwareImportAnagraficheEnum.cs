using SolteDex.Classi;
using System.Windows.Forms;

namespace TestScrapingLauncher
{
    /// <summary>
    /// Software di partenza del file clpc selezionato.
    /// </summary>
    public enum SoftwareImportAnagraficheEnum
    {
        /// <summary>
        /// Zero is what an unassigned field of this enum holds, so it stands for not defined.
        /// </summary>
        NonDefinito = 0,
        Danea = 10,
    }

}
