// Le immagini che il codice prende dalle risorse del progetto (Properties.Resources): qui sono segnaposto vuoti
// e trasparenti, generati in codice, della dimensione che il nome dell'icona indica.
namespace TestScrapingLauncher.Properties
{
    internal static class Resources
    {
        private static Bitmap Vuota(int pLato) => new Bitmap(pLato, pLato);

        internal static Bitmap icons8_error_32 => Vuota(32);
        internal static Bitmap icons8_error_32_1 => Vuota(32);
        internal static Bitmap icons8_error_64 => Vuota(64);
        internal static Bitmap icons8_eye_16 => Vuota(16);
        internal static Bitmap icons8_file_24 => Vuota(24);
        internal static Bitmap icons8_ok_30 => Vuota(30);
        internal static Bitmap icons8_ok_64__1_ => Vuota(64);
        internal static Bitmap icons8_question_64 => Vuota(64);
        internal static Bitmap icons8_warning_64 => Vuota(64);
    }
}
