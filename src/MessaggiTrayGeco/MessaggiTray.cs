/*
 * Numeric codes that label tray messages, and the states of a PagoPA payment flow. Every member
 * has an explicit value, so adding or reordering members never changes an existing code, and the
 * number identifies a message rather than its position. Requests and replies mostly sit in
 * adjacent slots.
 */
using System.Text.Json.Serialization;
using System.Windows;

namespace MessaggiTrayGeco
{
    public enum TipoMessaggioEnum
    {
        /// <summary>
        /// Zero is the default of any unassigned field of this type, so a message whose type was
        /// never set reads as Sconosciuto.
        /// </summary>
        Sconosciuto = 0,
        Hello = 1,
        RispostaHello = 2,
        InviaTestoSemplice = 10,
        MostraNotizia = 20,
        ApriAnagrafica = 30,
        ChiamataVoipInArrivo = 40,
        ChiamataVoipTerminata = 50,
        TerminaClient = 60,
        AvviaGestionale = 70,
        ChiediDatiLicenza = 80,
        InvioDatiLicenza = 90,
        RichiestaBackup = 100,
        RichiestaInfoServizi = 120,
        InvioInfoServizi = 130,
        /// <summary>
        /// Richiesta di aggiornamento configurazione del geco su Azure
        /// </summary>
        RichiestaAggiornamentoConfigurazione = 140,
        /// <summary>
        /// Avvia la registrazione della postazione sul database di configurazione
        /// </summary>
        RichiestaRegistrazionePostazione = 150,
        /// <summary>
        /// Richiesta info su le postazioni
        /// </summary>
        RichiestaInfoPostazioni = 160,
        /// <summary>
        /// Invia info postazioni
        /// </summary>
        InvioInfoPostazioni = 170,

        /// <summary>
        /// From here codes mostly rise in steps of ten, with a request followed by its reply, as
        /// 180 then 190.
        /// </summary>
        RichiestaElencoFatture = 180,
        InvioElencoFatture = 190, 
        RichiestaSaveFattura = 200,
        RispostaSaveFattura = 210,

        RichiestaCFErrati = 220,
        InvioCFErrati = 230,

        RichiestaSearchFattura = 240,
        RispostaSearchFattura = 250,

        RichiestaResultFattura = 260,
        RispostaResultFattura = 270,

        RichiestaUploadDatiPrivacy = 280,
        RispostaUploadDatiPrivacy = 290,

        RichiestaAvvisiElencoSw = 300,
        InvioAvvisiElencoSw = 310,

        RichiestaListino = 320,
        InvioListino = 330,

        RichiestaAvvisiDettaglio = 340,
        InvioAvvisiDettaglio = 350,

        RichiestaAvvisiInviaFile = 360,
        InvioAvvisiInviaFile = 370,

        /// <summary>
        /// Stands alone with no reply code beside it, and 390 starts the next pair.
        /// </summary>
        RichiestaXmlCondomini = 380,

        RichiestaDownloadFatture = 390,
        InvioDownloadFatture = 400,

        RichiestaDurc = 410,
        InvioDurc = 420,

        RichiestaInvioFlussoPA = 430,
        RispostaInvioFlussoPA = 440,

        RichiestaStatoPagoPA = 450,
        /// <summary>
        /// Update variants sit one above their base code (450 to 451, 460 to 461), keeping them
        /// beside the pair they extend.
        /// </summary>
        RichiestaStatoPagoPAUpdate = 451,

        RispostaStatoPagoPA = 460,
        RispostaStatoPagoPAUpdate = 461,

        RichiestaPdfStatoPagoPA = 470,
        RispostaPdfStatoPagoPA = 480, 

        RichiestaAnnullaPagoPA = 490,
        RispostaAnnullaPagoPA = 500,

        /// <summary>
        /// These use single steps from 503 to 506 inside the gap between 500 and 510, so they fit
        /// without shifting neighbouring codes.
        /// </summary>
        RichiestaConfermaFlussoPagoPA = 503,
        RispostaConfermaFlussiPagoPA = 504,
        RichiestaCodiciFlussoPagoPA = 505,
        RispostaCodiciFlussoPagoPA = 506,

        RichiestaGetAnaCliCaronte = 510,
        RispostaGetAnaCliCaronte = 520,

        RichiestaGetClientiCaronte = 530,
        RispostaGetClientiCaronte = 540,

        RichiestaGetCondomini = 550,
        RispostaGetCondomini = 560,

        /// <summary>
        /// Codes jump from 560 to 600 here, and the values in between are not assigned.
        /// </summary>
        RichiestaInvioFileFiscale = 600,
        RispostaInvioFileFiscale = 610,

        RichiestaInviaDatiPrivacy = 620,
        RispostaInviaDatiPrivacy = 630
    }


    /// <summary>
    /// Vedi tabella "stati_pagopa_flussi_pagamenti" su db Azure
    /// </summary>
    public enum eFlussoTelematicoStatoDisposizionePagoPA
    {
        /// <summary>
        /// Zero is the default, so a status that was never assigned reads as Non_Definito, and the
        /// rest step by ten up to Deleted at 100.
        /// </summary>
        Non_Definito = 0,
        Draft = 10,
        Published = 20,
        Valid = 30,
        Invalid = 40,
        Paid = 50,
        Reported = 60,
        ReportedCreditor = 70,
        TransferPending = 80,
        ReportedBF = 90,
        Deleted = 100
    }

}
