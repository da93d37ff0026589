/*
 * Defines the message that asks for a configuration update. It carries only the base fields and
 * sets its Action.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioAggiornaConfigurazione : CMessaggioNamedPipesBase
    {
        #region COSTRUTTORI*******************************************************


        public CMessaggioAggiornaConfigurazione(): base()
        {
            Action = TipoMessaggioEnum.RichiestaAggiornamentoConfigurazione;
        }

        #endregion
    }
}
