using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player
{
    public partial class BattlePlayerBase
    {
        /// <summary>
        /// The side's turn starts with the battle's skill processor (replayed sides play the
        /// recorded start instead); returns the effect that follows.
        /// </summary>
        public virtual VfxBase TurnStart()
        {
            TurnStart(BattleMgr.SkillProcessor);
            BattleMgr.SkillProcessor.Run();
            return NullVfx.GetInstance();
        }
    }
}
