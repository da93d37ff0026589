/*
 * Carries the settings for a data import: the two source file paths, the source software and file
 * type, and the flags for the cadastre check and blank tax codes.
 */
using SolteDex.Classi;

namespace TestScrapingLauncher;

public class COpzioniImportDatiCLPC
{
    public string PathFileAnagrafiche { get; set; } = "";
    public string PathFileMillesimi { get; set; } = "";
    public SoftwareImportAnagraficheEnum TipoSoftwareImportAnagrafiche { get; set; }
    public bool EffettuaVerificaCatasto { get; set; }
    public bool ImportaAncheAnaConCFVuoto { get; set; }
    public TipoFileCLPC_MRDOC TipoFileOrigine { get; set; }
}
