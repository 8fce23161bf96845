using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A skill of a card. The card master gives each skill a name (the Skill_ class), a timing, a
/// condition, a target and options; SkillCreator builds it, and SkillProcessor activates it when
/// its timing comes: the condition is checked, the targets are picked by the target filters, and
/// Start applies the skill. Skills that last (drain, rush...) undo themselves in Stop.
/// </summary>
public abstract partial class SkillBase
{
    public const string OPTION_NULL = "_OPT_NULL_";
    public const string OPTION_TRUE = "true";
    public const string OPTION_FALSE = "false";

    /// <summary>
    /// Whether the skill was added to a card by a draw lottery (it applies when drawn).
    /// </summary>
    public enum WhenDraw
    {
        OFF,
        ON,
    }

    /// <summary>
    /// What Start gets: the targets the filters picked and the processor running the skill.
    /// </summary>
    public class CallParameter
    {
        public IEnumerable<BattleCardBase> targetCards;
        public SkillProcessor skillProcessor;
        public SkillConditionCheckerOption option;

        public CallParameter(IEnumerable<BattleCardBase> targetCards, SkillProcessor skillProcessor, SkillConditionCheckerOption option = null)
        {
            this.targetCards = targetCards ?? Enumerable.Empty<BattleCardBase>();
            this.skillProcessor = skillProcessor;
            this.option = option ?? new SkillConditionCheckerOption();
        }
    }

    /// <summary>
    /// One card a lasting skill changed, with the buff it put there, so Stop can take it back.
    /// </summary>
    public partial class BuffInfoContainer
    {
        public BattleCardBase _targetCard;
        public BuffInfo _buffInfo;
        public int _intValue;
        public string _stringValue;
        public object _objectValue;
        /// <summary>The skill an attach skill put on the target card (null for other skills).</summary>
        public SkillBase _attachSkill;

        public BuffInfoContainer(BattleCardBase targetCard, BuffInfo buffInfo)
            : this(targetCard, buffInfo, -1, "", null)
        {
        }

        public BuffInfoContainer(BattleCardBase targetCard, BuffInfo buffInfo, int intValue, string stringValue)
            : this(targetCard, buffInfo, intValue, stringValue, null)
        {
        }

        public BuffInfoContainer(BattleCardBase targetCard, BuffInfo buffInfo, int intValue, string stringValue, object objectValue)
        {
            _targetCard = targetCard;
            _buffInfo = buffInfo;
            _intValue = intValue;
            _stringValue = stringValue;
            _objectValue = objectValue;
        }
    }

    protected readonly List<BuffInfoContainer> buffInfoContainer = new List<BuffInfoContainer>();

    /// <summary>
    /// The cards the skill's lasting effect sits on, with what it put there.
    /// </summary>
    public List<BuffInfoContainer> GetBuffInfoContainer()
    {
        return buffInfoContainer;
    }

    public SkillParameter SkillPrm { get; private set; }

    /// <summary>
    /// The voice line the skill plays when it activates ("" when the card has none).
    /// </summary>
    public string InductionSkillVoice { get; private set; }

    private static int _inductionVoiceQueue;

    public SkillOptionValue OptionValue { get; private set; }

    /// <summary>
    /// The filters picking the skill's targets; the first one decides self-targeting checks.
    /// </summary>
    public ApplySkillTargetFilterCollection TargetFilter { get; set; }

    public ISkillTargetFilter ApplyingTargetFilter
    {
        get { return TargetFilter != null ? TargetFilter.FirstFilter : null; }
    }

    public ConditionSkillFilterCollection ConditionFilter { get; set; }

    public WhenDraw OnWhenDraw { get; set; }

    /// <summary>
    /// Set when the targets were picked at random.
    /// </summary>
    public bool UsedRandom { get; set; }

    /// <summary>
    /// Set while the skill's effect lasts.
    /// </summary>
    public bool IsActivity { get; set; }

    public string DuplicateBanSkillNum { get; private set; }

    public bool IsDuplicateBanSelfSkill { get; private set; }

    public virtual bool IsBattleLog { get { return !BattleManagerBase.IsForecast; } }

    public virtual bool ShowSideLog { get { return IsBattleLog; } }

    public virtual bool IsTargetIndicate { get { return true; } }

    public virtual bool IsChoiceType { get { return false; } }

    /// <summary>
    /// The skill's class name without the "Skill_" prefix, as the master data writes it.
    /// </summary>
    public string SkillName
    {
        get { return SkillPrm.buildInfo != null ? SkillPrm.buildInfo._skill : GetType().Name; }
    }

