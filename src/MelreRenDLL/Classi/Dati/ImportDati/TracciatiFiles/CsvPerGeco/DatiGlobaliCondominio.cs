/*
 * Record classes for CSV data about a condominium: the building with its bank accounts and funds,
 * its fiscal years, its millesimi tables with their per-unit rows, and its nominativi. Properties
 * tagged with CAnnotationPerCsv carry a column order and a column title. Untagged properties hold
 * identifiers, catastal references, lists and working flags that travel with a record but have no
 * column. Every tagged property is a string, so numbers, percentages and dates stay as text.
 * CCondominioCSV can also build a CSoggettoFiscale from its fields, and CNominativoCSV derives a
 * list of subalterni and a hash-based key.
 */
using MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco;
using SolteDex.Classi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using static MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco.CAnnotationPerCsv;

namespace MelreRenDLL.Classi.Dati.ImportDati.TracciatiFiles.CsvPerGeco
{
    /// <summary>
    /// Detail row of a millesimi table. Its seven tagged columns match CMillesimiDettaglioCsv one
    /// for one, with the same order and titles. The untagged fields add a name and catastal
    /// references (foglio, particella, sub).
    /// </summary>
    public class CMillesimiDettaglio
    {
        /// <summary>
        /// id_ui is untagged and so gets no column of its own.
        /// </summary>
        public string id_ui { get; set; }

        /// <summary>
        /// The scale code and interno identify the unit within the building's columns.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 1, Titolo = "Cod_Scala")]
        public string CodScala { get; set; }
        [CAnnotationPerCsv(Ordine = 2, Titolo = "Interno")]
        public string Interno { get; set; }
        /// <summary>
        /// The four percentages and the millesimi value are text, so their decimal separator and
        /// rounding are whatever the code filling them produces.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 3, Titolo = "%PR")]
        public string PercentPR { get; set; }
        [CAnnotationPerCsv(Ordine = 4, Titolo = "%IN")]
        public string PercentIN { get; set; }
        [CAnnotationPerCsv(Ordine = 5, Titolo = "%USU")]
        public string PercentUSU { get; set; }
        [CAnnotationPerCsv(Ordine = 6, Titolo = "%NP")]
        public string PercentNP { get; set; }
        [CAnnotationPerCsv(Ordine = 7, Titolo = "mill.")]
        public string Mill { get; set; }

        /// <summary>
        /// These five untagged fields are the only difference from CMillesimiDettaglioCsv.
        /// </summary>
        public string RagioneSociale { get; set; }
        public string CodiceUI { get; set; }
        public string Foglio { get; set; }
        public string Particella { get; set; }
        public string Sub { get; set; }

    }


    /// <summary>
    /// Column-only counterpart of CMillesimiDettaglio: the same id_ui and seven tagged properties,
    /// without the extra name and catastal fields. CMillesimoCSV.Dettagli holds rows of this type.
    /// </summary>
    public class CMillesimiDettaglioCsv
    {
        /// <summary>
        /// Untagged, as in CMillesimiDettaglio.
        /// </summary>
        public string id_ui { get; set; }

        [CAnnotationPerCsv(Ordine = 1, Titolo = "Cod_Scala")]
        public string CodScala { get; set; }
        [CAnnotationPerCsv(Ordine = 2, Titolo = "Interno")]
        public string Interno { get; set; }
        [CAnnotationPerCsv(Ordine = 3, Titolo = "%PR")]
        public string PercentPR { get; set; }
        [CAnnotationPerCsv(Ordine = 4, Titolo = "%IN")]
        public string PercentIN { get; set; }
        [CAnnotationPerCsv(Ordine = 5, Titolo = "%USU")]
        public string PercentUSU { get; set; }
        [CAnnotationPerCsv(Ordine = 6, Titolo = "%NP")]
        public string PercentNP { get; set; }
        [CAnnotationPerCsv(Ordine = 7, Titolo = "mill.")]
        public string Mill { get; set; }
    }

    public class CCondominioCSV
    {
        /// <summary>
        /// Ordine starts at 5 here and then goes up in steps of 10.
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
        /// Up to five bank accounts, each as four columns: IBAN, SIA, CUC and Swift.
        /// TrasformaInSoggettoFiscale does not read these columns; it takes the IBAN from
        /// CoordinateBancarie.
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
        /// Two cash-account names, then five funds, each fund with a name column and a description
        /// column.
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
        /// Untagged. TrasformaInSoggettoFiscale takes the province from sigla_provincia, not from
        /// the provincia column, and copies codice_catastale_comune as it is.
        /// </summary>
        public string codice_catastale_comune { get; set; }
        public string sigla_provincia { get; set; }
        /// <summary>
        /// Both lists start empty, so they are non-null unless a caller assigns null.
        /// </summary>
        public List<CCoordinateBancarieCSV> CoordinateBancarie { get; set; } = new List<CCoordinateBancarieCSV>();
        public List<CCompletaDatiCatastali> CompletaDatiCatastali { get; set; } = new List<CCompletaDatiCatastali>();
        /// <summary>
        /// Typed as object, so any identifier type can be stored; nothing in this class reads it.
        /// </summary>
        public object IdCondominio { get; set; }
        /// <summary>
        /// An int that defaults to 0; nothing in this class reads it.
        /// </summary>
        public int anno_riferimento { get; set; }

