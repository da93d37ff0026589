/*
 * Takes a downloaded invoice file, optionally converts it (XML to PDF, or a signed P7M file to
 * XML), reads the invoice data from the resulting XML into a CDatiFattura, appends that object to
 * the caller's list and, when a storage is given, saves it. AggiungiFatturaAdElencoScaricate
 * records each conversion and save outcome as a sub-result on one CEsitoOperazione, so a failed
 * step does not stop the later ones. Only an exception ends the method early, and it is folded
 * into the same result instead of being rethrown. CRigaElencoFatture is a separate row type that
 * keeps every value as a string and builds lookup keys from them.
 */
using System;
using System.Collections.Generic;
using MelreRenDLL.Classi.Dati;
using System.IO;

using SolteDex.Classi.Dati;


namespace SolteDex.Classi
{
    public static class CUtilityFattureXML
    {

        public class CRigaElencoFatture
        {

            public string TipoDocumento { get; set; }

            public string NumeroFattura { get; set; }
            public string DataEmissione { get; set; }
            public string IdentificativoFornitore { get; set; }
            public string NomeFornitore { get; set; }
            public string Imponibile { get; set; }

            public string Imposta { get; set; }
            public string Sdi { get; set; }

            public string FattureConsegnate { get; set; }

            /// <summary>
            /// Joins number, issue date and supplier id with no separator, using "N/A" for each
            /// null part. For example "12", "d1", "X9" gives "12d1X9", and a null number gives
            /// "N/Ad1X9".
            /// </summary>
            public string ChiaveFattura { get { return (NumeroFattura ?? "N/A") + (DataEmissione ?? "N/A") + (IdentificativoFornitore ?? "N/A"); } }
            /// <summary>
            /// Uses the same three parts and the same "N/A" rule as ChiaveFattura, but puts " - "
            /// between them so the key can be read in log messages.
            /// </summary>
            public string ChiaveFatturaPerLog { get { return (NumeroFattura ?? "N/A") + " - " + (DataEmissione ?? "N/A") + " - " + (IdentificativoFornitore ?? "N/A"); } }
            public string Link { get; set; }
        }

