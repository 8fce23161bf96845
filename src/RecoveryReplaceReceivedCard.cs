/// <summary>
/// A revealed card put in place while a battle is rebuilt from its log: the same exchange, but
/// the card already played in the log is not looked for again among the cards in play.
/// </summary>
public class RecoveryReplaceReceivedCard : ReplaceReceivedCard
{
    public RecoveryReplaceReceivedCard(NetworkBattleManagerBase battleMgr, CardDataModel cardData) : base(battleMgr, cardData)
    {
    }

    public override BattleCardBase Replace()
    {
        var enemy = _battleMgr.BattleEnemy;
        if (enemy == null || _cardData == null || enemy.InPlayCards.Exists(c => c.Index == _cardData.Index))
            return null;
        return base.Replace();
    }
}
