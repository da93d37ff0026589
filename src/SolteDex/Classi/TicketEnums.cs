/*
 * Two integer enums: ticket group codes spaced ten apart, and priorities from 1 to 3.
 */
namespace SolteDex.Classi
{
    public enum GruppiTicketEnum : int
    {
        TCK_TMX_AMMNE = 10,
        TCK_TMX_CAF = 20,
        TCK_TMX_ASSCLIENTI = 30,
        TCK_TMX_ASS = 40,
        TCK_TMX_ATTSERVIZI = 50,
        TCK_TMX_COM = 60,
        TCK_TMX_RECLAMO = 70,
        TCK_TMX_SGR = 80,
        TCK_TMX_TCN = 90,
        TCK_TMX_VENDITA = 100,
        // nomi usati da CGestioneTicketCrm.GetCodiceGruppoTicket
        Amministrazione = TCK_TMX_AMMNE,
        AssistenzaCaf = TCK_TMX_CAF,
        AssistenzaClienti = TCK_TMX_ASSCLIENTI,
        AssistenzaTecnica = TCK_TMX_ASS,
        AttivazioneServizi = TCK_TMX_ATTSERVIZI,
        Commerciale = TCK_TMX_COM,
        Reclamo = TCK_TMX_RECLAMO,
        Segreteria = TCK_TMX_SGR,
        SviluppoSoftware = TCK_TMX_TCN,
        Vendita = TCK_TMX_VENDITA,
    }
    public enum PrioritaTicketEnum : int
    {
        Base = 1,
        Media = 2,
        Alta = 3,
    }
}
