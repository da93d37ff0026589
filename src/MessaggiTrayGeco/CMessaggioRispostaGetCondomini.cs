/*
 * Defines the reply with the condominium list. Each condominium carries identity, status flags, an
 * address and extra info. The nested address and info objects are created with each condominium,
 * so they are never null unless they are replaced.
 */
using System;
using System.Collections.Generic;

namespace MessaggiTrayGeco
{
    public class CMessaggioRispostaGetCondomini : CMessaggioNamedPipesBase
    {
        public List<CCondominioMsg> condomini { get; set; } = new List<CCondominioMsg>();

        public CMessaggioRispostaGetCondomini() : base()
        {
            Action = TipoMessaggioEnum.RispostaGetCondomini;
        }

    }

    /// <summary>
    /// Describes one condominium. attivo and modificabile start true and archiviato starts false.
    /// </summary>
    public class CCondominioMsg
    {
        public string condominio_id { get; set; }
        public string codice_fiscale { get; set; }
        public string nome_condominio { get; set; }
        public bool attivo { get; set; } = true;
        public bool archiviato { get; set; } = false;
        public bool modificabile { get; set; } = true;

        /// <summary>
        /// Both nested objects are created up front, so a caller can set their fields straight away
        /// without a null check.
        /// </summary>
        public CCondominioIndirizzo indirizzo { get; set; } = new CCondominioIndirizzo();
        public CCondominioInfo info { get; set; } = new CCondominioInfo();
    }

    /// <summary>
    /// Holds the postal address. Latitude and longitude are kept as strings.
    /// </summary>
    public class CCondominioIndirizzo
    {
        public string presso { get; set; }
        public string cap { get; set; }
        public string via { get; set; }
        public string civico { get; set; }
        public string comune { get; set; }
        public string codice_catastale_comune { get; set; }
        public string nazione { get; set; }
        public string localita { get; set; }
        public string provincia { get; set; }
        public string lat { get; set; }
        public string lng { get; set; }
    }

    /// <summary>
    /// Holds extra condominium data. Edifici is an untyped object list with no initializer, so it
    /// is null until it is assigned.
    /// </summary>
    public class CCondominioInfo
    {
        public string Iban { get; set; }
        public string tipo { get; set; }
        public List<object> Edifici { get; set; }
        public string RappresentanteFiscale { get; set; }
    }
}
