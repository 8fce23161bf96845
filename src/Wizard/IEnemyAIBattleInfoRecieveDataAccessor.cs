/*
 * Exposes an AIGenerateTagOwnerTable and an AIBattleInfoReceivedData through read-only properties.
 */
using UnityEngine;
namespace Wizard
{
    public interface IEnemyAIBattleInfoRecieveDataAccessor
    {
        AIGenerateTagOwnerTable GenerateTagOwnerTable { get; }
        AIBattleInfoReceivedData BattleInfoReceivedData { get; }
    }
}
