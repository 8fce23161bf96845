/*
 * Numbers the built-in functions that an AI script FUNC token can name. These range from counts of
 * cards and events, through EVAL_ scoring of targeted, all, random and multi effects, to IS_
 * checks and a few numeric helpers such as POW, CEILING and FLOOR. Values are set explicitly and
 * run without a gap from 0 to 113.
 */
namespace Wizard
{
    public enum AIScriptTokenFuncType
    {
        /// <summary>
        /// MEMBER_COUNT is 0, so default(AIScriptTokenFuncType) is MEMBER_COUNT and not NONE, which
        /// is 113. An unset value therefore reads as a real function.
        /// </summary>
        MEMBER_COUNT            = 0,

        HAND_COUNT              = 1,
        HAND_NAME_COUNT         = 2,
        DECK_COUNT              = 3,
        INPLAY_COUNT            = 4,
        PLAYOUT_ATTACKER_COUNT  = 5,

        BEFORE_PLAYPTN_COUNT    = 6,
        PLAY_TOKEN_COUNT        = 7,
        EVO_COUNT_IN_GAME       = 8,
        EVO_COUNT_IN_PREVIOUS_TURN = 9,

        /// <summary>
        /// EVAL_ members fill 10–43 without a break, but EVAL_CHANT_COUNT_CHANGE and
        /// EVAL_CHANT_COUNT_CHANGE_ALL sit at 50 and 51, so a range test over 10–43 misses them.
        /// </summary>
        EVAL_TARGETING_DAMAGE   = 10,
        EVAL_TARGETING_AND_RANDOM_MULTI_DAMAGE   = 11,
        EVAL_TARGETING_DESTROY  = 12,
        EVAL_TARGETING_OTHER_DESTROY = 13,
        EVAL_TARGETING_MULTI_DESTROY = 14,
        EVAL_TARGETING_BOUNCE   = 15,
        EVAL_TARGETING_BANISH   = 16,
        EVAL_TARGETING_HEAL     = 17,
        EVAL_TARGETING_METAMORPHOSE   = 18,
        EVAL_TARGETING_BUFF     = 19,
        EVAL_ECHO_DAMAGE        = 20,

        EVAL_ALL_DAMAGE         = 21,
        EVAL_ALL_DESTROY        = 22,
        EVAL_ALL_BOUNCE         = 23,
        EVAL_ALL_METAMORPHOSE   = 24,
        EVAL_ALL_BUFF           = 25,

        EVAL_RANDOM_BUFF        = 26,
        EVAL_ALL_HEAL           = 27,
        EVAL_ALL_BANISH         = 28,

        EVAL_RANDOM_DESTROY     = 29,
        EVAL_RANDOM_BANISH      = 30,
        EVAL_RANDOM_METAMORPHOSE= 31,

        EVAL_LEADER_DAMAGE      = 32,
        EVAL_RANDOM_BOUNCE      = 33,
        EVAL_LEADER_HEAL        = 34,

        EVAL_RANDOM_MULTI_DAMAGE = 35,
        EVAL_RANDOM_MULTI_SELECT_DAMAGE = 36,
        EVAL_RANDOM_MULTI_DAMAGE_MAX    = 37,

        EVAL_INSTANT_ATTACK   = 38,
        EVAL_RUSH   = 39,
        EVAL_REANIMATE   = 40,
        EVAL_DIVIDED_DAMAGE   = 41,


        EVAL_ALL_MULTI_DAMAGE = 42,

        EVAL_ATTACK_REMOVE = 43,

        FORCED_EXCHANGE = 44,
        LIFE = 45,
        ATTACK = 46,

        POW = 47,
        CEILING = 48,   // 小数評価しなかった時の値(主に、山札⇒墓場への移動枚数)を評価値に補正するメソッド
        FLOOR = 49,

        EVAL_CHANT_COUNT_CHANGE = 50,
        EVAL_CHANT_COUNT_CHANGE_ALL = 51,

