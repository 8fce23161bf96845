namespace Wizard.Battle
{
    /// <summary>
    /// Limits of the parameters cards and players carry in a battle.
    /// </summary>
    public static class ParameterContainer
    {
        public const int CLASS_LIFE_MAX = BattlePlayerBase.CLASS_LIFE;
        public const int PP_MAX = BattlePlayerBase.PP_MAX;
        public const int HAND_MAX = BattlePlayerBase.HAND_MAX;
        public const int INPLAY_MAX = BattlePlayerBase.INPLAY_MAX;
    }
}
