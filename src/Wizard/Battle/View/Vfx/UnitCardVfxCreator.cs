/*
 * The unit-card version of the card vfx factory. The destroy, mask and Heavenly Aegis start and
 * stop effects get unit-specific vfx built on the shared card view and resource manager. Damage
 * reuses the base damage vfx but adds a trailing wait in a sequence.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class UnitCardVfxCreator : CardVfxCreatorBase
    {
        public UnitCardVfxCreator(bool isPlayer, BattleCardBase card, IBattleCardView battleCardView, IBattleResourceMgr resourceMgr) : base(isPlayer, card, battleCardView, resourceMgr)
        {
        }
        
        public override VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new DestroyInPlayCardVfx(_battleCardView, deathTypes, battlePlayerBase, _resourceMgr);
        }

        public override VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage, bool isSkillDamage)
        {
            VfxBase damageVfx = base.CreateDamage(damage, currentHealth, maxHealth, baseHealth, isReflectedDamage, isSkillDamage);
            // Skill damage gets a 0 wait, so the sequence ends with the damage vfx. Any other
            // damage, such as an attack, holds for a further 0.5 after the damage vfx finishes.
            var wait = WaitVfx.Create(isSkillDamage ? 0f : 0.5f);

            return SequentialVfxPlayer.Create(damageVfx, wait);
        }

        public override VfxBase CreateMaskCardInPlay()
        {
            return new NormalUnitMaskCardInPlayVfx(_battleCardView);
        }

        public override VfxBase CreateHeavenlyAegisStart()
        {
            return new HeavenlyAegisStartVfx(_battleCardView);
        }

        public override VfxBase CreateHeavenlyAegisStop()
        {
            return new HeavenlyAegisStopVfx(_battleCardView);
        }
    }
}
