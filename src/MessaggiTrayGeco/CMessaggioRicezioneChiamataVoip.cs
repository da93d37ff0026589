/*
 * Defines the message for an incoming VoIP call. It adds no fields of its own.
 */
using System;

namespace MessaggiTrayGeco
{
    public class CMessaggioRicezioneChiamataVoip : CMessaggioNamedPipesBase
    {
        public CMessaggioRicezioneChiamataVoip(): base()
        {
            Action = TipoMessaggioEnum.ChiamataVoipInArrivo;
        }


    }
}
