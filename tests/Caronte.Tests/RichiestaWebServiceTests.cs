/*
 * Runs an HttpListener on a free loopback port that answers each request with its path, content
 * type, cod_cliente header and body, joined by '|'. A form POST and a JSON POST from
 * CRichiestaWebService are then checked field by field against that echo.
 */
using System.Net;
using System.Text;
using TestScrapingLauncher.Classi.API;
using Xunit;

namespace Caronte.Tests
{
    public class RichiestaWebServiceTests
    {
        // Un server locale risponde con il tipo del contenuto, l'intestazione cod_cliente e il corpo ricevuti
        [Fact]
        public async Task CRichiestaWebService_InviaFormEJson_LeggeLaRisposta()
        {
            // PortaLibera only finds a port that was free when it checked; the listener binds it
            // right after.
            string indirizzo = $"http://127.0.0.1:{Sostituti.PortaLibera()}";
            using var server = new HttpListener();
            server.Prefixes.Add(indirizzo + "/");
            server.Start();
            Task rispondi = Task.Run(async () =>
            {
                // The listener serves exactly two requests, one for each POST below; a third
                // request would get no answer.
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext contesto = await server.GetContextAsync();
                    string corpo = new StreamReader(contesto.Request.InputStream).ReadToEnd();
                    byte[] risposta = Encoding.UTF8.GetBytes($"{contesto.Request.Url.AbsolutePath}|{contesto.Request.ContentType}|{contesto.Request.Headers["cod_cliente"]}|{corpo}");
                    contesto.Response.OutputStream.Write(risposta, 0, risposta.Length);
                    contesto.Response.Close();
                }
            });

            // The request path is urlBase plus the name given to the constructor.
            // AggiungiParametro returns the request, so it can be chained.
            var form = new CRichiestaWebService("/api/servizi.php") { urlBase = indirizzo }.AggiungiParametro("whois", "caronte");
            form.AggiungiIntestazione("cod_cliente", "000123");
            string[] rispostaForm = (await form.PostAsync()).Split('|');
            Assert.Equal("/api/servizi.php", rispostaForm[0]);
            // StartsWith is used because a multipart content type also carries a boundary
            // parameter.
            Assert.StartsWith("multipart/form-data", rispostaForm[1]);
            Assert.Equal("000123", rispostaForm[2]);
            Assert.Contains("name=whois", rispostaForm[3]);
            Assert.Contains("caronte", rispostaForm[3]);

            // Here the path comes from nomeWebService rather than the constructor. No header is
            // added, so the third echoed field is empty.
            var json = new CRichiestaWebService("") { urlBase = indirizzo, nomeWebService = "/geco" };
            Assert.Equal("/geco|application/json; charset=utf-8||{\"cod_cliente\":\"000123\"}", await json.PostJSONAsync("{\"cod_cliente\":\"000123\"}"));
            // Awaiting the server task makes any exception thrown while serving fail the test.
            await rispondi;
        }
    }
}
