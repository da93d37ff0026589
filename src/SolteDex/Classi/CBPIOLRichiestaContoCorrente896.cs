/*
 * Request account variant that adds which date the movement list is extracted by, defaulting to
 * the credit date.
 */
namespace SolteDex.Classi
{
    public class CBPIOLRichiestaContoCorrente896 : CBPIOLRichiestaContoCorrente
    {
        public EnumTipoDataEstrazioneListaMovimenti TipoData { get; set; } = EnumTipoDataEstrazioneListaMovimenti.Data_accredito;
    }
}
