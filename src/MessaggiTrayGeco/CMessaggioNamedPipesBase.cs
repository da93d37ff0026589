using System;

namespace MessaggiTrayGeco
{
    /// <summary>
    /// Root of every pipe message; subclasses differ mainly by the Action their constructors
    /// assign.
    /// </summary>
    [Serializable]
    public class CMessaggioNamedPipesBase
    {
        #region Proprieta'*********************************************************

        /// <summary>
        /// Identificativo univoco del messaggio.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Azione da eseguire.
        /// </summary>
        public TipoMessaggioEnum Action { get; set; }
        /// <summary>
        /// Risposta a un altro messaggio richiesto in precedenza.
        /// </summary>
        public Guid RispondeAId { get; set; }
        /// <summary>
        /// Dati in formato testo. Il formato è a discrezione dell'Action. Esempio: l'Action può essere InviaTestoSemplice
        /// e il testo di risposta sarà il contenuto da visualizzare sulla finestra di conferma.
        /// </summary>
        public string Dati { get; set; }
        /// <summary>
        /// Il messaggio ha risultato negativo? Se true, vedere MessaggioErrore.
        /// </summary>
        public bool Errore { get; set; } = false;
        /// <summary>
        /// Testo descrittivo opzionale dell'errore.
        /// </summary>
        public string MessaggioErrore { get; set; } = string.Empty;

        public bool UsaAmbienteTest { get; set; } = false;
        public string Utente { get; set; }
        public string Password { get; set; }

        #endregion

        #region Metodi************************************************************

        /// <summary>
        /// Produces e.g. "RichiestaBackup Risultato: OK", or "RichiestaBackup Risultato:
        /// Errore:'...'" when Errore is true. The Dati block is added whenever Dati is not null,
        /// even if it is empty.
        /// </summary>
        public override string ToString()
        {
            string strVal = string.Empty;
            strVal += Action.ToString() + " ";

            if (Errore)
                strVal += "Risultato: Errore:'" + MessaggioErrore + "'";
            else
                strVal += "Risultato: OK";

            if (Dati != null)
                strVal += "\n\nDati:'" + Dati + "'\n";

            return strVal;

        }

        #endregion

        #region COSTRUTTORI*******************************************************

        public CMessaggioNamedPipesBase()
        {
            // Each instance gets a fresh Guid; RispondeAId stays Guid.Empty unless assigned.
            Id = Guid.NewGuid();
            // Default for plain text; derived constructors run after this and overwrite it.
            Action = TipoMessaggioEnum.InviaTestoSemplice;
        }

        #endregion
    }
}
