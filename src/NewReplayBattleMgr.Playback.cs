using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Playback state of a replay: which card is acting and what it is picking, and the skill effect
/// groups being built while a recorded skill runs.
/// </summary>
public partial class NewReplayBattleMgr
{
    /// <summary>The card whose target, choice or fusion pick is being shown.</summary>
    public BattleCardBase ActCard { get; set; }

    /// <summary>True when the pick being shown belongs to an evolution rather than a play.</summary>
    public bool IsEvolve { get; set; }

    /// <summary>Set while a skill target pick is shown.</summary>
    public bool IsSelecting { get; set; }

    /// <summary>Set while a choice pick is shown.</summary>
    public bool IsChoiceSelecting { get; set; }

    /// <summary>Set while a fusion ingredient pick is shown.</summary>
    public bool IsFusionSelecting { get; set; }

    /// <summary>
    /// Set from a recorded skill's effect start until the outermost one ends; meanwhile the steps'
    /// effects go into the group on top of SkillVfxStack instead of the main queue.
    /// </summary>
    public bool IsDuringSkillProcess { get; set; }

    /// <summary>The effect groups of the recorded skills now running, innermost on top.</summary>
    public Stack<VfxWithLoadingSequential> SkillVfxStack { get; } = new Stack<VfxWithLoadingSequential>();

    /// <summary>
    /// The record's deal names both first hands (the mulligan's StartDeal); the record keeps no seed, so the
    /// replay's own first draw is not the battle's: it goes back to the decks before the screen shows it.
    /// </summary>
    public override void SetupBattle(CardBasePrm.ClanType playerClan, IEnumerable<CardBasePrm> playerDeck,
        CardBasePrm.ClanType enemyClan, IEnumerable<CardBasePrm> enemyDeck, bool isFirst)
    {
        base.SetupBattle(playerClan, playerDeck, enemyClan, enemyDeck, isFirst);
        foreach (BattlePlayerBase side in new BattlePlayerBase[] { BattlePlayer, BattleEnemy })
        {
            side.HandCardList.ForEach(c => { c.Place = BattleCardBase.CardPlace.Deck; side.DeckCardList.Add(c); });
            side.HandCardList.Clear();
        }
    }

    /// <summary>
    /// A recorded turn start: the side becomes the one whose turn it is and any pick left from
    /// the last turn is over.
    /// </summary>
    public void TurnStart(BattlePlayerBase player)
    {
        player.IsSelfTurn = true;
        if (player.Opponent != null)
        {
            player.Opponent.IsSelfTurn = false;
        }
        ActCard = null;
        IsEvolve = false;
        IsSelecting = false;
        IsChoiceSelecting = false;
        IsFusionSelecting = false;
        CountTurnStart();
    }

    /// <summary>
    /// The recorded draw: the cards leave the deck for the hand at once and the status panel shows
    /// the deck's count; the returned group is where the caller adds the draw's effects.
    /// </summary>
    public VfxWithLoadingSequential DrawCard(BattlePlayerBase player, List<BattleCardBase> drawList, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        foreach (BattleCardBase card in drawList)
        {
            if (card == null)
            {
                continue;
            }
            player.DeckCardList.Remove(card);
            if (!player.HandCardList.Contains(card))
            {
                player.MoveToHand(card);
            }
        }
        return VfxWithLoadingSequential.Create(new DeckChangeVfx(player));
    }

    /// <summary>A played follower or amulet leaves the hand for the field.</summary>
    public void HandCardToField(BattlePlayerBase player, BattleCardBase card)
    {
        player.HandCardList.Remove(card);
        if (!player.InPlayCards.Contains(card))
        {
            player.InPlayCards.Add(card);
        }
        card.Place = BattleCardBase.CardPlace.InPlay;
        card.OnEnterPlay(CurrentTurn);
    }

    /// <summary>A played spell leaves the hand for the cemetery.</summary>
    public void HandCardToCemetery(BattlePlayerBase player, BattleCardBase card)
    {
        player.HandCardList.Remove(card);
        MoveToCemetery(player, card);
    }

    /// <summary>The recorded discards: each card goes from its side's hand to that side's cemetery.</summary>
    public VfxBase Discard(List<BattleCardBase> cards)
    {
        foreach (BattleCardBase card in cards)
        {
            if (card == null || card.SelfBattlePlayer == null)
            {
                continue;
            }
            card.SelfBattlePlayer.HandCardList.Remove(card);
            MoveToCemetery(card.SelfBattlePlayer, card);
        }
        return NullVfx.GetInstance();
    }

    /// <summary>Two cards of a deck changed places: they swap their places in the deck.</summary>
    public VfxBase IndexChange(BattlePlayerBase player, BattleCardBase first, BattleCardBase second)
    {
        List<BattleCardBase> deck = player.DeckCardList;
        int firstPos = deck.IndexOf(first);
        int secondPos = deck.IndexOf(second);
        if (firstPos >= 0 && secondPos >= 0)
        {
            deck[firstPos] = second;
            deck[secondPos] = first;
        }
        return NullVfx.GetInstance();
    }

