/*
 * Converts an XML file, possibly wrapped in a signed PKCS#7 (.p7m) envelope or stored as Base64,
 * into a PDF through three stages driven by ConvertXMLtoPdf. convertiP7mToXml extracts or keeps
 * the XML, ConvertXMLtoHTML applies an XSLT stylesheet, and ConvertHtmlToPdf renders the HTML with
 * wkhtmltopdf.exe. The stylesheet, openssl.exe and wkhtmltopdf.exe are all looked up in the Utils
 * folder beside the running assembly, which getPathUtils resolves. Each stage returns a
 * CEsitoOperazione<string> whose datoAggiuntivo is the path the next stage reads, and the chain
 * stops at the first failed stage. Intermediate files share the input's base name and differ only
 * by extension, and the nomeFileXml and nomeFilePdf properties record the last produced paths.
 */
using SolteDex.Classi; // Assicuriamoci che la classe CUtility e la classe CEsitoOperazione siano visibili
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Xsl;


namespace SolteDex.Classi
{
    public class CConvertitoreFileFattura
    {
        /// <summary>
        /// Set by convertiP7mToXml to the XML path it produced or kept; stays empty until that
        /// method succeeds.
        /// </summary>
        public string nomeFileXml { get; set; } = "";
        /// <summary>
        /// Set by ConvertHtmlToPdf only on its success path, after the external renderer reports
        /// success.
        /// </summary>
        public string nomeFilePdf { get; set; } = "";

        public CConvertitoreFileFattura()
        {
        }



        /// <summary>
        /// Each stage is fed the path returned by the previous one, and an exception anywhere comes
        /// back as an error result rather than being thrown. The first stage may rename the source
        /// file, or delete it if its path contains "p7m", so callers shouldn't expect pNomeFileXML
        /// to exist afterwards.
        /// </summary>
        public async Task<CEsitoOperazione<string>> ConvertXMLtoPdf(string pNomeFileXML)
        {
            string percorsoFilePdfOutput = string.Empty;
            try
            {
                string percorsoHtmlOutput = string.Empty;
                //converto da p7m a xml se necessario
                CEsitoOperazione<string> esitoConvertiP7mToXml = await convertiP7mToXml(pNomeFileXML, "",true,true);
                // The two true flags keep an input that is already XML without running openssl,
                // and allow a Base64-decoding retry when openssl fails.
                if (esitoConvertiP7mToXml.IsErrore)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("errore nella conversione da p7m a xml");
                }
                // From here on the XML path is the extracted or renamed file, e.g. fattura.xml.p7m
                // becomes fattura.xml.
                pNomeFileXML = esitoConvertiP7mToXml.datoAggiuntivo;

                //converto da xml a html con il foglio di stile (fatturaordinaria.xsl)
                CEsitoOperazione<string> esitoConvertiHtml = ConvertXMLtoHTML(pNomeFileXML);
                if (esitoConvertiHtml.esito != EsitoOperazioneEnum.ok)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("errore nella conversione da xml in html:" + esitoConvertiHtml.descrizione);
                }
                // The HTML file lies beside the XML, e.g. fattura.xml gives fattura.html.
                percorsoHtmlOutput = esitoConvertiHtml.datoAggiuntivo;
                if (string.IsNullOrEmpty(percorsoHtmlOutput))
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("Non trovato percorso html output");
                }

                // For fattura.xml this is fattura.pdf, the same path ConvertHtmlToPdf derives from
                // fattura.html, so any earlier PDF with that name is removed before rendering.
                string fileTmpPdf = Path.ChangeExtension(pNomeFileXML, ".pdf");
                if (File.Exists(fileTmpPdf))
                {
                    File.Delete(fileTmpPdf);
                }
                CEsitoOperazione<string> esitoConvertiPdf = ConvertHtmlToPdf(percorsoHtmlOutput);