        /// <summary>
        /// Fills pDatiFattura in place and adds it to pListaFatture. If pListaFatture is null, a
        /// new local list is created, so the caller never sees the added item. If pDatiFattura is
        /// null, an exception is thrown inside the try and is returned as an error result.
        /// </summary>
        public static async System.Threading.Tasks.Task<CEsitoOperazione> AggiungiFatturaAdElencoScaricate(string pPercorsoFileXml,
    string pCfSoggetto,
    bool pSalvaPdfFattura,
    bool pConvertiP7mInXml,
    CDatiFattura pDatiFattura,
    List<CDatiFattura> pListaFatture,
    MelreRenDLL.Classi.Dati.IFatturaStorage pFatturaStorage,
    bool pDaScraper = false)
        {
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "Converti xml fattura " + pPercorsoFileXml + " e leggi dati dettaglio");
            try
            {
                pListaFatture = pListaFatture ?? new List<CDatiFattura>();

                // Starts as the input path. A successful conversion replaces it with the
                // converter's output file name, and that name is used for parsing, for
                // PercorsoFileXmlScaricato and for save messages. percorsoPdf stays empty unless
                // the PDF conversion succeeds.
                string percorsoXml = pPercorsoFileXml;
                string percorsoPdf = "";
                // The PDF branch takes precedence: when both pSalvaPdfFattura and
                // pConvertiP7mInXml are true, the P7M-to-XML conversion below is not run.
                if (pSalvaPdfFattura)
                {
                    CConvertitoreFileFattura convertitoreXml = new CConvertitoreFileFattura();
                    var esitoConvertiPdf = await convertitoreXml.ConvertXMLtoPdf(pPercorsoFileXml);
                    if (!esitoConvertiPdf.IsOk)
                    {
                        CEsitoOperazione sotto = new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "errore durante la conversione in pdf del file xml: " + pPercorsoFileXml + " " + esitoConvertiPdf.descrizione);
                        esito.AggiungiSottoEsito(sotto, true);
                    }
                    else
                    {
                        // Both names are read from the converter instance after the awaited call,
                        // so the same instance must be used for the conversion and for these
                        // reads.
                        percorsoXml = convertitoreXml.nomeFileXml;
                        percorsoPdf = convertitoreXml.nomeFilePdf;
                        CEsitoOperazione sotto = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "ok conversione in pdf del file xml " + pPercorsoFileXml);
                        esito.AggiungiSottoEsito(sotto, true);
                    }
                }
                else
                {
                    if (pConvertiP7mInXml)
                    {
                        CConvertitoreFileFattura stampantePdf = new CConvertitoreFileFattura();
                        var esitoConvertiP7mToXml = await stampantePdf.convertiP7mToXml(pPercorsoFileXml, "", true, true);
                        // On failure percorsoXml keeps the original path, so the extension check
                        // below usually skips parsing and the invoice is still added with its
                        // original file path.
                        if (esitoConvertiP7mToXml.IsOk)
                        {
                            percorsoXml = stampantePdf.nomeFileXml;
                            CEsitoOperazione sotto = new CEsitoOperazione(EsitoOperazioneEnum.ok, TipoErroreEnum.nonDefinito, "ok conversione in xml del file p7m " + pPercorsoFileXml );
                            esito.AggiungiSottoEsito(sotto, true);
                        }
                        else
                        {
                            CEsitoOperazione sotto = new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "errore durante la conversione in xml del file p7m: " + pPercorsoFileXml + " " + esitoConvertiP7mToXml.descrizione);
                            esito.AggiungiSottoEsito(sotto, true);
                        }
                    }
                }
                // Only a path whose extension is ".xml", compared case-insensitively through
                // ToLower, is parsed. For example "a.XML" is parsed, while "a.xml.p7m" has the
                // extension ".p7m" and is not.
                var extPercorso = Path.GetExtension(percorsoXml).ToLower();
                if (extPercorso == ".xml")
                {
                    var esitoDeserializza = CDatiFatturaADE.LeggiDatiFatturaDaFileXML(percorsoXml);
                    // A parse failure adds no sub-result: the invoice keeps whatever fields the
                    // caller had set and is still added and saved below.
                    if (esitoDeserializza.esito == EsitoOperazioneEnum.ok)
                    {
                        CDatiFatturaADE fattura = esitoDeserializza.datoAggiuntivo;
                        pDatiFattura.datiFatturaADE = fattura;

                        pDatiFattura.NomeCliente = pDatiFattura.datiFatturaADE.denominazioneCessionarioCommittente;
                        // True only when the attachment list is non-null and has at least one
                        // item.
                        pDatiFattura.HaAllegati = fattura.Allegati != null && fattura.Allegati.Count > 0;

                        // When the data comes from the scraper, the summary fields already set by
                        // the caller are kept. Only datiFatturaADE, NomeCliente and HaAllegati are
                        // overwritten.
                        if (!pDaScraper)
                        {
                            pDatiFattura.TipoDocumento = pDatiFattura.datiFatturaADE.DescrizioneTipoDocumento;
                            DateTime? dataEmissione = CUtility.ConvertiStringInDateTimeFormatoInglese(pDatiFattura.datiFatturaADE.data);
                            // A date string that cannot be converted becomes DateTime.MinValue,
                            // because DataEmissione cannot hold null.
                            pDatiFattura.DataEmissione = dataEmissione.HasValue ? dataEmissione.GetValueOrDefault() : DateTime.MinValue;
                            pDatiFattura.NomeFornitore = pDatiFattura.datiFatturaADE.denominazioneCedentePrestatore;
                            pDatiFattura.IdentificativoFornitore = pDatiFattura.datiFatturaADE.codiceFiscaleCedentePrestatore;
                            pDatiFattura.Imponibile = pDatiFattura.datiFatturaADE.totaleImponibile;
                            pDatiFattura.Imposta = pDatiFattura.datiFatturaADE.totaleImposta;
                        }
                    }
                }

                // These are set on every path that reaches this point, including when nothing was
                // converted or parsed, so the stored paths always reflect the final file names.
                pDatiFattura.PercorsoFileXmlScaricato = percorsoXml;
                pDatiFattura.PercorsoFilePdfScaricato = percorsoPdf;

                // The invoice is added before saving, so a failed save still leaves it in the
                // list, with only an error sub-result to show for it.
                pListaFatture.Add(pDatiFattura);


                if (pFatturaStorage != null)
                {
                    var esitoSalva = await pFatturaStorage.SalvaFattura(pDatiFattura);
                    if (!esitoSalva.IsOk)
                    {
                        CEsitoOperazione sotto = new CEsitoOperazione(EsitoOperazioneEnum.errore, TipoErroreEnum.nonDefinito, "errore durante il salvataggio della fattura " + percorsoXml + " " + esitoSalva.descrizione);
                        esito.AggiungiSottoEsito(sotto, true);
                    }
                }


            }
            catch (Exception ex)
            {
                // Overwrites the result with the exception's error; the message names the caller
                // and includes the full exception text.
                esito.AssegnaEsitoDaEccezione(ex, string.Format("Errore durante {0} {1}",
                                   CUtility.GetFunzioneChiamante("AggiungiFatturaAdElencoScaricate"), ex));
            }
            return esito;

        }

    }
}
