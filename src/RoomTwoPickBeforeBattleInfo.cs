/*
 * Holds the opponent's deck before a room two-pick battle, starting with an empty card array
 * rather than null. Card ids, skin id and class id are each set separately. The SelfInfo methods
 * fill them from the local user's network info instead of from received data, reusing the same
 * setters.
 */
using System;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// ルーム対戦バトル前・ リソース情報
/// </summary>
public class RoomTwoPickBeforeBattleInfo
{
    /// <summary>
    /// 相手から受け取ったデッキデータ
    /// </summary>
    public Deck receiveDeck { get; private set; }

    public RoomTwoPickBeforeBattleInfo()
    {
        receiveDeck = new Deck();
        receiveDeck.cardIds = new int[0];
    }

    public void ReceiveBackDraftCardIdList(List<int> list)
    {
        // ToArray copies the list, so later edits to the caller's list do not change the stored
        // cards.
        receiveDeck.cardIds = list.ToArray();
    }

    public void ReceiveBackDraftCharaId(int id)
    {
        receiveDeck.skinId = id;
    }

    public void SetClassId(int classId)
    {
        receiveDeck.classId = classId;
    }

    public void SelfInfoClasIdCopyTwoPickDraftData()
    {
        SetClassId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfClassId());
    }

    public void SetSelfClassIdTwoPickDraftData(int classId)
    {
        SetClassId(classId);
    }

    public void SelfInfoDeckCopyTwoPickDraftData()
    {
        // Keeps only each card's id, in deck order, with capacity preset to the deck count.
        var deck = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck();
        var deckCardList = new List<int>(deck.Count);
        foreach (var card in deck)
        {
            deckCardList.Add(card.CardId);
        }
        
        // バックドラフト
        ReceiveBackDraftCardIdList(deckCardList);

        // 使用スキンもバックドラフト
        ReceiveBackDraftCharaId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfCharaId());
    }
}
