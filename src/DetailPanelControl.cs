/*
 * Shows the battle card detail panel. It fills in a card's name, class, cost, stats and skill
 * text, loads its header art asynchronously, sets up the evolve and fusion buttons, and lays out a
 * scrollable area of buff logs, bonus items and boss-rush skills under the card. Show and ShowList
 * start the StartShow coroutine, which stores the card, request, buff and log ids in fields. Later
 * refreshes, button callbacks and Hide all read those fields. Hide clears them and cascades down a
 * chain of extra panels linked through _nextPanel and _parentPanel. The lower area is stacked with
 * an ItemCursor that moves downward and accumulates height, and SetupAllBuffPanel adds up the
 * section heights to size the background and decide whether scrolling is needed. Log items and
 * labels are pooled in cache lists and reused: each layout pass first deactivates whatever the
 * previous pass drew.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Wizard;
using Wizard.Battle;
// using Wizard.Battle.Prediction; (no such namespace; nothing here used it)
using Wizard.Battle.Touch;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using LogType = Wizard.Battle.UI.LogType;

#pragma warning disable 0219
#pragma warning disable 0414

/// <summary>
/// A panel can be the head of a chain or a child in it. A child is stacked under its parent's
/// lowest visible widget through SetParent and UpdateParentAnchor.
/// </summary>
public class DetailPanelControl : CardDetailBase, IDetailPanelControl
{
	/// <summary>
	/// The request kind decides several things: where the panel sits (GetBuffWindowOffset), which
	/// buttons appear (EvolutionConfigSetup), whether the buff list is built, and whether skill
	/// text is produced in log form (the isBattleReplay and isSkipOption flags).
	/// </summary>
	public enum ShowRequest
	{
		NORMAL,
		MULLIGAN,
		EVOLUTION_SELECT,
		BATTLELOG,
		DESTROYLOG,
		CHOICE,
		BUFF_DETAIL,
		DECK_SUMMON_CARD_LIST,
		FUSION_INFO_CARD_LIST,
		CHOICE_BRAVE,
		CHOICE_BRAVE_AND_BUFF
	}

	/// <summary>
	/// Vertical stacking cursor. _offset is the y of the next free slot and only moves downward
	/// (more negative); Height is the total space consumed so far. Each item reserves ITEM_MARGIN
	/// above and below itself. Callers pass it by ref so nested helpers advance the same cursor.
	/// </summary>
	public struct ItemCursor
	{
		private const float ITEM_MARGIN = 3f;
		private float _offset;
		public float Height { get; private set; }

		public ItemCursor(float offset)
		{
			this._offset = offset;
			this.Height = 0f;
		}

		/// <summary>
		/// Used as a savepoint: SetupAvatarBattleBonusContent assigns the copy back to undo a
		/// section that turned out empty.
		/// </summary>
		public ItemCursor Clone()
		{
			var ret = new ItemCursor(0f);
			ret.Height = this.Height;
			ret._offset = this._offset;
			return ret;
		}

		/// <summary>
		/// Returns the y for a center-pivoted item and then advances. Example: from offset 0 with
		/// height 47, it returns 0 - 3 - 23.5 = -26.5; the offset becomes -53 and Height grows by
		/// 53.
		/// </summary>
		public float AddAndGetCenterOffset(float height)
		{
			float ret = this._offset - ITEM_MARGIN - height / 2f;
			float d = (ITEM_MARGIN * 2f) + height;
			this._offset -= d;
			this.Height += d;

			return ret;
		}

		/// <summary>
		/// Same advance as AddAndGetCenterOffset, but it returns the top edge for top-pivoted
		/// items. Example: at offset -53 with height 44, it returns -56; the offset becomes -103
		/// and Height grows by 50.
		/// </summary>
		public float AddAndGetTopOffset(float height)
		{
			float ret = this._offset - ITEM_MARGIN;
			float d = (ITEM_MARGIN * 2f) + height;
			this._offset -= d;
			this.Height += d;

			return ret;
		}
	}

	/// <summary>
	/// Both list kinds show the card with its normal texture and no light frames, and never get the
	/// buff list or the evolve and fusion buttons.
	/// </summary>
	public static bool IsDestroyOrDeckCardList(ShowRequest showRequest)
	{
		return showRequest == ShowRequest.DESTROYLOG || showRequest == ShowRequest.DECK_SUMMON_CARD_LIST;
	}

	/// <summary>
	/// Both choice-brave requests show the avatar battle bonus section and its BP icon in place of
	/// the ordinary buff panel.
	/// </summary>
	public static bool IsChoiceBraveRequest(ShowRequest showRequest)
	{
		return showRequest == ShowRequest.CHOICE_BRAVE || showRequest == ShowRequest.CHOICE_BRAVE_AND_BUFF;
	}

	/// <summary>
	/// Regexes run in StartShow against the card's base skill description. Any match sets
	/// _isToGreyTextEnabled. In FUSION_INFO_CARD_LIST mode that flag stops the log-style
	/// description and lets an opponent's hand card be refreshed.
	/// </summary>
	private readonly string[] GREY_TEXT_PATTERNS =
	{
		@"\[u\]\[524522\]",
		@"\[555555\]-?\[b\]"
	};

	#region Variables
	/// <summary>
	/// Card id whose master data supplies the texture and evolve text for log entries. Zero means
	/// none, and then IsEvolveToOtherCardLog is false.
	/// </summary>
	private int _logTextureId = 0;
	/// <summary>
	/// Passed to SkillDescription so the text can follow a specific branch of the card's skills;
	/// set per show.
	/// </summary>
	private string _divergenceId = string.Empty;

	// Inspectorで設定
	[SerializeField]
	private BattleButtonControl battleButtonControl;
	/// <summary>
	/// The panel is hidden by moving it HIDE_DISTANCE to the left and setting alpha to 0, not by
	/// deactivating it. Its resting place is DefaultPanelPos.
	/// </summary>
	[SerializeField]
	private UIPanel MainPanel;
	/// <summary>
	/// Window is switched off and on again after text changes, to force its contents to rebuild.
	/// </summary>
	[SerializeField]
	private GameObject Window;

	[SerializeField]
	private GameObject FollowerPanel;
	[SerializeField]
	private UILabel FollowerAtkLabel;
	[SerializeField]
	private UILabel FollowerLifeLabel;

	[SerializeField]
	private GameObject EvoPanel;
	[SerializeField]
	private UILabel EvoTitleLabel;
	[SerializeField]
	private UILabel EvoAtkLabel;
	[SerializeField]
	private UILabel EvoLifeLabel;

	[SerializeField]
	private UISprite Underline;
	[SerializeField]
	private UIButton EvolutionButton;
	[SerializeField]
	private UILabel EvolutionComment;
	/// <summary>
	/// Found at Start under the button's child named "Label".
	/// </summary>
	private UILabel _evolutionButtonUiLabel;

	[SerializeField]
	private UIButton FusionButton;
	private UILabel _fusionButtonUiLabel;

	[SerializeField]
	private UIButton NonFollowerFusionButton;
	private UILabel _nonFollowerFusionButtonUiLabel;

	[SerializeField]
	private UISprite NonFollowerFusionUnderline;

	[SerializeField]
	private UIWidget _buffRootWidget;
	[SerializeField]
	private UISprite _buffPanelSprite;
	[SerializeField]
	private UIPanel _buffPanel;
	[SerializeField]
	private UIPanel _buffContentsPanel;
	[SerializeField]
	private Transform _buffContentsParent;
	[SerializeField]
	private UIScrollBar _buffScrollBar;
	[SerializeField]
	private UIScrollView _buffScrollView;
	[SerializeField]
	private UIDragScrollView _bgDragScrollView;
	[SerializeField]
	private UILabel _buffTitleLabel;

	[SerializeField]
	private UILabel _myRotationBonusTitleLabel;
	[SerializeField]
	private UIPanel _myRotationBonusContentsPanel;
	[SerializeField]
	private Transform _myRotationBonusContentsParent;
	[SerializeField]
	private UISprite _myRotationBonusBorderLine;

	[SerializeField]
	private UIPanel _avatarBattleBonusContentsPanel;
	[SerializeField]
	private Transform _avatarBattleBonusContentsParent;
	[SerializeField]
	private UIScrollBar _avatarBattleBonusScrollBar;
	[SerializeField]
	private UIScrollView _avatarBattleBonusScrollView;
	[SerializeField]
	private Transform _avatarBattleBonusBPIconParent;
	[SerializeField]
	private UISprite _avatarBattleBonusBPSprite;
	[SerializeField]
	private UILabel _avatarBattleBonusBPLabel;
	[SerializeField]
	private UILabel _avatarBattleBonusBPDescriptionLabel;

	[SerializeField]
	private UILabel _bossRushSpecialSkillTitleLabel;
	[SerializeField]
	private UIPanel _bossRushSpecialSkillContentsPanel;
	[SerializeField]
	private Transform _bossRushSpecialSkillContentsParent;

	/// <summary>
	/// Evolve button placed on the board card itself. ShowEvolutionButton reparents it onto the
	/// card view and StartHide deactivates it.
	/// </summary>
	[SerializeField]
	public GameObject EvoTargetPanel;

	// プログラム上で使用する変数
	public bool forceEvolutionConfirm { get; set; }

	/// <summary>
	/// Light frames found in Start under FollowerPanel and EvoPanel. StartShow lights one of them
	/// to show whether the card is displayed as evolved.
	/// </summary>
	private GameObject _normalLightFrame;
	private GameObject _evoLightFrame;

	/// <summary>
	/// DefaultPanelPos is captured in Start before the panel is pushed off screen; every show
	/// position and the hidden position are offsets from it. The other two record where
	/// FollowerPanel and EvoPanel sit, restored by ResetDetailPosition.
	/// </summary>
	private Vector3 DefaultPanelPos;
	private Vector3 DefaultNorPanelPos;
	private Vector3 DefaultEvoPanelPos;

	[SerializeField]
	private BoxCollider _buffPanelCollider;

	/// <summary>
	/// Gives callers the GameObject carrying the evolve button's collider, for hit tests against
	/// touches.
	/// </summary>
	public GameObject EvoTargetPanelColliderGameObject
	{
		get { return EvoTargetPanel.GetComponent<Collider>().gameObject; }
	}

	/// <summary>
	/// Handlers are invoked once on the next hide and then dropped, so each subscription fires at
	/// most once.
	/// </summary>
	public event Action OnHideOneTime;
	public bool IsShow { get; private set; }
	/// <summary>
	/// Set to true once UpdateCardDescription has rewritten the text. Cleared on hide and by
	/// ResetUpdateCardDescriptionFlag.
	/// </summary>
	public bool IsUpdateCardDescription { get; private set; }
	/// <summary>
	/// Card currently shown. It is null before the first show and after StartHide.
	/// </summary>
	public BattleCardBase _card { get; private set; }
	public ShowRequest CurrentShowRequest { get; private set; }

	public UIButton EvolveButton { get { return this.EvolutionButton; } }

	public Wizard.Battle.UI.EvolutionConfirmation _evolutionConfirmation { get; private set; }

	/// <summary>
	/// Set in StartShow. The button callbacks in Start null-check them because a click can arrive
	/// before the first show.
	/// </summary>
	private BattleManagerBase _battleMgr;
	private OperateMgr _operateMgr;
	private SystemText _text;
	private BuffInfo _buff;

	#endregion

	#region Constants
	private const float LabelColliderSizeZ = 500f;
	/// <summary>
	/// Height handed to ItemCursor for each buff log row, boss-rush player row and no-consume-EP
	/// row.
	/// </summary>
	private const int CLASS_BUFF_CORRECTION_COEFFICIENT = 47;
	/// <summary>
	/// Height reserved for a section headline (copied, burial rite, get-on).
	/// </summary>
	private const int CLASS_BUFF_ADVANCED_INFO_COEFFICIENT = 44;
	/// <summary>
	/// Height reserved for each my-rotation bonus row.
	/// </summary>
	private const int MY_ROTATION_INFO_COEFFICIENT = 54;
	/// <summary>
	/// When _cacheLogList grows past this count, inactive entries are destroyed before a new item
	/// is created.
	/// </summary>
	private const int CACHE_BUFF_LOG_MAX = 50;
	/// <summary>
	/// Gap added between stacked sections (after the my-rotation border and below the boss-rush
	/// section).
	/// </summary>
	private const float BETWEEN_BUFF_AND_BUFF = 6f;
	private const float BETWEEN_BUFF_AND_BG_BOTTOM = 8f;
	/// <summary>
	/// The right-anchored horizontal offset is interpolated linearly by panel scale: MIN_SCALE maps
	/// to the _MIN value and scale 1 to the full value. The TOP_PIXEL constants are used the same
	/// way for the vertical pixel offset in SetSize.
	/// </summary>
	private const float RIGHT_REL_OFFSET = -0.44f;
	private const float RIGHT_REL_OFFSET_MIN = -0.222f;
	private const float TOP_PIXEL_OFFSET = 34f;
	private const float TOP_PIXEL_OFFSET_MIN = -30f;
	private const float MIN_SCALE = 0.4f;
	private const float HIDE_DISTANCE = 10000f;//画面からはみ出す量
	private const float MAX_HEIGHT = 598f;//Window全体の高さ
	/// <summary>
	/// Fixed y positions for the non-follower scroll view and description label, reapplied on every
	/// show of a non-unit card.
	/// </summary>
	private readonly float NONFOLOWER_SCROLLVIEW_POS_Y = -143.7f;
	private readonly float NONFOLOWER_DETAILLABEL_POS_Y = 37.7f;
	public const string PREFAB_PATH = "Prefab/UI/DetailPanel";
	private const string HBP_ICON_SPRITE_NAME = "icon_hbp";
	private const string PP_ICON_SPRITE_NAME = "icon_pp";

    /// <summary>
    /// Pending header loads keyed by card asset path. Being static, the map is shared by every
    /// panel. A completed load removes its own entry after running the queued callbacks.
    /// </summary>
    static Dictionary<string, CoroutineActions> loadHeaderCoroutine = new Dictionary<string, CoroutineActions>();
    /// <summary>
    /// One pending load: the coroutine running LoadAssetAsync and the callbacks to run in order
    /// once the bundle is available. _coroutine stays null until StartCoroutine returns.
    /// </summary>
    class CoroutineActions
    {
        public Coroutine _coroutine;
        public List<Action> _actions;

        public CoroutineActions(Action a)
        {
            _coroutine = null;
            _actions = new List<Action>(){a};
        }
    }

	/// <summary>
	/// Offsets added to DefaultPanelPos per request kind, chosen in GetBuffWindowOffset.
	/// </summary>
	private readonly Vector3 BATTLELOG_DETAIL = new Vector3( 675f, -150f, 0f );
	private readonly Vector3 MULLIGAN_DETAIL = new Vector3( 0f, 0f, -350f );
	private readonly Vector3 BUFF_LOG_DETAIL_LEFT = new Vector3( -434f, -106f, 0f );
	private readonly Vector3 BUFF_LOG_DETAIL_RIGHT = new Vector3( 434f, -106f, 0f );
	/// <summary>
	/// Added after a class card shown from the battle log or fusion list has been snapped to the
	/// log window's height.
	/// </summary>
	private readonly Vector3 BATTLELOG_BUFF_SAME_BOTTOM_OFFSET = new Vector3( 0f, 147f, 0f );

	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Pools of items reused across shows. An item is taken from a pool only while inactive.
	/// _drawLogList holds every object activated in the current layout pass, so the next pass can
	/// deactivate exactly those.
	/// </summary>
	private List<Wizard.Battle.UI.BattleLogItem> _cacheLogList = new List<Wizard.Battle.UI.BattleLogItem>();
	private List<Wizard.Battle.UI.MyRotationBonusItem> _cacheMyRotationLogList = new List<Wizard.Battle.UI.MyRotationBonusItem>();
	private List<Wizard.Battle.UI.BattleLogItem> _cachePlayerBossRushSkillList = new List<Wizard.Battle.UI.BattleLogItem>();
	private List<Wizard.Battle.UI.BossRushEnemySpecialSkillItem> _cacheEnemyBossRushSkillList = new List<Wizard.Battle.UI.BossRushEnemySpecialSkillItem>();
	private List<Wizard.Battle.UI.AvatarBattleTitleItem> _cacheAvatarBattleTitleList = new List<Wizard.Battle.UI.AvatarBattleTitleItem>();
	private List<Wizard.Battle.UI.AvatarBattlePassiveBonusItem> _cacheAvatarBattlePassiveBonusList = new List<Wizard.Battle.UI.AvatarBattlePassiveBonusItem>();
	private List<Wizard.Battle.UI.AvatarBattleBonusItem> _cacheAvatarBattleBonusList = new List<Wizard.Battle.UI.AvatarBattleBonusItem>();
	private List<GameObject> _drawLogList = new List<GameObject>();

	/// <summary>
	/// Headline label objects, created on first need by MakeHeadlineLabel and then reused.
	/// </summary>
	private GameObject _copiedLabel;
	private GameObject _saveBurialRiteLabel;
	private GameObject _getonCardLabel;

	/// <summary>
	/// Detail text block, created lazily in SetupBuffContent.
	/// </summary>
	private BuffDetailInfoUI _buffDetailInfoUI;

	/// <summary>
	/// Stores the last result of GetBuffWindowOffset. UpdateBuffInfo reuses its y instead of
	/// recomputing it from a request.
	/// </summary>
	private Vector3 _currentBuffWindowOffset = Vector3.zero;
	private const int CARD_ID_CLASS = 0;
	/// <summary>
	/// Computed per show in StartShow and cleared in StartHide.
	/// </summary>
	private bool _isToGreyTextEnabled = false;

    /// <summary>
    /// Set by SetKeyBtnActive and read by SetupPanelTouchEvent to decide whether keyword taps open
    /// the keyword dialog.
    /// </summary>
    private bool _hasKeyword = false;

	/// <summary>
	/// Wires the button callbacks, records default positions, hides the panel off screen, attaches
	/// atlases and applies the user's size setting. The sub-panels are initialized last.
	/// </summary>
	private void Start()
	{
		this._evolutionConfirmation = new Wizard.Battle.UI.EvolutionConfirmation( this.transform );
        this._evolutionButtonUiLabel = this.EvolutionButton.transform.Find("Label").GetComponent<UILabel>();
        this._evolutionButtonUiLabel.text = Data.SystemText.Get("Battle_0117");
        EvolutionButton.defaultColor = new Color(1.0f, 1.0f, 1.0f);
		this.EvolutionButton.onClick.Clear();
		// The evolve click is ignored while watching a battle, before the first show, or when the
		// card is not in play. evoCard is captured so that the confirmation callback evolves the
		// card shown at click time, even if _card has changed or been cleared by the time the
		// dialog is answered.
		this.EvolutionButton.onClick.Add( new EventDelegate( () =>
		{
			if( GameMgr.GetIns().IsWatchBattle ) return;

			if( this._battleMgr != null && this._operateMgr != null && this._card != null )
			{
				var evoCard = this._card;
				if( !this._card.IsInplay ) return;

				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE, false );

				// A confirmation dialog is shown first if the player preference asks for it or
				// forceEvolutionConfirm is set; otherwise the evolution starts at once.
				if( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.CONFIRM_EVOLVE ) || this.forceEvolutionConfirm )
				{
					this._battleMgr.BattlePlayer.PlayerBattleView.CallOnOpenEvolveDialoguePanel();
					this._evolutionConfirmation.Show( this._battleMgr.BattlePlayer ).onPushButton1 = () => this.OnTouchEvolutionButton( evoCard );
				}
				else
				{
					this.OnTouchEvolutionButton( evoCard );
				}

			}
		} ) );

		// One delegate shared by both fusion buttons. It acts only on a card in hand during its
		// owner's turn, and never in watch mode.
		var fusionButtonCallback = new EventDelegate( () =>
		{
			if( GameMgr.GetIns().IsWatchBattle ) return;

			if( this._battleMgr != null && this._operateMgr != null && this._card != null && this._card.IsInHand && this._card.SelfBattlePlayer.IsSelfTurn )
			{
				this.OnTouchFusionButton( this._card );
			}
		} );

        FusionButton.defaultColor = new Color(1.0f, 1.0f, 1.0f);
		this.FusionButton.onClick.Clear();
		this.FusionButton.onClick.Add( fusionButtonCallback );
		this._fusionButtonUiLabel = this.FusionButton.transform.Find("Label").GetComponent<UILabel>();
		this._fusionButtonUiLabel.text = Data.SystemText.Get("Battle_0506");

		NonFollowerFusionButton.defaultColor = new Color(1.0f, 1.0f, 1.0f);
		this.NonFollowerFusionButton.onClick.Clear();
		this.NonFollowerFusionButton.onClick.Add( fusionButtonCallback );
		this._nonFollowerFusionButtonUiLabel = this.NonFollowerFusionButton.transform.Find("Label").GetComponent<UILabel>();
		this._nonFollowerFusionButtonUiLabel.text = Data.SystemText.Get("Battle_0506");

		this._predictionWaitTime = null;
		// Long-press handling for evolution prediction. Press stores the start time for Update to
		// check. Release or drag-out clears the timer and any prediction already drawn.
		UIEventListener.Get( this.EvolutionButton.gameObject ).onPress = ( go, isPress ) =>
		{
			if( isPress )
			{
				this._predictionWaitTime = Time.realtimeSinceStartup;
			}
			else
			{
				this._predictionWaitTime = null;
				this._battleMgr.Prediction.Clear();
			}
		};

		UIEventListener.Get( this.EvolutionButton.gameObject ).onDragOut = ( go ) =>
		{
			this._predictionWaitTime = null;
			this._battleMgr.Prediction.Clear();
		};

		_normalLightFrame = this.FollowerPanel.transform.Find("LightFrame").gameObject;
		_evoLightFrame = this.EvoPanel.transform.Find("LightFrame").gameObject;

		// Captured before the next line moves the panel away, so the default position is the
		// designed one.
		DefaultPanelPos = MainPanel.transform.localPosition;

		MainPanel.transform.localPosition = DefaultPanelPos + Vector3.left * HIDE_DISTANCE;
		MainPanel.alpha = 0.0f;
		IsShow = false;
		ResetUpdateCardDescriptionFlag();
		DefaultNorPanelPos = FollowerPanel.transform.localPosition;
		DefaultEvoPanelPos = EvoPanel.transform.localPosition;

		var systemText = Data.SystemText;
		EvoTargetPanel.transform.Find( "Label" ).GetComponent<UILabel>().text = systemText.Get( "Battle_0117" );

		var atlasPanels = new List<GameObject>();
		atlasPanels.Add( this.gameObject );
		atlasPanels.Add( this.FollowerPanel );
		atlasPanels.Add( this.EvoPanel );
		atlasPanels.Add( this._buffPanelSprite.gameObject );
		atlasPanels.Add( EvoTargetPanel );
		UIManager.GetInstance().AttachAtlas( atlasPanels, true );
		// Scale comes from the option setting as a percentage.
		SetSize( OptionSettingWindow.GetBattleDetailPanelSizePercent() );

		this._followerPanel.Initialize();
		this._followerEvoPanel.Initialize();
		this._nonFollowerPanel.Initialize();
	}
	#endregion
	/// <summary>
	/// realtimeSinceStartup at the moment the evolve button was pressed. It is null when not
	/// pressed, or once the prediction has fired for this press.
	/// </summary>
	private float? _predictionWaitTime = null;

	private const float LONG_PRESS_TIME = 0.2f;
	/// <summary>
	/// Once the button has been held for longer than LONG_PRESS_TIME, the evolve prediction is
	/// requested a single time. Example: pressed at 10.0 s, the check passes at 10.25 s because
	/// 10.2 &lt; 10.25. Clearing the timer then stops repeats until the next press.
	/// </summary>
	private void Update()
	{
		if( this.EvolutionButton.state == UIButtonColor.State.Pressed )
		{
			if( this._predictionWaitTime != null &&
				this._predictionWaitTime + LONG_PRESS_TIME < Time.realtimeSinceStartup )
			{
				this._battleMgr.Prediction.Evolve( this._card );
				this._predictionWaitTime = null;
			}
		}
		else
		{
			this._predictionWaitTime = null;
		}
	}

	public void ResetUpdateCardDescriptionFlag()
	{
		this.IsUpdateCardDescription = false;
	}

	/// <summary>
	/// Hides the panel before anything else. On the player's turn it clears any selected log item,
	/// flags evolution-skill selection and registers a touch processor, so the next touch performs
	/// the evolution of this card. The menu is disabled while that runs.
	/// </summary>
	private void OnTouchEvolutionButton( BattleCardBase card )
	{
		Hide();

		// 進化スキル効果中ターンに進化ボタン押すと進化先のキャラが表示されて進化されないのを回避
		if( !this._battleMgr.BattlePlayer.IsSelfTurn )
		{
			LocalLog.AccumulateLastTraceLog( "OnTouchEvolutionButton selfTurn" );
			return;
		}

        var battleLogManager = Wizard.Battle.UI.BattleLogManager.GetInstance();
		// Deselects the highlighted log entry so it does not stay selected during the evolve touch
		// flow.
		if (battleLogManager._clickSubLogItem != null)
		{
			battleLogManager._clickSubLogItem.OnUnClickLog();
		}

		this._battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = true;

		var enableCardFrame = this._battleMgr.TouchControl;
		enableCardFrame.RegisterTouchProcessor(enableCardFrame.CreateEvolutionSimpleProcessor(card));

		this._battleMgr.BattleUIContainer.DisableMenu( false );
	}

	/// <summary>
	/// Unlike evolution, the log selection is cleared before the turn check here.
	/// </summary>
	private void OnTouchFusionButton( BattleCardBase card )
	{
		Hide();

        var battleLogManager = Wizard.Battle.UI.BattleLogManager.GetInstance();
		if (battleLogManager._clickSubLogItem != null)
		{
			battleLogManager._clickSubLogItem.OnUnClickLog();
		}

		// 合体スキル効果中ターンに合体ボタン押すと合体先のキャラが表示されて合体されないのを回避
		if( !this._battleMgr.BattlePlayer.IsSelfTurn )
		{
			LocalLog.AccumulateLastTraceLog( "OnTouchFusionButton selfTurn" );
			return;
		}
		var enableCardFrame = this._battleMgr.TouchControl;
		// Picks the first fusion skill and the first metamorphose fusion skill on the card. Either
		// may be null when absent, and both are handed to the processor.
		var fusionSkill = card.Skills.FirstOrDefault( s => s is Skill_fusion );
		var metamorphoseSkill = card.Skills.FirstOrDefault( s => s is Skill_fusion_metamorphose ) as Skill_fusion_metamorphose;

		enableCardFrame.RegisterTouchProcessor(new FusionSimpleProcessor(this._battleMgr, card, fusionSkill, metamorphoseSkill));
		this._battleMgr.BattleUIContainer.DisableMenu( false );
	}

	/// <summary>
	/// The coroutine runs on the BattleCoroutine object rather than on this one, because StartShow
	/// itself reactivates this GameObject and StartHide deactivates it.
	/// </summary>
	public void Show(BattleManagerBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, ShowRequest showRequest)
	{
		BattleCoroutine.GetInstance().StartCoroutine( StartShow( battleMgrBase, operateMgr, card, showRequest ) );
	}

	/// <summary>
	/// The first card is shown on this panel; the rest are passed recursively down the _nextPanel
	/// chain. Each link is anchored under its parent. Cards beyond the available panels are not
	/// shown. Only the head panel gets the texture option, divergence id and log texture id; the
	/// others use the defaults. cards must hold at least one element because cards[0] is read.
	/// </summary>
	public void ShowList( BattleManagerBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, ShowRequest showRequest, BuffInfo buff, BattleLogItem.CardTextureOption textureOption = BattleLogItem.CardTextureOption.Null, string divergenceId = "", int logTextureId = 0)
	{
		BattleCoroutine.GetInstance().StartCoroutine( StartShow( battleMgrBase, operateMgr, cards[0], showRequest, textureOption, buff, divergenceId, logTextureId ) );
		if( _nextPanel && cards.Count > 1 )
		{
			this._nextPanel.SetParent( this );
			var subCards = new List<BattleCardBase>( cards.GetRange( 1, cards.Count - 1 ) );
			this._nextPanel.ShowList( battleMgrBase, operateMgr, subCards, showRequest, buff );
		}
	}
	/// <summary>
	/// Instantiates another panel prefab under the battle UI container and links it as this panel's
	/// child, so ShowList, SetKeyBtnActive, SetSize and StartHide can cascade to it.
	/// </summary>
	public void CreateNextPanel()
	{
		var gameMgr = GameMgr.GetIns();
		var battleMgr = BattleManagerBase.GetIns();

		var panelObject = gameMgr.GetGameObjMgr().AddUIContainerChildPrefab( PREFAB_PATH );
		panelObject.transform.parent = battleMgr.BtlUIContainer.transform;
		this._nextPanel = panelObject.GetComponent<DetailPanelControl>();
		this._nextPanel.SetParent( this );
	}

	private DetailPanelControl _nextPanel;
	private DetailPanelControl _parentPanel;

	/// <summary>
	/// Replaces the buff whose values drive the skill text; it is also overwritten by every
	/// StartShow.
	/// </summary>
	public void SetBuff( BuffInfo buff )
	{
		_buff = buff;
	}

	/// <summary>
	/// Integer division keeps the digits above the millions. Example: 910123456 / 1000000 = 910,
	/// which is true; an id of 0 gives 0, which is false.
	/// </summary>
	private bool IsEvolveToOtherCardLog
	{
		get { return this._logTextureId / 1000000 == 910; }
	}

	/// <summary>
	/// Rebuilds the skill text of the shown non-class card from current values. It returns early
	/// when the panel is hidden or has no card. It also returns early for an opponent's card in
	/// hand, unless an admin is watching or this is a fusion info list with grey text enabled.
	/// </summary>
	public void UpdateCardDescription()
	{
		if( !this.IsShow || this._card == null )
		{
			return;
		}
		if( this._card.IsInHand &&
			!this._card.IsPlayer &&
			!GameMgr.GetIns().IsAdminWatch &&
			!( CurrentShowRequest == ShowRequest.FUSION_INFO_CARD_LIST && this._isToGreyTextEnabled )
		)
		{
			// handのとき相手カードは更新しない(裏面を見られないようにする)
			// shuffleイベントを送らないようにしたので、間違って更新以外への分岐に入らないようにするためreturn
			// battlelogのときサーチ系イベントを送らないようにしたので、間違って更新以外への分岐に入らないようにするためreturn
			return;
		}

		// Log-style text is used for battle and destroy logs, and for fusion lists without
		// grey-text markup.
		bool isBattleReplay = CurrentShowRequest == ShowRequest.BATTLELOG ||
							  CurrentShowRequest == ShowRequest.DESTROYLOG ||
							  ( CurrentShowRequest == ShowRequest.FUSION_INFO_CARD_LIST && !this._isToGreyTextEnabled );

		if( !this._card.IsClass )
		{
			if( this._card.IsUnit )
			{
				var isNewReplayBattle = GameMgr.GetIns().IsNewReplayBattle;
				// In new-replay mode a copied buff supplies recorded value lists, so the copied
				// text is rebuilt from those rather than from the live card.
				var isCopied = isNewReplayBattle && this._buff != null && this._buff.IsCopied;

				string skillDescriptionText = isCopied
					? this._card.CopiedSkillDescriptionInReplay(this._buff, this._buff.CopiedSkillDescriptionValueList)
					: this._card.SkillDescription( null, isBattleReplay, this._buff, this._divergenceId );

				// A choice-evolution card shown with a log texture takes its evolve text straight
				// from that id's master data. Otherwise it uses the copied or the live evolve
				// description.
				var evoSkillDescText = !IsEvolveToOtherCardLog && this._card.IsChoiceEvolutionCard && this._logTextureId != 0
					? CardMaster.GetInstanceForBattle().GetCardParameterFromId( this._logTextureId ).EvoSkillDescription
					: !isCopied
						? this._card.EvoSkillDescription( null, isBattleReplay, this._buff )
						: this._card.CopiedEvoSkillDescriptionInReplay(this._buff, this._buff.CopiedEvoSkillDescriptionValueList);

				SetFollowerDetailLabel( skillDescriptionText, evoSkillDescText, this.Underline.gameObject.activeSelf, false );
			}
			else
			{
				this.SetDescLabelText( this._nonFollowerPanel,
					this._card.SkillDescription( null, isBattleReplay, this._buff, this._divergenceId ),
					this.NonFollowerFusionUnderline.gameObject.activeSelf, false, false );
			}

			//テキストが見切れる症状の保険
			this.Window.SetActive( false );
			this.Window.SetActive( true );
			this.IsUpdateCardDescription = true;
		}
	}

	/// <summary>
	/// Refreshes this panel, the shared sub detail panel and the avatar bonus items in one call, so
	/// all of them stay in step after a battle event.
	/// </summary>
	public void UpdateCardDescriptionOnEvent()
	{
		this.UpdateCardDescription();

		BattleManagerBase.GetIns().DetailMgr.SubDetailPanelControl.UpdateCardDescription();

		this.UpdateAvatarBattleBonusPanel();
	}

	/// <summary>
	/// Choice-evolution cards are skipped here, so their evolve text is not replaced after an
	/// evolution event.
	/// </summary>
	public void UpdateCardDescriptionOnEvolutionEvent()
	{
		if( this._card == null || this._card.IsChoiceEvolutionCard )
		{
			return;
		}
		this.UpdateCardDescriptionOnEvent();
	}

	/// <summary>
	/// Only refreshes items that already exist in the caches, matched by reference to the player's
	/// desc info objects; no new items are created. This applies only while a choice-brave request
	/// is shown.
	/// </summary>
	private void UpdateAvatarBattleBonusPanel()
	{
		if( !IsChoiceBraveRequest( this.CurrentShowRequest ) || this._card == null )
		{
			return;
		}

		this._avatarBattleBonusBPLabel.text = this._card.SelfBattlePlayer.Bp.ToString();

		AvatarBattlePassiveBonusItem targetAvatarBattlePassiveBonus;
		BattlePlayerBase.AvatarBattleDescInfo passiveSkillDescInfo = this._card.IsPlayer ? this._battleMgr.BattlePlayer.AvatarBattlePassiveSkillDescInfo : this._battleMgr.BattleEnemy.AvatarBattlePassiveSkillDescInfo;
		targetAvatarBattlePassiveBonus = this._cacheAvatarBattlePassiveBonusList.FirstOrDefault( cache => cache.SkillDescInfo == passiveSkillDescInfo );
		if( targetAvatarBattlePassiveBonus != null )
		{
			targetAvatarBattlePassiveBonus.SetText( this._card );
		}

		List<BattlePlayerBase.AvatarBattleDescInfo> choiceBraveDescInfoList = this._card.IsPlayer ? this._battleMgr.BattlePlayer.ChoiceBraveSkillDescInfoList : this._battleMgr.BattleEnemy.ChoiceBraveSkillDescInfoList;
		for( int i = 0; i < choiceBraveDescInfoList.Count; i++ )
		{
			AvatarBattleBonusItem targetAvatarBattleBonus;
			targetAvatarBattleBonus = this._cacheAvatarBattleBonusList.FirstOrDefault( cache => cache.SkillDescInfo == choiceBraveDescInfoList[i] );
			if( targetAvatarBattleBonus != null )
			{
				// The first choice-brave item gets a separator only if the can't-choose text or
				// passive text appears above it. Example: with no such text, i = 0 gets none and i
				// = 1 gets one.
				bool isNeedSeparator = ( this._battleMgr.BattlePlayer.BattleView.IsShowCantChoiceBraveText || passiveSkillDescInfo.DescText != string.Empty || i != 0 );
				targetAvatarBattleBonus.SetText( this._card, isNeedSeparator );
			}
		}
	}

	/// <summary>
	/// Order matters here. First the state is stored and the texture and master parameters are
	/// chosen. Then the header art loads and the coroutine yields every frame until the load
	/// callback sets loaded; if that callback never runs, the coroutine keeps waiting. After that,
	/// the labels, buttons, description, buff sections, touch events and position are set, and the
	/// panel fades in.
	/// </summary>
	private IEnumerator StartShow(BattleManagerBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, ShowRequest showRequest, BattleLogItem.CardTextureOption textureOption = BattleLogItem.CardTextureOption.Null, BuffInfo buff = null, string divergenceId = "", int logTextureId = 0)
	{
		gameObject.SetActive(true);
		// Unsubscribing the incoming card first keeps AddCardEvent below from registering
		// OnDestroyCard twice when the same card is shown again.
		RemoveCardEvent(card);
		this._card = card;
		this._battleMgr = battleMgrBase;
		this._operateMgr = operateMgr;
		this._text = Data.SystemText;
		this.CurrentShowRequest = showRequest;
		this._buff = buff;
		this._divergenceId = divergenceId;
		this._logTextureId = logTextureId;

		// Reads the master description, not the live one, so the flag depends only on the card's
		// printed text.
		this._isToGreyTextEnabled = this.GREY_TEXT_PATTERNS.Any(
			pattern => Regex.IsMatch( this._card.BaseParameter.SkillDescription, pattern )
		);

		// && binds tighter than ||, so this reads IsEvolveToOtherCardLog || (choice evolution &&
		// no log id). baseParameter below follows the same pattern and switches to the log id's
		// master data whenever a choice-evolution card has a log id.
		if( this.IsEvolveToOtherCardLog || card.IsChoiceEvolutionCard && logTextureId == 0 )
		{
			// 進化スキルで変身したカードのテクスチャーを使う
			textureOption = BattleLogItem.CardTextureOption.ForceEvolution;
		}
		else if( card.IsChoiceEvolutionCard || card.IsChoiceEvolutionCardBeforeUpdateBuildInfo )
		{
			if( logTextureId != 0 )
			{
				// 進化スキルで変身前のカードのテクスチャーを使う
				textureOption = BattleLogItem.CardTextureOption.ForceNormal;
			}
		}

		// 進化スキルをコピーした場合を除き、進化スキルの変身先カードのIDか変身前カードのIDをテクスチャーIDとして使う
		var baseParameter = this.IsEvolveToOtherCardLog ||
		                    ( card.IsChoiceEvolutionCard || card.IsChoiceEvolutionCardBeforeUpdateBuildInfo ) &&
		                    logTextureId != 0
			? CardMaster.GetInstanceForBattle().GetCardParameterFromId( logTextureId )
			: card.BaseParameter;

		// Non-unit cards (spells, amulets, classes) use the non-follower panel. Its class label is
		// shown again and the rotation info hidden, because SetMyRotationLabel swaps them for a
		// class card.
		var currentPanel = this._followerPanel;
		if( !card.IsUnit )
		{
			currentPanel = this._nonFollowerPanel;
			currentPanel._classLabel.gameObject.SetActive( true );
			currentPanel._myRotationInfo.SetActive( false );
		}

		// クラスの背景色を設定
		var gameMgr = GameMgr.GetIns();
		// Story and puzzle battles take an enemy class card's clan from the enemy class id in
		// data. Every other case takes it from the character data (class cards) or from the card's
		// own clan.
		var dataMgr = gameMgr.GetDataMgr();
		var clanId = 1;
		var battleType = dataMgr.m_BattleType;

		var isHbpChoice = CardMaster.IsChoiceBraveCardCheck(baseParameter.CardId);
		var isSkipOption = showRequest == ShowRequest.BATTLELOG
							|| showRequest == ShowRequest.DESTROYLOG
							|| ( CurrentShowRequest == ShowRequest.FUSION_INFO_CARD_LIST && !this._isToGreyTextEnabled);

		if( battleType == DataMgr.BattleType.Story || GameMgr.GetIns().IsPuzzleQuest )
		{
			if( card.IsPlayer )
			{
				clanId = card.IsClass
					? (int)dataMgr.GetCharaPrmByCharaId(((ClassBattleCardBase)card).CharaId).class_id
					: (int)card.BaseParameter.Clan;
			}
			else
			{
				clanId = card.IsClass
					? (int)dataMgr.GetEnemyClassId()
					: (int)card.BaseParameter.Clan;
			}
		}
		else
		{
			clanId = card.IsClass
				? (int)dataMgr.GetCharaPrmByCharaId(((ClassBattleCardBase)card).CharaId).class_id
				: (int)card.BaseParameter.Clan;
		}

		// The clan is padded to two digits. Example: clan 3 gives "battle_card_info_03". The
		// sprite is assigned only when it differs, which avoids a needless sprite change.
		var sClanId = string.Format( "battle_card_info_{0}", clanId.ToString( "00" ) );
		if( currentPanel._classBG.spriteName != sClanId )
		{
			currentPanel._classBG.spriteName = sClanId;
		}

		// Load front-bottom Card(class) Chara Images.
		bool loaded = false;
		// The callback only flips the flag that the wait loop below polls.
		Action<Texture> cbOnLoaded = t => loaded = true;
		if( card.IsClass )
		{
			// A class header uses the evolved skin art when that player's skin is evolved.
			bool isEvolBegin = battleMgrBase.GetBattlePlayer( card.IsPlayer ).IsSkinEvolved;
			LoadClassHeaderTexture( ( (ClassBattleCardBase) card ).CharaId, currentPanel._logImage, cbOnLoaded, isEvolBegin );
		}
		else if( IsDestroyOrDeckCardList( showRequest ) || textureOption == BattleLogItem.CardTextureOption.ForceNormal )
		{
			LoadCardHeaderTexture( baseParameter.NormalCardId, card.IsUnit, currentPanel._logImage, false, false, cbOnLoaded );
		}
		else if( textureOption == BattleLogItem.CardTextureOption.ForceEvolution )
		{
			LoadCardHeaderTexture( baseParameter.NormalCardId, card.IsUnit, currentPanel._logImage, true, false, cbOnLoaded );
		}
		else
		{
			// A special skill whose char type is NORMAL is loaded with unit header art, and its
			// evolution state comes from the card itself.
			LoadCardHeaderTexture( baseParameter.NormalCardId, ( card.IsUnit || ( card.IsSpecialSkill && card.BaseParameter.CharType == CardBasePrm.CharaType.NORMAL )), currentPanel._logImage, card.IsEvolution, false, cbOnLoaded );
		}
		while( !loaded )
		{
			yield return null;
		}

		// Restores FollowerPanel and EvoPanel to their positions recorded in Start before they are
		// shown.
		ResetDetailPosition();
		if( !card.IsUnit )
		{
			//Follower表示
			this.FollowerPanel.SetActive( true );
			//Evolve表示
			this.EvoPanel.SetActive( false );

			// Class cards hide every cost widget and the description label. Special skills hide
			// the cost but keep the description.
			if( card.IsClass )
			{
				currentPanel._costSprite.gameObject.SetActive( false );
				currentPanel._costLabel.gameObject.SetActive( false );
				currentPanel._signLabel.gameObject.SetActive( false );
				currentPanel._zeroCostLabel.gameObject.SetActive( false );
				currentPanel._signedCostLabel.gameObject.SetActive( false );
                currentPanel.DiscLabel.gameObject.SetActive(false);
			}
			else if( card.IsSpecialSkill )
			{
				currentPanel._costSprite.gameObject.SetActive( false );
				currentPanel._costLabel.gameObject.SetActive( false );
				currentPanel._signLabel.gameObject.SetActive( false );
				currentPanel._zeroCostLabel.gameObject.SetActive( false );
				currentPanel._signedCostLabel.gameObject.SetActive( false );
                currentPanel.DiscLabel.gameObject.SetActive(true);
			}
			else
			{
				currentPanel._costSprite.gameObject.SetActive( true );
				// Choice-brave cards show the HBP icon; every other card shows the PP icon.
				currentPanel._costSprite.spriteName = isHbpChoice ? HBP_ICON_SPRITE_NAME : PP_ICON_SPRITE_NAME;

				// A variable cost is drawn as the sign label "-" next to "X", instead of a number.
				if( baseParameter.IsVariableCost == true )
				{
					currentPanel._costLabel.gameObject.SetActive( false );
					currentPanel._signLabel.gameObject.SetActive( true );
					currentPanel._zeroCostLabel.gameObject.SetActive( false );
					currentPanel._signedCostLabel.gameObject.SetActive( true );

					currentPanel._signLabel.text = "-";
					currentPanel._signedCostLabel.text = "X";
				}
				else if( isHbpChoice )
				{
					// For HBP choice cards, zero is shown plainly. Otherwise a positive cost shows
					// "-" and a negative one "+", followed by the absolute value. Example: 3 gives
					// "-" "3" and -2 gives "+" "2".
					if (baseParameter.Cost == 0)
                    {
						currentPanel._costLabel.gameObject.SetActive( false );
						currentPanel._signLabel.gameObject.SetActive( false );
						currentPanel._zeroCostLabel.gameObject.SetActive( true );
						currentPanel._signedCostLabel.gameObject.SetActive( false );
                        currentPanel._zeroCostLabel.text = baseParameter.Cost.ToString();
                    }
                    else
					{
						currentPanel._costLabel.gameObject.SetActive( false );
						currentPanel._signLabel.gameObject.SetActive( true );
						currentPanel._zeroCostLabel.gameObject.SetActive( false );
						currentPanel._signedCostLabel.gameObject.SetActive( true );

						currentPanel._signLabel.text = ( baseParameter.Cost > 0 ) ? "-" : "+";
						currentPanel._signedCostLabel.text = Mathf.Abs(baseParameter.Cost).ToString();
					}
				}
				else
				{
					currentPanel._costLabel.gameObject.SetActive( true );
					currentPanel._signLabel.gameObject.SetActive( false );
					currentPanel._zeroCostLabel.gameObject.SetActive( false );
					currentPanel._signedCostLabel.gameObject.SetActive( false );

					currentPanel._costLabel.text = baseParameter.Cost.ToString();
				}

                currentPanel.DiscLabel.gameObject.SetActive(true);
            }
			//通常枠光らせる
			this._normalLightFrame.SetActive( true );
			// The non-follower root is the only root left active for a non-unit card.
			this._nonFollowerPanel._root.SetActive( true );
			this._followerPanel._root.SetActive( false );
			this._followerEvoPanel._root.SetActive( false );
		}
		else
		{
			//Follower表示
			this.FollowerPanel.SetActive( true );

			// Followers show base cost, attack and life, plus evolved attack and life, all from
			// the chosen master parameters rather than live values.
			this._followerPanel._costLabel.text = baseParameter.Cost.ToString();
			this.FollowerAtkLabel.text = baseParameter.Atk.ToString();
			this.FollowerLifeLabel.text = baseParameter.Life.ToString();

			//Evolve表示
			this.EvoPanel.SetActive( true );
			EvoTitleLabel.text = this._text.Get( "Card_0038" );
			EvoAtkLabel.text = baseParameter.EvoAtk.ToString();
			EvoLifeLabel.text = baseParameter.EvoLife.ToString();
			// Destroy and deck-summon lists light neither frame. Otherwise the lit frame follows
			// the card's evolution state, overridden by the texture option.
			if( IsDestroyOrDeckCardList( showRequest ) )
			{
				this._normalLightFrame.SetActive( false );
				this._evoLightFrame.SetActive( false );
			}
			else
			{
				var bIsEvolve = card.IsEvolution;
				if( textureOption == BattleLogItem.CardTextureOption.ForceNormal )
				{
					bIsEvolve = false;
				}
				else if( textureOption == BattleLogItem.CardTextureOption.ForceEvolution )
				{
					bIsEvolve = true;
				}

				//進化枠光らせる
				this._normalLightFrame.SetActive( bIsEvolve == false );
				this._evoLightFrame.SetActive( bIsEvolve );
			}

			//攻撃完了エフェクト
			if( card.SelfBattlePlayer.IsSelfTurn && card.IsPlayer && card.IsInplay && card.AttackableCount <= 0 )
			{
				// Played for the player's own in-play follower on its turn once it has no attacks
				// left.
				this._battleMgr.VfxMgr.RegisterImmediateVfx( card.BattleCardView.ShowAttackFinished() );
			}
		}

		this._avatarBattleBonusBPIconParent.gameObject.SetActive( IsChoiceBraveRequest( showRequest ) );

		// Subscribed here, so a card leaving play while shown hides the panel through
		// OnDestroyCard.
		AddCardEvent( card );
		// Must run before the description is set, because SetFollowerDetailLabel and
		// SetDescLabelText read whether the underline is active, which EvolutionConfigSetup
		// decides.
		EvolutionConfigSetup( card, this._text, showRequest );
		if( card.IsUnit )
		{
			var isNewReplayBattle = GameMgr.GetIns().IsNewReplayBattle;
			var isCopied = isNewReplayBattle && buff != null && buff.IsCopied;

			// The initial text is built with isSkipOption; UpdateCardDescription later rebuilds it
			// with the same rules and, for units, also passes the divergence id.
			string skillDescriptionText = isCopied
				? card.CopiedSkillDescriptionInReplay(buff, buff.CopiedSkillDescriptionValueList)
				: card.SkillDescription( null, isSkipOption, buff );

			var evoSkillDescText = !this.IsEvolveToOtherCardLog && card.IsChoiceEvolutionCard && logTextureId != 0
				? baseParameter.EvoSkillDescription
				: isCopied
					? card.CopiedEvoSkillDescriptionInReplay(buff, buff.CopiedEvoSkillDescriptionValueList)
					: card.EvoSkillDescription( null, isSkipOption, buff );

			this.SetFollowerDetailLabel( skillDescriptionText, evoSkillDescText, this.Underline.gameObject.activeSelf, true );
			// The buff area hangs from the bottom background of whichever panel is shown, and the
			// anchors are reset right after so the new target takes effect this frame.
			this._buffRootWidget.topAnchor.target = this._followerEvoPanel._bg.transform;
		}
		else if( card.IsClass )
		{
			this.SetDescLabelText( this._nonFollowerPanel, card.SkillDescription( null, isSkipOption, this._buff, this._divergenceId ), false, true, true );
			this._buffRootWidget.topAnchor.target = this._nonFollowerPanel._bg.transform;
		}
		else
		{
			this.SetDescLabelText( this._nonFollowerPanel, card.SkillDescription( null, isSkipOption, buff, this._divergenceId ),
				this.NonFollowerFusionUnderline.gameObject.activeSelf, true, false );
			this._buffRootWidget.topAnchor.target = this._nonFollowerPanel._bg.transform;
		}

		this._buffRootWidget.ResetAnchors();
		this._buffRootWidget.UpdateAnchors();

		if( !card.IsUnit )
		{
            // scrollViewと説明文を調整
			this._nonFollowerPanel._scrollView.transform.localPosition = new Vector3(this._nonFollowerPanel._scrollView.transform.localPosition.x, NONFOLOWER_SCROLLVIEW_POS_Y, this._nonFollowerPanel._scrollView.transform.localPosition.z);
            // Both positions are reset on each non-unit show, undoing whatever the last layout
            // left behind.
            this._nonFollowerPanel.DiscLabel.transform.localPosition = new Vector3(this._nonFollowerPanel.DiscLabel.transform.localPosition.x, NONFOLOWER_DETAILLABEL_POS_Y, this._nonFollowerPanel.DiscLabel.transform.localPosition.z);
        }

        // クラス名とロールと陣営を取得する
		if(card.IsClass)
		{
			// A class card shows the character name and, unless hide_class_name is set, the clan
			// name plus a sub class.
			var classCharaData = dataMgr.GetCharaPrmByCharaId(((ClassBattleCardBase)card).CharaId);
			currentPanel._nameLabel.text = classCharaData.chara_name;

			// 空ならClass名を表示しない
			if( classCharaData.hide_class_name )
			{
				// Cleared explicitly because the label keeps the previous card's text otherwise.
				currentPanel._classLabel.text = "";
			}
			else{
				// ロールと陣営
				currentPanel._classLabel.text = dataMgr.GetClanNameByKey((int)classCharaData.clan);

				// Player and enemy sides read their own sub class id and rotation info. A sub
				// class id of 10 adds nothing; any other id is appended after a slash.
				if( card.IsPlayer )
				{
					//PlayerのほうのsubClassの表示
					if(dataMgr.GetPlayerSubClassId() != 10)
					{
						currentPanel._classLabel.text += "/" + dataMgr.GetClanNameByKey(dataMgr.GetPlayerSubClassId());
					}

					// マイロテーション
					MyRotationInfo myRotationInfo;
					// When rotation info exists, SetMyRotationLabel hides the class label and
					// shows the rotation name and icons instead.
					if (dataMgr.TryGetPlayerMyRotationInfo(out myRotationInfo))
					{
						this.SetMyRotationLabel(currentPanel, dataMgr.GetPlayerCharaData(), myRotationInfo);
					}
				}
				else
				{
					//EnemyのほうのsubClassの表示
					if(dataMgr.GetEnemySubClassId() != 10)
					{
						currentPanel._classLabel.text += "/" + dataMgr.GetClanNameByKey(dataMgr.GetEnemySubClassId());
					}

					// マイロテーション
					MyRotationInfo myRotationInfo;
					if (dataMgr.TryGetEnemyMyRotationInfo(out myRotationInfo))
					{
						this.SetMyRotationLabel(currentPanel, dataMgr.GetEnemyCharaData(), myRotationInfo);
					}
				}
			}
		}
		else
		{
			// Special skills wrap the card name in a formatted system text; other cards show it as
			// is.
			currentPanel._nameLabel.text = card.IsSpecialSkill ? Data.SystemText.Get("BossRush_0011", baseParameter.CardName) : baseParameter.CardName;

			var clanType = (int)baseParameter.Clan;
			if( card.IsSpecialSkill )
			{
				currentPanel._classLabel.text = dataMgr.GetClanNameByKey(clanType);
			}
			else
			{
				var tribeName = baseParameter.TribeName;
				// A tribe of "ALL" shows just the clan; any other tribe is appended after " / ".
				if( tribeName == "ALL")
				{
					currentPanel._classLabel.text = dataMgr.GetClanNameByKey(clanType);
				}
				else
				{
					currentPanel._classLabel.text = dataMgr.GetClanNameByKey(clanType) + " / " + baseParameter.TribeName;
				}
			}
		} 
		gameMgr.GetSoundMgr().PlaySe( Se.TYPE.SYS_CARD_INFO_SMALL, false );

		// The rotation, boss-rush and avatar lists are filled only for class cards; for other
		// cards they stay empty or null.
		var myRotationBonusConditionList = new List<BattlePlayerBase.MyRotationBonusCondition>();
		var bossRushSpecialSkillList = new List<Wizard.BossRushSpecialSkill>();
		AvatarBattleInfo avatarBattleInfo = null;
		if( card.IsClass )
		{
			myRotationBonusConditionList.AddRange( card.SelfBattlePlayer.BonusConditionList );
			// Distinct drops repeated boss-rush entries before the items are built.
			bossRushSpecialSkillList = ( card.SelfBattlePlayer.BossRushSpecialSkillList.Distinct() ).ToList();

			if( card.SelfBattlePlayer.IsPlayer )
			{
				avatarBattleInfo = this._battleMgr.BattlePlayer.AvatarBattleInfo;
			}
			else
			{
				avatarBattleInfo = this._battleMgr.BattleEnemy.AvatarBattleInfo;
			}
		}

		bool isNotConsumeEpBuffInList = IsNeedNoConsumeEp(card);

		// There must be buffs (recorded ones in new-replay mode, live ones otherwise) or a
		// no-consume-EP effect. The buff list is never built for evolution select, destroy or
		// deck-summon lists, or buff detail. Battle log and fusion list requests build it only for
		// class cards.
		var isBuffOrEpMinusBuffInList = ( (GameMgr.GetIns().IsNewReplayBattle ?
										   card.ReplayBuffInfoList.Count > 0 || card.ReplayNoConsumeEpBuffInfoNameList.Count > 0 || card.ReplayBuffInfoLabelList.Count > 0
											:
											card.BuffInfoList.Count > 0)
										   || isNotConsumeEpBuffInList )
											&& showRequest != ShowRequest.EVOLUTION_SELECT
											&& ( showRequest != ShowRequest.BATTLELOG && showRequest != ShowRequest.FUSION_INFO_CARD_LIST || card.IsClass )
											&& !IsDestroyOrDeckCardList(showRequest)
										    && showRequest != ShowRequest.BUFF_DETAIL;

		// The section is also opened for rotation bonuses, boss-rush skills or avatar info, even
		// without buffs.
		var isShowBuffList = isBuffOrEpMinusBuffInList || myRotationBonusConditionList.Count > 0 || bossRushSpecialSkillList.Count > 0 || avatarBattleInfo != null;

		// フェードインアニメーションがかっこ悪いのでstop見るだけにしました
		var isShowAnimation = ( !IsShow );
		// On the first show the panel is marked shown, any move tween is stopped and one frame
		// passes. If IsShow is still true after that frame (a Hide in between clears it), alpha
		// fades from 0 to 1 over 0.1 s and the buff area is built. When the panel is already
		// shown, the buff area is not rebuilt here; it is only hidden when nothing is left to
		// list.
		if( !IsShow )
		{
			IsShow = true;
			iTween.Stop( MainPanel.gameObject );
			yield return null;
			if( IsShow )
			{
				this.MainPanel.alpha = 0f;
				TweenAlpha.Begin( this.MainPanel.gameObject, 0.1f, 1f );
				if( !isShowBuffList )
				{
					this._buffRootWidget.gameObject.SetActive( false );
				}
				else
				{
					this._buffRootWidget.gameObject.SetActive( true );
					this.AddBuffInfo( card, showRequest, myRotationBonusConditionList, bossRushSpecialSkillList, avatarBattleInfo );
				}
			}
		}
		else if( !isShowBuffList )
		{
			this._buffRootWidget.gameObject.SetActive( false );
		}

		// Set after the description so the keyword events attach to the labels just written.
		SetupPanelTouchEvent( showRequest, baseParameter );

		// The same off-and-on toggle as in UpdateCardDescription, to force the window's widgets to
		// rebuild.
		this.Window.SetActive( false );
		this.Window.SetActive( true );

		// Both calls bring the buff scroll view back inside its bounds and to its start before the
		// panel moves.
		this._buffScrollView.RestrictWithinBounds( true );
		this._buffScrollView.ResetPosition();

		// GetShowPos also records _currentBuffWindowOffset; for BUFF_DETAIL it may move the screen
		// anchor as well.
		MainPanel.transform.localPosition = GetShowPos( showRequest );

		if( card.IsClass )
		{
			// A class card opened from the battle log or fusion list takes its world y from the
			// log window, then shifts by BATTLELOG_BUFF_SAME_BOTTOM_OFFSET.
			if( showRequest == ShowRequest.BATTLELOG || showRequest == ShowRequest.FUSION_INFO_CARD_LIST )
			{
				MainPanel.transform.position = new Vector3( MainPanel.transform.position.x, BattleLogManager.GetInstance()._logWindow.transform.position.y, MainPanel.transform.position.z );
				MainPanel.transform.localPosition += BATTLELOG_BUFF_SAME_BOTTOM_OFFSET;
			}
		}

		if( isShowAnimation )
		{
			// MoveFrom slides the panel up into place from 5 units below over 0.1 s, and only on a
			// first show.
			iTween.MoveFrom( MainPanel.gameObject, iTween.Hash(
				"x", MainPanel.transform.localPosition.x,
				"y", MainPanel.transform.localPosition.y - 5,
				"z", MainPanel.transform.localPosition.z,
				"islocal", true,
				"time", 0.1f,
				"easetype", iTween.EaseType.easeOutCubic ) );
		}

		// Runs after the layout so a child panel anchors to the parent's final lowest widget.
		this.UpdateParentAnchor();

		BattleLogManager.GetInstance()._logWindow.HideCardListPanel();
	}

	/// <summary>
	/// Shows the rotation class name in place of the class label and rebuilds the ability icon row.
	/// Old icons are destroyed, and one clone of the hidden original is made per ability with its
	/// sprite set. The grids are repositioned now and again on the next frame.
	/// </summary>
	private void SetMyRotationLabel( CardDetailBase.DetailPanelInfo currentPanel, ClassCharacterMasterData classCharaData, MyRotationInfo myRotationInfo )
	{
		currentPanel._myRotationClassLabel.text = DeckData.CreateMyRotationClassName( classCharaData.class_id, myRotationInfo );

		currentPanel._classLabel.gameObject.SetActive( false );
		currentPanel._myRotationInfo.SetActive( true );

		currentPanel._myRotationBonusIconOriginal.SetActive( false );
		NGUITools.DestroyChildren( currentPanel._myRotationBonusIconGrid.transform );
		foreach( var myRotationBonus in myRotationInfo.Abilities )
		{
			var bonusIcon = NGUITools.AddChild( currentPanel._myRotationBonusIconGrid.gameObject, currentPanel._myRotationBonusIconOriginal );
			var bonusSprite = bonusIcon.GetComponent<UISprite>();
			bonusSprite.spriteName = myRotationBonus.IconName;
			bonusIcon.SetActive( true );
		}
		currentPanel._myRotationBonusIconGrid.Reposition();
		currentPanel._myRotationInfoGrid.Reposition();
		this.StartCoroutine( currentPanel._myRotationInfoGrid.RepositionNextFrame() );
	}

	private Vector3 GetShowPos( ShowRequest showRequest )
	{
		return DefaultPanelPos + GetBuffWindowOffset( showRequest );
	}

	/// <summary>
	/// Besides returning the offset, this stores it in _currentBuffWindowOffset. For BUFF_DETAIL it
	/// looks at the main detail panel: if that one is anchored right, this panel is anchored right
	/// too and shifted 434 left; otherwise it is shifted 434 right.
	/// </summary>
	private Vector3 GetBuffWindowOffset( ShowRequest showRequest )
	{
		switch( showRequest )
		{
			case ShowRequest.MULLIGAN:
				this._currentBuffWindowOffset = MULLIGAN_DETAIL;
				break;
			case ShowRequest.BATTLELOG:
			case ShowRequest.DESTROYLOG:
			case ShowRequest.DECK_SUMMON_CARD_LIST:
			case ShowRequest.FUSION_INFO_CARD_LIST:
				this._currentBuffWindowOffset = BATTLELOG_DETAIL;
				break;
			case ShowRequest.BUFF_DETAIL:
				if( BattleManagerBase.GetIns().DetailMgr.DetailPanelControl.IsDisplayedRight() )
				{
					this.SetScreenPosition( true );
					this._currentBuffWindowOffset = BUFF_LOG_DETAIL_LEFT;
				}
				else
				{
					this._currentBuffWindowOffset = BUFF_LOG_DETAIL_RIGHT;
				}
				break;
			default:
				this._currentBuffWindowOffset = Vector3.zero;
				break;
		}
		return this._currentBuffWindowOffset;
	}

	/// <summary>
	/// Reads the UIAnchor on the child named "AnchorL"; a panel whose anchor was replaced by
	/// SetParent reports false.
	/// </summary>
	public bool IsDisplayedRight()
	{
		var anchorL = this.transform.Find( "AnchorL" ).GetComponent<UIAnchor>();
		return anchorL != null && anchorL.side == UIAnchor.Side.TopRight;
	}

	/// <summary>
	/// Keyword events are cleared first by passing a null handler. They are re-registered with the
	/// keyword button handler only outside evolution select and only when SetKeyBtnActive reported
	/// a keyword.
	/// </summary>
	private void SetupPanelTouchEvent( ShowRequest showRequest, CardParameter baseParameter )
	{
		this.SetDetailKeywordEvents( null, this._card, baseParameter, this );

		UIEventListener.Get( this._buffPanelCollider.gameObject ).onClick = null;
		if( ShowRequest.EVOLUTION_SELECT != showRequest )
		{
			if( this._hasKeyword )
			{
				this.SetDetailKeywordEvents( this.battleButtonControl.OnPressKeyBtn, this._card, baseParameter, this );
			}
		}
	}

	/// <summary>
	/// Wrapped in an instant vfx so the placement runs in the vfx queue's order. The button is
	/// parented to the card view at a fixed local position, scale 1.6 and zero rotation, and the
	/// frame effect started here is stopped in StartHide.
	/// </summary>
	public VfxBase ShowEvolutionButton( BattleCardBase card )
	{
		return InstantVfx.Create( () =>
		{
			this.EvoTargetPanel.transform.parent = card.BattleCardView.Transform;
			this.EvoTargetPanel.transform.localPosition = new Vector3( 0f, 18.5f, -1f );
			this.EvoTargetPanel.SetActive(true);
			GameMgr.GetIns().GetEffectMgr().StartBuff( EffectMgr.EffectType.CMN_FRAME_BTN_2, this.EvoTargetPanel );
			this.EvoTargetPanel.transform.localScale = new Vector3( 1.6f, 1.6f, 1.6f );
			this.EvoTargetPanel.transform.localEulerAngles = new Vector3( 0f, 0f, 0f );
		} );
	}

	/// <summary>
	/// The follower or non-follower button set is chosen by card type. The checks run in order, and
	/// each early branch returns. Watch mode hides everything. A NORMAL request for a hand card
	/// with fusion on its owner's turn shows the fusion button, enabled only if the card can fuse.
	/// The listed requests and states hide everything. Anything left is the player's unevolved
	/// follower in play on its turn, which gets the evolve button or a wait message.
	/// </summary>
	private void EvolutionConfigSetup( BattleCardBase targetCard, SystemText text, ShowRequest showRequest )
	{
		UIButton usedFusionButton = targetCard.IsUnit ? this.FusionButton : this.NonFollowerFusionButton;
		UILabel usedFusionButtonUiLabel = targetCard.IsUnit ? _fusionButtonUiLabel : _nonFollowerFusionButtonUiLabel;
		UISprite usedFusionUnderline = targetCard.IsUnit ? this.Underline : this.NonFollowerFusionUnderline;

		if( GameMgr.GetIns().IsWatchBattle )
		{
			usedFusionUnderline.gameObject.SetActive( false );
			usedFusionButton.gameObject.SetActive( false );
			usedFusionButtonUiLabel.gameObject.SetActive( false );
			this.EvolutionButton.gameObject.SetActive( false );
			this.EvolutionComment.gameObject.SetActive( false );
			return;
		}

		if( showRequest == ShowRequest.NORMAL && targetCard.IsInHand && targetCard.SelfBattlePlayer.IsSelfTurn &&
			targetCard.HasFusionSkill )
		{
			usedFusionUnderline.gameObject.SetActive( true );
			usedFusionButton.isEnabled = targetCard.IsFusionable;
			usedFusionButton.UpdateColor( true );
			usedFusionButton.gameObject.SetActive( true );
			this.EvolutionButton.gameObject.SetActive( false );
			this.EvolutionComment.gameObject.SetActive( false );
			return;
		}

		if( showRequest == ShowRequest.EVOLUTION_SELECT ||
			showRequest == ShowRequest.BATTLELOG ||
			IsDestroyOrDeckCardList( showRequest ) ||
			showRequest == ShowRequest.BUFF_DETAIL ||
			showRequest == ShowRequest.FUSION_INFO_CARD_LIST ||
			targetCard.IsEvolution ||
			!targetCard.IsUnit ||
			!targetCard.IsInplay ||
			!targetCard.SelfBattlePlayer.IsSelfTurn ||
			!targetCard.IsPlayer )
		{
			usedFusionUnderline.gameObject.SetActive( false );
			this.EvolutionButton.gameObject.SetActive( false );
			this.EvolutionComment.gameObject.SetActive( false );
			usedFusionButton.gameObject.SetActive( false );
			return;
		}

		// EvolutionボタンかTurnCounterのどちらかを表示する
		this.EvolutionButton.UpdateColor( true );
		usedFusionButton.gameObject.SetActive( false );
		// Four outcomes, checked in order. With no evolution allowed this turn, the button is
		// shown disabled. With waiting turns left, the remaining count is shown as text. If the
		// card can evolve and operations are not stopped, the button is enabled only when the
		// evolve conditions are met. Otherwise the button is shown disabled.
		if( !targetCard.SelfBattlePlayer.NowTurnEvol )
		{
			this.Underline.gameObject.SetActive( true );
			this.EvolutionButton.isEnabled = false;
			this.EvolutionButton.gameObject.SetActive( true );
			this.EvolutionComment.gameObject.SetActive( false );
		}
		else if( targetCard.SelfBattlePlayer.EvolveWaitTurnCount > 0 )
		{
			this.Underline.gameObject.SetActive( true );

			// 進化可能ターンまで残り{0}ターン…
			this.EvolutionComment.text = text.Get( "Battle_0114", targetCard.SelfBattlePlayer.EvolveWaitTurnCount.ToString() );
			this.EvolutionComment.gameObject.SetActive( true );
			this.EvolutionButton.gameObject.SetActive( false );
		}
		// パッシブを無効にされて、進化可能条件を満たさなくなっているかの判定
		else if( targetCard.CanEvolution() && targetCard.IsInplay && this._battleMgr.IsStopOperate == false )
		{
			this.Underline.gameObject.SetActive( true );
			this.EvolutionButton.isEnabled = targetCard.AreCanEvolveConditionsFulfilled;
			this.EvolutionButton.gameObject.SetActive( true );
			this.EvolutionComment.gameObject.SetActive( false );
		}
		else
		{
			this.Underline.gameObject.SetActive( true );
			this.EvolutionButton.isEnabled = false;
			this.EvolutionButton.gameObject.SetActive( true );
			this.EvolutionComment.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Public entry point; OnTouchEvolutionButton, OnTouchFusionButton and OnDestroyCard hide
	/// through it.
	/// </summary>
	public void Hide()
	{
		StartHide();
	}

	/// <summary>
	/// Reapplies the size, clears the buff-detail flags on both players and the card, and resets
	/// the show flags. It then fires the one-time hide handlers, unsubscribes card events, moves
	/// the panel off screen, stops tweens and scroll momentum and deactivates the panel. Finally it
	/// hides the next panel in the chain, the sub detail panel and the keyword dialog.
	/// </summary>
	private void StartHide()
	{
		SetSize( OptionSettingWindow.GetBattleDetailPanelSizePercent() );

		if( this._battleMgr != null )
		{
			this._battleMgr.BattlePlayer.IsShowBuffDetail = false;
			this._battleMgr.BattleEnemy.IsShowBuffDetail = false;
			if( this._card != null )
			{
				this._card.IsShowBuffDetail = false;
			}
		}

		this.IsShow = false;
		this._isToGreyTextEnabled = false;
		ResetUpdateCardDescriptionFlag();

		//アニメーションスキップ時イベントが発火しずらくなるので、先に発火しておき、他の条件は後処理へ追加する
		this.OnHideOneTime.Call();
		// Cleared right after the call, so each handler runs for one hide only.
		this.OnHideOneTime = null;

		// Must come before _card is set to null below, or the old card's events would stay
		// subscribed.
		RemoveCardEvent( this._card );

		this.EvoTargetPanel.SetActive( false );
		GameMgr.GetIns().GetEffectMgr().Stop( EffectMgr.EffectType.CMN_FRAME_BTN_2 );

		MainPanel.alpha = 0;
		MainPanel.transform.localPosition = DefaultPanelPos + Vector3.left * HIDE_DISTANCE;
		iTween.Stop( MainPanel.gameObject );
		this._buffScrollView.currentMomentum = Vector3.zero;

		this._card = null;
		this.gameObject.SetActive( false );

		this._nonFollowerPanel._scrollView.currentMomentum = new Vector3( 0f, 0f, 0f );
		this._nonFollowerPanel._scrollView.DisableSpring();

		this._followerEvoPanel._root.SetActive( false );
		this._nonFollowerPanel._root.SetActive( false );
		this._followerEvoPanel._root.SetActive( false );

		// Cascades down the chain built by ShowList and CreateNextPanel.
		if( this._nextPanel )
		{
			this._nextPanel.StartHide();
		}

		BattleManagerBase.GetIns().DetailMgr.SubDetailPanel.gameObject.SetActive( false );
		this.battleButtonControl.HideKeyWordDialog( false );
	}

	private void ResetDetailPosition()
	{
		this.FollowerPanel.transform.localPosition = this.DefaultNorPanelPos;
		this.EvoPanel.transform.localPosition = this.DefaultEvoPanelPos;
	}

	/// <summary>
	/// The request's offset y raises or lowers the available height in SetupAllBuffPanel. Example:
	/// BATTLELOG adds -150 to MAX_HEIGHT.
	/// </summary>
	private void AddBuffInfo( BattleCardBase targetCard, ShowRequest request, List<BattlePlayerBase.MyRotationBonusCondition> myRotationBonusList, List<Wizard.BossRushSpecialSkill> bossRushSpecialSkillList, AvatarBattleInfo avatarBattleInfo )
	{
		if( this._card == null )
		{
			return;
		}

		// Also stores the offset in _currentBuffWindowOffset, which later UpdateBuffInfo calls
		// reuse.
		var buffHeightOffset = GetBuffWindowOffset( request );

		this.SetupAllBuffPanel( targetCard, buffHeightOffset.y, myRotationBonusList, bossRushSpecialSkillList, avatarBattleInfo, false, IsChoiceBraveRequest( request ) );
	}

	/// <summary>
	/// Refreshes the buff area while the panel is shown, using the stored window offset. It hides
	/// the area when there are no buffs, no rotation bonuses and no avatar info; boss-rush skills
	/// alone do not keep it open. Here the avatar section is shown whenever avatar info exists,
	/// whatever the request was.
	/// </summary>
	public void UpdateBuffInfo( BattleCardBase targetCard, List<BattlePlayerBase.MyRotationBonusCondition> myRotationBonusList )
	{
		if( this.IsShow == false )
		{
			return;
		}

		var bossRushSpecialSkillList = new List<Wizard.BossRushSpecialSkill>();
		AvatarBattleInfo avatarBattleInfo = null;
		if( targetCard.IsClass )
		{
			bossRushSpecialSkillList = ( targetCard.SelfBattlePlayer.BossRushSpecialSkillList.Distinct() ).ToList();

			if( targetCard.SelfBattlePlayer.IsPlayer )
			{
				avatarBattleInfo = this._battleMgr.BattlePlayer.AvatarBattleInfo;
			}
			else
			{
				avatarBattleInfo = this._battleMgr.BattleEnemy.AvatarBattleInfo;
			}
		}

		var buffCount = GameMgr.GetIns().IsNewReplayBattle ? targetCard.ReplayBuffInfoList.Count : targetCard.BuffInfoList.Count;
		if( 0 == buffCount && myRotationBonusList.Count == 0 && avatarBattleInfo == null )
		{
			this._buffRootWidget.gameObject.SetActive( false );
			return;
		}

		if( !this._buffRootWidget.gameObject.activeSelf )
		{
			this._buffRootWidget.gameObject.SetActive( true );
		}

		this.SetupAllBuffPanel( targetCard, this._currentBuffWindowOffset.y, myRotationBonusList, bossRushSpecialSkillList, avatarBattleInfo, true, avatarBattleInfo != null );
	}

	/// <summary>
	/// Unlike MakeCardLogItem, the lookup passes checkActive false, so logs already on screen are
	/// rebound to the new buff objects as well.
	/// </summary>
	public void UpdateLogItemBuffInfo( BattleCardBase targetCard )
	{
		var buffInfoList = targetCard.ReplayBuffInfoList.Where(b => b.IsCopied).ToList();
		for( int i = 0; i < buffInfoList.Count; i++ )
		{
			var buff = buffInfoList[i];

			// ログの中に存在していれば、BuffInfoのOwnerCardとTargetCardを再設定する
			// これはシャッフルやカードを引いた時にシンボル化してデッキにあるカードを再利用しているため。
			var log = this.GetLogFromCacheLogList( buff, buff.IsCopiedEvolutionSkill ? BattleLogItem.CardTextureOption.ForceEvolution : BattleLogItem.CardTextureOption.ForceNormal, buff.DivergenceId, false );
			if( log != null )
			{
				log.SetBuff( buff );
			}
		}
	}

	/// <summary>
	/// Reuses a cached log that matches the buff, or creates one. Either way it is placed at the
	/// cursor with the fixed CLASS_BUFF_CORRECTION_COEFFICIENT height and recorded in _drawLogList
	/// for the next pass to hide. Buffs flagged as hidden class log skills add nothing and leave
	/// the cursor unchanged.
	/// </summary>
	private void MakeCardLogItem(BuffInfo buff, Transform contentsParent, ref ItemCursor itemCursor)
	{
		if( buff.IsHiddenClassLogSkill )
		{
			//Log表示必要なし
			return;
		}

		var buffOwnerCard = buff.OwnerCard;

		// A copied buff follows the copied skill's evolution flag and any other buff follows its
		// own. A class owner overrides both with its skin evolution state.
		var isEvolutionTextureMode = (buff.IsCopied && buff.IsCopiedEvolutionSkill) ||
		                             (!buff.IsCopied && buff.IsEvolutionSkill);
		if( buffOwnerCard.IsClass )
			isEvolutionTextureMode = buffOwnerCard.SelfBattlePlayer.IsSkinEvolved;
		var cardTextureOption = isEvolutionTextureMode
			? BattleLogItem.CardTextureOption.ForceEvolution
			: BattleLogItem.CardTextureOption.ForceNormal; //Cardの進化状態を強制的に下のに割り当てるかどうか。Class使用時はClassのCharaIDがわたり強制的に画像がClass画像Keyで没入されるためどうでもいい
			// クラスアビリ発動場所と発動時間とbuff実体が同一時は同じログとする。ただしクラスの進化は進化スキルを切り替えた場合別のログとする
		// シャッフルログ固定スキルの場合はデッキトップをめくった時だけにしたいため、divergenceIdをデッキトップをめくった時だけ追加する
		var divergenceId = "";
		// With no source skill, outside new-replay mode, the divergence id stays empty, so such
		// logs share one cache entry.
		if (buff.SkillFrom != null || GameMgr.GetIns().IsNewReplayBattle)
			divergenceId = buff.DivergenceId;

		var log = this.GetLogFromCacheLogList( buff, cardTextureOption, divergenceId );
		if( log == null )
		{
			//Object数が多い場合消す
			if( this._cacheLogList.Count > CACHE_BUFF_LOG_MAX )
			{
				// Walks backwards so RemoveAt does not shift entries that are still to be visited;
				// only inactive items are destroyed.
				for( int i = this._cacheLogList.Count - 1; i >= 0; i-- )
				{
					var l = this._cacheLogList[i];
					if( !l.gameObject.activeSelf )
					{
						Destroy( l.gameObject );
						this._cacheLogList.RemoveAt( i );
					}
				}
			}

			// The side is forced only for copied buffs that have a source skill; otherwise null
			// lets the log decide.
			bool? isPlayer = null;
			if( buff.IsCopied && buff.SkillFrom != null )
			{
				isPlayer = buff.IsPlayer;
			}
			// A buff that moved between cards is logged under the card it came from.
			if(buff.PreviousOwner != null)
			{
				buffOwnerCard = buff.PreviousOwner;
			}
			//CardRegisterVfx用にBattleCardInstanceいる
			if( buff.IsSaveBurialRiteSkill || buff.IsGetonSkill || buff.IsReserveTokenDrawSkill )
			{
				// New replay mode already has a card instance as the buff's target. Live play
				// builds one from the base card id for the side of the shown card.
				if (GameMgr.GetIns().IsNewReplayBattle)
				{
					buffOwnerCard = buff.TargetCard;
				}
				else
				{
					buffOwnerCard = buffOwnerCard.SelfBattlePlayer.BattleMgr.CreateTransformCardRegisterVfx(buffOwnerCard, buff.BaseCardIDFrom, this._card.IsPlayer);
				}
			}

            log = BattleLogManager.CreateBuffLogItem( buffOwnerCard, buffOwnerCard, buff, isPlayer, buff.IsReserveTokenDrawSkill, cardTextureOption, buff.CardIDFrom );
            if (buff.IsReserveTokenDrawSkill)
            {
                //LogTypeをリザトーンに書き換え
                log.UpdateLogType(LogType.ReserveToken);
            }
            log.SetLogSkill( buff.SkillFrom );
			this._cacheLogList.Add( log );
		}else if( GameMgr.GetIns().IsNewReplayBattle && buff.IsCopied )
		{
			log.SetBuff( buff );
		}

		log.transform.SetParent( contentsParent );
		log.transform.localScale = Vector3.one;
		log.SetDivergenceId( divergenceId );
		float offset = itemCursor.AddAndGetCenterOffset( CLASS_BUFF_CORRECTION_COEFFICIENT );
		// BF_0002_a(リザトーンドローCP)だけ特殊に位置をセットする
		log.transform.localPosition = new Vector3(buff.IsReserveTokenDrawSkill == true ? log.GetPosX() : 0f, offset, 0f);
		log.gameObject.SetActive( true );

		// Recorded so SetupAllBuffPanel deactivates it at the start of the next layout pass.
		this._drawLogList.Add( log.gameObject );
		log.SetSelectSpriteActive(false);
	}

	/// <summary>
	/// Finds a cached log for the buff. With checkActive true, logs already active in this pass are
	/// skipped, so one item is never placed twice. A copied buff whose previous owner is the cached
	/// log's card matches a log from the other side than the shown card, when texture option and
	/// owner also agree. Get-on, burial-rite and reserve-token logs match on skill, base card id
	/// and texture option. New replay mode adds a target check for reserve tokens and a side check
	/// for the other two.
	/// </summary>
	private BattleLogItem GetLogFromCacheLogList( BuffInfo buff, BattleLogItem.CardTextureOption textureOption, string divergenceId, bool checkActive = true )
	{
		return this._cacheLogList.FirstOrDefault( cache =>
		{
			if( cache.gameObject.activeSelf && checkActive )
			{
				return false;
			}

			var cacheIsCopied = cache.IsCopiedBuff();
			if( buff.IsCopied != cacheIsCopied )
			{
				return false;
			}

			var cacheTargetCard = cache.GetCard();

			// For a copied buff, the cached log must show the previous owner from the side
			// opposite to the shown card, with the same texture option and the same owner card.
			if( buff.IsCopied &&buff.PreviousOwner != null && buff.PreviousOwner == cacheTargetCard && this._card.IsPlayer != cache.IsPlayer &&
				cache.GetTextureOption() == textureOption &&  buff.OwnerCard == cache.Buff.OwnerCard )
			{
				return true;
			}

			// New replay mode narrows this further below: reserve-token logs need the same target
			// card, and get-on or burial-rite logs the same side.
			bool isSameLog = ( buff.IsGetonSkill || buff.IsSaveBurialRiteSkill || buff.IsReserveTokenDrawSkill ) &&
				 cache.GetLogSkill() == buff.SkillFrom &&
				 cacheTargetCard.BaseParameter.CardId == buff.BaseCardIDFrom &&
				 cache.GetTextureOption() == textureOption;
			if( GameMgr.GetIns().IsNewReplayBattle )
			{
				if( buff.IsReserveTokenDrawSkill)
				{
					isSameLog &= buff.TargetCard != null && buff.TargetCard == cacheTargetCard;
				}
				else if( buff.IsGetonSkill || buff.IsSaveBurialRiteSkill )
				{
					isSameLog &= buff.IsPlayer == cache.IsPlayer;
				}
			}
			if( isSameLog )
			{
				return true;
			}

			if( buff.IsReserveTokenDrawSkill )
			{
				//ここに来る時点でギリ同じログ判定にいれない仕様のため return false;
				return false;
			}

            // アサーシンなどの常時スキルの場合は進化前進化後でmomentCardIdが異なるため、
            // 進化状態が違った場合は別のログアイテムにする
            return buff.IsCopied == false && cacheTargetCard == buff.OwnerCard && cacheTargetCard.IsPlayer == cache.IsPlayer && cache.GetTextureOption() == textureOption && cache.DivergenceId == divergenceId && cache.GetBuffMomentCardId() == buff.CardIDFrom;
		} );
	}

	/// <summary>
	/// Creates a fresh item on every call instead of looking one up, and marks it with the
	/// NotConsumeEp log type. Its moment card id is passed as -1.
	/// </summary>
	private void MakeCardLogItemNoConsumeEp( BattleCardBase card, Transform contentsParent, ref ItemCursor itemCursor )
	{
		BattleLogItem log;

		BattleLogItem.CardTextureOption cardTextureOption = card.IsEvolution ? BattleLogItem.CardTextureOption.ForceEvolution : BattleLogItem.CardTextureOption.ForceNormal;
		log = BattleLogManager.CreateBuffLogItem( card, card, null, card.IsPlayer, false, cardTextureOption, -1);
		log.UpdateLogType( LogType.NotConsumeEp );

		log.transform.SetParent( contentsParent );
		log.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetCenterOffset( CLASS_BUFF_CORRECTION_COEFFICIENT );
		log.transform.localPosition = new Vector3( 0f, offset, 0f );
		log.gameObject.SetActive( true );

		this._drawLogList.Add( log.gameObject );
		log.SetSelectSpriteActive( false );
	}

	/// <summary>
	/// Reuses an inactive item with the same ability id and side, and refreshes its icon. When
	/// there is none, it creates one with the requested separator and adds it to the rotation
	/// cache.
	/// </summary>
	private void MakeMyRotationBonusItem( BattleCardBase classCard, BattlePlayerBase.MyRotationBonusCondition myRotationBonusCondition, bool needSeparator, ref ItemCursor itemCursor )
	{
		MyRotationBonusItem item;

		item = this._cacheMyRotationLogList
			.FirstOrDefault( cache => !cache.gameObject.activeSelf &&
			                          myRotationBonusCondition.MyRotationBonus.AbilityId == cache.MyRotationBonusCondition.MyRotationBonus.AbilityId &&
			                          classCard.IsPlayer == cache.IsPlayer );

		if( item == null )
		{
			//Object数が多い場合消す
			if( this._cacheLogList.Count > CACHE_BUFF_LOG_MAX )
			{
				for( int i = this._cacheLogList.Count - 1; i >= 0; i-- )
				{
					var l = this._cacheLogList[i];
					if( !l.gameObject.activeSelf )
					{
						Destroy( l.gameObject );
						this._cacheLogList.RemoveAt( i );
					}
				}
			}

			item = BattleLogManager.CreateMyRotationBonusItem( myRotationBonusCondition, classCard.IsPlayer, needSeparator );
			this._cacheMyRotationLogList.Add( item );
		}
		else
		{
			item.setIconActive();
		}

		item.transform.SetParent( this._myRotationBonusContentsParent );
		item.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetCenterOffset( MY_ROTATION_INFO_COEFFICIENT );
		item.transform.localPosition = new Vector3( 0f, offset, 0f );
		item.gameObject.SetActive( true );

		this._drawLogList.Add( item.gameObject );
	}

	/// <summary>
	/// Decides whether two buffs collapse into one log in GetDistinctBuffList. Copied buffs are
	/// equal when their previous owners are the same. Otherwise the owners must have equal ids. A
	/// buff whose source card id differs from its owner's must also share the other buff's source
	/// id. Choice-brave owners compare by reference. Previous owners compare by CardId when both
	/// are set, and by reference otherwise.
	/// </summary>
	private bool IsSameBuffLog(BuffInfo buffA, BuffInfo buffB)
	{
		if (buffA.IsCopied != buffB.IsCopied)
		{
			return false;
		}
		if (buffA.IsCopied)
		{
			return buffA.PreviousOwner == buffB.PreviousOwner;
		}
		var ownerA = buffA.SkillFrom.SkillPrm.ownerCard;
		var ownerB = buffB.SkillFrom.SkillPrm.ownerCard;
		if (!ownerA.EquelsID(ownerB))
		{
			return false;
		}
		// NOTE:進化スキルコピーを行った際、元々のスキルと同じowner,skill,進化スキル変更の組がでてくるので、
		// ログしか書かないカードの場合、進化状態にかかわらず同一にしたい
		if (ownerA.CardId != buffA.CardIDFrom && buffA.CardIDFrom != buffB.CardIDFrom)
		{
			return false;
		}
		// 選べる進化カードは進化状態によらずログ一つにする．
		if (ownerA.IsChoiceBraveSkillCard || ownerB.IsChoiceBraveSkillCard)
		{
			return ownerA == ownerB;
		}
		if (buffA.PreviousOwner != null && buffB.PreviousOwner != null)
		{
			return buffA.PreviousOwner.CardId == buffB.PreviousOwner.CardId;
		}
		return buffA.PreviousOwner == buffB.PreviousOwner;
	}

	/// <summary>
	/// Buffに関する情報をログに吐く
	/// </summary>
	/// <returns>ログの高さ</returns>
	private float SetupBuffContent(BattleCardBase targetCard, Transform contentsParent, ref ItemCursor itemCursor)
	{
		// Sections are added in a fixed order, all on the caller's cursor: no-consume-EP rows,
		// plain buffs, copied buffs under a headline, burial-rite buffs under a headline, get-on
		// buffs under a headline, then the detail text block. The returned Height includes
		// whatever the cursor already held, which SetupAvatarBattleBonusContent relies on.
		var buffInfos = targetCard.BuffInfoList;
		// New replay mode draws the recorded list as is; live play first drops duplicates with
		// GetDistinctBuffList.
		var drawBuffInfos = GameMgr.GetIns().IsNewReplayBattle ? targetCard.ReplayBuffInfoList : GetDistinctBuffList(buffInfos);

		//消費Ep固定のカードログアイテムの表示
		if( GameMgr.GetIns().IsNewReplayBattle )
		{
			for( int i = 0; i < targetCard.ReplayNoConsumeEpBuffInfoNameList.Count ; i++ )
			{
				MakeCardLogItemNoConsumeEp( targetCard.ReplayNoConsumeEpBuffInfoNameList[i], contentsParent, ref itemCursor );
			}
		}
		else if( IsNeedNoConsumeEp(targetCard) )
		{
			// In live play, one row is added for each board card carrying an untargeted
			// no-consume-EP modifier that applies to this card.
			var notConsumedEpCards = targetCard.SelfBattlePlayer.InPlayCards.Where( c => c.SkillApplyInformation.NotConsumeEpModifierInfoList.Any( b => b.TargetCard == null && b.CheckNotConsumedCard( targetCard ) ) );

			for( int i = 0; i < notConsumedEpCards.Count() ; i++ )
			{
				MakeCardLogItemNoConsumeEp( notConsumedEpCards.ElementAt( i ), contentsParent, ref itemCursor );
			}
		}

		// Plain buffs exclude copied, burial-rite and get-on buffs, which get their own sections,
		// and buffs carrying special skill info, which are listed in the boss-rush section.
		var buffCardSkillList = drawBuffInfos.Where( b => !b.IsCopied && !b.IsSaveBurialRiteSkill && !b.IsGetonSkill && b.SpecialSkillInfo == null ).ToList();
		for( int i = 0; i < buffCardSkillList.Count; i++ )
		{
			this.MakeCardLogItem( buffCardSkillList[i], contentsParent, ref itemCursor );
		}

		var buffInfoList = drawBuffInfos.Where( b => b.IsCopied ).ToList();
		if( buffInfoList.Count > 0 )
		{
			//見出しラベルを作る
			this.MakeHeadlineLabel( ref this._copiedLabel, Data.SystemText.Get( "BattleLog_0266" ), contentsParent, ref itemCursor );
			//ログを作る
			this.MakeLogItems( buffInfoList, contentsParent, ref itemCursor );
		}

		var saveBurialRiteSkillList = drawBuffInfos.Where( b => b.IsSaveBurialRiteSkill ).ToList();
		if( saveBurialRiteSkillList.Count > 0 )
		{
			//見出しラベルを作る
			this.MakeHeadlineLabel( ref this._saveBurialRiteLabel, Data.SystemText.Get( "BattleLog_0269" ), contentsParent, ref itemCursor );
			//ログを作る
			this.MakeLogItems( saveBurialRiteSkillList, contentsParent, ref itemCursor );
		}

		var getonSkillList = drawBuffInfos.Where(b => b.IsGetonSkill).ToList();
		if( getonSkillList.Count > 0 )
		{
			this.MakeHeadlineLabel(ref this._getonCardLabel, Data.SystemText.Get( "BattleLog_0272" ), contentsParent, ref itemCursor);
			this.MakeLogItems(getonSkillList, contentsParent, ref itemCursor);
		}

		// UI用に表示する説明文を作成する ※ログでないところで作成する処理が入ったのでifで囲みました。
		if( !GameMgr.GetIns().IsNewReplayBattle ? BuffDetailInfoUI.NeedBuffDetailText(targetCard) : targetCard.ReplayBuffInfoLabelList.Count > 0 )
		{
			//見出しラベルを作る
			if( this._buffDetailInfoUI == null )
			{
				this._buffDetailInfoUI = ( UnityEngine.Object.Instantiate( Resources.Load( "Prefab/UI/Log/SkillDetailLabel" ) ) as GameObject ).GetComponent<BuffDetailInfoUI>();
				_buffDetailInfoUI.Initialize();
			}

			// The text is set before Height is read below, because the block's height depends on
			// its text. It is placed top-pivoted, unlike the rows above.
			this._buffDetailInfoUI.gameObject.SetActive( true );
			this._buffDetailInfoUI.transform.SetParent( contentsParent );
			this._buffDetailInfoUI.transform.localScale = Vector3.one;
			this._drawLogList.Add( this._buffDetailInfoUI.gameObject );

			if( GameMgr.GetIns().IsNewReplayBattle ) {
				this._buffDetailInfoUI.SetBuffDetailLabelInReplay( targetCard.ReplayBuffInfoLabelList,targetCard );

			} else {
				this._buffDetailInfoUI.SetBuffDetailLabel( targetCard );

			}

			float offset = itemCursor.AddAndGetTopOffset( this._buffDetailInfoUI.Height );
			this._buffDetailInfoUI.transform.localPosition = new Vector3( 0f, offset, 0f );
		}

		return itemCursor.Height;
	}
	/// <summary>
	/// Keeps the first of each group of equal buffs in the original order, with two exceptions. A
	/// reserve-token-draw buff is moved to just after the last entry from the owner of its attached
	/// skill. A token-draw-modifier buff is dropped when an entry with the same base card id
	/// exists. Example: [A from X, B, R attached to X] becomes [A, R, B].
	/// </summary>
	public List<BuffInfo> GetDistinctBuffList(List<BuffInfo> buffInfoList)
	{
		List<BuffInfo> tmpCheckBuffInfoList = new List<BuffInfo>();

		for (int i = 0; i < buffInfoList.Count; i++)
		{
			if (buffInfoList[i].IsReserveTokenDrawSkill)
			{
				var buffInfo = buffInfoList[i];
				var lastBuffInfo = tmpCheckBuffInfoList.LastOrDefault();
				var attachSkill = buffInfo.SkillFrom.GetAttachSkill;
				// With nothing kept yet, or no attached skill, the reserve-token buff simply goes
				// at the end.
				if (lastBuffInfo == null || attachSkill == null)
				{
					tmpCheckBuffInfoList.Add(buffInfo);
					continue;
				}

				var attachOwnerIndex = attachSkill.SkillPrm.ownerCard.Index;
				Func<BuffInfo, bool> isAttachOwnerBuff = b => b.SkillFrom.SkillPrm.ownerCard.Index == attachOwnerIndex ||
					b.SkillFrom.GetAttachSkill != null && b.SkillFrom.GetAttachSkill.SkillPrm.ownerCard.Index == attachOwnerIndex && b.SkillFrom.HasIndividualId;

				if (isAttachOwnerBuff(lastBuffInfo))
				{
					tmpCheckBuffInfoList.Add(buffInfo);
				}
				else
				{
					// 付与元のログの直後に並べる
					var insertAfter = tmpCheckBuffInfoList.LastOrDefault(isAttachOwnerBuff);
					// Falls back to the last reserve-token entry or an entry from a card with the
					// same base card id. If neither exists, IndexOf returns -1 and the buff is
					// inserted at the front.
					if (insertAfter == null)
					{
						insertAfter = tmpCheckBuffInfoList.LastOrDefault(b => b.IsReserveTokenDrawSkill || b.SkillFrom.SkillPrm.ownerCard.BaseParameter.BaseCardId == buffInfo.SkillFrom.SkillPrm.ownerCard.BaseParameter.BaseCardId);
					}
					tmpCheckBuffInfoList.Insert(tmpCheckBuffInfoList.IndexOf(insertAfter) + 1, buffInfo);
				}
            }
			else if(buffInfoList[i].SkillFrom is Skill_token_draw_modifier && tmpCheckBuffInfoList.Any(b => b.BaseCardIDFrom == buffInfoList[i].BaseCardIDFrom) )
			{
				// スキルがシンボル化トークンドローのレプリケートの時は同じカードだったら表示しない
			}
			else if( tmpCheckBuffInfoList.Any( tmpCheckBuffInfo => IsSameBuffLog( tmpCheckBuffInfo, buffInfoList[i] ) ) )
			{
				// 同じログは追加しない
			}
			else
			{
                tmpCheckBuffInfoList.Add(buffInfoList[i]);
			}
		}

		return tmpCheckBuffInfoList;
	}

	/// <summary>
	/// Builds the list of detail labels for the card's current buffs, as used in replays. It is
	/// empty when no detail text is needed. Keyword skills count only when the card is not in hand
	/// or the skill has OnWhenPlayStart of 0. Copied keyword skills add a label only if the same
	/// keyword was not already added.
	/// </summary>
	public List<NetworkBattleReceiver.ReplayBuffInfoLabel> GetBuffDetailLabel( BattleCardBase card )
	{
		var ret = new List<NetworkBattleReceiver.ReplayBuffInfoLabel>();
		if( !BuffDetailInfoUI.NeedBuffDetailText( card ) )
		{
			return ret;
		}

		var skills = BuffDetailInfoUI.GetAllBuffSkills( card, card.BuffInfoList.Select( b => b.SkillFrom ).ToList() );

		// A cost label is added whenever the current cost differs from the base cost.
		if( card.Cost != card.BaseCost )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Cost ) );
		}

		// ステータスバフ
		if( skills.Any( s => s is Skill_powerup || s is Skill_power_down ) )
		{
			// Stat skills add a label only when the card still has a nonzero attack or life buff.
			if( card.GetCurrentAtkBuff() != 0 || card.GetCurrentLifeBuff() != 0 )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.StatusBuff ) );
			}
		}

		// クイック
		var quick = false;
		if( skills.Any( s => ( s is Skill_quick ) && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ) )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Quick ) );
			quick = true;
		}

		// 即時行動
		var rush = false;
		if( skills.Any( s => ( s is Skill_rush ) && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ) )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Rush ) );
			rush = true;
		}

		// 必殺
		var killer = false;
		if( skills.Any( s => ( s is Skill_killer ) && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ) )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Killer ) );
			killer = true;
		}

		// ドレイン
		var drain = false;
		if( skills.Any( s => ( s is Skill_drain ) && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ) )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Drain ) );
			drain = true;
		}

		// 連続攻撃回数変更
		if( skills.Any( s => ( s is Skill_attack_count ) && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ) )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.AttackCount, card.MaxAttackableCount ) );
		}

		// 守護無視
		if( skills.Any( s => ( s is Skill_ignore_guard ) && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ) )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.IgnoreGuard ) );
		}

		// 消費Ep変更
		if( skills.Any( s => ( s is Skill_consume_ep_modifier ) && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ) || BuffDetailInfoUI.NeedNoConsumeEpText( card ) )
		{
			ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.ConsumeEpModifier ) );
		}

		// コピーされたスキル
		if( BuffDetailInfoUI.ExistCopiedSkillNeedDetailText( card ) )
		{
			var copiedSkills = card.BuffInfoList.Where( b => b.IsCopied );
			for( int i = 0; i < copiedSkills.Count() ; i++ )
			{
				var skill = copiedSkills.ElementAt( i ).SkillFrom as SkillBaseCopy;
				if( skill != null )
				{
					switch( skill.SkillType )
					{
						case "rush":
							// 即時行動
							if( !rush )
							{
								ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Rush ) );
							}
							break;
						case "quick":
							// クイック
							if( !quick )
							{
								ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Quick ) );
							}
							break;
						case "killer":
							// 必殺
							if( !killer )
							{
								ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Killer ) );
							}
							break;
						case "drain":
							// ドレイン
							if( !drain )
							{
								ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.Drain ) );
							}
							break;
						default:
							break;
					}
				}
			}
		}

		// One label per shield kind present among the counted shield skills.
		var Skill_shields = skills.Where( s => s is Skill_shield && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ).Select( s => ( Skill_shield ) s );
		if( Skill_shields.Any() )
		{
			if( Skill_shields.Any( s => s.IsAllDamageShield ) )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.AllDamageShield ) );
			}

			if( Skill_shields.Any( s => s.IsNextDamageShield ) )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.NextDamageShield ) );
			}

			if( Skill_shields.Any( s => s.IsSkillDamageShield ) )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.SkillDamageShield ) );
			}

			if( Skill_shields.Any( s => s.IsSpellDamageShield ) )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.SpellDamageShield ) );
			}
		}

		// Cut labels carry the sum over the matching skills. Example: two all-damage cuts of 1 and
		// 2 give 3.
		var Skill_damage_cuts = skills.Where( s => s is Skill_damage_cut && ( !card.IsInHand || s.OnWhenPlayStart == 0 ) ).Select( s => ( Skill_damage_cut ) s ).ToList();
		if( Skill_damage_cuts.Any() )
		{
			if( Skill_damage_cuts.Any( s => s.IsAllDamageCut ) )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.AllDamageCut, Skill_damage_cuts.Where( s => s.IsAllDamageCut ).Sum( s => s.CutAmount ) ) );
			}

			if( Skill_damage_cuts.Any( s => s.IsNextDamageCut ) )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.NextDamageCut, Skill_damage_cuts.Where( s => s.IsNextDamageCut ).Sum( s => s.CutAmount ) ) );
			}

			if( Skill_damage_cuts.Any( s => s.IsSkillDamageCut ) )
			{
				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.SkillDamageCut, Skill_damage_cuts.Where( s => s.IsSkillDamageCut ).Sum( s => s.CutAmount ) ) );
			}

			if( Skill_damage_cuts.Any( s => s.IsDamageClipping ) )
			{
				// The clipping value is the smallest cap. It comes from finite ClippingMax values
				// and from owner life minus 1 for skills with a life lower limit. Example: a cap
				// of 3 and an owner at life 5 give min(3, 4) = 3.
				var clip_nums = Skill_damage_cuts.Where( s => s.ClippingMax != int.MaxValue ).Select( s => s.ClippingMax ).ToList();
				clip_nums.AddRange( Skill_damage_cuts.Where( s => s.LifeLowerLimit != -1 ).Select( s => s.SkillPrm.ownerCard.Life - 1 ) ); // マレフィガルの様な現在HP参照の値

				ret.Add( new NetworkBattleReceiver.ReplayBuffInfoLabel( NetworkBattleReceiver.ReplayBuffInfoTextType.DamageClipping, clip_nums.Min() ) );
			}
		}

		return ret;
	}

	/// <summary>
	/// Every row but the first gets a separator. A null list yields height 0.
	/// </summary>
	private float SetupMyRotationBonusContent( BattleCardBase targetCard, List<BattlePlayerBase.MyRotationBonusCondition> myRotationBonusList )
	{
		ItemCursor itemCursor = new ItemCursor( 0f );
		if( myRotationBonusList != null )
		{
			for( int i = 0; i < myRotationBonusList.Count; i++ )
			{
				bool needSeparator = ( i > 0 );
				this.MakeMyRotationBonusItem( targetCard, myRotationBonusList[i], needSeparator, ref itemCursor );
			}
		}
		return itemCursor.Height;
	}
	/// <summary>
	/// Stacks the title, the passive bonus and one row per choice-brave skill. For
	/// CHOICE_BRAVE_AND_BUFF it then adds a buff title and the buff content into the same parent,
	/// on the same cursor. If the buff content added no height, the title is hidden and the cursor
	/// is rolled back to the savepoint.
	/// </summary>
	private float SetupAvatarBattleBonusContent( BattleCardBase targetCard, AvatarBattleInfo avatarBattleInfo )
	{
		ItemCursor itemCursor = new ItemCursor( 0f );
		if( avatarBattleInfo == null )
		{
			return itemCursor.Height;
		}

		//Title
		this.MakeAvatarBattleBonusTitleLogItem( Data.SystemText.Get( "Battle_0522" ), false, ref itemCursor );

		//Abilities
		var bonus = avatarBattleInfo.Bonus;
		var allAbilityDesc = bonus.PassiveAbilityDesc + string.Join( "", bonus.AbilityDesc );
		this.MakeAvatarBattlePassiveBonusLogItem( targetCard, allAbilityDesc, ref itemCursor );
		for( int i = 0; i < targetCard.SelfBattlePlayer.ChoiceBraveSkillDescInfoList.Count(); i++ )
		{
			bool isNeedSeparator = ( this._battleMgr.BattlePlayer.BattleView.IsShowCantChoiceBraveText || bonus.PassiveAbilityDesc != string.Empty || i != 0 );
			this.MakeAvatarBattleBonusLogItem( targetCard.SelfBattlePlayer.ChoiceBraveSkillDescInfoList[i], allAbilityDesc, isNeedSeparator, targetCard, ref itemCursor );
		}

		if( this.CurrentShowRequest == ShowRequest.CHOICE_BRAVE_AND_BUFF )
		{
			//Title
			var buffTitleText = Data.SystemText.Get( "Battle_0495" );

			// Savepoint taken before the buff title, so rolling back removes the title's space
			// too.
			var tmp = itemCursor.Clone();
			this.MakeAvatarBattleBonusTitleLogItem( buffTitleText, true, ref itemCursor );

			var tmpHeight = itemCursor.Height;
			this.SetupBuffContent( targetCard, this._avatarBattleBonusContentsParent, ref itemCursor );

			//Buffがない場合はTitleを消す
			if( itemCursor.Height - tmpHeight <= 0 )
			{
				// The title item was made just above with this text, so the lookup finds it.
				var alreadyMadeTitleItem = this._cacheAvatarBattleTitleList.FirstOrDefault( cache => cache.TitleText == buffTitleText );
				alreadyMadeTitleItem.gameObject.SetActive( false );

				itemCursor = tmp;
			}
		}

		return itemCursor.Height;
	}

	/// <summary>
	/// Titles are cached by text whether or not they are active. The buff title and the bonus title
	/// come from different factories.
	/// </summary>
	private float MakeAvatarBattleBonusTitleLogItem( string titleText, bool isBuffTitle, ref ItemCursor itemCursor )
	{
		AvatarBattleTitleItem item;
		item = this._cacheAvatarBattleTitleList.FirstOrDefault( cache => cache.TitleText == titleText );
		if( item == null )
		{
			if( isBuffTitle )
			{
				item = BattleLogManager.CreateAvatarBattleBuffTitleItem( titleText, this._avatarBattleBonusScrollView );
			}
			else
			{
				item = BattleLogManager.CreateAvatarBattleBonusTitleItem( titleText, this._avatarBattleBonusScrollView );
			}
			this._cacheAvatarBattleTitleList.Add( item );
		}

		item.transform.SetParent( this._avatarBattleBonusContentsParent );
		item.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetCenterOffset( item.Height );
		item.transform.localPosition = new Vector3( 0f, offset, 0f );
		item.gameObject.SetActive( true );

		this._drawLogList.Add( item.gameObject );

		return itemCursor.Height;
	}

	/// <summary>
	/// Items are cached by desc info reference. A new item gets a keyword tap handler when the
	/// combined ability text holds a known keyword; a reused item only has its text and separator
	/// refreshed.
	/// </summary>
	private float MakeAvatarBattleBonusLogItem( BattlePlayerBase.AvatarBattleDescInfo skillDescInfo, string allAbilityDesc, bool isNeedSeparator, BattleCardBase targetCard, ref ItemCursor itemCursor )
	{
		AvatarBattleBonusItem item;
		item = this._cacheAvatarBattleBonusList.FirstOrDefault( cache => cache.SkillDescInfo == skillDescInfo );
		if( item == null )
		{
			item = BattleLogManager.CreateAvatarBattleBonusItem( skillDescInfo, this._avatarBattleBonusScrollView, isNeedSeparator, targetCard );

			// The keyword check runs on all ability text combined, not just this row's text.
			var words = BattleKeywordInfoListMgr.GetKeywords( allAbilityDesc );
			if( words.Any( word => Data.Master.BattleKeyWordDic.ContainsKey( word ) ) )
			{
				UIEventListener.Get( item.DescLabel.gameObject ).onClick = ( go ) =>
				{
					this.battleButtonControl.OnPressKeyBtn( allAbilityDesc, go );
				};
				BattlePlayerView.SetKeyWordColor( item.DescLabel.gameObject, item.DescLabel, null );
			}

			this._cacheAvatarBattleBonusList.Add( item );
		}
		else
		{
			item.SetText( targetCard, isNeedSeparator );
		}

		item.transform.SetParent( this._avatarBattleBonusContentsParent );
		item.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetCenterOffset( item.Height );
		item.transform.localPosition = new Vector3( 0f, offset, 0f );
		item.gameObject.SetActive( true );

		this._drawLogList.Add( item.gameObject );

		return itemCursor.Height;
	}

	/// <summary>
	/// Skipped when the can't-choose text is off and there is no passive text. The row's height
	/// comes from its description label.
	/// </summary>
	private float MakeAvatarBattlePassiveBonusLogItem( BattleCardBase targetCard, string allAbilityDesc, ref ItemCursor itemCursor )
	{
		BattlePlayerBase.AvatarBattleDescInfo passiveSkillDescInfo = targetCard.SelfBattlePlayer.AvatarBattlePassiveSkillDescInfo;
		if( this._battleMgr.BattlePlayer.BattleView.IsShowCantChoiceBraveText == false )
		{
			if( passiveSkillDescInfo == null || passiveSkillDescInfo.DescText == string.Empty )
			{
				return itemCursor.Height;
			}
		}

		AvatarBattlePassiveBonusItem item;
		item = this._cacheAvatarBattlePassiveBonusList.FirstOrDefault( cache => cache.SkillDescInfo == passiveSkillDescInfo );
		if( item == null )
		{
			item = BattleLogManager.CreateAvatarBattlePassiveBonusItem( passiveSkillDescInfo, targetCard, this._avatarBattleBonusScrollView );

			var words = BattleKeywordInfoListMgr.GetKeywords( allAbilityDesc );
			if( words.Any( word => Data.Master.BattleKeyWordDic.ContainsKey( word ) ) )
			{
				UIEventListener.Get( item.DescLabel.gameObject ).onClick = ( go ) =>
				{
					this.battleButtonControl.OnPressKeyBtn( allAbilityDesc, go );
				};
				BattlePlayerView.SetKeyWordColor( item.DescLabel.gameObject, item.DescLabel, null );
			}

			this._cacheAvatarBattlePassiveBonusList.Add( item );
		}
		else
		{
			item.SetText( targetCard );
		}

		item.transform.SetParent( this._avatarBattleBonusContentsParent );
		item.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetCenterOffset( item.DescLabel.height );
		item.transform.localPosition = new Vector3( 0f, offset, 0f );
		item.gameObject.SetActive( true );

		this._drawLogList.Add( item.gameObject );

		return itemCursor.Height;
	}

	/// <summary>
	/// Player and enemy classes use different item types; the side comes from the class card's
	/// owner.
	/// </summary>
	private float SetupBossRushSpecialSkillContent( BattleCardBase targetCard, List<Wizard.BossRushSpecialSkill> bossRushSpecialSkillList )
	{
		ItemCursor itemCursor = new ItemCursor( 0f );

		for( int i = 0; i < bossRushSpecialSkillList.Count(); i++ )
		{
			if( targetCard.SelfBattlePlayer.IsPlayer )
			{
				this.MakePlayerBossRushSpecialSkillLogItem( targetCard, bossRushSpecialSkillList.ElementAt( i ), ref itemCursor );
			}
			else
			{
				this.MakeEnemyBossRushSpecialSkillLogItem( targetCard, bossRushSpecialSkillList.ElementAt( i ), ref itemCursor );
			}
		}

		return itemCursor.Height;
	}

	/// <summary>
	/// Cached by original card id. The pruning threshold counts this pool together with
	/// _cacheLogList, but only inactive entries of this pool are destroyed.
	/// </summary>
	private void MakePlayerBossRushSpecialSkillLogItem( BattleCardBase classCard, Wizard.BossRushSpecialSkill bossRushSpecialSkill, ref ItemCursor itemCursor )
	{
		BattleLogItem item;

		item = this._cachePlayerBossRushSkillList
			.FirstOrDefault( cache => cache.BossRushSpecialSkill != null && cache.BossRushSpecialSkill.OriginalCardId == bossRushSpecialSkill.OriginalCardId );

		if( item == null )
		{
			//Object数が多い場合消す
			if( this._cacheLogList.Count + _cachePlayerBossRushSkillList.Count > CACHE_BUFF_LOG_MAX )
			{
				for( int i = this._cachePlayerBossRushSkillList.Count - 1; i >= 0; i-- )
				{
					var l = this._cachePlayerBossRushSkillList[i];
					if( !l.gameObject.activeSelf )
					{
						Destroy( l.gameObject );
						this._cachePlayerBossRushSkillList.RemoveAt( i );
					}
				}
			}

			// The first buff whose special-skill id matches is used; the class's other buffs (its started skills' own) carry none.
			var buff = classCard.BuffInfoList.FirstOrDefault( b => b.SpecialSkillInfo != null && b.SpecialSkillInfo.OriginalCardId == bossRushSpecialSkill.OriginalCardId );
			if( buff != null )
			{
				item = BattleLogManager.CreateBossRushPlayerSpecialSkillLogItem( buff.SkillFrom.SkillPrm.ownerCard, bossRushSpecialSkill );
			}

			this._cachePlayerBossRushSkillList.Add( item );
		}

		item.transform.SetParent( this._bossRushSpecialSkillContentsParent );
		item.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetCenterOffset( CLASS_BUFF_CORRECTION_COEFFICIENT );
		item.transform.localPosition = new Vector3( 0f, offset, 0f );
		item.gameObject.SetActive( true );

		this._drawLogList.Add( item.gameObject );
		item.SetSelectSpriteActive( false );
	}

	/// <summary>
	/// Enemy items are cached by original card id with no pruning. A new item gets a keyword tap
	/// handler when the skill text holds a known keyword, and its row height comes from its
	/// description label.
	/// </summary>
	private void MakeEnemyBossRushSpecialSkillLogItem( BattleCardBase classCard, Wizard.BossRushSpecialSkill bossRushSpecialSkill, ref ItemCursor itemCursor )
	{
		BossRushEnemySpecialSkillItem item;

		item = this._cacheEnemyBossRushSkillList
			.FirstOrDefault( cache => cache.BossRushSpecialSkill != null && cache.BossRushSpecialSkill.OriginalCardId == bossRushSpecialSkill.OriginalCardId );

		if( item == null )
		{
			var buff = classCard.BuffInfoList.FirstOrDefault( b => b.SpecialSkillInfo != null && b.SpecialSkillInfo.OriginalCardId == bossRushSpecialSkill.OriginalCardId );
			if( buff != null )
			{
				item = BattleLogManager.CreateEnemyBossRushSpecialSkillLogItem( buff.SkillFrom.SkillPrm.ownerCard, bossRushSpecialSkill );

				var words = BattleKeywordInfoListMgr.GetKeywords( bossRushSpecialSkill.SkillDescText );
				if( words.Any( word => Data.Master.BattleKeyWordDic.ContainsKey( word ) ) )
				{
					UIEventListener.Get( item.DescLabel.gameObject ).onClick = ( go ) =>
					{
						this.battleButtonControl.OnPressKeyBtn( bossRushSpecialSkill.SkillDescText, go );
					};
					BattlePlayerView.SetKeyWordColor( item.DescLabel.gameObject, item.DescLabel, null );
				}
			}

			this._cacheEnemyBossRushSkillList.Add( item );
		}

		item.transform.SetParent( this._bossRushSpecialSkillContentsParent );
		item.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetCenterOffset( item.DescLabel.height );
		item.transform.localPosition = new Vector3( 0f, offset, 0f );
		item.gameObject.SetActive( true );

		this._drawLogList.Add( item.gameObject );
	}

	/// <summary>
	/// Both conditions must hold: the owner reports the card as not consuming EP, and some board
	/// card carries an untargeted modifier that applies to it.
	/// </summary>
	public static bool IsNeedNoConsumeEp( BattleCardBase targetCard ) => targetCard.SelfBattlePlayer.CheckNotConsumeEpCard( targetCard ) && targetCard.SelfBattlePlayer.InPlayCards.Any( c => c.SkillApplyInformation.NotConsumeEpModifierInfoList.Any( b => b.TargetCard == null && b.CheckNotConsumedCard( targetCard ) ) );

	/// <summary>
	/// ref lets a label created here be stored back into the caller's field, so later calls reuse
	/// it. Its text is set only when it is created.
	/// </summary>
	private void MakeHeadlineLabel( ref GameObject labelObject, string labelText, Transform contentsParent, ref ItemCursor itemCursor )
	{
		if( labelObject == null )
		{
			labelObject = UnityEngine.Object.Instantiate( Resources.Load( "Prefab/UI/Log/AdvancedSkillLabel" ) ) as GameObject;
			labelObject.GetComponentInChildren<UILabel>().text = labelText;
		}

		labelObject.SetActive( true );
		labelObject.transform.SetParent( contentsParent );
		labelObject.transform.localScale = Vector3.one;
		float offset = itemCursor.AddAndGetTopOffset( CLASS_BUFF_ADVANCED_INFO_COEFFICIENT );
		labelObject.transform.localPosition = new Vector3( 0f, offset, 0f );

		this._drawLogList.Add( labelObject );
	}

	private void MakeLogItems( List<BuffInfo> buffList, Transform contentsParent, ref ItemCursor itemCursor )
	{
		for( int i = 0; i < buffList.Count; i++ )
		{

			this.MakeCardLogItem( buffList[i], contentsParent, ref itemCursor );

		}
	}

	/// <summary>
	/// Returns the section's height. The content height has the parent's y subtracted, which adds
	/// the title area above the rows. Example: content 60 with the parent at y = -40 gives 100.
	/// When something follows, the border line is placed below and its height plus
	/// BETWEEN_BUFF_AND_BUFF is added.
	/// </summary>
	private float SetupMyRotationBonusPanel( BattleCardBase targetCard, List<BattlePlayerBase.MyRotationBonusCondition> myRotationBonusList, bool hasLowerContents )
	{
		float heightDiff = SetupMyRotationBonusContent( targetCard, myRotationBonusList );
		bool isActive = heightDiff > 0f;
		this._myRotationBonusContentsPanel.gameObject.SetActive( isActive );
		this._myRotationBonusBorderLine.gameObject.SetActive( hasLowerContents );

		if( !isActive )
		{
			return heightDiff;
		}

		this._myRotationBonusTitleLabel.text = Data.SystemText.Get( "Battle_0518" );
		heightDiff -= this._myRotationBonusContentsParent.localPosition.y;
		if( hasLowerContents )
		{
			this._myRotationBonusBorderLine.transform.localPosition = new Vector3( 0f, -heightDiff - BETWEEN_BUFF_AND_BUFF );
			heightDiff += this._myRotationBonusBorderLine.height + BETWEEN_BUFF_AND_BUFF;
		}

		return heightDiff;
	}

	/// <summary>
	/// Returns 0 when the section is hidden or empty. Otherwise it lays out the BP description
	/// label with its center at half its width, puts the BP sprite right after it, and shows the
	/// player's current BP.
	/// </summary>
	private float SetupAvatarBattleBonusPanel( BattleCardBase targetCard, Wizard.AvatarBattleInfo avatarBattleInfo, bool isShowAvatarBattleBonus )
	{
		float heightDiff = SetupAvatarBattleBonusContent( targetCard, avatarBattleInfo );
		bool isActive = heightDiff > 0f;
		this._avatarBattleBonusContentsPanel.gameObject.SetActive( isShowAvatarBattleBonus );

		if( !isActive || !isShowAvatarBattleBonus )
		{
			return 0f;
		}

		this._avatarBattleBonusBPDescriptionLabel.text = Data.SystemText.Get( "Battle_0523" );

		var bpDescriptionPos = this._avatarBattleBonusBPDescriptionLabel.transform.localPosition;
		var bpSpritePos = this._avatarBattleBonusBPSprite.transform.localPosition;
		this._avatarBattleBonusBPDescriptionLabel.transform.localPosition = new Vector3( this._avatarBattleBonusBPDescriptionLabel.width / 2f, bpDescriptionPos.y, bpDescriptionPos.z );
		this._avatarBattleBonusBPSprite.transform.localPosition           = new Vector3( this._avatarBattleBonusBPDescriptionLabel.width + this._avatarBattleBonusBPSprite.width / 2f, bpSpritePos.y, bpSpritePos.z );

		this._avatarBattleBonusBPLabel.text = targetCard.SelfBattlePlayer.Bp.ToString();

		return heightDiff;
	}

	/// <summary>
	/// The boss-rush section is moved down by the height of the sections above it, and the gap is
	/// added when buffs follow.
	/// </summary>
	private float SetupBossRushSkillPanel( BattleCardBase targetCard, List<Wizard.BossRushSpecialSkill> bossRushSpecialSkillList, float upperContentsHeight, bool hasLowerContents )
	{
		float heightDiff = SetupBossRushSpecialSkillContent( targetCard, bossRushSpecialSkillList );
		bool isActive = heightDiff > 0f;
		this._bossRushSpecialSkillContentsPanel.gameObject.SetActive( isActive );
		if( !isActive )
		{
			return heightDiff;
		}

		this._bossRushSpecialSkillTitleLabel.text = Data.SystemText.Get( this._card.SelfBattlePlayer.IsPlayer ? "BossRush_0029" : "BossRush_0028" );
		heightDiff -= this._bossRushSpecialSkillContentsParent.localPosition.y;
		this._bossRushSpecialSkillContentsPanel.transform.localPosition = new Vector3( 0f, -upperContentsHeight );
		if( hasLowerContents )
		{
			heightDiff += BETWEEN_BUFF_AND_BUFF;
		}

		return heightDiff;
	}

	/// <summary>
	/// In avatar mode the buffs live inside the avatar section, so this panel is hidden and adds
	/// nothing. Otherwise the panel is placed at the rounded height of the sections above, and its
	/// top anchor is set to the same value.
	/// </summary>
	private float SetupBuffSkillPanel( BattleCardBase targetCard, float upperContentsHeight, bool isShowAvatarBattleBonus )
	{
		if( isShowAvatarBattleBonus )
		{
			this._buffPanel.gameObject.SetActive( false );
			return 0f;
		}

		ItemCursor itemCursor = new ItemCursor( 0 );
		float heightDiff = SetupBuffContent( targetCard, this._buffContentsParent, ref itemCursor );
		bool isActive = heightDiff > 0f;
		this._buffPanel.gameObject.SetActive( isActive );
		if( heightDiff <= 0 )
		{
			return heightDiff;
		}

		this._buffTitleLabel.text = Data.SystemText.Get( this._card.IsClass ? "Battle_0495" : "Battle_0443" );
		heightDiff -= this._buffContentsParent.transform.localPosition.y;
		this._buffPanel.transform.localPosition = new Vector3( 0f, -(int)upperContentsHeight );
		this._buffPanel.topAnchor.absolute = -(int)upperContentsHeight;

		return heightDiff;
	}

	/// <summary>
	/// Rebuilds the whole lower area. Last pass's items are deactivated, the sections are stacked,
	/// and the background is sized to the content, clipped to the height available under the card
	/// panels. Scrolling and scroll bars are turned on only when the content is taller than that
	/// limit.
	/// </summary>
	private void SetupAllBuffPanel( BattleCardBase targetCard, float heightOffset, List<BattlePlayerBase.MyRotationBonusCondition> myRotationBonusList, List<Wizard.BossRushSpecialSkill> bossRushSkillList, AvatarBattleInfo avatarBattleInfo, bool isUpdate, bool isShowAvatarBattleBonus = false )
	{
		//すべてのカードログを非表示にしておく
		for( int i = 0; i < this._drawLogList.Count; i++ )
		{
			this._drawLogList[i].SetActive( false );
		}
		this._drawLogList.Clear();

		// These flags decide whether the rotation and boss-rush sections draw a border or gap for
		// content below them.
		var hasActiveBossRushSkill = bossRushSkillList.Count > 0;
		//Buff係のcontentにInstanceがあるか否か
		var hasActiveBuff = this.NeedBuffSkillPanel( targetCard );

		// 全体の高さを調整
		var wholeContentsHeight = 0f;
		{
			//Myrotationcontents係の設定
			wholeContentsHeight += this.SetupMyRotationBonusPanel( targetCard, myRotationBonusList, hasActiveBossRushSkill || hasActiveBuff );
			// Each section is passed the height accumulated so far, so it can place itself below
			// the earlier ones. The order is rotation, boss rush, avatar, buffs.
			wholeContentsHeight += this.SetupBossRushSkillPanel( targetCard, bossRushSkillList, wholeContentsHeight, hasActiveBuff );
			wholeContentsHeight += this.SetupAvatarBattleBonusPanel( targetCard, avatarBattleInfo, isShowAvatarBattleBonus );
			wholeContentsHeight += this.SetupBuffSkillPanel( targetCard, wholeContentsHeight, isShowAvatarBattleBonus );

			wholeContentsHeight += BETWEEN_BUFF_AND_BG_BOTTOM;
		}

		this._buffPanelSprite.gameObject.SetActive( hasActiveBuff || myRotationBonusList.Count > 0 || bossRushSkillList.Count > 0 || isShowAvatarBattleBonus );

		// Available height is MAX_HEIGHT plus the request offset, minus the card panel backgrounds
		// above. Example: BATTLELOG gives 598 - 150 = 448 before those are taken off.
		var maxHeight = MAX_HEIGHT + heightOffset;
		//ステータス情報が消えるので、カード情報を表示してると上の高さを減算する
		if( this._card.IsUnit )
		{
			maxHeight -= this._followerEvoPanel._bg.localSize.y;
			maxHeight -= this._followerPanel._bg.localSize.y;
		}
		else
		{
			maxHeight -= this._nonFollowerPanel._bg.localSize.y;
		}

		var isExceededNormalMaxHeight = maxHeight < wholeContentsHeight;
		//親コンテンツ整形
		var scrollView = this._buffContentsPanel.GetComponent<UIScrollView>();
		scrollView.InvalidateBounds();
		scrollView.ResetPosition();
		scrollView.enabled = isExceededNormalMaxHeight;
		this._buffScrollBar.gameObject.SetActive( isExceededNormalMaxHeight );
		// Example: content 500 against a limit of 400 gives a 400-high background with scrolling
		// on.
		var panelHeight = Mathf.Min( wholeContentsHeight, maxHeight );
		this._buffPanelSprite.height = (int)panelHeight;
		// The background grows downward from its top, so the collider center sits at minus half
		// the height.
		this._buffPanelCollider.center = new Vector3( this._buffPanelCollider.center.x, -panelHeight / 2f );
		this._buffPanelCollider.size = new Vector3( this._buffPanelCollider.size.x, panelHeight );
		this._buffScrollView.UpdateScrollbars();
		this._buffScrollView.RestrictWithinBounds( true );
		this._buffScrollView.ResetPosition();

		// Dragging on the background scrolls whichever list is shown.
		if( isShowAvatarBattleBonus )
		{
			this._bgDragScrollView.scrollView = this._avatarBattleBonusScrollView;
		}
		else
		{
			this._bgDragScrollView.scrollView = this._buffScrollView;
		}

		this._avatarBattleBonusScrollView.InvalidateBounds();
		this._avatarBattleBonusScrollView.enabled = isExceededNormalMaxHeight;
		this._avatarBattleBonusScrollBar.gameObject.SetActive( isExceededNormalMaxHeight );
		this._avatarBattleBonusScrollView.UpdateScrollbars();
		// On updates the avatar list keeps its scroll position; only a fresh build resets it.
		if( !isUpdate )
		{
			this._avatarBattleBonusScrollView.RestrictWithinBounds( true );
			this._avatarBattleBonusScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Says whether the buff panel will have rows. New replay mode checks the recorded lists. Live
	/// play counts no-consume-EP effects, deduplicated buffs without special skill info that are
	/// not life-lower-limit damage cuts, and the need for detail text.
	/// </summary>
	private bool NeedBuffSkillPanel( BattleCardBase card )
	{
		if (GameMgr.GetIns().IsNewReplayBattle)
		{
			return card.ReplayNoConsumeEpBuffInfoNameList.Count > 0 || card.ReplayBuffInfoList.Count() > 0 || card.ReplayBuffInfoLabelList.Count > 0;
		}

		var isEnableNoConsumeEpBuff = IsNeedNoConsumeEp(card) && card.SelfBattlePlayer.InPlayCards.Where( c => c.SkillApplyInformation.NotConsumeEpModifierInfoList.Any( b => b.TargetCard == null && b.CheckNotConsumedCard( card ) ) ).Count() > 0;

		//キーワードバフは表示しない
		var isEnableBuff = this.GetDistinctBuffList( card.BuffInfoList ).Where( b => b.SpecialSkillInfo == null && !BuffDetailInfoUI.IsNotShowDamageCutLifeLowerLimitBuffDetail( b.SkillFrom ) ).Count() > 0;
		var isShowBuffDetailText = BuffDetailInfoUI.NeedBuffDetailText( card );
		return isEnableNoConsumeEpBuff || isEnableBuff || isShowBuffDetailText;
	}

	private IEnumerator RepositionBuffContent()
	{
		//なぜかNextFrameにしないとリセットしてもコンテンツが正しい位置まで巻き戻ってくれない
		yield return null;
		this._buffScrollView.ResetPosition();
		this._buffScrollView.UpdateScrollbars();
	}

	/// <summary>
	/// Id 0 falls back to a system text; any other id uses the card name from master data.
	/// </summary>
	private string GetBuffFromName( int baseCardID )
	{
		if( baseCardID == 0 )
		{
			return Data.SystemText.Get( "BattleLog_0097" );
		}
		return CardMaster.GetInstanceForBattle().GetCardParameterFromId( baseCardID ).CardName;
	}

	/// <summary>
	/// Every listed event routes to OnDestroyCard; class cards also subscribe to retire.
	/// RemoveCardEvent mirrors this list exactly, so the two must be changed together.
	/// </summary>
	private void AddCardEvent( BattleCardBase card )
	{
		if( card != null )
		{
			card.OnDestroy += this.OnDestroyCard;
			card.OnBanish += this.OnDestroyCard;
			card.OnReturnCard += this.OnDestroyCard;
			card.OnMetamorphose += this.OnDestroyCard;
			card.OnGetOn += this.OnDestroyCard;
			if( card.IsClass )
			{
				( (ClassBattleCardBase) card ).OnRetire += this.OnDestroyCard;
			}
		}
	}

	private void RemoveCardEvent( BattleCardBase card )
	{
		if( card != null )
		{
			card.OnDestroy -= this.OnDestroyCard;
			card.OnBanish -= this.OnDestroyCard;
			card.OnReturnCard -= this.OnDestroyCard;
			card.OnMetamorphose -= this.OnDestroyCard;
			card.OnGetOn -= this.OnDestroyCard;
			if( card.IsClass )
			{
				( (ClassBattleCardBase) card ).OnRetire -= this.OnDestroyCard;
			}
		}
	}

	/// <summary>
	/// The handlers are shared, so the card is compared with the one shown. A match returns a vfx
	/// that hides the panel in queue order; any other card gets the null vfx.
	/// </summary>
	private VfxBase OnDestroyCard( BattleCardBase card, SkillProcessor skill )
	{
		if( this._card == card )
		{
			return InstantVfx.Create( this.Hide );
		}

		return NullVfx.GetInstance();
	}

	/// <summary>
	/// Both key sub panel methods only play the button sound; the page argument is not read.
	/// </summary>
	public void ShowKeySubPanel( int page )
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_COMMON_BUTTON, false );
	}

	public void HideKeySubPanel()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_COMMON_BUTTON, false );
	}

	/// <summary>
	/// Mirrors ShowList: the first flag belongs to this panel and the rest go down the _nextPanel
	/// chain. An empty list leaves _hasKeyword unchanged.
	/// </summary>
	public void SetKeyBtnActive( List<bool> hasKeyword )
	{
		if( hasKeyword.Count == 0 )
		{
			return;
		}

		this._hasKeyword = hasKeyword[0];

		if( hasKeyword.Count > 1 )
		{
			if( this._nextPanel )
			{
				var subKeywordList = new List<bool>(
					hasKeyword.GetRange( 1, hasKeyword.Count - 1 )
				);
				this._nextPanel.SetKeyBtnActive( subKeywordList );
			}
		}
	}

	/// <summary>
	/// Loads a card's header art into the given texture. The file name is the resource card id. A
	/// name of ten or more characters is used as is; otherwise unit-style art gets a suffix of "1"
	/// for evolved or "0" for normal, and other art gets "0". Example: resource id 123 gives "1231"
	/// for evolved unit art. If the bundle is already loaded, the texture is set at once; otherwise
	/// the load is queued.
	/// </summary>
	public static void LoadCardHeaderTexture( int cardId, bool isUnit, UITexture headerUITexture, bool isEvolution = false, bool isBattleLogHeader = false, Action<Texture> cbOnLoaded = null, List<NewReplayBattleMgr.BattleLogTextureInfo> battleLogTextureInfo = null )
	{
		var cardMaster = CardMaster.GetInstanceForBattle();
		var cardParameter = cardMaster.GetCardParameterFromId( cardId );

		var resMgr = Toolbox.ResourcesManager;
		string renderTextureFileName = cardParameter.ResourceCardId.ToString();

		ResourcesManager.AssetLoadPathType resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
		ResourcesManager.AssetLoadPathType materialResourceType = ResourcesManager.AssetLoadPathType.UnitCardMaterial;
		if( renderTextureFileName.Length > 9 )
		{
			resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
			materialResourceType = ResourcesManager.AssetLoadPathType.UnitCardMaterial;
		}
		// mutationを主人公の外装として正しいものとして用いるためcardMaster.GetCardParameterFromId().CharTypeで比較
		else if( isUnit || ( ( CardMaster.IsMutationCardCheck( cardMaster.GetCardParameterFromId( cardId ).BaseCardId ) ||
		                       CardMaster.IsChoiceBraveCardCheck( cardId ) ) &&
		                     cardMaster.GetCardParameterFromId( cardParameter.ResourceCardId ).CharType == CardBasePrm.CharaType.NORMAL ) )
		{
			resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;
			renderTextureFileName = isEvolution ? renderTextureFileName + "1" : renderTextureFileName + "0";
			materialResourceType = ResourcesManager.AssetLoadPathType.UnitCardMaterial;
		}
		else
		{
			resourceType = ResourcesManager.AssetLoadPathType.OtherHeader;
			renderTextureFileName += "0";
			materialResourceType = ResourcesManager.AssetLoadPathType.SpellCardMaterial;
		}
		
		string cardAssetPath = resMgr.GetAssetTypePath( cardParameter.ResourceCardId.ToString(), materialResourceType, false );
		string logHeaderAssetPath = resMgr.GetAssetTypePath( renderTextureFileName, resourceType, true );
		if( resMgr.IsLoadedAssetBundleAndObjectArrayExist( cardAssetPath ) )
		{
			var texture = resMgr.LoadObject<Texture>( logHeaderAssetPath, true, false );
			headerUITexture.mainTexture = texture;
			cbOnLoaded.Call( texture );
		}
		else
		{
            // A regular (non battle log) request for a path that is still loading stops the
            // running coroutine and drops its entry. The callbacks queued on that entry are
            // carried over to the fresh coroutine started below, ahead of this request's callback.
            List<Action> stoppedActions = null;
            if (!isBattleLogHeader && loadHeaderCoroutine.ContainsKey(cardAssetPath))
            {
                var coroutine = loadHeaderCoroutine[cardAssetPath]._coroutine;
                BattleCoroutine.GetInstance().StopCoroutine(coroutine);
                stoppedActions = loadHeaderCoroutine[cardAssetPath]._actions;
                loadHeaderCoroutine.Remove(cardAssetPath);
            }

            Action addAction = () =>
            {
                var texture = resMgr.LoadObject<Texture>(logHeaderAssetPath, true, false);
                headerUITexture.mainTexture = texture;
                cbOnLoaded.Call(texture);
            };

            // An entry can still exist here only for battle-log header requests, because other
            // requests removed it above; they join the running load. A battleLogTextureInfo list
            // defers the load to its owner instead of starting one.
            if (loadHeaderCoroutine.ContainsKey(cardAssetPath))
            {
                loadHeaderCoroutine[cardAssetPath]._actions.Add(addAction);
            }
            else if (battleLogTextureInfo != null)
            {
                battleLogTextureInfo.Add(new NewReplayBattleMgr.BattleLogTextureInfo(cardAssetPath, logHeaderAssetPath, headerUITexture, cbOnLoaded));
            }
            else
            {
                // Callbacks carried over from a stopped load run before this request's callback,
                // in their original order.
                var coroutineActions = new CoroutineActions(addAction);
                if (stoppedActions != null)
                {
                    coroutineActions._actions.InsertRange(0, stoppedActions);
                }
                coroutineActions._coroutine = BattleCoroutine.GetInstance().StartCoroutine(
                    resMgr.LoadAssetAsync(cardAssetPath, () =>
                    {
                        foreach (var a in coroutineActions._actions)
                        {
                            a.Invoke();
                        }
                        // Removed after every queued callback has run, so a later request for the
                        // same path starts a new load.
                        loadHeaderCoroutine.Remove(cardAssetPath);
                    }
                ));
                Toolbox.ResourcesManager.BattleListAssetPathList.Add(cardAssetPath);
                loadHeaderCoroutine.Add(cardAssetPath, coroutineActions);
            }
		}
	}

	/// <summary>
	/// Starts a load every call, with no sharing of pending loads. The skin id is padded to two
	/// digits: 7 gives "log_class_07" and 12 gives "log_class_12". "_evolve" is appended for an
	/// evolved skin.
	/// </summary>
	public static void LoadClassHeaderTexture( int cardId, UITexture headerUITexture, Action<Texture> cbOnLoaded = null, bool isEvolve = false )
	{
		var resMgr = Toolbox.ResourcesManager;
		var resourceType = ResourcesManager.AssetLoadPathType.UnitHeader;

		resourceType = ResourcesManager.AssetLoadPathType.ClassCharaHeader;

		var skinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId( cardId ).skin_id;
		var cardNameBgPath = skinId < 10 ? "log_class_0" + skinId : "log_class_" + skinId;
		if( isEvolve )
		{
			cardNameBgPath += "_evolve";
		}

		var cardAssetName = resMgr.GetAssetTypePath( cardNameBgPath, resourceType, false );
		BattleCoroutine.GetInstance().StartCoroutine( resMgr.LoadAssetAsync( cardAssetName, () =>
		{
			var texture = resMgr.LoadObject<Texture>( resMgr.GetAssetTypePath( cardNameBgPath, resourceType, true ), true, false );
			headerUITexture.mainTexture = texture;
			cbOnLoaded.Call( texture );

			Toolbox.ResourcesManager.BattleListAssetPathList.Add( cardAssetName );
		} ) );
	}

	/// <summary>
	/// Places the panel on the right or left. On the right, the relative x offset is interpolated
	/// by scale: slope = (-0.44 + 0.222) / 0.6 ≈ -0.363 and intercept ≈ -0.077, so scale 1 gives
	/// -0.44 and scale 0.4 gives -0.222. Returns without change when AnchorL has no UIAnchor.
	/// </summary>
	public void SetScreenPosition( bool right )
	{
		var anchorL = this.transform.Find( "AnchorL" ).GetComponent<UIAnchor>();
		if( !anchorL )
		{
			return;
		}

		if( right )
		{
			float slope = ( RIGHT_REL_OFFSET - RIGHT_REL_OFFSET_MIN ) / ( 1f - MIN_SCALE );
			float offset = RIGHT_REL_OFFSET_MIN - slope * MIN_SCALE;
			anchorL.relativeOffset.x = slope * this.transform.localScale.x + offset;
		}
		else
		{
			anchorL.relativeOffset.x = 0f;
		}
		anchorL.side = right ? UIAnchor.Side.TopRight : UIAnchor.Side.TopLeft;
		anchorL.enabled = true;
	}

	/// <summary>
	/// Turns this panel into a child. The UIAnchor on AnchorL is destroyed and replaced by a 1×1
	/// widget whose top is anchored to the parent's lowest visible widget, so the panel hangs just
	/// below the parent.
	/// </summary>
	private void SetParent( DetailPanelControl parent )
	{
		this._parentPanel = parent;
		var anchorObject = this.transform.Find( "AnchorL" ).gameObject;
		var anchor = anchorObject.GetComponent<UIAnchor>();
		if( anchor )
		{
			Destroy( anchor );
		}

		var widget = NGUITools.AddMissingComponent<UIWidget>( anchorObject );
		widget.height = 1;
		widget.width = 1;
		var parentBottomWidget = this._parentPanel.GetLastBottomWidget();
		widget.topAnchor.target = parentBottomWidget.transform;
		widget.topAnchor.absolute = 1;
	}

	/// <summary>
	/// Priority order: the buff background, then the non-follower background, then the evolve
	/// background, and finally the follower background.
	/// </summary>
	private UIWidget GetLastBottomWidget()
	{
		if( this._buffPanelSprite.gameObject.activeInHierarchy )
		{
			return this._buffPanelSprite;
		}
		if( this._nonFollowerPanel._bg.gameObject.activeInHierarchy )
		{
			return this._nonFollowerPanel._bg;
		}
		if( this._followerEvoPanel._bg.gameObject.activeInHierarchy )
		{
			return this._followerEvoPanel._bg;
		}
		return this._followerPanel._bg;
	}

	/// <summary>
	/// For a child panel, re-anchors the AnchorL widget under the parent's current lowest visible
	/// widget, zeroes the offsets and copies the parent's AnchorL x, so the chain stays aligned
	/// after a layout change.
	/// </summary>
	private void UpdateParentAnchor()
	{
		if( !this._parentPanel )
		{
			return;
		}

		var anchorObject = this.transform.Find( "AnchorL" ).gameObject;
		var widget = NGUITools.AddMissingComponent<UIWidget>( anchorObject );
		var parentBottomWidget = this._parentPanel.GetLastBottomWidget();
		if( (UnityEngine.Object)parentBottomWidget != (UnityEngine.Object)widget.topAnchor.target )
		{
			widget.height = 1;
			widget.width = 1;
			widget.topAnchor.target = parentBottomWidget.transform;
			widget.ResetAndUpdateAnchors();
			widget.topAnchor.absolute = 0;
			widget.topAnchor.relative = 0f;
			var pos = anchorObject.transform.localPosition;
			pos.x = this._parentPanel.transform.Find( "AnchorL" ).localPosition.x;
			anchorObject.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Percent becomes a uniform scale: 80 gives 0.8. The top pixel offset is interpolated by
	/// scale: slope ≈ 106.67 and intercept ≈ -72.67, so 0.8 gives about 12.67 and 1 gives 34. The
	/// right offset is recomputed only while anchored right, and the size cascades down the chain.
	/// </summary>
	public void SetSize( float percent )
	{
		float scale = percent / 100f;
		this.transform.localScale = new Vector3( scale, scale, scale );

		var anchorL = this.transform.Find( "AnchorL" ).GetComponent<UIAnchor>();
		if( anchorL )
		{
			if( anchorL.side == UIAnchor.Side.TopRight )
			{
				float slope = ( RIGHT_REL_OFFSET - RIGHT_REL_OFFSET_MIN ) / ( 1f - MIN_SCALE );
				float offset = RIGHT_REL_OFFSET_MIN - slope * MIN_SCALE;
				anchorL.relativeOffset.x = slope * this.transform.localScale.x + offset;
			}
			anchorL.relativeOffset.y = 0f;

			float topSlope = ( TOP_PIXEL_OFFSET - TOP_PIXEL_OFFSET_MIN ) / ( 1f - MIN_SCALE );
			float topOffset = TOP_PIXEL_OFFSET_MIN - topSlope * MIN_SCALE;
			anchorL.pixelOffset.y = topSlope * scale + topOffset;
			anchorL.enabled = true;
		}

		if( this._nextPanel )
		{
			this._nextPanel.SetSize( percent );
		}
	}

}
