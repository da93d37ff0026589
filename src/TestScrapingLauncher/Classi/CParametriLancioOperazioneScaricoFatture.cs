/*
 * Sends an ADE telematic tax file for the selected profile to the CRM, after checking its content
 * with the user. OttieniParametriAggiuntivi asks for the file, stores its path and the first
 * profile, then runs PreElaborazione. That step reads and parses the file and maps its supply
 * type. It copies the file to the extension the parsed data declares, extracts the condominiums
 * and matches them by fiscal code against the profile's administered ones. It then shows a review
 * dialog. Only when every step succeeds are the parameters returned. OperazioneAsync then zips the
 * file and sends it together with the licence credentials, file type and fiscal year. That data
 * travels only through the fields _percorsoFileTelematico, _tipoFileFiscale, _profilo and
 * _annoFiscale, so pre-processing has to run before the send.
 */
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Parametri per il lancio dell'operazione di scarico fatture
    /// </summary>
    public class CParametriLancioOperazioneScaricoFatture : SolteDex.Classi.CParametriLancioOperazioneBase
    {
        /// <summary>
        /// Formato da utilizzare per il salvataggio delle fatture
        /// </summary>
        public FormatoFile FormatoRisultato { get; set; }
    }

    public class CLFiscali : CLancioOperazioneBase
    {
        protected TipoFileFiscaleEnum _tipoFileFiscale;
        protected CConfigurazioneProfiloCaronte _profilo;

        /// <summary>
        /// Empty until the user picks a file, and PreElaborazione rejects it while empty.
        /// CambiaEstensione may later repoint it to a copy with a different extension, and that
        /// copy is the one that gets zipped and sent.
        /// </summary>
        protected string _percorsoFileTelematico = string.Empty;
        /// <summary>
        /// Starts at the current calendar year and is replaced by the year read from the file only
        /// after the condominium conversion has succeeded.
        /// </summary>
        protected int _annoFiscale = DateTime.Now.Year;

        public CLFiscali() : base()
        {           
        }

        /// <summary>
        /// Reads the whole file with the encoding declared by CTracciatoADE.CodificaFile. A missing
        /// file and any read error are both rethrown as one exception carrying the path and the
        /// original message, with the original kept as inner exception.
        /// </summary>
        private string LeggiFileTelematico(string percorsoFile)
        {
            try
            {
                if (!System.IO.File.Exists(percorsoFile))
                {
                    throw new System.IO.FileNotFoundException($"Il file telematico '{percorsoFile}' non esiste");
                }
                return System.IO.File.ReadAllText(percorsoFile, Fiscali.CTracciatoADE.CodificaFile);
            }
            catch (Exception ex)
            {
                throw new Exception($"Errore nella lettura del file telematico '{percorsoFile}': {ex.Message}", ex);
            }
        }

        /// <summary>
        /// On success the parsed record set is placed in datoAggiuntivo. A parse failure becomes an
        /// error sub-outcome with the parser's description, and read exceptions become an error
        /// through AssegnaEsitoDaEccezione.
        /// </summary>
        private CEsitoOperazione<Fiscali.CTracciatoADE> LetturaFileTelematico()
        {
            var esito = new CEsitoOperazione<Fiscali.CTracciatoADE>(EsitoOperazioneEnum.InProgress, "Lettura file telematico");

            try
            {
                string fileTelematicoData = LeggiFileTelematico(_percorsoFileTelematico);
                var cTracciatoADEEsito = Fiscali.CFiscali.CreaTracciatoADE(fileTelematicoData);
                if (cTracciatoADEEsito.IsErrore)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione<Fiscali.CTracciatoADE>(EsitoOperazioneEnum.Errore, cTracciatoADEEsito.Descrizione), true);
                    return esito;
                }
                esito.datoAggiuntivo = cTracciatoADEEsito.Dato;
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        /// <summary>
        /// Only four supply types are supported; any other value maps to NonDefinito, which
        /// PreElaborazione treats as an unsupported file.
        /// </summary>
        private TipoFileFiscaleEnum ConvertiTipoFileFiscale(Fiscali.TipoFornituraADE tipoFile)
        {
            return tipoFile switch
            {
                Fiscali.TipoFornituraADE.ModelloSTLP => TipoFileFiscaleEnum.mod770,
                Fiscali.TipoFornituraADE.ComunicazioneDatiFatture730 => TipoFileFiscaleEnum.Fiscale730,
                Fiscali.TipoFornituraADE.ComunicazioneDatiFattureUnico => TipoFileFiscaleEnum.FiscaleUnico,
                Fiscali.TipoFornituraADE.ComunicazioneLiquidazioniIVA => TipoFileFiscaleEnum.FiscaleIVA,
                _ => TipoFileFiscaleEnum.NonDefinito
            };
        }

        /// <summary>
        /// Builds one review row per non-null condominium in the file, skipping null entries. The
        /// list is attached to the outcome before the loop, so rows built before an exception stay
        /// in datoAggiuntivo. The _C fields hold the stored values and the _F fields hold the
        /// values read from the file. Civico_F is always empty here.
        /// </summary>
        private CEsitoOperazione<List<CCondominioDaCompletareVM>> CondominiFiscaliInCondominiCaronte(List<Fiscali.Forniture.CCondominioFiscali> pCondominiFiscale)
        {
            var esito = new CEsitoOperazione<List<CCondominioDaCompletareVM>>(EsitoOperazioneEnum.InProgress, "Conversione condomini fiscali in soggetti caronte");
            try
            {
                List<CCondominioDaCompletareVM> listaCondominiDaCompletare = new List<CCondominioDaCompletareVM>();
                esito.datoAggiuntivo = listaCondominiDaCompletare;

                foreach (var cFiscale in pCondominiFiscale)
                {
                    if (cFiscale != null)
                    {
                        // Matching trims the file's fiscal code and ignores case, so " abc " in
                        // the file matches "ABC" in the profile. When several stored condominiums
                        // share the code, the first one wins.
                        CSoggettoFiscale? soggettoCaronte = _profilo.listaCondominiAmministrati.Where(x => x.cf_piva.Equals(cFiscale.CodiceFiscale.TrimEx(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                        if (soggettoCaronte != null)
                        {
                            CCondominioDaCompletareVM condominioDaCompletare = new CCondominioDaCompletareVM()
                            {
                                Nuovo = false,
                                CodiceFiscale = soggettoCaronte.cf_piva,
                                Nome_C = soggettoCaronte.nome,
                                Nome_F = cFiscale.Denominazione.TrimEx(),
                                CodiceFiscaleRappresentante_C = soggettoCaronte.codice_fiscale_rappresentante,
                                CodiceFiscaleRappresentante_F = cFiscale.CodiceFiscaleAmministratore.TrimEx(),
                                Indirizzo_C = soggettoCaronte.indirizzo,
                                Indirizzo_F = cFiscale.Indirizzo.TrimEx(),
                                Civico_C = soggettoCaronte.civico,
                                Civico_F = "",
                                Comune_C = soggettoCaronte.comune,
                                Comune_F = cFiscale.Comune.TrimEx(),
                                CodiceCatastale_C = soggettoCaronte.codice_catastale_comune,
                                CodiceCatastale_F = cFiscale.CodiceCatastale.TrimEx(),
                                CAP_C = soggettoCaronte.cap,
                                CAP_F = cFiscale.CAP.TrimEx(),
                                Provincia_C = soggettoCaronte.provincia,
                                Provincia_F = cFiscale.Provincia.TrimEx()
                            };

                            esito.datoAggiuntivo.Add(condominioDaCompletare);                            
                        }
                        else
                        {
                            // With no stored match the row is marked new and modified, and both
                            // columns are filled from the file, so the reviewer starts from the
                            // file's data.
                            CCondominioDaCompletareVM condominioDaCompletare = new CCondominioDaCompletareVM()
                            {
                                Nuovo = true,
                                Modificato = true,
                                CodiceFiscale = cFiscale.CodiceFiscale.TrimEx(),
                                Nome_C = cFiscale.Denominazione.TrimEx(),
                                Nome_F = cFiscale.Denominazione.TrimEx(),
                                CodiceFiscaleRappresentante_C = cFiscale.CodiceFiscaleAmministratore.TrimEx(),
                                CodiceFiscaleRappresentante_F = cFiscale.CodiceFiscaleAmministratore.TrimEx(),
                                Indirizzo_C = cFiscale.Indirizzo.TrimEx(),
                                Indirizzo_F = cFiscale.Indirizzo.TrimEx(),
                                Civico_C = "",
                                Civico_F = "",
                                Comune_C = cFiscale.Comune.TrimEx(),
                                Comune_F = cFiscale.Comune.TrimEx(),
                                CodiceCatastale_C = cFiscale.CodiceCatastale.TrimEx(),
                                CodiceCatastale_F = cFiscale.CodiceCatastale.TrimEx(),
                                CAP_C = cFiscale.CAP.TrimEx(),
                                CAP_F = cFiscale.CAP.TrimEx(),
                                Provincia_C = cFiscale.Provincia.TrimEx(),
                                Provincia_F = cFiscale.Provincia.TrimEx()
                            };

                            esito.datoAggiuntivo.Add(condominioDaCompletare);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            var risultato = new CEsitoOperazione(EsitoOperazioneEnum.InProgress, "Invio file fiscale");

            try
            {
                var percorsoDefault = CUtility.GetPercorsoTemporaneo();
                // The archive goes under the temporary folder in a subfolder named after the
                // product. Its name is a fixed prefix plus a timestamp to the second and ".zip",
                // and an existing file with that name is deleted first.
                string percorso = System.IO.Path.Combine(percorsoDefault, CIstanzaScraping.nomeProdotto, "invio_file_telematico" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".zip");
                if (System.IO.File.Exists(percorso))
                {
                    System.IO.File.Delete(percorso);
                }
                var aggiungiFileAZipEsito = CUtility.AggiungiFileAArchivioZip(percorso, new string[] { _percorsoFileTelematico });
                if (aggiungiFileAZipEsito.IsErrore)
                {
                    risultato.AggiungiSottoEsito(aggiungiFileAZipEsito, true);
                    return risultato;
                }

                // Only when running from Visual Studio does the user confirm the target CRM
                // address; answering No ends the operation with an "Operazione annullata" error.
                if (CIstanzaScraping.EsecuzioneDaVisualStudio)
                {
                    if (!CUtility.CaronteMessageBox($"Si sta per inviare il file fiscale\n\n" +
                                                    $"   {percorso}\n\n" +
                                                    $"al Crm su canale {AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex}\n\n" +
                                                    $"Vuoi davvero proseguire ?", "Invio fiscali", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Operazione annullata"), true);
                        return risultato;
                    }
                }

                // The licence code and password come from the profile, while type and year are the
                // values set during pre-processing.
                var invioFileTelematicoEsito = await AppCaronte.Session.GestoreComunicazioni.InvioFileTelematico(pProfilo.codice_licenza, pProfilo.password_licenza, _tipoFileFiscale, percorso, _annoFiscale);
                if (invioFileTelematicoEsito.IsErrore)
                {
                    risultato.AggiungiSottoEsito(invioFileTelematicoEsito, true);
                    return risultato;
                }
                var risposta = invioFileTelematicoEsito.datoAggiuntivo;
                // The response's own description is preferred; when it is empty, the raw text of
                // the response is used instead.
                var descrizione = risposta!.Esito!.descrizione;
                if (string.IsNullOrEmpty(descrizione))
                {
                    descrizione = risposta!.RispostaFormatoTesto;
                }
                // A positive reply is recorded as InProgress rather than a final success. A
                // warning reply stays a warning, and every other reply becomes an error.
                if (risposta.Esito!.IsOk)
                {
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.InProgress, descrizione), true);
                }
                else if (risposta.Esito!.esito == AlteRia.EsitoOperazioneEnum.Attenzione)
                {
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Attenzione, descrizione), true);
                }
                else
                {
                    risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, descrizione), true);
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported with the calling function's name and the full
                // exception text, including its stack trace.
                risultato.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante("OperazioneAsync")}' - '{ex.ToString()}'"), true);
            }

            return risultato;
        }

        /// <summary>
        /// If the extension already matches, ignoring case (".XML" against "xml"), the path is
        /// returned unchanged. Otherwise a locked file is an error. Else the file is copied beside
        /// the original with the new extension, overwriting any existing copy, and the field is
        /// repointed to the copy while the original stays in place.
        /// </summary>
        private CEsitoOperazione<string> CambiaEstensione(string pEstensione)
        {
            var esito = new CEsitoOperazione<string>(EsitoOperazioneEnum.InProgress, "Cambia estensione file telematico");

            try
            {
                if (string.Equals(System.IO.Path.GetExtension(_percorsoFileTelematico), "." + pEstensione, StringComparison.InvariantCultureIgnoreCase))
                {
                    esito.datoAggiuntivo = _percorsoFileTelematico;
                    return esito;
                }

                if (CUtility.IsFileLocked(_percorsoFileTelematico))
                {
                    esito.AssegnaEsito(EsitoOperazioneEnum.Errore, $"Il file è in uso");
                    return esito;
                }

                var nuovoPercorso = System.IO.Path.ChangeExtension(_percorsoFileTelematico, pEstensione);
                System.IO.File.Copy(_percorsoFileTelematico, nuovoPercorso, true);
                _percorsoFileTelematico = nuovoPercorso;

                esito.datoAggiuntivo = nuovoPercorso;                                                
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        /// <summary>
        /// Each step stops at the first failure and reports it as a sub-outcome. _tipoFileFiscale
        /// and possibly _percorsoFileTelematico are already updated when a later step fails.
        /// </summary>
        private async Task<CEsitoOperazione> PreElaborazione()
        {
            var esito = new CEsitoOperazione(EsitoOperazioneEnum.InProgress, "Elaborazione file fiscale");

            try
            {                
                if (string.IsNullOrEmpty(_percorsoFileTelematico))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, TipoErroreEnum.Validazione, "Nessun file telematico selezionato"), true);
                    return esito;
                }

                var letturaFileTelematicoEsito = LetturaFileTelematico();
                if (letturaFileTelematicoEsito.IsErrore)
                {
                    esito.AggiungiSottoEsito(letturaFileTelematicoEsito, true);
                    return esito;
                }

                var tracciatoADE = letturaFileTelematicoEsito.datoAggiuntivo!;
                _tipoFileFiscale = ConvertiTipoFileFiscale(tracciatoADE.TipoFornitura);
                if (_tipoFileFiscale == TipoFileFiscaleEnum.NonDefinito)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, TipoErroreEnum.Validazione, "Questo tipo di file non è gestito"), true);
                    return esito;
                }

                var cambiaEstensioneEsito = CambiaEstensione(tracciatoADE.EstensioneFile);
                if (cambiaEstensioneEsito.IsErrore)
                {
                    esito.AggiungiSottoEsito(cambiaEstensioneEsito, true);
                    return esito;
                }

                var condominiEsito = tracciatoADE.GetCondomini();
                // Both Successo and Informazione count as a usable result; any other outcome is
                // reported as a validation error with the extractor's description.
                if (condominiEsito.Risultato != Common.GestioneErrori.EsitoOperazione.Successo && condominiEsito.Risultato != Common.GestioneErrori.EsitoOperazione.Informazione)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, TipoErroreEnum.Validazione, condominiEsito.Descrizione), true);
                    return esito;
                }

                var condomini = condominiEsito.Dato;
                if (condomini == null || condomini.Count == 0)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, TipoErroreEnum.Validazione, "Nessun condominio trovato nel file telematico"), true);
                    return esito;
                }
                var condominiCaronteEsito = CondominiFiscaliInCondominiCaronte(condomini);

                if (condominiCaronteEsito.IsErrore)
                {
                    esito.AggiungiSottoEsito(condominiCaronteEsito, true);
                    return esito;
                }

                _annoFiscale = tracciatoADE.AnnoFiscale;

                var dialog = new UcRevisioneSoggetti(formRef, TipoOperazione, this);
                // The review dialog gets the rows, the profile and the general outcome; any result
                // other than OK stops the send as incomplete data.
                var res = await dialog.MostraForm(condominiCaronteEsito.datoAggiuntivo!, _profilo, esitoGenerale);
                if (res != System.Windows.Forms.DialogResult.OK)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "Dati incompleti. L'invio del file fiscale non sarà effettuato."), true);
                    return esito;
                }
            }
            catch (Exception ex)
            {
                esito.AssegnaEsitoDaEccezione(ex);
            }

            return esito;
        }

        /// <summary>
        /// Returns null both when the user closes the parameters form and when pre-processing
        /// fails; in the second case the collected outcomes are shown to the user first.
        /// </summary>
        protected override async Task<CRispostaParametriLancio?> OttieniParametriAggiuntivi()
        {
           using var frmOpzioniFileTelematici = new UcParametriLancioFileFiscali(formRef, TipoOperazione, formRef);
            var risposta = await frmOpzioniFileTelematici.MostraForm(TipoOperazione);
            if (risposta == null)
            {
                return null;
            }

            _percorsoFileTelematico = risposta.FileTelematico;            
            // Only the first profile is used, consistent with the parameters that disable multiple
            // profiles.
            _profilo = profiliDaElaborare.FirstOrDefault()!;
            var preElaborazioneEsito = await PreElaborazione();
            esitoGenerale.AggiungiSottoEsito(preElaborazioneEsito, true);
            // The check is on the general outcome after the pre-processing result has been merged
            // into it, so an error recorded there earlier also stops the launch.
            if (esitoGenerale.IsErrore)
            {
                InterpretaRisultatoGenerale(esitoGenerale, _profilo);
                return null;
            }

            return risposta;
        }

        /// <summary>
        /// After the base handling, every outcome is shown in a list dialog.
        /// </summary>
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using var frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef);
            await frmMostraEsiti.MostraEsiti(contenutoRisposta,true,true,false);
        }

        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            // Same restrictions as the other single-profile operations, with multiple condominiums
            // also disabled.
            ParametriLancio = new CParametriLancioOperazioneFiscali()
            {
                AbilitaProfiliMultipli = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = settings.mostra_browser,
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false,
                AbilitaCondominiMultipli = false
            };
        }

        /// <summary>
        /// Demo profiles get a web page instead of the send, and returning false stops the real
        /// operation.
        /// </summary>
        override protected bool CosaFareSeDemo(CConfigurazioneProfiloCaronte pProfilo)
        {
            base.CosaFareSeDemo(pProfilo);
            CComuniStatiche.ApriUrlVideoDemo("https://www.vendor-site.example/blog/", formRef, this, TipoOperazione, pProfilo);
            return false;
        }
    }

    /// <summary>
    /// Parametri per il lancio dell'operazione di invio file fiscali
    /// </summary>
    public class CParametriLancioOperazioneFiscali : SolteDex.Classi.CParametriLancioOperazioneBase
    {
    }
}
