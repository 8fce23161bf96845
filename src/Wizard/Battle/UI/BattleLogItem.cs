/*
 * Renders one row of the battle log as an NGUI component. A row has a frame sprite chosen by card
 * type and side, a cached card texture, a description label, optional left and right icons, and a
 * right-hand value label. Setup must run first: it stores the card, players, managers and texture
 * option, and hides the row. One Set... method then fills the row for its log type, and most of
 * these also hand a RecordBattleLogParameter to the operate manager so the replay system can
 * rebuild the row. The ...InReplay methods rebuild rows from recorded values, and the
 * Add.../Change... methods edit a filled row and broadcast the change as an update. Clicking a row
 * registers it with BattleLogManager as the selected item, unselects the previous one and opens
 * the matching detail panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.Replay;

namespace Wizard.Battle.UI
{
	public partial class BattleLogItem : MonoBehaviour
	{
		/// <summary>
		/// Sprite names for the left and right icons; the Set methods pick one by log type, and
		/// IsSameLog compares rows partly by these names.
		/// </summary>
		public const string BATTLE_LOG_ICON_PLAY = "battle_log_icon_play";
		public const string BATTLE_LOG_ICON_ENHANCE = "battle_log_icon_enhance";
		public const string BATTLE_LOG_ICON_ACCELERATE = "battle_log_icon_accelerate";
		public const string BATTLE_LOG_ICON_FIGHT = "battle_log_icon_fight";
		public const string BATTLE_LOG_ICON_DESTROY = "battle_log_icon_destroy";
		public const string BATTLE_LOG_ICON_NECROMANCE = "battle_log_icon_necromance";
		public const string BATTLE_LOG_ICON_DRAW = "battle_log_icon_draw";
		public const string BATTLE_LOG_ICON_OVERDRAW = "battle_log_icon_overdraw";
		public const string BATTLE_LOG_ICON_SUMMON = "battle_log_icon_summon";
		public const string BATTLE_LOG_ICON_BUFF = "battle_log_icon_buff";
		public const string BATTLE_LOG_ICON_DEBUFF = "battle_log_icon_debuff";
		public const string BATTLE_LOG_ICON_BANISH = "battle_log_icon_banish";

		/// <summary>
		/// Horizontal offsets GetPosX chooses between by log type: left for the types it lists,
		/// centre for the two card-list types, right for everything else.
		/// </summary>
		private const float FRAME_POS_X_LEFT = -30f;
		private const float FRAME_POS_X_RIGHT = 30f;
		private const float FRAME_POS_X_CENTER = 0f;
		/// <summary>
		/// Vertical shift applied to the description when SetTurn removes the frame.
		/// DESC_LABEL_CENTER_POSITION_X is the x position the turn text is then pinned to.
		/// </summary>
		private const float NO_FRAME_TEXT_OFFSET = -8f;
		private const float DESC_LABEL_CENTER_POSITION_X = 42f;

		/// <summary>
		/// Frame sprite names indexed by FrameType (Unit, Field, Spell, Class), so each array must
		/// keep four entries in that order. The self or opponent set is chosen by IsPlayer; the _on
		/// set is used only for the selection cursor after a click.
		/// </summary>
		private static readonly string[] FRAMESPRITE_SELF = new string[] { "battle_log_chara_player", "battle_log_feeld_player", "battle_log_spell_player", "battle_log_user_player" };
		private static readonly string[] FRAMESPRITE_OPPONENT = new string[] { "battle_log_chara_enemy", "battle_log_feeld_enemy", "battle_log_spell_enemy", "battle_log_user_enemy" };
		private static readonly string[] FRAMESPRITE_SELECT = new string[] { "battle_log_chara_player_on", "battle_log_feeld_player_on", "battle_log_spell_player_on", "battle_log_user_player_on" };

		/// <summary>
		/// Description colours indexed by DescStyle: Normal, TurnSelf, TurnOpponent.
		/// </summary>
		private static readonly Color[] DESC_COL = new Color[]
		{
			new Color(1f, 0.99215686f, 0.92156863f),
			new Color(0.6627451f, 0.88235295f, 0.95686275f),
			new Color(0.9019608f, 0.49019608f, 0.5176471f),
		};
		/// <summary>
		/// Pairs with DESC_COL entry for entry: normal rows are left-pivoted and turn headers
		/// centred. Both arrays are indexed with the same style value, so they must stay the same
		/// length as DescStyle.Max.
		/// </summary>
		private static readonly UIWidget.Pivot[] DESC_PIVOT = new UIWidget.Pivot[] { UIWidget.Pivot.Left, UIWidget.Pivot.Center, UIWidget.Pivot.Center };

		/// <summary>
		/// Effect colours for the right label: damage rows use DAMAGE_LABEL_COLOR and heal rows
		/// HEAL_LABEL_COLOR.
		/// </summary>
		public static readonly Color DAMAGE_LABEL_COLOR = new Color(0.5137255f, 0.11764706f, 0f);
		public static readonly Color HEAL_LABEL_COLOR = new Color(0.3647059f, 0.5568628f, 0.43137255f);
		/// <summary>
		/// Tint applied to the card texture by SetCardTextureColorToGrey.
		/// </summary>
		private static readonly Color32 CARD_COLOR_GREY = new Color32(160, 160, 160, 255);
		public static readonly float LOG_ITEM_HEIGHT = 47f;

		/// <summary>
		/// Selects which art the texture cache loads for the card. Null means no override;
		/// CallOnCreateBattleLog then records ForceEvolution or ForceNormal from the card's
		/// IsEvolution state at the time of recording.
		/// </summary>
		public enum CardTextureOption
		{
			Null = 0,
			ForceNormal = 1,
			ForceEvolution = 2,
			DestroyedFollower = 3,
		}

		/// <summary>
		/// Max is only a bound: _SetupDescStyle and _SetupDescColor ignore any value at or above
		/// it.
		/// </summary>
		private enum DescStyle
		{
			Normal = 0,
			TurnSelf = 1,
			TurnOpponent = 2,
			Max = 3,
		}

		/// <summary>
		/// Index into the FRAMESPRITE arrays; _GetFrameSpriteName maps card types onto these four
		/// values.
		/// </summary>
		private enum FrameType
		{
			Unit = 0,
			Field = 1,
			Spell = 2,
			Class = 3,
		}

		/// <summary>
		/// Text producer passed to _SetInner so each Set method supplies its own description
		/// builder. It is invoked once, when the row is filled.
		/// </summary>
		private delegate string FuncDescText();

		[SerializeField]
		private UISprite _frame;
		[SerializeField]
		private UIButton _frameButton;
		[SerializeField]
		private UISprite _selectCursor;
		[SerializeField]
		private TweenAlpha _selectTween;
		[SerializeField]
		private UISprite _separator;
		[SerializeField]
		private UITexture _cardTexture;
		[SerializeField]
		private UILabel _desc;
		[SerializeField]
		private UILabel _num;
		[SerializeField]
		private Transform _locator;
		[SerializeField]
		private UILabel _rightText;
		[SerializeField]
		private UISprite _leftIcon;
		[SerializeField]
		private UISprite _rightIcon;
		[SerializeField]
		private Transform _fightIcon;
		[SerializeField]
		private GameObject _dammyFrame;
		/// <summary>
		/// Set in the inspector. Buff rows show the card name at setup, track selection in
		/// BattleLogManager._clickSubLogItem instead of _clickLogItem, and open the buff sub-detail
		/// panel on click.
		/// </summary>
		[SerializeField]
		private bool isBuff;

		private BattlePlayer _battlePlayer;
		private BattleManagerBase _battleMgr;
		private BattleLogManager _battleLogMgr;
		/// <summary>
		/// Card the row describes. Damage and heal rows replace a class card with its owner's
		/// current Class card, and ReplaceDeckSummonLogCard can swap it after setup.
		/// </summary>
		private BattleCardBase _card;
		/// <summary>
		/// Optional card shown in the buff detail panel instead of _card; see GetDetailCard.
		/// </summary>
		private BattleCardBase _detailCard;
		/// <summary>
		/// -1 means no card id. Otherwise it is part of the texture cache key and can supply the
		/// displayed name for evolution buff rows.
		/// </summary>
		private int _buffMomentCardId;
		/// <summary>
		/// Setup resets it to Null and every Set method assigns it. It drives GetPosX, the detail
		/// panel chosen on click, and what is recorded and broadcast.
		/// </summary>
		private LogType _logType;
		/// <summary>
		/// Taken from Setup; SetOpenCard forces it to true after the row is built.
		/// </summary>
		private bool _isOwner;
		private SkillBase _logSkill;
		private CardTextureOption _textureOption;
		/// <summary>
		/// Captured from BuffInfo.IsCopied during Setup. SetBuff does not refresh it.
		/// </summary>
		private bool _isCopiedBuff;

		public BuffInfo Buff;

		/// <summary>
		/// Stored by SetupOnReplay so replay seeking can jump to the turn this row belongs to.
		/// </summary>
		public int Turn { get; private set; }
		public bool IsPlayerSideTurn { get; private set; }

		/// <summary>
		/// Buff is what gets passed to ShowDetailPanel when a buff row is clicked.
		/// </summary>
		public void SetBuff(BuffInfo buff)
		{
			this.Buff = buff;
		}

		public bool IsCopiedBuff()
		{
			return _isCopiedBuff;
		}

		public string DivergenceId { get; private set; }

		public BossRushSpecialSkill BossRushSpecialSkill { get; private set; }

		/// <summary>
		/// テクスチャキャッシュを削除
		/// </summary>
		public static void ClearHeaderTextureCache()
		{
			// The texture cache is static and shared by every row, so clearing it affects all log
			// items.
			BattleLogTextureCache.Clear();
		}

		/// <summary>
		/// キャッシュしているテクスチャの数を取得
		/// </summary>
		public static int GetHeaderTextureCacheNum()
		{
			return BattleLogTextureCache.GetCachedTextureNum();
		}

		public CardTextureOption GetTextureOption()
		{
			return _textureOption;
		}

		private void Start()
		{
		}// Start()

		/// <summary>
		/// 自分の場面のログか
		/// </summary>
		/// <returns></returns>
		public bool IsOwner()
		{
			return _isOwner;
		}

		public BattleCardBase GetCard()
		{
			return _card;
		}

		/// <summary>
		/// Falls back to _card when no separate detail card was given at Setup.
		/// </summary>
		public BattleCardBase GetDetailCard()
		{
			if (_detailCard != null)
			{
				return _detailCard;
			}

			return GetCard();
		}

		public int GetBuffMomentCardId()
		{
			return _buffMomentCardId;
		}

		public SkillBase GetLogSkill()
		{
			return _logSkill;
		}

		public void SetLogSkill(SkillBase skill)
		{
			_logSkill = skill;
		}

		public void SetDivergenceId(string divergenceId)
		{
			DivergenceId = divergenceId;
		}

		public Transform GetLocator()
		{
			return this._locator;
		}

		public LogType GetLogType()
		{
			return _logType;
		}

		public bool IsPlayer { get; set; } = false;

		/// <summary>
		/// Returns one of the three FRAME_POS_X constants. For example, Heal and Attack rows go
		/// left, BattleLogCardList goes to the centre, and DamageSkill or Summon rows, which are
		/// not listed, go right. A row whose _logType is still Null after Setup is also placed
		/// right.
		/// </summary>
		public float GetPosX()
		{
			switch (this._logType)
			{
			case LogType.Turn:
			case LogType.Cost:
			case LogType.MulliganChanged:
			case LogType.Heal:
			case LogType.PlayChoice:
			case LogType.Attack:
			case LogType.Play:
			case LogType.WhenPlay:
			case LogType.WhenDestroy:
			case LogType.WhenLeave:
			case LogType.WhenAttackSelfAndOtherAfter:
			case LogType.OtherEffect:
			case LogType.Enhance:
			case LogType.Accelerate:
			case LogType.Crystallize:
			case LogType.OverDrawOnTurnStartDraw:
			case LogType.Evolution:
			case LogType.AwakeByTurnStart:
			case LogType.BerserkByWar:
			case LogType.Fusion:
			case LogType.Geton:
				return FRAME_POS_X_LEFT;
			case LogType.BattleLogCardList:
			case LogType.FusionIngredientList:
				return FRAME_POS_X_CENTER;
			}

			return FRAME_POS_X_RIGHT;
		}

		/// <summary>
		/// サイドのオブジェクト
		/// </summary>
		/// <returns></returns>
		public GameObject GetSeparator()
		{
			// The separator is the stripe that turn and cost rows show and every other Set method
			// hides.
			return this._separator.gameObject;
		}

		/// <summary>
		/// テクスチャIDを取得（テクスチャID、デフォルトor進化）
		/// </summary>
		/// <returns></returns>
		private int GetTextureId()
		{
			//テクスチャIDを抽出
			string textureName = _cardTexture.mainTexture.name.Replace("log_", string.Empty);
			int textureId;
			// Strips "log_" from the texture name, drops the final character and parses the rest:
			// a texture named "log_1000" parses "100". A failed parse leaves textureId at 0. It
			// reads _cardTexture.mainTexture, which _SetupCardTexture fills only for a non-null
			// card.
			int.TryParse(textureName.Substring(0, textureName.Length - 1), out textureId);

			return textureId;
		}

		// 表示データ指定
		public void Setup(BattleCardBase card
						, BattlePlayer battlePlayer
						, BattleManagerBase battleMgr
						, BattleLogManager battleLogMng
						, bool isOwner
						, CardTextureOption textureOption = CardTextureOption.Null
						, BattleCardBase detailCard = null
						, bool? isPlayer = null
						, BuffInfo buff = null
						, int buffMomentCardId = -1
						, BossRushSpecialSkill specialSkillInfo = null
						, List<NewReplayBattleMgr.BattleLogTextureInfo> battleLogTextureInfo = null
						, bool isBattleInfo = false)
		{
			//必要な情報を保持
			this._card = card;
			this._detailCard = detailCard;
			this._battlePlayer = battlePlayer;
			this._battleMgr = battleMgr;
			this._battleLogMgr = battleLogMng;
			this._isOwner = isOwner;

			// _logType stays Null until a Set method runs, so a row that has only been through
			// Setup is laid out by GetPosX's default.
			this._logType = LogType.Null;

			this._textureOption = textureOption;
			this.Buff = buff;
			// A null buff counts as not copied.
			this._isCopiedBuff = buff != null && buff.IsCopied;
			this._buffMomentCardId = buffMomentCardId;
			BossRushSpecialSkill = specialSkillInfo;

			// とりあえず非表示
			this.gameObject.SetActive(false);

			// Clearing first keeps a single OnClickLog handler when the same row object is set up
			// again.
			this._frameButton.onClick.Clear();
			this._frameButton.onClick.Add( new EventDelegate(this.OnClickLog) );

			//進化更新のカードの場合は、強制的にオーバーライドリージョンに入れる。
			if (card != null && card.IsClass && card.SelfBattlePlayer.IsSkinEvolved)
			{
				// Both the field and the local parameter are overwritten, so the texture lookup
				// below and any later recording use evolved art. This happens for class cards
				// whose owner's skin is evolved, and it needs card.SelfBattlePlayer to be set.
				this._textureOption = textureOption = CardTextureOption.ForceEvolution;
			}

			// フレーム
			this._SetupFrame( card, isPlayer, specialSkillInfo: specialSkillInfo );

			// カードテクスチャ
			_SetupCardTexture(card, textureOption, buffMomentCardId, battleLogTextureInfo);

			// デスクリプション
			_desc.text = isBuff ? BattleLogUtility.GetCardName(card) : string.Empty;

			//特殊スキル名連れば書き換え
			if (specialSkillInfo != null)
			{
				// A boss-rush special skill name replaces the card name. The buff-row rules below
				// can still override it.
				_desc.text = specialSkillInfo.Name;
			}

			//選択進化のカードの場合は、強制通常状態でビルド前名前を出す。
			if (isBuff && card.IsChoiceEvolutionCard && textureOption == CardTextureOption.ForceNormal)
			{
				// Choice-evolution buff cards shown with forced normal art display their name from
				// before the build update.
				_desc.text = card.UpdateBuildInfoBeforeCardName;
			}
			else if (isBuff
				&& card.BaseParameter.NormalCardId != buffMomentCardId && card.BaseParameter.FoilCardId != buffMomentCardId && buffMomentCardId != -1
				&& textureOption == CardTextureOption.ForceEvolution)
			{
				// Applies when a buff row shows evolved art and buffMomentCardId is neither the
				// card's normal nor foil id, so the name comes from the card master for that id.
				// Example: normal 100, foil 101 and buffMomentCardId 200 with ForceEvolution show
				// card 200's name; an id of 101 or -1 keeps the earlier text.
				_desc.text = CardMaster.GetInstanceForBattle().GetCardParameterFromId(buffMomentCardId).CardName; //渡されたカードID（変化先）の情報で上書き
			}

			// 数
			_num.text = string.Empty;

			// アトラス
			UIManager.GetInstance().AttachAtlas(this.gameObject, true);

			// ドラッグ処理
			if (detailCard == null && !isBattleInfo)
			{
				// Drag gestures on the frame are forwarded to the log window's handlers. This is
				// skipped for rows with a detail card and for battle-info rows.
				UIEventListener.Get(_frame.gameObject).onDragStart = _battleLogMgr._logWindow.LogOnDragStart;
				UIEventListener.Get(_frame.gameObject).onDrag      = _battleLogMgr._logWindow.LogOnDrag;
				UIEventListener.Get(_frame.gameObject).onDragEnd   = _battleLogMgr._logWindow.LogOnDragEnd;
			}
		}

		/// <summary>
		/// ターン情報を、リプレイ再生位置ジャンプの機能のために保持しておく
		/// </summary>
		public void SetupOnReplay(bool isPlayerSideTurn, int turn)
		{
			// Turn data only. Nothing visible changes here.
			IsPlayerSideTurn = isPlayerSideTurn;
			Turn = turn;
		}

		/// <summary>
		/// デッキから召喚リストのカードを入れ替える
		/// </summary>
		public void ReplaceDeckSummonLogCard(BattleCardBase deckSummonCard)
		{
			// A null card keeps the current one.
			if (deckSummonCard == null)
			{
				return;
			}

			_card = deckSummonCard;
		}

		/// <summary>
		/// デッキから召喚リストのカードを入れ替える
		/// </summary>
		public void ReplaceDeckSummonLogCard(List<BattleCardBase> deckSummonCards)
		{
			if (deckSummonCards == null || !deckSummonCards.Any())
			{
				return;
			}

			// Takes the first listed card that is still in the deck. If none is, the row keeps its
			// card.
			var replaceCard = deckSummonCards.FirstOrDefault(c => c.IsInDeck);
			if (replaceCard == null)
			{
				return;
			}

			_card = replaceCard;
		}

		/// <summary>
		/// カードテクスチャ設定
		/// </summary>
		public void _SetupCardTexture(BattleCardBase card, CardTextureOption textureOption, int buffMomentCardId, List<NewReplayBattleMgr.BattleLogTextureInfo> battleLogTextureInfo)
		{
			// Rows without a card get no texture. The texture keeps whatever it showed before.
			if (card == null)
			{
				return;
			}

			// すでにキャッシュされていればそれを使用
			_cardTexture.mainTexture = BattleLogTextureCache.GetCachedTexture(card, textureOption, buffMomentCardId);

			// なければキャッシュする
			if (_cardTexture.mainTexture == null)
			{
				// On a cache miss, the cache receives the UITexture itself together with the
				// replay texture info, keyed by card, option and buffMomentCardId.
				BattleLogTextureCache.CacheTexture(card, textureOption, _cardTexture, buffMomentCardId, battleLogTextureInfo);
			}
		}

		/// <summary>
		/// フレーム設定
		/// </summary>
		private void _SetupFrame(BattleCardBase card, bool? isPlayer = null, bool isOpponentAllHandSpellCostChange = false, BossRushSpecialSkill specialSkillInfo = null)
		{
			// The cost-change override path applies the Unit sprite from the self set and does not
			// touch IsPlayer.
			if (isOpponentAllHandSpellCostChange)
			{
				_frame.spriteName = _GetFrameSpriteName(card, FRAMESPRITE_SELF, isOpponentAllHandSpellCostChange);
				return;
			}

			if (card == null)
			{
				return;
			}

			// An explicit isPlayer wins over card.IsPlayer. The result is stored in IsPlayer,
			// which the update broadcasts later send.
			IsPlayer = isPlayer != null ? (bool)isPlayer : card.IsPlayer;
			_frame.spriteName = _GetFrameSpriteName(card, IsPlayer ? FRAMESPRITE_SELF : FRAMESPRITE_OPPONENT, false, specialSkillInfo);
		}

		/// <summary>
		/// フレームのセレクトBG設定
		/// </summary>
		private void _SetupFrameSelect(BattleCardBase card)
		{
			if (card == null)
			{
				return;
			}

			// The cursor always uses the player _on set; only the card type picks the sprite.
			_selectCursor.spriteName = _GetFrameSpriteName(card, FRAMESPRITE_SELECT);
		}

		/// <summary>
		/// フレームのスプライト名を取得
		/// </summary>
		private string _GetFrameSpriteName(BattleCardBase card, string[] spriteNameList, bool isOpponentAllHandSpellCostChange = false, BossRushSpecialSkill specialSkillInfo = null)
		{
			// Precedence is: cost-change flag first, then special skill (Spell frame), then card
			// type. Example: a CHANT_FIELD card gets index 1 (Field), and an unlisted type falls
			// back to Unit. Reaching the switch needs a non-null card.
			if (isOpponentAllHandSpellCostChange)
			{
				return spriteNameList[(int)FrameType.Unit];
			}

			if (specialSkillInfo != null)
			{
				return spriteNameList[(int)FrameType.Spell];
			}

			switch (card.BaseParameter.CharType)
			{
				case CardBasePrm.CharaType.NORMAL:
				case CardBasePrm.CharaType.EVOLUTION:
					return spriteNameList[(int)FrameType.Unit];

				case CardBasePrm.CharaType.FIELD:
				case CardBasePrm.CharaType.CHANT_FIELD:
					return spriteNameList[(int)FrameType.Field];

				case CardBasePrm.CharaType.SPELL:
					return spriteNameList[(int)FrameType.Spell];

				case CardBasePrm.CharaType.CLASS:
					return spriteNameList[(int)FrameType.Class];

				default:
					return spriteNameList[(int)FrameType.Unit];
			}
		}

		/// <summary>
		/// 説明文表示スタイル
		/// </summary>
		private void _SetupDescStyle(DescStyle style)
		{
			// An out-of-range style leaves the label unchanged instead of indexing past DESC_COL
			// or DESC_PIVOT.
			if (style < 0 || style >= DescStyle.Max)
			{
				return;
			}

			_desc.color = DESC_COL[(int)style];
			_desc.pivot = DESC_PIVOT[(int)style];
		}

		/// <summary>
		/// 説明文表示スタイル
		/// </summary>
		private void _SetupDescColor(DescStyle style)
		{
			if (style < 0 || style >= DescStyle.Max)
			{
				return;
			}

			// Colour only, with the pivot kept. SetCost uses this so cost text keeps its alignment
			// while taking the side's colour.
			_desc.color = DESC_COL[(int)style];
		}

		//////////////////
		// Set関数

		// ターン情報
		public void SetTurn(bool isSelfTurn, int turn = -1)
		{
			// Turn rows have no frame or texture. They show only the stripe and centred turn text
			// in the colour of the side whose turn it is.
			_logType = LogType.Turn;

			this.IsPlayer = isSelfTurn;

			// フレームを無しに
			_frame.spriteName = string.Empty;

			// ストライプ表示
			_separator.gameObject.SetActive(true);

			// カードテクスチャを無しに
			_cardTexture.gameObject.SetActive(false);

			// 説明文
			_desc.text = BattleLogUtility.BuildTextTurn(isSelfTurn, turn);
			// The offset is added to the current position, so every call lowers the label another
			// 8 units. The x position is then pinned to 42 regardless of where it was.
			_desc.transform.localPosition += new Vector3(0f, NO_FRAME_TEXT_OFFSET, 0f);
			_SetupDescStyle(isSelfTurn ? DescStyle.TurnSelf : DescStyle.TurnOpponent);

			// 中央にもってくる
			var pos = _desc.transform.localPosition;
			pos.x = DESC_LABEL_CENTER_POSITION_X;
			_desc.transform.localPosition = pos;
		}

		// コスト表示
		public void SetCost(int cost, bool isPlayer)
		{
			// Unlike SetTurn, this leaves the frame, texture and label position untouched and does
			// not record anything for replay.
			_logType = LogType.Cost;

			// ストライプ表示
			_separator.gameObject.SetActive(true);

			// 説明文
			_desc.text = BattleLogUtility.BuildTextCost(cost);
			_SetupDescColor(isPlayer ? DescStyle.TurnSelf : DescStyle.TurnOpponent);
		}

		// カードテクスチャ以外
		private void _SetInner(LogType logType, FuncDescText funcText, string rightValueText = "", int mulliganCount = -1)
		{
			// Shared builder for simple rows. It sets the type, writes wrapped text in Normal
			// style, hides the stripe, picks a left icon, optionally shows right text, and then
			// records the row.
			_logType = logType;

			// 説明文
			_desc.text = Global.GetConvertWrapText(_desc, funcText() );
			// Wrapping is computed against this label's own size by Global.GetConvertWrapText.
			_SetupDescStyle(DescStyle.Normal);

			// ストライプを消す
			_separator.gameObject.SetActive(false);

			// アイコン
			switch( logType )
			{
				// Enhance and Accelerate leave the left icon as it is, so a caller sets it
				// beforehand (SetInnerInReplay does this for Enhance) or afterwards with
				// UpdateLogType. Crystallize reuses the accelerate icon.
				case LogType.Play:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_PLAY;
					break;
				case LogType.DrawCard:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_DRAW;
					break;
				case LogType.OverDraw:
				case LogType.OverDrawOnTurnStartDraw:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_OVERDRAW;
					break;
				case LogType.Crystallize:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_ACCELERATE;
					break;
				case LogType.Enhance:
					break;
				case LogType.Accelerate:
					break;
			}

			// An empty right text leaves the right label in whatever state it already had.
			if( rightValueText != string.Empty )
			{
				_rightText.gameObject.SetActive(true);
				_rightText.text = rightValueText;
			}

			// mulliganCount is passed through only for recording; -1 means it is not a mulligan
			// row.
			this.CallOnCreateBattleLog( rightValueText, NewReplayBattleMgr.BattleLogItemType.Inner, mulliganCount:mulliganCount );
		}

		/// <summary>
		/// スキルに付随する役職別のログを追加
		/// </summary>
		private void _SetInnerOnSkillTiming(LogType logType, SkillBase skill)
		{
			// The visible part comes from the non-recording SetInnerOnSkillTiming. This wrapper
			// adds the necromance check and records the row once.
			SetInnerOnSkillTiming(logType);

			var evil = false;
			if (skill != null)
			{
				// 墓地スキルのアイコン
				if (skill.PreprocessList.Any(s => s is SkillPreprocessNecromance))
				{
					_rightIcon.gameObject.SetActive(true);
					_rightIcon.spriteName = BATTLE_LOG_ICON_NECROMANCE;
					evil = true;
				}
			}

			this.CallOnCreateBattleLog(string.Empty, NewReplayBattleMgr.BattleLogItemType.SkillTiming, isNecromance:evil);
		}
		private void SetInnerOnSkillTiming(LogType logType)
		{
			// Builds the skill-timing row without recording it. SetInnerOnSkillTimingInReplay
			// relies on this so replayed rows are not recorded again.
			_logType = logType;

			// 説明文
			FuncDescText funcText = () => BattleLogUtility.BuildTextTimingCallSkill(_card);
			_desc.text = Global.GetConvertWrapText(_desc, funcText() );
			_SetupDescStyle(DescStyle.Normal);

			// ストライプを消す
			_separator.gameObject.SetActive(false);

			// アイコン
			UpdateLogType( logType );
		}

		/// <summary>
		/// スキルに付随する役職別のアイコンを変更/追加する
		/// </summary>
		public void UpdateLogType( LogType logType )
		{
			// Sets an icon only for Enhance, Accelerate, Crystallize, WhenPlay and ReserveToken,
			// and never hides one. Switching to any other type keeps the previous icon while the
			// type changes.
			_logType = logType;

			// アイコン
			switch (logType)
			{
				case LogType.Enhance:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_ENHANCE;
					break;
				case LogType.Accelerate:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_ACCELERATE;
					break;
				case LogType.Crystallize:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_ACCELERATE;
					break;
				case LogType.WhenPlay:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_PLAY;
					break;
				case LogType.ReserveToken:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_BUFF;
					break;
			}
		}

		/// <summary>
		/// 断末魔ログ追加
		/// </summary>
		public void AddNecromanceLog()
		{
			// Adds the icon to a filled row without recording or broadcasting the change.
			_rightIcon.gameObject.SetActive(true);
			_rightIcon.spriteName = BATTLE_LOG_ICON_NECROMANCE;
		}

		/// <summary>
		/// ダメージ情報用
		/// </summary>
		private void _SetInnerOnDamage(LogType logType, BattleCardBase afterCard, int damageNum, bool isDrainBattle = false)
		{
			// The shared visual part runs first. This wrapper then decides between a death icon
			// and a damage number, and records the row.
			SetInnerOnDamage(logType);

			// ダメージ後のアイコン
			if (afterCard.IsDead)
			{
				BattleCardBase foundCard = null;
				// A dead card is looked up by Index in its owner's cemetery plus banish list. The
				// found entry's DeathTypeInfo picks the banish or destroy icon; if the card is in
				// neither list, no right icon appears.
				var cards = afterCard.SelfBattlePlayer.CemeteryList.ToList();
				cards.AddRange(afterCard.SelfBattlePlayer.BanishList);
				foundCard = cards.FirstOrDefault(c => c.Index == afterCard.Index);

				if (foundCard != null)
				{
					_rightIcon.gameObject.SetActive(true);
					_rightIcon.spriteName = foundCard.DeathTypeInfo.BanishDestroy ? BATTLE_LOG_ICON_BANISH : BATTLE_LOG_ICON_DESTROY;
				}
			}
			else if (damageNum != -1)
			{
				// -1 means no number. Otherwise, for example, 3 shows "-3" in the damage colour.
				_rightText.effectColor = DAMAGE_LABEL_COLOR;
				_rightText.gameObject.SetActive(true);
				_rightText.text = "-" + damageNum.ToString();
			}

			// The label text is recorded only when a number was given. isDeadByDamage comes from
			// afterCard, not from the card found in the lists.
			this.CallOnCreateBattleLog(damageNum != -1 ? _rightText.text : string.Empty, NewReplayBattleMgr.BattleLogItemType.Damage, isDrainBattle: isDrainBattle, isDeadByDamage: afterCard.IsDead);
		}
		private void SetInnerOnDamage(LogType logType)
		{
			// Damage rows are built without recording here, so SetInnerOnDamageInReplay can reuse
			// this part.
			_logType = logType;

			// 説明文
			FuncDescText funcText = () => BattleLogUtility.GetCardName(_card);
			_desc.text = Global.GetConvertWrapText(_desc, funcText() );
			_SetupDescStyle(DescStyle.Normal);

			// ストライプを消す
			_separator.gameObject.SetActive(false);

			// クラス流し
			if (_card.IsClass)
			{
				// Runs after the name is taken, so the row shows the original card's name. Later
				// clicks, recording and update broadcasts then refer to the owner's current Class
				// card.
				_card = _card.SelfBattlePlayer.Class;
			}

			// アイコン
			switch( logType )
			{
				case LogType.DamageSkill:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_DEBUFF;
					break;
				// Counter-attack rows show the fight icon instead of a left sprite.
				case LogType.AttackCounter:
					_fightIcon.gameObject.SetActive(true);
					break;
			}
		}

		/// <summary>
		/// 回復情報用
		/// </summary>
		private void _SetInnerOnHeal(LogType logType, int healNum = -1, bool isDrain = false)
		{
			// Recording happens after the text is set, so the "+" value is what the replay
			// receives.
			SetInnerOnHeal(logType);
			// The label text is prefixed with "+": 4 becomes "+4".
			_rightText.text = "+" + healNum.ToString();

			this.CallOnCreateBattleLog(this._rightText.text, NewReplayBattleMgr.BattleLogItemType.Heal, isDrain: isDrain);
		}
		private void SetInnerOnHeal(LogType logType)
		{
			// Heal rows are built without recording here. The caller sets the label text
			// afterwards, as _SetInnerOnHeal and SetInnerOnHealInReplay both do.
			_logType = logType;

			// 説明文
			FuncDescText funcText = () => BattleLogUtility.GetCardName(_card);
			_desc.text = Global.GetConvertWrapText(_desc, funcText() );
			_SetupDescStyle(DescStyle.Normal);

			// ストライプを消す
			_separator.gameObject.SetActive(false);

			// クラス流し
			if (_card.IsClass)
			{
				_card = _card.SelfBattlePlayer.Class;
			}

			// アイコン
			if (logType == LogType.HealSkill)
			{
				_leftIcon.gameObject.SetActive(true);
				_leftIcon.spriteName = BATTLE_LOG_ICON_BUFF;
			}

			// 右ラベル
			_rightText.effectColor = HEAL_LABEL_COLOR;
			_rightText.gameObject.SetActive(true);
		}

		/// <summary>
		/// スキル付帯情報用 スキル対象
		/// </summary>
		private void _SetInnerOnSkillTarget(LogType logType, bool isMinus = false, string logText = null, string rightValueText = null, int cardWithCount = -1, int[] randomArray = null, bool isDeadInNewReplay = false, bool isNewReplay = false)
		{
			// Main builder for skill-target rows: description, left icon, death or banish icon,
			// optional right value, then recording.
			_logType = logType;

			if(logText == null)
			{
				// With no explicit text, the row shows the card name.
				logText = BattleLogUtility.GetCardName(_card);
			}

			// 説明文
			_desc.text = Global.GetConvertWrapText(_desc, logText);
			_SetupDescStyle(DescStyle.Normal);

			// ストライプを消す
			_separator.gameObject.SetActive(false);

			// アイコン
			_leftIcon.gameObject.SetActive(true);
			switch (logType)
			{
				case LogType.Summon:
					_leftIcon.spriteName = BATTLE_LOG_ICON_SUMMON;
					break;
				case LogType.OverDraw:
					_leftIcon.spriteName = BATTLE_LOG_ICON_OVERDRAW;
					break;
				case LogType.DrawToken:
				case LogType.OpenDrawCard:
					_leftIcon.spriteName = BATTLE_LOG_ICON_DRAW;
					break;
				default:
					_leftIcon.spriteName = isMinus ? BATTLE_LOG_ICON_DEBUFF : BATTLE_LOG_ICON_BUFF;
					break;
			}

			// 相手側が使用しているログは死亡しているもののみを表示したい
			if (isNewReplay ? isDeadInNewReplay : _card.IsDead)
			{
				// Chant count and get-on ingredient rows never show a death icon, even for dead
				// cards.
				switch (logType)
				{
					case LogType.ChantCount:
					case LogType.GetonIngredient:
						break;
					default:
						_rightIcon.gameObject.SetActive(true);
						_rightIcon.spriteName = _card.DeathTypeInfo.BanishDestroy ? BATTLE_LOG_ICON_BANISH : BATTLE_LOG_ICON_DESTROY;
						break;
				}
			}
			else if (logType == LogType.BanishHand || logType == LogType.Banish)
			{
				// A banish row whose card is not dead still gets the banish icon, and its left
				// icon is reset to buff or debuff by isMinus.
				_rightIcon.gameObject.SetActive(true);
				_rightIcon.spriteName = BATTLE_LOG_ICON_BANISH;
				_leftIcon.spriteName = isMinus ? BATTLE_LOG_ICON_DEBUFF : BATTLE_LOG_ICON_BUFF;
			}

			// 右ラベル
			if (rightValueText != null && rightValueText != string.Empty)
			{
				_rightText.gameObject.SetActive(true);
				_rightText.text = rightValueText;
			}

			// A null right text is recorded as empty. cardWithCount and randomArray are passed
			// along for the replay to rebuild count and random-value rows.
			this.CallOnCreateBattleLog( rightValueText != null ? rightValueText : string.Empty, NewReplayBattleMgr.BattleLogItemType.SkillTarget, isMinus, cardWithCount:cardWithCount, randomArray:randomArray );
		}

		/// <summary>
		/// 右ラベルの数値を加算させる
		/// </summary>
		/// <param name="addValue"></param>
		/// <param name="zeroSign">数値+符号 例："±"0</param>
		public void AddUpRightValue(int addValue, string zeroSign = null)
		{
			// The label must hold a plain integer, which int.Parse accepts with a leading sign.
			// Examples: "+2" with 3 gives "+5"; "+2" with -2 gives 0, shown as "±0" when zeroSign
			// is "±" or "0" without it; "+1" with -3 gives "-2".
			int current = int.Parse(_rightText.text);
			current += addValue;

			string currentStr;
			if (current > 0)
			{
				currentStr = "+" + current.ToString();
			}
			else if (current == 0 && zeroSign != null)
			{
				currentStr = zeroSign + current.ToString();
			}
			else
			{
				currentStr = current.ToString();
			}

			_rightText.text = currentStr;

			// 更新時も配信
			_battleMgr.OperateMgr.CallOnUpdateBattleLog(_card, this.IsPlayer, _logType, currentStr);
		}

		/// <summary>
		/// ダメージログのアイテムを破壊に変更
		/// </summary>
		public void ChangeDamageLogToDestroy()
		{
			// The damage number is hidden and the destroy icon shown. The final two flags of the
			// broadcast mark this as a destroy change instead of a count change.
			_rightIcon.gameObject.SetActive(true);
			_rightIcon.spriteName = BATTLE_LOG_ICON_DESTROY;
			_rightText.gameObject.SetActive(false);

			// 更新時も配信
			_battleMgr.OperateMgr.CallOnUpdateBattleLog(_card, this.IsPlayer, _logType, _rightText.text, false, true);
		}

		/// <summary>
		/// ダメージログのアイテムにダメージ量を加算する
		/// </summary>
		/// <param name="damage"></param>
		public void AddDamageAmount(int damage, bool isDamage)
		{
			// For damage, the label keeps its sign inside the parsed value. "-3" parses to -3,
			// adding 2 damage gives -5, and the result is written as "-5". For heal, "+3" plus 2
			// gives 5, written "+5". Only a result of zero or more gets the explicit sign prefix.
			var current = isDamage ? int.Parse(_rightText.text) - damage : int.Parse(_rightText.text) + damage;
			var currentStr = string.Empty;
			if (current >= 0)
			{
				currentStr = (isDamage ? "-" : "+") + current.ToString();
			}
			else
			{
				currentStr = current.ToString();
			}

			this._rightText.text = currentStr;

			// 更新時も配信
			_battleMgr.OperateMgr.CallOnUpdateBattleLog(_card, this.IsPlayer, _logType, currentStr);
		}

		/// <summary>
		/// ログの召喚数をカウントアップ
		/// </summary>
		/// <param name="summonCount"></param>
		public void AddSummonCount(int summonCount)
		{
			// Reads the count after the last '×' in the description, or 1 when there is none.
			// Example: "Name×2" plus 1 gives 3, and "Name" plus 2 gives 3. The text is rebuilt
			// with GetCardWithCountText, and the broadcast's count flag is true.
			string[] descParts = _desc.text.Split( new char[]{ '×' } );
			int preNum = 1;
			if (2 <= descParts.Length)
			{
				preNum = int.Parse( descParts[ descParts.Length - 1 ] );
			}
			preNum += summonCount;
			_desc.text = BattleLogUtility.GetCardWithCountText(this._card, preNum);

			// 更新時も配信
			_battleMgr.OperateMgr.CallOnUpdateBattleLog(_card, this.IsPlayer, _logType, preNum.ToString(), true, false);
		}

		/// <summary>
		/// 新しいリプレイ機能のログ情報を生成する
		/// </summary>
		/// <param name="rightValueText"></param>
		/// <param name="logItemType"></param>
		/// <param name="isMinus"></param>
		/// <param name="isNecromance"></param>
		/// <param name="cardWithCount"></param>
		/// <param name="randomArray"></param>
		/// <param name="isDrain"></param>
		/// <param name="isDrainBattle"></param>
		/// <param name="isDeadByDamage"></param>
		/// <param name="mulliganCount"></param>
		private void CallOnCreateBattleLog( string rightValueText, NewReplayBattleMgr.BattleLogItemType logItemType,
			bool isMinus = false, bool isNecromance = false, int cardWithCount = -1, int[] randomArray = null, bool isDrain = false, bool isDrainBattle = false, bool isDeadByDamage = false, int mulliganCount = -1 )
		{
			// Needs a non-null _card and _battlePlayer. The side flag compares the card's owner
			// with this row's player. The turn is the card owner's turn counter when it is that
			// owner's turn, otherwise the opponent's. A Null texture option is resolved from the
			// card's current evolution state before recording.
			var parameter = new NetworkBattleReplayOperationRecorder.RecordBattleLogParameter(
				this._card,
				_card.IsPlayer == this._battlePlayer.IsPlayer,
				_battlePlayer.IsSelfTurn,
				_card.SelfBattlePlayer.IsSelfTurn ? _card.SelfBattlePlayer.Turn : _card.OpponentBattlePlayer.Turn,
				this._logType,
				rightValueText,
				logItemType,
				this._textureOption!= CardTextureOption.Null ? this._textureOption: _card.IsEvolution? CardTextureOption.ForceEvolution : CardTextureOption.ForceNormal,
				isMinus,
				isNecromance,
				cardWithCount,
				randomArray,
				isDrain,
				isDrainBattle,
				isDeadByDamage,
				mulliganCount);

			// 再生用のデータを作るための送出
			_battleMgr.OperateMgr.CallOnCreateBattleLog(parameter); ;
		}

		/// <summary>
		/// カード情報用
		/// </summary>
		private void _SetInnerCard(LogType logType)
		{
			// Card-list rows take the master card name, hide the count label, and record nothing.
			_logType = logType;

			// 説明文
			_desc.text = Global.GetConvertWrapText(_desc, _card.BaseParameter.CardName);
			_SetupDescStyle(DescStyle.Normal);

			// 数を消す
			_num.gameObject.SetActive(false);

			// ストライプを消す
			_separator.gameObject.SetActive(false);
		}
		private void _SetInnerCard(LogType logType, int count)
		{
			// Prefers the name from before the build update when it is set, and shows the count
			// label as "×count".
			_logType = logType;
			// 説明文
			var cardName = _card.UpdateBuildInfoBeforeCardName != string.Empty ? _card.UpdateBuildInfoBeforeCardName : _card.BaseParameter.CardName;

			_desc.text = Global.GetConvertWrapText(_desc, cardName);

			UpdateBattleLogCardCount(count);

			_SetupDescStyle(DescStyle.Normal);

			// ストライプを消す
			_separator.gameObject.SetActive(false);
		}

		/// <summary>
		/// 戦闘の全てのログを見る
		/// </summary>
		public void SetBattleLogCardList(int count = 1)
		{
			// A count of 1 still shows "×1". Rows of this type are centred by GetPosX.
			_SetInnerCard(LogType.BattleLogCardList, count);
		}

		/// <summary>
		/// デッキ召喚カードをみる
		/// </summary>
		public void SetDeckSummonCardList(int count = 1)
		{
			_SetInnerCard(LogType.DeckSummonCardList, count);
		}

		/// <summary>
		/// 永続融合ログ
		/// </summary>
		public void SetFusionInfoList()
		{
			// Uses the overload without a count, so the count label is hidden.
			_SetInnerCard(LogType.FusionInfoList);
		}

		public void SetFusionIngredientInfoList()
		{
			_SetInnerCard(LogType.FusionIngredientList);
		}

		/// <summary>
		/// ログの数を更新
		/// </summary>
		/// <param name="count"></param>
		public void UpdateBattleLogCardCount(int count)
		{
			// Example: 3 shows "×3".
			_num.text = "×" + count.ToString();
		}

		//////////////////
		// テキスト生成

		public void SetMulliganChanged(int changedNum)
		{
			// The changed count is also recorded, so replay can rebuild the text through
			// SetMulliganChanged.
			_SetInner(LogType.MulliganChanged, () => BattleLogUtility.BuildTextMulliganChanged(changedNum), mulliganCount: changedNum);
		}

		public void SetPlay(LogType logType = LogType.Play)
		{
			_SetInner(logType, () => BattleLogUtility.BuildTextPlay(_card));
		}

		public void SetSummon(int count, SkillBase skill)
		{
            this._logSkill = skill;
			// The description is the "name × count" text that AddSummonCount and
			// SetSummonCountInReplay later rewrite.
			_SetInnerOnSkillTarget(LogType.Summon, false, BattleLogUtility.GetCardWithCountText(_card, count), cardWithCount:count);
		}

		public void SetAttack(BattleCardBase attackerAfter, bool isDamageDraw, bool isDrainBattle)
		{
			// The damage is life before minus life after: 5 to 2 gives 3, shown as "-3". With
			// isDamageDraw false, -1 is passed and no number is drawn.
			int damageNum = isDamageDraw ? _card.Life - attackerAfter.Life : -1;
			_SetInnerOnDamage(LogType.Attack, attackerAfter, damageNum, isDrainBattle);
		}

		public void SetAttackCounter(BattleCardBase attackerAfter, bool isDrainBattle)
		{
			// Counter damage is always computed, so a counter row shows a number unless the
			// attacker died.
			int damageNum = _card.Life - attackerAfter.Life;
			_SetInnerOnDamage(LogType.AttackCounter, attackerAfter, damageNum, isDrainBattle);
		}

		/// <summary>
		/// カードを引く
		/// </summary>
		public void SetDrawCard(List<BattleCardBase> drawCards,  bool isOverDraw = false)
		{
			// The right value is the number of drawn cards, e.g. two cards give "+2". The list
			// must not be null.
			_SetInner(isOverDraw ? LogType.OverDraw : LogType.DrawCard, () => BattleLogUtility.GetCardName(_card), "+" + drawCards.Count.ToString());
		}

		public void SetOverDraw(bool isTurnStartDraw)
		{
			_SetInner(isTurnStartDraw ? LogType.OverDrawOnTurnStartDraw : LogType.OverDraw, () => BattleLogUtility.GetCardName(_card));
		}

		public void SetOpenDrawCard(SkillBase skill)
		{
			_SetInnerOnSkillTarget(LogType.OpenDrawCard);
            this._logSkill = skill;
		}

		/// <summary>
		/// カード情報を見る
		/// </summary>
		public void SetOpenCard()
		{
			_SetInnerOnSkillTiming( LogType.OtherEffect, null);
			// Ownership is forced after the row is built, so IsOwner reports true for open-card
			// rows.
			_isOwner = true;
		}

		public void SetDrawToken(int count, bool isOverDraw = false)
		{
			// Token draws that overflow use the OverDraw type and icon.
			_SetInnerOnSkillTarget(isOverDraw ? LogType.OverDraw : LogType.DrawToken, false, BattleLogUtility.GetCardWithCountText(_card, count), cardWithCount:count);//トークンがオーバーイフロウする時もある
		}

		public void SetReturnCard(SkillBase skill)
		{
            this._logSkill = skill;
			_SetInnerOnSkillTarget( LogType.ReturnCard);
		}

		public void SetDiscardCardNum(List<BattleCardBase> discardCards, SkillBase skill)
		{
			this._logSkill = skill;
			// Discard rows show the debuff icon. The list argument does not affect the row.
			_SetInnerOnSkillTarget( LogType.Discard, isMinus:true);
		}

		public void SetDiscardCard(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget( LogType.Discard, isMinus:true);
		}

		public void SetBanishHandCardNum(List<BattleCardBase> discardCards, SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BanishHand, true);
		}

		public void SetBanishDeckCardNum(List<BattleCardBase> discardCards, SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BanishDeck, true);
		}

		public void SetBanishDeckCard(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget( LogType.BanishDeck, true);
		}

		public void SetBanishHandCard(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget( LogType.BanishHand, true);
		}
		public void SetChangeCemetery(int amount, SkillBase skill)
		{
			this._logSkill = skill;
			// Positive amounts get "+": 3 gives "+3", 0 gives "0", -2 gives "-2". The same
			// formatting recurs in the other change methods.
			string valueText = amount > 0 ? "+" + amount.ToString() : amount.ToString();
			_SetInnerOnSkillTarget(LogType.ChangeCemetery, rightValueText: valueText);
		}

		public void SetClearDestroyedCardList(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.ClearDestroyedCardList);
		}

		public void SetClearSummonedCardList(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.ClearSummonedCardList);
		}

		public void SetChangeChantCount(int amount, SkillBase skill)
		{
			this._logSkill = skill;
			string valueText = amount > 0 ? "+" + amount.ToString() : amount.ToString();
			_SetInnerOnSkillTarget(LogType.ChantCount, rightValueText: valueText);
		}

		/// <summary>
		/// 白き祈りの儀 スタック数変化
		/// </summary>
		/// <param name="amount"></param>
		/// <param name="skill"></param>
		/// <param name="isDebuffSkill"></param>
		public void SetChangeWhiteRitualStack(int amount, SkillBase skill, bool isDebuffSkill)
		{
			this._logSkill = skill;
			string valueText = amount > 0 ? "+" + amount.ToString() : amount.ToString();
			// A debuff skill is logged under the BuffAddMaxLife type with the debuff icon;
			// otherwise it is a white-ritual stack row with the buff icon.
			_SetInnerOnSkillTarget(isDebuffSkill ? LogType.BuffAddMaxLife: LogType.ChangeWhiteRitualStack, isDebuffSkill,
				rightValueText: valueText);
		}

		public void SetChangePP(int amount, bool isTotal, SkillBase skill)
		{
			this._logSkill = skill;
			string valueText = amount > 0 ? "+" + amount.ToString() : amount.ToString();
			// Changes to the total maximum use the ChangeMaxPP type; changes to the current amount
			// use ChangePP.
			_SetInnerOnSkillTarget(isTotal ? LogType.ChangeMaxPP : LogType.ChangePP, rightValueText: valueText);
		}

		/// <summary>
		/// 【深淵】 使用可能EP数
		/// </summary>
		/// <param name="ep"></param>
		/// <param name="skill"></param>
		public void SetEP(int ep, SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.EP);
		}

		/// <summary>
		/// 自身進化
		/// </summary>
		public void SetEvolution()
		{
			_SetInner(LogType.Evolution, () => BattleLogUtility.BuildTextEvolve());
		}

		public void SetEvolutionBySkill(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.EvolutionSkill);
		}

		public void SetFusion(int materialCount)
		{
			var valueText = "+" + materialCount.ToString();
			// The material count appears as "+N" on the right, e.g. 2 materials give "+2".
			_SetInner(LogType.Fusion, () => BattleLogUtility.BuildTextFusion(), rightValueText: valueText);
		}

		/// <summary>
		/// 融合素材スキル
		/// </summary>
		public void SetFusionIngredient()
		{
			_SetInnerOnSkillTarget(LogType.FusionIngredient);
		}

		/// <summary>
		/// 騎乗
		/// </summary>
		public void SetGeton()
		{
			_SetInner(LogType.Geton, () => BattleLogUtility.BuildTextGeton());
		}

		/// <summary>
		/// 下馬
		/// </summary>
		public void SetGetonIngredient()
		{
			_SetInnerOnSkillTarget(LogType.GetonIngredient);
		}

		public void SetGetoffIngredient()
		{
			// Getting off is logged under the GetonIngredient type with the get-off text, which
			// SetInnerInReplay rebuilds the same way.
			_SetInner(LogType.GetonIngredient, () => BattleLogUtility.BuildTextGetoff());
		}

		public void SetCantAttack(CantAttackType type, SkillBase skill)
		{
			this._logSkill = skill;

			_SetInnerOnSkillTarget(LogType.CantAttack, true);
		}

		public void SetAttackCountRecovery(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.AttackCountRecovery);
		}

		public void SetChangeDeck(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.ChangeDeck);
		}

		/// <summary>
		/// 相手デッキにカードを加える
		/// </summary>
		/// <param name="count"></param>
		/// <param name="skill"></param>
		public void SetAddDeck(int count, SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.ChangeDeck, false, BattleLogUtility.GetCardWithCountText(_card, count), cardWithCount:count);
		}

		/// <summary>
		/// 付与ステータス
		/// </summary>
		public void SetBuffAdd(int addAttack, int addLife, bool isMinusZeroAttack, bool isMinusZeroLife, SkillBase skill, bool isDead, bool isMinus)
		{
			this._logSkill = skill;

			string valueText = string.Empty;
			// A dead target keeps an empty value text, so no right label is shown.
			if(isDead == false)
			{
				valueText = BattleLogUtility.BuildTextBuffAdd(addAttack, addLife, isMinusZeroAttack, isMinusZeroLife);
			}

			_SetInnerOnSkillTarget(LogType.BuffAdd, isMinus, null, valueText);
		}

		public void SetBuffAdd(int addAttack, int addLife, int gainAttack, int gainLife, SkillBase skill, bool isInHand)
		{
			this._logSkill = skill;

			// 数値が設定されなかった場合は全てコピーする
			var resultAttack = -1;
			var resultLife = -1;

			// An add value is used only when it is set (not -1) and no gain value is set;
			// otherwise the gain value is negated. Example: add 2 with gain -1 gives 2; gain 3
			// gives -3 regardless of add.
			resultAttack = addAttack != -1 && gainAttack == -1 ? addAttack : -gainAttack;
			resultLife = addLife != -1 && gainLife == -1 ? addLife : -gainLife;

			var valueText = BattleLogUtility.BuildTextBuffAdd(resultAttack, resultLife, false, false);

			// Hand targets are logged under the in-hand type so they can be told apart from field
			// buffs.
			LogType logType = isInHand ? LogType.BuffInHandAdd : LogType.BuffAdd;

			_SetInnerOnSkillTarget(logType, false, null, valueText);
		}

		public void SetBuffMultiply(int multiplyAttack, int multiplyLife, SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BuffMultiply, false, null, BattleLogUtility.BuildTextBuffMultiply(multiplyAttack, multiplyLife));
		}

		public void SetBuffAddClass(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BuffInHandAdd);
		}

		public void SetBuffSetLife(int setLife, bool isClass, SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BuffSetLife);
		}

		public void SetBuffAddMaxLife(int addMaxLife, SkillBase skill, bool isDead, bool isDebuffSkill)
		{
			this._logSkill = skill;
			// Dead targets show no value. Otherwise 2 gives "+2" and -1 gives "-1".
			var valueText = isDead ? string.Empty : ((addMaxLife > 0) ? "+" + addMaxLife.ToString() : addMaxLife.ToString());
			_SetInnerOnSkillTarget(LogType.BuffAddMaxLife, isDebuffSkill, null, valueText);
		}

		public void SetBuffInHandAdd(int addAttack, int addLife, SkillBase skill = null, bool isTargetInOpponentHand = false)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BuffInHandAdd);
		}

		public void SetBuffInDeckAdd(SkillBase skill, bool isPlayer, int addAttack, int addLife)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BuffInHandAdd);
		}

		public void SetHeal(int healAmount)
		{
			// Plain heals are always recorded as drain.
			_SetInnerOnHeal(LogType.Heal, healAmount, isDrain:true );
		}

		public void SetHealSkill(SkillBase skill, int healAmount)
		{
			this._logSkill = skill;
			_SetInnerOnHeal(LogType.HealSkill, healAmount);
		}

		public void SetDamage(BattleCardBase damageAfter, SkillBase skill)
		{
			// The damage is life before minus life after on the same card, e.g. 6 to 1 gives 5.
			int damageNum = _card.Life - damageAfter.Life;

			this._logSkill = skill;
			_SetInnerOnDamage(LogType.DamageSkill, damageAfter, damageNum);
		}

		/// <summary>
		/// 破壊
		/// </summary>
		public void SetDestroy()
		{
			_SetInnerOnSkillTarget(LogType.Destroy, isMinus:true);
		}

		/// <summary>
		/// 消滅
		/// </summary>
		public void SetBanish()
		{
			_SetInnerOnSkillTarget(LogType.Banish, isMinus:true);
		}

		public void SetMetamorphose(SkillBase skill = null)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.Metamorphose);
		}

		/// <summary>
		/// 旅装に使用
		/// </summary>
		public void SetUniteMaterial()
		{
			_SetInnerOnSkillTarget(LogType.UniteMaterial);
		}

		// バーサーク付与の送出
		public void SetBerserkBySkill(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.BerserkBySkill);
		}

		/// <summary>
		/// 敗北スキル
		/// </summary>
		public void SetLose(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.Lose);
		}

		/// <summary>
		/// コピー元スキル
		/// </summary>
		public void SetLoseCopiedSkill(SkillBase skill, bool isRemain)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.CopiedSkill, !isRemain);
		}

		public void SetChangeClan(CardBasePrm.ClanType newClan, SkillBase skill, bool isTargetInOpponentHand = false)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.ChangeClan);
		}



		public void SetChangeTribe(List<CardBasePrm.TribeType> newTribe, SkillBase skill, bool isTargetInOpponentHand = false)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.ChangeTribe);
		}

		public void SetChangePlayCount(int amount, SkillBase skill)
		{
			this._logSkill = skill;
			string valueText = amount > 0 ? "+" + amount.ToString() : amount.ToString();
			_SetInnerOnSkillTarget(LogType.ChangePlayCount, rightValueText: valueText);
		}

		public void SetGain(SkillGainType type, BattleCardBase gainFrom, int gainValue = 0, SkillBase skill = null)
		{
			// These three gain types are negative, so they get the debuff icon; any other type
			// gets the buff icon.
			var isMinus = type == SkillGainType.CantActivateFanfare ||
			              type == SkillGainType.CantActivateShortageDeckWin || type == SkillGainType.CantPlayUnit;
			this._logSkill = skill;
			this._SetInnerOnSkillTarget(LogType.Gain, isMinus:isMinus);
		}

		public void SetAttachSkill(SkillBase attachedSkill, SkillBase skill, bool isTargetInOpponentHand = false)
		{
			this._logSkill = skill;
			// If the attach-skill text builder cannot be created, the null-conditional yields null
			// and the row falls back to the card name.
			_SetInnerOnSkillTarget(LogType.AttachSkill, logText: BattleLogTextBuilderAttachSkill.Create(attachedSkill)?.BuildTextAttachSkill(attachedSkill, false, true));
		}

		/// <summary>
		/// 上書き効果のガキガキの設定
		/// </summary>
		/// <param name="skill"></param>
		public void SetShortageDeckWin(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.ShortageDeckWin);
		}

		/// <summary>
		/// 配置時
		/// </summary>
		public void SetTimingWhenPlay(LogType logType, SkillBase skill)
		{
			_SetInnerOnSkillTiming( logType, skill );
		}

		/// <summary>
		/// 破壊時
		/// </summary>
		public void SetTimingWhenDestroy(SkillBase skill)
		{
			_SetInnerOnSkillTiming( LogType.WhenDestroy, skill );
		}

		/// <summary>
		/// 離れた時
		/// </summary>
		public void SetTimingWhenLeave(SkillBase skill)
		{
			_SetInnerOnSkillTiming( LogType.WhenLeave, skill );
		}

		/// <summary>
		/// 攻撃を自身と他の効果後に実行
		/// </summary>
		public void SetTimingWhenAttackSelfAndOtherAfter(SkillBase skill)
		{
			_SetInnerOnSkillTiming( LogType.WhenAttackSelfAndOtherAfter, skill );
		}

		/// <summary>
		/// その他の効果
		/// </summary>
		public void SetTimingOther(SkillBase skill)
		{
			_SetInnerOnSkillTiming( LogType.OtherEffect, skill );
		}

		/// <summary>
		/// コスト軽減反映結果
		/// </summary>
		public void SetCostChangeCalculate(int amount, SkillBase skill = null, bool isTargetInOpponentHand = false)
		{
			string valueText;
			if (amount > 0)
			{
				valueText = "+" + amount.ToString();
			}
			else if (amount == 0)
			{
				// Zero is shown as "-0" instead of "0".
				valueText = "-0";
			}
			else
			{
				valueText = amount.ToString(); // ここで - を付けてくれてる
			}

			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.AddCost, rightValueText: valueText);
		}

		public void SetCostChange(SkillBase skill)
		{
			this._logSkill = skill;
			_SetInnerOnSkillTarget(LogType.SetCost);
		}

		/// <summary>
		/// ランダムな値
		/// </summary>
		public void SetRandomArray(int[] randomArray)
		{
			// The description is built from the random values, and the array is also recorded for
			// replay.
			_SetInnerOnSkillTarget(LogType.RandomArray, logText: BattleLogUtility.BuildTextRandomArray(randomArray), randomArray:randomArray);
		}

		/// <summary>
		/// レリーフカードの表示をジェイルさせる。
		/// </summary>
		public void SetCardTextureColorToGrey()
		{
			// Only the texture tint changes; no other part of the row is touched.
			this._cardTexture.color = CARD_COLOR_GREY;
		}

		/// <summary>
		/// HOLYProphecy 使えない事もあるので
		/// </summary>
		public void SetTokenDrawModifier()
		{
			// Logged as a gain row with the default buff icon.
			_SetInnerOnSkillTarget(LogType.Gain);
		}

		public void SetUsePp(SkillBase skill, int usePp)
		{
			this._logSkill = skill;

			// The amount is shown without a sign, e.g. 2 gives "2".
			_SetInnerOnSkillTarget(LogType.UsePp, rightValueText: "" + usePp);
		}

		/// <summary>
		/// ギジギージの様に、リミットを超えた場合は、別のロジックを
		/// </summary>
		/// <param name="skill"></param>
		public void SetExclusionTargetList(SkillBase skill)
		{
			this._logSkill = skill;
			// A Null log type gives the default buff icon and places the row right in GetPosX.
			_SetInnerOnSkillTarget(LogType.Null);
		}

		/// <summary>
		/// 新しいリプレイ動作で確定しているスキルを再送するために、PlayerBattleViewの機能をそのままコピー。
		/// </summary>
		/// <param name="type"></param>
		/// <param name="rightValueText"></param>
		/// <param name="isNecromance"></param>
		/// <param name="mulliganCount"></param>
		public void SetInnerInReplay( LogType type, string rightValueText, bool isNecromance, int mulliganCount )
		{
			// Rebuilds a recorded simple row. This goes through _SetInner, so the row is recorded
			// again. Enhance sets its icon before _SetInner because _SetInner leaves the Enhance
			// icon alone. Mulligan rows are rebuilt from the recorded count, and unlisted types
			// show the card name with the recorded right text.
			switch (type)
			{
				case LogType.Play:
				case LogType.Crystallize:
					_SetInner(type, () => BattleLogUtility.BuildTextPlay(_card));
					break;
				case LogType.Enhance:
					_leftIcon.gameObject.SetActive(true);
					_leftIcon.spriteName = BATTLE_LOG_ICON_ENHANCE;
					_SetInner(type, () => BattleLogUtility.BuildTextPlay(_card));
					break;
				case LogType.Evolution:
					_SetInner(type, () => BattleLogUtility.BuildTextEvolve());
					break;
				case LogType.Fusion:
					_SetInner(type, () => BattleLogUtility.BuildTextFusion(), rightValueText: rightValueText);
					break;
				case LogType.Geton:
					_SetInner(type, () => BattleLogUtility.BuildTextGeton());
					break;
				case LogType.GetonIngredient:
					_SetInner(type, () => BattleLogUtility.BuildTextGetoff());
					break;
				case LogType.MulliganChanged:
					SetMulliganChanged( mulliganCount );
					break;
				default:
					_SetInner(type, () => BattleLogUtility.GetCardName(_card), rightValueText);
					break;
			}

			// The necromance icon is restored after the row is built, because _SetInner does not
			// check skills.
			if (isNecromance)
			{
				_rightIcon.gameObject.SetActive(true);
				_rightIcon.spriteName = BATTLE_LOG_ICON_NECROMANCE;
			}
		}

		public void SetInnerOnSkillTimingInReplay( LogType logType, bool isNecromance )
		{
			// Uses the non-recording timing builder, so replaying this row does not record it
			// again.
			SetInnerOnSkillTiming(logType);
			if (isNecromance)
			{
				_rightIcon.gameObject.SetActive(true);
				_rightIcon.spriteName = BATTLE_LOG_ICON_NECROMANCE;
			}
		}

		public void SetInnerOnDamageInReplay( LogType logType, BattleCardBase card, string rightValueText, bool isDead)
		{
			// Uses the passed card's DeathTypeInfo directly instead of searching the cemetery and
			// banish lists, and it records nothing.
			SetInnerOnDamage(logType);

			if (isDead)
			{
				_rightIcon.gameObject.SetActive(true);
				_rightIcon.spriteName = card.DeathTypeInfo.BanishDestroy ? BATTLE_LOG_ICON_BANISH : BATTLE_LOG_ICON_DESTROY;
			}
			else
			{
				// An empty recorded text leaves the right label hidden, matching rows that had no
				// number.
				if (rightValueText != string.Empty)
				{
					_rightText.effectColor = DAMAGE_LABEL_COLOR;
					_rightText.gameObject.SetActive(true);
					_rightText.text = rightValueText;
				}
			}
		}

		public void SetInnerOnHealInReplay( LogType logType, string rightValueText )
		{
			SetInnerOnHeal(logType);
			// The recorded text already carries its sign, so it is written as is.
			_rightText.text = rightValueText;
		}

		public void SetInnerOnSkillTargetInReplay( LogType type, bool isMinus, string logText, string rightValueText, bool isDead )
        {
			// Passes the recorded death flag so the current state of _card does not decide the
			// death icon.
			_SetInnerOnSkillTarget(type, isMinus, logText, rightValueText, isDeadInNewReplay:isDead, isNewReplay:true);
		}

		public void SetSummonCountInReplay(int summonCount)
		{
			// Only the description changes; nothing is recorded or broadcast.
			_desc.text = BattleLogUtility.GetCardWithCountText(this._card, summonCount);
		}

		/// <summary>
		/// スキルの送信者を比較
		/// </summary>
		public static bool IsSameSkillOwner(SkillBase skillA, SkillBase skillB)
		{
			// When both skills exist, they match if they have the same owner card. Otherwise the
			// references are compared directly, so two nulls match and one null does not.
			if (skillA != null && skillB != null)
			{
				return skillA.SkillPrm.ownerCard == skillB.SkillPrm.ownerCard;
			}
			else
			{
				return skillA == skillB;
			}
		}

		/// <summary>
		/// 自分と同じログかチェックする
		/// </summary>
		public bool IsSameLog(BattleLogItem logItem)
		{
			// Compares the card, description, both icon sprites and the skill owner. Right-label
			// values and log types are not compared, so rows that differ only in their numbers
			// count as the same.
			return _card == logItem._card &&
			       _desc.text == logItem._desc.text &&
			       _leftIcon.spriteName == logItem._leftIcon.spriteName &&
			       _rightIcon.spriteName == logItem._rightIcon.spriteName &&
			       IsSameSkillOwner(logItem._logSkill, _logSkill);
		}

		public bool IsUseRightText()
		{
			// True when the right label's own object is active, whatever its parents' state.
			return _rightText.gameObject.activeSelf;
		}

		/// <summary>
		/// ダミーのフレーム背景
		/// </summary>
		public void SetActiveDammyFrame(bool active)
		{
			// Skips SetActive when the state already matches.
			if (_dammyFrame.activeSelf == active)
			{
				return;
			}

			_dammyFrame.SetActive(active);
		}

		/// <summary>
		/// ログクリック時処理
		/// </summary>
		private void OnClickLog()
		{
			// クリック済みかどうか？
			// ※「もう一回押したらログがなくなる」を防ぐ
			if (isBuff)
			{
				// クリック済み別ログを終了させる
				if (this._battleLogMgr._clickSubLogItem != null)
				{
					// The stored item is unclicked first, which closes its panel and hides its
					// cursor. If this same row is clicked again, it is unclicked and then
					// reopened, so a second click does not leave the log without a panel.
					this._battleLogMgr._clickSubLogItem.OnUnClickLog();
				}

				// クリック済みログとして保持
				this._battleLogMgr._clickSubLogItem = this;
			}
			else
			{
				// クリック済み別ログを終了させる
				if (this._battleLogMgr._clickLogItem != null)
				{
					this._battleLogMgr._clickLogItem.OnUnClickLog();
				}

				// クリック済みログとして保持
				this._battleLogMgr._clickLogItem = this;
			}

			// Selection is stored even for rows without a card, but such rows open no panel and
			// show no cursor.
			if (this._card == null)
			{
				return;
			}

			// The buff sub-detail panel is used only for buff rows while the log window is closed,
			// and class cards open nothing there. Every other case opens the regular detail panel.
			if (!BattleLogManager.GetInstance().IsOpen && isBuff)
			{
				if (this._card.IsClass)
				{
					return;
				}

				_battlePlayer.PlayerBattleView.HideSubDetailPanel();
				// The buff-detail flags are set on the card and both players before the panel
				// opens.
				this._card.IsShowBuffDetail = true;
				_battleMgr.BattlePlayer.IsShowBuffDetail = true;
				_battleMgr.BattleEnemy.IsShowBuffDetail = true;
				// The panel gets the detail card, the buff, the divergence id and the texture id
				// parsed from the current texture name.
				this._battlePlayer.PlayerBattleView.ShowDetailPanel(this._battleMgr, this._battleMgr.OperateMgr, GetDetailCard(), DetailPanelControl.ShowRequest.BUFF_DETAIL, this._textureOption, this.Buff, this.DivergenceId, this.GetTextureId());
			}
			else
			{
				// 詳細を表示（ログの表示サイズにも関係する為、先に終了させる）
				_battlePlayer.PlayerBattleView.HideDetailPanel();

				//ディレプトログタイトルなど、もともと大きいものもあるので、ここでデフォルトサイズに変更できるように。
				_battleMgr.DetailMgr.DetailPanelControl.SetSize(100f);

				// 通常の詳細ログ
				var showRequest = DetailPanelControl.ShowRequest.BATTLELOG;
				// List rows switch to their own request; every other type keeps BATTLELOG.
				// FusionIngredientList shares the DESTROYLOG request with BattleLogCardList.
				switch (this._logType)
				{

					case LogType.BattleLogCardList:
					case LogType.FusionIngredientList:
						showRequest = DetailPanelControl.ShowRequest.DESTROYLOG;
						break;
					case LogType.DeckSummonCardList:
						showRequest = DetailPanelControl.ShowRequest.DECK_SUMMON_CARD_LIST;
						break;

					case LogType.FusionInfoList:
						showRequest = DetailPanelControl.ShowRequest.FUSION_INFO_CARD_LIST;
						break;

				}

				// Unlike the buff branch, the regular panel always shows _card, not the detail
				// card.
				this._battlePlayer.PlayerBattleView.ShowDetailPanel(this._battleMgr, this._battleMgr.OperateMgr, this._card, showRequest, this._textureOption, textureId: this.GetTextureId());
			}

			// 選択カーソル表示
			this._selectCursor.gameObject.SetActive(true);

			// フレーム背景を変化させる
			this._selectTween.PlayForward();

			// The cursor sprite comes from the player _on set matching the card type.
			this._SetupFrameSelect(this._card);
		}

		/// <summary>
		/// クリックしているログを終了させる
		/// </summary>
		public void OnUnClickLog()
		{
			// 詳細を閉じる
			if (this.isBuff)
			{
				// Closes the same kind of panel that OnClickLog opens for this row type.
				_battlePlayer.PlayerBattleView.HideSubDetailPanel();
			}
			else
			{
				_battlePlayer.PlayerBattleView.HideDetailPanel();
			}

			// 選択カーソルを消す
			this._selectCursor.gameObject.SetActive(false);
		}

		/// <summary>
		/// セレクトスプライトの表示切り替え
		/// </summary>
		public void SetSelectSpriteActive(bool setActive)
		{
			// Toggles only the cursor. The stored selection in BattleLogManager and the panels are
			// left unchanged.
			this._selectCursor.gameObject.SetActive(setActive);
		}
	}
}
