/*
 * Subclass of InPlayCardReflection that keeps all inherited behaviour except registering an
 * attacker and target pair with the attack select control, which does nothing here.
 */
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

public class RecoveryNetworkInPlayAction : InPlayCardReflection
{
    public RecoveryNetworkInPlayAction(BattleManagerBase battleMgr, OperateMgr operateMgr) : base(battleMgr, operateMgr)
    {}

    protected override void RegisterPairToAttackSelectControl(BattleCardBase attackCard, BattleCardBase targetCard)
    {
        // Do Nothing
    }
}
