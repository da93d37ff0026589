/*
 * Defines a request to download invoices by id into one zip file. DecodificaP7m selects whether
 * p7m decoding is asked for.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaDownloadFatture : CMessaggioNamedPipesBase
    {
        public List<string> ListaIdFatture { get; set; } = new List<string>();
        public bool DecodificaP7m { get; set; }
        public string NomeFileZip { get; set; }

        public CMessaggioRichiestaDownloadFatture() : base()
        {
            Action = TipoMessaggioEnum.RichiestaDownloadFatture;
        }

    }
}
