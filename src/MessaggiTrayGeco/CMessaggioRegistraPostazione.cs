/*
 * Defines a request to register a workstation. It carries only the base fields.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRegistraPostazione : CMessaggioNamedPipesBase
    {
        public CMessaggioRegistraPostazione(): base()
        {
            Action = TipoMessaggioEnum.RichiestaRegistrazionePostazione;
        }
    }
}
