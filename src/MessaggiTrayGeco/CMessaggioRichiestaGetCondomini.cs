/*
 * Defines a request for the condominium list, keyed by codice_licenza.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaGetCondomini : CMessaggioNamedPipesBase
    {
        public string codice_licenza { get; set; }

        public CMessaggioRichiestaGetCondomini(): base(){
            Action = TipoMessaggioEnum.RichiestaGetCondomini;
        }

    }
}
