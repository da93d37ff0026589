/*
 * A requested bank account with the date range to extract, plus self-validation and a readable
 * summary.
 */
using System;

namespace SolteDex.Classi
{
    public class CBPIOLRichiestaContoCorrente : CBPIOLBaseContoCorrente
    {
        public DateTime DallaData { get; set; }
        public DateTime AllaData { get; set; }

        public CEsitoOperazione Validazione()
        {
            // A missing IBAN, a file type left at NonDefinito and a missing output path each add
            // their own error sub-result. The date range is not checked here.
            var esito = new CEsitoOperazione(EsitoOperazioneEnum.ok, "Validazione Conto Corrente");
            if (string.IsNullOrEmpty(Iban))
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Non è stato specificato l'IBAN del conto corrente"), true);
            }
            if (TipoFile == PosteBPIOLTipoDocumento.NonDefinito)
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Non è stato specificato il tipo di file"), true);
            }
            if (string.IsNullOrEmpty(FileOutput))
            {
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Non è stato specificato il percorso del file di output"), true);
            }
            return esito;
        }

        public override string ToString()
        {
            // Both dates are formatted as two-digit day, two-digit month and four-digit year,
            // separated by slashes.
            return $"Iban: {Iban} TipoFile: {TipoFile} Dalla data: {DallaData.ToString("dd/MM/yyyy")} " +
                $"Alla data: {AllaData.ToString("dd/MM/yyyy")}";
        }

    }
}
