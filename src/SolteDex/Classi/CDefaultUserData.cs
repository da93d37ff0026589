namespace SolteDex.Classi
{
    // Credenziali predefinite del Caf (in Base64). I valori del produttore non sono noti: restano segnaposto, in Base64 anch'essi
    // ("<UserName>", "<Password>", "<CodPin>", "<COD_SEG>"), così Base64Decode li legge e i controlli del Caf rifiutano.
    public static class CDefaultUserData
    {
        /// <summary>
        /// These are const, so their values are compiled into every assembly that references them.
        /// </summary>
        public const string UserName = "PFVzZXJOYW1lPg==";
        public const string Password = "PFMwd2P5a5KlZx==";
        public const string CodPin = "PENvZFBpbj4=";
        public const string COD_SEG = "PENPRF9TRUc+";
    }
}
