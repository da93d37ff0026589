/*
 * Records one supplier under the LiteDB key CodiceFiscalePiva, with a description, a state, and
 * nullable expiry and last-request dates.
 */
using System;
using SolteDex.Classi.Dati;
using LiteDB;

namespace TestScrapingLauncher.Classi.Automapper.Dto
{
    public class CDurcFornitoriDTO
    {
        [BsonId]
        public string CodiceFiscalePiva { get; set; } = null!;
        public string Descrizione { get; set; } = null!;
        public CStatoDurcFornitoreEnum Stato { get; set; }
        public DateTime? DataScadenza { get; set; }
        public DateTime? DataUltimaRichiesta { get; set; }
    }
}
