global using UnitBattleCard = Wizard.Battle.Card.UnitBattleCard;
global using SpellBattleCard = Wizard.Battle.Card.SpellBattleCard;
global using FieldBattleCard = Wizard.Battle.Card.FieldBattleCard;
global using SpecialSkillBattleCard = Wizard.Battle.Card.SpecialSkillBattleCard;
global using EnemyClassBattleCard = Wizard.Battle.Card.EnemyClassBattleCard;

namespace Wizard.Battle.Card
{
    /// <summary>
    /// A follower: it attacks and evolves.
    /// </summary>
    public class UnitBattleCard : BattleCardBase
    {
        public UnitBattleCard(BuildInfo buildInfo) : base(buildInfo)
        {
        }

        /// <summary>
        /// Turns the follower into its evolved side. isReplay: the evolution is one a replay or
        /// a recovery plays back, so the evolve count of the turn stays as recorded.
        /// </summary>
        public void Evolution(bool isReplay = false)
        {
            if (IsEvolution)
                return;
            Evolve();
            if (!isReplay)
                EvolvedTurn = SelfBattlePlayer != null ? SelfBattlePlayer.Turn : -1;
        }

        /// <summary>
        /// The turn the follower evolved in (-1: not evolved by its own player's action).
        /// </summary>
        public int EvolvedTurn { get; private set; } = -1;

        /// <summary>
        /// The follower's normal or evolved description (the side log asks by isEvol).
        /// </summary>
        public string SkillDescription(BattlePlayerBase.SideLogInfo sideLogInfo, bool isEvol, BuffInfo buff, string divergenceId)
        {
            return isEvol ? EvoSkillDescription(sideLogInfo, false, buff, divergenceId) : base.SkillDescription(sideLogInfo, false, buff, divergenceId);
        }
    }

    /// <summary>
    /// A spell: played from hand, its skills act, then it goes to the cemetery.
    /// </summary>
    public class SpellBattleCard : BattleCardBase
    {
        public SpellBattleCard(BuildInfo buildInfo) : base(buildInfo)
        {
        }
    }

    /// <summary>
    /// An amulet (with or without a countdown): it stays in play without attacking.
    /// </summary>
    public class FieldBattleCard : BattleCardBase
    {
        public FieldBattleCard(BuildInfo buildInfo) : base(buildInfo)
        {
        }
    }

    /// <summary>
    /// The card that stands for a boss rush special skill in the log and the detail panel.
    /// </summary>
    public class SpecialSkillBattleCard : BattleCardBase
    {
        public SpecialSkillBattleCard(BuildInfo buildInfo, BossRushSpecialSkill skill) : base(buildInfo)
        {
            Skill = skill;
        }

        public BossRushSpecialSkill Skill { get; private set; }

        public override bool IsSpecialSkill
        {
            get { return true; }
        }
    }

    /// <summary>
    /// The opponent's class (leader) card.
    /// </summary>
    public class EnemyClassBattleCard : ClassBattleCardBase
    {
        public EnemyClassBattleCard(BuildInfo buildInfo) : base(buildInfo)
        {
        }
    }
}
