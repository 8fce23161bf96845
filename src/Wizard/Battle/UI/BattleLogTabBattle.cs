using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// The battle tab of the log window: a row for each card of each line of the battle log (what
    /// was played, destroyed, banished, discarded, gained...), in the order it happened. Rows are
    /// added for the lines logged since the tab was last shown.
    /// </summary>
    public class BattleLogTabBattle : MonoBehaviour
    {
        private const string TITLE = "Battle Log";

        [SerializeField]
        private UIGrid _logGrid;

        [SerializeField]
        private UIScrollView _scrollView;

        private readonly List<BattleLogManager.LogEntry> _shownEntries = new List<BattleLogManager.LogEntry>();
        private int _rowCount;

        public void Show()
        {
            gameObject.SetActive(true);
            var logMgr = BattleLogManager.GetInstance();
            if (logMgr._logWindow != null)
            {
                logMgr._logWindow._mainPanelTitle.text = TITLE;
                logMgr._logWindow.SetSwipeEvent();
            }

            var entries = logMgr.Entries;
            // A log that is shorter than what is shown, or starts differently, is a new battle's.
            bool isSameLog = _shownEntries.Count <= entries.Count;
            for (int i = 0; isSameLog && i < _shownEntries.Count; i++)
            {
                isSameLog = ReferenceEquals(_shownEntries[i], entries[i]);
            }
            if (!isSameLog)
            {
                NGUITools.DestroyChildren(_logGrid.transform);
                _shownEntries.Clear();
                _rowCount = 0;
            }
            for (int i = _shownEntries.Count; i < entries.Count; i++)
            {
                AddRows(entries[i]);
                _shownEntries.Add(entries[i]);
            }
            _logGrid.sorting = UIGrid.Sorting.Alphabetic;
            _logGrid.Reposition();
            _scrollView.ResetPosition();
        }

        private void AddRows(BattleLogManager.LogEntry entry)
        {
            var cards = new List<BattleCardBase>(entry.Cards);
            // Lines about a whole side (a list cleared) are shown on the card of the skill.
            if (cards.Count == 0 && entry.Skill != null && entry.Skill.SkillPrm.ownerCard != null)
            {
                cards.Add(entry.Skill.SkillPrm.ownerCard);
            }
            foreach (var card in cards)
            {
                var logItem = BattleLogManager.CreateLogItem();
                if (logItem == null)
                {
                    continue;
                }
                var battleMgr = BattleManagerBase.GetIns();
                logItem.Setup(card, battleMgr.BattlePlayer, battleMgr, BattleLogManager.GetInstance());
                SetRow(logItem, entry);
                // Four digits so the grid's name sort keeps the order the lines were logged in.
                logItem.gameObject.name = (_rowCount++).ToString("D4");
                logItem.transform.SetParent(_logGrid.transform, false);
                logItem.gameObject.SetActive(true);
            }
        }

        private static void SetRow(BattleLogItem logItem, BattleLogManager.LogEntry entry)
        {
            var skill = entry.Skill;
            switch (entry.Type)
            {
                case "play":
                    logItem.SetPlay();
                    return;
                case "death":
                    logItem.SetDestroy();
                    return;
                case "banish_hand":
                case "banish_deck":
                    logItem.SetBanish();
                    return;
                case "discard":
                    logItem.SetDiscardCard(skill);
                    return;
                case "clear_destroyed":
                    logItem.SetClearDestroyedCardList(skill);
                    return;
                case "clear_summoned":
                    logItem.SetClearSummonedCardList(skill);
                    return;
                case "attach_skill":
                    logItem.SetAttachSkill(skill, skill.GetAttachSkill);
                    return;
                case "give_white_ritual":
                    logItem.SetChangeWhiteRitualStack(entry.Value, skill, false);
                    return;
                case "deprive_white_ritual":
                    logItem.SetChangeWhiteRitualStack(-entry.Value, skill, false);
                    return;
            }
            SkillGainType gainType;
            if (entry.Type.StartsWith("gain_", StringComparison.Ordinal)
                && Enum.TryParse(entry.Type.Substring("gain_".Length), out gainType))
            {
                logItem.SetGain(gainType, skill != null ? skill.SkillPrm.ownerCard : null, entry.Value, skill);
                return;
            }
            logItem.SetLogSkill(skill);
        }
    }
}
