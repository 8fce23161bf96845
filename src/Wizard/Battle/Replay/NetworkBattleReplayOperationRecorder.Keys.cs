namespace Wizard.Battle.Replay
{
    public partial class NetworkBattleReplayOperationRecorder
    {
        /// <summary>
        /// Keys of the operation and battle log entries, written as the number of the member. The
        /// ones a step shares with the steps written by number take those numbers (0 the step's
        /// kind, 1 a card's index, 2 whether it is the player's, 12 a card list, 37 the
        /// owner card's name, 38 a list of card names; see NetworkBattleReceiver.ReplayCardInfoKeyType);
        /// the others count from 1000, clear of them.
        /// </summary>
        public enum Key
        {
            CardIndex = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.CardInfo_Index,
            DetailInfo = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.DetailInfo,
            InductionLabelNumber = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.InductionNumber,
            IsPlayer = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsPlayer,
            ReplayOperationType = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation,
            CardInfoList = 12,
            OwnerCardName = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Name,
            TargetCardNameList = 38,
            CardId = 1000,
            CardName = 1001,
            IsSelf = 1002,
            CardWithCount = 1003,
            ClanType = 1004,
            EffectData = 1005,
            EffectEngineType = 1006,
            EffectMoveType = 1007,
            EffectPath = 1008,
            EffectTargetType = 1009,
            EffectWaitSeconds = 1010,
            FollowInHand = 1011,
            HandCardFrameEffectType = 1012,
            HandToFieldValueText = 1013,
            InductionSkillVoice = 1014,
            InplayCardEffectData = 1015,
            IsDeadAfterEffect = 1016,
            IsDrain = 1017,
            IsIgnoreVoice = 1018,
            IsMinus = 1019,
            IsNecromance = 1020,
            IsPlayabilityWithTaskActionRegion = 1021,
            IsPlayable = 1022,
            IsPlayerSideTurn = 1023,
            IsTargetPosition = 1024,
            IsWhenFusioned = 1025,
            LogItemType = 1026,
            LogType = 1027,
            MulliganChangedCount = 1028,
            RandomArray = 1029,
            SkillInductionInplayData = 1030,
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
