/*
 * Enemy-side battle view. It overrides the shared player view so that the opponent's hand, play
 * queue, in-play area and choice-brave button behave for a player the local user does not control.
 * Most overrides build effects from SequentialVfxPlayer, ParallelVfxPlayer, InstantVfx and WaitVfx
 * and return them, so the visual work happens when the caller plays the effect, in registration
 * order. Setup must run before any choice-brave member gets past its format check, because Setup
 * finds EnemyChoiceBraveButtonUI and moves it under the 3D container. IsSelecting is cleared by
 * Setup, RegisterPlayCard and DisableSettingFlag, set by UpdateHandsSelectState, and read by
 * SetTouchable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
/// <summary>
/// 敵プレイヤービュー
/// </summary>
public class BattleEnemyView : BattlePlayerViewBase
{
    //手札表示
    protected override string HandDeckObjectName => "EHandDeck";
    //フィールドに出たカード表示
    protected override string InPlayCardObjectName => "EFieldCard";
    //墓地表示
    protected override string CemeteryObjectName => "EnemyCemetery";
    //除外ゾーン表示
    protected override string BanishObjectName => "EnemyBanish";

    /// <summary>
    /// Assigned in Setup, so it is unset before that; the choice-brave members below reach it only
    /// after their Avatar-format check passes.
    /// </summary>
    public EnemyChoiceBraveButtonUI EnemyChoiceBraveButtonUI { get; private set; }
    

    public BattleEnemyView(BattleEnemy battlePlayer)
            : base( battlePlayer)
    {
    }


    public override void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer)
    {
        // Base setup runs first; the rest of this method only adjusts objects once it has
        // finished.
        base.Setup(statusPanel, uiContainer, btlContainer, battle3DContainer);

        //相手の選択勇者ボタン
        EnemyChoiceBraveButtonUI = uiContainer.transform.Find("EnemyChoiceBraveBtn").GetComponent<EnemyChoiceBraveButtonUI>();
        // Re-parenting the button into the 3D container and giving it that container's layer makes
        // it render with the cameras that draw the 3D battle layer, not the UI container.
        EnemyChoiceBraveButtonUI.transform.parent = battle3DContainer.transform;
        EnemyChoiceBraveButtonUI.gameObject.SetLayer(battle3DContainer.layer);
        // X and Z come from the global button position, but the Y argument is fixed at 200.
        EnemyChoiceBraveButtonUI.SetHbpButtonAnchor(Global.ENEMY_CHOICE_BRAVE_BUTTON_POSITION.x, 200, Global.ENEMY_CHOICE_BRAVE_BUTTON_POSITION.z, battle3DContainer);

        //UIパネルの内、自分の番の時のみ表示するUIの位置
        CommonPanel.transform.localPosition = new Vector3(-140f, 160f, 0);

        IsSelecting = false;
    }



    //カードの効果選択
    public override VfxBase StartShowChoice(BattleCardBase actCard, SkillBase choiceSkill, List<BattleCardBase> choiceCards, bool isEvol, BattleCardBase accelerateCard, bool isChoiceBrave)
    {
        // OnSelect fires before the base builds the choice effect, so listeners hear of the
        // enemy's choice before the returned effect is played.
        OnSelect.Call();
        return base.StartShowChoice(actCard, choiceSkill, choiceCards, isEvol, accelerateCard, isChoiceBrave);
    }


    //カードを選ぶ
    public override VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
    {
        OnSelect.Call();
        return base.StartShowSelect(actCard, skill, selectableCards, isEvol);
    }

    public override void RegisterPlayCard(BattleCardBase actCard)
    {
        // The played card is hidden in the hand view rather than removed from it, and selection
        // mode ends with the play.
        HandView.HideCardFromView(actCard.BattleCardView);

        IsSelecting = false;
    }

    public override void DisableSettingFlag()
    {
        IsSelecting = false;
    }


    //カードの対象選択
    public override SideLogControl GetSideLogControl(bool isSkillTargetSelect)
    {
        // Only admin watchers selecting a skill target get the separate side log control; every
        // other case uses ESideLogControl.
        if (isSkillTargetSelect && GameMgr.GetIns().IsAdminWatch)
        {
            return BattleMgr.ESelectSkillSideLogControl;
        }
        return BattleMgr.ESideLogControl;
    }


    //-------------------------
    // リカバリー時：敵プレイヤーのメソッドをオーバーライド
    //-------------------------
    public override VfxBase RecoveryInHandCards()
    {
        // Each hand card object is activated at once. Its layer, its placement in the hand view
        // and its attachment to HandControl are deferred into a per-card instant effect, and these
        // per-card effects run in parallel.
        var allCardVfx = ParallelVfxPlayer.Create();
        foreach (var card in _battlePlayer.HandCardList)
        {
            var cardView = card.BattleCardView;
            cardView.GameObject.SetActive(true);
            var cardVfx = SequentialVfxPlayer.Create();
            cardVfx.Register(InstantVfx.Create(() =>
            {
                cardView.GameObject.SetLayerAll((int)Layer.BattleCard);
                HandView.AddCardToView(cardView, 0.01f, false);
                _battlePlayer.HandControl.AttachCardView(cardView);
            }));
            allCardVfx.Register(cardVfx);
        }
        var shuffleVfx = HandView.ShuffleHand();
        // Order matters: card resources load first, then all cards are placed, then the shuffle
        // effect plays last. ShuffleHand itself is called while the sequence is being built.
        return SequentialVfxPlayer.Create(
            BattleMgr.LoadCardResources(_battlePlayer.HandCardList, false),
            allCardVfx,
            shuffleVfx
            );
    }


    // ターン開始時
    public override VfxBase RecoveryTurnStart()
    {
        // The base turn-start recovery plays first. Only after it does the player's turn-end
        // button hide and the enemy AI start, so the AI runs after the restored visuals.
        var vfx = base.RecoveryTurnStart();
        var startEnemyAiVfx = InstantVfx.Create(() =>
        {
            BattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.HideBtn();
            BattleMgr.EnemyAI.ExecuteEnemyAI(false);
        });

        return SequentialVfxPlayer.Create(vfx, startEnemyAiVfx);
    }


    //攻撃シーケンス移行用
    public override VfxBase PrepareCardsForAttackSequenceVfx(IBattleCardView attackInitiator, IBattleCardView attackTarget)
    {
        // New-style replays use the base preparation. Otherwise the cards are lifted, followed by
        // a 0.1 s wait that matches the lift time passed below.
        if (GameMgr.GetIns().IsNewReplayBattle)
        {
            return base.PrepareCardsForAttackSequenceVfx(attackInitiator, attackTarget);
        }

        var floatCardVfx = InstantVfx.Create(() =>
        {
            // この攻撃に関わるカードを浮かせる
            FloatCardUpwardsDuringAttack(attackInitiator, 0.1f);
            // The target is lifted only when AttackSelectControl reports it as translatable; the
            // initiator is always lifted.
            if (AttackSelectControl.IsCardTranslatable(attackTarget))
            {
                FloatCardUpwardsDuringAttack(attackTarget, 0.1f);
            }
        });

        return SequentialVfxPlayer.Create(floatCardVfx, WaitVfx.Create(0.1f));
    }


    private void FloatCardUpwardsDuringAttack(IBattleCardView cardInvolvedInAttack, float timeToReachTopPosition)
    {
        // During recovery no tween is started, so cards keep their current positions.
        if (BattleMgr.IsRecovery)
        {
            return;
        }
        // Only z is in the hash, so the card wrapper moves to local z = -100 over the given time
        // with an ease-out-expo curve, and X and Y are unchanged.
        var moveHash = iTween.Hash(
            "z", -100f,
            "time", timeToReachTopPosition,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutExpo);
        iTween.MoveTo(cardInvolvedInAttack.CardWrapObject, moveHash);
    }


    //自分の手札対象選択状態の更新
    //交互タッチ置き換え最終画面に飛ばさないために必要
    public override VfxBase UpdateHandsSelectState(bool isSelecting)
    {
        // The flag and hand state change when the effect is played, not when this method is
        // called.
        return InstantVfx.Create(() =>
        {
            IsSelecting = isSelecting;

            foreach (var card in _battlePlayer.HandCardList)
            {
                // Forced-off arrows are cleared on every hand card before movability is
                // recalculated, so UpdateMovability sees the reset value.
                card.BattleCardView.areArrowsForcedOff = false;
                card.BattleCardView.UpdateMovability();
            }

            // In new replays the method stops after the hand update and leaves the choice-brave
            // state untouched.
            if (GameMgr.GetIns().IsNewReplayBattle)
            {
                return;
            }

            _battlePlayer.CantPlayChoiceBrave = false;
            UpdateChoiceBraveButtonPulsateEffectAndSprite();
        });
    }


    //見学者の時のみ、相手のターンの時点でタッチできてしまうのを避ける
    public override bool IsTouchable()
    {
        // Only admin watchers can touch the enemy side; all other users always get false.
        if (GameMgr.GetIns().IsAdminWatch)
        {
            var vfxs = BattleMgr.VfxMgr.GetVfxList<CanNotTouchCardVfx>();
            // An empty list also counts as touchable, e.g. no CanNotTouchCardVfx gives Any() ==
            // false, so the method returns true.
            if (!vfxs.Any() || vfxs.All(s => s.IsEnd))
            {
                return true;
            }
        }
        return false;
    }


    public override void SetTouchable(bool enable)
    {
        // The enable argument is not used. For admin watchers outside a selection, the enemy hand
        // is refreshed as unplayable; otherwise nothing happens.
        if (GameMgr.GetIns().IsAdminWatch && !IsSelecting)
        {
            _battlePlayer.UpdateHandCardsPlayability(false);
        }
    }

    public override void ClearPlayQueue()
    {
        PlayQueueView.ForceClearPlayQueue();
    }
    

    public override void ShowCommonPanel()
    {
        CommonPanel.SetActive(true);
    }

    protected override AttackSelectControl CreateAttackSelectControl()
    {
        // Replays get the plain AttackSelectControl, and live battles get the enemy-specific
        // variant.
        if (GameMgr.GetIns().IsNewReplayBattle)
        {
            return new AttackSelectControl();
        }
        else
        {
            return new EnemyAttackSelectControl();
        }
    }

    protected override HandViewBase CreateHandView(GameObject gameObject)
    {
        return new EnemyHandView(gameObject, _battlePlayer.BattleCamera);
    }

    protected override PlayQueueViewBase CreatePlayQueueView()
    {
        return new EnemyPlayQueueView(_battlePlayer.BattleCamera);
    }

    protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
    {
        return new EnemyInplayView(gameObject);
    }


    //プレイヤーに特殊攻撃できるカード以外を暗くする専用演出
    public override VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards)
    {
        // The frame effect is hidden on every enemy class or in-play card that can attack and is
        // not in _targetCards. For example, an attackable card listed in _targetCards keeps its
        // frame, and a card that cannot attack is skipped.
        var allCardVfx = ParallelVfxPlayer.Create();
        // The list is read from the battle manager's BattleEnemy, not from _battlePlayer.
        var inPlayCards = BattleManagerBase.GetIns().BattleEnemy.ClassAndInPlayCardList;
        for (int i = 0; i < inPlayCards.Count; i++)
        {
            var inPlayCard = inPlayCards[i];
            if (!inPlayCard.Attackable || _targetCards.Contains(inPlayCard))
            {
                continue;
            }
            // inPlayCard is declared inside the loop, so each lambda captures its own card.
            allCardVfx.Register(InstantVfx.Create(() => inPlayCard.BattleCardView._inPlayFrameEffect.HideFrameEffect()));
        }
        return allCardVfx;
    }


    // 合戦からアクトへ戻った時の演出を作成
    public override VfxBase ReturnActCardAfterFusion(IBattleCardView fusionCardView, bool isFusionMetamorphose = false)
    {
        // Recovery and virtual battles skip the whole animation and get an empty effect.
        if (BattleManagerBase.GetIns().IsRecovery || BattleManagerBase.GetIns().IsVirtualBattle)
        {
            return NullVfx.GetInstance();
        }

        var seqVfx = SequentialVfxPlayer.Create();

        var cardObject = fusionCardView.GameObject;

        // The fusion effect and sound play only for non-metamorphose fusions. The loaded effect is
        // then rotated to match the card and put on the BattleCardsOtherCamera layer.
        if (!isFusionMetamorphose)
        {
            var effectVfx = new LoadAndPlayEffectVfx(
                FUSION_EFFECT_PATH,
                FUSION_SE_PATH,
                fusionCardView.Transform,
                0.0f);
            seqVfx.Register(effectVfx);
            seqVfx.Register(InstantVfx.Create(() =>
            {
                var effect = effectVfx.PlayEffectAndSeVfxData.GetLoadedGameObject();
                effect.transform.eulerAngles = fusionCardView.Transform.eulerAngles;
                effect.SetLayerAll((int)Layer.BattleCardsOtherCamera);
            }));
        }
        
        // Timeline after the optional effect: wait 0.3 s, move the card back into the hand and
        // unhide it over 0.3 s, wait 0.2 s, reset the layer, show the optional number label, then
        // wait a final 0.2 s.
        seqVfx.Register(WaitVfx.Create(0.3f));
        seqVfx.Register(InstantVfx.Create(() =>
        {
            cardObject.transform.SetParent(HandDeck.transform);
            PlayQueueView.RemoveCardFromView(fusionCardView, true);
            HandView.UnhideCardFromView(fusionCardView, 0.3f);
        }));
        seqVfx.Register(WaitVfx.Create(0.2f));

        seqVfx.Register(InstantVfx.Create(() =>
        {
            // The object is deactivated while its layer is set on it and all its children, then
            // reactivated.
            cardObject.SetActive(false);
            cardObject.SetLayerAll((int)Layer.BattleCard);
            cardObject.SetActive(true);
        }));

        // Admin watchers get no number label.
        if (!GameMgr.GetIns().IsAdminWatch)
        {
            seqVfx.Register(new ShowCardNumberLabelVfx(fusionCardView, false));
        }
        seqVfx.Register(WaitVfx.Create(0.2f));

        return seqVfx;
    }

    public override VfxBase CreateBeforeFusionVfx(BattleCardBase fusionCard, List<BattleCardBase> ingredientCards)
    {
        var allVfx = SequentialVfxPlayer.Create();
        // Admin watchers get an empty sequence and see none of the pre-fusion effects.
        if (GameMgr.GetIns().IsAdminWatch)
        {
            return allVfx;
        }

        allVfx.Register(PlayQueueView.AddCardToViewVfx(fusionCard.BattleCardView, playCard:false));
        var battleMgr = BattleManagerBase.GetIns();
        // Ingredient number labels appear only in replays, AI-network battles or single battles,
        // and never during recovery; the hand selection effect is added in every non-watch case.
        if (GameMgr.GetIns().IsReplayBattle || GameMgr.GetIns().IsAINetwork || battleMgr is SingleBattleMgr)
        {
            if (!battleMgr.IsRecovery)
            {
                var mergeCountVfx = ParallelVfxPlayer.Create();
                for (int i = 0; i < ingredientCards.Count; i++)
                {
                    var cardView = ingredientCards[i].BattleCardView;
                    mergeCountVfx.Register(new ShowCardNumberLabelVfx(cardView, true));
                }
                allVfx.Register(mergeCountVfx);
            }
        }
        allVfx.Register(new SkillSelectHandCardsVfx(ingredientCards));
        return allVfx;
    }

    public override Transform ChoiceBraveButtonTransform => EnemyChoiceBraveButtonUI.transform;

    public override bool IsShowCantChoiceBraveText => false;

    public override void ShowChoiceBraveButton(bool isNewReplay)
    {
        // The button is shown only in Avatar format outside practice battles;
        // HideChoiceBraveButton uses the same gate.
        if (Data.CurrentFormat != Format.Avatar || GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.Practice) { return; }
        EnemyChoiceBraveButtonUI.ShowButton(isNewReplay);
    }

    public override void UpdateChoiceBraveActivatingEffect(bool isActivating)
    {

    }

    public override void HideChoiceBraveButton()
    {
        if (Data.CurrentFormat != Format.Avatar || GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.Practice) { return; }
        EnemyChoiceBraveButtonUI.HideButton();
    }

    public override void UpdateChoiceBraveButtonPulsateEffectAndSprite()
    {
        // Both pulsate methods only refresh the sprite, and only in Avatar format.
        if (Data.CurrentFormat != Format.Avatar) { return; }
        EnemyChoiceBraveButtonUI.UpdateSprite();
    }

    public override void HideChoiceBraveButtonPulsateEffect()
    {
        if (Data.CurrentFormat != Format.Avatar) { return; }
        EnemyChoiceBraveButtonUI.UpdateSprite();
    }

    public override VfxBase SetBp(int bp)
    {
        // Outside Avatar format, SetBp returns an empty effect and GetBPLabelPosition returns
        // Vector3.zero.
        if (Data.CurrentFormat != Format.Avatar) { return NullVfx.GetInstance(); }
        return InstantVfx.Create(() => EnemyChoiceBraveButtonUI.SetBp(bp));
    }

    public override Vector3 GetBPLabelPosition()
    {
        if (Data.CurrentFormat != Format.Avatar) { return Vector3.zero; }
        return EnemyChoiceBraveButtonUI.BPLabelPosition;
    }
}
}
