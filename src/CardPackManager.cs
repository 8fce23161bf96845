using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// The card pack opening: the cards of the last opening (Data.PackOpen) are laid out face down
/// and turned one by one (all at once when skipping); the finish button goes back to the screen
/// that opened the packs.
/// </summary>
public class CardPackManager : MonoBehaviour
{
    private const float OPEN_INTERVAL = 0.15f;

    [SerializeField] private GameObject _cardRoot;
    [SerializeField] private CardListTemplate _cardOriginal;
    [SerializeField] private UIButton _skipButton;
    [SerializeField] private UIButton _finishButton;

    private bool _isSkip;
    private CardDetailUI _cardDetail;
    private UIManager.ViewScene _returnScene;
    private readonly List<GameObject> _cards = new List<GameObject>();

    /// <summary>The last opening was skipped to its end (the result dialog shows the cards).</summary>
    public bool IsSkipped { get; private set; }

    public bool IsSpecialEffect { get; private set; }

    public bool IsOpening { get; private set; }

    /// <summary>The cards turned so far.</summary>
    public int OpenedCount { get; private set; }

    public void Init(bool isSkip, CardDetailUI cardDetail, UIManager.ViewScene returnScene, bool isSpecialEffect, Action onReady)
    {
        _isSkip = isSkip;
        _cardDetail = cardDetail;
        _returnScene = returnScene;
        IsSpecialEffect = isSpecialEffect;
        IsSkipped = false;
        if (_skipButton != null)
        {
            _skipButton.onClick.Clear();
            _skipButton.onClick.Add(new EventDelegate(Skip));
        }
        if (_finishButton != null)
        {
            _finishButton.onClick.Clear();
            _finishButton.onClick.Add(new EventDelegate(Finish));
        }
        if (onReady != null)
        {
            onReady();
        }
    }

    private void Awake()
    {
        // Over the pack list, before any opening, neither button shows.
        ShowButtons(false, false);
    }

    /// <summary>Lays out the drawn cards and starts turning them.</summary>
    public void StartInstantiateCardPack(PackConfig packConfig)
    {
        ClearCards();
        gameObject.SetActive(true);
        ShowButtons(true, false);
        GameObject parent = _cardRoot != null ? _cardRoot : gameObject;
        List<CardPack> packList = Data.PackOpen.data.pack_list;
        for (int i = 0; i < packList.Count; i++)
        {
            GameObject card = _cardOriginal != null ? NGUITools.AddChild(parent, _cardOriginal.gameObject) : NGUITools.AddChild(parent);
            card.SetActive(true);
            card.name = "Card" + i;
            CardListTemplate template = card.GetComponent<CardListTemplate>();
            if (template != null)
            {
                template.SetId(packList[i].card_id);
                template.HideNum();
                template.SetBossRushIconSprite(string.Empty);
                if (template._nameLabel != null)
                {
                    template._nameLabel.text = string.Empty;
                }
            }
            NGUITools.AddMissingComponent<CharIdx>(card).SetCardId(packList[i].card_id);
            _cards.Add(card);
        }
        OpenedCount = 0;
        IsOpening = true;
        // The purchase closed the fade and showed the loading until the cards were laid out.
        UIManager.GetInstance().closeInSceneLoading();
        UIManager.GetInstance().CreatFadeOpen();
        if (_isSkip)
        {
            Skip();
        }
        else
        {
            StartCoroutine(OpenCards());
        }
    }

    /// <summary>Turns every card at once.</summary>
    public void Skip()
    {
        if (!IsOpening)
        {
            return;
        }
        StopAllCoroutines();
        IsSkipped = true;
        while (OpenedCount < _cards.Count)
        {
            OpenCard(OpenedCount);
        }
        OnAllOpened();
    }

    /// <summary>Goes back to the screen that opened the packs.</summary>
    public void Finish()
    {
        IsOpening = false;
        ClearCards();
        ShowButtons(false, false);
        if (_cardDetail != null)
        {
            _cardDetail.gameObject.SetActive(false);
        }
        UIManager.GetInstance().ChangeViewScene(_returnScene);
    }

    private IEnumerator OpenCards()
    {
        while (OpenedCount < _cards.Count)
        {
            yield return new WaitForSeconds(OPEN_INTERVAL);
            OpenCard(OpenedCount);
        }
        OnAllOpened();
    }

    private void OpenCard(int index)
    {
        GameObject card = _cards[index];
        CardListTemplate template = card.GetComponent<CardListTemplate>();
        CardPack drawn = Data.PackOpen.data.pack_list[index];
        if (template != null)
        {
            // Turned, the card shows what a card list's card shows: its name, cost and stats.
            new CardCreator().SetCard(template, drawn.card_id);
        }
        if (_cardDetail != null)
        {
            UIEventListener.Get(card).onClick = go => _cardDetail.OnPushCardDetailOn(go);
        }
        OpenedCount = index + 1;
    }

    private void OnAllOpened()
    {
        IsOpening = false;
        ShowButtons(false, true);
    }

    /// <summary>The skip button shows while the cards turn, the finish button once all are turned.</summary>
    private void ShowButtons(bool skip, bool finish)
    {
        if (_skipButton != null)
        {
            _skipButton.gameObject.SetActive(skip);
        }
        if (_finishButton != null)
        {
            _finishButton.gameObject.SetActive(finish);
        }
    }

    private void ClearCards()
    {
        foreach (GameObject card in _cards)
        {
            if (card != null)
            {
                Destroy(card);
            }
        }
        _cards.Clear();
    }
}
