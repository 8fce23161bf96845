/*
 * Shows a dialog where the player browses skin cards per class tab, and either picks which ones to
 * include or, in acquire mode, triggers acquisition of one card. Initialize stores the inputs,
 * sets up the dialog and a hidden card detail view, then applies either the acquire layout or the
 * selection state with the exclude button. After that it loads the profile atlas and only then
 * builds the class tabs. Choosing a tab calls ShowCardList, which loads that class's card objects
 * and builds the scroll view; each plate is filled by InitializePlate. Selection lives in
 * _selectCardStateDict keyed by card id. Plates share it, the OK button returns it, and every
 * change re-evaluates the OK and exclude buttons. OnDestroy releases the atlas and the card
 * assets.
 */
using Cute;
using static Cute.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard.UI.Common;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public partial class SelectSkinCardDialog : MonoBehaviour
    {
        /// <summary>
        /// Passed to the dialog panel in InitDialog.
        /// </summary>
        private const int DIALOG_DEPTH = 900;
        private const int DIALOG_SORTING_ORDER = 37;

        /// <summary>
        /// Applied to every card object in InitCardObject: depth is added, the card is scaled to
        /// 0.36, and a click collider is added at 0.9 of the frame.
        /// </summary>
        private const int CARD_OBJECT_DEPTH = 20;
        private const float CARD_OBJECT_SCALE = 0.36f;
        private const float CARD_OBJECT_COLLIDER_SCALE = 0.9f;

        [SerializeField]
        private SimpleScrollViewUI _cardListScrollView = null;

        [SerializeField]
        private TabList _tabListClass = null;

        [SerializeField]
        private UISprite _spriteClassTab = null;

        /// <summary>
        /// Set by LoadProfileAtlas and assigned to the class tab sprite in InitClassTab, so tabs
        /// can only be built after loading.
        /// </summary>
        private UIAtlas _atlasProfile = null;

        /// <summary>
        /// Asset paths loaded for the atlas, released in UnloadResources.
        /// </summary>
        private readonly List<string> _loadedResourceList = new List<string>();
        /// <summary>
        /// Card asset paths taken over from ResourcesManager after each card load, released in
        /// UnloadCardObject.
        /// </summary>
        private readonly List<string> _loadedCardResourceList = new List<string>();

        /// <summary>
        /// Card objects for the displayed class. Index i matches card i in that class's list, which
        /// InitializePlate and the detail navigation both rely on.
        /// </summary>
        private List<UIBase_CardManager.CardObjData> _cardObjectList;

        [SerializeField]
        private GameObject _cardObjectRoot = null;

        [SerializeField]
        private GameObject _cardDetailRoot = null;
        private CardDetailUI _cardDetail = null;
        /// <summary>
        /// Index into _cardObjectList of the card currently shown in the detail view.
        /// </summary>
        private int _cardDetailIndex = 0;

        [SerializeField]
        private UIButton _btnExclude = null;

        /// <summary>
        /// MAX means no class has been shown yet, so the first tab press always loads a list.
        /// </summary>
        CardBasePrm.ClanType _displayClassType = CardBasePrm.ClanType.MAX;
        /// <summary>
        /// Looked up by every ClanType from MIN up to MAX, exclusive. A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> _selectSkinCardListInClassDic =
            new Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>>();

        private DialogBase _dialog = null;
        /// <summary>
        /// Maps card id to selected. It is built only outside acquire mode and stays null in
        /// acquire mode.
        /// </summary>
        private Dictionary<int, bool> _selectCardStateDict = null;

        private bool _isAcquireSkinCardPack = false;
        /// <summary>
        /// Caller callback that receives the card id and the owned flag when a plate's acquire
        /// button is pressed.
        /// </summary>
        private Action<int, bool> _onClickAcquireButton = null;
        // スキン入手ガチャ用設定
        private const int TAB_POS_Y_BY_ACQUIRE_SKIN_CARD_PACK = -255;

        /// <summary>
        /// ダイアログ作成
        /// </summary>
        /// <param name="selectSkinCardListInClassDic"></param>
        /// <param name="onClickOk"></param>
        /// <param name="isDefaultExclude">true : 所持済みのものを外す</param>
        public static void Create(
            Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> selectSkinCardListInClassDic,
            Action<Dictionary<int, bool>> onClickOk,
            bool isDefaultExclude,
            bool isAcquireSkinCardPack,
            Action<int, bool> onClickAcquireButton)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            GameObject dialogObj = Instantiate(Resources.Load("UI/layoutParts/Dialog/SelectSkinCardDialog")) as GameObject;
            dialogObj.GetComponent<SelectSkinCardDialog>().Initialize(
                dialog, selectSkinCardListInClassDic, onClickOk, isDefaultExclude, isAcquireSkinCardPack, onClickAcquireButton);
        }

        public void Initialize(
            DialogBase dialog,
            Dictionary<CardBasePrm.ClanType, List<SelectSkinCardInfo>> selectSkinCardListInClassDic,
            Action<Dictionary<int, bool>> onClickOk,
            bool isDefaultExclude,
            bool isAcquireSkinCardPack,
            Action<int, bool> onClickAcquireButton)
        {
            _dialog = dialog;
            _selectSkinCardListInClassDic = selectSkinCardListInClassDic;
            // Must be assigned before InitDialog, which chooses the title and buttons from this
            // flag.
            _isAcquireSkinCardPack = isAcquireSkinCardPack;
            _onClickAcquireButton = onClickAcquireButton;
            InitDialog(onClickOk);

            // The detail view must exist before any card can be clicked or dragged.
            InitCardDetail();
            if (_isAcquireSkinCardPack)
            {
                _btnExclude.gameObject.SetActive(false);
                // Acquire mode hides the exclude button, moves the tab list to y -255 and switches
                // the scroll layout.
                UIUtil.SetPositionY(_tabListClass.transform, TAB_POS_Y_BY_ACQUIRE_SKIN_CARD_PACK);
                _cardListScrollView.SetScrollViewLayoutByAcquireSkinCardPack();
            }
            else
            {
                // Runs after InitDialog, because it greys the dialog's first button, which exists
                // only with the OK layout.
                InitializeSelectSkinCardState(isDefaultExclude);
                _btnExclude.onClick.Add(new EventDelegate(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, false);
                    ExcludeSkinCardAlreadyHave();
                }));
            }

            // Tabs are built in the completion callback, after the profile atlas has been
            // assigned.
            StartCoroutine(LoadInitialResources(() =>
            {
                // タブの初期化はここで行わないとタブの背景が正しく反映されない。
                InitClassTab();
            }));
        }

        private void InitDialog(Action<Dictionary<int, bool>> onClickOk)
        {
            _dialog.SetSize(DialogBase.Size.XL);
            _dialog.SetLayer("MyPage");
            _dialog.SetPanelSortingOrder(DIALOG_SORTING_ORDER);
            _dialog.SetPanelDepth(DIALOG_DEPTH);
            if (_isAcquireSkinCardPack)
            {
                _dialog.SetTitleLabel(Data.SystemText.Get("Shop_0258"));
                // Acquire mode has no dialog buttons; plate acquire buttons report the choice
                // instead.
                _dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
            }
            else
            {
                _dialog.SetTitleLabel(Data.SystemText.Get("Shop_0194"));
                _dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                // Passes the live dictionary, so the caller sees the final toggle state at the
                // moment of the click.
                _dialog.SetButtonDelegate(() => { onClickOk.Call(_selectCardStateDict); });
            }
            _dialog.SetObj(this.gameObject);
        }

        private IEnumerator LoadInitialResources(Action onFinish)
        {
            // The loading indicator stays up for the whole atlas load, and onFinish runs only
            // after it is closed.
            UIManager.GetInstance().createInSceneCenterLoading();
            yield return StartCoroutine(LoadProfileAtlas());
            UIManager.GetInstance().closeInSceneCenterLoading();
            onFinish.Call();
        }

        private IEnumerator LoadProfileAtlas()
        {
            var profileAtlasName = UIManager.GetInstance().
                GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile);
            yield return StartCoroutine(ResourcesManager.LoadAssetAsync(profileAtlasName));
            // The loaded path is recorded so UnloadResources can release it.
            _loadedResourceList.Add(profileAtlasName);

            profileAtlasName = UIManager.GetInstance().
                GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile, null, true);
            // A second path lookup with extra arguments names the object that the UIAtlas
            // component is taken from.
            _atlasProfile = ResourcesManager.LoadObject<GameObject>(profileAtlasName).GetComponent<UIAtlas>();
        }

        private void UnloadResources()
        {
            ResourcesManager.RemoveAssetGroup(_loadedResourceList);
            _loadedResourceList.Clear();
        }

        /// <summary>
        /// Releases the atlas assets, then the card assets and objects, when the dialog is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            UnloadResources();
            UnloadCardObject();
        }

        // ---------------------
        // カードの表示
        // ---------------------
        /// <summary>
        /// カード詳細初期化
        /// </summary>
        private void InitCardDetail()
        {
            // Created under the detail root and kept hidden until a card is clicked.
            _cardDetail = DialogCreator.CreateCardDetailDialog(_cardDetailRoot, "Detail");
            _cardDetail.OnDragCard = CardDetailDragCallback;
            _cardDetail.OnDetailCardUpdate = UpdateCardDetailArrowButtonVisible;
            _cardDetail.gameObject.SetActive(false);
        }

        /// <summary>
        /// カード詳細をドラッグするコールバック
        /// </summary>
        /// <param name="vec"></param>
        private void CardDetailDragCallback(Vector2 vec)
        {
            if (!_cardDetail.IsEnableShowDetail) { return; }
            float ex = vec.x;
            // Horizontal drags shorter than 70 units are ignored. A drag of x=+90 moves to the
            // previous card, and x=-90 moves to the next.
            if (Mathf.Abs(ex) < 70f) { return; }

            int cardObjIndex = _cardDetailIndex + ((ex > 0) ? -1 : 1);// カードを右にドラッグ：値を下げる
            // Navigation stops at either end of the list instead of wrapping around.
            if (cardObjIndex < 0 || _cardObjectList.Count <= cardObjIndex) { return; }

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);

            // Closes the current detail before showing the neighbouring card.
            _cardDetail.CloseDefault(false);
            _cardDetail.ShowCardDetail(_cardObjectList[cardObjIndex].CardObj);
            _cardDetailIndex = cardObjIndex;
            UpdateCardDetailArrowButtonVisible();
        }

        private void UpdateCardDetailArrowButtonVisible()
        {
            // The arrows hide at the ends. With 3 cards, index 0 hides the left arrow and index 2
            // hides the right arrow.
            _cardDetail.LeftButtonVisible = _cardDetailIndex > 0;
            _cardDetail.RightButtonVisible = _cardDetailIndex < (_cardObjectList.Count - 1);
        }

        /// <summary>
        /// カードオブジェクトロード
        /// </summary>
        private IEnumerator LoadCardObject(List<int> cardIdList, Action onFinish)
        {
            // An empty list returns before unloading or loading anything, and onFinish runs at
            // once.
            if(cardIdList.Count == 0)
            {
                onFinish.Call();
                yield break;
            }

            // Releases the previous class's objects and assets before loading the new ones.
            UnloadCardObject();

            UIManager uiMgr = UIManager.GetInstance();
            uiMgr.createInSceneCenterLoading();
            bool isLoaded = false;
            // The completion callback sets the flag, and the loop below checks it once per frame.
            uiMgr.CardLoadSelect(null, cardIdList, this.gameObject.layer, true, () => { isLoaded = true; });
            while (!isLoaded)
            {
                yield return null;
            }

            InitCardObject();

            uiMgr.closeInSceneCenterLoading();
            onFinish.Call();
        }

        private void InitCardObject()
        {
            // Copies and then clears the manager's shared object list, so this dialog owns the
            // objects and later loads start empty.
            var cardObjs = UIManager.GetInstance().getCardList2DObjs();
            _cardObjectList = new List<UIBase_CardManager.CardObjData>(cardObjs);
            cardObjs.Clear();

            // ロード済みカードアトラス情報の移動
            var cardResourceList = ResourcesManager.CardListAssetPathList;
            // Card asset paths are moved the same way, so UnloadCardObject releases exactly what
            // this dialog loaded.
            _loadedCardResourceList.AddRange(new List<string>(cardResourceList));
            cardResourceList.Clear();

            if (_cardObjectList == null) { return; }

            for (int i = 0; i < _cardObjectList.Count; i++)
            {
                GameObject cardObject = _cardObjectList[i].CardObj;
                // Each card object starts inactive.
                cardObject.SetActive(false);

                // カードテクスチャアトラス使用を解除
                UITexture[] uiTextures = cardObject.GetComponentsInChildren<UITexture>();
                foreach (UITexture texture in uiTextures)
                {
                    // Only textures whose name contains "CardTexture" are changed. The material's
                    // main texture is set directly and the material is cleared.
                    if (texture.name.Contains("CardTexture"))
                    {
                        UITexture uiTexture = texture.GetComponent<UITexture>();
                        Material material = uiTexture.material;
                        uiTexture.mainTexture = material.mainTexture;
                        uiTexture.material = null;
                    }
                }

                // Each card is reparented under this dialog's root, so it no longer sits where the
                // loader placed it.
                cardObject.transform.parent = _cardObjectRoot.transform;
                CardListTemplate template = cardObject.GetComponent<CardListTemplate>();
                template.HideNum();

                // カードスキン一覧では[NEW]マークを表示しない
                template._newLabel.gameObject.SetActive(false);

                template.SetId(_cardObjectList[i].ids);
                template.SetScale(CARD_OBJECT_SCALE);
                template.AddDepth(CARD_OBJECT_DEPTH);

                // The copy gives each click handler its own index. Capturing i directly would give
                // every handler the loop's final value.
                int tempIndex = i;// 引数用の一時変数
                // A click records the index first, so drag and arrow navigation start from the
                // clicked card.
                template.AddColliderToFrame(CARD_OBJECT_COLLIDER_SCALE).onClick = (obj) =>
                {
                    _cardDetailIndex = tempIndex;
                    _cardDetail.OnPushCardDetailOn(cardObject);
                };
            }
        }

        private void UnloadCardObject()
        {
            ResourcesManager.RemoveAssetGroup(_loadedCardResourceList);
            _loadedCardResourceList.Clear();

            if (_cardObjectList != null)
            {
                for (var i = 0; i < _cardObjectList.Count; i++)
                {
                    // Destroys each card object, then empties the list. The assets were already
                    // released above.
                    Destroy(_cardObjectList[i].CardObj.gameObject);
                }
                _cardObjectList.Clear();
            }
        }

        // ---------------------
        // クラスタブ
        // ---------------------
        /// <summary>
        /// クラスタブの初期化
        /// </summary>
        private void InitClassTab()
        {
            _spriteClassTab.atlas = _atlasProfile;

            var firstTransableClassIndex = 0;
            // Tabs start at ClanType value 1, so tab index is the value minus 1. Sprite names are
            // padded to two digits, for example value 3 gives "class_tab_03".
            for (int i = 1; i < (int)CardBasePrm.ClanType.MAX; i++)
            {
                CardBasePrm.ClanType classType = (CardBasePrm.ClanType)i;

                var classTabName = string.Format("class_tab_{0}", i.ToString("00"));
                var tabObj = _tabListClass.AddTab(new UIEventListener.VoidDelegate((o) =>
                {
                    // Pressing the tab that is already shown does nothing.
                    if (classType == _displayClassType) { return; }
                    ShowCardList(classType);
                }), classTabName);
                tabObj.name = string.Format("Class_{0}(Clone)", i);

                var tempIndex = (int)classType - 1;
                // スキン未所持カードが存在するならタブを押せるようにする
                if (_selectSkinCardListInClassDic[classType].Count <= 0)
                {
                    _tabListClass.SetTabToGrayByIndex(tempIndex, true);
                    if (firstTransableClassIndex == tempIndex)
                    {
                        firstTransableClassIndex += 1;
                    }
                }
            }
            _tabListClass.Reset();
            // Reset runs before selecting the first non-grey tab.
            _tabListClass.SelectTabByIndex(firstTransableClassIndex, true);
        }

        /// <summary>
        /// 指定タブ(クラス)のカード一覧表示
        /// </summary>
        private void ShowCardList(CardBasePrm.ClanType classType)
        {
            // The scroll view stays hidden while the cards load. Resource ids keep the card order,
            // so loaded object i matches card i.
            _displayClassType = classType;
            List<SelectSkinCardInfo> cardList = _selectSkinCardListInClassDic[_displayClassType];
            _cardListScrollView.SetVisiable(false);
            var resourceCardIdList = new List<int>(cardList.Count);
            var cardMaster = CardMaster.GetInstance();
            for (var i = 0; i < cardList.Count; i++)
            {
                var cardParameter = cardMaster.GetCardParameterFromId(cardList[i].CardId);
                resourceCardIdList.Add(cardParameter.ResourceCardId);
            }
            StartCoroutine(LoadCardObject(resourceCardIdList, () =>
            {
                _cardListScrollView.SetVisiable(true);
                // The scroll view is created with one plate per card in the class.
                _cardListScrollView.CreateScrollView(cardList.Count, InitializePlate);
            }));
        }

        /// <summary>
        /// カードリスト詳細
        /// </summary>
        /// <param name="index"></param>
        /// <param name="plate"></param>
        private void InitializePlate(int index, GameObject plate)
        {
            List<SelectSkinCardInfo> cardList = _selectSkinCardListInClassDic[_displayClassType];
            // Plates beyond the card count are hidden. Indexing _cardObjectList assumes it holds
            // the same number of objects as the card list.
            if (index >= cardList.Count)
            {
                plate.SetActive(false);
                return;
            }
            // The acquire callback is passed only in acquire mode, and null otherwise. The cast
            // gives the conditional expression a single type.
            plate.GetComponent<SelectSkinCardPlate>().SetData(
                cardList[index], OnClickSelectCardToggle, _selectCardStateDict, _cardObjectList[index].CardObj, _cardObjectRoot,
                _isAcquireSkinCardPack ? OnClickAcquireButton : (Action<int, bool>)null);
        }

        /// <summary>
        /// カードスキン選択Dict初期化
        /// </summary>
        /// <param name="isDefaultExclude">所持済みスキンを除外するかどうか</param>
        private void InitializeSelectSkinCardState(bool isDefaultExclude)
        {
            _selectCardStateDict = new Dictionary<int, bool>();
            // Every card in every class gets an entry. Add throws ArgumentException if the same
            // card id appears twice.
            for (CardBasePrm.ClanType type = CardBasePrm.ClanType.MIN; type < CardBasePrm.ClanType.MAX; type++)
            {
                List<SelectSkinCardInfo> cardList = _selectSkinCardListInClassDic[type];
                for (int i = 0; i < cardList.Count; i++)
                {
                    // Without default exclusion every card starts selected. With it, only cards
                    // whose skin is not owned start selected.
                    var cardSelectState = true;
                    if(isDefaultExclude)
                    {
                        cardSelectState = !cardList[i].HasSkin;
                    }
                    _selectCardStateDict.Add(cardList[i].CardId, cardSelectState);
                }
            }
            UpdateDialogOkBtn();
            UpdateExcludeBtn();
        }

        private void ExcludeSkinCardAlreadyHave()
        {
            // スキン所持ならunselect、未所持ならselectに変更する
            for (CardBasePrm.ClanType type = CardBasePrm.ClanType.MIN; type < CardBasePrm.ClanType.MAX; type++)
            {
                List<SelectSkinCardInfo> cardList = _selectSkinCardListInClassDic[type];
                for (int i = 0; i < cardList.Count; i++)
                {
                    // Overwrites every entry, discarding earlier manual toggles.
                    _selectCardStateDict[cardList[i].CardId] = !cardList[i].HasSkin;
                }
            }

            // 表示しているもの一覧を更新
            var activeCardPlateList = _cardListScrollView.ActivePlateList
                .Select(p => p.GetComponent<SelectSkinCardPlate>()).ToList();
            for (var i = 0; i < activeCardPlateList.Count; i++)
            {
                activeCardPlateList[i].SetSelectStatus(_selectCardStateDict, false);
            }

            UpdateDialogOkBtn();
            UpdateExcludeBtn();
        }

        /// <summary>
        /// スキン選択Toggleを押したときのコールバック
        /// </summary>
        private void OnClickSelectCardToggle(int cardId, bool isSelect, SelectSkinCardPlate plate)
        {
            // The dictionary is updated before the plate refreshes from it.
            _selectCardStateDict[cardId] = isSelect;
            plate.SetSelectStatus(_selectCardStateDict, true);
            UpdateDialogOkBtn();
            UpdateExcludeBtn();
        }

        private void UpdateDialogOkBtn()
        {
            // The OK button is greyed when no card is selected. That also holds for an empty
            // dictionary, since All returns true on empty input.
            UIManager.SetObjectToGrey(_dialog.button1.gameObject, _selectCardStateDict.All(x => x.Value == false));
        }

        private void UpdateExcludeBtn()
        {
            // The exclude button is greyed when no card with an owned skin is selected, even if
            // some unowned cards are unselected.
            var isActive = true;
            for (CardBasePrm.ClanType type = CardBasePrm.ClanType.MIN; type < CardBasePrm.ClanType.MAX; type++)
            {
                if (_selectSkinCardListInClassDic[type].Any(x => x.HasSkin && _selectCardStateDict[x.CardId]))
                {
                    isActive = false;
                    break;
                }
            }
            UIManager.SetObjectToGrey(_btnExclude.gameObject, isActive);
        }

        /// <summary>
        /// スキン一覧プレートの入手ボタンが押された時のコールバック
        /// </summary>
        private void OnClickAcquireButton(int cardId, bool hasSkin)
        {
            // The caller's callback runs before the dialog closes.
            _onClickAcquireButton.Call(cardId, hasSkin);
            _dialog.Close();
        }
    }
}
