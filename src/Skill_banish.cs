/*
 * Banishes every target card through its owner's card management and writes the outcome to the
 * battle log. Before any card moves, it sorts the targets by where they are: in play, in hand or
 * in deck. It also saves both deck sizes, because the banish changes both. Forecast runs skip this
 * sorting and so write no log entries. When deck cards are banished openly, the skill also queues
 * view updates and a deck-banish effect. Each player who lost deck cards gets a deck-change event
 * carrying the deck size from before the banish.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_banish : SkillBase
{
    /// <summary>
    /// ターゲットマーカーを無効にする.
    /// </summary>
    public override bool IsTargetIndicate { get { return false; } }

    public Skill_banish(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {

    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        // 引いた時の処理、つまりドローの抽選スキルに追加されたスキルかどうか
        bool isOpen = OptionValue.GetOption(SkillFilterCreator.ContentKeyword.is_open, SkillFilterCreator.ContentKeyword._false.ToStringCustom()) == SkillFilterCreator.ContentKeyword._true.ToStringCustom() || (OnWhenDraw != WhenDraw.OFF && ApplyingTargetFilter is SkillTargetSelfFilter);

        List<BattleCardBase> targetCards = parameter.targetCards.ToList();

        // Locations are read here because the banish below moves the cards. A card in play is
        // logged as destroyed unless it has both IsBanishByDestroy and IsIndestructible. If either
        // flag is false, the card counts as destroyed.
        List<BattleCardBase> deathCards = BattleManagerBase.IsForecast ? null : targetCards.Where(c => c.IsInplay && (!c.SkillApplyInformation.IsBanishByDestroy || !c.SkillApplyInformation.IsIndestructible)).ToList();
        List<BattleCardBase> banishHandCards = BattleManagerBase.IsForecast ? null : targetCards.Where(c => c.IsInHand).ToList();
        List<BattleCardBase> banishDeckCards = BattleManagerBase.IsForecast ? null : targetCards.Where(c => c.IsInDeck).ToList();

        // Saved before any card moves, so the deck-change events below receive the old counts.
        int selfDeckCount = SkillPrm.selfBattlePlayer.DeckCardList.Count;
        int oppoDeckCount = SkillPrm.opponentBattlePlayer.DeckCardList.Count;

        ParallelVfxPlayer vfx = ParallelVfxPlayer.Create();
        foreach (var c in targetCards)
        {
            // The card is marked as destroyed by a skill before its owner handles the banish.
            c.FlagCardAsDestroyedBySkill();
            vfx.Register(c.SelfBattlePlayer.CardManagement(c, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.BANISH, UsedRandom, null, null, this, null, isOpen));
        }

        if (IsBattleLog)
        {
            // 破壊
            if (deathCards != null)
            {
                BattleLogManager.GetInstance().AddLogSkillDeath(deathCards, this);
            }

            // 消滅(手札)
            if (banishHandCards != null)
            {
                // Hand banishes are logged twice: the player's own cards with true, then the other
                // side's cards with false.
                BattleLogManager.GetInstance().AddLogSkillBanishHand(banishHandCards.Where(c => c.IsPlayer).ToList(), true, this);
                BattleLogManager.GetInstance().AddLogSkillBanishHand(banishHandCards.Where(c => !c.IsPlayer).ToList(), false, this);
            }

            // 消滅(山札)
            if (banishDeckCards != null)
            {
                // 公開状態でのみ描く場合は描画情報を付与する処理を入れる.
                if (isOpen)
                {
                    foreach (var card in banishDeckCards)
                    {
                        List<int> costList = null;
                        if (card.BattleCardView != null)
                        {
                            // The cost list is computed now, but the view update runs only when
                            // the instant effect plays in sequence.
                            costList = card.BattleCardView.GetUseCostList(card.Cost, false);
                            vfx.Register(InstantVfx.Create(delegate ()
                            {
                                card.BattleCardView.UpdateCost(costList, false, false, true);
                                card.BattleCardView.UpdateOffence(card.Atk);
                                card.BattleCardView.UpdateLife(card.Life);
                            }));
                        }

                        // Queued for every openly banished deck card. This effect is queued even
                        // when BattleCardView is null.
                        vfx.Register(new BanishDeckCardVfx(card.BattleCardView));
                    }
                }

                BattleLogManager.GetInstance().AddLogSkillBanishDeck(banishDeckCards.Where(c => c.IsPlayer).ToList(), this, isOpen);
                BattleLogManager.GetInstance().AddLogSkillBanishDeck(banishDeckCards.Where(c => !c.IsPlayer).ToList(), this, isOpen);

                // Each event fires at most once per player, and only if at least one banished deck
                // card belonged to that player.
                if (banishDeckCards.Any(c => c.SelfBattlePlayer == SkillPrm.selfBattlePlayer)) { SkillPrm.selfBattlePlayer.CallOnChangeDeckAfterEvent(selfDeckCount, parameter.skillProcessor, new List<BattleCardBase>()); }
                if (banishDeckCards.Any(c => c.SelfBattlePlayer == SkillPrm.opponentBattlePlayer)) { SkillPrm.opponentBattlePlayer.CallOnChangeDeckAfterEvent(oppoDeckCount, parameter.skillProcessor, new List<BattleCardBase>()); }
            }
        }

        VfxWithLoadingSequential newVfx = VfxWithLoadingSequential.Create();
        newVfx.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, targetCards, false, true));
        newVfx.RegisterToMainVfx(vfx);

        return newVfx;
    }

    /// <summary>
    /// These compare a card's owner with the skill's own player or its opponent.
    /// </summary>
    bool IsSelfCard(BattleCardBase c) { return c.SelfBattlePlayer == SkillPrm.selfBattlePlayer; }
    bool IsOpponentCard(BattleCardBase c) { return c.SelfBattlePlayer == SkillPrm.opponentBattlePlayer; }

}
