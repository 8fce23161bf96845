using UnityEngine;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// A card list tab of the log window (played cards, destroyed cards): the player's list and
    /// the opponent's list side by side.
    /// </summary>
    public class BattleLogTabCardLogManager : MonoBehaviour
    {
        [SerializeField]
        private BattleLogTabCardLog _playerLog;

        [SerializeField]
        private BattleLogTabCardLog _enemyLog;

        public void SetUp(BattleLogWindow logWindow, BattleLogWindow.BattleLogType logType)
        {
            _playerLog.SetUp(logWindow, logType, true);
            _enemyLog.SetUp(logWindow, logType, false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            _playerLog.Show();
            _enemyLog.Show();
        }
    }
}
