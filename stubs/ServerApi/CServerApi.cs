// Sostituto del web service del produttore (CRM/API, /script e /api, che qui non si raggiunge)
// e, sulla stessa porta, dell'API DURC (CApiDurc). Server HTTP su 127.0.0.1; i dati stanno nella cartella indicata:
// - licenze: /script/verifica_servizio.php, /api/dati_anagrafica.php e /api/lista_condomini.php rifiutano sempre, per ogni codice
//   e password (nessun servizio, nessun tipo di profilo);
// - ticket/<n>/: i ticket di /api/crea_ticket.php con i loro allegati;
// - fiscali/<protocollo>/: i file telematici di /api/fiscali.php (la ricevuta è il protocollo);
// - condomini/<codice licenza>.xml: i soggetti di /api/filexml_condomini.php (la risposta dice quanti);
// - privacy/: i dati privacy di /servizi/privacy/script/parser.php;
// - fatture/<cf committente>/*.xml: le fatture che /api/download_dati_fatture.php elenca per committente e periodo
//   e /api/download_lista_fatture.php consegna in uno zip;
// - /api/servizi.php risponde il catalogo dei servizi di servizi.json (accanto a questo file).
// Avvio: mono ServerApi.exe <porta> <cartella dati> <chiave api-key-gestione dell'API DURC>
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Xml.Linq;

namespace ServerApi
{
    public class CServerApi
    {
        private const string LICENZA_NON_VALIDA = "Licenza non valida";
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _blocco = new object();
        private readonly string _cartella;
        private readonly CApiDurc _durc;
        private bool _fermato;

        public CServerApi(int pPorta, string pCartellaDati, string pChiaveGestione)
        {
            _cartella = pCartellaDati;
            _durc = new CApiDurc(Path.Combine(pCartellaDati, "durc"), pChiaveGestione);
            _listener.Prefixes.Add($"http://127.0.0.1:{pPorta}/");
        }

        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Uso: ServerApi.exe <porta> <cartella dati> <chiave api-key-gestione>");
                return;
            }
            new CServerApi(int.Parse(args[0]), args[1], args[2]).Avvia();
            Console.WriteLine($"Web service e API DURC su http://127.0.0.1:{args[0]} (dati in {Path.GetFullPath(args[1])})");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Avvia()
        {
            _listener.Start();
            Task.Run(Ascolta);
        }

        public void Ferma()
        {
            _fermato = true;
            _listener.Close();
        }

        private async Task Ascolta()
        {
            while (!_fermato)
            {
                try
                {
                    HttpListenerContext contesto = await _listener.GetContextAsync();
                    CRisposta risposta;
                    try
                    {
                        lock (_blocco) risposta = Rispondi(new CRichiesta(contesto.Request));
                    }
                    catch (Exception ex)
                    {
                        risposta = CRisposta.Testo(ex.ToString(), 500);
                    }
                    risposta.Scrivi(contesto.Response);
                }
                catch (Exception ex) when (!_fermato)
                {
                    // richiesta interrotta dal client
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private CRisposta Rispondi(CRichiesta r)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {r.metodo} {r.percorso}");
            switch (r.percorso)
            {
                case "/script/verifica_servizio.php":
                case "/api/dati_anagrafica.php":
                    return CRisposta.Json(new { @return = -1, contents = LICENZA_NON_VALIDA });
                case "/api/lista_condomini.php":
                    return CRisposta.Json(new { @return = -1, contents = LICENZA_NON_VALIDA, condomini = new object[0] });
                case "/api/servizi.php":
                    return CRisposta.Testo(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "servizi.json")));
                case "/api/crea_ticket.php":
                    return CreaTicket(r);
                case "/api/fiscali.php":
                    return RiceviFileFiscale(r);
                case "/api/filexml_condomini.php":
                    return RiceviSoggetti(r);
                case "/servizi/privacy/script/parser.php":
                    return RiceviDatiPrivacy(r);
                case "/api/download_dati_fatture.php":
                    return ElencaFatture(r);
                case "/api/download_lista_fatture.php":
                    return ConsegnaFatture(r);
                default:
                    return _durc.Rispondi(r) ?? CRisposta.Testo("Servizio inesistente: " + r.percorso, 404);
            }
        }

        // Una cartella nuova, numerata, sotto pNome; il numero fa da identificativo
        private string NuovaCartella(string pNome, out int pNumero)
        {
            string cartella = Path.Combine(_cartella, pNome);
            Directory.CreateDirectory(cartella);
            pNumero = Directory.GetDirectories(cartella).Length + 1;
            return Directory.CreateDirectory(Path.Combine(cartella, pNumero.ToString())).FullName;
        }

