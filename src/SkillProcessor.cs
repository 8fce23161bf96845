using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Activates skills in the order they were registered. For each one the condition is checked,
/// the targets are picked (by the owner's choice, at random, or all the filters give), Start
/// applies it, and the dead are cleared, which may register last words that run next. The
/// effects of the skills are collected in order for the screen.
/// </summary>
public class SkillProcessor
{
    /// <summary>
    /// One registered activation: the skill, the event it reacts to, and targets fixed in advance.
    /// </summary>
    public class Activation
    {
        public SkillBase Skill { get; private set; }

        public SkillConditionCheckerOption Option { get; private set; }

        public List<BattleCardBase> FixedTargets { get; private set; }

        public Activation(SkillBase skill, SkillConditionCheckerOption option, List<BattleCardBase> fixedTargets)
        {
            Skill = skill;
            Option = option ?? new SkillConditionCheckerOption();
            FixedTargets = fixedTargets;
        }
    }

    // Guards against skills that keep registering each other.
    private const int MAX_ACTIVATIONS = 1000;

    private readonly Queue<Activation> _queue = new Queue<Activation>();
    private readonly List<SkillBase> _activatedSkills = new List<SkillBase>();
    private List<VfxBase> _vfx = new List<VfxBase>();
    private bool _isRunning;

    /// <summary>
    /// The skills that activated, in order (for logs and tests).
    /// </summary>
    public IEnumerable<SkillBase> ActivatedSkills { get { return _activatedSkills; } }

    public void Register(SkillBase skill, SkillConditionCheckerOption option = null, List<BattleCardBase> fixedTargets = null)
    {
        if (skill != null)
            _queue.Enqueue(new Activation(skill, option, fixedTargets));
    }

    public void Register(IEnumerable<Activation> activations)
    {
        foreach (var a in activations)
            _queue.Enqueue(a);
    }

    /// <summary>
    /// Runs every queued skill, and the ones they cause, and returns their effects.
    /// </summary>
    public VfxBase Run()
    {
        if (_isRunning)
            return NullVfx.GetInstance();
        _isRunning = true;
        int count = 0;
        var battleMgr = BattleManagerBase.GetIns();
        // Forecasts (the AI playing ahead in its head) are not told to the listeners.
        var operateMgr = battleMgr != null && !BattleManagerBase.IsForecast ? battleMgr.OperateMgr : null;
        bool hasActivations = _queue.Count > 0;
        if (hasActivations && operateMgr != null)
            operateMgr.CallOnSkillProcessStart();
        try
        {
            while (_queue.Count > 0 && count++ < MAX_ACTIVATIONS)
            {
                var activation = _queue.Dequeue();
                var vfx = Activate(activation);
                if (vfx != null)
                    _vfx.Add(vfx);
                var owner = activation.Skill.SkillPrm.selfBattlePlayer;
                if (owner != null)
                    owner.CheckDestroyAll(this);
            }
            _queue.Clear();
        }
        finally
        {
            _isRunning = false;
        }
        if (hasActivations && operateMgr != null)
            operateMgr.CallOnSkillProcessEnd();
        var result = VfxChain.Of(_vfx);
        if (_vfx.Count > 0 && operateMgr != null)
            result = operateMgr.WrapSkillVfx(result);
        _vfx = new List<VfxBase>();
        if (battleMgr != null && battleMgr.VfxMgr != null)
            battleMgr.VfxMgr.RegisterSequentialVfx(result);
        return result;
    }

    private VfxBase Activate(Activation activation)
    {
        var skill = activation.Skill;
        var owner = skill.SkillPrm.ownerCard;
        var self = skill.SkillPrm.selfBattlePlayer;
        if (owner == null || self == null || self.BattleMgr.IsBattleEnd)
            return null;
        var pair = new BattlePlayerPair(self, skill.SkillPrm.opponentBattlePlayer);
        if (!skill.CheckCondition(pair, activation.Option))
            return null;

        var targets = activation.FixedTargets ?? PickTargets(skill, pair, activation.Option);
        // A skill that picks or narrows targets does nothing without any.
        bool needsTarget = skill.TargetFilter != null && skill.TargetFilter.FirstFilter != null && !(skill.TargetFilter.FirstFilter is SkillTargetNullFilter);
        if (needsTarget && targets.Count == 0)
            return null;

        _activatedSkills.Add(skill);
        skill.IsInvoked = true;
        // Brace quantities in the options are read from the battle as it is now.
        skill.OptionValue.SetupFilterVariable(pair.ToReadOnly(), owner, false, skill, activation.Option);
        return skill.Start(new SkillBase.CallParameter(targets, this, activation.Option));
    }

    private List<BattleCardBase> PickTargets(SkillBase skill, BattlePlayerPair pair, SkillConditionCheckerOption option)
    {
        var candidates = skill.GetSelectableCards(pair, option).ToList();
        if (skill.SelectCount > 0)
        {
            if (candidates.Count <= skill.SelectCount)
                return candidates;
            return pair.Self.SelectTargets(skill, candidates, skill.SelectCount);
        }
        if (skill.RandomCount > 0 && candidates.Count > skill.RandomCount)
        {
            skill.UsedRandom = true;
            var random = pair.Self.BattleMgr.Random;
            var picked = new List<BattleCardBase>();
            var pool = candidates.ToList();
            for (int i = 0; i < skill.RandomCount; i++)
            {
                int index = random.Next(pool.Count);
                picked.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return picked;
        }
        return candidates;
    }
}
