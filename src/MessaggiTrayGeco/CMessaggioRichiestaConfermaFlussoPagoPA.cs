/*
 * Defines a request to confirm one PagoPA flow. The flow is identified by idFlusso, which defaults
 * to 0.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaConfermaFlussoPagoPA : CMessaggioNamedPipesBase
    {
        public CMessaggioRichiestaConfermaFlussoPagoPA() : base()
        {
            Action = TipoMessaggioEnum.RichiestaConfermaFlussoPagoPA;
        }
        public int idFlusso { get; set; }
    }
}
