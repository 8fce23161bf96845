/*
 * Builds a drumroll dialog for picking a challenge ranking period, labelling each drum row with
 * the period's local date range. Create hands the period list and callback to the dialog
 * component. Each row item looks up its period through the parent by index and shows the two-pick
 * and sealed icons when that period is in the matching list.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard
{
	public class ChallengeRankingPeriodDialogItem : UtilityDrumrollItemCustomize
    {
		[SerializeField]
        private ChallengeRankingPeriodSelectDialog _parent;
		[SerializeField]
        private UISprite _icon2Pick;
		[SerializeField]
        private UISprite _iconSealed;

        /// <summary>
        /// Linear scan using IsSamePeriod rather than reference equality, so an equal period object
        /// from another list still matches.
        /// </summary>
        private bool IsEnablePeriodInList(List<RankingPeriod> list, RankingPeriod targetPeriod)
        {
        	foreach(var rankingPeriod in list)
	        {
		        if(rankingPeriod.IsSamePeriod(targetPeriod))
			        return true;
	        }
	        return false;
        }
        public override void OnInitialize (int index)
        {
        	var rankingPeriod = _parent.GetPeriod(index);
        	_icon2Pick.gameObject.SetActive(IsEnablePeriodInList(Data.RankingPeriodList.TwoPick, rankingPeriod));
	        _iconSealed.gameObject.SetActive(IsEnablePeriodInList(Data.RankingPeriodList.Sealed, rankingPeriod));
        }

        public override void OnUpdate (float angle, Color32 color)
        {
	        // Both icons take the row's colour and tilt about the x axis so they fade and rotate
	        // with the drum.
	        var spriteList = new[] {_icon2Pick, _iconSealed};
            foreach (var sprite in spriteList)
            {
                sprite.color = color;
                sprite.transform.localEulerAngles = Vector3.right * angle;
            }
        }
    }

    public class ChallengeRankingPeriodSelectDialog : MonoBehaviour
    {
        private List<RankingPeriod> _periodList;
        private Action<int> _onSelect;
        public RankingPeriod GetPeriod(int index)
        {
	        return _periodList[index];
        }

        public static DialogBase Create(List<RankingPeriod> periodList, RankingPeriod defaultSelectPeriod, Action<int> onSelect)
        {
	        var displayStringList = new List<string>();
	        var defaultSelectIndex = 0;
	        for (var i = 0; i < periodList.Count; i++)
	        {
		        var period = periodList[i];
		        displayStringList.Add(ConvertTime.GetLocalPeriod(period.beginTime, period.endTime, ConvertTime.FORMAT.TIME_DATE_LONG));
		        // With no match the index stays 0; if several periods match, the last one wins.
		        if (period.IsSamePeriod(defaultSelectPeriod))
			        defaultSelectIndex = i;
	        }
	        var dialogObject = Instantiate(Resources.Load("UI/layoutParts/MyPage/ChallengeRankingPeriodSelectDialog")) as GameObject;
	        var dialog = dialogObject.GetComponentInChildren<ChallengeRankingPeriodSelectDialog>();
	        // The list is shared, not copied, and GetPeriod indexes it directly, so its order must
	        // match displayStringList.
	        dialog._periodList = periodList;
	        dialog._onSelect = onSelect;
	        DialogBase dialogBase = DrumrollDialog.Create(dialogObject.GetComponent<DrumrollDialog>(), displayStringList, defaultSelectIndex, dialog.OnSelect, null, null, "");
	        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
	        // Fires the callback once with the default index, so the caller receives a selection
	        // before the user moves the drum.
	        dialog.OnSelect(defaultSelectIndex);
            return dialogBase;
        }

        private void OnSelect(int index)
        {
	        _onSelect.Call(index);
        }
    }
}
