/*
 * Converts a 770 file chosen by the user into CSV. It runs only when one of the selected profiles
 * has a specific licence code and the matching decoded secret code. It then asks for the input
 * file, hands it to C770Parser, logs the parsed data as JSON, converts it to CSV text and lets the
 * user save the result and optionally open it. Parse must run before DatiCsv and ToCSV are read,
 * since both work on the parser's state. A parsing failure, a conversion failure or an empty
 * output returns at once with a message box; only a failed save reaches the final result through
 * errori.
 */
using SolteDex;
using SolteDex.Classi;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TestScrapingLauncher.Classi
{
    public class CL770toCsv : CLancioOperazioneBase
    {
        protected override async Task<CEsitoOperazione> OperazioneAsync(CCredenzialiCorrenti pCredenzialiCorrenti, CConfigurazioneProfiloCaronte pProfilo)
        {
            CEsitoOperazione risultato = new CEsitoOperazione();
            Boolean errori = false;
            formRef.InizializzaProgressoElaborazione(this);

            //verifica che la licenza sia del caf
            if (profiliDaElaborare.FirstOrDefault(p => p.codice_licenza == "000640" && p.codiceSegreto == CUtility.Base64Decode(CDefaultUserData.COD_SEG)) == null)
            {
                risultato.descrizione = "Operazione disponibile solo per nostro Caf!";
                risultato.esito = EsitoOperazioneEnum.CompletatoConErrori;
                return risultato;
            }


            // The method has no other await, so everything below runs synchronously on the calling
            // context.
            await Task.CompletedTask;
            //seleziona file 770
            OpenFileDialog frmScegliFile770 = new OpenFileDialog();
            frmScegliFile770.Filter = "File 770|*.*";
            frmScegliFile770.Title = "Seleziona un file 770";
            // The dialog result is not read. An empty FileName is what separates a cancelled
            // choice from a selected file.
            frmScegliFile770.ShowDialog();
            string nomeFile770 = "";
            // When no file is chosen the whole block is skipped and errori stays false, so the
            // operation ends as Completato with "Conversione completata".
            if (frmScegliFile770.FileName != "") //il file è stato scelto
            {
                //parsing
                C770Parser parser = new C770Parser();
                nomeFile770 = frmScegliFile770.FileName;
                try
                {
                    // Any exception from parsing is reported in full, because e.ToString()
                    // includes the stack trace, and is returned as CompletatoConErrori.
                    parser.Parse(nomeFile770);
                }
                catch (Exception e)
                {
                    errori = true;
                    risultato.descrizione = $"Errore imprevisto in parsing file 770: {e.ToString()}";
                    risultato.esito = EsitoOperazioneEnum.CompletatoConErrori;
                    CUtility.CaronteMessageBox(risultato.descrizione, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return risultato;
                }

                //debug
                string json = JsonConvert.SerializeObject(parser.DatiCsv);
                // The parsed data is written to the log in black, followed by a blank separator,
                // before any CSV is produced.
                Logga(json, System.Drawing.Color.Black);
                Logga("\n\n", System.Drawing.Color.Black);

                //produzione csv
                string csv = "";
                try
                {
                    csv = parser.ToCSV();
                }
                catch (Exception e)
                {
                    errori = true;
                    risultato.descrizione = $"Errore imprevisto in conversione csv del file 770: {e.ToString()}";
                    risultato.esito = EsitoOperazioneEnum.CompletatoConErrori;
                    CUtility.CaronteMessageBox(risultato.descrizione, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return risultato;
                }
                // A conversion that throws nothing but yields null or empty text is still treated
                // as a failure, so an empty CSV is never written.
                if (String.IsNullOrEmpty(csv))
                {
                    errori = true;
                    risultato.descrizione = $"Errore durante la conversione del file 770 in csv, generato un file vuoto";
                    risultato.esito = EsitoOperazioneEnum.CompletatoConErrori;
                    CUtility.CaronteMessageBox(risultato.descrizione, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return risultato;
                }


                //salvataggio csv
                if (!errori)
                {
                    // Every earlier failure has already returned, so errori is still false here
                    // and the save dialog opens whenever conversion succeeds.
                    SaveFileDialog frmSalvaFile = new SaveFileDialog();
                    frmSalvaFile.Filter = "File CSV|*.csv";
                    frmSalvaFile.Title = "Salva il file CSV";
                    // Proposes the input name with a .csv extension. For an input of
                    // C:\Dati\modello.770 the suggested name is modello.csv.
                    frmSalvaFile.FileName = Path.GetFileNameWithoutExtension(nomeFile770) + ".csv";
                    // Cancelling the save dialog skips writing and leaves errori false.
                    if (frmSalvaFile.ShowDialog() == DialogResult.OK && frmSalvaFile.FileName != "")
                    {
                        try
                        {
                            // WriteAllText creates or overwrites the target file. An exception
                            // here, or from opening the file below, is caught by the handler that
                            // follows.
                            File.WriteAllText(frmSalvaFile.FileName, csv);
                            
                            // The YesNo box is used as a condition. The file is opened with its
                            // associated program only when the helper returns true.
                            if ( CUtility.CaronteMessageBox($"Vuoi aprire il file appena salvato?", "Apri file",  MessageBoxButtons.YesNo, MessageBoxIcon.Information))
                            {
                                //apri con programma associato
                                CUtility.ApriFileConProgrammaAssociato(frmSalvaFile.FileName);
                            }
                        }
                        catch (Exception e) 
                        {
                            // This is the one path that sets errori without returning, so it alone
                            // turns the final result into CompletatoConErrori.
                            errori = true;
                            CUtility.CaronteMessageBox($"Errore imprevisto in salvataggio file csv: {e.ToString()}", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                }
            }

            // Reached after a successful run, a cancelled dialog or a failed save. The description
            // is chosen from errori alone.
            risultato.esito = errori ? EsitoOperazioneEnum.CompletatoConErrori : EsitoOperazioneEnum.Completato ;
            risultato.descrizione = errori ? "Errori durante la conversione" : "Conversione completata";
            return risultato;
        }

        /// <summary>
        /// Runs the base handling, then shows the results in a UcListaEsiti list that is disposed
        /// once MostraEsiti completes. Being async void, it returns to its caller at the first
        /// await.
        /// </summary>
        protected override async void InterpretaRisultatoGenerale(CEsitoOperazione contenutoRisposta,
            CConfigurazioneProfiloCaronte profilo)
        {
            base.InterpretaRisultatoGenerale(contenutoRisposta, profilo);

            using (UcListaEsiti frmMostraEsiti = new UcListaEsiti(formRef, TipoOperazione, formRef))
            {
                await frmMostraEsiti.MostraEsiti(contenutoRisposta, false);
            }
        }


        /// <summary>
        /// Defaults are one profile at a time, asynchronous launch, no browser, no condominium
        /// selection and no tax-agency credentials. The conversion above only reads and writes
        /// local files.
        /// </summary>
        protected override void IstanziaParametriDefault()
        {
            base.IstanziaParametriDefault();

            ParametriLancio = new CParametriLancio770toCsv
            {
                AbilitaProfiliMultipli = false,
                AbilitaControlloServiziNeiGestori = false,
                ModalitaLancioOperazione = CModalitaLancioOperazioneEnum.Asincrona,
                MostraBrowser = false,
                AbilitaSceltaCondomini = false,
                RichiedeCredenzialiAde = false,
            };
        }
    }
}
