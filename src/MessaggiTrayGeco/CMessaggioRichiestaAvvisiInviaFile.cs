/*
 * Defines a request to send a file, named by its path in PercorsoFile.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaAvvisiInviaFile : CMessaggioNamedPipesBase
    {
        public string PercorsoFile { get; set; }

        public CMessaggioRichiestaAvvisiInviaFile() : base()
        {
            Action = TipoMessaggioEnum.RichiestaAvvisiInviaFile;
        }

    }
}
