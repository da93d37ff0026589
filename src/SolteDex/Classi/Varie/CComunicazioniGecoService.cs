/*
 * Talks to a service over HTTP: each request is a JSON message posted to the /Messaggio path on
 * the configured host and port, and the service's JSON reply is copied into a CEsitoOperazione.
 * MandaMessaggio does the post and that copying, and LancioOperazioneAsync serializes a message
 * object and logs before and after the call. Each method ending in Sync, plus UploadTemplateZip,
 * builds one message type, starts LancioOperazioneAsync and keeps calling Application.DoEvents
 * until the task completes. The UI thread therefore keeps handling events while it waits. The
 * message classes at the end set tipo_messaggio in their constructors and add the fields each
 * request carries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SolteDex.Classi.Varie
{
    public class CComunicazioniGecoService
    {
        private readonly string _indirizzoIPService;
        private readonly int _portaService;
        private readonly int _timeOut;
        private readonly CLogWriter _logWriter = new CLogWriter("", "");

        /// <summary>
        /// The default port is 7000, and the default timeout of 30 is read as seconds by
        /// MandaMessaggio.
        /// </summary>
        public CComunicazioniGecoService(string pIndirizzoIPService, int pPortaService = 7000, int pTimeOut = 30)
        {
            _indirizzoIPService = pIndirizzoIPService;
            _portaService = pPortaService;
            _timeOut = pTimeOut;
        }

        private void Logga(string pMessaggio, LogGravitaEnum pGravita = LogGravitaEnum.per_utente)
        {
            _logWriter.LogWrite(pMessaggio, pGravita);
        }


        /// <summary>
        /// pNomeOperazione is used only in log lines and is not sent. An error result from
        /// MandaMessaggio is returned unchanged; otherwise the service's reply replaces the initial
        /// ok result. An exception here, for example from serialization, is reported as the service
        /// not running.
        /// </summary>
        public async Task<CEsitoOperazione> LancioOperazioneAsync(string pNomeOperazione, CMessaggioJSON_Base pMessaggioJSON)
        {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                _logWriter.LogWrite(string.Format("{0}..", pNomeOperazione), LogGravitaEnum.dettagliato);
                // Serialized with Newtonsoft defaults, so property names reach the service exactly
                // as written in the message classes.
                var json = JsonConvert.SerializeObject(pMessaggioJSON);
                var esitoMsg = await MandaMessaggio(json);
                if (esitoMsg.esito == EsitoOperazioneEnum.errore)
                {
                    return esitoMsg;
                }
                risultato = esitoMsg;
                _logWriter.LogWrite(string.Format("{0}..ok", pNomeOperazione), LogGravitaEnum.dettagliato);
            }
            catch (Exception ex)
            {
                risultato.esito = EsitoOperazioneEnum.errore;
                risultato.codiceErrore = TipoErroreEnum.servizioNonInEsecuzioneSulServer;
                risultato.descrizione = string.Format("Il servizio non è in esecuzione sul server ({0})", ex);
                _logWriter.LogWrite(risultato.descrizione, LogGravitaEnum.errore);
            }

            return risultato;
        }

        /// <summary>
        /// The HTTP status code is not checked: the body is read and parsed whatever the status.
        /// With pCatturaRisposta false, the result stays ok as long as the post completes without
        /// an exception. A timeout, a refused connection or any other exception during the post is
        /// reported as servizioNonInEsecuzioneSulServer.
        /// </summary>
        public async Task<CEsitoOperazione> MandaMessaggio(string pMessaggioJson, bool pCatturaRisposta = true)
        {
            CEsitoOperazione risultato = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "");
            try
            {
                var data = new StringContent(pMessaggioJson, Encoding.UTF8, "application/json");
                string url = string.Format("http://{0}:{1}/Messaggio", _indirizzoIPService, _portaService);
                // A new HttpClient is created and disposed for each message, and its timeout
                // applies to this single post.
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(_timeOut);
                    var response = await client.PostAsync(url, data);
                    if (pCatturaRisposta)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        CMessaggioJsonRisposta_Base pMessaggioOut = new CMessaggioJsonRisposta_Base();
                        try
                        {
                            // A body that is not JSON is reported as a deserialization error. An
                            // empty body yields null, which fails on the next line and ends in the
                            // outer catch instead.
                            pMessaggioOut = JsonConvert.DeserializeObject<CMessaggioJsonRisposta_Base>(result);
                        }
                        catch (Exception ex)
                        {

                            risultato.esito = EsitoOperazioneEnum.errore;
                            risultato.codiceErrore = TipoErroreEnum.ErroreDeserializzazioneJSON;
                            risultato.descrizione = string.Format("Errore imprevisto durante la deserializzazione del messaggio di output {0}{1}", result, ex.Message);
                            _logWriter.LogWrite(risultato.descrizione, LogGravitaEnum.errore);

                            return risultato;
                        }
                        // esito and codice_errore are cast straight to the enums, so the service
                        // must use the same numeric values; for example a reply with esito 1
                        // becomes whatever enum member has the value 1. dati_json is passed on as
                        // a raw string in datoAggiuntivo.
                        risultato.esito = (EsitoOperazioneEnum)pMessaggioOut.esito;
                        risultato.descrizione = pMessaggioOut.descrizione;
                        risultato.datoAggiuntivo = pMessaggioOut.dati_json;
                        risultato.codiceErrore = (TipoErroreEnum)pMessaggioOut.codice_errore;
                    }
                }
            }
            catch (Exception ex)
            {
                risultato.esito = EsitoOperazioneEnum.errore;
                risultato.codiceErrore = TipoErroreEnum.servizioNonInEsecuzioneSulServer;
                risultato.descrizione = string.Format("Il servizio non è in esecuzione sul server ({0})", ex);
                _logWriter.LogWrite(risultato.descrizione, LogGravitaEnum.errore);
            }

            return risultato;
        }

        public CEsitoOperazione ForzaInvioMailCompleanniSync(List<int> pListaIdAmministratori = null)
        {
            var esito = new CEsitoOperazione();
            var msg = new CMessaggioForzaInvioCompleanni() { listaIdAmministratori = pListaIdAmministratori };
            // A null argument replaces the message's empty-list initializer, so the JSON carries
            // null rather than an empty list.
            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("ForzaInvioMailCompleanno", msg);

            bool m_over = false;
            // The loop spins without sleeping, calling DoEvents until the task has finished, so
            // task.Result does not block. Other UI event handlers can run during the wait,
            // including ones that start another call. The other wrappers below wait the same way.
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }

        public CEsitoOperazione ForzaRiletturaDatiServiziSync()
        {
            var esito = new CEsitoOperazione();
            var msg = new CMessaggioForzaRiletturaServizi();
            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("ForzaRiletturaDatiServizi", msg);

            bool m_over = false;
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }




        public CEsitoOperazione SimulazioneInvioCompleanniSync(List<int> pListaIdAmministratori = null)
        {
            var esito = new CEsitoOperazione();
            var msg = new CMessaggioSimulazioneInvioCompleanni() { listaIdAmministratori = pListaIdAmministratori };
            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("SimulazioneInvioCompleanni", msg);

            bool m_over = false;
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }

        public CEsitoOperazione VerificaServizioInEsecuzioneSync()
        {
            var esito = new CEsitoOperazione();
            var msg = new CMessaggioPing();
            // An error result means the post failed or the reply could not be read; an ok result
            // carries whatever the service answered to the ping message.
            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("VerificaSeServizioOnline", msg);

            bool m_over = false;
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }

        public CEsitoOperazione GetDatiLogSync(string pDallaDataOra, string pAllaDataOra, List<int> pListaIdAmministratori)
        {
            var esito = new CEsitoOperazione();
            // The date-time strings are sent exactly as given, with no parsing or checking here;
            // the requested data comes back as a JSON string in datoAggiuntivo.
            var msg = new CMessaggioGetLog()
            {
                dalla_dataora = pDallaDataOra,
                alla_dataora = pAllaDataOra,
                lista_id_amministratori = pListaIdAmministratori,

            };

            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("GetDatiLog", msg);

            bool m_over = false;
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }

        public CEsitoOperazione PulisciLogSync(string pDallaDataOra, string pAllaDataOra)
        {
            var esito = new CEsitoOperazione();
            var msg = new CMessaggioPulisciLog()
            {
                dalla_dataora = pDallaDataOra,
                alla_dataora = pAllaDataOra,
            };

            // The name passed here only labels the log lines; the service tells the request apart
            // by the message's own tipo_messaggio.
            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("PulisciLogSync", msg);

            bool m_over = false;
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }

        public CEsitoOperazione SetConfigurazioneSync(
            string pNomeDbGeco,
            string pHostDbGeco,
            int pPortaDbGeco,
            string pUtenteDbGeco,
            string pPasswordDbGeco,
            string pNomeDbServizi,
            int pPortaWebService = 7000
            )
        {
            var esito = new CEsitoOperazione();
            // All connection settings, including the password, travel in the JSON body of the same
            // plain HTTP post used for every other message.
            var msg = new CMessaggioSetConfigurazione()
            {
                nomeDbGeco = pNomeDbGeco,
                hostDbGeco = pHostDbGeco,
                portaDbGeco = pPortaDbGeco,
                utenteDbGeco = pUtenteDbGeco,
                passwordDbGeco = pPasswordDbGeco,
                nomeDbServizi = pNomeDbServizi,
                portaWebService = pPortaWebService,
            };

            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("SetConfigurazioneSync", msg);

            bool m_over = false;
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }



        /// <summary>
        /// When pElimina is true, no file is read and an empty Base64 string is sent. Otherwise a
        /// missing or unreadable file returns an error without contacting the service.
        /// </summary>
        public CEsitoOperazione	UploadTemplateZip(
            string pSesso,
            List<int> pListaIdAmministratori,
            string pPercorsoENomeFileZip,
            bool pElimina = false
            )
        {
            var esito = new CEsitoOperazione();
            string file64 = string.Empty;
            if (!pElimina)
            {
                if (!System.IO.File.Exists(pPercorsoENomeFileZip))
                {
                    esito.esito = EsitoOperazioneEnum.errore;
                    esito.descrizione = string.Format("Non trovato il file {0}", pPercorsoENomeFileZip);
                    esito.codiceErrore = TipoErroreEnum.nonDefinito;
                    return esito;
                }
                try
                {
                    // The whole file is held in memory, and Base64 grows it by four thirds; for
                    // example a 3 MB zip becomes a 4 MB string in the JSON body.
                    var bytes = System.IO.File.ReadAllBytes(pPercorsoENomeFileZip);
                    file64 = Convert.ToBase64String(bytes);
                }
                catch (Exception ex)
                {
                    esito.esito = EsitoOperazioneEnum.errore;
                    esito.descrizione = string.Format("Errore nella conversione in base64 del file {0}, errore {1}", pPercorsoENomeFileZip, ex.Message);
                    esito.codiceErrore = TipoErroreEnum.nonDefinito;
                    return esito;
                }
            }

            var msg = new CMessaggioUploadTemplateHtml()
            { 
                sesso = pSesso,
                lista_id_amministratori = pListaIdAmministratori,
                base64_file_zip = file64,
                elimina = pElimina

            };

            Task<CEsitoOperazione> task = this.LancioOperazioneAsync("UploadTemplateZip", msg);

            bool m_over = false;
            while (!m_over)
            {
                Application.DoEvents();
                if (task.IsCompleted)
                {
                    m_over = true;
                    esito = task.Result;
                    break;
                }
            }
            return esito;
        }

    }


    /// <summary>
    /// Reply shape that MandaMessaggio maps onto CEsitoOperazione; esito and codice_errore are
    /// numbers that are cast to the local enums.
    /// </summary>
    public class CMessaggioJsonRisposta_Base
    {
        public int esito { get; set; }
        public string descrizione { get; set; }
        public string dati_json { get; set; }
        public int codice_errore { get; set; }


    }

    public class CMessaggioJSON_Base
    {
        /// <summary>
        /// Sent under this exact key. The subclasses mix naming styles, for example
        /// listaIdAmministratori and lista_id_amministratori, and each name reaches the service as
        /// written.
        /// </summary>
        public string tipo_messaggio { get; set; }

    }

    public class CMessaggioForzaInvioCompleanni : CMessaggioJSON_Base
    {
        /// <summary>
        /// Defaults to an empty list, but ForzaInvioMailCompleanniSync always overwrites it with
        /// its parameter, which may be null.
        /// </summary>
        public List<int> listaIdAmministratori { get; set; } = new List<int>();

        public CMessaggioForzaInvioCompleanni()
        {
            tipo_messaggio = "forza_invio";
        }
    }

    public class CMessaggioSimulazioneInvioCompleanni : CMessaggioJSON_Base
    {
        public List<int> listaIdAmministratori { get; set; } = new List<int>();
        public CMessaggioSimulazioneInvioCompleanni()
        {
            tipo_messaggio = "simulazione";
        }
    }

    public class CMessaggioForzaRiletturaServizi : CMessaggioJSON_Base
    {
        public CMessaggioForzaRiletturaServizi()
        {
            tipo_messaggio = "simulazione";
        }
    }

    public class CMessaggioPing : CMessaggioJSON_Base
    {
        public CMessaggioPing()
        {
            tipo_messaggio = "ping";
        }
    }

    public class CMessaggioGetLog : CMessaggioJSON_Base
    {
        public CMessaggioGetLog()
        {
            tipo_messaggio = "richiedi_log";
        }
         public string dalla_dataora { get; set;}
         public string alla_dataora { get; set; }
         public List<int> lista_id_amministratori { get; set; }

    }

    public class CMessaggioPulisciLog : CMessaggioJSON_Base
    {
        public CMessaggioPulisciLog()
        {
            tipo_messaggio = "pulisci_log";
        }
        public string dalla_dataora { get; set; }
        public string alla_dataora { get; set; }

    }

    public class CMessaggioSetConfigurazione : CMessaggioJSON_Base
    {
        public CMessaggioSetConfigurazione()
        {
            tipo_messaggio = "set_configurazione";
        }
        public string nomeDbGeco { get; set; }
        public string utenteDbGeco { get; set; }
        public string passwordDbGeco { get; set; }
        public string hostDbGeco { get; set; }
        public int portaDbGeco { get; set; }
        public string nomeDbServizi { get; set; }
        public int portaWebService { get; set; }

    }

    public class CMessaggioUploadTemplateHtml : CMessaggioJSON_Base
    {
        public CMessaggioUploadTemplateHtml()
        {
            tipo_messaggio = "upload_template";
        }
        public string sesso { get; set; }
        public List<int> lista_id_amministratori { get; set; }
        public string base64_file_zip { get; set; }
        public bool elimina { get; set; }
    }
}
