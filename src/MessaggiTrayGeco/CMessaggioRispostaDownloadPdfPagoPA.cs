/*
 * Defines the reply to a PDF download request. Results are grouped per flow, with an outcome for
 * each flow and for each position, and each position gives the path of its PDF.
 */
using System;
using System.Collections.Generic;
using AlteRia;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaDownloadPdfPagoPA : CMessaggioNamedPipesBase
    {
        public List<CRispostaPdfDisposizioniPagoPA> flussi { get; set; } = new List<CRispostaPdfDisposizioniPagoPA>();

        public CMessaggioRispostaDownloadPdfPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RispostaPdfStatoPagoPA;
        }

    }

    /// <summary>
    /// Holds the outcome for one flow and its per-position PDF results; the list starts empty.
    /// </summary>
    public class CRispostaPdfDisposizioniPagoPA
    {
        public CEsitoOperazione Esito { get; set; }
        public string codice_fiscale_condominio { get; set; }
        public string submission_id { get; set; }
        public List<CRispostaPdfDisposizionePagoPA> disposizioni { get; set; } = new List<CRispostaPdfDisposizionePagoPA>();
    }

    /// <summary>
    /// Gives one position's outcome and the path of its PDF. The outcome property is spelled esito
    /// here, lowercase.
    /// </summary>
    public class CRispostaPdfDisposizionePagoPA
    {
        public string clientDebtPositionId { get; set; }
        public CEsitoOperazione esito { get; set; }
        public string path_pdf { get; set; }
    }

}
