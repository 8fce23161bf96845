namespace Wizard
{
    /// <summary>
    /// Which card owns each tag the AI generated in a battle, handed out with the battle info
    /// received (IEnemyAIBattleInfoRecieveDataAccessor). Nothing in src/ reads it yet: the tag
    /// logic that fills it is not in the build.
    /// </summary>
    public class AIGenerateTagOwnerTable
    {
    }
}
