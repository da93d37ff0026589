/*
 * Stores one DURC record per supplier in LiteDB, keyed by tax code or VAT number, with its status.
 * Both dates are nullable, so either one may be absent.
 */
using System;
using SolteDex.Classi.Dati;
using LiteDB;

namespace TestScrapingLauncher.Classi.Mapping.Dto
{
    public class CDurcFornitoriDB
    {
        [BsonId]
        public string? CodiceFiscalePiva { get; set; }

        public string? Descrizione { get; set; }
        public CStatoDurcFornitoreEnum Stato { get; set; }
        public DateTime? DataScadenza { get; set; }
        public DateTime? DataUltimaRichiesta { get; set; }
    }
}
