/*
 * Defines a request to send a fiscal file. It gives the path, a force flag, the fiscal year and
 * the file type.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaInvioFileFiscale : CMessaggioNamedPipesBase
    {
        public string PercorsoFile { get; set; }
        public bool ForzaInvio { get; set; }
        public int AnnoFiscale { get; set; }
        public Fiscali.TipoFileFiscaleEnum Tipo { get; set; }

        public CMessaggioRichiestaInvioFileFiscale() : base()
        {
            Action = TipoMessaggioEnum.RichiestaInvioFileFiscale;
        }
    }
}
