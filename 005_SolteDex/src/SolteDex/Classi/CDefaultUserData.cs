namespace SolteDex.Classi
{
    // Credenziali predefinite del Caf (in Base64). I valori del produttore non sono noti: restano segnaposto.
    public static class CDefaultUserData
    {
        public const string UserName = "<UserName>";
        public const string Password = "<Password>";
        public const string CodPin = "<CodPin>";
        public const string COD_SEG = "<COD_SEG>";
    }
}
