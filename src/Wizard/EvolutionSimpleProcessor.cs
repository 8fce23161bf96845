/*
 * Starts an evolution from a simpler entry point. Start checks that the card can evolve and is in
 * play, marks the view as in evolution skill selection and prepares a CheckEvolutionCardProcessor.
 * End hands that processor on. CheckIsEnd is true at once, so Start and End run back to back with
 * no input handled.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    namespace Battle
    {
        namespace Touch
        {
            public class EvolutionSimpleProcessor : ITouchProcessor
            {
                private BattleManagerBase _battleMgr;
                private BattleCardBase _card;
                private InputMgr _inputMgr;

                private List<SkillBase> _selectSkills;
                /// <summary>
                /// Stays null when Start returns early, so End then passes no next processor on.
                /// </summary>
                private CheckEvolutionCardProcessor _nextProcessor;
                readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
                readonly Func<Wizard.Battle.View.Vfx.VfxBase> OnStartEvolveSkillTargetSelect;

                public EvolutionSimpleProcessor(BattleManagerBase battleMgr, BattleCardBase card, InputMgr inputMgr, List<SkillBase> selectSkills, Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc = null, Func<Wizard.Battle.View.Vfx.VfxBase> onStartEvolveSkillTargetSelect = null)
                {
                    _battleMgr = battleMgr;
                    _card = card;
                    _inputMgr = inputMgr;
                    _selectSkills = selectSkills;
                    _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
                    OnStartEvolveSkillTargetSelect = onStartEvolveSkillTargetSelect;
                }

                public Wizard.Battle.View.Vfx.VfxBase Start()
                {
                    // Returns early if the card either cannot evolve or is not in play; no flag is
                    // set and no next processor is built.
                    if (_card.CanEvolution(false, true) is false || _card.IsInplay is false)
                    {
                        return NullVfx.GetInstance();
                    }

                    ///進化した際に、共通の処理に入ったり、感情を変えてしまわないように、フラグだけ立てておく
                    /// ・カードなぞり操作の終わりや、にも共通の入り方をする
                    /// ・感情も変わってしまうので、進化から復帰した時に、進化用と通常用で感情変化が入ってしまう
                    /// カードをなぞり状態で感情を変えようとするとおかしな挙動をするので、そういう挙動を止める
                    _battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = true;

                    // The menu and log button are disabled here only when there are no select
                    // skills, e.g. a card whose list is empty or null.
                    if(!_selectSkills.IsNotNullOrEmpty())
                    {
                        //本来はタッチ処理が移動した時に、行われるのだが、ここの処理をタッチ処理でなくVFXで処理するため、直接渡している
                        _battleMgr.BattleUIContainer.DisableMenu(false);
                        BattleLogManager.GetInstance().DisableButton();
                    }

                    // The start-of-target-selection callbacks go in as the sixth argument, so
                    // CheckEvolutionCardProcessor can return their vfx when it opens target
                    // selection; no after-drag callbacks are passed.
                    _nextProcessor = new CheckEvolutionCardProcessor(_battleMgr, _card, _inputMgr, _selectSkills, _getSkillTargetSelectTouchProcessorFunc, OnStartEvolveSkillTargetSelect);
                    return NullVfx.GetInstance();
                }

                public Wizard.Battle.View.Vfx.VfxBase Update(float dt, Camera camera)
                {
                    return NullVfx.GetInstance();
                }

                public VfxWith<ITouchProcessor> End()
                {
                    return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), _nextProcessor);
                }

                public virtual bool CheckIsEnd()
                {
                    return true;
                }
            }
        }
    }
}
