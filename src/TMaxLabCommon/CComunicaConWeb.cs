using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using TestScrapingLauncher.Classi;

namespace TMaxLabCommon
{
    /// <summary>
    /// Invio delle richieste alle API come form multipart
    /// </summary>
    public class CComunicaConWeb
    {
        /// <summary>
        /// One shared instance that keeps no state between calls; every request builds its own
        /// client and message.
        /// </summary>
        public static CComunicaConWeb GestoreRichieste { get; } = new CComunicaConWeb();

        /// <summary>
        /// Invia i parametri (e i file) all'url e restituisce il testo della risposta
        /// </summary>
        /// <param name="pTimeout">millisecondi</param>
        public async Task<string> InviaFormPostAsync(string pUrl, List<CParamsApiAggiuntivi> pParametri, HttpMethod pMetodo, int pTimeout, Dictionary<string, string> pIntestazioni = null)
        {
            // A non-success status does not throw here: the body of an error response comes back
            // as text just like a normal one.
            using (HttpResponseMessage risposta = await InviaAsync(pUrl, CreaForm(pParametri), pMetodo, pTimeout, pIntestazioni).ConfigureAwait(false))
            {
                return await risposta.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Il form multipart dei parametri: quelli di tipo file portano il contenuto del file indicato
        /// </summary>
        public MultipartFormDataContent CreaForm(List<CParamsApiAggiuntivi> pParametri)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            // pParametri must not be null, or the loop throws before any request is made.
            foreach (CParamsApiAggiuntivi parametro in pParametri)
            {
                // Any type other than normale (file or fileArray) is read whole from disk at this
                // point, so a missing path throws before sending. A null text value goes out as an
                // empty field.
                if (parametro.Type == TipoParametroEnum.normale)
                    form.Add(new StringContent(parametro.Value ?? ""), parametro.Name);
                else
                    form.Add(new ByteArrayContent(File.ReadAllBytes(parametro.Value)), parametro.Name, Path.GetFileName(parametro.Value));
            }
            return form;
        }

        /// <summary>
        /// Invia il contenuto (anche nessuno) all'url con le intestazioni indicate; la risposta arriva già letta per intero
        /// </summary>
        /// <param name="pTimeout">millisecondi</param>
        public async Task<HttpResponseMessage> InviaAsync(string pUrl, HttpContent pContenuto, HttpMethod pMetodo, int pTimeout, Dictionary<string, string> pIntestazioni = null)
        {
            // The timeout applies per call; when it elapses SendAsync throws instead of returning
            // a response. Disposing the client on return still leaves a content that is already
            // fully read.
            using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromMilliseconds(pTimeout) })
            using (HttpRequestMessage richiesta = new HttpRequestMessage(pMetodo, pUrl) { Content = pContenuto })
            {
                // Null means no extra headers. Keys are unique because they come from a
                // dictionary.
                foreach (KeyValuePair<string, string> intestazione in pIntestazioni ?? new Dictionary<string, string>())
                    richiesta.Headers.Add(intestazione.Key, intestazione.Value);
                return await client.SendAsync(richiesta).ConfigureAwait(false);
            }
        }
    }
}
