using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A side's operation done in steps, as the other end of the network tells it: which card is
/// held up, the targets, choices or fusion ingredients picked one by one, the pick completed or
/// given up. The steps are shown on the side's view and kept, and the completed pick is turned
/// into the operation itself. During a recovery the steps are only recorded (no view).
/// </summary>
public abstract class NetworkCardReflectionBase : ReceivePlayActionsReflectionBase
{
    protected readonly BattleManagerBase _battleMgr;
    protected readonly OperateMgr _operateMgr;

    /// <summary>The card whose targets are being picked (null: none).</summary>
    protected BattleCardBase _actingCard;

    /// <summary>The card whose choice is being made (null: none).</summary>
    protected BattleCardBase _actingChoiceCard;

    protected BattleCardBase _actingFusionCard;

    protected List<BattleCardBase> _selectedCards = new List<BattleCardBase>();

    /// <summary>The option cards of the choice being made.</summary>
    protected List<BattleCardBase> _choiceCards = new List<BattleCardBase>();

    protected List<int> _selectedChoiceCardIds = new List<int>();

    protected List<BattleCardBase> _fusionIngredientCards = new List<BattleCardBase>();

    protected bool _isEvolve;

    protected bool _isBurialRite;

    protected bool _isChoiceBrave;

    protected NetworkCardReflectionBase(BattleManagerBase battleMgr, OperateMgr operateMgr)
    {
        _battleMgr = battleMgr;
        _operateMgr = operateMgr;
    }

    /// <summary>A card of the side by its battle index (hand, field, class).</summary>
    protected BattleCardBase FindCard(int index, bool isPlayer)
    {
        var side = _battleMgr.GetBattlePlayer(isPlayer);
        return side.HandCardList.Concat(side.ClassAndInPlayCardList).FirstOrDefault(c => c.Index == index);
    }

    /// <summary>A card of either side by its battle index (the targets can be on both).</summary>
    protected BattleCardBase FindTarget(int index, bool isSelfCard, bool isPlayer)
    {
        return FindCard(index, isSelfCard ? isPlayer : !isPlayer);
    }

    /// <summary>The card's skills that let its player pick targets (its evolve skills when it evolves).</summary>
    protected IEnumerable<SkillBase> GetSelectSkills(BattleCardBase card, bool isEvolve = false)
    {
        if (card == null)
            return Enumerable.Empty<SkillBase>();
        var skills = isEvolve ? card.EvolutionSkills : card.NormalSkills;
        return skills.Where(s => s.IsUserSelectType || s.IsChoiceType);
    }

    /// <summary>The side's view shows the card's pick and the cards it can pick.</summary>
    protected VfxBase CreateStartSelectVfx(BattleCardBase card, bool isEvolve, bool isChoiceBrave = false, SkillBase transformSkill = null)
    {
        if (card == null || card.SelfBattlePlayer == null || card.SelfBattlePlayer.BattleView == null)
            return NullVfx.GetInstance();
        var skill = transformSkill ?? GetSelectSkills(card, isEvolve).FirstOrDefault();
        if (skill == null)
            return NullVfx.GetInstance();
        var selectable = skill.GetSelectableCards(card.SelfBattlePlayer, new SkillConditionCheckerOption()).ToList();
        return card.SelfBattlePlayer.BattleView.StartShowSelect(card, skill, selectable, isEvolve);
    }

    /// <summary>The side's view shows the choice of the card.</summary>
    protected VfxBase CreateStartChoiceSelectVfx(BattleCardBase card, SkillBase choiceSkill, bool isEvolve = false, BattleCardBase transformCard = null)
    {
        var acting = transformCard ?? card;
        if (acting == null || choiceSkill == null)
            return NullVfx.GetInstance();
        _choiceCards = ChoiceUtility.CreateChoiceTokenCards(acting, acting.SelfBattlePlayer.PlayerBattleView, choiceSkill, _battleMgr);
        return NullVfx.GetInstance();
    }