    /// <summary>The recorded heals: each card is healed by the amount at its position, after the skill's effect.</summary>
    public VfxBase Heal(BattleCardBase ownerCard, List<BattleCardBase> targetCards, List<int> healList, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        for (int i = 0; i < targetCards.Count && i < healList.Count; i++)
        {
            if (targetCards[i] != null)
            {
                targetCards[i].Heal(healList[i]);
            }
        }
        return CreateEffectVfx(effectInfo, ownerCard, targetCards);
    }

    /// <summary>The recorded spell boosts: each card gains the count at its position, after the skill's effect.</summary>
    public VfxBase SpellCharge(BattleCardBase ownerCard, List<BattleCardBase> targetCards, List<int> addSpellChargeList, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        for (int i = 0; i < targetCards.Count && i < addSpellChargeList.Count; i++)
        {
            if (targetCards[i] != null)
            {
                targetCards[i].AddSpellCharge(addSpellChargeList[i]);
            }
        }
        return CreateEffectVfx(effectInfo, ownerCard, targetCards);
    }

    /// <summary>A recorded skill effect shown on its targets (or on its card).</summary>
    public VfxBase ShowSkillEffect(BattleCardBase ownerCard, List<BattleCardBase> targetCards, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return CreateEffectVfx(effectInfo, ownerCard, targetCards);
    }

    /// <summary>The named side's deck ran out: it loses.</summary>
    public VfxBase ShortageDeckLose(bool isSelf)
    {
        GetBattlePlayer(isSelf).SetLose(BattlePlayerBase.LoseReason.DeckOut);
        return NullVfx.GetInstance();
    }

    /// <summary>The side's deck ran out while a card made running out a win: its opponent loses.</summary>
    public VfxBase ShortageDeckWin(BattlePlayerBase player)
    {
        if (player.Opponent != null)
        {
            player.Opponent.SetLose(BattlePlayerBase.LoseReason.Special);
        }
        return NullVfx.GetInstance();
    }

    /// <summary>A card's skill won the battle for its side: the opponent loses, after the card's effect.</summary>
    public VfxBase SpecialWin(BattleCardBase ownerCard, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        if (ownerCard != null && ownerCard.SelfBattlePlayer != null && ownerCard.SelfBattlePlayer.Opponent != null)
        {
            ownerCard.SelfBattlePlayer.Opponent.SetLose(BattlePlayerBase.LoseReason.Special);
        }
        return CreateEffectVfx(effectInfo, ownerCard, null);
    }

    /// <summary>A card's skill lost the battle for its side, after the card's effect.</summary>
    public VfxBase SpecialLose(BattleCardBase ownerCard, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        if (ownerCard != null && ownerCard.SelfBattlePlayer != null)
        {
            ownerCard.SelfBattlePlayer.SetLose(BattlePlayerBase.LoseReason.Special);
        }
        return CreateEffectVfx(effectInfo, ownerCard, null);
    }

    /// <summary>The recorded state of both sides' class information panels is shown on them.</summary>
    public void UpdateClassInfoUi(NetworkBattleReceiver.ClassInfoUiInfo playerClassInfo, NetworkBattleReceiver.ClassInfoUiInfo enemyClassInfo)
    {
        if (playerClassInfo != null && BattlePlayer != null && BattlePlayer.ClassInformationUIController != null)
        {
            BattlePlayer.ClassInformationUIController.NewReplayUpdateInfomation(playerClassInfo);
        }
        if (enemyClassInfo != null && BattleEnemy != null && BattleEnemy.ClassInformationUIController != null)
        {
            BattleEnemy.ClassInformationUIController.NewReplayUpdateInfomation(enemyClassInfo);
        }
    }

    /// <summary>
    /// A recorded attack: each side takes the damage the record gives, the attacker's leader is
    /// healed by the drain, and the cards the record lists leave the field. Nothing of the
    /// attack's skills runs again: their outcome comes as their own steps.
    /// </summary>
    public VfxBase Attack(BattlePlayerBase player, BattleCardBase attackCard, BattleCardBase targetCard, int dealDamage, int receiveDamage,
        List<BattleCardBase> destroyList, List<NetworkBattleReceiver.DestroyType> destroyTypeList, List<BattleCardBase> banishList, int drain,
        NetworkBattleReceiver.CardInfo attackCardInfo, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList, bool isAttackerDead, bool isTargetDead)
    {
        if (targetCard != null)
        {
            targetCard.Damage(dealDamage);
        }
        if (attackCard != null)
        {
            attackCard.Damage(receiveDamage);
            attackCard.AddAttackCount();
        }
        if (drain > 0 && player.Class != null)
        {
            player.Class.Heal(drain);
        }
        return LeaveByRecord(destroyList, banishList);
    }

    /// <summary>
    /// Recorded skill damage: each target takes the damage at its position after the skill's
    /// effect, then the destroyed and banished cards leave.
    /// </summary>
    public VfxBase Damage(BattleCardBase ownerCard, List<BattleCardBase> targetCards, List<int> dealDamageList, List<BattleCardBase> destroyList,
        List<NetworkBattleReceiver.DestroyType> destroyTypeList, List<BattleCardBase> banishList, NetworkBattleReceiver.EffectInfo effectInfo,
        bool isReflectionDamage, BattleCardBase playVoiceOnDeathCard, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList,
        List<BattleCardBase> effectTargetCards)
    {
        for (int i = 0; i < targetCards.Count && i < dealDamageList.Count; i++)
        {
            if (targetCards[i] != null)
            {
                targetCards[i].Damage(dealDamageList[i]);
            }
        }
        VfxBase effect = CreateEffectVfx(effectInfo, ownerCard, effectTargetCards != null && effectTargetCards.Count > 0 ? effectTargetCards : targetCards);
        return SequentialVfxPlayer.Create(effect, LeaveByRecord(destroyList, banishList));
    }

