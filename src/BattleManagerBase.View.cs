using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The battle screen's objects that the manager hands on to the views and effects. The battle
/// scene (SBattleLoad) sets them when it finds the battle it shows.
/// </summary>
public partial class BattleManagerBase
{
    /// <summary>The battle scene that shows this battle and drives it each frame.</summary>
    public SBattleLoad SBattleLoad { get; set; }

    /// <summary>The battle camera.</summary>
    public BattleCamera Camera { get; set; }

    /// <summary>The 3D objects of the battle (field, leaders, cards).</summary>
    public GameObject Battle3DContainer { get; set; }

    /// <summary>The layer of cut-in effects (played cards waiting in the play queue in watch mode).</summary>
    public GameObject CutInContainer { get; set; }

    /// <summary>The damage numbers shown so far (each new one is drawn above the earlier ones).</summary>
    public int DamageCount { get; set; }

    /// <summary>The battle's UI.</summary>
    public GameObject BtlContainer { get; set; }
}

/// <summary>
/// The battle screen's parts that the views and effects reach through the manager: the card
/// detail, the side logs, the target arrow, the card holders of the decks and selections.
/// </summary>
public partial class BattleManagerBase
{
    /// <summary>The dummy cards that show a side's deck in its holder.</summary>
    public class CardParameterListInfo
    {
        public List<GameObject> HolderCards { get; private set; }

        public CardParameterListInfo(List<GameObject> holderCards)
        {
            HolderCards = holderCards;
        }
    }

    public DetailMgr DetailMgr { get; set; }

    public ArrowControl ArrowControl { get; set; }

    /// <summary>The side logs of the player's and the enemy's skills, and of the enemy's selected skills.</summary>
    public SideLogControl PSideLogControl { get; set; }

    public SideLogControl ESideLogControl { get; set; }

    public SideLogControl ESelectSkillSideLogControl { get; set; }

    /// <summary>The dark layer played in while a selection is shown over the battle.</summary>
    public UITweener SubUIOverLayBG { get; set; }

    public GameObject MenuButtonObject { get; set; }

    public BattleStartControl BattleStartControl { get; set; }

    /// <summary>The holders of the player's and the enemy's deck.</summary>
    public GameObject CardHolder { get; set; }

    public GameObject ECardHolder { get; set; }

    /// <summary>Where the cards of a choice are shown, and where a card evolves.</summary>
    public GameObject ChoiceCardHolder { get; set; }

    public GameObject EvolveCardHolder { get; set; }

    /// <summary>The battle's UI root that pop-up labels are added to.</summary>
    public GameObject BtlUIContainer { get; set; }

    /// <summary>The enemy plays its turn in a virtual battle (its cards have no objects yet).</summary>
    public bool IsVirtualBattleEnemyTurn
    {
        get { return IsVirtualBattle && BattleEnemy != null && BattleEnemy.IsSelfTurn; }
    }

    /// <summary>The number of cards the side's deck had when the battle started.</summary>
    public int GetMaxDeckCount(bool isPlayer)
    {
        return GetBattlePlayer(isPlayer).SkillInfoBattleStartDeckCards.Count();
    }

    /// <summary>The dummy deck cards in the side's holder, in order.</summary>
    public CardParameterListInfo GetCardParameterListInfo(bool isPlayer)
    {
        var holder = isPlayer ? CardHolder : ECardHolder;
        var cards = new List<GameObject>();
        foreach (Transform child in holder.transform)
        {
            cards.Add(child.gameObject);
        }
        return new CardParameterListInfo(cards);
    }

    /// <summary>
    /// Loads what the cards' views show (art, frames); in play, evolved cards also load their
    /// evolved art.
    /// </summary>
    public VfxBase LoadCardResources(List<BattleCardBase> cards, bool isInPlay = false)
    {
        var vfx = ParallelVfxPlayer.Create();
        foreach (var card in cards)
        {
            if (card.BattleCardView == null)
            {
                continue;
            }
            vfx.Register(card.BattleCardView.LoadResource());
            if (isInPlay && card.IsEvolution)
            {
                vfx.Register(BattleResourceMgr.LoadCardImageMaterial(card.BaseParameter.CardId, false, true));
            }
        }
        return vfx;
    }
}
