using System.Collections.Generic;
using LitJson;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Playback of recorded steps that move cards between places (pick, choice evolution, fusion,
/// boarding, uniting) or bring the record's state of cards and panels into the replay.
/// </summary>
public partial class NewReplayBattleMgr
{
    /// <summary>The recorded state of each card the record told about (description values, union burst counters...).</summary>
    private readonly Dictionary<BattleCardBase, NetworkBattleReceiver.CardInfo> _recordedCardInfo = new Dictionary<BattleCardBase, NetworkBattleReceiver.CardInfo>();

    /// <summary>Cards on the field that boarded a card (the key) and wait to get off it.</summary>
    private readonly Dictionary<BattleCardBase, List<BattleCardBase>> _boardedCards = new Dictionary<BattleCardBase, List<BattleCardBase>>();

    /// <summary>Whether each field card can attack, as recorded.</summary>
    private readonly Dictionary<BattleCardBase, bool> _attackableCards = new Dictionary<BattleCardBase, bool>();

    /// <summary>The side log in the order the record shows it: the acting cards and the skills shown.</summary>
    public List<BattleCardBase> SideLogCards { get; } = new List<BattleCardBase>();
    public List<NetworkBattleReceiver.SideLogSkillInfo> SideLogSkillInfos { get; } = new List<NetworkBattleReceiver.SideLogSkillInfo>();

    public int BattleLogIndex { get; private set; }
    public JsonData MyRotationBonusInfo { get; private set; }
    public JsonData PlayerAvatarBattleDescInfo { get; private set; }
    public JsonData EnemyAvatarBattleDescInfo { get; private set; }

    /// <summary>
    /// A card is picked to be played: it becomes the acting card with its recorded cost shown and
    /// takes its pick effect (a follower or amulet goes from the hand to its board, a spell is cast); it shows its name,
    /// as a card played in the battle does (an opponent's first hand hid it, EnemyHandView.ShuffleHand).
    /// </summary>
    public VfxBase CreatePick(BattleCardBase card, NetworkBattleReceiver.CardInfo cardInfo)
    {
        ActCard = card;
        ClearAndUpdateParameterModifier(card, cardInfo);
        return SequentialVfxPlayer.Create(ShowCardsFace(new List<BattleCardBase> { card }), InstantVfx.Create(() => card.BattleCardView.CardTemplate.ShowNameLabel()), card.VfxCreator.CreatePick());
    }

    /// <summary>The card evolves into the chosen evolution: it becomes that card and shows it.</summary>
    public VfxBase ChoiceEvolve(BattleCardBase card, int choiceEvolutionId)
    {
        if (card == null || card.SelfBattlePlayer == null)
        {
            return NullVfx.GetInstance();
        }
        var info = new NetworkBattleReceiver.CardInfo { Index = card.Index, Id = choiceEvolutionId, IsSelf = card.SelfBattlePlayer.IsPlayer, Cost = card.Cost };
        return ReplaceReceivedCard(card, info, card.SelfBattlePlayer, true, false).Item2;
    }

    /// <summary>
    /// A fusion: the ingredients go from the hand to the cemetery, the fusing card takes its
    /// recorded cost (or becomes the recorded card when the fusion metamorphoses it), then the side log.
    /// </summary>
    public VfxBase Fusion(BattleCardBase actCard, List<BattleCardBase> ingredientCards, BattlePlayerBase player, NetworkBattleReceiver.CardInfo cardInfo,
        bool isFusionMetamorphose, int fusionMetamorphoseCardId, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        foreach (BattleCardBase ingredient in ingredientCards ?? new List<BattleCardBase>())
        {
            if (ingredient != null)
            {
                HandCardToCemetery(player, ingredient);
            }
        }
        VfxBase showVfx;
        if (isFusionMetamorphose && actCard != null)
        {
            var info = new NetworkBattleReceiver.CardInfo { Index = actCard.Index, Id = fusionMetamorphoseCardId, IsSelf = player.IsPlayer, Cost = cardInfo != null ? cardInfo.Cost : actCard.Cost };
            showVfx = ReplaceReceivedCard(actCard, info, player, true, false).Item2;
        }
        else
        {
            ClearAndUpdateParameterModifier(actCard, cardInfo);
            showVfx = ShowCardsFace(new List<BattleCardBase> { actCard });
        }
        return SequentialVfxPlayer.Create(showVfx, CreateSkillSideLog(sideLogSkillInfoList));
    }

    /// <summary>Field cards board the owner card: they leave the field until they get off.</summary>
    public VfxBase Geton(BattleCardBase ownerCard, List<BattleCardBase> onCards, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        List<BattleCardBase> boarded;
        if (!_boardedCards.TryGetValue(ownerCard, out boarded))
        {
            boarded = new List<BattleCardBase>();
            _boardedCards[ownerCard] = boarded;
        }
        foreach (BattleCardBase card in onCards)
        {
            if (card == null || card.SelfBattlePlayer == null)
            {
                continue;
            }
            card.SelfBattlePlayer.InPlayCards.Remove(card);
            boarded.Add(card);
        }
        return CreateEffectVfx(effectInfo, ownerCard, onCards);
    }

    /// <summary>The cards the record names get off the owner card and come back to the field with their recorded cost.</summary>
    public VfxBase Getoff(BattlePlayerBase player, BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        var offCards = new List<BattleCardBase>();
        List<BattleCardBase> boarded;
        if (ownerCard != null && _boardedCards.TryGetValue(ownerCard, out boarded))
        {
            foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
            {
                BattleCardBase card = GetBattleCardIdx(boarded, info.Index);
                if (card == null)
                {
                    continue;
                }
                boarded.Remove(card);
                if (!player.InPlayCards.Contains(card))
                {
                    player.InPlayCards.Add(card);
                }
                card.Place = BattleCardBase.CardPlace.InPlay;
                ClearAndUpdateParameterModifier(card, info);
                offCards.Add(card);
            }
        }
        return SequentialVfxPlayer.Create(CreateEffectVfx(effectInfo, ownerCard, offCards), ShowCardsFace(offCards));
    }

    /// <summary>The targets unite into the card: they leave their places and the card becomes the recorded united card.</summary>
    public VfxBase Unite(BattlePlayerBase player, BattleCardBase card, List<BattleCardBase> targetCards, int uniteCardId, int uniteCardIndex, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        foreach (BattleCardBase target in targetCards)
        {
            if (target == null || target == card)
            {
                continue;
            }
            player.InPlayCards.Remove(target);
            player.HandCardList.Remove(target);
            player.DeckCardList.Remove(target);
        }
        var info = new NetworkBattleReceiver.CardInfo { Index = uniteCardIndex, Id = uniteCardId, IsSelf = player.IsPlayer, Cost = card != null ? card.Cost : 0 };
        return SequentialVfxPlayer.Create(CreateEffectVfx(effectInfo, card, targetCards), ReplaceReceivedCard(card, info, player, true, false).Item2);
    }

    /// <summary>The acting card enters the side log, with the cost the record gives it.</summary>
    public void ShowSideLog(BattleCardBase actCard, BattlePlayerBase player, bool isEvolve, float delay, bool isShow, NetworkBattleReceiver.CardInfo cardInfo)
    {
        ClearAndUpdateParameterModifier(actCard, cardInfo);
        if (isShow && actCard != null)
        {
            SideLogCards.Add(actCard);
        }
    }

    /// <summary>The skills the record shows in the side log enter it when the step plays.</summary>
    public VfxBase CreateSkillSideLog(List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        if (sideLogSkillInfoList == null || sideLogSkillInfoList.Count == 0)
        {
            return NullVfx.GetInstance();
        }
        var infos = new List<NetworkBattleReceiver.SideLogSkillInfo>(sideLogSkillInfoList);
        return InstantVfx.Create(() => SideLogSkillInfos.AddRange(infos));
    }

    /// <summary>Each card at a position keeps the recorded state at that position.</summary>
    public void SetSkillDescriptionValueList(List<BattleCardBase> cards, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            UpdateSkillDescriptionValueList(GetBattleCardIdx(cards, info.Index), info);
        }
    }

    public void UpdateSkillDescriptionValueList(BattleCardBase card, NetworkBattleReceiver.CardInfo cardInfo)
    {
        if (card != null && cardInfo != null)
        {
            _recordedCardInfo[card] = cardInfo;
        }
    }

    /// <summary>A card with a fixed use cost takes the cost the record gives it.</summary>
    public void UpdateExecutedFixedUseCostIndex(BattleCardBase card, NetworkBattleReceiver.CardInfo cardInfo)
    {
        ClearAndUpdateParameterModifier(card, cardInfo);
    }

    /// <summary>The card keeps its recorded union burst / skybound art state and its view shows its values.</summary>
    public void UpdateUnionBurstAndSkyboundArtModifier(BattleCardBase card, NetworkBattleReceiver.CardInfo cardInfo)
    {
        UpdateSkillDescriptionValueList(card, cardInfo);
        UpdateParameterModifierAndCostView(card, cardInfo);
    }

    /// <summary>
    /// The recorded state of field cards: costs (unless only effects are updated) and whether
    /// each can attack, then their views show their values.
    /// </summary>
    public VfxBase UpdateInplayInfo(List<BattleCardBase> playerInplay, List<BattleCardBase> enemyInplay, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        List<BattleCardBase> allPlayerCards, List<BattleCardBase> allEnemyCards, bool isSelfTurn, bool isImmediate,
        bool onlyEffect, bool onlyAttackEffect, bool updateAttackEffect, bool useRecordAttackEffect)
    {
        var shown = new List<BattleCardBase>();
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = GetBattleCardIdx(info.IsSelf ? playerInplay : enemyInplay, info.Index)
                ?? GetBattleCardIdx(info.IsSelf ? allPlayerCards : allEnemyCards, info.Index);
            if (card == null)
            {
                continue;
            }
            if (!onlyEffect && !onlyAttackEffect)
            {
                ClearAndUpdateParameterModifier(card, info);
                _recordedCardInfo[card] = info;
            }
            if (updateAttackEffect || onlyAttackEffect)
            {
                _attackableCards[card] = useRecordAttackEffect ? info.Attackable : info.Attackable && info.IsSelf == isSelfTurn;
            }
            shown.Add(card);
        }
        return ShowCardsFace(shown);
    }

    /// <summary>Whether each field card can attack: only cards of the side whose turn it is, as recorded.</summary>
    public VfxBase UpdateAttackableEffect(List<BattleCardBase> playerInplay, List<BattleCardBase> enemyInplay, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        bool isSelfTurn, bool isImmediate)
    {
        return UpdateInplayInfo(playerInplay, enemyInplay, cardInfoList, playerInplay, enemyInplay, isSelfTurn, isImmediate, false, true, true, false);
    }

    /// <summary>Cards attached by skills become the recorded cards with their recorded cost.</summary>
    public void UpdateAttachedCardInfo(List<BattleCardBase> allPlayerCards, List<BattleCardBase> allEnemyCards, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = GetBattleCardIdx(info.IsSelf ? allPlayerCards : allEnemyCards, info.Index);
            if (card == null)
            {
                continue;
            }
            if (info.Id != 0 && card.CardId != info.Id && card.SelfBattlePlayer != null)
            {
                card = ReplaceReceivedCard(card, info, card.SelfBattlePlayer, false, true).Item1;
            }
            ClearAndUpdateParameterModifier(card, info);
            _recordedCardInfo[card] = info;
        }
    }

    /// <summary>A card that can fuse takes its recorded state; it is looked up in the given cards or in its side's hand.</summary>
    public void UpdateFusionCardInfo(NetworkBattleReceiver.CardInfo cardInfo, List<BattleCardBase> cards)
    {
        if (cardInfo == null)
        {
            return;
        }
        BattlePlayerBase side = cardInfo.IsSelf ? (BattlePlayerBase)BattlePlayer : BattleEnemy;
        BattleCardBase card = GetBattleCardIdx(cards ?? side.HandCardList, cardInfo.Index);
        UpdateSkillDescriptionValueList(card, cardInfo);
        UpdateParameterModifierAndCostView(card, cardInfo);
    }

    /// <summary>The battle log shows the recorded entries up to the given index when the step plays.</summary>
    public VfxBase UpdateBattleLog(List<BattleCardBase> allPlayerCards, List<BattleCardBase> allEnemyCards, int battleLogIndex, List<BattleLogTextureInfo> textureInfoList)
    {
        return InstantVfx.Create(() => BattleLogIndex = battleLogIndex);
    }

    public void UpdateMyRotationBonus(JsonData myRotationBonusInfoList)
    {
        MyRotationBonusInfo = myRotationBonusInfoList;
    }

    public void UpdateAvatarBattleDescValueList(JsonData playerInfo, JsonData enemyInfo)
    {
        PlayerAvatarBattleDescInfo = playerInfo;
        EnemyAvatarBattleDescInfo = enemyInfo;
    }

    /// <summary>A necromance spent the cemetery: the owner card's view shows its values again.</summary>
    public VfxBase Necromance(BattleCardBase ownerCard, bool isFusionNecromance)
    {
        return ShowCardsFace(new List<BattleCardBase> { ownerCard });
    }

    /// <summary>The played card's frame shows whether its play skill worked.</summary>
    public VfxBase CreateWhenPlayEffect(SkillCollectionBase.WhenPlayEffectType type, IBattleCardView cardView, bool isInvoked)
    {
        if (type == SkillCollectionBase.WhenPlayEffectType.None || cardView == null)
        {
            return NullVfx.GetInstance();
        }
        bool worked = type == SkillCollectionBase.WhenPlayEffectType.Invoked || isInvoked;
        return InstantVfx.Create(() => cardView.ShowInHandFrameEffect(worked));
    }
}
