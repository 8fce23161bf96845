/*
 * Shows every card in a paged grid of 16, with a list tab for owned cards and a craft tab that
 * also shows unowned cards, plus search, a sort/filter dialog, a card detail view and bulk selling
 * of surplus copies. The filtered ID list comes from GetFilteringIDList, which also caches it.
 * UpdateCardIdList sets the page bounds from that list, and LoadCards asks the CachingCardBundle
 * to build the page. OnCreateSleeve and OnCreateCard then update the page label, the arrows, the
 * counts and the loading state. Page turns run CardAreaMoveOut, then a load, then CardAreaMoveIn,
 * all guarded by isLoading and m_SlideType. The detail view steps across page edges through
 * NextPage and PreviousPage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.DeckCardEdit;

public class CardAllListUI : UIBase
{
    /// <summary>
    /// Reads the raw flag, but writes are gated by setup. The field is assigned value &amp;&amp;
    /// !isSetup, so while setup is still running it stays false and the centre loading overlay is
    /// closed, not opened.
    /// </summary>
    private bool IsLoading
    {
        get
        {
            return this.isLoading;
        }
        set
        {
            // Assignment binds last, so this stores and tests the combined condition. The overlay
            // is created only when loading starts after setup has finished.
            if (this.isLoading = value && !this.isSetup)
            {
                UIManager.GetInstance().createInSceneCenterLoading(true, this.isAbleTapWhenLoading, true, null);
                return;
            }
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }
    }

    /// <summary>
    /// True when the detail view has liquefied cards or changed a favourite in a way that changes
    /// the filtered list, meaning the grid page must be rebuilt. Assigning false clears both flags;
    /// assigning true does nothing.
    /// </summary>
    private bool IsReloadCards
    {
        get
        {
            return this._liquefyAllCard || this._changeCardFavoriteState;
        }
        set
        {
            if (!value)
            {
                this._liquefyAllCard = false;
                this._changeCardFavoriteState = false;
            }
        }
    }

    /// <summary>
    /// One-time wiring of the top bar, the sell labels, the filter instance, the page buttons, the
    /// tab buttons, the sell buttons and the search box.
    /// </summary>
    public override void onFirstStart()
    {
        this.IsShowFooterMenu = false;
        UIManager.GetInstance().ShowFooterMenu(false);
        base.onFirstStart();
        SystemText systemText = Data.SystemText;
        UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
        changeViewSceneParam.MyPageMenuIndex = 4;
        changeViewSceneParam.IsCutCardMotion = true;
        UIManager.GetInstance().CreateTopBar(base.gameObject, systemText.Get("Card_0074"), UIManager.ViewScene.MyPage, false, changeViewSceneParam, false).SetTitleLabelWidth(TOP_BAR_WIDTH);
        string[] sellLabelKeys = new string[]
        {
            "Card_0093",
            "Card_0096",
            "Card_0097"
        };
        // Bounded by the shorter of the two arrays, so a label array of a different length neither
        // throws nor leaves keys unused past its end.
        for (int i = 0; i < Mathf.Min(this.LabelsSell.Length, sellLabelKeys.Length); i++)
        {
            this.LabelsSell[i].text = systemText.Get(sellLabelKeys[i]);
        }
        this._sellSurpluseItemName.text = systemText.Get("Card_0097");
        // The filter is one long-lived instance. It is handed to each sort dialog and moved back
        // under _hideFilter when that dialog closes, so its state survives between openings.
        this._filter = UnityEngine.Object.Instantiate<FilterController>(this._prefabFilter);
        this._filter.Initialize(this._formatBehavior);
        this._filter.Hide();
        this._filter.InitializeFilterForAllCardList(null);
        UIEventListener.Get(this.CardSortingButton).onClick += delegate (GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
            DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
            dialogBase.SetSize(DialogBase.Size.XL);
            dialogBase.SetTitleLabel(Data.SystemText.Get("Card_0021"));
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialogBase.SetObj(this._filter.gameObject);
            dialogBase.CloseOnOff(false);
            this._filter.Show();
            dialogBase.OnClose = delegate ()
            {
                this._filter.Hide();
                this._filter.transform.parent = this._hideFilter.transform;
            };
        };
        // onPress also fires on release; only the press-down (b true) turns a page. Holding the
        // button is handled later by PagingContinuity.
        UIEventListener.Get(this.BtnNextPage.gameObject).onPress += delegate (GameObject g, bool b)
        {
            if (b)
            {
                this.OnNextPage(g);
            }
        };
        UIEventListener.Get(this.BtnPrevPage.gameObject).onPress += delegate (GameObject g, bool b)
        {
            if (b)
            {
                this.OnPreviousPage(g);
            }
        };
        // Dragging off a page button while no slide is running puts its visual state back to
        // Normal, so IsPageChangeButtonPressed stops reporting it as held.
        UIEventListener.Get(this.BtnNextPage.gameObject).onDrag += delegate (GameObject g, Vector2 v)
        {
            if (this.m_SlideType == CardAllListUI.SlideType.NONE)
            {
                this.BtnNextPage.state = UIButtonColor.State.Normal;
            }
        };
        UIEventListener.Get(this.BtnPrevPage.gameObject).onDrag += delegate (GameObject g, Vector2 v)
        {
            if (this.m_SlideType == CardAllListUI.SlideType.NONE)
            {
                this.BtnPrevPage.state = UIButtonColor.State.Normal;
            }
        };
        GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(false);
        UIEventListener.Get(this.BtnCardCraft.gameObject).onPress += delegate (GameObject g, bool b)
        {
            this.GotoCardCraft();
        };
        UIEventListener.Get(this.BtnCardList.gameObject).onPress += delegate (GameObject g, bool b)
        {
            this.GotoCardList();
        };
        UIEventListener.Get(this.BtnSellAll).onClick += delegate (GameObject gameObj)
        {
            this.OpenSelectDestructMode();
        };
        UIEventListener.Get(this.SellAll).onClick += delegate (GameObject gameObj)
        {
            this.CloseSellAllDialog();
        };
        // Submit and losing focus both run the same search. SearchApply ignores a word equal to
        // the last applied one, so submitting and then deselecting does not refilter twice.
        Action onSearchTextInput = delegate ()
        {
            this.SearchApply(_searchInput.value);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
        };
        this._searchInput.onSubmit.Add(new EventDelegate(delegate ()
        {
            onSearchTextInput();
        }));
        this._searchInput.onDeselect.Add(new EventDelegate(delegate ()
        {
            onSearchTextInput();
        }));
        // The cancel button applies an empty word, which clears the search and, through
        // SetSearchKeyword, hides the cancel button again.
        UIEventListener.Get(this._searchCancelButton.gameObject).onClick = delegate (GameObject obj)
        {
            this.SearchApply("");
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL, false);
        };
        this.SetObjectAsFlicker(this.CardBg);
    }

    /// <summary>
    /// Runs each time the scene opens. The detail view is built and wired once; page, tab and
    /// loading state are reset on every opening.
    /// </summary>
    protected override void onOpen()
    {
        // Set before anything loads so the IsLoading setter keeps the overlay closed until
        // WaitForSetup clears this at its end.
        this.isSetup = true;
        if (this.CardDetail == null)
        {
            this.CardDetail = UnityEngine.Object.Instantiate<CardDetailUI>(this.CardDetailPrefab);
            this.CardDetail.transform.parent = base.transform;
            this.CardDetail.transform.localPosition = Vector3.zero;
            this.CardDetail.transform.localScale = Vector3.one;
            this.CardDetail.gameObject.SetActive(false);
            // When the detail view closes, sell data, red ether and counts are refreshed, and the
            // page is rebuilt only if liquefying or a favourite change left the grid stale.
            this.CardDetail.OnClose = delegate ()
            {
                this.updateDestructDict();
                this.UpdateRedEther();
                this.UpdateCardNum();
                if (this.IsReloadCards)
                {
                    this.IsReloadCards = false;
                    this.LoadCards(this.PageIndex, null, true);
                }
            };
            this.CardDetail.OnCardNumChange = delegate ()
            {
                this.UpdateCardNum();
            };
            this.CardDetail.OnDragCard = new Action<Vector2>(this.OnDragDetailCard);
            this.CardDetail.OnConvertedPremiumCard = new Action<CardParameter>(this.OnConvertedPremiumCard);
            // In list mode any liquefy marks the page for reload; in craft mode only a foil card
            // does. The flag stays set until a reload or OnCreateFirstCard clears it.
            this.CardDetail.OnLiquefyAllCard = delegate (CardParameter cardParameter)
            {
                if (!this._liquefyAllCard)
                {
                    if (!this.IsCraft || cardParameter.IsFoil)
                    {
                        this._liquefyAllCard = true;
                    }
                }
            };
            // Creating a card in list mode clears the pending reload that an earlier liquefy had
            // asked for.
            this.CardDetail.OnCreateFirstCard = delegate ()
            {
                if (this._liquefyAllCard && !this.IsCraft)
                {
                    this._liquefyAllCard = false;
                }
            };
            // When the filter shows all favourite states, a favourite change cannot alter the
            // list. Otherwise the flag toggles, so toggling the same card twice cancels out and
            // leaves no reload pending.
            this.CardDetail.OnChangeCardFavoriteState += new Action(delegate ()
            {
                UIBase_CardManager.FilterParameter filterParameter = new UIBase_CardManager.FilterParameter();
                filterParameter = this._filter.GetFilterParameter(filterParameter);
                if (filterParameter.IsFavoriteState(UIBase_CardManager.FilterParameter.FavoriteBit.ALL))
                {
                    return;
                }
                if (this._changeCardFavoriteState)
                {
                    this._changeCardFavoriteState = false;
                    return;
                }
                this._changeCardFavoriteState = true;
            });
        }
        this._searchInput.value = "";
        this._searchCancelButton.gameObject.SetActive(false);
        // StartWithCraftTab picks which tab looks selected. The pressed sprite marks the active
        // tab and the disabled sprite the other.
        if (this.StartWithCraftTab)
        {
            this.BtnCardCraft.normalSprite = this.BtnCardCraft.pressedSprite;
            this.BtnCardList.normalSprite = this.BtnCardList.disabledSprite;
        }
        else
        {
            this.BtnCardList.normalSprite = this.BtnCardList.pressedSprite;
            this.BtnCardCraft.normalSprite = this.BtnCardCraft.disabledSprite;
        }
        this.CardDetailLayer = this.CardDetail.gameObject.layer;
        this.m_SlideType = CardAllListUI.SlideType.NONE;
        base.onOpen();
        // Each opening starts from the first page. AllCardObjList and AllCardObjDict are created
        // only once.
        this.PageIndex = 0;
        if (this.AllCardObjList == null)
        {
            this.AllCardObjList = new List<GameObject>();
            this.AllCardObjDict = new Dictionary<int, NguiObjs>();
        }
        this.updateDestructDict();
        // The craft flag is consumed here and cleared, so only the opening right after
        // StartWithCraft starts on the craft tab.
        this.IsCraft = this.StartWithCraftTab;
        this.StartWithCraftTab = false;
        base.StartCoroutine(this.WaitForSetup());
        this.UpdateRedEther();
        UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.CardCreate, null, 0);
    }

    public override void assetBundleEnd()
    {
        base.assetBundleEnd();
        base.StartCoroutine(this.assetSetting());
    }

    /// <summary>
    /// Puts the scale back to 1 if a scene transition left it scaled, then lets the card bundle
    /// update its creator each frame.
    /// </summary>
    public override void onMove()
    {
        if (base.transform.localScale.x != 1f)
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        if (this.Cards != null)
        {
            this.Cards.UpdateCardCreator();
        }
        base.onMove();
    }

    /// <summary>
    /// Tears down in dependency order: unhook the filter so Reset cannot trigger SwitchFilter, then
    /// destroy the filter and the card objects, then release the sleeve asset group loaded in
    /// WaitForSetup.
    /// </summary>
    protected override void onClose()
    {
        this._filter.OnValidate -= this.SwitchFilter;
        this._filter.Reset(true);
        UnityEngine.Object.Destroy(this._filter.gameObject);
        this.Cards.DestroyAll();
        this.Cards = null;
        Cute.Toolbox.ResourcesManager.CardListAssetPathList.Clear();
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this.resourcePathList);
        // Only cards that were actually shown on some page lose their new marker; new cards never
        // paged into view keep it.
        for (int i = 0; i < this._listNewCardDisplayedIds.Count<int>(); i++)
        {
            GameMgr.GetIns().GetDataMgr().SetIsNewCard(this._listNewCardDisplayedIds[i], false);
        }
        MyPageMenu.SetEnableReloadCard();
        base.onClose();
    }

    /// <summary>
    /// A back action first closes an open detail view and blocks leaving. Otherwise the scene can
    /// be left only when no load is running.
    /// </summary>
    public override bool IsGetOutOfScene(Action backupExec)
    {
        if (this.CardDetail.isActiveAndEnabled)
        {
            this.CardDetail.CloseDefault(false);
            return false;
        }
        return !this.IsLoading;
    }

    /// <summary>
    /// Loads the sleeve texture, builds the card bundle, preloads the first two pages hidden, then
    /// loads page 0 for real. isSetup is cleared only at the end, so the loading overlay stays off
    /// for this whole sequence.
    /// </summary>
    private IEnumerator WaitForSetup()
    {
        while (!Global.IS_LOAD_ALLDONE && this.characterIconLoad > 0)
        {
            yield return null;
        }
        this.resourcePathList = new List<string>();
        this.resourcePathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(3000011.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false));
        yield return base.StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(this.resourcePathList, null, true));
        this.SleeveOriginal.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(3000011.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true), true, false);
        this.Cards = new CachingCardBundle(new CardCreator(), this.AllCardGrid.transform, this.SleeveOriginal, 0.65f, this._formatBehavior, true);
        this.Cards.OnCreateCard += new Action<CardObject>(this.OnCreateEachCard);
        // A local flag that the load callbacks clear. The loops below yield a frame at a time
        // until each asynchronous load reports completion.
        bool isLoading = true;
        this.UpdateCardIdList(0);
        // Takes 32 IDs, two pages of 16. The objects are created and hidden so the bundle already
        // holds them when page 0, and later page 1, are shown.
        List<int> cardIds = this.GetFilteringIDList(false).Take(32).ToList<int>();
        this.Cards.Load(cardIds, false, delegate (List<UIBase_CardManager.CardObjData> created)
        {
            created.ForEach(delegate (UIBase_CardManager.CardObjData entry)
            {
                entry.CardObj.SetActive(false);
            });
            isLoading = false;
        });
        while (isLoading)
        {
            yield return null;
        }
        isLoading = true;
        this.LoadCards(0, delegate ()
        {
            isLoading = false;
        }, false);
        while (isLoading)
        {
            yield return null;
        }
        this.RepositionAllList(true);
        // The detail view is initialised and its buttons enabled only on the first setup of this
        // component's lifetime; later openings reuse it.
        if (this.isFirstLoad)
        {
            this.isFirstLoad = false;
            this.CardDetail.Initialize(this.CardDetailLayer, CardMaster.CardMasterId.Default, null);
            this.CardDetail.IsShowFlavorTextButton = true;
            this.CardDetail.IsShowFavoriteButton = true;
            this.CardDetail.IsShowVoiceButton = true;
            this.CardDetail.IsShowEvolutionButton = true;
            this.CardDetail.IsShowCraftButtons = true;
            this.CardDetail.IsShowPremiumCardConversionButton = true;
            this.CardDetail.OnDetailCardUpdate = new Action(this.UpdateCardDetailArrowButton);
        }
        this.UpdateCardNum();
        UIManager.GetInstance().OnReadyViewScene(true, null, null);
        // The filter is reset before SwitchFilter is subscribed, so SwitchFilter is not registered
        // during that reset.
        this._filter.Reset(true);
        this._filter.OnValidate += this.SwitchFilter;
        this.isSetup = false;
        yield break;
    }

    /// <summary>
    /// Hands the grid the bundle's current objects in order. Passing true snaps them into place;
    /// passing false lets the grid animate toward the new layout.
    /// </summary>
    private void RepositionAllList(bool isImmediate = false)
    {
        this.AllCardGrid.Change(this.Cards.ObjectList.ToArray());
        if (isImmediate)
        {
            this.AllCardGrid.Immediate();
        }
    }

    /// <summary>
    /// Slides the new page in from the side it is arriving from: NEXT starts off to the right,
    /// PREVIOUS off to the left. With NONE the offset is left as it is.
    /// </summary>
    private IEnumerator CardAreaMoveIn(System.Action onFinished)
    {
        float speed = this.AllCardGrid.Speed;
        this.AllCardGrid.Speed = 1f;
        switch (this.m_SlideType)
        {
            case CardAllListUI.SlideType.NEXT:
                this.AllCardGrid.Offset = CardAllListUI.GridPosOffRight;
                break;
            case CardAllListUI.SlideType.PREVIOUS:
                this.AllCardGrid.Offset = CardAllListUI.GridPosOffLeft;
                break;
        }
        // With Speed forced to 1 for one frame, the grid jumps straight to the off-screen offset.
        // Restoring the speed afterwards makes the move back to GridPosOn animate.
        yield return null;
        this.AllCardGrid.Speed = speed;
        this.AllCardGrid.Offset = CardAllListUI.GridPosOn;
        float prog = 0f;
        // Counts frames by stepping a local value toward 1 at the grid's Speed, without reading
        // the grid's position. With Speed 0.2 the value after n steps is 1 − 0.8^n, first reaching
        // 0.9 at n = 11, so the loop yields 10 frames. A Speed of 0.9 or more yields none.
        while ((prog += (1f - prog) * this.AllCardGrid.Speed) < 0.9f)
        {
            yield return null;
        }
        Cute.EventExtension.Call(onFinished);
        yield break;
    }

    /// <summary>
    /// Moves the current page off before a new one loads. Going to the next page sends it left,
    /// going back sends it right, the opposite sides of those used by CardAreaMoveIn.
    /// </summary>
    private IEnumerator CardAreaMoveOut(System.Action onFinished)
    {
        switch (this.m_SlideType)
        {
            case CardAllListUI.SlideType.NEXT:
                this.AllCardGrid.Offset = CardAllListUI.GridPosOffLeft;
                break;
            case CardAllListUI.SlideType.PREVIOUS:
                this.AllCardGrid.Offset = CardAllListUI.GridPosOffRight;
                break;
        }
        float prog = 0f;
        while ((prog += (1f - prog) * this.AllCardGrid.Speed) < 0.9f)
        {
            yield return null;
        }
        Cute.EventExtension.Call(onFinished);
        yield break;
    }

    private void ClearPreviousPageCardObj()
    {
        if (this.AllCardObjList != null)
        {
            this.AllCardObjList.Clear();
        }
        for (int i = 0; i < this.AllCardGrid.transform.childCount; i++)
        {
            UnityEngine.Object.Destroy(this.AllCardGrid.transform.GetChild(i).gameObject);
        }
        if (this.AllCardObjDict != null)
        {
            this.AllCardObjDict.Clear();
        }
    }

    /// <summary>
    /// A fresh press resets the hold counters. Repeats started by PagingContinuity call
    /// OnNextPageSub directly, so the counters keep climbing while the button is held.
    /// </summary>
    private void OnNextPage(GameObject g)
    {
        this.ClearPushContinueInfo();
        this.OnNextPageSub(g);
    }

    private void OnNextPageSub(GameObject g)
    {
        // Paging drops focus from the search box so typing cannot continue across a page change.
        if (this._searchInput.isSelected)
        {
            this._searchInput.RemoveFocus();
        }
        // A true result means a page turn started. PagingContinuity then waits on that load and
        // fires the next turn if the button is still held.
        if (this.NextPage(null))
        {
            base.StartCoroutine(this.PagingContinuity(new Action<GameObject>(this.OnNextPageSub)));
        }
    }

    private void ClearPushContinueInfo()
    {
        this._pushTimer = 0f;
        this._pushContinueCount = 0;
    }

    private void OnPreviousPage(GameObject g)
    {
        this.ClearPushContinueInfo();
        this.OnPreviousPageSub(g);
    }

    private void OnPreviousPageSub(GameObject g)
    {
        if (this._searchInput.isSelected)
        {
            this._searchInput.RemoveFocus();
        }
        if (this.PreviousPage(null))
        {
            base.StartCoroutine(this.PagingContinuity(new Action<GameObject>(this.OnPreviousPageSub)));
        }
    }

    /// <summary>
    /// Returns false without side effects at the last page or while a load runs. Otherwise it
    /// starts the slide-out, and the page index advances only once the old page is off screen.
    /// </summary>
    private bool NextPage(System.Action onFinish = null)
    {
        if (this.PageIndex >= this.MaxPageIndex)
        {
            return false;
        }
        if (this.isLoading)
        {
            // A press during a load that is going backward still put this button into its pressed
            // state; setting it back to Normal stops PagingContinuity from treating it as held.
            if (this.m_SlideType == CardAllListUI.SlideType.PREVIOUS)
            {
                this.BtnNextPage.state = UIButtonColor.State.Normal;
            }
            return false;
        }
        // Set before IsLoading so the overlay created by the setter lets taps through, which keeps
        // the held page button responsive for repeated turns.
        this.isAbleTapWhenLoading = true;
        this.IsLoading = true;
        this.m_SlideType = CardAllListUI.SlideType.NEXT;
        base.StartCoroutine(this.CardAreaMoveOut(delegate
        {
            this.PageIndex++;
            this.StartPageLoading(onFinish);
        }));
        return true;
    }

    private bool PreviousPage(System.Action onFinish = null)
    {
        // Mirror of NextPage. It refuses at page 0 or while loading, and decrements the page only
        // after the slide-out finishes.
        if (this.PageIndex <= 0)
        {
            return false;
        }
        if (this.isLoading)
        {
            if (this.m_SlideType == CardAllListUI.SlideType.NEXT)
            {
                this.BtnPrevPage.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            }
            return false;
        }
        this.isAbleTapWhenLoading = true;
        this.IsLoading = true;
        this.m_SlideType = CardAllListUI.SlideType.PREVIOUS;
        base.StartCoroutine(this.CardAreaMoveOut(delegate
        {
            this.PageIndex--;
            this.StartPageLoading(onFinish);
        }));
        return true;
    }

    /// <summary>
    /// Held means the primary mouse button or touch is down and one of the page buttons is still in
    /// its pressed state.
    /// </summary>
    private bool IsPageChangeButtonPressed()
    {
        return Input.GetMouseButton(0) && (this.BtnNextPage.state == UIButtonColor.State.Pressed || this.BtnPrevPage.state == UIButtonColor.State.Pressed);
    }

    /// <summary>
    /// Repeats a page turn while the button stays held. It first waits for the current load, giving
    /// up if the button is released or the slide has been cleared.
    /// </summary>
    private IEnumerator PagingContinuity(Action<GameObject> func)
    {
        this._pushContinueCount++;
        while (this.IsLoading)
        {
            if (!this.IsPageChangeButtonPressed() || this.m_SlideType == CardAllListUI.SlideType.NONE)
            {
                this.isAbleTapWhenLoading = false;
                yield break;
            }
            this._pushTimer += Time.deltaTime;
            yield return null;
        }
        // Only the first repeat after a press needs the held time, including loading time, to
        // reach PUSH_WAIT_TIME (0.15 s). Later repeats fire as soon as each load ends, so a long
        // hold pages continuously.
        if (this._pushContinueCount == 1)
        {
            while (this._pushTimer < PUSH_WAIT_TIME)
            {
                this._pushTimer += Time.deltaTime;
                if (!this.IsPageChangeButtonPressed())
                {
                    yield break;
                }
                yield return null;
            }
        }
        Cute.EventExtension.Call<GameObject>(func, null);
        yield break;
    }

    /// <summary>
    /// A horizontal drag on the detail card moves to a neighbouring card. A drag of at least
    /// FLICK_MARGIN (70) to the right goes to the previous card and one to the left goes to the
    /// next; smaller drags are ignored.
    /// </summary>
    private void OnDragDetailCard(Vector2 dir)
    {
        if (this.IsLoading)
        {
            return;
        }
        if (!this.CardDetail.IsEnableShowDetail)
        {
            return;
        }
        bool changePrevCard;
        if (dir.x >= FLICK_MARGIN)
        {
            changePrevCard = true;
        }
        else if (dir.x <= -FLICK_MARGIN)
        {
            changePrevCard = false;
        }
        else
        {
            return;
        }
        // If favourites or liquefying changed the filter results, the ID list and page bounds are
        // refreshed before neighbours are looked up. The pending flags are then cleared.
        if (this.IsReloadCards)
        {
            this.UpdateCardIdList(this.PageIndex);
        }
        this.ChangeDetailCard(changePrevCard);
        this.IsReloadCards = false;
    }

    /// <summary>
    /// Chooses the neighbouring ID. If it is the edge card of the adjacent page, the page turns and
    /// the card is shown from that page's load callback; otherwise it is shown on the current page,
    /// after a reload if one is pending.
    /// </summary>
    private void ChangeDetailCard(bool changePrevCard)
    {
        Func<System.Action, bool> func = new Func<System.Action, bool>(this.NextPage);
        if (changePrevCard)
        {
            func = new Func<System.Action, bool>(this.PreviousPage);
        }
        int nextCardId = changePrevCard ? this.PreviousDetailCardID(this._detailCardId) : this.NextDetailCardID(this._detailCardId);
        if (this.IsChangePage(nextCardId, changePrevCard))
        {
            // The callback runs after the new page has loaded. It shows the card, ends the slide
            // and turns the detail buttons back on.
            if (func(delegate ()
            {
                this.ChangeCard(nextCardId);
                this.m_SlideType = CardAllListUI.SlideType.NONE;
                this.CardDetail.SetEnableButtons(true);
                this.isAbleTapWhenLoading = true;
            }))
            {
                // While the page turn runs, the detail buttons and taps through the overlay are
                // disabled. They come back in the callback above.
                this.isAbleTapWhenLoading = false;
                this.CardDetail.SetEnableButtons(false);
                return;
            }
        }
        else
        {
            if (this.IsReloadCards)
            {
                this.LoadCards(this.PageIndex, delegate ()
                {
                    this.ChangeCard(nextCardId);
                }, false);
            }
            else
            {
                this.ChangeCard(nextCardId);
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
        }
    }

    /// <summary>
    /// Does nothing unless the detail view is open and the target card is among the loaded objects.
    /// The detail is closed and reopened on the new object, and the ID and arrows change only if
    /// showing it succeeds.
    /// </summary>
    private void ChangeCard(int nextCardId)
    {
        CardObject cardObject = this.Cards.FindWithCardId(nextCardId);
        if (this.CardDetail.isActiveAndEnabled && cardObject != null)
        {
            this.CardDetail.CloseDefault(false);
            if (this.CardDetail.ShowCardDetail(cardObject.CardObj))
            {
                this._detailCardId = cardObject.CardId;
                this.UpdateCardDetailArrowButton();
            }
        }
    }

    /// <summary>
    /// Returns 0 at the end of the list. The window is the current page plus the first ID of the
    /// next one (17 IDs), so the last card on a page still has a successor; page 1 covers indexes
    /// 16 to 32.
    /// </summary>
    private int NextDetailCardID(int cardId)
    {
        if (this.IsTailDetailCard(cardId))
        {
            return 0;
        }
        List<int> pageIdList = this._filteringIdList.Skip(this.PageIndex * CardNumPerPage).Take(17).ToList<int>();
        if (pageIdList.Contains(cardId))
        {
            return pageIdList[pageIdList.IndexOf(cardId) + 1];
        }
        // The card may be missing from the window, for example after a favourite change or liquefy
        // removed it from the results. It is inserted and the window is sorted with the card
        // manager's order so its successor can be read off.
        pageIdList.Add(cardId);
        pageIdList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(pageIdList, CardMaster.CardMasterId.Default);
        return pageIdList[pageIdList.IndexOf(cardId) + 1];
    }

    /// <summary>
    /// Returns 0 at the head of the list. The window starts one ID before the page, so the first
    /// card has a predecessor; page 2 starts at index 31 and takes 31 to 47, while page 0 starts at
    /// 0.
    /// </summary>
    private int PreviousDetailCardID(int cardId)
    {
        if (this.IsHeadDetailCard(cardId))
        {
            return 0;
        }
        int index = (this.PageIndex == 0) ? 0 : (this.PageIndex * CardNumPerPage - 1);
        List<int> pageIdList = this._filteringIdList.Skip(index).Take(17).ToList<int>();
        if (pageIdList.Contains(cardId))
        {
            return pageIdList[pageIdList.IndexOf(cardId) - 1];
        }
        pageIdList.Add(cardId);
        pageIdList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(pageIdList, CardMaster.CardMasterId.Default);
        return pageIdList[pageIdList.IndexOf(cardId) - 1];
    }

    /// <summary>
    /// An empty list counts as head. Otherwise the card is the head if it sorts no later than the
    /// first filtered ID, which still works for a card no longer in the list.
    /// </summary>
    private bool IsHeadDetailCard(int cardId)
    {
        if (this._filteringIdList.Count == 0)
        {
            return true;
        }
        List<int> sortedIds = UIManager.GetInstance().getUIBase_CardManager().SortIDList(new List<int>
        {
            cardId,
            this._filteringIdList[0]
        }, CardMaster.CardMasterId.Default);
        return cardId == sortedIds[0];
    }

    /// <summary>
    /// The same comparison against the last filtered ID: the card is the tail when it sorts no
    /// earlier than that ID.
    /// </summary>
    private bool IsTailDetailCard(int cardId)
    {
        if (this._filteringIdList.Count == 0)
        {
            return true;
        }
        List<int> sortedIds = UIManager.GetInstance().getUIBase_CardManager().SortIDList(new List<int>
        {
            cardId,
            this._filteringIdList[this._filteringIdList.Count - 1]
        }, CardMaster.CardMasterId.Default);
        return cardId == sortedIds[1];
    }

    /// <summary>
    /// True only when the target is the edge card of the adjacent page. Going back, that is the
    /// last ID of the previous page (index PageIndex*16−1, so 15 on page 1). Going forward, it is
    /// the first ID of the next page (index 32 on page 1).
    /// </summary>
    private bool IsChangePage(int changeCardId, bool changePrevCard)
    {
        if (this.PageIndex == 0 && changePrevCard)
        {
            return false;
        }
        if (this.PageIndex >= this.MaxPageIndex && !changePrevCard)
        {
            return false;
        }
        if (changePrevCard)
        {
            return changeCardId == this._filteringIdList[this.PageIndex * CardNumPerPage - 1];
        }
        return changeCardId == this._filteringIdList[(this.PageIndex + 1) * CardNumPerPage];
    }

    /// <summary>
    /// Refilter entry point, reached from the filter's OnValidate, the tab switches and search. Any
    /// slide in progress is cancelled, and FetchCards then keeps whichever page still shows a
    /// currently loaded card.
    /// </summary>
    public void SwitchFilter()
    {
        this.m_SlideType = CardAllListUI.SlideType.NONE;
        this.isAbleTapWhenLoading = false;
        this.updateDestructDict();
        this.FetchCards(null);
    }

    /// <summary>
    /// Ignored when the craft tab is already active or a load is running, so the tab never changes
    /// halfway through building a page.
    /// </summary>
    private void GotoCardCraft()
    {
        if (this.IsCraft)
        {
            return;
        }
        if (this.IsLoading)
        {
            return;
        }
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON, false);
        this.BtnCardList.normalSprite = this.BtnCardList.disabledSprite;
        this.BtnCardCraft.normalSprite = this.BtnCardCraft.pressedSprite;
        this.IsCraft = true;
        this.SwitchFilter();
    }

    private void GotoCardList()
    {
        if (!this.IsCraft)
        {
            return;
        }
        if (this.IsLoading)
        {
            return;
        }
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON, false);
        this.BtnCardCraft.normalSprite = this.BtnCardCraft.disabledSprite;
        this.BtnCardList.normalSprite = this.BtnCardList.pressedSprite;
        this.IsCraft = false;
        this.SwitchFilter();
    }

    private void CloseSellAllDialog()
    {
        this.SellAll.SetActive(false);
    }

    /// <summary>
    /// Asks the player which sell mode to use. Sell data is refreshed first so the dialog knows
    /// whether any surplus copy exists; one option changes to the CardDestruct scene and the other
    /// opens the bulk-sell confirmation.
    /// </summary>
    private void OpenSelectDestructMode()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
        this.updateDestructDict();
        bool existSellableCard = this.DestructDict.Count > 0;
        DialogBase dia = UIManager.GetInstance().CreateDialogClose(false, false);
        dia.SetSize(DialogBase.Size.S);
        dia.SetTitleLabel(Data.SystemText.Get("Dia_CardList_004_Title"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        GameObject selectDestructObject = UnityEngine.Object.Instantiate<GameObject>(this._prefabSelectDestructDialog.gameObject);
        dia.SetObj(selectDestructObject);
        selectDestructObject.GetComponent<SelectDestructModeView>().Init(existSellableCard, delegate
        {
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CardDestruct, null, null);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
            dia.Close();
        }, delegate
        {
            this.OpenSellAllDialog();
            dia.Close();
        });
    }

    /// <summary>
    /// UpdateSellAllDialog fills the labels on the SellAll template before it is copied into the
    /// dialog, so the copy shows current values. Swapping those two steps would show stale text.
    /// </summary>
    private void OpenSellAllDialog()
    {
        SystemText systemText = Data.SystemText;
        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
        dialogBase.SetSize(DialogBase.Size.M);
        dialogBase.SetTitleLabel(systemText.Get("Card_0065"));
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
        dialogBase.SetButtonText(systemText.Get("Dia_CardList_001_Button"), null, null);
        this.UpdateSellAllDialog();
        GameObject sellAllObject = UnityEngine.Object.Instantiate<GameObject>(this.SellAll);
        sellAllObject.SetActive(true);
        dialogBase.SetObj(sellAllObject);
        // The red button starts the sale. Cancelling or closing hides the template, which
        // UpdateSellAllDialog does not reactivate.
        dialogBase.onPushButton1 = delegate ()
        {
            this.StartDestructAll();
        };
        dialogBase.onPushButton2 = delegate ()
        {
            this.SellAll.SetActive(false);
            dialogBase.CloseWithoutSelect();
        };
        dialogBase.OnClose = delegate ()
        {
            this.SellAll.SetActive(false);
        };
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
    }

    /// <summary>
    /// Rebuilds DestructDict and the surplus totals from possession data. A card qualifies when it
    /// is not a pre-release card, more than SELL_ALL_CARD_LIMIT copies are owned, it is not foil,
    /// its red ether values are not both zero, and it is not a favourite.
    /// </summary>
    private void updateDestructDict()
    {
        if (this.DestructDict == null)
        {
            this.DestructDict = new Dictionary<string, string>();
        }
        else
        {
            this.DestructDict.Clear();
        }
        this.surplusList.Clear();
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        List<int> possessionCardIdList = dataMgr.GetPossessionCardIdList(false);
        CardMaster instance = CardMaster.GetInstance(CardMaster.CardMasterId.Default);
        List<int> favoriteCardList = GameMgr.GetIns().GetDataMgr().FavoriteCardList;
        foreach (int cardId in possessionCardIdList)
        {
            int possessionCardNum = dataMgr.GetPossessionCardNum(cardId, false);
            CardParameter cardParameterFromId = instance.GetCardParameterFromId(cardId);
            bool isNoRedEther = cardParameterFromId.UseRedEther == 0 && cardParameterFromId.GetRedEther == 0;
            if (!cardParameterFromId.IsPreReleaseCard)
            {
                int rarity = cardParameterFromId.Rarity;
                if (possessionCardNum > SELL_ALL_CARD_LIMIT)
                {
                    if (!cardParameterFromId.IsFoil)
                    {
                        if (!isNoRedEther)
                        {
                            if (!favoriteCardList.Contains(cardId))
                            {
                                // Keeps three copies and sells the rest. With 5 owned, sellCount
                                // is 2 and the value stored is "2,5", the sell count and then the
                                // owned count, keyed by the card ID as text.
                                long sellCount = (long)(possessionCardNum - SELL_ALL_CARD_LIMIT);
                                string sellInfo = sellCount.ToString() + "," + possessionCardNum.ToString();
                                this.DestructDict.Add(cardId.ToString(), sellInfo);
                                // Totals are per rarity at index rarity − 1. Two surplus copies
                                // with GetRedEther 50 add 2 cards and 100 red ether to that
                                // rarity's slots.
                                this.surplusList._cardCount[rarity - 1] += sellCount;
                                this.surplusList._redEtherCount[rarity - 1] += sellCount * (long)cardParameterFromId.GetRedEther;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Snapshots the surplus totals and the current red ether into surplusListSave and
    /// _redCountBeforeSurplusSell, so the result dialog can still show pre-sale figures after the
    /// sale has refreshed surplusList.
    /// </summary>
    private void UpdateSellAllDialog()
    {
        base.StartCoroutine(this.assetSetting());
        this.updateDestructDict();
        this.surplusListSave.CopyFrom(this.surplusList);
        this._redCountBeforeSurplusSell = PlayerStaticData.UserRedEtherCount;
        SystemText systemText = Data.SystemText;
        long totalRedEther = this.SurplusCardSellDialogReallityLabelSet(this.SellAllDialogObjs, this.surplusList);
        this.LabelsValueSell[0].text = systemText.Get("Card_0079", new string[]
        {
            totalRedEther.ToString()
        });
        // The three value labels show the total gain, the current balance, and the balance after
        // selling (current + gain).
        this.LabelsValueSell[1].text = PlayerStaticData.UserRedEtherCount.ToString();
        this.LabelsValueSell[2].text = systemText.Get("Card_0094", new string[]
        {
            (PlayerStaticData.UserRedEtherCount + totalRedEther).ToString()
        });
    }

    /// <summary>
    /// Fills one row per rarity with the highest rarity first: row 0 uses the "Card_Rarity_0004"
    /// key and data index 3, row 3 uses index 0. Returns the red ether total across all four
    /// rarities.
    /// </summary>
    private long SurplusCardSellDialogReallityLabelSet(NguiObjs[] objs, CardAllListUI.SurplusList surpluseList)
    {
        SystemText systemText = Data.SystemText;
        long totalRedEther = 0L;
        for (int i = 0; i < RARITY_COUNT; i++)
        {
            objs[i].labels[0].text = systemText.Get("Card_Rarity_000" + (4 - i).ToString());
            objs[i].labels[1].text = systemText.Get("Card_0047", new string[]
            {
                surpluseList._cardCount[3 - i].ToString()
            });
            objs[i].labels[2].text = systemText.Get("Card_0095", new string[]
            {
                surpluseList._redEtherCount[3 - i].ToString()
            });
            // Sums by data index instead of row index; the total is the same either way because
            // every rarity is added exactly once.
            totalRedEther += (long)surpluseList._redEtherCount[i];
        }
        return totalRedEther;
    }

    /// <summary>
    /// The bulk sale runs through the CardMake component on this same GameObject, driven by the
    /// current DestructDict. As each card sells, its owned-count label is updated if it is in
    /// AllCardObjDict.
    /// </summary>
    private void StartDestructAll()
    {
        CardMake cardMake = base.gameObject.GetComponent<CardMake>();
        cardMake.OnCardSellId = delegate (int cardId)
        {
            if (this.AllCardObjDict.ContainsKey(cardId))
            {
                this.AllCardObjDict[cardId].labels[5].text = GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(cardId, false).ToString();
            }
        };
        // After the sale closes, red ether, the sell list and the grid's counts are refreshed from
        // the updated possession data.
        cardMake.OnClose = delegate ()
        {
            this.UpdateRedEther();
            this.updateDestructDict();
            this.UpdateCardNum();
        };
        cardMake.StartDestructAll(this.DestructDict, new Action(this.OnDestuctAllFinish));
        this.SellAll.SetActive(false);
    }

    /// <summary>
    /// Result dialog: the rarity rows come from the pre-sale snapshot and the before figure from
    /// the stored balance, beside the new balance. The filled template is then copied into the
    /// dialog.
    /// </summary>
    private void OnDestuctAllFinish()
    {
        SystemText systemText = Data.SystemText;
        DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
        dialogBase.SetSize(DialogBase.Size.M);
        dialogBase.SetTitleLabel(systemText.Get("Card_0152"));
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        this._sellSurplusDialogLabel.text = systemText.Get("Card_0153");
        this.SurplusCardSellDialogReallityLabelSet(this._sellSurpluseClassLabel, this.surplusListSave);
        this._sellSurpluseBeforeCount.text = this._redCountBeforeSurplusSell.ToString();
        this._sellSurpluseAfterCount.text = systemText.Get("Card_0094", new string[]
        {
            PlayerStaticData.UserRedEtherCount.ToString()
        });
        GameObject resultDialogObject = UnityEngine.Object.Instantiate<GameObject>(this._sellSurplusCardResultDialog);
        resultDialogObject.SetActive(true);
        dialogBase.SetObj(resultDialogObject);
    }

    /// <summary>
    /// Refreshes the displayed counts of every loaded card. The per-card call is on the left of
    /// &amp;&amp;, so every card is updated even after a change has already been found; the result
    /// is true if any owned count changed.
    /// </summary>
    private bool UpdateCardNum()
    {
        bool result = false;
        for (int i = 0; i < this.Cards.CountKind; i++)
        {
            CardObject card = this.Cards.FindWithIndex(i);
            if (this.UpdateCardNum(card) && !result)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Only the owned count decides the result; a change in the spot count alone refreshes the
    /// label but returns false.
    /// </summary>
    private bool UpdateCardNum(CardObject card)
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        int possessionCardNum = dataMgr.GetPossessionCardNum(card.CardId, false);
        int spotCardNum = dataMgr.SpotCardData.GetSpotCardNum(card.CardId);
        bool isChanged = card.MainCardNum != possessionCardNum;
        card.MainCardNum = possessionCardNum;
        card.SubCardNum = spotCardNum;
        this.SetCardNum(card.CardObj, possessionCardNum, spotCardNum);
        return isChanged;
    }

    private void SetCardNum(GameObject card, int possessionCardNum, int spotCardNum)
    {
        CardListTemplate cardListTemplate = card.GetComponent<CardListTemplate>();
        if (cardListTemplate == null)
        {
            return;
        }
        cardListTemplate.SetNum(possessionCardNum, spotCardNum);
        // The craft tab greys out cards with no owned or spot copies and hides their counts. The
        // list tab always uses the normal shaders.
        if (this.IsCraft)
        {
            if (possessionCardNum + spotCardNum > 0)
            {
                cardListTemplate.AttachShaders(this._formatBehavior.CardMasterId);
                cardListTemplate.ShowNum();
            }
            else
            {
                cardListTemplate.AttachGrayShader();
                cardListTemplate.HideNum();
            }
        }
        else
        {
            cardListTemplate.AttachShaders(this._formatBehavior.CardMasterId);
        }
    }

    /// <summary>
    /// Flicking the grid background or a card turns pages: a drag of at least 70 right goes back
    /// and one of at least 70 left goes forward. A drag fires repeatedly, and the isLoading check
    /// in NextPage and PreviousPage lets only one turn start per load.
    /// </summary>
    private void SetObjectAsFlicker(GameObject o)
    {
        UIEventListener.Get(o).onDrag = delegate (GameObject g, Vector2 d)
        {
            if (d.x >= FLICK_MARGIN)
            {
                this.OnPreviousPage(o);
                return;
            }
            if (d.x <= -FLICK_MARGIN)
            {
                this.OnNextPage(o);
            }
        };
        UIEventListener.Get(o).onScroll = delegate (GameObject g, float f)
        {
            // A positive scroll goes back. Any other value, zero included, goes forward.
            if (f > 0f)
            {
                this.OnPreviousPage(o);
                return;
            }
            this.OnNextPage(o);
        };
    }

    /// <summary>
    /// Called on the scene object before it opens. onOpen reads the flag once to select the craft
    /// tab and then clears it.
    /// </summary>
    public static void StartWithCraft(GameObject o)
    {
        o.GetComponent<CardAllListUI>().StartWithCraftTab = true;
    }

    private void StartPageLoading(System.Action onFinish = null)
    {
        this.IsLoading = true;
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DECK_CARD_MOVE_OUT, false);
        GameMgr.GetIns().GetSoundMgr().StopSe(Se.TYPE.SYS_CARDLIST_REVERSE, 0f);
        this.LoadCards(this.PageIndex, onFinish, false);
    }

    private void UpdateRedEther()
    {
        this.RedEtherLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
    }

    /// <summary>
    /// The ID list is always taken from PageIndex. The page argument matters only when updateList
    /// is true, where UpdateCardIdList sets PageIndex to it, clamped to the last page.
    /// </summary>
    private void LoadCards(int page, System.Action onFinish = null, bool updateList = false)
    {
        if (updateList)
        {
            this.UpdateCardIdList(page);
        }
        List<int> loadCardIdList = this.GetLoadCardIdList(this.PageIndex, false);
        this.IsLoading = true;
        // OnCreateSleeve runs when the sleeves are ready and starts the slide-in. The completion
        // callback then finalises counts and loading state before calling onFinish.
        this.Cards.CreateCards(loadCardIdList, true, true, new System.Action(this.OnCreateSleeve), delegate ()
        {
            this.OnCreateCard();
            Cute.EventExtension.Call(onFinish);
        }, null, float.MaxValue, false);
        // Remembers which new cards have appeared on screen so onClose can clear their new flag.
        // The Contains check keeps each ID once.
        for (int i = 0; i < loadCardIdList.Count<int>(); i++)
        {
            int cardId = loadCardIdList[i];
            if (GameMgr.GetIns().GetDataMgr().IsNewCard(cardId) && !this._listNewCardDisplayedIds.Contains(cardId))
            {
                this._listNewCardDisplayedIds.Add(cardId);
            }
        }
    }

    /// <summary>
    /// Recomputes the list, then stays on the first page that still holds a currently loaded card,
    /// so refiltering does not jump back to page 0 when the shown cards survive the filter.
    /// </summary>
    private void FetchCards(System.Action onFinish = null)
    {
        this.UpdateCardIdList(this.PageIndex);
        this.PageIndex = this.FindCurrentPage();
        this.LoadCards(this.PageIndex, onFinish, false);
    }

    /// <summary>
    /// Always bypasses the cache. With 33 IDs, MaxPageIndex is 32/16 = 2; with 16 it is 0; with
    /// none, (−1)/16 truncates to 0, so there is always one page.
    /// </summary>
    private void UpdateCardIdList(int page)
    {
        int count = this.GetFilteringIDList(true).Count;
        this.MaxPageIndex = (count - 1) / CardNumPerPage;
        this.PageIndex = ((page <= this.MaxPageIndex) ? page : this.MaxPageIndex);
    }

    private List<int> GetLoadCardIdList(int page, bool ignoreFilterCache = false)
    {
        return this.GetFilteringIDList(ignoreFilterCache).Skip(page * CardNumPerPage).Take(CardNumPerPage).ToList<int>();
    }

    /// <summary>
    /// Pages through the new list and returns the first page holding any card of the bundle's
    /// current set. It returns 0 when the bundle is empty or none of its cards remain.
    /// </summary>
    private int FindCurrentPage()
    {
        if (this.Cards == null || this.Cards.CountKind == 0)
        {
            return 0;
        }
        List<int> filteringIDList = this.GetFilteringIDList(false);
        int count = filteringIDList.Count;
        this.MaxPageIndex = (count - 1) / CardNumPerPage;
        int pageIndex = 0;
        bool isFound = false;
        bool isEnd = false;
        List<int> pageIdList = new List<int>();
        pageIndex = 0;
        while (true)
        {
            pageIdList.Clear();
            for (int j = 0; j < CardNumPerPage; j++)
            {
                int idIndex = pageIndex * CardNumPerPage + j;
                // Running past the list ends the search. With an empty list, the first index 0
                // already does, so the method returns 0.
                if (idIndex >= count)
                {
                    isEnd = true;
                    break;
                }
                pageIdList.Add(filteringIDList[idIndex]);
                for (int k = 0; k < this.Cards.CountKind; k++)
                {
                    // Once a match is found, isFound stays true for the rest of this page, so the
                    // page holding it is returned.
                    isFound = (isFound || (this.Cards.FindWithIndex(k).CardId == filteringIDList[idIndex]));
                }
            }
            if (isFound || isEnd)
            {
                break;
            }
            pageIndex++;
        }
        if (isFound)
        {
            return pageIndex;
        }
        return 0;
    }

    /// <summary>
    /// Builds the query from the tab (Own 0 on the craft tab, 1 on the list tab) and the search
    /// word, then merges the filter dialog's settings. The cached list is reused when the
    /// parameters compare equal and ignoreCache is false.
    /// </summary>
    private List<int> GetFilteringIDList(bool ignoreCache = false)
    {
        UIBase_CardManager.FilterParameter filterParameter = new UIBase_CardManager.FilterParameter();
        filterParameter.Craftable = 1;
        filterParameter.Own = (this.IsCraft ? 0 : 1);
        filterParameter.Word = this._searchInput.value;
        // Keeps _lastFilterWord and the cancel button in step with whatever word the query uses.
        this.SetSearchKeyword(filterParameter.Word);
        filterParameter = this._filter.GetFilterParameter(filterParameter);
        if (this._filteringIdList != null && !ignoreCache && filterParameter == this._lastFilterParam)
        {
            return this._filteringIdList;
        }
        this._lastFilterParam = filterParameter;
        this._filteringIdList = UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(filterParameter, this._formatBehavior, null, false, this.IsCraft).ToList<int>();
        return this._filteringIdList;
    }

    private void OnCreateSleeve()
    {
        this.PageLabel.text = Data.SystemText.Get("Card_0053", new string[]
        {
            (this.PageIndex + 1).ToString(),
            (this.MaxPageIndex + 1).ToString()
        });
        bool hasNextPage = this.PageIndex + 1 <= this.MaxPageIndex;
        bool hasPrevPage = this.PageIndex - 1 >= 0;
        this.BtnNextPage.gameObject.SetActive(hasNextPage);
        this.BtnPrevPage.gameObject.SetActive(hasPrevPage);
        this.BtnNextPageGrayout.gameObject.SetActive(!hasNextPage);
        this.BtnPrevPageGrayout.gameObject.SetActive(!hasPrevPage);
        this.NoCardLabel.gameObject.SetActive(this.Cards.CountKind <= 0);
        // Repositions without snapping so the grid can animate. The slide-in starts only when this
        // load came from a page turn.
        this.RepositionAllList(false);
        if (this.m_SlideType != CardAllListUI.SlideType.NONE)
        {
            base.StartCoroutine(this.CardAreaMoveIn(null));
        }
    }

    /// <summary>
    /// Final step of every LoadCards. Clearing IsLoading and the slide here is what lets NextPage,
    /// PreviousPage and the search run again.
    /// </summary>
    private void OnCreateCard()
    {
        this.UpdateCardNum();
        this.RepositionAllList(true);
        this.IsLoading = false;
        this.m_SlideType = CardAllListUI.SlideType.NONE;
    }

    /// <summary>
    /// Each card gets a collider sized to its texture, with depth 1, so it receives clicks and
    /// drags. A click opens the detail view and records the card's ID for neighbour lookups.
    /// </summary>
    private void OnCreateEachCard(CardObject card)
    {
        BoxCollider boxCollider = card.CardObj.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = card.CardObj.AddComponent<BoxCollider>();
        }
        Vector3 v = card.CardObj.GetComponent<CardListTemplate>()._cardTexture.localSize;
        v.z = 1f;
        boxCollider.size = v;
        this.SetObjectAsFlicker(card.CardObj);
        UIEventListener.Get(card.CardObj).onClick = delegate (GameObject g)
        {
            this.CardDetail.OnPushCardDetailOn(g);
            this._detailCardId = card.CardId;
            this.UpdateCardDetailArrowButton();
        };
        card.ResetMaterial();
        this.UpdateCardNum(card);
    }

    /// <summary>
    /// Hides the left arrow at the head of the filtered list and the right arrow at its tail, so
    /// flicking cannot go past either end.
    /// </summary>
    private void UpdateCardDetailArrowButton()
    {
        if (this.IsHeadDetailCard(this._detailCardId))
        {
            this.CardDetail.LeftButtonVisible = false;
        }
        else
        {
            this.CardDetail.LeftButtonVisible = true;
        }
        if (this.IsTailDetailCard(this._detailCardId))
        {
            this.CardDetail.RightButtonVisible = false;
            return;
        }
        this.CardDetail.RightButtonVisible = true;
    }

    /// <summary>
    /// Ignored while a load is running, and also when the word equals the last applied one.
    /// SetSearchKeyword records the word before SwitchFilter so GetFilteringIDList sees it.
    /// </summary>
    private void SearchApply(string word)
    {
        if (this.isLoading)
        {
            return;
        }
        if (word == this._lastFilterWord)
        {
            return;
        }
        this.SetSearchKeyword(word);
        this.SwitchFilter();
    }

    /// <summary>
    /// Syncs the stored word, the cancel button's visibility (shown only for a non-empty word) and
    /// the input text. An unchanged word does nothing.
    /// </summary>
    private void SetSearchKeyword(string word)
    {
        if (word == this._lastFilterWord)
        {
            return;
        }
        this._lastFilterWord = word;
        this._searchCancelButton.gameObject.SetActive(word.Length > 0);
        this._searchInput.value = word;
    }

    /// <summary>
    /// After a premium conversion the detail view follows the foil card. If the new ID is the first
    /// card of the next page, the grid moves there so the card is loaded; the reload also clears
    /// any pending reload.
    /// </summary>
    private void OnConvertedPremiumCard(CardParameter cardData)
    {
        this._detailCardId = cardData.FoilCardId;
        this.UpdateCardIdList(this.PageIndex);
        if (this.IsChangePage(this._detailCardId, false))
        {
            this.PageIndex++;
        }
        this.LoadCards(this.PageIndex, null, false);
        this.IsReloadCards = false;
    }

    public const string FORMAT_ICON_ROTATION_M = "icon_rotation_m";

    public const string FORMAT_ICON_UNLIMITED_M = "icon_unlimited_m";

    private const int TOP_BAR_WIDTH = 294;

    /// <summary>
    /// Seconds a page button must be held, counted from the press and including loading time,
    /// before the first automatic repeat.
    /// </summary>
    private const float PUSH_WAIT_TIME = 0.15f;

    [SerializeField]
    private CardSelectListUI_Positioning AllCardGrid;

    [SerializeField]
    private UIButton BtnNextPage;

    [SerializeField]
    private UIButton BtnPrevPage;

    [SerializeField]
    private GameObject BtnNextPageGrayout;

    [SerializeField]
    private GameObject BtnPrevPageGrayout;

    [SerializeField]
    private UILabel PageLabel;

    [SerializeField]
    private UILabel CardCountLabel;

    [SerializeField]
    private UILabel RedEtherLabel;

    [SerializeField]
    private UILabel NoCardLabel;

    /// <summary>
    /// Owns the card objects of the current page. It is created in WaitForSetup and destroyed in
    /// onClose, so it is null before setup finishes.
    /// </summary>
    private CachingCardBundle Cards;

    [SerializeField]
    private SelectDestructModeView _prefabSelectDestructDialog;

    /// <summary>
    /// IDs of new cards that have appeared on a page, cleared of their new flag in onClose.
    /// </summary>
    private List<int> _listNewCardDisplayedIds = new List<int>();

    [SerializeField]
    private CardDetailUI CardDetailPrefab;

    private CardDetailUI CardDetail;

    [SerializeField]
    private GameObject CardSortingButton;

    [SerializeField]
    private GameObject _hideFilter;

    [SerializeField]
    private FilterController _prefabFilter;

    private FilterController _filter;

    [SerializeField]
    private UILabel[] LabelsSell;

    [SerializeField]
    private UILabel[] LabelsValueSell;

    [SerializeField]
    private UIButton BtnCardList;

    [SerializeField]
    private UIButton BtnCardCraft;

    [SerializeField]
    private GameObject BtnSellAll;

    [SerializeField]
    private GameObject SellAll;

    [SerializeField]
    private GameObject _sellSurplusCardResultDialog;

    [SerializeField]
    private UILabel _sellSurplusDialogLabel;

    [SerializeField]
    private UILabel _sellSurpluseItemName;

    [SerializeField]
    private NguiObjs[] _sellSurpluseClassLabel;

    [SerializeField]
    private UILabel _sellSurpluseBeforeCount;

    [SerializeField]
    private UILabel _sellSurpluseAfterCount;

    [SerializeField]
    private UIInputWizard _searchInput;

    [SerializeField]
    private UIButton _searchCancelButton;

    [SerializeField]
    private NguiObjs[] SellAllDialogObjs;

    [SerializeField]
    private GameObject CardBg;

    [SerializeField]
    private UITexture SleeveOriginal;

    private List<GameObject> AllCardObjList;

    private IDictionary<int, NguiObjs> AllCardObjDict;

    private string _lastFilterWord = string.Empty;

    /// <summary>
    /// Cached result of GetFilteringIDList, kept in the card manager's sort order. Neighbour
    /// lookups and page-edge checks index into it directly.
    /// </summary>
    private List<int> _filteringIdList;

    private UIBase_CardManager.FilterParameter _lastFilterParam;

    private int PageIndex;

    private int _detailCardId;

    private int CardDetailLayer;

    private bool isFirstLoad = true;

    /// <summary>
    /// True from onOpen until WaitForSetup ends. While it is set, the IsLoading setter keeps the
    /// loading flag false.
    /// </summary>
    private bool isSetup = true;

    /// <summary>
    /// Cards per grid page. Page n covers filtered indexes n*16 to n*16+15.
    /// </summary>
    private const int CardNumPerPage = 16;

    /// <summary>
    /// Index of the last page. The starting value is replaced by UpdateCardIdList during setup.
    /// </summary>
    private int MaxPageIndex = 1;

    private bool isLoading;

    /// <summary>
    /// Passed to the loading overlay when it is created, deciding whether taps pass through while a
    /// page loads.
    /// </summary>
    private bool isAbleTapWhenLoading = true;

    /// <summary>
    /// Card ID as text mapped to "sellCount,ownedCount" for each card that bulk selling would sell.
    /// It is rebuilt by updateDestructDict.
    /// </summary>
    private IDictionary<string, string> DestructDict;

    /// <summary>
    /// Live surplus totals, and below it the copy taken when the sell dialog opened, used for the
    /// result dialog.
    /// </summary>
    private CardAllListUI.SurplusList surplusList = new CardAllListUI.SurplusList();

    private CardAllListUI.SurplusList surplusListSave = new CardAllListUI.SurplusList();

    private int _redCountBeforeSurplusSell;

    private const float CARD_SCALE_FACTOR = 0.6f;

    /// <summary>
    /// Minimum horizontal drag distance that counts as a flick, both for paging the grid and for
    /// stepping through the detail view.
    /// </summary>
    public const float FLICK_MARGIN = 70f;

    private const float PAGE_MOVE_TIME = 0.5f;

    private static readonly Vector3 GridPosOn = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Far enough to the side that a page parked at this offset is off screen during a slide.
    /// </summary>
    private static readonly Vector3 GridPosOffRight = new Vector3(1500f, 0f, 0f);

    private static readonly Vector3 GridPosOffLeft = new Vector3(-1500f, 0f, 0f);

    /// <summary>
    /// Direction of the page turn in progress. NONE means no turn is running, which the drag
    /// handlers and PagingContinuity check; onOpen resets it to NONE.
    /// </summary>
    private CardAllListUI.SlideType m_SlideType = CardAllListUI.SlideType.PREVIOUS;

    private int characterIconLoad;

    private bool buildDone;

    private List<string> resourcePathList;

    /// <summary>
    /// Page turns started by the current press. Only the first repeat waits for PUSH_WAIT_TIME.
    /// </summary>
    private int _pushContinueCount;

    private float _pushTimer;

    private const int RARITY_COUNT = 4;

    private IFormatBehavior _formatBehavior = FormatBehaviorManager.GetDefaultBehaviour(Format.Max);

    /// <summary>
    /// Copies of each card that bulk selling keeps; anything above this is sold.
    /// </summary>
    private const int SELL_ALL_CARD_LIMIT = 3;

    private bool IsCraft;

    private bool _liquefyAllCard;

    private bool _changeCardFavoriteState;

    [NonSerialized]
    public bool StartWithCraftTab;

    /// <summary>
    /// Per-rarity totals of surplus copies and the red ether they would give, indexed by rarity − 1
    /// across four rarities.
    /// </summary>
    private class SurplusList
    {
        public void Clear()
        {
            for (int i = 0; i < RARITY_COUNT; i++)
            {
                this._cardCount[i] = 0L;
                this._redEtherCount[i] = 0L;
            }
        }

        /// <summary>
        /// Copies element by element into this instance's own arrays, so the saved copy does not
        /// change when the source is cleared and refilled later.
        /// </summary>
        public void CopyFrom(CardAllListUI.SurplusList src)
        {
            for (int i = 0; i < RARITY_COUNT; i++)
            {
                this._cardCount[i] = src._cardCount[i];
                this._redEtherCount[i] = src._redEtherCount[i];
            }
        }

        public long[] _cardCount = new long[RARITY_COUNT];

        public long[] _redEtherCount = new long[RARITY_COUNT];
    }

    /// <summary>
    /// Page-turn direction. NEXT slides the grid out to the left and in from the right; PREVIOUS
    /// does the reverse.
    /// </summary>
    private enum SlideType
    {
        NONE,
        NEXT,
        PREVIOUS
    }
}
