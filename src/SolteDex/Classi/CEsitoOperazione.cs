/*
 * Records the outcome of an operation: a status level, an error code, texts, and two nested
 * collections, per-subject results (CEsitoSoggetto) and sub-results of the same type. Adding a
 * subject or sub-result can raise the parent's esito when the child's enum value is higher, so the
 * overall status tracks the most severe child, while the Assegna methods overwrite fields
 * directly. Every constructor stamps DataOraCreazione and resets the static CEsitoSoggetto id
 * counter, so subject ids restart from 1 after each new result is built. GetTestoCompleto walks
 * the tree recursively to build a multi-line report, optionally filtered by severity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;



namespace SolteDex.Classi
{
    // Questa classe sara' istanziata in ogni operazione e compilata in varie fasi a seconda dell'evoluzione dell'operaziione stessa
    // I risultati di una operazione che impiega piu' operazioni saranno riportati nel relativo dato CEsitoOperazione in ricorsione in sottoEsiti
    public class CEsitoOperazione
    {
        /// <summary>
        /// Used by GetTestoCompleto to order sub-results chronologically.
        /// </summary>
        public DateTime DataOraCreazione { get; set; }
        public Image icona { get; set; }

        public EsitoOperazioneEnum esito { get; set; } = EsitoOperazioneEnum.nonDefinito;
        public string identificativo { get; set; } = string.Empty;
        public string descrizione { get; set; } = string.Empty;
        public string titolo { get; set; } = string.Empty;

        public TipoErroreEnum codiceErrore { get; set; } = TipoErroreEnum.nonDefinito;
        /// <summary>
        /// Starts as an empty list, so the Add and ToList calls below don't need null checks in
        /// normal use.
        /// </summary>
        public List<CEsitoSoggetto> listaEsitiSoggetti { get; set; } = new List<CEsitoSoggetto>();

        /// <summary>
        /// Nothing in this class reads or sets it; it travels with the result for callers to
        /// inspect.
        /// </summary>
        public bool Interrompi { get; set; } = false;

        public List<CEsitoOperazione> listaSottoEsiti { get; set; } = new List<CEsitoOperazione>();

        // Dato aggiuntivo di qualsiasi tipo non strutturato da utilizzare per
        // inserirvi informazioni extra (es.: per task hostata, in caso di ritorno OK conteiene ID di hosting)
        public object datoAggiuntivo { get; set; } = null;
        /// <summary>
        /// Nothing in this class reads it; it is left for callers to fill.
        /// </summary>
        public string fileProdotto { get; set; } = "";


        // costruttori

        public CEsitoOperazione(EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
            DataOraCreazione = DateTime.Now;
            // Resetting a shared static counter here means subjects created before and after this
            // constructor can end up with the same id.
            CEsitoSoggetto.ResetIdCounter();
        }

        public CEsitoOperazione(EsitoOperazioneEnum pEsito, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = TipoErroreEnum.nonDefinito;
            descrizione = pDescrizione;
            DataOraCreazione = DateTime.Now;
            CEsitoSoggetto.ResetIdCounter();
        }

        public CEsitoOperazione(string pTitolo,EsitoOperazioneEnum pEsito=EsitoOperazioneEnum.ok,TipoErroreEnum pCodice= TipoErroreEnum.nonDefinito,string pDescrizione="")
        {
            titolo = pTitolo;
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
            DataOraCreazione = DateTime.Now;
            CEsitoSoggetto.ResetIdCounter();
        }

        /// <summary>
        /// Delegates to the two-argument constructor with an empty description.
        /// </summary>
        public CEsitoOperazione(EsitoOperazioneEnum esito) : this(esito, "")
        {
        }

        public CEsitoOperazione()
        {
            esito = EsitoOperazioneEnum.nonDefinito;
            DataOraCreazione = DateTime.Now;
            CEsitoSoggetto.ResetIdCounter();
        }

        // metdi

        // Switch dello stesso oggetto di esito attuale
        // Assegna il peggiore dei due esiti
        public CEsitoOperazione AssegnaEsitoDaAltraOperazione(CEsitoOperazione pEsitoSorgente)
        {
            // Keeps whichever esito has the higher enum value, but codiceErrore and descrizione
            // are always taken from the source, even when this object's esito is kept.
            esito = pEsitoSorgente.esito > esito ? pEsitoSorgente.esito : esito;
            codiceErrore = pEsitoSorgente.codiceErrore;
            descrizione = pEsitoSorgente.descrizione;

            // Iterating over a ToList copy means adding to this object's list can't disturb the
            // enumeration, even when the source is this same object.
            foreach (var item in pEsitoSorgente.listaEsitiSoggetti.ToList())
            {
                this.listaEsitiSoggetti.Add(item);
            }
            foreach (var item in pEsitoSorgente.listaSottoEsiti.ToList())
            {
                this.listaSottoEsiti.Add(item);
            }

            return this;
        }

        /// <summary>
        /// Copies the source's subject and sub-result entries without touching esito, codiceErrore
        /// or descrizione.
        /// </summary>
        public void AssegnaSottoEsiti(CEsitoOperazione pEsito)
        {
            foreach (var item in pEsito.listaEsitiSoggetti.ToList())
            {
                this.listaEsitiSoggetti.Add(item);
            }
            foreach (var item in pEsito.listaSottoEsiti.ToList())
            {
                this.listaSottoEsiti.Add(item);
            }
        }


        /// <summary>
        /// Overwrites the status outright, so it can lower a severity raised earlier by child
        /// results.
        /// </summary>
        public CEsitoOperazione AssegnaEsito(EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione, string pTitolo = "")
        {
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
            titolo = pTitolo;

            return this;
        }

        public CEsitoOperazione AssegnaEsito(EsitoOperazioneEnum pEsito, string pDescrizione, string pTitolo = "")
        {
            esito = pEsito;
            // This overload always clears codiceErrore to nonDefinito.
            codiceErrore = TipoErroreEnum.nonDefinito;
            descrizione = pDescrizione;
            titolo = pTitolo;

            return this;
        }

        public void AssegnaEsitoDaEccezione(Exception pEccezione, string pTitolo = "")
        {
            esito = EsitoOperazioneEnum.errore;
            codiceErrore = TipoErroreEnum.erroreImprevisto;
            titolo = pTitolo;
            // The description embeds both the exception message and its stack trace, prefixed with
            // the title when one is given.
            if (!string.IsNullOrEmpty(titolo)) descrizione = "Errore imprevisto durante operazione " + titolo + ": " + pEccezione.Message + " " + pEccezione.StackTrace;
            else descrizione = "Errore imprevisto: " + pEccezione.Message + " " + pEccezione.StackTrace;
        }




        public CEsitoSoggetto AggiungiEsitoSoggetto(string pIdentificativoSoggetto, EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione, bool pModificaEsitoGlobale = true, string pPercorsoFile="", OperazioneSuFileEnum pOperazioneSuFile = OperazioneSuFileEnum.nessunaOperazione)
        {
            CEsitoSoggetto esitoSoggetto = new CEsitoSoggetto(pIdentificativoSoggetto, pEsito, pCodice, pDescrizione);
            esitoSoggetto.percorsoFile = pPercorsoFile;
            esitoSoggetto.operazioneSuFile = pOperazioneSuFile;
            listaEsitiSoggetti.Add(esitoSoggetto);
            // Example: if this result is ok and the new subject is errore, and errore has the
            // higher enum value, this result becomes errore; a lower-valued subject never lowers
            // it.
            if (pModificaEsitoGlobale && esitoSoggetto.esito > this.esito)
            {
                this.esito = esitoSoggetto.esito;
            }
            return esitoSoggetto;
        }

        /// <summary>
        /// Adds the given instance itself, so later changes to it show up in this list.
        /// </summary>
        public CEsitoSoggetto AggiungiEsitoSoggetto(CEsitoSoggetto pEsitoSoggetto, bool pModificaEsitoGlobale = true)
        {
            listaEsitiSoggetti.Add(pEsitoSoggetto);
            if (pModificaEsitoGlobale && pEsitoSoggetto.esito > this.esito)
            {
                this.esito = pEsitoSoggetto.esito;
            }
            return pEsitoSoggetto;
        }

        public CEsitoOperazione AggiungiSottoEsito(CEsitoOperazione pSottoEsito, bool pModificaEsitoGlobale = true)
        {
            listaSottoEsiti.Add(pSottoEsito);
            // When CIstanzaScraping.EsecuzioneDaVisualStudio is set, a sub-result without a
            // description stops in the debugger.
            if (CIstanzaScraping.EsecuzioneDaVisualStudio && string.IsNullOrEmpty(pSottoEsito.descrizione)) Debugger.Break();
            if (pModificaEsitoGlobale && pSottoEsito.esito > this.esito)
            {
                this.esito = pSottoEsito.esito;
            }
            return pSottoEsito;
        }

        // controlla la presenza di almeno un esito del soggetto OK
        public bool AlmenoUnEsitoSoggettoOK()
        {
            // An empty or null list counts as having no ok subject.
            if (listaEsitiSoggetti == null || listaEsitiSoggetti.Count == 0) return false;
            else
            {
                foreach (var esitoSoggetto in listaEsitiSoggetti)
                {
                    if (esitoSoggetto.esito == EsitoOperazioneEnum.ok)
                    {
                        return true;
                    }
                }
                return false;
            }
        }




        public override string ToString()
        {
            // Without a title this yields, for example, "errore - nonDefinito - file mancante";
            // with one, the title comes first.
            if (string.IsNullOrEmpty(titolo)) return string.Format("{0} - {1} - {2}", esito, codiceErrore, descrizione);
            else return string.Format("{0} - {1} - {2} - {3}", titolo, esito, codiceErrore, descrizione);
        }

        public string ToString(bool pConEsitiSoggetti)
        {
            string testo = this.ToString();
            if (pConEsitiSoggetti)
            {
                foreach (var item in listaEsitiSoggetti)
                {
                    // Each subject is added on its own line as esito, error code and description,
                    // without its identifier.
                    testo += string.Format("\n{0} - {1} - {2}", item.esito, item.codiceErrore, item.descrizione);
                }
            }
            return testo;
        }


        //restituisce true se l'operazione ha avuto esito ok
        public bool IsOk
        {
            get
            {
                return esito == EsitoOperazioneEnum.ok;
            }
        }

        //restituisce true se l'operazione ha avuto esito errore
        public bool IsErrore
        {
            get
            {
                return esito == EsitoOperazioneEnum.errore;
            }
        }

        /// <summary>
        /// Builds the report text: this result's description (or a status sentence when it is
        /// empty), then each sub-result's full text, then each subject's description, one per line.
        /// </summary>
        public string GetTestoCompleto(bool pAbilitaFiltro=false,EsitoOperazioneEnum pFiltroGravita = EsitoOperazioneEnum.nonDefinito,bool pIncludiSottoEsiti=true, bool pIncludiEsitiSoggetti=true)
        {
            string testo="";
            string testoStato;
            switch (this.esito)
            {
                case EsitoOperazioneEnum.nonDefinito:
                    testoStato = "Non definito";
                    break;
                case EsitoOperazioneEnum.ok:
                    testoStato = "Ok";
                    break;
                case EsitoOperazioneEnum.avviso:
                    testoStato = "Avviso";
                    break;
                case EsitoOperazioneEnum.errore:
                    testoStato = "Errore";
                    break;
                default:
                    testoStato = "Non definito";
                    break;
            }

            // Example: an ok result with no description starts with "Completato con esito: Ok".
            if (string.IsNullOrEmpty(descrizione)) 
                testo = "Completato con esito: " + testoStato;
            else 
                testo = descrizione;


            List<CEsitoOperazione> lstSottiEsiti = this.listaSottoEsiti;
            // The filter applies at every level, and a sub-result excluded by its own esito also
            // hides all of its descendants, even those matching the filter.
            if (pAbilitaFiltro && pFiltroGravita != EsitoOperazioneEnum.nonDefinito) lstSottiEsiti = listaSottoEsiti.Where(x => x.esito == pFiltroGravita).ToList();

            if (pIncludiSottoEsiti && lstSottiEsiti.Count >0)
            {
                testo = testo + Environment.NewLine;
                // Sub-results are listed oldest first and each recurses with the same options, so
                // nested levels are flattened into consecutive lines.
                foreach (CEsitoOperazione sottoEsito in lstSottiEsiti.OrderBy(x=>x.DataOraCreazione).ToList()) testo = testo + sottoEsito.GetTestoCompleto(pAbilitaFiltro,pFiltroGravita,pIncludiSottoEsiti,pIncludiEsitiSoggetti) + Environment.NewLine;
            }

            List<CEsitoSoggetto> tmpEsitiSoggetti = this.listaEsitiSoggetti;
            if (pAbilitaFiltro && pFiltroGravita != EsitoOperazioneEnum.nonDefinito) tmpEsitiSoggetti = listaEsitiSoggetti.Where(x => x.esito == pFiltroGravita).ToList();

            if (pIncludiEsitiSoggetti && tmpEsitiSoggetti.Count > 0)
            {
                testo = testo + Environment.NewLine;
                // For subjects only the description is printed, ordered by creation time.
                foreach (CEsitoSoggetto esitoSoggetto in tmpEsitiSoggetti.OrderBy(x=>x.DataOraCreazione).ToList()) testo = testo + esitoSoggetto.descrizione + Environment.NewLine;
            }
            return testo;

        }
    }
}
