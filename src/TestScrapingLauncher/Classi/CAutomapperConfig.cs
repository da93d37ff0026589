/*
 * Builds an AutoMapper configuration that loads the CConfigurazioniMapping profile and no other.
 */
using AutoMapper;

namespace TestScrapingLauncher.Classi
{
    public static class CAutomapperConfig
    {
        public static MapperConfiguration getAutomapperConf()
        {
            return new MapperConfiguration(cfg => cfg.AddProfile(typeof(CConfigurazioniMapping)));
        }
    }
}
