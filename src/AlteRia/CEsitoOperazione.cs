using System;
using System.Collections.Generic;

namespace AlteRia
{
    /// <summary>
    /// Esiti possibili per un'operazione
    /// </summary>
    public enum EsitoOperazioneEnum
    {
        /// <summary>
        /// The values are ordered by severity, and the merge methods keep the larger one with
        /// "&gt;": nonDefinito (0) &lt; ok (10) &lt; avviso (20) &lt; errore (30). A new value must
        /// be placed by this order.
        /// </summary>
        nonDefinito = 0,
        ok = 10,
        avviso = 20,
        errore = 30,
        /// <summary>
        /// These aliases share the values above, so Enum.ToString may print either name for the
        /// same outcome. Do not compare outcomes by their text.
        /// </summary>
        OK = ok,
        KO = errore,
        avvertimento = avviso,
        Attenzione = avviso,
    }

    /// <summary>
    /// Tipi di errore possibili
    /// </summary>
    public enum TipoErroreEnum
    {
        nonDefinito = 0,
        credenzialiErrate = 10,
        timeout = 20,
        soggettoNonCollegato = 30,
        servizioNonAttivato = 40,
        erroreparametriLogin = 50,
        operazioneAnnullata = 60,
        condominioGiaAssociato = 70,
        erroreRichiestaPin = 80,
        erroreNavigazioneSitoAdE = 90,
        erroreMancaPin = 100,
        erroreIntervalloDate = 110,
        licenzaCondominioNonPresente = 120,
        nessunaDelega = 130,
        necessitaModuloA5_6 = 140, // per censimento immobili
        soggettoGiaAssociato = 150,
        adesioneFattureInElaborazioneAde = 160,
        adesioneFattureNonEffettuata = 170,
        adesioneFattureEffettuata = 178,
        nonEsistonoIncaricati = 180,

        servizioNonInEsecuzioneSulServer = 400,

        NessunAccountSmtpAmm = 410,
        ImpossibileOttenereAccountSmtpIdAmm = 420,
        AccountSmtpIdAmmNoFlagCompleanni = 430,
        ErroreInvioEmailTest = 440,
        ErroreDeserializzazioneJSON = 450,
        NessunCompleannoOggi = 460,
        MailCompleannoInviata = 470,
        MailCompleannoNonInviata = 480,
        ParametriMancanti = 490,
        NominativoNonAttivo = 500,
        NominativoNonAbilitatoOnline = 510,
        NominativoNonAccettaAguri = 520,
        NominativoNonAssociatoCondominio = 530,
        CondominioNonAttivo = 540,
        CondominioCeduto = 550,
        SitoCondominialeNonAttivo = 560,
        DestinatarioSenzaRecapitoEmail = 570,
        EmailAuguriGiaInviata = 580,
        NominativoNonAssociatoAmm = 590,
        AccountEmailAmmNonImpostato = 600,
        AccountEmailAmmSenzaSmtp = 610,
        AccountEmailAmmSenzaPwdSmtp = 620,
        AccountEmailAmmSenzaPortaSmtp = 630,
        ErroreSalvaTemplateZip = 640,

        FoglioParticellaNonTrovati = 700,
        DatiCatastaliNonTrovati = 710,
        DatiCatastaliOkMaDiversaPercProprieta = 720,
        FoglioParticellaOkSubalternoDiverso = 730,
        TrovatiMoltepliciSubalterni = 740,
        DatiRichiestaNonValidi = 750,
        ParticellaDiversa = 760,
        FoglioDiverso = 770,

        SoggettoSenzaSDIAssociato = 800,
        SoggettoConSDIAssociato = 810,

        OperazioneInCorso = 900,

        ErroreBloccante = 1000,

        erroreImprevisto = 9999,
    }

    /// <summary>
    /// Classe restituita dalle funzioni per riportare l'esito dell'operazione al chiamante
    /// </summary>
    public class CEsitoOperazione
    {
        /// <summary>
        /// Only the parameterless constructor sets nonDefinito (0). Any first merge with "&gt;"
        /// then takes the incoming outcome.
        /// </summary>
        public EsitoOperazioneEnum esito { get; set; }
        public TipoErroreEnum codiceErrore { get; set; }
        /// <summary>
        /// Only the string constructors set this. The other constructors leave it null, unlike the
        /// string properties below, which start empty.
        /// </summary>
        public string CodiceErroreString { get; set; }
        public String identificativo { get; set; } = string.Empty;
        public String descrizione { get; set; } = string.Empty;
        public String titolo { get; set; } = string.Empty;
        /// <summary>
        /// The lists start non-null so the Add methods never need a check. The setters are public,
        /// so AlmenoUnEsitoSoggettoOK still tests for null.
        /// </summary>
        public List<CEsitoSoggetto> listaEsitiSoggetti { get; set; } = new List<CEsitoSoggetto>();
        public object datoAggiuntivo { get; set; }
        public List<CEsitoOperazione> listaSottoEsiti { get; set; } = new List<CEsitoOperazione>();