        /// <summary>
        /// IS_ members are scattered across 52–55, 62, 70, 78, 84, 90, 95–96, 100–101 and 110–112,
        /// so recognising one needs a list rather than a range.
        /// </summary>
        IS_CLASH_TARGET = 52,
        IS_ATTACK_TARGET = 53,
        IS_SELECTED_TARGET = 54,

        IS_NEXT_PLAY = 55,

        DECK_NAME_COUNT = 56,

        BROKEN_COUNT = 57,
        BROKEN_NAME_COUNT = 58,
        BROKEN_COST_SUM = 59,
        LEAVE_NAME_COUNT = 60,

        DESTROYED_COUNT = 61,

        IS_TRIBE = 62,

        SKILL_COUNT_FROM_ID = 63,

        TAG_COUNT_FROM_ID = 64,

        PLAYED_COUNT = 65,
        PLAYED_COUNT_IN_GAME = 66,
        PLAYED_COUNT_IN_PREVIOUS_TURN = 67,
        PLAYED_NAME_COUNT = 68,

        RANDOM = 69,

        IS_REANIMATE = 70,

        DAMAGE_COUNT = 71,
        HEAL_COUNT = 72,

        TOTAL_DAMAGE = 73,  // 今回のスキルで自軍リーダーが受けた合計ダメージ

        FUSION_COUNT = 74,  // 合体したフォロワー名単位の数(do-in-handメソッド用)
        NOW_FUSION_COUNT = 75,  // 合体したフォロワー名単位の数(do-in-handメソッド用)
        FUSION_COUNT_AT_ONCE = 76,  // 行動ブロック１つで合体するフォロワー名単位の数(do-in-handメソッド用)
        FUSION_NAME_COUNT = 77,

        IS_SKILL_OCCURRED = 78,   // 指定スキルのトリガーとなったかを判定
        SKILL_ACTIVATE_COUNT = 79,   // 指定スキルが発動した回数(do-in-handメソッド用)

        HAND_MAX_ATTACK = 80,
        DECK_MAX_COST   = 81,

        INPLAY_LARGEST_LIFE = 82,
        LEADER_MAX_LIFE = 83,

        IS_DISCARD_TARGET = 84,
        DISCARD_COUNT = 85,

        BOUNCE_COUNT = 86,

        EMOTE_PLAY_COUNT = 87,
        DRAW_COUNT = 88,
        MEMBER_MAX_ATK = 89,

        IS_BURIAL_RITE = 90,
        BURIAL_COUNT = 91,

        RESONANCE_START_COUNT = 92,
        SUMMON_COUNT = 93,

        BUFF_COUNT = 94,    // 指定数値ステータスのバフ＆デバフを数える

        IS_HOLDING_BATTLE_SKILL = 95,   // 対象が戦闘型スキルを持っているか
        IS_LEADER_HOLDING_BATTLE_SKILL = 96,   // 自分が戦闘型スキルを持っているか
        STACK_COUNT = 97,
        LEAVE_COUNT = 98,
        OWN_DESTROY_COUNT = 99,

        IS_SELECTABLE = 100,

        IS_ENEMY_AI_ID = 101, // このAIスクリプトの主体となる場にどのAI辞書が搭載されているのか

        ADD_HAND_COUNT = 102, // 対象の枚数だけ自分の手札枚数評価関数に加える
        BASE_COST = 103,

        RECEIVED_DAMAGE_SUM = 104,
        FUSION_COUNT_IN_GAME = 105,
        FUSION_NAME_COUNT_IN_GAME = 106,

        BANISH_COUNT = 107,
        HAND_BANISH_COUNT = 108,

        ADDED_DECK_COUNT_IN_GAME = 109,

        IS_PLAYER_CHARA_ID = 110,
        IS_PLAYER_ABILITY_ID = 111,
        IS_BOTH_CLASS = 112,
        /// <summary>
        /// Every value below 113 is taken, so a new function placed before NONE requires NONE to be
        /// renumbered.
        /// </summary>
        NONE = 113,
    }
}
