/*
 * Carries out the evolution itself in a single step. Start and Update do nothing and CheckIsEnd is
 * true at once, so all the work sits in End. End clears the view's evolution skill select flag
 * through OnEnd and reports the completed target selection when the evolution follows one. It then
 * returns the evolution vfx followed by the after-drag callbacks' vfx, with no next processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
    using Wizard.Battle.View.Vfx;
    namespace Battle
    {
        namespace Touch
        {
            public partial class EvolutionCardProcessor : ITouchProcessor
            {
                protected BattleCardBase _selectedCard;
                protected InputMgr _inputMgr;

                private List<SkillBase> _selectSkills;
                private readonly BattleManagerBase _battleMgr;
                private readonly OperateMgr _operateMgr;
                private readonly BattleCardBase _actCard;
                /// <summary>
                /// Set by callers that reach this processor after the player picked skill targets;
                /// only then does End send the completed selection.
                /// </summary>
                private readonly bool _isEvolveAfterSkillTargetSelect;
                public event Action OnEnd;

                List<BattleCardBase> _selectedCards;
                Func<VfxBase> OnAfterEvolveDragSelect;

                public EvolutionCardProcessor(
                    BattleManagerBase battleMgr,
                    BattleCardBase actCard,
                    InputMgr inputMgr,
                    List<SkillBase> selectSkills,
                    List<BattleCardBase> selectCards = null,
                    Func<VfxBase> onAfterEvolveDragSelect = null,
                    bool isEvolveAfterSkillTargetSelect = false)
                {
                    _battleMgr = battleMgr;
                    _operateMgr = battleMgr.OperateMgr;
                    _actCard = actCard;
                    _inputMgr = inputMgr;
                    _selectSkills = selectSkills;
                    // May stay null, for instance when evolving with nothing to target; End then
                    // skips the selection notice and passes null on to EvolutionCard.
                    _selectedCards = selectCards;
                    // Subscribed here so that every End clears the flag that
                    // EvolutionSimpleProcessor sets while the evolution is under way.
                    OnEnd += () => {
                        battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
                    };
                    OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
                    _isEvolveAfterSkillTargetSelect = isEvolveAfterSkillTargetSelect;
                }

                public VfxBase Start()
                {
                    return NullVfx.GetInstance();
                }

                public VfxBase Update(float dt, Camera camera)
                {
                    return NullVfx.GetInstance();
                }

                public VfxWith<ITouchProcessor> End()
                {
                    OnEnd.Call();

                    // スキル対象選択後の進化をすぐ行うためServerに通知する
                    if (_isEvolveAfterSkillTargetSelect && _selectedCards is not null && _selectedCards.Any())
                    {
                        // The last card in the list is the one reported as the completed
                        // selection, both locally and in the network message.
                        var completedCard = _selectedCards.Last();
                        // The burial rite flag is taken from the first select skill only and falls
                        // back to false when the list has none; the same value goes to the server
                        // in SendSelectSkill.
                        _battleMgr.OperateMgr.CompleteSelectCard(
                            completedCard,
                            true,
                            _actCard,
                            false,
                            _selectSkills.FirstOrDefault()?.IsBurialRite ?? false);

                        EmitHandUtility.SendSelectSkill(
                            networkSelectSkillOperation: NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect,
                            battleMgr: _battleMgr,
                            selectedCard: completedCard,
                            isAfterSkill: true,
                            selectableSkill: null,
                            selectableCard: null,
                            isBurial: _selectSkills.FirstOrDefault()?.IsBurialRite ?? false,
                            isTrueOrder: false);
                    }

                    // EvolutionCard is called while End builds its result, after the selection
                    // notice above. Its vfx plays before the after-drag callbacks' vfx, and the
                    // null processor ends the chain.
                    return new VfxWith<ITouchProcessor>(SequentialVfxPlayer.Create(
                        _operateMgr.EvolutionCard(_actCard, true, _selectedCards),
                        OnAfterEvolveDragSelect.GetAllFuncVfxResults()
                    ), null);
                }

                public virtual bool CheckIsEnd()
                {
                    return true;
                }
            }
        }
    }
}
