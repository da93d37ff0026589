using SolteDex.Classi;
using System;
using TestScrapingLauncher.Classi;

namespace TestScrapingLauncher;

/// <summary>
/// Parametri necessari per il lancio di una operazione
/// </summary>
public class CParametriLancio
{
    /// <summary>
    /// Valori opzionali, se impostati iniziano con le date impostate
    /// </summary>
    public DateTime? pDallaData { get; set; }
    /// <summary>
    /// Both dates stay null unless set. No order between them is enforced here.
    /// </summary>
    public DateTime? pAllaData { get; set; }

    /// <summary>
    /// Valore opzionale. Se la classe serve ad impostare i parametri dell'operazione GetPDFF24Reg_From_CassettoFiscale,
    /// rappresenta il tipo di modelli F24 da scaricare
    /// </summary>
    public TipoFileF24Enum? pTipoFileF24 { get; set; }

    /// <summary>
    /// Indica se il check box va visualizzato o meno
    /// </summary>
    public bool pVisibilitaDownloadCheckBox { get; set; }
    /// <summary>
    /// Value paired with the visibility flag above. Like the other boolean options, it is false
    /// unless set.
    /// </summary>
    public bool pValoreDownloadCheckBox { get; set; }
    public bool pVisibilitaCartella { get; set; }
    public bool pVisibilitaSeparaCartelleSoggetti { get; set; }
    public bool pValoreSeparaCartelleSoggetti { get; set; }


    public bool pVisibilitaAdesioneAutomatica { get; set; }
    public bool pValoreAdesioneAutomatica { get; set; }
    public bool pVisibilitaEscludiSdiDalrinix { get; set; }
    public bool pValoreEscludiSdiDalrinix { get; set; }
    /// <summary>
    /// Alias with no field of its own: reading or writing it reads or writes
    /// pVisibilitaEscludiSdiDalrinix, so the two names can never disagree.
    /// </summary>
    public bool pVisibilitaEscludiSdiTmax { get { return pVisibilitaEscludiSdiDalrinix; } set { pVisibilitaEscludiSdiDalrinix = value; } }
    /// <summary>
    /// Alias of pValoreEscludiSdiDalrinix; setting either name changes both.
    /// </summary>
    public bool pValoreEscludiSdiTmax { get { return pValoreEscludiSdiDalrinix; } set { pValoreEscludiSdiDalrinix = value; } }
    public bool pVisibilitaVerificaDurc { get; set; }
    public bool pValoreVerificaDurc { get; set; }
    public bool pVisibilitaSuddividiSDI { get; set; }
    public bool pValoreSuddividiSDI { get; set; }
    public bool pVisibilitaSalvaPDF { get; set; }
    public bool pValoreSalvaPDF { get; set; }
    public bool pVisibilitaFattureEmesse { get; set; }
    public bool pValoreFattureEmesse { get; set; }

    public bool pvisibilitaConvertiP7m { get; set; }
    public bool pValoreConvertiP7m { get; set; }



    /// <summary>
    /// Testo da visualizzare nel box
    /// </summary>
    public string pTestoDownloadCheckBox { get; set; } = "";
    /// <summary>
    /// Starts as an empty string rather than null, like the box text.
    /// </summary>
    public string pValoreCartella { get; set; } = "";
    /// <summary>
    /// Unlike the other flags, the profile folder option is shown and selected by default.
    /// </summary>
    public bool pVisibilitaUsaCartellaProfilo { get; set; } = true;
    public bool pValoreUsaCartellaProfilo { get; set; } = true;

    /// <summary>
    /// Invoices are downloaded through AgenziaEntrate unless another channel is set.
    /// </summary>
    public CanaleScaricoFattureEnum pCanaleScaricoFatture { get; set; } = CanaleScaricoFattureEnum.AgenziaEntrate;

    /// <summary>
    /// Indica se il check box per scaricaee il file RH va visualizzato o meno
    /// </summary>
    public bool pValoreScaricaFileRH { get; set; }

    /// <summary>
    /// Indica se il check box per scaricaee il file 896 va visualizzato o meno
    /// </summary>
    public bool pValoreScaricaFile896 { get; set; }

    /// <summary>
    /// Indica se il check box per scaricare il file pdf movimenti va visualizzato o meno
    /// </summary>
    public bool pValoreScaricaFilePdfMovimenti { get; set; }


    /// <summary>
    /// Indica se il check box non scaricare se già in storageva visualizzato o meno
    /// </summary>
    public bool pVisibilitaNonScaricareSeGiaInStorage { get; set; }








}
