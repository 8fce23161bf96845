using System.Collections.Generic;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// The recorder events whose arguments are boss rush skills and mission data.
    /// </summary>
    public abstract partial class OperationRecorderBase
    {
        public abstract void RecordQuestEnemySkill(BossRushSpecialSkill skill);
        public abstract void RecordQuestPlayerSkillList(List<BossRushSpecialSkill> skills);
        public abstract void RecordMissionNecessaryInformation(BattleManagerBase.MissionNecessaryInformation missionNecessaryInformation);
    }
}
