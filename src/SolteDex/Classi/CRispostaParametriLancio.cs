/*
 * Carries the launch options of an operation as one mutable object: a date range or year, the
 * target folder and how it is organised, download and filtering switches, the invoice channel, the
 * F24 file type, delegation requests and the text and attachments of a ticket.
 */
using System;
using System.Collections.Generic;

namespace SolteDex.Classi
{
    // Parametri scelti dall'utente nella finestra dei parametri di lancio di un'operazione
    public class CRispostaParametriLancio
    {
        public DateTime dallaData { get; set; }
        public DateTime allaData { get; set; }
        public int Anno { get; set; }
        /// <summary>
        /// The strings and lists start non-null, so callers can read or append to them before any
        /// value is set.
        /// </summary>
        public string Cartella { get; set; } = "";
        public bool UsaCartellaProfilo { get; set; }
        public bool CreaCartellaPerSoggetto { get; set; }
        public bool DownloadFile { get; set; }
        public bool AdesioneAutomatica { get; set; }
        public bool VerificaDurc { get; set; }
        public bool EscludiSDIDalrinix { get; set; }
        /// <summary>
        /// Has no storage of its own: reading or writing it reads or writes EscludiSDIDalrinix, so
        /// both names always hold the same value.
        /// </summary>
        public bool EscludiSDITmax { get { return EscludiSDIDalrinix; } set { EscludiSDIDalrinix = value; } }
        public bool SuddividiPerSDI { get; set; }
        public bool SalvaPDF { get; set; }
        public bool Convertip7mInXml { get; set; }
        public bool FattureEmesse { get; set; }
        public bool NonScaricareSeGiaInCartella { get; set; }
        public bool NonScaricareSeGiaInStorage { get; set; }
        /// <summary>
        /// The default channel applies until the dialog sets another one.
        /// </summary>
        public CanaleScaricoFattureEnum CanaleScaricoFatture { get; set; } = CanaleScaricoFattureEnum.AgenziaEntrate;
        public TipoFileF24Enum tipoFileF24 { get; set; }
        public bool ScaricaFileRH { get; set; }
        public bool ScaricaFile896 { get; set; }
        public bool ScaricaFilePdfMovimenti { get; set; }
        public string FileTelematico { get; set; } = "";
        public TipoFatturazioneEnum tipoFatturazione { get; set; } = TipoFatturazioneEnum.nonDefinito;
        public List<CRichiestaDelega> listaRichiesteDelega { get; set; } = new List<CRichiestaDelega>();
        public string OggettoTicket { get; set; } = "";
        public string MessaggioTicket { get; set; } = "";
        public List<string> AllegatiTicket { get; set; } = new List<string>();
        public string PercorsoFileCLPCImportGeco { get; set; }
    }
}
