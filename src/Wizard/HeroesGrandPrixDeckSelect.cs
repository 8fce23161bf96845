/*
 * Runs a two-step deck picker: the player picks a class, then one of that class's decks. The
 * chosen deck or a cancel is reported through callbacks. SelectStart stores the callbacks and
 * preloads every class tile's resources. It then builds the class tiles and two top bars,
 * recording each tile's laid-out position. Picking a class moves that tile aside, fades the rest,
 * slides the deck panel in and fills reused deck tiles. The back buttons reverse this and hide the
 * deck tiles. The data classes group the decks from the deck info task by class id: one tile per
 * class and one deck tile per deck.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard
{
    /// <summary>
    /// The selection state lives in _selectClass and _selectDeck. _isDecide and the animation flag
    /// block the return to class select while the choice is final or a tile is still moving.
    /// </summary>
    public class HeroesGrandPrixDeckSelect : UIBase
    {
        /// <summary>
        /// Panel depth given to both top bars.
        /// </summary>
        private const int TOP_BAR_DEPTH = 1050;
        private const float ANIMATION_TIME = 0.5f;

        [SerializeField]
        private GameObject _classSelectPrefab;
        [SerializeField]
        private UIGrid _classSelectGrid;
        [SerializeField]
        private UIGrid _deckSelectGrid;
        [SerializeField]
        private GameObject _deckSelectRoot;
        [SerializeField]
        private HeroesGrandPrixDeckSingle _deckSinglePrefab;
        [SerializeField]
        private DeckViewHelper _deckViewHelper;
        [SerializeField]
        private UIButton _deckDecideButton;
        [SerializeField]
        private UILabel _deckDecideButtonLabel;
        [SerializeField]
        private UILabel _selectLabel;
        [SerializeField]
        private GameObject _backColliderRoot;
        [SerializeField]
        private UIButton[] _backButtons;

        private HeroesGrandPrixDeckSelectData _data;
        /// <summary>
        /// Local position and scale that the chosen class tile animates to.
        /// </summary>
        private readonly Vector3 SELECTED_CLASS_POSITION = new Vector3(207, -27, 0);
        private readonly Vector3 SELECTED_CLASS_SCALE = new Vector3(1.3f, 1.3f, 1.0f);
        private List<string> _loadFileList = new List<string>();
        /// <summary>
        /// Deck tiles created so far. They are kept across class switches and added to as needed,
        /// never removed.
        /// </summary>
        private List<HeroesGrandPrixDeckSingle> _deckSelectAllDeck = new List<HeroesGrandPrixDeckSingle>();
        private bool _isClassSelect = true;
        private HeroesGrandPrixDeckSelectClassData _selectClass;
        private HeroesGrandPrixDeckSelectDeckData _selectDeck;
        private bool _isDecide = false;
        private bool _isClassSelectAnimationRunning;
        private TopBar _topBarForClassSelect;
        private TopBar _topBarForDeckSelect;
        private System.Action<DeckData> _onFinish;
        private System.Action _onCancel;

        /// <summary>
        /// Each class tile's grid position, keyed by instance id. It is captured after the first
        /// Reposition so the tile can animate back there.
        /// </summary>
        private Dictionary<int, Vector3> _classObjectOriginalPosition = new Dictionary<int, Vector3>();
        private List<HeroesGrandPrixClassSelectSingle> _allSingleClass = new List<HeroesGrandPrixClassSelectSingle>();

        /// <summary>
        /// The decide button stays hidden until a class is picked, and the tiles are built only
        /// after the resources finish loading. Each call adds another decide click handler, so this
        /// is meant to run once per instance.
        /// </summary>
        public void SelectStart(HeroesGrandPrixDeckSelectData data, System.Action<DeckData> onFinish, System.Action onCancel)
        {
            _data = data;
            _onFinish = onFinish;
            _onCancel = onCancel;
            _backColliderRoot.SetActive(false);
            _deckDecideButton.onClick.Add(new EventDelegate(() => OnClickDeckDecideButton()));
            StartCoroutine(LoadResource(() => Initialize()));
            _deckDecideButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Releases the assets loaded in LoadResource, then empties the path list.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
            _loadFileList.Clear();
        }

        /// <summary>
        /// Each class adds its resource paths to _loadFileList, and the whole list loads as one
        /// group. OnDestroy later releases the same list.
        /// </summary>
        private IEnumerator LoadResource(System.Action onFinish)
        {
            foreach (var classData in _data.ClassList)
            {
                HeroesGrandPrixClassSelectSingle.AddRangeResourcePath(classData, _loadFileList);
            }
            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadFileList));
            onFinish.Call();
        }

        /// <summary>
        /// Builds a top bar on this object's layer, reparents it here and places it above the
        /// content at TOP_BAR_DEPTH.
        /// </summary>
        private TopBar CreateTopBar()
        {
            var topBar = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Colosseum_0001"), UIManager.ViewScene.MyPage);
            UIManager.GetInstance().SetLayerRecursive(topBar.transform, gameObject.layer);
            topBar.BackButtonLabel.text = Data.SystemText.Get("Common_0137");
            topBar.transform.parent = transform;
            topBar.SetPanelDepth(TOP_BAR_DEPTH);
            return topBar;
        }

        /// <summary>
        /// Two bars exist, one per step, and UpdateTopBar shows only one of them. The class step's
        /// back button cancels the whole picker. The deck step's back action is set per class in
        /// OnSelectClass.
        /// </summary>
        private void Initialize()
        {
            _topBarForClassSelect = CreateTopBar();
            _topBarForDeckSelect = CreateTopBar();
            _topBarForClassSelect.SetBackButtonEvent(this.gameObject, UIManager.ViewScene.MyPage, new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
                _onCancel.Call();
            }));
            UpdateTopBar(isClassSelect: true);
            foreach (var classData in _data.ClassList)
            {
                var classObj = NGUITools.AddChild(_classSelectGrid.gameObject, _classSelectPrefab);
                var classSelectSingle = classObj.GetComponent<HeroesGrandPrixClassSelectSingle>();
                _allSingleClass.Add(classSelectSingle);
                classSelectSingle.Initialize(classData, OnSelectClass);
            }
            // Positions must be read after Reposition, because the tiles are not laid out in the
            // grid before it.
            _classSelectGrid.Reposition();
            foreach (var single in _allSingleClass)
            {
                _classObjectOriginalPosition[single.GetInstanceID()] = single.transform.localPosition;
            }
            _selectLabel.text = Data.SystemText.Get("HeroesBattle_0004");
            _backColliderRoot.SetActive(false);
        }

        /// <summary>
        /// Disables every class button, animates the chosen tile to SELECTED_CLASS_POSITION and
        /// fades the others. The running flag stays set until that animation's callback fires, so
        /// back presses are ignored meanwhile. Clearing _selectDeck makes the deck step start with
        /// the decide button greyed.
        /// </summary>
        private void OnSelectClass(HeroesGrandPrixDeckSelectClassData classData)
        {
            _selectClass = classData;
            _selectDeck = null;
            _isClassSelectAnimationRunning = true;
            _selectLabel.text = Data.SystemText.Get("HeroesBattle_0005");
            _backColliderRoot.SetActive(true);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
            foreach (var single in _allSingleClass)
            {
                single.SelectButtonEnable = false;
                if (classData == single.Data)
                {
                    single.StartTransformAnimation(SELECTED_CLASS_POSITION, SELECTED_CLASS_SCALE, OnFinishClassSelectedAnimation);
                }
                else
                {
                    single.FadeOut();
                }
            }
            // The deck panel starts at the shared entry position and eases to the origin over
            // ANIMATION_TIME.
            _deckSelectRoot.transform.localPosition = ArenaUIBase.LEADER_ENTRY_POSITION;
            iTween.MoveTo(_deckSelectRoot, iTween.Hash("position", Vector3.zero, "time", ANIMATION_TIME, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            StartDeckSelect();
            UpdateTopBar(isClassSelect: false);
            // Handlers are cleared before adding so that only the latest class is captured.
            // Without the clear, each class pick would add another handler.
            foreach (var btn in _backButtons)
            {
                btn.onClick.Clear();
                btn.onClick.Add(new EventDelegate(delegate
                {
                    OnClickBackToClassSelectButton(classData);
                }));
            }
            _topBarForDeckSelect.SetBackButtonEvent(this.gameObject, UIManager.ViewScene.MyPage, new EventDelegate(delegate
            {
                OnClickBackToClassSelectButton(classData);
            }));
        }

        /// <summary>
        /// Called by the chosen tile when its move finishes; this re-enables the back buttons.
        /// </summary>
        private void OnFinishClassSelectedAnimation()
        {
            _isClassSelectAnimationRunning = false;
        }

        /// <summary>
        /// Ignored while the chosen tile is still moving or after a deck has been decided.
        /// </summary>
        private void OnClickBackToClassSelectButton(HeroesGrandPrixDeckSelectClassData classData)
        {
            if (_isClassSelectAnimationRunning || _isDecide)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
            OnBackButtonInClassDecide(classData);
        }

        /// <summary>
        /// Also records the current step in _isClassSelect.
        /// </summary>
        private void UpdateTopBar(bool isClassSelect)
        {
            _isClassSelect = isClassSelect;
            _topBarForClassSelect.gameObject.SetActive(isClassSelect);
            _topBarForDeckSelect.gameObject.SetActive(!isClassSelect);
        }

        private void StartDeckSelect()
        {
            _deckDecideButton.gameObject.SetActive(true);
            // Deck tiles are reused across classes; more are created only when a class has more
            // decks than there are tiles.
            if (_deckSelectAllDeck.Count < _selectClass.DeckList.Count)
            {
                for (int i = _deckSelectAllDeck.Count; i < _selectClass.DeckList.Count; i++)
                {
                    var deckObj = NGUITools.AddChild(_deckSelectGrid.gameObject, _deckSinglePrefab.gameObject);
                    _deckSelectAllDeck.Add(deckObj.GetComponent<HeroesGrandPrixDeckSingle>());
                }
            }
            // Example: a class with 3 decks creates 3 tiles, and a later class with 5 decks adds
            // tiles 3 and 4. A class with 2 decks then shows only tiles 0 and 1, since
            // OnBackButtonInClassDecide hid all tiles before. Each shown tile is rebound to its
            // deck and to the selection callback.
            for (int j = 0; j < _selectClass.DeckList.Count; j++)
            {
                HeroesGrandPrixDeckSelectDeckData deckData = _selectClass.DeckList[j];
                HeroesGrandPrixDeckSingle deckSingle = _deckSelectAllDeck[j];
                deckSingle.gameObject.SetActive(true);
                deckSingle.Initialize(deckData, _deckViewHelper);
                deckSingle.OnSelect = OnSelectDeck;
            }
            _deckSelectGrid.Reposition();
            UpdateSelectedDeck();
        }

        private void OnSelectDeck(HeroesGrandPrixDeckSelectDeckData deckData)
        {
            _selectDeck = deckData;
            UpdateSelectedDeck();
        }

        /// <summary>
        /// Returns the chosen tile to its recorded grid position at normal scale, with no finish
        /// callback. The other tiles fade back in and every class button is re-enabled. All deck
        /// tiles are hidden, so a later class shows only its own decks.
        /// </summary>
        private void OnBackButtonInClassDecide(HeroesGrandPrixDeckSelectClassData selectClassData)
        {
            UpdateTopBar(isClassSelect: true);
            _selectLabel.text = Data.SystemText.Get("HeroesBattle_0004");
            _backColliderRoot.SetActive(false);
            _deckDecideButton.gameObject.SetActive(false);
            foreach (var single in _allSingleClass)
            {
                if (selectClassData == single.Data)
                {
                    single.StartTransformAnimation(_classObjectOriginalPosition[single.GetInstanceID()], Vector3.one);
                }
                else
                {
                    single.FadeIn();
                }
                single.SelectButtonEnable = true;
            }
            foreach (HeroesGrandPrixDeckSingle deckSingle in _deckSelectAllDeck)
            {
                deckSingle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fades the whole screen to zero alpha. DestroyWait waits the same ANIMATION_TIME, so the
        /// callback and the destruction follow the fade.
        /// </summary>
        public void FadeOutAndDestroy(System.Action onFinish)
        {
            TweenAlpha.Begin(gameObject, ANIMATION_TIME, 0.0f);
            StartCoroutine(DestroyWait(onFinish));
        }

        private IEnumerator DestroyWait(System.Action onFinish)
        {
            yield return new WaitForSeconds(ANIMATION_TIME);
            onFinish.Call();
            Destroy(gameObject);
        }

        /// <summary>
        /// A tile shows its cursor only when its deck is the selected one. While no deck is
        /// selected, the decide button is greyed and shows the other label.
        /// </summary>
        private void UpdateSelectedDeck()
        {
            foreach (HeroesGrandPrixDeckSingle deckSingle in _deckSelectAllDeck)
            {
                deckSingle.IsSelected = (deckSingle.Data == _selectDeck);
            }
            UIManager.SetObjectToGrey(_deckDecideButton.gameObject, _selectDeck == null);
            _deckDecideButtonLabel.text = ((_selectDeck == null) ? Data.SystemText.Get("HeroesBattle_0003") : Data.SystemText.Get("HeroesBattle_0002"));
        }

        private void OnClickDeckDecideButton()
        {
            if (_selectDeck == null)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            // Reached only with a deck selected.
            _onFinish.Call(_selectDeck.Deck);
            // Setting _isDecide blocks the back buttons. Clearing the decide handlers makes later
            // presses do nothing, so the deck is reported once.
            _isDecide = true;
            _deckDecideButton.onClick.Clear();
        }
    }

    /// <summary>
    /// Pairs a deck with a character id taken from the deck's raw skin id. CharacterData is looked
    /// up from the data manager on every access.
    /// </summary>
    public class HeroesGrandPrixDeckSelectDeckData
    {
        public int CharacterId { get; private set; }

        public ClassCharacterMasterData CharacterData => GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(CharacterId);

        public DeckData Deck { get; private set; }

        public HeroesGrandPrixDeckSelectDeckData(int characterId, DeckData deck)
        {
            CharacterId = characterId;
            Deck = deck;
        }
    }

    /// <summary>
    /// Wraps each given deck, in order, as a deck entry.
    /// </summary>
    public class HeroesGrandPrixDeckSelectClassData
    {
        public List<HeroesGrandPrixDeckSelectDeckData> DeckList { get; private set; } = new List<HeroesGrandPrixDeckSelectDeckData>();

        public HeroesGrandPrixDeckSelectClassData(List<DeckData> deckList)
        {
            foreach (DeckData deck in deckList)
            {
                DeckList.Add(new HeroesGrandPrixDeckSelectDeckData(deck.GetRawSkinId(), deck));
            }
        }
    }

    public class HeroesGrandPrixDeckSelectData
    {
        public List<HeroesGrandPrixDeckSelectClassData> ClassList { get; private set; } = new List<HeroesGrandPrixDeckSelectClassData>();

        /// <summary>
        /// Groups decks by GetDeckClassID, keeping each class's decks in task order. It then adds
        /// one class entry per distinct class id. For example, decks with class ids 2, 5, 2 give
        /// two entries, one of them holding two decks.
        /// </summary>
        public HeroesGrandPrixDeckSelectData(ColosseumAvatarDeckInfoTask deckInfoTask)
        {
            List<int> classIdList = new List<int>();
            Dictionary<int, List<DeckData>> classDictionary = new Dictionary<int, List<DeckData>>();

            foreach (var deck in deckInfoTask.DeckList)
            {

                if (!classIdList.Contains(deck.GetDeckClassID()))
                    classIdList.Add(deck.GetDeckClassID());
                if (classDictionary.ContainsKey(deck.GetDeckClassID()) == false)
                    classDictionary[deck.GetDeckClassID()] = new List<DeckData>();
                classDictionary[deck.GetDeckClassID()].Add(deck);
            }

            foreach (var classData in classDictionary)
            {
                List<DeckData> deckList = classData.Value;
                ClassList.Add(new HeroesGrandPrixDeckSelectClassData(deckList));
            }
        }
    }

    /// <summary>
    /// One deck tile. It can be initialized again with another deck when the picker switches class.
    /// </summary>
    public class HeroesGrandPrixDeckSingle : MonoBehaviour
    {
        [SerializeField]
        private UITexture _characterIcon;
        [SerializeField]
        private UISprite _classIcon;
        [SerializeField]
        private UILabel _className;
        [SerializeField]
        private UILabel _deckName;
        [SerializeField]
        private UILabel _characterName;
        [SerializeField]
        private UIButton _deckViewButton;
        [SerializeField]
        private GameObject _selectCursor;

        [SerializeField]
        private UIButton _button;

        private DeckViewHelper _deckViewHelper;
        /// <summary>
        /// This flag is per tile. The same DeckViewHelper is passed to every tile, so each tile
        /// runs the helper's setup once, on its own first Initialize.
        /// </summary>
        private bool _isFirstInitialize = true;

        public HeroesGrandPrixDeckSelectDeckData Data { get; private set; }

        public UICardList UiCardList { get; set; }

        public System.Action<HeroesGrandPrixDeckSelectDeckData> OnSelect { get; set; }

        /// <summary>
        /// Write-only; it toggles the selection cursor.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                _selectCursor.SetActive(value);
            }
        }

        public void Initialize(HeroesGrandPrixDeckSelectDeckData data, DeckViewHelper deckViewHelper)
        {
            Data = data;
            _deckViewHelper = deckViewHelper;
            _characterName.text = data.CharacterData.chara_name;
            // The class id from the character data is cast to the clan type used for both the
            // class icon and the label style.
            CardBasePrm.ClanType clanType = (CardBasePrm.ClanType)data.CharacterData.class_id;
            _classIcon.spriteName = ClassCharaPrm.GetIconSpriteName(clanType);
            _deckName.text = data.Deck.GetDeckName();
            _className.text = data.CharacterData._className;
            ClassCharaPrm.SetClassLabelSetting(_className, clanType);
            _characterIcon.mainTexture = Toolbox.ResourcesManager.LoadObject(GetIconPath(data.CharacterId, true)) as Texture;
            if (_isFirstInitialize)
            {
                _deckViewHelper.Initialize("Detail");
                _deckViewHelper.SetEnableDeckShareButton(false);
            }
            _isFirstInitialize = false;
            // Handlers are cleared before adding, so a reused tile responds only for its new deck.
            _deckViewButton.onClick.Clear();
            _button.onClick.Clear();
            _deckViewButton.onClick.Add(new EventDelegate(() => OnClickDeckViewButton(data)));
            _button.onClick.Add(new EventDelegate(() => OnClick()));
        }

        /// <summary>
        /// Builds the class character button asset path from the character id.
        /// </summary>
        public static string GetIconPath(int characterId, bool isFetch)
        {
            return Toolbox.ResourcesManager.GetAssetTypePath(characterId.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaButton, isFetch);
        }

        /// <summary>
        /// Plays the decide sound and opens the shared deck view for this tile's deck.
        /// </summary>
        private void OnClickDeckViewButton(HeroesGrandPrixDeckSelectDeckData data)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            _deckViewHelper.ShowDeckView(data.Deck);
        }

        /// <summary>
        /// Reports this tile's deck to OnSelect, which the picker sets to OnSelectDeck.
        /// </summary>
        private void OnClick()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            OnSelect.Call(Data);
        }
    }
}