        private static void SalvaFile(string pCartella, IEnumerable<CFileRicevuto> pFiles)
        {
            foreach (CFileRicevuto file in pFiles)
            {
                File.WriteAllBytes(Path.Combine(pCartella, file.nome), file.contenuto);
            }
        }

        private CRisposta CreaTicket(CRichiesta r)
        {
            if (string.IsNullOrEmpty(r.Campo("oggetto")) || string.IsNullOrEmpty(r.Campo("messaggio")) || string.IsNullOrEmpty(r.Campo("cod_cliente")))
            {
                return CRisposta.Json(new { @return = -1, contents = "Codice cliente, oggetto e messaggio sono obbligatori" });
            }
            string cartella = NuovaCartella("ticket", out int numero);
            var ticket = r.campi.Where(c => c.Key != "pwd").ToDictionary(c => c.Key, c => c.Value);
            File.WriteAllText(Path.Combine(cartella, "ticket.json"), Newtonsoft.Json.JsonConvert.SerializeObject(ticket, Newtonsoft.Json.Formatting.Indented));
            SalvaFile(cartella, r.files);
            return CRisposta.Json(new { header = "Richieste", contents = "Ticket inviato", ticket = numero.ToString() });
        }

        // Due forme della stessa richiesta: CComunicazioni (codice in intestazione, tipo_fiscale) e CApiHelperFiscali (form, codice_servizio)
        private CRisposta RiceviFileFiscale(CRichiesta r)
        {
            string tipo = r.Campo("tipo_fiscale") ?? r.Campo("codice_servizio");
            string cliente = r.intestazioni["cod_cliente"] ?? r.Campo("cod_cliente");
            CFileRicevuto file = r.files.FirstOrDefault(f => f.campo == "file");
            if (string.IsNullOrEmpty(tipo) || string.IsNullOrEmpty(cliente) || file == null)
            {
                return CRisposta.Json(new { error = -1, @return = -1, contents = "Codice cliente, tipo fiscale e file sono obbligatori" });
            }
            string cartella = NuovaCartella("fiscali", out int protocollo);
            SalvaFile(cartella, new[] { file });
            File.WriteAllText(Path.Combine(cartella, "invio.txt"), $"cod_cliente={cliente}\ntipo_fiscale={tipo}\nricevuto={DateTime.Now:yyyy-MM-dd HH:mm:ss}\n");
            string ricevuta = $"File {file.nome} ({tipo}, {file.contenuto.Length} byte) ricevuto con protocollo {protocollo}";
            return CRisposta.Json(new { error = 0, @return = 1, contents = ricevuta, idattivita = protocollo.ToString(), dati = new object[0] });
        }

        private CRisposta RiceviSoggetti(CRichiesta r)
        {
            CFileRicevuto file = r.files.FirstOrDefault(f => f.campo == "file");
            XElement radice;
            try
            {
                radice = XDocument.Load(new MemoryStream(file?.contenuto ?? new byte[0])).Root;
            }
            catch (Exception ex)
            {
                return CRisposta.Json(new { @return = -1, contents = "File xml dei soggetti mancante o non valido: " + ex.Message });
            }
            string codice = (string)radice.Element("licenza")?.Element("codice");
            if (string.IsNullOrEmpty(codice))
            {
                return CRisposta.Json(new { @return = -1, contents = "Codice licenza mancante nel file xml" });
            }
            int soggetti = radice.Element("condomini")?.Elements().Count() ?? 0;
            Directory.CreateDirectory(Path.Combine(_cartella, "condomini"));
            File.WriteAllBytes(Path.Combine(_cartella, "condomini", Path.GetFileName(codice) + ".xml"), file.contenuto);
            return CRisposta.Json(new { @return = 1, contents = $"Ricevuti {soggetti} soggetti fiscali", soggetti });
        }

        private CRisposta RiceviDatiPrivacy(CRichiesta r)
        {
            CFileRicevuto file = r.files.FirstOrDefault();
            string cliente = r.Campo("cod_cliente");
            if (file == null || string.IsNullOrEmpty(cliente))
            {
                return CRisposta.Json(new { @return = -1, contents = "Codice cliente e file sono obbligatori" }, 400);
            }
            Directory.CreateDirectory(Path.Combine(_cartella, "privacy"));
            File.WriteAllBytes(Path.Combine(_cartella, "privacy", $"{Path.GetFileName(cliente)}_{DateTime.Now:yyyyMMddHHmmss}.dat"), file.contenuto);
            int soggetti = System.Text.Encoding.UTF8.GetString(file.contenuto).Split('\n').Count(riga => riga.StartsWith("010|"));
            return CRisposta.Json(new { @return = 1, contents = $"Dati privacy di {soggetti} soggetti ricevuti" });
        }

