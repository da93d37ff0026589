using TMaxLabCommon;
using SolteDex.Classi;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NorriNo;

namespace TestScrapingLauncher.Classi
{
    public class CRichiestaWebService
    {
        public string urlCompleto { get; set; }
        public string endpoint { get; set; }
        protected List<CParamsApiAggiuntivi> _listaParametri;

        public CRichiestaWebService(string endpoint = "",
            Dictionary<string, string> parametri = null)
        {
            this.urlCompleto = Costanti.CONST_URL_VIRTUOSO_NEW + endpoint;
            this.endpoint = endpoint;
            this._listaParametri = new List<CParamsApiAggiuntivi>();
            if (parametri != null)
            {
                foreach (var item in parametri)
                {
                    this.AggiungiParametro(item.Key, item.Value);
                }
            }
        }

        public CRichiestaWebService AggiungiParametro(string pNomeParametro, string pValore, TipoParametroEnum pTipo = TipoParametroEnum.normale)
        {
            CParamsApiAggiuntivi nuovo = new CParamsApiAggiuntivi();
            nuovo.Name = pNomeParametro;
            nuovo.Value = pValore;
            nuovo.Type = pTipo;
            this._listaParametri.Add(nuovo);
            return (this);
        }
        public async Task<string> PostAsync(HttpMethod method = null)
        {
            method = method ?? HttpMethod.Post;
            string response = "";
            response = await CComunicaConWeb.GestoreRichieste.InviaFormPostAsync(
                Costanti.CONST_URL_VIRTUOSO_NEW + this.endpoint,
                this._listaParametri,
                method,
                1000000
                ).ConfigureAwait(false);
            return (response);
        }

        public CRichiestaWebService MostraParametri()
        {
            string buff = "Parametri della richiesta:\r\n";
            foreach(CParamsApiAggiuntivi papp in this._listaParametri)
            {
                string valore = (papp.Name == "pwd" || papp.Name == "password") ? "****" : papp.Value;
                buff += $"{papp.Name}: {(valore.Length < 100 ? valore : $"{valore.Substring(0,100)}...")}\r\n";
            }
            CComuniStatiche.ScriviLog(buff);
            return (this);
        }
    }
}
