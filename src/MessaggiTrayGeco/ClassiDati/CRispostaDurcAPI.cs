/*
 * Plain data holders shaped like a DURC API response: a list of requesters, each with a cf and one
 * request holding esito, request date and DURC file details.
 */
using System.Collections.Generic;

namespace MessaggiTrayGeco.ClassiDati
{
    public class CRichiedentiDurcApi
    {
        public string cf {get; set;}
        public CRichiestaDurc richiesta {get; set;} = new CRichiestaDurc();
    }

    public class CRispostaDurcAPI
    {
        /// <summary>
        /// The list and nested objects start non-null on a newly constructed instance, so paths
        /// such as richiesta.durc.file can be read without null checks.
        /// </summary>
        public List<CRichiedentiDurcApi> richiedenti { get; set; } = new List<CRichiedentiDurcApi>();
    }

    public class CRichiestaDurc
    {
        public int esito { get; set; }
        public CDurc durc { get; set; } = new CDurc();
        public string data_richiesta { get; set; }
    }

    public class CDurc
    {
        public string file { get; set; }
        public string data_scadenza { get; set; }
        public string nome_file { get; set; }
    }

}
