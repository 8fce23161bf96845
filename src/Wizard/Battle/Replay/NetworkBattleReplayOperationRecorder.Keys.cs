namespace Wizard.Battle.Replay
{
    public partial class NetworkBattleReplayOperationRecorder
    {
        /// <summary>
        /// Keys of the operation and battle log entries, written as the number of the member. The
        /// members that name the same thing as a NetworkBattleReceiver.ReplayCardInfoKeyType key take
        /// its number, so the replay reads both kinds of entry with one set of keys; the others
        /// count from 1000, clear of it.
        /// </summary>
        public enum Key
        {
            CardId = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Id,
            CardIndex = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Index,
            CardName = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Name,
            DetailInfo = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.DetailInfo,
            InductionLabelNumber = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.InductionNumber,
            IsPlayer = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsPlayer,
            IsSelf = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsSelf,
            ReplayOperationType = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation,
            CardInfoList = 1000,
            CardWithCount = 1001,
            ClanType = 1002,
            EffectData = 1003,
            EffectEngineType = 1004,
            EffectMoveType = 1005,
            EffectPath = 1006,
            EffectTargetType = 1007,
            EffectWaitSeconds = 1008,
            FollowInHand = 1009,
            HandCardFrameEffectType = 1010,
            HandToFieldValueText = 1011,
            InductionSkillVoice = 1012,
            InplayCardEffectData = 1013,
            IsDeadAfterEffect = 1014,
            IsDrain = 1015,
            IsIgnoreVoice = 1016,
            IsMinus = 1017,
            IsNecromance = 1018,
            IsPlayabilityWithTaskActionRegion = 1019,
            IsPlayable = 1020,
            IsPlayerSideTurn = 1021,
            IsTargetPosition = 1022,
            IsWhenFusioned = 1023,
            LogItemType = 1024,
            LogType = 1025,
            MulliganChangedCount = 1026,
            OwnerCardName = 1027,
            RandomArray = 1028,
            SkillInductionInplayData = 1029,
            TargetCardNameList = 1030,
            TextureOption = 1031,
            TribeChangeType = 1032,
            TribeInfo = 1033,
            TribeTypeList = 1034,
            Turn = 1035,
            ValueText = 1036,
        }

        /// <summary>Keys of the operation entries written by name (ToString()).</summary>
        public enum BattleReplayKey
        {
            AddList,
            AfterEvoCardId,
            AfterEvoTransformType,
            Attack,
            CardData,
            CardDataList,
            CardId,
            CardUniqueIDName,
            CostModifierIndexList,
            Index,
            IndexList,
            InductionLabelNumber,
            IsAdd,
            IsBurialRite,
            IsChoiceBrave,
            IsCostUpList,
            IsDeckPlayer,
            IsEvoVoice,
            IsHalf,
            IsIgnoreVoice,
            IsOpenCard,
            IsOverflow,
            IsOwnerEffect,
            IsPlayer,
            IsRandomVoice,
            IsSpellCharge,
            IsWhenPlayEffectInvoked,
            Life,
            MaxLife,
            MulliganReplaceCardDataList,
            MultiplyAttack,
            MultiplyLife,
            OperationKey,
            PlayReasonType,
            PlayedCost,
            SetList,
            SkillEffectDataList,
            TargetCardNameList,
            WhenPlayEffectType,
        }

        /// <summary>What an entry keyed by BattleReplayKey.OperationKey records; stored as its number.</summary>
        public enum OperationKey
        {
            MulliganHandPlayer,
            MulliganHandEnemy,
            MulliganStart,
            MulliganReplacePlayer,
            MulliganReplaceEnemy,
            Evolve,
            WhenPlayType,
            SummonToken,
            SummonByEffect,
            CostChange,
            RemoveCostChange,
            PowerUp,
            PowerDown,
            SetPower,
        }

        /// <summary>Keys of a card's skill description value lists, written by name.</summary>
        public enum SkillDescriptionValueListEnumRaw
        {
            EffectCountList,
            EvoEffectCountList,
            CopiedEffectCountList,
            CopiedEvoEffectCountList,
        }
    }
}
