// Sostituto del Launcher (Tray Geco): il programma che avvia Caronte con -N/-I e gli fa da tramite
// verso licenze e servizi. Apre il canale named pipe con il server del progetto (NorriNo.CNamedPipesServer), che risponde all'HELLO;
// alla richiesta di licenza e servizi (CMessaggioRichiestaInfoServizi) risponde che la licenza non è valida, a ogni altra richiesta
// con la risposta del suo tipo segnata in errore.
// Avvio: mono Launcher.exe <nome canale>; poi Caronte con -N <nome canale> -I <guid>.
using MessaggiTrayGeco;
using MessaggiTrayGeco.Privacy;
using Newtonsoft.Json;
using NorriNo;

namespace Launcher
{
    public static class CLauncher
    {
        private const string LICENZA_NON_VALIDA = "Licenza non valida";

        // La risposta che il programma attende per ogni richiesta che invia (CComunicazioni)
        private static readonly Dictionary<TipoMessaggioEnum, Func<CMessaggioNamedPipesBase>> _risposte = new Dictionary<TipoMessaggioEnum, Func<CMessaggioNamedPipesBase>>
        {
            [TipoMessaggioEnum.RichiestaXmlCondomini] = () => new CMessaggioRichiestaFileXmlCondomini(),
            [TipoMessaggioEnum.RichiestaDurc] = () => new CMessaggioRispostaDurc(),
            [TipoMessaggioEnum.RichiestaUploadDatiPrivacy] = () => new CMessaggioRispostaUploadDatiPrivacy(),
            [TipoMessaggioEnum.RichiestaInviaDatiPrivacy] = () => new CMsgResInviaDatiPrivacy(),
            [TipoMessaggioEnum.RichiestaGetAnaCliCaronte] = () => new CMessaggioRispostaAnaCliCaronte(),
            [TipoMessaggioEnum.RichiestaGetClientiCaronte] = () => new CMessaggioRispostaGetClientiCaronte(),
            [TipoMessaggioEnum.RichiestaGetCondomini] = () => new CMessaggioRispostaGetCondomini(),
            [TipoMessaggioEnum.RichiestaElencoFatture] = () => new CMessaggioRispostaElencoFatture(),
            [TipoMessaggioEnum.RichiestaDownloadFatture] = () => new CMessaggioRispostaDownloadFatture(),
            [TipoMessaggioEnum.RichiestaInvioFileFiscale] = () => new CMessaggioRispostaInvioFileFiscale()
        };

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Uso: Launcher.exe <nome canale named pipe>");
                return;
            }
            Avvia(args[0]);
            Console.WriteLine($"Launcher sul canale '{args[0]}': avviare Caronte con -N {args[0]} -I {Guid.NewGuid()}");
            Thread.Sleep(Timeout.Infinite);
        }

        public static CNamedPipesServer Avvia(string pNomeCanale)
        {
            var server = new CNamedPipesServer(pNomeCanale);
            server.OnClientConnesso += client => Console.WriteLine($"Client {client.Id} connesso");
            server.OnMessaggioRicevuto += (messaggio, client) => server.InviaMessaggioAClient(client.Id, Risposta(messaggio));
            (bool avviato, string errore) = server.AvviaServer();
            if (!avviato)
            {
                throw new InvalidOperationException(errore);
            }
            return server;
        }

        private static CMessaggioNamedPipesBase Risposta(CMessaggioNamedPipesBase pRichiesta)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {pRichiesta.Action} da {pRichiesta.Utente}");
            CMessaggioNamedPipesBase risposta;
            if (pRichiesta.Action == TipoMessaggioEnum.RichiestaInfoServizi)
            {
                // la stessa risposta di /script/verifica_servizio.php (CGestoreLicenze)
                risposta = new CMessaggioRispostaInfoServizi { DatiServizi = JsonConvert.SerializeObject(new { @return = -1, contents = LICENZA_NON_VALIDA }) };
            }
            else
            {
                risposta = _risposte.TryGetValue(pRichiesta.Action, out var crea) ? crea() : new CMessaggioNamedPipesBase { Action = TipoMessaggioEnum.Sconosciuto };
                risposta.Errore = true;
                risposta.MessaggioErrore = LICENZA_NON_VALIDA;
            }
            risposta.RispondeAId = pRichiesta.Id;
            risposta.Dati = JsonConvert.SerializeObject(risposta);
            return risposta;
        }
    }
}
