/*
 * Writes head-line labels with the player's held challenge tickets, rupy and crystals, read from
 * PlayerStaticData, next to the cost the caller passes for each, formatted through system-text
 * keys. A currency's pair of labels is filled only when its held-count label is assigned, so a
 * prefab can leave out any currency by leaving that field null.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 挑戦のラベル
    /// </summary>
    public class ChallengeHeadLine : MonoBehaviour
    {
        [SerializeField]
        private UILabel _ticketNum = null;          //挑戦チケット所持数
        [SerializeField]
        private UILabel _ticketCost = null;      //挑戦チケット必要数

        [SerializeField]
        private UILabel _rupyNum = null;              //ルピー所持数
        [SerializeField]
        private UILabel _rupyCost = null;          //ルピー必要数

        [SerializeField]
        private UILabel _crystalNum = null;         //クリスタル所持数
        [SerializeField]
        private UILabel _crystalCost = null;     //クリスタル必要数

        /// <summary>
        /// 見出し情報の設定
        /// </summary>
        /// <param name="ticketCost"></param>
        /// <param name="rupyCost"></param>
        /// <param name="crystalCost"></param>
        public void SetHeadLineInfo(int ticketCost, int rupyCost, int crystalCost)
        {
            SystemText systemText = Data.SystemText;
            // Only the held-count label is checked; its cost label is written in the same block,
            // so each pair is expected to be set or left null together.
            if (_ticketNum != null)
            {
                _ticketNum.text = PlayerStaticData.UserChallengeTicketNum.ToString();
                _ticketCost.text = systemText.Get("Arena_0045", new[] { ticketCost.ToString() });
            }

            if (_rupyNum != null)
            {
                _rupyNum.text = PlayerStaticData.UserRupyCount.ToString();
                // Costs are passed as arguments into the text, while held counts come from
                // PlayerStaticData at call time, so calling again refreshes them.
                _rupyCost.text = systemText.Get("Arena_0047", new[] { rupyCost.ToString() });  
            }

            if (_crystalNum != null)
            {
                _crystalNum.text = PlayerStaticData.UserCrystalCount.ToString();
                _crystalCost.text = systemText.Get("Arena_0046", new[] { crystalCost.ToString() });  
            }
        }
    }
}
