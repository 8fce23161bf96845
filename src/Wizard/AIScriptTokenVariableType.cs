/*
 * Numbers the dynamic values that an AI script VARIABLE token can read, from turn and field state
 * and unit stats to leader life, EP/PP use and a long run of IS_ members. Only NONE has an
 * explicit value; each later member takes the previous value plus one. Inserting a member anywhere
 * therefore shifts every member after it.
 */
namespace Wizard
{
    /// <summary>
    /// AIEvaluation評価値で変数として扱われる値を定義
    /// </summary>
    public enum AIScriptTokenVariableType
    {
        /// <summary>
        /// NONE = 0 is the default. Counting down the list, NOW_TURN is 1, COUNTDOWN 2, FIELD_SPACE
        /// 5 and ALLY_UNIT_MIN 6.
        /// </summary>
        NONE = 0,
        //TurnInfoNTransition
        NOW_TURN,
        COUNTDOWN,
        REINCARNATION_MAX,
        SPELLBOOST,
        FIELD_SPACE,

        //AIVirtualPlayer
        ALLY_UNIT_MIN,
        ALLY_UNIT_MAX,
        ALLY_ATTACKABLE_ATK_MAX,
        ALLY_NON_ATTACKABLE_ATK_MAX,
        ALLY_MAX_ATTACKABLE_LIFE,
        ENEMY_UNIT_MIN,
        ENEMY_UNIT_MAX,
        HAND_COUNT_E,
        DECK_COUNT_E,

        PLAYPTN_COUNT,

        MEMBER_MAX_LIFE,
        MEMBER_ATK_SUM,
        MEMBER_LIFE_SUM,
        INPLAY_ATTACK_SUM_TO_LEADER,

        ATTACK_TARGET_ATK_MAX,  // 対象が攻撃する時に殴るカードの攻撃力
        SUMMON_DRUNKEN_ATK_MAX, // 相手をランダムにドランク状態にした時、相手の最大攻撃力

        ENEMY_MIN_ATK,
        ENEMY_MAX_ATK,
        ENEMY_ATK_SUM,

        ALLY_INPLAY_MAX_ATK,    // 守護・突進を含めた場にいるカードの最大攻撃力
        GRAVE_COUNT,

        ALLY_MAX_PP,
        ENEMY_MAX_PP,
        REST_PP,
        NOW_REST_PP,
        ALLY_EP,
        ENEMY_EP,

        OWN_ATK,    // 自身の攻撃力
        OWN_LIFE,   // 自身の体力
        OWN_COST,   // 自身のコスト

        OWN_BASE_ATK,
        OWN_BASE_LIFE,

        KILLER_ATTACK_VALUE,

        ENHANCE_COST,
        PLAY_ACTOR_ENHANCE_COST,    // スキル発動側の
        ACCELERATE_COST,
        CHOICE_TRANSFORM_COST,

        // スキル
        BASE_SKILL_COUNT,

        // リーダー
        LAST_LIFE,  // 最後にリーダーのライフを操作した時の操作前のライフ
        LEADER_DEF_LIFE,
        LEADER_CURRENT_LIFE,

        MAX_ATTACKABLE_COUNT,   // 全体強化の恩恵にあずかれる最大枚数
        HAND_MIN_COST,
        HAND_MAX_COST,
        //UBT
        UNION_BURST_COUNT,  // 行動ブロックで使用したユニオン・バーストの回数

        // 今回のスキルで使用されるEP量
        CONSUME_EP,

        // この回復スキルによって回復することになる量
        LAST_HEAL_AMOUNT,
        JUST_BEFORE_TURN_DAMAGE,

        RALLY_COUNT,
        SKYBOUND_ART_COUNT,
        SUPER_SKYBOUND_ART_COUNT,

        // ユニオン・バースト以外のEP使用回数
        USED_EP_COUNT,
        USED_PP_COUNT,

        EARTH_RITE_COUNT,

        NECROMANCE_COUNT, // 墓場に溜まっているネクロマンス数

        USED_STACK_COUNT, // 墓場にあるスタック数

        // このダメージスキルが与えるデフォルトダメージ値
        DEFAULT_DAMAGE, // AIEvaluationのTargetingDamegeで使用
        NEXT_PLAY_PRIORITY,
        NECROMANCED_COUNT_IN_GAME,
        /// <summary>
        /// Every member from IS_EVO_TURN to IS_DRAIN at the end carries the IS_ prefix, forming one
        /// contiguous run after NECROMANCED_COUNT_IN_GAME.
        /// </summary>
        IS_EVO_TURN,
        IS_ABLE_EVO,
        IS_F_ADV,
        IS_F_DISADV,
        IS_AWAKE,
        IS_BERSERK,
        IS_TO_BE_BERSERK,
        IS_ON_FIELD,
        IS_IN_HAND,
        IS_IN_PLAYPTN,
        IS_OWNER_TURN,
        IS_ALLY,
        IS_ENEMY,
        IS_ALLY_FIRST,
        IS_SNEAK,
        IS_MEDUSA,
        IS_KILLER,
        IS_EVOLVED,
        IS_GUARD,
        IS_RUSH,
        IS_PLAYOUT_ATTACKER,
        IS_ENHANCED,
        IS_ACCELERATE,
        IS_CRYSTALIZE,

        IS_ATTACK_LEADER,

        IS_FANFARE, // 自身がファンファーレを持っていたかどうか

        IS_SKILL_REMOVED,

        IS_BARBAROSSA,

        IS_RESONANCE,
        IS_LETHAL,

        IS_USED_EVO,
        IS_FIRST_TURN,
        IS_DAMAGED,
        IS_DELAY_HEAL,
        IS_NOT_ATTACK_YET,
        IS_EVOLVING,
        IS_LEADER,


        // 乗る場合
        IS_GET_ON,
        IS_SKILL_SUMMONED,  // 現在の行動でスキルによって場に出たカードかを判定する

        IS_UNTOUCHABLE,
        IS_FORCE_TARGETING,
        IS_QUICK,
        IS_NOT_BE_ATTACKED,

        IS_IN_SIMULATION,
        IS_IGNORE_GUARD,

        IS_ATTACKED,

        IS_ONEMORELASTWORD_TAGGED, // 最後の言葉に重複発動防止Tagがついているかを判定

        IS_DRAIN,
    }
}
