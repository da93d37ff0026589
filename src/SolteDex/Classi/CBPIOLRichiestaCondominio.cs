/*
 * A request condominium that owns its list of bank accounts and checks its own fields. Both add
 * methods build an account, point it back at this condominium and append it. They return the
 * condominium itself, so calls can be chained. Validazione collects one error sub-result per
 * missing item.
 */
using System;
using System.Collections.Generic;

namespace SolteDex.Classi
{
    public class CBPIOLRichiestaCondominio : CBPIOLBaseCondominio
    {
        public List<CBPIOLRichiestaContoCorrente> ContiCorrenti { get; set; } = new List<CBPIOLRichiestaContoCorrente>();

        /// <summary>
        /// Builds the 896 variant, which also carries the date the movement list is filtered on.
        /// When the caller omits it, this defaults to the credit date.
        /// </summary>
        public CBPIOLRichiestaCondominio AggiungiContoCorrente896(string iban, PosteBPIOLTipoDocumento tipoFile, DateTime dallaData, DateTime allaData, string fileOutput, EnumTipoDataEstrazioneListaMovimenti tipoData = EnumTipoDataEstrazioneListaMovimenti.Data_accredito)
        {
            var cc = new CBPIOLRichiestaContoCorrente896()
            {
                Iban = iban,
                TipoFile = tipoFile,
                DallaData = dallaData,
                AllaData = allaData,
                FileOutput = fileOutput,
                TipoData = tipoData
            };
            // The back-reference lets code that holds only the account reach this condominium
            // through GetCondominio.
            cc.SetPadre(this);
            ContiCorrenti.Add(cc);
            return this;
        }

        public CBPIOLRichiestaCondominio AggiungiContoCorrente(string iban, PosteBPIOLTipoDocumento tipoFile, DateTime dallaData, DateTime allaData, string fileOutput)
        {
            var cc = new CBPIOLRichiestaContoCorrente()
            {
                Iban = iban,
                TipoFile = tipoFile,
                DallaData = dallaData,
                AllaData = allaData,
                FileOutput = fileOutput
            };
            cc.SetPadre(this);
            ContiCorrenti.Add(cc);
            return this;
        }

        public CEsitoOperazione Validazione()
        {
            // The result starts as ok and is tagged with the company code. Each failed check below
            // adds its own error sub-result, so a missing code and missing accounts are reported
            // together.
            var esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Validazione condominio");
            esito.identificativo = CodiceAzienda;
            if (string.IsNullOrEmpty(CodiceAzienda))
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Per il condominio {this} non è stata specificato il codice azienda"), true);
            }
            // An empty account list counts as an error, just as a null one does.
            if (ContiCorrenti == null || ContiCorrenti.Count == 0)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Per il condominio {this} non sono stati specificati i conti correnti"), true);
            }
            return esito;
        }
    }
}
