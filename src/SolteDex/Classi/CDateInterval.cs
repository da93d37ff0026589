/*
 * Pairs a start and end DateTime set by the constructor; no ordering between Inizio and Fine is
 * enforced.
 */
using System;

namespace SolteDex.Classi
{
    public class CDateInterval
    {
        public DateTime Inizio { get; set; }
        public DateTime Fine { get; set; }

        public CDateInterval(DateTime pInizio, DateTime pFine)
        {
            Inizio = pInizio;
            Fine = pFine;
        }
    }
}
