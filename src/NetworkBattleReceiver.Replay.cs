using System.Collections.Generic;
using LitJson;

/// <summary>
/// The replay half of the receiver: the keys a NetworkBattleReplayOperationRecorder writes its
/// entries with (each stored as the number of the key) and the data a replay step carries.
/// </summary>
public partial class NetworkBattleReceiver
{
    /// <summary>
    /// Keys of the card, status and skill-effect data of a replay step, written as their
    /// numbers. The recorder's own keys (NetworkBattleReplayOperationRecorder.Key) take the same
    /// numbers where they name the same thing (Operation, IsPlayer, IsSelf, Index, Card_Id,
    /// Card_Name, DetailInfo, InductionNumber).
    /// </summary>
    public enum ReplayCardInfoKeyType
    {
        Operation = 0,
        IsPlayer,
        IsSelf,
        Index,
        Card_Id,
        Card_Name,
        Card_MetamorphoseCount,
        CardInfo_Index,
        CardInfo_IsSelf,
        DetailInfo,
        IsEqualTheLastTime,
        BuffList,
        BuffListLabel,
        NoConsumeEpBuffList,
        BuffOwnerCard,
        PreviousOwnerCard,
        BuffCardIDFrom,
        BuffPreviousOwnerName,
        BuffIsEvoSkill,
        BuffIsPlayer,
        BuffDivergenceId,
        BuffType,
        BuffLabelType,
        BuffLabelValue,
        BattleInfoLabelPriority,
        BattleInfoLabelValue,
        BattleInfoCardIndices,
        BattleInfoCardIds,
        InplaySkillEffectList,
        InductionNumber,
        CanAttack,
        CanAttackClass,
        AttackableCount,
        ForceHideAttackEffect,
        IsEffectUsed,
        UpdateCardInplayEffectList,
        UpdateSkillEffect_IsUpdateCanAttackEffect,
        UpdateSkillEffect_IsUpdateCardSkillCanAttackEffect,
        UpdateSkillEffect_IsUseRecordCanAttackEffect,
        DeckInfo,
        AttachedCardInfo,
        FusionCardsInfo,
        StatusPanel_PlayerStatus,
        StatusPanel_EnemyStatus,
        StatusPanel_HandCount,
        StatusPanel_DeckCount,
        StatusPanel_CemeteryCount,
        StatusPanel_IsDrew,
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

        public CardInfo()
        {
        }

        /// <summary>Reads a card entry written with ReplayCardInfoKeyType keys; missing keys keep their defaults.</summary>
        public CardInfo(JsonData data)
        {
            Index = GetInt(data, ReplayCardInfoKeyType.Index, GetInt(data, ReplayCardInfoKeyType.CardInfo_Index, 0));
            Id = GetInt(data, ReplayCardInfoKeyType.Card_Id, 0);
            IsSelf = GetInt(data, ReplayCardInfoKeyType.IsSelf, GetInt(data, ReplayCardInfoKeyType.CardInfo_IsSelf, 0)) == 1;
            InductionNumber = GetInt(data, ReplayCardInfoKeyType.InductionNumber, 0);
            Attackable = GetInt(data, ReplayCardInfoKeyType.CanAttack, 0) == 1;
            IsCantAttackClass = GetInt(data, ReplayCardInfoKeyType.CanAttackClass, 1) == 0;
            string listKey = ((int)ReplayCardInfoKeyType.InplaySkillEffectList).ToString();
            if (data != null && data.IsObject && data.ContainsKey(listKey) && data[listKey] != null && data[listKey].IsArray)
            {
                for (int i = 0; i < data[listKey].Count; i++)
                {
                    InplaySkillEffectList.Add((int)data[listKey][i]);
                }
            }
        }
    }

    /// <summary>The effect a replay step shows, as the recorder wrote it (resource path, engine, motion, time).</summary>
    public class EffectInfo
    {
        public string EffectPath;
        public EffectMgr.EngineType EngineType;
        public EffectMgr.MoveType MoveType;
        public EffectMgr.TargetType TargetType;
        public float WaitSeconds;
        public bool FollowInHand;
        public bool IsTargetPosition;
        public bool IsWhenFusioned;

        public bool HasEffect
        {
            get { return !string.IsNullOrEmpty(EffectPath); }
        }
    }

    /// <summary>A skill that a replay step shows in the side log.</summary>
    public class SideLogSkillInfo
    {
        public string CardName;
        public bool IsPlayer;
        public bool IsEvolve;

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
