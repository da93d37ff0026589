/*
 * Uploads a fiscal file for a set of subjects to the fiscal endpoint of the remote web service and
 * turns the reply into an outcome. InvioFileTelematico maps each subject to a private condominium
 * record and serializes the whole list as JSON in one form field. It adds the license credentials,
 * the service and billing codes from CRichiestaInvioFileTelematico and the file path, then posts
 * the form. A failure in transport or parsing comes back as an error outcome, not as an exception.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi.API
{
    public class CApiHelperFiscali
    {
        public async Task<CEsitoOperazione> InvioFileTelematico(List<CSoggettoFiscale> pSoggetti,
            CConfigurazioneProfiloCaronte pProfilo,
            TipoFileFiscaleEnum pTipoFileFiscale,
            TipoFatturazioneEnum pTipoFatturazione,
            string pFile)
        {
            // The success text is only a starting value: every path that reaches the return sets
            // the description again, from the reply or from the exception.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.OK, TipoErroreEnum.nessuno, "Invio file telematico completato con succcesso.");
            CRichiestaWebService webServiceReq = new CRichiestaWebService("/api/fiscali.php");
            try
            {
                List<CCondominioFiscaliAPI> listaCondomini = new List<CCondominioFiscaliAPI>();
                foreach(CSoggettoFiscale soggetto in pSoggetti)
                {
                    // One record per subject, in input order; an empty subject list still posts,
                    // with the JSON text [].
                    listaCondomini.Add(new CCondominioFiscaliAPI()
                    {
                        cf = soggetto.cf_piva,
                        nome = soggetto.nome,
                        indirizzo = soggetto.indirizzo,
                        civico = soggetto.civico,
                        cap = soggetto.cap,
                        codice_istat_comune = soggetto.codice_catastale_comune
                    });
                }
                // Parameters enter the form in this order; only the file path is marked
                // TipoParametroEnum.file, the rest are normal fields.
                webServiceReq.
                    AggiungiParametro("cod_cliente", pProfilo.codice_licenza, TipoParametroEnum.normale).
                    AggiungiParametro("pwd", pProfilo.password_licenza, TipoParametroEnum.normale).
                    AggiungiParametro("whois", "FastCU", TipoParametroEnum.normale).
                    AggiungiParametro("codice_servizio", CRichiestaInvioFileTelematico.ConvertiServizio(pTipoFileFiscale), TipoParametroEnum.normale).
                    AggiungiParametro("condomini", Newtonsoft.Json.JsonConvert.SerializeObject(listaCondomini), TipoParametroEnum.normale).
                    AggiungiParametro("tipo_fatturazione", CRichiestaInvioFileTelematico.ConvertiTipoFatturazione(pTipoFatturazione), TipoParametroEnum.normale).
                    AggiungiParametro("file", pFile, TipoParametroEnum.file);
                // In debug mode the parameters are logged first, with the password masked and long
                // values such as the condominium JSON cut at 100 characters.
                if(CIstanzaScraping.modalitaDebug)
                {
                    webServiceReq.MostraParametri();
                }
                CRispostaInvioFileTelematico risposta = Newtonsoft.Json.JsonConvert.DeserializeObject<CRispostaInvioFileTelematico>(
                    await webServiceReq.PostAsync());
                // A body that deserializes to null, such as empty text, becomes an exception so
                // the catch below reports it together with the full URL.
                if (risposta == null)
                {
                    throw new Exception("Risposta del servizio non valida " + webServiceReq.urlCompleto);
                }
                // Only a negative return code counts as failure; zero and positive codes are
                // success, and in both cases the service's contents text becomes the description.
                if (risposta.return_code < 0)
                {
                    esito.esito = EsitoOperazioneEnum.errore;
                    esito.descrizione = risposta.contents;
                }
                else
                {
                    esito.esito = EsitoOperazioneEnum.OK;
                    esito.descrizione = risposta.contents; 
                }
            }
            catch (Exception ex)
            {
                esito.esito = EsitoOperazioneEnum.errore;
                esito.descrizione = string.Format("Errore imprevisto durante la richiesta di Invio file telematico. Errore: {0}", ex.Message);
            }
            return (esito);
        }
        /// <summary>
        /// Property names are the JSON keys the service receives for each condominium in the
        /// serialized list.
        /// </summary>
        private class CCondominioFiscaliAPI
        {
            public string cf { get; set; }
            public string nome { get; set; }
            public string indirizzo { get; set; }
            public string civico { get; set; }
            public string cap { get; set; }
            public string codice_istat_comune { get; set; }
        }
    }
}
