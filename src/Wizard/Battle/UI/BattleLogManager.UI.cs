using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.UI
{
/// <summary>
/// The log's window side: the window, the rows the user tapped, the rows it makes, how cards are
/// grouped and ordered in its lists, and the fusion cards shown in the information tab.
/// </summary>
public partial class BattleLogManager
{
    private const string LOG_ITEM_PREFAB = "Prefab/UI/Log/BattleLogItem";

    /// <summary>The log window of the battle screen; set when the screen makes it.</summary>
    public BattleLogWindow _logWindow;

    /// <summary>The battle screen's button that opens the log; set when the screen makes it.</summary>
    public BattleLogButton _logButton;

    /// <summary>The row of the main list the user last tapped (its detail is open).</summary>
    public BattleLogItem _clickLogItem;

    /// <summary>The row of a sub list (card list, buff details) the user last tapped.</summary>
    public BattleLogItem _clickSubLogItem;

    private bool _isShowButtonActive = true;

    /// <summary>
    /// A card of a list with how many of it there are; premium copies count as the normal card.
    /// </summary>
    public class CardLogInfo
    {
        public int CardId { get; private set; }
        public int Number { get; set; }
        public BattleCardBase Card { get; private set; }

        public CardLogInfo(BattleCardBase card)
        {
            Card = card;
            CardId = ConvertPremiumIdToNormalId(card.CardId);
            Number = 1;
        }
    }

    /// <summary>
    /// The cards of each side still holding fusion ingredients (in hand), in hand order.
    /// </summary>
    public IEnumerable<BattleCardBase> PlayerFusionCard { get { return FusionCards(true); } }

    public IEnumerable<BattleCardBase> EnemyFusionCard { get { return FusionCards(false); } }

    private static IEnumerable<BattleCardBase> FusionCards(bool isPlayer)
    {
        var battleMgr = BattleManagerBase.GetIns();
        if (battleMgr == null)
        {
            return Enumerable.Empty<BattleCardBase>();
        }
        var player = isPlayer ? (BattlePlayerBase) battleMgr.BattlePlayer : battleMgr.BattleEnemy;
        if (player == null)
        {
            return Enumerable.Empty<BattleCardBase>();
        }
        return player.HandCardList.Where(c => c.SkillApplyInformation.FusionIngredients.Count > 0).ToList();
    }

    /// <summary>
    /// Ties of the card order among fusion cards: the card that came into the battle first
    /// goes first.
    /// </summary>
    public int GetFusionOrder(BattleCardBase a, BattleCardBase b)
    {
        return a.Index.CompareTo(b.Index);
    }

    /// <summary>
    /// The normal card id of a card id (a premium card's id is its normal card's id + 1).
    /// </summary>
    public static int ConvertPremiumIdToNormalId(int cardId)
    {
        var prm = CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId);
        return prm != null ? prm.NormalCardId : cardId;
    }

    /// <summary>
    /// The order of the log's card lists: cost, then name, then card id.
    /// </summary>
    public static int CompareCardLogInfo(BattleCardBase a, BattleCardBase b)
    {
        int result = a.BaseParameter.Cost.CompareTo(b.BaseParameter.Cost);
        if (result != 0)
        {
            return result;
        }
        result = string.CompareOrdinal(a.BaseParameter.CardName, b.BaseParameter.CardName);
        if (result != 0)
        {
            return result;
        }
        return ConvertPremiumIdToNormalId(a.CardId).CompareTo(ConvertPremiumIdToNormalId(b.CardId));
    }

    public static int CompareCardLogInfo(CardLogInfo a, CardLogInfo b)
    {
        return CompareCardLogInfo(a.Card, b.Card);
    }

    /// <summary>
    /// A new log row from its prefab, hidden until it is set up; null when it cannot be made.
    /// isBattleInfo rows belong to the information tab's card lists.
    /// </summary>
    public static BattleLogItem CreateLogItem(bool isBattleInfo = false)
    {
        var prefab = Resources.Load(LOG_ITEM_PREFAB) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        var go = Object.Instantiate(prefab);
        var item = go.GetComponent<BattleLogItem>() ?? go.AddComponent<BattleLogItem>();
        go.SetActive(false);
        return item;
    }

    /// <summary>
    /// Opens the log window on a tab. isPlayer picks the side the tab starts on.
    /// </summary>
    public void ShowLog(BattleLogWindow.BattleLogType logType, bool isPlayer)
    {
        IsOpen = true;
        if (_logWindow != null)
        {
            _logWindow.Show(logType, isPlayer);
        }
    }

    /// <summary>
    /// Shows or hides the button that opens the log (hidden once the battle has ended).
    /// </summary>
    public void SetActiveShowButton(bool isActive)
    {
        _isShowButtonActive = isActive;
        if (!isActive)
        {
            DisableButton();
        }
        else
        {
            EnableButton();
        }
    }
}
}
