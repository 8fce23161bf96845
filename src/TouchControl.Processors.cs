using System;
using System.Collections.Generic;
using Wizard.Battle.Touch;

public partial class TouchControl
{
    /// <summary>Whether evolving may start now (a scripted tutorial allows it only at its step).</summary>
    protected virtual bool IsFeasibleEvol()
    {
        return true;
    }

    /// <summary>Whether playing a hand card may start now.</summary>
    protected virtual bool IsFeasiblePlayCard()
    {
        return true;
    }

    /// <summary>Whether the hand card may be taken up to be played now (a scripted tutorial takes only its step's card).</summary>
    protected virtual bool IsFeasiblePlayCard(BattleCardBase card)
    {
        return IsFeasiblePlayCard();
    }

    /// <summary>Whether an attack may start now (the battle screen's attack gesture asks it).</summary>
    protected virtual bool IsFeasibleAttack()
    {
        return true;
    }

    /// <summary>A gesture of a kind the control allows now: evolving and playing (a hand card taken up, hitCard) ask their checks.</summary>
    private bool IsFeasible(ITouchProcessor processor, BattleCardBase hitCard = null)
    {
        if (processor is EvolutionTouchProcessor || processor is EvolutionSimpleProcessor)
            return IsFeasibleEvol();
        if (processor is PlayCardProcessor)
            return IsFeasiblePlayCard();
        if (processor is SelectCardProcessor)
            return IsFeasiblePlayCard(hitCard);
        if (processor is AttackTargetSelectTouchProcessor)
            return IsFeasibleAttack();
        return true;
    }

    /// <summary>The target pick of the acting card's skills (isEvolve: its evolve skills).</summary>
    protected virtual SkillTargetSelectTouchProcessor CreateSkillTargetSelectTouchProcessor(BattleCardBase actingCard, InputMgr inputMgr, List<SkillBase> skillList, List<BattleCardBase> selectedCardList, bool isEvolve)
    {
        return SkillTargetSelectTouchProcessor.Create(_battleMgr, actingCard, skillList, _prediction, selectedCardList, isEvolve, false);
    }

    /// <summary>The target pick as the processors that hand over to it take it.</summary>
    protected Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> CreateSkillTargetSelectTouchProcessorFunc(InputMgr inputMgr)
    {
        return (card, selectedCards, skills, isEvolve) => CreateSkillTargetSelectTouchProcessor(card, inputMgr, skills, selectedCards, isEvolve);
    }

    /// <summary>The leader's emotion pick (a scripted tutorial offers none).</summary>
    protected virtual EmotionTouchProcessor CreateEmotionTouchProcessor(BattleManagerBase battleMgr, InputMgr inputMgr, Wizard.Battle.View.Vfx.VfxMgr emotionVfxMgr)
    {
        return new EmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr);
    }

    /// <summary>Evolve mode: the player picks the follower to evolve (isDetailPanelEvolution: begun from the card detail).</summary>
    protected virtual EvolutionTouchProcessor CreateEvolutionTouchProcessor(InputMgr inputMgr, bool isDetailPanelEvolution = false)
    {
        return new EvolutionTouchProcessor(_battleMgr, inputMgr, _battleMgr.BattleResourceMgr, isDetailPanelEvolution, CreateSkillTargetSelectTouchProcessorFunc(inputMgr), _prediction);
    }
}
