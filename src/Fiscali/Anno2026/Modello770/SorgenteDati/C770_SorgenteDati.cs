using Common.Entità;
using System;
using System.Collections.Generic;

namespace Fiscali.Anno2026.Modello770.SorgenteDati
{
    /// <summary>
    /// Dati del modello 770/2026 da importare nel tracciato (C770_Tracciato): fornitore, rappresentante firmatario e sostituti d'imposta
    /// </summary>
    public class C770_SorgenteDati : CBase
    {
        public string IdentificativoProduttoreSoftware { get; set; } = string.Empty;
        public TipoFornitore TipoFornitore { get; set; }
        public string CodiceFiscaleFornitore { get; set; } = string.Empty;
        /// <summary>
        /// This may be null. The writer then uses blank fields, and Leggi fills it from the first B
        /// record.
        /// </summary>
        public C770_Amministratore Amministratore { get; set; }
        /// <summary>
        /// The list is get-only, so it is filled through AggiungiSostitutoImposta. Importa refuses
        /// an empty list.
        /// </summary>
        public List<C770_SostitutoImposta> SostitutiImposta { get; } = new List<C770_SostitutoImposta>();

        public void AggiungiSostitutoImposta(C770_SostitutoImposta pSostitutoImposta)
        {
            SostitutiImposta.Add(pSostitutoImposta);
        }
    }

    /// <summary>
    /// Rappresentante firmatario della dichiarazione (per il condominio, l'amministratore)
    /// </summary>
    public class C770_Amministratore
    {
        public string CodiceFiscale { get; set; } = string.Empty;
        public string Cognome { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public eCodiceCarica CodiceCarica { get; set; }
    }

    /// <summary>
    /// Sostituto d'imposta (il condominio): dati del frontespizio e righi del quadro ST
    /// </summary>
    public class C770_SostitutoImposta
    {
        public string CodiceFiscale { get; set; } = string.Empty;
        public string RagioneSociale { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        /// <summary>
        /// This is not written to the file, so after Leggi it keeps its default.
        /// </summary>
        public Stato Stato { get; set; }
        public TipologiaInvio TipologiaInvio { get; set; }
        public bool FirmaDichiarante { get; set; }
        public bool GestioneOrdinaria_Autonomo { get; set; }
        public bool InvioAvvisoTelematicoAllIntermediario { get; set; }
        public bool RicezioneAvvisoTelematico { get; set; }
        public string CodiceFiscaleIncaricato { get; set; } = string.Empty;
        public ImpegnoTrasmissioneTelematica ImpegnoATrasmettereInViaTelematicaLaDichiarazione { get; set; }
        public DateOnly DataImpegnoATrasmettereInViaTelematicaLaDichiarazione { get; set; }
        /// <summary>
        /// The list index plus one is the ST row number, so reordering the list renumbers the rows.
        /// </summary>
        public List<C770_DatoST> RitenuteOperate { get; set; } = new List<C770_DatoST>();
    }

    /// <summary>
    /// Rigo del quadro ST, sezione I (ritenute operate e versate per un mese)
    /// </summary>
    public class C770_DatoST
    {
        /// <summary>
        /// This is written as two digits followed by the year before AnnoFiscale.
        /// </summary>
        public int MeseRiferimento { get; set; }
        /// <summary>
        /// The layout writes amounts in cents, aligned right.
        /// </summary>
        public decimal RitenuteOperate { get; set; }
        public decimal ImportoVersato { get; set; }
        public decimal Interessi { get; set; }
        public bool Ravvedimento { get; set; }
        public string Note { get; set; } = string.Empty;
        public string CodiceTributo { get; set; } = string.Empty;
        public DateOnly DataVersamento { get; set; }
    }

    /// <summary>
    /// Tipo del fornitore nel record A (10 = intermediario che trasmette dichiarazioni di altri)
    /// </summary>
    public enum TipoFornitore
    {
        /// <summary>
        /// These numbers are written into fixed-width fields: 2 digits here and for the code
        /// carica, 1 for the type of sending and the commitment.
        /// </summary>
        Intermediario = 10
    }

    /// <summary>
    /// Codice carica del rappresentante firmatario (13 = amministratore di condominio)
    /// </summary>
    public enum eCodiceCarica
    {
        /// <summary>
        /// Leggi casts the parsed number without checking it, so any two-digit value is accepted.
        /// </summary>
        AmministratoreCondominio = 13
    }

    /// <summary>
    /// Stato dei dati del sostituto nella libreria (non va nel file)
    /// </summary>
    public enum Stato
    {
        ValidoNonContabilizzato
    }

    /// <summary>
    /// Tipologia di invio della dichiarazione (0 = originale)
    /// </summary>
    public enum TipologiaInvio
    {
        VersioneOriginale = 0
    }

    /// <summary>
    /// Impegno alla presentazione telematica (1 = dichiarazione predisposta dal sostituto, qui dal suo amministratore)
    /// </summary>
    public enum ImpegnoTrasmissioneTelematica
    {
        Amministratore = 1
    }
}