    /// <summary>Recorded destruction and banishment by a skill, after the skill's effect.</summary>
    public VfxBase DestroyOrBanish(BattleCardBase ownerCard, List<BattleCardBase> destroyList, List<NetworkBattleReceiver.DestroyType> destroyTypeList,
        List<BattleCardBase> banishList, List<BattleCardBase> indestructibleList, NetworkBattleReceiver.EffectInfo effectInfo,
        BattleCardBase playVoiceOnDeathCard, bool isBurialRite, bool isOpen, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        var targets = new List<BattleCardBase>(destroyList);
        targets.AddRange(banishList);
        VfxBase effect = CreateEffectVfx(effectInfo, ownerCard, targets);
        return SequentialVfxPlayer.Create(effect, LeaveByRecord(destroyList, banishList));
    }

    /// <summary>Recorded returns to the hand (a full hand sends the card to the cemetery), with the record's other leaves.</summary>
    public VfxBase Return(List<BattleCardBase> returnCards, List<BattleCardBase> banishList, List<BattleCardBase> destroyList,
        List<NetworkBattleReceiver.DestroyType> destroyTypeList, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList, BattleCardBase playVoiceOnDeathCard)
    {
        foreach (BattleCardBase card in returnCards)
        {
            BattlePlayerBase owner = card != null ? card.SelfBattlePlayer : null;
            if (owner == null || card.IsClass)
            {
                continue;
            }
            owner.InPlayCards.Remove(card);
            if (owner.HandCardList.Count >= BattlePlayerBase.HAND_MAX)
            {
                MoveToCemetery(owner, card);
            }
            else if (!owner.HandCardList.Contains(card))
            {
                owner.MoveToHand(card);
            }
        }
        return LeaveByRecord(destroyList, banishList);
    }

    /// <summary>
    /// A recorded buff: each card gains the attack and life (a multiplier above 1 multiplies the
    /// current value), after the skill's effect its labels show them; then the record's leaves.
    /// </summary>
    public VfxBase PowerUp(BattleCardBase ownerCard, List<BattleCardBase> targetCards, int attack, int life, int multiplyAttack, int multiplyLife,
        int maxLife, List<BattleCardBase> destroyList, List<NetworkBattleReceiver.DestroyType> destroyTypeList, List<BattleCardBase> banishList,
        NetworkBattleReceiver.EffectInfo effectInfo, BattleCardBase playVoiceOnDeathCard, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        foreach (BattleCardBase card in targetCards)
        {
            if (card == null)
            {
                continue;
            }
            int addAttack = attack + (multiplyAttack > 1 ? card.Atk * (multiplyAttack - 1) : 0);
            int addLife = life + maxLife + (multiplyLife > 1 ? card.MaxLife * (multiplyLife - 1) : 0);
            if (addAttack != 0 || addLife != 0)
            {
                card.AddBuffInfo(new BuffInfo(null, ownerCard, card, addAttack, addLife));
            }
        }
        VfxBase effect = CreateEffectVfx(effectInfo, ownerCard, targetCards);
        return SequentialVfxPlayer.Create(effect, ParallelVfxPlayer.Create(targetCards.FindAll(c => c != null).ConvertAll(CreateParameterChangeViewVfx)), LeaveByRecord(destroyList, banishList));
    }

    /// <summary>A recorded debuff (its amounts recorded negative): each card takes them, after the skill's effect its labels show them; then the record's leaves.</summary>
    public VfxBase GainPowerDown(BattleCardBase ownerCard, List<BattleCardBase> targetCards, int attack, int life, int maxLife,
        List<BattleCardBase> destroyList, List<NetworkBattleReceiver.DestroyType> destroyTypeList, List<BattleCardBase> banishList,
        NetworkBattleReceiver.EffectInfo effectInfo, BattleCardBase playVoiceOnDeathCard, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        foreach (BattleCardBase card in targetCards)
        {
            if (card != null && (attack != 0 || life != 0 || maxLife != 0))
            {
                card.AddBuffInfo(new BuffInfo(null, ownerCard, card, attack, life + maxLife));
            }
        }
        VfxBase effect = CreateEffectVfx(effectInfo, ownerCard, targetCards);
        return SequentialVfxPlayer.Create(effect, ParallelVfxPlayer.Create(targetCards.FindAll(c => c != null).ConvertAll(CreateParameterChangeViewVfx)), LeaveByRecord(destroyList, banishList));
    }

