/*
 * Holds the settings of one gathering: its type, tournament format, member limit, watch setting,
 * owner participation, battle hour, deck-entry restriction, reset flag and battle parameters. A
 * rule is either built from two server JSON objects, or default-constructed and then filled by
 * LoadFromPlayerPrefs; SaveToPlayerPrefs writes the same keys back. SaveToPlayerPrefs reads
 * BattleParameterInstance, which only the JSON constructor and LoadFromPlayerPrefs assign, so a
 * default-constructed rule must be loaded before it is saved. When loading, deck formats that are
 * no longer offered fall back to Rotation.
 */
using System;
using UnityEngine;
using LitJson;
using Wizard.RoomMatch;
using Cute;

namespace Wizard
{
    public class GatheringRule
    {
        public const int DEFAULT_DECK_ENTRY_MINUTE = 5;
        public const int ID_NUMBER_OF_DIGIT = 6;
        /// <summary>
        /// Starting value of MaxMember before any JSON or saved value replaces it.
        /// </summary>
        public const int DEFAULT_MAX_MEMBER = 2;
        /// <summary>
        /// Starting value of BattleTimeHour. Neither the JSON constructor nor anything else here
        /// changes it except LoadFromPlayerPrefs.
        /// </summary>
        public const int DEFAULT_BATTLE_HOUR = 1;
        /// <summary>
        /// Same value as the initializer of the WatchSetting property.
        /// </summary>
        public const eWatchSetting DEFAULT_WATCH_SETTING = eWatchSetting.OWNER_ONLY;
		
        /// <summary>
        /// ゲーム種別
        /// </summary>
        public enum eType
        {
            /// <summary>
            /// These integers are what the constructor reads from gathering_type and what is saved
            /// under GATHERING_BATTLE_TYPE, so renumbering them would misread stored and server
            /// values.
            /// </summary>
            FREE_BATTLE = 1,
            TOURNAMENT = 2
        }

        /// <summary>
        /// トーナメント種別
        /// </summary>
        public enum eTournamentType
        {
            /// <summary>
            /// NONE is 0, so TournamentType starts as NONE until the config format key or a saved
            /// value sets it.
            /// </summary>
            NONE = 0,
            SINGLE_ELIMINATION = 1,
            DOUBLE_ELIMINATION = 2
        }

        public enum eRole
        {
            NONE,
            OWNER,
            GUEST,
            /// <summary>
            /// OTHER is an alias with the same value as GUEST (2), so a comparison cannot tell the
            /// two apart.
            /// </summary>
            OTHER = GUEST
        }


        public enum eWatchSetting
        {
            /// <summary>
            /// Values start at 1 and match the integers cast from watch_type and from the saved
            /// GATHERING_WATCH_SETTING.
            /// </summary>
            OWNER_ONLY =1,
            ALL_MEMBER = 2,
            NONE     = 3,
        }

        /// <summary>
        /// ゲームの種別
        /// </summary>
        public eType Type { get; set; } = eType.FREE_BATTLE;

        /// <summary>
        /// トーナメント種別
        /// </summary>
        public eTournamentType TournamentType { get; set; }

        /// <summary>
        /// 定員（２～12人）
        /// </summary>
        public int MaxMember { get; set; } = DEFAULT_MAX_MEMBER;

        public int BattleTimeHour { get; set; } = DEFAULT_BATTLE_HOUR;

        /// <summary>
        /// オーナーもバトルに参加するか
        /// </summary>
        public bool IsOwnerEntryBattle { get; set; } = true;

        /// <summary>
        /// 観戦設定
        /// </summary>
        public eWatchSetting WatchSetting { get; set; } = GatheringRule.eWatchSetting.OWNER_ONLY;

        /// <summary>
        /// Null after the parameterless constructor until LoadFromPlayerPrefs runs.
        /// </summary>
        public BattleParameter BattleParameterInstance { get; private set; }

        /// <summary>
        /// バトル開始時刻 (ローカル)
        /// </summary>
        public DateTime BattleStartLocalTime
        {
            // Only the UTC value is stored. The getter converts it to local time on each read, and
            // the setter converts a local value back to UTC.
            get { return ConvertTime.ToLocalByDateTime(BattleStartUtcTime); }
            set { BattleStartUtcTime = ConvertTime.LocalToUtc(value); }
        }

        /// <summary>
        /// バトル開始時刻 (UTC)
        /// </summary>
        public DateTime BattleStartUtcTime { get; private set; }
        /// <summary>
        /// リセットするかどうか
        /// </summary>
        public bool IsReset;

        /// <summary>
        /// デッキの編集を制限し、選択のみとする
        /// </summary>
        public bool IsEntryDeckOnly { get; set; }

        /// <summary>
        /// Leaves BattleParameterInstance null and BattleStartUtcTime at its default. Callers fill
        /// it through LoadFromPlayerPrefs.
        /// </summary>
        public GatheringRule()
        {
        }

