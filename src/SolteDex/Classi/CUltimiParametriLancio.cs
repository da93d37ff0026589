using TestScrapingLauncher.Classi.Mapping.Dto;

namespace SolteDex.Classi
{
    // Ultimi parametri con cui l'utente ha lanciato un'operazione (CConfigurazione.dictUltimiParametriLancio):
    // sono gli stessi dati che si salvano in caronte.db (CUltimiParametriLancioDB, CEstensioniMapping.MapToDb/MapToModel)
    public class CUltimiParametriLancio : CUltimiParametriLancioDB
    {
    }
}
