/*
 * Plays in-play selection as a spectator sees it, with effects instead of interactive input.
 * Starting a select resolves the acting card by index on the given side and queues a
 * SequentialVfxPlayer on the VfxMgr that focuses the card and then shows the select, choice or
 * fusion prompt. Cancelling stops the choice effects where needed, lets the base cancel, then
 * registers an immediate unfocus vfx. Once a selection is made, a short wait runs, followed by the
 * evolution in parallel with the unfocus. The evolve vfx is replaced by a no-op when targets or
 * choice ids exist and the side is the player or the user is an admin.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
// using Reqest; (no such namespace; nothing here used it)
// using Wizard.Battle.Presenter; (no such namespace; nothing here used it)
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

public class WatchInPlayAction : InPlayCardReflection
{
    private const float DELAY_BEFORE_START_SKILL_TARGET_SELECT = 0.5f;
    /// <summary>
    /// Wait before evolving after a target pick. A choice pick uses the 0.50 constant below
    /// instead, so it waits twice as long.
    /// </summary>
    private const float WAIT_TIME_BETWEEN_SELECT_AND_EVOLUTION = 0.25f;
    private const float WAIT_TIME_BETWEEN_CHOICE_AND_EVOLUTION = 0.50f;

    public WatchInPlayAction(BattleManagerBase battleMgr, OperateMgr operateMgr) : base(battleMgr, operateMgr)
    {}

    protected override VfxBase CreateEvolveVfx(BattleCardBase evolvedCard, List<BattleCardBase> targetCards, bool isPlayer, List<int> choiceId, bool isChoice)
    {
        // Null and empty lists both count as "no targets" here and fall through to the base evolve
        // vfx.
        if ((targetCards   != null && targetCards.Any())
        ||  (choiceId      != null && choiceId.Any()))
        {
            // For the player or an admin, targeted evolutions return the no-op vfx, so this method
            // shows nothing for them.
            if(isPlayer || GameMgr.GetIns().IsAdmin)
            {
                return NullVfx.GetInstance();
            }
        }
        return base.CreateEvolveVfx(evolvedCard, targetCards, isPlayer, choiceId, isChoice);
    }

    public override void StartSelect(int actingCardIndex, bool isPlayer = true)
    {
        var sequentialVfxPlayer = SequentialVfxPlayer.Create();
        // Converts the index to a card on the board of the side chosen by isPlayer. The
        // start-select vfx is built with true no matter which side acts.
        var cardBase = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);
        sequentialVfxPlayer.Register(CreateStartSelectVfx(cardBase, true));
        _battleMgr.VfxMgr.RegisterSequentialVfx(sequentialVfxPlayer);
    }

    public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
    {
        var sequentialVfxPlayer = SequentialVfxPlayer.Create();
        var cardBase = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);
        // Only the first select skill drives the choice prompt. FirstOrDefault gives null when the
        // card has none, and that null is passed on unchanged.
        var skill = GetSelectSkills(cardBase).FirstOrDefault();
        // Registering the focus before the prompt makes the sequential player show the highlight
        // first.
        sequentialVfxPlayer.Register(new StartEvolutionTargetFocusVfx(cardBase.BattleCardView.GameObject));
        sequentialVfxPlayer.Register(CreateStartChoiceSelectVfx(cardBase, skill));
        _battleMgr.VfxMgr.RegisterSequentialVfx(sequentialVfxPlayer);
    }

    public override void StartSelectFusion(int actingCardIndex, bool isPlayer = true)
    {
        var sequentialVfxPlayer = SequentialVfxPlayer.Create();
        var cardBase = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);
        sequentialVfxPlayer.Register(new StartEvolutionTargetFocusVfx(cardBase.BattleCardView.GameObject));
        sequentialVfxPlayer.Register(CreateStartFusionSelectVfx(cardBase));
        _battleMgr.VfxMgr.RegisterSequentialVfx(sequentialVfxPlayer);
    }
    public override void CancelSelect(bool isPlayer = true)
    {
        // With no acting card there is nothing to unfocus, so the whole cancel, including the base
        // call, is skipped.
        if(_actingCard == null)
        {
            return;
        }

        base.CancelSelect(isPlayer);
        // Registered as immediate rather than sequential, so the unfocus is not queued behind
        // other sequential effects.
        _battleMgr.VfxMgr.RegisterImmediateVfx(CreateStopEvolutionTargetFocusVfx(_actingCard));
    }
    public override void CancelChoiceSelect(bool isPlayer = true)
    {
        if(_actingChoiceCard == null)
        {
            return;
        }

        // Choice effects are stopped and the cancel animation is played before the base clears the
        // choice state.
        ChoiceUtility.StopChoiceEffects(_choiceCards);
        ChoiceUtility.PlayCancelEvolveChoiceAnimation(_choiceCards, _battleMgr);
        base.CancelChoiceSelect(isPlayer);
        _battleMgr.VfxMgr.RegisterImmediateVfx(CreateStopEvolutionTargetFocusVfx(_actingChoiceCard));
    }

    protected override VfxBase CreateAfterSelectVfx(
        BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer = true, bool isChoiceBrave = false)
    {
        // A non-empty choice id list selects the 0.50 wait, and a null or empty one selects 0.25.
        // For example, picking one choice option waits 0.50 before evolving.
        var waitTime = selectedChoiceCardIds.IsNotNullOrEmpty() 
                       ? WAIT_TIME_BETWEEN_CHOICE_AND_EVOLUTION 
                       : WAIT_TIME_BETWEEN_SELECT_AND_EVOLUTION;
        // After the wait, the evolution and the unfocus run in parallel. The evolution takes the
        // current _selectedCards as its targets.
        return SequentialVfxPlayer.Create(
            WaitVfx.Create(waitTime),
            ParallelVfxPlayer.Create(
                _operateMgr.EvolutionCard(actingCard, isPlayer, _selectedCards, selectedChoiceCardIds),
                CreateStopEvolutionTargetFocusVfx(actingCard)
            )
        );
    }

    private VfxBase CreateStopEvolutionTargetFocusVfx(BattleCardBase actingCard)
    {
        // Needs a non-null card with a view, because the vfx is built on the view's GameObject.
        return new StopEvolutionTargetFocasVfx(actingCard.BattleCardView.GameObject);
    }
}
