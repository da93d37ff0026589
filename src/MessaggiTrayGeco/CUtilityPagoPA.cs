/*
 * Converts an Italian state description into the PagoPA position state enum. It maps ten known
 * descriptions to their values and returns Non_Definito for any other text.
 */
using System;
using AlteRia;

namespace MessaggiTrayGeco
{
    public static class CUtilityPagoPA
    {
        public static eFlussoTelematicoStatoDisposizionePagoPA DescrizioneStatoToEnum(string stato)
        {

            // The text is lowercased with the current culture but not trimmed. For example,
            // "Pagato" becomes "pagato" and maps to Paid, while "pagato " with a trailing space
            // matches no case and falls through to Non_Definito. A null stato throws
            // NullReferenceException at the ToLower call.
            switch (stato.ToLower())
            {
                case "bozza":
                    return eFlussoTelematicoStatoDisposizionePagoPA.Draft;
                case "pubblicato":
                    return eFlussoTelematicoStatoDisposizionePagoPA.Published;
                case "valido":
                    return eFlussoTelematicoStatoDisposizionePagoPA.Valid;
                case "non valido":
                    return eFlussoTelematicoStatoDisposizionePagoPA.Invalid;
                case "pagato":
                    return eFlussoTelematicoStatoDisposizionePagoPA.Paid;
                case "notifica pagamento":
                    return eFlussoTelematicoStatoDisposizionePagoPA.Reported;
                case "riversato a bf":
                    return eFlussoTelematicoStatoDisposizionePagoPA.ReportedBF;
                case "riversato a creditore":
                    return eFlussoTelematicoStatoDisposizionePagoPA.ReportedCreditor;
                case "cancellato":
                    return eFlussoTelematicoStatoDisposizionePagoPA.Deleted;
                case "fondi in riversamento":
                    return eFlussoTelematicoStatoDisposizionePagoPA.TransferPending;
            }

            return eFlussoTelematicoStatoDisposizionePagoPA.Non_Definito;

        }
    }
}