    /// <summary>
    /// Non-zero for a skill that activates when its card is played (a fanfare).
    /// </summary>
    public uint OnWhenPlayStart
    {
        get { return Timing == SkillTiming.WHEN_PLAY ? 1u : 0u; }
    }

    /// <summary>
    /// Non-zero for a skill that activates when its card is discarded.
    /// </summary>
    public uint OnDisCardStart
    {
        get { return Timing == SkillTiming.WHEN_DISCARD ? 1u : 0u; }
    }

    /// <summary>
    /// Non-zero for a choice skill that costs the class's choice points; 0 for card skills.
    /// </summary>
    public uint OnWhenChoiceBrave
    {
        get { return (uint)OptionValue.GetInt("choice_brave", 0); }
    }

    public bool IsWhenDestroySkill { get { return Timing == SkillTiming.WHEN_DESTROY; } }

    public bool IsWhenEvolveSkill { get { return Timing == SkillTiming.WHEN_EVOLVE; } }

    /// <summary>
    /// A burial rite: the player picks a follower of the hand that is put into play and
    /// destroyed at once, as the cost of the skill (the master data names it in the skill's
    /// condition, target or option).
    /// </summary>
    public bool IsBurialRite
    {
        get
        {
            var info = SkillPrm != null ? SkillPrm.buildInfo : null;
            return info != null && ((info._condition ?? "") + "|" + (info._target ?? "") + "|" + (info._option ?? "")).Contains("burial_rite");
        }
    }

    /// <summary>Set when the player has finished picking the skill's targets.</summary>
    public bool SelectCompleteFlag { get; set; }

    /// <summary>
    /// The skill lets the player pick its targets.
    /// </summary>
    public bool IsUserSelectType
    {
        get { return SelectCount > 0; }
    }

    /// <summary>
    /// The skill's option text as the master data writes it.
    /// </summary>
    public string Option
    {
        get { return SkillPrm.buildInfo != null ? SkillPrm.buildInfo._option : string.Empty; }
    }

    /// <summary>
    /// Set once the skill has activated.
    /// </summary>
    public bool IsInvoked { get; set; }

    public string Timing
    {
        get { return SkillPrm.buildInfo != null ? SkillPrm.buildInfo._timing : "none"; }
    }

    protected SkillBase(SkillParameter skillPrm, string option)
    {
        SkillPrm = skillPrm;
        OptionValue = new SkillOptionValue(option);
        DuplicateBanSkillNum = string.Empty;
        OnWhenDraw = WhenDraw.OFF;
    }

    public abstract VfxWithLoading Start(CallParameter parameter);

    /// <summary>
    /// Called after the skill applied, with the cards it applied to.
    /// </summary>
    public event System.Func<SkillBase, List<BattleCardBase>, SkillConditionCheckerOption, SkillProcessor, VfxBase> OnSkillEnd;

    protected VfxBase CallOnSkillEnd(List<BattleCardBase> cards, SkillConditionCheckerOption option, SkillProcessor skillProcessor)
    {
        var handlers = OnSkillEnd;
        if (handlers == null)
            return NullVfx.GetInstance();
        return VfxChain.Of(handlers.GetInvocationList()
            .Cast<System.Func<SkillBase, List<BattleCardBase>, SkillConditionCheckerOption, SkillProcessor, VfxBase>>()
            .Select(h => h(this, cards, option, skillProcessor)).ToList());
    }

