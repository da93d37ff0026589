/*
 * Defines the reply to a privacy data upload, with its result as text.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaUploadDatiPrivacy : CMessaggioNamedPipesBase
    {
        public string RispostaUploadDatiPrivacy { get; set; }
        public CMessaggioRispostaUploadDatiPrivacy() : base()
        {
            Action = TipoMessaggioEnum.RispostaUploadDatiPrivacy;
        }
    }
}
