namespace SolteDex.Classi
{
    // Credenziali di accesso a Poste BPIOL: utente, password e codice azienda (nel campo pin)
    public class CLoginDataPosteBPIOL : CLoginData
    {
        /// <summary>
        /// The company code travels in the base pin argument; the fourth base argument is always
        /// empty.
        /// </summary>
        public CLoginDataPosteBPIOL(string pUser, string pPassword, string pCodiceAzienda) : base(pUser, pPassword, pCodiceAzienda, "")
        {
        }
    }
}
