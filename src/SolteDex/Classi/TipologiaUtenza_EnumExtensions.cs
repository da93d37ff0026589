/*
 * Gives each TipologiaUtenza_Enum value a readable Italian label, matching how user types are
 * registered, via an extension method on the enum.
 */
namespace SolteDex.Classi
{
    public static class TipologiaUtenza_EnumExtensions
    {
        /// <summary>
        /// Restituisce la stringa che rappresenta il valore come da registrazione delle utenze
        /// </summary>
        public static string Descrizione(this TipologiaUtenza_Enum pValoreEnum)
        {
            string ris = "";
            switch (pValoreEnum)
            {
                case TipologiaUtenza_Enum.NonDefinito:
                    ris = "Non definito";
                    break;
                case TipologiaUtenza_Enum.AmministratoreCondominio:
                    ris = "Amministratore di condominio";
                    break;
                case TipologiaUtenza_Enum.CafCommercialista:
                    ris = "Caf / Commercialista";
                    break;
                case TipologiaUtenza_Enum.AmministratoreDelegatoFornitore:
                    ris = "Fornitore / Amministratore delegato";
                    break;
                // Values outside the listed members, such as an integer cast to the enum, get the
                // same label as NonDefinito.
                default:
                    ris = "Non definito";
                    break;
            }
            return ris;
        }
    }
}
