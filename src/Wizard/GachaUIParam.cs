/*
 * Carries options for opening the gacha UI, here an optional pack id to highlight in the
 * pack-switch submenu.
 */
using UnityEngine;

namespace Wizard
{
    public class GachaUIParam
    {
        /// <summary>
        /// デフォルトのパックIDを上書きする.
        /// </summary>
        public bool EnableOverRideDefaultPackId { get; private set; }

        /// <summary>
        /// パックIDの上書き値.
        /// パック切り替えサブメニューを開いた時に、ここにセットされたパックIDがハイライトされる.
        /// </summary>
        public int OverrideDefaultPackId { get; private set; }

        public GachaUIParam()
        {
            
        }

        /// <summary>
        /// Sets the id and turns the flag on together; nothing here clears the flag again.
        /// </summary>
        public void SetDefaultPackId(int packId)
        {
            EnableOverRideDefaultPackId = true;
            OverrideDefaultPackId = packId;    
        }
    }
}
