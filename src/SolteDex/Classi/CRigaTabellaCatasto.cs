/*
 * Represents one row of a cadastral holdings table that combines property identifiers,
 * classification and income data, ownership share and owner details. GetChiave builds a composite
 * key from the tax code and the property location, and VerificaFoglio compares the row's sheet
 * with a requested unit, taking the section into account.
 */
using System;
using System.Linq;

namespace SolteDex.Classi
{
    public class CRigaTabellaCatasto
    {
        public string titolarita { get; set; }
        public string comune { get; set; }
        public string foglio { get; set; }
        public string particella { get; set; }
        public string sub { get; set; }
        public string indirizzo { get; set; }
        public string zona_categoria { get; set; }
        public string classe { get; set; }
        public string consistenza { get; set; }
        public string rendita { get; set; }
        public decimal percentuale_proprieta { get; set; }
        public CEsitoOperazione esito_calcolo_percentuale { get; set; }
        public string codice_fiscale { get; set; }
        public string cognome { get; set; }
        public string nome { get; set; }
        public string luogo_di_nascita { get; set; }
        public string data_di_nascita { get; set; }

        /// <summary>
        /// Joins the fields with "|". For example, codice_fiscale "X", comune "C", foglio "12",
        /// particella "345", sub "6" give "X|C|12|345|6"; an empty sub leaves a trailing "|".
        /// </summary>
        public string GetChiave()
        {
            return this.codice_fiscale + "|" + this.comune + "|" + this.foglio + "|" + this.particella + "|" + this.sub;
        }

        /// <summary>
        /// foglio must be non-null. A row sheet containing "/" is compared with "sezione/foglio"
        /// (row "A/12" matches sezione "A", foglio "12"). Otherwise the section is ignored, so row
        /// "12" also matches sezione "A", foglio "12".
        /// </summary>
        public bool VerificaFoglio(CDatiCatastaliUI_Richiesta uiItem)
        {
            if (this.foglio.Contains("/"))
            {
                string foglio = string.Empty;
                if (String.IsNullOrEmpty(uiItem.sezione))
                    foglio = uiItem.foglio;
                else
                    foglio = uiItem.sezione + "/" + uiItem.foglio;

                return this.foglio == foglio;
            }
            else
            {
                return this.foglio == uiItem.foglio;
            }
        }

    }

}