        /// <summary>
        /// percorso file prodotto dall'elaborazione 
        /// uso ad esempio per le pagine di pdf prodotte dalla batchVolo
        /// </summary>
        public String fileProdotto { get; set; } = "";

        public CEsitoOperazione(EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
        }

        /// <summary>
        /// The code is kept only as text. codiceErrore is forced to nonDefinito, so ToString does
        /// not print any code for this result.
        /// </summary>
        public CEsitoOperazione(EsitoOperazioneEnum pEsito, string pCodiceErrore, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = TipoErroreEnum.nonDefinito;
            CodiceErroreString = pCodiceErrore;
            descrizione = pDescrizione;
        }

        public CEsitoOperazione(EsitoOperazioneEnum pEsito, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = TipoErroreEnum.nonDefinito;
            CodiceErroreString = string.Empty;
            descrizione = pDescrizione;
        }

        public CEsitoOperazione(string pTitolo,
            EsitoOperazioneEnum pEsito = EsitoOperazioneEnum.ok,
            TipoErroreEnum pCodice = TipoErroreEnum.nonDefinito,
            string pDescrizione = "")
        {
            titolo = pTitolo;
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
        }

        public CEsitoOperazione()
        {
            esito = EsitoOperazioneEnum.nonDefinito;
        }

        #region Aggiunta esiti

        /// <summary>
        /// Assegna l'esito del sorgente dati e aggiunge alle liste i suoi esiti dei soggetti e sottoesiti
        /// </summary>
        /// <param name="pEsitoSorgente"></param>
        /// <returns></returns>
        public CEsitoOperazione AssegnaEsitoDaAltraOperazione(CEsitoOperazione pEsitoSorgente)
        {
            // The outcome never drops: current avviso (20) and source ok (10) stays avviso. The
            // code and description are always taken from the source, even when the outcome stays.
            esito = pEsitoSorgente.esito > esito ? pEsitoSorgente.esito : esito;
            codiceErrore = pEsitoSorgente.codiceErrore;
            descrizione = pEsitoSorgente.descrizione;

            // The source's items are added as the same objects, so both results then share them.
            foreach (var lEsitoSoggetto in pEsitoSorgente.listaEsitiSoggetti)
            {
                listaEsitiSoggetti.Add(lEsitoSoggetto);
            }
            foreach (var lEsitoOp in pEsitoSorgente.listaSottoEsiti)
            {
                listaSottoEsiti.Add(lEsitoOp);
            }

            return this;
        }

        /// <summary>
        /// Assegna l'esito all'operazione a partire dai singoli parametri
        /// </summary>
        public CEsitoOperazione AssegnaEsito(EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione, string pTitolo = "")
        {
            // Unlike the merge, this can lower the outcome. titolo is also reset to "" when no
            // title is passed.
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
            titolo = pTitolo;
            return this;
        }

        /// <summary>
        /// Assegna l'esito a partire da una eccezione
        /// </summary>
        public void AssegnaEsitoDaEccezione(Exception pEccezione, string pTitolo = "")
        {
            // pEccezione must not be null, because Message and StackTrace are read from it.
            esito = EsitoOperazioneEnum.errore;
            codiceErrore = TipoErroreEnum.erroreImprevisto;

            titolo = pTitolo;
            if (!string.IsNullOrEmpty(titolo))
            {
                // The stack trace goes into the description, so ToString output carries it too.
                descrizione = $"Errore imprevisto durante operazione {titolo}: {pEccezione.Message} {pEccezione.StackTrace}";
            }
            else
            {
                descrizione = $"Errore imprevisto: {pEccezione.Message} {pEccezione.StackTrace}";
            }
        }

        /// <summary>
        /// Aggiunta dell'esito di un soggetto generico
        /// </summary>
        /// <param name="esitoSoggetto"></param>
        /// <param name="pModificaEsitoGlobale"></param>
        private CEsitoSoggetto AggiungiEsitoSoggettoInterno(CEsitoSoggetto esitoSoggetto, bool pModificaEsitoGlobale)
        {
            listaEsitiSoggetti.Add(esitoSoggetto);
            // The overall outcome is only ever raised. With pModificaEsitoGlobale false the
            // subject is listed, but the outcome stays, so single failures can be tolerated.
            if (pModificaEsitoGlobale && esitoSoggetto.esito > esito)
                esito = esitoSoggetto.esito;

            return esitoSoggetto;
        }

