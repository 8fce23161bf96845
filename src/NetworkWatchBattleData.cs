using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The battle data of a battle whose both sides come from the messages (watching, replay,
/// recovery): the cards a message reveals take the place of the cards the battle had at their
/// indexes.
/// </summary>
public class NetworkWatchBattleData : NetworkBattleData
{
    public NetworkWatchBattleData(NetworkBattleManagerBase battleMgr) : base(battleMgr)
    {
    }

    protected virtual ReplaceReceivedCard CreateReplaceReceivedCard(CardDataModel cardData)
    {
        return new ReplaceReceivedCard(_battleMgr, cardData);
    }
}
