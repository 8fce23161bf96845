using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The battle screen joined to the battle: once the battle scene has handed over its objects,
/// each side gets its view (status, hand, play queue, board) and each card its view; drawn cards
/// are put in their hand and join its view, and a card played from the hand leaves the hand's view for the board's
/// (followers and amulets) or for the cemetery (spells) as its play effect.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>Seconds a card takes to move between the hand and the board.</summary>
    private const float VIEW_MOVE_TIME = 0.3f;

    public void SetupBattleViews(GameObject playerStatusPanel, GameObject enemyStatusPanel, GameObject uiContainer)
    {
        foreach (var side in new[] { (BattlePlayerBase)BattlePlayer, BattleEnemy })
        {
            foreach (var card in side.AllCards.ToList())
            {
                CreateBattleCardView(card);
            }
            var view = side.IsPlayer ? (BattlePlayerViewBase)new BattlePlayerView(BattlePlayer) : new BattleEnemyView(BattleEnemy);
            view.Setup(side.IsPlayer ? playerStatusPanel : enemyStatusPanel, uiContainer, BtlContainer, Battle3DContainer);
            side.BattleView = view;
            side.HandCardList.ForEach(c => side.HandControl.AttachCardView(c.BattleCardView));
            view.HandView.AddCardsToView(side.HandCardList.Select(c => c.BattleCardView).ToList(), 0f);
            view.InPlayView.AddCardsToView(side.InPlayCards.Select(c => c.BattleCardView).ToList());
            side.OnDrawCards += (before, count, drawn, player, isOpen) => VfxMgr.RegisterSequentialVfx(CreateDrawViewVfx(player, drawn));
            foreach (var card in side.AllCards.Where(c => !c.IsClass))
            {
                var played = card;
                card.OnPlay += () => CreatePlayViewVfx(played);
            }
        }
    }

    /// <summary>The card's view on an object of its own (a follower, amulet, spell or leader view).</summary>
    private IBattleCardView CreateBattleCardView(BattleCardBase card)
    {
        var cardObject = CreateBaseCardGameObject(card.BaseParameter, card.IsPlayer, card.Index);
        cardObject.transform.SetParent(Battle3DContainer.transform, false);
        cardObject.AddComponent<CardTemplate>();
        cardObject.SetActive(!card.IsInDeck);
        var info = new BattleCardView.BuildInfo(card, new BattlePlayerReadOnlyInfoPair(card.SelfBattlePlayer, card.OpponentBattlePlayer),
            cardObject, Camera, BackGround, BattleResourceMgr,
            () => card.IsInHand || card.IsInplay, () => card.IsInHand && card.SelfBattlePlayer.CanPlay(card), () => card.IsOnMove,
            index => false, () => card.SelfBattlePlayer.CardOnPlay == card, () => card.CanAttack(), () => card.IsCantAttackClass,
            () => HandCardFrameEffectType.NONE);
        IBattleCardView view = card.IsClass ? (card.IsPlayer ? new PlayerClassBattleCardView(info) : (IBattleCardView)new EnemyClassBattleCardView(info))
            : card.IsUnit ? new UnitBattleCardView(info) : card.IsField ? new FieldBattleCardView(info) : (IBattleCardView)new SpellBattleCardView(info);
        card.BattleCardView = view;
        return view;
    }

    /// <summary>The drawn cards show and join the hand's view.</summary>
    private VfxBase CreateDrawViewVfx(BattlePlayerBase side, List<BattleCardBase> drawn)
    {
        var views = drawn.Where(c => c.BattleCardView != null).Select(c => c.BattleCardView).ToList();
        return SequentialVfxPlayer.Create(
            InstantVfx.Create(() =>
            {
                views.ForEach(v =>
                {
                    v.GameObject.SetActive(true);
                    side.HandControl.AttachCardView(v);
                });
                side.BattleView.HandView.AddCardsToView(views, VIEW_MOVE_TIME);
            }),
            WaitVfx.Create(VIEW_MOVE_TIME));
    }

    /// <summary>
    /// The played card leaves the hand's view; a follower or amulet is made ready on the board
    /// and shown there once the board is rearranged, a spell goes to the cemetery.
    /// </summary>
    private VfxBase CreatePlayViewVfx(BattleCardBase card)
    {
        var view = card.BattleCardView;
        var side = card.SelfBattlePlayer.BattleView;
        var leave = InstantVfx.Create(() => side.HandView.RemoveCardFromView(view, VIEW_MOVE_TIME));
        if (card.IsSpell)
        {
            return SequentialVfxPlayer.Create(leave, WaitVfx.Create(VIEW_MOVE_TIME), InstantVfx.Create(() => view.GameObject.SetActive(false)));
        }
        return SequentialVfxPlayer.Create(
            leave,
            new SummonCardPreperationVfx(card),
            InstantVfx.Create(() =>
            {
                view.isHiddenFromInPlayView = false;
                view.GameObject.SetActive(true);
            }),
            new DelaySetupVfx(() => side.InPlayView.OneTimeRearrangeInplay(VIEW_MOVE_TIME)));
    }
}
