using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The receiver of a watched battle: the messages of both watched players come through it and
/// are applied in sequence order as for a player's battle. Besides, the watcher sees what the
/// turn player does with its hand: the card it holds up is raised, and a card it drags follows
/// the drag.
/// </summary>
public class NetworkWatchBattleReceiver : NetworkBattleReceiver
{
    private readonly NetworkWatchBattleMgr _watchBattleMgr;

    public NetworkWatchBattleReceiver(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
    {
        _watchBattleMgr = battleMgr;
    }

    protected override bool ApplyOther(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
    {
        switch (uri)
        {
            case NetworkBattleDefine.NetworkBattleURI.SelectObject:
                return ApplySelectObject(ReadParams(data));
            case NetworkBattleDefine.NetworkBattleURI.SlideObject:
                return ApplySlideObject(ReadParams(data));
            default:
                return base.ApplyOther(uri, data);
        }
    }

    /// <summary>A watcher hears both players: the room's owner (the watch's self info) is shown as the player.</summary>
    protected override bool IsSenderShownAsPlayer(Dictionary<string, object> data)
    {
        object vid;
        return data.TryGetValue("vid", out vid) && Convert.ToInt32(vid) == GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId();
    }

    /// <summary>The parameter list of a hand message (EmitHandUtility's "value").</summary>
    private static List<object> ReadParams(Dictionary<string, object> data)
    {
        object value;
        if (data == null || !data.TryGetValue(EmitHandUtility.KEY_PARAMS, out value) || !(value is IEnumerable<object>))
            return null;
        return ((IEnumerable<object>) value).ToList();
    }

    /// <summary>The hand messages come from the player whose turn it is.</summary>
    private Wizard.Battle.Player.BattlePlayerBase Sender
    {
        get { return _watchBattleMgr.TurnPlayer; }
    }

    private BattleCardBase FindCard(Wizard.Battle.Player.BattlePlayerBase side, object index, bool isInHand)
    {
        if (side == null || index == null)
            return null;
        var cards = isInHand ? side.HandCardList : side.HandCardList.Concat(side.ClassAndInPlayCardList);
        return _watchBattleMgr.GetBattleCardIdx(cards, Convert.ToInt32(index));
    }

    /// <summary>[card index or null, is in hand]: the hand card held up (null: put down).</summary>
    private bool ApplySelectObject(List<object> parameters)
    {
        var side = Sender;
        if (parameters == null || parameters.Count < 1 || side == null)
            return false;
        bool isInHand = parameters.Count < 2 || parameters[1] == null || Convert.ToBoolean(parameters[1]);
        if (!isInHand)
            return true;
        var card = FindCard(side, parameters[0], true);
        if (parameters[0] != null && card == null)
            return false;
        _watchBattleMgr.ToggleSelectHandCardMove(card, side.IsPlayer);
        return true;
    }

    /// <summary>[slide type, card index or null, x, y, z]: a drag of a card, or its cancel.</summary>
    private bool ApplySlideObject(List<object> parameters)
    {
        NetworkBattleSender.SLIDE_OBJECT_TYPE type;
        if (parameters == null || parameters.Count < 1 || parameters[0] == null
            || !Enum.TryParse(parameters[0].ToString(), out type))
            return false;
        var slideCtrl = _watchBattleMgr.SlideObjectReceiveCtrl;
        if (type == NetworkBattleSender.SLIDE_OBJECT_TYPE.Cancel)
        {
            slideCtrl.CancelSlide();
            return true;
        }
        var side = Sender;
        if (parameters.Count < 5 || side == null)
            return false;
        var card = FindCard(side, parameters[1], type == NetworkBattleSender.SLIDE_OBJECT_TYPE.Hand);
        if (card == null)
            return false;
        var position = new Vector3(Convert.ToSingle(parameters[2]), Convert.ToSingle(parameters[3]), Convert.ToSingle(parameters[4]));
        slideCtrl.Slide(card, position, !side.IsPlayer);
        return true;
    }
}
