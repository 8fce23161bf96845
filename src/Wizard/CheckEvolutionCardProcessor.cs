/*
 * Decides which touch processor follows once an evolution has been chosen for a card. Update only
 * counts frames, so CheckIsEnd turns true after the first one. End then runs the evolution
 * preparation and picks the next step from the card's select skills: a choice picker, the skill
 * target selection built by the injected factory, or a direct EvolutionCardProcessor. When the
 * touch control reports a forced end, no next processor is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    namespace Battle
    {
        namespace Touch
        {
            public class CheckEvolutionCardProcessor : ITouchProcessor
            {
                protected InputMgr _inputMgr;
                private readonly OperateMgr _operateMgr;
                private readonly BattleManagerBase _battleManager;
                private readonly BattleCardBase _actCard;
                private SkillBase _selectSkill;

                private List<SkillBase> _selectSkills;
                /// <summary>
                /// Factory supplied by the caller for building the skill target selection step; End
                /// calls it with the card, no preselected cards, the skill list and true.
                /// </summary>
                readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
                Func<Wizard.Battle.View.Vfx.VfxBase> OnStartEvolveSkillTargetSelect;

                Func<Wizard.Battle.View.Vfx.VfxBase> OnAfterEvolveDragSelect;

                public CheckEvolutionCardProcessor(
                    BattleManagerBase battleMgr,
                    BattleCardBase actCard,
                    InputMgr inputMgr,
                    List<SkillBase> selectSkills,
                    Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc,
                    Func<Wizard.Battle.View.Vfx.VfxBase> onStartEvolveSkillTargetSelect = null,
                    Func<Wizard.Battle.View.Vfx.VfxBase> onAfterEvolveDragSelect = null)
                {
                    _battleManager = battleMgr;
                    _operateMgr = battleMgr.OperateMgr;
                    _actCard = actCard;
                    _inputMgr = inputMgr;
                    _selectSkills = selectSkills;
                    _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
                    OnStartEvolveSkillTargetSelect = onStartEvolveSkillTargetSelect;
                    OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
                }

                public VfxBase Start()
                {
                    return NullVfx.GetInstance();
                }

                /// <summary>
                /// Counts frames seen by Update; CheckIsEnd needs at least one, e.g. after the
                /// first Update _count is 1 and 0 &lt; 1 holds.
                /// </summary>
                int _count = 0;
                public VfxBase Update(float dt, Camera camera)
                {
                    ++_count;
                    return NullVfx.GetInstance();
                }

                public VfxWith<ITouchProcessor> End()
                {
                    // Runs before the forced-end check, so the evolution preparation happens even
                    // when no next processor is returned.
                    _operateMgr.BeforeEvolutionCard(_actCard);

                    VfxBase vfx = NullVfx.GetInstance();
                    ITouchProcessor rVal = null;

                    if (_battleManager.TouchControl.IsForceEnd is false)
                    {
                        // Choice skills are checked first, so a list holding one choice skill and
                        // one targeted skill goes to ChoiceTouchProcessor, not to target
                        // selection.
                        if (_selectSkills.Any(s => s.IsChoiceType))
                        {
                            var prediction = _battleManager.TouchControl.GetPrediction();
                            rVal = new ChoiceTouchProcessor(_battleManager, _actCard, prediction, _selectSkills);
                        }
                        else if (_selectSkills.IsNotNullOrEmpty())
                        {
                            // The start-of-target-selection callbacks supply the vfx returned with
                            // the factory-built processor; on the other branches the empty vfx
                            // stays.
                            vfx = OnStartEvolveSkillTargetSelect.GetAllFuncVfxResults();
                            /** スキル対象選択 */
                            rVal = _getSkillTargetSelectTouchProcessorFunc(_actCard, null, _selectSkills, true);
                        }
                        else
                        {
                            /** スキル対象を選ばないスキルが使われる進化 */
                            rVal = new EvolutionCardProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, onAfterEvolveDragSelect: OnAfterEvolveDragSelect);
                        }
                    }

                    return new VfxWith<ITouchProcessor>(vfx, rVal);
                }

                public virtual bool CheckIsEnd()
                {
                    return 0 < _count;
                }
            }
        }
    }
}
