using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// Choice cards ("choose one of these"): the option cards a choice skill offers are made as
/// tokens of the acting card's side, shown with a frame effect, picked and un-picked with their
/// buttons, and put away when the choice ends or is given up.
/// </summary>
public static class ChoiceUtility
{
    /// <summary>
    /// The option cards of the choice skill (its card_id list), made for the acting card's side
    /// and laid out on the player's view.
    /// </summary>
    public static List<BattleCardBase> CreateChoiceTokenCards(BattleCardBase actCard, BattlePlayerView playerBattleView, SkillBase choiceSkill, BattleManagerBase battleMgr)
    {
        var cards = new List<BattleCardBase>();
        if (actCard == null || choiceSkill == null)
            return cards;
        var ids = SkillOptionValue.ParseOptionTokenID(choiceSkill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.card_id, SkillBase.OPTION_NULL));
        var owner = actCard.SelfBattlePlayer ?? battleMgr.GetBattlePlayer(actCard.IsPlayer);
        foreach (int id in ids)
        {
            if (CardBasePrm.GetFromMaster(id) != null)
                cards.Add(owner.CreateNextIndexCard(id));
        }
        return cards;
    }

    /// <summary>How many option cards the player picks (the skill's select_count, at least one).</summary>
    public static int GetNumberOfCardsToSelect(SkillBase choiceSkill)
    {
        if (choiceSkill == null)
            return 1;
        return Mathf.Max(1, choiceSkill.OptionValue.GetInt(SkillFilterCreator.ContentKeyword.select_count, 1));
    }

    /// <summary>
    /// Shows a button as picked or not (the choice frame on it); the detail button stays while
    /// picks are missing, and the button is locked when asked to.
    /// </summary>
    public static void ToggleChoiceButtonSprite(UIButton clickedButton, GameObject detailButton, bool isSelected, int choiceNumber, bool isLock = false, bool isComplete = false)
    {
        ToggleChoiceButtonSprite(clickedButton != null ? clickedButton.gameObject : null, detailButton, isSelected, choiceNumber, isLock, isComplete);
    }

    public static void ToggleChoiceButtonSprite(GameObject clickedButton, GameObject detailButton, bool isSelected, int choiceNumber, bool isLock = false, bool isComplete = false)
    {
        var effectType = choiceNumber > 1 ? EffectMgr.EffectType.CMN_FRAME_CHOICE_2 : EffectMgr.EffectType.CMN_FRAME_CHOICE_1;
        var gameMgr = GameMgr.GetIns();
        var effectMgr = gameMgr != null ? gameMgr.GetEffectMgr() : null;
        if (clickedButton != null)
        {
            if (effectMgr != null)
            {
                if (isSelected)
                    effectMgr.StartBuff(effectType, clickedButton);
                else
                    effectMgr.StopBuff(effectType, clickedButton);
            }
            var button = clickedButton.GetComponent<UIButton>();
            if (button != null)
                button.isEnabled = !isLock;
        }
        if (detailButton != null)
            detailButton.SetActive(!isComplete);
    }

    /// <summary>The picks in the order the options are offered (not the order of the clicks).</summary>
    public static List<BattleCardBase> SortSelectedChoiceCards(List<BattleCardBase> choiceCards, List<BattleCardBase> chosenCards)
    {
        return chosenCards.OrderBy(c => choiceCards.IndexOf(c)).ToList();
    }

    /// <summary>Whether the picked option card has a skill of its own whose targets the player picks.</summary>
    public static bool DoesChoiceCardHaveSelectSkill(BattleCardBase choiceCard, SkillBase choiceSkill)
    {
        return choiceCard != null && choiceCard.Skills.Any(s => s != choiceSkill && s.IsUserSelectType);
    }

    /// <summary>Whether no other card of the hand is the same card (its option resources can then go).</summary>
    public static bool DoesDuplicateCardNotExistInHand(BattleCardBase card)
    {
        if (card == null || card.SelfBattlePlayer == null)
            return true;
        return !card.SelfBattlePlayer.HandCardList.Any(c => c != card && c.CardId == card.CardId);
    }

    /// <summary>The picked option card stays on the screen to pick the targets of its skill.</summary>
    public static void SetupChoiceCardForSkillTargetSelect(BattleCardBase choiceCard)
    {
        if (choiceCard == null || choiceCard.BattleCardView == null || choiceCard.BattleCardView.GameObject == null)
            return;
        choiceCard.BattleCardView.GameObject.SetActive(true);
    }

    /// <summary>
    /// The card that turns into the picked option (choice brave, transform) is played in its
    /// place: the picked card takes the acting card's place in the hand.
    /// </summary>
    public static void SetupActingChoiceCardToBePlayedFromQueue(BattleCardBase actCard, BattleCardBase transformCard, BattlePlayer battlePlayer, bool isChoiceBrave)
    {
        if (actCard == null || transformCard == null || battlePlayer == null || actCard == transformCard)
            return;
        var hand = battlePlayer.HandCardList;
        int index = hand.IndexOf(actCard);
        if (index < 0 || hand.Contains(transformCard))
            return;
        transformCard.Place = BattleCardBase.CardPlace.Hand;
        if (isChoiceBrave)
            hand.Insert(index + 1, transformCard);
        else
            hand[index] = transformCard;
    }

    /// <summary>The frame effects of the option cards end.</summary>
    public static void StopChoiceEffects(List<BattleCardBase> choiceCards)
    {
        var gameMgr = GameMgr.GetIns();
        var effectMgr = gameMgr != null ? gameMgr.GetEffectMgr() : null;
        if (effectMgr == null || choiceCards == null)
            return;
        foreach (var card in choiceCards.Where(c => c != null && c.BattleCardView != null && c.BattleCardView.GameObject != null))
        {
            effectMgr.StopBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_1, card.BattleCardView.GameObject);
            effectMgr.StopBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_2, card.BattleCardView.GameObject);
            effectMgr.StopBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_3, card.BattleCardView.GameObject);
        }
    }

    /// <summary>An evolve (or brave) choice is given up: the option cards are put away.</summary>
    public static void PlayCancelEvolveChoiceAnimation(List<BattleCardBase> choiceCards, BattleManagerBase battleMgr)
    {
        if (choiceCards == null || battleMgr == null)
            return;
        var cards = choiceCards.Where(c => c != null && c.BattleCardView != null && c.BattleCardView.GameObject != null).ToList();
        battleMgr.VfxMgr.RegisterSequentialVfx(Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
        {
            foreach (var card in cards)
                card.BattleCardView.GameObject.SetActive(false);
        }));
    }
}
