using System.Collections.Generic;
using LitJson;

/// <summary>
/// The replay half of the receiver: the keys a NetworkBattleReplayOperationRecorder writes its
/// entries with (each stored as the number of the key) and the data a replay step carries.
/// </summary>
public partial class NetworkBattleReceiver
{
    /// <summary>
    /// Keys of the data of a replay step, written as their numbers. A step is an object whose
    /// key 0 holds its ReplayOperationType and key 1 whether it is the player's; a card object
    /// holds its id under 0, its index under 1 and whether it is the player's under 2, so those
    /// names share numbers. The numbers below 120 are the ones the recorder also writes by number
    /// (17/18 a field card's skill effects and induction number, 37 a card's name, 39/40/68 a step's
    /// destroyed and banished cards and the destroyed ones' kinds, 43/44/47 the
    /// cemetery, deck and hand counts of a status panel, 49/50 the two sides' status, 52 the deck,
    /// 70 the attached cards, 104 the fusion cards, 119 the metamorphose count); the keys only
    /// written by name take the numbers from 120, clear of them.
    /// </summary>
    public enum ReplayCardInfoKeyType
    {
        Operation = 0,
        Card_Id = 0,
        IsSelf = 1,
        Index = 1,
        CardInfo_Index = 1,
        IsPlayer = 2,
        CardInfo_IsSelf = 2,
        InplaySkillEffectList = 17,
        InductionNumber = 18,
        Card_Name = 37,
        DestroyCardNameList = 39,
        BanishCardNameList = 40,
        StatusPanel_CemeteryCount = 43,
        StatusPanel_DeckCount = 44,
        StatusPanel_HandCount = 47,
        StatusPanel_PlayerStatus = 49,
        StatusPanel_EnemyStatus = 50,
        DeckInfo = 52,
        DestroyTypeList = 68,
        AttachedCardInfo = 70,
        FusionCardsInfo = 104,
        Card_MetamorphoseCount = 119,
        DetailInfo = 120,
        IsEqualTheLastTime = 121,
        BuffList = 122,
        BuffListLabel = 123,
        NoConsumeEpBuffList = 124,
        BuffOwnerCard = 125,
        PreviousOwnerCard = 126,
        BuffCardIDFrom = 127,
        BuffPreviousOwnerName = 128,
        BuffIsEvoSkill = 129,
        BuffIsPlayer = 130,
        BuffDivergenceId = 131,
        BuffType = 132,
        BuffLabelType = 133,
        BuffLabelValue = 134,
        BattleInfoLabelPriority = 135,
        BattleInfoLabelValue = 136,
        BattleInfoCardIndices = 137,
        BattleInfoCardIds = 138,
        CanAttack = 139,
        CanAttackClass = 140,
        AttackableCount = 141,
        ForceHideAttackEffect = 142,
        IsEffectUsed = 143,
        UpdateCardInplayEffectList = 144,
        UpdateSkillEffect_IsUpdateCanAttackEffect = 145,
        UpdateSkillEffect_IsUpdateCardSkillCanAttackEffect = 146,
        UpdateSkillEffect_IsUseRecordCanAttackEffect = 147,
        StatusPanel_IsDrew = 148,
    }

    /// <summary>The lasting skill effects a card on the field shows; a card's list holds their numbers.</summary>
    public enum ReplayInplaySkillEffectType
    {
        Guard,
        Sneak,
        CantAtkAll,
        NotBeAttacked,
        Untouchable,
        Indestructible,
        Killer,
        Drain,
        DamageCutProtection,
        Independent,
        WhenDestroy,
        Induction,
        InductionEffect,
        Geton,
        EffectiveGeton,
        ReflectionClass,
        WhiteRitual,
        QuickStackWhiteRitual,
    }

    /// <summary>What kind of buff a recorded buff entry is; None for a plain one.</summary>
    public enum ReplayBuffType
    {
        None,
        Copied,
        SaveBurialRite,
        Geton,
        IsReserveTokenDrawSkill,
        IsHiddenClassLogSkill,
    }

    /// <summary>
    /// Why a card left the field, as the recorder stores it
    /// (Wizard.Battle.Replay.ReplaySaveParam.DestroyType has the same numbers).
    /// </summary>
    public enum DestroyType
    {
        OTHER,
        WHEN_DESTROY,
        DESTROYED_BY_SELF,
        BURIAL_RITE,
        CHANT_DESTROY,
        EVOLVE_DESTROY,
        EVOLVE_DESTROY_WHEN_DESTROY,
    }

    /// <summary>One card of a replay step: which card it is and the state it shows afterwards.</summary>
    public class CardInfo
    {
        public int Index;
        public int Id;
        public bool IsSelf;
        public int Cost;
        public List<int> InplaySkillEffectList = new List<int>();
        public int InductionNumber;
        public bool Attackable;
        public bool IsCantAttackClass;

        /// <summary>A hand card's state (hand info steps): whether it can be played and the frame it shows.</summary>
        public bool IsPlayable;
        public Wizard.Battle.View.HandCardFrameEffectType FrameEffectType = Wizard.Battle.View.HandCardFrameEffectType.NONE;
    }

    /// <summary>The effect a replay step shows, as the recorder wrote it: its resource, how long it plays, whether at the targets.</summary>
    public class EffectInfo
    {
        public string EffectPath;
        public float WaitSeconds;
        public bool IsTargetPosition;

        public bool HasEffect
        {
            get { return !string.IsNullOrEmpty(EffectPath); }
        }
    }

    /// <summary>A skill that a replay step shows in the side log.</summary>
    public class SideLogSkillInfo
    {
        /// <summary>True when the skill's card was still in the deck when the skill worked.</summary>
        public bool IsInDeck;
    }

    /// <summary>Reads a whole-number value stored under a key's number; the fallback when it is missing.</summary>
    public static int GetInt(JsonData data, ReplayCardInfoKeyType key, int fallback)
    {
        string name = ((int)key).ToString();
        if (data == null || !data.IsObject || !data.ContainsKey(name) || data[name] == null)
        {
            return fallback;
        }
        JsonData value = data[name];
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsLong)
        {
            return (int)(long)value;
        }
        if (value.IsBoolean)
        {
            return (bool)value ? 1 : 0;
        }
        int parsed;
        return int.TryParse(value.ToString(), out parsed) ? parsed : fallback;
    }
}
