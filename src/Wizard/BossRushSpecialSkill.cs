namespace Wizard
{
    /// <summary>
    /// A special skill of a boss-rush battle: one of the abilities the player picked in the lobby,
    /// or the boss's own skill (card id -1). It is shown on the leader's detail and in the log.
    /// </summary>
    public class BossRushSpecialSkill
    {
        /// <summary>The card whose art and frame the skill is shown with (-1 for the boss).</summary>
        public int OriginalCardId { get; private set; }

        public string Name { get; private set; }

        /// <summary>The skill as the battle runs it.</summary>
        public string SkillText { get; private set; }

        /// <summary>The skill's description as shown to the player.</summary>
        public string SkillDescText { get; private set; }

        public bool IsFoil { get; private set; }

        public BossRushSpecialSkill(int originalCardId, string name, string skillText, string skillDescText, bool isFoil)
        {
            OriginalCardId = originalCardId;
            Name = name ?? string.Empty;
            SkillText = skillText ?? string.Empty;
            SkillDescText = skillDescText ?? string.Empty;
            IsFoil = isFoil;
        }
    }
}
