/*
 * Defines a request about a condominium XML file, given by path. The Aggiorna flag travels with
 * it.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaFileXmlCondomini : CMessaggioNamedPipesBase
    {
        public string PercorsoFile { get; set; }
        public bool Aggiorna { get; set; }
        public CMessaggioRichiestaFileXmlCondomini() : base()
        {
            Action = TipoMessaggioEnum.RichiestaXmlCondomini;
        }

    }
}
