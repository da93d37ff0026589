using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Xsl;
using SolteDex.Classi;
using SolteDex.Classi.Dati.ImportDatiDaGC;

namespace SolteDex.Classi
{
    /// <summary>
    /// Turns an invoice file into a PDF in three steps: p7m to xml with openssl, xml to html with
    /// an XSLT, html to pdf with wkhtmltopdf. The tools and the stylesheet are looked up in the
    /// "Utils" folder beside the executing assembly.
    /// </summary>
    public class CStampaPdfFatture
    {
        /// <summary>
        /// Set only when openssl extraction succeeds.
        /// </summary>
        public string nomeFileXml { get; set; } = "";
        /// <summary>
        /// Set only when the html-to-pdf step succeeds.
        /// </summary>
        public string nomeFilePdf { get; set; } = "";

        #region Metodi Pubblici

        //questa routine converte un xml in pdf
        /// <summary>
        /// converte un xml in pdf
        /// </summary>
        /// <param name="pNomeFileXML"></param>
        /// <returns>ritorna il percorso del pdf generato in CEsitoOperazione.datoAggiuntivo</returns>
        public async Task<CEsitoOperazione<string>> ConvertXMLtoPdf(string pNomeFileXML)
        {
            string percorsoFilePdfOutput = string.Empty;

            try
            {
                //crea il file html a partire dal file xml con il file xls specificato
                string percorsoHtmlOutput = string.Empty;

                //converte il p7m in un xml
                var esitoConvertiP7mToXml = await convertiP7mToXml(pNomeFileXML, "", true);
                if (esitoConvertiP7mToXml.IsErrore)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("errore nella conversione da p7m a xml", TipoErroreEnum.nonDefinito);
                }

                // From here on the pipeline works on the extracted xml. The .p7m source may
                // already have been deleted.
                pNomeFileXML = esitoConvertiP7mToXml.datoAggiuntivo;

                //converte l'xml in html
                var esitoConvertiHtml = ConvertXMLtoHTML(pNomeFileXML);

                //se l'esito della conversione in html non è ok ritorna
                if (esitoConvertiHtml.esito != EsitoOperazioneEnum.ok)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("errore nella conversione da xml in html:" + esitoConvertiHtml.descrizione, TipoErroreEnum.nonDefinito);
                }

                //assegna il nome del file html di output
                percorsoHtmlOutput = esitoConvertiHtml.datoAggiuntivo;

                if (string.IsNullOrEmpty(percorsoHtmlOutput))
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("Non trovato percorso html output", TipoErroreEnum.nonDefinito);
                }

                // This is the same path ConvertHtmlToPdf will write, because the html and pdf
                // names both derive from the xml name: fattura.xml gives fattura.html, which gives
                // fattura.pdf.
                string fileTmpPdf = Path.ChangeExtension(pNomeFileXML, ".pdf");
                if (File.Exists(fileTmpPdf))
                {
                    File.Delete(fileTmpPdf);
                }

                //converte il file html in pdf

