/*
 * Holds login credentials and fiscal codes. Every value is trimmed as it is assigned, so the
 * stored values carry no leading or trailing spaces.
 */
using System;

namespace SolteDex.Classi
{
    public class CLoginData
    {
        private string _userName = "";
        private string _password = "";
        private string _codPin = "";
        private string _codSeg = "";
        /// <summary>
        /// The two fiscal-code fields start empty and change only through their properties; neither
        /// constructor sets them.
        /// </summary>
        private string _codiceFiscale = "";
        private string _cfCondominio = "";

        /// <summary>
        /// Routes every argument through the trimming setters, so each argument must be non-null.
        /// </summary>
        public CLoginData(string pUser, string pPassword,string pPin,string pCodiceSegreto)
        {
            UserName = pUser;
            Password = pPassword;
            CodicePin = pPin;
            CodiceSegreto = pCodiceSegreto;
        }

        /// <summary>
        /// The two-argument form sets the PIN and the secret code to empty strings.
        /// </summary>
        public CLoginData(string pUser, string pPassword)
        {
            UserName = pUser;
            Password = pPassword;
            CodicePin = string.Empty;
            CodiceSegreto = string.Empty;
        }

        public string UserName
        {
            get => _userName;
            // Trim throws on null, so the value must be non-null. For example, " user " is stored
            // as "user".
            set => _userName = value.Trim();
        }

        public string Password
        {
            get => _password;
            set => _password = value.Trim();
        }

        public string CodicePin
        {
            get => _codPin;
            set => _codPin = value.Trim();
        }

        public string CodiceSegreto
        {
            get => _codSeg;
            set => _codSeg = value.Trim();
        }

        public string CodiceFiscale
        {
            get => _codiceFiscale;
            set => _codiceFiscale = value.Trim();
        }

        public string CodiceFiscaleCondominio
        {
            get => _cfCondominio;
            set => _cfCondominio = value.Trim();
        }
        

    }
}
