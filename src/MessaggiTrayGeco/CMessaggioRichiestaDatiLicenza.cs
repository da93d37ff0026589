/*
 * Defines a request for licence data. Only its Action is set.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaDatiLicenza : CMessaggioNamedPipesBase
    {
        public CMessaggioRichiestaDatiLicenza(): base()
        {
            Action = TipoMessaggioEnum.ChiediDatiLicenza;
        }

    }
}
