/*
 * Start parses the "skill" option into an AttachOptionInfo, builds one new skill per target card
 * through SkillCreator, adds it to the card, and records it in a BuffInfoContainer with the card's
 * buff. Detach undoes one container: it stops the given skill if it is active, removes the skill
 * from the card, then removes the buff. Detach runs for every container when this skill stops, or
 * for a single container when its card loses its skills.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Gives its targets another skill while it lasts. The "skill" option describes that skill in
/// "(key:value)" pieces: "(skill:quick)(timing:none)(target:self)(condition:none)(option:none)"
/// and optionally "(voice:...)", the voice line the given skill plays. A skill that is always on
/// (timing none) starts on its card at once; others wait for their timing on the card.
/// </summary>
public class Skill_attach_skill : SkillBase
{
    private const string TIMING_NONE = "none";
    private const string TARGET_SELF = "self";

    /// <summary>
    /// The skill an attach skill gives, read from its "skill" option.
    /// </summary>
    public class AttachOptionInfo
    {
        /// <summary>
        /// Each match is one "(key:value)" piece; the key is word characters and the value may be
        /// empty but cannot contain parentheses.
        /// </summary>
        private static readonly Regex PIECE = new Regex(@"\((\w+):([^()]*)\)");

        public string Skill { get; private set; }
        public string Timing { get; private set; }
        public string Condition { get; private set; }
        public string Target { get; private set; }
        public string Option { get; private set; }
        public string Voice { get; private set; }

        public AttachOptionInfo(string text)
        {
            var pieces = new Dictionary<string, string>();
            foreach (Match m in PIECE.Matches(text ?? string.Empty))
            {
                // A key given twice keeps its last value.
                pieces[m.Groups[1].Value] = m.Groups[2].Value;
            }
            string skill;
            // A bare name is a skill with no other piece.
            Skill = pieces.TryGetValue("skill", out skill) ? skill : (pieces.Count == 0 ? (text ?? string.Empty).Trim() : string.Empty);
            Timing = Get(pieces, "timing", TIMING_NONE);
            Condition = Get(pieces, "condition", "none");
            Target = Get(pieces, "target", TARGET_SELF);
            Option = Get(pieces, "option", "none");
            Voice = Get(pieces, "voice", string.Empty);
        }

        private static string Get(Dictionary<string, string> pieces, string key, string defaultValue)
        {
            string value;
            // An empty value such as "(target:)" counts as missing and falls back to the default.
            return pieces.TryGetValue(key, out value) && value.Length > 0 ? value : defaultValue;
        }
    }

    public Skill_attach_skill(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public AttachOptionInfo AttachInfo
    {
        // The option text is parsed again on every read, which is why Start reads it once into a
        // local.
        get { return new AttachOptionInfo(OptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill, string.Empty)); }
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var info = AttachInfo;
        var targets = parameter.targetCards.ToList();
        var given = new List<BattleCardBase>();
        // An empty or unknown skill name gives nothing to any target and leaves IsActivity false.
        if (!string.IsNullOrEmpty(info.Skill) && SkillCreator.FindSkillType(info.Skill) != null)
        {
            foreach (var card in targets)
            {
                // The creator is built from the target card and its own players, so the given
                // skill belongs to the target, not to this skill's owner.
                var creator = new SkillCreator(card, card.SelfBattlePlayer, card.OpponentBattlePlayer, SkillPrm.resourceMgr);
                var attached = creator.Create(new CardBasePrm.SkillData(info.Skill, info.Timing, info.Condition, info.Target, info.Option), SkillPrm.isEvolveSkill);
                attached.GetAttachSkill = this;
                card.AddSkill(attached);
                var network = SkillPrm.selfBattlePlayer.BattleMgr as NetworkBattleManagerBase;
                if (network != null)
                    network.PublishSkill(attached);
                // Only an always-on skill aimed at its own card (target self or none) starts here;
                // any other timing or target is left for later activation.
                if (info.Timing == TIMING_NONE && (info.Target == TARGET_SELF || info.Target == "none"))
                {
                    // The given skill starts with this one card as its only target, using the
                    // current processor and option.
                    attached.Start(new CallParameter(new[] { card }, parameter.skillProcessor, parameter.option));
                }
                var buff = AddBuffInfoIfNeeded(card);
                var container = new BuffInfoContainer(card, buff) { _attachSkill = attached };
                buffInfoContainer.Add(container);
                // The handler is registered per card, so a card losing its skills detaches only
                // its own container.
                SetOnLoseEvent(card, buff, container);
                given.Add(card);
                if (IsBattleLog)
                    BattleLogManager.GetInstance().AddLogAttachSkill(new List<BattleCardBase> { card }, attached);
            }
        }
        IsActivity = given.Count > 0;
        CallOnUpdateSkillEffect(given, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, given);
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        var cards = new List<BattleCardBase>();
        foreach (var container in buffInfoContainer)
        {
            Detach(container, skillProcessor);
            cards.Add(container._targetCard);
        }
        buffInfoContainer.Clear();
        CallOnUpdateSkillEffect(cards, false);
        return base.Stop(skillProcessor);
    }

    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        targetCard.OnLoseSkillOneTime += (loseSkill, skillProcessor, card) =>
        {
            // Remove fails once Stop has cleared the list or the container was already detached,
            // so Detach runs at most once for each container.
            if (buffInfoContainer.Remove(container))
            {
                Detach(container, skillProcessor);
            }
            return NullVfx.GetInstance();
        };
    }

    private static void Detach(BuffInfoContainer container, SkillProcessor skillProcessor)
    {
        var attached = container._attachSkill;
        if (attached != null)
        {
            // An inactive given skill is only removed, not stopped.
            if (attached.IsActivity)
            {
                attached.Stop(skillProcessor);
            }
            container._targetCard.RemoveSkill(attached);
        }
        // The buff is removed even when the container holds no given skill.
        container._targetCard.RemoveBuffInfo(container._buffInfo);
    }
}