    /// <summary>
    /// A recorded "set to" debuff: each card's attack and max life become the given values (a
    /// negative value leaves that one as it is), after the skill's effect its labels show them; then the record's leaves.
    /// </summary>
    public VfxBase SetPowerDown(BattleCardBase ownerCard, List<BattleCardBase> targetCards, int attack, int life, int maxLife,
        List<BattleCardBase> destroyList, List<NetworkBattleReceiver.DestroyType> destroyTypeList, List<BattleCardBase> banishList,
        NetworkBattleReceiver.EffectInfo effectInfo, BattleCardBase playVoiceOnDeathCard, List<NetworkBattleReceiver.SideLogSkillInfo> sideLogSkillInfoList)
    {
        int setLife = maxLife > 0 ? maxLife : life;
        foreach (BattleCardBase card in targetCards)
        {
            if (card == null)
            {
                continue;
            }
            int addAttack = attack >= 0 ? attack - card.Atk : 0;
            int addLife = setLife >= 0 ? setLife - card.MaxLife : 0;
            if (addAttack != 0 || addLife != 0)
            {
                card.AddBuffInfo(new BuffInfo(null, ownerCard, card, addAttack, addLife));
            }
        }
        VfxBase effect = CreateEffectVfx(effectInfo, ownerCard, targetCards);
        return SequentialVfxPlayer.Create(effect, ParallelVfxPlayer.Create(targetCards.FindAll(c => c != null).ConvertAll(CreateParameterChangeViewVfx)), LeaveByRecord(destroyList, banishList));
    }

    /// <summary>
    /// The cards a step records as destroyed go to their cemeteries and the banished ones leave the game;
    /// the destroyed cards' views leave the board for the cemetery, whose count follows.
    /// </summary>
    private VfxBase LeaveByRecord(List<BattleCardBase> destroyList, List<BattleCardBase> banishList)
    {
        var views = new List<VfxBase>();
        if (destroyList != null)
        {
            foreach (BattleCardBase card in destroyList)
            {
                BattlePlayerBase owner = card != null ? card.SelfBattlePlayer : null;
                if (owner == null || card.IsClass)
                {
                    continue;
                }
                owner.InPlayCards.Remove(card);
                owner.HandCardList.Remove(card);
                owner.DeckCardList.Remove(card);
                card.MarkDead(CurrentTurn, owner.IsSelfTurn);
                MoveToCemetery(owner, card);
                views.Add(SequentialVfxPlayer.Create(card.CallOnDestroy(null), new CemeteryChangeVfx(owner)));
            }
        }
        if (banishList != null)
        {
            foreach (BattleCardBase card in banishList)
            {
                BattlePlayerBase owner = card != null ? card.SelfBattlePlayer : null;
                if (owner == null || card.IsClass)
                {
                    continue;
                }
                owner.InPlayCards.Remove(card);
                owner.HandCardList.Remove(card);
                owner.DeckCardList.Remove(card);
                if (!owner.BanishedList.Contains(card))
                {
                    owner.BanishedList.Add(card);
                }
                card.Place = BattleCardBase.CardPlace.Banished;
            }
        }
        return ParallelVfxPlayer.Create(views.ToArray());
    }

    /// <summary>
    /// A recorded cost change, after the skill's effect: for each card (in the order of the lists)
    /// a set cost (0 or more) makes the cost that value, otherwise the cost goes up or down by the
    /// added amount; a halving skill halves the cost, rounding up.
    /// </summary>
    public VfxBase CostChange(BattleCardBase ownerCard, List<BattleCardBase> targetCards, List<int> addCostList, List<int> setCostList,
        List<bool> isCostUpList, bool isHalf, bool isSpellCharge, bool isOpenCard, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        for (int i = 0; i < targetCards.Count; i++)
        {
            BattleCardBase card = targetCards[i];
            if (card == null)
            {
                continue;
            }
            int delta;
            if (isHalf)
            {
                delta = (card.Cost + 1) / 2 - card.Cost;
            }
            else if (i < setCostList.Count && setCostList[i] >= 0)
            {
                delta = setCostList[i] - card.Cost;
            }
            else if (i < addCostList.Count)
            {
                int amount = Math.Abs(addCostList[i]);
                delta = i < isCostUpList.Count && !isCostUpList[i] ? -amount : amount;
            }
            else
            {
                continue;
            }
            card.AddCostModifier(delta);
        }
        return CreateEffectVfx(effectInfo, ownerCard, targetCards);
    }

    /// <summary>A recorded countdown change, after the skill's effect: each amulet counts down by the amount (a negative amount counts up).</summary>
    public VfxBase ChantCountChange(BattleCardBase ownerCard, List<BattleCardBase> targetCards, int changeCount, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        foreach (BattleCardBase card in targetCards)
        {
            if (card != null)
            {
                card.CountDown(changeCount);
            }
        }
        return CreateEffectVfx(effectInfo, ownerCard, targetCards);
    }

