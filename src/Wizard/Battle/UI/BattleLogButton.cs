/*
 * A battle-screen button that, when clicked, first backs out of any card selection the local
 * player has in progress, then asks the log manager to show the battle log. It also lets callers
 * enable, disable, show or hide the button.
 */
using UnityEngine;

namespace Wizard.Battle.UI
{
    public class BattleLogButton : MonoBehaviour
    {
        [SerializeField]
        private UIButton _button = null;

        private void Start()
        {
            _button.onClick.Add(new EventDelegate(delegate ()
            {
                CancelUserSelect();
                BattleLogManager.GetInstance().ShowLog(BattleLogWindow.BattleLogType.Battle, true);
            }));
            UIManager.GetInstance().AttachAtlas(gameObject, true);
        }

        /// <summary>
        /// Returns without acting when watching a battle, when there is no battle manager or
        /// player, when the player is not selecting, or when no card is hit. Only when all checks
        /// pass is the act card selection cancelled.
        /// </summary>
        private void CancelUserSelect()
        {
            if (GameMgr.GetIns().IsWatchBattle)
            {
                return;
            }

            var battleManager = BattleManagerBase.GetIns();
            if (battleManager == null)
            {
                return;
            }
            var player = battleManager.BattlePlayer;
            if (player == null)
            {
                return;
            }
            if (!player.PlayerBattleView.IsSelecting)
            {
                return;
            }
            if (battleManager.TouchControl._hitCard == null)
            {
                return;
            }
            battleManager.TouchControl.SelectCancelActCard();
        }

        public void EnableButton()
        {
            _button.isEnabled = true;
        }

        public void DisableButton()
        {
            _button.isEnabled = false;
        }

        public void SetActive(bool isActive)
        {
            _button.gameObject.SetActive(isActive);
        }
    }
}
