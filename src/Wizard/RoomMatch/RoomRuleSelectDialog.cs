/*
 * Builds the room-rule settings dialog inside a generic DialogBase and lets the player edit a
 * RoomRuleSetting through drumroll pickers for the base rule (normal or two-pick), the win type,
 * the two-pick format and the deck format. Create instantiates the prefab and calls Initialize,
 * which fixes the setting against the enabled formats and current maintenance codes and then
 * refreshes the labels. Each picker button copies the live setting into the static scratch
 * _settingTemp and closes this dialog; the drum edits _settingTemp. Deciding copies it into the
 * static _settingSave, writes PlayerPrefs and rebuilds a fresh dialog from _settingSave;
 * cancelling rebuilds from _settingSave unchanged. The static fields carry the state from the
 * closed instance to the rebuilt one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard.RoomMatch
{
    public class RoomRuleSelectDialog : MonoBehaviour
    {
        /// <summary>
        /// Values double as drum row indices in OnPushBaseRuluButton and are stored as ints under
        /// LAST_ROOM_MATCH_BASE_RULE. MAX is the count of real entries and serves as that loop's
        /// bound, so a new rule must go before it.
        /// </summary>
        public enum eRoomBaseRule
        {
            NORMAL,     // 通常ルール
            TWO_PICK,   // 2PICKルール
            MAX,
        }

        #region 基本データ
        public const string ROOM_PREFAB_PATH_BASE_RULE = "UI/layoutParts/RoomRuleSelectWindow";    // ルール選択プレハブ
        [SerializeField] private GameObject _roomDialogPrefab;  // 部屋プレハブ(アバター再生成用)
        [SerializeField]UIGrid _gridRuleCategory;
        [SerializeField] GameObject _baseRuleRoot;
        [SerializeField] UIButton _baseRuluChangeButton;
        [SerializeField] UILabel _baseRuluLabel;
        [SerializeField] UIButton _twoPickRuleChangeButton;
        [SerializeField] UIButton _normalRuleChangeButton;
        [SerializeField] GameObject _twoPickRoot;
        [SerializeField] GameObject _normalRuleRoot;
        [SerializeField] UILabel _normalRuleLabel;
        [SerializeField] UILabel _twoPickLabel;
        [SerializeField] GameObject _formatRoot;
        [SerializeField] UILabel _formatLabel;
        [SerializeField] UIButton _formatChangeButton;
        [SerializeField] private UIToggle _friendWatchToggle;
        [SerializeField] private UIToggle _guildWatchToggle;

        /// <summary>
        /// The setting this instance shows and edits. Initialize and Set2PickMode change it in
        /// place, so the caller's object is changed too.
        /// </summary>
        private RoomRuleSetting _setting;       // 選んだ設定
        /// <summary>
        /// Setting that every rebuild starts from. SaveCurrentSetting points it at the closing
        /// dialog's _setting object, and the decide handlers overwrite that object through
        /// CopyFrom.
        /// </summary>
        private static RoomRuleSetting _settingSave;       // 保存した設定
        /// <summary>
        /// Scratch copy the drum callbacks write into while a picker is open. It is created once
        /// and then reused by every picker.
        /// </summary>
        private static RoomRuleSetting _settingTemp;       // ドラム選択用
        /// <summary>
        /// Static so that ReCreateDialog can pass the same flag on to the next instance; Create
        /// sets it on every call.
        /// </summary>
        static bool _isSelectBaseRule = false;
        private static GameObject _roomDialogPrefabSave;     // セーブ用

        /// <summary>
        /// Set only by Set2PickMode during Initialize. It selects which rule lists, maintenance
        /// tables and labels are used.
        /// </summary>
        private bool _is2pick = false;    // 2Pick扱い
        private DialogBase _dialogSelf;    // 自身の

        #region　メンテナンス用データ
        /// <summary>
        /// Maps each win type to its maintenance code for normal rooms. All five rules from
        /// GetRuleListNormal are keys, so IsMaintenanceBattleRule can index this table without a
        /// lookup failure in normal mode.
        /// </summary>
        private static readonly Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE> MaintenanceDataNormal = new Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE>()
        {
            { RoomConnectController.BattleRule.Bo1, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO1 },
            { RoomConnectController.BattleRule.Bo3, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO3 },
            { RoomConnectController.BattleRule.Bo5, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO5 },
            { RoomConnectController.BattleRule.Bo3Ban, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO3_BAN1 },
            { RoomConnectController.BattleRule.Bo5Ban, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO5_BAN1 },
        };

        /// <summary>
        /// Two-pick tables hold only Bo1, Bo3 and Bo5, matching GetRuleListTwoPick.
        /// IsMaintenanceBattleRule picks this plain table for the Normal and Backdraft formats.
        /// </summary>
        private static readonly Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE> MaintenanceDataTwoPick = new Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE>()
        {
            { RoomConnectController.BattleRule.Bo1, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK },
            { RoomConnectController.BattleRule.Bo3, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_BO3 },
            { RoomConnectController.BattleRule.Bo5, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_BO5 },
        };

        /// <summary>
        /// Used for the Cube and BackdraftCube formats.
        /// </summary>
        private static readonly Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE> MaintenanceDataTwoPickCube = new Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE>()
        {
            { RoomConnectController.BattleRule.Bo1, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_QUBE },
            { RoomConnectController.BattleRule.Bo3, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CUBE_BO3 },
            { RoomConnectController.BattleRule.Bo5, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CUBE_BO5 },
        };

        /// <summary>
        /// Used for the Chaos and BackdraftChaos formats.
        /// </summary>
        private static readonly Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE> MaintenanceDataTwoPickChaos = new Dictionary<RoomConnectController.BattleRule, NetworkDefine.MAINTENANCE_TYPE>()
        {
            { RoomConnectController.BattleRule.Bo1, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CHAOS },
            { RoomConnectController.BattleRule.Bo3, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CHAOS_BO3 },
            { RoomConnectController.BattleRule.Bo5, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CHAOS_BO5 },
        };

        /// <summary>
        /// Format.TwoPick has no entry, so IsMaintenanceFormat reports it as never under
        /// maintenance.
        /// </summary>
        private static readonly Dictionary<Format, NetworkDefine.MAINTENANCE_TYPE> FormatMaintenanceDataList = new Dictionary<Format, NetworkDefine.MAINTENANCE_TYPE>()
        {
            { Format.Rotation, NetworkDefine.MAINTENANCE_TYPE.ROOM_ROTATION },
            { Format.Unlimited, NetworkDefine.MAINTENANCE_TYPE.ROOM_UNLIMITED },
            { Format.PreRotation, NetworkDefine.MAINTENANCE_TYPE.ROOM_PRE_ROTATION },
            { Format.Hof, NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_HOF },
            { Format.Windfall, NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_WINDFALL },
            { Format.Crossover, NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_CROSSOVER },
            { Format.MyRotation, NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_MYROTATION },
            { Format.Avatar, NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_AVATAR },
        };

        /// <summary>
        /// Covers the six selectable two-pick formats. TwoPickFormat.None is not a key, so
        /// IsMaintenanceTwoPickFormat must not be passed None.
        /// </summary>
        private static readonly Dictionary<TwoPickFormat, NetworkDefine.MAINTENANCE_TYPE> TwoPickFormatMaintenanceDataList = new Dictionary<TwoPickFormat, NetworkDefine.MAINTENANCE_TYPE>()
        {
            { TwoPickFormat.Normal, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK },
            { TwoPickFormat.Backdraft, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_BACKDRAFT },
            { TwoPickFormat.Cube, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_QUBE },
            { TwoPickFormat.Chaos, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CHAOS },
            { TwoPickFormat.BackdraftCube, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CUBE_BACKDRAFT },
            { TwoPickFormat.BackdraftChaos, NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_TWO_PICK_CHAOS_BACKDRAFT },
        };
        #endregion
        #endregion
        #region　通常ルール


        /// <summary>
        /// BO1 BO3 BO5を返す
        /// </summary>
        private static List<RoomConnectController.BattleRule> GetRuleListTwoPick(TwoPickFormat twoPickFormat)
        {
            // Bo1 is always first, and CheckDefaultSetting relies on that as its fallback. Bo3 and
            // Bo5 are added only for the format the notifications name as ChallengePickFormat. For
            // example, with ChallengePickFormat = Cube, passing Cube gives [Bo1, Bo3, Bo5] and
            // passing Normal gives [Bo1].
            var result = new List<RoomConnectController.BattleRule>();
            result.Add(RoomConnectController.BattleRule.Bo1);
            if(twoPickFormat == Data.MyPageNotifications.data.RoomRule.ChallengePickFormat)
            {
                result.Add(RoomConnectController.BattleRule.Bo3);
                result.Add(RoomConnectController.BattleRule.Bo5);
            }

            return result;
        }

        /// <summary>
        /// BO1 BO3 BO5を返す
        /// </summary>
        private static List<RoomConnectController.BattleRule> GetRuleListNormal(Format format)
        {
            // Five formats get all five rules. Every other format, such as Hof, Windfall, Avatar
            // or TwoPick, gets [Bo1] only, which makes IsOnlyOneWinType true and greys the
            // win-type button.
            var result = new List<RoomConnectController.BattleRule>();
            result.Add(RoomConnectController.BattleRule.Bo1);
            if (format == Format.Rotation || format == Format.Unlimited || format == Format.PreRotation || format == Format.Crossover || format == Format.MyRotation)
            {
                result.Add(RoomConnectController.BattleRule.Bo3);
                result.Add(RoomConnectController.BattleRule.Bo5);
                result.Add(RoomConnectController.BattleRule.Bo3Ban);
                result.Add(RoomConnectController.BattleRule.Bo5Ban);
            }

            return result;
        }


        /// <summary>
        /// 現在選択中のルールリストを取得
        /// </summary>
        private List<RoomConnectController.BattleRule> GetCurrentRuleData()
        {
            // The list depends on the current format, so callers must ask again after the format
            // changes, as CheckDefaultSetting does.
            if (_is2pick)
            {
                return GetRuleListTwoPick(_setting.BattleParameterInstance.TwoPickFormat);
            }
            else
            {
                return GetRuleListNormal(_setting.BattleParameterInstance.DeckFormat);
            }
        }
        #endregion
        #region UI生成ロジック



        /// <summary>
        /// A format counts as enabled only if the server notifications list it among the
        /// normal-rule formats.
        /// </summary>
        private static bool IsEnableFormat(Format format)
        {
            return Data.MyPageNotifications.data.RoomRule.NormalRuleFormatList.Contains(format);
        }

        /// <summary>
        /// This is the only path that builds the dialog; ReCreateDialog calls it again after every
        /// picker closes. The out parameter hands back the component so callers can reach it, while
        /// the returned DialogBase is the outer frame.
        /// </summary>
        public static DialogBase Create(RoomRuleSetting ruleSetting, out RoomRuleSelectDialog roomDialog, bool isTwoPick, bool isSelectBaseRule = false)
        {
            // ダイアログの作成
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(Data.SystemText.Get("RoomBattle_0074"), null, null);

            // 画面の生成
            _isSelectBaseRule = isSelectBaseRule;

            // Loads the layout prefab by path and clones it. The frame then adopts the clone as
            // its content.
            var ruleSelectDialog = UnityEngine.Object.Instantiate(ResourcesManager.LoadObject<RoomRuleSelectDialog>(ROOM_PREFAB_PATH_BASE_RULE));
            dialog.SetObj(ruleSelectDialog.gameObject);

            // 開始ボタン
            dialog.onPushButton1 = ruleSelectDialog.OnPushCreateButton;

            // 設定するもの作成
            ruleSelectDialog.Initialize(ruleSetting, dialog, isTwoPick, isSelectBaseRule);

            roomDialog = ruleSelectDialog;
            return dialog;
        }

        // 初期設定：引き継ぎする情報をいれて起動
        public void Initialize(RoomRuleSetting setting, DialogBase dialog, bool isTwoPick, bool isSelectBaseRule)
        {
            // 通常ルールあり、2とも連続で使うことはないだろうため、これを使ってモードを切り替える
            var selectIndex = isTwoPick ? eRoomBaseRule.TWO_PICK : eRoomBaseRule.NORMAL;
            // Records which base rule is in use now, so the last choice persists even when no
            // picker is used.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_BASE_RULE, (int)selectIndex);

            // The base-rule row is shown only when the caller allows switching between normal and
            // two-pick.
            _baseRuleRoot.gameObject.SetActive(isSelectBaseRule);

            // デフォルト
            _dialogSelf = dialog;
            _setting = setting;

            // Two-pick mode must be set before CheckDefaultSetting, because that method branches
            // on _is2pick and Set2PickMode overwrites DeckFormat with TwoPick.
            if (isTwoPick)
            {
                Set2PickMode();
            }

            // 各設定のデフォルトチェック
            CheckDefaultSetting();

            // 作成
            RefreshSetting();
        }

        /// <summary>
        /// 各設定のデフォルトチェック
        /// </summary>
        private void CheckDefaultSetting()
        {
            // PreRotation falls back to Rotation when the prerelease period is not active or
            // PreRotation is under maintenance; Crossover is handled the same way below. The
            // general check that follows may move the format again, for example when Rotation
            // itself is under maintenance.
            if (_setting.BattleParameterInstance.DeckFormat == Format.PreRotation)
            {
                if(!IsEnablePreRotationFormat() || Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_PRE_ROTATION))
                {
                    // ていき
                    _setting.BattleParameterInstance.DeckFormat = Format.Rotation;
                }
            }
            if (_setting.BattleParameterInstance.DeckFormat == Format.Crossover)
            {
                if (!IsEnableFormat(Format.Crossover) || Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_CROSSOVER))
                {
                    // ていき
                    _setting.BattleParameterInstance.DeckFormat = Format.Rotation;
                }
            }

            // 各設定のデフォルトチェック
            if (_is2pick)
            {
                // メンテが入っていて使えないなら使用可能なフォーマットを入れる
                if (!Data.MyPageNotifications.data.RoomRule.TwoPickRuleFormatList.Contains(_setting.BattleParameterInstance.TwoPickFormat) || IsMaintenanceTwoPickFormat(_setting.BattleParameterInstance.TwoPickFormat))
                {
                    // Takes the first listed two-pick format that is not under maintenance. If
                    // every listed format is under maintenance, the loop changes nothing and the
                    // old value stays.
                    foreach (var format in Data.MyPageNotifications.data.RoomRule.TwoPickRuleFormatList)
                    {
                        if (!IsMaintenanceTwoPickFormat(format))
                        {
                            _setting.BattleParameterInstance.TwoPickFormat = format;
                            break;
                        }
                    }
                }
            }
            else
            {
                // メンテが入っていて使えないなら使用可能なフォーマットを入れる
                if (!Data.MyPageNotifications.data.RoomRule.NormalRuleFormatList.Contains(_setting.BattleParameterInstance.DeckFormat) || IsMaintenanceFormat(_setting.BattleParameterInstance.DeckFormat))
                {
                    // Same fallback for normal formats. Listed formats missing from
                    // FormatMaintenanceDataList never count as under maintenance, so they can be
                    // chosen here.
                    foreach (var format in Data.MyPageNotifications.data.RoomRule.NormalRuleFormatList)
                    {
                        if (!IsMaintenanceFormat(format))
                        {
                            _setting.BattleParameterInstance.DeckFormat = format;
                            break;
                        }
                    }
                }
            }
            // この段階で切り替わっている場合があるのでもう一回
            var currentRuleList = GetCurrentRuleData();

            // メンテが入っていて使えないなら使用可能なフォーマットを入れる
            bool isBattleRuleChange = true;

            // 選択中かつメンテで無いもの=OK
            if (currentRuleList.Contains(_setting.BattleParameterInstance.Rule) && !IsMaintenanceBattleRule(_setting.BattleParameterInstance.Rule))
            {
                isBattleRuleChange = false;
            }

            // 切り替え判定
            if (isBattleRuleChange)
            {
                // 一応1を叩き込む
                _setting.BattleParameterInstance.Rule = RoomConnectController.BattleRule.Bo1;

                // 選択可能なもの、メンテで無いものを入れる
                foreach (var keyVal in currentRuleList)
                {
                    if (!IsMaintenanceBattleRule(keyVal))
                    {
                        _setting.BattleParameterInstance.Rule = keyVal;
                        break;
                    }
                }
            }
        }

        // 現在選択中のルールの設定がメンテナンス対象か
        private bool IsMaintenanceBattleRule(RoomConnectController.BattleRule rule)
        {
            // A missing maintenance list is treated as empty, so nothing counts as under
            // maintenance.
            var codeList = Data.MaintenanceCodeList ?? new List<NetworkDefine.MAINTENANCE_TYPE>();
            if (_is2pick)
            {
                // In two-pick mode the cube or chaos table is used for those formats, and the
                // normal table otherwise. The rule must be Bo1, Bo3 or Bo5, or the indexer
                // throws KeyNotFoundException. Ban rules are never offered in two-pick.
                var twoPickFormat = _setting.BattleParameterInstance.TwoPickFormat;
                // For example, with TwoPickFormat.BackdraftChaos and rule Bo3, this looks up the
                // chaos table, and the answer is whether ROOM_RULE_TWO_PICK_CHAOS_BO3 is in the
                // code list.
                var table = (twoPickFormat == TwoPickFormat.Cube || twoPickFormat == TwoPickFormat.BackdraftCube) ? MaintenanceDataTwoPickCube
                    : (twoPickFormat == TwoPickFormat.Chaos || twoPickFormat == TwoPickFormat.BackdraftChaos) ? MaintenanceDataTwoPickChaos
                    : MaintenanceDataTwoPick;
                return codeList.Contains(table[rule]);
            }
            else
            {
                // In normal mode the rule comes from GetRuleListNormal, and every rule that list
                // can produce is a key here.
                return codeList.Contains(MaintenanceDataNormal[rule]);
            }
        }

        private bool IsMaintenanceFormat(Format format)
        {
            NetworkDefine.MAINTENANCE_TYPE code;
            // Both an unmapped format and a missing maintenance list give false.
            if (!FormatMaintenanceDataList.TryGetValue(format, out code) || Data.MaintenanceCodeList == null)
            {
                return false;
            }
            return Data.MaintenanceCodeList.Contains(code);
        }

        private bool IsMaintenanceTwoPickFormat(TwoPickFormat format)
        {
            var codeList = Data.MaintenanceCodeList ?? new List<NetworkDefine.MAINTENANCE_TYPE>();
            // Unlike IsMaintenanceFormat, this uses the indexer, so the format must be one of the
            // six keys of TwoPickFormatMaintenanceDataList.
            return codeList.Contains(TwoPickFormatMaintenanceDataList[format]);
        }

        // 現在の選択中フォーマットが一つのみかどうか
        private bool IsOnlyOneWinType()
        {
            // Greys the win-type button when the current format allows only Bo1.
            return GetCurrentRuleData().Count == 1;
        }

        private void RefreshSetting()
        {
            // 名称
            _baseRuluLabel.text = this._is2pick ? Data.SystemText.Get("RoomBattle_0057") : Data.SystemText.Get("RoomBattle_0056");

            _normalRuleLabel.text = RoomRuleSetting.GetWinTypeString(_setting.BattleParameterInstance.Rule);
            _twoPickLabel.text = RoomRuleSetting.GetBattleTypeString(_setting.BattleParameterInstance);
            _formatLabel.text = FormatBehaviorManager.GetFormatName(_setting.BattleParameterInstance.DeckFormat);

            // ボタンの色を一つのみなら灰色
            UIManager.SetObjectToGrey(_normalRuleChangeButton.gameObject, IsOnlyOneWinType());

            // Children such as the format row may have been turned on or off, so the grid is laid
            // out again to close any gaps.
            _gridRuleCategory.Reposition();
        }
        #endregion

        // 起動時
        void Start()
        {
            // Unity runs Start after Create has already called Initialize, so _is2pick,
            // _dialogSelf and _setting are set by the time this runs.
            if (_is2pick == false)
            {
                // 通常の場合は2Pick用のを
                _twoPickRoot.SetActive(false);
                _dialogSelf.SetTitleLabel(Data.SystemText.Get("RoomBattle_0071"));
            }
            else
            {
                // 2Pickの場合は変える
                _dialogSelf.SetTitleLabel(Data.SystemText.Get("RoomBattle_0090"));
            }

            // The deck-format row appears only in normal mode, because two-pick always uses
            // Format.TwoPick.
            _formatRoot.SetActive(!_is2pick);

            // 各ボタン登録
            _baseRuluChangeButton.onClick.Add(new EventDelegate(OnPushBaseRuluButton));
            // Button handlers are registered here, once per instance. Each rebuilt dialog is a new
            // instance and registers its own.
            _normalRuleChangeButton.onClick.Add(new EventDelegate(OnChangeNormalRuleButton));
            _twoPickRuleChangeButton.onClick.Add(new EventDelegate(OnPushBattleTypeButton));
            _formatChangeButton.onClick.Add(new EventDelegate(OnClickFormatChangeButton));

            _friendWatchToggle.onChange.Add(new EventDelegate(OnClickFriendWatchButton));
            // The toggle starts from the saved preference rather than from _setting; its change
            // handler then copies the value into the setting.
            _friendWatchToggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT);

            _guildWatchToggle.onChange.Add(new EventDelegate(OnClickGuildWatchButton));
            _guildWatchToggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_GUILD_WATCH_PERMIT);

            // A setting is created only if none was passed in, and it is then shown with default
            // values.
            if(_setting == null)
            {
                _setting = new RoomRuleSetting();
            }

            // 全体再生成
            RefreshSetting();
        }
        #region UIが操作されたら呼ばれるメソッド
        private void Set2PickMode()
        {
            _twoPickRoot.SetActive(true);
            // In two-pick mode both the two-pick format row and the win-type row are shown.
            _normalRuleRoot.SetActive(true);

            _is2pick = true;
            // Marks the setting as a two-pick room and fixes its deck format to TwoPick, which
            // leaves the normal format lists out of play.
            _setting.BattleParameterInstance.BattleType = NetworkDefine.ServerBattleType.RoomTwoPick;
            _setting.BattleParameterInstance.DeckFormat = Format.TwoPick;
        }

        // フレンド観戦許可変更
        private void OnClickFriendWatchButton()
        {
            // The toggle value goes both into the current setting and into PlayerPrefs, so the
            // next dialog starts with the same choice.
            _setting.EnableFriendWatch = _friendWatchToggle.value;

            // 設定保存
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT, _friendWatchToggle.value);

            // 待機状態で変更時のみ SE を再生する
            if (_dialogSelf.GetNowScene() == DialogBase.DialogScene.WAIT)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(_friendWatchToggle.value ? Se.TYPE.SYS_ROOM_FRIEND_WATCH_ON : Se.TYPE.SYS_ROOM_FRIEND_WATCH_OFF);
            }
        }

        // ギルド観戦許可変更
        private void OnClickGuildWatchButton()
        {
            _setting.EnableGuildWatch = _guildWatchToggle.value;

            // 設定保存
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ROOM_MATCH_GUILD_WATCH_PERMIT, _guildWatchToggle.value);

            // 待機状態で変更時のみ SE を再生する
            if (_dialogSelf.GetNowScene() == DialogBase.DialogScene.WAIT)
            {
                // The guild toggle reuses the friend-watch on and off sounds.
                GameMgr.GetIns().GetSoundMgr().PlaySe(_guildWatchToggle.value ? Se.TYPE.SYS_ROOM_FRIEND_WATCH_ON : Se.TYPE.SYS_ROOM_FRIEND_WATCH_OFF);
            }
        }

        // 勝敗種別=BOなんとかの種類を選ぶ
        private void OnChangeNormalRuleButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            // ドラム作成
            var title = Data.SystemText.Get("RoomBattle_0095");

            // フォーマットリストの作成
            var ruleListAll = GetCurrentRuleData();

            // ドラムの生成
            var drumRuleData = ruleListAll.ToArray();

            Action<int> onSelected = 
                (selectIdx) => 
                {
                    // Writes into the scratch copy, never into _setting. The change reaches the
                    // dialog only when OnRuleChangeDecideBOAny copies it into _settingSave.
                    _settingTemp.BattleParameterInstance.Rule = drumRuleData[selectIdx];
                };

            Func<RoomConnectController.BattleRule, string> onDisplay = 
                (battleRule) =>
                {
                    return RoomRuleSetting.GetWinTypeString(battleRule);
                };
            // Decide stores the rule in PlayerPrefs and rebuilds; cancel rebuilds from the
            // unchanged saved setting.
            CreateDrumUI(title, onSelected, OnRuleChangeDecideBOAny, OnRuleChangeCancel, drumRuleData, onDisplay);

            // Copies _setting into _settingTemp for the drum callbacks to edit, then closes this
            // dialog, leaving the drum built above as the open picker.
            SaveCurrentSetting();
        }

        /// <summary>
        /// OK押下、OKが選ばれたら起動
        /// </summary>
        /// <param name="title"></param>
        /// <param name="onSelected"></param>
        /// <param name="onDecide"></param>
        /// <param name="formatList"></param>
        /// <param name="onDisplay">フォーマットのリストを見て好きに表示する文字列を返すオーム</param>
        private void CreateTwoPickFormatDrumUI(string title, Action<int> onSelected, Action onDecide, Action onCancel, TwoPickFormat[] formatList, Func<TwoPickFormat, string> onDisplay)
        {
            // Declared before the closures so they capture the variable. They see the dialog that
            // DrumrollDialog.Create assigns further down.
            DialogBase ruleChangeDrumDialog = null;

            // Holds one flag per row, in row order, so the index the drum reports maps straight to
            // whether that row is under maintenance.
            var maintenanceList = new List<bool>();
            Action<int> func = (selectIdx) =>
            {
                onSelected(selectIdx);
                // Greys the decision button while the turned-to row is under maintenance.
                UIManager.SetObjectToGrey(ruleChangeDrumDialog.button1.gameObject, maintenanceList[selectIdx]);
            };

            // リストの作成
            var strList = new List<string>();
            // The drum starts on row 0 unless the current two-pick format appears in the list.
            int index = 0;
            int firstSelectIndex = -1;
            for (int i = 0; i < formatList.Length; i++)
            {
                string displayStr = onDisplay(formatList[i]);
                if (IsMaintenanceTwoPickFormat(formatList[i]))
                {
                    // Rows under maintenance stay selectable but get the maintenance suffix text
                    // appended.
                    displayStr += Data.SystemText.Get("RoomBattle_0099");
                    maintenanceList.Add(true);
                }
                else
                {
                    maintenanceList.Add(false);
                    if (firstSelectIndex < 0)
                    {
                        firstSelectIndex = i;
                    }
                }


                strList.Add(displayStr);
                // 現在使っている物に近いものがあるものがあるインデックスにする
                if(_setting.BattleParameterInstance.TwoPickFormat == formatList[i])
                {
                    index = i;
                }
            }

            Action decideAction = () =>
            {
                // The caller's decide runs first and then the drum is hidden. The decide handlers
                // in this class rebuild the main dialog.
                onDecide.Invoke();
                ruleChangeDrumDialog.SetDisp(false);
            };
            Action cancelAction = () =>
            {
                onCancel.Invoke();
                ruleChangeDrumDialog.SetDisp(false);
            };

            // ドラム作成
            ruleChangeDrumDialog  = DrumrollDialog.Create(strList, index, func, null, null);

            // Shared setup: title, a single decision button and the close-without-choice handler.
            SetDrumUICommon(title, ruleChangeDrumDialog, decideAction, cancelAction);

            // Hides the main dialog while the drum is shown.
            _dialogSelf.SetDisp(false);
        }

        /// <summary>
        /// OK押下、OKが選ばれたら起動
        /// </summary>
        /// <param name="title"></param>
        /// <param name="onSelected"></param>
        /// <param name="onDecide"></param>
        /// <param name="ruleData"></param>
        /// <param name="onDisplay">フォーマットのリストを見て好きに表示する文字列を返すオーム</param>
        private void CreateDrumUI(string title, Action<int> onSelected, Action onDecide, Action onCancel, RoomConnectController.BattleRule[] ruleData, Func<RoomConnectController.BattleRule, string> onDisplay)
        {
            // Same structure as CreateTwoPickFormatDrumUI, but the rows are win types and
            // maintenance is checked per rule through IsMaintenanceBattleRule.
            DialogBase ruleChangeDrumDialog = null;

            var maintenanceList = new List<bool>();
            Action<int> func = (selectIdx) =>
            {
                onSelected(selectIdx);
                UIManager.SetObjectToGrey(ruleChangeDrumDialog.button1.gameObject, maintenanceList[selectIdx]);
            };

            // リストの作成
            var strList = new List<string>();
            // The starting row is the one matching the current rule, otherwise row 0.
            int index = 0;
            int firstSelectIndex = -1;
            for (int i = 0; i < ruleData.Length; i++)
            {
                string displayStr = onDisplay(ruleData[i]);

                // In two-pick mode this uses the table for the current two-pick format, so a rule
                // can be under maintenance for one format and free for another.
                if (IsMaintenanceBattleRule(ruleData[i]))
                {
                    displayStr += Data.SystemText.Get("RoomBattle_0099");
                    maintenanceList.Add(true);
                }
                else
                {
                    maintenanceList.Add(false);
                    if (firstSelectIndex < 0)
                    {
                        firstSelectIndex = i;
                    }
                }

                strList.Add(displayStr);
                // 現在使っている物に近いものがあるものがあるインデックスにする
                if (_setting.BattleParameterInstance.Rule == ruleData[i])
                {
                    index = i;
                }
            }

            Action decideAction = () =>
            {
                onDecide.Invoke();
                ruleChangeDrumDialog.SetDisp(false);
            };
            Action cancelAction = () =>
            {
                onCancel.Invoke();
                ruleChangeDrumDialog.SetDisp(false);
            };

            // ドラム作成
            ruleChangeDrumDialog  = DrumrollDialog.Create(strList, index, func, null, null);

            SetDrumUICommon(title, ruleChangeDrumDialog, decideAction, cancelAction);

            _dialogSelf.SetDisp(false);
        }

        /// <summary>
        /// フォーマットチェンジ用ドラム生成
        /// </summary>
        /// <param name="onDecide"></param>
        /// <param name="onCancel"></param>
        private void CreateFormatDrumUI(Action<Format> onDecide, Action onCancel)
        {
            var title = Data.SystemText.Get("RoomBattle_0107");
            DialogBase ruleChangeDrumDialog = null;

            // Rotation and Unlimited are always offered; the other formats are appended only when
            // enabled. Every append adds to this list and to codeList together, so index i of one
            // matches index i of the other.
            var displayFormatList = new List<Format>()
            {
                Format.Rotation,
                Format.Unlimited,
            };

            var codeList = new List<NetworkDefine.MAINTENANCE_TYPE>()
            {
                NetworkDefine.MAINTENANCE_TYPE.ROOM_ROTATION,
                NetworkDefine.MAINTENANCE_TYPE.ROOM_UNLIMITED,
            };

            var isMaintenanceList = new List<bool>();

            if(IsEnableFormat(Format.Crossover))
            {
                displayFormatList.Add(Format.Crossover);
                codeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_CROSSOVER);
            }
            if (IsEnableFormat(Format.MyRotation))
            {
                displayFormatList.Add(Format.MyRotation);
                codeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_MYROTATION);
            }
            if (IsEnableFormat(Format.Hof))
            {
                displayFormatList.Add(Format.Hof);
                codeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_HOF);
            }
            if (IsEnableFormat(Format.Windfall))
            {
                displayFormatList.Add(Format.Windfall);
                codeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_WINDFALL);
            }
            if (IsEnableFormat(Format.Avatar))
            {
                displayFormatList.Add(Format.Avatar);
                codeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_AVATAR);
            }
            // PreRotation depends on the prerelease status, not on the notification format list.
            if (IsEnablePreRotationFormat())
            {
                displayFormatList.Add(Format.PreRotation);
                codeList.Add(NetworkDefine.MAINTENANCE_TYPE.ROOM_PRE_ROTATION);
            }

            // フォーマットチェンジの開始位置
            var strList = new List<string>();
            int selectIndex = -1;
            int firstSelectIndex = -1;
            // Builds the labels and maintenance flags in row order. For example, with Rotation
            // under maintenance and Hof enabled, the rows are Rotation with the suffix, Unlimited,
            // then Hof.
            for (int i = 0; i < displayFormatList.Count; i++)
            {
                var formatStr = FormatBehaviorManager.GetFormatName(displayFormatList[i]);
                if (Data.MaintenanceCodeList.Contains(codeList[i]))
                {
                    formatStr += Data.SystemText.Get("RoomBattle_0099");
                    isMaintenanceList.Add(true);
                }
                else
                {
                    if (firstSelectIndex < 0)
                    {
                        firstSelectIndex = i;
                    }
                    isMaintenanceList.Add(false);
                }

                strList.Add(formatStr);

                // The current format is preselected only if it is not under maintenance; otherwise
                // the fallback below chooses the row.
                if (!Data.MaintenanceCodeList.Contains(codeList[i]) && _setting.BattleParameterInstance.DeckFormat == displayFormatList[i])
                {
                    selectIndex = i;
                }
            }

            // Falls back to the first format not under maintenance. For example, if Rotation is
            // the current format but is under maintenance while Unlimited is not, index 1 is
            // preselected. With every format under maintenance the first row is preselected.
            if (selectIndex < 0)
            {
                // 未選択ならメンテでない最初のフォーマットを選ぶ
                selectIndex = Math.Max(firstSelectIndex, 0);
            }
            // Captured by the closures: turning the drum updates it, and deciding passes the last
            // value to onDecide. If the drum is never turned, the preselected format is decided.
            Format selectFormat = displayFormatList[selectIndex];

            Action<int> changeFormatOnSelect = (index) =>
            {
                selectFormat = displayFormatList[index];
                UIManager.SetObjectToGrey(ruleChangeDrumDialog.button1.gameObject, isMaintenanceList[index]);
            };

            Action decideAction = () =>
            {
                onDecide(selectFormat);
                ruleChangeDrumDialog.SetDisp(false);
            };
            Action cancelAction = () =>
            {
                onCancel();
                ruleChangeDrumDialog.SetDisp(false);
            };

            ruleChangeDrumDialog  = DrumrollDialog.Create(strList, selectIndex, changeFormatOnSelect, null, null);

            SetDrumUICommon(title, ruleChangeDrumDialog, decideAction, cancelAction);

            _dialogSelf.SetDisp(false);
        }

        // 各ドラム共通に必要なボタン登録
        private void SetDrumUICommon(string title, DialogBase ruleChangeDrumDialog, Action decideAction, Action cancelAction)
        {
            // Every picker shares the single decision-button layout. Closing without a choice runs
            // the cancel action, which rebuilds the main dialog.
            ruleChangeDrumDialog.SetTitleLabel(title);

            ruleChangeDrumDialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
            ruleChangeDrumDialog.onPushButton1 = decideAction;
            ruleChangeDrumDialog.onCloseWithoutSelect = cancelAction;

            // Resets the dimmed background behind the picker; ReCreateDialog does the same for the
            // rebuilt main dialog.
            ruleChangeDrumDialog.ResetBackViewAlpha();
        }

        private void SaveCurrentSetting()
        {
            // The scratch object is created once and then reused for every picker through
            // CopyFrom.
            if(_settingTemp == null)
            {
                _settingTemp = new RoomRuleSetting();
            }
            _settingTemp.CopyFrom(_setting);

            // Assigns the reference, not a copy. After this, the decide handlers' CopyFrom into
            // _settingSave overwrites the closing dialog's _setting object.
            _settingSave = _setting;
            // Closes the main dialog. Every picker path ends in ReCreateDialog, which opens a new
            // one.
            _dialogSelf.Close();
        }

        // 通常は【Bo1対戦】2pickの場合は【Selectonオリジナルルール】
        private void OnPushBattleTypeButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            var title = Data.SystemText.Get("RoomBattle_0094");

            // 2Pickリストに更新されたリスト
            var twoPickFormatList = Data.MyPageNotifications.data.RoomRule.TwoPickRuleFormatList;

            // The drum rows follow the server's two-pick format list, so the index passed to
            // onSelected indexes that same list.
            var drumRuleData = twoPickFormatList.ToArray();

            Action<int> onSelected =
                (selectIdx) =>
                {
                    var selectFormat = twoPickFormatList[selectIdx];

                    // Checks the rule against the newly turned format's rule list. For example,
                    // with rule Bo3 under ChallengePickFormat Cube, turning to Normal gives [Bo1],
                    // so the rule drops to Bo1.
                    var currentRuleList = GetRuleListTwoPick(selectFormat);

                    // 選択可能リストに選択中ルールが無い場合
                    if (!currentRuleList.Contains(_settingTemp.BattleParameterInstance.Rule))
                    {
                        // Boの数を一番小さいのにする
                        _settingTemp.BattleParameterInstance.Rule = RoomConnectController.BattleRule.Bo1;
                    }

                    _settingTemp.BattleParameterInstance.DeckFormat = Format.TwoPick;
                    // 選択中2Pickフォーマットを変更
                    _settingTemp.BattleParameterInstance.TwoPickFormat = selectFormat;
                };

            Func<TwoPickFormat, string> funcToGetStr =
                (twoPickFormat) =>
                {
                    // Builds a temporary BattleParameter that pairs each candidate format with the
                    // current rule and deck settings, so each row is labelled as that format would
                    // appear.
                    return RoomRuleSetting.GetBattleTypeString(new BattleParameter(NetworkDefine.ServerBattleType.RoomTwoPick, _setting.BattleParameterInstance.DeckFormat, twoPickFormat, _setting.BattleParameterInstance.Rule, _setting.BattleParameterInstance.IsOpenDeckRoom));
                };
            // Deciding stores the two-pick rule and format in PlayerPrefs and then rebuilds.
            CreateTwoPickFormatDrumUI(title, onSelected, OnRuleChangeDecide2Pick, OnRuleChangeCancel, drumRuleData, funcToGetStr);

            SaveCurrentSetting();
        }

        private void OnPushBaseRuluButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            var maintenanceList = new List<bool>();
            DialogBase ruleChangeDrumDialog = null;

            var dispList = new List<string>();
            // Rows are appended in enum order, so row i is eRoomBaseRule value i and the drum
            // index can be cast straight back to the enum.
            for (int i = 0; i < (int)eRoomBaseRule.MAX; i++)
            {
                switch ((eRoomBaseRule)i)
                {
                    case eRoomBaseRule.NORMAL:
                        var normalStr = Data.SystemText.Get("RoomBattle_0056");

                        // Each base rule is marked as under maintenance by its own code; only this
                        // marking and the greyed decision button reflect it.
                        if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE))
                        {
                            maintenanceList.Add(true);
                            normalStr += Data.SystemText.Get("RoomBattle_0099");
                        }
                        else
                        {
                            maintenanceList.Add(false);
                        }

                        dispList.Add(normalStr);
                        break;

                    case eRoomBaseRule.TWO_PICK:
                        var twoPickStr = Data.SystemText.Get("RoomBattle_0057");

                        if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE))
                        {
                            maintenanceList.Add(true);
                            twoPickStr += Data.SystemText.Get("RoomBattle_0099");
                        }
                        else
                        {
                            maintenanceList.Add(false);
                        }

                        dispList.Add(twoPickStr);
                        break;
                    default:
                        // 何もしない
                        break;
                }
            }
            // The drum starts on the mode the dialog is currently in.
            var selectIndex = _is2pick ? eRoomBaseRule.TWO_PICK : eRoomBaseRule.NORMAL;
            int index = (int)(selectIndex);

            Action<int> changeOnSelect = (idx) =>
            {
                // 変数更新
                selectIndex = (eRoomBaseRule)idx;

                UIManager.SetObjectToGrey(ruleChangeDrumDialog.button1.gameObject, maintenanceList[idx]);
            };

            ruleChangeDrumDialog  = DrumrollDialog.Create(dispList, index, changeOnSelect, null, null);

            Action decideAction = () =>
            {
                // The chosen base rule is saved, and then the scratch setting is reloaded with the
                // last values used for that mode.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_BASE_RULE, (int)selectIndex);
                switch (selectIndex)
                {
                    case eRoomBaseRule.NORMAL:
                        _settingTemp.BattleParameterInstance.BattleType = NetworkDefine.ServerBattleType.OpenRoom;
                        _settingTemp.BattleParameterInstance.Rule = GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE, RoomConnectController.BattleRule.Bo1);
                        // Normal mode takes the deck format from PlayerPrefs and clears the
                        // two-pick format to None. The rebuilt dialog's CheckDefaultSetting then
                        // fixes any format that is not available.
                        _settingTemp.BattleParameterInstance.DeckFormat = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_FORMAT);
                        _settingTemp.BattleParameterInstance.TwoPickFormat = TwoPickFormat.None;   // NONEに
                        break;
                    case eRoomBaseRule.TWO_PICK:
                        _settingTemp.BattleParameterInstance.BattleType = NetworkDefine.ServerBattleType.RoomTwoPick;
                        // The two-pick branch leaves DeckFormat as it was. When the rebuilt dialog
                        // opens in two-pick mode, Set2PickMode sets it to TwoPick.
                        _settingTemp.BattleParameterInstance.Rule = GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, RoomConnectController.BattleRule.Bo1);
                        _settingTemp.BattleParameterInstance.TwoPickFormat = GetLastTwoPickFormat(PlayerPrefsWrapper.LAST_ROOM_MATCH_FORMAT_2PICK, TwoPickFormat.Normal);
                        break;
                    default:
                        // 何もしない
                        break;
                }

                ruleChangeDrumDialog.SetDisp(false);

                // The copy into _settingSave and the rebuild happen here; the mode of the new
                // dialog follows setting.Is2Pick.
                OnRuleChangeDecideCommon();
            };
            Action cancelAction = () =>
            {
                ruleChangeDrumDialog.SetDisp(false);
                OnRuleChangeCancel();
            };

            var title = Data.SystemText.Get("Guild_Chat_0029");
            // 共通部分
            SetDrumUICommon(title, ruleChangeDrumDialog, decideAction, cancelAction);
            _dialogSelf.SetDisp(false);

            // This runs after the decide closure is built but before it can be used, so
            // _settingTemp is already a fresh copy of _setting when the closure writes to it.
            SaveCurrentSetting();
        }

        /// <summary>
        /// ルールをPREFからもらってくる
        /// </summary>
        public static RoomConnectController.BattleRule GetLastRule(KeyValuePair<string, int> key, RoomConnectController.BattleRule defaultRule = RoomConnectController.BattleRule.Bo1)
        {
            // Reads the stored int and casts it to a rule. A stored Bo1 is treated as "nothing
            // saved" and replaced by defaultRule; for example, a stored Bo3 returns Bo3, and a
            // stored Bo1 with a default of Bo5 returns Bo5.
            RoomConnectController.BattleRule rule = (RoomConnectController.BattleRule)PlayerPrefsWrapper.GetValue(key);
            if (rule == RoomConnectController.BattleRule.Bo1)
            {
                rule = defaultRule;
            }
            return rule;
        }


        public static TwoPickFormat GetLastTwoPickFormat(KeyValuePair<string, int> key, TwoPickFormat defaultTwoPickFormatType = TwoPickFormat.Normal)
        {
            // A stored None is replaced by the default, so a saved value of None gives Normal when
            // called with the default argument.
            TwoPickFormat twoPickFormatType = (TwoPickFormat)PlayerPrefsWrapper.GetValue(key);
            if (twoPickFormatType == TwoPickFormat.None)
            {
                twoPickFormatType = defaultTwoPickFormatType;
            }

            return twoPickFormatType;
        }

        // ↑がおされた
        void OnPushCreateButton()
        {
            // 決定コールバック
            if (_setting.OnDecide != null)
            {
                _setting.OnDecide();
            }

            // The dialog closes whether or not an OnDecide callback is set.
            _dialogSelf.Close();
        }

        // ×がおされた
        void OnPushCancelButton()
        {
            // 終わったコールバック
            if (_setting.OnCancel != null)
            {
                _setting.OnCancel();
            }

            _dialogSelf.Close();
        }

        private void OnClickFormatChangeButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            Action<Format> onDecide =
                (format) =>
                {
                    // Applies the picked format to the scratch copy. Hof, Windfall and Avatar
                    // allow only Bo1 in GetRuleListNormal, so the rule is forced to match.
                    _settingTemp.BattleParameterInstance.DeckFormat = format;
                    switch (format)
                    {
                        case Format.Hof:         // フォーマットが殿堂やアバターの場合Bo1のみならBO1にしておく
                        case Format.Windfall:    // フォーマットが殿堂やアバターの場合Bo1のみならBO1にしておく
                        case Format.Avatar:
                            _settingTemp.BattleParameterInstance.Rule = RoomConnectController.BattleRule.Bo1;
                            break;
                        default:
                            // なにもしない
                            break;
                    }

                    // SAVEに同期して作り直し
                    _settingSave.CopyFrom(_settingTemp);
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_FORMAT, (int)format);
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE, (int)(_settingTemp.BattleParameterInstance.Rule));

                    ReCreateDialog(_settingSave);
                };

            Action onCancel =
                () =>
                {
                    ReCreateDialog(_settingSave);
                };

            // 現在の状態を保存
            SaveCurrentSetting();

            // 作成
            CreateFormatDrumUI(onDecide, onCancel);
        }

        private void OnRuleChangeDecideBOAny()
        {
            // 通常のPREFに書き込み
            if (_is2pick)
            {
                // Two-pick mode also saves the current two-pick format, keeping both two-pick
                // preferences in step.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, (int)(_settingTemp.BattleParameterInstance.Rule));
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_FORMAT_2PICK, (int)_settingTemp.BattleParameterInstance.TwoPickFormat);
            }
            else
            {
                // In normal mode only the rule is saved; the format is saved by the format picker.
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE, (int)(_settingTemp.BattleParameterInstance.Rule));
            }

            OnRuleChangeDecideCommon();
        }

        // 2Pickはこっち
        private void OnRuleChangeDecide2Pick()
        {
            // 2PickのPREFに書き込み
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, (int)(_settingTemp.BattleParameterInstance.Rule));
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_FORMAT_2PICK, (int)_settingTemp.BattleParameterInstance.TwoPickFormat);

            OnRuleChangeDecideCommon();
        }

        private void OnRuleChangeDecideCommon()
        {
            // SAVEに同期して作り直し
            _settingSave.CopyFrom(_settingTemp);

            // The rebuild shows the decided values. The new instance runs CheckDefaultSetting
            // again, so an unavailable choice is replaced there.
            ReCreateDialog(_settingSave);
        }

        private void OnRuleChangeCancel()
        {
            // Cancelling rebuilds from the setting as it was snapshotted when the picker opened,
            // so any drum turns made in _settingTemp are dropped.
            ReCreateDialog(_settingSave);
        }

        // ダイアログを作り直す
        private static void ReCreateDialog(RoomRuleSetting setting)
        {
            // The new component is not needed here; the rebuilt dialog works on its own after
            // Create.
            RoomRuleSelectDialog unused;
            // 再生成して
            Create(setting, out unused, setting.Is2Pick, _isSelectBaseRule).ResetBackViewAlpha();
        }
        #endregion

        private bool IsEnablePreRotationFormat()
        {
            // PreRotation is offered only while the prerelease status is PRE_ROTATION, and
            // CheckDefaultSetting uses the same test to reject a saved PreRotation.
            return Prerelease.Status == Prerelease.eStatus.PRE_ROTATION;
        }
    }
}
