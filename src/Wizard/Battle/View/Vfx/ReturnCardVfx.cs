/*
 * Returns cards from the field to their owners' hands as one ordered sequence. First it plays the
 * return effect and sound. In parallel it plays the protection display, a reset of each card's
 * look and stats to its hand form, and a swap to the card's normal image. Next the cards line up
 * in rows, leave the in-play view, move into the hand, and the enemy's returned meshes are hidden.
 * During recovery the effect, protection and line-up animations are skipped, but the state changes
 * still run in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ReturnCardVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Horizontal gap between neighbouring cards in a line-up row, in the local space used by
        /// the move tween.
        /// </summary>
        private const float cardWidth = 200f;

        /// <summary>
        /// Row position used when only enemy cards return.
        /// </summary>
        private const float enemyCenterY = -225;
        private const float enemyCenterZ = -135;

        /// <summary>
        /// Row position used when only player cards return.
        /// </summary>
        private const float playerCenterY = 55f;
        private const float playerCenterZ = -135f;

        /// <summary>
        /// When both sides return cards, enemy cards take this top row and player cards take the
        /// bottom row below.
        /// </summary>
        private const float topY = -40;
        private const float topZ = -130;
        private const float bottomY = -40;
        private const float bottomZ = -80;

        /// <summary>
        /// Each list is assumed to hold cards of a single owner, because the removal and
        /// move-to-hand steps take the player from the list's first card.
        /// </summary>
        public ReturnCardVfx(List<BattleCardBase> playerCardsToReturn, List<BattleCardBase> enemyCardsToReturn, IBattleResourceMgr resourceMgr)
        {
            var returnEffectVfx = ParallelVfxPlayer.Create();
            var delayForPlayingEffect = ParallelVfxPlayer.Create();

            // Recovery builds only the reset and image-swap steps, so no effect, sound or
            // protection display is queued.
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                //リカバリー中はエフェクト再生、プロテクト表示をスキップ
                foreach (var playerCard in playerCardsToReturn)
                {
                    delayForPlayingEffect.Register(CreateInPlayToHandCardVfx(playerCard));
                    delayForPlayingEffect.Register(NormalImageChangeVfx(playerCard, resourceMgr));
                    // Player cards get SetOnDraw(true) in both branches. Enemy cards get it only
                    // during admin watch, and never during recovery.
                    playerCard.SetOnDraw(true);
                }

                foreach (var enemyCard in enemyCardsToReturn)
                {
                    delayForPlayingEffect.Register(CreateInPlayToHandCardVfx(enemyCard));
                    delayForPlayingEffect.Register(NormalImageChangeVfx(enemyCard, resourceMgr));
                }
            }
            else
            {
                foreach (var playerCard in playerCardsToReturn)
                {
                    // The protection display goes into the same parallel group as the reset, so it
                    // starts together with the reset and image swap.
                    delayForPlayingEffect.Register(playerCard.SkillApplyInformation.CreateVfxSkillProtection());
                    delayForPlayingEffect.Register(CreateInPlayToHandCardVfx(playerCard));
                    delayForPlayingEffect.Register(NormalImageChangeVfx(playerCard, resourceMgr));

                    returnEffectVfx.Register(CreateReturnEffectVfx(playerCard));
                    playerCard.SetOnDraw(true);
                }

                foreach (var enemyCard in enemyCardsToReturn)
                {
                    delayForPlayingEffect.Register(enemyCard.SkillApplyInformation.CreateVfxSkillProtection());
                    delayForPlayingEffect.Register(CreateInPlayToHandCardVfx(enemyCard));
                    delayForPlayingEffect.Register(NormalImageChangeVfx(enemyCard, resourceMgr));

                    returnEffectVfx.Register(CreateReturnEffectVfx(enemyCard));
                    if (GameMgr.GetIns().IsAdminWatch)
                    {
                        enemyCard.SetOnDraw(true);
                    }
                }


                // The sound is queued once for the whole batch, not once per card.
                if (playerCardsToReturn.Any() || enemyCardsToReturn.Any())
                {
                    //SE
                    returnEffectVfx.Register(InstantVfx.Create(() =>
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_RETURN_1);
                    }));
                }
                else
                {
                    // Leaves the sequence empty when neither side returns anything. This early
                    // exit exists only outside recovery; during recovery the later steps are built
                    // even for empty lists.
                    return;
                }

            }

            //カードを並び替えるやつ
            var lineUpAndCountVfx = ParallelVfxPlayer.Create();
            if (playerCardsToReturn.Any())
            {
                // The in-play view that removes the cards is the one belonging to the first card's
                // owner.
                var removePlayerCardVfx = playerCardsToReturn[0].SelfBattlePlayer.BattleView.InPlayView.CreateRemoveCardsFromViewVfx(playerCardsToReturn.ConvertToViewList());
                lineUpAndCountVfx.Register(removePlayerCardVfx);
            }

            if (enemyCardsToReturn.Any())
            {
                var removeEnemyCardVfx = enemyCardsToReturn[0].SelfBattlePlayer.BattleView.InPlayView.CreateRemoveCardsFromViewVfx(enemyCardsToReturn.ConvertToViewList());
                lineUpAndCountVfx.Register(removeEnemyCardVfx);
            }

            // Registration order is play order. The return effect runs first, then the reset and
            // image swap, the line-up, removal from the in-play view, the move to hand, and
            // finally hiding the enemy meshes.
            Register(returnEffectVfx);
            Register(delayForPlayingEffect);


            Register(CreateLineUpCardsVfx(playerCardsToReturn, enemyCardsToReturn));
            Register(lineUpAndCountVfx);
            Register(CreateReturnCardsToHandVfx(playerCardsToReturn, enemyCardsToReturn));
            Register(HandViewBase.CreateHideCardMeshesVfx(enemyCardsToReturn));
        }

        /// <summary>
        /// Returns one parallel group. An instant step resets transform, meshes, labels and icons,
        /// and alongside it run the stat refreshes and the chant-count removal.
        /// </summary>
        protected VfxBase CreateInPlayToHandCardVfx(BattleCardBase targetCard)
        {
            ParallelVfxPlayer retVfx = ParallelVfxPlayer.Create();

            var targetCardView = targetCard.BattleCardView;

            retVfx.Register(InstantVfx.Create(() =>
            {
                // Running tweens are stopped first so they cannot keep moving or rotating the card
                // after its transform is zeroed below.
                iTween.Stop(targetCardView.CardWrapObject);
                iTween.Stop(targetCardView.GameObject);

                Transform tr = targetCardView.CardWrapObject.transform;
                tr.localPosition = Vector3.zero;
                tr.localRotation = Quaternion.identity;

                // The view is reset from the card's base parameter before the template parts are
                // toggled, so the toggles below are applied last.
                targetCardView.ResetCardView(targetCard.BaseParameter);

                //見た目を修正
                CardTemplate template = targetCardView.CardTemplate;
                // The field-only meshes and labels are swapped for the normal ones only when
                // IsField is false. The field normal mesh and the card normal mesh are switched
                // whatever that flag is.
                if (!targetCard.IsField)
                {
                    //フィールドに出ていたカードなら、アイコンや進化エフェクトなどを消す。
                    template.FieldEvolMeshTemp.gameObject.SetActive(false);
                    template.AtkLabelTemp.transform.parent.gameObject.SetActive(false);
                    template.LifeLabelTemp.transform.parent.gameObject.SetActive(false);
                    template.NormalAtkLabelTemp.gameObject.SetActive(true);
                    template.NormalLifeLabelTemp.gameObject.SetActive(true);
                }
                template.FieldNormalMeshTemp.gameObject.SetActive(false);
                template.CardNormalTemp.gameObject.SetActive(true);

                //アイコン削除
                template.SkillIconTemp.gameObject.SetActive(false);
                // Besides hiding the template's skill icon, this also clears the icons that are no
                // longer needed.
                targetCard.BattleCardView.BattleCardIconAnimations.DeleteUnneededSkillIcons();

                //見た目を表面に
                targetCardView.Transform.localRotation = Quaternion.Euler(new Vector3(-10f, 180, 0f));

            }));

            //ステータス初期化
            if (targetCard.IsUnit)
            {
                // Passing Life as current, maximum and base makes all three values equal, so
                // GetParameterHealthFrameColor returns the plain health frame colour instead of a
                // damaged or reduced one.
                retVfx.Register(new RefreshHealthVfx(targetCardView, targetCard.Life, targetCard.Life, targetCard.Life));
                retVfx.Register(new RefreshAttackVfx(targetCardView, targetCard.Atk, targetCard.BaseAtk));
            }
            // Chant count removal is queued for every card, unit or not.
            retVfx.Register(new RemoveChantCountVfx(targetCardView));
            return retVfx;
        }

        /// <summary>
        /// Gives NullVfx during recovery. Otherwise it gives an instant step that turns off the
        /// evolve frame effect on units and starts the return effect at the card's world position.
        /// </summary>
        protected VfxBase CreateReturnEffectVfx(BattleCardBase targetCard)
        {
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }

            return InstantVfx.Create(
                () =>
                {
                    //進化エフェクト切る
                    if (targetCard.IsUnit)
                    {
                        targetCard.BattleCardView.CardTemplate.FrameEffectEvolve.SetActive(false);
                    }

                    //リターンエフェクト
                    GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_RETURN_1, targetCard.BattleCardView.Transform.position,targetCard.BattleCardView.GameObject);
                }
            );
        }


        /// <summary>
        /// Picks one centred row for the side that has cards, or two rows when both sides do. A 0.5
        /// second wait follows, matching the 0.5 second tweens started by the instant steps, which
        /// end at once.
        /// </summary>
        protected VfxBase CreateLineUpCardsVfx(List<BattleCardBase> playerCardsToReturn, List<BattleCardBase> enemyCardsToReturn)
        {
            var playerCardsToReturnAny = playerCardsToReturn.Any();
            var enemyCardsToReturnAny = enemyCardsToReturn.Any();

            var notBothCardListsNotEmpty = !(playerCardsToReturnAny && enemyCardsToReturnAny);
            var parallelVfx = ParallelVfxPlayer.Create();

            // True when at most one list has cards. If both are empty, neither inner branch runs
            // and only the wait remains.
            if (notBothCardListsNotEmpty)
            {
                if (playerCardsToReturnAny)
                {
                    parallelVfx.Register(CreateLineUpSingleRowVfx(playerCardsToReturn, playerCenterY, playerCenterZ, true));
                }
                else if (enemyCardsToReturnAny)
                {
                    parallelVfx.Register(CreateLineUpSingleRowVfx(enemyCardsToReturn, enemyCenterY, enemyCenterZ, false));
                }
            }
            else
            {
                // With both sides present, the enemy row goes on top and the player row on the
                // bottom.
                parallelVfx.Register(CreateLineUpSingleRowVfx(enemyCardsToReturn, topY, topZ, false));
                parallelVfx.Register(CreateLineUpSingleRowVfx(playerCardsToReturn, bottomY, bottomZ, true));
            }

            return SequentialVfxPlayer.Create(
                parallelVfx,
                WaitVfx.Create(0.5f)
            );
        }

        /// <summary>
        /// Each card gets an instant step that starts a 0.5 second move to its slot in the row and
        /// a turn to y 0 that also shows the card name. During recovery it returns NullVfx instead.
        /// </summary>
        protected VfxBase CreateLineUpSingleRowVfx(List<BattleCardBase> cardsToReturn, float yCoord, float zCoord, bool isPlayer)
        {
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }

            var returnVfx = ParallelVfxPlayer.Create();

            for (int i = 0; i < cardsToReturn.Count; i++)
            {
                // The slot is worked out when the effect is built, from the card's index and the
                // row size, not when it plays.
                var positionInRow = new Vector3(CalculateXCoordInRow(i, cardsToReturn.Count, isPlayer),
                    yCoord,
                    zCoord);

                // Copied into a per-iteration local so each closure moves its own card.
                var currentCardToReturn = cardsToReturn[i];

                returnVfx.Register(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(currentCardToReturn.BattleCardView.GameObject,
                        iTween.Hash("position", positionInRow,
                        "time", 0.5f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutExpo
                        ));

                    OpenCardVfx.RotateToAndShowCardName(currentCardToReturn.BattleCardView, iTween.Hash("y", 0, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
                }));
            }

            return returnVfx;
        }

        /// <summary>
        /// Centres the row on x 0, and the enemy row is mirrored. For a player row of 3 cards,
        /// invert is -1, so the x values are -200, 0 and 200 for indices 0 to 2. An enemy row of 3
        /// gives 200, 0 and -200. A single card sits at 0, and two player cards sit at -100 and
        /// 100.
        /// </summary>
        protected float CalculateXCoordInRow(int indexInLine, int totalNumberOfCardsInLine, bool isPlayer)
        {
            var invert = isPlayer ? -1f : 1f;
            return -invert * cardWidth * indexInLine + invert * cardWidth * ((totalNumberOfCardsInLine - 1) / 2f);
        }

        /// <summary>
        /// Runs each side's move-to-hand in parallel, using the owner of the first card in each
        /// list.
        /// </summary>
        protected VfxBase CreateReturnCardsToHandVfx(List<BattleCardBase> playerCardsToReturn, List<BattleCardBase> enemyCardsToReturn)
        {
            var returnVfx = ParallelVfxPlayer.Create();

            if (playerCardsToReturn.Any())
            {
                returnVfx.Register(playerCardsToReturn[0].SelfBattlePlayer.MoveToHand(playerCardsToReturn));
            }

            if (enemyCardsToReturn.Any())
            {
                returnVfx.Register(enemyCardsToReturn[0].SelfBattlePlayer.MoveToHand(enemyCardsToReturn));
            }
            return returnVfx;
        }


        /// <summary>
        /// A sequence that loads the card's normal image material and then applies it to the card
        /// mesh. Any exception thrown while building the steps is logged and gives NullVfx, so the
        /// return still goes on without the image swap.
        /// </summary>
        protected VfxBase NormalImageChangeVfx(BattleCardBase card, IBattleResourceMgr resourceMgr)
        {
            var vfxQueue = SequentialVfxPlayer.Create();
            try
            {
                // The load step comes before the apply step, so GetCardImageMaterial runs only
                // after the load has finished.
                vfxQueue.Register(resourceMgr.LoadCardImageMaterial(card.BaseParameter.CardId, false, card.IsUnit));
                vfxQueue.Register(
                    InstantVfx.Create(() =>
                    {
                        try
                        {
                            var template = card.BattleCardView.GameObject.GetComponent<CardTemplate>();
                            var material = resourceMgr.GetCardImageMaterial(card.BaseParameter.CardId, false, card.IsUnit);
                            //LODすべてのマテリアルに適用
                            foreach (var lod in template.CardNormalTemp.GetComponent<LODGroup>().GetLODs())
                            {
                                // Renderer.materials returns a copy of the array, so slot 1 is
                                // edited on that copy and the array is assigned back. Only the
                                // first renderer of each LOD level is changed.
                                var materials = lod.renderers[0].materials;
                                materials[1] = material;
                                lod.renderers[0].materials = materials;

                                    //進化ユニットなら
                                    if (card.IsUnit)
                                    {
                                        var withlEvolveMaterials = template.FieldEvolMeshTemp.materials;
                                        // For units, the evolve mesh gets a frame chosen by rarity
                                        // in slot 0 and the same image material in slot 1.
                                        withlEvolveMaterials[0] = SBattleLoad.CardFrameMaterialHolder.GetInPlayEvolveUnitFrame(card.BaseParameter.Rarity);
                                        withlEvolveMaterials[1] = material;
                                        template.FieldEvolMeshTemp.materials = withlEvolveMaterials;
                                    }
                            }
                        }
                        catch (Exception e)
                        {
                            // Errors while applying are logged and swallowed, so a failed swap
                            // does not stop the sequence around it.
                            LocalLog.AccumulateTraceLog(e + "");
                        }
                    })
                );
            }
            catch (Exception e)
            {
                LocalLog.AccumulateTraceLog(e + "");
                return NullVfx.GetInstance();
            }

            return vfxQueue;
        }
    }
}
