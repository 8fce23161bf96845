/*
 * Plays the draw of a token that turns into another card. Outside recovery, the drawn cards are
 * stacked at a fixed start point, the spawn effect plays and the last card flips face up.
 * TokenTransform then swaps the last card of the first list for the last card of the second. After
 * that, the second list is spread out and moved to the hand. TokenTransform is static and builds
 * its sequence by itself, returning NullVfx when there is nothing to swap.
 */
using UnityEngine;
using Wizard.Battle.Brave;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    public class DrawSpecialTokenVfx : SpreadOutVfx
    {
        /// <summary>
        /// TURN_TIME is used both as the length of the half-turn tween and as the wait after it, so
        /// the card swap starts when the turn ends.
        /// </summary>
        private static readonly float TURN_TIME = 0.5f;
        private static readonly float END_MOVE_TIME = 0.1f;
        public static readonly Vector3 CARD_EFFECT_ROTATION = new Vector3(-10f, 0f, 0f);
        /// <summary>
        /// iTween.RotateBy counts in whole turns, so 0.5 on y is a half turn of 180 degrees.
        /// </summary>
        private static readonly float CARD_ROTATE_Y = 0.5f;

        public DrawSpecialTokenVfx(List<BattleCardBase> beforeTransformDrawList, List<BattleCardBase> afterTransformDrawList, VfxBase spawnEffectVfx, BattlePlayerBase selfBattlePlayer, SkillBase skill, float beforeTransformWaitTime = 0f, float afterTransformWaitTime = 0.2f, string effectPath = "cmn_token_draw_1")
        {
            // During recovery the staging and flip are skipped, but the transform, spread and move
            // to hand are still registered. TokenTransform itself returns NullVfx in that case.
            if (!selfBattlePlayer.BattleMgr.IsRecovery)
            {
                // Last() throws on an empty list, so outside recovery beforeTransformDrawList must
                // hold at least one card.
                var lastToken = beforeTransformDrawList.Last();
                var spawnVfxs = SequentialVfxPlayer.Create();

                //初期配置に設定
                _isVisible = true;
                spawnVfxs.Register(InstantVfx.Create(() =>
                {
                    var max = beforeTransformDrawList.Count - 1;
                    // Cards are pushed back 5 units in z per step from the end. With three cards,
                    // index 2 sits at z -330, index 1 at -325 and index 0 at -320.
                    for (var i = max; i >= 0; --i)
                    {
                        var card = beforeTransformDrawList[i];
                        //初期位置に設定
                        card.BattleCardView.GameObject.transform.localPosition = new Vector3(0f, -50f, -330f + (max - i) * 5);
                        card.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(-10f, GetRotationY, 1.5f);
                    }
                }));

                spawnVfxs.Register(spawnEffectVfx);

                spawnVfxs.Register(InstantVfx.Create(() =>
                {
                    // The last token starts tilted the other way and turned 180 degrees on y, then
                    // is shown and tweened over 0.2 seconds to x -10 and the same y as the rest of
                    // the stack.
                    lastToken.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(10f, -180f, 1.5f);
                    lastToken.BattleCardView.GameObject.SetActive(true);
                    iTween.RotateTo(
                        lastToken.BattleCardView.GameObject,
                        iTween.Hash(
                            "x", -10f,
                            "y", GetRotationY,
                            "time", 0.2f,
                            "islocal", true,
                            "easetype", iTween.EaseType.easeOutExpo)
                    );
                }));
                // Waits out the 0.2 second flip so the transform does not begin mid-rotation.
                spawnVfxs.Register(WaitVfx.Create(0.2f));

                Register(spawnVfxs);
            }

            Register(TokenTransform(beforeTransformDrawList, afterTransformDrawList, beforeTransformWaitTime, afterTransformWaitTime, effectPath, skill));
            Register(CreateSpreadOutVfx(afterTransformDrawList, true));
            Register(selfBattlePlayer.MoveToHand(afterTransformDrawList));
        }

        /// <summary>
        /// 実際のトケン変身演出
        /// </summary>
        /// <param name="beforeTransformDrawList"></param>
        /// <param name="afterTransformDrawList"></param>
        /// <param name="beforeTransformWaitTime"></param>
        /// <param name="afterTransformWaitTime"></param>
        /// <param name="effectPath"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        public static VfxBase TokenTransform(List<BattleCardBase> beforeTransformDrawList, List<BattleCardBase> afterTransformDrawList, float beforeTransformWaitTime, float afterTransformWaitTime, string effectPath, SkillBase skill)
        {
            // LastOrDefault gives null on an empty list, which leads to the NullVfx return instead
            // of an exception.
            var beforeTransformCard = beforeTransformDrawList.LastOrDefault();
            var afterTransformCard = afterTransformDrawList.LastOrDefault();

            // Passed as a function, so the effect position is read from the first card each time
            // it is asked for rather than fixed now.
            Func<Vector3> getPosition = () => {return beforeTransformDrawList[0].BattleCardView.GameObject.transform.position;};
            // The effect is created even when the swap is skipped; its LoadingVfx and MainVfx only
            // play inside the sequence below.
            var vfxWithLoading = skill.CreateSkillEffectFromPath(effectPath, "se_" + effectPath, skill.SkillPrm.resourceMgr, EffectMgr.EngineType.SHURIKEN, EffectMgr.MoveType.DIRECT, getPosition, getPosition, 0f, Color.clear);

            if (beforeTransformCard != null && afterTransformCard != null && !BattleManagerBase.GetIns().IsRecovery)
            {
                var effectPrepareLoadingVfx = vfxWithLoading.LoadingVfx;

                return SequentialVfxPlayer.Create(
                    UIManager.GetInstance().CreateNowLoadingVfx(effectPrepareLoadingVfx),
                    WaitVfx.Create(beforeTransformWaitTime),
                    InstantVfx.Create(() =>
                    {
                        // Stops any tween still running on the card, such as the flip, so the half
                        // turn starts from its current rotation.
                        iTween.Stop(beforeTransformCard.BattleCardView.GameObject);
                        iTween.RotateBy(
                            beforeTransformCard.BattleCardView.GameObject,
                            iTween.Hash(
                                "y", CARD_ROTATE_Y,
                                "time", TURN_TIME,
                                "easetype", iTween.EaseType.easeInQuint
                            )
                        );
                    }),
                    WaitVfx.Create(TURN_TIME),
                    InstantVfx.Create(() =>
                    {
                        // 演出が実行されるケースと実行されないケースがあり、実行されない場合を考慮して次の回転処理をここに移動している
                        iTween.RotateTo(
                                            afterTransformCard.BattleCardView.GameObject,
                                            iTween.Hash(
                                                "rotation", CARD_EFFECT_ROTATION,
                                                "time", END_MOVE_TIME,
                                                "easetype", iTween.EaseType.easeInOutQuint)
                                        );
                    }),
                    ParallelVfxPlayer.Create(
                        InstantVfx.Create(() =>
                        {
                            var afterTran = afterTransformCard.BattleCardView.Transform;
                            var beforeTran = beforeTransformCard.BattleCardView.Transform;

                            // The new card takes the old card's world position and rotation first.
                            // Assigning parent afterwards keeps that world pose. The sibling index
                            // is set last because it only has meaning among the new parent's
                            // children.
                            afterTran.position = beforeTran.position;
                            afterTran.rotation = beforeTran.rotation;
                            afterTran.parent = beforeTran.parent;
                            afterTran.localScale = beforeTran.localScale;
                            afterTran.SetSiblingIndex(beforeTran.GetSiblingIndex());

                            // The old card is moved under the banish parent and hidden, leaving
                            // only the new card in its place.
                            beforeTran.SetParent(beforeTransformCard.SelfBattlePlayer.BattleView.BanishParent.transform);

                            beforeTransformCard.BattleCardView.GameObject.SetActive(false);

                            afterTransformCard.BattleCardView.GameObject.SetActive(true);
                        }),
                        vfxWithLoading.MainVfx
                    ),
                    WaitVfx.Create(afterTransformWaitTime));
            }
            return NullVfx.GetInstance();
        }
    }
}
