/*
 * Choices returned by the privacy and SDI sub-operation screens; annulla comes first in each, so
 * it is the default (0) value.
 */
namespace TestScrapingLauncher.Forms.Controlli
{
    /// <summary>Scelta fatta in UcSceltaSottoOperazionePrivacy</summary>
    public enum TipoSottoOperazionePrivacyEnum
    {
        annulla,
        trasmetti,
        trasmettiV2,
        areariservata
    }

    /// <summary>Scelta fatta in UcSceltaSottoOperazioneSDI</summary>
    public enum TipoSottoOperazioneSDIEnum
    {
        annulla,
        verifica,
        associa,
        elimina_associazione
    }
}
