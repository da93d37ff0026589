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
        public static CComunicaConWeb GestoreRichieste { get; } = new CComunicaConWeb();

        /// <summary>
        /// Invia i parametri (e i file) all'url e restituisce il testo della risposta
        /// </summary>
        /// <param name="pTimeout">millisecondi</param>
        public async Task<string> InviaFormPostAsync(string pUrl, List<CParamsApiAggiuntivi> pParametri, HttpMethod pMetodo, int pTimeout)
        {
            using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromMilliseconds(pTimeout) })
            using (MultipartFormDataContent form = new MultipartFormDataContent())
            {
                foreach (CParamsApiAggiuntivi parametro in pParametri)
                {
                    if (parametro.Type == TipoParametroEnum.normale)
                        form.Add(new StringContent(parametro.Value ?? ""), parametro.Name);
                    else
                        form.Add(new ByteArrayContent(File.ReadAllBytes(parametro.Value)), parametro.Name, Path.GetFileName(parametro.Value));
                }
                using (HttpRequestMessage richiesta = new HttpRequestMessage(pMetodo, pUrl) { Content = form })
                using (HttpResponseMessage risposta = await client.SendAsync(richiesta).ConfigureAwait(false))
                {
                    return await risposta.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
