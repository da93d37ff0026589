/*
 * Defines a notice-list request. It has a start date, a text filter that defaults to empty, and a
 * highlighted-only flag that defaults to false.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaElencoSw : CMessaggioNamedPipesBase
    {
        public DateTime DataDal { get; set; }
        public string FiltroTestoContenuto { get; set; } = "";
        public bool SoloInEvidenza { get; set; } = false;

        public CMessaggioRichiestaElencoSw() : base()
        {
            Action = TipoMessaggioEnum.RichiestaAvvisiElencoSw;
        }

    }
}
