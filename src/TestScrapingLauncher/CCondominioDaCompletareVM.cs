/*
 * Holds one condominium record as a view model, made of paired string fields ending in _C and _F.
 * A Nuovo flag drives the displayed Stato text. Valido accepts the record only when CodiceFiscale
 * and seven of the _C values are filled in.
 */
using SolteDex.Classi;
using System.Security.Policy;

namespace TestScrapingLauncher
{
    public class CCondominioDaCompletareVM
    {
        public bool Modificato { get; set; }
        public bool Nuovo { get; set; }
        /// <summary>
        /// Derived only from Nuovo: true gives "Nuovo", false gives "Esistente".
        /// </summary>
        public string Stato
        {
            get
            {
                if (Nuovo == false) return "Esistente"; else return "Nuovo";
            }
        }
        /// <summary>
        /// Only the _C side is checked, and CodiceCatastale_C is not required. Every string starts
        /// as string.Empty, so a newly created instance reports false until all eight required
        /// values are set.
        /// </summary>
        public bool Valido
        {
            get
            {
                //la minima condizione per validare un condominio è che abbia almeno: CF, Nome, CF Rappresentante, Indirizzo, Civico, Comune, CAP, Provincia
                if (string.IsNullOrEmpty(CodiceFiscale)) return false;
                if (string.IsNullOrEmpty(Nome_C)) return false;
                if (string.IsNullOrEmpty(CodiceFiscaleRappresentante_C)) return false;
                if (string.IsNullOrEmpty(Indirizzo_C)) return false;
                if (string.IsNullOrEmpty(Civico_C)) return false;
                if (string.IsNullOrEmpty(Comune_C)) return false;
                if (string.IsNullOrEmpty(CAP_C)) return false;
                if (string.IsNullOrEmpty(Provincia_C)) return false;
                return true;
            }
        }

        /// <summary>
        /// Unlike the other values, CodiceFiscale has no _C/_F pair, and it is one of the values
        /// Valido requires.
        /// </summary>
        public string CodiceFiscale { get; set; } = string.Empty;

        public string Nome_C { get; set; } = string.Empty;
        public string Nome_F { get; set; } = string.Empty;

        public string CodiceFiscaleRappresentante_C { get; set; } = string.Empty;
        public string CodiceFiscaleRappresentante_F { get; set; } = string.Empty;

        public string Indirizzo_C { get; set; } = string.Empty;
        public string Indirizzo_F { get; set; } = string.Empty;

        public string Civico_C { get; set; } = string.Empty;
        public string Civico_F { get; set; } = string.Empty;

        public string Comune_C { get; set; } = string.Empty;
        public string Comune_F { get; set; } = string.Empty;

        public string CodiceCatastale_C { get; set; } = string.Empty;
        public string CodiceCatastale_F { get; set; } = string.Empty;

        public string CAP_C { get; set; } = string.Empty;
        public string CAP_F { get; set; } = string.Empty;

        public string Provincia_C { get; set; } = string.Empty;
        public string Provincia_F { get; set; } = string.Empty;
    }
}
