namespace SolteDex.Classi
{
    public static class CEstensioniStringa
    {
        // Trim che accetta anche una stringa nulla
        public static string TrimEx(this string pTesto)
        {
            // A null string yields "" instead of throwing, since an extension method can be called
            // on null.
            return pTesto == null ? "" : pTesto.Trim();
        }
    }
}
