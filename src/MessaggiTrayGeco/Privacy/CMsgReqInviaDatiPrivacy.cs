/*
 * Request to the Launcher to send the privacy data of a set of condominiums. Each condominium
 * carries its address, the data controller, a list of processors and a list of other appointees,
 * each with contacts and address. The constructor sets the message type so the receiver can tell
 * this request apart from other messages. The other classes only carry data.
 */
using System.Collections.Generic;

namespace MessaggiTrayGeco.Privacy
{
    /// <summary>
    /// Richiesta al Launcher di invio dei dati privacy dei condomini
    /// </summary>
    public class CMsgReqInviaDatiPrivacy : CMessaggioNamedPipesBase
    {
        public List<CCondominio> Condomini { get; set; } = new List<CCondominio>();

        public CMsgReqInviaDatiPrivacy() : base()
        {
            // Set in the constructor after base(), so every new request carries
            // RichiestaInviaDatiPrivacy as its action without the sender setting it.
            Action = TipoMessaggioEnum.RichiestaInviaDatiPrivacy;
        }
    }

    public class CCondominio
    {
        public string nominativo { get; set; }
        public string codiceFiscale { get; set; }
        public CIndirizzo indirizzo { get; set; }
        public CSoggetto titolareTrattamento { get; set; }
        /// <summary>
        /// Both appointee lists and lang start empty, so a condominium with no processors or
        /// appointees gives empty lists, not null.
        /// </summary>
        public List<CSoggettoConDataIncarico> responsabiliTrattamento { get; set; } = new List<CSoggettoConDataIncarico>();
        public List<CSoggettoConDataIncarico> altriIncaricati { get; set; } = new List<CSoggettoConDataIncarico>();
        public List<string> lang { get; set; } = new List<string>();
        /// <summary>
        /// Kept as text: the date format is whatever the filler writes, and nothing here checks it.
        /// </summary>
        public string dataAggiornamento { get; set; }
    }

    public class CIndirizzo
    {
        public string via { get; set; }
        public string civico { get; set; }
        public string cap { get; set; }
        public string comune { get; set; }
        public string localita { get; set; }
        public string provincia { get; set; }
        public string nazione { get; set; }
    }

    public class CSoggetto
    {
        public string nominativo { get; set; }
        public string email { get; set; }
        public string pec { get; set; }
        public string telefono { get; set; }
        public CIndirizzo indirizzo { get; set; }
    }

    /// <summary>
    /// Adds only the appointment date to a subject, so processors and appointees have the same
    /// contact and address fields as the data controller.
    /// </summary>
    public class CSoggettoConDataIncarico : CSoggetto
    {
        public string dataIncarico { get; set; }
    }
}
