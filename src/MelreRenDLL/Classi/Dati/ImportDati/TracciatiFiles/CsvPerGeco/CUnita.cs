using MelreRenDLL.Classi.Dati.ImportDati;
using System.Numerics;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco
{
    /// <summary>
    /// Classe che rappresenta un'unità immobiliare e le sue informazioni correlate.
    /// </summary>
    public class CUnitaImmobiliareCSV
    {
        /// <summary>
        /// Identificativo dell'unità immobiliare
        /// </summary>
        [CAnnotationPerCsv(Ordine = 0, Titolo = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Identificativo del condominio
        /// </summary>
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id_Condominio")]
        public string id_condominio { get; set; }

        /// <summary>
        /// Identificativo univoco dell'edificio
        /// </summary>
        [CAnnotationPerCsv(Ordine = 30, Titolo = "Cod_Edificio")]
        public string cod_edificio { get; set; }
        /// <summary>
        /// nome dell'edificio
        /// </summary>
        [CAnnotationPerCsv(Ordine = 40, Titolo = "nome_edificio")]
        public string nome_edificio { get; set; }

        /// <summary>
        /// Codice della scala a cui appartiene l'unità immobiliare
        /// </summary>
        [CAnnotationPerCsv(Ordine = 50, Titolo = "Cod_Scala")]
        public string cod_scala { get; set; }

        /// <summary>
        /// Nome della scala a cui appartiene l'unità immobiliare
        /// </summary>
        [CAnnotationPerCsv(Ordine = 60, Titolo = "nome_scala")]
        public string nome_scala { get; set; }

        /// <summary>
        /// Identificativo univoco dell'interno
        /// </summary>
        [CAnnotationPerCsv(Ordine = 70, Titolo = "Interno")]
        public string interno { get; set; }

        /// <summary>
        /// Tipologia catastale dell'unità immobiliare
        /// </summary>
        [CAnnotationPerCsv(Ordine = 80, Titolo = "Tipo cat.")]
        public string tipo_cat { get; set; }

        /// <summary>
        /// Tipologia dell'unità immobiliare
        /// </summary>
        [CAnnotationPerCsv(Ordine = 90, Titolo = "Tipo UI")]
        public string tipo_ui { get; set; }

        /// <summary>
        /// Piano in cui si trova l'unità immobiliare
        /// </summary>
        [CAnnotationPerCsv(Ordine = 100, Titolo = "Piano")]
        public string piano { get; set; }

        /// <summary>
        /// Categoria catastale dell'unità immobiliare
        /// </summary>
        [CAnnotationPerCsv(Ordine = 110, Titolo = "Tipo Abit.")]
        public string tipo_abit { get; set; }

        /// <summary>
        /// Millesimi generali 
        /// </summary>
        [CAnnotationPerCsv(Ordine = 120, Titolo = "mill. PR")]
        public string mill_pr { get; set; }

        /// <summary>
        /// Sezione dei terreni
        /// </summary>
        [CAnnotationPerCsv(Ordine = 130, Titolo = "Sezione")]
        public string sezione { get; set; }
        /// <summary>
        /// Foglio catastale
        /// </summary>
        [CAnnotationPerCsv(Ordine = 140, Titolo = "Foglio")]
        public string foglio { get; set; }
        /// <summary>
        /// Num particella
        /// </summary>
        [CAnnotationPerCsv(Ordine = 150, Titolo = "Particella")]
        public string particella { get; set; }
        /// <summary>
        /// Estensioni particelle U.I.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 160, Titolo = "Est_particella")]
        public string est_particella { get; set; }
        /// <summary>
        /// sub catastale
        /// </summary>
        [CAnnotationPerCsv(Ordine = 170, Titolo = "Sub.")]
        public string sub { get; set; }
        /// <summary>
        /// Ruolo del nominativo (proprietario, conduttore, ecc.)
        /// </summary>
        [CAnnotationPerCsv(Ordine = 180, Titolo = "Ruolo")]
        public string ruolo { get; set; }

        /// <summary>
        /// % nel registro
        /// </summary>
        [CAnnotationPerCsv(Ordine = 190, Titolo = "% reg")]
        public string percent_reg { get; set; }

        /// <summary>
        /// % detrazione
        /// </summary>
        [CAnnotationPerCsv(Ordine = 200, Titolo = "% det")]
        public string percent_det { get; set; }

        /// <summary>
        /// % sul bilancio
        /// </summary>
        [CAnnotationPerCsv(Ordine = 210, Titolo = "% bil")]
        public string percent_bil { get; set; }

        /// <summary>
        /// Identificativo numerico del nominativo
        /// </summary>
        [CAnnotationPerCsv(Ordine = 230, Titolo = "Id_Nominativo")]
        public string id_nominativo { get; set; }

        /// <summary>
        /// Cognome del nominativo
        /// </summary>
        [CAnnotationPerCsv(Ordine = 240, Titolo = "Cognome")]
        public string cognome { get; set; }

        /// <summary>
        /// Nome del nominativo
        /// </summary>
        [CAnnotationPerCsv(Ordine = 250, Titolo = "Nome")]
        public string nome { get; set; }

        /// <summary>
        /// Ragione sociale del nominativo (in caso di persona giuridica)
        /// </summary>
        [CAnnotationPerCsv(Ordine = 260, Titolo = "Ragione sociale")]
        public string ragione_sociale { get; set; }

        /// <summary>
        /// Codice fiscale del nominativo
        /// </summary>
        [CAnnotationPerCsv(Ordine = 270, Titolo = "Codice fiscale")]
        public string codice_fiscale { get; set; }

        /// <summary>
        /// Partita iva
        /// </summary>
        [CAnnotationPerCsv(Ordine = 280, Titolo = "Partita Iva")]
        public string partita_iva { get; set; }
        /// <summary>
        /// From here on no property carries CAnnotationPerCsv, so none of them becomes a column of
        /// the Geco CSV.
        /// </summary>
        public decimal importo_spesa { get; set; }

        public decimal percentuale_proprieta { get; set; }
        public object IdCondominio { get; set; }

        public object IdUnitaImmobiliare { get; set; }

        public bool CodiceFiscalePresente { get; set; }

        public string Progressivo { get; set; }
        public string codice_unita { get; set; } = "";
        /// <summary>
        /// The same value as codice_unita. It reads "" rather than null until codice_unita is set.
        /// </summary>
        public string ChiaveCalcolataBrainware { get { return codice_unita; } }
        public string categoria { get; set; }
        public string classe { get; set; }
        public string consistenza { get; set; }
        public string rendita { get; set; }
        public string partita_catastale { get; set; }
        public bool AggiuntaDaElaborazione { get; set; }
        public bool CompletatoDaCatastoAdE { get; set; }

        /// <summary>
        /// Null parts become empty between the separators. Example: codice_fiscale "X", sezione
        /// null, foglio "12", particella "345", sub "6" gives "X||12|345|6".
        /// </summary>
        public string GetChiave()
        {
            return this.codice_fiscale + "|" +
                   this.sezione + "|" +
                   this.foglio + "|" +
                   this.particella + "|" +
                   this.sub;
        }
    }

    /// <summary>
    /// Not annotated, so it is never written by GeneraCsvPerGeco.
    /// </summary>
    public class CUITipo
    {
        public object IdUnitaImmobiliare { get; set; }

        public int Tipologia { get; set; }

        public int PresenzaNonPrincipali { get; set; }
    }

    /// <summary>
    /// Tipologia del soggetto nella composizione dell'unità immobiliare (uiComposizione.Tipologia del database GC)
    /// </summary>
    public enum CPercentualeAttributoEnum
    {
        /// <summary>
        /// The numeric value is the one stored in Tipologia, so it must not change.
        /// </summary>
        Comproprietario = 3
    }
}