    /// <summary>
    /// The opponent's cards are hidden until a step shows them: the card the replay holds at the
    /// recorded index becomes the recorded card (same index, place and view). With showFace the
    /// returned effect turns the view to the new card's face (at once with immediately). A card
    /// that already is the recorded one stays.
    /// </summary>
    public (BattleCardBase, VfxBase) ReplaceReceivedCard(BattleCardBase card, NetworkBattleReceiver.CardInfo cardInfo, BattlePlayerBase player, bool showFace, bool immediately)
    {
        if (card == null || cardInfo == null || card.CardId == cardInfo.Id)
        {
            return (card, NullVfx.GetInstance());
        }
        CardBasePrm parameter = CardBasePrm.GetFromMaster(cardInfo.Id);
        if (parameter == null)
        {
            return (card, NullVfx.GetInstance());
        }
        var replaced = BattleCardBase.CreateByType(new BattleCardBase.BuildInfo(parameter, player.IsPlayer, card.Index, player.ResourceMgr));
        replaced.Setup(player, player.Opponent);
        replaced.Place = card.Place;
        replaced.BattleCardView = card.BattleCardView;
        foreach (List<BattleCardBase> zone in new[] { player.DeckCardList, player.HandCardList, player.InPlayCards, player.CemeteryList, player.BanishedList })
        {
            int pos = zone.IndexOf(card);
            if (pos >= 0)
            {
                zone[pos] = replaced;
            }
        }
        if (!showFace || replaced.BattleCardView == null)
        {
            return (replaced, NullVfx.GetInstance());
        }
        Action turnFace = () => replaced.BattleCardView.UpdateParameterView(replaced.Atk, replaced.Life, replaced.Cost, replaced.BaseParameter.CardName, replaced.IsInplay);
        if (immediately)
        {
            turnFace();
            return (replaced, NullVfx.GetInstance());
        }
        return (replaced, InstantVfx.Create(turnFace));
    }

    /// <summary>
    /// The recorded state of hand cards: each card shows whether it can be played and its frame,
    /// now (isImmediate) or when the step's turn in the queue comes.
    /// </summary>
    public VfxBase UpdateHandInfo(List<BattleCardBase> playerHand, List<BattleCardBase> enemyHand, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        List<BattleCardBase> allPlayerCards, List<BattleCardBase> allEnemyCards, bool isImmediate)
    {
        var infos = new List<NetworkBattleReceiver.CardInfo>(cardInfoList);
        Action update = () =>
        {
            foreach (NetworkBattleReceiver.CardInfo info in infos)
            {
                BattleCardBase card = GetBattleCardIdx(info.IsSelf ? playerHand : enemyHand, info.Index)
                    ?? GetBattleCardIdx(info.IsSelf ? allPlayerCards : allEnemyCards, info.Index);
                if (card != null && card.BattleCardView != null)
                {
                    card.BattleCardView.ShowInHandFrameEffect(info.IsPlayable, info.FrameEffectType);
                }
            }
        };
        if (isImmediate)
        {
            update();
            return NullVfx.GetInstance();
        }
        return InstantVfx.Create(update);
    }

    /// <summary>
    /// The recorded deck (or reserved cards) of both sides: a card the replay holds as another
    /// card than the record says (the opponent's hidden deck) becomes the recorded one.
    /// </summary>
    public VfxBase UpdateDeckOrReservedInfo(List<BattleCardBase> playerDeck, List<BattleCardBase> enemyDeck, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = GetBattleCardIdx(info.IsSelf ? playerDeck : enemyDeck, info.Index);
            if (card != null && info.Id != 0 && card.CardId != info.Id && card.SelfBattlePlayer != null)
            {
                ReplaceReceivedCard(card, info, card.SelfBattlePlayer, false, false);
            }
        }
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// The recorded end of the battle: the dead leaders' sides lose and the battle ends with the
    /// recorded outcome (a draw when both leaders died and the player did not win).
    /// </summary>
    public VfxBase BattleFinish(bool isWin, bool isPlayerDead, bool isEnemyDead, FINISH_TYPE finishType, NetworkBattleReceiver.RESULT_CODE resultCode)
    {
        if (isPlayerDead)
        {
            BattlePlayer.SetLose(BattlePlayerBase.LoseReason.Life);
        }
        if (isEnemyDead)
        {
            BattleEnemy.SetLose(BattlePlayerBase.LoseReason.Life);
        }
        if (!IsBattleEnd)
        {
            BATTLE_RESULT_TYPE result = isWin ? BATTLE_RESULT_TYPE.WIN
                : isPlayerDead && isEnemyDead ? BATTLE_RESULT_TYPE.DRAW : BATTLE_RESULT_TYPE.LOSE;
            FinishBattle(result, finishType);
        }
        return NullVfx.GetInstance();
    }

