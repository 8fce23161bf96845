using Wizard.Battle;

public partial class NetworkBattleManagerBase
{
    /// <summary>An online opponent emotes from its character id rather than from an AI.</summary>
    protected override IInnerOptionsBuilder CreateEnemyInnerOptionsBuilder()
    {
        return new NetworkOpponentInnerOptionsBuilder();
    }
}
