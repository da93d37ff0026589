using System;
using System.Drawing;
using SolteDex.Classi;



namespace SolteDex.Classi
{
    // Questa classe sara' istanziata in ogni operazione e compilata in varie fasi a seconda dell'evoluzione dell'operaziione stessa
    // I risultati di una operazione che impiega piu' operazioni saranno riportati nel relativo dato CEsitoOperazione in ricorsione in sottoEsiti
    public class CEsitoSoggetto
    {
        // numero progresivo che viene ogni volta incrementato all'eventuale creazione di una istanza di oggetto
        private static int _idCounter;

        /// <summary>
        /// Taken from a static counter that every new CEsitoOperazione resets, so ids repeat across
        /// operations.
        /// </summary>
        public int id { get; set; }
        public DateTime DataOraCreazione { get; set; }
        public Image icona { get; set; }

        public EsitoOperazioneEnum esito { get; set; } = EsitoOperazioneEnum.nonDefinito;
        public string descrizione { get; set; } = string.Empty;
        public string identificativoSoggetto { get; set; } = string.Empty;

        public TipoErroreEnum codiceErrore { get; set; } = TipoErroreEnum.nonDefinito;

        // Dato aggiuntivo di qualsiasi tipo non strutturato da utilizzare per
        // inserirvi informazioni extra
        public object datoAggiuntivo { get; set; } = null;
        public string percorsoFile { get; set; } = "";
        public OperazioneSuFileEnum operazioneSuFile { get; set; } = OperazioneSuFileEnum.nessunaOperazione;

        public CEsitoSoggetto(string pIdentificativoSoggetto, EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione)
        {
            // Pre-increment, so the first id after a reset is 1, not 0.
            this.id = ++_idCounter;
            this.DataOraCreazione = DateTime.Now;
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
            identificativoSoggetto = pIdentificativoSoggetto;
        }

        public CEsitoSoggetto()
        {
            this.id = ++_idCounter;
            this.DataOraCreazione = DateTime.Now;
        }

        // azzera il contatore del numero di oggetti istanziati
        public static void ResetIdCounter()
        {
            // Subjects created earlier keep their ids; only those created afterwards start again
            // from 1.
            _idCounter = 0;
        }


    }
}
