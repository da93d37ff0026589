/*
 * Describes one condominium as a CSV row. Each annotated string property pairs a column title with
 * an Ordine value, and the values rise from 5 to 420. codice_catastale_comune, sigla_provincia and
 * IdCondominio carry no annotation. TrasformaInSoggettoFiscale reads the identity and address
 * fields and builds a new CSoggettoFiscale. It wraps the result in a CEsitoOperazione, so callers
 * check the outcome instead of catching exceptions.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using System;

namespace SolteDex.Classi.Dati.ImportDatiDaGC
{
    public class CCondominio
    {

        /// <summary>
        /// Ordine values go 5, 10, then 30 onward in steps of ten, leaving 20 unused. Titles are
        /// upper case except the Swift columns and the fund descriptions, which keep the mixed case
        /// written in Titolo.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 5, Titolo = "CODICE")]
        public string codice { get; set; }
        [CAnnotationPerCsv(Ordine = 10, Titolo = "AMMINISTRATORE")]
        public string amministratore { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "TIPO")]
        public string tipo { get; set; }
        [CAnnotationPerCsv(Ordine = 40, Titolo = "NOME")]
        public string nome { get; set; }
        [CAnnotationPerCsv(Ordine = 50, Titolo = "C_FISC")]
        public string c_fisc { get; set; }
        [CAnnotationPerCsv(Ordine = 60, Titolo = "INDIRIZZO")]
        public string indirizzo { get; set; }
        [CAnnotationPerCsv(Ordine = 70, Titolo = "CIVICO")]
        public string civico { get; set; }
        [CAnnotationPerCsv(Ordine = 80, Titolo = "CAP")]
        public string cap { get; set; }
        [CAnnotationPerCsv(Ordine = 90, Titolo = "COMUNE")]
        public string comune { get; set; }
        [CAnnotationPerCsv(Ordine = 100, Titolo = "PROVINCIA")]
        public string provincia { get; set; }
        /// <summary>
        /// Five numbered banking groups follow, each made of IBAN, SIA, CUC and Swift in that
        /// order. Group n spans Ordine 110 + 40·(n−1) to 140 + 40·(n−1), so for example group 3
        /// spans 190 to 220.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 110, Titolo = "IBAN1")]
        public string iban1 { get; set; }
        [CAnnotationPerCsv(Ordine = 120, Titolo = "SIA1")]
        public string sia1 { get; set; }
        [CAnnotationPerCsv(Ordine = 130, Titolo = "CUC1")]
        public string cuc1 { get; set; }
        [CAnnotationPerCsv(Ordine = 140, Titolo = "Swift1")]
        public string Swift1 { get; set; }
        [CAnnotationPerCsv(Ordine = 150, Titolo = "IBAN2")]
        public string iban2 { get; set; }
        [CAnnotationPerCsv(Ordine = 160, Titolo = "SIA2")]
        public string sia2 { get; set; }
        [CAnnotationPerCsv(Ordine = 170, Titolo = "CUC2")]
        public string cuc2 { get; set; }
        [CAnnotationPerCsv(Ordine = 180, Titolo = "Swift2")]
        public string Swift2 { get; set; }
        [CAnnotationPerCsv(Ordine = 190, Titolo = "IBAN3")]
        public string iban3 { get; set; }
        [CAnnotationPerCsv(Ordine = 200, Titolo = "SIA3")]
        public string sia3 { get; set; }
        [CAnnotationPerCsv(Ordine = 210, Titolo = "CUC3")]
        public string cuc3 { get; set; }
        [CAnnotationPerCsv(Ordine = 220, Titolo = "Swift3")]
        public string Swift3 { get; set; }
        [CAnnotationPerCsv(Ordine = 230, Titolo = "IBAN4")]
        public string iban4 { get; set; }
        [CAnnotationPerCsv(Ordine = 240, Titolo = "SIA4")]
        public string sia4 { get; set; }
        [CAnnotationPerCsv(Ordine = 250, Titolo = "CUC4")]
        public string cuc4 { get; set; }
        [CAnnotationPerCsv(Ordine = 260, Titolo = "Swift4")]
        public string Swift4 { get; set; }
        [CAnnotationPerCsv(Ordine = 270, Titolo = "IBAN5")]
        public string iban5 { get; set; }
        [CAnnotationPerCsv(Ordine = 280, Titolo = "SIA5")]
        public string sia5 { get; set; }
        [CAnnotationPerCsv(Ordine = 290, Titolo = "CUC5")]
        public string cuc5 { get; set; }
        [CAnnotationPerCsv(Ordine = 300, Titolo = "Swift5")]
        public string Swift5 { get; set; }
        /// <summary>
        /// Two cash names and then five fund name/description pairs close the annotated columns,
        /// ending at Ordine 420.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 310, Titolo = "NOME_CASSA1")]
        public string nome_cassa1 { get; set; }
        [CAnnotationPerCsv(Ordine = 320, Titolo = "NOME_CASSA2")]
        public string nome_cassa2 { get; set; }
        [CAnnotationPerCsv(Ordine = 330, Titolo = "NOME_FONDO1")]
        public string nome_fondo1 { get; set; }
        [CAnnotationPerCsv(Ordine = 340, Titolo = "DescrizioneFondo1")]
        public string descrizione_fondo1 { get; set; }
        [CAnnotationPerCsv(Ordine = 350, Titolo = "NOME_FONDO2")]
        public string nome_fondo2 { get; set; }
        [CAnnotationPerCsv(Ordine = 360, Titolo = "DescrizioneFondo2")]
        public string descrizione_fondo2 { get; set; }
        [CAnnotationPerCsv(Ordine = 370, Titolo = "NOME_FONDO3")]
        public string nome_fondo3 { get; set; }
        [CAnnotationPerCsv(Ordine = 380, Titolo = "DescrizioneFondo3")]
        public string descrizione_fondo3 { get; set; }
        [CAnnotationPerCsv(Ordine = 390, Titolo = "NOME_FONDO4")]
        public string nome_fondo4 { get; set; }
        [CAnnotationPerCsv(Ordine = 400, Titolo = "DescrizioneFondo4")]
        public string descrizione_fondo4 { get; set; }
        [CAnnotationPerCsv(Ordine = 410, Titolo = "NOME_FONDO5")]
        public string nome_fondo5 { get; set; }
        [CAnnotationPerCsv(Ordine = 420, Titolo = "DescrizioneFondo5")]
        public string descrizione_fondo5 { get; set; }
        /// <summary>
        /// With no CSV annotation, this property and sigla_provincia are not tied to a column
        /// title. The conversion below takes the province from sigla_provincia, not from provincia.
        /// </summary>
        public string codice_catastale_comune { get; set; }
        public string sigla_provincia { get; set; }

        /// <summary>
        /// Typed as object, so it can hold any identifier form. The conversion below does not copy
        /// it.
        /// </summary>
        public object IdCondominio { get; set; }

        public CEsitoOperazione<CSoggettoFiscale> TrasformaInSoggettoFiscale()
        {
            try
            {
               

                // Only the fiscal code, name and address fields are copied; codice,
                // amministratore, the CSV tipo, and the banking and fund fields are left out. Id
                // is set to 0 and abilitato, attivo, aggiunto and nuovo_soggetto are set to true.
                // tipo and tipoCondominio are always the literal COND. The timestamp is the local
                // DateTime.Now at conversion time.
                var result = new CSoggettoFiscale
                {
                    Id=0,
                    abilitato = true,
                    attivo = true,
                    aggiunto = true,
                    nuovo_soggetto = true,
                    cf_piva = this.c_fisc,
                    nome = this.nome,
                    indirizzo = this.indirizzo,
                    civico = this.civico,
                    cap = this.cap,
                    comune = this.comune,
                    provincia = this.sigla_provincia,
                    codice_catastale_comune = this.codice_catastale_comune,
                    dataora_ultima_modifica = DateTime.Now,
                    tipo = "COND",
                    tipoCondominio = "COND",
                    accedi_comeEnum = AccediCome_Enum.Incaricato,
                };


                return CEsitoOperazione<CSoggettoFiscale>.CreaEsitoOK(result);
            }

            catch (Exception e)
            {
                // Any exception raised while building the object becomes an error result carrying
                // the exception text, so the method itself does not throw.
                return CEsitoOperazione<CSoggettoFiscale>.CreaEsitoErrore($"Errore imprevisto in '{CUtility.GetFunzioneChiamante("TrasformaInSoggettoFiscale")}' - '{e}'", TipoErroreEnum.nonDefinito);
            }
        }
    }
}
