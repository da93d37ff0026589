/*
 * Request body with license credentials, a list of tax codes that starts empty, and applicativo
 * preset to "caronte".
 */
using SolteDex.Classi;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TestScrapingLauncher.Classi
{
    public class CRichiestaDurcAPI
    {
        public string cod_cliente { get; set; }
        public string password { get; set; }
        public List<string> cod_fiscale { get; set; } = new List<string>();
        public string applicativo { get; set; } = "caronte";
    }
}
