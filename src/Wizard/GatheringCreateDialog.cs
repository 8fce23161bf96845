/*
 * Builds the settings dialog for creating a gathering and hands the finished rule to whoever set
 * OnDecideRule. Create loads the last rule from PlayerPrefs, replaces its start time with a
 * default, and fills the labels. Each button opens a drum-roll picker built from a text list and
 * the current index. Each decide callback writes one field of the shared _rule and saves it to
 * PlayerPrefs. When a picker closes, this dialog reopens and Refresh redraws every label from
 * _rule, so the rule object is the only state the pickers share.
 */
using Cute;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// using Wizard.Sound;  (no such namespace; nothing here used it)
using Wizard.Gacha;
using Wizard.RoomMatch;

namespace Wizard
{
    public class GatheringCreateDialog : MonoBehaviour
    {
		[SerializeField]
		private UIButton _typeChangeButton;

		[SerializeField]
		private UILabel _typeLabel;

		[SerializeField]
        private UIButton _battleStyleChangeButton;

		[SerializeField]
		private UILabel _battleStyleLabel;

		[SerializeField]
		private UIButton _maxMemberChangeButton;

		[SerializeField]
		private UILabel _maxMemberLabel;

		[SerializeField]
		private UIButton _formatChangeButton;

		[SerializeField]
		private UILabel _formatLabel;

        [SerializeField]
        private UIButton _watchChangeButton;

        [SerializeField]
        private UILabel _watchLabel;

        [SerializeField]
        private UIButton _battleHourChangeButton;

        [SerializeField]
        private UILabel _battleHourLabel;

        [SerializeField]
        private UIButton _battleStartTimeChangeButton;

        [SerializeField]
        private UILabel _battleStartTimeLabel;

        [SerializeField]
        private UIToggle _isEntryDeckOnlyToggle;

		[SerializeField]
		private GameObject _isEntryDeckOnlyObjectRoot;

        [SerializeField]
        private GameObject _timeLimitObjectRoot;

		[SerializeField]
		private UIGrid _ruleCategoryGrid;

		[SerializeField]
		private GameObject _startTimeSelectPrefab;

        [SerializeField]
        private UIToggle _ownerEntryBattleToggle;

        /// <summary>
        /// The first onChange call only copies the toggle value into the rule; later calls also
        /// play the on/off sound and save the rule.
        /// </summary>
        bool _ownerEntryBattleToggleFirstCall = true;

        bool _isEntryDeckOnlyToggleFirstCall = true;

        public Action<GatheringRule> OnDecideRule;

		private DialogBase _dialog;

		private GatheringRule _rule = new GatheringRule();

        /// <summary>
        /// Filled by OnClickFormatChangeButton in the same order as the picker texts, so
        /// OnDecideFormat can turn a picker index back into a format after the picker closes.
        /// </summary>
        List<Format> _formatList = new List<Format>();

		private Format[] ALL_FORMAT =
		{
			Format.Rotation,
            Format.Unlimited
		};

        /// <summary>
        /// Each option array gives its picker's entries in order, and a picker index is an index
        /// into the matching array.
        /// </summary>
        private int[] BATTLE_HOUR_SETTING = new int[]{ 1, 2, 3, 4, 8, 12, 24, 48 };

		private int[] BATTLE_START_MINUTE_SETTING = new int[] { 5, 15, 30, 60, 120, 240, 480, 1440 };

		private int[] MAX_MEMBER_SETTING = new int[]{ 2, 4, 8, 16, 32, 64, 128 };

        /// <summary>
        /// 開始時間のデフォルトを計算
        /// </summary>
        private static DateTime DefaultStartTime()
        {
            // Rounds the current time down to the quarter hour, keeping seconds, then moves
            // forward in 15-minute steps until it is at least 16 minutes ahead. For example,
            // 10:07:30 becomes 10:00:30, then 10:15:30 (only 8 minutes ahead), then 10:30:30,
            // which is returned.
            DateTime nowTime = PlayerStaticData.UserTime.GetNowTime();

            int waitMinutes = 15;
            int minute = nowTime.Minute;
            int changeMinuteValue = (minute / waitMinutes) * waitMinutes;
            nowTime = nowTime.AddMinutes(changeMinuteValue - minute);
            System.TimeSpan span = nowTime - PlayerStaticData.UserTime.GetNowTime();
            while (span.TotalMinutes < 16)
            {
                nowTime = nowTime.AddMinutes(15);
                span = nowTime - PlayerStaticData.UserTime.GetNowTime();
            }
            return nowTime;
        }

