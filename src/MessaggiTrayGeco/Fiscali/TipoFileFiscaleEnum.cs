namespace MessaggiTrayGeco.Fiscali
{
    /// <summary>
    /// Tipo del file fiscale da inviare tramite il Launcher
    /// </summary>
    public enum TipoFileFiscaleEnum
    {
        /// <summary>
        /// Values step by ten. They travel inside pipe messages, so keep existing numbers
        /// unchanged.
        /// </summary>
        nessuno = 0,
        cu = 10,
        mod770 = 20,
        cs = 30
    }
}
