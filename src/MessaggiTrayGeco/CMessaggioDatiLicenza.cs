/*
 * Carries licence holder data: personal or company identity, address, contacts, and the licence
 * code and licence password. The base constructor runs first and assigns a new Id, so this
 * constructor only has to replace the default Action with InvioDatiLicenza. It overrides ToString
 * to list these fields instead of the base summary of Action, result and Dati.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioDatiLicenza : CMessaggioNamedPipesBase
    {
        public string Nome { get; set; }
        public string Cognome { get; set; }
        public string RagioneSociale { get; set; }
        public string PartitaIva { get; set; }
        public string CodiceFiscale { get; set; }
        public string Presso { get; set; }
        public string Indirizzo { get; set; }
        public string NumeroCivico { get; set; }
        public string Comune { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        /// <summary>
        /// Starts as "IT" on every new instance, so a sender that never sets it still sends a
        /// country code.
        /// </summary>
        public string CodiceNazione { get; set; } = "IT";
        public string Telefono { get; set; }
        public string Cellulare { get; set; }
        public string Email { get; set; }


        public string CodiceLicenza { get; set; }
        public string PasswordLicenza { get; set; }
        

        public CMessaggioDatiLicenza(): base()
        {
            Action = TipoMessaggioEnum.InvioDatiLicenza;
        }

        /// <summary>
        /// Joins each field as "Label: value", separated by " - ", in a fixed order. It also
        /// includes the Password inherited from the base class. A null field adds nothing after its
        /// label, because string concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return ""
                + "Nome: " + Nome
                + " - Cognome: " + Cognome
                + " - RagioneSociale: " + RagioneSociale
                + " - PartitaIva: " + PartitaIva
                + " - CodiceFiscale: " + CodiceFiscale
                + " - Presso: " + Presso
                + " - Indirizzo: " + Indirizzo
                + " - NumeroCivico: " + NumeroCivico
                + " - Comune: " + Comune
                + " - Cap: " + Cap
                + " - Provincia: " + Provincia
                + " - CodiceNazione: " + CodiceNazione
                + " - Telefono: " + Telefono
                + " - Cellulare: " + Cellulare
                + " - Email: " + Email
                + " - Password: " + Password
                + " - CodiceLicenza: " + CodiceLicenza
                + " - PasswordLicenza: " + PasswordLicenza
                ;
        }

    }
}
