namespace Wizard.Battle.View
{
    /// <summary>
    /// The camera layers of the battle's cards: the battle card layer the field camera draws, and
    /// the layer drawn by the other camera (above the UI, e.g. the opponent's cards being shown).
    /// </summary>
    public enum Layer
    {
        BattleCard = Global.Layer.BATTLE_CARD,
        BattleCardsOtherCamera = 11,
    }
}
