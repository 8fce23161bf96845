namespace Wizard.Battle.Replay
{
    /// <summary>
    /// Key names of the command entries the recorder writes for a replay: each entry holds its
    /// command number (GameDefine.RPL_COMMAND_*) under Command and its values under the other
    /// names, written by their ToString().
    /// </summary>
    public static class BattleReplayDefine
    {
        public enum ReplayCommand
        {
            Command,
            IsSelf,
            CardName,
            CardId,
            CardIds,
            CardIndexText,
            CardInfo,
            CardList,
            Index,
            AddPp,
            AddBp,
            ModEp,
            TargetId,
            AddTargetId,
            TargetNames,
            IsOpen,
            IsOpenDrawSkill,
            IsDeckCard,
            IsReserve,
            IsEvolve,
            IsOverride,
            IsBurialRite,
            IsOnSummonSkill,
            IsSkillInvoked,
            HasOverFlow,
            HasHideOpponentCard,
            DestroyedCards,
            DestroyedTypes,
            BanishedCards,
            VanishedCards,
            PlayDestroyVoiceCardId,
            SkillEffectLog,
            SkillHashCode,
        }

        /// <summary>
        /// Keys inside one card entry of a command's card list, numbered as the recorder's full
        /// card entries (CreateCardInfo: 0 the card id, 1 its index), so that its playability
        /// pass finds a card added to the hand by the entry's index.
        /// </summary>
        public static class CardInfoKey
        {
            public const int Index = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.CardInfo_Index;
            public const int CardId = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Card_Id;
        }
    }
}
