/*
 * Builds the battle pass screen from one BattlePassInfoTask. BattlePassHeader fills the season,
 * end date, level and gauge. BattlePassCardPool loads one card object for each distinct card id
 * among the rewards, keeps the objects hidden under itself, and gives each card reward its object
 * through SetCardData. BattlePassContents then rebuilds a row for each level and moves those
 * shared objects under the rows; it shows a card only for a reward whose CardData is set.
 * AllCardEscapeAndHide pulls the objects back, and Dispose destroys them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>The battle pass screen's header: the season, its end, the level and its gauge.</summary>
    public class BattlePassHeader : MonoBehaviour
    {
        [SerializeField] private UILabel _seasonNameLabel;
        [SerializeField] private UILabel _periodLabel;
        [SerializeField] private UILabel _levelLabel;
        [SerializeField] private UILabel _nextLevelPointLabel;
        [SerializeField] private UIGauge _gauge;
        [SerializeField] private GameObject _premiumMark;

        /// <summary>
        /// SetText skips any label missing from the prefab. The level reads current/max, such as
        /// 12/100, and at max points the gauge is drawn full instead of from CurrentGaugeValue.
        /// </summary>
        public void Initialize(BattlePassInfoTask task)
        {
            BattlePassGaugeInfo gauge = task.BattlePassGaugeInfo;
            SetText(_seasonNameLabel, task.SeasonName);
            SetText(_periodLabel, ConvertTime.ToLocal(task.EndDate, ConvertTime.FORMAT.TIME_DATE_LONG));
            SetText(_levelLabel, gauge.CurrentLevel + "/" + task.MaxLevel);
            SetText(_nextLevelPointLabel, gauge.NextLevelRequiredPoint.ToString());
            if (_gauge != null)
            {
                _gauge.Value = gauge.IsMaxPoint ? 1f : gauge.CurrentGaugeValue();
            }
            if (_premiumMark != null)
            {
                _premiumMark.SetActive(gauge.IsPremium);
            }
        }

        private static void SetText(UILabel label, string text)
        {
            if (label != null)
            {
                label.text = text ?? string.Empty;
            }
        }
    }

    /// <summary>
    /// The battle pass screen's reward table: a row a level, with its normal and premium rewards
    /// (received, reachable or locked). Card rewards show their card from the card pool.
    /// </summary>
    public class BattlePassContents : MonoBehaviour
    {
        [SerializeField] private UIGrid _rowGrid;
        [SerializeField] private NguiObjs _rowOriginal;

        private readonly List<NguiObjs> _rows = new List<NguiObjs>();

        /// <summary>
        /// Each call rebuilds the table from scratch. The old rows are destroyed and the template
        /// row is hidden. The template is then cloned once for each level from 1 to MaxLevel, under
        /// the grid, or under this object when there is no grid.
        /// </summary>
        public void Initialize(BattlePassInfoTask task, BattlePassCardPool cardPool)
        {
            foreach (NguiObjs row in _rows)
            {
                if (row != null)
                {
                    // Destroying a row also destroys any card object still parented under it, so
                    // the pool's cards need to be pulled back with AllCardEscapeAndHide before
                    // this runs.
                    Destroy(row.gameObject);
                }
            }
            _rows.Clear();
            if (_rowOriginal == null)
            {
                return;
            }
            _rowOriginal.gameObject.SetActive(false);
            int currentLevel = task.BattlePassGaugeInfo.CurrentLevel;
            bool isPremium = task.BattlePassGaugeInfo.IsPremium;
            List<BattlePassReward> normal = RewardsOf(task, BattlePassType.Normal);
            List<BattlePassReward> premium = RewardsOf(task, BattlePassType.Premium);
            GameObject parent = _rowGrid != null ? _rowGrid.gameObject : gameObject;
            for (int level = 1; level <= task.MaxLevel; level++)
            {
                // Each clone is activated on its own, because the template it copies stays
                // inactive.
                NguiObjs row = NGUITools.AddChild(parent, _rowOriginal.gameObject).GetComponent<NguiObjs>();
                row.gameObject.SetActive(true);
                row.gameObject.name = "Level" + level;
                SetLabel(row, 0, level.ToString());
                // A normal reward counts as reachable at or below the current level, and a premium
                // one also needs the premium pass. With current level 5, level 5 is reachable and
                // level 6 shows as locked. Only the first reward of each kind for a level becomes
                // text.
                SetLabel(row, 1, RewardText(normal.FirstOrDefault(r => r.RewardLevel == level), level <= currentLevel));
                SetLabel(row, 2, RewardText(premium.FirstOrDefault(r => r.RewardLevel == level), isPremium && level <= currentLevel));
                // The pool holds one object per card id, so a card that is a reward at several
                // levels ends up under the last of those rows.
                foreach (BattlePassReward reward in normal.Concat(premium).Where(r => r.RewardLevel == level && r.CardData != null))
                {
                    cardPool.ShowCard(reward.CardData, row.transform);
                }
                _rows.Add(row);
            }
            if (_rowGrid != null)
            {
                _rowGrid.Reposition();
            }
        }

        private static List<BattlePassReward> RewardsOf(BattlePassInfoTask task, BattlePassType type)
        {
            BattlePassRewardInfo info;
            // A pass type with no reward info gives an empty list, which leaves that column blank
            // at every level.
            return task.BattlePassRewardInfos.TryGetValue(type, out info) ? info.RewardList : new List<BattlePassReward>();
        }

        private static string RewardText(BattlePassReward reward, bool isReachable)
        {
            if (reward == null)
            {
                return string.Empty;
            }
            string rewardText = reward.UserGoodsData.Name + " ×" + reward.RewardNumber;
            // Received takes precedence over reachability; a reward not yet received gets (locked)
            // only when it is not reachable.
            if (reward.IsReceived)
            {
                return rewardText + " (received)";
            }
            return isReachable ? rewardText : rewardText + " (locked)";
        }

        private static void SetLabel(NguiObjs row, int index, string text)
        {
            // Label 0 is the level, label 1 the normal reward and label 2 the premium reward; a
            // row without that label is skipped.
            if (row.labels != null && index < row.labels.Length && row.labels[index] != null)
            {
                row.labels[index].text = text;
            }
        }
    }

    /// <summary>
    /// The card objects of the battle pass's card rewards: loaded once for the season, lent to
    /// the reward rows, and put away or released when the screen refreshes or closes.
    /// </summary>
    public class BattlePassCardPool : MonoBehaviour
    {
        private readonly Dictionary<int, UIBase_CardManager.CardObjData> _cards = new Dictionary<int, UIBase_CardManager.CardObjData>();

        /// <summary>Loads the card objects of every card reward, then onFinish.</summary>
        public void Initialize(Dictionary<BattlePassType, BattlePassRewardInfo> rewardInfos, Action onFinish)
        {
            // Ids are gathered across both pass types and made distinct, so each card loads only
            // once.
            List<int> cardIds = rewardInfos.Values
                .SelectMany(info => info.RewardList)
                .Where(reward => reward.UserGoodsData.GoodsType == UserGoods.Type.Card)
                .Select(reward => (int)reward.UserGoodsData.Id)
                .Distinct()
                .ToList();
            // With no card rewards, nothing is loaded and onFinish runs at once.
            if (cardIds.Count == 0)
            {
                if (onFinish != null)
                {
                    onFinish();
                }
                return;
            }
            UIManager.GetInstance().CardLoadSelect(null, cardIds, gameObject.layer, true, () =>
            {
                foreach (UIBase_CardManager.CardObjData data in UIManager.GetInstance().getCardList2DObjs())
                {
                    data.CardObj.SetActive(false);
                    data.CardObj.transform.parent = transform;
                    // Each loaded object is hidden and kept under the pool; an id that appears
                    // twice keeps the later entry.
                    _cards[data.ids] = data;
                }
                SetRewardCardObject(rewardInfos);
                if (onFinish != null)
                {
                    onFinish();
                }
            });
        }

        /// <summary>Gives each card reward its card object.</summary>
        public void SetRewardCardObject(Dictionary<BattlePassType, BattlePassRewardInfo> rewardInfos)
        {
            foreach (BattlePassReward reward in rewardInfos.Values.SelectMany(info => info.RewardList))
            {
                UIBase_CardManager.CardObjData data;
                if (reward.UserGoodsData.GoodsType == UserGoods.Type.Card && _cards.TryGetValue((int)reward.UserGoodsData.Id, out data))
                {
                    reward.SetCardData(data);
                }
            }
        }

        public void ShowCard(UIBase_CardManager.CardObjData data, Transform parent)
        {
            // The object is reparented before localPosition is zeroed, so it sits at the new
            // parent's origin.
            data.CardObj.transform.parent = parent;
            data.CardObj.transform.localPosition = Vector3.zero;
            data.CardObj.SetActive(true);
        }

        /// <summary>Takes every card back from the rows and hides it.</summary>
        public void AllCardEscapeAndHide()
        {
            foreach (UIBase_CardManager.CardObjData data in _cards.Values)
            {
                if (data.CardObj != null)
                {
                    // Moving the objects back under the pool keeps them from being destroyed along
                    // with the rows.
                    data.CardObj.transform.parent = transform;
                    data.CardObj.SetActive(false);
                }
            }
        }

        public void Dispose()
        {
            foreach (UIBase_CardManager.CardObjData data in _cards.Values)
            {
                if (data.CardObj != null)
                {
                    Destroy(data.CardObj);
                }
            }
            // Once the map is emptied, a later Initialize loads the cards again.
            _cards.Clear();
        }
    }
}
