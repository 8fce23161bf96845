global using BattleLogManager = Wizard.Battle.UI.BattleLogManager;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.UI
{
/// <summary>
/// The battle log: what was played, destroyed, banished, discarded and gained in the battle, in
/// order, for the log window. One log serves the battle in progress.
/// </summary>
public partial class BattleLogManager
{
    /// <summary>
    /// One line of the log: its kind, the cards it names, the skill behind it and a value.
    /// </summary>
    public class LogEntry
    {
        public string Type { get; private set; }
        public List<BattleCardBase> Cards { get; private set; }
        public SkillBase Skill { get; private set; }
        public int Value { get; private set; }
        public bool IsPlayer { get; private set; }

        public LogEntry(string type, IEnumerable<BattleCardBase> cards, SkillBase skill, int value, bool isPlayer)
        {
            Type = type;
            Cards = cards != null ? cards.Where(c => c != null).ToList() : new List<BattleCardBase>();
            Skill = skill;
            Value = value;
            IsPlayer = isPlayer;
        }

        public override string ToString()
        {
            return Type + ":" + string.Join(",", Cards.Select(c => c.BaseParameter.CardName)) + (Value != 0 ? "(" + Value + ")" : "");
        }
    }

    private static BattleLogManager _instance;

    private readonly List<LogEntry> _entries = new List<LogEntry>();
    private readonly List<BattleCardBase> _playerDestroyed = new List<BattleCardBase>();
    private readonly List<BattleCardBase> _enemyDestroyed = new List<BattleCardBase>();

    public static BattleLogManager GetInstance()
    {
        if (_instance == null)
            _instance = new BattleLogManager();
        return _instance;
    }

    public IList<LogEntry> Entries { get { return _entries; } }

    public bool IsOpen { get; private set; }

    public List<BattleCardBase> PlayerDestroyedCard { get { return _playerDestroyed; } }

    public List<BattleCardBase> EnemyDestroyedCard { get { return _enemyDestroyed; } }

    private void Add(string type, IEnumerable<BattleCardBase> cards, SkillBase skill, int value = 0, bool isPlayer = true)
    {
        // Nothing is logged for an empty list.
        if (cards != null && !cards.Any() && skill != null)
            return;
        var owner = skill != null && skill.SkillPrm.ownerCard != null ? skill.SkillPrm.ownerCard.IsPlayer : isPlayer;
        _entries.Add(new LogEntry(type, cards, skill, value, owner));
    }

    public void AddLogSkillGain(List<BattleCardBase> cards, SkillBase skill, SkillGainType type, int value = 0)
    {
        Add("gain_" + type, cards, skill, value);
    }

    /// <summary>
    /// A skill attached to the cards: a line with its builder's text; a kind whose text is empty
    /// (a transformation) gets no line.
    /// </summary>
    public void AddLogAttachSkill(List<BattleCardBase> cards, SkillBase attachedSkill)
    {
        var builder = BattleLogTextBuilderAttachSkill.Create(attachedSkill);
        if (builder == null || builder.BuildTextAttachSkill(attachedSkill, false, true) != string.Empty)
            Add("attach_skill", cards, attachedSkill);
    }

    public void AddLogSkillDeath(List<BattleCardBase> cards, SkillBase skill)
    {
        Add("death", cards, skill);
        foreach (var c in cards)
            AddLogDestFollower(c);
    }

    public void AddLogSkillBanishHand(List<BattleCardBase> cards, bool isPlayer, SkillBase skill)
    {
        Add("banish_hand", cards, skill, 0, isPlayer);
    }

    public void AddLogSkillBanishDeck(List<BattleCardBase> cards, SkillBase skill, bool isOpen)
    {
        Add("banish_deck", cards, skill);
    }

    public void AddLogSkillDiscard(List<BattleCardBase> cards, bool isPlayer, SkillBase skill)
    {
        Add("discard", cards, skill, 0, isPlayer);
    }

    public void AddLogSkillClearSummonedCardList(SkillBase skill, BattlePlayerBase player)
    {
        _entries.Add(new LogEntry("clear_summoned", null, skill, 0, player.IsPlayer));
    }

    public void AddLogSkillClearDestroyedCardList(SkillBase skill, BattlePlayerBase player)
    {
        _entries.Add(new LogEntry("clear_destroyed", null, skill, 0, player.IsPlayer));
    }

    public void AddLogGiveWhiteRitualStack(int count, BattleCardBase card, SkillBase skill)
    {
        Add("give_white_ritual", new[] { card }, skill, count);
    }

    public void AddLogDepriveWhiteRitualStack(int count, BattleCardBase card, SkillBase skill)
    {
        Add("deprive_white_ritual", new[] { card }, skill, count);
    }

    public void AddLogDestFollower(BattleCardBase card)
    {
        if (card == null)
            return;
        (card.IsPlayer ? _playerDestroyed : _enemyDestroyed).Add(card);
    }

    /// <summary>A log entry of the type for the card and, when given, the follower it went to.</summary>
    public void AddLogDestFollower(BattleLogWindow.BattleLogType logType, BattleCardBase card, BattleCardBase target = null)
    {
        if (card == null)
            return;
        var cards = target != null ? new[] { card, target } : new[] { card };
        Add(logType == BattleLogWindow.BattleLogType.PlayCardLog ? "play" : logType.ToString(), cards, null, 0, card.IsPlayer);
    }

    public List<BattleCardBase> PlayerPlayedCard { get { return PlayedCards(true); } }

    public List<BattleCardBase> EnemyPlayedCard { get { return PlayedCards(false); } }

    private List<BattleCardBase> PlayedCards(bool isPlayer)
    {
        return _entries.Where(e => e.Type == "play" && e.IsPlayer == isPlayer).SelectMany(e => e.Cards).ToList();
    }

    public void ClearDestroyedCardList()
    {
        _playerDestroyed.Clear();
        _enemyDestroyed.Clear();
    }

    public void ClearDestroyedCardList(bool isPlayer)
    {
        (isPlayer ? _playerDestroyed : _enemyDestroyed).Clear();
    }

    public void Clear()
    {
        _entries.Clear();
        ClearDestroyedCardList();
        IsOpen = false;
    }

    public void HideLog()
    {
        IsOpen = false;
        // The detail of a row tapped in the log closes with it, as a page change or a side change closes it.
        if (_clickLogItem != null)
            _clickLogItem.OnUnClickLog();
        if (_logWindow == null)
            return;
        _logWindow.Hide();
        // The window fades out as it faded in (BattleLogWindow.Show), its logs out of sight as before it opened.
        TweenAlpha.Begin(_logWindow._mainPanel.gameObject, 0.3f, 0f);
        _logWindow.SetInActiveAllLog();
    }

    /// <summary>Lets the log button open the log again (a selection that held it off is over).</summary>
    public void EnableButton()
    {
        if (_logButton != null)
            _logButton.EnableButton();
    }

    /// <summary>Holds the log button off (while the user selects cards).</summary>
    public void DisableButton()
    {
        if (_logButton != null)
            _logButton.DisableButton();
    }
}
}
