/*
 * Converts a Common `CEsitoBase` tree into a `CEsitoOperazione` tree by mapping its result code,
 * title, description and child results.
 */
using Common.Validatori;
using SolteDex.Classi;
using System.Diagnostics;

namespace TestScrapingLauncher.Classi
{
    /// <summary>
    /// estensioni per ottenere esito519 da common ed esito519 di23scraper o di jarvis e viceversa
    /// </summary>
    public static class CEstensioniEsito
    {
        /// <summary>
        /// metodo per ottenere un CEsitoOperazione del 519 di 23scraper / Jarvis da un CEsitoBase di Common
        /// </summary>
        /// <param name="pEsitoBase"></param>
        /// <param name="pEliminaSottoEsitiOK"></param>
        /// <returns></returns>
        public static CEsitoOperazione FromCEsitoBase(this CEsitoBase pEsitoBase, bool pEliminaSottoEsitiOK)
        {
            CEsitoOperazione esito519 = new CEsitoOperazione();
            try
            {
                // avviso maps to eseguitoOK, erroreGestito to conAvvisi, and the three error kinds
                // to conErrori. Any other value keeps the default esito of the new object.
                switch (pEsitoBase.Risultato)
                {
                    case Common.GestioneErrori.EsitoOperazione.nonEseguito:
                        esito519.esito = EsitoOperazioneEnum.nonEseguito;
                        break;
                    case Common.GestioneErrori.EsitoOperazione.eseguitoOK:
                        esito519.esito = EsitoOperazioneEnum.eseguitoOK;
                        break;
                    case Common.GestioneErrori.EsitoOperazione.avviso:
                        esito519.esito = EsitoOperazioneEnum.eseguitoOK;
                        break;
                    case Common.GestioneErrori.EsitoOperazione.erroreGestito:
                        esito519.esito = EsitoOperazioneEnum.conAvvisi;
                        break;
                    case Common.GestioneErrori.EsitoOperazione.erroreImprevisto:
                        esito519.esito = EsitoOperazioneEnum.conErrori;
                        break;
                    case Common.GestioneErrori.EsitoOperazione.ErroreValidazioneHTML:
                        esito519.esito = EsitoOperazioneEnum.conErrori;
                        break;
                    case Common.GestioneErrori.EsitoOperazione.ErroreDati:
                        esito519.esito = EsitoOperazioneEnum.conErrori;
                        break;
                }

                esito519.titolo = pEsitoBase.Titolo;
                esito519.DataOraCreazione = DateTime.Now;
                // The description is the title and the description joined by a space, or only the
                // description when there is no title.
                if (!string.IsNullOrEmpty(pEsitoBase.Titolo))
                    esito519.descrizione = pEsitoBase.Titolo + " " + pEsitoBase.Descrizione;
                else
                    esito519.descrizione = pEsitoBase.Descrizione;

                // Child results are converted recursively with the filter off. This means
                // pEliminaSottoEsitiOK drops OK children only at the top level; deeper levels keep
                // all their children.
                foreach (var sottoEsito in pEsitoBase.Esiti)
                {
                    if (!pEliminaSottoEsitiOK || !sottoEsito.IsOK)
                        esito519.AggiungiSottoEsito(FromCEsitoBase(sottoEsito, false), true);
                }
            }
            catch (Exception ex)
            {
                // Under a debugger this stops on the exception. The partly filled result is then
                // returned instead of the exception being rethrown.
                Debugger.Break();
            }

            return esito519;
        }
    }
}
