/*
 * Defines the numeric argument codes that AI script tokens carry, grouped under their headers into
 * card conditions, AI filters, evaluation units, function modes, tag add and limit modes,
 * target-select logic kinds and ID stat comparisons. Every member has an explicit value, so
 * inserting one changes no existing number. Values run from 0 to 178 without a gap, then jump to
 * 1001 for the ID parameters. Two pairs of marker members bracket ranges that a simple numeric
 * comparison can test.
 */
namespace Wizard
{
    /// <summary>
    /// ターゲット選択時のカードの種類や、効果発動時の条件を表す。
    /// typeの値は旧マジキス時代(AISkillConditionType)の値を引き継いだもの。
    /// </summary>
    public enum AIScriptTokenArgType
    {
        /// <summary>
        /// NONE is 0, so default(AIScriptTokenArgType) and any unset field read as NONE.
        /// </summary>
        NONE                = 0,

        //AISkillConditionType
        LEGION              = 1,
        LORD                = 2,
        WHITE_RITUAL        = 3,
        ARTIFACT            = 4,
        MANARIA             = 5,
        MACHINE             = 6,
        FOOD                = 7,
        LEVIN               = 8,
        NATURE              = 9,
        LOOT                = 10,
        BANQUET             = 11,
        HERO                = 12,
        ARMED               = 13,
        HELLBOUND           = 14,
        SCHOOL              = 15,
        CHESS               = 16,
        ANY_TRIBE           = 17,
        ALL                 = 18,
        CLASS               = 19,
        SPELL               = 20,
        SPELL_CARD_TYPE     = 21,
        ALL_SPELLBOOST      = 22,
        FIELD               = 23,
        CHANT_FIELD         = 24,
        ALLY_CLASS          = 25,
        ENEMY_CLASS         = 26,
        ACCELERATE          = 27,
        CRYSTALIZE          = 28,
        LASTWORD            = 29,
        KILLER              = 30,
        SNEAK               = 31,
        MEDUSA              = 32,
        QUICK               = 33,
        RUSH                = 34,
        DRAIN               = 35,
        GUARD               = 36,
        NOT_BE_ATTACKED     = 37,
        UNION_BURST         = 38,
        CRYSTALIZE_HOLDER   = 39,
        DESTRUCTIBLE        = 40,
        UNTOUCHABLE         = 41,
        FORCE_TARGETING     = 42,
        UNBANISHABLE        = 43,
        NO_SKILL            = 44,
        IGNORE_GUARD        = 45,
        DAMAGE_CLIP         = 46,
        DAMAGE_CUT          = 47,
        ALL_DAMAGE          = 48,
        ATTACK_DAMAGE       = 49,
        SPELL_DAMAGE        = 50,
        SKILL_DAMAGE        = 51,
        /// <summary>
        /// The class names ELF to NEMESIS sit together at 52–59.
        /// </summary>
        ELF                 = 52,
        ROYAL               = 53,
        WITCH               = 54,
        DRAGON              = 55,
        NECROMANCER         = 56,
        VAMPIRE             = 57,
        BISHOP              = 58,
        NEMESIS             = 59,
        /// <summary>
        /// WHEN_ members run from 60 to 75 in one block, but WHEN_PLAY_DAMAGE and WHEN_PLAY_DESTROY
        /// share the prefix at 164 and 165, so a range test over 60–75 misses them.
        /// </summary>
        WHEN_PLAY           = 60,
        WHEN_DESTROY        = 61,
        WHEN_ATTACK         = 62,
        WHEN_CLASH          = 63,
        WHEN_DAMAGED        = 64,
        WHEN_EVO            = 65,
        WHEN_TURNEND        = 66,
        WHEN_SUMMON         = 67,
        WHEN_HEAL           = 68,
        WHEN_LEAVE          = 69,
        WHEN_ALLY_TURNEND   = 70,
        WHEN_OPPONENT_TURNEND   = 71,
        WHEN_ALLY_TURNSTART     = 72,
        WHEN_OPPONENT_TURNSTART = 73,
        WHEN_NEXT_TURNEND   = 74,
        WHEN_FUSION         = 75,
        FIRST_TURN          = 76,
        EVOLVED             = 77,
        ATTACKABLE          = 78,
        CANT_ATTACK         = 79,
        PREVIOUS_TURN_ATTACKED     = 80,
        ATTACKED            = 81,
        CONSUME_EP_ZERO     = 82, 
        /// <summary>
        /// AI_FILTER_INITIAL_START (83) and AI_FILTER_INITIAL_END (106) are markers rather than
        /// filters; the members strictly between them are 84 to 105.
        /// </summary>
        AI_FILTER_INITIAL_START = 83,