    /// <summary>The side's view shows the fusion of the card.</summary>
    protected VfxBase CreateStartFusionSelectVfx(BattleCardBase card)
    {
        if (card == null || card.SelfBattlePlayer == null || card.SelfBattlePlayer.BattleView == null)
            return NullVfx.GetInstance();
        return card.SelfBattlePlayer.BattleView.HandFocus();
    }

    // =============================
    // Steps told by the other end
    // =============================

    public virtual void StartSelect(int actingCardIndex, bool isPlayer = true)
    {
        RecordSelectStart(FindCard(actingCardIndex, isPlayer));
        _battleMgr.VfxMgr.RegisterSequentialVfx(CreateStartSelectVfx(_actingCard, _isEvolve));
    }

    public virtual void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
    {
        var card = FindCard(actingCardIndex, isPlayer);
        RecordStartChoiceSelect(card);
        _battleMgr.VfxMgr.RegisterSequentialVfx(CreateStartChoiceSelectVfx(card, GetSelectSkills(card, _isEvolve).FirstOrDefault(s => s.IsChoiceType), _isEvolve));
    }

    public virtual void StartSelectFusion(int actingCardIndex, bool isPlayer = true)
    {
        var card = FindCard(actingCardIndex, isPlayer);
        RecordStartFusion(card);
        _battleMgr.VfxMgr.RegisterSequentialVfx(CreateStartFusionSelectVfx(card));
    }

    public virtual void SelectFusionIngredientCard(int cardIndex, bool isPlayer = true)
    {
        RecordSelectFusion(FindCard(cardIndex, isPlayer));
    }

    /// <summary>The ingredients are picked: the fusion is done.</summary>
    public virtual void CompleteSelectFusionIngredientCard(bool isPlayer)
    {
        if (_actingFusionCard != null)
            _battleMgr.VfxMgr.RegisterSequentialVfx(_operateMgr.FusionCard(_actingFusionCard, isPlayer, _fusionIngredientCards.ToList()));
        ClearData();
    }

    public virtual void CancelSelect(bool isPlayer = true)
    {
        if (_actingCard != null)
            _operateMgr.SelectCancel(_actingCard);
        RecordCancelSelect();
    }

    public virtual void CancelChoiceSelect(bool isPlayer = true)
    {
        RecordCancelChoice();
    }

