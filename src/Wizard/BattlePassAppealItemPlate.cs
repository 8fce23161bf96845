/*
 * Shows one row of the reward grid. It first grows its item pool to the column count by cloning
 * the serialized template item, then fills as many items as there are rewards and hides the rest.
 * The pool is kept across calls, so a reused plate adds items only when a larger column count is
 * requested.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// バトルパスアピール報酬プレート
    /// プレート単位で制御を行う
    /// </summary>
    public class BattlePassAppealItemPlate : MonoBehaviour
    {
        [SerializeField]
        private UIGrid _gridRoot;

        [SerializeField]
        private BattlePassAppealRewardItem _itemOrigin;

        private List<BattlePassAppealRewardItem> _itemObjList;

        public void SetData(int columnSize, List<ReceivedReward> rewardList, List<UIBase_CardManager.CardObjData> cardList, GameObject cardPool)
        {
            GenerateOdject(columnSize);

            for (int i = 0; i < _itemObjList.Count; i++)
            {
                if (i < rewardList.Count)
                {
                    _itemObjList[i].SetReward(rewardList[i], cardList, cardPool);
                    _itemObjList[i].gameObject.SetActive(true);
                }
                else
                {
                    // Slots past the reward count are hidden. A last row with one reward shows one
                    // of its four items.
                    _itemObjList[i].gameObject.SetActive(false);
                }
            }
        }

        private void GenerateOdject(int columnSize)
        {
            _gridRoot.maxPerLine = columnSize;
            if (_itemObjList == null)
            {
                _itemObjList = new List<BattlePassAppealRewardItem>();
                // The template item counts as the first slot, so first use adds columnSize − 1
                // clones, for example 3 for a column size of 4.
                _itemObjList.Add(_itemOrigin);
            }
            if (_itemObjList.Count < columnSize)
            {
                int cnt = columnSize - _itemObjList.Count;
                for (int i = 0; i < cnt; i++)
                {
                    GameObject itemObject = NGUITools.AddChild(_gridRoot.gameObject, _itemOrigin.gameObject);
                    _itemObjList.Add(itemObject.GetComponent<BattlePassAppealRewardItem>());
                }
            }
            // The grid is repositioned after the max per line is set and any clones are added, so
            // the layout matches the new items.
            _gridRoot.Reposition();
        }
    }
}
