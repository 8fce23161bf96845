using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tells the opponent of a realtime battle what the player is doing with a card before the
/// operation is done (hand data): picking skill targets, choices or fusion ingredients, holding a
/// card, dragging it. Nothing goes out in solo battles, while an opponent's operation is applied,
/// or while the battle is rebuilt after a reconnect.
/// </summary>
public static class EmitHandUtility
{
    public const string KEY_PARAMS = "value";

    public static void SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION networkSelectSkillOperation, BattleManagerBase battleMgr,
        BattleCardBase selectedCard = null, bool isAfterSkill = false, List<BattleCardBase> selectableCard = null,
        List<SkillBase> selectableSkill = null, bool isBurial = false, bool isTrueOrder = false, bool isBurialRite = false,
        bool isChoiceBrave = false, bool isLastClickCostHalf = false)
    {
        var parameters = new List<object>
        {
            networkSelectSkillOperation.ToString(),
            selectedCard != null ? (object) selectedCard.Index : null,
            isAfterSkill,
            selectableCard != null ? selectableCard.Where(c => c != null).Select(c => (object) c.Index).ToList() : new List<object>(),
            selectableSkill != null ? selectableSkill.Count : 0,
            isBurial || isBurialRite || isLastClickCostHalf,
            isTrueOrder,
            isChoiceBrave,
        };
        Send(battleMgr, NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI, parameters);
    }

    /// <summary>The card the player holds up (null: none any more).</summary>
    public static void SendSelectObject(BattleManagerBase battleMgr, BattleCardBase card)
    {
        Send(battleMgr, NetworkBattleSender.HAND_URI_TYPE.SELECT_OBJECT_URI,
            new List<object> { card != null ? (object) card.Index : null, card != null && card.IsInHand });
    }

    /// <summary>The player drags a card (from the hand or the field) or lets it go.</summary>
    public static void SendSlideObject(BattleManagerBase battleMgr, NetworkBattleSender.SLIDE_OBJECT_TYPE type, BattleCardBase card, Vector3? position)
    {
        var pos = position ?? Vector3.zero;
        Send(battleMgr, NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI,
            new List<object> { type.ToString(), card != null ? (object) card.Index : null, pos.x, pos.y, pos.z });
    }

    private static void Send(BattleManagerBase battleMgr, NetworkBattleSender.HAND_URI_TYPE type, List<object> parameters)
    {
        var networkBattleMgr = battleMgr as NetworkBattleManagerBase;
        if (networkBattleMgr == null || networkBattleMgr.IsRecovery || networkBattleMgr.IsApplyingReceivedOperation)
            return;
        networkBattleMgr.NetworkSender.SendHand(type, new Dictionary<string, object> { { KEY_PARAMS, parameters } });
    }
}