        // AIFilter
        ALLY            = 84,
        OPPONENT        = 85,
        BOTH            = 86,
        SELF            = 87,
        SUMMON_FOLLOWER = 88,
        LATEST_SUMMON_CARD = 89,
        LATEST_DRAW_CARD = 90,
        ROMELIA_TARGET = 91,
        SUMMON_AMULET = 92,
        CLASH_TARGET = 93,
        ATTACKER = 94,
        EVOLVER = 95,
        PLAYED_CARD = 96,
        CHOICED_TARGET  =97,
        SELECTED_TARGET = 98,
        SECOND_SELECTED_TARGET = 99,
        SELECTED_TARGET_SIDE = 100, // セレクトされたターゲットと同じサイド
        TRIGGER         = 101,      // このスキルのトリガーとなった（スキルを有する？）カード
        REAL_SKILL_TARGET = 102,    // スキル効果が実際にかかっているカード
        /// <summary>
        /// FILTER_END (103) lies inside that bracket and BANISHED_TARGET and GETOFF_CARD follow it,
        /// so it does not close the 84–105 range.
        /// </summary>
        FILTER_END      = 103,
        BANISHED_TARGET = 104,
        GETOFF_CARD     = 105,
        /// <summary>
        /// A filter member added after this line falls outside the 83–106 bracket, even though its
        /// explicit value shifts nothing else.
        /// </summary>
        AI_FILTER_INITIAL_END = 106,

        //AIEvalUnit
        OTHER_FOLLOWER  = 107,
        MIN_ATTACK      = 108,
        MAX_ATTACK      = 109,
        MIN_COST        = 110,
        MAX_COST        = 111,
        ALLY_AMULET     = 112,
        FOLLOWER        = 113,
        FOLLOWER_CARD_TYPE = 114,
        AMULET          = 115,
        NOT_COUNTDOWN_AMULET = 116,
        DAMAGED_FOLLOWER = 117,
        NO_DAMAGED_FOLLOWER = 118,
        EVOLVED_FOLLOWER = 119,
        BUFFED_FOLLOWER = 120,
        BUFFED_FOLLOWER_CARD_TYPE = 121,
        NEUTRAL = 122,

        //AIFunc
        SELECTED_TARGET_ID = 123,
        DESTROYED_CARD = 124,   // 今回のスキルの効果で破壊されたカード
        DESTROYED_IN_CURRENT_TURN = 125,
        RANDOM_SELECT = 126,    // 選択対象からランダムに選ぶ
        ALL_SELECT    = 127,    // 選択対象から全体選択させる
        TARGET_SELECT = 128,    // 通常のターゲット選択
        RANDOM_MULTI_SELECT = 129, // 選択対象からランダムに複数名選ぶ
        SECOND_TARGET_SELECT = 130, // 効果を適用する余地のある対象が2名以上いる場合のみ、選択し直させたterget_selectの後ろに追記する
        REVERSE_TARGET = 131,       // target_select等で選ばれる予定だった対象を返す
        FIRST_SELECT       = 132,   // 選択対象から最初の一体を選ぶ
        DIVIDED_SELECT     = 133,   // 選択対象から等間隔で複数体選ぶ
        OLDEST_SELECT      = 134,
        DESTROY = 135,
        BANISH  = 136,

        //AIApplyTag
        TOKEN_DRAW  = 137,

        //AddType
        TEMP    = 138,  // スキル効果終了とともに消失する
        PERM    = 139,

        // AIApplyTag, AISituation
        ADD     = 140,  // 現在の値に加算
        SET     = 141,  // 現在の値に代入


        // Limit
        TURN    = 142,
        GAME    = 143,

