/*
 * Describes the fields of a fiscal-file upload request and the fiscal service's reply, and
 * converts the program's file-type and billing enums into the short codes the service expects.
 */
using SolteDex.Classi;
using Newtonsoft.Json;

namespace TestScrapingLauncher.Classi.API
{
    public class CRichiestaInvioFileTelematico
    {
        public string cod_cliente { get; set; }
        public string pwd { get; set; }
        public string whois { get; set; }
        public string cf { get; set; }
        public string nome { get; set; }
        public string indirizzo { get; set; }
        public string civico { get; set; }
        public string cap { get; set; }
        public string codice_istat_comune { get; set; }
        // Valori in: CU, 770, CS, VARDATI
        public string codice_servizio { get; set; }
        // s: Fatturare la producente allo studio
        // c: fatturare al condominio
        public string tipo_fatturazione { get; set; }
        public string file { get; set; }

        /// <summary>
        /// Undefined and unlisted values both give an empty string; for example mod770 becomes
        /// "770" and certDiAssenzaPercTrattPens becomes "CS".
        /// </summary>
        public static string ConvertiServizio(TipoFileFiscaleEnum pServizio)
        {
            switch(pServizio)
            {
                case TipoFileFiscaleEnum.indefinito:
                    return ("");
                case TipoFileFiscaleEnum.CU:
                    return ("CU");
                case TipoFileFiscaleEnum.mod770:
                    return ("770");
                case TipoFileFiscaleEnum.certDiAssenzaPercTrattPens:
                    return ("CS");                    
                case TipoFileFiscaleEnum.datiVarii:
                    return ("VARDATI");
                default:
                    return ("");
            }
        }
        /// <summary>
        /// nonDefinito and any unlisted value give an empty string, so a caller passing the result
        /// on sends an empty billing code.
        /// </summary>
        public static string ConvertiTipoFatturazione(TipoFatturazioneEnum pTipo)
        {
            switch(pTipo)
            {
                case TipoFatturazioneEnum.nonDefinito:
                    return ("");
                case TipoFatturazioneEnum.fatturaAlloStudio:
                    return ("s");
                case TipoFatturazioneEnum.fatturaAlCondominio:
                    return ("c");
                default:
                    return ("");
            }
        }
    }
    public class CRispostaInvioFileTelematico
    {
        /// <summary>
        /// The reply's JSON key is "return", a C# keyword, so the attribute binds it to
        /// return_code; CApiHelperFiscali treats a negative value as failure.
        /// </summary>
        [JsonProperty("return")]
        public int return_code { get; set; }
        public string contents { get; set; }
        public string idattivita { get; set; }
    }
}
