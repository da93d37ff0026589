namespace TestScrapingLauncher.Classi
{
    // Marchio con cui il programma è distribuito (AppCaronte.Session.Brand)
    public enum EnumBrandSoftware
    {
        /// <summary>
        /// The first member is 0 and therefore the default value.
        /// </summary>
        DalriNixLab = 0,
        Gartevia,
        BelteDex
    }

    // Servizio di postalizzazione scelto nel profilo (CPostalizzazioneConfig.Codice)
    public enum PostalizzatoreEnum
    {
        nonDefinito = 0
    }
}
