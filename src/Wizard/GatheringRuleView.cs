/*
 * Fills a set of labels with a gathering's type, rule, member count, owner, schedule and watch
 * setting, then loads the owner's assets before setting up the owner plate. SetGatheringInfo calls
 * SetRule first and then writes each remaining label only if it is assigned, so a prefab may leave
 * any of those out. Asset loading runs on UIManager's coroutine host rather than on this
 * component. As a result the load keeps going if the view is destroyed. Finished paths are
 * recorded in _loadResourcePath and released in OnDestroy, or released at once if the view was
 * already gone when the load ended.
 */
using UnityEngine;
using System.Linq;

namespace Wizard
{
	public class GatheringRuleView : MonoBehaviour
	{
		[SerializeField]UILabel _baseType;
		[SerializeField]UILabel _baseRule;
		[SerializeField]UILabel _memberCount;
		[SerializeField]UILabel _ownerName;
		[SerializeField]UILabel _ownerIsEntryBattle;
		[SerializeField]UILabel _ownerWatchBattle;
		[SerializeField]UILabel _timeTitle;
		[SerializeField]UILabel _startTime;
		[SerializeField]UILabel _endTime;
		[SerializeField]UILabel _battlePeriodLabel;
		[SerializeField]UILabel _battlePeriodLabelSingleLine;
		[SerializeField]UILabel _isDeckEntryLabel;
		[SerializeField]GameObject _isDeckEntryRoot;
		[SerializeField]UILabel _id;
		[SerializeField]UserPlateBase _ownerPlate;

		/// <summary>
		/// Holds only paths whose load completed while this view still existed.
		/// </summary>
		System.Collections.Generic.List<string> _loadResourcePath = new  System.Collections.Generic.List<string>();
		
		public void SetGatheringInfo(GatheringInfo info)
		{
			SystemText systemText = Data.SystemText;
			
			SetRule(info.Rule, info.CurrentMemberCount);

			if(_baseType != null)
			{
				_baseType.text = GatheringUtility.GetGatheringTypeString( info );
			}
			if(_id != null)
			{
				_id.text = info.Id;
			}
			if(_ownerName != null)
			{
				_ownerName.text = info.OwnerInfo.Name;
			}
			if(_timeTitle != null)
			{
				// Tournaments and other gatherings get different title texts for the time section.
				_timeTitle.text = info.Rule.IsTournament? systemText.Get("Gathering_0009"): systemText.Get("Gathering_0012");
			}
			if(_startTime != null)
			{
				_startTime.text = info.BattleStartTime;
			}
			if(_endTime != null)
			{
				_endTime.text = info.FinishTime;
			}
			// Both period labels are filled only for non-tournament gatherings; for tournaments
			// their text is left unchanged.
			if(_battlePeriodLabel != null && !info.Rule.IsTournament)
			{
				_battlePeriodLabel.text = systemText.Get("Gathering_Information_0005", info.BattleStartTime, info.FinishTime);
			}
			if(_battlePeriodLabelSingleLine != null && !info.Rule.IsTournament)
			{
				_battlePeriodLabelSingleLine.text = systemText.Get("Gathering_Information_0014", info.BattleStartTime, info.FinishTime);
			}
			if(_ownerWatchBattle != null)
			{
				// A watch setting other than these three leaves the label unchanged.
				switch(info.Rule.WatchSetting)
				{
				case GatheringRule.eWatchSetting.ALL_MEMBER:
					_ownerWatchBattle.text = systemText.Get("Gathering_0016");
					break;
				case GatheringRule.eWatchSetting.OWNER_ONLY:
					_ownerWatchBattle.text = systemText.Get("Gathering_0015");
					break;
				case GatheringRule.eWatchSetting.NONE:
					_ownerWatchBattle.text = systemText.Get("Gathering_0017");
					break;
				}
			}
			
			// Except skips paths that an earlier call on this view has already finished loading.
			var loadResourceList = info.OwnerInfo.GetUserAssetPathList().Except(_loadResourcePath).ToList();
			// Started on UIManager so that destroying this object does not stop the coroutine,
			// which the null check in LoadResource depends on.
			UIManager.GetInstance().StartCoroutine(LoadResource(info, loadResourceList));
		}

		void OnDestroy()
		{
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadResourcePath);
			_loadResourcePath.Clear();
		}
		
		System.Collections.IEnumerator LoadResource(GatheringInfo info, System.Collections.Generic.List<string> loadResourceList)
		{
			yield return UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadResourceList, ()=>
			                                                                                                      {
				// Unity's overloaded comparison reports a destroyed component as null.
				if(this == null)
				{
					// The view was destroyed during the load, so nothing will release these later.
					Cute.Toolbox.ResourcesManager.RemoveAssetGroup(loadResourceList);
					return;
				}
				// Recorded only while the view exists, so OnDestroy is what releases them later.
				_loadResourcePath.AddRange(loadResourceList);
			}));
			
			// The plate is set up only after the load coroutine has finished, so the owner's
			// assets are loaded first.
			if(_ownerPlate != null)
			{
				_ownerPlate.InitializeSimplePlate(info.OwnerInfo);
			}
		}

		/// <summary>
		/// ルールを設定する
		/// </summary>
		/// <param name="rule">Rule.</param>
		/// <param name="memberCount">Member count.</param>
		void SetRule(GatheringRule rule, int memberCount)
		{
			SystemText systemText = Data.SystemText;
			
			// Unlike the other labels, _baseRule and _memberCount are written without a null
			// check, so every layout using this view must assign them; the text is the win type,
			// two spaces, then the deck format name.
			_baseRule.text = Wizard.RoomMatch.RoomRuleSetting.GetWinTypeString(rule.BattleParameterInstance.Rule) + "  " + FormatBehaviorManager.GetFormatName(rule.BattleParameterInstance.DeckFormat);

			// Both the current member count and the maximum are passed as strings into the format
			// text.
			_memberCount.text = systemText.Get("Gathering_Information_0003", memberCount.ToString() , rule.MaxMember.ToString() );
			if(_ownerIsEntryBattle != null)
			{
				_ownerIsEntryBattle.text = rule.IsOwnerEntryBattle? systemText.Get("Gathering_Information_0008"): systemText.Get("Gathering_Information_0009");
			}
			if(_isDeckEntryRoot != null)
			{
				// The deck-entry row is hidden for tournaments, but its label below is still
				// written.
				_isDeckEntryRoot.SetActive(!rule.IsTournament);
			}
			if(_isDeckEntryLabel != null)
			{
				_isDeckEntryLabel.text = rule.IsEntryDeckOnly ? systemText.Get("Gathering_Information_0022"): systemText.Get("Gathering_Information_0023");
			}
		}
	}
}
