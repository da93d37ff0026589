/*
 * Defines a backup request with a destination path, a file name, an online flag and a
 * wait-for-reply flag.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaBackup : CMessaggioNamedPipesBase
    {
        public string Percorso { get; set; }
        public string NomeFile { get; set; }
        public bool Online { get; set; }
        public bool AttendiRisposta { get; set; }

        public CMessaggioRichiestaBackup() : base()
        {
            Action = TipoMessaggioEnum.RichiestaBackup;
        }

    }
}
