/*
 * Tracciato telematico del modello 770/2026 (ritenute dell'anno 2025) come lo scrive e lo legge Caronte: CL770DaScraping lo genera
 * dai versamenti F24 del condominio, CLFiscali e C770Parser lo rileggono. Segue le specifiche tecniche dell'Agenzia delle Entrate
 * (record di 1900 caratteri, record A, B, quadri, Z), ridotte ai dati che il programma tratta; le posizioni sono quelle qui sotto.
 * Ogni record: 1897 caratteri di dati, 'A' in posizione 1898, CR LF.
 *
 * Record A (testa della fornitura, uno)
 *   1        "A"
 *   16-20    codice fornitura "77026"
 *   21-22    tipo fornitore (10 = intermediario)
 *   23-38    codice fiscale del fornitore
 *   39-54    identificativo del produttore del software
 * Record B (frontespizio, uno per sostituto d'imposta)
 *   1        "B"
 *   2-17     codice fiscale del sostituto
 *   18-25    progressivo modulo (00000001)
 *   26-85    denominazione
 *   86-185   indirizzo di posta elettronica
 *   186      tipologia di invio (0 = dichiarazione originale)
 *   187-202  codice fiscale del rappresentante firmatario (l'amministratore)
 *   203-226  cognome, 227-246 nome del rappresentante firmatario
 *   247-248  codice carica (13 = amministratore di condominio)
 *   249      firma del dichiarante (1/0)
 *   250      gestione ordinaria, redditi di lavoro autonomo (1/0)
 *   251-266  codice fiscale dell'incaricato della trasmissione
 *   267      impegno alla presentazione telematica (1 = dichiarazione predisposta dal sostituto)
 *   268-275  data dell'impegno (GGMMAAAA)
 *   276      ricezione dell'avviso telematico (1/0)
 *   277      invio dell'avviso telematico all'intermediario (1/0)
 * Record E (quadro ST, sezione I: un rigo per versamento; i record che servono, dopo il B del sostituto)
 *   1        "E"
 *   2-17     codice fiscale del sostituto
 *   18-25    progressivo modulo (00000001)
 *   90-1889  75 campi non posizionali: codice "STrrrccc" (rigo rrr, colonna ccc) di 8 caratteri e valore di 16
 *            (importi in centesimi di euro allineati a destra, il resto a sinistra; i campi vuoti non si scrivono)
 *            colonne: 001 periodo di riferimento (MMAAAA), 002 ritenute operate, 003 importo versato, 004 interessi,
 *                     005 ravvedimento (1), 006 note, 007 codice tributo, 008 data del versamento (GGMMAAAA)
 * Record Z (coda, uno)
 *   1        "Z"
 *   16-24    numero dei record B
 *   25-33    numero dei record E
 */