    /// <summary>A target is picked; when the pick is complete the operation is done with the targets.</summary>
    public virtual void SelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true, bool isBurialRite = false, bool isChoiceBrave = false, bool isComplete = true)
    {
        _isEvolve = isEvolve;
        RecordSelectCard(FindTarget(selectedCardIndex, isSelfCard, isPlayer), isBurialRite);
        if (isComplete)
            CompleteSelect(isPlayer, isChoiceBrave);
    }

    public virtual void CompleteSelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer, bool isBurialRite, bool isChoiceBrave)
    {
        _isEvolve = isEvolve;
        RecordCompleteSelect(FindTarget(selectedCardIndex, isSelfCard, isPlayer), isBurialRite, isChoiceBrave);
        CompleteSelect(isPlayer, isChoiceBrave);
    }

    private void CompleteSelect(bool isPlayer, bool isChoiceBrave)
    {
        var acting = _actingCard ?? _actingChoiceCard;
        if (acting == null)
            return;
        _battleMgr.VfxMgr.RegisterSequentialVfx(CreateAfterSelectVfx(acting, _selectedChoiceCardIds.ToList(), isPlayer, isChoiceBrave));
        ClearData();
    }

    public virtual void SelectChoiceCard(int selectedChoiceCardId, bool isEvolve = false, bool isPlayer = true, bool isComplete = false)
    {
        _isEvolve = isEvolve;
        if (!_selectedChoiceCardIds.Remove(selectedChoiceCardId))
            _selectedChoiceCardIds.Add(selectedChoiceCardId);
        if (isComplete)
            CompleteChoiceCard(_selectedChoiceCardIds.ToList(), false, isPlayer);
    }

    /// <summary>The watched side's picks of a choice, all at once.</summary>
    public virtual void WatchSelectChoiceCards(List<int> selectedChoiceCardIds, bool isEvolve = false, bool isPlayer = true, bool isComplete = false)
    {
        _isEvolve = isEvolve;
        _selectedChoiceCardIds = (selectedChoiceCardIds ?? new List<int>()).ToList();
        if (isComplete)
            CompleteChoiceCard(_selectedChoiceCardIds.ToList(), false, isPlayer);
    }

    /// <summary>
    /// The choice is made: the operation is done with the picked options, unless the picked
    /// option needs its own targets first (the targets come next).
    /// </summary>
    public virtual void CompleteChoiceCard(List<int> choiceIdList, bool isEvolveTargetSelect, bool isPlayer = true)
    {
        RecordCompleteChoiceSelect(choiceIdList);
        if (isEvolveTargetSelect || _actingChoiceCard == null)
            return;
        ChoiceUtility.StopChoiceEffects(_choiceCards);
        _battleMgr.VfxMgr.RegisterSequentialVfx(CreateAfterSelectVfx(_actingChoiceCard, _selectedChoiceCardIds.ToList(), isPlayer, _isChoiceBrave));
        ClearData();
    }

    /// <summary>The picked option takes the place of the card that offered it (its targets come next).</summary>
    public virtual void OverrideChoicecard(bool isPlayer)
    {
        var chosen = _choiceCards.FirstOrDefault(c => _selectedChoiceCardIds.Contains(c.CardId));
        if (chosen == null || _actingChoiceCard == null)
            return;
        ChoiceUtility.SetupActingChoiceCardToBePlayedFromQueue(_actingChoiceCard, chosen, _battleMgr.BattlePlayer, _isChoiceBrave);
        _actingCard = chosen;
    }

    /// <summary>The operation done once the pick is complete (played or evolved, by the kind of reflection).</summary>
    protected abstract VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer, bool isChoiceBrave);

    // =============================
    // Recording (also used alone while a battle is rebuilt)
    // =============================

    public void RecordSelectStart(BattleCardBase actingCard)
    {
        _actingCard = actingCard;
        _selectedCards.Clear();
    }

    public void RecordSelectCard(BattleCardBase selectedCard, bool isBurialRite)
    {
        _isBurialRite = isBurialRite;
        if (selectedCard != null && !_selectedCards.Remove(selectedCard))
            _selectedCards.Add(selectedCard);
    }

    public void RecordCompleteSelect(BattleCardBase selectedCard, bool isBurialRite, bool isChoiceBrave)
    {
        _isBurialRite = isBurialRite;
        _isChoiceBrave = isChoiceBrave;
        if (selectedCard != null && !_selectedCards.Contains(selectedCard))
            _selectedCards.Add(selectedCard);
    }

    public void RecordCancelSelect()
    {
        _actingCard = null;
        _selectedCards.Clear();
    }

    public void RecordStartChoiceSelect(BattleCardBase actingCard)
    {
        _actingChoiceCard = actingCard;
        _selectedChoiceCardIds.Clear();
    }

    public void RecordCompleteChoiceSelect(List<int> choiceIdList)
    {
        _selectedChoiceCardIds = (choiceIdList ?? new List<int>()).ToList();
    }

    public void RecordCancelChoice()
    {
        _actingChoiceCard = null;
        _selectedChoiceCardIds.Clear();
        _choiceCards.Clear();
    }

    public void RecordStartFusion(BattleCardBase fusionCard)
    {
        _actingFusionCard = fusionCard;
        _fusionIngredientCards.Clear();
    }

    public void RecordSelectFusion(BattleCardBase ingredientCard)
    {
        if (ingredientCard != null && !_fusionIngredientCards.Remove(ingredientCard))
            _fusionIngredientCards.Add(ingredientCard);
    }

    /// <summary>Forgets the steps kept (the operation is over).</summary>
    public void ClearData()
    {
        _actingCard = null;
        _actingChoiceCard = null;
        _actingFusionCard = null;
        _selectedCards = new List<BattleCardBase>();
        _selectedChoiceCardIds = new List<int>();
        _fusionIngredientCards = new List<BattleCardBase>();
        _isEvolve = false;
        _isBurialRite = false;
        _isChoiceBrave = false;
    }
}
