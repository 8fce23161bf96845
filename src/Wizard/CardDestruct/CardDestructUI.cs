/*
 * Runs a screen where the player moves owned cards into a selection area and destroys them,
 * showing the red ether total they would reach. CardDestructUI builds the top bar, the card bundle
 * and a detail view in onFirstStart. onOpen then starts a coroutine that waits for the bundle to
 * finish loading, loads the sleeve texture and effect assets, and only then reports the view scene
 * as ready. Inserts and removes through this UI refresh the predicted ether label and the destruct
 * button. The bundle controller caps how many distinct cards can be selected and drops favorites
 * and non-destructible cards from the list. After destruction it invalidates its id cache before
 * the UI refetches paging cards.
 */
namespace Wizard.CardDestruct
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    public class CardDestructUI : Wizard.DeckCardEdit.CardSelectListUIBase
    {
        public CardDestructUI() {}
        private const int TOP_BAR_WIDTH = 294;
        public const int DESTRUCT_CARD_KIND_NUM_MAX = 40;
        /// <summary>
        /// Panel depth given to the confirmation dialog in ShowDestructCardConfirmView.
        /// </summary>
        private const int DEPTH_CONFIRM_DIALOG = 100;
        [UnityEngine.SerializeField] private Wizard.CardDestruct.DestructCardConfirmView _prefabDestructCardConfirm;
        [UnityEngine.SerializeField] private CardMake _cardMake;
        [UnityEngine.SerializeField] private UIButton _destructButton;
        [UnityEngine.SerializeField] private UILabel _labelGetRedetherNum;
        [UnityEngine.SerializeField] private Wizard.CardDestruct.CardDetailUI _cardDetailPrefab;
        /// <summary>
        /// Typed view of the base class's _cardBundle; the explicit cast throws
        /// InvalidCastException if _cardBundle holds a non-null controller of another type. It is
        /// assigned in onFirstStart.
        /// </summary>
        private Wizard.CardDestruct.CardDestruct_CardBundleController SelectionAreaCardBundle
        {
            get { return (Wizard.CardDestruct.CardDestruct_CardBundleController)_cardBundle; }
            set { _cardBundle = value; }
        }
        /// <summary>
        /// Instance created from _cardDetailPrefab in onFirstStart and handed to the confirmation
        /// view, so both share one detail display.
        /// </summary>
        private Wizard.CardDestruct.CardDetailUI _cardDetail;
        /// <summary>
        /// Default behaviour for Format.Max; it supplies the card master id for ether lookups and
        /// the filter setup. It must be assigned before onOpen runs.
        /// </summary>
        private IFormatBehavior _formatBehavior;
        /// <summary>
        /// Returning false turns off the base class's swipe shortcut that adds matching basic cards
        /// automatically.
        /// </summary>
        public override bool IsEnableSwipeAutoSameBasicCardAdd()
        {
            return false;
        }

        public override void onFirstStart()
        {
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 4;
            param.IsCutCardMotion = true;
            string text = Data.SystemText.Get("Card_0167");
            UIManager.GetInstance().CreateTopBar(base.gameObject, text, UIManager.ViewScene.CardAllList, false, null, false).SetTitleLabelWidth(TOP_BAR_WIDTH);
            // Must be false before the bundle controller is constructed, which receives this
            // value.
            _isSelectableSpotCard = false;
            _formatBehavior = FormatBehaviorManager.GetDefaultBehaviour(global::Wizard.Format.Max);
            InitializeBase(global::Wizard.Format.Max, null);
            // The three literal flags fill isIncludingSpotCard, isSelectableSpotCard's neighbour
            // isHideZeroSpotCardNum, and the including flag, so spot cards are listed but their
            // selectability follows _isSelectableSpotCard.
            SelectionAreaCardBundle = new global::Wizard.CardDestruct.CardDestruct_CardBundleController(_parentSelectionObj, this.m_parentPagingObj, this.m_sleeveOriginal, this.m_cardInfoOriginal, _formatBehavior, true, _isSelectableSpotCard, true);
            // The detail view is parented under this object with identity position and scale, then
            // kept inactive until a card is inspected.
            _cardDetail = UnityEngine.Object.Instantiate<global::Wizard.CardDestruct.CardDetailUI>(_cardDetailPrefab);
            _cardDetail.transform.parent = base.transform;
            _cardDetail.transform.localPosition = UnityEngine.Vector3.zero;
            _cardDetail.transform.localScale = UnityEngine.Vector3.one;
            _cardDetail.gameObject.SetActive(false);
            // Uses the prefab's layer so the instance renders on the same layer the prefab was
            // authored for.
            _cardDetail.Initialize(_cardDetailPrefab.gameObject.layer, CardMaster.CardMasterId.Default, null);
            _cardDetail.IsShowFlavorTextButton = true;
            _cardDetail.IsShowVoiceButton = true;
            _cardDetail.IsShowEvolutionButton = true;
            _cardDetail.IsOwnCardNum = true;
            _cardDetail.IsShowCraftButtons = false;
            _stateCardDrag.IsDraggableMaintenance = true;
            _enableSelectSameKindCardNum = false;
            // Called last so the base class starts with every field above already configured.
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            UIDrawCall.ReleaseInactive();
            base.onOpen();
            UpdateAfterRedetherNum();
            UIManager.GetInstance().UpdateFooterMenuTexture(UIManager.ViewScene.CardDestruct);
            // Both filters are initialised here, before the coroutine reads _pagingFilter one
            // frame later.
            _selectCardFilter.InitializeForCardDestruct(_formatBehavior, null);
            _pagingFilter.InitializeForCardDestruct(_formatBehavior, null);
            StartCoroutine(Setup_Coroutine());
        }

        IEnumerator Setup_Coroutine()
        {
            bool isEffectSetupEnd = false;
            IsSetup = true;
            // Waits one frame before building the bundle, so the setup above is not done in the
            // same frame as onOpen.
            yield return null;
            SelectionAreaCardBundle.FilterParameter = _pagingFilter.GetFilterParameter(new global::UIBase_CardManager.FilterParameter());
            SelectionAreaCardBundle.Setup(_formatBehavior);
            // IsReady becomes true only in the controller's one-shot OnCreatePagingCard handler,
            // after the first paging cards exist.
            while (!_cardBundle.IsReady)
            {
                yield return null;
            }
            // The id is turned into a string because the asset path lookups take string keys.
            string sleeveId = 3000011.ToString();
            // The sleeve texture and the effect assets go into one list so that a single group
            // load covers them all.
            _resourcePathList = new List<string> { Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId, Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false) };
            _resourcePathList.AddRange(GetEffectAssetPathList());
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_resourcePathList, null, true));
            // Runs after the group load completes, so the texture is fetched from assets already
            // loaded and set on the sleeve template used for card objects.
            m_sleeveOriginal.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId, Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, true), true, false);
            isEffectSetupEnd = false;
            // SetupEffect reports completion through this callback; the loop below polls the flag
            // once per frame.
            SetupEffect(() => isEffectSetupEnd = true);
            while (!isEffectSetupEnd)
            {
                yield return null;
            }
            _redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();
            global::UIManager.GetInstance().CheckFirstTips(global::FirstTips.TipsType.CardDestruct, null, 0);
            UpdateDestructBtn();
            SetupState();
            SetupSimpleDetail();
            HideDetail();
            // Signalled last so the scene fades in only after data, effects, state and detail are
            // all prepared.
            global::UIManager.GetInstance().OnReadyViewScene(true, OnFinishFadeIn, null);
        }

        public void OnBtnPushSelectCardFilter()
        {
            ShowFilterMenu(_selectCardFilter, Data.SystemText.Get("Card_0172"));
        }

        public void OnBtnPushOwnFilter()
        {
            ShowFilterMenu(_pagingFilter, Data.SystemText.Get("Card_0021"));
        }

        public void OnBtnPushDestruct()
        {
            // Presses are ignored until the slide transition has ended.
            if (!IsSlideEnd)
            {
                return;
            }
            // The detail view is closed first so it does not stay open under the confirmation
            // dialog.
            HideDetail();
            ShowDestructCardConfirmView();
            GameMgr.GetIns().GetSoundMgr().PlaySe(global::Se.TYPE.SYS_COMMON_BUTTON, false);
        }

        public override int InsertToSelectionArea(global::Wizard.DeckCardEdit.CardObject card)
        {
            // The base result is passed through unchanged; only the displays are refreshed
            // afterwards.
            int cardNum = base.InsertToSelectionArea(card);
            UpdateAfterRedetherNum();
            UpdateDestructBtn();
            return cardNum;
        }

        public override int RemoveFromSelectionArea(global::Wizard.DeckCardEdit.CardObject card)
        {
            int cardNum = base.RemoveFromSelectionArea(card);
            UpdateAfterRedetherNum();
            UpdateDestructBtn();
            return cardNum;
        }

        protected override void AccordCardInfo()
        {
            base.AccordCardInfo();
            UpdateDestructBtn();
            UpdateAfterRedetherNum();
            _redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();
        }

        /// <summary>
        /// Sums GetRedEther times copy count for each card id in the selection. Example: two copies
        /// worth 50 and one worth 200 give 300; with 1000 ether owned the label shows 1300. A total
        /// of 0, from an empty selection or only zero-value cards, hides the label.
        /// </summary>
        private void UpdateAfterRedetherNum()
        {
            Dictionary<int, int> dictCardIdNum = _cardBundle.SelectionAreaList.DictCardIdNum;
            int totalRedEther = 0;
            foreach (KeyValuePair<int, int> keyValuePair in dictCardIdNum)
            {
                int cardId = keyValuePair.Key;
                int cardCount = keyValuePair.Value;
                totalRedEther += CardMaster.GetInstance(_formatBehavior.CardMasterId).GetCardParameterFromId(cardId).GetRedEther * cardCount;
            }
            if (totalRedEther > 0)
            {
                _labelGetRedetherNum.gameObject.SetActive(true);
                _labelGetRedetherNum.text = (totalRedEther + PlayerStaticData.UserRedEtherCount).ToString();
                return;
            }
            _labelGetRedetherNum.gameObject.SetActive(false);
        }
        private void UpdateDestructBtn()
        {
            // The button is greyed whenever the selection holds no cards.
            global::UIManager.SetObjectToGrey(_destructButton.gameObject, _cardBundle.SelectionAreaList.CountSum <= 0, default, null);
        }

        /// <summary>
        /// A non-empty selection blocks leaving: the dialog is shown and false is returned, and
        /// backupExec runs only if the player presses the first button.
        /// </summary>
        public override bool IsGetOutOfScene(Action backupExec)
        {
            if (_cardBundle.SelectionAreaList.CountSum > 0)
            {
                AskForDestruct(backupExec);
                return false;
            }
            return base.IsGetOutOfScene(backupExec);
        }

        private void AskForDestruct(Action onCloseDialog)
        {
            SystemText systemText = Data.SystemText;
            global::DialogBase dialogBase = global::UIManager.GetInstance().CreateDialogClose(false, false);
            dialogBase.SetTitleLabel(systemText.Get("Dia_DestructMode_001_Title"));
            dialogBase.SetText(systemText.Get("Dia_DestructMode_001_Body"), false);
            dialogBase.SetButtonLayout(global::DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialogBase.SetButtonText(systemText.Get("Dia_DestructMode_001_Button1"),
                                     systemText.Get("Dia_DestructMode_001_Button2"),
                                     null);
            dialogBase.onPushButton1 = onCloseDialog;
            // The second button only closes the dialog, which keeps the player on this screen.
            dialogBase.onPushButton2 = dialogBase.Close;
        }

        private void ShowDestructCardConfirmView()
        {
            global::DialogBase dialogBase = global::UIManager.GetInstance().CreateDialogClose(false, false);
            // The dialog and its backdrop both go on the Detail layer and a raised panel depth so
            // they draw above the card views.
            dialogBase.gameObject.layer = LayerMask.NameToLayer("Detail");
            dialogBase.SetBackViewLayer(LayerMask.NameToLayer("Detail"));
            dialogBase.SetSize(global::DialogBase.Size.XL);
            dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_DestructMode_002_Title"));
            dialogBase.SetPanelDepth(DEPTH_CONFIRM_DIALOG, false);
            dialogBase.OpenSe = global::Se.TYPE.NONE;
            dialogBase.SetButtonLayout(global::DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialogBase.SetButtonText(Data.SystemText.Get("Dia_DestructMode_002_Button"), null, null);
            global::Wizard.CardDestruct.DestructCardConfirmView destructCardConfirmView = UnityEngine.Object.Instantiate<global::Wizard.CardDestruct.DestructCardConfirmView>(_prefabDestructCardConfirm);
            dialogBase.SetObj(destructCardConfirmView.gameObject);
            global::UIManager.GetInstance().AttachAtlas(destructCardConfirmView.gameObject, true);
            // Set before Init so that the flag is already true even if Init calls the completion
            // delegate before returning; the delegate clears it.
            IsLoading = true;
            destructCardConfirmView.Init(_cardMake, _cardBundle.SelectionAreaList.DictCardIdNum, _cardDetail,
                dialogBase, delegate ()
                {
                    IsLoading = false;
                },
                OnDestructCard, _formatBehavior);
        }

        private void OnDestructCard()
        {
            global::DialogBase dialogBase = global::UIManager.GetInstance().CreateDialogClose(false, false);
            SystemText systemText = Data.SystemText;
            dialogBase.SetTitleLabel(systemText.Get("Dia_DestructMode_003_Title"));
            dialogBase.SetText(systemText.Get("Dia_DestructMode_003_Body"), false);
            dialogBase.SetButtonLayout(global::DialogBase.ButtonLayout.OkBtn);
            // The owned-ether label is updated from PlayerStaticData before the selection is
            // cleared.
            _redetherNum.text = PlayerStaticData.UserRedEtherCount.ToString();
            this.SelectionAreaList.DestroyAll();
            // Cache invalidation must come before FetchPagingCard so the refetch works from a
            // rebuilt id list rather than the one taken before destruction.
            SelectionAreaCardBundle.OnDestructSelectCard();
            AccordCardInfo();
            this._stateEdit.ResetScroll();
            this.FetchPagingCard();
        }
    }
}
namespace Wizard.CardDestruct
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    public class CardDestruct_CardBundleController : Wizard.DeckCardEdit.CardBundleControllerBase
    {
        /// <summary>
        /// Limit on distinct card ids in the selection, enforced in InsertToSelectionArea and shown
        /// in its dialog text.
        /// </summary>
        private int DESTRUCT_CARD_KIND_NUM_MAX => 40;
        public CardDestruct_CardBundleController(Transform parentDeck, Transform parentPage, UITexture sleeveOriginal, GameObject cardInfoOriginal, IFormatBehavior formatBehavior, bool isIncludingSpotCard, bool isSelectableSpotCard, bool isHideZeroSpotCardNum) : base(parentDeck, parentPage, sleeveOriginal, cardInfoOriginal, formatBehavior, isIncludingSpotCard, isSelectableSpotCard, isHideZeroSpotCardNum, false) {}
        public void Setup(IFormatBehavior formatBehavior)
        {
            IsReady = false;
            CurrentPage = 0;
            MaxPage = 0;
            // These settings fix the list to owned cards that pass the craftable filter, whatever
            // filter state the controller had before.
            _filter.Own = CardFilters.Own.Possess;
            _filter.Craftable = CardFilters.Craftable.IsCraftable;
            // Only the first 32 filtered ids are preloaded; the card objects created for them are
            // hidden straight away.
            List<int> loadPagingCardInitialIdList = GetFilteringIDList(formatBehavior).Take(32).ToList<int>();
            PagingList.Load(loadPagingCardInitialIdList, false, delegate (List<UIBase_CardManager.CardObjData> created)
            {
                created.ForEach(delegate (global::UIBase_CardManager.CardObjData entry){
                    entry.CardObj.SetActive(false);
            });
                // Declared as null first so the delegate can refer to itself and unsubscribe,
                // which makes it run once.
                Action Setup = null;
                Setup = delegate () {
                    OnCreatePagingCard -= Setup;
                    SelectionAreaList.ApplyFilter(new global::UIBase_CardManager.FilterParameter());
                    IsReady = true;
                };
                // Subscribed before LoadPagingCard so the handler is in place even if the event is
                // raised during that call.
                OnCreatePagingCard += Setup;
                LoadPagingCard(0, true);
            });
        }

        public override int InsertToSelectionArea(Wizard.DeckCardEdit.CardObject card)
        {
            if (card == null)
            {
                return -1;
            }
            // Only a new id is blocked once 40 distinct ids are selected; another copy of an id
            // already present still passes. CountKindNoFilter also counts ids hidden by the
            // current filter. Example: with 40 ids selected, a 41st id shows the dialog and
            // returns -1.
            if (SelectionAreaList.CountKindNoFilter >= this.DESTRUCT_CARD_KIND_NUM_MAX && SelectionAreaList.FindWithCardId(card.CardId) == null)
            {
                SystemText systemText = Data.SystemText;
                global::DialogBase dialogBase = global::UIManager.GetInstance().CreateDialogClose(false, false);
                dialogBase.SetTitleLabel(systemText.Get("Dia_DestructMode_004_Title"));
                dialogBase.SetText(systemText.Get("Dia_DestructMode_004_Body", new string[]
                {
                    DESTRUCT_CARD_KIND_NUM_MAX.ToString()
                }), false);
                dialogBase.SetButtonLayout(global::DialogBase.ButtonLayout.OkBtn);
                return -1;
            }
            return base.InsertToSelectionArea(card);
        }

        public void OnDestructSelectCard()
        {
            InvalidateFilteredIdListCache();
        }
        protected override List<int> GetFilteringIDList(IFormatBehavior formatBehavior)
        {
            // Starts from the base list and drops ids whose card parameter has IsNotCraftDestruct,
            // along with ids in the favorite list.
            return base.GetFilteringIDList(formatBehavior).FindAll(delegate (int id)
            {
                bool isFavorite = GameMgr.GetIns().GetDataMgr().FavoriteCardList.Contains(id);
                return !CardMaster.GetInstance(formatBehavior.CardMasterId).GetCardParameterFromId(id).IsNotCraftDestruct && !isFavorite;
            });
        }
        
        /// <summary>
        /// Passes the owned count, the selected count, the maintenance flag and a spot-only flag to
        /// the card. The spot-only flag is true only when none are owned but a spot card exists for
        /// the id.
        /// </summary>
        protected override void UpdateCardInfo(global::Wizard.DeckCardEdit.CardObject card)
        {
            int possessionCardNum = global::GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(card.CardId, false);
            int selectionCardNum = this.CountCardNumInSelectionArea(card.CardId, true);
            global::DataMgr dataMgr = global::GameMgr.GetIns().GetDataMgr();
            bool isMaintenanceCard = dataMgr.IsMaintenanceCard(card.CardId);
            bool isSpotCardOnly = possessionCardNum == 0 && dataMgr.SpotCardData.ExistsSpotCard(card.CardId);
            card.UpdateCardInfoDestruct(this._cardInfoOriginal, possessionCardNum, selectionCardNum, isMaintenanceCard, isSpotCardOnly);
        }
    }
}