using Common.Entità;
using Common.GestioneErrori;
using Common.Validatori;
using Fiscali.Anno2026.Modello770.SorgenteDati;
using Fiscali.Forniture;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fiscali.Anno2026.Modello770
{
    /// <summary>
    /// Tracciato telematico del 770/2026 (fornitura ModelloSTLP): il layout è descritto in testa al file
    /// </summary>
    public class C770_Tracciato : CTracciatoADE
    {
        public override int AnnoFiscale => 2026;
        public override TipoFornituraADE TipoFornitura => TipoFornituraADE.ModelloSTLP;
        public override string EstensioneFile => "txt";
        internal override string CodiceFornitura => "77026";

        /// <summary>
        /// Dati del tracciato: importati da Importa o letti dal file
        /// </summary>
        internal C770_SorgenteDati SorgenteDati { get; private set; }

        public override CEsitoBase Importa(CBase pDati)
        {
            // A wrong data type and an empty list both fail the same way. SorgenteDati then keeps
            // its previous content.
            if (pDati is not C770_SorgenteDati sorgenteDati || sorgenteDati.SostitutiImposta.Count == 0)
                return Esito(EsitoOperazione.erroreGestito, "Nessun sostituto d'imposta da importare nel tracciato 770/2026");

            SorgenteDati = sorgenteDati;
            return Esito(EsitoOperazione.eseguitoOK, $"Importati nel tracciato 770/2026 {sorgenteDati.SostitutiImposta.Count} sostituti d'imposta");
        }

        public override CEsitoBase<List<CCondominioFiscali>> GetCondomini()
        {
            // The result starts as an error, so an empty tracciato returns it unchanged.
            var esito = new CEsitoBase<List<CCondominioFiscali>> { Titolo = "Condomini nel tracciato 770/2026", Risultato = EsitoOperazione.erroreGestito, Descrizione = "Il tracciato è vuoto" };
            if (SorgenteDati == null)
                return esito;

            esito.Dato = SorgenteDati.SostitutiImposta.Select(s => new CCondominioFiscali
            {
                CodiceFiscale = s.CodiceFiscale,
                Denominazione = s.RagioneSociale,
                CodiceFiscaleAmministratore = SorgenteDati.Amministratore?.CodiceFiscale ?? string.Empty
            }).ToList();
            esito.Risultato = EsitoOperazione.eseguitoOK;
            esito.Descrizione = $"{esito.Dato.Count} condomini";
            return esito;
        }

        protected override List<string> GeneraRecord()
        {
            if (SorgenteDati == null)
                throw new InvalidOperationException("Nessun dato importato nel tracciato 770/2026");

            // With no administrator, the B records still get blank names and code carica 0,
            // written as "00".
            var amministratore = SorgenteDati.Amministratore ?? new C770_Amministratore();
            var record = new List<string>
            {
                ChiudiRecord("A" + Alfa("", 14) + CodiceFornitura + Numerico((int)SorgenteDati.TipoFornitore, 2)
                    + Alfa(SorgenteDati.CodiceFiscaleFornitore, 16) + Alfa(SorgenteDati.IdentificativoProduttoreSoftware, 16))
            };
            int numeroRecordE = 0;
            foreach (var sostituto in SorgenteDati.SostitutiImposta)
            {
                // The fiscal code (2-17) and module 00000001 (18-25) are shared by B and E. Leggi
                // links each E to its B through positions 2-17.
                string parteFissa = Alfa(sostituto.CodiceFiscale, 16) + Numerico(1, 8);
                // The field order and widths give the positions in the file header: 1+16+8+60 =
                // 85, +100 = 185, and so on up to 277. Change widths only together with the
                // layout.
                record.Add(ChiudiRecord("B" + parteFissa + Alfa(sostituto.RagioneSociale, 60) + Alfa(sostituto.Email, 100)
                    + Numerico((int)sostituto.TipologiaInvio, 1) + Alfa(amministratore.CodiceFiscale, 16) + Alfa(amministratore.Cognome, 24)
                    + Alfa(amministratore.Nome, 20) + Numerico((int)amministratore.CodiceCarica, 2) + Flag(sostituto.FirmaDichiarante)
                    + Flag(sostituto.GestioneOrdinaria_Autonomo) + Alfa(sostituto.CodiceFiscaleIncaricato, 16)
                    + Numerico((int)sostituto.ImpegnoATrasmettereInViaTelematicaLaDichiarazione, 1)
                    + Data(sostituto.DataImpegnoATrasmettereInViaTelematicaLaDichiarazione)
                    + Flag(sostituto.RicezioneAvvisoTelematico) + Flag(sostituto.InvioAvvisoTelematicoAllIntermediario)));

                var campi = new List<(string Codice, string Valore)>();
                for (int i = 0; i < sostituto.RitenuteOperate.Count; i++)
                {
                    var dato = sostituto.RitenuteOperate[i];
                    // Row numbers follow list order, starting at ST001. With three digits, only
                    // 999 rows keep the code at 8 characters.
                    string rigo = $"ST{i + 1:000}";
                    // The month has two digits, followed by the year before the fiscal one: month
                    // 3 gives "032025".
                    campi.Add((rigo + "001", $"{dato.MeseRiferimento:00}{AnnoFiscale - 1}"));
                    campi.Add((rigo + "002", Importo(dato.RitenuteOperate)));
                    campi.Add((rigo + "003", Importo(dato.ImportoVersato)));
                    campi.Add((rigo + "004", Importo(dato.Interessi)));
                    // Without ravvedimento the value is "", which the layout leaves unwritten.
                    campi.Add((rigo + "005", dato.Ravvedimento ? "1" : ""));
                    campi.Add((rigo + "006", dato.Note));
                    campi.Add((rigo + "007", dato.CodiceTributo));
                    campi.Add((rigo + "008", Data(dato.DataVersamento)));
                }
                // The fields may span several E records, so every E record returned is counted for
                // the Z record.
                var recordE = RecordNonPosizionali("E" + parteFissa, campi);
                numeroRecordE += recordE.Count;
                record.AddRange(recordE);
            }
            // "Z" plus 14 blanks places the B count at 16-24 and the E count at 25-33.
            record.Add(ChiudiRecord("Z" + Alfa("", 14) + Numerico(SorgenteDati.SostitutiImposta.Count, 9) + Numerico(numeroRecordE, 9)));
            return record;
        }

        internal override CEsitoBase Leggi(List<string> pRecord)
        {
            // The first record must be A and the last Z. An empty list or a non-numeric count
            // throws instead of returning an error result.
            string recordA = pRecord[0];
            var sorgenteDati = new C770_SorgenteDati
            {
                TipoFornitore = (TipoFornitore)int.Parse(Campo(recordA, 21, 2)),
                CodiceFiscaleFornitore = Campo(recordA, 23, 16),
                IdentificativoProduttoreSoftware = Campo(recordA, 39, 16)
            };
            var sostituti = new Dictionary<string, C770_SostitutoImposta>();
            int numeroRecordE = 0;
            foreach (string record in pRecord)
            {
                string codiceFiscale = Campo(record, 2, 16);
                if (record[0] == 'B')
                {
                    // Only the first B gives the administrator. The writer repeats the same
                    // administrator on every B.
                    sorgenteDati.Amministratore ??= new C770_Amministratore
                    {
                        CodiceFiscale = Campo(record, 187, 16),
                        Cognome = Campo(record, 203, 24),
                        Nome = Campo(record, 227, 20),
                        CodiceCarica = (eCodiceCarica)int.Parse(Campo(record, 247, 2))
                    };
                    // Only these frontespizio fields are read back. The type of sending, the
                    // flags, the commitment and its date keep their defaults.
                    var sostituto = new C770_SostitutoImposta
                    {
                        CodiceFiscale = codiceFiscale,
                        RagioneSociale = Campo(record, 26, 60),
                        Email = Campo(record, 86, 100),
                        CodiceFiscaleIncaricato = Campo(record, 251, 16)
                    };
                    // Two B records with the same fiscal code both enter the list, but E records
                    // go to the later one. The dictionary count then no longer matches the Z
                    // record.
                    sostituti[codiceFiscale] = sostituto;
                    sorgenteDati.AggiungiSostitutoImposta(sostituto);
                }
                else if (record[0] == 'E')
                {
                    numeroRecordE++;
                    // An E record before its B fails, and SorgenteDati is left unchanged.
                    if (!sostituti.TryGetValue(codiceFiscale, out var sostituto))
                        return Esito(EsitoOperazione.ErroreDati, $"Quadro ST del sostituto {codiceFiscale} senza il suo frontespizio (record B)");

                    foreach (var (codice, valore) in CampiNonPosizionali(record).Where(c => c.Codice.StartsWith("ST")))
                    {
                        // The row comes from characters 3-5 of the code: "ST012003" gives row 12,
                        // column "003".
                        int rigo = int.Parse(codice.Substring(2, 3));
                        // Rows are padded up to the highest one seen, so rows split across E
                        // records, or left missing, still land at their index.
                        while (sostituto.RitenuteOperate.Count < rigo)
                            sostituto.RitenuteOperate.Add(new C770_DatoST());
                        var dato = sostituto.RitenuteOperate[rigo - 1];
                        switch (codice.Substring(5))
                        {
                            // Only the month is read. The year in the value is ignored.
                            case "001": dato.MeseRiferimento = int.Parse(valore.Substring(0, 2)); break;
                            case "002": dato.RitenuteOperate = LeggiImporto(valore); break;
                            case "003": dato.ImportoVersato = LeggiImporto(valore); break;
                            case "004": dato.Interessi = LeggiImporto(valore); break;
                            case "005": dato.Ravvedimento = valore == "1"; break;
                            case "006": dato.Note = valore; break;
                            case "007": dato.CodiceTributo = valore; break;
                            case "008": dato.DataVersamento = LeggiData(valore); break;
                        }
                    }
                }
            }

            string recordZ = pRecord[pRecord.Count - 1];
            // The counts are checked only after reading. SorgenteDati is replaced only when they
            // match.
            if (int.Parse(Campo(recordZ, 16, 9)) != sostituti.Count || int.Parse(Campo(recordZ, 25, 9)) != numeroRecordE)
                return Esito(EsitoOperazione.ErroreDati, "Il numero dei record B ed E non è quello indicato nel record Z");

            SorgenteDati = sorgenteDati;
            return Esito(EsitoOperazione.eseguitoOK, $"Letti dal file 770/2026 {sostituti.Count} sostituti d'imposta");
        }
    }
}