        // AICalculateThreatenArgument
        TARGET_ID   = 144,

        USE_MIN     = 145,  // AIApplyAttackCountSet:余った値は行動ブロックに加算する場合はtrue、余った値が消失する場合はfalse

        IGNORE_IN_BATTLE = 146, // 戦闘では選択されない

        IGNORE_IN_FUSION  = 147, // 合体では選択されない

        IN_HAND = 148, // 効果対象を手札から探す

        IN_PLAY = 149, // デフォルト：プレイ中

        LAST_DRAW_CARD = 150, // 直前のドローで得たカード

        NEWER   = 151,
        OLDEST_FOLLOWER = 152, // OLDEST_SELECTはplaydataの動的な状態によって選択が異なるので、静的属性を評価するような場面ではこちらが必要

        OTHER_OLDEST_HAND_CARD_TYPE = 153,

        PLAYED  = 154,  // スキル発動によって場に出ているカード（フォロワーの共鳴・付与したアミュレット等）

        PLAYPTN = 155,

        BEFORE_PLAYPTN = 156,   // PLAYPTN_COUNTのカウント基準値としての行動ブロックスタート時点のメンバー数を表す

        NOW     = 157,
        AI_TRIBE = 158, // 選択対象となるカードのtribeを表す。

        CANDIDATE = 159, // FILTERの一部オプション。AIが選択対象として有力視する1枚（順位1位）

        ENHANCED    = 160,

        LEAST_VALUE = 161, // 選択対象から AI_SELECT_VALUE の最も低いカードを選択

        ALLY_ATTACK_FOLLOWER = 162, // 攻撃する味方フォロワー

        NEXT_PLAY = 163, //次に発生するスキルの発動主体

        WHEN_PLAY_DAMAGE = 164, // このスキルによってダメージを受けた

        WHEN_PLAY_DESTROY = 165, // このスキルによって破壊された

        FIRST_SUMMON_FOLLOWER_IN_PLAYPTN = 166,

        /// <summary>
        /// SELECT_LOGIC_TYPE_BEGIN (167) and SELECT_LOGIC_TYPE_END (178) bracket the ten logic
        /// kinds 168–177, from DEFAULT_LOGIC to WHITEFROST_WHISPER_LOGIC.
        /// </summary>
        SELECT_LOGIC_TYPE_BEGIN = 167,
        DEFAULT_LOGIC = 168,
        DESTROY_LOGIC = 169,
        DAMAGE_LOGIC = 170,
        BANISH_LOGIC = 171,
        BOUNCE_LOGIC = 172,
        METAMORPHOSE_LOGIC = 173,
        MAX_ATTACK_LOGIC = 174,
        TYRANT_ORDER_LOGIC = 175,
        REVERSE_DISCARD_LOGIC = 176,
        WHITEFROST_WHISPER_LOGIC = 177,
        /// <summary>
        /// Every value up to 178 is already used, so a new logic kind inside the bracket requires
        /// END to be renumbered.
        /// </summary>
        SELECT_LOGIC_TYPE_END = 178,

        // ID条件parameter
        LIFE_INF = 1001,
        ATK_INF = 1002,
        COST_INF = 1003,
        BASE_COST_INF = 1004,

        /// <summary>
        /// The offsets from INF to SUP line up stat by stat: LIFE_INF 1001 + 4 gives LIFE_SUP 1005,
        /// and the same holds for ATK, COST and BASE_COST.
        /// </summary>
        LIFE_SUP = 1005,
        ATK_SUP = 1006,
        COST_SUP = 1007,
        BASE_COST_SUP = 1008,

        /// <summary>
        /// The EQL group puts ATK before LIFE, so LIFE_INF + 8 gives 1009, which is ATK_EQL and not
        /// LIFE_EQL (1010). COUNTDOWN_EQL and PLAY_COUNT_EQL have no INF or SUP partner.
        /// </summary>
        ATK_EQL = 1009,
        LIFE_EQL = 1010,
        COST_EQL = 1011,
        BASE_COST_EQL = 1012,
        COUNTDOWN_EQL = 1013,
        PLAY_COUNT_EQL = 1014,
    }
}
