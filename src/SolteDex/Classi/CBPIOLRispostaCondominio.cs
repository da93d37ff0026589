/*
 * A response condominium together with its per-account results.
 */
using System.Collections.Generic;

namespace SolteDex.Classi
{
    public class CBPIOLRispostaCondominio : CBPIOLBaseCondominio
    {
        public List<CBPIOLRispostaContoCorrente> ContiCorrenti { get; set; } = new List<CBPIOLRispostaContoCorrente>();

        /// <summary>
        /// Records the outcome of one account with its own result object and links it back to this
        /// condominium. Unlike the request side it returns nothing, so calls cannot be chained.
        /// </summary>
        public void AggiungiContoCorrente(string iban, PosteBPIOLTipoDocumento tipoFile, string fileOutput, CEsitoOperazione pEsito)
        {
            var cc = new CBPIOLRispostaContoCorrente()
            {
                Iban = iban,
                TipoFile = tipoFile,
                FileOutput = fileOutput,
                Esito = pEsito
            };
            cc.SetPadre(this);
            ContiCorrenti.Add(cc);
        }
    }
}
