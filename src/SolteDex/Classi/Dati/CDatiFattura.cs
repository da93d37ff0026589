/*
 * Holds one invoice: its identifying keys, supplier and customer fields, amounts, the paths of the
 * downloaded copies and the parsed XML data in datiFatturaADE. ChiaveUnicaFattura and
 * NomeFileFattura build the same five-part key, the second one made usable as a file name.
 * TotaleFattura is derived from the two amounts. A group of alias properties read and write the
 * same backing values under other names, so both sets of names always agree.
 */
using System;

namespace SolteDex.Classi.Dati
{
    public class CDatiFattura
    {
        public string IdProfilo { get; set; }
        public string IdSoggettoFiscale { get; set; }
        public string NomeSoggettoFiscale { get; set; }

        /// <summary>
        /// Null strings become empty parts. DataEmissione is formatted with the default
        /// DateTime.ToString, so the key depends on the current culture and includes the time. Two
        /// invoices differing only in profile or subject get different keys.
        /// </summary>
        public string ChiaveUnicaFattura { get { return string.Format("{0}_{1}_{2}_{3}_{4}",
                                                                                                                        IdProfilo, IdSoggettoFiscale, NumeroFattura, DataEmissione, IdentificativoFornitore); } }
        /// <summary>
        /// usato per nomalizzare il nome del file fattura.
        /// SOSTITUISCE I CARATTERI CHE NON POSSO FARE PARTE DEL NOME FILE
        /// </summary>
        public string NomeFileFattura
        {
            get {
                // Same five parts as ChiaveUnicaFattura. The default date format usually contains
                // characters such as '/' or ':', which the loop below turns into '_', so the name
                // differs from the key.
                string nomeFile = string.Format("{0}_{1}_{2}_{3}_{4}", IdProfilo, IdSoggettoFiscale, NumeroFattura, DataEmissione, IdentificativoFornitore);
                var caratteriErrati = System.IO.Path.GetInvalidFileNameChars();
                // Each invalid character is replaced one by one; spaces are valid and stay. For
                // example "a/b:c" becomes "a_b_c".
                foreach (var car in caratteriErrati)
                {
                    nomeFile = nomeFile.Replace(car, '_');
                }
                return nomeFile;
            }
        }
        public string TipoFattura { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroFattura { get; set; }
        public DateTime DataEmissione { get; set; }
        public string IdentificativoFornitore { get; set; }
        public string NomeFornitore { get; set; }
        public string CodicePaeseFornitore { get; set; }
        public string PartitaIvaFornitore { get; set; }
        public string IndirizzoFornitore { get; set; }
        public string CodicePaeseCliente { get; set; }
        public string PartitaIvaCliente { get; set; }
        public string NomeCliente { get; set; }
        public string IndirizzoCliente { get; set; }
        public decimal Imponibile { get; set; }
        public decimal Imposta { get; set; }
        /// <summary>
        /// Computed on each read, with no setter; for example 100 + 22 gives 122.
        /// </summary>
        public decimal TotaleFattura { get { return Imponibile + Imposta; } }

        public string SdiFile { get; set; }
        public string FattureConsegnate { get; set; }
        public DateTime DataRicezione { get; set; }

        public string BolloVirtuale { get; set; }

        /// <summary>
        /// Initialised so it is not null on a new instance; AggiungiFatturaAdElencoScaricate
        /// replaces it with the parsed data.
        /// </summary>
        public CDatiFatturaADE datiFatturaADE { get; set; } = new CDatiFatturaADE();


        public CDurcFornitori InfoDurc { get; set; }
        public string PercorsoFileXmlScaricato { get; set; }
        public string PercorsoFilePdfScaricato { get; set; }
        public bool HaAllegati { get; set; }

        // nomi usati dall'archivio fatture (CFatturaDB) per gli stessi dati
        public string IdCedentePrestatore { get { return IdentificativoFornitore; } set { IdentificativoFornitore = value; } }
        public string RagSocCedentePrestatore { get { return NomeFornitore; } set { NomeFornitore = value; } }
        public string RagSocCessionarioCommittente { get { return NomeCliente; } set { NomeCliente = value; } }
        /// <summary>
        /// A separate stored value, not an alias of PartitaIvaCliente or any other property.
        /// </summary>
        public string IdCessionarioCommittente { get; set; }
        public string EmessaRicevuta { get; set; }
        // colonna "Emessa / Ricevuta" dell'archivio fatture (UcConsultazioneFatture)
        public string EmessaRicevutaDescrizione { get { return EmessaRicevuta == "E" ? "Emessa" : EmessaRicevuta == "R" ? "Ricevuta" : ""; } }
        public bool InConservazioneSuServer { get; set; }
        public DateTime DataDownload { get; set; }
        public override string ToString()
        {
            // Supplier id and supplier name are concatenated with no space between them.
            return string.Format("Fattura {0} Data {1} ", NumeroFattura, DataEmissione) +
"Fornitore " + IdentificativoFornitore + NomeFornitore +
" Cliente " + NomeCliente;
        }

    }
}
