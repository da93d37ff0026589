/*
 * Reads the raw configuration document from the LiteDB file, outside the typed mapping, to recover
 * values still stored under old field names and copy them onto the in-memory configuration. It
 * does work only when the stored version differs from VERSIONE_DB. It records the new version and
 * saves only if at least one value was recovered. Any exception becomes an error outcome and is
 * logged in red on the form.
 */
using LiteDB;
using SolteDex.Classi;
using TestScrapingLauncher.Forms;

namespace TestScrapingLauncher.Classi.Migrations;

/// <summary>
/// Porta un caronte.db scritto da una versione precedente (classi Automapper/Dto) alla forma delle classi Mapping/Dto:
/// i campi dell'esclusione SDI salvati col vecchio nome (escludi_sdi_tmax, EscludiSDITmax, oggi [BsonIgnore])
/// passano al nome attuale (escludi_sdi_dalrinix, EscludiSDIDalrinix).
/// La configurazione è già caricata quando parte: i valori recuperati vanno in quella in memoria, che poi è salvata.
/// </summary>
public class CGestoreMigrations
{
    public const string VERSIONE_DB = "2.2.0";

    private readonly FrmIniziale _formRef;

    public CGestoreMigrations(FrmIniziale pFormRef)
    {
        _formRef = pFormRef;
    }

    public CEsitoOperazione EseguiMigrationsSeNecessario()
    {
        CEsitoOperazione esito = new(EsitoOperazioneEnum.OK, "Aggiornamento database di configurazione");
        CConfigurazione settings = AppCaronte.Session.settings;

        try
        {
            // Nothing to do with no loaded configuration, a version already current or no database
            // file; the outcome stays OK.
            if (settings == null || settings.versioneDB == VERSIONE_DB || !File.Exists(CLiteDB.GetConnectionString()))
            {
                return esito;
            }

            bool modificato = false;
            using (var db = CLiteDB.getLiteDBConnection())
            {
                BsonDocument configurazione = db.GetCollection("configurazione").FindAll().FirstOrDefault();
                if (configurazione == null)
                {
                    return esito;
                }

                BsonArray profili = configurazione["lstProfili"].AsArray ?? new BsonArray();
                // Stored and in-memory profiles are paired by index, and the loop stops at the
                // shorter list: with three stored and two loaded, only the first two are checked.
                for (int i = 0; i < profili.Count && i < settings.lstProfili.Count; i++)
                {
                    if (profili[i].AsDocument.TryGetValue("escludi_sdi_tmax", out BsonValue valore))
                    {
                        settings.lstProfili[i].escludi_sdi_dalrinix = valore.AsBoolean;
                        modificato = true;
                    }
                }

                foreach (var parametri in configurazione["dictUltimiParametriLancio"].AsDocument ?? new BsonDocument())
                {
                    // A key that is not a name of OperazioniDisponibiliEnum, or that has no entry
                    // in memory, is skipped.
                    if (parametri.Value.AsDocument.TryGetValue("EscludiSDITmax", out BsonValue valore) &&
                        Enum.TryParse(parametri.Key, out OperazioniDisponibiliEnum operazione) &&
                        settings.dictUltimiParametriLancio.TryGetValue(operazione, out CUltimiParametriLancio ultimiParametri))
                    {
                        ultimiParametri.EscludiSDIDalrinix = valore.AsBoolean;
                        modificato = true;
                    }
                }
            }

            // When no old field was found the version is left as it was, so the check runs again
            // at the next start; saving happens after the database connection has been closed.
            if (modificato)
            {
                settings.versioneDB = VERSIONE_DB;
                CComuniStatiche.SalvaConfigurazione();
            }
        }
        catch (Exception ex)
        {
            esito.AssegnaEsitoDaEccezione(ex, "Aggiornamento database di configurazione");
            _formRef.Logga(esito.descrizione, Color.Red);
        }

        return esito;
    }
}
