using SolteDex.Classi;

namespace SolteDex.Classi
{
    // Questa classe sara' istanziata in ogni operazione e compilata in varie fasi a seconda dell'evoluzione dell'operaziione stessa
    // I risultati di una operazione che impiega piu' operazioni saranno riportati nel relativo dato CEsitoOperazione in ricorsione in sottoEsiti
    // Rispetto alla clase di base si possono aggiungere dati accessori utilizzando il tipo Tipo delgata (es. carico una struttura lingstica ma non mi serve la classe orizzontale)
    public class CEsitoOperazione<T> : CEsitoOperazione
    {
        // Dato aggiuntivo di qualsiasi tipo  da utilizzare per
        // inserirvi informazioni extra in caso ritorn OK
        public T datoAggiuntivo { get; set; }

        /// <summary>
        /// Defaults to a success result with an undefined error code and an empty description.
        /// These fields come from the base class.
        /// </summary>
        public CEsitoOperazione() { 
            esito= EsitoOperazioneEnum.ok;
            codiceErrore = TipoErroreEnum.nonDefinito;
            descrizione = "";
        }

        // costruttori
        public CEsitoOperazione(EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
        }

        public CEsitoOperazione(EsitoOperazioneEnum pEsito, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = TipoErroreEnum.nonDefinito;
            descrizione = pDescrizione;
        }

        /// <summary>
        /// This is the only overload that takes a title. The other constructors leave whatever the
        /// base parameterless constructor sets.
        /// </summary>
        public CEsitoOperazione(string pTitolo, EsitoOperazioneEnum pEsito = EsitoOperazioneEnum.ok, TipoErroreEnum pCodice = TipoErroreEnum.nonDefinito, string pDescrizione = "") : base(pTitolo, pEsito, pCodice, pDescrizione)
        {
        }

        // metodi

        public static CEsitoOperazione<T> CreaEsitoErrore(string pMessaggioErrore, TipoErroreEnum pTipoErrore = TipoErroreEnum.nonDefinito)
        {
            return new CEsitoOperazione<T>(EsitoOperazioneEnum.errore, pTipoErrore, pMessaggioErrore);
        }

        /// <summary>
        /// datoAggiuntivo is set only on success results. The error and warning factories leave it
        /// at default(T).
        /// </summary>
        public static CEsitoOperazione<T> CreaEsitoOK(T pDatoAggiuntivo)
        {
            CEsitoOperazione<T> esitoOK = new CEsitoOperazione<T>(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            esitoOK.datoAggiuntivo = pDatoAggiuntivo;
            return esitoOK;
        }

        /// <summary>
        /// A warning keeps an error code so callers can tell why, but esito is avviso rather than
        /// errore.
        /// </summary>
        public static CEsitoOperazione<T> CreaEsitoAvviso(string pMessaggioAvviso, TipoErroreEnum pTipoErrore = TipoErroreEnum.nonDefinito)
        {
            return new CEsitoOperazione<T>(EsitoOperazioneEnum.avviso, pTipoErrore, pMessaggioAvviso);
        }
    }
}
