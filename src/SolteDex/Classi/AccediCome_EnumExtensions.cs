/*
 * Maps each way of accessing a tax subject to the Italian label shown to the user.
 */
namespace SolteDex.Classi
{
    public static class AccediCome_EnumExtensions
    {
        /// <summary>
        /// Restituisce la descrizione del modo in cui si accede al soggetto fiscale
        /// </summary>
        public static string DescrizioneAccediCome(this AccediCome_Enum pValoreEnum)
        {
            switch (pValoreEnum)
            {
                case AccediCome_Enum.Incaricato:
                    return "Incaricato";
                case AccediCome_Enum.Delegato:
                    return "Delegato";
                case AccediCome_Enum.MeStesso:
                    return "Me stesso";
                case AccediCome_Enum.Intermediario:
                    return "Gestore incaricato / Intermediario";
                // Any value outside the four named members, including 0 if it is not one of them
                // or an integer cast to the enum, gives "Non definito" instead of an exception.
                default:
                    return "Non definito";
            }
        }
    }
}
