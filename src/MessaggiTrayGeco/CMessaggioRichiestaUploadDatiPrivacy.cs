/*
 * Defines a request to upload privacy data from the file at PercorsoFile.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaUploadDatiPrivacy : CMessaggioNamedPipesBase
    {
        public string PercorsoFile { get; set; }
        public CMessaggioRichiestaUploadDatiPrivacy() : base()
        {
            Action = TipoMessaggioEnum.RichiestaUploadDatiPrivacy;
        }
    }
}