        /// <summary>
        /// Aggiunta dell'esito di un soggetto
        /// </summary>
        /// <param name="pIdentificativoSoggetto">ID univoco del soggetto a cui si fa riferimento</param>
        /// <param name="pEsito">Esito dell'elaborazione</param>
        /// <param name="pCodice">Codice errore eventuale</param>
        /// <param name="pDescrizione">Descrizione errore eventuale</param>
        /// <param name="pModificaEsitoGlobale">Indica se modificare l'esito dell'operazione generale se il soggetto dà esito in ERRORE, edf è maggiore dell'esito attuale. Utile a casi in cui l'operazione possa contemplare esiti singoli in errore ma non intenda farne</param>
        /// <returns></returns>
        public CEsitoSoggetto AggiungiEsitoSoggetto(string pIdentificativoSoggetto, EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione, bool pModificaEsitoGlobale = true, string pPercorsoFile = "")
        {
            var lEsitoSoggetto = new CEsitoSoggetto(pIdentificativoSoggetto, pEsito, pCodice, pDescrizione);
            // When no path is passed this is "", not null.
            lEsitoSoggetto.percorsoFile = pPercorsoFile;
            return AggiungiEsitoSoggettoInterno(lEsitoSoggetto, pModificaEsitoGlobale);
        }

        /// <summary>
        /// Aggiunta dell'esito di un soggetto
        /// </summary>
        /// <param name="pEsitoSoggetto">Esito del soggetto da aggiungere</param>
        /// <param name="pModificaEsitoGlobale">Indica se modificare l'esito dell'operazione generale se il soggetto dà esito in ERRORE, edf è maggiore dell'esito attuale. Utile a casi in cui l'operazione possa contemplare esiti singoli in errore ma non intenda farne</param>
        /// <returns></returns>
        public CEsitoSoggetto AggiungiEsitoSoggetto(CEsitoSoggetto pEsitoSoggetto, bool pModificaEsitoGlobale = true)
        {
            return AggiungiEsitoSoggettoInterno(pEsitoSoggetto, pModificaEsitoGlobale);
        }

        /// <summary>
        /// Aggiunge un sottoEsito a questo esito
        /// </summary>
        /// <param name="pSottoEsito">Esito del sottoEsito</param>
        /// <param name="pModificaEsitoGlobale">Indica se modificare l'esito dell'operazione generale se il sottoesito dà esito in ERRORE, edf è maggiore dell'esito attuale. Utile a casi in cui l'operazione possa contemplare esiti singoli in errore ma non intenda farne</param>
        /// <returns></returns>
        public CEsitoOperazione AggiungiSottoEsito(CEsitoOperazione pSottoEsito, bool pModificaEsitoGlobale = true)
        {
            listaSottoEsiti.Add(pSottoEsito);
            // Same rule as for subjects: the outcome is raised only, and only when
            // pModificaEsitoGlobale is true.
            if (pModificaEsitoGlobale && pSottoEsito.esito > esito)
                esito = pSottoEsito.esito;
            return pSottoEsito;
        }

        #endregion

        /// <summary>
        /// Controlla se ci sono soggetti con esito OK
        /// </summary>
        /// <returns></returns>
        public bool AlmenoUnEsitoSoggettoOK()
        {
            // An empty list gives false. Only exactly ok counts; avviso does not.
            if (listaEsitiSoggetti == null || listaEsitiSoggetti.Count == 0) return false;

            foreach (var lEsito in listaEsitiSoggetti)
            {
                if (lEsito.esito == EsitoOperazioneEnum.ok) return true;
            }
            return false;
        }

        public override string ToString()
        {
            string lOutput = "";
            if (!string.IsNullOrEmpty(titolo)) lOutput += titolo + " - ";
            lOutput += $"Esito:{esito}";
            // The code part is left out for nonDefinito. Example: title "Import", outcome ok,
            // description "x" gives "Import - Esito:ok - Descrizione:x".
            if (codiceErrore != TipoErroreEnum.nonDefinito) lOutput += $" - Codice Errore:{codiceErrore}";
            lOutput += $" - Descrizione:{descrizione}";
            return lOutput;
        }
        public string ToString(bool pConEsitiSoggetti)
        {
            string lOutput = ToString();
            if (pConEsitiSoggetti)
            {
                foreach (var lEsitoSogg in listaEsitiSoggetti)
                {
                    // Each subject adds one line starting with "\n". identificativoSoggetto and
                    // percorsoFile are not printed.
                    lOutput += $"\n{lEsitoSogg.esito} - {lEsitoSogg.codiceErrore} - {lEsitoSogg.descrizione}";
                }
            }
            return lOutput;
        }

