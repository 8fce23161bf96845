using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// Creates cards for red ether and destroys cards into red ether through the server: one card
/// from the card details, or a whole set from the card list. The callbacks tell the screen when
/// the counts have changed.
/// </summary>
public class CardMake : MonoBehaviour
{
    /// <summary>A card was created.</summary>
    public Action OnCardBuy;

    /// <summary>A card, or a set of cards, was destroyed.</summary>
    public Action OnCardSell;

    /// <summary>Called for each card id of a set once the set is destroyed.</summary>
    public Action<int> OnCardSellId;

    /// <summary>A set destruction is over, whether it went through or not.</summary>
    public Action OnClose;

    private bool _isConnecting;

    public bool IsConnecting
    {
        get { return _isConnecting; }
    }

    public void StartCardCraft(int cardId)
    {
        var dict = new Dictionary<int, int> { { cardId, 1 } };
        CardCreateTask task = new CardCreateTask();
        task.SetParameter(ToParameter(dict));
        Connect(task, () => EventExtension.Call(OnCardBuy), null);
    }

    public void StartCardDestruct(int cardId)
    {
        var dict = new Dictionary<int, int> { { cardId, 1 } };
        CardDestructTask task = new CardDestructTask();
        task.SetParameter(ToParameter(dict));
        Connect(task, () => EventExtension.Call(OnCardSell), null);
    }

    /// <summary>
    /// Destroys every card of the set, as many copies as each value says. Cards with no copies
    /// are left out; an empty set ends at once.
    /// </summary>
    //! The same from a list of card id to "count to destroy,count held" as texts (the card list's surplus).
    public void StartDestructAll(IDictionary<string, string> cardIdNumDict, Action onFinish = null)
    {
        var dict = new Dictionary<int, int>();
        foreach (KeyValuePair<string, string> pair in cardIdNumDict)
        {
            dict[int.Parse(pair.Key)] = int.Parse(pair.Value.Split(',')[0]);
        }
        StartDestructAll(dict, onFinish);
    }

    public void StartDestructAll(Dictionary<int, int> cardIdNumDict, Action onFinish = null)
    {
        var dict = new Dictionary<int, int>();
        if (cardIdNumDict != null)
        {
            foreach (KeyValuePair<int, int> pair in cardIdNumDict)
            {
                if (pair.Value > 0)
                {
                    dict[pair.Key] = pair.Value;
                }
            }
        }
        if (dict.Count == 0)
        {
            EventExtension.Call(onFinish);
            EventExtension.Call(OnClose);
            return;
        }
        CardDestructTask task = new CardDestructTask();
        task.SetParameter(ToParameter(dict));
        Connect(task, () =>
        {
            foreach (int cardId in dict.Keys)
            {
                if (OnCardSellId != null)
                {
                    OnCardSellId(cardId);
                }
            }
            EventExtension.Call(OnCardSell);
            EventExtension.Call(onFinish);
        }, () => EventExtension.Call(OnClose));
    }

    /// <summary>
    /// The server takes the set as card id to count, both as strings.
    /// </summary>
    public static IDictionary<string, string> ToParameter(Dictionary<int, int> cardIdNumDict)
    {
        var param = new Dictionary<string, string>();
        foreach (KeyValuePair<int, int> pair in cardIdNumDict)
        {
            param[pair.Key.ToString()] = pair.Value.ToString();
        }
        return param;
    }

    private void Connect(BaseTask task, Action onSuccess, Action onEnd)
    {
        if (_isConnecting)
        {
            return;
        }
        _isConnecting = true;
        StartCoroutine(Toolbox.NetworkManager.Connect(task, (NetworkTask.ResultCode result) =>
        {
            _isConnecting = false;
            onSuccess();
            EventExtension.Call(onEnd);
        }, (NetworkTask.ResultCode code) =>
        {
            _isConnecting = false;
            EventExtension.Call(onEnd);
        }, (int errorCode) =>
        {
            _isConnecting = false;
            EventExtension.Call(onEnd);
        }));
    }
}
