/*
 * Each setter calls PlayerPrefs.Save right away. The remaining methods manage the list of
 * turned-off battle fields stored under OFF_STAGE_ID. They parse it into ids, match those ids
 * against the open field list taken from Data.Load, migrate the older index-based entry into it,
 * and keep at least one open field on. Ids and indices only make sense against that open list.
 * With no load data the list is empty, and each of these methods then works as if no field were
 * open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Typed access to UnityEngine.PlayerPrefs. Every key is a pair of its storage name and its
    /// default value; the pair's value type decides how the setting is stored (int, float or
    /// string). Flags are stored as ints (1 = on, 0 = off) and read through GetBool/SetBool.
    /// </summary>
    public static class PlayerPrefsWrapper
    {
        /// <summary>Storage name of the old off-stage list, which held indices into the open field list.</summary>
        private const string OLD_OFF_STAGE_INDEX = "OFF_STAGE_INDEX";

        /// <summary>
        /// Used both to join and to split the stored lists, so the old index entry and OFF_STAGE_ID
        /// share one format, e.g. "10,20,30". With another separator, ParseStageIds would skip
        /// already saved lists of more than one id, since the whole text no longer parses as one
        /// number.
        /// </summary>
        private const char STAGE_ID_SEPARATOR = ',';

        // Storage name and default value of every setting.
        public static readonly KeyValuePair<string, int> ANDROID_ALARM_REMINDER_ENABLE = new KeyValuePair<string, int>("ANDROID_ALARM_REMINDER_ENABLE", 0);
        /// <summary>
        /// Saved values are found only by this exact storage text, spelling included; renaming it
        /// makes GetValue return the default 0 for everyone who had set it before.
        /// </summary>
        public static readonly KeyValuePair<string, int> ANDROID_ALARM_RIMINDER_SETTING = new KeyValuePair<string, int>("ANDROID_ALARM_RIMINDER_SETTING", 0);
        public static readonly KeyValuePair<string, int> AUTO_CACHE_CLEAR_FLAG = new KeyValuePair<string, int>("AUTO_CACHE_CLEAR_FLAG", 0);
        public static readonly KeyValuePair<string, int> AUTO_MESSAGE = new KeyValuePair<string, int>("AUTO_MESSAGE", 0);
        public static readonly KeyValuePair<string, int> BATTLE_DETAIL_PANEL_SIZE = new KeyValuePair<string, int>("BATTLE_DETAIL_PANEL_SIZE", 0);
        public static readonly KeyValuePair<string, int> BATTLE_PASS_LAST_TIPS_LEASON = new KeyValuePair<string, int>("BATTLE_PASS_LAST_TIPS_LEASON", 0);
        public static readonly KeyValuePair<string, int> BATTLE_PASS_SHOW_RESULT = new KeyValuePair<string, int>("BATTLE_PASS_SHOW_RESULT", 0);
        public static readonly KeyValuePair<string, int> BATTLE_WINNER_REWARD_GRADE = new KeyValuePair<string, int>("BATTLE_WINNER_REWARD_GRADE", 0);
        /// <summary>
        /// A string key with an empty default: GetValue returns "" until something is stored, and
        /// SetValue with null also stores "".
        /// </summary>
        public static readonly KeyValuePair<string, string> BATTLE_WINNER_REWARD_STRING = new KeyValuePair<string, string>("BATTLE_WINNER_REWARD_STRING", "");
        /// <summary>
        /// Float keys go through GetFloat and SetFloat; 0.5f is read until a value is stored, the
        /// same default as SE_VOLUME and VOICE_VOLUME.
        /// </summary>
        public static readonly KeyValuePair<string, float> BGM_VOLUME = new KeyValuePair<string, float>("BGM_VOLUME", 0.5f);
        public static readonly KeyValuePair<string, string> BOSSRUSH_LAST_USED_DECK_INFO = new KeyValuePair<string, string>("BOSSRUSH_LAST_USED_DECK_INFO", "");
        /// <summary>
        /// The only key typed bool here. It uses the bool overloads, which still store 1 or 0 under
        /// the name, so it holds the same stored form that GetBool reads from int keys.
        /// </summary>
        public static readonly KeyValuePair<string, bool> CARDPACK_CARD_AUTO_OPEN = new KeyValuePair<string, bool>("CARDPACK_CARD_AUTO_OPEN", false);
        public static readonly KeyValuePair<string, int> COLLABORATION_SOUND = new KeyValuePair<string, int>("COLLABORATION_SOUND", 0);
        public static readonly KeyValuePair<string, int> COLOSSEUM_PUBLISHED_SETTING = new KeyValuePair<string, int>("COLOSSEUM_PUBLISHED_SETTING", 0);
        public static readonly KeyValuePair<string, int> COMPETITION_JOIN_BUTTON_LATEST_ID = new KeyValuePair<string, int>("COMPETITION_JOIN_BUTTON_LATEST_ID", 0);
        public static readonly KeyValuePair<string, int> COMPETITION_PUBLISHED_SETTING = new KeyValuePair<string, int>("COMPETITION_PUBLISHED_SETTING", 0);
        /// <summary>
        /// Default 1: GetBool on this key returns true until 0 is stored, unlike the keys that
        /// default to 0.
        /// </summary>
        public static readonly KeyValuePair<string, int> CONFIRM_EVOLVE = new KeyValuePair<string, int>("CONFIRM_EVOLVE", 1);
        public static readonly KeyValuePair<string, int> CONFIRM_TURN_END = new KeyValuePair<string, int>("CONFIRM_TURN_END", 1);
        public static readonly KeyValuePair<string, int> CONFIRM_TURN_END_WITHOUT_USING_HERO_SKILL = new KeyValuePair<string, int>("CONFIRM_TURN_END_WITHOUT_USING_HERO_SKILL", 1);
        public static readonly KeyValuePair<string, int> CONVENTION_LAST_SELECT_DECK_ID = new KeyValuePair<string, int>("CONVENTION_LAST_SELECT_DECK_ID", 0);
        public static readonly KeyValuePair<string, string> CURRENT_REGION_CODE = new KeyValuePair<string, string>("CURRENT_REGION_CODE", "");
        public static readonly KeyValuePair<string, int> DECK_INTRO_IS_MYROTATION_COPY_EQUAL_PERIOD = new KeyValuePair<string, int>("DECK_INTRO_IS_MYROTATION_COPY_EQUAL_PERIOD", 0);
        public static readonly KeyValuePair<string, int> DECK_INTRO_IS_MYROTATION_COPY_NOT_EQUAL_PERIOD = new KeyValuePair<string, int>("DECK_INTRO_IS_MYROTATION_COPY_NOT_EQUAL_PERIOD", 0);
        public static readonly KeyValuePair<string, int> DEVICE_ORIENTATION = new KeyValuePair<string, int>("DEVICE_ORIENTATION", 0);
        public static readonly KeyValuePair<string, int> FIRST_TIPS_AFTER_ROTATION_USER_FLAG = new KeyValuePair<string, int>("FIRST_TIPS_AFTER_ROTATION_USER_FLAG", 0);
        public static readonly KeyValuePair<string, int> FIRST_TIPS_BINGO_ID = new KeyValuePair<string, int>("FIRST_TIPS_BINGO_ID", 0);
        public static readonly KeyValuePair<string, int> FIRST_TIPS_COLOSSEUM_ID = new KeyValuePair<string, int>("FIRST_TIPS_COLOSSEUM_ID", 0);
        public static readonly KeyValuePair<string, int> FIRST_TIPS_LEADER_POPULARITY_VOTE_CAMPAIGN_ID = new KeyValuePair<string, int>("FIRST_TIPS_LEADER_POPULARITY_VOTE_CAMPAIGN_ID", 0);
        public static readonly KeyValuePair<string, int> FIRST_TIPS_NEUTRAL_POPULARITY_VOTE_CAMPAIGN_ID = new KeyValuePair<string, int>("FIRST_TIPS_NEUTRAL_POPULARITY_VOTE_CAMPAIGN_ID", 0);
        public static readonly KeyValuePair<string, int> FIXEDUSE_COST_INFO = new KeyValuePair<string, int>("FIXEDUSE_COST_INFO", 0);
        public static readonly KeyValuePair<string, int> FRAMERATE = new KeyValuePair<string, int>("FRAMERATE", 0);
        /// <summary>
        /// Several gathering keys default to 1, and GATHERING_MAX_MEMBER defaults to 2; these are
        /// only the values read before anything is stored, not limits this class enforces.
        /// </summary>
        public static readonly KeyValuePair<string, int> GATHERING_BATTLE_HOUR = new KeyValuePair<string, int>("GATHERING_BATTLE_HOUR", 1);
        public static readonly KeyValuePair<string, int> GATHERING_BATTLE_STYLE = new KeyValuePair<string, int>("GATHERING_BATTLE_STYLE", 1);
        public static readonly KeyValuePair<string, int> GATHERING_BATTLE_TORNAMENT_TYPE = new KeyValuePair<string, int>("GATHERING_BATTLE_TORNAMENT_TYPE", 0);
        public static readonly KeyValuePair<string, int> GATHERING_BATTLE_TYPE = new KeyValuePair<string, int>("GATHERING_BATTLE_TYPE", 1);
        public static readonly KeyValuePair<string, int> GATHERING_FORMAT = new KeyValuePair<string, int>("GATHERING_FORMAT", 0);
        public static readonly KeyValuePair<string, int> GATHERING_IS_ENTRY_DECK_ONLY = new KeyValuePair<string, int>("GATHERING_IS_ENTRY_DECK_ONLY", 0);
        public static readonly KeyValuePair<string, int> GATHERING_IS_RESET = new KeyValuePair<string, int>("GATHERING_IS_RESET", 0);
        public static readonly KeyValuePair<string, int> GATHERING_MAX_MEMBER = new KeyValuePair<string, int>("GATHERING_MAX_MEMBER", 2);
        public static readonly KeyValuePair<string, int> GATHERING_OWNER_ENTRY_BATTLE = new KeyValuePair<string, int>("GATHERING_OWNER_ENTRY_BATTLE", 1);
        public static readonly KeyValuePair<string, int> GATHERING_WATCH_SETTING = new KeyValuePair<string, int>("GATHERING_WATCH_SETTING", 1);
        public static readonly KeyValuePair<string, int> HOME_CENTER_CARD_INDEX = new KeyValuePair<string, int>("HOME_CENTER_CARD_INDEX", 0);
        public static readonly KeyValuePair<string, string> INSTALL_REGION_CODE = new KeyValuePair<string, string>("INSTALL_REGION_CODE", "");
        public static readonly KeyValuePair<string, int> IS_COPY_SLEEVE_AND_SKIN = new KeyValuePair<string, int>("IS_COPY_SLEEVE_AND_SKIN", 0);
        public static readonly KeyValuePair<string, int> IS_COPY_SUBCLASS_CARDS = new KeyValuePair<string, int>("IS_COPY_SUBCLASS_CARDS", 0);
        public static readonly KeyValuePair<string, int> IS_SECTION20_NATERA_ANIMATION_PLAYED = new KeyValuePair<string, int>("IS_SECTION20_NATERA_ANIMATION_PLAYED", 0);
        public static readonly KeyValuePair<string, int> IS_SECTION20_WERUSA_ANIMATION_PLAYED = new KeyValuePair<string, int>("IS_SECTION20_WERUSA_ANIMATION_PLAYED", 0);
        public static readonly KeyValuePair<string, int> IS_SELECT_IPV6 = new KeyValuePair<string, int>("IS_SELECT_IPV6", 0);
        public static readonly KeyValuePair<string, int> IS_SELECT_WSS = new KeyValuePair<string, int>("IS_SELECT_WSS", 0);
        public static readonly KeyValuePair<string, int> IS_SKIP_CLEARED_STORY_BATTLE = new KeyValuePair<string, int>("IS_SKIP_CLEARED_STORY_BATTLE", 0);
        public static readonly KeyValuePair<string, int> JOINING_GUILD_ID = new KeyValuePair<string, int>("JOINING_GUILD_ID", 0);
        public static readonly KeyValuePair<string, int> KEYBOARD_CONTROL = new KeyValuePair<string, int>("KEYBOARD_CONTROL", 1);
        public static readonly KeyValuePair<string, int> KEYBOARD_SHORTCUT_EVOLUTION = new KeyValuePair<string, int>("KEYBOARD_SHORTCUT_EVOLUTION", 1);
        public static readonly KeyValuePair<string, int> KEYBOARD_SHORTCUT_SPACE = new KeyValuePair<string, int>("KEYBOARD_SHORTCUT_SPACE", 1);
        public static readonly KeyValuePair<string, string> LAST_BATTLE_DECK_CARD_LIST = new KeyValuePair<string, string>("LAST_BATTLE_DECK_CARD_LIST", "");
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE = new KeyValuePair<string, int>("LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_FORMAT_FOR_SINGLE_RECOVER = new KeyValuePair<string, int>("LAST_BATTLE_DECK_FORMAT_FOR_SINGLE_RECOVER", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_FOR_MYPAGE = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_FOR_MYPAGE", 0);
        /// <summary>
        /// The multi-deck entries are separate keys numbered 1 to 4, each with its own storage
        /// name; no method here picks one by number.
        /// </summary>
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM1", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM2", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM3", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM4 = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM4", 0);
        /// <summary>
        /// Sleeve ids are kept as strings whose default is the text "0", not an empty string.
        /// </summary>
        public static readonly KeyValuePair<string, string> LAST_BATTLE_DECK_SLEEVE_ID = new KeyValuePair<string, string>("LAST_BATTLE_DECK_SLEEVE_ID", "0");
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_BAN_DECK_ID = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_BAN_DECK_ID", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CARD_ID_FORMAT1 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CARD_ID_FORMAT1", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CARD_ID_FORMAT2 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CARD_ID_FORMAT2", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CARD_ID_FORMAT3 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CARD_ID_FORMAT3", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CARD_ID_FORMAT4 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CARD_ID_FORMAT4", 0);
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_CARD_ID_ROOM1 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_CARD_ID_ROOM1", "");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_CARD_ID_ROOM2 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_CARD_ID_ROOM2", "");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_CARD_ID_ROOM3 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_CARD_ID_ROOM3", "");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_CARD_ID_ROOM4 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_CARD_ID_ROOM4", "");
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM1", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM2", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM3", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM4 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM4", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM1", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM2", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM3", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM4 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_DECK_ID_MULTI_DECK_ROOM4", 0);
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM1", "");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM2", "");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM3", "");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM4 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_MY_ROTATION_ID_MULTI_DECK_ROOM4", "");
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM1", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM2", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM3", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM4 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM4", 0);
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM1", "0");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM2", "0");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM3", "0");
        public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM4 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM4", "0");
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM1", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM2", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM3", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM4 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SUB_CLASS_ID_MULTI_DECK_ROOM4", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_IS_DEFAULT_DECK_FOR_MYPAGE = new KeyValuePair<string, int>("LAST_BATTLE_IS_DEFAULT_DECK_FOR_MYPAGE", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_IS_DEFDECK = new KeyValuePair<string, int>("LAST_BATTLE_IS_DEFDECK", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_IS_TRIALDECK = new KeyValuePair<string, int>("LAST_BATTLE_IS_TRIALDECK", 0);
        public static readonly KeyValuePair<string, int> LAST_BATTLE_LEADER_ID = new KeyValuePair<string, int>("LAST_BATTLE_LEADER_ID", 0);
        public static readonly KeyValuePair<string, string> LAST_BATTLE_NAME_TRIALDECK = new KeyValuePair<string, string>("LAST_BATTLE_NAME_TRIALDECK", "");
        public static readonly KeyValuePair<string, int> LAST_BATTLE_PLAYER_BAN_DECK_ID = new KeyValuePair<string, int>("LAST_BATTLE_PLAYER_BAN_DECK_ID", 0);
        public static readonly KeyValuePair<string, int> LAST_PURCHASE_DECK_SERIES_ID = new KeyValuePair<string, int>("LAST_PURCHASE_DECK_SERIES_ID", 0);
        public static readonly KeyValuePair<string, int> LAST_PURCHASE_PACK_ID = new KeyValuePair<string, int>("LAST_PURCHASE_PACK_ID", 0);
        public static readonly KeyValuePair<string, int> LAST_PURCHASE_PACK_ID_IN_EXIST_ADDITIONALPACK = new KeyValuePair<string, int>("LAST_PURCHASE_PACK_ID_IN_EXIST_ADDITIONALPACK", 0);
        public static readonly KeyValuePair<string, int> LAST_PURCHASE_SLEEVE_SERIES_ID = new KeyValuePair<string, int>("LAST_PURCHASE_SLEEVE_SERIES_ID", 0);
        /// <summary>
        /// The default text comes from DateTime.MinValue.ToString(), evaluated once when the class
        /// is initialized and formatted by the culture current at that moment, so the default text
        /// can differ between cultures.
        /// </summary>
        public static readonly KeyValuePair<string, string> LAST_REPORT_DATETIME = new KeyValuePair<string, string>("LAST_REPORT_DATETIME", System.DateTime.MinValue.ToString());
        public static readonly KeyValuePair<string, int> LAST_ROOM_MATCH_BASE_RULE = new KeyValuePair<string, int>("LAST_ROOM_MATCH_BASE_RULE", 0);
        public static readonly KeyValuePair<string, int> LAST_ROOM_MATCH_FORMAT_2PICK = new KeyValuePair<string, int>("LAST_ROOM_MATCH_FORMAT_2PICK", 0);
        public static readonly KeyValuePair<string, int> LAST_ROOM_MATCH_RULE = new KeyValuePair<string, int>("LAST_ROOM_MATCH_RULE", 0);
        public static readonly KeyValuePair<string, int> LAST_ROOM_MATCH_RULE_2PICK = new KeyValuePair<string, int>("LAST_ROOM_MATCH_RULE_2PICK", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_FORMAT = new KeyValuePair<string, int>("LAST_SELECT_DECK_FORMAT", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_AVATAR = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_AVATAR", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_CROSSOVER = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_CROSSOVER", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_MY_ROTATION = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_MY_ROTATION", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_PRE_ROTATION = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_PRE_ROTATION", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_ROTATION = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_ROTATION", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_UNLIMITED = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_UNLIMITED", 0);
        public static readonly KeyValuePair<string, int> LAST_SELECT_IS_BUILD_DECK = new KeyValuePair<string, int>("LAST_SELECT_IS_BUILD_DECK", 0);
        public static readonly KeyValuePair<string, int> LATEST_DECK_SERIES_ID = new KeyValuePair<string, int>("LATEST_DECK_SERIES_ID", 0);
        public static readonly KeyValuePair<string, int> LATEST_SLEEVE_SERIES_ID = new KeyValuePair<string, int>("LATEST_SLEEVE_SERIES_ID", 0);
        public static readonly KeyValuePair<string, int> MOUSE_CONTROL = new KeyValuePair<string, int>("MOUSE_CONTROL", 0);
        public static readonly KeyValuePair<string, int> MOUSE_SHORTCUT_DETAIL = new KeyValuePair<string, int>("MOUSE_SHORTCUT_DETAIL", 1);
        public static readonly KeyValuePair<string, int> MOUSE_SHORTCUT_EVOLUTION = new KeyValuePair<string, int>("MOUSE_SHORTCUT_EVOLUTION", 1);
        public static readonly KeyValuePair<string, int> MOUSE_SHORTCUT_PLAY = new KeyValuePair<string, int>("MOUSE_SHORTCUT_PLAY", 1);
        public static readonly KeyValuePair<string, int> MOVIE_SUBTITLES = new KeyValuePair<string, int>("MOVIE_SUBTITLES", 1);
        /// <summary>
        /// Holds the comma-separated ids of the turned-off fields. It is written by
        /// TurnOnFirsStageIfStageIdListAllOff and ConvertOldStageIdListToNewStageIdList, and read
        /// by CreateServerSendStageOffList.
        /// </summary>
        public static readonly KeyValuePair<string, string> OFF_STAGE_ID = new KeyValuePair<string, string>("OFF_STAGE_ID", "");
        public static readonly KeyValuePair<string, int> PACK_FIRST_TRANSITION_SERIAL_ID = new KeyValuePair<string, int>("PACK_FIRST_TRANSITION_SERIAL_ID", 0);
        public static readonly KeyValuePair<string, int> PLAY_SOUND_IN_BACKGROUND = new KeyValuePair<string, int>("PLAY_SOUND_IN_BACKGROUND", 0);
        public static readonly KeyValuePair<string, int> PREMIUM_PASS_APPEAL_LAST_LEVEL = new KeyValuePair<string, int>("PREMIUM_PASS_APPEAL_LAST_LEVEL", 0);
        public static readonly KeyValuePair<string, int> PREMIUM_PASS_APPEAL_LAST_SEASON = new KeyValuePair<string, int>("PREMIUM_PASS_APPEAL_LAST_SEASON", 0);
        public static readonly KeyValuePair<string, int> PURCHASE_ALERT = new KeyValuePair<string, int>("PURCHASE_ALERT", 1);
        public static readonly KeyValuePair<string, string> QUEST_LAST_USED_DECK_INFO = new KeyValuePair<string, string>("QUEST_LAST_USED_DECK_INFO", "");
        public static readonly KeyValuePair<string, int> RANKING_START_TYPE = new KeyValuePair<string, int>("RANKING_START_TYPE", 0);
        /// <summary>
        /// Default -1, as for ROOM_MATCH_EMOTE_ENEMY, ROOM_MATCH_EMOTE_MINE and the two
        /// SCENE_TRANSITION_VIEW keys, so a stored 0 stays distinct from nothing stored. GetBool on
        /// such a key reads true when nothing is stored, since -1 is not 0.
        /// </summary>
        public static readonly KeyValuePair<string, int> READ_LATEST_GATHERING_CHAT_MESSAGE_ID = new KeyValuePair<string, int>("READ_LATEST_GATHERING_CHAT_MESSAGE_ID", -1);
        public static readonly KeyValuePair<string, int> READ_LATEST_GUILD_CHAT_MESSAGE_ID = new KeyValuePair<string, int>("READ_LATEST_GUILD_CHAT_MESSAGE_ID", -1);
        public static readonly KeyValuePair<string, string> ROOM_MATCH_DISPLAY_ID = new KeyValuePair<string, string>("ROOM_MATCH_DISPLAY_ID", "");
        public static readonly KeyValuePair<string, int> ROOM_MATCH_EMOTE_ENEMY = new KeyValuePair<string, int>("ROOM_MATCH_EMOTE_ENEMY", -1);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_EMOTE_MINE = new KeyValuePair<string, int>("ROOM_MATCH_EMOTE_MINE", -1);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_ENEMY_IS_FRIEND = new KeyValuePair<string, int>("ROOM_MATCH_ENEMY_IS_FRIEND", 0);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_ENEMY_IS_JOIN_GUILD = new KeyValuePair<string, int>("ROOM_MATCH_ENEMY_IS_JOIN_GUILD", 0);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_ENEMY_IS_SAME_GUILD = new KeyValuePair<string, int>("ROOM_MATCH_ENEMY_IS_SAME_GUILD", 0);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_FORMAT = new KeyValuePair<string, int>("ROOM_MATCH_FORMAT", 0);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_FRIEND_WATCH_PERMIT = new KeyValuePair<string, int>("ROOM_MATCH_FRIEND_WATCH_PERMIT", 0);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_GUILD_WATCH_PERMIT = new KeyValuePair<string, int>("ROOM_MATCH_GUILD_WATCH_PERMIT", 0);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_OWNER_IS_FIRST_TURN = new KeyValuePair<string, int>("ROOM_MATCH_OWNER_IS_FIRST_TURN", 0);
        public static readonly KeyValuePair<string, int> ROOM_MATCH_RULE = new KeyValuePair<string, int>("ROOM_MATCH_RULE", 0);
        public static readonly KeyValuePair<string, int> SCENE_TRANSITION_VIEW_DECK_SERIES_ID = new KeyValuePair<string, int>("SCENE_TRANSITION_VIEW_DECK_SERIES_ID", -1);
        public static readonly KeyValuePair<string, int> SCENE_TRANSITION_VIEW_SLEEVE_SERIES_ID = new KeyValuePair<string, int>("SCENE_TRANSITION_VIEW_SLEEVE_SERIES_ID", -1);
        /// <summary>
        /// Float key whose default is 0f, not the 0.5f of the volume keys.
        /// </summary>
        public static readonly KeyValuePair<string, float> SELF_DISCONNECT_OPEN_STATUS_TO_REPLACE_LOG = new KeyValuePair<string, float>("SELF_DISCONNECT_OPEN_STATUS_TO_REPLACE_LOG", 0f);
        public static readonly KeyValuePair<string, float> SE_VOLUME = new KeyValuePair<string, float>("SE_VOLUME", 0.5f);
        public static readonly KeyValuePair<string, int> SHOWQRCODE = new KeyValuePair<string, int>("SHOWQRCODE", 0);
        public static readonly KeyValuePair<string, int> SHOW_BATTLE_EFFECT = new KeyValuePair<string, int>("SHOW_BATTLE_EFFECT", 1);
        public static readonly KeyValuePair<string, int> SHOW_FOIL_CARD_ANIMATION = new KeyValuePair<string, int>("SHOW_FOIL_CARD_ANIMATION", 1);
        public static readonly KeyValuePair<string, int> SHOW_FUSION_CARD_PLAY_DIALOG = new KeyValuePair<string, int>("SHOW_FUSION_CARD_PLAY_DIALOG", 1);
        public static readonly KeyValuePair<string, int> SHOW_LEADER_ANIMATION = new KeyValuePair<string, int>("SHOW_LEADER_ANIMATION", 1);
        public static readonly KeyValuePair<string, int> SHOW_OPPONENT_DEFAULT_SKIN = new KeyValuePair<string, int>("SHOW_OPPONENT_DEFAULT_SKIN", 0);
        public static readonly KeyValuePair<string, int> SHOW_OTHER_PLAYER_EMOTE = new KeyValuePair<string, int>("SHOW_OTHER_PLAYER_EMOTE", 1);
        public static readonly KeyValuePair<string, int> SHOW_PANEL_ALWAYS = new KeyValuePair<string, int>("SHOW_PANEL_ALWAYS", 0);
        public static readonly KeyValuePair<string, int> SHOW_PREDICTION_ICONS = new KeyValuePair<string, int>("SHOW_PREDICTION_ICONS", 1);
        public static readonly KeyValuePair<string, int> SHOW_SIDE_LOG = new KeyValuePair<string, int>("SHOW_SIDE_LOG", 0);
        public static readonly KeyValuePair<string, int> SIMPLE_STAGE = new KeyValuePair<string, int>("SIMPLE_STAGE", 0);
        public static readonly KeyValuePair<string, int> SMALL_RESOURCE_STATUS = new KeyValuePair<string, int>("SMALL_RESOURCE_STATUS", 0);
        public static readonly KeyValuePair<string, int> SOCIAL_ACHIEVEMENT_SIGNIN = new KeyValuePair<string, int>("SOCIAL_ACHIEVEMENT_SIGNIN", 0);
        public static readonly KeyValuePair<string, int> SOUND_MUTE = new KeyValuePair<string, int>("SOUND_MUTE", 0);
        public static readonly KeyValuePair<string, int> USE_OFF_STAGE = new KeyValuePair<string, int>("USE_OFF_STAGE", 0);
        /// <summary>
        /// Float default 1f, unlike the 0.5f volumes.
        /// </summary>
        public static readonly KeyValuePair<string, float> VIDEOHOSTING_MICROPHONE_GAIN = new KeyValuePair<string, float>("VIDEOHOSTING_MICROPHONE_GAIN", 1f);
        public static readonly KeyValuePair<string, float> VOICE_VOLUME = new KeyValuePair<string, float>("VOICE_VOLUME", 0.5f);

        /// <summary>
        /// PlayerPrefs.GetInt returns the pair's Value when the storage name has never been
        /// written, so the defaults above apply only until the first SetValue.
        /// </summary>
        public static int GetValue(KeyValuePair<string, int> id)
        {
            return PlayerPrefs.GetInt(id.Key, id.Value);
        }

        public static void SetValue(KeyValuePair<string, int> id, int value)
        {
            PlayerPrefs.SetInt(id.Key, value);
            // Saving after every change writes the preferences to storage at once, instead of
            // waiting for the application to quit; it also means each SetValue call pays for a
            // write.
            PlayerPrefs.Save();
        }

        /// <summary>A flag, kept as 1 or 0.</summary>
        public static bool GetValue(KeyValuePair<string, bool> id)
        {
            // The default flag becomes 1 or 0 before the lookup, and any non-zero stored int reads
            // back as true.
            return PlayerPrefs.GetInt(id.Key, id.Value ? 1 : 0) != 0;
        }

        public static void SetValue(KeyValuePair<string, bool> id, bool value)
        {
            // Stored as an int under the same name, matching GetValue above.
            PlayerPrefs.SetInt(id.Key, value ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static float GetValue(KeyValuePair<string, float> id)
        {
            // Returns the pair's float default when nothing is stored.
            return PlayerPrefs.GetFloat(id.Key, id.Value);
        }

        public static void SetValue(KeyValuePair<string, float> id, float value)
        {
            PlayerPrefs.SetFloat(id.Key, value);
            PlayerPrefs.Save();
        }

        public static string GetValue(KeyValuePair<string, string> id)
        {
            return PlayerPrefs.GetString(id.Key, id.Value);
        }

        public static void SetValue(KeyValuePair<string, string> id, string value)
        {
            // Null is stored as an empty string, so a later GetValue returns "" rather than the
            // key's default value.
            PlayerPrefs.SetString(id.Key, value ?? string.Empty);
            PlayerPrefs.Save();
        }

        /// <summary>Any non-zero stored int counts as on.</summary>
        public static bool GetBool(KeyValuePair<string, int> id)
        {
            // E.g. a stored 2 reads true and a stored 0 reads false; with nothing stored, the
            // key's default is compared with 0.
            return GetValue(id) != 0;
        }

        public static void SetBool(KeyValuePair<string, int> id, bool value)
        {
            // Always writes exactly 1 or 0 through SetValue, which saves at once.
            SetValue(id, value ? 1 : 0);
        }

        /// <summary>
        /// Joins the ids of the open battle fields whose flag is set into the comma separated form
        /// stored under OFF_STAGE_ID. Flags past the end of the open field list are ignored.
        /// </summary>
        public static string ConvertStageIdListToSaveData(bool[] offStageFlags)
        {
            // Flags are matched to fields by position in the open list: open ids [10, 20, 30] with
            // flags [true, false, true, true] give "10,30", since the fourth flag has no field.
            var openIds = OpenBattleFieldIds();
            var ids = new List<string>();
            // Null flags leave the list empty, giving "".
            if (offStageFlags != null)
            {
                // Stops at the shorter of the two lists, so extra flags or extra open fields are
                // never indexed.
                for (int i = 0; i < offStageFlags.Length && i < openIds.Count; i++)
                {
                    if (offStageFlags[i])
                    {
                        ids.Add(openIds[i].ToString());
                    }
                }
            }
            // An empty list joins to "", which ParseStageIds reads back as no field off.
            return string.Join(STAGE_ID_SEPARATOR.ToString(), ids);
        }

        /// <summary>
        /// The ids of the fields the player turned off, as sent to the server. Only ids that are
        /// still open are sent; text that is not a number is skipped.
        /// </summary>
        public static List<int> CreateServerSendStageOffList()
        {
            // Built once here, so each Contains check below works on the same parsed list.
            var openIds = OpenBattleFieldIds();
            var result = new List<int>();
            // Reads the saved text under OFF_STAGE_ID; entries that do not parse are already
            // dropped by ParseStageIds.
            foreach (var id in ParseStageIds(GetValue(OFF_STAGE_ID)))
            {
                // Keeps saved order, drops closed fields and duplicates: open [10, 20, 30] with
                // saved "20, x,99,20,10" parse to [20, 99, 20, 10] and give [20, 10].
                if (openIds.Contains(id) && !result.Contains(id))
                {
                    result.Add(id);
                }
            }
            return result;
        }

        /// <summary>
        /// When every open field is turned off, turns the first open field back on so that at
        /// least one field stays selectable.
        /// </summary>
        public static void TurnOnFirsStageIfStageIdListAllOff()
        {
            // Open ids in their listed order; index 0 is the field turned back on.
            var openIds = OpenBattleFieldIds();
            // Without this return, All below would be true for an empty open list, and openIds[0]
            // would then be out of range.
            if (openIds.Count == 0)
            {
                return;
            }
            // The saved off ids, including any fields no longer open.
            var offIds = ParseStageIds(GetValue(OFF_STAGE_ID));
            // True only when every open id appears in the saved list; saved ids of closed fields
            // do not count toward it.
            if (!openIds.All(offIds.Contains))
            {
                return;
            }
            // RemoveAll also drops duplicates of that id: open [10, 20] with saved "20,10,5,10"
            // give [20, 5], so field 10 is on again while 5 is kept.
            offIds.RemoveAll(id => id == openIds[0]);
            // Writes back the remaining ids, closed ones included, and saves at once.
            SetValue(OFF_STAGE_ID, string.Join(STAGE_ID_SEPARATOR.ToString(), offIds));
        }

        /// <summary>
        /// Older saves kept the off fields as indices into the open field list. Once the open list
        /// is known (after the resource download), those indices are turned into field ids, saved
        /// under OFF_STAGE_ID, and the old entry is removed. Does nothing when no old entry exists.
        /// </summary>
        public static void ConvertOldStageIdListToNewStageIdList()
        {
            // Once the old entry is deleted below, later calls return here, so the migration runs
            // once.
            if (!PlayerPrefs.HasKey(OLD_OFF_STAGE_INDEX))
            {
                return;
            }
            // Old indices are positions in this list, so the result depends on the open list at
            // call time. When it is still empty, every index fails the range check below and
            // nothing is added.
            var openIds = OpenBattleFieldIds();
            // Starts from the ids already under OFF_STAGE_ID, so the migration merges into them
            // rather than replacing them.
            var ids = new List<int>(ParseStageIds(GetValue(OFF_STAGE_ID)));
            // Read straight from PlayerPrefs because the old entry has no typed key; it is parsed
            // with the same separator as the new one.
            foreach (var index in ParseStageIds(PlayerPrefs.GetString(OLD_OFF_STAGE_INDEX, string.Empty)))
            {
                // Out-of-range indices are dropped and ids already present are not added twice.
                // E.g. open [10, 20, 30], saved "20", old "0,2,5,2" give [20, 10, 30].
                if (index >= 0 && index < openIds.Count && !ids.Contains(openIds[index]))
                {
                    ids.Add(openIds[index]);
                }
            }
            // The old entry is removed even when no index matched; the Save inside SetValue below
            // writes both the deletion and the new value.
            PlayerPrefs.DeleteKey(OLD_OFF_STAGE_INDEX);
            // Stored in the same comma form that CreateServerSendStageOffList reads.
            SetValue(OFF_STAGE_ID, string.Join(STAGE_ID_SEPARATOR.ToString(), ids));
        }

        private static List<int> ParseStageIds(string saved)
        {
            var result = new List<int>();
            // Null or empty text means no ids, not an error.
            if (string.IsNullOrEmpty(saved))
            {
                return result;
            }
            // Empty parts, as in "10,,20", fail to parse and are skipped like any other
            // non-number.
            foreach (var part in saved.Split(STAGE_ID_SEPARATOR))
            {
                // E.g. "10, 20,,x" splits into "10", " 20", "" and "x", giving [10, 20]; order and
                // duplicates are kept for the callers to handle.
                if (int.TryParse(part.Trim(), out var id))
                {
                    result.Add(id);
                }
            }
            return result;
        }

        /// <summary>
        /// The ids of the battle fields open to the player (Data.Load.data.OpenBattleFieldIdList),
        /// in their listed order. Empty before the load data has arrived.
        /// </summary>
        private static List<int> OpenBattleFieldIds()
        {
            var result = new List<int>();
            // Null when Data.Load or its data has not arrived yet; the null-conditional chain
            // avoids an exception and yields an empty list.
            var list = Data.Load?.data?.OpenBattleFieldIdList;
            if (list == null)
            {
                return result;
            }
            // The list holds ids as text; they are parsed in order so positions match the flags
            // and old indices.
            foreach (var text in list)
            {
                // An entry that is not a number is skipped, which shifts every later position in
                // the parsed list that the index-based methods count in.
                if (int.TryParse(text, out var id))
                {
                    result.Add(id);
                }
            }
            return result;
        }
    }
}