        /// <summary>
        /// Required room fields come from data. The optional keys is_deck_entry, format and
        /// is_reset come from config, and each one that is absent leaves its property at the
        /// default.
        /// </summary>
        public GatheringRule(JsonData data, JsonData config)
        {
            BattleParameterInstance = BattleParameter.JsonToBattleParameter(data);
            MaxMember = data["join_member_limit"].ToInt();
            // Only the integer 1 counts as the owner taking part. Any other value gives false.
            IsOwnerEntryBattle = (data["is_master_joined"].ToInt() == 1);
            // The server integer is cast without a range check, so an unknown value becomes an
            // undefined eWatchSetting.
            WatchSetting = (eWatchSetting)data["watch_type"].ToInt();
            Type = (eType)data["gathering_type"].ToInt();
			
            // A tournament always restricts players to choosing an entry deck, whatever config
            // says. Other types take is_deck_entry when it is present and otherwise keep false.
            if (Type == eType.TOURNAMENT)
            {
                IsEntryDeckOnly = true;
            }
            else
            {
                if(config.Keys.Contains("is_deck_entry"))
                    IsEntryDeckOnly = config["is_deck_entry"].ToInt() == 1;
            }

            JsonData json;
            // Without a format key, TournamentType stays NONE and IsTournament is false.
            if(config.TryGetValue("format", out json))
            {
                TournamentType = (eTournamentType)json.ToInt();
            }

            JsonData jsonData;
            // Only 1 sets IsReset. A missing key leaves the field false.
            if (config.TryGetValue("is_reset", out jsonData))
            {
                IsReset = jsonData.ToInt() == 1;
            }
        }

        #region 保存と読み込み
        /// <summary>
        /// Saves every setting except the battle start time. Deck format and battle rule are taken
        /// from BattleParameterInstance, which must not be null here.
        /// </summary>
        public void SaveToPlayerPrefs()
        {
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.GATHERING_MAX_MEMBER, MaxMember);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.GATHERING_FORMAT, (int)BattleParameterInstance.DeckFormat);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.GATHERING_BATTLE_STYLE, (int)BattleParameterInstance.Rule);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.GATHERING_BATTLE_TYPE, (int)this.Type);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.GATHERING_BATTLE_TORNAMENT_TYPE, (int)TournamentType);
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.GATHERING_IS_RESET, IsReset);
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.GATHERING_OWNER_ENTRY_BATTLE, IsOwnerEntryBattle);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.GATHERING_WATCH_SETTING, (int)WatchSetting);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.GATHERING_BATTLE_HOUR, BattleTimeHour);
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.GATHERING_IS_ENTRY_DECK_ONLY, IsEntryDeckOnly);
        }

        public void LoadFromPlayerPrefs()
        {
            // Restores MaxMember from the value SaveToPlayerPrefs wrote under the same key.
            MaxMember = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.GATHERING_MAX_MEMBER);

            Format deckFormat = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.GATHERING_FORMAT);
            // A saved PreRotation format is kept only while Prerelease.Status is PRE_ROTATION.
            // Otherwise it becomes Rotation.
            if (deckFormat == Format.PreRotation && Prerelease.Status != Prerelease.eStatus.PRE_ROTATION)
            {
                deckFormat = Format.Rotation;
            }

            // Crossover, MyRotation and Avatar follow the same pattern. Each falls back to
            // Rotation when its gathering period has ended or its maintenance code is listed, so a
            // stale saved format is never restored.
            if (deckFormat == Format.Crossover)
            {
                if (!Data.Crossover.IsWithinGatheringPeriod || Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_FORMAT_CROSSOVER))
                    deckFormat = Format.Rotation;
            }

            if (deckFormat == Format.MyRotation)
            {
                if (!Data.MyRotationAllInfo.IsWithinGatheringPeriod || Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GATHERING_MYROTATION))
                    deckFormat = Format.Rotation;
            }
            if (deckFormat == Format.Avatar)
            {
                if (!Data.AvatarBattleAllInfo.IsWithinGatheringPeriod || Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GATHERING_AVATAR))
                    deckFormat = Format.Rotation;
            }
            
            // Rebuilds the battle parameters rather than restoring a saved object. It uses the
            // Gathering server type, the checked deck format, no two-pick format and the saved
            // battle rule.
            BattleParameterInstance = new BattleParameter(NetworkDefine.ServerBattleType.Gathering,
                                                          deckFormat, TwoPickFormat.None,
                                                          (RoomConnectController.BattleRule)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.GATHERING_BATTLE_STYLE), false);
            
            IsOwnerEntryBattle =     PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.GATHERING_OWNER_ENTRY_BATTLE);
            WatchSetting = (eWatchSetting)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.GATHERING_WATCH_SETTING);
            BattleTimeHour = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.GATHERING_BATTLE_HOUR);
            IsEntryDeckOnly = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.GATHERING_IS_ENTRY_DECK_ONLY);
            // Unlike the JSON constructor, a restored TOURNAMENT type does not force
            // IsEntryDeckOnly. That property takes whatever value was saved.
            Type = (eType)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.GATHERING_BATTLE_TYPE);
            TournamentType = (eTournamentType)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.GATHERING_BATTLE_TORNAMENT_TYPE);
            IsReset = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.GATHERING_IS_RESET);
        }


        #endregion

        #region 文字列を生成する系
        /// <summary>
        /// ゲーム種別の名前を取得
        /// </summary>
        public string GetGatheringTypeString()
        {
            // The label depends on Type, TournamentType and IsReset together, and GatheringUtility
            // builds it.
            return GatheringUtility.GetGatheringTypeString(this.Type, this.TournamentType, this.IsReset);
        }

        /// <summary>
        /// 仮リセットの名前を取得
        /// </summary>
        public string GetGatheringResetString()
        {
            // Returns one of two fixed Japanese labels, chosen only by IsReset.
            if (!IsReset)
            {
                return "仮リセットなし";
            }
            else
            {
                return "仮リセットあり";
            }
        }

        /// <summary>
        /// 決勝トーナメント
        /// </summary>
		public bool IsTournament
        {
			get {
                // True for either elimination format. False for NONE or any other cast value,
                // whatever Type holds.
                return (TournamentType == eTournamentType.SINGLE_ELIMINATION || TournamentType == eTournamentType.DOUBLE_ELIMINATION);
			}
		}
        #endregion
    }
}
