/*
 * Collects DURC requests from a REST API and from a CSV file the user picks, runs the browser
 * scraping for all of them, then delivers the results. OperazioneAsync drives the sequence: it
 * checks that one specific profile is among those to process, fetches the API list and then the
 * CSV list, merges them, and asks for the pause between requests. It then hands everything to
 * CGestoreDurcDaInail. API items are reported back through the same API helper, while CSV items
 * are copied into a timestamped folder with a rewritten copy of the CSV built from the lines kept
 * in _csvLines.
 */
using static TestScrapingLauncher.Classi.AppCaronte;
using SolteDex;
using SolteDex.Classi;
using TestScrapingLauncher;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Controlli;
using TestScrapingLauncher.Classi.API;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Classe che gestisce il lancio dell'operazione di download dei DURC.
    /// </summary>
    public class CLDurcDaInail : CLancioOperazioneBase
    {
        /// <summary>
        /// Fetches the pending requests from the API and tags each one with the Api origin, so that
        /// later steps can tell them apart from CSV rows; a null result from the helper is passed
        /// through unchanged, and OperazioneAsync reads it as a failed fetch.
        /// </summary>
        async Task<List<CApiDurcElencoPraticheResponse>?> GetListaRichiesteDaApi()
        {
            var apiHelper = new CRestApiHelperDurc();
            var r = await apiHelper.GetElencoPratiche(cancellationTokenSource.Token);

            if(r != null)
                foreach(var a in r)
                    a.origine = OrigineRichiestaDurcEnum.Api;

            return r;
        }

        /// <summary>
        /// Name and raw lines of the CSV last read; the end of OperazioneAsync writes the updated
        /// lines back under this same file name.
        /// </summary>
        string? _csvFileName = "";
        string[]? _csvLines;

        /// <summary>
        /// Asks the user for a CSV file and turns each line into one request, keeping only the
        /// first '$'-separated field as cf and skipping lines with fewer than two fields. For
        /// example "ABC$x" yields a request with cf "ABC", while "ABC" alone is ignored. Returns
        /// null after an exception, which the caller treats as an error.
        /// </summary>
        async Task< List<CApiDurcElencoPraticheResponse>?> GetListaRichiesteDaCsv()
        {
            try
            {
                // Awaiting this delay is the only asynchronous step here; the dialog and the file
                // read after it run synchronously.
                await Task.Delay(10);

                var openFileDialog = new OpenFileDialog
                {
                    Filter = "CSV files|*.csv",
                    Title = "Seleziona il file CSV con le richieste DURC"
                };

                openFileDialog.ShowDialog();
                string? filePath = openFileDialog.FileName;

                // An empty FileName gives an empty list rather than null, so the caller goes on
                // without asking for confirmation.
                if (string.IsNullOrEmpty(filePath))
                    return new List<CApiDurcElencoPraticheResponse>();

                _csvFileName = Path.GetFileName(filePath);
                // The later rewrite starts from these lines as read, including the ones skipped
                // below.
                _csvLines = File.ReadAllLines(filePath);


                var ret_ = new List<CApiDurcElencoPraticheResponse>();

                foreach( var l in _csvLines)
                {
                    var parts = l.Split('$');

                    if (parts.Length < 2)
                        continue;

                    // Each accepted row counts as exactly one request and is tagged with the Csv
                    // origin.
                    ret_.Add(new CApiDurcElencoPraticheResponse
                    {
                        cf = parts[0],
                        numero_richieste = 1,
                        origine = OrigineRichiestaDurcEnum.Csv
                    });
                }

                return ret_;
            }
            catch (Exception exc)
            {
                Logga($"Errore durante la richiesta delle pratiche DURC da CSV: {exc}", Color.Red);
            }

            return null;
        }

        /// <summary>
        /// Rimuovi il codice fiscale dalle righe del CSV
        /// </summary>
        string[] Rimuovi(string[] origine, string cf)
        {
            // Copies the lines, leaving out those whose first '$' field equals cf and any line
            // with fewer than four fields. With cf "A", the lines "A$1$2$3", "B$1$2$3" and "C$1"
            // become just "B$1$2$3".
            List<string> ret = new List<string>();
                
            foreach (var l in origine)
            {
                var parts = l.Split('$');

                if (parts.Length < 4)
                    continue;

                if (parts[0] == cf)
                    continue;

                ret.Add(l);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Sets the fourth field to "f" on each line whose first field equals cf and keeps other
        /// lines unchanged; as in Rimuovi, lines with fewer than four fields are dropped. With cf
        /// "A", "A$1$2$t" becomes "A$1$2$f".
        /// </summary>
        string[] SegnaComeNonTrovato(string[] origine, string cf)
        {
            List<string> ret = new List<string>();
                
            foreach (var l in origine)
            {
                var parts = l.Split('$');

                if (parts.Length < 4)
                    continue;

                if (parts[0] != cf)
                {
                    ret.Add(l);
                    continue;
                }

                parts[3] = "f";
                ret.Add(string.Join("$", parts));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Operazione asincrona vera e propria
        /// </summary>
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti,
                                                                        CConfigurazioneProfiloCaronte pProfilo)
        {
            var risultato = new CEsitoOperazione();

            formRef.InizializzaProgressoElaborazione(this);

            // Continues only if one of the profiles to process has this licence code and a secret
            // equal to the decoded constant; that profile is also used later to locate the output
            // folder for CSV results.
            var profiloCalnezo = profiliDaElaborare.FirstOrDefault(p => p.codice_licenza == "000640" && p.codiceSegreto == CUtility.Base64Decode(CDefaultUserData.COD_SEG));

            if (profiloCalnezo == null)
            {
                risultato.descrizione = "Operazione disponibile solo per nostro Caf!";
                risultato.esito = EsitoOperazioneEnum.Errore;

                return risultato;
            }

            #region Ottieni le richieste DURC

            var listaDaApi = await GetListaRichiesteDaApi();

            // If the API fetch fails, the user can choose to go on with CSV requests only;
            // refusing ends the operation with an error.
            if (listaDaApi == null)
            {
                if (!CUtility.CaronteMessageBox("Errore durante il prelievo delle pratiche DURC da API, vuoi comunque procedere?",
                                                "Attenzione", 
                                                MessageBoxButtons.YesNo,
                                                MessageBoxIcon.Warning))
                {
                    risultato.esito = EsitoOperazioneEnum.Errore;
                    risultato.descrizione = "Errore durante la richiesta delle pratiche DURC da API";

                    return risultato;
                }
            }

            // The CSV file is requested even when the API returned requests, so both sources can
            // be processed in one run.
            var listaDaCsv = await GetListaRichiesteDaCsv();

            if (listaDaCsv == null)
            {
                if (!CUtility.CaronteMessageBox("Errore durante la richiesta delle pratiche DURC da CSV, vuoi comunque procedere?",
                                                "Attenzione",
                                                MessageBoxButtons.YesNo,
                                                MessageBoxIcon.Warning))
                {
                    risultato.esito = EsitoOperazioneEnum.Errore;
                    risultato.descrizione = "Errore durante la richiesta delle pratiche DURC da CSV";

                    return risultato;
                }
            }

            var elencoPraticheDaElaborare = new List<CApiDurcElencoPraticheResponse>();

            if (listaDaApi != null)
                elencoPraticheDaElaborare.AddRange(listaDaApi);

            if (listaDaCsv != null)
                elencoPraticheDaElaborare.AddRange(listaDaCsv);

            // Reaching here with an empty list, whether both sources were empty or failed and the
            // user went on, ends with a warning instead of an error.
            if (elencoPraticheDaElaborare.Count == 0)
            {
                risultato.esito = EsitoOperazioneEnum.Avviso;
                risultato.descrizione = "Nessuna pratica DURC da elaborare";
                return risultato;
            }

            var val = CPrompt.ShowDialog($"({elencoPraticheDaElaborare.Count} richieste.) Inserisci il valore in secondi tra una richiesta e l'altra:", 
                                         "Intevallo in secondi", 
                                         "1");

            // The prompt value is read as whole seconds and converted to milliseconds. "3" gives
            // 3000, while an unparsable value, or the empty string returned when the prompt is
            // closed, falls back to 1000.
            int intervallo = 1000;

            if (!int.TryParse(val, out intervallo))
                intervallo = 1000;
            else
                intervallo *= 1000;

            #endregion

            #region Scraping puro

            // Runs under the Visual Studio debugger handle at most the first ten requests, and
            // they also skip the delivery to the API below.
            if (AppCaronte.Session.EseguitoInDebugVisualStudio)
                elencoPraticheDaElaborare = elencoPraticheDaElaborare.Take(10).ToList();

            //Esegue il gecoScraping lanciando l'operazione vera e propria
            var gestore = new CGestoreDurcDaInail(formRef.FinestraBrowser);

            // Besides the overall result, the manager fills ElaboratiPerApi and ElaboratiPerCsv,
            // which the next two regions read; intervallo is passed as the pause between requests.
            risultato = await gestore.EffettuaVerifica(pCredenzialiCorrenti.pUserName,
                                                       pCredenzialiCorrenti.pPassword,
                                                       pCredenzialiCorrenti.pCodPin,
                                                       pCredenzialiCorrenti.pCodiceSegreto,
                                                       elencoPraticheDaElaborare,
                                                       cancellationTokenSource.Token,
                                                       pProfilo.codice_licenza,
                                                       pProfilo.password_licenza,
                                                       ParametriLancio.AbilitaControlloServiziNeiGestori,
                                                       ParametriLancio.MostraBrowser,
                                                       progress,
                                                       intervallo).ConfigureAwait(false);

            #endregion

            #region Consegna pdf

            // Each API item is reported either as having no DURC or by uploading its downloaded
            // PDF; an item with a DURC but a failed download or a missing file is sent nowhere. A
            // failed call is added as an error for that subject and the loop continues.
            if (!AppCaronte.Session.EseguitoInDebugVisualStudio && gestore.ElaboratiPerApi != null && gestore.ElaboratiPerApi.Count > 0)
            {
                var apiHelper = new CRestApiHelperDurc();

                foreach (var durc in gestore.ElaboratiPerApi)
                {
                    bool esito = false;
                    string msgErrore = "";

                    if (!durc.durc_disponibile)
                    {
                        (esito, msgErrore) = await apiHelper.DurcNonPresente(durc.cf, cancellationTokenSource.Token);

                        if (!esito)
                        {
                            risultato.AggiungiEsitoSoggetto(durc.cf,
                                                            EsitoOperazioneEnum.Errore,
                                                            TipoErroreEnum.None,
                                                            msgErrore);
                        }
                    }
                    else if (durc.durc_disponibile && 
                             !durc.erroriNelDownloadPdf && 
                             !string.IsNullOrEmpty(durc.linkFileDurc) && 
                             File.Exists(durc.linkFileDurc))
                    {
                        (esito, msgErrore) = await apiHelper.UploadDurc(durc.linkFileDurc, cancellationTokenSource.Token);

                        if (!esito)
                        {
                            risultato.AggiungiEsitoSoggetto(durc.cf,
                                                            EsitoOperazioneEnum.Errore,
                                                            TipoErroreEnum.None,
                                                            msgErrore);
                        }
                    }
                }
            }
            #endregion

            #region Elaborati da csv

            if(gestore.ElaboratiPerCsv != null && gestore.ElaboratiPerCsv.Count > 0)
            {
                // A new folder is named with the local time formatted as yyyyMMddHHmmss, so each
                // run gets its own folder down to the second.
                var percorso = Path.Combine(OttieniPercorsoCartella(profiloCalnezo, true), "DurcDaCsv_" + DateTime.Now.ToString("yyyyMMddHHmmss"));

                Directory.CreateDirectory(percorso);

                // The lines are rewritten once per item: rows without a downloaded file are
                // marked, and rows with one are removed after their PDF is copied into the folder.
                // What is left is saved under the original CSV name.
                var rimanenti = _csvLines;

                foreach (var c in gestore.ElaboratiPerCsv)
                {
                    if (string.IsNullOrEmpty(c.linkFileDurc))
                        rimanenti = SegnaComeNonTrovato(rimanenti, c.cf);
                    else
                    {
                        rimanenti = Rimuovi(rimanenti, c.cf);

                        var percorso_ = Path.Combine(percorso, Path.GetFileName(c.linkFileDurc));
                        File.Copy(c.linkFileDurc, percorso_);
                    }
                }
                
                using(var sw = new StreamWriter(Path.Combine(percorso, _csvFileName)))
                {
                    foreach (var l in rimanenti)
                        sw.WriteLine(l);
                }

                CUtility.ApriCartellaExploraRisorse(percorso);
            }
            #endregion

            return risultato;
        }


        /// <summary>
        /// After the base handling, the per-subject outcomes are shown in a list control, which is
        /// disposed once MostraEsiti completes.
        /// </summary>
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta, CConfigurazioneProfiloCaronte profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using (var frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta,
                                                 false,
                                                 false,
                                                 false);
            }
        }

        /// <summary>
        /// Impostazioni parametri di lancio di default relativi alla classe specfifica. 
        /// Sovrascrivere e modificare i parametri specifici.
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            //Istanzia i parametri di default
            base.IstanziaParametriDefault();

            // Only one profile, an asynchronous launch, a visible browser and no Ade credentials;
            // the profile check in OperazioneAsync relies on the profiles chosen for the launch.
            CParametriLancioOperazioneDurcDaInail parametri = new CParametriLancioOperazioneDurcDaInail();

            parametri.AbilitaProfiliMultipli = false;
            parametri.AbilitaControlloServiziNeiGestori = false;
            parametri.ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona;
            parametri.MostraBrowser = true;
            parametri.AbilitaSceltaCondomini = false;
            parametri.RichiedeCredenzialiAde = false;

            ParametriLancio = parametri;
        }
    }
}