    /// <summary>
    /// Ends a lasting effect. The base only marks the skill inactive.
    /// </summary>
    public virtual VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        IsActivity = false;
        return VfxWithLoading.Create(NullVfx.GetInstance());
    }

    /// <summary>
    /// Registers what happens when the target loses the skill's effect (leaving play, losing
    /// abilities). The base registers nothing.
    /// </summary>
    public virtual void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
    }

    /// <summary>
    /// Whether the skill's effect still sits on a card.
    /// </summary>
    public virtual bool IsRemain()
    {
        return buffInfoContainer.Count > 0;
    }

    /// <summary>
    /// A skill with the option "duplicate_ban" does not grant its effect twice to the same card;
    /// "duplicate_ban_self" limits that to grants from the same owner card.
    /// </summary>
    protected void SetDuplicateBanSkillNum()
    {
        var ban = OptionValue.GetOption("duplicate_ban", string.Empty);
        var banSelf = OptionValue.GetOption("duplicate_ban_self", string.Empty);
        DuplicateBanSkillNum = !string.IsNullOrEmpty(banSelf) ? banSelf : ban;
        IsDuplicateBanSelfSkill = !string.IsNullOrEmpty(banSelf);
    }

    /// <summary>
    /// Puts a buff record of this skill on the card (or the one given) and returns it; a card's own
    /// skill on itself, with no record given, is no buff: none is put (null).
    /// </summary>
    protected BuffInfo AddBuffInfoIfNeeded(BattleCardBase targetCard, BuffInfo buffInfo = null)
    {
        if (buffInfo == null && targetCard == SkillPrm.ownerCard)
            return null;
        var buff = buffInfo ?? new BuffInfo(this, SkillPrm.ownerCard, targetCard);
        targetCard.AddBuffInfo(buff);
        return buff;
    }

    /// <summary>
    /// Tells the cards' players that the skill's effect on them changed.
    /// </summary>
    protected void CallOnUpdateSkillEffect(List<BattleCardBase> targetCards, bool isStart)
    {
        foreach (var card in targetCards)
        {
            if (card.SelfBattlePlayer != null)
                card.SelfBattlePlayer.CallOnUpdateSkillEffect(card, this, isStart);
        }
    }

    /// <summary>
    /// The class card shows its buffs in its own panel; refresh it while the skill is active.
    /// </summary>
    protected void UpdateClassBuffIfActive(BattleCardBase targetCard)
    {
        if (targetCard.IsClass && targetCard.SelfBattlePlayer != null)
            targetCard.SelfBattlePlayer.CallOnUpdateSkillEffect(targetCard, this, true);
    }

    /// <summary>
    /// The skill's effect on its targets: the effect named in the skill's build info, one for each
    /// target (or one on the owner when there is none, unless isSkipIfNoTarget), loaded by the
    /// resource manager and played from the owner card to the target as the build info's move
    /// and target types say; isWaitEffect waits out the build info's effect time after it.
    /// Without a resource manager (no screen) or an effect name it is empty.
    /// </summary>
    protected VfxWithLoading CreateSkillEffect(object resourceMgr, IEnumerable<BattleCardBase> targets,
        bool isSkipIfNoTarget = false, bool isWaitEffect = false, bool isPlaySe = false, bool isVib = true)
    {
        var mgr = resourceMgr as Wizard.Battle.Resource.BattleResourceMgr;
        var info = SkillPrm.buildInfo;
        var targetList = (targets ?? Enumerable.Empty<BattleCardBase>()).ToList();
        if (mgr == null || info == null || string.IsNullOrEmpty(info._effectPath) || (isSkipIfNoTarget && targetList.Count == 0))
            return VfxWithLoading.Create(NullVfx.GetInstance());
        if (targetList.Count == 0)
            targetList.Add(SkillPrm.ownerCard);
        var loading = ParallelVfxPlayer.Create();
        var main = ParallelVfxPlayer.Create();
        var owner = SkillPrm.ownerCard;
        foreach (var target in targetList)
        {
            var targetView = target.BattleCardView;
            loading.Register(mgr.LoadAndCreateEffectBattleInstance(Cute.Toolbox.ResourcesManager.GetAssetTypePath(info._effectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D), info._engineType, info._sePath, effect =>
                main.Register(new SkillEffectBattleVfx(effect, () => owner.BattleCardView.Transform.position, mgr,
                    () => targetView.Transform.position, 0f, owner.IsPlayer, owner.BattleCardView, info._effectMoveType,
                    info._effectTargetType, isWaitEffect ? info._effectTime : 0f, targetView))));
        }
        return VfxWithLoading.Create(loading, main);
    }

    /// <summary>
    /// Picks the skill's voice line: the card's skill voice, numbered by how many skill voices
    /// are queued when plusQueue is set.
    /// </summary>
    public void SetInductionVoiceIndex(bool plusQueue = false, bool isRecovery = false)
    {
        var voice = OptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill, string.Empty);
        if (string.IsNullOrEmpty(voice))
            voice = "vo_" + SkillPrm.ownerCard.BaseParameter.NormalCardId + "_skill";
        if (plusQueue)
            _inductionVoiceQueue++;
        InductionSkillVoice = voice + "_" + (_inductionVoiceQueue % 3 + 1);
    }

    /// <summary>
    /// The effect that plays the skill's voice line on the owner card.
    /// </summary>
    protected VfxBase CreateSkillActivationVoiceVfx()
    {
        var voice = InductionSkillVoice;
        var owner = SkillPrm.ownerCard;
        return InstantVfx.Create(() =>
        {
            if (owner.SelfBattlePlayer != null)
                owner.SelfBattlePlayer.CallOnPlayVoice(owner, voice);
        });
    }

    // =============================
    // Activation
    // =============================

    public BattlePlayerReadOnlyInfoPair GetReadOnlyPair()
    {
        return new BattlePlayerReadOnlyInfoPair(SkillPrm.selfBattlePlayer, SkillPrm.opponentBattlePlayer);
    }

    /// <summary>
    /// Whether the skill's condition holds now (or, with isPrePlay, as it will once the owner
    /// card has been played).
    /// </summary>
    public virtual bool CheckCondition(BattlePlayerPair pair, SkillConditionCheckerOption option, bool isPrePlay = false)
    {
        return CheckCondition(pair != null ? pair.ToReadOnly() : null, option, isPrePlay);
    }

    /// <summary>
    /// The same, with the players given read-only (null: the skill's own players).
    /// </summary>
    public bool CheckCondition(BattlePlayerReadOnlyInfoPair pair, SkillConditionCheckerOption option, bool isPrePlay = false)
    {
        if (ConditionFilter == null)
            return true;
        var readOnlyPair = pair ?? GetReadOnlyPair();
        var replace = new SkillOptionValue("");
        replace.SetupFilterVariable(readOnlyPair, SkillPrm.ownerCard, false, this, option);
        return isPrePlay
            ? ConditionFilter.FilteringPrePlay(readOnlyPair, SkillPrm.ownerCard, option, replace)
            : ConditionFilter.Filtering(readOnlyPair, SkillPrm.ownerCard, option, replace);
    }

    public bool CheckCondition(SkillConditionCheckerOption option)
    {
        return CheckCondition((BattlePlayerPair)null, option, false);
    }

    /// <summary>
    /// Every card the target filters allow, before any choice or random pick.
    /// </summary>
    public virtual IEnumerable<BattleCardBase> GetSelectableCards(BattlePlayerPair pair, SkillConditionCheckerOption option,
        bool isExceptDuplicatedSkillCondition = false, List<BattleCardBase> selectedCardOnSameSkill = null)
    {
        return GetSelectableCards(pair != null ? pair.ToReadOnly() : null, option, isExceptDuplicatedSkillCondition, selectedCardOnSameSkill);
    }

    /// <summary>
    /// The same, with the players given read-only (null: the skill's own players).
    /// </summary>
    public IEnumerable<BattleCardBase> GetSelectableCards(BattlePlayerReadOnlyInfoPair pair, SkillConditionCheckerOption option,
        bool isExceptDuplicatedSkillCondition = false, List<BattleCardBase> selectedCardOnSameSkill = null)
    {
        if (TargetFilter == null)
            return Enumerable.Empty<BattleCardBase>();
        var readOnlyPair = pair ?? GetReadOnlyPair();
        var replace = new SkillOptionValue("");
        replace.SetupFilterVariable(readOnlyPair, SkillPrm.ownerCard, false, this, option);
        var cards = TargetFilter.Filtering(readOnlyPair, option, replace).OfType<BattleCardBase>();
        if (selectedCardOnSameSkill != null && isExceptDuplicatedSkillCondition)
            cards = cards.Where(c => !selectedCardOnSameSkill.Contains(c));
        // A skill that picks a target must pick among the opponent's attracting cards, if any.
        var list = cards.ToList();
        var owner = SkillPrm.ownerCard;
        if (SelectCount > 0 && owner != null && list.Any(c => c.IsPlayer != owner.IsPlayer && IsAttracting(c)))
            list = list.Where(c => c.IsPlayer == owner.IsPlayer || IsAttracting(c)).ToList();
        return list;
    }

    private static bool IsAttracting(BattleCardBase card)
    {
        var info = card.SkillApplyInformation as SkillApplyInformation;
        return info != null && info.IsAttractSkillTarget;
    }

    public IEnumerable<BattleCardBase> GetSelectableCards(BattlePlayerBase owner, SkillConditionCheckerOption option)
    {
        return GetSelectableCards(new BattlePlayerPair(owner, owner.Opponent), option);
    }

    /// <summary>
    /// The number of targets the player picks (0: the skill picks them itself).
    /// </summary>
    public int SelectCount
    {
        get { return TargetFilter != null ? TargetFilter.SelectCount : 0; }
    }

    /// <summary>
    /// The number of targets picked at random (0: all of them).
    /// </summary>
    public int RandomCount
    {
        get { return TargetFilter != null ? TargetFilter.RandomCount : 0; }
    }

    public override string ToString()
    {
        return GetType().Name + "@" + (SkillPrm.ownerCard != null ? SkillPrm.ownerCard.BaseParameter.CardName : "-");
    }
}
