/*
 * Defines the reply to an invoice download, naming the zip file in NomeFileZip.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaDownloadFatture : CMessaggioNamedPipesBase
    {
        public string NomeFileZip { get; set; }

        public CMessaggioRispostaDownloadFatture() : base()
        {
            Action = TipoMessaggioEnum.InvioDownloadFatture;
        }

    }
}
