using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The player's touches on the battle screen. One touch processor at a time handles a gesture
/// (holding a card, dragging it, picking targets...); when it ends it may hand over to the next
/// one. Touches can be turned off (the opponent is acting, recovery), and a gesture in progress can
/// be ended from outside (turn end, disconnection).
/// </summary>
public partial class TouchControl
{
    protected readonly BattleManagerBase _battleMgr;
    protected readonly BattleCamera _battleCamera;
    protected readonly BackGroundBase _backGround;
    protected readonly Prediction _prediction;
    private ITouchProcessor _touchProcessor;

    /// <summary>The card the current gesture started on (null: none).</summary>
    public BattleCardBase _hitCard;

    public TouchControl(BattleManagerBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround)
    {
        _battleMgr = battleMgr;
        _battleCamera = battleCamera;
        _backGround = backGround;
        _prediction = battleMgr.Prediction;
        IsTouchEnabled = true;
    }

    protected BattlePlayer BattlePlayer { get { return _battleMgr.BattlePlayer; } }

    public bool IsTouchEnabled { get; private set; }

    /// <summary>Set when the gesture in progress is to be given up (the menu opened, the log opened).</summary>
    public bool IsTouchCancel { get; set; }

    /// <summary>Set while the connection to the opponent is lost.</summary>
    public bool IsDisconnect { get; set; }

    /// <summary>Set when the gesture in progress must end now (turn over, touches turned off).</summary>
    public bool IsForceEnd { get; private set; }

    public bool HasTouchProcessor { get { return _touchProcessor != null; } }

    public Prediction GetPrediction()
    {
        return _prediction;
    }

    public void SetEnableTouch()
    {
        IsTouchEnabled = true;
        IsForceEnd = false;
    }

    /// <summary>Turns touches off; a gesture in progress is ended.</summary>
    public void SetDisableTouch()
    {
        IsTouchEnabled = false;
        ForceEnd();
    }

    /// <summary>Whether a new gesture may start now.</summary>
    protected virtual bool CanStartTouch()
    {
        return IsTouchEnabled;
    }

    public void ForceEnd()
    {
        if (_touchProcessor != null)
            IsForceEnd = true;
    }

    /// <summary>Starts handling a gesture with the processor (when touches are on and none is running).</summary>
    public VfxBase StartTouchProcessor(ITouchProcessor processor, BattleCardBase hitCard = null)
    {
        if (processor == null || !CanStartTouch() || !IsFeasible(processor, hitCard) || _touchProcessor != null)
            return NullVfx.GetInstance();
        _touchProcessor = processor;
        _hitCard = hitCard;
        IsTouchCancel = false;
        IsForceEnd = false;
        return processor.Start();
    }

    /// <summary>
    /// One frame of the gesture: the processor runs; when it has ended, the next processor it
    /// hands over to starts.
    /// </summary>
    public VfxBase Update(float dt, Camera camera)
    {
        if (_touchProcessor == null)
        {
            OpenTappedInPlayCardDetail(camera);
            return StartHandCardTouch(camera);
        }
        var vfxs = new List<VfxBase> { _touchProcessor.Update(dt, camera) };
        if (!_touchProcessor.CheckIsEnd() && !IsForceEnd)
            return VfxChain.Of(vfxs);
        var pressedHandCard = _touchProcessor == _handCardPress ? _hitCard : null;
        _handCardPress = null;
        var end = _touchProcessor.End();
        vfxs.Add(end.Vfx);
        _touchProcessor = end.Value;
        IsForceEnd = false;
        IsTouchCancel = false;
        if (_touchProcessor != null)
            vfxs.Add(_touchProcessor.Start());
        else if (IsClickOnHandCard(pressedHandCard))
            vfxs.Add(StartTouchProcessor(new SelectCardProcessor(_battleMgr, pressedHandCard, GameMgr.GetIns().GetInputMgr(), false), pressedHandCard));
        else
        {
            _hitCard = null;
            OpenTappedInPlayCardDetail(camera);
        }
        return VfxChain.Of(vfxs);
    }

    /// <summary>The hand card's press (SelectCardProcessor) in progress.</summary>
    private ITouchProcessor _handCardPress;