        /// <summary>
        /// Permette di trasformare i dati di questa classe in un soggetto fiscale
        /// </summary>
        /// <returns></returns>
        public CEsitoOperazione<CSoggettoFiscale> TrasformaInSoggettoFiscale()
        {
            // Builds a new fiscal subject from the name, tax code and address fields and returns
            // it in datoAggiuntivo of an ok outcome. The codice, amministratore and tipo columns
            // and the IBAN and fund columns are not copied.
            var lEsitoReturn = new CEsitoOperazione<CSoggettoFiscale>(EsitoOperazioneEnum.ok, "Trasforma in soggetto fiscale");

            try
            {
                CSoggettoFiscale lSoggettoFiscaleTmp = null;
                // Id is 0, the subject is flagged as enabled, active, added and new, tipo and
                // tipoCondominio are fixed to "COND", and the modification time is the local clock
                // at the call.
                lSoggettoFiscaleTmp = new CSoggettoFiscale
                {
                    Id = 0,
                    abilitato = true,
                    attivo = true,
                    aggiunto = true,
                    nuovo_soggetto = true,
                    cf_piva = c_fisc,
                    nome = nome,
                    indirizzo = indirizzo,
                    civico = civico,
                    cap = cap,
                    comune = comune,
                    provincia = sigla_provincia,
                    codice_catastale_comune = codice_catastale_comune,
                    dataora_ultima_modifica = DateTime.Now,
                    tipo = "COND",
                    tipoCondominio = "COND",
                    accedi_comeEnum = AccediCome_Enum.Incaricato
                };

                // Only the first bank coordinate whose Predefinito is true supplies the IBAN. If
                // none is marked, iban is not assigned here.
                if (CoordinateBancarie is not null && CoordinateBancarie.Count > 0)
                {
                    foreach (var cBanca in CoordinateBancarie)
                    {
                        if (cBanca.Predefinito == true)
                        {
                            lSoggettoFiscaleTmp.iban = cBanca.Iban;
                            break;
                        }
                    }
                }
                // Assigned only after the whole build succeeds.
                lEsitoReturn.datoAggiuntivo = lSoggettoFiscaleTmp;

            }
            catch (Exception ex)
            {
                // On any exception an error sub-outcome is attached and datoAggiuntivo stays
                // unset, so callers should check the outcome before using the subject.
                lEsitoReturn.AggiungiSottoEsito(new CEsitoOperazione(EsitoOperazioneEnum.errore, $"Errore imprevisto in '{CUtility.GetFunzioneChiamante()}' - {ex}"), true);
            }

            return lEsitoReturn;
        }
    }

    public class CEsercizioCSV
    {
        /// <summary>
        /// Fiscal-year record. Ordine starts at 0 here, so Id comes before the other columns.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 0, Titolo = "Id")]
        public string id { get; set; }


        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id_Condominio")]
        public string id_condominio { get; set; }


        [CAnnotationPerCsv(Ordine = 20, Titolo = "Tipo ES.")]
        public string TipoEs { get; set; }


        [CAnnotationPerCsv(Ordine = 30, Titolo = "Nome breve")]
        public string NomeBreve { get; set; }


        [CAnnotationPerCsv(Ordine = 40, Titolo = "Nome esteso")]
        public string NomeEsteso { get; set; }


        /// <summary>
        /// Start and end dates are text in whatever format the filler used.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 50, Titolo = "Data inizio")]
        public string DataInizio { get; set; }


        [CAnnotationPerCsv(Ordine = 60, Titolo = "Data fine")]
        public string DataFine { get; set; }


        /// <summary>
        /// Untagged untyped identifiers, while id_condominio is the text column kept beside
        /// IdCondominio.
        /// </summary>
        public object IdCondominio { get; set; }
        public object IdBilancio { get; set; }
    }
    public class CMillesimoCSV
    {
        /// <summary>
        /// Header of a millesimi table, linked to its fiscal year and condominium by text ids.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id_Tabella")]
        public string id { get; set; }

        /// <summary>
        /// The column titled Id_Esercizio is stored in the id_bilancio property.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 20, Titolo = "Id_Esercizio")]
        public string id_bilancio { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "Id_Condominio")]
        public string id_Condominio { get; set; }