                var esitoConvertiPdf = ConvertHtmlToPdf(percorsoHtmlOutput);
                if (!esitoConvertiPdf.IsOk)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("errore nella conversione da html a pdf", TipoErroreEnum.nonDefinito);
                }

                //assegno il file pdf di output
                percorsoFilePdfOutput = esitoConvertiPdf.datoAggiuntivo;

                //cancello il file html temporaneo solo se è andato tutto bene in caso di errore lo devo lasciare
                if (File.Exists(percorsoHtmlOutput))
                {
                    File.Delete(percorsoHtmlOutput);
                }
            }
            catch (Exception ex)
            {
                // On any exception the temporary html is left on disk.
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in {CUtility.GetFunzioneChiamante("ConvertXMLtoPdf")} - '{ex}'", TipoErroreEnum.nonDefinito);
            }

            return CEsitoOperazione<string>.CreaEsitoOK(percorsoFilePdfOutput);
        }

        /// <summary>
        /// Returns an empty string if the assembly location can't be resolved, and every caller
        /// treats empty as "utils folder not found".
        /// </summary>
        private string getPathUtils()
        {
            var result = String.Empty;

            try
            {
                result = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                result = Path.Combine(result, "Utils");
            }
            catch (Exception e)
            {
                //restituisce stringa vuota
            }
            return result;
        }

        //routine per convertire un xml p7m in xml
        /// <summary>
        /// crea un file xml a partire da un file p7m e restituisce il nome del file xml
        /// </summary>
        /// <param name="pNomeFileSorgenteXml"></param>
        /// <param name="pNomeFileDestinazioneXml"></param>
        /// <returns></returns>

        public async Task<CEsitoOperazione<string>> convertiP7mToXml(string pNomeFileSorgenteXml, string pNomeFileDestinazioneXml, bool pProvaConversioneBase64)
        {
            string fileRinominato = pNomeFileDestinazioneXml;

            try
            {
                //se il nome del file di destinazione è vuoto lo trasforma da .xml.p7m a .xml
                if (string.IsNullOrEmpty(pNomeFileDestinazioneXml))
                {
                    fileRinominato = Path.ChangeExtension(pNomeFileSorgenteXml, ".xml");

                    // ChangeExtension only swaps the last extension, so "fattura.xml.p7m" becomes
                    // "fattura.xml.xml" and needs this replace to end as "fattura.xml".
                    fileRinominato = fileRinominato.Replace(".xml.xml", ".xml");
                }

                var pathUtils = getPathUtils();

                if (string.IsNullOrEmpty(pathUtils))
                {
                    throw new Exception("getPathUtils non ha restituito un path valido");
                }

                // cms -verify extracts the signed content from DER input. -noverify skips checking
                // the signer's certificate chain, so files whose certificate can't be validated
                // are still extracted.
                string argomenti = $"cms -in \"{pNomeFileSorgenteXml}\" -inform DER -verify -noverify -out \"{fileRinominato}\"";

                string opensslPath = Path.Combine(pathUtils, "openssl.exe");
                var esitoShellEsegui = CUtility.shellEsegui(opensslPath, argomenti, true, true, false, ProcessWindowStyle.Hidden);


                // Both the tool's result and the output file's presence are required. The source
                // is deleted only when its path contains "p7m".
                if (esitoShellEsegui.IsOk && File.Exists(fileRinominato))
                {
                    nomeFileXml = fileRinominato;
                    if (File.Exists(pNomeFileSorgenteXml) && pNomeFileSorgenteXml.Contains("p7m")) File.Delete(pNomeFileSorgenteXml);
                    return CEsitoOperazione<string>.CreaEsitoOK(fileRinominato);
                }

                // The source may hold the DER as base64 text. It is decoded into a temp file and
                // retried once. Passing false stops the recursion after one level, and passing
                // fileRinominato keeps the output named after the original file rather than the
                // temp file.
                if (pProvaConversioneBase64)
                {
                    var esitoConvertBase64 = CUtility.ConvertiFileDaBase64AStringa(pNomeFileSorgenteXml);
                    if (esitoConvertBase64.IsOk && esitoConvertBase64.datoAggiuntivo != null)
                    {
                        byte[] bytesDaScrivere  = esitoConvertBase64.datoAggiuntivo as byte[];
                        string fileTmp = Path.GetTempFileName();
                        File.WriteAllBytes(fileTmp, bytesDaScrivere);
                        pNomeFileSorgenteXml= fileTmp;

                        return await convertiP7mToXml(pNomeFileSorgenteXml, fileRinominato, false);
                    }
                }
                return CEsitoOperazione<string>.CreaEsitoErrore($"Impossibile decodificare il file {pNomeFileSorgenteXml} operazione annullata", TipoErroreEnum.nonDefinito);
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in {MethodBase.GetCurrentMethod()} - {ex}", TipoErroreEnum.nonDefinito);
            }
        }

        //routine per convertire xml in html come una specie di drill-down
        private CEsitoOperazione<string> ConvertXMLtoHTML(string pNomeFileXML, string pSchemaXsl="")
        {
            string nomeFileOutput= string.Empty;

            try
            {

                var pathUtils = getPathUtils();

                if (string.IsNullOrEmpty(pathUtils))
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("Non trovato percorso utils", TipoErroreEnum.nonDefinito);
                }

                if (string.IsNullOrEmpty(pSchemaXsl))
                {
                    // Default stylesheet, used when no XSL path is passed.
                    pSchemaXsl = Path.Combine(pathUtils, "fatturaordinaria.xsl");
                }

                //se non viene trovato il file fatturaordinaria.xsl allora esce
                if (!File.Exists(pSchemaXsl))
                    return CEsitoOperazione<string>.CreaEsitoErrore("Non trovato schema per conversione da xml in html " + pSchemaXsl, TipoErroreEnum.nonDefinito);

                //cambia l'estensione del file sostituendo la .xml con la .html
                nomeFileOutput = Path.ChangeExtension(pNomeFileXML, ".html");

                XslCompiledTransform myXslTransform = new XslCompiledTransform();
                myXslTransform.Load(pSchemaXsl);
                XmlDocument doc = new XmlDocument();
                // The document is loaded only so that malformed xml fails here, before the html
                // output file is created. The null resolver keeps external resources from being
                // fetched.
                doc.XmlResolver = null;
                doc.Load(pNomeFileXML);


                StreamWriter sw = new StreamWriter(nomeFileOutput);
                // The transform reads the file again through its own reader. XmlReader's default
                // settings prohibit DTD processing.
                XmlReader xmlReader = System.Xml.XmlReader.Create(pNomeFileXML);
                myXslTransform.Transform(xmlReader, null, sw);
                xmlReader.Close();
                sw.Close();
            }

            catch(Exception e)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in {CUtility.GetFunzioneChiamante("ConvertXMLtoHTML")} - '{e}'", TipoErroreEnum.nonDefinito);
            }

            return CEsitoOperazione<string>.CreaEsitoOK(nomeFileOutput);
        }

        //routine per convertire un html in pdf
        /// <summary>
        /// converte un file html in pdf
        /// </summary>
        /// <param name="pNomeFileHtml"></param>
        /// <returns> restituisce il file pdf di output in CEsitoOperazione.datoAggiuntivo</returns>
        private CEsitoOperazione<string> ConvertHtmlToPdf(string pNomeFileHtml)
        {
            // The PDF goes beside the html under the same base name, and any existing file is
            // replaced.
            string percorsoFilePdfOutput = Path.ChangeExtension(pNomeFileHtml, ".pdf");

            try
            {
                //cancella se esiste il file pdf
                if (File.Exists(percorsoFilePdfOutput))
                {
                    File.Delete(percorsoFilePdfOutput);
                }



                // wkhtmltopdf options: 300 dpi, 15 mm bottom margin, no smart shrinking, and
                // print-media CSS rules.
                string argomenti = $"--dpi 300 -B 15 --disable-smart-shrinking --print-media-type \"{pNomeFileHtml}\" \"{ percorsoFilePdfOutput}\"";


                var pathUtils = getPathUtils();

                if (string.IsNullOrEmpty(pathUtils))
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("ConvertHtmlToPdf: non trovato percorso utils", TipoErroreEnum.nonDefinito);
                }

                string wkhtmltopdfPath = Path.Combine(pathUtils, "wkhtmltopdf.exe");
                var esitoShell = CUtility.shellEsegui(wkhtmltopdfPath, argomenti, true, true, false, ProcessWindowStyle.Hidden);
                if (!esitoShell.IsOk)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore($"Errore durante esecuzione shell: {esitoShell}", TipoErroreEnum.nonDefinito);
                }

            }
            catch (Exception e)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in {CUtility.GetFunzioneChiamante("ConvertHtmlToPdf")} - '{e}'", TipoErroreEnum.nonDefinito);
            }

            // Set only on success, so after a failure it keeps any earlier value.
            nomeFilePdf = percorsoFilePdfOutput;

            return CEsitoOperazione<string>.CreaEsitoOK(percorsoFilePdfOutput);
        }

        #endregion

    }
}
