namespace Wizard.Battle.Replay
{
    public static class BattleReplayDefine
    {
        /// <summary>
        /// Keys of the command entries the recorder writes for a replay, each written as its number
        /// (ToString()), as every other step is: the command (GameDefine.RPL_COMMAND_*) under 0,
        /// where GetLatestJsonData and the destroy, banish and return records that join the latest
        /// step read it, and the values the steps written by number also carry under those numbers
        /// (1 whether it is the player's, 9 a card's index, 10 target indexes, 11 a card's info, 12
        /// a card list, 37 the owner card's name, 38 target names, 39 destroyed and 40 banished
        /// cards, 45 evolved, 49 a card id, 54 burial rite, 68 the destroyed cards' kinds). The text
        /// of a battle log line's card is its card name (the log's own key). The keys only these
        /// entries carry count from 150, clear of the other steps' and cards' numbers.
        /// </summary>
        public static class ReplayCommand
        {
            public const int Command = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.Operation;
            public const int IsSelf = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.IsSelf;
            public const int CardName = (int)NetworkBattleReplayOperationRecorder.Key.OwnerCardName;
            public const int CardId = 49;
            public const int CardIds = 150;
            public const int CardIndexText = (int)NetworkBattleReplayOperationRecorder.Key.CardName;
            public const int CardInfo = 11;
            public const int CardList = (int)NetworkBattleReplayOperationRecorder.Key.CardInfoList;
            public const int Index = 9;
            public const int AddPp = 151;
            public const int AddBp = 152;
            public const int ModEp = 153;
            public const int TargetId = 10;
            public const int AddTargetId = 154;
            public const int TargetNames = (int)NetworkBattleReplayOperationRecorder.Key.TargetCardNameList;
            public const int IsOpen = 155;
            public const int IsOpenDrawSkill = 156;
            public const int IsDeckCard = 157;
            public const int IsReserve = 158;
            public const int IsEvolve = 45;
            public const int IsOverride = 159;
            public const int IsBurialRite = 54;
            public const int IsOnSummonSkill = 160;
            public const int IsSkillInvoked = 161;
            public const int HasOverFlow = 162;
            public const int HasHideOpponentCard = 163;
            public const int DestroyedCards = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.DestroyCardNameList;
            public const int DestroyedTypes = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.DestroyTypeList;
            public const int BanishedCards = (int)NetworkBattleReceiver.ReplayCardInfoKeyType.BanishCardNameList;
            public const int VanishedCards = 164;
            public const int PlayDestroyVoiceCardId = 165;
            public const int SkillEffectLog = 166;
            public const int SkillHashCode = 167;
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
