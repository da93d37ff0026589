/*
 * Models a cadastral check request for one condominium and its list of property units, and
 * validates both levels. The outer request carries the condominium identifier, its fiscal code and
 * the unit list. Each unit carries the owner's fiscal code, sheet, parcel and subaltern, the
 * ownership share, and the province and municipality codes. Each Validazione builds a
 * CEsitoSoggetto that starts as ok and runs every check in turn, so when several checks fail the
 * result keeps the message of the last one. Most unit string fields are trimmed and
 * null-normalised by their accessors, so the checks see trimmed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace SolteDex.Classi
{
    public class CDatiCatastali_Richiesta
    {
        public string id_condominio { get; set; }
        public string cf_condominio { get; set; }
        /// <summary>
        /// Starts as an empty list, so Validazione can read Count on a freshly built request; an
        /// empty list fails validation.
        /// </summary>
        public List<CDatiCatastaliUI_Richiesta> listaUI { get; set; } = new List<CDatiCatastaliUI_Richiesta>();

        public CDatiCatastali_Richiesta() { }

        public CDatiCatastali_Richiesta(string pIdCondominio, string pCfCondominio)
        {
            this.id_condominio = pIdCondominio;
            this.cf_condominio = pCfCondominio;
        }

        /// <summary>
        /// Condominium-level check only; the units in listaUI are validated by their own
        /// Validazione and not from here.
        /// </summary>
        public CEsitoSoggetto Validazione()
        {
            CEsitoSoggetto subEsito = new CEsitoSoggetto();
            subEsito.identificativoSoggetto = "";
            subEsito.esito = EsitoOperazioneEnum.ok;

            // A null fiscal code counts as empty and fails. Only a length of exactly 11 passes,
            // and the characters themselves are not checked.
            if ((this.cf_condominio ?? "").Length != 11)
            {
                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = "Codice fiscale condominio fornito ('" + this.cf_condominio + "') non valido. Lunghezza non valida.";
            }

            // This runs after the fiscal-code check, so when both fail this message replaces the
            // earlier one.
            if (this.listaUI.Count == 0)
            {
                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = "Per questo condominio (" + this.cf_condominio + ") non sono stati forniti dati unità immmobiliari da verificare.";
            }

            return subEsito;
        }
    }

    public class CDatiCatastaliUI_Richiesta
    {
        private string _foglio;
        private string _particella;
        private string _sub;
        private string _tipoUnita;
        private string _sigla_provincia;
        private string _codice_catastale_comune;
        private string _sezione;

        //campi di input
        public string id_richiesta { get; set; }
        public string cf_proprietario { get; set; }
        /// <summary>
        /// Trimmed on both set and get, and null becomes empty: setting " 12 " stores and returns
        /// "12", and setting null returns "".
        /// </summary>
        public string foglio { get { return _foglio?.Trim() ?? ""; } set { _foglio = value?.Trim() ?? ""; } }
        public string particella { get { return _particella?.Trim() ?? ""; } set { _particella = value?.Trim() ?? ""; } }
        public string sub { get { return _sub?.Trim() ?? ""; } set { _sub = value?.Trim() ?? ""; } }
        public decimal percentuale_proprieta { get; set; }

        //campi di input relativi al tipo di catasto
        public string tipoUnita { get { return _tipoUnita?.Trim() ?? ""; } set { _tipoUnita = value?.Trim() ?? ""; } }
        /// <summary>
        /// Unlike the other getters, this one has no empty fallback and returns null when the
        /// property was never set. The setter and the constructor always store a non-null value.
        /// </summary>
        public string sigla_provincia { get { return _sigla_provincia?.Trim(); } set { _sigla_provincia = value?.Trim() ?? ""; } }
        public string codice_catastale_comune { get { return _codice_catastale_comune?.Trim() ?? ""; } set { _codice_catastale_comune = value?.Trim() ?? ""; } }
        public string sezione { get { return _sezione?.Trim() ?? ""; } set { _sezione = value?.Trim() ?? ""; } }

        public CDatiCatastaliUI_Richiesta() { }

        /// <summary>
        /// pIdUnita becomes id_richiesta. Null arguments become empty strings, and the trimming
        /// setters then trim every field except id_richiesta and cf_proprietario.
        /// </summary>
        public CDatiCatastaliUI_Richiesta(string pIdUnita, string pCfProprietario, string pSezione, string pFoglio, string pParticella, string pSub, decimal pPercentualeProprieta, string pTipoUnita, string pSiglaProvincia, string pCodiceCatastaleComune)
        {
            this.id_richiesta = pIdUnita ?? "";
            this.cf_proprietario = pCfProprietario ?? "";
            this.sezione = pSezione ?? "";
            this.foglio = pFoglio ?? "";
            this.particella = pParticella ?? "";
            this.sub = pSub ?? "";
            this.percentuale_proprieta = pPercentualeProprieta;
            this.tipoUnita = pTipoUnita ?? "";
            this.sigla_provincia = pSiglaProvincia ?? "";
            this.codice_catastale_comune = pCodiceCatastaleComune ?? "";
        }

        /// <summary>
        /// The subject identifier is the unit's id_richiesta, so a caller can match the result back
        /// to the unit.
        /// </summary>
        public CEsitoSoggetto Validazione()
        {
            CEsitoSoggetto subEsito = new CEsitoSoggetto();
            subEsito.identificativoSoggetto = this.id_richiesta;
            subEsito.esito = EsitoOperazioneEnum.ok;

            // The comparison is exact after trimming, so a lowercase "f" fails.
            if (this.tipoUnita != "F" && this.tipoUnita != "T")
            {
                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = "Tipo unità fornito ('" + this.tipoUnita + "') non valido. Valori ammessi: F=Fabbricato, T=Terreno.";
            }

            // 11 or 16 characters pass and any other length fails (15 fails, 16 passes). Null is
            // treated as empty, and no trimming happens for this field.
            if ((this.cf_proprietario ?? "").Length != 11 && (this.cf_proprietario ?? "").Length != 16)
            {
                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = "Codice fiscale/Partita Iva proprietario fornito ('" + this.cf_proprietario + "') non valido. Lunghezza non valida.";
            }

            // The null test also covers a sigla_provincia that was never set; after trimming, only
            // exactly two characters pass.
            if (String.IsNullOrEmpty(this.sigla_provincia) || this.sigla_provincia.Length != 2)
            {
                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = "Provincia fornita ('" + this.sigla_provincia + "') non valida.";
            }

            // Only exactly four characters pass after trimming; the content is not checked.
            if (String.IsNullOrEmpty(this.codice_catastale_comune) || this.codice_catastale_comune.Length != 4)
            {
                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = "Codice catastale comune fornito ('" + this.codice_catastale_comune + "') non valido.";
            }


            // Lists every missing part in one message. For example, foglio "12" with an empty
            // particella and sub gives "Non specificati: particella,subalterno".
            if (String.IsNullOrEmpty(this.foglio) || String.IsNullOrEmpty(this.particella) || String.IsNullOrEmpty(this.sub))
            {
                List<string> datiMancanti = new List<string>();
                if (String.IsNullOrEmpty(this.foglio)) datiMancanti.Add("foglio");
                if (String.IsNullOrEmpty(this.particella)) datiMancanti.Add("particella");
                if (String.IsNullOrEmpty(this.sub)) datiMancanti.Add("subalterno");

                string strDatiMancanti = "Non specificati: " + String.Join(",", datiMancanti);

                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = "Sono stati forniti dati catastali non validi (" + strDatiMancanti + ")";

            }

            // The bounds are inclusive: 0 and 100 pass, while -1 and 100.5 fail.
            if (this.percentuale_proprieta <0 || this.percentuale_proprieta > 100)
            {
                subEsito.esito = EsitoOperazioneEnum.errore;
                subEsito.codiceErrore = TipoErroreEnum.DatiRichiestaNonValidi;
                subEsito.descrizione = String.Format("Percentuale proprietà da verificare ('{0}') non valida.", this.percentuale_proprieta);
            }


            return subEsito;
        }

    }
}