    /// <summary>Recorded tokens go onto the side's field, after the owner's effect, and land on its board as a battle's summon shows them.</summary>
    public VfxWithLoading SummonToken(BattlePlayerBase player, BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        NetworkBattleReceiver.EffectInfo effectInfo, bool isOwnerEffect, bool isIgnoreVoice, bool isRandomVoice, bool isEvoVoice)
    {
        var summoned = new List<BattleCardBase>();
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = CreateRecordedCard(player, info);
            if (card == null)
            {
                continue;
            }
            if (player.InPlayCards.Count >= BattlePlayerBase.INPLAY_MAX)
            {
                MoveToCemetery(player, card);
                continue;
            }
            player.InPlayCards.Add(card);
            card.Place = BattleCardBase.CardPlace.InPlay;
            card.OnEnterPlay(CurrentTurn);
            summoned.Add(card);
        }
        return VfxWithLoadingSequential.Create(CreateEffectVfx(effectInfo, ownerCard, isOwnerEffect ? null : summoned), CreateSummonViewVfx(summoned, player.IsPlayer));
    }

    /// <summary>Recorded tokens go into the side's hand (a full hand sends them to the cemetery), or into the deck when reserved.</summary>
    public VfxWithLoading TokenDrawCard(BattlePlayerBase player, BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        List<BattleCardBase> targets, bool isOpen, bool isReserved, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = CreateRecordedCard(player, info);
            if (card == null)
            {
                continue;
            }
            if (isReserved)
            {
                card.Place = BattleCardBase.CardPlace.Deck;
                player.DeckCardList.Add(card);
            }
            else if (player.HandCardList.Count >= BattlePlayerBase.HAND_MAX)
            {
                MoveToCemetery(player, card);
            }
            else
            {
                player.MoveToHand(card);
            }
        }
        return VfxWithLoadingSequential.Create(CreateEffectVfx(effectInfo, ownerCard, targets));
    }

    /// <summary>Recorded cards made for later are put into the side's deck.</summary>
    public VfxWithLoading CreateReservedCard(BattlePlayerBase player, BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = CreateRecordedCard(player, info);
            if (card != null)
            {
                card.Place = BattleCardBase.CardPlace.Deck;
                player.DeckCardList.Add(card);
            }
        }
        return VfxWithLoadingSequential.Create();
    }

    /// <summary>
    /// Recorded cards summoned from the deck, hand or cemetery go onto the side's field (a full
    /// field sends them to the cemetery), after the owner's effect.
    /// </summary>
    public VfxWithLoading SummonCard(BattlePlayerBase player, BattleCardBase ownerCard, List<BattleCardBase> targets, bool isDeckSelf, bool isBurialRite,
        NetworkBattleReceiver.EffectInfo effectInfo, bool isIgnoreVoice, List<NetworkBattleReceiver.CardInfo> cardInfoList)
    {
        foreach (BattleCardBase card in targets)
        {
            if (card == null)
            {
                continue;
            }
            BattlePlayerBase owner = card.SelfBattlePlayer ?? player;
            owner.DeckCardList.Remove(card);
            owner.HandCardList.Remove(card);
            owner.CemeteryList.Remove(card);
            if (owner.InPlayCards.Contains(card))
            {
                continue;
            }
            if (owner.InPlayCards.Count >= BattlePlayerBase.INPLAY_MAX)
            {
                MoveToCemetery(owner, card);
                continue;
            }
            owner.InPlayCards.Add(card);
            card.Place = BattleCardBase.CardPlace.InPlay;
            card.OnEnterPlay(CurrentTurn);
        }
        return VfxWithLoadingSequential.Create(CreateEffectVfx(effectInfo, ownerCard, targets));
    }

    /// <summary>Recorded transformations: each card becomes the card id at its position, in its place, after the effect.</summary>
    public VfxBase Metamorphose(BattleCardBase ownerCard, List<BattleCardBase> targetCards, List<int> cardIdList, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        var steps = new List<VfxBase> { CreateEffectVfx(effectInfo, ownerCard, targetCards) };
        for (int i = 0; i < targetCards.Count && i < cardIdList.Count; i++)
        {
            BattleCardBase card = targetCards[i];
            if (card == null || card.SelfBattlePlayer == null)
            {
                continue;
            }
            var info = new NetworkBattleReceiver.CardInfo { Id = cardIdList[i], Index = card.Index, IsSelf = card.IsPlayer };
            var (transformed, turnFace) = ReplaceReceivedCard(card, info, card.SelfBattlePlayer, true, false);
            steps.Add(turnFace);
        }
        return SequentialVfxPlayer.Create(steps);
    }

    /// <summary>A card of the side made from a record (its id and index), of its kind as the battle makes it (a follower, a spell, an amulet), or null when the card master lacks the id.</summary>
    private static BattleCardBase CreateRecordedCard(BattlePlayerBase player, NetworkBattleReceiver.CardInfo info)
    {
        CardBasePrm parameter = info != null ? CardBasePrm.GetFromMaster(info.Id) : null;
        if (parameter == null)
        {
            return null;
        }
        var card = BattleCardBase.CreateByType(new BattleCardBase.BuildInfo(parameter, player.IsPlayer, info.Index, player.ResourceMgr));
        card.Setup(player, player.Opponent);
        return card;
    }

    /// <summary>The recorded BP change of a side (negative spends it).</summary>
    public VfxBase AddBp(BattleCardBase ownerCard, BattlePlayerBase player, int addBpCount, bool isPlayerSide = false)
    {
        return player.AddBp(addBpCount, ownerCard);
    }

    /// <summary>
    /// Around an evolution the hand's frames are first put out (isHide) and then shown again as
    /// the record gives them for each card.
    /// </summary>
    public VfxBase UpdateHandEffect(List<BattleCardBase> handCards, List<NetworkBattleReceiver.CardInfo> handCardInfoList, bool isHide)
    {
        var hand = new List<BattleCardBase>(handCards);
        var infos = handCardInfoList != null ? new List<NetworkBattleReceiver.CardInfo>(handCardInfoList) : new List<NetworkBattleReceiver.CardInfo>();
        return InstantVfx.Create(() =>
        {
            foreach (BattleCardBase card in hand)
            {
                if (card == null || card.BattleCardView == null)
                {
                    continue;
                }
                NetworkBattleReceiver.CardInfo info = infos.Find(i => i.Index == card.Index);
                if (isHide || info == null)
                {
                    card.BattleCardView.ShowInHandFrameEffect(false);
                }
                else
                {
                    card.BattleCardView.ShowInHandFrameEffect(info.IsPlayable, info.FrameEffectType);
                }
            }
        });
    }

    /// <summary>The player's hand shows again which cards can be played now (after a pick ends).</summary>
    public VfxBase ShowHandEffect()
    {
        BattlePlayerBase player = BattlePlayer;
        return InstantVfx.Create(() =>
        {
            foreach (BattleCardBase card in player.HandCardList)
            {
                if (card != null && card.BattleCardView != null)
                {
                    card.BattleCardView.ShowInHandFrameEffect(player.CanPlay(card));
                }
            }
        });
    }

    /// <summary>A card leaving the deck takes the cost the record gives it (earlier changes are replaced by it).</summary>
    public void ClearAndUpdateParameterModifier(BattleCardBase card, NetworkBattleReceiver.CardInfo cardInfo)
    {
        if (card == null || cardInfo == null)
        {
            return;
        }
        card.AddCostModifier(cardInfo.Cost - card.Cost);
    }

    /// <summary>A card takes the cost the record gives it, and its view shows its values.</summary>
    public void UpdateParameterModifierAndCostView(BattleCardBase card, NetworkBattleReceiver.CardInfo cardInfo)
    {
        ClearAndUpdateParameterModifier(card, cardInfo);
        if (card != null && card.BattleCardView != null)
        {
            card.BattleCardView.UpdateParameterView(card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, card.IsInplay);
        }
    }

    /// <summary>
    /// A played card turns into another card (accelerate, crystallize, choice): the new card of
    /// the side takes the played card's view; the caller puts it in the hand in its place.
    /// </summary>
    public BattleCardBase CreateTransformCard(BattlePlayerBase player, BattleCardBase playCard, int transformCardId, SequentialVfxPlayer createVfx, bool isTransformPlay)
    {
        BattleCardBase transformed = player.CreateNextIndexCard(transformCardId);
        transformed.Place = playCard.Place;
        ShareCardView(transformed, playCard);
        return transformed;
    }

    /// <summary>The transformed card's view shows the new card's values.</summary>
    public VfxBase SetupTransformCard(BattleCardBase playCard, BattleCardBase from, bool isTransformPlay, bool isEnemy)
    {
        return InstantVfx.Create(() =>
        {
            if (playCard.BattleCardView != null)
            {
                playCard.BattleCardView.UpdateParameterView(playCard.Atk, playCard.Life, playCard.Cost, playCard.BaseParameter.CardName, playCard.IsInplay);
            }
        });
    }

    /// <summary>
    /// A choice brave card played from the leader: a new card of the leader's side, shown in the
    /// view of the choice card picked for it (when there was one).
    /// </summary>
    public BattleCardBase ReplaceChoiceBraveCard(BattleCardBase classCard, int cardId, BattleCardBase from)
    {
        BattleCardBase card = classCard.SelfBattlePlayer.CreateNextIndexCard(cardId);
        card.Place = BattleCardBase.CardPlace.Hand;
        if (from != null)
        {
            card.BattleCardView = from.BattleCardView;
        }
        return card;
    }

    /// <summary>
    /// A skill changed the side's deck: each recorded card is in the deck as recorded (an
    /// opponent's hidden card becomes the recorded one, a new card is put in), after the effect.
    /// </summary>
    public VfxBase UpdateDeck(BattlePlayerBase player, BattleCardBase ownerCard, List<NetworkBattleReceiver.CardInfo> cardInfoList, bool isChange, bool isOpen,
        NetworkBattleReceiver.EffectInfo effectInfo)
    {
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = GetBattleCardIdx(player.DeckCardList, info.Index);
            if (card != null)
            {
                ReplaceReceivedCard(card, info, player, false, false);
                continue;
            }
            BattleCardBase added = CreateRecordedCard(player, info);
            if (added != null)
            {
                added.Place = BattleCardBase.CardPlace.Deck;
                player.DeckCardList.Add(added);
            }
        }
        return CreateEffectVfx(effectInfo, ownerCard, null);
    }

    /// <summary>
    /// A recorded evolution by a skill: the field cards the record lists evolve (the one at
    /// evolveMeWhenAttackIndex, when one is given, being the attacker that evolved itself), after
    /// the skill's effect.
    /// </summary>
    public VfxBase SkillEvolve(BattleCardBase ownerCard, List<BattleCardBase> fieldCards, List<NetworkBattleReceiver.CardInfo> cardInfoList,
        NetworkBattleReceiver.EffectInfo effectInfo, int evolveMeWhenAttackIndex)
    {
        var evolved = new List<BattleCardBase>();
        foreach (NetworkBattleReceiver.CardInfo info in cardInfoList)
        {
            BattleCardBase card = GetBattleCardIdx(fieldCards, info.Index);
            if (card != null && !card.IsClass && !card.IsEvolution)
            {
                card.Evolve();
                evolved.Add(card);
            }
        }
        if (evolveMeWhenAttackIndex >= 0)
        {
            BattleCardBase attacker = GetBattleCardIdx(fieldCards, evolveMeWhenAttackIndex);
            if (attacker != null && !attacker.IsClass && !attacker.IsEvolution)
            {
                attacker.Evolve();
                evolved.Add(attacker);
            }
        }
        return CreateEffectVfx(effectInfo, ownerCard, evolved);
    }

    /// <summary>
    /// A recorded turn end. Unlike a live battle's turn end no skill runs and the next turn is
    /// not started here: the turn-end skills and the next turn start come as their own steps. The
    /// side whose turn it was stops being it and any pick still shown is over.
    /// </summary>
    public new VfxBase TurnEnd()
    {
        foreach (BattlePlayerBase player in new BattlePlayerBase[] { BattlePlayer, BattleEnemy })
        {
            if (player != null)
            {
                player.IsSelfTurn = false;
            }
        }
        ActCard = null;
        IsSelecting = false;
        IsChoiceSelecting = false;
        IsFusionSelecting = false;
        return NullVfx.GetInstance();
    }

    /// <summary>The cards offered by a recorded choice, made for the acting card's side in the recorded order.</summary>
    public List<BattleCardBase> CreateChoiceTokenCards(BattleCardBase actCard, List<int> idList, Wizard.Battle.View.IBattlePlayerView playerView)
    {
        var choiceCards = new List<BattleCardBase>();
        BattlePlayerBase player = actCard.SelfBattlePlayer;
        foreach (int id in idList)
        {
            choiceCards.Add(player.CreateNextIndexCard(id));
        }
        return choiceCards;
    }

    /// <summary>
    /// The two sides' status panels show the recorded hand, cemetery and deck counts when the step's turn in the queue
    /// comes, after the card moves queued before it (a played spell leaves the hand before the cemetery counts it).
    /// </summary>
    public void UpdateStatusPanel(LitJson.JsonData playerStatus, LitJson.JsonData enemyStatus)
    {
        VfxBase show = InstantVfx.Create(() => { ShowRecordedStatus(BattlePlayer, playerStatus); ShowRecordedStatus(BattleEnemy, enemyStatus); });
        if (IsDuringSkillProcess)
        {
            SkillVfxStack.Peek().RegisterToMainVfx(show);
        }
        else
        {
            VfxMgr.RegisterSequentialVfx(show);
        }
    }

    private static void ShowRecordedStatus(BattlePlayerBase player, LitJson.JsonData status)
    {
        if (player == null || player.StatusPanelControl == null || status == null)
        {
            return;
        }
        IStatusPanelControl panel = player.StatusPanelControl;
        panel.SetHandCount(NetworkBattleReceiver.GetInt(status, NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_HandCount, player.HandCardList.Count));
        panel.SetGrave(NetworkBattleReceiver.GetInt(status, NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_CemeteryCount, player.CemeteryList.Count));
        panel.SetDeck(NetworkBattleReceiver.GetInt(status, NetworkBattleReceiver.ReplayCardInfoKeyType.StatusPanel_DeckCount, player.DeckCardList.Count));
    }

    /// <summary>
    /// The player's choice brave button shows whether a choice brave card can be played (isActive)
    /// now (isImmediate) or when the step's turn in the queue comes.
    /// </summary>
    public VfxBase UpdateChoiceBraveButtonEffet(bool isActive, bool isImmediate)
    {
        Wizard.Battle.View.IBattlePlayerView view = BattlePlayer != null ? BattlePlayer.BattleView : null;
        Action update = () =>
        {
            if (view == null)
            {
                return;
            }
            if (isActive)
            {
                view.UpdateChoiceBraveButtonPulsateEffectAndSprite();
            }
            else
            {
                view.HideChoiceBraveButtonPulsateEffect();
            }
        };
        if (isImmediate)
        {
            update();
            return NullVfx.GetInstance();
        }
        return InstantVfx.Create(update);
    }

    private static void MoveToCemetery(BattlePlayerBase player, BattleCardBase card)
    {
        if (!player.CemeteryList.Contains(card))
        {
            player.CemeteryList.Add(card);
        }
        card.Place = BattleCardBase.CardPlace.Cemetery;
    }

    /// <summary>
    /// The recorded effect of a step: on each target (or on the owner card when the effect is not
    /// aimed at targets), played together; nothing when the step recorded no effect.
    /// </summary>
    private VfxBase CreateEffectVfx(NetworkBattleReceiver.EffectInfo effectInfo, BattleCardBase ownerCard, List<BattleCardBase> targetCards)
    {
        if (effectInfo == null || !effectInfo.HasEffect)
        {
            return NullVfx.GetInstance();
        }
        var places = new List<BattleCardBase>();
        if (effectInfo.IsTargetPosition && targetCards != null)
        {
            places.AddRange(targetCards.FindAll(c => c != null && c.BattleCardView != null));
        }
        if (places.Count == 0 && ownerCard != null && ownerCard.BattleCardView != null)
        {
            places.Add(ownerCard);
        }
        var effects = new List<VfxBase>();
        foreach (BattleCardBase card in places)
        {
            BattleCardBase at = card;
            effects.Add(new LoadAndPlayEffectVfx(effectInfo.EffectPath, string.Empty, () => CardPosition(at), effectInfo.WaitSeconds));
        }
        if (effects.Count == 0)
        {
            return WaitVfx.Create(effectInfo.WaitSeconds);
        }
        return ParallelVfxPlayer.Create(effects.ToArray());
    }

    private static Vector3 CardPosition(BattleCardBase card)
    {
        Transform transform = card.BattleCardView != null ? card.BattleCardView.Transform : null;
        return transform != null ? transform.position : Vector3.zero;
    }
}
