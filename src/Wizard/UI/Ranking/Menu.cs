/*
 * Builds the ranking-type selection menu. Create makes one clone per init param from one of two
 * template items, initializes each clone and keeps it in _menuItemList. It then passes their
 * GameObjects to the drumroll scroller. The scroller reports the chosen index, and Create maps
 * that index back to a ranking type for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.UI.Ranking
{
    public class Menu : MonoBehaviour
    {
        [SerializeField]
        private DrumrollScrollManager _drumroll;

        [SerializeField]
        private MenuItem _menuItemOriginal;
        [SerializeField]
        private MenuItem _menuItemChallengeOriginal;

        private readonly List<MenuItem> _menuItemList = new List<MenuItem>();

        private void Awake ()
        {
            // The templates are hidden because they exist only to be cloned. Clones copy this
            // inactive state, which is why Create activates each one.
            _menuItemOriginal.gameObject.SetActive(false);
            _menuItemChallengeOriginal.gameObject.SetActive(false);
        }

        public void Create (List<RankingMenuItemInitParam> initParamList, Action<RankingUI.RANKING_TYPE> selectCallback, RankingUI.RANKING_TYPE defaultRankingType)
        {
            foreach (var initParam in initParamList)
            {
                // CHALLENGE entries clone the challenge template, and every other ranking type
                // clones the standard one.
                GameObject itemObj = Instantiate((initParam.RankingType == RankingUI.RANKING_TYPE.CHALLENGE) ? _menuItemChallengeOriginal.gameObject : _menuItemOriginal.gameObject);
                itemObj.SetActive(true);
                var item = itemObj.GetComponent<MenuItem>();
                item.Init(initParam);
                _menuItemList.Add(item);
            }

            // The scroller's index lines up with _menuItemList because both lists are built in the
            // same order. FindIndex returns -1 when no item has defaultRankingType.
            StartCoroutine(_drumroll.CreateDrumrollScroll_Coroutine(_menuItemList.Select(item => item.gameObject).ToList(),
                _menuItemList.FindIndex(item => item.RankingType == defaultRankingType),
                index => selectCallback(_menuItemList[index].RankingType),
                null));
        }

    }
}
