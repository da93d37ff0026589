using System;

namespace NorriNo.ClassiEventi
{
    public class CDatiClient
    {
        public Guid Id { get; set; }
        public string Nome { get; set; }
        public DateTime DataConnessione { get; set; }

        //serve a visualizzare ID client nella note TRAY ICON del server
        public override string ToString()
        {
            return string.Format("{0} - {1}", Id, Nome);
        }

        /// <summary>
        /// Every new instance gets a fresh Id and local-time DataConnessione; Nome stays null until
        /// assigned.
        /// </summary>
        public CDatiClient()
        {
            Id = Guid.NewGuid();
            DataConnessione = DateTime.Now;
        }
    }
}
