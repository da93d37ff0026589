/*
 * Sits in an HttpClient pipeline as a DelegatingHandler: each request is passed unchanged to the
 * inner handler, and that handler's response is returned unchanged. When
 * CIstanzaScraping.modalitaDebug is set, the handler also goes through the request headers and
 * reads the request and response bodies as strings around the call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;


using System.Threading;
using System.Threading.Tasks;

namespace SolteDex.Classi.Varie
{
    public class CLoggingHandler : DelegatingHandler
    {
        public                      CLoggingHandler             (HttpMessageHandler innerHandler) 
                                                                : base(innerHandler) { }

        protected async override 
            Task<HttpResponseMessage>       SendAsync(
                                                                HttpRequestMessage request,
                                                                CancellationToken cancellationToken)
        {
            if (CIstanzaScraping.modalitaDebug)
            {
                foreach (KeyValuePair<string, IEnumerable<string>>  hd  in request.Headers) { 
                }
                if (request.Content != null)
                {
                    string contentStr = await request.Content.ReadAsStringAsync();
                }
            }
            // The request and cancellation token are passed through as is, so failures and
            // cancellation from the inner handler reach the caller unchanged.
            var response = await base.SendAsync(request, cancellationToken);
            if (CIstanzaScraping.modalitaDebug)
            {
                if (response.Content != null)
                {

                    // ReadAsStringAsync buffers the content, so the caller can still read the
                    // response body after this handler has read it.
                    string contentStr = await response.Content.ReadAsStringAsync();
                }
            }
            return response;
        }
    }
}