        /// <summary>
        /// For avviso and nonDefinito both IsOk and IsErrore are false.
        /// </summary>
        public bool IsOk { get { return esito == EsitoOperazioneEnum.ok; } }
        public bool IsErrore { get { return esito == EsitoOperazioneEnum.errore; } }

        public static CEsitoOperazione CreaEsitoErrore(string pMessaggioErrore, TipoErroreEnum pTipoErrore = TipoErroreEnum.nonDefinito)
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.errore, pTipoErrore, pMessaggioErrore);
        }
        public static CEsitoOperazione CreaEsitoOK(object pDatoAggiuntivo = null)
        {
            // The description is "", not null, and the code is nonDefinito.
            return new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "")
            {
                datoAggiuntivo = pDatoAggiuntivo
            };
        }
        public static CEsitoOperazione CreaEsitoAvviso(string pMessaggioAvviso, TipoErroreEnum pTipoErrore = TipoErroreEnum.nonDefinito)
        {
            return new CEsitoOperazione(EsitoOperazioneEnum.avviso, pTipoErrore, pMessaggioAvviso);
        }
    }

    /// <summary>
    /// Classe esito operazioni tipizzata per avere in uscita un oggetto tipizzato
    /// anzichè necessitare il cast dell'oggetto datoAggiuntivo
    /// Il risultato è, ad esempio,
    /// CEsitoOperazione<tipotornato> lEsito = lMioProvider.Metodo();
    /// dove in tipotornato specifico lo stesso tipo di datoAggiuntivo in uscita da .Metodo()
    /// </summary>
    public class CEsitoOperazione<T> : CEsitoOperazione
        where T : class
    {
        public virtual T GetdatoAggiuntivoTipizzato()
        {
            // This never throws. It returns null when datoAggiuntivo is null or not a T.
            return datoAggiuntivo as T;
        }
        /// <summary>
        /// The base parameterless constructor runs first and sets nonDefinito. This constructor
        /// then replaces it with ok, so an empty typed result counts as ok, unlike the untyped one.
        /// </summary>
        public CEsitoOperazione()
        {
            esito = EsitoOperazioneEnum.ok;
            codiceErrore = TipoErroreEnum.nonDefinito;
            descrizione = "";
        }
        public CEsitoOperazione(EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
        }
        public CEsitoOperazione(string pTitolo,
            EsitoOperazioneEnum pEsito = EsitoOperazioneEnum.ok,
            TipoErroreEnum pCodice = TipoErroreEnum.nonDefinito,
            string pDescrizione = "") : base(pTitolo, pEsito, pCodice, pDescrizione)
        {}

        /// <summary>
        /// These hide the base factories. A call made through the base type returns an untyped
        /// result.
        /// </summary>
        public new static CEsitoOperazione<T> CreaEsitoErrore(string pMessaggioErrore, TipoErroreEnum pTipoErrore = TipoErroreEnum.nonDefinito)
        {
            return new CEsitoOperazione<T>(EsitoOperazioneEnum.errore, pTipoErrore, pMessaggioErrore);
        }
        /// <summary>
        /// Unlike the base factory, the data argument is required.
        /// </summary>
        public new static CEsitoOperazione<T> CreaEsitoOK(T pDatoAggiuntivo)
        {
            return new CEsitoOperazione<T>(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "")
            {
                datoAggiuntivo = pDatoAggiuntivo
            };
        }
        public new static CEsitoOperazione<T> CreaEsitoAvviso(string pMessaggioAvviso, TipoErroreEnum pTipoErrore = TipoErroreEnum.nonDefinito)
        {
            return new CEsitoOperazione<T>(EsitoOperazioneEnum.avviso, pTipoErrore, pMessaggioAvviso);
        }
    }

    public class CEsitoSoggetto
    {
        public string identificativoSoggetto { get; set; } = string.Empty;
        public EsitoOperazioneEnum esito { get; set; }
        public TipoErroreEnum codiceErrore { get; set; }
        public String descrizione { get; set; } = string.Empty;
        public object datoAggiuntivo { get; set; }

        // percorso file prodotto dall'elaborazione 
        // uso ad esempio per i voli prodotti dalla batchVolo
        public String percorsoFile { get; set; } = "";

        public CEsitoSoggetto(string pIdentificativoSoggetto, EsitoOperazioneEnum pEsito, TipoErroreEnum pCodice, string pDescrizione)
        {
            esito = pEsito;
            codiceErrore = pCodice;
            descrizione = pDescrizione;
            identificativoSoggetto = pIdentificativoSoggetto;
        }

        /// <summary>
        /// The parameterless constructor leaves esito at nonDefinito and codiceErrore at
        /// nonDefinito.
        /// </summary>
        public CEsitoSoggetto()
        {

        }
    }
}
