/*
 * Defines a message that sends workstation information as a single text value in DatiPostazioni.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioInvioPostazioni : CMessaggioNamedPipesBase
    {

        public string DatiPostazioni { get; set; }

        public CMessaggioInvioPostazioni(): base()
        {
            Action = TipoMessaggioEnum.InvioInfoPostazioni;
        }
    }
}
