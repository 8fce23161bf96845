/*
 * Plays cost-change highlights on hand cards and queues each card's hand-cost recalculation. The
 * constructor builds one up or down effect name and sound name per card and registers their
 * loading. It then collects the CalcHandCost vfx of most cards into one parallel group. At play
 * time the main step decides which cards get a highlight, adds the remaining cards with the
 * special id, and registers the highlight group and then the cost group. effectObjectList is
 * passed to the loader and later read by card position.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    public class
        CostChangeVfx : VfxWithLoadingSequential
    {
        private const string COST_DOWN_EFFECT = "stt_act_costdown_1";
        private const string COST_DOWN_EFFECT_SE = "se_stt_act_costdown_1";
        
        private const string COST_UP_EFFECT = "stt_act_costup_1";
        private const string COST_UP_EFFECT_SE = "se_stt_act_costup_1";

        /// <summary>
        /// Cards with this id get their cost recalculated after their highlight is registered,
        /// so the cost shows with the effect, or in the main step when no highlight plays; with
        /// isStop set they are recalculated with the others.
        /// </summary>
        private const int LORD_ATOMY_ID = 101541020;  // ログアトミー（cost:15以上のカードのコスト変動の演出をカードの枠外に移動してコストを表示するカード）
        
        public CostChangeVfx(
            List<BattleCardBase> targetList,
            bool isSpellCharge,
            List<bool> isCostUpList,
            bool isStop)
        {
            // These lists hold one name per isCostUpList entry, and the main step reads the loaded
            // objects by targetList index, so isCostUpList has to line up with targetList one to
            // one.
            List<string> costDownEffect= new List<string>();
            List<string> costDownSe= new List<string>();
            List<GameObject> effectObjectList = new List<GameObject>();

            // cost変動の方向に対応したエフェクトを指定
            for (int i = 0; i < isCostUpList.Count; i++)
            {
                var effectName = isCostUpList[i] ? COST_UP_EFFECT: COST_DOWN_EFFECT;
                var seName = isCostUpList[i] ? COST_UP_EFFECT_SE: COST_DOWN_EFFECT_SE;
                costDownEffect.Add(effectName);
                costDownSe.Add(seName);
            }

            // Loading is skipped when there are no targets or when isStop or isSpellCharge is set;
            // those flags also block every highlight later, so the only effect of skipping is an
            // empty effectObjectList.
            if (targetList.Count != 0 && !isStop && !isSpellCharge)
            {
                RegisterToLoadingVfx(new WaitLoadEffectAndSetSeParallelVfx(costDownEffect, costDownSe, effectObjectList));
            }

            var costChangeVfx = ParallelVfxPlayer.Create();
            for (var i = 0; i < targetList.Count; i++)
            {
                // Example: with isStop false, a card with LORD_ATOMY_ID is left out here; with
                // isStop true, every card's CalcHandCost vfx is registered now.
                if (targetList[i].BaseParameter.BaseCardId != LORD_ATOMY_ID || isStop)
                {
                    costChangeVfx.Register(targetList[i].CalcHandCost(true, false));
                }
            }

            RegisterToMainVfx(InstantVfx.Create(() =>
            {
                var parallelVfx = ParallelVfxPlayer.Create();
                for (var i = 0; i < targetList.Count; i++)
                {
                    var target = targetList[i];
                    // costRegistered starts false only for special-id cards when isStop is not
                    // set, because every other card was already added in the constructor.
                    var costRegistered = isStop || target.BaseParameter.BaseCardId != LORD_ATOMY_ID;
                    if ((target.IsPlayer || GameMgr.GetIns().IsAdminWatch) && !isStop && !isSpellCharge &&
                        //コストが変わったカードが手札にある場合は演出を再生
                        target.IsInHand &&
                        //魔法カードではない、インプレイカードではない
                        !target.IsActionCard && !target.IsInplay &&
                        //墓地に無い
                        !target.SelfBattlePlayer.CemeteryList.Any(c => c == target)
                    )
                    {
                        GameObject effectObject;
                        // Guards indexing by i: if loading was skipped or returned a different
                        // count, no effect plays, and cards with the special id are recalculated
                        // without a highlight in that case.
                        if (targetList.Count == effectObjectList.Count)
                        {
                            effectObject = effectObjectList[i];
                            parallelVfx.Register(
                                new PlayEffectAndSeVfx(() => { return effectObject; },
                                    target.BattleCardView.Transform, false, false, true)
                            );
                            
                            if (target.BaseParameter.BaseCardId == LORD_ATOMY_ID)
                            {
                                costChangeVfx.Register(target.CalcHandCost(true, false));
                                costRegistered = true;
                            }
                        }
                    }

                    // Catches a special-id card that got no highlight (opponent's card without
                    // admin watch, not in hand, or a count mismatch), so its cost is still
                    // recalculated exactly once.
                    if (!costRegistered)
                    {
                        costChangeVfx.Register(target.CalcHandCost(true, false));
                    }
                }

                // The highlight group is registered ahead of the cost group.
                RegisterToMainVfx(parallelVfx);
                RegisterToMainVfx(costChangeVfx);
            }));
        }
    }
}
