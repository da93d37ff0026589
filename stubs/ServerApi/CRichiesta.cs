// Sostituto del web service del produttore e dell'API DURC: la richiesta HTTP ricevuta, letta per intero
// (query string, intestazioni, corpo JSON, campi e file di un form multipart), e la risposta da scrivere.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ServerApi
{
    public class CFileRicevuto
    {
        public string campo { get; set; }
        public string nome { get; set; }
        public byte[] contenuto { get; set; }
    }

    public class CRichiesta
    {
        // ISO-8859-1 porta ogni byte in un carattere e ritorno: il corpo si divide come testo senza alterare i file
        private static readonly Encoding _byteComeTesto = Encoding.GetEncoding(28591);

        public string metodo { get; }
        public string percorso { get; }
        public NameValueCollection query { get; }
        public NameValueCollection intestazioni { get; }
        public byte[] corpo { get; }
        public Dictionary<string, string> campi { get; } = new Dictionary<string, string>();
        public List<CFileRicevuto> files { get; } = new List<CFileRicevuto>();

        public CRichiesta(HttpListenerRequest pRichiesta)
        {
            metodo = pRichiesta.HttpMethod;
            percorso = pRichiesta.Url.AbsolutePath;
            query = pRichiesta.QueryString;
            intestazioni = pRichiesta.Headers;
            using (var memoria = new MemoryStream())
            {
                pRichiesta.InputStream.CopyTo(memoria);
                corpo = memoria.ToArray();
            }
            string boundary = Regex.Match(pRichiesta.ContentType ?? "", "multipart/form-data;.*boundary=\"?([^\";]+)").Groups[1].Value;
            if (boundary != "")
            {
                LeggiForm("--" + boundary);
            }
        }

        public string testo => Encoding.UTF8.GetString(corpo);

        public string Campo(string pNome) => campi.TryGetValue(pNome, out string valore) ? valore : query[pNome];

        private void LeggiForm(string pSeparatore)
        {
            foreach (string parte in _byteComeTesto.GetString(corpo).Split(new[] { pSeparatore }, StringSplitOptions.None))
            {
                int fineIntestazioni = parte.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (fineIntestazioni < 0)
                {
                    continue;
                }
                string intestazioniParte = parte.Substring(0, fineIntestazioni);
                string contenuto = parte.Substring(fineIntestazioni + 4);
                contenuto = contenuto.EndsWith("\r\n") ? contenuto.Substring(0, contenuto.Length - 2) : contenuto;
                string nome = Regex.Match(intestazioniParte, "\\bname=\"?([^\";\r\n]+)").Groups[1].Value;
                Match nomeFile = Regex.Match(intestazioniParte, "filename=\"?([^\";\r\n]+)");
                if (nomeFile.Success)
                {
                    files.Add(new CFileRicevuto { campo = nome, nome = Path.GetFileName(nomeFile.Groups[1].Value), contenuto = _byteComeTesto.GetBytes(contenuto) });
                }
                else
                {
                    campi[nome] = Encoding.UTF8.GetString(_byteComeTesto.GetBytes(contenuto));
                }
            }
        }
    }

    public class CRisposta
    {
        public int stato { get; set; } = 200;
        public string tipo { get; set; } = "application/json; charset=utf-8";
        public byte[] contenuto { get; set; }

        public static CRisposta Json(object pDati, int pStato = 200) =>
            new CRisposta { stato = pStato, contenuto = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(pDati)) };

        public static CRisposta Testo(string pTesto, int pStato = 200) =>
            new CRisposta { stato = pStato, tipo = "text/plain; charset=utf-8", contenuto = Encoding.UTF8.GetBytes(pTesto) };

        public void Scrivi(HttpListenerResponse pRisposta)
        {
            pRisposta.StatusCode = stato;
            pRisposta.ContentType = tipo;
            pRisposta.ContentLength64 = contenuto.Length;
            pRisposta.OutputStream.Write(contenuto, 0, contenuto.Length);
            pRisposta.Close();
        }
    }
}
