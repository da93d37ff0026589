/*
 * Holds the data of an incoming call: the caller's number and description, and the registry
 * records linked to it.
 */
using MessaggiTrayGeco;
using System.Collections.Generic;

namespace MessaggiTrayGeco.ClassiDati
{
    public class CDatiRicezioneChiamataVoip
    {
        public string NumeroChiamante { get; set; }
        public string DescrizioneChiamante { get; set; }
        /// <summary>
        /// The list starts empty, so a call with no matching records has zero entries rather than
        /// null.
        /// </summary>
        public List<CDatiRicezioneChiamataAnagrafica> Anagrafiche { get; set; } = new List<CDatiRicezioneChiamataAnagrafica>();

    }

    public class CDatiRicezioneChiamataAnagrafica
    {
        public int IdAnagrafica { get; set; }
        public string Nome { get; set; }
        public string Cognome { get; set; }
        public string RagioneSociale { get; set; }

    }
}
