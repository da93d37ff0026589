/*
 * Shared base for bank-account entries. Each entry keeps a back-reference to its owning
 * condominium, which is set through SetPadre and read through GetCondominio.
 */
namespace SolteDex.Classi
{
    public abstract class CBPIOLBaseContoCorrente
    {
        private CBPIOLBaseCondominio _padre;

        public string Iban { get; set; }
        public PosteBPIOLTipoDocumento TipoFile { get; set; }
        public string FileOutput { get; set; }

        public void SetPadre(CBPIOLBaseCondominio pPadre)
        {
            _padre = pPadre;
        }
        public CBPIOLBaseCondominio GetCondominio() { return _padre; }
    }
}
