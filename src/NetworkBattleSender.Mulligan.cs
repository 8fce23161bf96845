using System.Collections.Generic;

public partial class NetworkBattleSender
{
    private const string KEY_MULLIGAN_CARDS = "mulligan_cards";

    /// <summary>The player's mulligan is decided: the indexes of the cards going back to the deck and of the hand after it.</summary>
    public void SendMulligan(List<int> abandonCardIndexes, List<int> handCardIndexes)
    {
        var info = new Dictionary<string, object>
        {
            { KEY_MULLIGAN_CARDS, abandonCardIndexes ?? new List<int>() },
            { NetworkBattleReceiver.KEY_IDX_LIST_OPPO, handCardIndexes ?? new List<int>() },
        };
        Send(NetworkBattleDefine.NetworkBattleURI.Ready, info);
    }
}
