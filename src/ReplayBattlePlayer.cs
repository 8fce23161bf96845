/*
 * Replays one side of a recorded battle: each public method receives outcomes already resolved in
 * the record (costs, card ids, CardInfo, target lists) and either forwards them to
 * NewReplayBattleMgr or builds Sequential/Parallel vfx chains that update the hand, play queue and
 * board views. Most methods change state immediately and defer the visual steps into the vfx they
 * return. The select, choice and fusion flows share fields here and flags on the manager
 * (IsSelecting, IsChoiceSelecting, IsFusionSelecting, ActCard, IsEvolve), so calls must come in
 * order: a Start, any intermediate Select steps, then a Complete or a Cancel. A completed select
 * or choice leaves _isSelectComplete set, and the next PlayCard or PlayChoiceBraveCard reads it
 * and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.Touch;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;
// using Wizard.Master; (no such namespace; nothing here used it)
using UnityEngine;

public class ReplayBattlePlayer : BattlePlayer
{
    /// <summary>
    /// Set with `as` in the constructor, so it is null unless the manager passed in is a
    /// NewReplayBattleMgr; almost every method dereferences it, which makes that manager type a
    /// precondition.
    /// </summary>
    private NewReplayBattleMgr _replayBattleMgr;
    /// <summary>
    /// Created by StartShowSelect and StartShowChoice and passed to their select vfx.
    /// CompleteSelect and CompleteChoice set its SelectCompleteFlag, so one of those Start paths
    /// must run first. The cancel methods null it.
    /// </summary>
    private SkillBase _dummySelectSkill;
    /// <summary>
    /// Set by CompleteSelect when the select was not an evolve, and by CompleteChoice when it was
    /// neither an evolve nor a choice brave. PlayCard reads it to skip adding the card to the play
    /// queue view once. PlayChoiceBraveCard reads it to decide whether _transformChoiceCard is the
    /// source card. PlayCard, PlayChoiceBraveCard and CancelSelect clear it.
    /// </summary>
    private bool _isSelectComplete;
    /// <summary>
    /// The chosen choice card recorded by CompleteChoice; with several chosen cards the last one in
    /// _choiceCards order wins. StartSelect and CompleteSelect use it as the acting card for choice
    /// brave, and CancelSelect uses it during a transform select. CompleteSelect keeps it for
    /// choice brave so that PlayChoiceBraveCard can still read it.
    /// </summary>
    private BattleCardBase _transformChoiceCard;
    /// <summary>
    /// Copied from hasSelectionSkill in SelectChoice. While it is true, StartSelect skips
    /// InitSetCard, CompleteSelect prepares the choice card to be played from the queue, and
    /// CancelSelect cancels on the choice card. CompleteSelect and CancelSelect reset it.
    /// </summary>
    private bool _isTransformSelect;
    /// <summary>
    /// Supplied from outside this class and combined with the turn rule in CanChoiceBrave.
    /// </summary>
    public bool CanChoiceBraveOnRecord;

    /// <summary>
    /// Both conditions must hold: if the base turn rule allows choice brave but the record does
    /// not, the result is false.
    /// </summary>
    public override bool CanChoiceBrave
    {
        get
        {
            return this.CanChoiceBraveThisTurn && this.CanChoiceBraveOnRecord;
        }
    }

    /// <summary>
    /// Token cards built by StartChoice; SelectChoice indexes into this list by position. After a
    /// complete or cancel it is replaced by a new list rather than cleared, so lists captured
    /// earlier keep their contents.
    /// </summary>
    private List<BattleCardBase> _choiceCards = new List<BattleCardBase>();
    /// <summary>
    /// Grows with every SelectChoice call until CompleteChoice or CancelChoice replaces it.
    /// </summary>
    private List<BattleCardBase> _chosenCards = new List<BattleCardBase>();

    public ReplayBattlePlayer(BattleManagerBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround, IInnerOptionsBuilder innerOptionsBuilder)
        : base(battleMgr, battleCamera, backGround, innerOptionsBuilder)
    {
        this._replayBattleMgr = battleMgr as NewReplayBattleMgr;
    }

    /// <summary>
    /// Adds a touch-blocking vfx only when the field is null, so repeated turn starts do not stack
    /// them. Turn is incremented before TurnEvolveControl and TurnStart run, so both see the new
    /// turn number. TurnStart's vfx is appended to the evolve-control sequence and therefore plays
    /// after it.
    /// </summary>
    public override VfxBase StartTurnControl(string log = "")
    {
        if (this._canNotTouchCardVfx == null)
        {
            this._canNotTouchCardVfx = new CanNotTouchCardVfx(true, false);
            this.BattleMgr.VfxMgr.RegisterImmediateVfx(this._canNotTouchCardVfx);
        }
        this.PlayerEmotion.ResetPlayCount();
        ++this.Turn;
        this._replayBattleMgr.IsRightAfterMoveTurn = false;
        this.IsEpEvolveThisTurn = false;
        SequentialVfxPlayer sequentialVfx = this.TurnEvolveControl(this.PlayerBattleView.EpIcon);
        VfxBase vfx = this.TurnStart();
        sequentialVfx.Register(vfx);
        return sequentialVfx;
    }

    /// <summary>
    /// PlayerActive is wrapped in an instant vfx, so it runs when the caller's sequence reaches
    /// this step, not when the method is called.
    /// </summary>
    public VfxBase TurnStartFinish()
    {
        return InstantVfx.Create(new Action(this.PlayerActive));
    }

    /// <summary>
    /// Every hand card has its SetOnDraw flag raised only around the manager's turn-start
    /// processing and lowered right after it. All the work happens immediately, so a NullVfx is
    /// returned.
    /// </summary>
    public override VfxBase TurnStart()
    {
        for (int index = 0; index < this.HandCardList.Count; ++index)
            this.HandCardList[index].SetOnDraw(true);
        // The opponent's IsSelfTurn is cleared before the manager's TurnStart runs.
        this._opponentBattlePlayer.IsSelfTurn = false;
        this._replayBattleMgr.TurnStart(this);
        this.IsAlreadyChoiceBraveInThisTurn = false;
        for (int index = 0; index < this.HandCardList.Count; ++index)
            this.HandCardList[index].SetOnDraw(false);
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// These resource methods only forward to the manager with this player added as the target.
    /// </summary>
    public VfxBase AddPpTotal(BattleCardBase ownerCard, int addPpTotalCount, int pp, bool bySkill)
    {
        return this._replayBattleMgr.AddPpTotal(ownerCard, this, addPpTotalCount, pp, bySkill);
    }

    public VfxBase AddPp(BattleCardBase ownerCard, int addPpCount)
    {
        return this._replayBattleMgr.AddPp(ownerCard, this, addPpCount);
    }

    public VfxBase AddBp(BattleCardBase ownerCard, int addBpCount)
    {
        return this._replayBattleMgr.AddBp(ownerCard, this, addBpCount, true);
    }

    /// <summary>
    /// AddEp and SetEp call the same EpModifier and differ only in its fourth argument, true here
    /// and false in SetEp.
    /// </summary>
    public VfxBase AddEp(BattleCardBase ownerCard, int addEpCount, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return this._replayBattleMgr.EpModifier(ownerCard, this, addEpCount, true, effectInfo);
    }

    public VfxBase SetEp(BattleCardBase ownerCard, int addEpCount, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return this._replayBattleMgr.EpModifier(ownerCard, this, addEpCount, false, effectInfo);
    }

    /// <summary>
    /// The manager's draw vfx comes first, then the draw animation, then a step that lowers
    /// SetOnDraw on the drawn cards. The flag therefore stays raised until the animation has
    /// played.
    /// </summary>
    public VfxWithLoading DrawCard(List<BattleCardBase> drawList, List<NetworkBattleReceiver.CardInfo> cardInfoList, bool isOpenDrawSkill)
    {
        VfxWithLoadingSequential vfxWithLoadingSequential = this._replayBattleMgr.DrawCard(this, drawList, cardInfoList);
        vfxWithLoadingSequential.RegisterToMainVfx(this.CardDrawVfx(drawList, false, isOpenDrawSkill));
        vfxWithLoadingSequential.RegisterToMainVfx(InstantVfx.Create((Action)(() =>
        {
            foreach (BattleCardBase battleCardBase in drawList)
                battleCardBase.SetOnDraw(false);
        })));
        return (VfxWithLoading)vfxWithLoadingSequential;
    }

    /// <summary>
    /// Pure forward; reserved and open handling is left to the manager.
    /// </summary>
    public VfxWithLoading TokenDrawCard(
      BattleCardBase ownerCard,
      List<NetworkBattleReceiver.CardInfo> cardInfoList,
      List<BattleCardBase> targets,
      bool isOpen,
      bool isReserved,
      NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return this._replayBattleMgr.TokenDrawCard(this, ownerCard, cardInfoList, targets, isOpen, isReserved, effectInfo);
    }

    public VfxWithLoading CreateReservedCard(
      BattleCardBase ownerCard,
      List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        return this._replayBattleMgr.CreateReservedCard(this, ownerCard, cardInfoList);
    }

    /// <summary>
    /// Replays a card play. Immediate steps: stop the spell charge, swap in a transform, remove the
    /// card from the hand view, spend PP and move the card to the field or cemetery. Deferred in
    /// the returned sequence: the detail panel hide, the play-queue entry, the PP and pick
    /// animations in parallel, in-play setup, layer change and hand cost refresh.
    /// </summary>
    public VfxBase PlayCard(
      BattleCardBase playCard,
      int cost,
      int transformCardId,
      BattleCardBase.TransformType transformType,
      NetworkBattleReceiver.CardInfo cardInfo)
    {
        SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create();
        // Registered as immediate vfx, so the spell charge stops now and not in order with the
        // returned sequence.
        this._replayBattleMgr.VfxMgr.RegisterImmediateVfx(playCard.StopSpellCharge());
        if (playCard == this.PlayerBattleView.DetailOpenCard)
            sequentialVfx.Register(InstantVfx.Create((Action)(() => this.PlayerBattleView.HideDetailPanel())));
        // After a completed select or choice this step is skipped once, and the flag is consumed
        // so the following play adds to the queue view again.
        if (!this._isSelectComplete)
            sequentialVfx.Register(this.BattleView.PlayQueueView.AddCardToViewVfx(playCard.BattleCardView, false, false, false, false));
        else
            this._isSelectComplete = false;
        playCard.BattleCardView.HideHandCardInfo();
        playCard.BattleCardView.HideCanPlayEffect();
        // A transformCardId of -1 means the card plays as itself. Otherwise the played card is
        // replaced with a newly created transform card that records its source and transform type.
        if (transformCardId != -1)
        {
            BattleCardBase from = playCard;
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            bool isCrystalizeOrEvolution = transformType == BattleCardBase.TransformType.Accelerate || transformType == BattleCardBase.TransformType.Crystallize;
            playCard = this._replayBattleMgr.CreateTransformCard(this, playCard, transformCardId, parent, isCrystalizeOrEvolution);
            playCard.TransformInfo = new BattleCardBase.TransformInformation(transformType, from);
            // For Accelerate or Crystallize the transform vfx joins the returned sequence and
            // plays in order; for any other transform type it is started at once.
            if (isCrystalizeOrEvolution)
                sequentialVfx.Register(parent);
            else
                this._replayBattleMgr.VfxMgr.RegisterImmediateVfx(parent);
            // The transform card takes the source card's hand slot. Insertion must come first,
            // because IndexOf needs the source still in the list. Example: hand [A,B,C] with B
            // transformed into X becomes [A,X,B,C] and then [A,X,C].
            this.HandCardList.Insert(this.HandCardList.IndexOf(from), playCard);
            this.HandCardList.Remove(from);
            sequentialVfx.Register(this._replayBattleMgr.SetupTransformCard(playCard, from, isCrystalizeOrEvolution, false));
        }
        // Runs after the swap, so the view removed from the hand is that of the card actually
        // being played.
        this.BattleView.HandView.RemoveCardFromView(playCard.BattleCardView, 0.3f);
        // PP is spent now; its vfx plays in parallel with the pick vfx at the step below.
        VfxBase vfxBase1 = this.UsePp(cost, false);
        // Units and field cards move to the field now; spells go to the cemetery further down,
        // after their in-play vfx is registered.
        if (playCard is UnitBattleCard || playCard is FieldBattleCard)
            this._replayBattleMgr.HandCardToField(this, playCard);
        if (playCard is UnitBattleCard)
            playCard.BattleCardView.ResetTemplate();
        BattleLogManager.GetInstance().AddLogDestFollower(BattleLogWindow.BattleLogType.PlayCardLog, playCard, (BattleCardBase)null);
        VfxBase vfxBase2 = this._replayBattleMgr.CreatePick(playCard, cardInfo);
        sequentialVfx.Register(ParallelVfxPlayer.Create(vfxBase1, vfxBase2));
        sequentialVfx.Register(playCard.SetUpInplay());
        // The hand count is read when this step plays, not now, so HandUnfocus is added only if
        // the hand is empty at that moment.
        sequentialVfx.Register(InstantVfx.Create((Action)(() =>
        {
            if (this.HandCardList.Count <= 0)
                sequentialVfx.Register(this.BattleView.HandUnfocus());
        })));
        sequentialVfx.Register(InstantVfx.Create((Action)(() => MotionUtils.SetLayerAll(playCard.BattleCardView.CardTemplate.CardNormalTemp.gameObject, 10))));
        if (playCard is SpellBattleCard)
            this._replayBattleMgr.HandCardToCemetery(this, playCard);
        // Costs are recomputed after the card has left the hand.
        sequentialVfx.Register(this.UpdateHandCardsCost(true, false));
        return sequentialVfx;
    }

    /// <summary>
    /// The source card is the stored choice card only directly after a completed select; otherwise
    /// null is passed. The manager produces the choice brave card from this player's Class and
    /// cardId. The select state is cleared, BP is spent, and the card is added to
    /// ChoiceBraveCardList.
    /// </summary>
    public VfxBase PlayChoiceBraveCard(int cost, int cardId, NetworkBattleReceiver.CardInfo cardInfo)
    {
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
        BattleCardBase from = this._isSelectComplete ? this._transformChoiceCard : (BattleCardBase)null;
        BattleCardBase playCard = this._replayBattleMgr.ReplaceChoiceBraveCard(this.Class, cardId, from);
        this.IsAlreadyChoiceBraveInThisTurn = true;
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => this.BattleView.UpdateChoiceBraveButtonPulsateEffectAndSprite())));
        // The play-queue entry is started immediately, unlike in PlayCard, where it is part of the
        // sequence.
        this._replayBattleMgr.VfxMgr.RegisterImmediateVfx(this.BattleView.PlayQueueView.AddCardToViewVfx(playCard.BattleCardView, false, false, true, true));
        this._isSelectComplete = false;
        this._transformChoiceCard = null;
        sequentialVfxPlayer.Register(this.UseBp(cost, playCard.BaseParameter.IsVariableCost, true));
        sequentialVfxPlayer.Register(this._replayBattleMgr.CreatePick(playCard, cardInfo));
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => MotionUtils.SetLayerAll(playCard.BattleCardView.CardTemplate.CardNormalTemp.gameObject, 10))));
        this.ChoiceBraveCardList.Add(playCard);
        sequentialVfxPlayer.Register(this.UpdateHandCardsCost(true, false));
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// Token summons, card summons and attacks below are pure forwards to the manager with this
    /// player added.
    /// </summary>
    public VfxWithLoading SummonToken(BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList, NetworkBattleReceiver.EffectInfo effectInfo, bool isOwnerEffect, bool isIgnoreVoice, bool isRandomVoice, bool isEvoVoice)
    {
        return this._replayBattleMgr.SummonToken(this, ownerCard, cardInfoList, effectInfo, isOwnerEffect, isIgnoreVoice, isRandomVoice, isEvoVoice);
    }

    public VfxWithLoading SummonCard(
      BattleCardBase ownerCard,
      List<BattleCardBase> targets,
      bool isDeckSelf,
      bool isBurialRite,
      NetworkBattleReceiver.EffectInfo effectInfo,
      bool isIgnoreVoice,
      List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        return this._replayBattleMgr.SummonCard(this, ownerCard, targets, isDeckSelf, isBurialRite, effectInfo, isIgnoreVoice, cardInfoList);
    }

    public VfxBase AttackStart(
      BattleCardBase attackCard,
      BattleCardBase targetCard)
    {
        return this._replayBattleMgr.AttackStart(this, attackCard, targetCard);
    }

    public VfxBase Attack(
      BattleCardBase attackCard,
      BattleCardBase targetCard,
      int dealDamage,
      int receiveDamage,
      List<BattleCardBase> destroyList,
      List<NetworkBattleReceiver.DestroyType> destroyTypeList,
      List<BattleCardBase> banishList,
      int drain, NetworkBattleReceiver.CardInfo attackCardInfo, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList, bool isAttackerDead, bool isTargetDead)
    {
        return this._replayBattleMgr.Attack(this, attackCard, targetCard, dealDamage, receiveDamage, destroyList, destroyTypeList, banishList, drain, attackCardInfo, sideLogSkillInfoList, isAttackerDead, isTargetDead);
    }

    /// <summary>
    /// Replays an evolve. The evolve state changes now; the vfx run in order: optional choice
    /// evolve, hand effect update, skill effects stopped, evolve animation, skill effects rebuilt
    /// from the record and restarted, attack frame, hand effect update, brave button refresh.
    /// </summary>
    public VfxBase Evolve(
      BattleCardBase card,
      bool isConsumeEp,
      int choiceEvolutionId,
      NetworkBattleReceiver.CardInfo cardInfo,
      List<NetworkBattleReceiver.CardInfo> handCardInfoList)
    {
        SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create();
        // Integer division keeps the leading digits: 910123456 / 1000000 = 910 triggers the choice
        // evolve, while ids such as 0 or -1 give 0 and skip it.
        if (choiceEvolutionId / 1000000 == 910)
            sequentialVfx.Register(this._replayBattleMgr.ChoiceEvolve(card, choiceEvolutionId));
        if (isConsumeEp)
            this.GainCurrentEpCount(1);
        // Counted on every call, whether or not EP was consumed.
        ++this._cumulativeEvolutionCount;
        // UpdateHandEffect runs twice, with true here and false near the end, bracketing the
        // evolve animation.
        sequentialVfx.Register((VfxBase)this._replayBattleMgr.UpdateHandEffect(this.HandCardList, handCardInfoList, true));
        sequentialVfx.Register(InstantVfx.Create((Action)(() => this.BattleView.HideChoiceBraveButtonPulsateEffect())));
        // Skill effects are stopped before Evolution and restarted only after they are rebuilt
        // from cardInfo.
        sequentialVfx.Register(card.SkillApplyInformation.AllSkillEffectStop(true, false, false, false));
        ((UnitBattleCard)card).Evolution(true);
        this.IsEpEvolveThisTurn = true;
        // Exactly one evolve animation is chosen: 3D skin first, then high-rank skin, then the
        // default. The last two receive !isConsumeEp.
        if (GameMgr.GetIns().GetDataMgr().Is3DSkin(true))
            sequentialVfx.Register((VfxBase)new Class3dEvolveVfx(card, this._replayBattleMgr.BattleResourceMgr));
        else if (GameMgr.GetIns().GetDataMgr().IsHighRankSkinPlayer())
            sequentialVfx.Register((VfxBase)new HighRankEvolveVfx(card, this._replayBattleMgr.BattleResourceMgr, !isConsumeEp));
        else
            sequentialVfx.Register((VfxBase)new EvolveVfx(card, this._replayBattleMgr.BattleResourceMgr, !isConsumeEp));
        sequentialVfx.Register(card.SkillApplyInformation.UpdateAllSkillEffectInReplay(cardInfo.InplaySkillEffectList, cardInfo.InductionNumber, true, false));
        sequentialVfx.Register(card.SkillApplyInformation.AllSkillEffectRestart());
        // Attackability is copied from the record instead of being recomputed, and the frame step
        // right after reads these values at playback.
        card.AttackableOnReplay = cardInfo.Attackable;
        card.IsCantAttackClassOnReplay = cardInfo.IsCantAttackClass;
        sequentialVfx.Register(InstantVfx.Create((Action)(() => card.BattleCardView._inPlayFrameEffect.UpdateCanAttackEffect((BattleCardView.CanAttackFrameType?)null, true))));
        sequentialVfx.Register((VfxBase)this._replayBattleMgr.UpdateHandEffect(this.HandCardList, handCardInfoList, false));
        sequentialVfx.Register(InstantVfx.Create((Action)(() => this.BattleView.UpdateChoiceBraveButtonPulsateEffectAndSprite())));
        return sequentialVfx;
    }

    /// <summary>
    /// When isChoiceBrave is set, actCard is replaced by the stored choice card, so CompleteChoice
    /// must have run first. The manager flags are set now, before any of the returned vfx plays.
    /// </summary>
    public VfxBase StartSelect(BattleCardBase actCard, List<BattleCardBase> selectableCards, bool isEvolve, NetworkBattleReceiver.CardInfo cardInfo, bool isChoiceBrave)
    {
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
        if (isChoiceBrave)
            actCard = this._transformChoiceCard;
        if (!isEvolve)
        {
            if (actCard.IsInHand && actCard == this.PlayerBattleView.DetailOpenCard)
                sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => this.PlayerBattleView.HideDetailPanel())));
            sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => actCard.BattleCardView.HideHandCardInfo())));
            // During a transform select InitSetCard is skipped for the acting card.
            if (!this._isTransformSelect)
                sequentialVfxPlayer.Register(this._replayBattleMgr.OperateMgr.InitSetCard(actCard, true, true, false, false, true, true, false, false));
        }
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() =>
        {
            this.BattleView.ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false, SystemText.Get("Battle_0501"));
            this.ClassInformationUIController.SetIsSelect(true);
        })));
        sequentialVfxPlayer.Register(this.StartShowSelect(actCard, selectableCards, isEvolve, false, cardInfo));
        this._replayBattleMgr.IsSelecting = true;
        this._replayBattleMgr.ActCard = actCard;
        this._replayBattleMgr.IsEvolve = isEvolve;
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// Blocks touch immediately and ends the block when the select vfx starts; the side log is
    /// shown at that same moment. Hand cards outside selectableCards lose their can-play effect.
    /// selectableCards must not be empty, because First() reads its first card to decide whether
    /// the selection is made from the hand.
    /// </summary>
    private VfxBase StartShowSelect(BattleCardBase actCard, List<BattleCardBase> selectableCards, bool isEvol, bool isFusion, NetworkBattleReceiver.CardInfo cardInfo)
    {
        CanNotTouchCardVfx canNotTouchVfx = new CanNotTouchCardVfx(true, false);
        this.BattleMgr.VfxMgr.RegisterImmediateVfx(canNotTouchVfx);
        foreach (var card in this.HandCardList)
            if (!selectableCards.Contains(card))
                card.BattleCardView.HideCanPlayEffect();
        BattleView.HideChoiceBraveButtonPulsateEffect();
        if (actCard.IsInHand)
            this.BattleView.HandView.HideCardFromView(actCard.BattleCardView);
        ParallelVfxPlayer parallelVfx = ParallelVfxPlayer.Create();
        // Replaces any earlier dummy skill, so a Select step gives the next target its own skill
        // object.
        this._dummySelectSkill = this.CreateDummySkill(actCard);
        this.BattleView.SetSelectCardList(selectableCards);
        StartSkillSelectVfx startSkillSelectVfx = new StartSkillSelectVfx(actCard, this._dummySelectSkill, selectableCards, selectableCards.First().IsInHand, isFusion);
        startSkillSelectVfx.OnStart += (Action)(() =>
        {
            canNotTouchVfx.End(false);
            canNotTouchVfx = null;
            this._replayBattleMgr.ShowSideLog(actCard, this, isEvol, 0.0f, true, cardInfo);
        });
        parallelVfx.Register(startSkillSelectVfx);
        parallelVfx.Register(InstantVfx.Create((Action)(() => this.UpdateHandCardsPlayability(true))));
        parallelVfx.Register(this.BattleView.HandView.HandUnfocus());
        // A one-second WaitVfx runs alongside the other selection steps in the parallel group.
        parallelVfx.Register(WaitVfx.Create(1f));
        return parallelVfx;
    }

    /// <summary>
    /// Builds a Skill_none with "none" build data, owned by the card and using the card's own
    /// players. It exists only to give the select vfx a skill object that carries
    /// SelectCompleteFlag.
    /// </summary>
    private SkillBase CreateDummySkill(BattleCardBase card)
        => new Skill_none(new SkillParameter()
        {
            selfBattlePlayer = card.SelfBattlePlayer,
            opponentBattlePlayer = card.OpponentBattlePlayer,
            ownerCard = card,
            buildInfo = new SkillCreator.SkillBuildInfo("none", "none", "none", "none", "none", "none", HandCardFrameEffectType.NONE, "", null, "", EffectMgr.EngineType.NONE, "", 0f, EffectMgr.MoveType.NONE, EffectMgr.TargetType.NONE, ""),
            resourceMgr = this._replayBattleMgr.BattleResourceMgr
        }, string.Empty);

    /// <summary>
    /// An intermediate target pick: the selection is applied through OperateMgr, then the alert and
    /// the selection view are shown again for the next target. The manager flags are left as
    /// StartSelect set them.
    /// </summary>
    public VfxBase Select(BattleCardBase actCard, BattleCardBase selectedCard, List<BattleCardBase> selectableCards, bool isEvolve, NetworkBattleReceiver.CardInfo cardInfo, bool isBurialRiteSkill)
    {
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
        sequentialVfxPlayer.Register(this._replayBattleMgr.OperateMgr.BattleCardSelect(actCard, selectedCard, true, false, false, isBurialRiteSkill, true));
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => this.BattleView.ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false, SystemText.Get("Battle_0501")))));
        sequentialVfxPlayer.Register(this.StartShowSelect(actCard, selectableCards, isEvolve, false, cardInfo));
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// The transform-select preparation must run before BattleCardSelect so that the choice card is
    /// set up to play from the queue. The dummy skill must exist here, because its flag is set
    /// without a null check.
    /// </summary>
    public VfxBase CompleteSelect(BattleCardBase actCard, BattleCardBase selectedCard, bool isEvol, bool isBurialRiteSkill, bool isChoiceBrave)
    {
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
        if (isChoiceBrave)
            actCard = this._transformChoiceCard;
        if (this._isTransformSelect)
            ChoiceUtility.SetupActingChoiceCardToBePlayedFromQueue(actCard, this._transformChoiceCard, this, isChoiceBrave);
        sequentialVfxPlayer.Register(this._replayBattleMgr.OperateMgr.BattleCardSelect(actCard, selectedCard, true, false, false, isBurialRiteSkill, true));
        this._dummySelectSkill.SelectCompleteFlag = true;
        // Not set for evolve selects, so a later PlayCard still adds its card to the queue view.
        if (!isEvol)
            this._isSelectComplete = true;
        this.BattleView.ClearSelectCardList();
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => this.ClassInformationUIController.SetIsSelect(false))));
        this._isTransformSelect = false;
        this._replayBattleMgr.IsSelecting = false;
        // Kept for choice brave so that PlayChoiceBraveCard can use the card as its source.
        if(!isChoiceBrave)
            this._transformChoiceCard = null;
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// During a transform select the cancel runs on the stored choice card rather than actCard.
    /// Every select field and the manager's IsSelecting are then reset, including
    /// _isSelectComplete.
    /// </summary>
    public VfxBase CancelSelect(BattleCardBase actCard, bool isEvolve, bool isChoiceBrave, bool isMoveTurn = false)
    {
        if (this._isTransformSelect)
            this.PlayerBattleView.SetCancelSkillChoiceTransformCards(actCard, this._transformChoiceCard);
        VfxBase vfxBase = this.CancelSelectVfx(this._isTransformSelect ? this._transformChoiceCard : actCard, isEvolve, isMoveTurn, true);
        this._dummySelectSkill = null;
        this.BattleView.ClearSelectCardList();
        this._isTransformSelect = false;
        this._transformChoiceCard = null;
        this._replayBattleMgr.IsSelecting = false;
        this._isSelectComplete = false;
        return vfxBase;
    }

    /// <summary>
    /// Shared cancel routine. View resets, reattaching the card to the hand and the hand effect vfx
    /// happen immediately when called; the returned sequence only rearranges the hand, clears the
    /// select flag and, unless isMoveTurn, shows hand effects again.
    /// </summary>
    private VfxBase CancelSelectVfx(BattleCardBase actCard, bool isEvolve, bool isMoveTurn, bool isResetDetail = true)
    {
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
        this.BattleView.CancelPlayCard(actCard, isEvolve, isMoveTurn);
        // Clears the burial rite selection mark on every hand card; the loop direction does not
        // change the result.
        for (int Index = this.HandCardList.Count<BattleCardBase>() - 1; Index >= 0; --Index)
            this.HandCardList[Index].IsSelectedDuringSelectingBurialRiteTarget = false;
        if (this.HandCardList.Contains(actCard))
        {
            this.HandControl.AttachCardView(actCard.BattleCardView);
            actCard.BattleCardView.GameObject.SetActive(true);
        }
        this.BattleView.DisableSettingFlag();
        this.BattleView.AllClear(false, true, false, isResetDetail);
        this.BattleView.StopShowSelect(actCard, false, false, isMoveTurn);
        ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();
        // Uses the manager's ActCard, which may differ from actCard, and only touches it when its
        // view objects still exist.
        if (this._replayBattleMgr.ActCard != null && this._replayBattleMgr.ActCard.BattleCardView != null && this._replayBattleMgr.ActCard.BattleCardView.GameObject != null)
            this._replayBattleMgr.ActCard.BattleCardView.ShowFusionMetamorphoseFrameEffect(false);
        parallel.Register(actCard.StartHandEffect());
        // With isMoveTurn the hand card info is not shown again.
        if (!isMoveTurn)
            parallel.Register(actCard.IsInHand ? actCard.BattleCardView.ShowHandCardInfo(false, true) : NullVfx.GetInstance());
        this._replayBattleMgr.VfxMgr.RegisterImmediateVfx(parallel);
        if (actCard.IsInHand)
            sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => this.HandControl.RearrangeHand(0.4f, this.HandCardList.ConvertToViewList<BattleCardView>(), false))));
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => this.ClassInformationUIController.SetIsSelect(false))));
        if (!isMoveTurn)
            sequentialVfxPlayer.Register(this._replayBattleMgr.ShowHandEffect());
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// Choice tokens are built from the record's ids, and description values are copied pairwise by
    /// index, so the manager must return at least one card per CardInfo. Touch stays blocked until
    /// the show-choice vfx has finished, because the unblock step follows it in the sequence.
    /// </summary>
    public VfxBase StartChoice(BattleCardBase actCard, List<NetworkBattleReceiver.CardInfo> cardInfoList, bool isEvolve)
    {
        SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create();
        List<int> idList = cardInfoList.Select(i => i.Id).ToList();
        this._choiceCards = this._replayBattleMgr.CreateChoiceTokenCards(actCard, idList, this.PlayerBattleView);
        for (int index = 0; index < cardInfoList.Count; ++index)
            this._replayBattleMgr.UpdateSkillDescriptionValueList(this._choiceCards[index], cardInfoList[index]);
        sequentialVfx.Register(this.StartShowChoice(actCard, this._choiceCards, isEvolve));
        CanNotTouchCardVfx canNotTouchVfx = new CanNotTouchCardVfx(true, false);
        BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx);
        sequentialVfx.Register(InstantVfx.Create((Action)(() => canNotTouchVfx.End(false))));
        this._replayBattleMgr.IsChoiceSelecting = true;
        this._replayBattleMgr.ActCard = actCard;
        this._replayBattleMgr.IsEvolve = isEvolve;
        return sequentialVfx;
    }

    /// <summary>
    /// Unlike StartShowSelect, every hand card loses its can-play effect. When actCard is in the
    /// hand its view is hidden now and removed from the play queue view at playback.
    /// </summary>
    private VfxBase StartShowChoice(
      BattleCardBase actCard,
      List<BattleCardBase> choiceCards,
      bool isEvolve)
    {
        this.BattleView.SetSelectCardList(choiceCards);
        ParallelVfxPlayer parallelVfx = ParallelVfxPlayer.Create();
        for (int index = 0; index < this.HandCardList.Count; ++index)
            this.HandCardList[index].BattleCardView.HideCanPlayEffect();
        BattleView.HideChoiceBraveButtonPulsateEffect();
        if (actCard.IsInHand)
        {
            if (actCard == this.PlayerBattleView.DetailOpenCard)
                parallelVfx.Register(InstantVfx.Create((Action)(() => this.PlayerBattleView.HideDetailPanel())));
            this.BattleView.HandView.HideCardFromView(actCard.BattleCardView);
            parallelVfx.Register(InstantVfx.Create((Action)(() => this.BattleView.PlayQueueView.RemoveCardFromView(actCard.BattleCardView, false))));
        }
        this._dummySelectSkill = this.CreateDummySkill(actCard);
        parallelVfx.Register(new StartChoiceSelectVfx(actCard, choiceCards, this._dummySelectSkill, (Action)null, actCard.IsInHand, isEvolve, false));
        parallelVfx.Register(this.BattleView.HandView.HandUnfocus());
        return parallelVfx;
    }

    /// <summary>
    /// Each index picks a card from _choiceCards, and a repeated index adds the same card twice.
    /// Check sprites toggle only when more than one card is chosen, and only then is there a 0.5 s
    /// wait: indices [0,2] toggle two checks and wait 0.5 s, while [1] waits 0 s.
    /// </summary>
    public VfxBase SelectChoice(List<int> chosenCardIndexList, bool hasSelectionSkill)
    {
        for (int index = 0; index < chosenCardIndexList.Count; ++index)
        {
            this._chosenCards.Add(this._choiceCards[chosenCardIndexList[index]]);
            if (chosenCardIndexList.Count > 1)
            {
                GameObject checkObject = this.BattleView.GetCheckFromIndex(chosenCardIndexList[index]);
                ChoiceUtility.ToggleChoiceButtonSprite((GameObject)null, checkObject, true, 0, false, false);
            }
        }
        this._isTransformSelect = hasSelectionSkill;
        return WaitVfx.Create(chosenCardIndexList.Count > 1 ? 0.5f : 0.0f);
    }

    /// <summary>
    /// The result plays parallelVfx2 (positioning and hiding the choice cards) first and then
    /// parallelVfx1 (the select, InitSetCard and hiding the remaining choice cards). Both choice
    /// lists are then replaced and the selection view is cleared.
    /// </summary>
    public VfxBase CompleteChoice(BattleCardBase card, bool hasSelectionSkill, bool isEvolve, bool isChoiceBrave)
    {
        BattleCardBase battleCardBase1 = null;
        card.BattleCardView.HideHandCardInfo();
        ChoiceUtility.StopChoiceEffects(this._choiceCards);
        ParallelVfxPlayer parallelVfx1 = ParallelVfxPlayer.Create(this._replayBattleMgr.OperateMgr.BattleCardSelect(card, this._chosenCards, true, false, false, false, true));
        this._dummySelectSkill.SelectCompleteFlag = true;
        if (!isEvolve && !isChoiceBrave)
            this._isSelectComplete = true;
        this._replayBattleMgr.IsChoiceSelecting = false;
        // Computed once before the loop; it decides whether non-kept choice cards unload their
        // resources.
        bool isNoDuplicateInHand = ChoiceUtility.DoesDuplicateCardNotExistInHand(card);
        ParallelVfxPlayer parallelVfx2 = ParallelVfxPlayer.Create();
        bool isTransformChoice = card.Skills.HaveChoiceTransformSkill() || isChoiceBrave;
        foreach (BattleCardBase choiceCard in this._choiceCards)
        {
            if (this._chosenCards.Contains(choiceCard))
            {
                // For a transform choice without a following selection and without choice brave,
                // the acting card's view is moved now to the chosen card's position.
                if (isTransformChoice)
                {
                    if (!hasSelectionSkill && !isChoiceBrave)
                        card.BattleCardView.Transform.position = choiceCard.BattleCardView.Transform.position;
                }
                else if (card.IsInHand)
                {
                    parallelVfx2.Register(InstantVfx.Create((Action)(() =>
                    {
                        card.BattleCardView.Transform.position = choiceCard.BattleCardView.Transform.parent.position;
                        card.BattleCardView.GameObject.SetActive(true);
                    })));
                    parallelVfx1.Register(this._replayBattleMgr.OperateMgr.InitSetCard(card, this.IsSelfTurn, true, false, true, false, false, false, false));
                }
                this._transformChoiceCard = choiceCard;
                // With a transform choice and a selection skill, the chosen card is kept for the
                // following target select and is not hidden in this pass.
                if (isTransformChoice & hasSelectionSkill)
                    battleCardBase1 = choiceCard;
            }
            // Every choice card other than the one kept is hidden at playback; foreach gives each
            // lambda its own choiceCard.
            if (battleCardBase1 != choiceCard)
            {
                if (isNoDuplicateInHand)
                    choiceCard.UnloadResource();
                parallelVfx2.Register(InstantVfx.Create((Action)(() => choiceCard.BattleCardView.GameObject.SetActive(false))));
            }
        }
        SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create(parallelVfx2);
        // The kept card is prepared for target selection, set up, marked not cancellable, and the
        // other choice cards are hidden.
        if (battleCardBase1 != null)
        {
            ChoiceUtility.SetupChoiceCardForSkillTargetSelect(battleCardBase1);
            parallelVfx1.Register(this._replayBattleMgr.OperateMgr.InitSetCard(battleCardBase1, this.IsSelfTurn, true, false, false, false, true, false, false));
            parallelVfx1.Register(ReceivePlayActionsReflectionBase.CreateHideChoiceCardsVfx(card, this._choiceCards.FindAll((Predicate<BattleCardBase>)(c => c != battleCardBase1)), true));
            parallelVfx1.Register(InstantVfx.Create((Action)(() => this.BattleView.SetNotCancelCollider((IEnumerable<BattleCardBase>)new List<BattleCardBase>()
            {
                battleCardBase1
            }, false))));
        }
        sequentialVfx.Register(parallelVfx1);
        this._choiceCards = new List<BattleCardBase>();
        this._chosenCards = new List<BattleCardBase>();
        this.BattleView.ClearSelectCardList();
        return sequentialVfx;
    }

    /// <summary>
    /// Outside an evolve, the cancel is registered on the view and CancelSelectVfx is built now, so
    /// its immediate resets happen at once. For an evolve, the cancel routine and cancel animation
    /// start when the first step plays, and the lists are reset only in a later step, so the
    /// animation can still reach the cards.
    /// </summary>
    public VfxBase CancelChoice(BattleCardBase actCard, bool isEvolve, bool isMoveTurn = false)
    {
        if (!isEvolve)
            this.PlayerBattleView.SetCancelPlayCardWithChoice(actCard, this._choiceCards);
        ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create(InstantVfx.Create((Action)(() =>
        {
            ChoiceUtility.StopChoiceEffects(this._choiceCards);
            if (isEvolve)
            {
                // The detail reset flag is true on a move-turn or when a detail panel is open on a
                // non-class card.
                bool is3DMove = isMoveTurn || this.PlayerBattleView.DetailOpenCard != null && !this.PlayerBattleView.DetailOpenCard.IsClass;
                this._replayBattleMgr.VfxMgr.RegisterImmediateVfx(this.CancelSelectVfx(actCard, isEvolve, isMoveTurn, is3DMove));
                ChoiceUtility.PlayCancelEvolveChoiceAnimation(this._choiceCards, this._replayBattleMgr);
                this._replayBattleMgr.VfxMgr.RegisterSequentialVfx(InstantVfx.Create((Action)(() =>
                {
                    this._choiceCards = new List<BattleCardBase>();
                    this.BattleView.ClearSelectCardList();
                })));
            }
            else
            {
                this._choiceCards = new List<BattleCardBase>();
                this.BattleView.ClearSelectCardList();
            }
        })));
        bool is3DMove1 = isMoveTurn || this.PlayerBattleView.DetailOpenCard != null && !this.PlayerBattleView.DetailOpenCard.IsClass;
        if (!isEvolve)
            parallelVfxPlayer.Register(this.CancelSelectVfx(actCard, isEvolve, isMoveTurn, is3DMove1));
        // The panel is hidden now, while the evolve branch computes its own flag again at
        // playback.
        if (is3DMove1)
            this.PlayerBattleView.HideDetailPanel();
        this._dummySelectSkill = null;
        // _chosenCards is reset now, but _choiceCards only when the deferred step runs.
        this._chosenCards = new List<BattleCardBase>();
        this._replayBattleMgr.IsChoiceSelecting = false;
        return parallelVfxPlayer;
    }

    /// <summary>
    /// The card is turned to the fusion selection angle, and the alert is shown unless the card has
    /// no select-fusion skill. The fusion UI, with its decide and select sounds, opens at playback.
    /// IsFusionSelecting and ActCard are set now; IsEvolve is left unchanged.
    /// </summary>
    public VfxBase StartFusion(BattleCardBase actCard, List<BattleCardBase> selectableCards, NetworkBattleReceiver.CardInfo cardInfo)
    {
        SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create();
        actCard.BattleCardView.HideHandCardInfo();
        actCard.BattleCardView.GameObject.transform.localEulerAngles = FusionTargetSelectTouchProcessor.INIT_LOCAL_EULAR_ANGLE;
        this.BattleView.PlayQueueView.AddCardToViewVfx(actCard.BattleCardView, true, true, false, false);
        if (!actCard.HasNoSelectFusionSkill)
            sequentialVfx.Register(InstantVfx.Create((Action)(() => this.BattleView.ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false, SystemText.Get("Battle_0501")))));
        sequentialVfx.Register(this.StartShowSelect(actCard, selectableCards, false, true, cardInfo));
        sequentialVfx.Register(InstantVfx.Create((Action)(() =>
        {
            this.BattleView.StartShowFusionUI(actCard, selectableCards, 8, new EventDelegate((EventDelegate.Callback)(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_SELECT_3, false);
            })));
            this.ClassInformationUIController.SetIsSelect(true);
        })));
        this._replayBattleMgr.IsFusionSelecting = true;
        this._replayBattleMgr.ActCard = actCard;
        return sequentialVfx;
    }

    /// <summary>
    /// A single instant step that marks the ingredient at index as active or inactive and updates
    /// the metamorphose frame on the manager's ActCard when its view exists.
    /// </summary>
    public VfxBase SelectFusion(int index, bool isActive, int maxSelectCount, bool canFusionMetamorphose)
    {
        return InstantVfx.Create((Action)(() =>
        {
            this.BattleView.SelectedFusionIngredientCard(index, isActive, maxSelectCount);
            if (this._replayBattleMgr.ActCard != null && this._replayBattleMgr.ActCard.BattleCardView != null)
                this._replayBattleMgr.ActCard.BattleCardView.ShowFusionMetamorphoseFrameEffect(canFusionMetamorphose);
        }));
    }

    /// <summary>
    /// Touch is blocked now and released only after the parallel group (frame off, ingredients
    /// leaving the hand, selection stop, the manager's Fusion) has finished. The fusion UI and the
    /// selection list are cleared immediately.
    /// </summary>
    public VfxBase CompleteFusion(BattleCardBase actCard, List<BattleCardBase> ingredientCards, NetworkBattleReceiver.CardInfo cardInfo, bool isFusionMetamorphose, int fusionMetamorphoseCardId, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
        CanNotTouchCardVfx canNotTouchCardVfx = new CanNotTouchCardVfx(true, false);
        this._replayBattleMgr.VfxMgr.RegisterImmediateVfx(canNotTouchCardVfx);
        sequentialVfxPlayer.Register(ParallelVfxPlayer.Create(InstantVfx.Create((Action)(() =>
        {
            if (this._replayBattleMgr.ActCard != null && this._replayBattleMgr.ActCard.BattleCardView != null)
                this._replayBattleMgr.ActCard.BattleCardView.ShowFusionMetamorphoseFrameEffect(false);
        })), this.BattleView.RemoveFusionSelectedCardFromHand(ingredientCards), this.BattleView.CreateStopShowSelectVfx(actCard, true, false, false, false), this._replayBattleMgr.Fusion(actCard, ingredientCards, this, cardInfo, isFusionMetamorphose, fusionMetamorphoseCardId, sideLogSkillInfoList)));
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => canNotTouchCardVfx.End(false))));
        this.BattleView.StopFusionUI();
        this.BattleView.ClearSelectCardList();
        sequentialVfxPlayer.Register(InstantVfx.Create((Action)(() => this.ClassInformationUIController.SetIsSelect(false))));
        this._replayBattleMgr.IsFusionSelecting = false;
        return sequentialVfxPlayer;
    }

    /// <summary>
    /// Reuses the shared cancel routine with detail reset, then stops the fusion UI and the
    /// selection display at playback; the manager's flag is cleared now.
    /// </summary>
    public VfxBase CancelFusion(BattleCardBase actCard, bool isMoveTurn = false)
    {
        SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create();
        sequentialVfx.Register(this.CancelSelectVfx(actCard, false, isMoveTurn, true));
        sequentialVfx.Register(InstantVfx.Create((Action)(() => this.BattleView.StopFusionUI())));
        sequentialVfx.Register(InstantVfx.Create((Action)(() => this.PlayerBattleView.ForceStopShowSelect())));
        sequentialVfx.Register(InstantVfx.Create((Action)(() => this.ClassInformationUIController.SetIsSelect(false))));
        this._replayBattleMgr.IsFusionSelecting = false;
        return sequentialVfx;
    }

    /// <summary>
    /// Deck updates, getoff and unite are pure forwards to the manager with this player added.
    /// </summary>
    public VfxBase UpdateDeck(BattleCardBase card, List<NetworkBattleReceiver.CardInfo> cardInfoList, bool isChange, bool isOpen, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return this._replayBattleMgr.UpdateDeck(this, card, cardInfoList, isChange, isOpen, effectInfo);
    }

    public VfxBase Getoff(BattleCardBase attackCard, List<NetworkBattleReceiver.CardInfo> cardInfoList, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return this._replayBattleMgr.Getoff(this, attackCard, cardInfoList, effectInfo);
    }

    public VfxBase Unite(BattleCardBase card, List<BattleCardBase> targetCards, int uniteCardId, int uniteCardIndex, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return this._replayBattleMgr.Unite(this, card, targetCards, uniteCardId, uniteCardIndex, effectInfo);
    }

    /// <summary>
    /// Plays the hand-skill open effect and its sound at the card's object, wrapped in a sequence.
    /// </summary>
    public VfxBase OpenCard(BattleCardBase card)
    {
        SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create();
        sequentialVfx.Register(new LoadAndPlayEffectVfx(SkillPreprocessOpenCard.HAND_SKILL_1_EFFECT, SkillPreprocessOpenCard.HAND_SKILL_1_SE, card.BattleCardView.GameObject.transform, 0.5f, true));
        return sequentialVfx;
    }

    /// <summary>
    /// Plays the emotion on this player's Emotion component for 1.5 s.
    /// </summary>
    public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType)
    {
        return this.Emotion.PlayEmotion(emotionType, 1.5f);
    }
}
