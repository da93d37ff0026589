/*
 * Invoice record for LiteDB with a nullable ObjectId key. It also builds a composite text key from
 * profile, subject, invoice number, issue date and the two parties. Validazione checks that each
 * of those six parts is present. It starts a Busy result and adds one Errore sub-result for every
 * missing part, so several errors can be reported at once. An unexpected exception is caught and
 * added as one more error instead of being thrown.
 */
using SolteDex.Classi;
using LiteDB;

namespace TestScrapingLauncher.Classi.Mapping.Dto
{
    public class CFatturaDB
    {
        public ObjectId? Id { get; set; }

        public string? IdProfilo { get; set; }
        public string? IdSoggettoFiscale { get; set; }
        public string? IdCedentePrestatore { get; set; }
        public string? RagSocCedentePrestatore { get; set; }
        public string? IdCessionarioCommittente { get; set; }
        public string? RagSocCessionarioCommittente { get; set; }
        public string? NumeroFattura { get; set; }
        public DateTime DataEmissione { get; set; }
        public string? TipoFattura { get; set; }
        public string? TipoDocumento { get; set; }
        public string? ChiaveUnicaFattura
        {
            get
            {
                // The key is rebuilt on every read, and a null part becomes an empty segment.
                // DataEmissione is formatted with the current culture, so the same invoice can
                // produce different key text under different cultures. For example, P1, S1, 12,
                // the date, A and B give "P1_S1_12_<date>_A_B".
                return $"{IdProfilo}_{IdSoggettoFiscale}_{NumeroFattura}_{DataEmissione}_{IdCedentePrestatore}_{IdCessionarioCommittente}";
            }
        }
        public string? IdFileXml { get; set; }
        public decimal Imponibile { get; set; }
        public decimal Imposta { get; set; }
        public string? SdiFile { get; set; }
        public string? FattureConsegnate { get; set; }
        public DateTime DataRicezione { get; set; }
        public string? BolloVirtuale { get; set; }
        /// <summary>
        /// This path has no default, so it is null on a new instance.
        /// </summary>
        public string PercorsoFileXmlScaricato { get; set; }
        public bool HaAllegati { get; set; }
        /// <summary>
        /// An unset due date stays at DateTime.MinValue, because the type is not nullable.
        /// </summary>
        public DateTime dataScadenzaPagamento { get; set; }
        public string? modalitaPagamento { get; set; } = "";
        public string? codiceDestinatario { get; set; } = "";
        public string? pecDestinatario { get; set; } = "";
        public string? EmessaRicevuta { get; set; }
        public bool InConservazioneSuServer { get; set; } = false;
        public DateTime DataDownload { get; set; }
        public string? causale { get; set; } = "";

        public CEsitoOperazione Validazione()
        {
            // Whatever the checks find, this same result object is returned, with the errors
            // attached as sub-results passing true.
            CEsitoOperazione esito = new CEsitoOperazione(EsitoOperazioneEnum.Busy, "Validazione fattura");
            try
            {
                if (string.IsNullOrEmpty(IdProfilo))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "IdProfilo non può essere vuoto"), true);
                }
                if (string.IsNullOrEmpty(IdSoggettoFiscale))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "IdSoggettoFiscale non può essere vuoto"), true);
                }
                if (string.IsNullOrEmpty(NumeroFattura))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "NumeroFattura non può essere vuoto"), true);
                }
                // DataEmissione cannot be null, so an unset date shows up as DateTime.MinValue,
                // and that is what this check tests.
                if (DataEmissione == DateTime.MinValue)
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "DataEmissione non può essere vuoto"), true);
                }
                if (string.IsNullOrEmpty(IdCedentePrestatore))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "IdCedentePrestatore non può essere vuoto"), true);
                }
                if (string.IsNullOrEmpty(IdCessionarioCommittente))
                {
                    esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, "IdCessionarioCommittente non può essere vuoto"), true);
                }
            }
            catch (Exception ex)
            {
                // The error text includes the caller name returned by CUtility and the full
                // exception text.
                esito.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.Errore, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - '{ex}'"), true);
            }
            return esito;
        }
    }
}
