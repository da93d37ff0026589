/*
 * Runs a named-pipe server and client in the same process. The server answers each request with a
 * reply that carries the request's Id. The tests check the connection handshake, one request and
 * its reply, and that a connection which drops without a word does not block the next client.
 */
using AlteRia;
using MessaggiTrayGeco;
using Newtonsoft.Json;
using NorriNo;
using Xunit;

namespace Caronte.Tests
{
    public class CanaleLauncherTests
    {
        [Fact]
        public async Task ClientEServer_SalutanoEScambianoRichiestaERisposta()
        {
            // A fresh GUID in the name keeps the two tests, and any earlier run, from sharing a
            // pipe.
            string nomePipe = "caronte-test-" + Guid.NewGuid().ToString("N");
            Guid idClient = Guid.NewGuid();
            var server = new CNamedPipesServer(nomePipe);
            var clientConnessi = new List<Guid>();
            server.OnClientConnesso += c => clientConnessi.Add(c.Id);
            server.OnMessaggioRicevuto += (messaggio, client) =>
            {
                var richiesta = JsonConvert.DeserializeObject<CMessaggioRichiestaInfoServizi>(messaggio.Dati);
                var risposta = new CMessaggioRispostaInfoServizi { DatiServizi = richiesta.condomini ? "servizi e condomini" : "solo servizi" };
                // The reply sets RispondeAId to the incoming message's Id and puts the serialized
                // response in Dati. With condomini false, DatiServizi becomes "solo servizi", as
                // the assertion below expects.
                server.InviaMessaggioAClient(client.Id, new CMessaggioRispostaInfoServizi { RispondeAId = messaggio.Id, Dati = JsonConvert.SerializeObject(risposta) });
            };
            Assert.True(server.AvviaServer().Item1);

            var client = new CNamedPipesClient(nomePipe, idClient);
            CEsitoOperazione esitoConnessione = await client.Connetti();
            Assert.True(esitoConnessione.IsOk, esitoConnessione.descrizione);
            Assert.Equal(new[] { idClient }, clientConnessi);

            var esito = await client.InviaMessaggioEAttendiRisposta<CMessaggioRispostaInfoServizi>(new CMessaggioRichiestaInfoServizi { condomini = false }, 10);
            Assert.True(esito.IsOk, esito.descrizione);
            Assert.Equal("solo servizi", esito.GetdatoAggiuntivoTipizzato().DatiServizi);
            await client.Disconnetti();
        }

        // un client che si collega e se ne va senza presentarsi (HELLO) non impedisce al successivo di collegarsi
        [Fact]
        public async Task ClientCheCadePrimaDellHello_IlSuccessivoSiCollega()
        {
            string nomePipe = "caronte-test-" + Guid.NewGuid().ToString("N");
            var server = new CNamedPipesServer(nomePipe);
            Assert.True(server.AvviaServer().Item1);
            // A raw pipe connects within 5000 ms and is disposed without sending anything. The
            // server then waits 500 ms before the real client arrives, and only the real client's
            // id may be listed.
            using (var muto = new System.IO.Pipes.NamedPipeClientStream(".", nomePipe, System.IO.Pipes.PipeDirection.InOut))
                muto.Connect(5000);
            await Task.Delay(500);

            Guid idClient = Guid.NewGuid();
            var client = new CNamedPipesClient(nomePipe, idClient);
            CEsitoOperazione esito = await client.Connetti();
            Assert.True(esito.IsOk, esito.descrizione);
            Assert.Equal(new[] { idClient }, server.GetIdClientConnessi());
            await client.Disconnetti();
        }
    }
}
