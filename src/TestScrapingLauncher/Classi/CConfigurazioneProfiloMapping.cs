/*
 * Declares the AutoMapper profile that CAutomapperConfig loads. It registers six domain-to-DTO
 * maps and the six matching reverse maps, so each of the six types can be copied to its DTO and
 * back. AutoMapper matches members by name, so a property renamed on only one side stops being
 * copied without any error.
 */
using AutoMapper;
using SolteDex.Classi;
using SolteDex.Classi.Dati;
using MelreRenDLL.Classi.Dati;

namespace TestScrapingLauncher.Classi
{
    public class CConfigurazioniMapping: Profile
    {
        public CConfigurazioniMapping()
        {
            #region OutputDTO
            CreateMap<CConfigurazione, Automapper.Dto.CConfigurazioneDTO>();
            CreateMap<CConfigurazioneProfiloCaronte, Automapper.Dto.CConfigurazioneProfiloDTO>();
            CreateMap<CUltimiParametriLancio, Automapper.Dto.CUltimiParametriLancioDTO>();
            // The domain type CSoggettoFiscale pairs with CCondominioDTO, so the two names differ
            // here.
            CreateMap<CSoggettoFiscale, Automapper.Dto.CCondominioDTO>();
            CreateMap<CDurcFornitori, Automapper.Dto.CDurcFornitoriDTO>();
            CreateMap<CResponsabilePrivacy, Automapper.Dto.CResponsabilePrivacyDTO>();
            #endregion
            #region InputDTO
            CreateMap<Automapper.Dto.CConfigurazioneDTO, CConfigurazione>();
            CreateMap<Automapper.Dto.CConfigurazioneProfiloDTO, CConfigurazioneProfiloCaronte>();
            CreateMap<Automapper.Dto.CUltimiParametriLancioDTO, CUltimiParametriLancio>();
            // Reverse of the CSoggettoFiscale map, turning a CCondominioDTO back into a
            // CSoggettoFiscale.
            CreateMap<Automapper.Dto.CCondominioDTO, CSoggettoFiscale>();
            CreateMap<Automapper.Dto.CDurcFornitoriDTO, CDurcFornitori>();
            CreateMap<Automapper.Dto.CResponsabilePrivacyDTO, CResponsabilePrivacy>();
            #endregion
        }
    }
}
