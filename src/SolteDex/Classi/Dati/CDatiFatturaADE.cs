/*
 * Reads an Italian electronic invoice XML file into a flat object. The object holds header data,
 * the two parties, totals summed from the summary lines, payment and transmission details and
 * embedded attachments, and it can write those attachments back out as files.
 * LeggiDatiFatturaDaFileXML fills the object and returns it as datoAggiuntivo of a
 * CEsitoOperazione. EstraiAllegatiXml is then called on that object to decode each base64
 * attachment into a folder, and PercorsoInCartella keeps every written path inside that folder.
 * Failures in the optional sections become warning sub-results instead of stopping the parse.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;


namespace SolteDex.Classi.Dati
{
    public class CDatiFatturaADE
    {
        /// <summary>
        /// Header values keep the raw XML text, so the date and the document total are neither
        /// validated nor converted.
        /// </summary>
        public string    tipoDocumento  { get; set; } = "";
        public string    divisa         { get; set; } = "";
        public string    data           { get; set; } = "";
        public string    numero         { get; set; } = "";
        public string    importoTotaleDocumento       { get; set;} = "";

        public string codiceFiscaleCedentePrestatore { get; set; } = "";
        // Ora: Imponibile e Imposta come decimal
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal totaleImponibileColl = 0, totaleImpostaColl = 0;
        public decimal totaleImponibile { get => totaleImponibileColl; set => totaleImponibileColl = value; }

        public decimal totaleImposta { get => totaleImpostaColl; set => totaleImpostaColl = value; }

        public string denominazioneCedentePrestatore { get; set; } = "";
        public string codiceFiscaleCessionarioCommittente { get; set; } = "";
        public string denominazioneCessionarioCommittente { get; set; } = "";
        public List<CAllegatoFattura> Allegati { get; set; } = new List<CAllegatoFattura>();
        public string modalitaPagamento { get; set; } = "";
        public string dataScadenzaPagamento { get; set; } = "";
        public string codiceDestinatario { get; set; } = "";
        public string pecDestinatario { get; set; } = "";
        public string causale { get; set; } = "";

        // Alias leggibile per tipoDocumento
        public string DescrizioneTipoDocumento
        {
            // Matching is exact and case sensitive. 'td01', any code not listed, or the empty
            // tipoDocumento of a new object all return the unknown text.
            get
            {
                // Restituisce solo la descrizione, senza codice
                switch (tipoDocumento)
                {
                    case "TD01": return "Fattura";
                    case "TD02": return "Acconto/Anticipo su fattura";
                    case "TD03": return "Acconto/Anticipo su parcella";
                    case "TD04": return "Nota di credito";
                    case "TD05": return "Nota di debito";
                    case "TD06": return "Parcella";
                    case "TD16": return "Integrazione autofattura per reverse charge interno";
                    case "TD17": return "Integrazione/autofattura per acquisto servizi esteri";
                    case "TD18": return "Integrazione per acquisto di beni intracomunitari";
                    case "TD19": return "Integrazione per acquisto di beni ex art. 17 c.2";
                    case "TD20": return "Autofattura per regolarizzazione e integrazione";
                    case "TD21": return "Autofattura per splafonamento";
                    case "TD24": return "Fattura differita";
                    case "TD25": return "Fattura immediata";
                    case "TD26": return "Cessione beni ammortizzabili";
                    case "TD27": return "Fattura per autoconsumo";
                    default: return "Tipo Documento sconosciuto";
                }
            }
        }
        
        public static CEsitoOperazione<CDatiFatturaADE> LeggiDatiFatturaDaFileXML(string xmlFilePath)
        {
            // The result starts as ok and the object is attached before parsing begins. Even after
            // an exception, the caller gets back whatever fields were already filled.
            var esitoOperazione = new CEsitoOperazione<CDatiFatturaADE>(EsitoOperazioneEnum.ok, "Parsing file xml fattura");

            var f = new CDatiFatturaADE();
            esitoOperazione.datoAggiuntivo = f;

            try
            {
                // The element names below carry no namespace, so they match only unqualified
                // elements. The attachment search further down compares LocalName and so matches
                // in any namespace.
                XDocument doc = XDocument.Load(xmlFilePath);

                var datiGen = doc.Descendants("DatiGeneraliDocumento").FirstOrDefault();
                // If DatiGeneraliDocumento or any of these five children is missing, the null
                // dereference throws. The outer catch then turns the whole call into an exception
                // result.
                f.tipoDocumento = datiGen.Element("TipoDocumento").Value;
                f.divisa = datiGen.Element("Divisa").Value;
                f.data = datiGen.Element("Data").Value;
                f.numero = datiGen.Element("Numero").Value;
                f.importoTotaleDocumento = datiGen.Element("ImportoTotaleDocumento").Value;

                var cedente = doc.Descendants("CedentePrestatore").FirstOrDefault();
                if (cedente != null)
                {
                    f.denominazioneCedentePrestatore = cedente.Element("DatiAnagrafici")?.Element("Anagrafica")?.Element("Denominazione")?.Value ?? "";

                    // With no Denominazione, Nome and Cognome are joined with a space: Nome A and
                    // Cognome B give 'A B'. When neither is present, the result is a single space,
                    // not an empty string.
                    if (string.IsNullOrEmpty(f.denominazioneCedentePrestatore))
                    {
                        string nome = cedente.Element("DatiAnagrafici")?.Element("Anagrafica")?.Element("Nome")?.Value ?? "";
                        string cognome = cedente.Element("DatiAnagrafici")?.Element("Anagrafica")?.Element("Cognome")?.Value ?? "";
                        f.denominazioneCedentePrestatore = nome + " " + cognome;
                    }

                    // usa elemento IdFiscaleIVA, se esiste, altrimenti il campo diretto CodiceFiscale
                    var idFiscaleIVA = cedente.Element("DatiAnagrafici")?.Element("IdFiscaleIVA");
                    // IdCodice under IdFiscaleIVA takes priority, so
                    // codiceFiscaleCedentePrestatore may hold a VAT code. CodiceFiscale is read
                    // only when IdCodice is missing or empty.
                    string partIvaCede = idFiscaleIVA?.Element("IdCodice")?.Value;
                    if (!string.IsNullOrEmpty(partIvaCede))
                    {
                        f.codiceFiscaleCedentePrestatore = partIvaCede;
                    }
                    else
                    {
                        f.codiceFiscaleCedentePrestatore = cedente.Element("DatiAnagrafici")?.Element("CodiceFiscale")?.Value ?? "";
                    }
                }

                var cessionario = doc.Descendants("CessionarioCommittente").FirstOrDefault();
                if (cessionario != null)
                {
                    // For the buyer there is no Nome/Cognome fallback and no IdFiscaleIVA lookup;
                    // missing values stay empty.
                    f.denominazioneCessionarioCommittente = cessionario.Element("DatiAnagrafici")?.Element("Anagrafica")?.Element("Denominazione")?.Value ?? "";
                    f.codiceFiscaleCessionarioCommittente = cessionario.Element("DatiAnagrafici")?.Element("CodiceFiscale")?.Value ?? "";
                }

                var body = doc.Descendants("FatturaElettronicaBody").FirstOrDefault();
                // A missing FatturaElettronicaBody makes body null, and this call throws into the
                // outer catch. A missing DatiBeniServizi only skips the totals.
                var datiBeni = body.Descendants("DatiBeniServizi").FirstOrDefault();
                if (datiBeni != null)
                {
                    var righe = datiBeni.Elements("DatiRiepilogo");
                    foreach (var riep in righe)
                    {                    
                        decimal imponibile=0;
               
                        decimal imposta=0;

                        // A value that fails to parse leaves 0 in the out variable and so adds
                        // nothing. For example, two summaries of 100.00/22.00 and 50.00/11.00 give
                        // totaleImponibile 150.00 and totaleImposta 33.00. InvariantCulture reads
                        // '.' as the decimal point.
                        decimal.TryParse(riep.Element("ImponibileImporto")?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out imponibile);
                        decimal.TryParse(riep.Element("Imposta")?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out imposta);

                        f.totaleImponibile += imponibile;
                        f.totaleImposta += imposta;
                    }
                }

                // Payment, transmission and causale fields sit in their own try block. A failure
                // here adds a warning sub-result with pModificaEsitoGlobale false, and parsing
                // goes on to the attachments.
                try
                {
                    // 1) Modalità di pagamento e scadenza
                    var dettPag = doc.Descendants("DettaglioPagamento").FirstOrDefault();
                    // Only the first DettaglioPagamento in document order is read; any further
                    // DettaglioPagamento elements are ignored.
                    if (dettPag != null)
                    {
                        f.modalitaPagamento = dettPag.Element("ModalitaPagamento")?.Value ?? "";
                        f.dataScadenzaPagamento = dettPag.Element("DataScadenzaPagamento")?.Value ?? "";
                    }

                    var datiTrasmissione = doc.Descendants("DatiTrasmissione").FirstOrDefault();
                    if (datiTrasmissione != null)
                    {
                        f.codiceDestinatario = datiTrasmissione.Element("CodiceDestinatario")?.Value ?? "";
                        f.pecDestinatario = datiTrasmissione.Element("PECDestinatario")?.Value ?? "";
                    }

                    // 3) Causale
                    if (datiGen != null)
                    {
                        f.causale = datiGen.Element("Causale")?.Value ?? "";
                    }
                }
                catch (Exception ex)
                {
                    esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Errore nell'estrazione campi aggiuntivi: " + ex.Message), pModificaEsitoGlobale: false);
                }

                try
                {
                    // The search covers the whole document by LocalName, so attachments from every
                    // body are collected in document order.
                    var allegatiXml = doc.Descendants().Where(x => x.Name.LocalName == "Allegati");
                    foreach (var allegato in allegatiXml)
                    {
                        var nome = allegato.Elements().FirstOrDefault(x => x.Name.LocalName == "NomeAttachment")?.Value;
                        var formato = allegato.Elements().FirstOrDefault(x => x.Name.LocalName == "FormatoAttachment")?.Value;
                        var descrizione = allegato.Elements().FirstOrDefault(x => x.Name.LocalName == "DescrizioneAttachment")?.Value;
                        var base64 = allegato.Elements().FirstOrDefault(x => x.Name.LocalName == "Attachment")?.Value;
    
                        // Entries lacking a name or content are dropped without a sub-result.
                        // Formato and Descrizione may stay null.
                        if (!string.IsNullOrEmpty(nome) && !string.IsNullOrEmpty(base64))
                        {
                            f.Allegati.Add(new CAllegatoFattura
                            {
                                Nome = nome,
                                Formato = formato,
                                Descrizione = descrizione,
                                ContenutoBase64 = base64
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Errore nell'estrazione degli allegati: " + ex.Message), pModificaEsitoGlobale: false);
                }

            }
            catch (Exception ex)
            {
                esitoOperazione.AssegnaEsitoDaEccezione(ex);
            }

            return esitoOperazione;
        }

        // Metodo per estrarre tutti gli allegati su file
        public CEsitoOperazione<List<string>> EstraiAllegatiXml(string outputDir, string nomeAllegato = null)
        {
            var esitoOperazione = new CEsitoOperazione<List<string>>(EsitoOperazioneEnum.ok, "Estrazione allegati su file");
            var fileScrittiList = new List<string>();

            try
            {
                // With no attachments, the warning is added with pModificaEsitoGlobale true, and
                // the method returns before datoAggiuntivo is assigned.
                if (this.Allegati == null || !this.Allegati.Any())
                {
                    esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Nessun allegato presente nella fattura"), pModificaEsitoGlobale: true);
                    return esitoOperazione;
                }
                foreach (var allegato in this.Allegati)
                {
                    // Scrive solo se non è filtrato per nome specifico, oppure se corrisponde
                    if (nomeAllegato == null || allegato.Nome.Equals(nomeAllegato, StringComparison.OrdinalIgnoreCase))
                    {
                        // Path.Combine returns allegato.Nome unchanged when it is rooted, and a
                        // name containing '..' resolves outside outputDir. That is why the full
                        // path is checked before writing.
                        string outputFile = Path.Combine(outputDir, allegato.Nome);
                        if (!PercorsoInCartella(outputDir, outputFile))
                        {
                            // A rejected name only adds a warning, and the loop moves on to the
                            // next attachment.
                            esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.avviso, "Nome allegato non valido: " + allegato.Nome), pModificaEsitoGlobale: false);
                            continue;
                        }
                        // Invalid base64 throws FormatException. The catch then records an error
                        // and datoAggiuntivo is never assigned, although files written earlier
                        // stay on disk.
                        byte[] byteArray = Convert.FromBase64String(allegato.ContenutoBase64);
                        // WriteAllBytes overwrites an existing file. Two attachments with the same
                        // name leave only the last one on disk, and its path appears twice in the
                        // list.
                        File.WriteAllBytes(outputFile, byteArray);
                        fileScrittiList.Add(outputFile);
                    }
                }

                esitoOperazione.datoAggiuntivo = fileScrittiList; // Assegna la lista con i file scritti
            }
            catch (Exception ex)
            {
                esitoOperazione.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, string.Format("Errore imprevisto in '{0}' - '{1}'", CUtility.GetFunzioneChiamante("EstraiAllegatiXml"), ex)), true);
                // Gestione dell'eccezione
            }

            return esitoOperazione;
        }

        // Verifica che il percorso indicato si trovi all'interno della cartella base
        private static bool PercorsoInCartella(string cartellaBase, string percorso)
        {
            // An empty or null base means the current directory. A trailing separator is appended
            // so that a base of C:\out does not accept C:\outside\a.pdf.
            string baseCompleta = Path.GetFullPath(string.IsNullOrEmpty(cartellaBase) ? "." : cartellaBase);
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseCompleta += Path.DirectorySeparatorChar;
            string percorsoCompleto = Path.GetFullPath(percorso);
            // Both sides are full paths: with base C:\out, the name ..\x.pdf resolves to C:\x.pdf
            // and is rejected. The comparison ignores case.
            return percorsoCompleto.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase);
        }

    }

    /// <summary>
    /// Holds one attachment exactly as read from the XML. The content stays base64 text until
    /// EstraiAllegatiXml decodes it.
    /// </summary>
    public class CAllegatoFattura
    {
        public string Nome { get; set; }
        public string Formato { get; set; }
        public string Descrizione { get; set; }
        public string ContenutoBase64 { get; set; }
    }
    
}
