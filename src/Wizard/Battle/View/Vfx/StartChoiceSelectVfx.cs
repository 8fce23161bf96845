/*
 * Starts choice selection: it moves a set of candidate cards in front of the camera and then opens
 * the choice UI for the acting card. The constructor registers one sequence, or nothing during
 * recovery. The sequence dims the screen, hides attack effects, tracks the acting card's hand
 * position, loads missing card resources and swaps in evolved art. It then stacks or spreads the
 * candidates face down in the choice holder, and finally runs the UI reveal in parallel with the
 * card layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{

    public partial class StartChoiceSelectVfx : SequentialVfxPlayer
    {
        private IList<BattleCardBase> _targetCards;
        private BattleCardBase _actCard;
        private BattleCardBase _accelerateCard;
        /// <summary>
        /// Local Y of 180° leaves each choice card showing its back when placed.
        /// </summary>
        private readonly Vector3 CARD_REVERSE_ROTATION = new Vector3(0f, 180f, 0f);
        /// <summary>
        /// Applied to each choice card's wrap object when it is moved to the choice holder.
        /// </summary>
        private readonly Vector3 CHOICE_CARD_SCALE = new Vector3(4.0f,4.0f,31.25f);//28.75 + 2.5 = 31.25

        /// <summary>
        /// The choice UI is shown this many seconds after the card layout begins.
        /// </summary>
        public const float CHOICE_UI_TIME = 0.3f;//UIが出現するまでの時間

        public StartChoiceSelectVfx(BattleCardBase actCard, IList<BattleCardBase> targetCards, SkillBase skill, BattleCardBase accelerateCard, bool isHandSelect, bool isEvolve, bool isChoiceBrave)
        {
            // During recovery no vfx is registered and the card fields stay unset.
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            _targetCards = targetCards;
            _actCard = actCard;
            _accelerateCard = accelerateCard;

            Register(StartSelectVfx(isHandSelect, skill, isEvolve, isChoiceBrave));
        }

        private VfxBase StartSelectVfx(bool isHandSelect, SkillBase skill, bool isEvolve, bool isChoiceBrave)
        {
            var sequentialVfxPlayer = SequentialVfxPlayer.Create();

            sequentialVfxPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                BattleManagerBase.GetIns().SubUIOverLayBG.PlayForward();
            }));
            sequentialVfxPlayer.Register(HideNonTargetCardAttackEffects());

            ParallelVfxPlayer effectVfxPlayer = ParallelVfxPlayer.Create();
            // The act card's active flag decides the hand handling below; its position is captured
            // now as a fallback.
            bool isActCardInHand = this._actCard.BattleCardView.GameObject.activeSelf;
            Vector3 startCardPosition = _actCard.BattleCardView.Transform.position;
            if (isActCardInHand)
            {
                sequentialVfxPlayer.Register<InstantVfx>(InstantVfx.Create(() => {
                    // Re-reads the position at play time, so the candidates start from where the
                    // act card is when the sequence reaches this step.
                    startCardPosition = _actCard.BattleCardView.Transform.position;
                    }));
                if (isHandSelect)
                {
                    sequentialVfxPlayer.Register(WaitVfx.Create(0.01f));//SetOnMoveより高速で動くので遅延
                    sequentialVfxPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
                    {
                        _actCard.BattleCardView.GameObject.SetActive(false);
                    }));
                }
                // Passes a copy of the targets as a list to the not-cancel collider setup.
                sequentialVfxPlayer.Register<InstantVfx>(
                    InstantVfx.Create(
                        () => _actCard.SelfBattlePlayer.BattleView.SetNotCancelCollider(
                            _targetCards.ToList(), true )));
            }

            var unloadCards = new List<BattleCardBase>();
            var existsAfterImageEvoCards = new List<BattleCardBase>();
            foreach (var card in this._targetCards)
            {
                if (!card.BattleCardView.IsLoadResorces)
                {
                    unloadCards.Add(card);
                }
                if (card.IsChoiceEvolutionCard)
                {
                    existsAfterImageEvoCards.Add(card);
                }
            }

            // Only cards whose resources are not yet loaded are loaded, and the sequence waits for
            // this player before placing cards.
            effectVfxPlayer.Register(BattleManagerBase.GetIns().LoadCardResources(unloadCards, false));
            sequentialVfxPlayer.Register(effectVfxPlayer);


            var afterImageVfx = SequentialVfxPlayer.Create();
            for (int i = 0; i < existsAfterImageEvoCards.Count; i++)
            {
                var card = existsAfterImageEvoCards[i];
                // Loading the material precedes the instant step that installs it, so
                // GetCardImageMaterial finds it loaded.
                afterImageVfx.Register(card.ResourceMgr.LoadCardImageMaterial(card.BaseParameter.CardId, true, true));
                afterImageVfx.Register<InstantVfx>(InstantVfx.Create(()=>
                {
                    var cardTemplate = card.BattleCardView.CardTemplate;
                    var material = card.ResourceMgr.GetCardImageMaterial(card.BaseParameter.CardId, true, true);
                    CardShaderDefine.ReplaceShader(material);
                    foreach (var lod in cardTemplate.CardNormalTemp.GetComponent<LODGroup>().GetLODs())
                    {
                        var materials = lod.renderers[0].materials;
                        // Replaces material slot 1 on the first renderer of every LOD level, so
                        // the evolved art appears at any distance.
                        materials[1] = material;
                        lod.renderers[0].materials = materials;
                    }
                }));
                (card as UnitBattleCard).Evolution(true);
                card.BattleCardView.UpdateParameterView(card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, card.IsInplay);
            }
            sequentialVfxPlayer.Register(afterImageVfx);

            sequentialVfxPlayer.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                //カメラ側へ移動させる
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_HAND_MOVE_CENTER, false);
                var choiceCardHolderTrans = BattleManagerBase.GetIns().ChoiceCardHolder.transform;
                // Spread positions are computed only for evolve or brave choices; otherwise every
                // candidate is placed on the act card's position.
                var choicePositions = isEvolve || isChoiceBrave ? SkillSelectHandCardsVfx.CalculatePositions(_targetCards.Count, true) : null;
                for (int i = 0; i < _targetCards.Count; i++)
                {
                    var view = _targetCards[i].BattleCardView;
                    // Tweens are stopped before reparenting, so no running animation can override
                    // the new placement.
                    iTween.Stop(view.CardWrapObject);
                    iTween.Stop(view.GameObject);

                    view.Transform.SetParent(choiceCardHolderTrans);
                    view.GameObject.transform.position = (isEvolve || isChoiceBrave) ? choicePositions[i] : startCardPosition;
                    view.GameObject.transform.localEulerAngles = CARD_REVERSE_ROTATION;
                    view.CardWrapObject.transform.localScale = CHOICE_CARD_SCALE;
                }
            }));

            // The UI opens for the accelerate card if one is set, otherwise for the act card,
            // after a 0.3 s wait.
            var resultVfx = SequentialVfxPlayer.Create(WaitVfx.Create(CHOICE_UI_TIME),
                                                       InstantVfx.Create(() =>
                                                           _actCard.SelfBattlePlayer.BattleView.ShowChoiceSelectUI(
                                                               _accelerateCard ?? _actCard, _targetCards, skill,
                                                               isEvolve, isChoiceBrave)
            ));
            // The UI reveal and the card layout run in parallel, so the UI appears 0.3 s into the
            // cards' movement.
            var skillResult = ParallelVfxPlayer.Create(resultVfx);
            var handPosition = new SkillSelectHandCardsVfx(this._targetCards,
                (isEvolve || isChoiceBrave) ? SkillSelectHandCardsVfx.Kind.CHOICE : SkillSelectHandCardsVfx.Kind.DEFAULT);
            skillResult.Register(handPosition);
            sequentialVfxPlayer.Register(skillResult);

            return sequentialVfxPlayer;
        }

        private VfxBase HideNonTargetCardAttackEffects()
        {
            var parallel = ParallelVfxPlayer.Create();
            // Attack effects are hidden for the player's side always and for the enemy side as
            // well when IsAdminWatch is set.
            parallel.Register(BattleManagerBase.GetIns().BattlePlayer.BattleView.HideCardAttackEffects(this._targetCards));
            if (GameMgr.GetIns().IsAdminWatch)
            {
                parallel.Register(BattleManagerBase.GetIns().BattleEnemy.BattleView.HideCardAttackEffects(this._targetCards));
            }
            return parallel;
        }
    }
}
