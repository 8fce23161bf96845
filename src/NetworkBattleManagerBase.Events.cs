using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The network battle's hooks on both sides once they exist: the sides' cards are known by
/// index, the skills the server validates are
/// looked up, and a watcher's decks take the cards the server reveals.
/// </summary>
public partial class NetworkBattleManagerBase
{
    /// <summary>A skill whose condition the other end checks: the card (index), the skill (index in the card's skills) and the movement it applies to (-1: any).</summary>
    public class ValidateSkillData
    {
        public int CardIndex { get; private set; }

        public int SkillIndex { get; private set; }

        public int Movement { get; private set; }

        public ValidateSkillData(int cardIndex, int skillIndex, int movement = -1)
        {
            CardIndex = cardIndex;
            SkillIndex = skillIndex;
            Movement = movement;
        }
    }

    /// <summary>The skills whose condition the other end checks.</summary>
    protected List<ValidateSkillData> validateSkillIndexList = new List<ValidateSkillData>();

    private readonly Dictionary<KeyValuePair<bool, int>, BattleCardBase> _setupCards = new Dictionary<KeyValuePair<bool, int>, BattleCardBase>();

    /// <summary>Every card of both sides passes SetupCardEvent when it is set up.</summary>
    protected override void OnBattlePlayersCreated()
    {
        BattlePlayer.OnSetupCardEvent += SetupCardEvent;
        BattleEnemy.OnSetupCardEvent += SetupCardEvent;
    }

    /// <summary>A card of either side is set up: the battle knows it by side and index.</summary>
    public virtual void SetupCardEvent(BattleCardBase card)
    {
        _setupCards[new KeyValuePair<bool, int>(card.IsPlayer, card.Index)] = card;
        if (_networkBattleSetupCardEventBase != null)
        {
            _networkBattleSetupCardEventBase.SetupCardSkillEvent(card);
        }
    }

    /// <summary>Whether a skill of the card (index) has its condition checked by the other end.</summary>
    public virtual bool IsSkillConditionCheckSkill(int cardIdx)
    {
        return validateSkillIndexList.Exists(v => v.CardIndex == cardIdx);
    }

    /// <summary>Whether the other end checked the condition of the skill for the movement.</summary>
    public virtual bool IsReceivedSkillConditionCheck(int movement, SkillBase skill)
    {
        var owner = skill.SkillPrm.ownerCard;
        int skillIndex = owner.Skills.IndexOf(skill);
        return validateSkillIndexList.Exists(v => v.CardIndex == owner.Index && v.SkillIndex == skillIndex && (v.Movement < 0 || v.Movement == movement));
    }

    /// <summary>After a recovery the turn time starts again for the side whose turn it is.</summary>
    public void ReinitializeTurnPanelControl()
    {
        if (turnEndTimeController == null)
            return;
        if (turnEndTimeController.IsCountdownRunning())
            turnEndTimeController.EndCountDown("ReinitializeTurnPanelControl");
        if (!IsBattleEnd && BattlePlayer.IsSelfTurn)
            turnEndTimeController.StartCountDown("ReinitializeTurnPanelControl");
    }

    /// <summary>
    /// A watcher learns the real card at a deck index of a side: the deck card there becomes
    /// that card (same index and place).
    /// </summary>
    public void ReplaceDeckCardOnWatch(bool isPlayer, int index, int cardId)
    {
        var player = GetBattlePlayer(isPlayer);
        var deck = player.DeckCardList;
        int pos = deck.FindIndex(c => c.Index == index);
        if (pos < 0 || deck[pos].CardId == cardId)
            return;
        var prm = CardBasePrm.GetFromMaster(cardId);
        if (prm == null)
            return;
        var card = BattleCardBase.CreateByType(new BattleCardBase.BuildInfo(prm, isPlayer, index, player.ResourceMgr));
        card.Setup(player, player.Opponent);
        card.Place = BattleCardBase.CardPlace.Deck;
        card.BattleCardView = deck[pos].BattleCardView;
        deck[pos] = card;
        SetupCardEvent(card);
    }

    /// <summary>The field the server chose for the battle.</summary>
    protected override int CreateBackgroundId()
    {
        return GameMgr.GetIns().GetNetworkUserInfoData().GetFieldId();
    }
}
