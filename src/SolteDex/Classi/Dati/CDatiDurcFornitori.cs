/*
 * Holds the DURC status of one supplier, identified by a tax code or VAT number, together with
 * nullable expiry and last-request dates and the name of a stored file. It also turns that status
 * into text. CDurcFornitori_CreaVuoto builds the starting record for a code with no request yet.
 * GetDescrizioneStato maps each status value to an Italian sentence.
 */
using System;

namespace SolteDex.Classi.Dati
{
    public class CDurcFornitori
    {
        public string CodiceFiscalePiva { get; set; } = "";
        public CStatoDurcFornitoreEnum Stato { get; set; }
        public string Descrizione { get; set; } = "" ;
        public DateTime? DataScadenza { get; set; }
        public DateTime? DataUltimaRichiesta { get; set; }
        public string NomeFile { get; set; } = "";  
        public string PecMittente { get; set; }
        public string SoggettoRichiedente { get; set; }

        public string RiepilogoTestuale()
        {
            // Only the code, the status and the two dates go into the summary; Descrizione,
            // NomeFile and the other fields are left out. A null date interpolates as an empty
            // string, and a set date uses the current culture's default DateTime format.
            string ret = "CodiceFiscale / Partita Iva: " + this.CodiceFiscalePiva +"\n" +
                         "Stato: " + this.Stato.ToString() + "\n" +
                         $"Data Scadenza: {this.DataScadenza}\n" +
                         $"Data Ultima Richiesta: {this.DataUltimaRichiesta}\n";

            return ret;
        }

        public   static CDurcFornitori CDurcFornitori_CreaVuoto(string pCfPiva = "")
        {
            // PecMittente and SoggettoRichiedente stay null here, while the other strings are
            // empty. Callers must check those two for null.
            var ret = new CDurcFornitori();
            ret.CodiceFiscalePiva = pCfPiva;
            ret.Stato = CStatoDurcFornitoreEnum.MaiRichiesto;
            ret.DataScadenza=null;
            ret.DataUltimaRichiesta = null;
            ret.NomeFile = "";
            return ret;
        }

        // Override di ToString() per restituire il valore dell'enum come stringa
        public override string ToString()
        {
            return Stato.ToString();
        }

        public static string GetDescrizioneStato(CStatoDurcFornitoreEnum stato)
        {
            // Any value without its own case, including enum members added later, falls to the
            // default text instead of throwing.
            switch (stato)
            {
                case CStatoDurcFornitoreEnum.MaiRichiesto:
                    return "Durc mai richiesto";
                case CStatoDurcFornitoreEnum.RichiestaNuova:
                    return "Nuova richiesta Durc inoltrata";
                case CStatoDurcFornitoreEnum.RichiestaInLavorazione:
                    return "Richiesta Durc in lavorazione";
                case CStatoDurcFornitoreEnum.RichiestaAnnullata:
                    return "Richiesta Durc annullata";
                case CStatoDurcFornitoreEnum.Scaduto:
                    return "Durc scaduto";
                case CStatoDurcFornitoreEnum.Valido:
                    return "Durc valido";
                case CStatoDurcFornitoreEnum.FileMancante_Database:
                    return "File Durc mancante nel database";
                case CStatoDurcFornitoreEnum.FileMancante_Fisicamente:
                    return "File Durc fisicamente mancante";
                case CStatoDurcFornitoreEnum.NonEvadibile:
                    return "Richiesta Durc non presente";
                case CStatoDurcFornitoreEnum.Evaso:
                    return "Richiesta Durc evasa";
                default:
                    return "Stato sconosciuto";
            }
        }
    }



}
