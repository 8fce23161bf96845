using Wizard.Battle;

public abstract partial class BattleManagerBase
{
    /// <summary>The options (emotion, card options) the player side is built with.</summary>
    protected virtual IInnerOptionsBuilder CreatePlayerInnerOptionsBuilder()
    {
        return new EnemyAIInnerOptionsBuilder();
    }

    /// <summary>The options the enemy side is built with: by default the AI opponent's.</summary>
    protected virtual IInnerOptionsBuilder CreateEnemyInnerOptionsBuilder()
    {
        return new EnemyAIInnerOptionsBuilder();
    }
}
