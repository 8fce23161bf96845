using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The battle screen joined to the battle: once the battle scene has handed over its objects,
/// each side gets its view (status, hand, play queue, board) and each card its view; drawn cards
/// are put in their hand and join its view, a card played from the hand plays its pick effect
/// (its view leaves the hand for the board, or a spell's for the cemetery), cards a skill summons
/// land on the board, and a damaged card or leader shows the damage and its new life.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>Seconds a drawn card takes to join the hand.</summary>
    private const float VIEW_MOVE_TIME = 0.3f;

    /// <summary>
    /// A battle the program made for the battle scene (GameMgr.CreateBattleMgr) is set up from the
    /// decks and classes the program chose for both sides; who goes first is the special battle's
    /// setting, else drawn, and the special battle's start follows.
    /// </summary>
    public void SetupBattleFromData(DataMgr data)
    {
        var master = Wizard.CardMaster.GetInstanceForBattle();
        System.Func<List<int>, List<CardBasePrm>> deck = ids => ids.Select(id => master.GetCardParameterFromId(id) as CardBasePrm).Where(c => c != null).ToList();
        // A network battle's first player is the server's (turn state 0: the player goes first); both sides share the seed.
        var isFirst = data.SpecialBattleSettingInfo.IsPlayerFirstTurn ?? (GameMgr.GetIns().IsNetworkBattle ? GameMgr.GetIns().GetNetworkUserInfoData().TurnState == 0 : Random.Next(2) == 0);
        SetupBattle((CardBasePrm.ClanType)data.GetPlayerClassId(), deck(data.GetCurrentDeckData()),
            (CardBasePrm.ClanType)data.GetEnemyClassId(), deck(data.GetCurrentEnemyDeckData()), isFirst);
        // The special battle's start: each leader's life and the skills attached to it (a boss rush's stand for its
        // abilities and the boss's skill), and the PP of its first turn (0: as usual).
        var s = data.SpecialBattleSettingInfo;
        var bossRush = data.m_BattleType == DataMgr.BattleType.BossRushQuest || data.m_BattleType == DataMgr.BattleType.SecretBossQuest ? data.BossRushBattleData : null;
        BattlePlayer.Class.SetupSpecialStart(s.PlayerStartLife, s.PlayerMaxLife, s.PlayerAttachSkill, bossRush != null ? bossRush.PlayerSkillList : null, SkillProcessor);
        BattleEnemy.Class.SetupSpecialStart(s.EnemyStartLife, s.EnemyStartLife, s.EnemyAttachSkill, bossRush != null ? new[] { bossRush.EnemySkill } : null, SkillProcessor);
        if (s.PlayerStartPp > 0)
            BattlePlayer.SetPpTotal(s.PlayerStartPp - 1, true);
        if (s.EnemyStartPp > 0)
            BattleEnemy.SetPpTotal(s.EnemyStartPp - 1, true);
    }

    public void SetupBattleViews(GameObject playerStatusPanel, GameObject enemyStatusPanel, GameObject uiContainer)
    {
        foreach (var side in new[] { (BattlePlayerBase)BattlePlayer, BattleEnemy })
        {
            var view = side.BattleView as BattlePlayerViewBase ?? (side.IsPlayer ? (BattlePlayerViewBase)new BattlePlayerView(BattlePlayer) : new BattleEnemyView(BattleEnemy));
            view.Setup(side.IsPlayer ? playerStatusPanel : enemyStatusPanel, uiContainer, BtlContainer, Battle3DContainer);
            side.BattleView = view;
            side.VfxCreator = new BattlePlayerVfxCreatorBase(view);
            foreach (var card in side.AllCards.ToList())
            {
                CreateBattleCardView(card);
            }
            // The hand's view moves the leader's life icon as the hand is focused (the hand was made before the leader's view).
            view.HandView.SetClassBattleCardView(side.Class.BattleCardView);
            side.HandCardList.ForEach(c => side.HandControl.AttachCardView(c.BattleCardView));
            // The player's first hand shows its cards' cost, attack and life, as the player's drawn cards do (CreateDrawViewVfx;
            // a solo battle has no MulliganEndVfx); the opponent's shows none (ShowHandCardInfo shows an opponent's to an admin).
            if (side.IsPlayer)
                side.HandCardList.ForEach(c => { c.BattleCardView.UpdateOffence(c.Atk); c.BattleCardView.UpdateLife(c.Life); c.BattleCardView.UpdateCost(c.BattleCardView.GetUseCostList(c.Cost), true, false); });
            // A watcher sees the opponent's hand open: its first hand shows attack and life, as its drawn cards do (OpponentDrawCardVfx).
            else if (GameMgr.GetIns().IsWatchBattle)
                side.HandCardList.ForEach(c => { c.BattleCardView.UpdateOffence(c.Atk); c.BattleCardView.UpdateLife(c.Life); });
            // Else its first hand hides its names, as its drawn cards do (OpponentDrawCardVfx; played, a card shows it again: HookPlayView).
            else
                side.HandCardList.ForEach(c => c.BattleCardView.CardTemplate.HideNameLabel());
            view.HandView.AddCardsToView(side.HandCardList.Select(c => c.BattleCardView).ToList(), 0f);
            // A board laid out before the battle (a puzzle's) takes the board look with its base cost (ChangeInPlayViewVfx) and
            // shows its cards' attack and life, as played cards do.
            side.InPlayCards.ForEach(c => { view.InPlayView.AttachCardView(c.BattleCardView); new ChangeInPlayViewVfx(c.BattleCardView).Play(); ShowInPlayParameters(c); });
            view.InPlayView.AddCardsToView(side.InPlayCards.Select(c => c.BattleCardView).ToList());
            side.OnDrawCards += (before, count, drawn, player, isOpen) => VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(CreateDrawViewVfx(player, drawn, isOpen), new DeckChangeVfx(player)));
            // The status panel's deck and cemetery counts follow their zones.
            var counted = side;
            VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(new DeckChangeVfx(counted), new CemeteryChangeVfx(counted)));
            side.OnMulliganEndForReplay += after => VfxMgr.RegisterSequentialVfx(new DeckChangeVfx(counted));
            // A card given back at the mulligan leaves the hand's view at once (the new ones join it as drawn; a
            // recovery's replayed mulligan plays no effects).
            side.OnMulliganEndForReplay += after => counted.DeckCardList.Where(c => c.BattleCardView != null && c.BattleCardView.GameObject.activeSelf).ToList().ForEach(c =>
            {
                counted.BattleView.HandView.RemoveCardFromView(c.BattleCardView);
                c.BattleCardView.GameObject.SetActive(false);
            });
            side.OnChangeDeckAfterEvent += (before, processor, added) => VfxMgr.RegisterSequentialVfx(new DeckChangeVfx(counted));
            side.OnAddCemeteryAfterEvent += () => new CemeteryChangeVfx(counted);
            side.OnSummonCards += (owner, summoned, isPlayer, isDeckSelf, isIgnoreVoice, isBurialRite) => VfxMgr.RegisterSequentialVfx(CreateSummonViewVfx(summoned, isPlayer));
            // A summon of a list is shown by its caller (its new cards need their views first); a skill's
            // (its card named) is shown here, as a summon of cards is.
            side.OnSummonTokenCards += (owner, summoned, overflowed, isSelf, isOwnerEffect, isIgnoreVoice, isRandomVoice, isEvoVoice) =>
            {
                if (owner != null)
                    VfxMgr.RegisterSequentialVfx(CreateSummonViewVfx(summoned, isSelf));
                else
                    summoned.Concat(overflowed).Where(c => c.BattleCardView == null).ToList().ForEach(c => CreateBattleCardView(c));
            };
            // A skill's effect on a card (a buff, a debuff) shows its attack and life on the card's labels.
            side.OnUpdateSkillEffect += (card, skill, isStart) => VfxMgr.RegisterSequentialVfx(CreateParameterChangeViewVfx(card));
            side.OnDamage += (targets, damaged, results) => VfxMgr.RegisterSequentialVfx(ParallelVfxPlayer.Create(targets.Zip(results, (card, result) =>
                card.VfxCreator == null ? NullVfx.GetInstance() : card.VfxCreator.CreateDamage(result.Damage, card.Life, card.MaxLife, card.BaseMaxLife, result.IsReflectedDamage, false)).ToArray()));
            foreach (var card in side.AllCards.Where(c => !c.IsClass))
                HookPlayView(card);
        }
        // An evolved card plays its evolve effect, which shows its evolved attack and life (a recovery's, without its waits).
        OperateMgr.OnEvoleComplete += evolved => IsRecovery ? new RecoveryEvolveVfx(evolved, BattleResourceMgr) : new EvolveVfx(evolved, BattleResourceMgr);
    }

    /// <summary>The played card shows its name and goes into play showing its attack and life (an enemy's card was face down in its hand,
    /// its name hidden: a card opened shows it, OpenCardVfx.RotateToAndShowCardName).</summary>
    private static void HookPlayView(BattleCardBase played)
    {
        played.OnPlay += () => SequentialVfxPlayer.Create(InstantVfx.Create(() => played.BattleCardView.CardTemplate.ShowNameLabel()),
            played.VfxCreator.CreatePick(), InstantVfx.Create(() => ShowInPlayParameters(played)));
    }

    /// <summary>
    /// A card played for its accelerate or crystallize cost (made by its transform) shows in the view of the card
    /// from the hand, with its own effects: its pick when played, its destroy effect.
    /// </summary>
    public void ShareCardView(BattleCardBase card, BattleCardBase from)
    {
        card.ShareView(from);
        if (card.VfxCreator == null)
            return;
        HookPlayView(card);
        card.OnDestroy += (destroyed, processor) => destroyed.VfxCreator.CreateDestroy(destroyed.DeathType, destroyed.SelfBattlePlayer);
    }

    private static void ShowInPlayParameters(BattleCardBase card)
    {
        if (card.IsInplay && card.BattleCardView != null)
            card.BattleCardView.UpdateParameterView(card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, true);
    }

    /// <summary>The card's attack and life after a change (ParameterChangeVfx in play, StartBuffInHandVfx in the player's hand; the enemy's is face down).</summary>
    protected static VfxBase CreateParameterChangeViewVfx(BattleCardBase card)
    {
        if (card.VfxCreator == null || card.IsClass || !(card.IsInplay || card.IsInHand && card.IsPlayer))
            return NullVfx.GetInstance();
        var info = new BattleCardBase.ParameterChangeInformation { AtkAfter = card.Atk, LifeAfter = card.Life, MaxLifeAfter = card.MaxLife, BaseAtk = card.BaseAtk, BaseHealth = card.BaseLife };
        return card.IsInHand ? card.VfxCreator.CreateBuffStartInHand(info, true, card.Atk < card.BaseAtk || card.MaxLife < card.BaseLife)
            : card.VfxCreator.CreateParameterChange(info, card.Life <= 0);
    }

    /// <summary>The card's view (a follower, amulet, spell or leader view) on an object of its own.</summary>
    private IBattleCardView CreateBattleCardView(BattleCardBase card)
    {
        var cardObject = CreateBaseCardGameObject(card.BaseParameter, card.IsPlayer, card.Index);
        cardObject.transform.SetParent(Battle3DContainer.transform, false);
        var template = cardObject.AddComponent<CardTemplate>();
        cardObject.SetActive(!card.IsInDeck);
        var info = new BattleCardView.BuildInfo(card, new BattlePlayerReadOnlyInfoPair(card.SelfBattlePlayer, card.OpponentBattlePlayer),
            cardObject, Camera, BackGround, BattleResourceMgr,
            () => card.IsInHand || card.IsInplay, () => card.IsInHand && card.SelfBattlePlayer.CanPlay(card), () => card.IsOnMove,
            index => false, () => card.SelfBattlePlayer.CardOnPlay == card, () => card.CanAttack(), () => card.IsCantAttackClass,
            () => HandCardFrameEffectType.NONE);
        card.SetupView(info);
        // The card shows its name, as an evolve's name change writes it (EvolveNameChangeVfx; an opponent's hand hides it).
        Global.SetRepositionNameLabel(template.NormalNameLabelTemp, card.BaseParameter != null ? card.BaseParameter.CardName : null, false);
        // A destroyed card plays its view's destroy effect (a follower or amulet leaves the board's view for the cemetery).
        card.OnDestroy += (destroyed, processor) => destroyed.VfxCreator.CreateDestroy(destroyed.DeathType, destroyed.SelfBattlePlayer);
        return card.BattleCardView;
    }

    /// <summary>
    /// Cards a skill put into play land on the board (StartPickMultiCardVfx); new cards (tokens)
    /// get their view first, cards from the hand leave its view.
    /// </summary>
    protected VfxBase CreateSummonViewVfx(List<BattleCardBase> summoned, bool isPlayer)
    {
        var list = new SkillBaseSummon.SummonedCardsList();
        var fromHandOrDeck = summoned.Where(c => c.BattleCardView != null).ToList();
        foreach (var card in summoned)
        {
            if (card.BattleCardView == null)
                CreateBattleCardView(card);
            list.AddCardToSummonedCards(card);
        }
        return SequentialVfxPlayer.Create(
            InstantVfx.Create(() => fromHandOrDeck.ForEach(c => c.SelfBattlePlayer.BattleView.HandView.RemoveCardFromView(c.BattleCardView, VIEW_MOVE_TIME))),
            new StartPickMultiCardVfx(list, BattleResourceMgr, isPlayer, summoned.All(c => c.BaseParameter.IsTokenCard)),
            // In play, each shows its attack and life (a card summoned from a deck or an enemy's hand came face down).
            InstantVfx.Create(() => summoned.ForEach(ShowInPlayParameters)));
    }

    /// <summary>The drawn cards show and join the hand's view.</summary>
    private VfxBase CreateDrawViewVfx(BattlePlayerBase side, List<BattleCardBase> drawn, bool isOpen)
    {
        var views = drawn.Where(c => c.BattleCardView != null).Select(c => c.BattleCardView).ToList();
        // The side's draw effect: the cards show, move out (the opponent's face down unless open) and join the hand's view;
        // the player's show their cost first (CalcHandCost, as MulliganEndVfx shows the dealt hand's).
        return SequentialVfxPlayer.Create(InstantVfx.Create(() => views.ForEach(v => side.HandControl.AttachCardView(v))),
            side.IsPlayer ? SequentialVfxPlayer.Create(ParallelVfxPlayer.Create(drawn.Select(c => c.CalcHandCost(false, false))), side.VfxCreator.CreateCardDraw(drawn, isOpen))
                : SequentialVfxPlayer.Create(new OpponentDrawCardVfx(drawn, isOpen), side.MoveToHand(drawn)));
    }
}
