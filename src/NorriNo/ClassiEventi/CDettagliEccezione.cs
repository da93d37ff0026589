/*
 * Bundles an exception, its message, stack trace and context label for exception-event
 * subscribers.
 */
using System;

namespace NorriNo.ClassiEventi
{
    public class CDettagliEccezione
    {
        public string Contesto { get; set; }
        public Exception Exception { get; set; }
        public string Messaggio { get; set; }
        public string StackTrace { get; set; }

    }
}
