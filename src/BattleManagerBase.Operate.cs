using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Phase;
using Wizard.Battle.Replay;

/// <summary>
/// What the battle screen asks of the battle: whether the player may operate, the mulligan
/// submit, retiring, the cards a transformation shows, the screen objects (alert, particle
/// camera, card place) and the field the battle is played on.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>Where a card is added to a side: the index it takes (-1: the side's next index).</summary>
    public class IndexInfo
    {
        public int AddIndex { get; private set; }

        public IndexInfo(int addIndex = -1)
        {
            AddIndex = addIndex;
        }
    }

    /// <summary>A card a skill or a message makes: its id, side, and how it comes into the battle.</summary>
    public class CardCreateInfo
    {
        public int Id { get; private set; }

        public bool IsPlayer { get; private set; }

        /// <summary>The card is made for cards chosen by the skill (it is not seen by the opponent yet).</summary>
        public bool IsChosen { get; private set; }

        public NetworkBattleDefine.NetworkCardPlaceState PlaceState { get; private set; }

        public bool IsFusion { get; private set; }

        /// <summary>The skill that makes the card (null: a message or the rules).</summary>
        public SkillBase Skill { get; private set; }

        public CardCreateInfo(int id, bool isPlayer, bool isChosen, NetworkBattleDefine.NetworkCardPlaceState placeState, bool isFusion = false, SkillBase skill = null)
        {
            Id = id;
            IsPlayer = isPlayer;
            IsChosen = isChosen;
            PlaceState = placeState;
            IsFusion = isFusion;
            Skill = skill;
        }
    }

    private int _backgroundId = int.MinValue;
    private PanelMgr _panelMgr;
    private readonly List<BattleCardBase> _mulliganSwapCards = new List<BattleCardBase>();

    /// <summary>The player cannot operate: the battle is paused or over, or the connection is lost.</summary>
    public bool IsStopOperate
    {
        get { return IsPaused || IsBattleEnd || (TouchControl != null && TouchControl.IsDisconnect); }
    }

    /// <summary>The player's turn is over (it is the opponent's turn, or the battle ended).</summary>
    public bool IsTurnEnd
    {
        get { return IsBattleEnd || BattlePlayer == null || !BattlePlayer.IsSelfTurn; }
    }

    /// <summary>The mulligan is over once the main phase has come or a turn has started.</summary>
    public bool IsMulliganEnd
    {
        get { return CurrentTurn > 0 || _currentPhase is MainPhase; }
    }

    /// <summary>The hand cards the player marked to give back in the mulligan.</summary>
    public List<BattleCardBase> MulliganSwapCards { get { return _mulliganSwapCards; } }

    /// <summary>The player submits the mulligan: the marked cards go back and new ones are drawn.</summary>
    public virtual void MulliganSubmit()
    {
        var phase = _currentPhase as MulliganPhase;
        var screenPhase = _currentPhase as MulliganPhaseBase;
        if (screenPhase != null && !IsMulliganEnd)
        {
            // The mulligan with its screen (a network battle's): the marked cards go back through its manager.
            foreach (var card in _mulliganSwapCards)
                screenPhase.MulliganMgr.PlayerMlgCtrl.RegisterAbandonCard(card);
            _mulliganSwapCards.Clear();
            VfxMgr.RegisterSequentialVfx(screenPhase.MulliganMgr.Submit(this));
            return;
        }
        if (phase == null || IsMulliganEnd)
            return;
        phase.SetPlayerSwapCards(_mulliganSwapCards);
        _mulliganSwapCards.Clear();
    }

    /// <summary>Makes the battle's OperateMgr (a recovered battle makes a new one when it goes on live).</summary>
    protected virtual OperateMgr CreateOperateMgr()
    {
        return new OperateMgr(this);
    }

    /// <summary>The player retires from the menu (network battles tell the opponent first).</summary>
    public virtual void PlayRetire()
    {
        Retire();
    }

    /// <summary>
    /// The card a transformation would make of originalCard (cardId, on the given side), built
    /// so its look can be loaded and shown; it shares the view of the card it comes from and does
    /// not take a new index of the side.
    /// </summary>
    public BattleCardBase CreateTransformCardRegisterVfx(BattleCardBase originalCard, int cardId, bool isPlayer, SkillBase skill = null, bool isRecoveryFinish = false, bool isResourceOnly = false)
    {
        var player = GetBattlePlayer(isPlayer);
        var prm = CardBasePrm.GetFromMaster(cardId);
        if (prm == null)
            return originalCard;
        int index = originalCard != null ? originalCard.Index : -1;
        var card = BattleCardBase.CreateByType(new BattleCardBase.BuildInfo(prm, isPlayer, index, player.ResourceMgr));
        card.Setup(player, player.Opponent);
        if (originalCard != null)
        {
            card.Place = originalCard.Place;
            card.BattleCardView = originalCard.BattleCardView;
        }
        return card;
    }

    /// <summary>
    /// A card of the side with the given id and index (a card as a message or the log knows it),
    /// joined to both sides; it is not put in any zone. cardObject is the object the screen made
    /// for it (null: the card has none yet) and param the card's master entry as the caller read
    /// it; the battle card itself is built from the battle's card master by id.
    /// </summary>
    public BattleCardBase CreateBattleCard(int id, bool isPlayer, GameObject cardObject, Wizard.CardParameter param, BattlePlayerBase player, int index)
    {
        var prm = CardBasePrm.GetFromMaster(id);
        if (prm == null)
            return null;
        if (player == null)
            player = GetBattlePlayer(isPlayer);
        var card = BattleCardBase.CreateByType(new BattleCardBase.BuildInfo(prm, isPlayer, index, player.ResourceMgr));
        card.Setup(player, player.Opponent);
        return card;
    }

    /// <summary>
    /// A card a skill or a message makes for a side: at the index given (AddIndex), or at the
    /// side's next index when none is given.
    /// </summary>
    public virtual BattleCardBase CreateBattleCardWithGameObject(CardCreateInfo info, IndexInfo indexInfo, int repeatCount = -1, bool isVirtual = false, bool isActualCard = false)
    {
        var player = GetBattlePlayer(info.IsPlayer);
        if (indexInfo.AddIndex >= 0)
            return CreateBattleCard(info.Id, info.IsPlayer, null, null, player, indexInfo.AddIndex);
        var prm = CardBasePrm.GetFromMaster(info.Id);
        return prm != null ? player.CreateNextIndexCard(prm) : null;
    }

    /// <summary>The card a skill turns a card into (cardId, on the side, at addIndex).</summary>
    public virtual BattleCardBase MetamorphoseCard(int cardId, bool isPlayer, int addIndex, SkillBase skill, bool isFusion = false)
    {
        return CreateBattleCardWithGameObject(new CardCreateInfo(cardId, isPlayer, false, NetworkBattleDefine.NetworkCardPlaceState.None, isFusion, skill), new IndexInfo(addIndex));
    }

    /// <summary>The label of the alert panel.</summary>
    public UILabel AlertDialogueLabel
    {
        get { return AlertDialogue.GetComponent<NguiObjs>().labels[0]; }
    }

    /// <summary>The alert panel's manager (the one on the alert panel unless the scene sets another).</summary>
    public PanelMgr PanelMgr
    {
        get
        {
            if (_panelMgr == null && AlertDialogue != null)
                _panelMgr = AlertDialogue.GetComponent<PanelMgr>();
            return _panelMgr;
        }
        set { _panelMgr = value; }
    }

    /// <summary>The result screen's control (set by the battle scene when it builds the result UI).</summary>
    public BattleResultUIController BattleResultControl { get; set; }

    /// <summary>The camera that draws particles over the board (set by the battle scene).</summary>
    public UnityEngine.Camera SubParticleCamera { get; set; }

    /// <summary>The place the player's cards are put under while they move (set by the battle scene).</summary>
    public GameObject PCardPlace { get; set; }

    /// <summary>The recorder of the battle for replays (null: not recorded).</summary>
    public IReplayRecordManager ReplayRecordManager { get; set; }

    /// <summary>The battle goes on (the matching's GotoBattle): the replay recorder starts, filtering what it writes of both sides.</summary>
    public void SetupReplayBattleInfoFilter()
    {
        if (ReplayRecordManager != null)
        {
            ReplayRecordManager.SetupRecording(this);
            ReplayRecordManager.SetupBattleInfoFilter();
        }
    }

    /// <summary>The field the battle is played on (chosen once, by the kind of battle).</summary>
    public int BackgroundId
    {
        get
        {
            if (_backgroundId == int.MinValue)
                _backgroundId = CreateBackgroundId();
            return _backgroundId;
        }
    }

    /// <summary>Chooses the field; -1: none chosen (the screen's default).</summary>
    protected virtual int CreateBackgroundId()
    {
        return -1;
    }
}
