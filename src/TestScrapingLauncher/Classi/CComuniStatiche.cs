/*
 * Shared static helpers for the launcher's windows and startup: they find child controls, build
 * window titles, run the auto-update check and move an old JSON configuration into the database.
 * They also save settings, shut the process down, pick result icons, open news and demo pages in a
 * browser user control, and collect duplicated fiscal subjects. Most helpers read or write the
 * shared session object `AppCaronte.Session`, above all its `settings` and `tema`. For that reason
 * `MigrazioneDaVersioneJSON` fills `settings` before it calls `SalvaConfigurazione`.
 * `ControllaNuovaVersioneDisponibile` reads `tema` without a null check, so `tema` must be set
 * before that call.
 */
using AutoUpdaterDotNET;
using MelreRenDLL.Classi.Dati;
using Common.GestioneErrori;
using SolteDex.Classi;
using System.Data;
using System.Drawing;
using TMaxLabCommon;
using System.Net;
using SolteDex;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;
using Microsoft.Web.WebView2.WinForms;
using Telerik.WinControls.UI;
using TestScrapingLauncher.Classi;
using TestScrapingLauncher.Forms;
using System.Windows.Forms;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// Questa classe contiene metodi, strutture e proprietà che sicuramente
    /// Verranno utilizzati tutti nel processo di scraping
    /// Alcuni metodi potrebbero venire rigirati nel motore di scrapin
    /// </summary>
    public static class CComuniStatiche
    {
        /// <summary>
        /// Scrive il testo nel file di log del programma
        /// </summary>
        public static void ScriviLog(string pTesto)
        {
            new CLogWriter().LogWrite(pTesto);
        }

        /// <summary>
        /// Restituisce i controlli del tipo richiesto contenuti, anche a più livelli, nei controlli indicati
        /// </summary>
        public static List<T> getControlliRicorsiva<T>(Control.ControlCollection pControlli) where T : Control
        {
            // Walks the tree depth-first and adds each parent before its descendants. A matching
            // control is still searched, so matches nested inside matches are returned too. An
            // empty collection gives an empty list.
            List<T> risultato = new List<T>();
            foreach (Control controllo in pControlli)
            {
                if (controllo is T trovato) risultato.Add(trovato);
                risultato.AddRange(getControlliRicorsiva<T>(controllo.Controls));
            }
            return risultato;
        }

        /// <summary>
        /// With a theme, the title is the theme title plus Application.ProductVersion. Without one,
        /// it is nomeProdotto plus AppCaronte.Versione. The CRM base URL is appended only when the
        /// program was not started by the launcher, and the runtime suffix always comes last.
        /// </summary>
        public static void AggiornaTitoloVersioneCaronte(Form pForm)
        {
            pForm.Text = AppCaronte.Session.tema != null ? AppCaronte.Session.tema.titolo + " (Versione " + Application.ProductVersion + ")" : CIstanzaScraping.nomeProdotto + " (Versione " + AppCaronte.Versione + ")";

            if (!AppCaronte.Session.EseguitoDaLauncher)
                pForm.Text += " " + AppCaronte.Session.GestoreComunicazioni.urlBaseCrmBelteDex;

            pForm.Text += " - (.Net 8.0)";
        }

        /* per controllare se la nuova versione che è online è maggiore di quella in esecuzione */
        public static void ControllaNuovaVersioneDisponibile()
        {
            try
            {
                // The settings file is deleted before each check, so any state AutoUpdater.NET
                // stored in it on earlier runs is discarded.
                string percorsoConfigInAppData = Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "autoupdaterNet_settings.json");
                if (File.Exists(percorsoConfigInAppData))
                    File.Delete(percorsoConfigInAppData);

                AutoUpdater.AppTitle = AppCaronte.Session.tema.titolo;
                AutoUpdater.PersistenceProvider = new JsonFilePersistenceProvider(percorsoConfigInAppData);
                // Synchronous mode makes the library run the update check on the calling thread
                // instead of in the background.
                AutoUpdater.Synchronous = true;
                AutoUpdater.ShowSkipButton = false;
                AutoUpdater.ShowRemindLaterButton = false;
                string url = AppCaronte.Session.tema.url_autoupdater;
                // The other AutoUpdater properties are already set at this point; an empty update
                // URL just skips the check.
                if (string.IsNullOrEmpty(url))
                    return;
                AutoUpdater.Start(url);
                AutoUpdater.ApplicationExitEvent += AutoUpdater_ApplicationExitEvent;
            }
            catch (WebException ex)
            {
                // Only WebException is caught here; any other exception reaches the caller.
                CUtility.CaronteMessageBox($"Errore durante il controllo della nuova versione: {ex.Message}", "Attenzione",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private static void AutoUpdater_ApplicationExitEvent()
        {
            // Waits two seconds and then closes the WinForms application through Application.Exit.
            Thread.Sleep(2000);
            Application.Exit();
        }

        /// <summary>
        /// Returns eseguitoOK both when no old JSON file exists and when the user declines the
        /// conversion. Only an exception thrown during the conversion changes the result, to
        /// erroreImprevisto.
        /// </summary>
        public static CEsitoOperazione MigrazioneDaVersioneJSON()
        {
            CEsitoOperazione esitoOperazione = new CEsitoOperazione(EsitoOperazioneEnum.eseguitoOK, TipoErroreEnum.nessunErrore, "");

            if (File.Exists(AppSettings<CConfigurazione>.PercorsoFileConfigurazione))
            {
                if (CUtility.CaronteMessageBox($"Aggiornamento database di configurazione, E' stata rilevata una versione precedente del database di " +
                    $"configurazione di {CIstanzaScraping.nomeProdotto}, adesso verrà convertita nella nuova versione. " +
                    $"Si desidera procedere alla conversione dati?\n\r PS: il file di configurazione " +
                    $"precedente sarà comunque sottoposto a backup.", "Migrazione dati per versione 2.1.0.14",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    // The steps run in this order: load, save to the database, make a backup copy,
                    // then delete. The old file is deleted only after the copy succeeds. If any
                    // earlier step throws, the file is kept and the migration is offered again on
                    // the next run.
                    try
                    {
                        /* caricamento dati da vecchio file di configurazione */
                        AppCaronte.Session.settings = AppSettings<CConfigurazione>.Load();

                        /* forziamo a true l'attivazione del nuovo motore di attesa per evitare problemi di blocco applicazione durante 
                         * la migrazione dei dati */
                        AppCaronte.Session.settings.usaAttesaDOMInveceDiCompleted = true;

                        /* salviamo la configurazione caricata nel database */
                        SalvaConfigurazione();

                        /* copiamo il file di configurazione in una cartella temporanea di backup */
                        string nomeFileBackupConfigurazione = ($"configurazione_{DateTime.Now.ToString("yyyyMMddHHmmss")}.json");
                        // Backup names use a timestamp down to the second, so each migration
                        // writes a separate copy; the overwrite flag only matters within the same
                        // second.
                        string percorsoCartellaBackupConfigurazione = Path.Combine(CUtility.GetPercorsoCartellaUtenteWindows(), "OldConfig");
                        if (!Directory.Exists(percorsoCartellaBackupConfigurazione))
                            Directory.CreateDirectory(percorsoCartellaBackupConfigurazione);

                        string percorsoFileBackup = Path.Combine(percorsoCartellaBackupConfigurazione, nomeFileBackupConfigurazione);
                        File.Copy(AppSettings<CConfigurazione>.PercorsoFileConfigurazione, percorsoFileBackup, true);

                        /* eliminiamo il vecchio file di configurazione */
                        File.Delete(AppSettings<CConfigurazione>.PercorsoFileConfigurazione);
                    }
                    catch (Exception ex)
                    {
                        esitoOperazione.esito = EsitoOperazioneEnum.erroreImprevisto;
                        esitoOperazione.descrizione = $"Errore imprevisto durante {nameof(MigrazioneDaVersioneJSON)}: {ex.ToString()}";
                    }
                }
            }

            return esitoOperazione;
        }

        /// <summary>
        /// Outside debug mode the show-browser flag is always cleared before the save, so it never
        /// stays set in the database.
        /// </summary>
        public static void SalvaConfigurazione()
        {
            /* se non siamo in modalità debug allora cancelliamo sempre il flag del mostra browser */
            if (!CIstanzaScraping.modalitaDebug)
                AppCaronte.Session.settings.mostra_browser = false;

            CLiteDB.SalvaConfigurazioneNelDB(AppCaronte.Session.settings);
        }

        public static void TerminaApplicazioneEThreads(CancellationTokenSource pCancellationTokenSource)
        {
            // The token is cancelled and the closing flag set before the process ends.
            // Environment.Exit ends the process with the current Environment.ExitCode.
            pCancellationTokenSource?.Cancel();
            CIstanzaScraping.applicazioneInChiusura = true;
            Environment.Exit(Environment.ExitCode);
        }

        public async static Task<CEsitoOperazione> RichiediAttivazioneServiziTramiteOrdine(FrmIniziale pFormPrincipale, object pPadre, CConfigurazioneProfiloCaronte pProfilo, OperazioniDisponibiliEnum pOperazione, bool pForzaRichiesta = false, List<CSoggettoFiscale> pSoggettiFiscali = null)
        {
            // The returned outcome is the default-constructed one. The purchase call's own result
            // is not read. The profile overload is used when a profile is passed, and the
            // operation-only overload otherwise.
            CEsitoOperazione esitoGenerale = new CEsitoOperazione();

            if (pProfilo != null)
                await pFormPrincipale.AcquistaOperazioni(pProfilo, pOperazione);
            else
                await pFormPrincipale.AcquistaOperazioni(pOperazione);

            return esitoGenerale;
        }

        public static Image getIconaDaEsitoSoggetto(CEsitoSoggetto pEsitoSoggetto, int pLarghezza = 16, int pAltezza = 16)
        {

            // Every call builds a new bitmap, scaled to the requested size (16x16 by default), and
            // the caller owns it. nonEseguito and any value not listed here give no icon.
            switch (pEsitoSoggetto.esito)
            {
                case EsitoOperazioneEnum.nonEseguito:
                    return null;
                case EsitoOperazioneEnum.eseguitoOK:
                    return new Bitmap(Properties.Resources.icons8_ok_30, new Size(pLarghezza, pAltezza));
                case EsitoOperazioneEnum.conAvvisi:
                    return new Bitmap(Properties.Resources.icons8_warning_64, new Size(pLarghezza, pAltezza));
                case EsitoOperazioneEnum.conErrori:
                    return new Bitmap(Properties.Resources.icons8_error_32, new Size(pLarghezza, pAltezza));
            }

            return null;
        }

        public static async void ApriUrlVideoDemo(string pUrl, FrmIniziale pFormPrincipale, object pFormPadre, OperazioniDisponibiliEnum pOperazione, CConfigurazioneProfiloCaronte pProfilo)
        {
            // A new browser control is always created here, with ordering enabled. It is disposed
            // once MostraForm completes.
            using (UcBrowser notizie = new UcBrowser(pFormPrincipale, OperazioniDisponibiliEnum.nonDefinito, pFormPadre))
            {
                notizie.AttivaOrdine = true;
                await notizie.MostraForm(pUrl, pProfilo, pOperazione);
            }
        }

        public static async void ApriUrlNotizia(string pUrl, FrmIniziale pFormPrincipale, object pFormPadre)
        {
            // The console keeps at most one news browser in use. If one is already open, it is
            // reused and sent to the new URL with ordering turned off; otherwise a temporary one
            // is created and disposed.
            UcBrowser notizie = null;
            /* controlla se esiste già questa tipologia di user control nella console se non arriva alla form apri uno user control, altrimenti aggiorna lo user control esistente*/
            if (!pFormPrincipale.GestoreUserControl.IsOpened(typeof(UcBrowser)))
            {
                using (notizie = new UcBrowser(pFormPrincipale, OperazioniDisponibiliEnum.nonDefinito, pFormPadre))
                {
                    notizie.AttivaOrdine = false;
                    await notizie.MostraForm(pUrl, null, OperazioniDisponibiliEnum.nonDefinito);
                }
            }
            else
            {
                notizie = pFormPrincipale.GestoreUserControl.GetUcBaseFromType<UcBrowser>().FirstOrDefault();
                notizie.AttivaOrdine = false;
                notizie.GestoreBrowser.NavigaVersoPagina(pUrl);
            }
        }

        public static List<CSoggettoFiscale> TrovaDuplicati()
        {
            // Duplicates are looked for only within each profile's own list, not across profiles.
            List<CSoggettoFiscale> clienti = new List<CSoggettoFiscale>();
            foreach (var profilo in AppCaronte.Session.settings.lstProfili)
            {
                // An entry counts as a duplicate when another entry in the same profile has the
                // same cf_piva. Each such entry is visited.
                foreach (var duplicato in profilo.listaCondominiAmministrati.Where(x => profilo.listaCondominiAmministrati.Count(y => y.cf_piva == x.cf_piva) > 1).ToList())
                {
                    // Sorts the cf_piva group by last CRM send time, newest first, and takes the
                    // second entry. With entries sent at 10:00 and 09:00, the 09:00 one is added.
                    // This happens once for each visited member of the group.
                    var primo = profilo.listaCondominiAmministrati.Where(x => x.cf_piva == duplicato.cf_piva).OrderByDescending(x => x.dataora_ultimo_invio_crm).Skip(1).FirstOrDefault();
                    if (primo != null)
                        clienti.Add(primo);
                }
            }
            return clienti;
        }
    }
}
