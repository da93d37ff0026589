/*
 * Defines a request for one customer record, identified by a code and a password.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRichiestaAnaCliCaronte : CMessaggioNamedPipesBase
    {
        /// <summary>
        /// These lowercase credentials are separate from the base Utente and Password. Both start
        /// as empty strings, not null.
        /// </summary>
        public string codice { get; set; } = "";
        public string password { get; set; } = "";

        public CMessaggioRichiestaAnaCliCaronte(): base(){
            Action = TipoMessaggioEnum.RichiestaGetAnaCliCaronte;
        }

    }
}
