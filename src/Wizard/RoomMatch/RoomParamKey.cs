/*
 * Defines fixed string keys, grouped into nested static classes, plus two read-only tables that
 * map enum values to their declared names. The constants are compile-time literals that callers
 * use as they stand. The static constructor fills both tables once, before either table is first
 * used, by walking every value of each enum. Several literals repeat across groups ("turnSelect",
 * "leaveCount", "deckList", "banDeckIdxList", "battleNum"), so one key string can belong to more
 * than one group.
 */
using System;
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
    public static class RoomParamKey
    {
        /// <summary>
        /// Maps each PlayerController.ROOM_URI value to its enum name, for example a member named
        /// Foo maps to "Foo"; filled in the static constructor.
        /// </summary>
        public static readonly Dictionary<PlayerController.ROOM_URI, string> UriNames;
        /// <summary>
        /// Same name lookup as UriNames, built from PlayerControllerForWatching.SEND_PARAMETER.
        /// </summary>
        public static readonly Dictionary<PlayerControllerForWatching.SEND_PARAMETER, string> WatchUriNames;

        /// <summary>
        /// Key strings are matched character for character, so changing case or spelling here
        /// changes the key that callers read and write.
        /// </summary>
        public const string URI = "uri";
        public const string IS_FORCE = "isForce";
        public const string PLAY_SEQ = "playSeq";
        public const string RETRY = "retry";
        public const string TURN_SELECT = "turnSelect";
        public const string USER_STATE = "userState";

        /// <summary>
        /// Builds both tables up front, so lookups never have to call Enum.GetName.
        /// </summary>
        static RoomParamKey()
        {
            // Capacity is the number of enum values, so filling the table needs no resize.
            UriNames = new Dictionary<PlayerController.ROOM_URI, string>(Enum.GetValues(typeof(PlayerController.ROOM_URI)).Length);
            foreach (PlayerController.ROOM_URI uri in Enum.GetValues(typeof(PlayerController.ROOM_URI)))
            {
                // The indexer is used rather than Add, so two enum names that share one numeric
                // value overwrite each other instead of throwing; the surviving entry is the name
                // Enum.GetName returns for that value.
                UriNames[uri] = Enum.GetName(typeof(PlayerController.ROOM_URI), uri);
            }

            WatchUriNames = new Dictionary<PlayerControllerForWatching.SEND_PARAMETER, string>(Enum.GetValues(typeof(PlayerControllerForWatching.SEND_PARAMETER)).Length);
            foreach (PlayerControllerForWatching.SEND_PARAMETER param in Enum.GetValues(typeof(PlayerControllerForWatching.SEND_PARAMETER)))
            {
                // Same as the ROOM_URI loop: the indexer tolerates aliased values, and each key
                // maps to the name Enum.GetName reports.
                WatchUriNames[param] = Enum.GetName(typeof(PlayerControllerForWatching.SEND_PARAMETER), param);
            }
        }

        public static class Watch
        {
            public const String LEAVE_COUNT = "leaveCount";
            public const String RELEASE = "release";
            public const String USER_INFO = "userInfo";
            public const String ROOM_INFO = "roomInfo";
            public const String BATTLE_NUM = "battleNum";
            public const String FIRST_TURN = "firstTurn";
            public const String USER_INFO_LIST = "uinfoList";
            public const String FIELD_ID = "fieldId";
            public const String SEED = "seed";
            /// <summary>
            /// The underscore spelling must be kept exactly as written, even though most keys are
            /// camelCase.
            /// </summary>
            public const String PLAY_LIST_ROOM = "playlist_room";

            public static class PlayList
            {
                public const String SEQUENCE = "seq";
                /// <summary>
                /// Uses the short form "vid", while WatchSendParam.VIEWER_ID uses "viewerId"; the
                /// two are distinct keys.
                /// </summary>
                public const String VIEWER_ID = "vid";
                public const String TURN_SELECT = "turnSelect";
            }
        }
        public static class InitWatch
        {
            public const String LEAVE_COUNT = "leaveCount";
            public const String WAIT_TIME = "waitTime";
            public const String DECK_LIST = "deckList";
            public const String USER_LIST = "userInfoList";
            /// <summary>
            /// Same literal as MultiDeckBan.DECIDE_BAN_DECK.
            /// </summary>
            public const String BAN_DECK = "banDeckIdxList";
            public const String TURN_SELECT = "turnSelect";

            public static class DeckList
            {
                public const String CLASS_ID      = "classId";
                public const String SUB_CLASS_ID  = "subclassId";
                public const String SLEEVE_ID     = "sleeveId";
                public const String CHARA_ID      = "charaId";
                public const String DECK_ID       = "deckId";
                public const String CARD_ID_LIST  = "cardIdList";
                /// <summary>
                /// The constant name and the string differ: the key sent is "rotationId".
                /// </summary>
                public const String MY_ROTATION_ID = "rotationId";
            }
        }

        public static class WatchSendParam {
            public const String USERS = "users";
            public const String W_SEQ = "wSeq";
            public const String VIEWER_ID = "viewerId";
        }

        public static class RoomEntry
        {
            public const String USER_NAME   = "userName";
            public const String EMBLEM_ID   = "emblemId";
            public const String DEGREE_ID   = "degreeId";
            public const String COUNTRY_CODE = "countryCode";
            public const String RANK = "rank";
            public const String MAX_RANK = "maxRank";
            public const String IS_FRIEND = "isFriend";
            public const String IS_GUILD_MEMBER = "isGuildMember";
            public const String IS_GUILD_JOINED = "isGuildJoined";
            public const String OPPONENT_ID = "oppoId";
        }
        public static class DeckEntry
        {
            public const String DECK_LIST = "deckList";
        }

        public static class BeginCreateDeck
        {
            /// <summary>
            /// The numbered keys that follow go in sets of three, one per slot 1 to 3: class,
            /// chara, chaos and usable class ids.
            /// </summary>
            public const String CANDIDATE_CLASS_IDS = "candidateClassIds";

            public const String CLASS_ID_1 = "classId1";
            public const String CLASS_ID_2 = "classId2";
            public const String CLASS_ID_3 = "classId3";
            public const String CHARA_ID_1 = "charaId1";
            public const String CHARA_ID_2 = "charaId2";
            public const String CHARA_ID_3 = "charaId3";
            public const String CHAOS_ID_1 = "chaosId1";
            public const String CHAOS_ID_2 = "chaosId2";
            public const String CHAOS_ID_3 = "chaosId3";
            public const String CHAOS_USABLE_CLASS_IDS_1 = "usableClassIds1";
            public const String CHAOS_USABLE_CLASS_IDS_2 = "usableClassIds2";
            public const String CHAOS_USABLE_CLASS_IDS_3 = "usableClassIds3";

        }
        public static class SelectClass {
            public const String CLASS_INFO         = "classInfo";
            public const String SELECTED_CLASS_ID  = "selectedClassId";
            public const String SELECTED_CHARA_ID  = "selectedCharaId";
            public const String SELECTED_CHAOS_ID  = "selectedChaosId";
            /// <summary>
            /// Snake case is part of the key and must not be normalised.
            /// </summary>
            public const String SELECTED_CARD_IDS  = "selected_card_ids";
        }
        public static class MultiDeckBan
        {
            public const String DECIDE_BAN_DECK = "banDeckIdxList";
        }

        public static class RoomNotify {
            public const String NOTIFY            = "notify";
            /// <summary>
            /// Snake case here, unlike the camelCase DRAFT_DECK_RESET next to it.
            /// </summary>
            public const String RETRY_DECK_CREATE = "retry_deck_create";
            public const String DRAFT_DECK_RESET  = "draftDeckReset";
        }

        public static class Recovery {
            /// <summary>
            /// The constant name and the string differ: the key sent is "isMultiInitialize".
            /// </summary>
            public const String NEED_MULTI_DECK_CLEAR = "isMultiInitialize";
        }

        public static class ChatStamp
        {
            public const String CHAT_STAMP = "chatStamp";
            public const String STAMP = "stamp";
        }

        public static class BattleNum
        {
            public const String BATTLE_NUM = "battleNum";
            public const String OWNER_WIN  = "ownerWin";
            public const String GUEST_WIN  = "guestWin";
        }

        public static class TwoPickDeckInfo
        {
            /// <summary>
            /// The key string is only "deckInfo", so it is not prefixed by the class name.
            /// </summary>
            public const String TWO_PICK_DECK_INFO    = "deckInfo";
            public const String CANDIDATE_CARD_LIST   = "candidateCardList";
            public const String DECK_NUMBER           = "deckNumber";
            public const String DECK_FINISH           = "isFinish";
            public const String CLASS_ID              = "classId";
            public const String SKIN_ID               = "skinId";
            public const String CARD_IDS              = "cardIds";
            public const String CHAOS_ID              = "chaosId";
            public const String TURN                  = "turn";
            public const String CARD_ID_1             = "cardId1";
            public const String CARD_ID_2             = "cardId2";
            public const String IS_SELF               = "isSelf";
        }
    }
}
