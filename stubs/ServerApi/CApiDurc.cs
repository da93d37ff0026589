// Sostituto dell'API DURC (indirizzo nell'impostazione url_api_durc), servito da CServerApi.
// Le pratiche stanno in <cartella dati>/durc/pratiche.json, i DURC consegnati in <cartella dati>/durc/<cf>.pdf:
// - POST /geco: lo stato del DURC dei codici fiscali chiesti; per un codice senza pratica del cliente registra la richiesta;
// - POST /geco/richieste: le richieste del cliente nel periodo e negli stati indicati;
// - GET /gestione/elenco_pratiche, PATCH /gestione/durc_non_presente/{cf}, POST /gestione/upload (pdf): le pratiche da evadere,
//   quelle senza DURC, la consegna del PDF; solo con l'intestazione api-key-gestione uguale alla chiave data all'avvio.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerApi
{
    public class CApiDurc
    {
        // Stati delle pratiche, come li legge il programma (CStatoDurcFornitoreEnum)
        private const int RICHIESTA_NUOVA = 1, IN_LAVORAZIONE = 10, SCADUTO = 30, VALIDO = 40, NON_EVADIBILE = 70;
        private const int GIORNI_VALIDITA_DURC = 120;
        private const string FORMATO_DATA = "yyyy-MM-dd HH:mm:ss";

        private class CPratica
        {
            public string durc_id { get; set; }
            public string cf { get; set; }
            public string cod_cliente { get; set; }
            public string data_richiesta { get; set; }
            public int stato { get; set; }
            public string data_scadenza { get; set; }
            public string nome_file { get; set; }
            public string sog_richiedente { get; set; }
            public string ragione_sociale { get; set; }
            public string pec_mittente { get; set; }

            [JsonIgnore]
            public bool DaEvadere => stato == RICHIESTA_NUOVA || stato == IN_LAVORAZIONE;
        }

        private readonly string _cartella;
        private readonly string _chiaveGestione;

        public CApiDurc(string pCartella, string pChiaveGestione)
        {
            _cartella = pCartella;
            _chiaveGestione = pChiaveGestione;
        }

        private string FilePratiche => Path.Combine(_cartella, "pratiche.json");

        private List<CPratica> Pratiche() =>
            File.Exists(FilePratiche) ? JsonConvert.DeserializeObject<List<CPratica>>(File.ReadAllText(FilePratiche)) : new List<CPratica>();

        private void Salva(List<CPratica> pPratiche)
        {
            Directory.CreateDirectory(_cartella);
            File.WriteAllText(FilePratiche, JsonConvert.SerializeObject(pPratiche, Formatting.Indented));
        }

        private string FileDurc(string pCf) => Path.Combine(_cartella, Path.GetFileName(pCf.ToUpperInvariant()) + ".pdf");

        // null se il percorso non è dell'API DURC
        public CRisposta Rispondi(CRichiesta r)
        {
            if (r.metodo == "POST" && r.percorso == "/geco") return StatoDurc(JObject.Parse(r.testo));
            if (r.metodo == "POST" && r.percorso == "/geco/richieste") return Richieste(JObject.Parse(r.testo));
            if (!r.percorso.StartsWith("/gestione/")) return null;
            if (string.IsNullOrEmpty(_chiaveGestione) || r.intestazioni["api-key-gestione"] != _chiaveGestione)
            {
                return CRisposta.Json(new { errore = "api-key-gestione mancante o errata" }, 401);
            }
            if (r.metodo == "GET" && r.percorso == "/gestione/elenco_pratiche") return ElencoPratiche();
            if (r.metodo == "PATCH" && r.percorso.StartsWith("/gestione/durc_non_presente/")) return DurcNonPresente(r.percorso.Substring("/gestione/durc_non_presente/".Length));
            if (r.metodo == "POST" && r.percorso == "/gestione/upload") return Consegna(r.files.FirstOrDefault(f => f.campo == "pdf"));
            return null;
        }

        private CRisposta StatoDurc(JObject pRichiesta)
        {
            string cliente = (string)pRichiesta["cod_cliente"];
            List<CPratica> pratiche = Pratiche();
            var richiedenti = new List<object>();
            foreach (string cf in pRichiesta["cod_fiscale"]?.ToObject<List<string>>() ?? new List<string>())
            {
                CPratica pratica = pratiche.LastOrDefault(p => p.cod_cliente == cliente && p.cf.Equals(cf, StringComparison.OrdinalIgnoreCase));
                if (pratica == null)
                {
                    pratica = new CPratica { durc_id = (pratiche.Count + 1).ToString(), cf = cf.ToUpperInvariant(), cod_cliente = cliente,
                                             data_richiesta = DateTime.Now.ToString(FORMATO_DATA), stato = RICHIESTA_NUOVA };
                    pratiche.Add(pratica);
                }
                bool consegnato = pratica.stato == VALIDO && File.Exists(FileDurc(pratica.cf));
                int stato = pratica.stato == VALIDO && DateTime.Parse(pratica.data_scadenza) < DateTime.Today ? SCADUTO : pratica.stato;
                richiedenti.Add(new
                {
                    cf = pratica.cf,
                    richiesta = new
                    {
                        esito = stato,
                        data_richiesta = pratica.data_richiesta,
                        durc = consegnato ? new { file = Convert.ToBase64String(File.ReadAllBytes(FileDurc(pratica.cf))), pratica.data_scadenza, pratica.nome_file } : null
                    }
                });
            }
            Salva(pratiche);
            return CRisposta.Json(new { richiedenti });
        }

        private CRisposta Richieste(JObject pRichiesta)
        {
            DateTime da = DateTime.Parse((string)pRichiesta["da_data"]), a = DateTime.Parse((string)pRichiesta["a_data"]);
            List<int> stati = pRichiesta["stati"]?.ToObject<List<int>>() ?? new List<int>();
            return CRisposta.Json(Pratiche().Where(p => p.cod_cliente == (string)pRichiesta["cod_cliente"]
                                                        && DateTime.Parse(p.data_richiesta).Date >= da.Date && DateTime.Parse(p.data_richiesta).Date <= a.Date
                                                        && (stati.Count == 0 || stati.Contains(p.stato))));
        }

        private CRisposta ElencoPratiche()
        {
            return CRisposta.Json(Pratiche().Where(p => p.DaEvadere).GroupBy(p => p.cf).Select(g => new
            {
                cf = g.Key,
                numero_richieste = g.Count(),
                data_richiesta_piu_vecchia = g.Min(p => p.data_richiesta),
                durc_disponibile = false
            }));
        }

        private CRisposta DurcNonPresente(string pCf)
        {
            List<CPratica> pratiche = Pratiche();
            List<CPratica> daEvadere = pratiche.Where(p => p.DaEvadere && p.cf.Equals(pCf, StringComparison.OrdinalIgnoreCase)).ToList();
            daEvadere.ForEach(p => p.stato = NON_EVADIBILE);
            Salva(pratiche);
            return daEvadere.Count == 0 ? CRisposta.Json(new { errore = "Nessuna pratica da evadere per " + pCf }, 404) : CRisposta.Json(new { aggiornate = daEvadere.Count });
        }

        // Il PDF va alle pratiche da evadere del codice fiscale che compare nel nome o nel contenuto del file
        private CRisposta Consegna(CFileRicevuto pPdf)
        {
            if (pPdf == null)
            {
                return CRisposta.Json(new { errore = "File pdf mancante" }, 400);
            }
            string testo = pPdf.nome + System.Text.Encoding.GetEncoding(28591).GetString(pPdf.contenuto);
            List<CPratica> pratiche = Pratiche();
            string cf = pratiche.Where(p => p.DaEvadere).Select(p => p.cf).FirstOrDefault(c => testo.IndexOf(c, StringComparison.OrdinalIgnoreCase) >= 0);
            if (cf == null)
            {
                return CRisposta.Json(new { errore = "Nessuna pratica da evadere per il codice fiscale del DURC" }, 422);
            }
            File.WriteAllBytes(FileDurc(cf), pPdf.contenuto);
            foreach (CPratica pratica in pratiche.Where(p => p.DaEvadere && p.cf == cf))
            {
                pratica.stato = VALIDO;
                pratica.nome_file = pPdf.nome;
                pratica.data_scadenza = DateTime.Today.AddDays(GIORNI_VALIDITA_DURC).ToString(FORMATO_DATA);
            }
            Salva(pratiche);
            return CRisposta.Json(new { cf, stato = VALIDO });
        }
    }
}