        public static GatheringCreateDialog Create(GameObject prefab)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            GatheringCreateDialog instance = GameObject.Instantiate(prefab).GetComponent<GatheringCreateDialog>();
            instance._dialog = dialog;

            SystemText systemText = Data.SystemText;
            dialog.SetObj(instance.gameObject);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Gathering_0020"));
            dialog.SetTitleLabel(systemText.Get("Gathering_0006"));

            // The saved start time is replaced on every open, so the default is always at least 16
            // minutes in the future.
            instance._rule.LoadFromPlayerPrefs();
			instance._rule.BattleStartLocalTime = DefaultStartTime();
            // Fills the labels before Start runs. Start relies on _dialog, which Create assigns
            // right after Instantiate.
            instance.Refresh();
            return instance;
        }

        private void Start()
		{
			_typeChangeButton.onClick.Add(new EventDelegate(() =>
			{
				OnClickGatheringTypeChangeButton();
			}));

			_maxMemberChangeButton.onClick.Add(new EventDelegate(() =>
			{
				OnClickMaxMemberChangeButton();
			}));

			_battleStyleChangeButton.onClick.Add(new EventDelegate(() =>
			{
				OnClickBattleStyleChangeButton();
			}));

			_formatChangeButton.onClick.Add(new EventDelegate(() =>
			{
				OnClickFormatChangeButton();
			}));

			_ownerEntryBattleToggle.onChange.Add(new EventDelegate(() =>
			{
				OnClickOwnerEntryBattle();
			}));

			_watchChangeButton.onClick.Add(new EventDelegate(() =>
			{
                OnClickWatchChangeButton();
			}));

			_battleHourChangeButton.onClick.Add(new EventDelegate(() =>
			{
                OnClickBattleHourChangeButton();
			}));

			_battleStartTimeChangeButton.onClick.Add(new EventDelegate(() =>
			{
				OnClickBattleStartHourChangeButton();
			}));

			_isEntryDeckOnlyToggle.onChange.Add(new EventDelegate(() =>
			{
				OnClickIsEntryDeckOnlyButton();
			}));

			_dialog.onPushButton1 = () => {
                CreateGathering();
            };
        }

		private void OnClickGatheringTypeChangeButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			List<GatheringUtility.RuleTypeInfo> rules = GatheringUtility.GetAllGatheringRule();
			// The current entry is matched on type, tournament type and reset flag together. Its
			// position in the list is the picker's starting index.
			GatheringUtility.RuleTypeInfo currentType = rules.FirstOrDefault(x => {
				return x.Type == _rule.Type && x.TournamentType == _rule.TournamentType && x.IsReset == _rule.IsReset;
			});
			List<string> textList = new List<string>();
			rules.ForEach((rule) =>
			{
				textList.Add(rule.Name);
			});
			DialogBase dialog = DrumrollDialog.Create(textList, rules.IndexOf(currentType), null, null, OnDecideGatheringType, Data.SystemText.Get("Gathering_0036"));
			OnDrumUICommonSetting(dialog);
		}

		private void OnDecideGatheringType(int index)
		{
			// The picker index is applied to a fresh copy of the list, which relies on
			// GetAllGatheringRule returning the same order as when the picker was built.
			GatheringUtility.RuleTypeInfo rule = GatheringUtility.GetAllGatheringRule()[index];
			_rule.Type = rule.Type;
			_rule.TournamentType = rule.TournamentType;
			_rule.IsReset = rule.IsReset;
			_rule.SaveToPlayerPrefs();

			// The member count is only reduced, never raised. For example, a rule capped at 8
			// while 64 is chosen selects index 3 (8). A cap missing from MAX_MEMBER_SETTING logs
			// an error and falls back to index 0, which is 2 members.
			if (rule.MaxMember < _rule.MaxMember)
			{
				int confirmMemberIndex = MAX_MEMBER_SETTING.ToList().IndexOf(rule.MaxMember);
				if (confirmMemberIndex == -1)
				{
					Debug.LogError("選択肢に含まれていない最大人数です");
					OnSelectMember(0);
					return;
				}
				OnSelectMember(confirmMemberIndex);
			}
		}

		private void OnClickBattleStyleChangeButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			int currentSelected = 0;
			List<string> textList = new List<string>();
			// The choices depend on the current deck format. For Avatar only Bo1 is offered. If
			// the current rule is not in the list, the picker starts at 0.
			List<RoomConnectController.BattleRule> rules = GetRuleListNormal(_rule.BattleParameterInstance.DeckFormat);
			for (int ii = 0; ii < rules.Count; ++ii)
			{
				if (_rule.BattleParameterInstance.Rule == rules[ii])
				{
					currentSelected = ii;
				}
				textList.Add(RoomRuleSetting.GetWinTypeString(rules[ii]));
			}
			DialogBase dialog = DrumrollDialog.Create(textList, currentSelected, null, null, OnDecideBattleStyle, Data.SystemText.Get("Gathering_0037"));
			OnDrumUICommonSetting(dialog);
		}

		private void OnDecideBattleStyle(int index)
		{
			_rule.BattleParameterInstance.Rule = GetRuleListNormal(_rule.BattleParameterInstance.DeckFormat)[index];
			_rule.SaveToPlayerPrefs();
		}

		private void OnClickFormatChangeButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			int currentSelected = 0;
			List<string> textList = new List<string>();
            List<Format> maintenanceFormatList = new List<Format>();
            DialogBase dialog = null;
            // _formatList is rebuilt on every open, so it always matches the texts of the picker
            // currently shown.
            _formatList.Clear();
            for (int ii = 0; ii < ALL_FORMAT.Length; ++ii)
			{
				if (_rule.BattleParameterInstance.DeckFormat == ALL_FORMAT[ii])
				{
					currentSelected = ii;
				}
				textList.Add(FormatBehaviorManager.GetFormatName(ALL_FORMAT[ii]));
                _formatList.Add(ALL_FORMAT[ii]);
			}

			// Each optional format is added only while its period or status is active. Reading
			// _formatList.Count before the Add gives the index the format is about to take.
			if (Prerelease.Status == Prerelease.eStatus.PRE_ROTATION) 
			{
				if (_rule.BattleParameterInstance.DeckFormat == Format.PreRotation) 
				{
					currentSelected = _formatList.Count;
				}
				_formatList.Add(Format.PreRotation);
				textList.Add(FormatBehaviorManager.GetFormatName(Format.PreRotation));
			} 

			if (Data.Crossover.IsWithinGatheringPeriod)
			{
				if (_rule.BattleParameterInstance.DeckFormat == Format.Crossover)
				{
					currentSelected = _formatList.Count;
				}

                _formatList.Add(Format.Crossover);
                string name = FormatBehaviorManager.GetFormatName(Format.Crossover);
                // A format under maintenance still appears, with a suffix text added, and is
                // remembered so the picker can grey out the decide button when it is highlighted.
                if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GATHERING_CROSSOVER))
                {
                    maintenanceFormatList.Add(Format.Crossover); 
                    name += Data.SystemText.Get("RoomBattle_0099");
                }
				textList.Add(name);
			}

			if (Data.MyRotationAllInfo.IsWithinGatheringPeriod)
			{
				if (_rule.BattleParameterInstance.DeckFormat == Format.MyRotation)
				{
					currentSelected = _formatList.Count;
				}

                _formatList.Add(Format.MyRotation);
                string name = FormatBehaviorManager.GetFormatName(Format.MyRotation);
                if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GATHERING_MYROTATION))
                {
                    maintenanceFormatList.Add(Format.MyRotation);
                    name += Data.SystemText.Get("RoomBattle_0099");

                }
                textList.Add(name);
			}

            if (Data.AvatarBattleAllInfo.IsWithinGatheringPeriod)
            {
                if (_rule.BattleParameterInstance.DeckFormat == Format.Avatar)
                {
                    currentSelected = _formatList.Count;
                }

                _formatList.Add(Format.Avatar);
                string name = FormatBehaviorManager.GetFormatName(Format.Avatar);
                if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GATHERING_AVATAR))
                {
                    maintenanceFormatList.Add(Format.Avatar);
                    name += Data.SystemText.Get("RoomBattle_0099");

                }
                textList.Add(name);
            }

            // Runs as the picker moves, before any decision. Highlighting Avatar already sets the
            // battle rule to Bo1, the only rule GetRuleListNormal allows for Avatar.
            Action<int> OnSelectPickerEvent = (int index) => {

                if (maintenanceFormatList.Contains(_formatList[index]))
                {
                    UIManager.SetObjectToGrey(dialog.button1.gameObject, true);
                }
                else
                {
                    UIManager.SetObjectToGrey(dialog.button1.gameObject, false);
                }

                // アバター戦が選択されるとBOパーティで決まるので
                if (_formatList[index] == Format.Avatar)
                {
                    _rule.BattleParameterInstance.Rule = RoomConnectController.BattleRule.Bo1;
                }
            };
            // The closure reads the local dialog variable, which only holds the picker from this
            // assignment on.
            dialog = DrumrollDialog.Create(textList, currentSelected, OnSelectPickerEvent, null, OnDecideFormat, Data.SystemText.Get("Gathering_0038"));
            OnDrumUICommonSetting(dialog);
		}

		private void OnDecideFormat(int index)
		{
            _rule.BattleParameterInstance.DeckFormat = _formatList[index];
			_rule.SaveToPlayerPrefs();

        }

		private void OnClickMaxMemberChangeButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			int currentSelected = 0;
			List<string> textList = new List<string>();
			for (int ii = 0; ii < MAX_MEMBER_SETTING.Length; ++ii)
			{
				if (_rule.MaxMember == MAX_MEMBER_SETTING[ii])
				{
					currentSelected = ii;
				}
				// MAX_MEMBER_SETTING is ascending, so stopping at the first value above the type's
				// cap leaves a prefix. For example, a cap of 16 gives 2, 4, 8 and 16. That keeps
				// every picker index valid for OnSelectMember.
				if ( GatheringUtility.GetMaxMemberNumber(_rule.Type) < MAX_MEMBER_SETTING[ii] )
				{
					// 種類ごとに選択肢の上限が違うので、設定できる上限値まできたら抜ける
					break;
				}
				textList.Add(Data.SystemText.Get("Gathering_0008", MAX_MEMBER_SETTING[ii].ToString()));
			}
			DialogBase dialog = DrumrollDialog.Create(textList, currentSelected, null, null, OnSelectMember, Data.SystemText.Get("Gathering_0039"));
			OnDrumUICommonSetting(dialog);
		}

		private void OnSelectMember(int index)
		{
			_rule.MaxMember = MAX_MEMBER_SETTING[index];
			_rule.SaveToPlayerPrefs();
		}

		/// <summary>
		/// ドラムUIの共通設定
		/// </summary>
		private void OnDrumUICommonSetting(DialogBase dialog)
		{
			// Every picker hides this dialog while it is open. On close it reopens this dialog and
			// calls Refresh, so decide callbacks only need to update _rule.
			_dialog.SetDisp(false);
			dialog.ResetBackViewAlpha();
			dialog.OnCloseStart = () => {
				dialog.InactiveBackView();
				_dialog.ReOpen(true);
				Refresh();
			};
		}

		private void OnClickOwnerEntryBattle()
		{
			_rule.IsOwnerEntryBattle = _ownerEntryBattleToggle.value;
			if (! _ownerEntryBattleToggleFirstCall)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(_ownerEntryBattleToggle.value ? Se.TYPE.SYS_ONOFF_ON : Se.TYPE.SYS_ONOFF_OFF);
				_rule.SaveToPlayerPrefs();
			}
			_ownerEntryBattleToggleFirstCall = false;
		}

		private void OnClickIsEntryDeckOnlyButton()
		{
			_rule.IsEntryDeckOnly = _isEntryDeckOnlyToggle.value;
			if (!_isEntryDeckOnlyToggleFirstCall)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(_isEntryDeckOnlyToggle.value ? Se.TYPE.SYS_ONOFF_ON : Se.TYPE.SYS_ONOFF_OFF);
				_rule.SaveToPlayerPrefs();
			}
			_isEntryDeckOnlyToggleFirstCall = false;
		}

		private void OnClickWatchChangeButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The picker index is the enum value minus 1, and OnDecideWatchSetting adds the 1
			// back. The three texts are the same ones Refresh shows for OWNER_ONLY, ALL_MEMBER and
			// NONE.
			int currentSelected = (int)_rule.WatchSetting - 1;
			List<string> textList = new List<string>();
			SystemText systemText = Data.SystemText;
			textList.Add(systemText.Get("Gathering_0015"));
			textList.Add(systemText.Get("Gathering_0016"));
			textList.Add(systemText.Get("Gathering_0017"));
			DialogBase dialog = DrumrollDialog.Create(textList, currentSelected, null, null, OnDecideWatchSetting, Data.SystemText.Get("Gathering_0042"));
			OnDrumUICommonSetting(dialog);
		}

		private void OnDecideWatchSetting(int index)
		{
			_rule.WatchSetting = (GatheringRule.eWatchSetting)(index + 1);
			_rule.SaveToPlayerPrefs();
		}

		private void OnClickBattleHourChangeButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			List<string> textList = new List<string>();
			int currentSelected = 0;
			int ii = 0;
			foreach(int hour in BATTLE_HOUR_SETTING)
			{
				textList.Add(Data.SystemText.Get("Gathering_0013", hour.ToString()));
				// If the stored hour is not one of the options, the picker starts at the first
				// entry.
				if (hour == _rule.BattleTimeHour)
				{
					currentSelected = ii;
				}
				++ii;
			}
			DialogBase dialog = DrumrollDialog.Create(textList, currentSelected, null, null, OnDecideBattleHour, Data.SystemText.Get("Gathering_0041"));
			OnDrumUICommonSetting(dialog);
		}

		private void OnDecideBattleHour(int index)
		{
			_rule.BattleTimeHour = BATTLE_HOUR_SETTING[index];
			_rule.SaveToPlayerPrefs();
		}

		private void OnClickBattleStartHourChangeButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The start time picker gets the current local start time as its initial value and
			// reports a new time through OnChangeBattleStartTime.
			DialogBase dialog = GatheringStartTimeSelectDialog.Create(_startTimeSelectPrefab, OnChangeBattleStartTime, _rule.BattleStartLocalTime);
			OnDrumUICommonSetting(dialog);
		}

		private void OnChangeBattleStartTime(DateTime time)
		{
			// Unlike the other settings, the start time is not saved to PlayerPrefs. Create
			// replaces it with the default anyway.
			_rule.BattleStartLocalTime = time;
			Refresh();
		}

		private void Refresh()
		{
			SystemText systemText = Data.SystemText;
			_typeLabel.text = _rule.GetGatheringTypeString();
			_maxMemberLabel.text = systemText.Get("Gathering_0008", _rule.MaxMember.ToString());
			_battleStyleLabel.text = RoomRuleSetting.GetWinTypeString(_rule.BattleParameterInstance.Rule);
			_formatLabel.text = FormatBehaviorManager.GetFormatName(_rule.BattleParameterInstance.DeckFormat);
			// Setting a toggle value here can fire its onChange handler, which is why those
			// handlers skip the sound and save on their first call.
			_ownerEntryBattleToggle.value = _rule.IsOwnerEntryBattle;
			_battleHourLabel.text = systemText.Get("Gathering_0013", _rule.BattleTimeHour.ToString());
			_isEntryDeckOnlyToggle.value = _rule.IsEntryDeckOnly;
			_battleStartTimeLabel.text = ConvertTime.ToLocal(_rule.BattleStartUtcTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			// Tournaments hide the entry-deck-only and time-limit rows. The grid is repositioned
			// afterwards so the remaining rows close the gap.
			_isEntryDeckOnlyObjectRoot.SetActive(!_rule.IsTournament);
            _timeLimitObjectRoot.SetActive(!_rule.IsTournament);
            // The battle style button is greyed when the current format allows a single win type.
            UIManager.SetObjectToGrey(_battleStyleChangeButton.gameObject, IsOnlyOneWinType());
            _ruleCategoryGrid.Reposition();
            switch (_rule.WatchSetting)
			{
				case GatheringRule.eWatchSetting.ALL_MEMBER:
					_watchLabel.text = systemText.Get("Gathering_0016");
					break;

				case GatheringRule.eWatchSetting.NONE:
					_watchLabel.text = systemText.Get("Gathering_0017");
					break;

				case GatheringRule.eWatchSetting.OWNER_ONLY:
					_watchLabel.text = systemText.Get("Gathering_0015");
					break;
			}
		}

		private void CreateGathering()
		{
			// A tournament always requires entry decks, whatever the hidden toggle says. The flag
			// is forced just before the rule is handed on.
			if (_rule.IsTournament)
			{
				_rule.IsEntryDeckOnly = true;
			}
            OnDecideRule.Call(_rule);
		}

        bool IsOnlyOneWinType()
        {
            return GetRuleListNormal(_rule.BattleParameterInstance.DeckFormat).Count == 1;
        }

        /// <summary>
        /// The order of this list is the order of the battle style picker, and OnDecideBattleStyle
        /// indexes it with the same format. Avatar yields only Bo1; every other format yields five
        /// rules.
        /// </summary>
        private static List<RoomConnectController.BattleRule> GetRuleListNormal(Format format)
		{
			List<RoomConnectController.BattleRule> rules = new List<RoomConnectController.BattleRule>();
			rules.Add(RoomConnectController.BattleRule.Bo1);
			if (format != Format.Avatar)
			{
				rules.Add(RoomConnectController.BattleRule.Bo3);
				rules.Add(RoomConnectController.BattleRule.Bo5);
				rules.Add(RoomConnectController.BattleRule.Bo3Ban);
				rules.Add(RoomConnectController.BattleRule.Bo5Ban);
            }
            return rules;
		}
    }
}
