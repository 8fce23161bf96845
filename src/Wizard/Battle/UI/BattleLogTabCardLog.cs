using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// One side's card list of a log window tab: the cards that side played (PlayCardLog) or lost
    /// (Destruction), one row each in the order they came, read from the battle log when the tab
    /// is shown.
    /// </summary>
    public class BattleLogTabCardLog : MonoBehaviour
    {
        private const string DESTRUCTION_TITLE = "Destroyed Cards";

        [SerializeField]
        private UIGrid _logGrid;

        [SerializeField]
        private UIScrollView _scrollView;

        /// <summary>Set until the first row is added (again after the list is emptied).</summary>
        protected bool _firstAddItem = true;

        private BattleLogWindow _logWindow;
        private BattleLogWindow.BattleLogType _logType;
        private bool _isPlayer;
        private readonly List<BattleCardBase> _shownCards = new List<BattleCardBase>();

        /// <summary>The title label of the log window.</summary>
        protected UILabel MainPanelTitle { get { return _logWindow._mainPanelTitle; } }

        protected UIGrid LogGrid { get { return _logGrid; } }

        protected UIScrollView ScrollView { get { return _scrollView; } }

        public bool IsPlayer { get { return _isPlayer; } }

        public void SetUp(BattleLogWindow logWindow, BattleLogWindow.BattleLogType logType, bool isPlayer)
        {
            _logWindow = logWindow;
            _logType = logType;
            _isPlayer = isPlayer;
        }

        /// <summary>
        /// Shows the list with a row for every card the log holds now.
        /// </summary>
        public virtual void Show()
        {
            gameObject.SetActive(true);
            _logWindow.SetSwipeEvent();
            if (_logType == BattleLogWindow.BattleLogType.Destruction)
            {
                MainPanelTitle.text = DESTRUCTION_TITLE;
            }

            var cards = GetLogCards();
            // The log only grows during a battle; a shorter or different list (a new battle, a
            // cleared destroyed-card list) is built again from the start.
            if (_shownCards.Count > cards.Count || !_shownCards.SequenceEqual(cards.Take(_shownCards.Count)))
            {
                NGUITools.DestroyChildren(_logGrid.transform);
                _shownCards.Clear();
                _firstAddItem = true;
            }
            for (int i = _shownCards.Count; i < cards.Count; i++)
            {
                OnAddItem(cards[i]);
            }
            _scrollView.ResetPosition();
        }

        /// <summary>
        /// Adds the row of a card at the end of the list.
        /// </summary>
        public virtual void OnAddItem(BattleCardBase card)
        {
            var logItem = BattleLogManager.CreateLogItem();
            if (logItem == null)
            {
                return;
            }
            var battleMgr = BattleManagerBase.GetIns();
            logItem.Setup(card, battleMgr.BattlePlayer, battleMgr, BattleLogManager.GetInstance());
            logItem.SetBattleLogCardList();
            // The row's name is its place, three digits so the grid's name sort keeps the order.
            logItem.gameObject.name = _shownCards.Count.ToString("D3");
            logItem.transform.SetParent(_logGrid.transform, false);
            logItem.gameObject.SetActive(true);
            _shownCards.Add(card);
            _firstAddItem = false;
            SortLogItem();
        }

        /// <summary>
        /// Lines the rows up in the order of their names.
        /// </summary>
        public void SortLogItem()
        {
            _logGrid.sorting = UIGrid.Sorting.Alphabetic;
            _logGrid.Reposition();
        }

        private List<BattleCardBase> GetLogCards()
        {
            var logMgr = BattleLogManager.GetInstance();
            if (_logType == BattleLogWindow.BattleLogType.Destruction)
            {
                return (_isPlayer ? logMgr.PlayerDestroyedCard : logMgr.EnemyDestroyedCard).ToList();
            }
            return logMgr.Entries
                .Where(e => e.Type == "play" && e.IsPlayer == _isPlayer && e.Cards.Count > 0)
                .Select(e => e.Cards[0])
                .ToList();
        }
    }
}
