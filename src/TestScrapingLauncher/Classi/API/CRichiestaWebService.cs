/*
 * Builds and sends requests to the remote web service, whose address is a base URL plus an
 * endpoint. Parameters accumulate in insertion order and headers by name. Every send goes through
 * CComunicaConWeb.GestoreRichieste with the same long timeout and the current headers: as a form
 * returning text or raw bytes, as a GET query string, or as a JSON body. The adder methods return
 * the instance so calls can be chained before a send.
 */
using TMaxLabCommon;
using SolteDex.Classi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using NorriNo;

namespace TestScrapingLauncher.Classi.API
{
    public class CRichiestaWebService
    {
        /// <summary>
        /// 1,000,000 ms is about 16.7 minutes, used by every send method including the static
        /// upload.
        /// </summary>
        private const int TimeoutMillisecondi = 1000000;
        public string urlBase { get; set; }
        public string nomeWebService { get; set; }
        /// <summary>
        /// Plain concatenation with no separator added, so base and endpoint must together supply
        /// the single slash between them.
        /// </summary>
        public string urlCompleto { get { return urlBase + nomeWebService; } }
        protected List<CParamsApiAggiuntivi> _listaParametri;
        protected Dictionary<string, string> _listaIntestazioni = new Dictionary<string, string>();

        /// <summary>
        /// Dictionary entries become normal parameters in the dictionary's enumeration order; the
        /// base URL always starts from the constant and can be changed later through urlBase.
        /// </summary>
        public CRichiestaWebService(string endpoint = "",
            Dictionary<string, string> parametri = null)
        {
            this.urlBase = Costanti.CONST_URL_VIRTUOSO_NEW;
            this.nomeWebService = endpoint;
            this._listaParametri = new List<CParamsApiAggiuntivi>();
            if (parametri != null)
            {
                foreach (var item in parametri)
                {
                    this.AggiungiParametro(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Names are not checked, so adding "file" twice keeps two entries with that name.
        /// </summary>
        public CRichiestaWebService AggiungiParametro(string pNomeParametro, string pValore, TipoParametroEnum pTipo = TipoParametroEnum.normale)
        {
            CParamsApiAggiuntivi nuovo = new CParamsApiAggiuntivi();
            nuovo.Name = pNomeParametro;
            nuovo.Value = pValore;
            nuovo.Type = pTipo;
            this._listaParametri.Add(nuovo);
            return (this);
        }

        public CRichiestaWebService AggiungiIntestazione(string pNome, string pValore)
        {
            // Keyed by name, so setting the same header again replaces the earlier value.
            this._listaIntestazioni[pNome] = pValore;
            return (this);
        }

        public async Task<string> PostAsync(HttpMethod method = null)
        {
            // With no argument the form goes out as POST; another verb sends the same form with
            // that method.
            method = method ?? HttpMethod.Post;
            return await CComunicaConWeb.GestoreRichieste.InviaFormPostAsync(
                this.urlCompleto,
                this._listaParametri,
                method,
                TimeoutMillisecondi,
                this._listaIntestazioni
                ).ConfigureAwait(false);
        }

        /// <summary>
        /// Invia il file xml (dei soggetti o fiscale) col form dei parametri, come parametro 'file' se non è già tra i parametri
        /// </summary>
        public async Task<string> PostXMLSoggettiAsync(string pPercorsoFile)
        {
            // The file is added only if no non-normal parameter already holds that exact path, so
            // a second call does not add it again; the entry stays in the list for later sends.
            if (!this._listaParametri.Any(p => p.Type != TipoParametroEnum.normale && p.Value == pPercorsoFile))
            {
                this.AggiungiParametro("file", pPercorsoFile, TipoParametroEnum.file);
            }
            return await PostAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Richiesta GET: i parametri vanno nella query string
        /// </summary>
        public async Task<string> GetAsync()
        {
            // Each name and value is percent-encoded and a null value becomes empty; name "a b"
            // with value "x&y" gives "a%20b=x%26y". Parameter types are ignored, so a file
            // parameter sends its path as text.
            string query = string.Join("&", this._listaParametri.Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            // With no parameters the URL is used as is; otherwise the query is joined with "&"
            // when the URL already holds "?", else with "?".
            string url = query == "" ? this.urlCompleto : this.urlCompleto + (this.urlCompleto.Contains("?") ? "&" : "?") + query;
            using (HttpResponseMessage risposta = await CComunicaConWeb.GestoreRichieste.InviaAsync(url, null, HttpMethod.Get, TimeoutMillisecondi, this._listaIntestazioni).ConfigureAwait(false))
            {
                return await risposta.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        public async Task<string> PostJSONAsync(string pJson)
        {
            // Only the JSON text forms the body; the accumulated parameters are not sent.
            using (HttpResponseMessage risposta = await CComunicaConWeb.GestoreRichieste.InviaAsync(this.urlCompleto, new StringContent(pJson, Encoding.UTF8, "application/json"), HttpMethod.Post, TimeoutMillisecondi, this._listaIntestazioni).ConfigureAwait(false))
            {
                return await risposta.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Invia il form dei parametri e restituisce la risposta com'è (ad esempio uno zip)
        /// </summary>
        public async Task<byte[]> PostAsyncBytes()
        {
            // The form is built by CreaForm from the same parameters, and the response is disposed
            // once its bytes are read.
            using (HttpResponseMessage risposta = await CComunicaConWeb.GestoreRichieste.InviaAsync(this.urlCompleto, CComunicaConWeb.GestoreRichieste.CreaForm(this._listaParametri), HttpMethod.Post, TimeoutMillisecondi, this._listaIntestazioni).ConfigureAwait(false))
            {
                return await risposta.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Invia i campi e gli allegati (parametri 'file[]') all'url e restituisce il testo della risposta
        /// </summary>
        public static async Task<string> UploadFilesToRemoteUrl(string pUrl, string[] pFiles, NameValueCollection pCampi)
        {
            // Each field becomes a parameter named by its key, then each path is added as "file[]"
            // with type fileArray in array order; no headers are sent.
            List<CParamsApiAggiuntivi> parametri = pCampi.AllKeys.Select(k => new CParamsApiAggiuntivi { Name = k, Value = pCampi[k] }).ToList();
            parametri.AddRange(pFiles.Select(f => new CParamsApiAggiuntivi { Name = "file[]", Value = f, Type = TipoParametroEnum.fileArray }));
            return await CComunicaConWeb.GestoreRichieste.InviaFormPostAsync(pUrl, parametri, HttpMethod.Post, TimeoutMillisecondi).ConfigureAwait(false);
        }

        public CRispostaJsonApiCrm DeserializzaRispostaAPI(string pRisposta)
        {
            return JsonConvert.DeserializeObject<CRispostaJsonApiCrm>(pRisposta);
        }

        public CRichiestaWebService MostraParametri()
        {
            string buff = "Parametri della richiesta:\r\n";
            foreach(CParamsApiAggiuntivi papp in this._listaParametri)
            {
                // Only the exact names pwd and password are masked. A value of 100 characters or
                // more is cut to its first 100 plus "...", so a 99-character value prints whole.
                string valore = (papp.Name == "pwd" || papp.Name == "password") ? "****" : papp.Value;
                buff += $"{papp.Name}: {(valore.Length < 100 ? valore : $"{valore.Substring(0,100)}...")}\r\n";
            }
            CComuniStatiche.ScriviLog(buff);
            return (this);
        }
    }
}
