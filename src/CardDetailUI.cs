/*
 * Shows the card detail popup. It draws a 3D model of a follower, spell or amulet card. It fills
 * in the name, class, tribe and the skill or flavour text, shows how many copies are owned, and
 * offers buttons for favourite, voice, evolve, premium conversion, craft and liquefy. Initialize
 * must run once before ShowCardDetail: it builds the three card objects, wires every listener and
 * caches the buttons. SetCardDetail is the central refresh that each navigation path goes through.
 * Related cards come from a recursive scan of nine-digit IDs in skill fields, then a sort. The
 * IsAnimationPlaying and isAnimation flags gate input while tweens and effect coroutines run.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle.View;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Linq;

public partial class CardDetailUI : UIBase
{

    /// <summary>
    /// The three card models are created once under CardTexture by InitializeCardObject.
    /// UpdateCardImage activates the one that matches the card's CharType. ViewCardObject is a
    /// separate clone that exists only while the enlarged view mode is open.
    /// </summary>
    private UnityEngine.GameObject UnitCardObject;
    private UnityEngine.GameObject SpellCardObject;
    private UnityEngine.GameObject FieldCardObject;
    private UnityEngine.GameObject ViewCardObject;
    /// <summary>
    /// These labels are found inside the decoration prefabs by InitializeCardDecoration and written
    /// by UpdateCardImage. Followers have cost, attack, life and name labels; spells and amulets
    /// have only cost and name.
    /// </summary>
    private UILabel UnitCost;
    private UILabel UnitAtk;
    private UILabel UnitLife;
    private UILabel UnitName;
    private UILabel SpellCost;
    private UILabel SpellName;
    private UILabel FieldCost;
    private UILabel FieldName;
    /// <summary>
    /// Colliders are added at startup so NGUI taps and drags reach the card models. OnAnimationOver
    /// restores them to 3.6 x 5.5 x 1 after every open or close tween.
    /// </summary>
    private UnityEngine.BoxCollider UnitCardCollider;
    private UnityEngine.BoxCollider SpellCardCollider;
    private UnityEngine.BoxCollider FieldCardCollider;

    /// <summary>
    /// Each card model has its own instance of the rotation-only icon. UpdateCardImage shows it
    /// when the card parameter's IsResurgentCard is true.
    /// </summary>
    private UnityEngine.GameObject _rotationOnlyIconSpell;
    private UnityEngine.GameObject _rotationOnlyIconFollower;
    private UnityEngine.GameObject _rotationOnlyIconAmulet;

    /// <summary>
    /// _isFavorite is reread from the data manager's FavoriteCardList in UpdateFavoriteButton.
    /// _isFavoriteButtonEnabled is a debounce flag that stays false for
    /// FAVORITE_BUTTON_INVALID_TIME after each tap.
    /// </summary>
    private bool _isFavorite;
    private bool _isFavoriteButtonEnabled;
    /// <summary>
    /// True while the evolved face is shown. SetCardDetail sets it from IsEvolveChoiceCard, and the
    /// evolve button toggles it. It selects the art, the stats, the flavour text and the voice
    /// list.
    /// </summary>
    private bool _isEvolCard;
    /// <summary>
    /// Set when ability text is shown, so that the next switch to flavour text resets the scroll
    /// views once.
    /// </summary>
    private bool _shouldResetTextScrollView;
    /// <summary>
    /// isCardViewMode marks the enlarged clone view. isAnimation is true while a craft, liquefy or
    /// premium effect coroutine runs, and blocks closing, dialogs and conversion. isDetailOn tells
    /// ShowCardDetail whether a tap should open or close.
    /// </summary>
    private bool isCardViewMode;
    private bool isAnimation;
    private bool isDetailOn;
    private UnityEngine.ParticleSystem _evolEffect;
    /// <summary>
    /// Set before every open, relation or view tween and cleared only by OnAnimationOver, which the
    /// tweens call by name. While it is true, opening, closing, swiping and relation navigation are
    /// ignored.
    /// </summary>
    private bool IsAnimationPlaying;
    /// <summary>
    /// _craftDialog is the last craft or liquefy confirm dialog; OnSwipeCard ignores drags while it
    /// is open. _dialogForClose is created on each open and destroyed by DestroyDialogObject.
    /// </summary>
    private DialogBase _craftDialog;
    private DialogBase _keyWordDialog;
    private DialogBase _dialogForClose;
    /// <summary>
    /// A per-panel copy of the card-art material. UpdateCardImage destroys the old copy before
    /// making a new one, and OnDestroy destroys the last one.
    /// </summary>
    private UnityEngine.Material _cardMaterial;
    /// <summary>
    /// The card whose relations were computed. The relation Back button returns to it, and
    /// ownership checks use it while a related card is shown.
    /// </summary>
    private int _originalCardId;

    /// <summary>
    /// Callbacks for the owning screen. Each is fired through Cute.EventExtension.Call, so an unset
    /// callback is simply skipped.
    /// </summary>
    public System.Action<int> OnCardSellId;
    public System.Action OnCardBuy;
    public System.Action OnClose;
    public System.Action<UnityEngine.Vector2> OnDragCard;
    public System.Action<CardParameter> OnLiquefyAllCard;
    public System.Action OnChangeCardFavoriteState;
    public System.Action<CardParameter> OnConvertedPremiumCard;
    public System.Action OnCreateFirstCard;

    [UnityEngine.SerializeField]private UnityEngine.GameObject DarkPanel;
    [UnityEngine.SerializeField]private UnityEngine.GameObject Frame;
    [UnityEngine.SerializeField]private UnityEngine.GameObject CardTexture;
    [UnityEngine.SerializeField]private UnityEngine.GameObject CardNum;
    [UnityEngine.SerializeField]private UnityEngine.GameObject CardText;
    [UnityEngine.SerializeField]private UnityEngine.GameObject CardViewBG;
    [UnityEngine.SerializeField]private UnityEngine.GameObject CardShadow;

    [UnityEngine.SerializeField]private UnityEngine.GameObject UnitCardStatusObj;
    [UnityEngine.SerializeField]private UnityEngine.GameObject UnitCardIntroductionObj;

    [UnityEngine.SerializeField]private UnityEngine.GameObject SettingCardStatusObj;
    [UnityEngine.SerializeField]private UnityEngine.GameObject SettingCardIntroductionObj;

    [UnityEngine.SerializeField]private UnityEngine.GameObject SpellCardStatusObj;
    [UnityEngine.SerializeField]private UnityEngine.GameObject SpellCardIntroductionObj;

    [UnityEngine.SerializeField]private UIScrollView UnitCardTextScrollView;
    [UnityEngine.SerializeField]private UIScrollView SpellCardTextScrollView;
    [UnityEngine.SerializeField]private UIScrollView SettingCardTextScrollView;

    [UnityEngine.SerializeField]private Wizard.TextLineCreater _cardSkillTextLineCreater;
    [UnityEngine.SerializeField]private Wizard.TextLineCreater _cardEvoSkillTextLineCreater;
    [UnityEngine.SerializeField]private Wizard.TextLineCreater _cardSpellTextLineCreater;
    [UnityEngine.SerializeField]private Wizard.TextLineCreater _cardAmuletTextLineCreater;

    [UnityEngine.SerializeField]private UILabel UnitCardSkill;
    [UnityEngine.SerializeField]private UILabel UnitCardEvoSkill;
    [UnityEngine.SerializeField]private UILabel UnitCardAtkRight;
    [UnityEngine.SerializeField]private UILabel UnitCardLifeRight;
    [UnityEngine.SerializeField]private UILabel UnitCardEvoAtkRight;
    [UnityEngine.SerializeField]private UILabel UnitCardEvoLifeRight;
    [UnityEngine.SerializeField]private UILabel UnitCardIntroduction;

    [UnityEngine.SerializeField]private UILabel SpellCardSkill;
    [UnityEngine.SerializeField]private UILabel SpellCardIntroduction;

    [UnityEngine.SerializeField]private UILabel SettingCardSkill;
    [UnityEngine.SerializeField]private UILabel SettingCardIntroduction;
    [UnityEngine.SerializeField]private UnityEngine.GameObject _evolveInfoObjectRoot;
    [UnityEngine.SerializeField]private UILabel _normalTitleLavel;

    [UnityEngine.SerializeField]private UnityEngine.GameObject ReturnButton;
    [UnityEngine.SerializeField]private UnityEngine.GameObject CardIntroductionButton;
    [UnityEngine.SerializeField]private UIButton _favoriteButton;
    [UnityEngine.SerializeField]private UIButton _voiceButton;
    [UnityEngine.SerializeField]private UnityEngine.GameObject CardEvolButton;
    [UnityEngine.SerializeField]private UIButton _premiumCardConversionButton;

    [UnityEngine.SerializeField]private UnityEngine.GameObject RelationWrapperObj;
    [UnityEngine.SerializeField]private UnityEngine.GameObject RelationCardButton;
    [UnityEngine.SerializeField]private UnityEngine.GameObject RightButton;
    [UnityEngine.SerializeField]private UnityEngine.GameObject LeftButton;
    [UnityEngine.SerializeField]private UnityEngine.GameObject RelationBackButton;

    [UnityEngine.SerializeField]private UILabel DialogTitleLabel;
    [UnityEngine.SerializeField]private UILabel _cardNumLabel;
    [UnityEngine.SerializeField]private UILabel _nameValueLabel;
    [UnityEngine.SerializeField]private UILabel _classValueLabel;
    [UnityEngine.SerializeField]private UILabel _typeValueLabel;
    [UnityEngine.SerializeField]private UILabel _redEtherHaveValueLabel;
    [UnityEngine.SerializeField]private UILabel _evolutionButtonLabel;

    [UnityEngine.SerializeField]private UnityEngine.GameObject _cardVoiceLabelRoot;
    [UnityEngine.SerializeField]private UILabel _cardVoiceValueLabel;
    [UnityEngine.SerializeField]private UnityEngine.GameObject _cardSetLabelRoot;
    [UnityEngine.SerializeField]private UILabel _cardSetValueLabel;

    [UnityEngine.SerializeField]private UnityEngine.GameObject RedEtherFrame;
    [UnityEngine.SerializeField]private UnityEngine.GameObject RedEtherIcon;
    [UnityEngine.SerializeField]private UnityEngine.GameObject QuestionMark;

    [UnityEngine.SerializeField]private Wizard.PurchaseConfirm PurchaseConfirmPrefab;
    [UnityEngine.SerializeField]private Wizard.PremiumCardConversionDialogParts _premiumCardConversionDialogPrefab;

    [UnityEngine.SerializeField]private Wizard.CardCraftPanel _craftPanel;

    /// <summary>
    /// SetSortOrder gives these panels consecutive sorting orders in array order.
    /// </summary>
    [UnityEngine.SerializeField]private UIPanel[] _allPanel;
    [UnityEngine.SerializeField]private UIButton _blankColliderButton;

    public CardParameter CardData { get; private set; }

    /// <summary>
    /// Used only when SkillOption is scanned. The text is split on parentheses, and a segment that
    /// contains any of these option names is skipped, so IDs in those options never become related
    /// cards.
    /// </summary>
    readonly List<string> RELATION_CARD_SKILLOPTION_EXCLUDED_OPTIONS = new List<string>() { "effect_path", "se_path", "skill_voice" };
    readonly char[] RELATION_CARD_SKILLOPTION_SEPARATORS = new char[] { '(', ')' };
    /// <summary>
    /// A related ID whose decimal text starts with this prefix is still scanned recursively, but it
    /// is never added to the relation list or the parent map.
    /// </summary>
    private static readonly System.String RELATION_CARD_DISABLE_CARD_ID_HEADER = "80";
    /// <summary>
    /// For these two card IDs, UpdateRelation hides the relation button and runs no relation scan.
    /// </summary>
    private static readonly System.Int32[] RELATION_CARD_BUTTON_DISABLE_CARD_IDS = new System.Int32[] { 810014010, 810034010 };
    /// <summary>
    /// The card tweens to a local scale of 90 on open. AttachShadow uses 1/90 to cancel that scale
    /// on the shadow. kCARD_POS_Z is the resting depth of the open card.
    /// </summary>
    private static readonly float kCARD_SCALE = 90f;
    private static readonly float kCARD_POS_Z = -4f;
    private const float CARD_ANIMATION_TIME = 0.3f;
    /// <summary>
    /// True shows skill text and false shows flavour text. SetCardDetail resets it to true for
    /// every card, and the introduction button flips it.
    /// </summary>
    private bool _isShowCardAblityText = true;
    private const float CARD_ROTATION = 0.0f;

    /// <summary>
    /// Target scale of the clone in enlarged view mode, a little larger than the 90 used for the
    /// normal open pose.
    /// </summary>
    private readonly Vector3 CardViewScale = new Vector3(110f, 110f, 1f);

    /// <summary>
    /// SetCardDetail invokes this only when no related card is being viewed. SetDisableArrowButton
    /// overwrites it during Initialize.
    /// </summary>
    public System.Action OnDetailCardUpdate { get; set; }

    public System.Action OnCardNumChange { get; set; }

    /// <summary>
    /// _relationCardIds is the ordered list the relation view pages through.
    /// _relationCardParentDict maps each scanned card to the related IDs found in its text, and the
    /// keyword sort uses it.
    /// </summary>
    private List<int> _relationCardIds = new List<int>();
    private Dictionary<int, List<int>> _relationCardParentDict = new Dictionary<int, List<int>>(); // Dict<親カードID、リスト<子カードID>>
    private const string EVO_EFFECT_PATH = "cmn_deckedit_evo_1";
    private const float EVO_EFFECT_SCALE = 600f;
    /// <summary>
    /// Crafting needs enough red ether, a non-foil card, and either fewer than 3 copies counting
    /// spot cards, or no regular copy at all. With 2 regular and 1 spot copy (3 in total), crafting
    /// is refused. With 3 spot copies and 0 regular ones, it is allowed.
    /// </summary>
    private bool IsAbleToCraft
    {
        get
        {
            return 
                (PlayerStaticData.UserRedEtherCount >= CardData.UseRedEther)
                && !(CardData.IsFoil)
                && (GetPossessionCardNum(true) < 3 || GetPossessionCardNum(false) == 0);
        }
    }

    /// <summary>
    /// Liquefying needs at least one regular copy; spot cards are not counted.
    /// </summary>
    private bool IsAbleToDestruct
    {
        get
        {
            return GetPossessionCardNum(false) > 0;
        }
    }

    private const float FAVORITE_BUTTON_INVALID_TIME = 0.9f;
    private const int PREMIUM_CARD_CONVERSION_PARTICLE_NUM = 4;

    /// <summary>
    /// While the keyword dialog is shown in the listed scenes, its panel depths are raised by 120
    /// and it is moved to z -5 and y 0, so it draws in front of this panel.
    /// </summary>
    private const int KEYWORD_DIALOG_DEPTH = 120;
    private const int KEYWORD_DIALOG_POSITION_Z = -5;
    private const int KEYWORD_DIALOG_POSITION_Y = 0;
    private static readonly Vector3 KEYWORD_DIALOG_BACK_VIEW_POSITION = new Vector3(0, 0, KEYWORD_DIALOG_POSITION_Z);

    /// <summary>
    /// Default layer, replaced by the argument to Initialize. Initialize sets it before the card
    /// objects are built, because their layers are copied from it.
    /// </summary>
    private int LayerDetail = 14;

    /// <summary>
    /// _assetPathList holds the evolve-effect asset path. _assetTokenPathList holds related-card
    /// material paths. It is released and cleared on every relation page change and on close.
    /// </summary>
    private List<string> _assetPathList = new List<string>();
    private List<string> _assetTokenPathList = new List<string>();

    /// <summary>
    /// Kept for the whole life of the panel, so repeated voice taps cycle through the list and the
    /// previous card's voice banks can be unloaded.
    /// </summary>
    private CardVoiceManager _cardVoiceManager = new CardVoiceManager();
    /// <summary>
    /// False while a related card's assets load, through SetEnableButtons(false). It blocks the
    /// close taps, the keyword tap and the enlarged view.
    /// </summary>
    private bool _isAbleTapDialogObject = true;
    private bool _isCardTextDialogLayerSet = true;

    /// <summary>
    /// Shared by all instances and looked up with Shader.Find on first use.
    /// </summary>
    private static Shader _normalShader = null;
    private static Shader _premiumShader = null;

    public bool IsCardTextDialogLayerSet
    {
        get { return this._isCardTextDialogLayerSet; }
        set { this._isCardTextDialogLayerSet = value; }
    }

    /// <summary>
    /// _relationIndex is the current page in _relationCardIds. _relationCardBaseGameObject is the
    /// list item that opened the detail, reused when Back returns to the original card.
    /// </summary>
    private int _relationIndex = 0;
    private GameObject _relationCardBaseGameObject = null;
    /// <summary>
    /// When true, UpdateCardNum reads counts from the data manager rather than from the tapped list
    /// item.
    /// </summary>
    private bool _isOwnCardNum = false;
    public bool IsShowFlavorTextButton { get; set; }
    public bool IsShowFavoriteButton { get; set; }
    public bool IsShowVoiceButton { get; set; }
    public bool IsShowEvolutionButton { get; set; }
    public bool IsShowCraftButtons { get; set; }
    public bool IsShowPremiumCardConversionButton { get; set; }
    public bool IsPopularityVote { get; set; }

    public bool IsOwnCardNum
    {
        get { return _isOwnCardNum; }
        set { _isOwnCardNum = value; }
    }
    public bool IsShortageUI { get; set; }

    /// <summary>
    /// Whether the relation view is shown depends only on RelationWrapperObj being active. Many
    /// methods branch on it, so the wrapper must be toggled before they are called.
    /// </summary>
    public bool IsRelationCardViewing
    {
        get
        {
            return RelationWrapperObj.activeSelf;
        }
    }

    public bool LeftButtonVisible
    {
        set
        {
            LeftButton.SetActive(value);
        }
    }

    public bool RightButtonVisible
    {
        set
        {
            RightButton.SetActive(value);
        }
    }

    public bool IsEvolCard
    {
        get { return _isEvolCard; }
    }

    /// <summary>
    /// Closing the enlarged view and clearing isDetailOn here means that the next ShowCardDetail
    /// after a disable opens the panel rather than treating the tap as a close.
    /// </summary>
    void OnDisable()
    {
        if(isCardViewMode)
        {
            RemoveCardViewMode();
        }
        isDetailOn = false;
    }

    /// <summary>
    /// Hides without the cancel sound and without OnClose. When a tween is cut off, OnAnimationOver
    /// is called by hand; otherwise IsAnimationPlaying would stay true and block every later open.
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
        if (_keyWordDialog != null)
        {
            _keyWordDialog.Close();
        }
        if (IsAnimationPlaying)
        {
            iTween.Stop( UnitCardObject );
            iTween.Stop( SpellCardObject );
            iTween.Stop( FieldCardObject );
            OnAnimationOver();
        }
        DestroyDialogObject();
    }

    /// <summary>
    /// Releases both asset groups, stops voice playback and unloads every loaded voice bank after
    /// the fade-out time returned by Stop. It also destroys the material copy and the close dialog.
    /// </summary>
    protected override void OnDestroy()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
        _assetPathList.Clear();
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_assetTokenPathList);
        _assetTokenPathList.Clear();
        float fadeTime = _cardVoiceManager.Stop();
        _cardVoiceManager.UnloadAll(fadeTime);
        if (_keyWordDialog != null)
        {
            _keyWordDialog.Close();
        }
        if (_cardMaterial != null)
        {
            UnityEngine.Object.Destroy(_cardMaterial);
        }
        DestroyDialogObject();
        base.OnDestroy();
    }

    /// <summary>
    /// Destroys the helper dialog created by ShowCardDetail. The field is cleared so a repeated
    /// call does nothing.
    /// </summary>
    private void DestroyDialogObject()
    {
        if (_dialogForClose != null)
        {
            UnityEngine.Object.Destroy(_dialogForClose.gameObject);
            _dialogForClose = null;
        }
    }

    /// <summary>
    /// Must run once before the panel is shown. The master ID and LayerDetail are stored before
    /// InitializeCard because the card objects take their layer from LayerDetail. Buttons are
    /// cached last, so SetEnableButtons also covers the buttons inside the card objects.
    /// </summary>
    public void Initialize( int DetailLayer, CardMaster.CardMasterId cardMasterId, Wizard.IFormatBehavior formatBehaviorForCardPoolChange = null)
    {
        _formatBehaviorForCardPoolChange = formatBehaviorForCardPoolChange;
        ChangeCardMaster(cardMasterId);
        LayerDetail = DetailLayer;
        this.gameObject.layer = LayerDetail;
        InitializeCard();
        SetButtonEvent();
        SetDisableArrowButton();
        _enableButtonList = GetComponentsInChildren<UIButton>(true);
    }

    private CardMaster.CardMasterId _cardMasterId;
    /// <summary>
    /// Only stores the ID. Lookups made afterwards read from this card master.
    /// </summary>
    public void ChangeCardMaster(CardMaster.CardMasterId cardMasterId)
    {
        _cardMasterId = cardMasterId;
    }
    private void InitializeCard()
    {
        InitializeCardObject();
        InitializeCardMesh();
        InitializeCardDecoration();
    }

    /// <summary>
    /// Loads the unit, spell and field hand-card prefabs, instantiates each under CardTexture and
    /// leaves them inactive. The spell and field models start at local z -500. Each gets a
    /// BoxCollider and a UIWidget of depth 1 so NGUI sends it taps and drags.
    /// </summary>
    private void InitializeCardObject()
    {
        UnitCardObject = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("Unit", Cute.ResourcesManager.AssetLoadPathType.HandCard, true), true, false) as GameObject;
        SpellCardObject = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("Spell", Cute.ResourcesManager.AssetLoadPathType.HandCard, true), true, false) as GameObject;
        FieldCardObject = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("Field", Cute.ResourcesManager.AssetLoadPathType.HandCard, true), true, false) as GameObject;
        
        // AddChild returns the new instance, so the field now holds the scene copy rather than the
        // loaded prefab.
        UnitCardObject = NGUITools.AddChild(CardTexture, UnitCardObject);
        UnitCardObject.SetActive(false);
        SpellCardObject = NGUITools.AddChild(CardTexture, SpellCardObject);
        SpellCardObject.SetActive(false);
        FieldCardObject = NGUITools.AddChild(CardTexture, FieldCardObject);
        FieldCardObject.SetActive(false);
        
        FieldCardObject.transform.localPosition = 
        SpellCardObject.transform.localPosition = new Vector3(0f, 0f, -500f);
        
        UIManager.GetInstance().SetLayerRecursive(UnitCardObject.transform, LayerDetail);
        UIManager.GetInstance().SetLayerRecursive(SpellCardObject.transform, LayerDetail);
        UIManager.GetInstance().SetLayerRecursive(FieldCardObject.transform, LayerDetail);

        UnitCardCollider = UnitCardObject.AddComponent<UnityEngine.BoxCollider>();
        SpellCardCollider = SpellCardObject.AddComponent<UnityEngine.BoxCollider>();
        FieldCardCollider = FieldCardObject.AddComponent<UnityEngine.BoxCollider>();
        UnitCardCollider.size = SpellCardCollider.size = FieldCardCollider.size = new UnityEngine.Vector3(3.6f, 5.5f, 1f);
        
        UnitCardObject.AddComponent<UIWidget>().depth = SpellCardObject.AddComponent<UIWidget>().depth = FieldCardObject.AddComponent<UIWidget>().depth = 1;
        
        // One rotation-only icon is added to each card model. UpdateCardImage toggles it per card.
        GameObject rotationOnlyIconPrefab = Resources.Load("Prefab/CardDeco/RotationOnlyIcon") as GameObject;
        _rotationOnlyIconSpell = NGUITools.AddChild(SpellCardObject, rotationOnlyIconPrefab);
        _rotationOnlyIconFollower = NGUITools.AddChild(UnitCardObject, rotationOnlyIconPrefab);
        _rotationOnlyIconAmulet = NGUITools.AddChild(FieldCardObject, rotationOnlyIconPrefab);
    }

    /// <summary>
    /// Each card model must contain at least two MeshFilters. The first gets the high-detail frame
    /// mesh and the second the low-detail one, matching the LOD levels UpdateCardImage fills. Both
    /// filters then get the same rotation: 180 degrees about Y plus the first filter's rotation.y
    /// value.
    /// </summary>
    private void InitializeCardMesh()
    {
        MeshFilter[] UnitFilters = UnitCardObject.GetComponentsInChildren<MeshFilter>();
        UnityEngine.Mesh HighUnitMesh = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Mesh>( Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_card_unit", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true), true, false );
        UnityEngine.Mesh LowUnitMesh = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Mesh>( Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_card_unit_low", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true), true, false );
        UnitFilters[0].sharedMesh = HighUnitMesh;
        UnitFilters[1].sharedMesh = LowUnitMesh;
        Quaternion UnitQuartenion = Quaternion.Euler( 0f, UnitFilters[0].transform.rotation.y + 180f, 0f );
        UnitFilters[0].transform.rotation = UnitFilters[1].transform.rotation = UnitQuartenion;

        MeshFilter[] SpellFilters = SpellCardObject.GetComponentsInChildren<MeshFilter>();
        UnityEngine.Mesh HighSpellMesh = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Mesh>( Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_card_spell", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true), true, false );
        UnityEngine.Mesh LowSpellMesh = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Mesh>( Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_card_spell_low", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true), true, false );
        SpellFilters[0].sharedMesh = HighSpellMesh;
        SpellFilters[1].sharedMesh = LowSpellMesh;
        Quaternion SpellQuartenion = Quaternion.Euler( 0f, SpellFilters[0].transform.rotation.y + 180f, 0f );
        SpellFilters[0].transform.rotation = SpellFilters[1].transform.rotation = SpellQuartenion;

        MeshFilter[] FieldFilters = FieldCardObject.GetComponentsInChildren<MeshFilter>();
        UnityEngine.Mesh HighFieldMesh = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Mesh>( Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_card_field", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true), true, false );
        UnityEngine.Mesh LowFieldMesh = Cute.Toolbox.ResourcesManager.LoadObject<UnityEngine.Mesh>( Cute.Toolbox.ResourcesManager.GetAssetTypePath("md_card_field_low", Cute.ResourcesManager.AssetLoadPathType.CardFrameMesh, true), true, false );
        FieldFilters[0].sharedMesh = HighFieldMesh;
        FieldFilters[1].sharedMesh = LowFieldMesh;
        Quaternion FieldQuartenion = Quaternion.Euler( 0f, FieldFilters[0].transform.rotation.y + 180f, 0f );
        FieldFilters[0].transform.rotation = FieldFilters[1].transform.rotation = FieldQuartenion;
    }

    /// <summary>
    /// The local GameObjects share names with the label fields. The this. assignments at the end
    /// store the UILabel found inside each instance. Only the follower model gets attack and life
    /// icons.
    /// </summary>
    private void InitializeCardDecoration()
    {
        GameObject CostPrefab = Resources.Load( "Prefab/CardDeco/Cost" ) as GameObject;
        GameObject AtkPrefab = Resources.Load( "Prefab/CardDeco/Atk" ) as GameObject;
        GameObject LifePrefab = Resources.Load( "Prefab/CardDeco/Life" ) as GameObject;
        GameObject NamePrefab = Resources.Load( "Prefab/CardDeco/Name" ) as GameObject;
        GameObject UnitCost = NGUITools.AddChild(UnitCardObject, CostPrefab);
        GameObject UnitAtk  = NGUITools.AddChild(UnitCardObject, AtkPrefab);
        GameObject UnitLife = NGUITools.AddChild(UnitCardObject, LifePrefab);
        GameObject UnitName = NGUITools.AddChild(UnitCardObject, NamePrefab);
        GameObject SpellCost = NGUITools.AddChild(SpellCardObject, CostPrefab);
        GameObject SpellName = NGUITools.AddChild(SpellCardObject, NamePrefab);
        GameObject FieldCost = NGUITools.AddChild(FieldCardObject, CostPrefab);
        GameObject FieldName = NGUITools.AddChild(FieldCardObject, NamePrefab);
        
        UnitCost.transform.localPosition = SpellCost.transform.localPosition = FieldCost.transform.localPosition = Global.POSITION_COST_ICON;
        UnitCost.transform.localScale = SpellCost.transform.localScale = FieldCost.transform.localScale = Global.SCALE_CARD_ICON;
        UnitName.transform.localPosition = SpellName.transform.localPosition = FieldName.transform.localPosition = Global.POSITION_NAME_TEXT;
        UnitName.transform.localScale = SpellName.transform.localScale = FieldName.transform.localScale = Global.SCALE_NAME_TEXT;
        UnitAtk.transform.localPosition = Global.POSITION_ATK_ICON;
        UnitLife.transform.localPosition = Global.POSITION_LIFE_ICON;
        UnitAtk.transform.localScale = UnitLife.transform.localScale = Global.SCALE_CARD_ICON;

        // Each decoration prefab must hold a child with exactly this name; otherwise Find returns
        // null and GetComponent throws.
        this.UnitCost = UnitCost.transform.Find("CostLabel").GetComponent<UILabel>();
        this.UnitAtk = UnitAtk.transform.Find("AtkLabel").GetComponent<UILabel>();
        this.UnitLife = UnitLife.transform.Find("LifeLabel").GetComponent<UILabel>();
        this.UnitName = UnitName.transform.Find("NameLabel").GetComponent<UILabel>();
        this.SpellCost = SpellCost.transform.Find("CostLabel").GetComponent<UILabel>();
        this.SpellName = SpellName.transform.Find("NameLabel").GetComponent<UILabel>();
        this.FieldCost = FieldCost.transform.Find("CostLabel").GetComponent<UILabel>();
        this.FieldName = FieldName.transform.Find("NameLabel").GetComponent<UILabel>();
    }

    /// <summary>
    /// Close targets (return, blank collider, dark panel and frame) all go through
    /// OnPushCardDetailOn. A tap on a card model opens the enlarged view. Drags on the card, frame,
    /// text and keyword icon all feed OnSwipeCard.
    /// </summary>
    private void SetButtonEvent()
    {
        UIEventListener.Get(ReturnButton).onClick += new UIEventListener.VoidDelegate(OnPushCardDetailOn);
        UIEventListener.Get(_blankColliderButton.gameObject).onClick += new UIEventListener.VoidDelegate(OnPushCardDetailOn);
        UIEventListener.Get(DarkPanel.gameObject).onClick += new UIEventListener.VoidDelegate(OnPushCardDetailOn);
        UIEventListener.Get(Frame.gameObject).onClick += new UIEventListener.VoidDelegate(OnPushCardDetailOn);
        UIEventListener.Get(CardIntroductionButton).onClick += new UIEventListener.VoidDelegate(OnClickChangeCardTextTypeButton);
        UIEventListener.Get(CardViewBG).onClick += new UIEventListener.VoidDelegate(OnCloseCardViewMode);
        UIEventListener.Get(UnitCardObject).onClick += new UIEventListener.VoidDelegate(OnOpenCardViewMode);
        UIEventListener.Get(SpellCardObject).onClick += new UIEventListener.VoidDelegate(OnOpenCardViewMode);
        UIEventListener.Get(FieldCardObject).onClick += new UIEventListener.VoidDelegate(OnOpenCardViewMode);
        UIEventListener.Get(_favoriteButton.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickFavoriteButton);
        UIEventListener.Get(_voiceButton.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickVoiceButton);
        UIEventListener.Get(_premiumCardConversionButton.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickPremiumCardConversionButton);
        UIEventListener.Get(CardEvolButton).onClick += new UIEventListener.VoidDelegate(OnClickEvolutionButton);
        UIEventListener.Get(UnitCardObject).onDrag += new UIEventListener.VectorDelegate(OnSwipeCard);
        UIEventListener.Get(SpellCardObject).onDrag += new UIEventListener.VectorDelegate(OnSwipeCard);
        UIEventListener.Get(FieldCardObject).onDrag += new UIEventListener.VectorDelegate(OnSwipeCard);
        UIEventListener.Get(Frame).onDrag += new UIEventListener.VectorDelegate(OnSwipeCard);
        UIEventListener.Get(CardText).onDrag += new UIEventListener.VectorDelegate(OnSwipeCard);
        UIEventListener.Get(QuestionMark).onDrag += new UIEventListener.VectorDelegate(OnSwipeCard);
        UIEventListener.Get(RelationCardButton).onClick += new UIEventListener.VoidDelegate(OnPushRelationCardButton);
        UIEventListener.Get(RelationBackButton).onClick += new UIEventListener.VoidDelegate(OnPushRelationBackButton);
        UIEventListener.Get(RightButton).onClick += new UIEventListener.VoidDelegate(OnPushRightButton);
        UIEventListener.Get(LeftButton).onClick += new UIEventListener.VoidDelegate(OnPushLeftButton);

        // Both delegates play the decide sound and open a confirm dialog. The dialog's OK button
        // then runs StartCardDestruct or StartCardCraft, which recheck whether the action is
        // allowed.
        System.Action destructButtonDelegate = () =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            CreateDialog(StartCardDestruct, false);
        };
        System.Action craftButtonDelegate = () =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            CreateDialog(StartCardCraft, true);
        };

        _craftPanel.Init(craftButtonDelegate, destructButtonDelegate);

        // This assignment replaces any earlier click handler. For evolve-choice cards only the
        // evolved description is searched for keywords; otherwise the normal and evolved
        // descriptions are joined.
        UIEventListener.Get(QuestionMark).onClick = delegate (GameObject g)
        {
            if (!_isAbleTapDialogObject)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            UILabel keyWordLabel = GetKeyWordLabel();
            string description = string.Empty;                
            if (CardData.IsEvolveChoiceCard)
            {
                description = CardData.ConvertedEvoSkillDescription;
            }
            else
            {
                description = CardData.ConvertedSkillDescription + CardData.ConvertedEvoSkillDescription;
            }
            _keyWordDialog = Wizard.Battle.View.BattlePlayerView.CreateKeyPanel(description, keyWordLabel, _cardMasterId);
            // Only in these scenes is the keyword dialog moved onto this panel's layer and raised
            // 120 depth steps. In other scenes it keeps the placement CreateKeyPanel gave it.
            switch (UIManager.GetInstance().GetCurrentScene())
            {
            case UIManager.ViewScene.LotteryPage:
            case UIManager.ViewScene.Battle:
            case UIManager.ViewScene.Colosseum:
            case UIManager.ViewScene.QuestSelectionPage:
            case UIManager.ViewScene.LoginBonus:
                if (IsCardTextDialogLayerSet) // テキストダイアログを出す時だけレイヤーの設定を行う。
                {
                    _keyWordDialog.SetPanelDepth(KEYWORD_DIALOG_DEPTH);
                    Vector3 localPos = _keyWordDialog.gameObject.transform.localPosition;
                    localPos.z = KEYWORD_DIALOG_POSITION_Z;
                    localPos.y = KEYWORD_DIALOG_POSITION_Y;
                    _keyWordDialog.gameObject.transform.localPosition = localPos;
                    ChangeLayer(_keyWordDialog.gameObject, LayerDetail);
                    _keyWordDialog.SetBackViewLayer(LayerDetail);
                    _keyWordDialog.SetBackViewPosition(KEYWORD_DIALOG_BACK_VIEW_POSITION);
                    // Every inner panel gets the same depth offset, so the relative order inside
                    // the dialog is kept.
                    foreach (var panel in _keyWordDialog.InsideObject.GetComponentsInChildren<UIPanel>())
                    {
                        panel.depth += KEYWORD_DIALOG_DEPTH;
                    }
                }
                break;
            }
        };

        // QuestionMarkボタンを押している際の色変更処理
        UIEventListener.Get(QuestionMark).onPress += delegate (GameObject g, bool state)
        {
            // The label picked from the touch point is highlighted while pressed and restored on
            // release.
            UILabel keyWordLabel = GetKeyWordLabel();
            if (keyWordLabel != null)
            {
                Wizard.Battle.View.BattlePlayerView.PressKeyWordColorChange(keyWordLabel, state);
            }
        };

        // QuestionMarkをドラッグした際はキーワードを変色処理いったん終了
        UIEventListener.Get(QuestionMark).onDragStart += delegate (GameObject g)
        {
            // On drag the highlight is cleared. For followers both skill labels are reset, because
            // the press may have targeted either of them.
            if (UnitCardTextScrollView.gameObject.activeInHierarchy)
            {
                Wizard.Battle.View.BattlePlayerView.SetKeyWordLabelColor(UnitCardSkill, "[ffcd45]");
                Wizard.Battle.View.BattlePlayerView.SetKeyWordLabelColor(UnitCardEvoSkill, "[ffcd45]");
            }
            else
            {
                UILabel keyWordLabel = GetKeyWordLabel();
                if (keyWordLabel != null)
                {
                    Wizard.Battle.View.BattlePlayerView.SetKeyWordLabelColor(keyWordLabel, "[ffcd45]");
                }
            }
        };
    }

    /// <summary>
    /// Loads the "dummy" quest atlas and attaches a UISpriteAtlasOverwriter to the dialog, with the
    /// dialog itself as the target object.
    /// </summary>
    private void AddAtlasOverrider(DialogBase dialog)
    {
        UIAtlas dummyAtlas = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("dummy", Cute.ResourcesManager.AssetLoadPathType.QuestAtlas, true), true, false).GetComponent<UIAtlas>();
        var targetObjects = new UISpriteAtlasOverwriter.TargetObject[] { new UISpriteAtlasOverwriter.TargetObject(dialog.gameObject, true) };
        NGUITools.AddMissingComponent<UISpriteAtlasOverwriter>(dialog.gameObject).Init(dummyAtlas, targetObjects);
    }

    /// <summary>
    /// For followers, the label is chosen by where the last touch hit. The skill label is briefly
    /// reparented to this transform so that its localPosition is in the same space as the hit
    /// point, then put back. Its bottom edge is its y minus the printed height. A hit above that
    /// edge prefers the normal skill label; a hit below prefers the evolve label. A label whose
    /// text is empty or a single space is skipped. Spells and amulets have one label each, and null
    /// is returned when no text view is active.
    /// </summary>
    private UILabel GetKeyWordLabel()
    {
        if (UnitCardTextScrollView.gameObject.activeInHierarchy)
        {
            Transform temp = UnitCardSkill.transform.parent;
            UnitCardSkill.transform.SetParent(base.transform);
            // Example: the label sits at y 100 with a printed height of 60, so its bottom edge is
            // 40. A hit at y 55 picks UnitCardSkill, and a hit at y 20 picks UnitCardEvoSkill.
            Vector3 unitCardSkillLowerPos = UnitCardSkill.transform.localPosition - new Vector3(0f, (float)UnitCardSkill.printedSize.y, 0.0f);
            UnitCardSkill.transform.SetParent(temp);
            Vector3 hitPointPos = base.transform.InverseTransformPoint(UICamera.lastHit.point);
            if (unitCardSkillLowerPos.y < hitPointPos.y)
            {
                if (!string.IsNullOrEmpty(UnitCardSkill.text) && UnitCardSkill.text != " ")
                {
                    return UnitCardSkill;
                }
                else if (!string.IsNullOrEmpty(UnitCardEvoSkill.text) && UnitCardEvoSkill.text != " ")
                {
                    return UnitCardEvoSkill;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(UnitCardEvoSkill.text) && UnitCardEvoSkill.text != " ")
                {
                    return UnitCardEvoSkill;
                }
                else if (!string.IsNullOrEmpty(UnitCardSkill.text) && UnitCardSkill.text != " ")
                {
                    return UnitCardSkill;
                }
            }
        }
        else if (SpellCardTextScrollView.gameObject.activeInHierarchy)
        {
            return SpellCardSkill;
        }
        else if (SettingCardTextScrollView.gameObject.activeInHierarchy)
        {
            return SettingCardSkill;
        }

        return null;
    }

    /// <summary>
    /// Acts as a toggle through ShowCardDetail. The info sound plays only when the panel actually
    /// opened.
    /// </summary>
    public void OnPushCardDetailOn(GameObject g)
    {
        if (!_isAbleTapDialogObject)
        {
            return;
        }
        if (ShowCardDetail(g))
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO);
        }
    }

    /// <summary>
    /// Opening is refused while a tween runs, so a quick second tap does not restart the animation.
    /// </summary>
    public bool IsEnableShowDetail
    {
        get
        {
            if (IsAnimationPlaying) // ちらつき防止
            { 
                return false; 
            }
            return true;
        }
    }
    /// <summary>
    /// When the panel is already open, the tap closes it and the method returns false. Otherwise
    /// the tapped object must carry a CharIdx component that supplies the card ID. The flags are
    /// set before SetCardDetail, and OpenCardAnimation later clears IsAnimationPlaying through
    /// OnAnimationOver.
    /// </summary>
    public bool ShowCardDetail(UnityEngine.GameObject g)
    {
        if (isDetailOn)
        {
            // 閉じる
            CloseDefault(true);
            return false;
        }

        if (!IsEnableShowDetail)
        {
            return false;
        }

        CharIdx charIdx = g.GetComponent<CharIdx>();
        if (!charIdx)
        {
            return false;
        }

        isDetailOn = true;
        IsAnimationPlaying = true;
        this.gameObject.SetActive(true);
        DarkPanel.SetActive(true);
        DestroyDialogObject();
        _dialogForClose = UIManager.GetInstance().DialogManager.CreateDialogBaseOpenCardDetail(this);
        SetCardDetail(charIdx.GetCardId(), g, true);
        OpenCardAnimation();
        return true;
    }

    /// <summary>
    /// The count badge pops from 0.01 to full size only when at least one copy, spot cards
    /// included, is owned. The active card model grows from scale 1 to 90 and moves to the centre
    /// at z -4. The move's oncomplete calls OnAnimationOver by name, so renaming that method
    /// silently leaves IsAnimationPlaying true.
    /// </summary>
    private void OpenCardAnimation()
    {
        iTween.Stop(CardNum);
        if (GetPossessionCardNum(true) > 0)
        {
            CardNum.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            iTween.ScaleTo(CardNum, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", CARD_ANIMATION_TIME));
        }
        else
        {
            CardNum.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        GameObject cardObject = null;
        CardBasePrm.CharaType charaType = CardData.CharType;
        if (CardBasePrm.IsFollowerCard(charaType))
        {
            cardObject = UnitCardObject;
        }
        else if (CardBasePrm.IsSpellCard(charaType))
        {
            cardObject = SpellCardObject;
        }
        else
        {
            cardObject = FieldCardObject;
        }
        // Resetting to 1 first makes every open, including relation page changes, start from the
        // small pose.
        cardObject.transform.localScale = new Vector3(1f, 1f, 1f);
        iTween.Stop(cardObject);
        iTween.ScaleTo(cardObject, iTween.Hash(
            "islocal", true,
            "scale", new Vector3(kCARD_SCALE, kCARD_SCALE, 1f),
            "time", CARD_ANIMATION_TIME,
            "easetype", iTween.EaseType.easeOutExpo));
        iTween.MoveTo(cardObject, iTween.Hash(
            "islocal", true,
            "x", 0f,
            "y", 0f,
            "z", kCARD_POS_Z,
            "time", CARD_ANIMATION_TIME,
            "oncompletetarget", this.gameObject,
            "oncomplete", "OnAnimationOver",
            "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// The end point of every tween that sets IsAnimationPlaying. It is also called by hand from
    /// Hide.
    /// </summary>
    private void OnAnimationOver()
    {
        IsAnimationPlaying = false;
        UnitCardCollider.size = SpellCardCollider.size = FieldCardCollider.size = new UnityEngine.Vector3(3.6f, 5.5f, 1f);
    }

    /// <summary>
    /// Ignored when the panel is closed or an animation is running. If the enlarged view is open,
    /// only that view closes, and a second call closes the panel. The cancel sound plays only if
    /// the object was still active.
    /// </summary>
    public void CloseDefault(bool playSe)
    {
        if (!isDetailOn || isAnimation || IsAnimationPlaying)
        {
            return;
        }

        if (isCardViewMode)
        {
            OnCloseCardViewMode();
            return;
        }

        isDetailOn = false;
        DarkPanel.SetActive(false);
        if (gameObject.activeSelf & playSe)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
        }
        this.gameObject.SetActive(false);
        if(_evolEffect != null)
        {
            UnityEngine.Object.Destroy(_evolEffect.gameObject);
        }

        // Releasing the token group here drops the related-card materials loaded by
        // RereshRelation; the list is cleared so the next relation page starts empty.
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_assetTokenPathList);
        _assetTokenPathList.Clear();
        DestroyDialogObject();
        Cute.EventExtension.Call(OnClose);
    }

    /// <summary>
    /// Central refresh used by every navigation path. It sets CardData first, because each update
    /// step reads it. Relation mode is left before the buttons and counts are updated only when
    /// isUpdateRelation is true. Relation page changes pass false, so the relation list and the
    /// wrapper stay as they are.
    /// </summary>
    private void SetCardDetail(int cardId, GameObject card2dObj = null, bool isUpdateRelation = true)
    {
        CardData = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(cardId);
        if (isUpdateRelation)
        {
            RelationWrapperObj.SetActive(false);
        }
        iTween.Stop(gameObject);
        _isEvolCard = CardData.IsEvolveChoiceCard;
        _isShowCardAblityText = true;
        UpdateCardImage();
        var systemText = Wizard.Data.SystemText;
        _nameValueLabel.text = CardData.CardName;
        // Example: clan value 1 gives index 5, which formats as "05", so the key is "Common_0105".
        int clanTextIndex = 4 + (int)CardData.Clan;
        _classValueLabel.text = systemText.Get("Common_01" + clanTextIndex.ToString("00"));
        _typeValueLabel.text = CardData.TribeName;
        // A tribe of "ALL" is shown as "-".
        if (_typeValueLabel.text == "ALL")
        {
            _typeValueLabel.text = "-";
        }
        UpdateCardText();
        _isFavoriteButtonEnabled = true;
        UpdateButtonState();
        UpdateCreateLiquefyButton();
        if (isUpdateRelation)
        {
            UpdateRelation(cardId);
            DialogTitleLabel.text = Wizard.Data.SystemText.Get("Card_0135");
        }
        UpdateCardNum(card2dObj);
        // While a related card is shown, the base list item is kept, so Back can hand it to
        // SetCardDetail again and the count shown is that of the list entry.
        if (!IsRelationCardViewing)
        {
            _relationCardBaseGameObject = card2dObj;
            Cute.EventExtension.Call(OnDetailCardUpdate);
        }
    }

    /// <summary>
    /// Rebuilds the relation list for cardId. The list is reset first, then filled by the recursive
    /// scan from ParseIdsFunc. If the sort table has an entry for this card's normal ID, that entry
    /// replaces the scanned list outright. Otherwise the scanned list is sorted by keyword order,
    /// and then partly re-sorted when any listed card has its own table entry.
    /// </summary>
    private void UpdateRelation( int cardId )
    {
        _relationCardIds.Clear();
        _relationCardParentDict.Clear();
        _relationIndex = 0;
        _originalCardId = cardId;

        if( RELATION_CARD_BUTTON_DISABLE_CARD_IDS.Contains( cardId ) )
        {
            RelationCardButton.SetActive( false );
        }
        else
        {
            var cardsParams = CardMaster.GetInstance(_cardMasterId);
            if (cardsParams != null)
            {
                List<CardParameter> allParams = new List<CardParameter>(cardsParams.GetAllParameters());
                ParseIdsFunc(allParams, cardId);
            }
            var relationCardSortDic = Wizard.Data.Master.RelationCardSortDic;
            // This lookup goes through GetInstanceForBattle rather than the _cardMasterId instance
            // used elsewhere.
            var param = Wizard.CardMaster.GetInstanceForBattle().GetCardParameterFromId( cardId );
            if( relationCardSortDic.ContainsKey( param.NormalCardId ) )
            {
                // Copying the table entry keeps later edits to _relationCardIds out of the shared
                // master data. IDs found by the scan but missing from the table are dropped.
                _relationCardIds = new List<int>( relationCardSortDic[param.NormalCardId] );
            }
            else // 並び替えを行う。
            {
                _relationCardIds = SortRelationCardByKeyWordTextOrder(_relationCardIds);
            }

            // カードIDではどちらが最初に出てくるかわからない(ゾンビなどはい出し(コーラル)、など、ポリモーフィックを持つカードと持たないカードが存在する)ため、先にチェックをかける
            bool containPolymorph = false;
            // If no listed card has its own table entry, SortPartOfRelationCard would change
            // nothing, so the check avoids the call.
            foreach (int cardIdInList in _relationCardIds)
            {
                if (relationCardSortDic.ContainsKey(cardIdInList))
                {
                    containPolymorph = true;
                    break;
                }
            }

            if (!relationCardSortDic.ContainsKey(param.NormalCardId))
            {
                // 元カードから派生している場合はそのカードと同じ派生元のカードの次に来るようなアルゴリズム
                if (containPolymorph)
                {
                    _relationCardIds = SortPartOfRelationCard(_relationCardIds, param.NormalCardId);
                }
            }
        }
    }

    /// <summary>
    /// 並び順の武装が保存されているSortDicの要素を考慮して、cardIdを順序を保ったままソートにかける
    /// </summary>
    /// <param name="originalList">元のリスト</param>
    /// <returns>ソート後のリスト</returns>
    private static List<int> SortPartOfRelationCard(List<int> originalList, int cardId)
    {
        List<int> sortedCardIdList = new List<int>(); ;
        sortedCardIdList.AddRange(originalList);
        var relationCardSortDic = Wizard.Data.Master.RelationCardSortDic;

        // For each listed card that has a table, the first position of every table ID in the
        // original list is found. Matched IDs are written back into those positions in ascending
        // slot order, so the group keeps its slots but takes the table's order. Positions always
        // come from the original list, so a later table overwrites the slots an earlier one wrote.
        foreach (int originalCardId in originalList)
        {
            List<int> sortList;
            if (relationCardSortDic.TryGetValue(originalCardId, out sortList))
            {
                List<int> indices = new List<int>();
                for (int i = 0; i < sortList.Count; i++)
                {
                    var sortId = sortList[i];
                    for (int j = 0; j < originalList.Count; j++)
                    {
                        if (originalList[j] == sortId)
                        {
                            indices.Add(j);
                            break;
                        }
                    }
                }

                // Example: with the list [A, X, C, B] and a table [B, C], the matched indices 3
                // and 2 are sorted to 2 and 3, giving [A, X, B, C]. Table IDs that are not in the
                // list are skipped, and the written values are the matched IDs in the table's own
                // order.
                List<int> matchedIds = indices.Select(i => originalList[i]).ToList();
                indices.Sort();
                for (int index = 0; index < indices.Count; index++)
                {
                    int listIndex = indices[index];
                    sortedCardIdList[listIndex] = matchedIds[index];
                }
            }
        }
        return sortedCardIdList;
    }

    /// <summary>
    /// Lists of zero or one entry are returned unchanged. For each keyword in the current card's
    /// text, in order, the first card ID described by that keyword is taken if it is related. Then
    /// every related card ID described by that card's own keywords follows, each pulling in its
    /// recorded children. Related IDs still missing are appended at the end in their scanned order.
    /// The Contains checks keep each ID to a single entry.
    /// </summary>
    private List<int> SortRelationCardByKeyWordTextOrder(List<int> originalList)
    {
        if (originalList.Count < 2)
        {
            return originalList;
        }

        var temp = new List<int>();
        var keyWords = GetKeywordListInCard(CardData.CardId);
        for (int i = 0; i < keyWords.Count; i++)
        {
            List<int> orderedList = GetCardIdsInKeyword(keyWords[i]);
            if (orderedList.Count == 0)
            {
                continue;
            }

            // Only the first ID of a keyword description is treated as the main card. Further IDs
            // from the same keyword are added just through the child keywords or by the final
            // loop.
            int cardId = orderedList[0];
            if (!originalList.Contains(cardId))
            {
                continue;
            }

            if (!temp.Contains(cardId))
            {
                temp.Add(cardId);
            }

            List<string> childKeyWords = GetKeywordListInCard(cardId);
            for (int j = 0; j < childKeyWords.Count; j++)
            {
                var childOrderedList = GetCardIdsInKeyword(childKeyWords[j]);
                if (childOrderedList.Count == 0)
                {
                    continue;
                }

                for (int k = 0; k < childOrderedList.Count; k++)
                {
                    int childCardId = childOrderedList[k];
                    if (originalList.Contains(childCardId) && !temp.Contains(childCardId))
                    {
                        temp.Add(childCardId);
                    }

                    // Children are pulled in for every described ID after the first here. The
                    // first one's children are added right after this loop.
                    if (k > 0)
                    {
                        AddNonAppearedRelationCardId(childCardId, ref temp);
                    }
                }

                AddNonAppearedRelationCardId(childOrderedList[0], ref temp);
            }

            AddNonAppearedRelationCardId(cardId, ref temp);
        }

        foreach (int cardId in originalList)
        {
            if (!temp.Contains(cardId))
            {
                temp.Add(cardId);
            }
        }

        return temp;
    }

    /// <summary>
    /// Appends the recorded children of parentCardId that are not yet in the list, in the order
    /// they were recorded. A parent with no entry adds nothing.
    /// </summary>
    private void AddNonAppearedRelationCardId(int parentCardId, ref List<int> sortedCardIdList)
    {
        List<int> childCardIds;
        if (!_relationCardParentDict.TryGetValue(parentCardId, out childCardIds))
        {
            return;
        }

        foreach (var childCardId in childCardIds)
        {
            if (!sortedCardIdList.Contains(childCardId))
            {
                sortedCardIdList.Add(childCardId);
            }
        }
    }

    /// <summary>
    /// Keywords come from the looked-up card's skill description. The evolve description is added
    /// when the displayed CardData is a follower; the check reads CardData, not the looked-up card.
    /// </summary>
    private List<string> GetKeywordListInCard(int cardId)
    {
        var cardParam = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(cardId);
        var result = BattleKeywordInfoListMgr.GetKeywords(cardParam.ConvertedSkillDescription).ToList();

        // フォロワーなら進化スキル部分のキーワードも適用させる
        if (CardBasePrm.IsFollowerCard(CardData.CharType))
        {
            result.AddRange(BattleKeywordInfoListMgr.GetKeywords(cardParam.ConvertedEvoSkillDescription).ToList());
        }

        return result;
    }

    /// <summary>
    /// Returns an empty list when the keyword is unknown, so callers can test Count rather than
    /// null.
    /// </summary>
    private List<int> GetCardIdsInKeyword(string keyword)
    {
        List<int> result = new List<int>();
        if (Wizard.Data.Master.BattleKeyWordDic.ContainsKey(keyword))
        {
            result.AddRange(BattleKeywordInfoListMgr.GetCardIdsInDesc(Wizard.Data.Master.BattleKeyWordDic[keyword]));
        }

        return result;
    }

    /// <summary>
    /// Activates exactly one card model for the card type and fills its labels. It loads the art
    /// material and, if one was found, switches it to the foil or normal shader. The shared frame,
    /// a fresh copy of the art, and the class icon material go onto the first renderer of every LOD
    /// level. Spells and amulets load from the spell material path, while followers use the unit
    /// path with _isEvolCard picking the evolved art. A failed load is logged and leaves the art
    /// slot null.
    /// </summary>
    private void UpdateCardImage()
    {
        var cardMaster = Wizard.CardMaster.GetInstance(_cardMasterId);
        int cardId = CardData.CardId;
        CardParameter cardParameter = cardMaster.GetCardParameterFromId(cardId);
        int resourceCardId = cardParameter.ResourceCardId;
        int rarity = CardData.Rarity;
        CardBasePrm.CharaType charaType = CardData.CharType;
        var targetObj = default(GameObject);
        Material cardMaterial = null;
        bool FollowerCard = CardBasePrm.IsFollowerCard(charaType);
        bool SpellCard = CardBasePrm.IsSpellCard(charaType);
        bool AmuletCard = CardBasePrm.IsAmuletCard(charaType);
        // The three flags come from separate type checks, so at most one model is active. Each
        // case below assigns targetObj for its type.
        UnitCardObject.SetActive(FollowerCard && !SpellCard && !AmuletCard);
        SpellCardObject.SetActive(!FollowerCard && SpellCard && !AmuletCard);
        FieldCardObject.SetActive(!FollowerCard && !SpellCard && AmuletCard);
        if (SpellCard)
        {
            targetObj = SpellCardObject;
            try
            {
                cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(resourceCardId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false, CardMaster.IsMutationCardCheck(cardMaster.GetCardParameterFromId(cardId).BaseCardId), cardMaster.GetCardParameterFromId(resourceCardId).CharType);
                CardShaderDefine.ReplaceShader(cardMaterial);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                LocalLog.AccumulateTraceLog(e.ToString());
            }
            _rotationOnlyIconSpell.SetActive(cardParameter.IsResurgentCard);
            SpellCost.text = CardData.Cost.ToString();
            SpellName.text = CardData.CardName;
            Global.SetRepositionNameLabel(SpellName, CardData.CardName);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(SpellCost, CardData.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(SpellName, CardData.IsFoil);
        }
        else if (AmuletCard)
        {
            targetObj = FieldCardObject;
            try
            {
                cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(resourceCardId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false, CardMaster.IsMutationCardCheck(cardMaster.GetCardParameterFromId(cardId).BaseCardId), cardMaster.GetCardParameterFromId(resourceCardId).CharType);
                CardShaderDefine.ReplaceShader(cardMaterial);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                LocalLog.AccumulateTraceLog(e.ToString());
            }
            _rotationOnlyIconAmulet.SetActive(cardParameter.IsResurgentCard);        
            FieldCost.text = CardData.Cost.ToString();
            FieldName.text = CardData.CardName;
            Global.SetRepositionNameLabel(FieldName, CardData.CardName);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(FieldCost, CardData.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(FieldName, CardData.IsFoil);
        }
        else if (FollowerCard)
        {
            targetObj = UnitCardObject;
            try
            {
                cardMaterial = Cute.Toolbox.ResourcesManager.FindCardMaterial(resourceCardId, Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, _isEvolCard, false, CardBasePrm.CharaType.NORMAL);
                CardShaderDefine.ReplaceShader(cardMaterial);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                LocalLog.AccumulateTraceLog(e.ToString());
            }
            _rotationOnlyIconFollower.SetActive(cardParameter.IsResurgentCard);
            UnitCost.text = CardData.Cost.ToString();
            // When the evolved face is shown, the evolved attack and life replace the base stats
            // on the card model.
            UnitAtk.text = (!_isEvolCard ? CardData.Atk : CardData.EvoAtk).ToString();
            UnitLife.text = (!_isEvolCard ? CardData.Life : CardData.EvoLife).ToString();
            UnitName.text = CardData.CardName;
            Global.SetRepositionNameLabel(UnitName, CardData.CardName);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(UnitCost, CardData.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(UnitAtk, CardData.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(UnitLife, CardData.IsFoil);
            UIManager.GetInstance().getUIBase_CardManager().SetNameLabelStyle(UnitName, CardData.IsFoil);
        }

        if(cardMaterial != null)
        {
            if (cardParameter.IsFoil)
            {
                // The color is reset to white only when the shader actually changes.
                if (_premiumShader == null)
                {
                    _premiumShader = Shader.Find("Wizard/VariantCardShader");
                }
                if ((cardMaterial.shader != _premiumShader))
                {
                    cardMaterial.shader = _premiumShader;
                    cardMaterial.color = Color.white;
                }
            }
            else
            {
                if (_normalShader == null)
                {
                    _normalShader = Shader.Find("Wizard/Card/Basic_Front0_Back0_Normal");
                }
                if ((cardMaterial.shader != _normalShader))
                {
                    cardMaterial.shader = _normalShader;
                    cardMaterial.color = Color.white;
                }
            }
        }

        // The old copy can be destroyed before the new array is built, because the renderers get
        // their new materials a few lines later in this same method.
        if (_cardMaterial != null)
        {
            UnityEngine.Object.Destroy(_cardMaterial);
        }
        var newCardMaterial = (cardMaterial != null) ? UnityEngine.Object.Instantiate(cardMaterial) : null;
        // The middle element also stores the new copy in _cardMaterial, so the next refresh and
        // OnDestroy can destroy it.
        Material[] MaterialList = new Material[]
        {
            UIManager.GetInstance().getUIBase_CardManager()._3dCardFrameManager.GetFrameMaterial( cardParameter.IsPhantomCard, charaType, rarity ),
            _cardMaterial = newCardMaterial,
            CardCreatorBase.GetSharedClassIconMaterial(CardData.Clan)
        };
        LOD[] lods = targetObj.GetComponent<LODGroup>().GetLODs();
        int x = 0;
        for (int xMax = lods.Length; x < xMax; x++)
        {
            lods[x].renderers[0].sharedMaterials = MaterialList;
        }

        AttachShadow(targetObj, CardShadow);

        // 所持カード枚数が0のカードの場合は影を表示する
        bool isOwn = UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.CardAllList || GetPossessionCardNum(true) > 0;
        CardShadow.SetActive(!isOwn);
    }

    /// <summary>
    /// Reparents the single shadow object to the active card model, one unit in front of
    /// kCARD_POS_Z (local z -5). It scales the shadow by 1/90 so that, once the card reaches scale
    /// 90, the shadow's scale works out to 1.
    /// </summary>
    private static void AttachShadow(GameObject parentObj, GameObject shadowObj)
    {
        var parentTrans = parentObj.transform;
        var shadowTrans = shadowObj.transform;
        shadowTrans.parent = parentTrans;
        shadowTrans.localPosition = new Vector3(0, 0, kCARD_POS_Z - 1f);
        shadowTrans.localRotation = Quaternion.identity;
        shadowTrans.localScale = new Vector3(1f / kCARD_SCALE, 1f / kCARD_SCALE, 1f);
        shadowObj.layer = parentObj.layer;
    }

    /// <summary>
    /// Counts come from the data manager when IsOwnCardNum is set or when no list item was passed,
    /// as after a craft or liquefy. Otherwise they come from the tapped CardListTemplate, and an
    /// item that hides its count, or has no template, shows 0 and hides the badge.
    /// </summary>
    private void UpdateCardNum(GameObject card2dObj = null)
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        if (_isOwnCardNum || card2dObj == null)
        {
            int PossessionCardNum = GetPossessionCardNum();
            if (dataMgr.SpotCardData.ExistsSpotCard(CardData.CardId))
            {
                int spotCardNum = dataMgr.SpotCardData.GetSpotCardNum(CardData.CardId);
                SetCardNumLabel(PossessionCardNum, spotCardNum);
            }
            else
            {
                SetCardNumLabel(PossessionCardNum);
            }
            return;
        }

        CardListTemplate cardListTemplate = card2dObj.GetComponent<CardListTemplate>();
        if (cardListTemplate != null && cardListTemplate.IsShowNum())
        {
            if (cardListTemplate.IsIncludingSpotCard)
            {
                SetCardNumLabel(cardListTemplate.GetNum(), cardListTemplate.GetSpotCardNum());
            }
            else
            {
                SetCardNumLabel(cardListTemplate.GetNum());
            }
        }
        else
        {
            SetCardNumLabel(0);
        }
    }

    /// <summary>
    /// Integer division by 100,000,000 leaves the leading digit of a nine-digit ID. For example,
    /// 912345678 gives 9 and counts, while 123456789 gives 1 and does not.
    /// </summary>
    private static bool IsTokenId(int cardId)
    {
        return (int)(cardId / 100000000) == 9;
    }

    /// <summary>
    /// Used only while a related card is shown. For an ID with a leading 9, the original card's
    /// count is returned. Otherwise the result is a flag: 1 when either the original or the related
    /// card is owned, else 0.
    /// </summary>
    private int GetPossessionCardNumOnRelationCard(bool isIncludingSpotCard)
    {
        if (IsTokenId(CardData.CardId))
        {
            return GetPosessionCardNum(_originalCardId, isIncludingSpotCard);
        }

        int remnantCardNum = GetPosessionCardNum(_originalCardId, isIncludingSpotCard);
        int tokenCardNum = GetPosessionCardNum(CardData.CardId, isIncludingSpotCard);
        if (remnantCardNum > 0 || tokenCardNum > 0)
        { return 1; }

        return 0;
    }

    /// <summary>
    /// An injected format behaviour, when present, supplies counts for a changed card pool;
    /// otherwise the data manager's counts are used.
    /// </summary>
    private int GetPosessionCardNum(int cardId, bool isIncludingSpotCard)
    {
        if (_formatBehaviorForCardPoolChange != null)
        {
            return _formatBehaviorForCardPoolChange.GetPossessionCardNum(cardId, isIncludingSpotCard);
        }
        else
        {
            return GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(cardId, isIncludingSpotCard);
        }
    }

    /// <summary>
    /// Counts only regular copies unless isIncludingSpotCard is true. While a related card is
    /// shown, it goes through the relation rule above.
    /// </summary>
    private int GetPossessionCardNum(bool isIncludingSpotCard = false)
    {
        if (IsRelationCardViewing)
        {
            return GetPossessionCardNumOnRelationCard(isIncludingSpotCard);
        }
        return GetPosessionCardNum(CardData.CardId, isIncludingSpotCard);
    }

    private void SetCardNumLabel(int cardNum)
    {
        SetCardNumActive(cardNum > 0);
        _cardNumLabel.text = cardNum.ToString();
    }

    /// <summary>
    /// With 2 regular and 1 spot copy the label reads "2[fcd24a]+1", where the NGUI color tag
    /// colours the spot part. The badge shows whenever the sum is above 0.
    /// </summary>
    private void SetCardNumLabel(int cardNum, int spotCardNum)
    {
        SetCardNumActive(cardNum + spotCardNum > 0);
        _cardNumLabel.text = string.Format("{0}[fcd24a]+{1}", cardNum, spotCardNum);
    }

    /// <summary>
    /// The count badge is always hidden while a related card is shown.
    /// </summary>
    private void SetCardNumActive(bool isEnabled)
    {
        if (IsRelationCardViewing)
        {
            CardNum.SetActive(false);
        }
        else
        {
            CardNum.SetActive(isEnabled);
        }
    }

    /// <summary>
    /// In ability mode the text is rebuilt, the scroll views reset one frame later, and the
    /// flavour-mode reset is armed. In flavour mode the scroll views reset once, on the first
    /// switch after ability text. The three text views are then shown by card type. The voice line
    /// appears only in flavour mode when CardVoice is not empty.
    /// </summary>
    private void UpdateCardText()
    {
        if (_isShowCardAblityText)
        {
            UpdateCardAbilityText();
            StartCoroutine(DelayResetScrollViewPosition());
            _shouldResetTextScrollView = true;
        }
        else
        {
            UpdateCardFlavorText();
            
            if (_shouldResetTextScrollView)
            {
                ResetScrollViewPosition();
                _shouldResetTextScrollView = false;
            }
        }
        CardBasePrm.CharaType charaType = CardData.CharType;
        bool FollowerCard = CardBasePrm.IsFollowerCard(charaType);
        bool SpellCard = CardBasePrm.IsSpellCard(charaType);
        bool AmuletCard = CardBasePrm.IsAmuletCard(charaType);
        UnitCardTextScrollView.gameObject.SetActive(FollowerCard && !SpellCard  && !AmuletCard);
        if (UnitCardTextScrollView.gameObject.activeSelf)
        {
            UnitCardStatusObj.gameObject.SetActive(_isShowCardAblityText);
            UnitCardIntroductionObj.gameObject.SetActive(!_isShowCardAblityText);
        }
        SpellCardTextScrollView.gameObject.SetActive(!FollowerCard && SpellCard && !AmuletCard);
        if (SpellCardTextScrollView.gameObject.activeSelf)
        {
            SpellCardStatusObj.gameObject.SetActive(_isShowCardAblityText);
            SpellCardIntroductionObj.gameObject.SetActive(!_isShowCardAblityText);
        }
        SettingCardTextScrollView.gameObject.SetActive(!FollowerCard && !SpellCard && AmuletCard);
        if (SettingCardTextScrollView.gameObject.activeSelf)
        {
            SettingCardStatusObj.gameObject.SetActive(_isShowCardAblityText);
            SettingCardIntroductionObj.gameObject.SetActive(!_isShowCardAblityText);
        }
        _cardVoiceLabelRoot.gameObject.SetActive(!_isShowCardAblityText && CardData.CardVoice != string.Empty);
        _cardSetLabelRoot.gameObject.SetActive(!_isShowCardAblityText);
    }



    /// <summary>
    /// Writes the skill text into the label for the card type. Turning each label off and on again
    /// reruns its enable handling after the text changes. The line creator then draws as many lines
    /// as the text holds.
    /// </summary>
    private void UpdateCardAbilityText()
    {
        CardBasePrm.CharaType charaType = CardData.CharType;
        string convertedSkillDescription = CardData.ConvertedSkillDescription;
        if (CardBasePrm.IsFollowerCard(charaType))
        {
            FollowerCardAbilityTexActive();
        }
        else if (CardBasePrm.IsSpellCard(charaType))
        {
            SpellCardSkill.SetWrapText(convertedSkillDescription);
            SpellCardSkill.gameObject.SetActive(false);
            SpellCardSkill.gameObject.SetActive(true);
            _cardSpellTextLineCreater.ShowLines(GetLineNumber(SpellCardSkill), true);
        }
        else if (CardBasePrm.IsAmuletCard(charaType))
        {
            SettingCardSkill.SetWrapText(convertedSkillDescription);
            SettingCardSkill.gameObject.SetActive(false);
            SettingCardSkill.gameObject.SetActive(true);
            _cardAmuletTextLineCreater.ShowLines(GetLineNumber(SettingCardSkill), true);
        }
    }

    /// <summary>
    /// Evolve-choice cards show the evolved skill and stats in the main slot, switch the title
    /// text, hide the evolve block and leave the evolve fields empty. The inner assignment in the
    /// false branch writes the same value the outer one does. The evolve label is reactivated only
    /// when the evolve block is in use.
    /// </summary>
    private void FollowerCardAbilityTexActive()
    {
        bool isEvol = CardData.IsEvolveChoiceCard;
        _normalTitleLavel.text = isEvol ? Wizard.Data.SystemText.Get("Card_0038") : _normalTitleLavel.text = Wizard.Data.SystemText.Get("Card_0037");
        _evolveInfoObjectRoot.gameObject.SetActive(!isEvol);
        UnitCardSkill.SetWrapText(isEvol ? CardData.ConvertedEvoSkillDescription : CardData.ConvertedSkillDescription);
        UnitCardEvoSkill.SetWrapText(isEvol ? string.Empty : CardData.ConvertedEvoSkillDescription);
        UnitCardAtkRight.text = (isEvol ? CardData.EvoAtk : CardData.Atk).ToString();
        UnitCardLifeRight.text = (isEvol ? CardData.EvoLife : CardData.Life).ToString();
        UnitCardEvoAtkRight.text = isEvol ? string.Empty : CardData.EvoAtk.ToString();
        UnitCardEvoLifeRight.text = isEvol ? string.Empty : CardData.EvoLife.ToString();
        UnitCardSkill.gameObject.SetActive(false);
        UnitCardSkill.gameObject.SetActive(true);
        UnitCardEvoSkill.gameObject.SetActive(false);
        UnitCardEvoSkill.gameObject.SetActive(!isEvol);
        _cardSkillTextLineCreater.ShowLines(GetLineNumber(UnitCardSkill), false);
        _cardEvoSkillTextLineCreater.ShowLines(GetLineNumber(UnitCardEvoSkill), false);
    }

    /// <summary>
    /// Counts lines in the label's text string, not in the rendered layout.
    /// </summary>
    private int GetLineNumber(UILabel uILabel)
    {
        return Global.GetTextLineCount(uILabel.text);
    }

    /// <summary>
    /// Unowned cards show "???" centred. An owned card, or any card during a popularity vote, shows
    /// its description left-aligned, and the evolved description when the evolved face is up. The
    /// voice and card-set labels are filled here as well; UpdateCardText decides whether they are
    /// visible.
    /// </summary>
    private void UpdateCardFlavorText()
    {
        string Description = "???";
        NGUIText.Alignment Alignment = NGUIText.Alignment.Center;

        // 図鑑投票の表示中の場合は情報を表示する
        if (IsPopularityVote || GetPossessionCardNum(true) > 0)
        {
            Description = (_isEvolCard ? CardData.EvoDescription : CardData.Description);
            Alignment = NGUIText.Alignment.Left;
        }

        var charaType = CardData.CharType;
        UILabel targetLabel = null;
        if (CardBasePrm.IsFollowerCard(charaType))
        { targetLabel = UnitCardIntroduction; }
        else if (CardBasePrm.IsSpellCard(charaType))
        { targetLabel = SpellCardIntroduction; }
        else if (CardBasePrm.IsAmuletCard(charaType))
        { targetLabel = SettingCardIntroduction; }

        targetLabel.SetWrapText(Description);
        targetLabel.alignment = Alignment;
        _cardVoiceValueLabel.text = CardData.CardVoice;
        _cardSetValueLabel.text = Wizard.Data.Master.CardSetNameMgr.Get(CardData.CardSetId).LongName;
    }

    /// <summary>
    /// The keyword icon appears only in ability mode and only when the card's text contains a known
    /// keyword.
    /// </summary>
    private void UpdateButtonState()
    {
        UpdateFavoriteButton();
        UpdateVoiceButton();
        CardIntroductionButton.SetActive(IsShowFlavorTextButton);
        UpdateEvolutionButton();
        UpdatePremiumCardConversionButton();
        QuestionMark.SetActive(_isShowCardAblityText && Wizard.Battle.View.BattlePlayerView.HasKeyword(CardData));
    }

    // カード詳細のスワイプ処理
    private void OnSwipeCard(GameObject g, Vector2 dir)
    {
        // In the relation view with at least two cards, a horizontal drag of 70 or more goes to
        // the previous card, and -70 or less goes to the next one. For example, dir.x 85 calls
        // OnPushLeftButton and 30 does nothing. Outside the relation view, the drag goes to
        // OnDragCard unless a tween is running or the craft dialog is open.
        if (IsRelationCardViewing)
        {
            if (_relationCardIds.Count > 1)
            {
                if (dir.x >= 70f)
                {
                    OnPushLeftButton(LeftButton);
                }
                if (dir.x <= -70f)
                {
                    OnPushRightButton(RightButton);
                }
            }
        }
        else if (!IsAnimationPlaying)
        {
            if (_craftDialog == null || !_craftDialog.IsOpen())
            {
                Cute.EventExtension.Call(OnDragCard, dir);
            }
        }
    }

    /// <summary>
    /// Finds the parameter with this ID by a linear search and scans its five skill fields, then
    /// stops at the first match. It calls ParseIds, which calls ValidateAddId, which calls back
    /// here, so the scan follows related cards' text recursively. A branch stops where
    /// ValidateAddId returns early, for example for an ID that is already listed.
    /// </summary>
    private void ParseIdsFunc( List<CardParameter> allParams, int cardId)
    {
        foreach (CardParameter param in allParams)
        {
            if( param.CardId == cardId )
            {
                ParseIds( allParams, param.Skill, cardId);
                ParseIds( allParams, param.SkillCondition, cardId );
                ParseIds( allParams, param.SkillOption, cardId, RELATION_CARD_SKILLOPTION_EXCLUDED_OPTIONS, RELATION_CARD_SKILLOPTION_SEPARATORS);
                ParseIds( allParams, param.SkillPreprocess, cardId );
                ParseIds( allParams, param.SkillTarget, cardId );
                return;
            }
        }
    }

    /// <summary>
    /// Every run of nine digits becomes a candidate ID. For example, "card_id=123456789" yields
    /// 123456789, and a ten-digit run yields only its first nine digits. When options and
    /// separators are given, the text is first cut at parentheses, and pieces that name an excluded
    /// option are skipped. The relation button and title are refreshed after each field is scanned.
    /// </summary>
    private void ParseIds(List<CardParameter> allParams, string str, int cardId, List<string> excludedOptions = null, char[] separators = null)
    {
        var rootCardParam = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(cardId);
        // The root card's texts without BBCode are handed down, so ValidateAddId can search them
        // for a card name.
        var rootSkillText = Global.ConvertToWithoutBBCode(rootCardParam.SkillDescription);
        var rootEvoSkillText = Global.ConvertToWithoutBBCode(rootCardParam.EvoSkillDescription);

        // [01234567812][01234567833]などが欲しい場合は、'('かっこや')'かっこなどの特定トークンで区切ってその文字が無ければ登録するといい。
        if (excludedOptions != null && separators != null) // [01234567812]以外の文字を抑止したい場合
        {
            string[] values = str.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < values.Length; i++)
            {
                // 除外設定にあてはまるタグを抑止する
                if (!excludedOptions.Any(x => values[i].Contains(x)))
                {
                    foreach (System.Object value in Regex.Matches(values[i], @"\d{9}"))
                    {
                        int idNum = int.Parse(value.ToString());
                        ValidateAddId(idNum, rootCardParam, rootSkillText, rootEvoSkillText, allParams);
                    }
                }
            }
        }
        else
        {
            foreach (System.Object value in Regex.Matches(str, @"\d{9}"))
            {
                int idNum = int.Parse(value.ToString());
                ValidateAddId(idNum, rootCardParam, rootSkillText, rootEvoSkillText, allParams);
            }
        }

        // 要素を1つでも持っていたらボタン有効化
        if (_relationCardIds.Count > 0)
        {
            RelationCardButton.SetActive(true);
            UpdateRelationCount();
        }
        else
        {
            RelationCardButton.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the skip rules in order: a card with the original card's base ID that is not an
    /// evolve-choice card, ID 0, an ID already listed, the scanning card itself, and the scanning
    /// card's normal ID. When the scan did not start at the original card, a new ID that shares a
    /// base ID with a listed card replaces it only if the listed card is a variant and the new one
    /// is its base card. The replacement then moves to the end of the list.
    /// </summary>
    private void ValidateAddId(int validateCardId, CardParameter refRootCardParam, string normalSkillText, string evolSkillText, List<CardParameter> allParams)
    {
        var originalCardParam = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(_originalCardId);
        var validateCarsParam = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(validateCardId);
        int validateBaseCardId = validateCarsParam.BaseCardId;

        // 正進化カードだった場合はスルー
        if (validateBaseCardId == originalCardParam.BaseCardId
            && !validateCarsParam.IsEvolveChoiceCard)
        {
            return;
        }

        // カードがない場合はスルー
        if (validateCardId == 0)
        {
            return;
        }

        //追加するカード群に入ってたらスルー(つまり、進化先カードに正進化状態が記述されてあった場合は無視する)
        if (_relationCardIds.Contains(validateCardId))
        {
            return;
        }

        // 自分自身のカードだった場合はスルー
        if (validateCardId == refRootCardParam.CardId)
        {
            return;
        }

        // 正進化扱いだった場合はスルー
        if (validateCardId == refRootCardParam.NormalCardId)
        {
            return;
        }

        // Only scans that began below the original card go through this replacement rule. Direct
        // children of the original card are added as-is.
        if (refRootCardParam.CardId != _originalCardId)
        {
            // おおもとのカードで始まっていないカードでは、進化元カードからの移動、子→親と親→子のみ
            int beforeCardIndex = _relationCardIds.FindIndex(cardId => CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(cardId).BaseCardId == validateBaseCardId);

            if (beforeCardIndex >= 0)
            {
                var beforeCardData = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(_relationCardIds[beforeCardIndex]);
                // 通常カードは原則的に書き換え対象にしない
                if (beforeCardData.BaseCardId == beforeCardData.CardId)
                {
                    return;
                }
                else
                {
                    if (validateBaseCardId != validateCardId)
                    {
                        return;
                    }
                    _relationCardIds.RemoveAt(beforeCardIndex);
                }
            }
        }

        // This one ID is added only when its card name, with BBCode removed, appears in the root
        // card's normal or evolve skill text.
        if (validateCardId == 100011010)
        {
            var mark = Global.ConvertToWithoutBBCode(CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(validateCardId).CardName);
            if (!normalSkillText.Contains(mark) && !evolSkillText.Contains(mark))
            {
                return;
            }
        }

        // IDs with the disabled prefix are not listed or recorded as children, but their text is
        // still scanned by the recursive call below.
        if (!validateCardId.ToString().StartsWith(RELATION_CARD_DISABLE_CARD_ID_HEADER, StringComparison.Ordinal))
        {
            _relationCardIds.Add(validateCardId);

            //親子関係を記録する
            List<int> childCardList = null;
            if (!_relationCardParentDict.TryGetValue(refRootCardParam.CardId, out childCardList))
            {
                childCardList = new List<int>();
                _relationCardParentDict.Add(refRootCardParam.CardId, childCardList);
            }

            //親子関係を記録する
            childCardList.Add(validateCardId);
        }

        //再帰処理(スキル内のIdを読み取る)
        ParseIdsFunc(allParams, validateCardId);
    }

    /// <summary>
    /// The toggle sound plays even when the tap is then ignored because a tween is running.
    /// Entering the relation view always starts at the first related card.
    /// </summary>
    private void OnPushRelationCardButton(UnityEngine.GameObject g)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        if(IsAnimationPlaying)
        {
            return;
        }
        IsAnimationPlaying = true;
        RelationCardButton.SetActive(false);
        RelationWrapperObj.SetActive(true);
        _relationIndex = 0;
        RereshRelation(g);
    }

    /// <summary>
    /// Returns to the original card through a full SetCardDetail. Relations are rebuilt, the
    /// wrapper stays off, and the title goes back to the normal detail title.
    /// </summary>
    private void OnPushRelationBackButton(UnityEngine.GameObject g)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU);
        if(IsAnimationPlaying)
        {
            return;
        }
        RelationWrapperObj.SetActive(false);
        IsAnimationPlaying = true;
        _relationIndex = 0;
        SetCardDetail(_originalCardId, _relationCardBaseGameObject);
        OpenCardAnimation();
        DialogTitleLabel.text = Wizard.Data.SystemText.Get("Card_0135");
    }

    /// <summary>
    /// In the relation view this advances and wraps; for example, with 3 cards, index 2 becomes 3
    /// and wraps to 0. Outside it, the button fakes a -70 drag, the same size as the swipe
    /// threshold, so the owner's OnDragCard treats it as a swipe.
    /// </summary>
    private void OnPushRightButton(UnityEngine.GameObject g)
    {
        if(IsRelationCardViewing)
        {
            if (IsAnimationPlaying)
            {
                return;
            }
            IsAnimationPlaying = true;
            _relationIndex++;
            if (_relationIndex >= _relationCardIds.Count)
            {
                _relationIndex = 0;
            }

            RereshRelation(g);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        }
        else
        {
            Cute.EventExtension.Call(OnDragCard, new Vector2(-70f, 0f));
        }
    }

    /// <summary>
    /// Wraps backwards: index 0 becomes -1 and then Count - 1.
    /// </summary>
    private void OnPushLeftButton(UnityEngine.GameObject g)
    {
        if(IsRelationCardViewing)
        {
            if(IsAnimationPlaying)
            {
                return;
            }
            IsAnimationPlaying = true;
            _relationIndex--;
            if(_relationIndex < 0)
            {
                _relationIndex = _relationCardIds.Count - 1;
            }
            RereshRelation(g);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
        }
        else
        {
            Cute.EventExtension.Call(OnDragCard, new Vector2(70f, 0f));
        }
    }

    /// <summary>
    /// The title combines the text template with the original card's name, plus the page as index +
    /// 1 over the total. For example, index 0 of 4 cards appends "(1/4)".
    /// </summary>
    private void UpdateRelationCount()
    {
        var originalCardParam = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(_originalCardId);
        DialogTitleLabel.text = string.Format(Wizard.Data.SystemText.Get("Card_0217") + "　({1}/{2})", originalCardParam.CardName, _relationIndex + 1, _relationCardIds.Count);
    }

    /// <summary>
    /// Shows the arrows only when there is more than one related card. It releases the previous
    /// related card's material, queues the new card's material, hides the card and disables input
    /// until the asynchronous load finishes. It then shows the card without rebuilding relations.
    /// For a foil original, the related card's foil ID is displayed, while the queued material
    /// comes from the normal card's resource ID.
    /// </summary>
    private void RereshRelation(UnityEngine.GameObject g)
    {
        UpdateRelationCount();
        if (IsRelationCardViewing)
        {
            bool isEnable = _relationCardIds.Count > 1;
            RightButton.SetActive(isEnable);
            LeftButton.SetActive(isEnable);
        }
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_assetTokenPathList);
        _assetTokenPathList.Clear();
        var originalCardParam = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(_originalCardId);
        int cardId = _relationCardIds[_relationIndex];
        var cardParam = CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(cardId);
        if (originalCardParam.IsFoil)
        {
            cardId = cardParam.FoilCardId;
        }
        AddResourceList(cardParam);
        CardTexture.SetActive(false);
        SetEnableButtons(false);
        Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(_assetTokenPathList, () =>
        {
            CardTexture.SetActive(true);
            SetCardDetail(cardId, g, false);
            OpenCardAnimation();
            SetEnableButtons(true);
        }, true);
    }

    /// <summary>
    /// The resource ID always comes from the card's NormalCardId parameter. Followers use the unit
    /// material path; spells and every other type use the spell path, matching the choice
    /// UpdateCardImage makes for amulets.
    /// </summary>
    private void AddResourceList(CardParameter CardPrm)
    {
        int resourceCardId = Wizard.CardMaster.GetInstance(_cardMasterId).GetCardParameterFromId(CardPrm.NormalCardId).ResourceCardId;
        switch (CardPrm.CharType)
        {
            case CardBasePrm.CharaType.NORMAL:
            {
                string assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(resourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial, false);
                _assetTokenPathList.Add(assetPath);
                break;
            }
            case CardBasePrm.CharaType.SPELL:
            {
                string assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(resourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false);
                _assetTokenPathList.Add(assetPath);
                break;
            }
            default:
            {
                string assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(resourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false);
                _assetTokenPathList.Add(assetPath);
                break;
            }
        }
    }

    /// <summary>
    /// Opens only when input is allowed and nothing else is animating. It also stays closed for a
    /// shadowed, unowned card on the all-cards list. A clone of the active card model is placed
    /// under this object at z -100, grown to CardViewScale and rotated to z 0. The rotate tween's
    /// oncomplete clears IsAnimationPlaying.
    /// </summary>
    private void OnOpenCardViewMode( UnityEngine.GameObject g )
    {
        if (!_isAbleTapDialogObject)
        {
            return;
        }

        if (IsAnimationPlaying || isAnimation || isCardViewMode)
        {
            return;
        }

        if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.CardAllList && GetPossessionCardNum(true) <= 0)
        {
            // 強制的に影になっている場合は拡大表示を行わない
            return;
        }

        isCardViewMode = true;
        IsAnimationPlaying = true;
        CardViewBG.SetActive(true);

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_INFO);
        CardBasePrm.CharaType charaType = CardData.CharType;
        if (CardBasePrm.IsSpellCard(charaType))
        {
            ViewCardObject = NGUITools.AddChild( gameObject, SpellCardObject );
        }
        else if (CardBasePrm.IsAmuletCard(charaType))
        {
            ViewCardObject = NGUITools.AddChild( gameObject, FieldCardObject );
        }
        else if (CardBasePrm.IsFollowerCard(charaType))
        {
            ViewCardObject = NGUITools.AddChild(gameObject, UnitCardObject);
        }

        iTween.ScaleTo(ViewCardObject, iTween.Hash(
            "Scale", CardViewScale,
            "time", CARD_ANIMATION_TIME));

        iTween.RotateTo(ViewCardObject, iTween.Hash(
            "z", 0.0f,
            "time", CARD_ANIMATION_TIME,
            "oncompletetarget", gameObject,
            "oncomplete", "OnAnimationOver"));

        ViewCardObject.transform.localPosition = new Vector3(0f, 0f, -100f);
    }

    /// <summary>
    /// Destroys the clone at once, then tweens the original card's z back to kCARD_POS_Z. The sole
    /// purpose of that short tween is to clear the IsAnimationPlaying set here, through its
    /// oncomplete.
    /// </summary>
    private void OnCloseCardViewMode()
    {
        if (IsAnimationPlaying)
        {
            return;
        }

        if (!isCardViewMode)
        {
            return;
        }

        IsAnimationPlaying = true;
        RemoveCardViewMode();
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
        var cardPrm = CardData;
        CardBasePrm.CharaType charaType = cardPrm.CharType;
        GameObject cardObject = null;
        if (CardBasePrm.IsSpellCard(charaType))
        {
            cardObject = SpellCardObject;
        }
        else if (CardBasePrm.IsAmuletCard(charaType))
        {
            cardObject = FieldCardObject;
        }
        else if (CardBasePrm.IsFollowerCard(charaType))
        {
            cardObject = UnitCardObject;
        }
        iTween.MoveTo(cardObject, iTween.Hash(
            "islocal", true,
            "z", kCARD_POS_Z,
            "time", CARD_ANIMATION_TIME,
            "oncompletetarget", this.gameObject,
            "oncomplete", "OnAnimationOver"));
    }

    /// <summary>
    /// Safe to call repeatedly; it does nothing when view mode is off.
    /// </summary>
    private void RemoveCardViewMode()
    {
        if (isCardViewMode)
        {
            Destroy(ViewCardObject);
            CardViewBG.SetActive(false);
            isCardViewMode = false;
        }
    }

    /// <summary>
    /// Adapter so the background's NGUI click delegate can reach the parameterless close.
    /// </summary>
    private void OnCloseCardViewMode( UnityEngine.GameObject g )
    {
        OnCloseCardViewMode();
    }

    /// <summary>
    /// The favourite button shows only when the caller allows it, at least one regular copy is
    /// owned, the card permits favouriting, and no related card is shown.
    /// </summary>
    private void UpdateFavoriteButton()
    {
        _isFavorite = GameMgr.GetIns().GetDataMgr().FavoriteCardList.Contains(CardData.CardId);
        _favoriteButton.gameObject.SetActive(IsShowFavoriteButton && GetPossessionCardNum() > 0 && CardData.IsEnableFavorite && !(IsRelationCardViewing));
        SetFavoriteButtonSprite(_isFavorite);
    }

    /// <summary>
    /// The pressed sprite shows the opposite state as a preview. For a favourite card, the normal
    /// sprite is "btn_favorite_on" and the pressed one "btn_favorite_off".
    /// </summary>
    private void SetFavoriteButtonSprite(bool isFavorite)
    {
        const string normalSpritePrefix = "btn_favorite_";
        const string favoriteSpriteValue = "on";
        const string notFavoriteSpriteValue = "off";

        _favoriteButton.normalSprite = normalSpritePrefix + (isFavorite ? favoriteSpriteValue : notFavoriteSpriteValue);
        _favoriteButton.pressedSprite = normalSpritePrefix + (isFavorite ? notFavoriteSpriteValue : favoriteSpriteValue);
    }

    /// <summary>
    /// Taps are debounced for 0.9 s. The sound reflects the new state, but _isFavorite is not
    /// flipped here; UpdateFavoriteButton rereads it from FavoriteCardList when the request
    /// finishes, in both the success and error callbacks.
    /// </summary>
    private void OnClickFavoriteButton(UnityEngine.GameObject g)
    {
        if (!_isFavoriteButtonEnabled)
        {
            return;
        }

        if (GetPossessionCardNum() <= 0)
        {
            return;
        }

        _isFavoriteButtonEnabled = false;
        base.StartCoroutine(Timer.DelayMethod(FAVORITE_BUTTON_INVALID_TIME, delegate()
        {
            _isFavoriteButtonEnabled = true;
        }));
        bool favorite = !_isFavorite;
        GameMgr.GetIns().GetSoundMgr().PlaySe((favorite ? Se.TYPE.SYS_WISH_ON : Se.TYPE.SYS_WISH_OFF));
        ChangeFavoriteState();
    }

    /// <summary>
    /// Sends the opposite of the current favourite state for the shown card to the server.
    /// </summary>
    private void ChangeFavoriteState()
    {
        bool favorite = !_isFavorite;
        var task = new CardProtectTask();
        task.SetParameter(CardData.CardId, favorite);
        base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnSuccessProtectCard, null, OnErrorProtectCard));
    }

    /// <summary>
    /// Besides refreshing, this fires OnChangeCardFavoriteState. CreatePremiumCardConversionDialog
    /// may have added ConvertPremiumCard to that event.
    /// </summary>
    private void OnSuccessProtectCard(Cute.NetworkTask.ResultCode code)
    {
        UpdateButtonState();
        UpdateCreateLiquefyButton();
        Cute.EventExtension.Call(OnChangeCardFavoriteState);
    }

    /// <summary>
    /// On failure only the buttons are refreshed; no callback fires.
    /// </summary>
    private void OnErrorProtectCard(int code)
    {
        UpdateButtonState();
        UpdateCreateLiquefyButton();
    }

    /// <summary>
    /// Builds the voice IDs a card can play in the detail view. The pre-evolve list holds play,
    /// attack, destroy and skill voices, the attach-skill voice unless the card is an evolve
    /// choice, and play voices of cards named by card_id= in SkillOption. The post-evolve list
    /// holds evolve, evolve-attack, evolve-destroy and evolve-skill voices minus those already in
    /// the pre-evolve list. Both lists drop IDs on CardDetailVoiceIgnoreList.
    /// </summary>
    private class CardVoiceData
    {
        public readonly string MainVoiceId;
        public readonly List<string> _voiceListBeforeEvo;
        public readonly List<string> _voiceListAfterEvo;      
        /// <summary>
        /// Voice bank IDs of the cards found through card_id=. CardVoiceManager loads them together
        /// with MainVoiceId.
        /// </summary>
        public readonly List<string> _acceleratedVoiceIdList = new List<string>();

        private Wizard.CardMaster.CardMasterId _cardMasterId;
        /// <summary>
        /// Voice dictionaries whose entries contain '|'. Once recorded, later AddVoiceList calls
        /// that pass a normal list put them at the front of their input again.
        /// </summary>
        private List<VoiceDictionary> _splitVoiceList;

        private const string ACC_CARD_ID_GROUP = "ACC_CARD_ID";
        /// <summary>
        /// The group takes the digits after "card_id=" when they start with 80. For example,
        /// "card_id=801234567" captures "801234567".
        /// </summary>
        private const string ACC_CARD_ID_REGEX = @"card_id=(?<" + ACC_CARD_ID_GROUP + @">80\d*)";

        public CardVoiceData(CardParameter cardParam, Wizard.CardMaster.CardMasterId cardMasterId)
        {
            _cardMasterId = cardMasterId;
            var tempVoiceData = new VoiceDictionaries(cardParam.CardId, _cardMasterId);
            MainVoiceId = tempVoiceData.VoiceId;
            List<string> tempVoiceList = new List<string>();
            List<string> normalVoiceList = tempVoiceData.GetNormalPlayVoices();
            tempVoiceList.AddRange(normalVoiceList);
            tempVoiceList.AddRange(tempVoiceData.atkVoices.GetAllVoiceList());
            tempVoiceList.AddRange(tempVoiceData.destroyVoices.GetAllVoiceList());
            AddVoiceList(tempVoiceList, tempVoiceData.skillVoices);

            var cardParamSkillOptionValue = new SkillOptionValue(cardParam.SkillOption);
            // The "skill" option may name an attach skill whose voice becomes an extra dictionary.
            string skillVoice = cardParamSkillOptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill);
            if (!string.IsNullOrEmpty(skillVoice))
            {
                string voice = new Skill_attach_skill.AttachOptionInfo(skillVoice).Voice;
                if (voice != string.Empty)
                {
                    var attachSkillVoiceDictionary = new VoiceDictionary(voice);
                    tempVoiceData.attachSkillVoices.Add(attachSkillVoiceDictionary);
                }
            }

            // A missing is_evolve option counts as "false".
            bool isEvolveChoice = cardParamSkillOptionValue.GetOption(SkillFilterCreator.ContentKeyword.is_evolve, "false") == "true";
            if (tempVoiceData.attachSkillVoices.Count > 0 && !isEvolveChoice)
            {
                // Passing tempVoiceList as the normal list means entries already present are
                // skipped and split entries add their second half.
                AddVoiceList(tempVoiceList, tempVoiceData.attachSkillVoices, tempVoiceList);
            }

            var accRegex = new System.Text.RegularExpressions.Regex(ACC_CARD_ID_REGEX);
            var matches = accRegex.Matches(cardParam.SkillOption);
            _acceleratedVoiceIdList.Clear();
            for (int i = 0; i < matches.Count; i++)
            {
                int accCardId = int.Parse(matches[i].Groups[ACC_CARD_ID_GROUP].Value);
                var accVoiceData = new VoiceDictionaries(accCardId, _cardMasterId);
                tempVoiceList.AddRange(accVoiceData.playVoices.GetAllVoiceList());
                // 加速カードには加速ボイス辞書IDが登録されているので、すぐにロードできるようにリストに追加しておく
                string accVoiceId = accVoiceData.VoiceId;
                if (!string.IsNullOrEmpty(accVoiceId))
                {
                    _acceleratedVoiceIdList.Add(accVoiceId);
                }
            }

            _voiceListBeforeEvo = GetPlayableVoiceList(tempVoiceList);

            List<string> evoVoiceList = new List<string>();
            evoVoiceList.AddRange(tempVoiceData.evoVoices.GetAllVoiceList());
            evoVoiceList.AddRange(tempVoiceData.evoAtkVoices.GetAllVoiceList());
            evoVoiceList.AddRange(tempVoiceData.evoDestroyVoices.GetAllVoiceList());
            // The before-evolve list is passed as the normal list, so voices already used before
            // evolving are left out and split entries add their second half. The recorded split
            // dictionaries are also put into evoSkillVoices first.
            AddVoiceList(evoVoiceList, tempVoiceData.evoSkillVoices, tempVoiceList);
            // 進化はおそらく無い仕様だが、ないと決まったわけでは無いので一応。
            if (tempVoiceData.attachSkillVoices.Count > 0 && isEvolveChoice)
            {
                AddVoiceList(evoVoiceList, tempVoiceData.attachSkillVoices, evoVoiceList);
            }

            _voiceListAfterEvo = GetPlayableVoiceList(evoVoiceList);
        }

        /// <summary>
        /// Keeps the order and drops every entry on the ignore list.
        /// </summary>
        private List<string> GetPlayableVoiceList(List<string> voiceList)
        {
            List<string> playableVoiceList = new List<string>();
            for (int i = 0; i < voiceList.Count; i++)
            {
                // 鳴らしたくないボイス登録
                if (!Wizard.Data.Master.CardDetailVoiceIgnoreList.Contains(voiceList[i]))
                {
                    playableVoiceList.Add(voiceList[i]);
                }
            }

            return playableVoiceList;
        }


        /// <summary>
        /// Adds each voice of each dictionary to tempVoiceList, skipping entries that contain
        /// "none" or are already present. An entry with '|' records its dictionary and, when it has
        /// exactly two parts, adds part 2 if a normal list is given, otherwise part 1. For "a|b",
        /// the first pass adds "a" and the evolve pass adds "b". A plain entry is added unless it
        /// is already in the normal list.
        /// </summary>
        private void AddVoiceList(List<string> tempVoiceList, List<VoiceDictionary> voices, List<string> normalVoiceList = null)
        {
            if (_splitVoiceList != null && normalVoiceList != null)
            {
                if (voices == null)
                {
                    voices = _splitVoiceList;
                }
                else
                {
                    // Inserting at index 0 while walking backwards keeps the recorded order: [S1,
                    // S2] ends up as S1, S2 followed by the existing entries. This edits the
                    // caller's list.
                    for (int i = _splitVoiceList.Count - 1; i >= 0; i--)
                    {
                        voices.Insert(0, _splitVoiceList[i]);
                    }
                }
            }

            if (voices != null && voices.Count > 0)
            {
                for (int i = 0; i < voices.Count; i++)
                {
                    var allVoice = voices[i].GetAllVoiceList();
                    for (int j = 0; j < allVoice.Length; j++)
                    {
                        string voice = allVoice[j];
                        if (!voice.Contains("none") && !tempVoiceList.Contains(voice))
                        {
                            if (voice.Contains('|'))
                            {
                                if (_splitVoiceList == null)
                                {
                                    _splitVoiceList = new List<VoiceDictionary>();
                                    _splitVoiceList.Add(voices[i]);
                                }
                                else if (!_splitVoiceList.Contains(voices[i]))
                                {
                                    _splitVoiceList.Add(voices[i]);
                                }
                                string[] values = voice.Split('|');
                                if (values.Length == 2)
                                {
                                    string tempKey = normalVoiceList != null ? values[1] : values[0];
                                    tempVoiceList.Add(tempKey);
                                }
                            }
                            else if (normalVoiceList == null)
                            {
                                tempVoiceList.Add(voice);
                            }
                            else if (!normalVoiceList.Contains(voice))
                            {
                                tempVoiceList.Add(voice);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays card voices one per tap. A new card builds its voice data, stops the current voice,
    /// loads the new banks and plays the first voice once loading ends. Repeated taps on the same
    /// card step through the list.
    /// </summary>
    private class CardVoiceManager
    {
        int _cardId;
        bool _isPlayEvoVoice;
        CardVoiceData _voiceData;
        int _playIndex;
        List<string> _playVoiceList;

        private List<string> _loadVoiceIdList = new List<string>();
        private List<string> _unloadVoiceIdList = new List<string>();
        private List<string> _loadedVoiceIdList = new List<string>();

        private const string VOICE_DATA_PREFIX = "vo_";

        public void SequentiallyPlay(CardParameter cardParam, bool isPlayEvoVoice, Wizard.CardMaster.CardMasterId cardMasterId)
        {
            int cardId = cardParam.CardId;
            // A change of evolve state restarts at the first voice of the other list; otherwise
            // the index advances with wrap-around. For example, with 3 voices, index 2 goes to 0.
            // UpdateVoiceButton shows the button only when the list for the current state is
            // non-empty.
            if (cardId == _cardId) // 現在表示しているカードのボイスを鳴らす場合
            {
                if (isPlayEvoVoice != _isPlayEvoVoice) // 表示進化状態が古ければ
                {
                    _isPlayEvoVoice = isPlayEvoVoice;
                    _playIndex = 0;
                    _playVoiceList = isPlayEvoVoice ? _voiceData._voiceListAfterEvo : _voiceData._voiceListBeforeEvo;
                }
                else // 表示進化状態が合っていれば
                {
                    _playIndex = (_playIndex + 1) % _playVoiceList.Count;
                }

                Stop();
                Play();
            }
            else // 新たなカードのボイスを鳴らす場合
            {
                _cardId = cardId; 
                _isPlayEvoVoice = isPlayEvoVoice;
                // The old data is kept so its banks can be unloaded after the fade-out, once the
                // new banks are requested.
                var unloadVoiceData = _voiceData; // 再生前にボイスをアンロードしたいので、前_voiceDataを保存しておく
                _voiceData = new CardVoiceData(cardParam, cardMasterId);
                _playIndex = 0;
                _playVoiceList = isPlayEvoVoice ? _voiceData._voiceListAfterEvo : _voiceData._voiceListBeforeEvo;

                float fadeTime = Stop();
                LoadAndUnload(_voiceData, unloadVoiceData, fadeTime, () =>
                {
                    Play();
                });
            }
        }

        private void Play()
        {
            GameMgr.GetIns().GetSoundMgr().PlayVoiceScenario(VOICE_DATA_PREFIX + _playVoiceList[_playIndex], 0.5f);
        }

        // フェードアウト中の場合は現在フェードアウト中のボイス停止終了時間を返す、停止しない場合は0を返す。
        public float Stop()
        {
            return GameMgr.GetIns().GetSoundMgr().StopVoiceAll(0.5f);
        }

        // ボイスの読み込み用にフェードアウトにロードを同時実行させたいので
        private void LoadAndUnload(CardVoiceData loadData, CardVoiceData unloadData, float unloadWaitTime = 0, System.Action onFinishLoad = null)
        {
            // 読み込みボイスID取得
            _loadVoiceIdList.Clear();
            // The load set is the new card's main and accelerated bank IDs without duplicates; the
            // unload set is the same for the previous card. IDs in both sets are removed from
            // each, so shared banks stay loaded. For example, load {A, B} and unload {A, C} become
            // load {B} and unload {C}.
            if (loadData != null)
            {
                _loadVoiceIdList.Add(loadData.MainVoiceId);
                _loadVoiceIdList.AddRange(loadData._acceleratedVoiceIdList);
                _loadVoiceIdList = _loadVoiceIdList.Distinct().ToList();
            }

            // 破棄ボイスID取得
            _unloadVoiceIdList.Clear();
            if (unloadData != null)
            {
                _unloadVoiceIdList.Add(unloadData.MainVoiceId);
                _unloadVoiceIdList.AddRange(unloadData._acceleratedVoiceIdList);
                _unloadVoiceIdList = _unloadVoiceIdList.Distinct().ToList();
            }

            // 読み込みかつ破棄している無駄を省く
            var duplicatedIdList = _loadVoiceIdList.Intersect(_unloadVoiceIdList).ToList();
            if (duplicatedIdList.Count > 0)
            {
                _loadVoiceIdList = _loadVoiceIdList.Except(duplicatedIdList).ToList();
                _unloadVoiceIdList = _unloadVoiceIdList.Except(duplicatedIdList).ToList();
            }

            // 読み込み実行
            var soundMgr = GameMgr.GetIns().GetSoundMgr();
            int loadTargetCount = _loadVoiceIdList.Count;
            if (loadTargetCount <= 0)
            {
                Cute.EventExtension.Call(onFinishLoad);
            }
            else
            {
                // Each load callback increments a shared counter, and onFinishLoad runs when the
                // last one completes. With nothing to load, it runs at once.
                int loadedCount = 0;
                for (int i = 0; i < loadTargetCount; i++)
                {
                    string loadId = _loadVoiceIdList[i];
                    soundMgr.LoadVoice(VOICE_DATA_PREFIX + loadId, () =>
                    {
                        int count = ++loadedCount;
                        if (count == loadTargetCount)
                        {
                            Cute.EventExtension.Call(onFinishLoad);
                        }
                    });
                }
                // _loadedVoiceIdList records what is loaded, for UnloadAll. Remove below drops one
                // matching entry per unloaded ID.
                _loadedVoiceIdList.AddRange(_loadVoiceIdList);
            }
            // 破棄実行
            for (int i = 0; i < _unloadVoiceIdList.Count; i++)
            {
                string unloadId = _unloadVoiceIdList[i];
                // The unload waits for the fade-out time. The delay runs as a coroutine on the
                // UIManager instance, because this class is not a MonoBehaviour.
                UIManager.GetInstance().StartCoroutine(Timer.DelayMethod(unloadWaitTime, () =>
                {
                    soundMgr.UnloadVoice(VOICE_DATA_PREFIX + unloadId);
                }));
                _loadedVoiceIdList.Remove(unloadId);
            }
        }

        /// <summary>
        /// Unloads every bank this manager loaded, each after the given delay, and forgets them
        /// all.
        /// </summary>
        public void UnloadAll(float unloadWaitTime = 0)
        {
            var soundMgr = GameMgr.GetIns().GetSoundMgr();
            for (int i = 0; i < _loadedVoiceIdList.Count; i++)
            {
                string unloadId = _loadedVoiceIdList[i];
                UIManager.GetInstance().StartCoroutine(Timer.DelayMethod(unloadWaitTime, () =>
                {
                    soundMgr.UnloadVoice(VOICE_DATA_PREFIX + unloadId);
                }));
            }
            _loadedVoiceIdList.Clear();
        }
    }

    /// <summary>
    /// Builds a fresh CardVoiceData on each refresh. The button shows when the list for the current
    /// evolve state is non-empty, the caller allows voice, and the card is owned (spot cards
    /// included) or a popularity vote is running.
    /// </summary>
    private void UpdateVoiceButton()
    {
        var voiceData = new CardVoiceData(CardData, _cardMasterId);
        bool hasVoice = (!_isEvolCard && voiceData._voiceListBeforeEvo.Count > 0)
                        || (_isEvolCard && voiceData._voiceListAfterEvo.Count > 0);

        _voiceButton.gameObject.SetActive(hasVoice && IsShowVoiceButton && (IsPopularityVote || GetPossessionCardNum(true) > 0));
    }

    private void OnClickVoiceButton(GameObject g)
    {
        _cardVoiceManager.SequentiallyPlay(CardData, _isEvolCard, _cardMasterId);
    }

    /// <summary>
    /// Flips between ability and flavour text, then refreshes the buttons, since the keyword icon
    /// depends on the mode.
    /// </summary>
    private void OnClickChangeCardTextTypeButton(GameObject g)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        _isShowCardAblityText = !_isShowCardAblityText;
        UpdateCardText();
        UpdateButtonState();
    }

    /// <summary>
    /// Only followers that are not evolve-choice cards can toggle; everything else hides the
    /// button. The label text switches with the current state.
    /// </summary>
    private void UpdateEvolutionButton()
    {
        var charaType = CardData.CharType;
        bool showEvolutionButton = CardBasePrm.IsFollowerCard(charaType) && !CardData.IsEvolveChoiceCard;
        if (!showEvolutionButton)
        {
            CardEvolButton.gameObject.SetActive(false);
            return;
        }

        CardEvolButton.gameObject.SetActive(IsShowEvolutionButton && (IsPopularityVote || GetPossessionCardNum(true) > 0));
        _evolutionButtonLabel.text = Wizard.Data.SystemText.Get(_isEvolCard ? "Card_0067" : "Card_0030");
    }

    /// <summary>
    /// Flips the evolved state and redraws the art, text and buttons, and stops any playing voice.
    /// The particle effect is instantiated lazily on first use and replayed on later taps.
    /// CloseDefault destroys it, so the next open loads it again.
    /// </summary>
    private void OnClickEvolutionButton(GameObject g)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_MYPAGE_EVOLVE);
        _isEvolCard = !_isEvolCard;
        UpdateCardImage();
        UpdateCardText();
        UpdateButtonState();
        _cardVoiceManager.Stop();

        if (_evolEffect != null)
        {
            _evolEffect.Play();
            return;
        }

        const string path = EVO_EFFECT_PATH;
        string assetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(path, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false);
        _assetPathList.Add(assetPath);
        StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(assetPath, () =>
        {
            var original = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(path, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
            if (original != null)
            {
                var originalParticle = original.GetComponent<ParticleSystem>();
                var mainModule = originalParticle.main;
                // playOnAwake is turned off on the loaded original before it is instantiated, so
                // the copy does not start until the UI shader is applied.
                mainModule.playOnAwake = false;
                _evolEffect = UnityEngine.Object.Instantiate(originalParticle);
                _evolEffect.transform.parent = CardTexture.transform;
                _evolEffect.transform.localPosition = UnityEngine.Vector3.back*10f;
                _evolEffect.transform.localRotation = UnityEngine.Quaternion.identity;
                _evolEffect.transform.localScale = UnityEngine.Vector3.one*EVO_EFFECT_SCALE;
                _evolEffect.gameObject.layer = this.gameObject.layer;
                // 子レイヤーもすべて変更する。
                foreach (var particle in _evolEffect.GetComponentsInChildren<Transform>())
                {
                    particle.gameObject.layer = this.gameObject.layer;
                }
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(new List<GameObject>() { _evolEffect.gameObject }, () =>
                {
                    // The effect may have been destroyed by CloseDefault before the shader
                    // callback runs; Unity's null check covers that.
                    if (_evolEffect)
                    {
                        _evolEffect.gameObject.SetActive(true);
                        _evolEffect.Play();
                    }
                });
            }
        }));
    }

    /// <summary>
    /// The button is greyed out but still shown when the player has no orbs. It is hidden in the
    /// relation view, when no regular copy is owned, for foil cards, and for cards that cannot be
    /// crafted or liquefied unless they are pre-release cards.
    /// </summary>
    private void UpdatePremiumCardConversionButton()
    {
        var premiumConversionButtonObj = _premiumCardConversionButton.gameObject;
        UIManager.SetObjectToGrey(premiumConversionButtonObj, PlayerStaticData.UserOrbNum <= 0, null, null);
        if (!IsShowPremiumCardConversionButton || IsRelationCardViewing || GetPossessionCardNum() <= 0 || CardData.IsFoil || (CardData.IsNotCraftDestruct && !CardData.IsPreReleaseCard))
        {
            premiumConversionButtonObj.SetActive(false);
        }
        else
        {
            premiumConversionButtonObj.SetActive(true);
        }
    }

    /// <summary>
    /// The checks run in order: no orbs shows a notice, 3 or more foil copies (spot cards included)
    /// shows another, and a favourite card shows a warning whose blue button continues. Otherwise
    /// the conversion dialog opens. The decide sound plays before the isAnimation check.
    /// </summary>
    private void OnClickPremiumCardConversionButton(GameObject g)
    {
        if (GetPossessionCardNum() <= 0)
        {
            return;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        if (isAnimation)
        {
            return;
        }

        var systemText = Wizard.Data.SystemText;
        if (PlayerStaticData.UserOrbNum <= 0)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Card_0163_1"));
            dialog.SetText(systemText.Get("Card_0163_2"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }
        else if (GameMgr.GetIns().GetDataMgr().GetPossessionCardNum(CardData.FoilCardId, true) >= 3)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Card_0164_1"));
            dialog.SetText(systemText.Get("Card_0164_2"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
        }
        else if (_isFavorite)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Card_0165_1"));
            dialog.SetText(systemText.Get("Card_0165_2"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Card_0165_3"));
            dialog.onPushButton1 = delegate()
            {
                CreatePremiumCardConversionDialog();
            };
        }
        else
        {
            CreatePremiumCardConversionDialog();
        }
    }

    /// <summary>
    /// On OK, a non-favourite card converts at once. A favourite card is first unfavourited, and
    /// ConvertPremiumCard is attached to OnChangeCardFavoriteState so that it runs after that
    /// request succeeds.
    /// </summary>
    private void CreatePremiumCardConversionDialog()
    {
        var systemText = Wizard.Data.SystemText;
        var dialog = UIManager.GetInstance().CreateDialogClose();
        var parts = UnityEngine.Object.Instantiate(_premiumCardConversionDialogPrefab);
        parts.Initialize(CardData);
        dialog.SetObj(parts.gameObject);
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(systemText.Get("Card_0162_1"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetButtonText(systemText.Get("Card_0162_7"));
        dialog.onPushButton1 = delegate()
        {
            if (!_isFavorite)
            {
                ConvertPremiumCard();
            }
            else
            {
                ChangeFavoriteState();
                OnChangeCardFavoriteState += ConvertPremiumCard;
            }
        };
    }

    /// <summary>
    /// Detaches itself first, so a conversion queued behind an unfavourite request runs only once.
    /// It sends the number of regular copies owned.
    /// </summary>
    private void ConvertPremiumCard()
    {
        OnChangeCardFavoriteState -= ConvertPremiumCard;
        var task = new PremiumCardConversionTask();
        task.SetParameter(CardData.CardId, GetPossessionCardNum());
        base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnSuccessPremiumCardConversion));
    }

    /// <summary>
    /// Notifies the owner before the animation starts.
    /// </summary>
    private void OnSuccessPremiumCardConversion(Cute.NetworkTask.ResultCode code)
    {
        Cute.EventExtension.Call(OnConvertedPremiumCard, CardData);
        StartCoroutine(StartPremiumCardConversionAnimation());
    }

    /// <summary>
    /// After the particles reach the count badge, the panel switches to the foil version of the
    /// card with no list item, so its count comes from the data manager.
    /// </summary>
    private IEnumerator StartPremiumCardConversionAnimation()
    {
        isAnimation = true;
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_USE_RED_ETHER);

        yield return StartCoroutine(PlayCardCreateEffect(
            PREMIUM_CARD_CONVERSION_PARTICLE_COLOR,
            _premiumCardConversionButton.transform.position, _cardNumLabel.transform.position,
            PREMIUM_CARD_CONVERSION_PARTICLE_NUM));

        SetCardDetail(CardData.FoilCardId);
        isAnimation = false;
    }

    /// <summary>
    /// The craft panel shows only when the caller allows crafting and no related card is shown.
    /// isUpdateHaveRedether is passed through to the panel.
    /// </summary>
    private void UpdateCreateLiquefyButton(bool isUpdateHaveRedether = true)
    {
        if (IsShowCraftButtons && !IsRelationCardViewing)
        {
            _craftPanel.gameObject.SetActive(true);
            _craftPanel.UpdateCraftPanel(CardData, isUpdateHaveRedether);
        }
        else
        {
            _craftPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs a regular copy and a CardMake component on this object. After a sale, OnLiquefyAllCard
    /// fires if no regular copy is left, then the liquefy animation starts.
    /// </summary>
    private void StartCardDestruct()
    {
        if (!IsAbleToDestruct)
        {
            return;
        }
            
        CardMake cardMake = gameObject.GetComponent<CardMake>();
        cardMake.OnCardSell = delegate ()
        {
            if (GetPossessionCardNum() <= 0)
            {
                Cute.EventExtension.Call(OnLiquefyAllCard, CardData);
            }
            StartCoroutine(RunCardDestruct());
        };
        cardMake.StartCardDestruct(CardData.CardId);
    }

    /// <summary>
    /// Craft and liquefy share the same red particle colour; premium conversion uses blue.
    /// </summary>
    private static readonly Color CARD_LIQUEFY_PARTICLE_COLOR = new Color(1f, 0.25098038f, 0.25098038f, 1f);
    private static readonly Color CARD_CREATE_PARTICLE_COLOR = new Color(1f, 0.25098038f, 0.25098038f, 1f);
    private static readonly Color PREMIUM_CARD_CONVERSION_PARTICLE_COLOR = new Color(0.16470589f, 0.3764706f, 0.5568628f, 1f);
    private static readonly Vector3 CARD_DESTROY_PARTICLE_OFFSET = new Vector3(0f, 0f, -1f);

    /// <summary>
    /// Particles fly from the count badge to the red ether icon, one per rarity step. The red ether
    /// label then counts up from its current number to the new total over 0.5 s, through
    /// OnUpdateRedEther. The label must therefore hold a plain integer for int.Parse. The shadow
    /// returns when no copy is left, unless IsShortageUI is set.
    /// </summary>
    private IEnumerator RunCardDestruct()
    {
        isAnimation = true;
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_GET_RED_ETHER);

        yield return StartCoroutine(PlayCardLiquefyEffect(
            CARD_LIQUEFY_PARTICLE_COLOR,
            _cardNumLabel.transform.position, RedEtherIcon.transform.position, CardData.Rarity));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", int.Parse(_redEtherHaveValueLabel.text), "to", PlayerStaticData.UserRedEtherCount,
            "time", 0.5f,
            "onupdate", "OnUpdateRedEther",
            "oncomplete", "OnCompleteRedEther",
            "easetype", iTween.EaseType.easeOutQuad));
        UpdateCardNum();
        CardShadow.SetActive(GetPossessionCardNum(true) <= 0 && !IsShortageUI);
        UpdateCardText();
        UpdateButtonState();
        Cute.EventExtension.Call(OnCardNumChange);
        UpdateCreateLiquefyButton(false);
        Cute.EventExtension.Call(OnCardSellId, CardData.CardId);
        yield return new WaitForSeconds(0.2f);
        isAnimation = false;
    }

    /// <summary>
    /// Stops leftover craft effects, then starts the card burst at the card. particleNum tracks fly
    /// along quadratic Bezier paths of 10 points over 0.5 s. After that wait, the icon and splash
    /// effects start at the end point. Both end points are pulled 1 unit toward the camera.
    /// </summary>
    private IEnumerator PlayCardLiquefyEffect(Color particleColor, Vector3 particleStartPos, Vector3 particleEndPos, int particleNum)
    {
        particleStartPos += CARD_DESTROY_PARTICLE_OFFSET;
        particleEndPos += CARD_DESTROY_PARTICLE_OFFSET;

        var effectMgr = GameMgr.GetIns().GetEffectMgr();
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_CARD_1);
        for (int i = 0, iMax = CardData.Rarity; i < iMax; i++)
        {
            effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_TRACK_1);
        }
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_ICON_1);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_1);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_2);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_3);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_4);
        effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_CARD_1, CardTexture.transform.position).ChangeParticleColor(particleColor);

        for (int i = 0; i < particleNum; i++)
        {
            Effect particle = effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_TRACK_1, particleStartPos);
            particle.ChangeParticleColor(particleColor);
            // Random.value lies in 0..1, so each control offset lies in -1.5..1.5 on x and y; a
            // value of 0.5 gives 0.
            Vector3 particleCenter = new Vector3(UnityEngine.Random.value * 3f - 1.5f, UnityEngine.Random.value * 3f - 1.5f, -1f);
            Vector3[] path = MotionUtils.GetBezierQuad(particleStartPos, particleStartPos + particleCenter, particleEndPos, 10);
            iTween.MoveTo(particle.GetGameObjIns(), iTween.Hash(
                "path", path,
                "time", 0.5f,
                "movetopath", false,
                "easetype", iTween.EaseType.linear));
        }

        yield return new WaitForSeconds(0.5f);
        effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_ICON_1, particleEndPos).ChangeParticleColor(particleColor);
        var splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
        // Counts 1 to 4 pick the matching splash. Any other count keeps the first splash, because
        // it is the default.
        switch (particleNum)
        {
            case 1:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
                    break;
                }
            case 2:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_2;
                    break;
                }
            case 3:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_3;
                    break;
                }
            case 4:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_4;
                    break;
                }
        }
        effectMgr.Start(splashEffectType, particleEndPos).ChangeParticleColor(particleColor); ;
    }

    /// <summary>
    /// Needs IsAbleToCraft. After the purchase, OnCreateFirstCard fires when the count, spot cards
    /// included, has become exactly 1, and then the craft animation starts.
    /// </summary>
    private void StartCardCraft()
    {
        if (!IsAbleToCraft)
        {
            return;
        }
        CardMake cardMake = this.gameObject.GetComponent<CardMake>();
        cardMake.OnCardBuy = delegate ()
        {
            if (GetPossessionCardNum(true) == 1)
            {
                Cute.EventExtension.Call(OnCreateFirstCard);
            }
            StartCoroutine(RunCardCraft());
        };
        cardMake.StartCardCraft(CardData.CardId);
    }

    /// <summary>
    /// The reverse of RunCardDestruct: particles fly from the red ether icon to the count badge.
    /// The shadow is hidden because the card is now owned.
    /// </summary>
    private IEnumerator RunCardCraft()
    {
        isAnimation = true;
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_USE_RED_ETHER);

        yield return StartCoroutine(PlayCardCreateEffect(
            CARD_CREATE_PARTICLE_COLOR, 
            RedEtherIcon.transform.position, _cardNumLabel.transform.position, CardData.Rarity));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", int.Parse(_redEtherHaveValueLabel.text), "to", PlayerStaticData.UserRedEtherCount,
            "time", 0.5f,
            "onupdate", "OnUpdateRedEther",
            "oncomplete", "OnCompleteRedEther",
            "easetype", iTween.EaseType.easeOutQuad));
        UpdateCardNum();
        CardShadow.SetActive(false);
        UpdateCardText();
        UpdateButtonState();
        UpdateCreateLiquefyButton(false);
        Cute.EventExtension.Call(OnCardNumChange);
        Cute.EventExtension.Call(OnCardBuy);
        yield return new WaitForSeconds(0.2f);
        isAnimation = false;
    }

    /// <summary>
    /// Starts the icon effect at the start point. After the 0.5 s flight, the card effect plays at
    /// the card, one unit toward the camera. Premium conversion reuses this with 4 particles.
    /// </summary>
    private IEnumerator PlayCardCreateEffect(Color particleColor, Vector3 particleStartPos, Vector3 particleEndPos, int particleNum)
    {
        EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgr();
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_ICON_1);
        for (int i = 0, iMax = particleNum; i < iMax; i++)
        {
            effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_TRACK_1);
        }
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_CARD_2);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_1);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_2);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_3);
        effectMgr.Stop(EffectMgr.EffectType.CMN_CRAFT_SPLASH_4);
        effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_ICON_1, particleStartPos).ChangeParticleColor(particleColor);

        for (int i = 0; i < particleNum; i++)
        {
            Effect particle = effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_TRACK_1, particleStartPos);
            particle.ChangeParticleColor(particleColor);
            Vector3 particleCenter = new Vector3(UnityEngine.Random.value * 3f - 1.5f, UnityEngine.Random.value * 3f - 1.5f, -1f);
            Vector3[] path = MotionUtils.GetBezierQuad(particleStartPos, particleStartPos + particleCenter, particleEndPos, 10);
            iTween.MoveTo(particle.GetGameObjIns(), iTween.Hash(
                "path", path,
                "time", 0.5f,
                "movetopath", false,
                "easetype", iTween.EaseType.linear));
        }

        yield return new WaitForSeconds(0.5f);
        effectMgr.Start(EffectMgr.EffectType.CMN_CRAFT_CARD_2, CardTexture.transform.position + UnityEngine.Vector3.back);
        var splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
        switch (particleNum)
        {
            case 1:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_1;
                    break;
                }
            case 2:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_2;
                    break;
                }
            case 3:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_3;
                    break;
                }
            case 4:
                {
                    splashEffectType = EffectMgr.EffectType.CMN_CRAFT_SPLASH_4;
                    break;
                }
        }
        effectMgr.Start(splashEffectType, particleEndPos).ChangeParticleColor(particleColor);
    }

    /// <summary>
    /// Called by name from iTween.ValueTo on every step of the red ether count-up.
    /// </summary>
    private void OnUpdateRedEther(int value)
    {
        _redEtherHaveValueLabel.text = value.ToString();
    }

    /// <summary>
    /// Snaps to the exact final total when the count-up ends.
    /// </summary>
    private void OnCompleteRedEther()
    {
        _redEtherHaveValueLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
    }

    /// <summary>
    /// Ignored while an effect animation runs. A buy dialog shows the craft price (UseRedEther) and
    /// a sell dialog the liquefy gain (GetRedEther), both against the current red ether. The blue
    /// or red OK button runs onOk.
    /// </summary>
    private void CreateDialog(System.Action onOk, bool buy)
    {
        if (isAnimation)
        {
            return;
        }
        _craftDialog = UIManager.GetInstance().CreateDialogClose();
        _craftDialog.onPushButton1 = onOk;
        var parts = UnityEngine.Object.Instantiate(PurchaseConfirmPrefab);
        _craftDialog.SetObj(parts.gameObject);
        int currentRedEther = PlayerStaticData.UserRedEtherCount;
        var systemText = Wizard.Data.SystemText;
        if (buy)
        {
            _craftDialog.SetTitleLabel(systemText.Get("Card_0081"));
            _craftDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            _craftDialog.SetButtonText(systemText.Get("Dia_CardList_003_Button"));
            var price = CardData.UseRedEther;
            parts.SetCardBuy(systemText.Get("Common_0205"), currentRedEther, price, CardData);
        }
        else
        {
            _craftDialog.SetTitleLabel(systemText.Get("Card_0080"));
            _craftDialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            _craftDialog.SetButtonText(systemText.Get("Dia_CardList_002_Button"));
            var price = CardData.GetRedEther;
            bool isFoil = CardData.IsFoil;
            parts.SetCardSell(systemText.Get("Common_0205"), currentRedEther, price, CardData.CardName, isFoil);
        }
    }

    /// <summary>
    /// Waits one frame so that the scroll views measure the newly set text before resetting.
    /// </summary>
    private IEnumerator DelayResetScrollViewPosition()
    {
        yield return null; // カード情報の切り替えが正常に行われてから

        ResetScrollViewPosition();
    }

    private void ResetScrollViewPosition()
    {
        UnitCardTextScrollView.ResetPosition();
        SpellCardTextScrollView.ResetPosition();
        SettingCardTextScrollView.ResetPosition();
        UnitCardTextScrollView.UpdateScrollbars();
        SpellCardTextScrollView.UpdateScrollbars();
        SettingCardTextScrollView.UpdateScrollbars();
    }

    /// <summary>
    /// Sets the layer on the object and all descendants, depth first.
    /// </summary>
    private void ChangeLayer(GameObject o, int layer)
    {
        o.layer = layer;

        for (int i = 0; i < o.transform.childCount; i++)
        {
            ChangeLayer(o.transform.GetChild(i).gameObject, layer);
        }
    }

    public bool GetIsDetailOn()
    {
        return isDetailOn;
    }

    /// <summary>
    /// Replaces any earlier handler, so every non-relation card update hides both arrows.
    /// Initialize calls this, so a handler set before Initialize is lost.
    /// </summary>
    public void SetDisableArrowButton()
    {
        OnDetailCardUpdate = () =>
        {
            this.RightButtonVisible = false;
            this.LeftButtonVisible = false;
        };
    }

    private UIButton[] _enableButtonList;
    /// <summary>
    /// Enables or disables every UIButton cached at Initialize, together with the tap flag. On
    /// re-enable, button visibility and the craft panel are recomputed.
    /// </summary>
    public void SetEnableButtons( bool isEnable )
    {
        for(int i = 0; i < _enableButtonList.Length; i++)
        {
            _enableButtonList[i].isEnabled = isEnable;
        }
        _isAbleTapDialogObject = isEnable;
        if (isEnable)
        {
            UpdateButtonState();
            UpdateCreateLiquefyButton(true);
        }
    }

    /// <summary>
    /// On the quest selection page, recolours every frame the labels under each direct child except
    /// CardTexture and CardText.
    /// </summary>
    void LateUpdate()
    {
        if (UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage))
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // テキスト部分は色味等を保持するので色指定は行わない
                if (child.name != "CardTexture" && child.name != "CardText")
                { 
                    AllLabelColorChanger.ChangeAllLabel(child.gameObject, AllLabelColorChanger.COLOR_TABLE_DETAIL);
                }
            }
        }
    }

    /// <summary>
    /// Panels get consecutive orders from the given base; for example, base 10 with 3 panels gives
    /// 10, 11 and 12.
    /// </summary>
    public void SetSortOrder(int sortOrder)
    {
        for (int i = 0; i < _allPanel.Length; i++)
        {
            _allPanel[i].sortingOrder = sortOrder + i;
        }
    }

    /// <summary>
    /// Optional, set by Initialize. When null, ownership counts come from the data manager.
    /// </summary>
    private Wizard.IFormatBehavior _formatBehaviorForCardPoolChange;
}
