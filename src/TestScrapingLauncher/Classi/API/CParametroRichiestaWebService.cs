/*
 * Holds one named parameter for a web service request. The string constructor stores a plain value
 * with type normale by default and leaves files null. The list constructor stores the paths in
 * files, sets valore to an empty string and defaults the type to fileArray.
 */
using System.Collections.Generic;

namespace TestScrapingLauncher.Classi.API
{
    public class CParametroRichiestaWebService
    {
        public string chiave { get; set; }
        public object valore { get; set; }
        public List<string> files { get; set; }
        public TipoParametroEnum tipo { get; set; }

        public CParametroRichiestaWebService(string pChiave, string pValore, TipoParametroEnum pTipo = TipoParametroEnum.normale)
        {
            chiave = pChiave;
            valore = pValore;
            tipo = pTipo;
        }

        public CParametroRichiestaWebService(string pChiave, List<string> pValore, TipoParametroEnum pTipo = TipoParametroEnum.fileArray)
        {
            chiave = pChiave;
            valore = "";
            files = pValore;
            tipo = pTipo;
        }
    }
}
