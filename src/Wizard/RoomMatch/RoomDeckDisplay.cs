/*
 * Shows one deck slot in a room screen: class name and icons, an optional subclass icon, and an
 * embedded DeckUI built from a prefab, plus select, ban, win and frame overlays that callers drive
 * through property setters. Callers call Initialize with the room and slot index, then Setup or
 * SetupWithoutLoad. Setup first adds the class and sleeve texture paths to the room's resource
 * path list and loads them asynchronously, and builds the DeckUI only after that load; IsLoading
 * reports the wait. Start wires the buttons to the OnDeckChangeButton and OnDeckSelect callbacks
 * and to the room's card-list view. It also hides the frame and ban overlays unless a caller has
 * already set them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.RoomMatch;

namespace Wizard.RoomMatch
{
    public class RoomDeckDisplay : MonoBehaviour
    {
        /// <summary>
        /// A set while the GameObject is inactive is dropped entirely, so the stored flag keeps its
        /// old value; otherwise false greys out the select root and true restores it.
        /// </summary>
        public bool BattleDeckSelectEnable
        {
            get
            {
                return this._isSelectable;
            }
            set
            {
                if (!base.gameObject.activeSelf)
                {
                    return;
                }
                this._isSelectable = value;
                if (this._deckSelectRoot != null)
                {
                    UIManager.SetObjectToGrey(this._deckSelectRoot, !value, null, null);
                }
            }
        }

        public bool ButtonColliderEnable
        {
            set
            {
                if (this._collider != null)
                {
                    this._collider.enabled = value;
                }
            }
        }

        public bool WinVisible
        {
            set
            {
                if (this._deckWin != null)
                {
                    this._deckWin.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// The index is put into the system text unchanged; no offset is added here.
        /// </summary>
        public void SetDeckIndexLabel(int index)
        {
            this._deckNumberLabel.text = Data.SystemText.Get("RoomBattle_0084", new[] { index.ToString() });
        }

        /// <summary>
        /// Reads the frame's own active flag, as left by SetDeckSelectFrameVisible or by the
        /// default applied in Start.
        /// </summary>
        public bool IsSelectFrameVisible
        {
            get
            {
                return this._deckSelectFrame.gameObject.activeSelf;
            }
        }

        public DeckData DeckData
        {
            get
            {
                return this._currentDeckData;
            }
        }

        public bool BanVisible
        {
            set
            {
                // Recorded before the null check, so even with no ban root a caller's choice stops
                // Start from applying its hidden default.
                this._isBanVisibleCalled = true;
                if (this._deckBanRoot == null)
                {
                    return;
                }
                this._deckBanRoot.SetActive(value);
            }
        }

        public bool DeckViewButtonVisible
        {
            set
            {
                if (this._deckViewButton != null)
                {
                    this._deckViewButton.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// True from the start of LoadDeckTexture until its asset group finishes loading;
        /// SetupWithoutLoad never changes it.
        /// </summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// Initialize, Setup and the overlay setters can run right after instantiation, before
        /// Unity calls Start, so the hidden defaults apply only where no caller has set a state
        /// yet.
        /// </summary>
        private void Start()
        {
            if (!this._isDeckSelectFrameVisibleSetCalled)
            {
                this.SetDeckSelectFrameVisible(false);
            }
            if (!this._isBanVisibleCalled)
            {
                this.BanVisible = false;
            }
            // Both select buttons lead to the same deck-change callback.
            if (this._deckSelectButton != null)
            {
                this._deckSelectButton.onClick.Add(new EventDelegate(delegate ()
                {
                    this.OnClickDeckChangeButton();
                }));
            }
            if (this._deckSelectButton2 != null)
            {
                this._deckSelectButton2.onClick.Add(new EventDelegate(delegate ()
                {
                    this.OnClickDeckChangeButton();
                }));
            }
            if (this._deckViewButton != null)
            {
                this._deckViewButton.onClick.Add(new EventDelegate(delegate ()
                {
                    this.OnClickButtonDeckCardList();
                }));
            }
            if (this._selectedDeckButton != null)
            {
                this._selectedDeckButton.onClick.Add(new EventDelegate(delegate ()
                {
                    this.OnClickSelectedDeckButton();
                }));
            }
            // Each press notification, pressed or released, starts ButtonViewDeckPress on this
            // component for the pressed object.
            if (this._tweenButton != null)
            {
                UIEventListener.Get(this._tweenButton.gameObject).onPress
                += (g, b) => StartCoroutine(ButtonViewDeckPress(g));
            }
            if (this._tweenButton2 != null)
            {
                UIEventListener.Get(this._tweenButton2.gameObject).onPress
                += (g, b) => StartCoroutine(ButtonViewDeckPress(g));
            }
        }

        /// <summary>
        /// Plays the TweenScale forward, polls once per frame while the primary mouse button is
        /// held, then plays it in reverse. Objects without a TweenScale are left alone.
        /// </summary>
        private IEnumerator ButtonViewDeckPress(GameObject inTweenObject)
        {
            TweenScale tweenScaleComponent = inTweenObject.GetComponent<TweenScale>();

            if (!tweenScaleComponent)
            {
                yield break;
            }

            tweenScaleComponent.PlayForward();

            while (Input.GetMouseButton(0))
            {
                yield return null;
            }

            tweenScaleComponent.PlayReverse();
        }

        public void Disable()
        {
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// The stored room is used later by texture loading and by the card-list button, so this
        /// must run before either. deckIndex is the value OnDeckSelect reports.
        /// </summary>
        public void Initialize(RoomBase room, int deckIndex = 0)
        {
            this._roomUI = room;
            this._deckIndex = deckIndex;
        }

        public void SetDeckSelectFrameVisible(bool visible)
        {
            // Marks the frame state as chosen by a caller, so Start keeps it.
            this._isDeckSelectFrameVisibleSetCalled = true;
            if (this._deckSelectFrame != null)
            {
                this._deckSelectFrame.gameObject.SetActive(visible);
            }
        }

        public void ClearWin()
        {
            if (this._deckWin != null)
            {
                this._deckWin.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shared by Setup and SetupWithoutLoad. It stores the deck and owner flag for the
        /// card-list button, switches from the empty root to the selected root, and fills the class
        /// labels and icons before building the DeckUI. A null deck ends in SetEmpty, which turns
        /// the empty root back on.
        /// </summary>
        private void SetupCommon(DeckData deck, bool isLoadResource, bool isLocalPlayer)
        {
            this._isLocalPlayersDeck = isLocalPlayer;
            this._currentDeckData = deck;
            if (this._noSelectDeckRoot != null)
            {
                this._noSelectDeckRoot.SetActive(false);
            }
            if (this._selectDeckRoot != null)
            {
                this._selectDeckRoot.SetActive(true);
            }
            if (deck == null)
            {
                this.SetEmpty();
                return;
            }
            // The deck's class ID is cast to ClanType, and the localized clan name from the data
            // manager is the default label text.
            CardBasePrm.ClanType clanType = (CardBasePrm.ClanType)deck.GetDeckClassID();
            string text = GameMgr.GetIns().GetDataMgr().GetClanNameByKey((int)clanType);
            if (this._deckSubClassIconSprite != null)
            {
                // In formats that use a subclass, the subclass icon is shown and the text is
                // cleared, so both class-name labels end up empty and the icons carry the classes.
                if (FormatBehaviorManager.GetDefaultBehaviour(deck.Format).UseSubClass)
                {
                    this._deckSubClassIconSprite.gameObject.SetActive(true);
                    this._deckSubClassIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName((CardBasePrm.ClanType)deck.GetDeckSubClassID());
                    text = string.Empty;
                }
                else
                {
                    this._deckSubClassIconSprite.gameObject.SetActive(false);
                }
            }
            if (this._deckClassName != null)
            {
                this._deckClassName.text = text;
            }
            if (this._deckClassName2 != null)
            {
                this._deckClassName2.text = text;
            }
            // Class styling of _deckClassName sits inside the icon check, so it happens only when
            // the icon sprite is assigned.
            if (this._deckClassIconSprite != null)
            {
                ClassCharaPrm.SetClassLabelSetting(this._deckClassName, clanType);
                this._deckClassIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName(clanType);
            }
            // A label wider than 100 switches to shrink-to-fit and is clamped to that width,
            // unless the prefab opts out. For example, a 140-wide name is squeezed into 100.
            if (this._deckClassName != null && !this._disableClassNameLabelSizeChange && this._deckClassName.width > RoomDeckDisplay.CLASS_NAME_WIDTH_LIMIT)
            {
                this._deckClassName.overflowMethod = UILabel.Overflow.ShrinkContent;
                this._deckClassName.width = RoomDeckDisplay.CLASS_NAME_WIDTH_LIMIT;
            }
            // With loading, the DeckUI is built in the completion callback of the texture load;
            // without it, the DeckUI is built at once.
            if (isLoadResource)
            {
                this.LoadDeckTexture(deck, isLocalPlayer, delegate ()
                {
                    this.CreateDeckUI(deck);
                });
            }
            else
            {
                this.CreateDeckUI(deck);
            }
        }

        /// <summary>
        /// Creates the DeckUI child from the prefab on first use and reuses it on later calls, then
        /// refreshes it for the given deck. It does nothing when either the root or the prefab is
        /// unassigned.
        /// </summary>
        private void CreateDeckUI(DeckData deck)
        {
            if (this._deckUIRoot == null || this._prefabDeckUI == null)
            {
                return;
            }
            if (this._deckUI == null)
            {
                this._deckUI = NGUITools.AddChild(this._deckUIRoot, this._prefabDeckUI.gameObject).GetComponent<DeckUI>();
                this._deckUI.Initialize(null, null);
            }
            this._deckUI.UpdateView(new DeckUI.DeckViewData(DeckUI.eViewType.Normal, deck), false, false);
            this._deckUI.ClearAllOptionUI(null);
            // The embedded deck view's own collider is turned off, so it does not take clicks
            // itself.
            this._deckUI.gameObject.GetComponent<BoxCollider>().enabled = false;
            // A deck without a name gets a generated one: the clan name, or main and sub clan
            // names joined by a slash in subclass formats. In the BackdraftChaos two-pick format,
            // ChaosUtil's name built from the room rule's chaos number replaces it.
            if (deck.GetDeckName() == null)
            {
                string text = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(deck.GetDeckClassID());
                if (FormatBehaviorManager.GetDefaultBehaviour(deck.Format).UseSubClass)
                {
                    string clanNameByKey = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(deck.GetDeckSubClassID());
                    text = text + "/" + clanNameByKey;
                }
                if (RoomBase.ConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.BackdraftChaos)
                {
                    this._deckUI.SetDeckNameText(ChaosUtil.GetDeckName(deck.GetDeckClassID(), Data.MyPageNotifications.data.RoomRule.RoomChaosNum));
                    return;
                }
                this._deckUI.SetDeckNameText(text);
            }
        }

        public void SetupWithoutLoad(DeckData deck, bool isLocalPlayer)
        {
            this.SetupCommon(deck, false, isLocalPlayer);
        }

        public void Setup(DeckData deck, bool isLocalPlayerData)
        {
            this.SetupCommon(deck, true, isLocalPlayerData);
        }

        /// <summary>
        /// Returns the same two paths, in the same order, that LoadDeckTexture loads: class art
        /// first, then the sleeve. It is static, so it needs no instance.
        /// </summary>
        public static List<string> GetDeckTexturePath(DeckData deck, bool isLocalPlayerData)
        {
            return new List<string>
            {
                GetClassTextureForDeckPath(deck, isLocalPlayerData, false),
                GetSleeveTexturePath(deck.GetDeckSleeveID())
            };
        }

        /// <summary>
        /// Adds the paths to the room's resource path list before loading. The group load then runs
        /// as a coroutine on the UIManager instance rather than on this component. Its completion
        /// clears IsLoading, then invokes onLoadFinish.
        /// </summary>
        private void LoadDeckTexture(DeckData deck, bool isLocalPlayerData, Action onLoadFinish)
        {
            List<string> paths = new List<string>();
            paths.Add(GetClassTextureForDeckPath(deck, isLocalPlayerData, false));
            paths.Add(GetSleeveTexturePath(deck.GetDeckSleeveID()));
            _roomUI.RoomResourcePathList.AddRange(paths);
            IsLoading = true;

            UIManager.GetInstance().StartCoroutine(
                Toolbox.ResourcesManager.LoadAssetGroupAsync(paths,
                () => { IsLoading = false; onLoadFinish.Call(); }
                , true));
        }

        private static string GetSleeveTexturePath(long sleeveId, bool isFetch = false)
        {
            // The sleeve ID is resolved through GetExistingSleeveId before it is turned into a
            // sleeve texture path.
            sleeveId = Toolbox.ResourcesManager.GetExistingSleeveId(sleeveId);
            return Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(),
                ResourcesManager.AssetLoadPathType.SleeveTexture,
                isFetch);
        }

        /// <summary>
        /// The local player's deck uses GetSkinId(false); other players' decks use the raw skin ID
        /// stored with the deck.
        /// </summary>
        private static int GetSkinId(DeckData deck, bool isLocalPlayerData)
        {
            if (isLocalPlayerData)
            {
                return deck.GetSkinId(false);
            }
            return deck.GetRawSkinId();
        }

        /// <summary>
        /// Uses the deck's skin ID when the data manager has a character parameter for it.
        /// Otherwise it falls back to the skin_id of the character for the deck's class. The chosen
        /// number becomes the deck-list texture path.
        /// </summary>
        private static string GetClassTextureForDeckPath(DeckData deck, bool isLocalPlayerData, bool isFetch)
        {
            int assetTypeId;
            if (GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(GetSkinId(deck, isLocalPlayerData)) != null)
            {
                assetTypeId = GetSkinId(deck, isLocalPlayerData);
            }
            else
            {
                assetTypeId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(deck.GetDeckClassID(), isLocalPlayerData).skin_id;
            }
            return Toolbox.ResourcesManager.GetAssetTypePath(assetTypeId.ToString(),
                ResourcesManager.AssetLoadPathType.DeckListTexture,
                isFetch);
        }

        /// <summary>
        /// Reverses the root switch made at the start of SetupCommon, showing the no-deck
        /// placeholder.
        /// </summary>
        public void SetEmpty()
        {
            this._noSelectDeckRoot.SetActive(true);
            this._selectDeckRoot.SetActive(false);
        }

        private void OnClickDeckChangeButton()
        {
            if (this.OnDeckChangeButton != null)
            {
                this.OnDeckChangeButton();
            }
        }

        private void OnClickSelectedDeckButton()
        {
            if (this.OnDeckSelect != null)
            {
                this.OnDeckSelect(this._deckIndex);
            }
        }

        /// <summary>
        /// Does nothing until a deck is set. The room decides whether flavor voice is allowed for
        /// this deck's owner, and that one flag sets the voice, flavor text and evolution buttons
        /// of the card detail. A decide sound then plays and the list opens.
        /// </summary>
        private void OnClickButtonDeckCardList()
        {
            if (this._currentDeckData == null)
            {
                return;
            }
            bool isShowVoiceButton = this._roomUI.EnableFlavorVoice(this._isLocalPlayersDeck);
            this._roomUI.UICardListInstance.CardDetail.IsShowVoiceButton = isShowVoiceButton;
            this._roomUI.UICardListInstance.CardDetail.IsShowFlavorTextButton = isShowVoiceButton;
            this._roomUI.UICardListInstance.CardDetail.IsShowEvolutionButton = isShowVoiceButton;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            this._roomUI.DeckCardListView(this._currentDeckData, this._isLocalPlayersDeck);
        }

        /// <summary>
        /// Width above which SetupCommon shrinks the class-name label.
        /// </summary>
        private const int CLASS_NAME_WIDTH_LIMIT = 100;

        [SerializeField]
        private GameObject _selectDeckRoot;

        [SerializeField]
        private GameObject _noSelectDeckRoot;

        [SerializeField]
        private UILabel _deckWin;

        [SerializeField]
        private UISprite _deckClassIconSprite;

        [SerializeField]
        private UISprite _deckSubClassIconSprite;

        [SerializeField]
        private UILabel _deckClassName;

        /// <summary>
        /// When true, SetupCommon leaves the class-name label's size and overflow alone.
        /// </summary>
        [SerializeField]
        private bool _disableClassNameLabelSizeChange;

        [SerializeField]
        private UILabel _deckClassName2;

        [SerializeField]
        private UIButton _deckSelectButton;

        [SerializeField]
        private UIButton _deckSelectButton2;

        [SerializeField]
        private UIButton _deckViewButton;

        [SerializeField]
        private GameObject _deckSelectRoot;

        [SerializeField]
        private UISprite _deckSelectFrame;

        [SerializeField]
        private UIButton _selectedDeckButton;

        [SerializeField]
        private UIButton _tweenButton;

        [SerializeField]
        private UIButton _tweenButton2;

        [SerializeField]
        private UILabel _deckNumberLabel;

        [SerializeField]
        private GameObject _deckBanRoot;

        [SerializeField]
        private BoxCollider _collider;

        [SerializeField]
        private DeckUI _prefabDeckUI;

        [SerializeField]
        private GameObject _deckUIRoot;

        /// <summary>
        /// Called with the index given to Initialize when the selected-deck button is clicked.
        /// </summary>
        public Action<int> OnDeckSelect;

        /// <summary>
        /// Called by either deck-select button.
        /// </summary>
        public Action OnDeckChangeButton;

        private bool _isSelectable = true;

        private DeckData _currentDeckData;

        private DeckUI _deckUI;

        private int _deckIndex;

        /// <summary>
        /// Starts true, so the card-list view treats a display as the local player's until
        /// SetupCommon says otherwise.
        /// </summary>
        private bool _isLocalPlayersDeck = true;

        private RoomBase _roomUI;

        /// <summary>
        /// Set by SetDeckSelectFrameVisible; tells Start not to override a caller's frame state.
        /// </summary>
        private bool _isDeckSelectFrameVisibleSetCalled;

        private bool _isBanVisibleCalled;
    }
}