                if (!esitoConvertiPdf.IsOk)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("errore nella conversione da html a pdf");
                }

                percorsoFilePdfOutput = esitoConvertiPdf.datoAggiuntivo;

                // cancelliamo il file HTML temporaneo
                if (File.Exists(percorsoHtmlOutput))
                {
                    // The intermediate HTML is removed only after the PDF stage succeeded; on any
                    // earlier return it stays on disk.
                    File.Delete(percorsoHtmlOutput);
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore($"Errore imprevisto in {CUtility.GetFunzioneChiamante("ConvertXMLtoPdf")} - '{ex}'");
            }

            // On success the result carries the PDF path; percorsoFilePdfOutput stays empty only
            // if an error result was already returned.
            return CEsitoOperazione<string>.CreaEsitoOK(percorsoFilePdfOutput);

        }


        // Restituisce il path valido della cartella di utils xsl e programmi esterni
        private string getPathUtils()
        {
            // Returns an empty string if resolving the assembly location throws, and every caller
            // in this class checks for an empty value before using it.
            string pathUtils = string.Empty;
            try
            {
                pathUtils = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                pathUtils = Path.Combine(pathUtils, "Utils");
            }
            catch (Exception)
            {
            }
            return pathUtils;
        }




        /// <summary>
        /// Produces an XML file from pNomeFileSorgenteXml by one of three routes: keeping it when
        /// it is already XML, extracting the signed content with openssl, or Base64-decoding it and
        /// running this method again on the decoded bytes. On success nomeFileXml and the result
        /// both hold the target path; an empty pNomeFileDestinazioneXml means the target is derived
        /// from the source name.
        /// </summary>
        public async Task<CEsitoOperazione<string>> convertiP7mToXml(
            string pNomeFileSorgenteXml,
            string pNomeFileDestinazioneXml,
            bool pProvaConversioneBase64, 
            bool pNonConvertireP7MSeContenutoXml
        )
        {
            string fileRinominato = pNomeFileDestinazioneXml;
            try
            {
                // Determina il nome di destinazione (se non specificato esplicitamente)
                if (string.IsNullOrEmpty(pNomeFileDestinazioneXml))
                {
                    fileRinominato = Path.ChangeExtension(pNomeFileSorgenteXml, ".xml");
                    // Examples: fattura.p7m gives fattura.xml, while fattura.xml.p7m first becomes
                    // fattura.xml.xml and the Replace shortens it to fattura.xml.
                    fileRinominato = fileRinominato.Replace(".xml.xml", ".xml");
                }

                //se non convertire se file  sorgente già XML
                if (pNonConvertireP7MSeContenutoXml)
                {
                    // A source already recognised as XML skips openssl and is moved to the target
                    // name instead.
                    if (CUtility.IsXmlFile(pNomeFileSorgenteXml))
                    {
                        // Se il file e' gia' XML restituisco lo stesso file
                        // rinominandolo con il nome previsto (fileRinominato)
                        if (!string.Equals(pNomeFileSorgenteXml, fileRinominato, StringComparison.OrdinalIgnoreCase))
                        {
                            // An existing target file is replaced; because the comparison ignores
                            // case, a name that differs only in case counts as the same file and
                            // is not moved.
                            if (File.Exists(fileRinominato)) File.Delete(fileRinominato);
                            File.Move(pNomeFileSorgenteXml, fileRinominato);
                        }
                        nomeFileXml = fileRinominato;
                        return CEsitoOperazione<string>.CreaEsitoOK(fileRinominato);
                    }
                }

                // estraggo l'XML con openssl
                string pathUtils = getPathUtils();
                if (string.IsNullOrEmpty(pathUtils))
                {
                    // Thrown only to reach the catch below, which turns it into an error result.
                    throw new Exception($"{nameof(getPathUtils)} non ha restituito un path valido");
                }
                // openssl cms reads the DER-encoded envelope, -verify with -noverify checks the
                // signature structure without validating the signer certificate chain, and -out
                // writes the embedded content to the target path.
                string argomenti = "cms -in \"" + pNomeFileSorgenteXml + "\" -inform DER -verify -noverify -out \"" + fileRinominato + "\"";

                string opensslPath = Path.Combine(pathUtils, "openssl.exe");
                CEsitoOperazione esitoShellEsegui = CUtility.shellEsegui(
                    opensslPath,
                    argomenti,
                    true,
                    true,
                    false,
                    ProcessWindowStyle.Hidden
                );

                // The extraction counts as done only if the shell call reports success and the
                // output file actually exists.
                if (esitoShellEsegui.IsOk && File.Exists(fileRinominato))
                {
                    // The source is deleted only when its path contains lowercase "p7m"; other
                    // inputs are left in place.
                    nomeFileXml = fileRinominato;

                    // elimino il file p7m sorgente se tutto andato bene e se sono sicuro sia un P7M. La lasciamo se era un XML
                    if (File.Exists(pNomeFileSorgenteXml) && pNomeFileSorgenteXml.Contains("p7m")) File.Delete(pNomeFileSorgenteXml);
                    return CEsitoOperazione<string>.CreaEsitoOK(fileRinominato);
                }
                else
                {
                    // Reached when openssl fails or leaves no output; without the Base64 flag the
                    // method falls through to the error result below.
                    if (pProvaConversioneBase64)
                    {
                        // Se openssl non e' riuscito, proviamo l'alternativa (Base64)
                        CEsitoOperazione esitoConvertBase64 = CUtility.ConvertiFileDaBase64AStringa(pNomeFileSorgenteXml);
                        if (esitoConvertBase64.IsOk && esitoConvertBase64.datoAggiuntivo != null)
                        {
                            // If datoAggiuntivo isn't a byte array the cast yields null,
                            // WriteAllBytes then throws, and the catch turns that into an error
                            // result.
                            byte[] bytesDaScrivere = esitoConvertBase64.datoAggiuntivo as byte[];

                            // Salviamo i bytes decodificati in un nuovo file temporaneo
                            string fileTmp = Path.GetTempFileName();
                            // GetTempFileName creates an empty file and returns its path; the
                            // decoded bytes overwrite it.
                            File.WriteAllBytes(fileTmp, bytesDaScrivere);

                            // Ora impostiamo questo file come "sorgente" e rifacciamo la stessa logica p7m→xml con openssl
                            // Operiamo in modo "ricorsivo" - una seconda chiamata con la nuova sorgente.
                            pNomeFileSorgenteXml = fileTmp;
                            // Passing false for the Base64 flag limits the retry to a single
                            // level, and true for the XML check lets decoded content that is
                            // already XML be moved straight to the target name.
                            return await convertiP7mToXml(
                                pNomeFileSorgenteXml,
                                fileRinominato, 
                                false, 
                                true
                            );
                        }
                    }
                }
                // Reached when openssl failed and either the Base64 fallback was off or decoding
                // did not succeed.
                return CEsitoOperazione<string>.CreaEsitoErrore(
                    "Impossibile decodificare il file " + pNomeFileSorgenteXml +
                    " operazione annullata"
                );
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore(
                    $"Errore imprevisto in {MethodBase.GetCurrentMethod()} - {ex}"
                );
            }
        }
        // dato un file XML restituisce il path del file convertito in HTML utilizzando file XSLT
        private CEsitoOperazione<string> ConvertXMLtoHTML(string pNomeFileXML, string pSchemaXsl="")
        {
            // Uses fatturaordinaria.xsl from the Utils folder unless pSchemaXsl names another
            // stylesheet; any load or transform exception becomes an error result, and the HTML
            // path is returned only on success.
            string nomeFileOutputHtml = string.Empty;

            try
            {
                string pathUtils = getPathUtils();
                if (string.IsNullOrEmpty(pathUtils))
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore(
                        "Non trovato percorso utils"
                    );
                }

                // File XSLT per la conversione
                if (string.IsNullOrEmpty(pSchemaXsl))
                {
                    pSchemaXsl = Path.Combine(pathUtils, "fatturaordinaria.xsl");
                }
                if (!File.Exists(pSchemaXsl)) return CEsitoOperazione<string>.CreaEsitoErrore("Non trovato schema per conversione da xml in html " + pSchemaXsl);

                // Nome del file HTML di output
                nomeFileOutputHtml = Path.ChangeExtension(pNomeFileXML, ".html");

                // Eseguiamo la trasformazione
                var xslt = new XslCompiledTransform();
                // Compiling the stylesheet happens before the XML is touched, so a broken
                // stylesheet fails without creating an HTML file.
                xslt.Load(pSchemaXsl);

                // Per sicurezza controlliamo che il file XML sia ben formato
                var xmlDoc = new System.Xml.XmlDocument();
                // Parsing into XmlDocument throws on malformed XML before the StreamWriter is
                // opened, so a bad source leaves no partial HTML behind.
                xmlDoc.Load(pNomeFileXML);

                // Esecuzione della trasformazione e scrittura su file
                using (var writer =new StreamWriter(nomeFileOutputHtml))
                {
                    // The XML is read a second time through an XmlReader for the transform, and
                    // the StreamWriter overwrites any existing HTML file.
                    using (var xmlReader = System.Xml.XmlReader.Create(pNomeFileXML))
                    {
                        // The null argument list means the stylesheet receives no external
                        // parameters.
                        xslt.Transform(xmlReader, null, writer);
                    }
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore(
                    $"Errore imprevisto in {CUtility.GetFunzioneChiamante("ConvertXMLtoHTML")} - '{ex}'"
                );
            }
            return CEsitoOperazione<string>.CreaEsitoOK(nomeFileOutputHtml);
        }

        // dato un file HTML restituisce il path del file convertito in PDF
        private CEsitoOperazione<string> ConvertHtmlToPdf(string pNomeFileHtml)
        {
            // The PDF lies beside the HTML with a .pdf extension, and any existing file at that
            // path is deleted before wkhtmltopdf runs.
            string nomeFilePdfOutput = Path.ChangeExtension(pNomeFileHtml, ".pdf");

            try
            {
                if (File.Exists(nomeFilePdfOutput))
                {
                    File.Delete(nomeFilePdfOutput);
                }

                // Costruzione della linea di comando per wkhtmltopdf
                string argomenti = $"--dpi 300 -B 15 --disable-smart-shrinking --print-media-type \"{pNomeFileHtml}\" \"{nomeFilePdfOutput}\"";

                // The wkhtmltopdf arguments built above render at 300 dpi with a 15 mm bottom
                // margin, turn off smart shrinking and apply the page's print CSS.
                string pathUtils = getPathUtils();
                if (string.IsNullOrEmpty(pathUtils))
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore("ConvertHtmlToPdf: non trovato percorso utils");
                }
                string wkhtmltopdfPath = Path.Combine(pathUtils, "wkhtmltopdf.exe");
                CEsitoOperazione esitoShell = CUtility.shellEsegui(
                    wkhtmltopdfPath,
                    argomenti,
                    true,
                    true,
                    false,
                    ProcessWindowStyle.Hidden
                );

                // The stage's outcome depends on what shellEsegui reports; the message embeds that
                // result's ToString text.
                if (!esitoShell.IsOk)
                {
                    return CEsitoOperazione<string>.CreaEsitoErrore(
                        $"Errore durante esecuzione shell: {esitoShell}"
                    );
                }
            }
            catch (Exception ex)
            {
                return CEsitoOperazione<string>.CreaEsitoErrore(
                    $"Errore imprevisto in {CUtility.GetFunzioneChiamante("ConvertHtmlToPdf")} - '{ex}'"
                );
            }

            // Assegniamo il nome del file PDF generato alla nostra proprietà
            nomeFilePdf = nomeFilePdfOutput;

            // nomeFilePdf is updated only on this path, so an error leaves the previous value
            // untouched.
            return CEsitoOperazione<string>.CreaEsitoOK(nomeFilePdfOutput);
        }

    }
}
