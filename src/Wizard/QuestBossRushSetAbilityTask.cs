/*
 * Sends an ability id, a foil flag and two life-change values to the server. SetParameter copies
 * the four arguments unchanged into the request fields, and BaseTask's own Parse handles the
 * response.
 */
namespace Wizard
{
    public class QuestBossRushSetAbilityTask : BaseTask
    {
        public class QuestBossRushSetAbilityTaskParam : BaseParam
        {
            public int ability_id;
            public bool is_foil;
            public int max_life_change;
            public int life_change;
        }

        public QuestBossRushSetAbilityTask()
        {
            this.type = ApiType.Type.BossRushSetAbility;
        }

        public void SetParameter(int abilityId, bool isFoil, int maxLifeChange, int lifeChange)
        {
            QuestBossRushSetAbilityTaskParam para = new QuestBossRushSetAbilityTaskParam();

            para.ability_id = abilityId;
            para.is_foil = isFoil;
            para.max_life_change = maxLifeChange;
            para.life_change = lifeChange;

            this.Params = para;
        }
    }
}