        private class CFattura
        {
            public int id;
            public string percorso, committente, cfPrestatore, pivaPrestatore, numero, tipo;
            public DateTime data;
        }

        // Tutte le fatture della cartella, numerate nell'ordine dei percorsi (lo stesso numero in elenco e nello zip)
        private List<CFattura> Fatture()
        {
            string cartella = Path.Combine(_cartella, "fatture");
            if (!Directory.Exists(cartella))
            {
                return new List<CFattura>();
            }
            return Directory.GetFiles(cartella, "*.xml", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select((percorso, i) =>
            {
                XElement radice = XDocument.Load(percorso).Root;
                string Valore(string pNome, XElement pDa = null) => (pDa ?? radice).Descendants().FirstOrDefault(e => e.Name.LocalName == pNome)?.Value ?? "";
                XElement prestatore = radice.Descendants().First(e => e.Name.LocalName == "CedentePrestatore");
                return new CFattura
                {
                    id = i + 1,
                    percorso = percorso,
                    committente = Path.GetFileName(Path.GetDirectoryName(percorso)),
                    cfPrestatore = Valore("CodiceFiscale", prestatore),
                    pivaPrestatore = Valore("IdCodice", prestatore),
                    numero = Valore("Numero"),
                    tipo = Valore("TipoDocumento"),
                    data = DateTime.ParseExact(Valore("Data"), "yyyy-MM-dd", CultureInfo.InvariantCulture)
                };
            }).ToList();
        }

        private static List<string> Elenco(string pValore) =>
            (pValore ?? "").Trim('(', ')').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToList();

        private CRisposta ElencaFatture(CRichiesta r)
        {
            const string FORMATO = "dd-MM-yyyy HH:mm:ss";
            if (!DateTime.TryParseExact(r.Campo("data_inizio"), FORMATO, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime inizio) ||
                !DateTime.TryParseExact(r.Campo("data_fine"), FORMATO, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime fine))
            {
                return CRisposta.Testo("01|1|Periodo non valido");
            }
            List<string> committenti = Elenco(r.Campo("committenti")), prestatori = Elenco(r.Campo("prestatori"));
            var righe = new List<string> { "01|0|OK" };
            foreach (CFattura f in Fatture().Where(f => f.data.Date >= inizio.Date && f.data.Date <= fine.Date))
            {
                if ((committenti.Count > 0 && !committenti.Contains(f.committente, StringComparer.OrdinalIgnoreCase)) ||
                    (prestatori.Count > 0 && !prestatori.Contains(f.cfPrestatore) && !prestatori.Contains(f.pivaPrestatore)))
                {
                    continue;
                }
                righe.Add(string.Join("|", "02", f.id, f.cfPrestatore, f.pivaPrestatore, f.data.ToString("dd-MM-yyyy"), f.numero, f.tipo, f.id,
                    Path.GetFileName(f.percorso), 0, File.GetLastWriteTime(f.percorso).ToString(FORMATO, CultureInfo.InvariantCulture), f.committente));
            }
            return CRisposta.Testo(string.Join("\r\n", righe));
        }

        // Lo zip con le fatture richieste, ognuna col nome "<id flusso>_<nome file>" che il programma si aspetta
        private CRisposta ConsegnaFatture(CRichiesta r)
        {
            List<string> richieste = Elenco(r.Campo("lista_fatture"));
            List<CFattura> fatture = Fatture().Where(f => richieste.Contains(f.id.ToString())).ToList();
            if (fatture.Count == 0)
            {
                return CRisposta.Testo("", 404);
            }
            using (var memoria = new MemoryStream())
            {
                using (var zip = new ZipArchive(memoria, ZipArchiveMode.Create, true))
                {
                    foreach (CFattura f in fatture)
                    {
                        zip.CreateEntryFromFile(f.percorso, $"{f.id}_{Path.GetFileName(f.percorso)}");
                    }
                }
                return new CRisposta { tipo = "application/zip", contenuto = memoria.ToArray() };
            }
        }
    }
}
