using System.Linq;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// Whether the card has skills that wait for a count (union burst, skybound arts) or keep
    /// white ritual stacks, as the skill texts name them.
    /// </summary>
    public partial class BattleCardBase
    {
        private bool HasSkillNaming(System.Func<string, bool> match)
        {
            return Skills.Any(s => s.SkillPrm.buildInfo != null
                && match((s.SkillPrm.buildInfo._condition ?? "") + "&" + (s.SkillPrm.buildInfo._timing ?? "")));
        }

        public bool HasUnionBurst
        {
            get { return HasSkillNaming(t => t.Contains("union_burst")); }
        }

        public bool HasSkyboundArt
        {
            get { return HasSkillNaming(t => t.Replace("super_skybound_art", "").Contains("skybound_art")); }
        }

        public bool HasSuperSkyboundArt
        {
            get { return HasSkillNaming(t => t.Contains("super_skybound_art")); }
        }

        public bool HasSkillStackWhiteRitual
        {
            get { return Skills.Any(s => s is Skill_stack_white_ritual); }
        }

        /// <summary>A white ritual stack besides abilities that show their own icon on the card.</summary>
        public bool HasStackWhiteRitualAndOtherIconSkill()
        {
            var info = SkillApplyInformation;
            return HasSkillStackWhiteRitual && info != null
                && (info.IsGuard || info.IsKiller || info.IsSneak || info.IsIndestructible || info.IsCantAttack || info.IsNotBeDebuffed || info.IsDrain);
        }
    }
}
