/*
 * Launch parameters for the CU certification operation: the result file format and a folder for
 * downloaded PDFs.
 */
namespace TestScrapingLauncher.Classi
{
    using SolteDex.Classi;

    public class CParametriLancioOperazioneCertificazioniAU : CParametriLancioOperazioneBase
    {
        #region Proprietà 
        public FormatoFile pFormatoRisultato { get; set; }
        public string pCartellaDownloadPdfCU { get; set; }
        #endregion Proprietà
    }
}
