/*
 * Defines a request to download the PDFs of PagoPA positions. Flows are grouped by condominium and
 * submission, and each flow gives a target folder and one file name per position. The
 * simula_errore flag travels with the request.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaDownloadPdfPagoPA : CMessaggioNamedPipesBase
    {
        public List<CDisposizioniPdfPagoPA> flussi { get; set; } = new List<CDisposizioniPdfPagoPA>();
        public bool simula_errore { get; set; }

        public CMessaggioRichiestaDownloadPdfPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RichiestaPdfStatoPagoPA;              
        }


    }

    /// <summary>
    /// Describes one flow for the PDF download. Its disposizioni list starts empty and holds the
    /// positions whose PDFs are wanted.
    /// </summary>
    public class CDisposizioniPdfPagoPA
    {
        public string codice_fiscale_condominio { get; set; }
        public string submission_id { get; set; }
        public List<CDownloadDisposizionePagoPA> disposizioni { get; set; } = new List<CDownloadDisposizionePagoPA>();
        public string nome_cartella_pdf { get; set; }
    }

    /// <summary>
    /// Pairs one clientDebtPositionId with the file name its PDF should be saved under.
    /// </summary>
    public class CDownloadDisposizionePagoPA
    {
        public string clientDebtPositionId { get; set; }
        public string nome_file_pdf { get; set; }
    }

}