    /// <summary>
    /// With the mouse, a click on a hand card (pressed and let go without moving) selects it: it is
    /// held by the cursor, without a button down, until the next click plays it (over the board) or
    /// puts it back.
    /// </summary>
    private bool IsClickOnHandCard(BattleCardBase card)
    {
        return card != null && card.IsInHand && BattleManagerBase.UseCustomMouse && GameMgr.GetIns().GetInputMgr().IsClick();
    }

    /// <summary>
    /// The pointer went down on one of the player's hand cards in the player's turn: the card is
    /// held (SelectCardProcessor); on a follower in play: its attack (StartInPlayCardTouch). Before
    /// the mulligan is decided, a tap marks a first-hand card.
    /// </summary>
    private VfxBase StartHandCardTouch(Camera camera)
    {
        var inputMgr = GameMgr.GetIns() != null ? GameMgr.GetIns().GetInputMgr() : null;
        CloseDetailOnTouch(inputMgr);
        if (inputMgr != null && !_battleMgr.IsMulliganEnd)
            TouchMulliganCard(inputMgr, camera);
        if (inputMgr == null || !inputMgr.IsDown() || !BattlePlayer.IsSelfTurn)
            return NullVfx.GetInstance();
        var hit = FindTouchPositionObject(BattlePlayer.HandCardList.Select(c => c.BattleCardView.GameObject), camera);
        var card = BattlePlayer.HandCardList.FirstOrDefault(c => c.BattleCardView.GameObject == hit);
        if (card == null)
            return StartInPlayCardTouch(inputMgr, camera);
        var vfx = StartTouchProcessor(new SelectCardProcessor(_battleMgr, card, inputMgr, true), card);
        _handCardPress = _touchProcessor;
        return vfx;
    }

    /// <summary>
    /// A gesture begun from outside the touch (a button of the card detail): it replaces the
    /// gesture in progress and starts at once.
    /// </summary>
    public void RegisterTouchProcessor(ITouchProcessor processor)
    {
        if (processor == null || !CanStartTouch() || !IsFeasible(processor))
            return;
        _touchProcessor = null;
        _battleMgr.VfxMgr.RegisterSequentialVfx(StartTouchProcessor(processor, _hitCard));
    }

    /// <summary>The evolve of a card from its detail panel (with the targets its evolve skills pick).</summary>
    public EvolutionSimpleProcessor CreateEvolutionSimpleProcessor(BattleCardBase card)
    {
        var gameMgr = GameMgr.GetIns();
        var inputMgr = gameMgr != null ? gameMgr.GetInputMgr() : null;
        var selectSkills = card.EvolutionSkills.Where(s => s.IsUserSelectType).ToList();
        return new EvolutionSimpleProcessor(_battleMgr, card, inputMgr, selectSkills, CreateSkillTargetSelectTouchProcessorFunc(inputMgr));
    }

    /// <summary>The touches are left (the phase ends): the gesture in progress is dropped; the next touch starts anew.</summary>
    public void Exit()
    {
        _touchProcessor = null;
        _hitCard = null;
        IsTouchCancel = false;
        IsForceEnd = false;
    }

    /// <summary>The card the gesture started on is let go: its pending operation is given up.</summary>
    public void SelectCancelActCard()
    {
        if (_hitCard == null)
            return;
        _battleMgr.OperateMgr.SelectCancel(_hitCard);
        IsTouchCancel = true;
        _hitCard = null;
    }

    /// <summary>The card detail shown is closed: the preview is dropped.</summary>
    public void ResetDetail()
    {
        _prediction.Clear();
        BattlePlayer.PlayerBattleView?.HideDetailPanel();
    }

    /// <summary>
    /// The one of the objects under the pointer (seen from the camera), or null. A hit on a child
    /// of an object counts as a hit on it.
    /// </summary>
    public static GameObject FindTouchPositionObject(IEnumerable<GameObject> objects, Camera camera)
    {
        if (objects == null || camera == null)
            return null;
        var candidates = objects.Where(o => o != null).ToList();
        var ray = camera.ScreenPointToRay(Input.mousePosition);
        foreach (var hit in Physics.RaycastAll(ray, Mathf.Infinity))
        {
            if (hit.collider == null)
                continue;
            var found = candidates.FirstOrDefault(o => hit.collider.gameObject == o || hit.collider.transform.IsChildOf(o.transform));
            if (found != null)
                return found;
        }
        return null;
    }
}