        [CAnnotationPerCsv(Ordine = 40, Titolo = "NomeBreveEsercizio")]
        public string NomeBreveEsercizio { get; set; }

        [CAnnotationPerCsv(Ordine = 50, Titolo = "CodTab")]
        public string CodTab { get; set; }

        [CAnnotationPerCsv(Ordine = 60, Titolo = "Nome_Tab")]
        public string NomeTab { get; set; }

        [CAnnotationPerCsv(Ordine = 70, Titolo = "Cod_Edificio")]
        public string CodEdificio { get; set; }


        /// <summary>
        /// Untagged list of detail rows that starts empty; it is not written as a column.
        /// </summary>
        public List<CMillesimiDettaglioCsv> Dettagli { get; set; } = new List<CMillesimiDettaglioCsv>();
    }

    /// <summary>
    /// Permette di salvare i dati di una soggetto per Csv
    /// </summary>
    public class CNominativoCSV
    {
        /// <summary>
        /// Tagged columns come in groups: identity and tax codes, main address, postal address, tax
        /// settings, phones and online contacts, and two IBANs.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 10, Titolo = "Id")]
        public string Id { get; set; }

        [CAnnotationPerCsv(Ordine = 20, Titolo = "Titolo")]
        public string Titolo { get; set; }

        [CAnnotationPerCsv(Ordine = 30, Titolo = "Cognome")]
        public string Cognome { get; set; }

        [CAnnotationPerCsv(Ordine = 40, Titolo = "Nome")]
        public string Nome { get; set; }

        [CAnnotationPerCsv(Ordine = 50, Titolo = "Ragione sociale")]
        public string RagioneSociale { get; set; }

        [CAnnotationPerCsv(Ordine = 60, Titolo = "Codice fiscale")]
        public string CodiceFiscale { get; set; }

        [CAnnotationPerCsv(Ordine = 70, Titolo = "Partita Iva")]
        public string PartitaIva { get; set; }

        [CAnnotationPerCsv(Ordine = 80, Titolo = "Presso")]
        public string Presso { get; set; }

        [CAnnotationPerCsv(Ordine = 90, Titolo = "Indirizzo")]
        public string Indirizzo { get; set; }

        [CAnnotationPerCsv(Ordine = 100, Titolo = "NumeroCivico")]
        public string NumeroCivico { get; set; }

        [CAnnotationPerCsv(Ordine = 110, Titolo = "cap")]
        public string Cap { get; set; }

        [CAnnotationPerCsv(Ordine = 120, Titolo = "Città")]
        public string Citta { get; set; }

        [CAnnotationPerCsv(Ordine = 130, Titolo = "Località")]
        public string Localita { get; set; }

        [CAnnotationPerCsv(Ordine = 140, Titolo = "Provincia")]
        public string Provincia { get; set; }

        [CAnnotationPerCsv(Ordine = 150, Titolo = "Codice nazione")]
        public string CodiceNazione { get; set; }

        /// <summary>
        /// The "(postale)" columns repeat the address fields for a separate postal address.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 160, Titolo = "Presso (postale)")]
        public string PressoPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 170, Titolo = "Indirizzo (postale)")]
        public string IndirizzoPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 180, Titolo = "NumeroCivico (postale)")]
        public string NumeroCivicoPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 190, Titolo = "cap (postale)")]
        public string CapPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 200, Titolo = "Città (postale)")]
        public string CittaPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 210, Titolo = "Località (postale)")]
        public string LocalitaPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 220, Titolo = "Provincia (postale)")]
        public string ProvinciaPostale { get; set; }

        [CAnnotationPerCsv(Ordine = 230, Titolo = "Codice nazione (postale)")]
        public string CodiceNazionePostale { get; set; }

        [CAnnotationPerCsv(Ordine = 240, Titolo = "Regime Fiscale")]
        public string RegimeFiscale { get; set; }

        [CAnnotationPerCsv(Ordine = 250, Titolo = "Tipo")]
        public string Tipo { get; set; }

        /// <summary>
        /// The tax-code, rate and ApplicaRASuRP fields are text columns, not numbers or booleans.
        /// </summary>
        [CAnnotationPerCsv(Ordine = 260, Titolo = "Codice Tributo F24")]
        public string CodiceTributoF24 { get; set; }

        [CAnnotationPerCsv(Ordine = 270, Titolo = "PercentualeRA")]
        public string PercentualeRA { get; set; }

        [CAnnotationPerCsv(Ordine = 280, Titolo = "PercentualeIVA")]
        public string PercentualeIVA { get; set; }

        [CAnnotationPerCsv(Ordine = 290, Titolo = "PercentualeRP")]
        public string PercentualeRP { get; set; }

        [CAnnotationPerCsv(Ordine = 300, Titolo = "ApplicaRASuRP")]
        public string ApplicaRASuRP { get; set; }

        [CAnnotationPerCsv(Ordine = 310, Titolo = "Tel1")]
        public string Tel1 { get; set; }

        [CAnnotationPerCsv(Ordine = 320, Titolo = "Tel2")]
        public string Tel2 { get; set; }

        [CAnnotationPerCsv(Ordine = 330, Titolo = "Tel3")]
        public string Tel3 { get; set; }

        [CAnnotationPerCsv(Ordine = 340, Titolo = "Cell1")]
        public string Cell1 { get; set; }

        [CAnnotationPerCsv(Ordine = 350, Titolo = "Cell2")]
        public string Cell2 { get; set; }

        [CAnnotationPerCsv(Ordine = 360, Titolo = "Cell3")]
        public string Cell3 { get; set; }

        [CAnnotationPerCsv(Ordine = 370, Titolo = "Fax")]
        public string Fax { get; set; }

        [CAnnotationPerCsv(Ordine = 380, Titolo = "Email1")]
        public string Email1 { get; set; }

        [CAnnotationPerCsv(Ordine = 390, Titolo = "Email2")]
        public string Email2 { get; set; }

        [CAnnotationPerCsv(Ordine = 400, Titolo = "PEC")]
        public string Pec { get; set; }

        [CAnnotationPerCsv(Ordine = 410, Titolo = "www")]
        public string Www { get; set; }

        [CAnnotationPerCsv(Ordine = 420, Titolo = "iban1")]
        public string Iban1 { get; set; }

        [CAnnotationPerCsv(Ordine = 430, Titolo = "iban2")]
        public string Iban2 { get; set; }

        [CAnnotationPerCsv(Ordine = 440, Titolo = "whatsapp")]
        public string Whatsapp { get; set; }


        /// <summary>
        /// Untagged working data. NominativoId is untyped and starts null, the bool flags default
        /// to false, and the text fields default to "", so they stay non-null until someone assigns
        /// null.
        /// </summary>
        public object NominativoId { get; set; }
        public bool CompletatoDaSorgentiEsterne { get; set; }
        public bool CompletatoDaCatastoAdE { get; set; } = false;
        public string Piano { get; set; } = "";
        public string Edificio { get; set; } = "";
        public string Scala { get; set; } = "";
        public string Interno { get; set; } = "";
        public string Codice { get; set; } = "";
        /// <summary>
        /// May hold several values separated by commas; Subalterni splits it.
        /// </summary>
        public string Subalterno { get; set; } = "";
        public string TipoUi { get; set; } = "";
        public string Progressivo { get; set; } = "";
        public string Ruolo { get; set; } = "";
        public bool GiàElaborato { get; set; } = false;
        public string Vani { get; set; } = "";
        public string Superficie { get; set; } = "";
        public string Rendita { get; set; } = "";
        /// <summary>
        /// Unit and catastal details such as vani, superficie, rendita and millesimi are kept as
        /// text.
        /// </summary>
        public string Millesimi { get; set; } = "";

        /// <summary>
        /// Computed on every read from Subalterno: it is split on commas, each part is trimmed and
        /// empty parts are dropped. For example, " 3, 4,,5 " gives "3", "4", "5". A blank
        /// Subalterno gives an empty list. Each read returns a new list, so changing it does not
        /// change Subalterno.
        /// </summary>
        public System.Collections.Generic.List<string> Subalterni
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Subalterno)) return new List<string>();
                else return Subalterno.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                      .Select(s => s.Trim())
                                      .Where(s => !string.IsNullOrEmpty(s))
                                      .ToList();
            }
        }
        /// <summary>
        /// Recomputed on each read from the identity and main-address fields, joined with no
        /// separator, hashed by CUtility.GeneraHashNumerico and prefixed with "N". Only the joined
        /// text matters: Cognome "AB" with Nome "C" gives the same text as "A" with "BC", and null
        /// fields add nothing. The postal address, contacts, NumeroCivico and Localita do not
        /// affect the key.
        /// </summary>
        public string ChiaveUnivoca
        {
            get
            {
                string lTesto = $"{Titolo}{Cognome}{Nome}{RagioneSociale}{CodiceFiscale}{PartitaIva}{Indirizzo}{Cap}{Citta}{Provincia}{CodiceNazione}";
                BigInteger lHashNumerico = CUtility.GeneraHashNumerico(lTesto, 18);

                return $"N{lHashNumerico}".ToUpper();
            }
        }
        /// <summary>
        /// Untagged catastal references (sezione, foglio, particella and its extension, unit code),
        /// each defaulting to "".
        /// </summary>
        public string sezione { get; set; } = "";
        public string foglio { get; set; } = "";
        public string particella { get; set; } = "";
        public string est_particella { get; set; } = "";
        public string codice_unita { get; set; } = "";
    }
}
