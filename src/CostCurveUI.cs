using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The cost curve of a deck: one bar a play-point cost (0 to 7, 8 and more counted together),
/// as high as the number of cards of that cost.
/// </summary>
public class CostCurveUI : MonoBehaviour
{
    public const int COST_COLUMN_NUM = 9;

    [SerializeField] private UISprite[] _bars = new UISprite[0];
    [SerializeField] private UILabel[] _numLabels = new UILabel[0];
    [SerializeField] private int _barHeightMax = 100;

    private CardMaster.CardMasterId _cardMasterId = CardMaster.CardMasterId.Default;
    private readonly int[] _counts = new int[COST_COLUMN_NUM];

    public void Initialize(CardMaster.CardMasterId cardMasterId)
    {
        _cardMasterId = cardMasterId;
    }

    /// <summary>Where Refresh() reads the deck's cards; unset, it redraws the last cards given.</summary>
    public System.Func<int[]> CardIdsGetter { get; set; }

    private int[] _lastCardIds = new int[0];

    public void Refresh()
    {
        Refresh(CardIdsGetter != null ? CardIdsGetter() : _lastCardIds);
    }

    public void Refresh(int[] cardIds)
    {
        _lastCardIds = cardIds ?? new int[0];
        cardIds = _lastCardIds;
        for (int i = 0; i < COST_COLUMN_NUM; i++)
        {
            _counts[i] = 0;
        }
        CardMaster cardMaster = CardMaster.GetInstance(_cardMasterId);
        foreach (int cardId in cardIds)
        {
            CardParameter param = cardMaster.GetCardParameterFromId(cardId);
            if (param == null)
            {
                continue;
            }
            _counts[Mathf.Clamp(param.Cost, 0, COST_COLUMN_NUM - 1)]++;
        }
        int max = 1;
        foreach (int count in _counts)
        {
            max = Mathf.Max(max, count);
        }
        for (int i = 0; i < COST_COLUMN_NUM; i++)
        {
            if (i < _bars.Length && _bars[i] != null)
            {
                _bars[i].height = Mathf.Max(1, _barHeightMax * _counts[i] / max);
                _bars[i].enabled = _counts[i] > 0;
            }
            if (i < _numLabels.Length && _numLabels[i] != null)
            {
                _numLabels[i].text = _counts[i].ToString();
            }
        }
    }
}
